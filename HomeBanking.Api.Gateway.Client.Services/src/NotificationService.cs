/*
 * Implements INotificationService by forwarding the NotificationsRequest to "/Notifications"
 * through the shared Client and returning the gateway call's task unawaited and unchanged.
 */
using HomeBanking.Api.Gateway.Client.Services;
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client.Notifications;
using System.Threading.Tasks;

namespace HomeBanking.Api.Gateway.Client.Services
{
    public class NotificationService : BaseService, INotificationService
    {
        public NotificationService(IGatewayClient client) : base(client)
        {
        }

        public Task<ApiResponse<NotificationsResponse>> GetNotificationsAsync(NotificationsRequest request) => Client.GetResponseAsync<NotificationsResponse>(Endpoints.NotificationEndpoints.Notifications, request);
    }
}
