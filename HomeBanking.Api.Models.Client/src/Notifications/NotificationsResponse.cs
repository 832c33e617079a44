/*
 * Returns a list of notifications inside a client response.
 */
using HomeBanking.Api.Models.Client.Entity;
using HomeBanking.Api.Models.Shared;
using System.Collections.Generic;

namespace HomeBanking.Api.Models.Client.Notifications
{
    public class NotificationsResponse : ClientResponse
    {
        public List<Notification> Notifications { get; set; }

        /// <summary>
        /// The parameterless and header-only constructors leave Notifications null, so readers must
        /// check it before enumerating.
        /// </summary>
        public NotificationsResponse() 
        {
        }

        public NotificationsResponse(Header header) : base(header)
        {
        }

        public NotificationsResponse(Header header, List<Notification> notifications) : base(header)
        {
            this.Notifications = notifications;
        }
    }
}
