/*
 * Builds a page that lists ATM locations and shows them as pins on a map. The constructor checks
 * connectivity, fetches the location results, and calls CreateMap, which both places the pins and
 * fills the list collection. The constructor then sorts that collection by name, gives the rows
 * alternating background colours and binds it to the list view. Tapping a row opens a details
 * page, and tapping a directions label opens a maps URL for the matching entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using static BraroFen.HelperClasses;
using System.Collections.ObjectModel;

namespace BraroFen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ATMPage : ContentPage
    {
        ObservableCollection<BranchLocation> allATMLocations = new ObservableCollection<BranchLocation>();
        LocationResults locationResults = null;

        public ATMPage()
        {
            InitializeComponent();

            // When the connectivity check fails the constructor stops here, so no map is created
            // and the list view keeps no items source.
            if (!HelperClasses.CheckConnectivity(this))
                return;

            locationResults = HelperClasses.GetAllLocationsResults();

            CreateMap();

            // Sorting must happen after CreateMap, because CreateMap is what fills the collection.
            allATMLocations = new ObservableCollection<BranchLocation>(allATMLocations.OrderBy(BranchLocation => BranchLocation.Name));
            var backgroundColorFlag = false;

            for (int i = 0; i < allATMLocations.Count; i++)
            {
                // Rows alternate colours starting with the second colour, so index 0 gets
                // "#ffdab9", index 1 gets "#eef7fa", index 2 gets "#ffdab9" again.
                if (backgroundColorFlag)
                {
                    allATMLocations[i].BrBackgroundColor = "#eef7fa";
                }
                else
                {
                    allATMLocations[i].BrBackgroundColor = "#ffdab9";
                }

                backgroundColorFlag = !backgroundColorFlag;
            }
            atmListView.ItemsSource = allATMLocations;
        }

        private void CreateMap()
        {
            int numberRecords2 = locationResults.ATMLocations.Count();

            // These are the fallback centre coordinates, used when every record has latitude 0 or
            // there are no records.
            var NavLongitude = -61.2225;
            var NavLatitude = 10.6918;

            for (int i = 0; i < numberRecords2; i++)
            {
                //Select first non zero point in the list:
                if (locationResults.ATMLocations[i].GPSCoordinates.Latitude != 0)
                {
                    NavLongitude = locationResults.ATMLocations[i].GPSCoordinates.Longitude;
                    NavLatitude = locationResults.ATMLocations[i].GPSCoordinates.Latitude;
                    break;
                }
            }

            // The map is centred on the chosen point and spans a 100-mile radius.
            var map = new Map(MapSpan.FromCenterAndRadius(new Position(NavLatitude, NavLongitude), Distance.FromMiles(100)))
            {
                IsShowingUser = true,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            for (int i = 0; i < numberRecords2; i++)
            {
                //check if latitude and longtitude are correct
                if (locationResults.ATMLocations[i].GPSCoordinates.Latitude >= -90 && locationResults.ATMLocations[i].GPSCoordinates.Latitude <= 90 &&
                    locationResults.ATMLocations[i].GPSCoordinates.Longitude >= -180 && locationResults.ATMLocations[i].GPSCoordinates.Longitude <= 180)
                {
                    var pin = new Pin
                    {
                        Type = PinType.Place,
                        Position = new Position(locationResults.ATMLocations[i].GPSCoordinates.Latitude, locationResults.ATMLocations[i].GPSCoordinates.Longitude),
                        Label = locationResults.ATMLocations[i].Type,
                        Address = locationResults.ATMLocations[i].Address,
                    };

                    map.Pins.Add(pin);
                }

                allATMLocations.Add(new BranchLocation(locationResults.ATMLocations[i]));
            }

            MyMap.Children.Add(map);
        }

        async private void atmListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The IsBusy flag ignores further taps while a navigation is already in progress.
            if (IsBusy)
                return;

            IsBusy = true;

            locationItem = e.Item as BranchLocation;

            var results = DependencyService.Get<ILocDetHelper>().CheckLoggedInStatus();

            // When the logged-in check returns false, the details page is pushed modally;
            // otherwise it is shown through SetCurrentPage.
            if (!results)
            {
                LocationDetails secondPage = new LocationDetails();
                secondPage.BindingContext = locationItem;
                await Navigation.PushModalAsync(secondPage);
            }
            else
            {
                LocationDetails secondPage = new LocationDetails();
                secondPage.BindingContext = locationItem;
                await SetCurrentPage(secondPage);
            }

            IsBusy = false;
        }

        private void OnGetDirectionsTapped(object sender, EventArgs e)
        {
            if (IsBusy)
                return;

            IsBusy = true;

            Label labelTemp = (Label)sender;
            // The label's ClassId holds the location Id as text and is matched against
            // BranchLocation.Id.
            long locTemp = int.Parse(labelTemp.ClassId.ToString());

            IEnumerable<BranchLocation> branchLocationCollection = allATMLocations.Where(i => i.Id == locTemp);

            // Invariant culture keeps a dot as the decimal separator, so the query reads like
            // "q=10.6918,-61.2225" whatever the device locale.
            string urlString = "https://maps.google.com/?q=" + branchLocationCollection.ElementAt(0).GPSCoordinates.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + branchLocationCollection.ElementAt(0).GPSCoordinates.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture);

            var uri = new Uri(urlString);

            Device.OpenUri(uri);

            IsBusy = false;
        }
    }
}
