/*
 * Code-behind for a content view whose layout is compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileBanking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MultiFactorAuthSelectModeView : ContentView
    {
        public MultiFactorAuthSelectModeView()
        {
            // Builds the XAML-declared elements; named fields stay null until then.
            InitializeComponent();
        }
    }
}
