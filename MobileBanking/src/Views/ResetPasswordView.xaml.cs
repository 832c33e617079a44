/*
 * Code-behind for a XAML view that is compiled at build time and only loads its markup.
 */
using Xamarin.Forms.Xaml;

namespace MobileBanking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResetPasswordView
    {
        public ResetPasswordView()
        {
            // Creates the controls declared in the XAML markup.
            InitializeComponent();
        }
    }
}
