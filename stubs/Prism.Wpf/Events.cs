// Stand-in for the parts of Prism's event aggregator (Prism.Events) beside stubs/Prism: events without a payload,
// and subscriptions that name the thread the handler runs on.
using System;
using System.Threading;

namespace Prism.Events
{
    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread
    }

    public class PubSubEvent : EventBase
    {
        private readonly PubSubEvent<object> inner = new PubSubEvent<object>();

        public SubscriptionToken Subscribe(Action action, bool keepSubscriberReferenceAlive = false) => inner.Subscribe(_ => action());

        public SubscriptionToken Subscribe(Action action, ThreadOption threadOption, bool keepSubscriberReferenceAlive = false) => inner.Subscribe(_ => action(), threadOption);

        public void Publish() => inner.Publish(null);
    }

    public static class PubSubEventExtensions
    {
        public static SubscriptionToken Subscribe<T>(this PubSubEvent<T> e, Action<T> action, bool keepSubscriberReferenceAlive)
            => e.Subscribe(action);

        public static SubscriptionToken Subscribe<T>(this PubSubEvent<T> e, Action<T> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive = false)
        {
            // The UI thread is the synchronization context of the subscriber; a background handler goes to the pool.
            var context = SynchronizationContext.Current;
            switch (threadOption)
            {
                case ThreadOption.UIThread when context != null:
                    return e.Subscribe(p => context.Post(_ => action(p), null));
                case ThreadOption.BackgroundThread:
                    return e.Subscribe(p => ThreadPool.QueueUserWorkItem(_ => action(p)));
                default:
                    return e.Subscribe(action);
            }
        }
    }
}
