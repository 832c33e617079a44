/*
 * Sets up the tutorial page: the constructor fills MyDataSource with four screens and makes the
 * page its own binding context, so the XAML bindings resolve to MyDataSource and Position.
 */
using System.Collections.Generic;
using BraroFen.Services;
using BraroFen.Views;
using Plugin.Connectivity;
using Plugin.DeviceInfo;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraroFen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TutorialPage : ContentPage
    {
        int _position;

        public TutorialPage()
        {
            InitializeComponent();
            MyDataSource = new List<CarouselData>
            {
                new CarouselData() {  Name = "Home Page", imgName ="home_page.png" },
                new CarouselData() {  Name = "Transfer Funds", imgName="transfer_funds.png" },
                new CarouselData() {  Name = "Mobile Top Up", imgName="topUp.png" },
                new CarouselData() {  Name = "Manage Payees", imgName="manage_payees.png" },
            };
            // This runs after MyDataSource is filled, because MyDataSource raises no change
            // notification and a later assignment would not update the bindings.
            this.BindingContext = this;
        }

        public List<CarouselData> MyDataSource
        {
            get;
            set;
        }
        public int Position {
            get { return _position; }
            // The property-changed event lets bound views see the new index.
            set { _position = value; OnPropertyChanged ("Position"); }
        }
    }
}
