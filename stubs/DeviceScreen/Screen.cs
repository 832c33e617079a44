// Stand-in for the phone's display: the package and platform stand-ins hand it what a user would
// see besides the Forms pages (toasts, progress, dialled numbers, opened addresses, questions),
// and the text screen of the stand-in host prints it and answers its questions.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DeviceScreen
{
    public static class Screen
    {
        private static readonly List<string> notices = new List<string>();
        private static readonly List<Func<IEnumerable<Page>>> overlays = new List<Func<IEnumerable<Page>>>();

        /// <summary>Raised when what the screen shows has changed.</summary>
        public static event Action Changed;

        /// <summary>A progress message while one is shown, else null.</summary>
        public static string Progress { get; private set; }

        /// <summary>The open question, if any, with the answers it takes.</summary>
        public static Question Open { get; private set; }

        /// <summary>Shows a one-off message (a toast, an opened address, a dialled number).</summary>
        public static void Notice(string text)
        {
            lock (notices) notices.Add(text);
            Changed?.Invoke();
        }

        /// <summary>The messages shown since the last call, which clears them.</summary>
        public static IList<string> TakeNotices()
        {
            lock (notices)
            {
                var taken = notices.ToArray();
                notices.Clear();
                return taken;
            }
        }

        public static void ShowProgress(string message)
        {
            Progress = message;
            Changed?.Invoke();
        }

        public static void HideProgress() => ShowProgress(null);

        /// <summary>Registers pages drawn over the app (a popup stack), topmost last.</summary>
        public static void AddOverlay(Func<IEnumerable<Page>> pages)
        {
            lock (overlays) overlays.Add(pages);
        }

        public static IEnumerable<Page> OverlayPages()
        {
            Func<IEnumerable<Page>>[] all;
            lock (overlays) all = overlays.ToArray();
            foreach (var pages in all)
                foreach (var page in pages())
                    yield return page;
        }

        /// <summary>Asks the user; completes with the answer typed, one of the given answers.</summary>
        public static Task<string> Ask(string text, params string[] answers)
        {
            var question = new Question(text, answers);
            Open = question;
            Changed?.Invoke();
            return question.Answered.Task;
        }

        /// <summary>Answers the open question when the text is one of its answers.</summary>
        public static bool Answer(string text)
        {
            var question = Open;
            if (question == null || Array.IndexOf(question.Answers, text) < 0)
                return false;
            Open = null;
            question.Answered.TrySetResult(text);
            return true;
        }

        public sealed class Question
        {
            internal Question(string text, string[] answers)
            {
                Text = text;
                Answers = answers;
            }

            public string Text { get; }
            public string[] Answers { get; }
            internal TaskCompletionSource<string> Answered { get; } = new TaskCompletionSource<string>();
        }
    }
}
