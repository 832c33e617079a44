/*
 * Adds awaitable height and width animations to views. HeightTo and WidthTo both go through one
 * helper. The helper runs a Xamarin.Forms Animation between two values, pushes each frame into a
 * size request through a weak reference, and finishes a Task when the animation does.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MobileBanking.Extensions
{
    public static class AnimationExtensions
    {
        /// <summary>
        /// The returned Task completes only through the finished callback passed to Commit. It gets
        /// the flag that callback receives, which follows the same convention as the built-in
        /// TranslateTo and FadeTo tasks.
        /// </summary>
        static Task<bool> AnimateTo(this VisualElement view, double start, double end, string name, Action<VisualElement, double> updateAction, uint length = 250, Easing easing = null)
        {
            if (easing == null)
            {
                easing = Easing.Linear;
            }

            var taskCompletionSource = new TaskCompletionSource<bool>();
            // Only a weak reference is captured by the per-frame callback, so the animation does
            // not keep the view alive; if the view is collected, later frames do nothing.
            var weakView = new WeakReference<VisualElement>(view);

            var animation = new Animation(
                f =>
                {
                    if (weakView.TryGetTarget(out var weakElement))
                    {
                        updateAction(weakElement, f);
                    }
                },
                start,
                end,
                easing
            );

            // Runs at 16 ms per frame for length milliseconds. The name ("HeightTo" or "WidthTo")
            // is the animation's handle on this view.
            animation.Commit(
                view,
                name,
                16,
                length,
                null,
                (final, result) =>
                {
                    taskCompletionSource.SetResult(result);
                });

            return taskCompletionSource.Task;
        }

        public static Task<bool> HeightTo(this VisualElement view, double height, uint length = 250, Easing easing = null)
        {
            // Starts from the current rendered Height and writes HeightRequest, so layout runs on
            // every frame. Example: 100 to 300 with the default 250 ms linear easing gives about
            // 200 halfway through.
            return view.AnimateTo(view.Height, height, "HeightTo", (e, newHeight) => e.HeightRequest = newHeight, length, easing);
        }

        public static Task<bool> WidthTo(this VisualElement view, double width, uint length = 250, Easing easing = null)
        {
            // Same as HeightTo but reads Width and writes WidthRequest.
            return view.AnimateTo(view.Width, width, "WidthTo", (e, newWidth) => e.WidthRequest = newWidth, length, easing);
        }
    }
}
