/*
 * Manages app settings that are cached in local repositories and refreshed from the server. The
 * constructor loads stored settings synchronously. UpdateSettingsFromWebAsync then fetches server
 * settings, downloads the logo only when the server's date is newer, and persists settings,
 * security questions and helpful links. It does not download the login image; it reports through
 * UpdateSettingsResult whether one is needed and the date to store, and the caller then uses
 * GetLoginImageAsync for that. The class also relays notification, disclosure and fingerprint-user
 * storage to its repositories.
 */
using HomeBanking.Api.Gateway.Client.Services;
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client;
using HomeBanking.Api.Models.Client.About;
using HomeBanking.Api.Models.Client.Entity;
using HomeBanking.Api.Models.Client.Notifications;
using HomeBanking.Api.Models.Client.Security;
using HomeBanking.Api.Models.Client.Website;
using MobileBanking.Extensions;
using MobileBanking.Models;
using MobileBanking.Models.Entity;
using MobileBanking.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace MobileBanking.Services
{
    public class SettingsService : ISettingsService
    {
        private ISettingsRepository _settingsRepository;
        private ISecurityQuestionRepository _securityQuestionRepository;
        private IAboutService _aboutService;
        private INotificationService _notificationService;
        private INotificationRepository _notificationRepository;
        private IHelpfulLinkRepository _helpfulLinkRepository;

        public Models.Entity.Settings Settings { get; private set; }

        public SettingsService(ISettingsRepository settingsRepository, ISecurityQuestionRepository securityQuestionRepository, IAboutService aboutService, INotificationService notificationService, INotificationRepository notificationRepository, IHelpfulLinkRepository helpfulLinkRepository)
        {
            _settingsRepository = settingsRepository;
            _securityQuestionRepository = securityQuestionRepository;
            _aboutService = aboutService;
            _notificationService = notificationService;
            _notificationRepository = notificationRepository;
            _helpfulLinkRepository = helpfulLinkRepository;

            // May be null when nothing is stored yet, which UpdateSettingsFromWebAsync handles by
            // creating a new Settings.
            Settings = GetSettingsFromLocalDatabase();
        }

        private Models.Entity.Settings GetSettingsFromLocalDatabase()
        {
            return _settingsRepository.Get();
        }

        private Task<ApiStreamResponse> GetImageLogoStreamAsync()
        {
            return _aboutService.GetAppImageLogoAsync(new ClientRequest(WellKnownData.Header));
        }

        private Task<ApiStreamResponse> GetLoginBackgroundStreamAsync()
        {
            // The device request carries the platform mapped by ToDeviceType, the app version from
            // WellKnownData and the OS version string.
            return _aboutService.GetLoginImageAsync(new DeviceRequest(WellKnownData.Header, DeviceInfo.Platform.ToDeviceType(), WellKnownData.Version, DeviceInfo.VersionString));
        }

        private Task<ApiResponse<SettingsResponse>> GetSettingsFromWebAsync()
        {
            return _aboutService.GetSettingsAsync(new DeviceRequest(WellKnownData.Header, DeviceInfo.Platform.ToDeviceType(), WellKnownData.Version, DeviceInfo.VersionString));
        }

        private Task AddOrUpdateAsync(Models.Entity.Settings settings)
        {
            return _settingsRepository.AddOrUpdateAsync(settings);
        }

        private Task UpdateAsync(byte[] loginImage, DateTime loginImageDate)
        {
            return _settingsRepository.UpdateAsync(loginImage, loginImageDate);
        }

        public async Task<UpdateSettingsResult> UpdateSettingsFromWebAsync()
        {
            UpdateSettingsResult result = new UpdateSettingsResult();

            ApiResponse<SettingsResponse> settingsResponse = await GetSettingsFromWebAsync();

            if (settingsResponse.IsSuccessStatusCode)
            {
                result.IsSuccessful = true;

                // The first successful sync creates a settings record keyed by a new GUID string.
                if (Settings == null)
                {
                    Settings = new Models.Entity.Settings(Guid.NewGuid().ToString());
                }

                if (settingsResponse.Response.MobileAppSettings != null)
                {
                    // The logo is fetched only when the server's logo date is strictly later than
                    // the stored one. Equal dates skip the download.
                    if (settingsResponse.Response.MobileAppSettings.ImageLogoDate > Settings.ImageLogoDate)
                    {
                        ApiStreamResponse stream = await GetImageLogoStreamAsync();

                        // The date is recorded before the download result is checked. A failure
                        // other than 404 therefore keeps the old image but the new date, and the
                        // logo is not retried until the server date advances again.
                        Settings.ImageLogoDate = settingsResponse.Response.MobileAppSettings.ImageLogoDate;

                        if (stream.IsSuccessStatusCode)
                        {
                            using (stream.ResponseStream)
                            {
                                Settings.ImageLogo = stream.ResponseStream.ToArray();
                            }
                        }
                        else if (stream.StatusCode == System.Net.HttpStatusCode.NotFound)
                        {
                            // A 404 from the logo endpoint means the server has no logo, so the
                            // stored image is cleared.
                            Settings.ImageLogo = null;
                        }
                    }

                    // For example, a server date later than the stored date sets NeedsLoginImage
                    // to true, and LoginImageDate carries the server date for GetLoginImageAsync
                    // to persist.
                    result.NeedsLoginImage = settingsResponse.Response.MobileAppSettings.LoginImageDate > Settings.LoginImageDate;
                    result.LoginImageDate = settingsResponse.Response.MobileAppSettings.LoginImageDate;
                }

                // The remaining response fields are applied before saving, so the single
                // AddOrUpdateAsync persists both the logo changes and these fields.
                Settings.UpdateFromResponse(settingsResponse.Response);

                await AddOrUpdateAsync(Settings);

                AddOrUpdateSecurityQuestions(settingsResponse.Response.SecurityQuestions);

                await UpdateHelpfulLinksAsync(settingsResponse.Response.HelpfulLinks);
            }
            else
            {
                // On failure, only NeedsUpdate is read from any body the server returned, and a
                // missing body gives false. IsSuccessful stays at its default.
                result.NeedsUpdate = settingsResponse.Response?.NeedsUpdate ?? false;
            }

            return result;
        }

        /// <summary>
        /// Succeeds on 200 or 404. A 200 stores the image bytes with loginImageDate, and a 404
        /// stores a null image and sets ResetOnNull. Any other status returns the default result
        /// and leaves the stored image and date unchanged.
        /// </summary>
        public async Task<GetImageResult> GetLoginImageAsync(DateTime loginImageDate)
        {
            GetImageResult result = new GetImageResult();

            ApiStreamResponse stream = await GetLoginBackgroundStreamAsync();

            if (stream.IsSuccessStatusCode || stream.StatusCode == System.Net.HttpStatusCode.NotFound)
            {
                if (stream.IsSuccessStatusCode)
                {
                    using (stream.ResponseStream)
                    {
                        result.Image = stream.ResponseStream.ToArray();
                    }
                }
                else
                {
                    //NotFound (404) is success, but indicates to clear the image...
                    result.ResetOnNull = true;
                }

                await UpdateAsync(result.Image, loginImageDate);
            }

            return result;
        }

        public Task<ApiResponse<NotificationsResponse>> GetNotificationsAsync(NotificationDisplay notificationDisplay)
        {
            return _notificationService.GetNotificationsAsync(new NotificationsRequest(WellKnownData.Header, notificationDisplay, true, true));
        }

        public Task<bool> NotificationExistsAsync(HomeBanking.Api.Models.Client.Entity.Notification notification)
        {
            // Local notifications are matched only by RevisionId.
            return _notificationRepository.ExistsAsync(notification.RevisionId);
        }

        public Task CleanNotificationsAsync(IList<HomeBanking.Api.Models.Client.Entity.Notification> notifications)
        {
            // Passes the RevisionIds of the given notifications to the repository's CleanAsync.
            return _notificationRepository.CleanAsync(notifications.Select(notification => notification.RevisionId).ToList());
        }

        public Task AddNotificationAsync(HomeBanking.Api.Models.Client.Entity.Notification notification)
        {
            // Only the RevisionId is stored locally, which is enough for NotificationExistsAsync.
            return _notificationRepository.AddAsync(new MobileBanking.Models.Entity.Notification(notification.RevisionId));
        }

        public IList<SecurityQuestion> GetSecurityQuestionsByNumber(SecurityQuestionGroup number)
        {
            return _securityQuestionRepository.GetByNumber(number);
        }

        public IEnumerable<HelpfulLink> GetHelpfulLinks(short? lowestPriority = null)
        {
            return _helpfulLinkRepository.Get(lowestPriority);
        }

        private void AddOrUpdateSecurityQuestions(IList<SecurityQuestion>[] securityQuestions)
        {
            // The server sends questions as an array of groups. Each question is saved one at a
            // time and synchronously, inside the otherwise asynchronous update.
            foreach (IList<SecurityQuestion> questions in securityQuestions)
            {
                foreach (SecurityQuestion question in questions)
                {
                    _securityQuestionRepository.AddOrUpdate(question);
                }
            }
        }

        private Task UpdateHelpfulLinksAsync(IEnumerable<HelpfulLink> helpfulLinks)
        {
            // The stored helpful links are replaced wholesale by the server's list, so links the
            // server omits are removed.
            return _helpfulLinkRepository.DeleteAndAddAllAsync(helpfulLinks);
        }

        public Task<ApiResponse<DisclosureResponse>> GetDiclosureAsync(DisclosureType disclosureType)
        {
            return _aboutService.GetDisclosureAsync(new DisclosureRequest(WellKnownData.Header, disclosureType));
        }

        /// <summary>
        /// Changes the in-memory Settings before persisting it, so this requires Settings to be
        /// non-null and the new id is visible at once even if the save fails.
        /// </summary>
        public Task UpdateFingerprintUserAsync(Guid userId)
        {
            Settings.FingerprintUserId = userId;
            return _settingsRepository.UpdateAsync(Settings);
        }
    }
}
