/*
 * Code-behind for a camera page that loads its XAML layout and passes the XAML-defined _overlay
 * image to the CameraPage base through the overridden Overlay property.
 */
using MobileBanking.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileBanking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RemoteDepositPhotoPage : CameraPage
    {
        public RemoteDepositPhotoPage()
        {
            InitializeComponent();
        }

        public override Image Overlay => _overlay;
    }
}
