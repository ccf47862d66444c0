/*
 * Persisted store of published symbols keyed by their Id, plus a counter that hands out new ids;
 * the stored symbols are filtered by concrete subtype for the two mapping kinds.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.SymbolMapping
{
    [TypeGuid("{7E62F3DE-94BC-4250-ACEB-9137E7419969}")]
    [StorageVersion("4.0.0.0")]
    public class PublishedSymbolRepository : GenericObject2
    {
        [DefaultDuplicationAttribute(DuplicationMethod.Shallow)]
        [DefaultSerializationAttribute("NextInstanceId")]
        [StorageVersionAttribute("4.0.0.0")]
        [StorageDefaultValue(1)]
        private int _nextInstanceId = 1;
        
        [DefaultDuplicationAttribute(DuplicationMethod.Deep)]
        [DefaultSerializationAttribute("SymbolsCollection")]
        [StorageVersionAttribute("4.0.0.0")]
        [StorageDefaultValueEmptyCollection]
        private Dictionary<int, PublishedSymbol> Symbols { get; set; } = new Dictionary<int, PublishedSymbol>();

        internal IEnumerable<PublishedSymbol> All() => Symbols.Values;

        internal IEnumerable<SymbolMappedToExisting> AllMappedToExisting() =>
            Symbols.Values.Where(sym => sym is SymbolMappedToExisting).Cast<SymbolMappedToExisting>();

        internal IEnumerable<SymbolMappedToNew> AllMappedToNew() =>
            Symbols.Values.Where(sym => sym is SymbolMappedToNew).Cast<SymbolMappedToNew>();

        /// <summary>
        /// Throws KeyNotFoundException for an id not in the store.
        /// </summary>
        internal PublishedSymbol ForId(int id) => Symbols[id];
        /// <summary>
        /// Overwrites any symbol already stored under the same Id.
        /// </summary>
        internal void Add(PublishedSymbol symbol) => Symbols[symbol.Id] = symbol;
        /// <summary>
        /// Does nothing if the Id is not present.
        /// </summary>
        internal void Remove(PublishedSymbol symbol) => Symbols.Remove(symbol.Id);
        internal void Clear() => Symbols.Clear();
        /// <summary>
        /// Post-increment: with the counter at 1, the call returns 1 and leaves 2, so ids start at
        /// 1 and are not handed out twice, even after Remove or Clear.
        /// </summary>
        public int NextId() => _nextInstanceId++;
    }
}
