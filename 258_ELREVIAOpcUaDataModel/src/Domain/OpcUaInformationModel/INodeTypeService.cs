using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel {
    /// <summary>Service for requests for node types.</summary>
    [ReleasedInterface()]
    public interface INodeTypeService {
        /// <summary>
        /// Determines the type node of the given node.
        /// </summary>
        /// <param name="model">The information model containing the node.</param>
        /// <param name="node">The node to get the type from.</param>
        /// <returns>The type of the given node.</returns>
        IAddressSpaceNode TypeOfNode(IInformationModel model, IAddressSpaceNode node);

        /// <summary>
        /// Determines the list of all base types.
        /// </summary>
        /// <param name="model">The information model containing the node.</param>
        /// <param name="node">The type node to determine the base types from.</param>
        /// <returns>The list of the requested base types.</returns>
        IEnumerable<IAddressSpaceNode> BaseTypesOfNode(IInformationModel model, IAddressSpaceNode node);


        /// <summary>
        /// Determines the TypeDefinition of the given node.
        /// </summary>
        /// <param name="model">The information model containing the node.</param>
        /// <param name="node">The node to get the type definition from.</param>
        /// <returns>The type of the given node.</returns>
        IAddressSpaceNode TypeDefinitionOfNode(IInformationModel model, IAddressSpaceNode node);

        /// <summary>
        /// Determines the binary encoding node of the given structure type node.
        /// </summary>
        /// <param name="model">The information model containing the node.</param>
        /// <param name="typeNode">The structure type node to determine the binary encoding node from.</param>
        /// <returns>Binary encoding node node of the requested structure node</returns>
        IAddressSpaceNode BinaryEncodingOfStructure(IInformationModel model, IAddressSpaceNode typeNode);

        /// <summary>
        /// determines whether the given node describes a folder (browse name references type node with nodeId 61)
        /// </summary>
        /// <param name="model">The information model containing the node.</param>
        /// <param name="node">The node to determine the instance declaration name candidate.</param>
        /// <returns>True if the node describes a folder; otherwise false.</returns>
        bool IsFolder(IInformationModel model, IAddressSpaceNode node);
    }
}
