// Written from their callers (in no part): the visual manager's instantiation storage (VisualizationInstantiationStorage)
// keeps one explicit entry per visualization, each with its behaviour per client, and the set of clients that do not
// take the default behaviour.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Compression.Checksums;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// The clients of a visual manager, kept once each (compared by their client object guids).
    /// </summary>
    [TypeGuid("{4F0E2B7C-9A13-4C6D-8E52-7B1D3A6F0C94}")]
    [StorageVersion("3.4.0.0")]
    public class VisualizationClientReferencesSet : GenericObject2
    {
        /// <summary>
        /// Add keeps each reference once, using the references' Equals.
        /// </summary>
        [DefaultSerialization("Clients")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private List<IVisualizationClientsReference> _clients = new List<IVisualizationClientsReference>();

        /// <summary>
        /// Returns a copy, so callers cannot change the set through it.
        /// </summary>
        public ICollection<IVisualizationClientsReference> Clients
        {
            get { return _clients.ToArray(); }
        }

        public bool Contains(IVisualizationClientsReference client)
        {
            return _clients.Contains(client);
        }

        public void Add(IVisualizationClientsReference client)
        {
            // Null is rejected. Adding a client that is already present (by Equals) changes
            // nothing.
            if (client == null)
                throw new ArgumentNullException("client");
            if (!_clients.Contains(client))
                _clients.Add(client);
        }

        public void Remove(IVisualizationClientsReference client)
        {
            // Removes the first equal reference; an absent client is ignored.
            _clients.Remove(client);
        }
    }

    /// <summary>
    /// The instantiation behaviour of one visualization per client; a client without an entry uses the default.
    /// </summary>
    [TypeGuid("{9B3C6E21-58D4-4A7F-A1E0-2C8F5D7B4E36}")]
    [StorageVersion("3.4.0.0")]
    public class VisualizationInstantiationClientBehaviour : GenericObject2
    {
        /// <summary>
        /// Parallel to _behaviours: _behaviours[i] is the behaviour of _clients[i]. SetBehaviour
        /// and RemoveClient always change both lists at the same index, which keeps them aligned.
        /// </summary>
        [DefaultSerialization("Clients")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private List<IVisualizationClientsReference> _clients = new List<IVisualizationClientsReference>();

        [DefaultSerialization("Behaviours")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private List<VisualizationClientInstantiationBehaviour> _behaviours = new List<VisualizationClientInstantiationBehaviour>();

        public ICollection<IVisualizationClientsReference> ContainedClients
        {
            get { return _clients.ToArray(); }
        }

        /// <summary>
        /// A client without an entry yields UseDefault, which makes the caller fall back to a
        /// default behaviour.
        /// </summary>
        public VisualizationClientInstantiationBehaviour GetBehaviour(IVisualizationClientsReference client)
        {
            int index = _clients.IndexOf(client);
            return index < 0 ? VisualizationClientInstantiationBehaviour.UseDefault : _behaviours[index];
        }

        /// <summary>UseDefault removes the client's entry.</summary>
        public void SetBehaviour(IVisualizationClientsReference client, VisualizationClientInstantiationBehaviour behaviour)
        {
            if (client == null)
                throw new ArgumentNullException("client");
            // Removing first keeps at most one entry per client. The new entry goes to the end:
            // setting A, then B, then A again leaves the order B, A. UseDefault only removes the
            // entry.
            RemoveClient(client);
            if (behaviour != VisualizationClientInstantiationBehaviour.UseDefault)
            {
                _clients.Add(client);
                _behaviours.Add(behaviour);
            }
        }

        public void RemoveClient(IVisualizationClientsReference client)
        {
            int index = _clients.IndexOf(client);
            if (index >= 0)
            {
                _clients.RemoveAt(index);
                _behaviours.RemoveAt(index);
            }
        }

        /// <summary>The clients' checksums with their behaviours, in the clients' checksum order.</summary>
        public long CalculateChecksum()
        {
            // Indices are sorted by client checksum, so the result does not depend on the order in
            // which clients were set. Clients set as B then A give the same value as A then B.
            List<int> order = new List<int>();
            for (int i = 0; i < _clients.Count; i++)
                order.Add(i);
            order.Sort((left, right) => Checksum(_clients[left]).CompareTo(Checksum(_clients[right])));
            Crc32 c32 = new Crc32();
            foreach (int i in order)
            {
                // Each client adds the 8 bytes of its long checksum, then its behaviour as the 4
                // bytes of an int.
                c32.Update(BitConverter.GetBytes(Checksum(_clients[i])));
                c32.Update(BitConverter.GetBytes((int)_behaviours[i]));
            }
            return c32.Value;
        }

        private static long Checksum(IVisualizationClientsReference client)
        {
            // Works only for references derived from VisualizationClientsReferenceBase; any other
            // reference makes the cast throw InvalidCastException.
            return ((VisualizationClientsReferenceBase)client).CalculateChecksum();
        }

        public override object Clone()
        {
            // Both lists are copied, so changes on the clone leave the original alone; the client
            // references themselves are shared.
            VisualizationInstantiationClientBehaviour clone = (VisualizationInstantiationClientBehaviour)MemberwiseClone();
            clone._clients = new List<IVisualizationClientsReference>(_clients);
            clone._behaviours = new List<VisualizationClientInstantiationBehaviour>(_behaviours);
            return clone;
        }
    }

    /// <summary>
    /// The explicit instantiation entry of one visualization: its id in the storage, its identification, the
    /// behaviour per client, the number of instances and the scaling factor.
    /// </summary>
    [TypeGuid("{E6A1D4F8-2B7C-4E39-9D05-8C3F1A6B2E71}")]
    [StorageVersion("3.4.0.0")]
    public class VisualizationInstantiationExplicitEntry : GenericObject2, IVisualizationClientInstantiationExplicitEntry3
    {
        [DefaultSerialization("Id")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Assign)]
        private long _lId;

        [DefaultSerialization("Visualization")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private IVisualObjectIdentification _visualization;

        [DefaultSerialization("ClientsBehaviour")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private VisualizationInstantiationClientBehaviour _clientsBehaviour = new VisualizationInstantiationClientBehaviour();

        /// <summary>
        /// Starts at 1 for a new entry. The setter below stores any value as given.
        /// </summary>
        [DefaultSerialization("NumberOfInstances")]
        [StorageVersion("3.5.10.0")]
        [StorageDefaultValue(1)]
        [DefaultDuplication(DuplicationMethod.Assign)]
        private int _nNumberOfInstances = 1;

        /// <summary>
        /// Starts at 100 for a new entry; the setter stores any value as given.
        /// </summary>
        [DefaultSerialization("ScalingFactor")]
        [StorageVersion("3.4.0.0")]
        [StorageDefaultValue(100)]
        [DefaultDuplication(DuplicationMethod.Assign)]
        private int _nScalingFactor = 100;

        public VisualizationInstantiationExplicitEntry()
        {
        }

        /// <summary>
        /// visualization must not be null. The id is stored as given, without any uniqueness check.
        /// </summary>
        public VisualizationInstantiationExplicitEntry(long lId, IVisualObjectIdentification visualization)
        {
            if (visualization == null)
                throw new ArgumentNullException("visualization");
            _lId = lId;
            _visualization = visualization;
        }

        public long Id
        {
            get { return _lId; }
        }

        public IVisualObjectIdentification Visualization
        {
            get { return _visualization; }
        }

        public int NumberOfInstances
        {
            get { return _nNumberOfInstances; }
            set { _nNumberOfInstances = value; }
        }

        public int ScalingFactor
        {
            get { return _nScalingFactor; }
            set { _nScalingFactor = value; }
        }

        /// <summary>
        /// Returns the live object, not a copy, so changes made through it change this entry.
        /// </summary>
        public VisualizationInstantiationClientBehaviour GetClientsBehaviour()
        {
            return _clientsBehaviour;
        }

        /// <summary>
        /// Gives UseDefault when this entry holds nothing for the client.
        /// </summary>
        public VisualizationClientInstantiationBehaviour GetBehaviourForClient(IVisualizationClientsReference client)
        {
            return _clientsBehaviour.GetBehaviour(client);
        }

        public void SetBehaviourForClient(IVisualizationClientsReference client, VisualizationClientInstantiationBehaviour behaviour)
        {
            _clientsBehaviour.SetBehaviour(client, behaviour);
        }

        public override object Clone()
        {
            // The behaviour object is cloned, so clone and original change independently. The
            // visualization identification stays shared through MemberwiseClone.
            VisualizationInstantiationExplicitEntry clone = (VisualizationInstantiationExplicitEntry)MemberwiseClone();
            clone._clientsBehaviour = (VisualizationInstantiationClientBehaviour)_clientsBehaviour.Clone();
            return clone;
        }
    }
}
