/*
 * Prism pub-sub event that delivers a Guid payload to subscribers.
 */
using System;
using Prism.Events;

namespace MobileBanking.Events
{
    public class SessionRefreshEvent : PubSubEvent<Guid>
    {
    }
}
