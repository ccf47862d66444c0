/*
 * Copies an OPC UA NodeState's identity and modelling attributes into read-only properties, so
 * callers read plain values instead of the node state. Type nodes add IsAbstract, variable nodes
 * add dimensionality and access level, and instance nodes add their modelling rule, from which the
 * placeholder and optional flags are derived. The second constructor also records the reference
 * type that led to the node from its parent.
 */
using System.Diagnostics;
using Opc.Ua;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel
{
	[DebuggerDisplay("{DisplayName}")]
	public class AddressSpaceNode : IAddressSpaceNode
	{
		public AddressSpaceNode(NodeState nodeState)
		{
			NodeId = nodeState.NodeId;
			NodeClass = nodeState.NodeClass;
			DisplayName = nodeState.DisplayName.Text;
			BrowseName = nodeState.BrowseName;
			NodeIdFormatted = NodeId.Format();

            // The type branch and the variable branch exclude each other, so a type node keeps
            // Dimensionality and AccessLevel at their defaults, and a variable never sets
            // IsAbstract.
            var typeState = nodeState as BaseTypeState;
			if (typeState != null)
			{
				IsAbstract = typeState.IsAbstract;
			}
			else if (NodeClass == NodeClass.Variable)
			{
				var variableState = ((BaseVariableState)nodeState);
				Dimensionality = OpcDimensionality.FromVariableNode(variableState);
				AccessLevel = (NodeAccessLevelType)variableState.AccessLevelEx;
			}

            var instanceState = nodeState as BaseInstanceState;
			if (instanceState != null)
			{
				ModellingRuleId = instanceState.ModellingRuleId;
				// OptionalPlaceholder makes a node both a placeholder and optional,
				// MandatoryPlaceholder makes it only a placeholder, and Optional makes it only
				// optional; any other rule, or none, sets neither flag.
				IsPlaceholder = ModellingRuleId == ObjectIds.ModellingRule_OptionalPlaceholder ||
					ModellingRuleId == ObjectIds.ModellingRule_MandatoryPlaceholder;
				IsOptional = ModellingRuleId == ObjectIds.ModellingRule_Optional ||
					ModellingRuleId == ObjectIds.ModellingRule_OptionalPlaceholder;
			}
		}
		public AddressSpaceNode(ReferencedNodeState referencedNodeState)
			:this(referencedNodeState.NodeState)
		{
			// Only nodes built through this constructor get ReferenceIdToParent; the NodeState
			// constructor leaves it at its default.
			ReferenceIdToParent = referencedNodeState.ReferenceTypeId;
		}

		public NodeId NodeId { get; }
		public QualifiedName BrowseName { get; }
		public string DisplayName { get; }
		public string BrowseNameFormatted => BrowseName.ToString();
		public string NodeIdFormatted { get; }

		public int NodeClassNumeric => (int)NodeClass;
		public NodeClass NodeClass { get; }
		public NodeId ModellingRuleId { get; }

		public string ReferenceIdToParentFormatted => ReferenceIdToParent.Format();
		public NodeId ReferenceIdToParent { get; }

		public OpcDimensionality Dimensionality { get; }
		IOpcDimensionality IAddressSpaceNode.Dimensionality => Dimensionality;
		public bool IsAbstract { get; }
		public bool IsPlaceholder { get; }
		public bool IsOptional { get; }

		public NodeAccessLevelType AccessLevel { get; }
	}
}
