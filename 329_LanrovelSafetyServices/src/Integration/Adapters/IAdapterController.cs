using System;
using System.IO;

namespace Lanrovel.Safety.Integration.Adapters
{
    /// <summary>
    /// Holds the adapters the host registered and hands them out by type.
    /// </summary>
    public interface IAdapterController
    {
        void Register<TAdapter>(TAdapter adapter) where TAdapter : class, ISafetyAdapter;

        TAdapter GetAdapter<TAdapter>() where TAdapter : class, ISafetyAdapter;

        event EventHandler<AdapterRegisteredEventArgs> AdapterRegistered;
    }
}
