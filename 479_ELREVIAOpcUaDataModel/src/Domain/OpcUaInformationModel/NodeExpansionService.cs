/*
 * Answers which nodes sit below a given node when an OPC UA information model is expanded: the
 * node to expand in place of an instance, the component, property and organized children of a
 * node, the members gathered across a type hierarchy, and the fields, enum values and method
 * arguments held in data type definitions and argument values. Interface-typed arguments are cast
 * to InformationModel and AddressSpaceNode, so other implementations cause an invalid cast.
 * Type-level members come from ComponentsOfObjectTypeFlat and FieldsOfStructureTypeFlat.
 * Object-level views merge those members with the object's own references, keyed by display name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Opc.Ua;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel
{
	[TypeGuid("{B96D01DB-1787-43FD-BE05-D7CEDB78B88E}")]
	public class NodeExpansionService : INodeExpansionService3, INodeExpansionService2, INodeExpansionService
	{
		public NodeExpansionService()
		{ }
		
		/// <summary>
		/// Placeholder objects whose type is a folder give null. Other objects, and variables that
		/// are not method arguments, give the node that TypeOfNode returns. Method arguments, types
		/// and every other node class give the node itself.
		/// </summary>
		public AddressSpaceNode NodeForExpansion(InformationModel model, AddressSpaceNode ofNode)
		{
			switch (ofNode.NodeClass)
			{
				case NodeClass.Object:
					if (ofNode.IsPlaceholder)
					{
						if (NodeTypeService.Instance.IsFolder(model, ofNode))
						{
							return null;
						}
					}
					return NodeTypeService.Instance.TypeOfNode(model, ofNode);
				case NodeClass.Variable:
					// Method Arguments need to be ignored
					// this method is called on output and input arguments
					if (NodeTypeService.Instance.IsMethodArgument(model, ofNode))
						return ofNode;
					return NodeTypeService.Instance.TypeOfNode(model, ofNode);
				case NodeClass.ObjectType:
				case NodeClass.DataType:
					return ofNode;
				default:
					return ofNode;
			}
		}

		static internal NodeExpansionService Instance { get; } = new NodeExpansionService();

		/// <summary>
		/// Concatenates the forward references for each listed reference type, in the order given.
		/// The result is not deduplicated.
		/// </summary>
		internal IEnumerable<IAddressSpaceNode> ReferencesOfNode(InformationModel model, IAddressSpaceNode node, NodeId[] refIds)
		{
			var references = new List<IAddressSpaceNode>();
			foreach (var nodeId in refIds)
			{
				references.AddRange(model.GetReferences(node, nodeId, isInverse: false));
			}
			return references;
		}
		/// <summary>
		/// The forward reference types treated as component links: components, properties and
		/// organized children.
		/// </summary>
		private static readonly NodeId[] c_ComponentReferences = new NodeId[] {
			ReferenceTypeIds.HasComponent,
			ReferenceTypeIds.HasProperty,
			ReferenceTypeIds.Organizes
		};
		public IEnumerable<IAddressSpaceNode> ComponentsOfNode(IInformationModel model, IAddressSpaceNode node)
		{
			var infoModel = (InformationModel)model;
			return ReferencesOfNode(infoModel, node, c_ComponentReferences);
		}

		public IEnumerable<IAddressSpaceNode> ComponentsOfTypeNodeFlat(IInformationModel model, IAddressSpaceNode node)
		{
			var infoModel = (InformationModel)model;
			return ReferencesOfTypeNodeFlat(infoModel, node, c_ComponentReferences);
		}

		internal IEnumerable<IAddressSpaceNode> ReferencesOfTypeNodeFlat(InformationModel model, IAddressSpaceNode node, NodeId[] refIds)
		{
			var addressSpaceNode = (AddressSpaceNode)node;
			var helper = new ComponentsOfObjectTypeFlat(model, addressSpaceNode, refIds);
			return helper.AllComponentsFlattened();
		}

		public IEnumerable<IAddressSpaceNode> ComponentsOfObjectNodeFlat(IInformationModel model, IAddressSpaceNode node)
		{
			return ComponentsOfObjectNodeFlatPreferObjectMembers((InformationModel)model, (AddressSpaceNode)node, c_ComponentReferences);
		}

		/// <summary>
		/// Starts from the flattened members of the node's type. It then overwrites every entry
		/// whose display name matches one of the object's own references, so instance members
		/// replace declarations and extra object members are added. ToDictionary throws if two type
		/// members share a display name.
		/// </summary>
		internal IEnumerable<IAddressSpaceNode> ComponentsOfObjectNodeFlatPreferObjectMembers(InformationModel model, AddressSpaceNode node, NodeId[] refIds)
		{
			var type = NodeTypeService.Instance.TypeOfNode(model, node);
			var typeMembers = ComponentsOfTypeNodeFlat(model, type).ToDictionary(n => n.DisplayName);

			var objectMembers = ReferencesOfNode(model, node, refIds);
			foreach (var objMember in objectMembers)
			{
				typeMembers[objMember.DisplayName] = objMember;
			}
			return typeMembers.Values;
		}

		/// <summary>
		/// The same merge with the opposite preference: an object member is added only for a
		/// display name the type does not already declare, so type declarations win. This version
		/// also passes refIds to the type walk, where ComponentsOfObjectNodeFlat uses the fixed
		/// component set.
		/// </summary>
		internal IEnumerable<IAddressSpaceNode> ReferencesOfObjectNodeFlatPreferTypeMembers(InformationModel model, AddressSpaceNode objectAsn, NodeId[] refIds)
		{
			var type = NodeTypeService.Instance.TypeOfNode(model, objectAsn);
			var compFromType = new ComponentsOfObjectTypeFlat(model, type, refIds);
			var typeMembers = compFromType.AllComponentsFlattened().ToDictionary(n => n.DisplayName);

			var objectMembers = ReferencesOfNode(model, objectAsn, refIds);
			foreach (var objMember in objectMembers)
			{
				if (!typeMembers.ContainsKey(objMember.DisplayName))
				{
					typeMembers.Add(objMember.DisplayName, objMember);
				}
			}
			return typeMembers.Values;
		}

		internal IEnumerable<StructureField> FieldsOfStructureFlat(InformationModel model, AddressSpaceNode asn)
		{
			var compDatatype = new FieldsOfStructureTypeFlat(model, asn);
			return compDatatype.AllFieldsFlattened();
		}
		/// <summary>
		/// Returns only the structure's own fields from its DataTypeDefinition. A node that is not
		/// a DataTypeState, or whose definition body is not a StructureDefinition, yields an empty
		/// collection.
		/// </summary>
		internal IEnumerable<StructureField> FieldsOfStructure(InformationModel model, AddressSpaceNode node)
		{
			return (model.NodeStateForId(node.NodeId) as DataTypeState)
				?.DataTypeDefinition.Body is StructureDefinition datatype
				? datatype.Fields
				: new StructureFieldCollection();
		}

		/// <summary>
		/// Enumeration counterpart of FieldsOfStructure: a node that is not a DataTypeState, or
		/// whose body is not an EnumDefinition, yields an empty collection.
		/// </summary>
		public IEnumerable<EnumField> ValuesOfEnum(InformationModel model, AddressSpaceNode node)
		{
			return (model.NodeStateForId(node.NodeId) as DataTypeState)
				?.DataTypeDefinition.Body is EnumDefinition datatype
				? datatype.Fields
				: new EnumFieldCollection();
		}

		IEnumerable<IEnumField> INodeExpansionService3.ValuesOfEnum(IInformationModel model, IAddressSpaceNode node)
		{
			// Projects each enum field onto a name and value pair for interface callers.
			return ValuesOfEnum((InformationModel)model, (AddressSpaceNode)node).Select(x => new EnumFieldInfo(x.Name, x.Value));
		}

		/// <summary>
		/// Reads the argument list stored as the value of an arguments variable. A node that is not
		/// a BaseVariableState, or whose value is not an ExtensionObject array, yields an empty
		/// list. The body of each element must be an Argument, or the cast throws.
		/// </summary>
		internal IEnumerable<MethodArgument> ArgumentsOfMethod(InformationModel model, AddressSpaceNode argumentsNode)
		{
			var list = new List<MethodArgument>();
			var argumentsExtObjArray = (model.NodeStateForId(argumentsNode.NodeId) as BaseVariableState)?.Value as ExtensionObject[];

			if (argumentsExtObjArray != null)
				foreach (var arg in argumentsExtObjArray)
					list.Add(new MethodArgument((Argument)arg.Body));

			return list;
		}

		public IEnumerable<IMethodArgument> ArgumentsOfMethod(IInformationModel model, IAddressSpaceNode argumentsNode)
		{
			var argNode = (AddressSpaceNode)argumentsNode;
			var nodeModel = (InformationModel)model;
			return ArgumentsOfMethod(nodeModel, argNode);
		}
	}
}
