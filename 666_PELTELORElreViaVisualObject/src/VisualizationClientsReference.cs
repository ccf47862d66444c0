using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Compression.Checksums;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// A reference to the visualization clients one instantiation behaviour applies to, by the
    /// guids of the client objects (the visual manager's sub objects).
    /// </summary>
    public abstract class VisualizationClientsReferenceBase : GenericObject2, IVisualizationClientsReference
    {
        [DefaultSerialization("ClientObjectGuids"), StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid[] _clientObjectGuids = new Guid[0];

        protected VisualizationClientsReferenceBase()
        {
        }

        protected VisualizationClientsReferenceBase(Guid[] clientObjectGuids)
        {
            if (clientObjectGuids == null)
                throw new ArgumentNullException("clientObjectGuids");
            _clientObjectGuids = (Guid[])clientObjectGuids.Clone();
        }

        public Guid[] ClientObjectGuids
        {
            get { return (Guid[])_clientObjectGuids.Clone(); }
        }

        /// <summary>The names of the referenced client objects in the project, in order, separated by commas.</summary>
        public virtual string GetResultingName(int nProjectHandle)
        {
            List<string> names = new List<string>();
            foreach (Guid guid in _clientObjectGuids)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
                if (mos != null)
                    names.Add(mos.Name);
            }
            return string.Join(", ", names.ToArray());
        }

        /// <summary>A checksum over the client guids in their order (it goes into the instantiation storage's checksum).</summary>
        public long CalculateChecksum()
        {
            Crc32 c32 = new Crc32();
            foreach (Guid guid in _clientObjectGuids)
            {
                c32.Update(guid.ToByteArray());
            }
            return c32.Value;
        }

        public override bool Equals(object obj)
        {
            VisualizationClientsReferenceBase other = obj as VisualizationClientsReferenceBase;
            return other != null && other.GetType() == GetType() && other._clientObjectGuids.SequenceEqual(_clientObjectGuids);
        }

        public override int GetHashCode()
        {
            int hash = GetType().GetHashCode();
            foreach (Guid guid in _clientObjectGuids)
            {
                hash = hash * 31 + guid.GetHashCode();
            }
            return hash;
        }

        public override object Clone()
        {
            VisualizationClientsReferenceBase clone = (VisualizationClientsReferenceBase)MemberwiseClone();
            clone._clientObjectGuids = (Guid[])_clientObjectGuids.Clone();
            return clone;
        }
    }

    /// <summary>
    /// An independent client object (one that does not need the visualization downloaded with the
    /// main application). The instantiation storage keeps the clients it handles in a non-default
    /// way and sorts them by checksum.
    /// </summary>
    [TypeGuid("{6C8E5A2B-0D4F-4E61-9B7A-3F2C1D5E8A90}")]
    [StorageVersion("3.3.0.0")]
    public class VisualizationClientsReference : VisualizationClientsReferenceBase
    {
        public VisualizationClientsReference()
        {
        }

        public VisualizationClientsReference(Guid clientObjectGuid)
            : base(new Guid[] { clientObjectGuid })
        {
        }
    }

    /// <summary>
    /// The clients that show the visualization downloaded with the main application (those that
    /// require the downloaded visualization): one reference for all of them.
    /// </summary>
    [TypeGuid("{0B7D3E91-4A2C-4F58-8E16-C9A5D2F47B03}")]
    [StorageVersion("3.3.0.0")]
    public class VisualizationMainApplicationDownloadClientsReference : VisualizationClientsReferenceBase
    {
        public VisualizationMainApplicationDownloadClientsReference()
        {
        }

        public VisualizationMainApplicationDownloadClientsReference(Guid[] clientObjectGuids)
            : base(clientObjectGuids)
        {
        }
    }
}
