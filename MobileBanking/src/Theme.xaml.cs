/*
 * Code-behind for a XAML resource dictionary whose markup is compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace MobileBanking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Theme : Xamarin.Forms.ResourceDictionary
    {
        public Theme()
        {
            // Loads the resources declared in the XAML; without this call the dictionary stays
            // empty.
            InitializeComponent();
        }
    }
}
