/*
 * Prism pub-sub event that is published and received without a payload.
 */
using MobileBanking.Services;
using Prism.Events;

namespace MobileBanking.Events
{
    public class WebLoginEvent : PubSubEvent { }
}
