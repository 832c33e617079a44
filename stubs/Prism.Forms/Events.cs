// Stand-in for Prism.Forms: the event aggregator; subscribers are held weakly, as long as they live.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Prism.Events
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEventType), out var existing))
                    _events[typeof(TEventType)] = existing = new TEventType();
                return (TEventType)existing;
            }
        }
    }

    public class SubscriptionToken { }

    /// <summary>A delegate that does not keep its target alive.</summary>
    sealed class WeakDelegate
    {
        readonly WeakReference _target;
        readonly MethodInfo _method;
        readonly Type _type;
        readonly Delegate _static;

        public WeakDelegate(Delegate d)
        {
            if (d.Target == null) _static = d;
            else { _target = new WeakReference(d.Target); _method = d.Method; _type = d.GetType(); }
        }

        public bool IsAlive => _static != null || _target.IsAlive;

        public Delegate Get()
        {
            if (_static != null) return _static;
            var target = _target.Target;
            return target == null ? null : _method.CreateDelegate(_type, target);
        }
    }

    public abstract class EventBase
    {
        readonly List<(WeakDelegate Action, WeakDelegate Filter)> _subscriptions = new List<(WeakDelegate, WeakDelegate)>();

        protected SubscriptionToken InternalSubscribe(Delegate action, Delegate filter)
        {
            lock (_subscriptions)
                _subscriptions.Add((new WeakDelegate(action), filter == null ? null : new WeakDelegate(filter)));
            return new SubscriptionToken();
        }

        /// <summary>Calls each live subscriber whose filter takes the payload; collected ones are dropped.</summary>
        protected void InternalPublish(params object[] arguments)
        {
            List<(Delegate Action, Delegate Filter)> live;
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => !s.Action.IsAlive || s.Filter?.IsAlive == false);
                live = _subscriptions.Select(s => (s.Action.Get(), s.Filter?.Get())).ToList();
            }
            foreach (var (action, filter) in live)
                if (action != null && (filter == null || (bool)filter.DynamicInvoke(arguments)))
                    action.DynamicInvoke(arguments);
        }
    }

    public class PubSubEvent : EventBase
    {
        public SubscriptionToken Subscribe(Action action) => InternalSubscribe(action, null);

        public void Publish() => InternalPublish();
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action) => InternalSubscribe(action, null);

        public SubscriptionToken Subscribe(Action<TPayload> action, Predicate<TPayload> filter) => InternalSubscribe(action, filter);

        public void Publish(TPayload payload) => InternalPublish(payload);
    }
}
