using HomeBanking.Api.Models;
using System;
using Prism.Events;

namespace MobileBanking.Events
{
    /// <summary>
    /// Represents the Pub Sub event that is triggered whenever a view needs to be reset and its binding context refreshed, it expects the payload be its <see cref="Type"/>
    /// </summary>
    public class ResetEvent : PubSubEvent<Type> {}
}
