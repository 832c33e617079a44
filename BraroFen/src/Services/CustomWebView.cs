using Xamarin.Forms;

namespace BraroFen.Services
{
    /// <summary>A web view showing the document at Uri (a file the app ships, such as a PDF).</summary>
    public class CustomWebView : WebView
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create(nameof(Uri), typeof(string), typeof(CustomWebView),
            propertyChanged: (view, oldValue, newValue) => ((CustomWebView)view).Source = (string)newValue);

        public string Uri
        {
            get => (string)GetValue(UriProperty);
            set => SetValue(UriProperty, value);
        }
    }
}
