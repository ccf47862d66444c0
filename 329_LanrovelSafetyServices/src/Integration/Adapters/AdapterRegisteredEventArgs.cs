/*
 * Carries the adapter that was just registered to the handlers of the adapter controller's
 * AdapterRegistered event.
 */
using System;
using System.IO;

namespace Lanrovel.Safety.Integration.Adapters
{
    public class AdapterRegisteredEventArgs : EventArgs
    {
        public AdapterRegisteredEventArgs(ISafetyAdapter registeredAdapter)
        {
            RegisteredAdapter = registeredAdapter;
        }

        public ISafetyAdapter RegisteredAdapter { get; private set; }
    }
}
