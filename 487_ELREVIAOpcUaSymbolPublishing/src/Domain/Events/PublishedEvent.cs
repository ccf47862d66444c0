/*
 * Persisted description of one published OPC UA event: the POU and library it comes from, its
 * namespace, its expanded OPC UA type id and an event id, plus a numeric Id and an InternalId.
 * Every property carries storage and duplication attributes, which let the object manager
 * serialize and clone it. All setters are private, so after construction only EventId can change,
 * through SetEventId.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System.Diagnostics;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.Events
{
    [TypeGuid("{66F5A4ED-55C9-4207-A423-FA060E09A69B}")]
    [StorageVersion("4.1.0.0")]
    [DebuggerDisplay("{POUName}: {OpcUaTypeExpandedId}")]
    public class PublishedEvent : GenericObject2, IPublishedItem
    {

        /// <summary>
        /// -1 marks an event that has no assigned Id, both for new instances and for stored data
        /// that lacks this member.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.MemberwiseClone)]
        [DefaultSerialization("Id")]
        [StorageVersion("4.1.0.0")]
        [StorageDefaultValue(-1)]
        public int Id { get; private set; } = -1;

        [DefaultDuplication(DuplicationMethod.MemberwiseClone)]
        [DefaultSerialization("InternalId")]
        [StorageVersion("4.1.0.0")]
        [StorageDefaultValue(-1)]
        public long InternalId { get; private set; } = -1;

        /// <summary>
        /// Creates a fully populated event from inside the assembly.
        /// </summary>
        internal PublishedEvent(
            int iId,
            string stPOUName,
            string stLibraryId,
            string stNamespace,
            string stOpcUaTypeExpandedId,
            string stEventId,
            long lInternalId)
        {
            Id = iId;
            POUName = stPOUName;
            LibraryId = stLibraryId;
            Namespace = stNamespace;
            OpcUaTypeExpandedId = stOpcUaTypeExpandedId;
            EventId = stEventId;
            InternalId = lInternalId;
        }

        /// <summary>
        /// Leaves every string null and both ids at -1 until they are set.
        /// </summary>
        public PublishedEvent() : base ()
        {}

        [DefaultDuplication(DuplicationMethod.MemberwiseClone)]
        [DefaultSerialization("EventId")]
        [StorageVersion("4.1.0.0")]
        [StorageDefaultValue(null)]
        public string EventId { get; private set; }

        [DefaultDuplication(DuplicationMethod.MemberwiseClone)]
        [DefaultSerialization("POUName")]
        [StorageVersion("4.1.0.0")]
        [StorageDefaultValue(null)]
        public string POUName { get; private set; }

        [DefaultDuplication(DuplicationMethod.MemberwiseClone)]
        [DefaultSerialization("LibraryId")]
        [StorageVersion("4.1.0.0")]
        [StorageDefaultValue(null)]
        public string LibraryId { get; private set; }

        [DefaultDuplication(DuplicationMethod.MemberwiseClone)]
        [DefaultSerialization("Namespace")]
        [StorageVersion("4.1.0.0")]
        [StorageDefaultValue(null)]
        public string Namespace { get; private set; }

        /// <summary>
        /// The serialization key is OpcUaNodeId, not the property name, and stored data is read
        /// back under that key.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.MemberwiseClone)]
        [DefaultSerialization("OpcUaNodeId")]
        [StorageVersion("4.1.0.0")]
        [StorageDefaultValue(null)]
        public string OpcUaTypeExpandedId { get; private set; }

        internal void SetEventId(string stNewEventId)
        {
            EventId = stNewEventId;
        }
    }
}
