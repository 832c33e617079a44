/*
 * Code-behind for a reusable Xamarin.Forms view whose layout is compiled from its paired XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileBanking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddNewAuthFactorView : ContentView
    {
        public AddNewAuthFactorView()
        {
            // Builds the controls declared in XAML; without this call the view renders empty.
            InitializeComponent();
        }
    }
}
