/*
 * Code-behind for a XAML page compiled at build time; the constructor only loads its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraroFen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountActivity : ContentPage
    {
        public AccountActivity()
        {
            InitializeComponent();
        }
    }
}
