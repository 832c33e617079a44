/*
 * Loads the dark color overrides from XAML, which App substitutes into its dark default set.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileBanking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DarkTheme : ResourceDictionary
    {
        public DarkTheme()
        {
            InitializeComponent();
        }
    }
}
