/*
 * Shows branch locations both as pins on a map and as a name-sorted, colour-striped list, and
 * opens details, directions or a phone call when the user taps. The constructor loads the location
 * results from HelperClasses. CreateMap then centres the map, adds pins and fills
 * allBranchLocations, which the constructor sorts and binds to the list view. The tap handlers
 * share the page's IsBusy flag so that taps arriving while one is being handled are ignored. The
 * directions handler looks up branches in allBranchLocations by Id.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

using Xamarin.Forms;
using Xamarin.Forms.Maps;
using System.Collections.ObjectModel;

namespace BraroFen
{
    public partial class BranchPage : ContentPage
    {
        /// <summary>
        /// Filled by CreateMap with one entry per branch, including branches without pinnable
        /// coordinates, and then replaced in the constructor by a copy sorted by name.
        /// </summary>
        ObservableCollection<HelperClasses.BranchLocation> allBranchLocations = new ObservableCollection<HelperClasses.BranchLocation>();
        HelperClasses.LocationResults locationResults = null;

        public BranchPage()
        {
            InitializeComponent();

            // Without connectivity the page is left with an empty list and no map.
            if (!HelperClasses.CheckConnectivity(this)) { return; }

            locationResults = HelperClasses.GetAllLocationsResults();
            // CreateMap must run before the sort below, because CreateMap is what fills
            // allBranchLocations.
            this.CreateMap();

            allBranchLocations = new ObservableCollection<HelperClasses.BranchLocation>(allBranchLocations.OrderBy(BranchLocation => BranchLocation.Name));

            // Stripes the rows by sorted position: index 0 gets #ffdab9, index 1 gets #eef7fa,
            // index 2 gets #ffdab9 again, and so on.
            bool switcher = false;
            for (var i = 0; i < allBranchLocations.Count; i++)
            {
                if (switcher)
                {
                    allBranchLocations[i].BrBackgroundColor = "#eef7fa";

                }
                else
                {
                    allBranchLocations[i].BrBackgroundColor = "#ffdab9";
                }
                switcher = !switcher;
            }

            branchListView.ItemsSource = allBranchLocations;
        }

        private void CreateMap()
        {
            Pin[] pins = { };
            int pincount = 0;

            int branches = locationResults.BranchLocations.Count();

            // Fallback centre, used when no branch has coordinates inside the valid latitude and
            // longitude ranges.
            double setRegionLongitude = -61.2225;
            double setRegionLatitude = 10.6918;

            // Centres the map on the first branch whose latitude lies within -90..90 and whose
            // longitude lies within -180..180; later branches do not move the centre.
            for (int j = 0; j < branches; j++)
            {
                if (locationResults.BranchLocations[j].GPSCoordinates.Latitude >= -90 && locationResults.BranchLocations[j].GPSCoordinates.Latitude <= 90
                && locationResults.BranchLocations[j].GPSCoordinates.Longitude >= -180 && locationResults.BranchLocations[j].GPSCoordinates.Longitude <= 180)
                {
                    setRegionLongitude = locationResults.BranchLocations[j].GPSCoordinates.Longitude;
                    setRegionLatitude = locationResults.BranchLocations[j].GPSCoordinates.Latitude;
                    break;
                }
            }


            var map = new Map(MapSpan.FromCenterAndRadius(new Position(setRegionLatitude, setRegionLongitude), Distance.FromMiles(100)))
            {
                IsShowingUser = true,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            for (int i = 0; i < branches; i++)
            {
                // Only branches with in-range coordinates get a pin, labelled with the branch Type
                // and showing the raw Address.
                if (locationResults.BranchLocations[i].GPSCoordinates.Latitude >= -90 && locationResults.BranchLocations[i].GPSCoordinates.Latitude <= 90
                && locationResults.BranchLocations[i].GPSCoordinates.Longitude >= -180 && locationResults.BranchLocations[i].GPSCoordinates.Longitude <= 180)
                {
                   
                    pincount++;
                    string branchAddress = System.Text.RegularExpressions.Regex.Replace(locationResults.BranchLocations[i].Address, @"\n", "");
                    var pin = new Pin
                    {
                        Type = PinType.Place,
                        Position = new Position(locationResults.BranchLocations[i].GPSCoordinates.Latitude, locationResults.BranchLocations[i].GPSCoordinates.Longitude),
                        Label = locationResults.BranchLocations[i].Type,
                        Address = locationResults.BranchLocations[i].Address
                    };

                    map.Pins.Add(pin);

                }
                // Every branch is added to the list whether or not it got a pin, each wrapped in a
                // new BranchLocation built from its result entry.
                allBranchLocations.Add(new HelperClasses.BranchLocation(locationResults.BranchLocations[i]));
            }
            MyMap.Children.Add(map);
        }

        async void branchListView_ItemTapped(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            // Ignores a tap while an earlier one is still being handled.
            if (IsBusy)
                return;
            IsBusy = true;
            // The tapped item is stored on HelperClasses so it is shared beyond this page, and it
            // is also bound as the details page's context.
            HelperClasses.locationItem = e.Item as HelperClasses.BranchLocation;

            bool results = DependencyService.Get<ILocDetHelper>().CheckLoggedInStatus();

            // When not logged in, the details are pushed as a modal page; when logged in, they are
            // handed to HelperClasses.SetCurrentPage instead.
            if (!results)
            {
                LocationDetails secondPage = new LocationDetails();
                secondPage.BindingContext = HelperClasses.locationItem;
                await Navigation.PushModalAsync(secondPage);
            }
            else
            {
                LocationDetails secondPage = new LocationDetails();
                secondPage.BindingContext = HelperClasses.locationItem;
                await HelperClasses.SetCurrentPage(secondPage, false);
            }
            IsBusy = false;
        }

        void OnGetDirectionsTapped(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            Label labelSender = (Label)sender;
            // The tapped label's ClassId carries the branch Id as decimal text.
            long loc = int.Parse(labelSender.ClassId.ToString());
            var location = from i in allBranchLocations
                           where i.Id == loc
                           select i;
            // Invariant culture keeps a dot as the decimal separator whatever the device locale,
            // giving for example ?q=10.6918,-61.2225.
            string address = "https://maps.google.com/?q=" + location.ElementAt(0).GPSCoordinates.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + ","
                + location.ElementAt(0).GPSCoordinates.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
            var url = new System.Uri(address);
            Device.OpenUri(url);
            IsBusy = false;

        }

        void OnPhoneNumberTapped(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            var label = (Label)sender;
            // Passes the label text unchanged into a tel: URI so the platform can offer to dial
            // it.
            Device.OpenUri(new Uri(string.Format("tel:{0}", label.Text)));
            IsBusy = false;
        }

    }
}
