/*
 * Asks for notifications for a display target, and records whether the caller is a mobile app and
 * whether text should be converted to plain text.
 */
namespace HomeBanking.Api.Models.Client.Notifications
{
    public class NotificationsRequest : ClientRequest
    {
        public NotificationDisplay NotificationDisplay { get; set; }

        public bool IsMobileApp { get; set; }

        public bool ConvertToPlainText { get; set; }

        public NotificationsRequest()
        {
        }

        /// <summary>
        /// convertToPlainText defaults to false when omitted.
        /// </summary>
        public NotificationsRequest(ClientHeader header, NotificationDisplay notificationDisplay, bool isMobileApp, bool convertToPlainText = false) : base(header)
        {
            this.NotificationDisplay = notificationDisplay;
            this.IsMobileApp = isMobileApp;
            this.ConvertToPlainText = convertToPlainText;
        }
    }
}
