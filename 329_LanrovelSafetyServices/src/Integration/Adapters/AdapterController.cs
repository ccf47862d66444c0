/*
 * Keeps the registered adapters in one list guarded by a lock. Register moves an adapter to the
 * end of that list and raises AdapterRegistered after the lock is released. GetAdapter returns the
 * last listed adapter of the requested type, or null when there is none.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.IO;

namespace Lanrovel.Safety.Integration.Adapters
{
    /// <summary>
    /// The adapter controller: the last adapter registered for a type is the one handed out.
    /// </summary>
    public class AdapterController : IAdapterController
    {
        private readonly List<ISafetyAdapter> adapters = new List<ISafetyAdapter>();

        public event EventHandler<AdapterRegisteredEventArgs> AdapterRegistered;

        public void Register<TAdapter>(TAdapter adapter) where TAdapter : class, ISafetyAdapter
        {
            if (adapter == null)
            {
                throw new ArgumentNullException(nameof(adapter));
            }

            lock (adapters)
            {
                // Removing the adapter first keeps it in the list only once, so registering it
                // again makes it the newest entry.
                adapters.Remove(adapter);
                adapters.Add(adapter);
            }

            AdapterRegistered?.Invoke(this, new AdapterRegisteredEventArgs(adapter));
        }

        public TAdapter GetAdapter<TAdapter>() where TAdapter : class, ISafetyAdapter
        {
            lock (adapters)
            {
                return adapters.OfType<TAdapter>().LastOrDefault();
            }
        }
    }
}
