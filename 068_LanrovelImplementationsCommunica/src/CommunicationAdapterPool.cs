/*
 * Keeps a list of registered communication adapters and collects the channels they report.
 * Register stores an adapter and then raises CommunicationAdapterRegistered. The channel queries
 * call SearchAvailableChannels, trace any exception and carry on, so a failing adapter adds no
 * channels instead of raising an error.
 */
namespace Lanrovel.Implementations.Communication
{
    using System;
    using System.Collections.Generic;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Communication.Contracts.Model;
    using Lanrovel.Engineering.Communication.Contracts.Services;

    [Component]
    public class CommunicationAdapterPool : ICommunicationAdapterPool
    {
        private readonly ITracing tracing;
        /// <summary>
        /// Register does not check for duplicates, so an adapter registered twice is searched twice
        /// by GetAvailableChannels.
        /// </summary>
        private readonly List<ICommunicationAdapter> adapters = new List<ICommunicationAdapter>();

        public CommunicationAdapterPool()
        {
            this.tracing = SystemManager.GetTracing(this);
        }

        public void Register(ICommunicationAdapter adapter)
        {
            this.tracing.EnterService(adapter);
            // A null adapter throws here, so it is neither stored nor announced.
            if (adapter == null)
            {
                throw new ArgumentNullException("adapter");
            }

            this.adapters.Add(adapter);
            // The event fires after the add, so handlers already see the new adapter in
            // RegisteredAdapters.
            this.OnCommunicationAdapterRegistered(adapter);
            this.tracing.LeaveService();
        }

        public event EventHandler<ICommunicationAdapter> CommunicationAdapterRegistered;

        public IEnumerable<ICommunicationAdapter> RegisteredAdapters
        {
            // Returns the list itself, not a copy, so callers see later registrations.
            get { return this.adapters; }
        }

        public ICommunicationAdapter GetCommunicationAdapter(IChannel channel)
        {
            this.tracing.EnterService(channel);
            // The adapter is read from the channel, not looked up in the pool; a null channel
            // gives null instead of throwing.
            var result = channel != null ? channel.CommunicationAdapter : null;
            this.tracing.LeaveService(result);

            return result;
        }

        public IEnumerable<IChannel> GetAvailableChannels()
        {
            this.tracing.EnterService();
            var result = new List<IChannel>();
            // Example: with three adapters where the first returns two channels, the second throws
            // and the third returns null, the result holds two channels.
            foreach (ICommunicationAdapter adapter in this.adapters)
            {
                try
                {
                    ReadOnlyCollection<IChannel> channels = adapter.SearchAvailableChannels();
                    if (channels != null)
                    {
                        result.AddRange(channels);
                    }
                }
                catch (Exception exception)
                {
                    this.tracing.Exception("ICommunicationAdapter.SearchAvailableChannels failed.", exception);
                }
            }

            this.tracing.LeaveService(result);
            return result;
        }

        public IEnumerable<IChannel> GetAvailableChannels(ICommunicationAdapter communicationAdapter)
        {
            this.tracing.EnterService(communicationAdapter);
            if (communicationAdapter == null)
            {
                throw new ArgumentNullException("communicationAdapter");
            }

            ReadOnlyCollection<IChannel> channels;
            try
            {
                channels = communicationAdapter.SearchAvailableChannels();
            }
            catch (Exception exception)
            {
                this.tracing.Exception("ICommunicationAdapter.SearchAvailableChannels failed.", exception);
                // A thrown search gives an empty collection, but a null returned by the adapter is
                // passed back unchanged.
                channels = new ReadOnlyCollection<IChannel>(new IChannel[0]);
            }

            this.tracing.LeaveService(channels);
            return channels;
        }

        protected virtual void OnCommunicationAdapterRegistered(ICommunicationAdapter e)
        {
            // Raises the event only when at least one handler is attached.
            if (this.CommunicationAdapterRegistered != null)
            {
                this.CommunicationAdapterRegistered(this, e);
            }
        }
    }
}
