using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaDataModel.Domain.IecTypeMapping
{
    /// <summary>
    /// Static class containing constants for all standard attribute names and namespaces.
    /// </summary>
    [ReleasedClass()]
    public abstract class OpcUaMappingAttributes {
        /// <summary>
        /// Constant for the IEC-Attribute name &lt;OpcUaMappingTypeSelectionAttribute.MAPPED_TYPE&gt;
        /// </summary>
        public const string MAPPED_TYPE = "opcua.mapping.type";
        /// <summary>
        /// Constant for the IEC-Attribute name &lt;OpcUaMappingVariableWithUaPropertiesAttribute.TYPE_VARIABLE_WITH_UA_PROPERTIES&gt;
        /// </summary>
        public const string TYPE_VARIABLE_WITH_UA_PROPERTIES = "opcua.mapping.type.variable_with_ua_properties";

        /// <summary>
        /// Constant for the IEC-Attribute name &lt;OpcUaMappingNodesetUriAttribute.ATTRIBUTE_NAME_MODEL_URI&gt;
        /// </summary>
        public const string MODEL_URI = "opcua.mapping.modeluri";
        /// <summary>
        /// Constant for the IEC-Attribute name &lt;OpcUaMappingPublicationdateAttribute.ATTRIBUTE_NAME_PUBLICATION_DATE&gt;
        /// </summary>
        public const string PUBLICATION_DATE = "opcua.mapping.publicationdate";
        /// <summary>
        /// Constant for the IEC-Attribute name &lt;OpcUaMappingNodeIdAttribute.ATTRIBUTE_NAME_EXPANDEDNODEID&gt;
        /// </summary>
        public const string EXPANDED_NODE_ID = "opcua.mapping.nodeid";

        /// <summary>
        /// Constant for the IEC-Attribute name &lt;OpcUaMappingNameAttribute.ATTRIBUTE_NAME_NAME&gt;
        /// </summary>
        public const string MEMBER_NAME = "opcua.mapping.member.name";
        /// <summary>
        /// Constant for the IEC-Attribute name &lt;OpcUaMappingPlaceholderAttribute.ATTRIBUTE_NAME_PLACEHOLDER&gt;
        /// </summary>
        public const string MEMBER_PLACEHOLDER = "opcua.mapping.member.placeholder";
        /// <summary>
        /// Constant for the IEC-Attribute name &lt;OpcUaMappingAccessLevelAttribute.ATTRIBUTE_NAME_ACCESSLEVEL&gt;
        /// </summary>
        public const string MEMBER_ACCESS_LEVEL = "opcua.mapping.member.accesslevel";
    }
}
