/*
 * Lifts the entry frame when the entry gains focus and its bottom edge plus a 20-unit margin lies
 * below the middle of the main page, and fades in an overlay. On unfocus, both animations reverse.
 */
using MobileBanking.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileBanking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DisclosurePage : ContentPage
    {
        private static readonly Easing SlideEasing = Easing.SinInOut;
        private const int AnimationDuration = 300;

        public DisclosurePage()
        {
            InitializeComponent();

            Entry.Focused += Entry_Focused;
            Entry.Unfocused += Entry_Unfocused;
        }

        private void Entry_Focused(object sender, FocusEventArgs e)
        {
            // For example, a page height of 800 gives 400; an entry at Y 450 with height 40 gives
            // 510, so the offset is -110.
            var offset = (Application.Current.MainPage.Height / 2) - (Entry.GetScreenCoordinates().Item2 + Entry.Height + 20);

            if (offset < 0)
            {
                EntryFrame.TranslateTo(0, offset, AnimationDuration, SlideEasing);
            }

            Overlay.IsVisible = true;
            Overlay.FadeTo(0.6, AnimationDuration, SlideEasing);
        }

        private async void Entry_Unfocused(object sender, FocusEventArgs e)
        {
            EntryFrame.TranslateTo(0, 0, AnimationDuration, SlideEasing);
            // Awaited so the overlay is hidden only after it has faded out.
            await Overlay.FadeTo(0, AnimationDuration, SlideEasing);

            Overlay.IsVisible = false;
        }
    }
}
