/*
 * Builds a location finder shown as three tabs, each wrapping its page in its own navigation stack
 * so the tab can push detail pages. The constructor replaces any XAML-declared children, colours
 * the tab bar from shared company settings, resets a platform location-detail flag and then
 * requests all location results. PageChanged maps the selected tab's title to a fixed index.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraroFen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FindUsTabbedPage : TabbedPage
    {

        public FindUsTabbedPage()
        {
            InitializeComponent();
            // Clearing first means the tab bar holds only the three tabs added below.
            Children.Clear();
            var nvpg1 = new NavigationPage(new FindUsPage())
            {
                Title = "All Locations"
            };

            var nvpg2 = new NavigationPage(new BranchPage())
            {
                Title = "Branch"
            };

            var nvpg3 = new NavigationPage(new ATMPage())
            {
                Title = "ATM"
            };

            

            this.Children.Add(nvpg1);
            this.Children.Add(nvpg2);
            this.Children.Add(nvpg3);


            // Both colours are hex strings passed to Color.FromHex.
            this.BarBackgroundColor = Color.FromHex(HelperClasses.companyDetails.BarBackgroundColor);
            this.BarTextColor = Color.FromHex(HelperClasses.companyDetails.BarBackgroundTxtColor);

            DependencyService.Get<ILocDetHelper>().UnsetLocDetFlag();
            HelperClasses.GetAllLocationsResults();
        }

        public int PageChanged()
        {
            string fp = this.Children.ElementAt(0).Title;
            string cp = this.CurrentPage.Title;
            // The titles must match the ones set in the constructor: for example, the "Branch" tab
            // gives 1, and any other title gives -1.
            if (cp.CompareTo("All Locations") == 0) return 0;
            else if (cp.CompareTo("Branch") == 0) return 1;
            else if (cp.CompareTo("ATM") == 0) return 2;
            else return -1;
        }

        void TabbedPageChanged(object sender, EventArgs e)
        {
            var currentPageIndex = this.Children.IndexOf(this.CurrentPage);
        }

        public void UnloadLocDetPage()
        {
            var vis = DependencyService.Get<ILocDetHelper>().CheckLoggedInStatus();
            // Pops the top page without animation only when the platform helper returns true.
            if (vis == true)
            {
                Navigation.PopAsync(false);
            }
        }

        public async void LoadDetPage()
        {
            var secondPage = new LocationDetails();
        }
    }
}
