using System.Collections.Generic;
using ELREVIA.OpcUaInformationModelRepository;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel {
    /// <summary>Interface for single information models.</summary>
    [ReleasedInterface()]
    public interface IInformationModel {
        /// <summary>
        /// Gets the model identification of this information model.
        /// </summary>
        IOpcUaInformationModelIdentification Id { get; }

        /// <summary>
        /// Gets a list of ids of the referenced information models.
        /// If present the IEC language model has to be expanded by
        /// the types contained in these models.
        /// </summary>
        IEnumerable<IOpcUaInformationModelIdentification> ReferencedModelIds { get; }

        /// <summary>
        /// Gets the node with given formatted nodeId.
        /// </summary>
        /// <param name="nodeId">The formatted nodeId of the node to get.</param>
        /// <returns>The node with the given nodeId;
        /// or null, if no node is found.</returns>
        IAddressSpaceNode NodeForId(string nodeId);

        /// <summary>
        /// Provides the information model's namespace/namespaceIndex mapping table.
        /// </summary>
        /// <returns>A dictionary with the key being the namespace index and the value being the namespace URI </returns>
        IDictionary<ushort, string> NamespaceTable();

        /// <summary>
        /// Takes a formatted Expanded NodeId and returns the formatted NodeId with namespace URI replaced by the namespace index specified in the NS index table
        /// </summary>
        /// <param name="expandedNodeIdFormatted">The nodeId to convert formatted like "nsu=http://opcfoundation.org/UA/;i=1234".</param>
        /// <returns>A formatted nodeid like: ns=0;i=1234.</returns>
        string ToNodeId(string expandedNodeIdFormatted);
    }
}
