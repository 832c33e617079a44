/*
 * Code-behind for a XAML resource dictionary compiled at build time; the constructor loads its
 * declared resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileBanking.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivityTemplate : ResourceDictionary
    {
        public ActivityTemplate()
        {
            InitializeComponent();
        }
    }
}
