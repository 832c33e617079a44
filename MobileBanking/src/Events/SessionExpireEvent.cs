using HomeBanking.Api.Gateway.Shared;
using Prism.Events;

namespace MobileBanking.Events
{
    /// <summary>
    /// Represents a Pub Sub Event for when a session expires
    /// </summary>
    public class SessionExpireEvent : PubSubEvent<HttpEventArgs>
    {
    }
}
