using System;
using System.Collections.Generic;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.TCI.Contracts.Model.TPF;

namespace Lanrovel.Engineering.TCI.Contracts.Services
{
    /// <summary>
    /// Reads the hand-over file (TPF) that an engineering system names on the command line and
    /// hands out the connections of its selected devices.
    /// </summary>
    [Service]
    public interface ITCIManager : IComponent, IDisposable
    {
        bool TCIActive { get; }

        ReadOnlyCollection<ITpfDeviceItem> Devices { get; }

        void OnMainFormShown();

        IEnumerable<ConnectionInformation> GetConnections();

        event EventHandler ConnectionsRead;
    }
}
