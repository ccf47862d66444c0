using Lanrovel.OpcUaModel.InformationModel.InformationModel;

namespace Lanrovel.OpcUaModel.InformationModel.InputModels 
{
    /// <summary>
    /// Defines the structure of a data type node.
    /// </summary>
    public class DataTypeNode {
        /// <summary>
        /// The localized browse name for the object.
        /// </summary>
        public string BrowseName { get; set; }
        
        /// <summary>
        /// The namespace index for the browse name.
        /// </summary>
        public int BrowseNameNsIndex { get; set; }
        
        /// <summary>
        /// The localized description for the object.
        /// </summary>
        public string Description { get; set; }
        
        /// <summary>
        /// The locale used for the description.
        /// </summary>
        public string DescriptionLocale { get; set; }
        
        /// <summary>
        /// The localized display name for the object.
        /// </summary>
        public string DisplayName { get; set; }
        
        /// <summary>
        /// The locale used for the display name.
        /// </summary>
        public string DisplayNameLocale { get; set; }
        
        /// <summary>
        /// The node id for the parent data type.
        /// </summary>
        public NodeId ParentType { get; set; }
        
        /// <summary>
        /// A definition for the fields if the data type represents a structure or enumeration.
        /// </summary>
        public DataTypeDefinition Definition { get; set; }
        
        /// <summary>
        /// A qualified name for the source data type for a variable.
        /// </summary>
        public string SourceType { get; set; }
    }
}
