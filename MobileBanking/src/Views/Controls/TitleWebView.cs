/*
 * A WebView that publishes two values through OneWayToSource bindings: a command the bound source
 * can run to execute a JavaScript string inside the page, and PageTitle. Nothing in this class
 * assigns PageTitle.
 */
#nullable enable

using System.Threading.Tasks;
using System.Windows.Input;

using Xamarin.Forms;

namespace MobileBanking.Views.Controls
{
    public class TitleWebView : WebView
    {
        public static BindableProperty PageTitleProperty =
            BindableProperty.Create(nameof(PageTitle),
                typeof(string),
                typeof(TitleWebView),
                null,
                BindingMode.OneWayToSource);

        public static BindableProperty RefreshSessionCommandProperty =
            BindableProperty.Create(nameof(RefreshSessionCommand),
                typeof(ICommand),
                typeof(TitleWebView),
                null,
                BindingMode.OneWayToSource);

        public TitleWebView()
        {
            // Assigning the command in the constructor pushes it out to the bound source through
            // the OneWayToSource binding, so the view model receives it without creating it.
            RefreshSessionCommand = new Command<string>(RefreshSession);
        }

        public string PageTitle
        {
            get => (string)GetValue(PageTitleProperty);
            set => SetValue(PageTitleProperty, value);
        }

        public ICommand RefreshSessionCommand
        {
            get => (ICommand)GetValue(RefreshSessionCommandProperty);
            set => SetValue(RefreshSessionCommandProperty, value);
        }

        private void RefreshSession(string script)
        {
            _ = RefreshSessionAsync(script);
        }

        private async Task<string?> RefreshSessionAsync(string script)
        {
            try
            {
                // Script errors are swallowed and null is returned. RefreshSession discards the
                // result either way, so a failed refresh is silent.
                return await EvaluateJavaScriptAsync(script);
            }
            catch (System.Exception)
            {
                // no op
            }

            return null;
        }
    }
}
