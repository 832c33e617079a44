/*
 * Drives the locations map. On the first arrival it requests when-in-use location permission and,
 * if granted, centers the search area on the device. It then loads nearby locations from the
 * location service and turns them into pins sorted by location type. Once that first load finishes
 * the map is marked initialized. After that, any change of search area while the ATM locator
 * setting is on enables CanSearch, so the user can run the search command for the new area. Each
 * completed search turns CanSearch off again.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MobileBanking.Models.Entity;
using MobileBanking.Services;
using MobileBanking.ViewModels;
using Prism.Commands;
using Xamarin.Essentials;
using Prism.Navigation;
using Prism.Services;
using MobileBanking.Extensions;
using MobileBanking.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using MapSpan = Xamarin.Forms.Maps.MapSpan;
using Position = Xamarin.Forms.Maps.Position;

namespace MobileBanking.ViewModels
{
    public class LocationsPageViewModel : BaseDialogViewModel
    {
        #region Fields

        private ILocationService _locationService;
        private Settings _settings;

        /// <summary>
        /// Makes OnNavigatedTo run its permission request and initial load only once per view model
        /// instance.
        /// </summary>
        private bool _hasNavigated;
        /// <summary>
        /// Stays false until the initial load and any recentering are done, so area changes during
        /// setup do not enable searching.
        /// </summary>
        private bool _mapInitialized;

        private bool _canShowUser;
        private MapSpan _searchArea = WellKnownData.DefaultValues.SearchArea;
        private ObservableCollection<LocationPin> _pinCollection = new ObservableCollection<LocationPin>();
        private DelegateCommand _searchAreaCommand;
        private bool _canSearch; 

        #endregion

        #region Constructor

        public LocationsPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService, ILocationService locationService, ISettingsService settingsService) : base(navigationService, pageDialogService)
        {
            _locationService = locationService;
            _settings = settingsService.Settings;
            CanSearch = false;

            Title = "Locations";
            // Starts from the last known position with the default radius, before any permission
            // check.
            var position = locationService.GetLastKnownPosition();
            SearchArea =
                MapSpan.FromCenterAndRadius(new Position(position.Latitude, position.Longitude), 
                    WellKnownData.DefaultValues.SearchArea.Radius);
        }

        #endregion

        #region Overrides

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            if (_hasNavigated)
            {
                return;
            }

            _hasNavigated = true;
            base.OnNavigatedTo(parameters);
            IsBusy = true;

            ((App)App.Current).ShouldBlurOnHide = false;
            var locationStatus = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
            ((App) App.Current).ShouldBlurOnHide = true;

            // Any status other than Granted is treated as denied, which shows the alert and keeps
            // the constructor's starting area.
            CanShowUser = (locationStatus == PermissionStatus.Granted);
            if (CanShowUser)
            {
                // Only the center moves; the current radius is kept.
                SearchArea = MapSpan.FromCenterAndRadius(await _locationService.GetCurrentPositionAsync(), SearchArea.Radius);
            }
            else
            {
                await PageDialogService.DisplayAlertAsync("Location Denied", "Access to your location is being blocked. Please go to the Settings app and allow location access, then try again.", "OK");
            }

            await FindLocationsAsync();
            // When the center is still the default position and pins exist, the first pin becomes
            // the center; after sorting, that pin has the lowest location type.
            if (SearchArea.Center.IsDefaultPosition() && PinCollection.Count > 0)
            {
                SearchArea = MapSpan.FromCenterAndRadius(PinCollection[0].Position, SearchArea.Radius);
            }

            // Set only after the recentering above, so that move does not turn on CanSearch.
            _mapInitialized = true;
            IsBusy = false;
        }

        #endregion

        #region Methods

        private async Task FindLocationsAsync()
        {
            // The radius is sent in miles, together with the center's latitude and longitude.
            var locations = await _locationService.GetLocationsAsync(SearchArea.Center.Latitude, SearchArea.Center.Longitude, SearchArea.Radius.Miles);
            // OrderBy is a stable sort, so locations with the same type keep the order the service
            // returned.
            var sortedLocations = locations.OrderBy(location => location.LocationType);

            // The same collection instance is cleared and refilled, so the map receives
            // collection-change events rather than a new property value.
            PinCollection.Clear();
            foreach (var location in sortedLocations)
            {
                PinCollection.Add(new LocationPin
                {
                    Address = location.Address1,
                    Label = location.Name,
                    Position = new Position(location.Latitude, location.Longitude),
                    Type = PinType.Place,
                    LocationType = location.LocationType
                });
            }

            // Turned off once results for the current area are shown; a new area change is needed
            // to enable it again.
            CanSearch = false;
        }

        #endregion

        #region Properties

        public bool CanShowUser
        {
            get => _canShowUser;
            set => SetProperty(ref _canShowUser, value);
        }

        public DelegateCommand SearchAreaCommand =>
            _searchAreaCommand ?? (_searchAreaCommand =
                new DelegateCommand(ExecuteSearchAreaCommand).ObservesCanExecute(() => IsNotBusy));

        private async void ExecuteSearchAreaCommand()
        {
            IsBusy = true;
            await FindLocationsAsync();
            IsBusy = false;
        }

        public MapSpan SearchArea
        {
            get => _searchArea;
            set
            {
                // CanSearch is turned on only when the span actually differs, the map is
                // initialized and HasAtmLocator is set; this setter never turns it off. It is set
                // before SetProperty, so it is already true when the SearchArea change is raised.
                if (_searchArea != value && _mapInitialized && _settings.HasAtmLocator)
                {
                    CanSearch = true;
                }
                SetProperty(ref _searchArea, value);
            }
        }

        public ObservableCollection<LocationPin> PinCollection
        {
            get => _pinCollection;
            set => SetProperty(ref _pinCollection, value);
        }

        public bool CanSearch
        {
            get => _canSearch;
            set => SetProperty(ref _canSearch, value);
        }

        #endregion
    }
}
