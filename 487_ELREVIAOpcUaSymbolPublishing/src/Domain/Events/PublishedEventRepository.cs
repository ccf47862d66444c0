/*
 * Persisted store of PublishedEvent objects keyed by their Id, with two counters that hand out new
 * ids. Add overwrites any event that has the same Id, Remove ignores unknown ids, and ForId throws
 * KeyNotFoundException for an id that is not present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.Events
{
    [TypeGuid("{2236003B-3546-4047-B9AB-6DE1C5274690}")]
    [StorageVersion("4.1.0.0")]
    public class PublishedEventRepository : GenericObject2
    {
        [DefaultDuplication(DuplicationMethod.MemberwiseClone)]
        [DefaultSerialization("NextEventId")]
        [StorageVersion("4.1.0.0")]
        [StorageDefaultValue(1)]
        private int _nextEventId = 1;

        /// <summary>
        /// Seeded from the hash of a new Guid, so the internal ids of separate repositories are
        /// likely to differ; the signed hash is reinterpreted as unsigned.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.MemberwiseClone)]
        [DefaultSerialization("NextInternalEventId")]
        [StorageVersion("4.1.0.0")]
        [StorageDefaultValue(1)]
        private UInt32 _nextInternalEventId = (UInt32)Guid.NewGuid().GetHashCode();

        [DefaultDuplication(DuplicationMethod.PointerClone)]
        [DefaultSerialization("EventsCollection")]
        [StorageVersion("4.1.0.0")]
        [StorageDefaultValueEmptyCollection()]
        private Dictionary<int, PublishedEvent> Events { get; set; } = new Dictionary<int, PublishedEvent>();

        internal bool IsEmpty()
        {
            return !Events.Keys.Any();
        }

        internal IEnumerable<PublishedEvent> All()
        {
            return Events.Values;
        }

        internal PublishedEvent ForId(int id)
        {
            return Events[id];
        }

        internal void Add(PublishedEvent @event)
        {
            Events[@event.Id] = @event;
        }

        internal void Remove(PublishedEvent Event)
        {
            Events.Remove(Event.Id);
        }

        internal int NextId()
        {
            // Post-increment: on a fresh repository the first call returns 1 and the next returns
            // 2.
            return _nextEventId++;
        }

        internal Int64 NextInternalId()
        {
            // Returns the current counter widened to Int64, so values stay between 0 and
            // 4294967295; in an unchecked context the counter wraps to 0 after its maximum.
            return _nextInternalEventId++;
        }
    }
}
