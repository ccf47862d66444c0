/*
 * Resolves type relations for nodes of an OPC UA information model: the type an instance or type
 * node points to, chains of supertypes, membership in object or data type hierarchies, and short
 * texts describing a node's type. Lookups go through InformationModel.NodeStateForId and
 * NodeForId, and the interface-facing methods cast their arguments to InformationModel and
 * AddressSpaceNode. TypeOfNode and BaseTypeOfNode are the two steps the hierarchy checks build on:
 * they first map an instance to its type, then climb supertypes until the target id matches or the
 * chain yields null. ReferencedNodeState pairs a node state with the reference type that reached
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Opc.Ua;
using PELTELOR.ElreVia.Core.Components;
using ELREVIA.OpcUaDataModel.Domain.IecTypeMapping;
using ELREVIA.OpcUaDataModel.External.OpcFoundation;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel
{
	/// <summary>
	/// A value pair of a node state and the reference type through which it was reached. Two pairs
	/// are equal only when both parts are equal under their default comparers.
	/// </summary>
	public struct ReferencedNodeState
	{
		public readonly NodeState NodeState;
		public readonly NodeId ReferenceTypeId;

		public ReferencedNodeState(NodeState node, NodeId referenceTypeId)
		{
			NodeState = node;
			ReferenceTypeId = referenceTypeId;
		}
		public override bool Equals(object obj)
		{
			if (!(obj is ReferencedNodeState))
			{
				return false;
			}
			ReferencedNodeState referencedNodeState = (ReferencedNodeState)obj;
			if (EqualityComparer<NodeState>.Default.Equals(NodeState, referencedNodeState.NodeState))
			{
				return EqualityComparer<NodeId>.Default.Equals(ReferenceTypeId, referencedNodeState.ReferenceTypeId);
			}
			return false;
		}
		/// <summary>
		/// Combines the hashes of both fields, so pairs that compare equal also hash equally.
		/// </summary>
		public override int GetHashCode()
		{
			return (unchecked(66965589 * -1521134295) + EqualityComparer<NodeState>.Default.GetHashCode(NodeState)) * -1521134295 + EqualityComparer<NodeId>.Default.GetHashCode(ReferenceTypeId);
		}
	}

	[TypeGuid("{2A5F4904-EF80-41AD-A2CC-39061F0F0AF3}")]
	public class NodeTypeService : INodeTypeService
	{
		public NodeTypeService()
		{ }

		/// <summary>
		/// Maps a node one level up. A variable maps to its DataType node, an object to its
		/// TypeDefinition, a data type to its supertype, and a variable type to its supertype
		/// through the inverse HasSubtype reference. Any other node class gives null.
		/// </summary>
		internal AddressSpaceNode TypeOfNode(InformationModel model, AddressSpaceNode node)
		{
			NodeState nodeStateForId = model.NodeStateForId(node.NodeId);
			AddressSpaceNode addressSpaceNode = null;
			switch (nodeStateForId.NodeClass)
			{
				case NodeClass.Variable:
				{
					BaseVariableState baseVariableState = (BaseVariableState)nodeStateForId;
					addressSpaceNode = model.NodeForId(baseVariableState.DataType);
					break;
				}
				case NodeClass.Object:
				{
					BaseObjectState baseObjectState = (BaseObjectState)nodeStateForId;
					addressSpaceNode = model.NodeForId(baseObjectState.TypeDefinitionId);
					break;
				}
				case NodeClass.VariableType:
				{
					// An inverse HasSubtype reference points from a type to its supertype. Only
					// the first one found is used, and if there is none the result is null.
					ReferencedNodeState[] array = model.GetReferences(nodeStateForId, ReferenceTypeIds.HasSubtype, isInverse: true).ToArray();
					if (array.Any()) {
						addressSpaceNode = new AddressSpaceNode(array.First());
					}
					break;
				}
				case NodeClass.DataType:
				{
					DataTypeState dataTypeState = (DataTypeState)nodeStateForId;
					addressSpaceNode = model.NodeForId(dataTypeState.SuperTypeId);
					break;
				}
			}
			return addressSpaceNode;
		}
		public IAddressSpaceNode TypeOfNode(IInformationModel model, IAddressSpaceNode node)
		{
			return TypeOfNode((InformationModel)model, (AddressSpaceNode)node);
		}

		/// <summary>
		/// Unlike TypeOfNode, this maps variables to their type definition rather than to their
		/// data type. Nodes that are not instances give null.
		/// </summary>
		public IAddressSpaceNode TypeDefinitionOfNode(IInformationModel model, IAddressSpaceNode node)
		{
			InformationModel informationModel = (InformationModel)model;
			AddressSpaceNode addressSpaceNode = (AddressSpaceNode)node;
			NodeState nodeState = informationModel.NodeStateForId(addressSpaceNode.NodeId);
			BaseInstanceState baseInstance = nodeState as BaseInstanceState;
			if (baseInstance != null)
			{
				return informationModel.NodeForId(baseInstance.TypeDefinitionId);
			}
			return null;
		}
		
		public IAddressSpaceNode BinaryEncodingOfStructure(IInformationModel model, IAddressSpaceNode typeNode)
		{
			InformationModel informationModel = (InformationModel)model;
			AddressSpaceNode addressSpaceNode = (AddressSpaceNode)typeNode;
			// Picks the HasEncoding target whose browse name is "Default Binary", the standard
			// binary encoding of a data type. It gives null if the type has no such target.
			return informationModel.GetReferences(addressSpaceNode, ReferenceTypeIds.HasEncoding, isInverse: false)
				.FirstOrDefault((enc) => enc.BrowseName.Name == "Default Binary");
		}
		
		public IEnumerable<IAddressSpaceNode> BaseTypesOfNode(IInformationModel model, IAddressSpaceNode node)
		{
			return BaseTypesOfNode((InformationModel)model, (AddressSpaceNode)node);
		}

		/// <summary>
		/// Lazily yields the supertype, then that type's supertype, and so on until BaseTypeOfNode
		/// returns null; the starting node is not included. Example: if A derives from B, and B
		/// from C with no further supertype, starting at A yields B, then C.
		/// </summary>
		public IEnumerable<AddressSpaceNode> BaseTypesOfNode(InformationModel model, AddressSpaceNode node)
		{
			while ((node = BaseTypeOfNode(model, node)) != null)
				yield return node;
		}

		/// <summary>
		/// Only climbs SuperTypeId for the four type classes. Instances and every other class
		/// return null, which ends the loops that call this method.
		/// </summary>
		public AddressSpaceNode BaseTypeOfNode(InformationModel model, AddressSpaceNode node)
		{
			NodeState nodeStateForId = model.NodeStateForId(node.NodeId);
			AddressSpaceNode result = null;
			switch (nodeStateForId.NodeClass)
			{
				case NodeClass.DataType:
				{
					DataTypeState dataTypeState = (DataTypeState)nodeStateForId;
					result = model.NodeForId(dataTypeState.SuperTypeId);
					break;
				}
				case NodeClass.ReferenceType:
				{
					ReferenceTypeState referenceTypeState = (ReferenceTypeState)nodeStateForId;
					result = model.NodeForId(referenceTypeState.SuperTypeId);
					break;
				}
				case NodeClass.ObjectType:
				{
					BaseObjectTypeState baseObjectTypeState = (BaseObjectTypeState)nodeStateForId;
					result = model.NodeForId(baseObjectTypeState.SuperTypeId);
					break;
				}
				case NodeClass.VariableType:
				{
					BaseVariableTypeState baseVariableTypeState = (BaseVariableTypeState)nodeStateForId;
					result = model.NodeForId(baseVariableTypeState.SuperTypeId);
					break;
				}
			}
			return result;
		}
		
		/// <summary>
		/// True when the node, or for a variable or object its type, lies in namespace 0 and maps
		/// to the IEC struct class.
		/// </summary>
		internal bool NodeNeedsDatatypeFromIecUaStack(InformationModel model, AddressSpaceNode node)
		{
			AddressSpaceNode type = node;
			if (node.NodeClass == NodeClass.Variable || node.NodeClass == NodeClass.Object)
			{
				type = TypeOfNode(model, node);
			}
			return IsUaCoreType(type.NodeId) && TypeClass.Struct == IecTypeMappingService.Instance.MapNodeClassToIecDataType(type, model);
		}
		/// <summary>
		/// Instances are judged by the abstract flag of their type, and every other node by its own
		/// flag.
		/// </summary>
		internal bool NodeHasAbstractType(InformationModel model, AddressSpaceNode node)
		{
			AddressSpaceNode type = node;
			if (node.NodeClass == NodeClass.Variable || node.NodeClass == NodeClass.Object)
			{
				type = TypeOfNode(model, node);
			}
			return type.IsAbstract;
		}
		
		public IEnumerable<AddressSpaceNode> InterfaceTypesOfNode(InformationModel model, AddressSpaceNode node)
		{
			return model.GetReferences(node, ReferenceTypeIds.HasInterface, isInverse: false);
		}
		
		public bool IsFolder(IInformationModel model, IAddressSpaceNode node)
		{
			return NodeIsOfObjectType(ObjectTypeIds.FolderType, model, node);
		}
		
		/// <summary>
		/// A node counts as an event if its type descends from either BaseEventType or
		/// BaseConditionClassType.
		/// </summary>
		public bool IsEvent(IInformationModel model, IAddressSpaceNode node)
		{
			return NodeIsOfObjectType(ObjectTypeIds.BaseEventType, model, node) || NodeIsOfObjectType(ObjectTypeIds.BaseConditionClassType, model, node);
		}
		
		/// <summary>
		/// An object is replaced by its type definition first, an object type is checked from
		/// itself, and any other node class returns false. The loop then climbs supertypes, so an
		/// object whose type derives from FolderType still counts as a folder.
		/// </summary>
		public bool NodeIsOfObjectType(NodeId ofTypeId, IInformationModel model, IAddressSpaceNode node)
		{
			InformationModel infoModel = (InformationModel)model;
			AddressSpaceNode asn = (AddressSpaceNode)node;
			if (asn.NodeClass == NodeClass.Object)
			{
				asn = TypeOfNode(infoModel, asn);
			}
			else if (asn.NodeClass != NodeClass.ObjectType)
			{
				return false;
			}
			while (asn != null)
			{
				if (asn.NodeId == ofTypeId)
				{
					return true;
				}
				asn = BaseTypeOfNode(infoModel, asn);
			}
			return false;
		}
		
		/// <summary>
		/// Uses the same starting rules as NodeIsOfObjectType but does not climb; only an exact
		/// match of the type id counts.
		/// </summary>
		public bool NodeIsExactlyOfObjectType(NodeId ofTypeId, InformationModel model, AddressSpaceNode node)
		{
			AddressSpaceNode addressSpaceNode = node;
			if (node.NodeClass == NodeClass.Object)
			{
				addressSpaceNode = TypeOfNode(model, node);
			}
			if (addressSpaceNode.NodeClass != NodeClass.ObjectType)
			{
				return false;
			}
			return addressSpaceNode.NodeId == ofTypeId;
		}
		
		public bool IsEnumeration(InformationModel model, AddressSpaceNode node)
		{
			return NodeIsOfDataType(DataTypeIds.Enumeration, model, node);
		}
		
		public bool IsStructure(InformationModel model, AddressSpaceNode node)
		{
			return NodeIsOfDataType(DataTypeIds.Structure, model, node);
		}
		
		public bool IsUnionStructure(InformationModel model, AddressSpaceNode node)
		{
			return NodeIsOfDataType(DataTypeIds.Union, model, node);
		}
		
		public bool IsMethodArgument(InformationModel model, AddressSpaceNode node)
		{
			return NodeIsOfDataType(DataTypeIds.Argument, model, node);
		}
		
		/// <summary>
		/// Data type counterpart of NodeIsOfObjectType. A variable is mapped to its DataType node,
		/// and only DataType nodes are then checked along their supertype chain. Example: a
		/// variable whose data type derives from Structure makes IsStructure true.
		/// </summary>
		public bool NodeIsOfDataType(NodeId ofTypeId, InformationModel model, AddressSpaceNode node)
		{
			AddressSpaceNode addressSpaceNode = node;
			if (node.NodeClass == NodeClass.Variable)
			{
				addressSpaceNode = TypeOfNode(model, node);
			}
			if (addressSpaceNode.NodeClass != NodeClass.DataType)
			{
				return false;
			}
			while (addressSpaceNode != null)
			{
				if (addressSpaceNode.NodeId == ofTypeId)
				{
					return true;
				}
				addressSpaceNode = BaseTypeOfNode(model, addressSpaceNode);
			}
			return false;
		}
		
		/// <summary>
		/// Namespace index 0 is the OPC UA core namespace, so this tests for standard types.
		/// </summary>
		internal bool IsUaCoreType(NodeId id)
		{
			return id.NamespaceIndex == 0;
		}

		public bool NodeIsExactlyOfDataType(NodeId ofTypeId, InformationModel model, AddressSpaceNode node)
		{
			AddressSpaceNode addressSpaceNode = node;
			if (node.NodeClass == NodeClass.Variable)
			{
				addressSpaceNode = TypeOfNode(model, node);
			}
			if (addressSpaceNode.NodeClass != NodeClass.DataType)
			{
				return false;
			}
			return addressSpaceNode.NodeId == ofTypeId;
		}

		/// <summary>
		/// The shared instance used by NodeExpansionService and by internal callers. The class
		/// holds no state, so separate instances behave the same.
		/// </summary>
		static internal NodeTypeService Instance { get; } = new NodeTypeService();

		/// <summary>
		/// Builds the type label for a node. Methods get a fixed label and object types an empty
		/// string. Objects use their type definition's name, variables their data type's name, and
		/// other nodes their own name. The array postfix of the dimensionality follows. With
		/// includeStructType set, a structure gets a suffix: a variable of the Range data type with
		/// no dimensionality gives "Range (Struct)".
		/// </summary>
		private string TypeTextForNode(InformationModel model, AddressSpaceNode node, OpcDimensionality dimensionality, bool includeStructType)
		{
			if (node.NodeClass == NodeClass.Method)
			{
				return Strings.OpcUaNodeTypeMethod;
			}
			if (node.NodeClass == NodeClass.ObjectType)
			{
				return string.Empty;
			}
			AddressSpaceNode type;
			if (node.NodeClass == NodeClass.Object)
			{
				type = (AddressSpaceNode)TypeDefinitionOfNode(model, node);
			}
			else
			{
				type = (node.NodeClass == NodeClass.Variable)
					? TypeOfNode(model, node)
					: type = node;
			}
			// A null dimensionality adds nothing, because concatenating a null string yields an
			// empty string.
			var typeText = type.DisplayName + dimensionality?.GetArrayPostfix();

			if (includeStructType && IsStructure(model, type))
			{
				// Union is tested only inside the structure branch, since a union data type also
				// passes the Structure check.
				var structuralText = IsUnionStructure(model, type)
					? "Union"
					: "Struct";

				return $"{typeText} ({structuralText})";
			}

			return typeText;
		}

		public string TypeTextForNodeWithStructType(InformationModel model, AddressSpaceNode node, OpcDimensionality dimensionality)
		{
			return TypeTextForNode(model, node, dimensionality, includeStructType: true);
		}

		public string TypeTextForNode(InformationModel model, AddressSpaceNode node, OpcDimensionality dimensionality)
		{
			return TypeTextForNode(model, node, dimensionality, includeStructType: false);
		}

		/// <summary>
		/// Builds the label for a type node shown at top level. Abstract object types are marked as
		/// abstract, and data types are classified and then given an abstract marker if they are
		/// abstract. Every other class gets an empty string.
		/// </summary>
		internal string TypeTextForToplevelNode(InformationModel model, AddressSpaceNode node)
		{
			switch (node.NodeClass)
			{
				case NodeClass.ObjectType:
					return node.IsAbstract ? Strings.ObjectType_Abstract : string.Empty;
				case NodeClass.DataType:
				{
					// Enumeration is tested before Union, and a data type that is neither is
					// labelled as a struct.
					var typeText = IsEnumeration(model, node)
						? Strings.DataType_Enum
						: IsUnionStructure(model, node)
							? Strings.DataType_Union
							: Strings.DataType_Struct;
					return typeText + (node.IsAbstract
						? $", {Strings.ObjectType_Abstract}"
						: string.Empty);
				}
				default:
					return string.Empty;
			}
		}
	}
}
