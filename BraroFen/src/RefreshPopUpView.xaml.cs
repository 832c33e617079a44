/*
 * Popup page that loads its XAML layout, then has the platform progress service show "Loading".
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraroFen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RefreshPopUpView : Rg.Plugins.Popup.Pages.PopupPage
    {
        public RefreshPopUpView()
        {
            InitializeComponent();
            // Runs in the constructor, so the indicator shows when the page is created, before it
            // appears.
            DependencyService.Get<IProgressInterface>().Show("Loading");
        }
    }
}
