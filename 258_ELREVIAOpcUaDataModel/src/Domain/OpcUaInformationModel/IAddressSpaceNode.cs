using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel {
    /// <summary>Node object of an OPC UA information model.</summary>
    [ReleasedInterface()]
    public interface IAddressSpaceNode {
        /// <summary>
        /// Display name of the node.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Formatted browse name of the node.
        /// </summary>
        string BrowseNameFormatted { get; }

        /// <summary>
        /// Numeric node class attribute value of the node.
        /// </summary>
        int NodeClassNumeric { get; }

        /// <summary>
        /// Formatted node id attribute value of the node.
        /// </summary>
        string NodeIdFormatted { get; }

        /// <summary>
        /// Formatted reference, which leads to this node.
        /// </summary>
        string ReferenceIdToParentFormatted { get; }

        /// <summary>
        /// Access level attribute value of the node.
        /// </summary>
        NodeAccessLevelType AccessLevel { get; }

        /// <summary>
        /// Dimensionality attribute value of the node.
        /// </summary>
        IOpcDimensionality Dimensionality { get; }

        /// <summary>
        /// Read flag that indicates if the node is a placeholder node or not.
        /// </summary>
        bool IsPlaceholder { get; }

        /// <summary>
        /// Read flag that indicates if the node is a optional node or not.
        /// </summary>
        bool IsOptional { get; }
    }
}
