/*
 * Keeps one PollManager per device identity and hands back the existing one when Create is called
 * again for the same key.
 */
#region

using System.Collections.Generic;
using System.Collections.ObjectModel;

using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Session;

#endregion

namespace Lanrovel.Datalogger.Core
{
    public sealed class PollManagers
    {
        readonly Dictionary<IDeviceIdentity, PollManager> pollManagers = new Dictionary<IDeviceIdentity, PollManager>();

        public PollManagers()
        {
        }

        public int Count
        {
            get
            {
                return pollManagers.Count;
            }
        }

        public PollManager GetPollManager(IDeviceIdentity deviceReferenceId)
        {
            if (pollManagers.ContainsKey(deviceReferenceId))
            {
                return pollManagers[deviceReferenceId];
            }

            return null;
        }

        public ReadOnlyCollection<PollManager> ToList()
        {
            // Returns null, not an empty collection, when nothing is registered.
            return pollManagers.Count == 0 ? null : new List<PollManager>(pollManagers.Values).AsReadOnly();
        }

        /// <summary>
        /// An existing entry is returned as it is, and the name, id and session passed here are
        /// then ignored.
        /// </summary>
        public PollManager Create(string deviceName, string deviceId, IDeviceIdentity deviceReferenceId, ISession session)
        {
            if (pollManagers.ContainsKey(deviceReferenceId))
            {
                return pollManagers[deviceReferenceId];
            }

            PollManager pollManager = new PollManager(deviceName, deviceId, deviceReferenceId, session);
            pollManagers[deviceReferenceId] = pollManager;

            return pollManager;
        }

        public bool Remove(IDeviceIdentity deviceReferenceId)
        {
            // False when the key is not registered.
            return pollManagers.ContainsKey(deviceReferenceId) && pollManagers.Remove(deviceReferenceId);
        }

        /// <summary>
        /// Only drops the entries; no PollManager is stopped here.
        /// </summary>
        public void Clear()
        {
            pollManagers.Clear();
        }
    }
}
