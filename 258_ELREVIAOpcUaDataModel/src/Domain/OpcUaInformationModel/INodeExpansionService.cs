using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel {
    /// \defgroup ReleasedInterfaceINodeExpansionService INodeExpansionService
    ///
    /// \ingroup ReleasedInterfaces
    ///
    /// \{

    /// <summary>
    /// Service to expand nodes in an OPC UA information model.
    /// For example it is possible to retrieve all components of
    /// a type node regarding its base types and subtypes.
    /// </summary>
    [ReleasedInterface()]
    public interface INodeExpansionService {
        /// <summary>
        /// Retrieves a list of all components of the given type node regarding its base types and subtypes.
        /// This may be used to resolve components for CPP based scripting generation.
        /// </summary>
        /// <param name="model">Information model containing the node to expand.</param>
        /// <param name="node">A type node.</param>
        /// <returns>List of all components of the node.</returns>
        IEnumerable<IAddressSpaceNode> ComponentsOfTypeNodeFlat(
            IInformationModel model, IAddressSpaceNode node);

        /// <summary>
        /// Retrieves a list of all components of the given object node regarding its components.
        /// This may be used to resolve components for CPP based scripting generation.
        /// </summary>
        /// <param name="model">Information model containing the node to expand.</param>
        /// <param name="node">A type node.</param>
        /// <returns>List of all components of the node.</returns>
        IEnumerable<IAddressSpaceNode> ComponentsOfObjectNodeFlat(
            IInformationModel model, IAddressSpaceNode node);

        /// <summary>
        /// Computes a list of all arguments of the given method arguments node.
        /// </summary>
        /// <param name="model">Information model containing the node to expand.</param>
        /// <param name="argumentsNode">The argument node to expand.</param>
        /// <returns>The arguments described by the node.</returns>
        IEnumerable<IMethodArgument> ArgumentsOfMethod(
            IInformationModel model, IAddressSpaceNode argumentsNode);
    }

    /// <summary>
    /// Service to expand nodes in an OPC UA information model.
    /// For example it is possible to retrieve all components of
    /// a type node regarding its base types and subtypes.
    /// </summary>
    [ReleasedInterface()]
    public interface INodeExpansionService2 : INodeExpansionService {
        /// <summary>
        /// Retrieves a list of all components of the given type node regarding its base types and subtypes.
        /// This may be used to resolve components for CPP based scripting generation.
        /// </summary>
        /// <param name="model">Information model containing the node to expand.</param>
        /// <param name="node">A type node.</param>
        /// <returns>List of all components of the node.</returns>
        IEnumerable<IAddressSpaceNode> ComponentsOfNode(
            IInformationModel model, IAddressSpaceNode node);
    }


    /// <summary>
    /// Service to expand nodes in an OPC UA information model.
    /// For example it is possible to retrieve all components of
    /// a type node regarding its base types and subtypes.
    /// </summary>
    [ReleasedInterface()]
    public interface INodeExpansionService3 : INodeExpansionService2, INodeExpansionService {
        /// <summary>
        /// Computes a list of all enum values for a given node type (which must be an enum type).
        /// </summary>
        /// <param name="model">Information model containing the node to expand.</param>
        /// <param name="node">A type node.</param>
        /// <returns>All enum values defined in the given node.</returns>
        IEnumerable<IEnumField> ValuesOfEnum(
            IInformationModel model, IAddressSpaceNode node);
    }

    /// \}
}
