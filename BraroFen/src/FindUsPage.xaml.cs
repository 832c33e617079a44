/*
 * Shows bank branches and ATMs on a map and in a name-sorted list below it, both built from one
 * location result loaded in the constructor. The constructor starts the location permission check,
 * stops early without connectivity, then CreateMap adds map pins and fills allLocations, which the
 * constructor sorts, colors in alternating rows and binds to the list. Tapping a list item stores
 * it in HelperClasses.locationItem and opens a details page. The directions and phone handlers
 * open a URI built from the tapped label. Each tap handler uses IsBusy to ignore taps while a
 * previous one is still running.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static BraroFen.HelperClasses;
using Xamarin.Forms.Maps;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;

using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;

namespace BraroFen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FindUsPage : ContentPage
    {
        /// <summary>
        /// Shared toggle: the constructor's coloring loop and every ViewCell_Appearing call flip
        /// it, so its value after the constructor carries over into cell coloring.
        /// </summary>
        bool isRowEven;
        /// <summary>
        /// Filled by CreateMap, then replaced by a sorted copy; OnGetDirectionsTapped looks items
        /// up here by Id.
        /// </summary>
        ObservableCollection<BranchLocation> allLocations = new ObservableCollection<BranchLocation>();
        LocationResults locationResults = null;

        public FindUsPage()
        {
            // The returned task is not awaited, so the permission check runs while the page keeps
            // building.
            var requestLocation = LocationPermissions();

            InitializeComponent();
            // Without connectivity the page keeps only its XAML layout: no map is added and the
            // list gets no ItemsSource.
            if (!CheckConnectivity(this))
                return;
            // Must come before CreateMap, which reads locationResults.
            locationResults = GetAllLocationsResults();
            CreateMap();

            // A new collection is built from the sorted items; the list is bound to it further
            // down, after the colors are set.
            allLocations = new ObservableCollection<BranchLocation>(allLocations.OrderBy(BranchLocation => BranchLocation.Name));

            // isRowEven starts false, so the first item gets "#ffdab9", the second "#eef7fa", the
            // third "#ffdab9", and so on.
            for (int i = 0; i < allLocations.Count; i++)
            {
                if (isRowEven)
                {
                    allLocations[i].BrBackgroundColor = "#eef7fa";
                }
                else
                {
                    allLocations[i].BrBackgroundColor = "#ffdab9";
                }
                isRowEven = !isRowEven;

            }

            allLocationsListView.ItemsSource = allLocations;
        }

        /// <summary>
        /// Asks for the location permission through CheckPermissions only when it is not already
        /// Granted, and returns whichever status results.
        /// </summary>
        private async Task<PermissionStatus> LocationPermissions()
        {

            Plugin.Permissions.Abstractions.Permission CurrentPermission = Permission.Location;
            
            PermissionStatus status = await CrossPermissions.Current.CheckPermissionStatusAsync(CurrentPermission);
            if (status != PermissionStatus.Granted)
            {
                status = await CheckPermissions(CurrentPermission);
            }

            return status;
        }

        public async void AllLocationListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;

            // The item is kept in shared static state as well as becoming the details page's
            // binding context.
            HelperClasses.locationItem = e.Item as BranchLocation;
            

            // Both branches build the same LocationDetails page; only the navigation helper
            // differs, SetCurrentPageMain when not logged in and SetCurrentPage when logged in.
            bool results = DependencyService.Get<ILocDetHelper>().CheckLoggedInStatus();
            if (!results)
            {
                LocationDetails secondPage = new LocationDetails();

                secondPage.BindingContext = HelperClasses.locationItem;
                await SetCurrentPageMain(secondPage, false);
            }
            else
            {

                LocationDetails secondPage = new LocationDetails();

                secondPage.BindingContext = HelperClasses.locationItem;
                await SetCurrentPage(secondPage, false);
            }

            IsBusy = false;
        }
        
        /// <summary>
        /// The map centers on the first location whose latitude is in [-90, 90] and longitude in
        /// [-180, 180], with a 100-mile radius; if none qualifies, the fixed coordinates below are
        /// used.
        /// </summary>
        private void CreateMap()
        {
            double ihaveLong = -61.2225;
            double ihaveLat = 10.6918;

            int blc = locationResults.BranchLocations.Count();
            for (int i = 0; i < blc; i++)
            {
                if (locationResults.BranchLocations[i].GPSCoordinates.Latitude >= -90 && locationResults.BranchLocations[i].GPSCoordinates.Latitude <= 90 && locationResults.BranchLocations[i].GPSCoordinates.Longitude >= -180 && locationResults.BranchLocations[i].GPSCoordinates.Longitude <= 180)
                {
                    ihaveLong = locationResults.BranchLocations[i].GPSCoordinates.Longitude;
                    ihaveLat = locationResults.BranchLocations[i].GPSCoordinates.Latitude;
                    break;
                }
            }
                
            Map map = new Map(MapSpan.FromCenterAndRadius(
            new Position(ihaveLat, ihaveLong), Distance.FromMiles(100)))
            {
                IsShowingUser = true,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            for (int i = 0; i < blc; i++)
            {
                if (locationResults.BranchLocations[i].GPSCoordinates.Latitude >= -90 && locationResults.BranchLocations[i].GPSCoordinates.Latitude <= 90 && locationResults.BranchLocations[i].GPSCoordinates.Longitude >= -180 && locationResults.BranchLocations[i].GPSCoordinates.Longitude <= 180)
                {
                    // Line breaks are stripped so the pin shows the address on one line.
                    string tempAdd = Regex.Replace(locationResults.BranchLocations[i].Address, @"\n", "");
                    var position = new Position(locationResults.BranchLocations[i].GPSCoordinates.Latitude, locationResults.BranchLocations[i].GPSCoordinates.Longitude);
                    var pin = new Pin
                    {
                        Type = PinType.Place,
                        Position = position,
                        Label = locationResults.BranchLocations[i].Type,
                        Address = tempAdd,
                    };
                    map.Pins.Add(pin);

                }

                // Every branch is listed, even one with out-of-range coordinates that got no pin.
                allLocations.Add(new BranchLocation(locationResults.BranchLocations[i]));
            }

            int alc = locationResults.ATMLocations.Count();
            for (int i = 0; i < alc; i++)
            {
                if (locationResults.ATMLocations[i].GPSCoordinates.Latitude >= -90 && locationResults.ATMLocations[i].GPSCoordinates.Latitude <= 90 && locationResults.ATMLocations[i].GPSCoordinates.Longitude >= -180 && locationResults.ATMLocations[i].GPSCoordinates.Longitude <= 180)
                {

                    string tempAdd = Regex.Replace(locationResults.ATMLocations[i].Address, @"\n", "");
                    var position = new Position(locationResults.ATMLocations[i].GPSCoordinates.Latitude, locationResults.ATMLocations[i].GPSCoordinates.Longitude);
                    var pin = new Pin
                    {
                        Type = PinType.Place,
                        Position = position,
                        Label = locationResults.ATMLocations[i].Type,
                        Address = tempAdd,
                    };
                    map.Pins.Add(pin);
                }
                // ATMs are wrapped as BranchLocation too, so the list and the Id lookup treat them
                // the same way as branches.
                allLocations.Add(new BranchLocation(locationResults.ATMLocations[i]));
            }



            // The map is built in code and placed into the MyMap container from the XAML.
            MyMap.Children.Add(map);
        }

        private void ViewCell_Appearing(object sender, System.EventArgs e)
        {
            var cell = (ViewCell)sender;

            if (cell.View != null)
            {
                // Only views still at the default color are painted, so a view that already has a
                // color keeps it.
                if (cell.View.BackgroundColor == default(Color))
                {
                    if (isRowEven)
                    {
                        cell.View.BackgroundColor = Color.FromHex("#eef7fa");
                    }
                    else
                    {
                        // Same color as the hex "#ffdab9" used in the constructor (255, 218, 185).
                        cell.View.BackgroundColor = Color.FromRgb(255, 218, 185);
                    }
                }
            }

            // Flips on every call, even when the cell has no view.
            isRowEven = !isRowEven;
        }

        private void OnGetDirectionsTapped(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;

            var directButton = ((Label)sender);
            // The label's ClassId holds the location Id as text and is parsed to an int; a
            // non-numeric value makes int.Parse throw.
            var currentId = int.Parse(directButton.ClassId.ToString());

            var br = allLocations.Where(i => i.Id == currentId);

            // Takes the first match; if no item has this Id, ElementAt throws.
            GPSLocation temploc = br.ElementAt(0).GPSCoordinates;

            String url = string.Empty;
            // Coordinates use the invariant culture's ToString, so the decimal separator is always
            // a dot, e.g. "10.69,-61.22".
            url = "https://maps.google.com/?daddr=" + temploc.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + temploc.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
            Device.OpenUri(new System.Uri(url));
            // OpenUri returns without waiting, so the busy flag is cleared right away.
            IsBusy = false;
        }

        private void OnPhoneNumberTapped(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;

            var directButton = ((Label) sender);
            // The label's displayed text is used as the phone number in the tel: URI.
            Device.OpenUri(new System.Uri(String.Format("tel:{0}", directButton.Text)));

            IsBusy = false;
        }


    }
}
