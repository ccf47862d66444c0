/*
 * Keeps at most one PollManager per device identity, held in a dictionary keyed by that identity.
 * Create returns the existing instance when the identity is already present, so a name, ID or
 * session passed again for that identity is ignored. Remove and Clear only drop entries; they do
 * not stop polling.
 */
namespace Lanrovel.Engineering.Trend
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    using Lanrovel.Engineering.Trend.Contracts;
    using Lanrovel.Engineering.Trend.Contracts.Model.Specification;
    using Lanrovel.Engineering.Trend.HelperClasses;
    using Lanrovel.Engineering.Trend.Contracts.Model.DomainModel;
    using Lanrovel.Engineering.Trend.Contracts.Session;

    public sealed class PollManagers
    {
        #region Fields

        Dictionary<IDeviceIdentity, PollManager> pollManagers = new Dictionary<IDeviceIdentity, PollManager>();

        #endregion Fields

        #region Constructor

        public PollManagers()
        {
        }

        #endregion Constructor

        #region Properties
        public int Count
        {
            get
            {
                return this.pollManagers.Count;
            }
        }
        #endregion Properties

        #region Public Methods

        public PollManager GetPollManager(IDeviceIdentity deviceReferenceId)
        {
            if (this.pollManagers.ContainsKey(deviceReferenceId))
            {
                return pollManagers[deviceReferenceId];
            }

            return null;
        }

        public ReadOnlyCollection<PollManager> ToList()
        {
            if (pollManagers.Count == 0)
            {
                // An empty registry yields null rather than an empty collection, so callers must
                // check for null.
                return null;
            }

            // A copy taken now; managers added later do not appear in it.
            return new List<PollManager>(pollManagers.Values).AsReadOnly();
        }

        public PollManager Create(string deviceName, string deviceId, IDeviceIdentity deviceReferenceId, ISession session)
        {
            if (pollManagers.ContainsKey(deviceReferenceId))
            {
                return pollManagers[deviceReferenceId];
            }
            else
            {
                PollManager pollManager = new PollManager(deviceName, deviceId, deviceReferenceId, session);
                pollManagers[deviceReferenceId] = pollManager;
                return pollManager;
            }
        }

        public bool Remove(IDeviceIdentity deviceReferenceId)
        {
            if (!pollManagers.ContainsKey(deviceReferenceId))
            {
                return false;
            }
            // The key was checked above, so this returns true.
            return pollManagers.Remove(deviceReferenceId);
        }

        public void Clear()
        {
            pollManagers.Clear();
        }
        #endregion Public Methods
    }
}
