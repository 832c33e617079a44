namespace HomeBanking.Api.Models.Client.Entity
{
    /// <summary>
    /// Notification model which matches alert.js object
    /// </summary>
    public class Notification
    {
        /// <summary>
        /// Notification body, can contain html if needed
        /// </summary>
        public string NotificationBody { get; set; }
        /// <summary>
        /// Background color of the notification
        /// </summary>
        public string NotificationBackground { get; set; }
        /// <summary>
        /// Icon for the notification
        /// </summary>
        public string NotificationIcon { get; set; }
        /// <summary>
        /// Allow dismissal of the notification
        /// </summary>
        public bool AllowDismiss { get; set; }
        /// <summary>
        /// Width of the notification
        /// </summary>
        public int NotificationWidth { get; set; }
        /// <summary>
        /// RevisionId increments if notification is changed at all
        /// </summary>
        public string RevisionId { get; set; }
    }
}
