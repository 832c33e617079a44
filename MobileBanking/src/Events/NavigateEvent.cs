/*
 * Prism pub-sub event that carries a single string payload.
 */
using System;
using Prism.Events;

namespace MobileBanking.Events
{
    public class NavigateEvent : PubSubEvent<String>
    {
    }
}
