using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client;
using HomeBanking.Api.Models.Client.About;
using HomeBanking.Api.Models.Client.Entity;
using HomeBanking.Api.Models.Client.Notifications;
using HomeBanking.Api.Models.Client.Security;
using MobileBanking.Models;

namespace MobileBanking.Services
{
    /// <summary>
    /// The app settings kept on the device and refreshed from the server, with the notices,
    /// security questions, helpful links and disclosures that come with them.
    /// </summary>
    public interface ISettingsService
    {
        /// <summary>
        /// Null until settings have been stored on the device.
        /// </summary>
        Models.Entity.Settings Settings { get; }
        Task<UpdateSettingsResult> UpdateSettingsFromWebAsync();
        Task<GetImageResult> GetLoginImageAsync(DateTime loginImageDate);
        Task<ApiResponse<NotificationsResponse>> GetNotificationsAsync(NotificationDisplay notificationDisplay);
        Task<bool> NotificationExistsAsync(Notification notification);
        Task CleanNotificationsAsync(IList<Notification> notifications);
        Task AddNotificationAsync(Notification notification);
        IList<SecurityQuestion> GetSecurityQuestionsByNumber(SecurityQuestionGroup number);
        IEnumerable<HelpfulLink> GetHelpfulLinks(short? lowestPriority = null);
        Task<ApiResponse<DisclosureResponse>> GetDiclosureAsync(DisclosureType disclosureType);
        Task UpdateFingerprintUserAsync(Guid userId = default);
    }
}
