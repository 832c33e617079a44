/*
 * Supplies device position and nearby branch or ATM locations to the app. The current position
 * comes from Xamarin.Essentials geolocation, and each successful reading is saved to the position
 * repository so it can serve as a fallback later. Location searches go through the gateway about
 * service, and the last successful result is cached in memory so that GetLocationDetails can look
 * entries up by index.
 */
using HomeBanking.Api.Gateway.Client.Services;
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client;
using HomeBanking.Api.Models.Client.Entity;
using MobileBanking.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms.Maps;
using DbPosition = MobileBanking.Models.Entity.Position;

namespace MobileBanking.Services
{
    public class LocationService : ILocationService
    {
        private readonly IPositionRepository _positionRepository;
        private readonly HomeBanking.Api.Gateway.Client.Services.IAboutService _aboutService;
        /// <summary>
        /// Holds the Settings object present at construction. A Settings instance created later by
        /// SettingsService, when none was stored, is not seen here.
        /// </summary>
        private readonly Models.Entity.Settings _settings;
        /// <summary>
        /// Assigned only by a successful GetLocationsAsync that returns locations, and replaced on
        /// each such call. It stays null until then.
        /// </summary>
        private List<ClientLocation> _locations;

        public LocationService(IPositionRepository positionRepository, ISettingsService settingsService, HomeBanking.Api.Gateway.Client.Services.IAboutService aboutService)
        {
            _positionRepository = positionRepository;
            _settings = settingsService.Settings;
            _aboutService = aboutService;
        }

        public DbPosition GetLastKnownPosition()
        {
            return _positionRepository.GetLast();
        }

        /// <summary>
        /// Asks for location permission first. It then tries a high-accuracy fix with a 10-second
        /// timeout and falls back to the OS last-known location if that throws. If permission is
        /// denied, no location results or any exception occurs, it returns the position last stored
        /// in the repository instead.
        /// </summary>
        public async Task<Position> GetCurrentPositionAsync()
        {
            try
            {
                PermissionStatus permissionStatus = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();

                if (permissionStatus == PermissionStatus.Granted)
                {
                    Location location = null;
                    try
                    {
                        GeolocationRequest geolocationRequest = new GeolocationRequest(GeolocationAccuracy.High, TimeSpan.FromSeconds(10));

                        location = await Geolocation.GetLocationAsync(geolocationRequest);
                    }
                    catch (Exception)
                    {
                        location = await Geolocation.GetLastKnownLocationAsync();
                    }

                    if (location != null)
                    {
                        // Persisting here keeps the repository fallback at the most recent real
                        // reading.
                        _positionRepository.Update(location.Latitude, location.Longitude);
                        return new Position(location.Latitude, location.Longitude);
                    }
                }
            }
            catch (Exception)
            {
                //Unable to get location
            }

            var lastKnownPosition = GetLastKnownPosition();
            return new Position(lastKnownPosition.Latitude, lastKnownPosition.Longitude);
        }

        public async Task<List<ClientLocation>> GetLocationsAsync(double latitude, double longitude, double radius)
        {
            // The ATM-locator flag from settings is sent with the coordinates and radius.
            var response = await _aboutService.GetLocationsAsync(new HomeBanking.Api.Models.Client.About.LocationsRequest(WellKnownData.Header, _settings.HasAtmLocator, latitude, longitude, radius));

            if (response.IsSuccessStatusCode)
            {
                //INFO: Doing this because if I just try to cast it to a ObservableCollection it complains about a List<T> not being cast-able...
                if (response.Response?.Locations != null)
                {
                    _locations = response.Response.Locations.ToList();

                    return _locations;
                }
            }

            // A failed request or a missing location list returns an empty list and leaves the
            // cached _locations as it was.
            return new List<ClientLocation>();
        }

        /// <summary>
        /// Requires an earlier successful GetLocationsAsync. An index at or past Count returns
        /// null, so with three cached locations, index 3 yields null.
        /// </summary>
        public ClientLocation GetLocationDetails(int index)
        {
            if (_locations.Count > index)
            {
                return _locations[index];
            }
            return null;
        }
    }
}
