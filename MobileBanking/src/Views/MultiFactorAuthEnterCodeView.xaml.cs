/*
 * Code-behind for a Xamarin.Forms view whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileBanking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MultiFactorAuthEnterCodeView : ContentView
    {
        public MultiFactorAuthEnterCodeView()
        {
            // Builds the child elements declared in the XAML; without it the view stays empty.
            InitializeComponent();
        }
    }
}
