/*
 * Code-behind for a Xamarin.Forms page: the constructor builds the XAML-defined layout, and tap
 * handlers wired from that markup react to gestures.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraroFen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegTest : ContentPage
    {
        public RegTest()
        {
            InitializeComponent();
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {

        }

        private void TappedBxView1(object sender, EventArgs e)
        {
            // Resolves the IToast implementation registered for the current platform through
            // DependencyService.
            DependencyService.Get<IToast>().Show("Tapped");
        }
    }
}
