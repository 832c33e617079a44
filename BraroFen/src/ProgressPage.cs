/*
 * A popup page, laid out in compiled XAML, that stores the content page passed to its constructor.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraroFen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProgressPage : PopupPage
    {
        private ContentPage contentPage = null;
        public ProgressPage(ContentPage contentPage)
        {
            this.contentPage = contentPage;
            // Builds the popup's controls from its XAML markup.
            InitializeComponent();
        }
    }
}
