/*
 * Declares one call that fetches notifications as a NotificationsResponse wrapped in ApiResponse.
 */
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client.Notifications;
using System.Threading.Tasks;

namespace HomeBanking.Api.Gateway.Client.Services
{
    public interface INotificationService
    {
        Task<ApiResponse<NotificationsResponse>> GetNotificationsAsync(NotificationsRequest request);
    }
}
