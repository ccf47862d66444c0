/*
 * Base class for a published symbol: a numeric id, a display name and the expanded OPC UA type id
 * it maps to, each persisted through storage attributes.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.SymbolMapping
{
    public abstract class PublishedSymbol : GenericObject2, IPublishedItem
    {
        [DefaultDuplicationAttribute(DuplicationMethod.Shallow)]
        [DefaultSerializationAttribute("Id")]
        [StorageVersionAttribute("4.0.0.0")]
        [StorageDefaultValue(-1)]
        public int Id { get; protected set; } = -1;

        protected PublishedSymbol(int id, string name, string opcUaTypeExpandedId)
        {
            Id = id;
            Name = name;
            OpcUaTypeExpandedId = opcUaTypeExpandedId;
        }

        /// <summary>
        /// Changes only the name; the Id, which keys the repository dictionary, stays the same.
        /// </summary>
        internal void Rename(string newName)
        {
            Name = newName;
        }

        protected PublishedSymbol()
        {}

        [DefaultDuplicationAttribute(DuplicationMethod.Shallow)]
        [DefaultSerializationAttribute("Name")]
        [StorageVersionAttribute("4.0.0.0")]
        [StorageDefaultValue(null)]
        public string Name { get; protected set; }
        
        [DefaultDuplicationAttribute(DuplicationMethod.Shallow)]
        [DefaultSerializationAttribute("OpcUaNodeId")]
        [StorageVersionAttribute("4.0.0.0")]
        [StorageDefaultValue(null)]
        protected string OpcUaTypeExpandedId { get; set; }
        
        /// <summary>
        /// Converts the stored expanded id into the given model's node id form.
        /// </summary>
        internal string OpcUaTypeId(IInformationModel model) => model.ToNodeId(OpcUaTypeExpandedId);
    }
}
