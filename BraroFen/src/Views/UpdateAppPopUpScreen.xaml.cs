/*
 * Code-behind for a popup page built on Rg.Plugins.Popup, whose content is loaded from compiled
 * XAML.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraroFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateAppPopUpScreen : PopupPage
    {
        public UpdateAppPopUpScreen()
        {
            InitializeComponent();
        }
    }
}
