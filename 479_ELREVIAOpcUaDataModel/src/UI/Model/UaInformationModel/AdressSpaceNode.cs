using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Opc.Ua;

using PELTELOR.ElreVia.Controls.Controls;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;

using ELREVIA.OpcUaDataModel.UI.Presenter;

namespace ELREVIA.OpcUaDataModel.UI.Model.UaInformationModel
{
	/// <summary>
	/// A tree node that represents an information model node in an OPC UA address space.
	/// </summary>
	[DebuggerDisplay("Name: {Name}, Type: {Type}")]
	class AdressSpaceNode : ITreeTableNode, ILinkLabelControlContentProvider
	{
		/// <summary>
		/// Object Type Column
		/// </summary>
		internal const int COL_OBJECT_TYPE = 0;
		/// <summary>
		/// Element Column
		/// </summary>
		internal const int COL_ELEMENT_TYPE = 1;
		/// <summary>
		/// Reference Type Column
		/// </summary>
		internal const int COL_REFERENCE_TYPE = 2;
		/// <summary>
		/// Modeling Rule Column
		/// </summary>
		internal const int COL_MODELLING_RULE = 3;

		/// <summary>
		/// Node data type
		/// </summary>
		public string Type { get; internal set; } = string.Empty;

		/// <summary>
		/// Modeling rule type
		/// </summary>
		public string ModellingRule { get; internal set; } = string.Empty;

		/// <summary>
		/// The presenter is handed to every child so link clicks anywhere in the subtree navigate
		/// through the same presenter.
		/// </summary>
		readonly ELREVIA.OpcUaDataModel.UI.Presenter.OpcUADataModelPresenter _presenter;
		AdressSpaceNode[] _children;

		/// <summary>
		/// Creates a new tree node.
		/// </summary>
		/// <param name="presenter">The presenter</param>
		/// <param name="parent">Parent of the node</param>
		internal AdressSpaceNode(ELREVIA.OpcUaDataModel.UI.Presenter.OpcUADataModelPresenter presenter, ITreeTableNode parent)
		{
			_presenter = presenter;
			Parent = parent;
		}

		/// <summary>
		/// Child groups come in a fixed order: base type, then type definition, then one group of
		/// arguments, fields, enum values or components. A null NodeForExpansion yields no children
		/// at all.
		/// </summary>
		IEnumerable<IEnumerable<AdressSpaceNode>> ChildNodes()
		{
			if (null != NodeForExpansion)
			{
				// Only type-like node classes get a base type row. AddBaseTypeComponent then hides
				// the generic root types.
				if (NodeForExpansion.NodeClass == NodeClass.ObjectType || NodeForExpansion.NodeClass == NodeClass.DataType || NodeForExpansion.NodeClass == NodeClass.VariableType)
				{
					yield return AddBaseTypeComponent();
				}
				// The type definition row uses Node, not NodeForExpansion, and appears only for
				// variables.
				if (null != Node && Node.NodeClass == NodeClass.Variable)
				{
					yield return AddTypeDefinitionComponent();
				}
				// The four content kinds are mutually exclusive; the first check that matches
				// wins, with components as the fallback.
				if (NodeTypeService.Instance.IsMethodArgument(InformationModel, NodeForExpansion))
				{
					yield return AddMethodArguments(_presenter);
				}
				else if (NodeTypeService.Instance.IsStructure(InformationModel, NodeForExpansion))
				{
					yield return AddStructureFields(_presenter);
				}
				else if (NodeTypeService.Instance.IsEnumeration(InformationModel, NodeForExpansion))
				{
					yield return AddEnumValues(_presenter);
				}
				else
				{
					yield return AddComponents(_presenter);
				}
			}
		}

		/// <summary>
		/// Creates the child nodes
		/// </summary>
		/// <returns>The tree node objects</returns>
		AdressSpaceNode[] Children => _children ??= ChildNodes().SelectMany(node => node).ToArray();

		IEnumerable<AdressSpaceNode> AddBaseTypeComponent()
		{
			var baseTypeNode = NodeTypeService.Instance.BaseTypeOfNode(InformationModel, NodeForExpansion);
			// The root base types are skipped so the tree does not offer a base type row that
			// leads to the top of the hierarchy.
			if (null != baseTypeNode && baseTypeNode.NodeId != ObjectTypeIds.BaseObjectType && baseTypeNode.NodeId != DataTypeIds.BaseDataType && baseTypeNode.NodeId != VariableTypeIds.BaseVariableType && baseTypeNode.NodeId != VariableTypeIds.BaseDataVariableType)
			{
				yield return new AdressSpaceNode(_presenter, this) { IsNavigationSupported = true, Name = Strings.OpcUaModelElement_BaseType, Type = baseTypeNode.DisplayName, InformationModel = this.InformationModel, NodeForExpansion = baseTypeNode, IsUnsupportedFeature = IsUnsupportedFeature };
			}
		}
		IEnumerable<AdressSpaceNode> AddTypeDefinitionComponent()
		{
			// This is a direct cast; a returned node of another type throws InvalidCastException
			// instead of yielding null.
			var variableTypeNode = (AddressSpaceNode)NodeTypeService.Instance.TypeDefinitionOfNode(InformationModel, Node);
			/// Our generic variable type node will intrusively add new nodes to the explorer.
			/// Too bad, we will skip this here.
			if (null != variableTypeNode && variableTypeNode.NodeId != VariableTypeIds.BaseVariableType)
			{
				yield return new AdressSpaceNode(_presenter, this) { IsNavigationSupported = true, Name = Strings.OpcUaModelElement_VariableType, Type = variableTypeNode.DisplayName, InformationModel = this.InformationModel, NodeForExpansion = variableTypeNode, IsUnsupportedFeature = IsUnsupportedFeature };
			}
		}

		IEnumerable<AdressSpaceNode> AddComponents([SuppressMessage("Minor Code Smell", "S1172:Unused method parameters should be removed", Justification = "Usage pending...")] OpcUADataModelPresenter presenter)
		{
			// The components of the instance are merged with those of its type, so both Node and
			// NodeForExpansion feed the list.
			var componentsOfObject = new ComponentsOfObjectMergedWithType(InformationModel, Node, NodeForExpansion);
			var nodes = componentsOfObject.AllComponents();
			foreach (AddressSpaceNode node in nodes)
			{
				var expandableNode = NodeExpansionService.Instance.NodeForExpansion(InformationModel, node);

				// IsUnsupportedFeature is inherited from the parent or set by the service, so once
				// a node is marked, its whole subtree stays marked.
				yield return new AdressSpaceNode(_presenter, this) { Name = node.DisplayName, Type = NodeTypeService.Instance.TypeTextForNode(InformationModel, node, node.Dimensionality), ModellingRule = InformationModelService.Instance.TextForModellingRule(node), InformationModel = InformationModel, Node = node, NodeForExpansion = expandableNode, ReferenceType = InformationModel.NodeForId(node.ReferenceIdToParent), IsPlaceholder = node.IsPlaceholder, IsUnsupportedFeature = IsUnsupportedFeature || InformationModelService.Instance.IsUnsupportedFeature(InformationModel, node) };
			}
		}

		IEnumerable<AdressSpaceNode> AddStructureFields([SuppressMessage("Minor Code Smell", "S1172:Unused method parameters should be removed", Justification = "Usage pending...")] OpcUADataModelPresenter presenter)
		{
			var nodes = NodeExpansionService.Instance.FieldsOfStructure(InformationModel, NodeForExpansion);
			foreach (var node in nodes)
			{
				// The field's data type node may be null if the id is not in the model; the type
				// services receive it as is.
				var extendedNode = InformationModel.NodeForId(node.DataType);

				yield return new AdressSpaceNode(_presenter, this) { Name = node.Name, Type = NodeTypeService.Instance.TypeTextForNodeWithStructType(InformationModel, extendedNode, OpcDimensionality.FromStructureField(node)), InformationModel = InformationModel, NodeForExpansion = NodeExpansionService.Instance.NodeForExpansion(InformationModel, extendedNode), IsUnsupportedFeature = IsUnsupportedFeature || InformationModelService.Instance.IsUnsupportedFeature(InformationModel, extendedNode) };
			}
		}

		IEnumerable<AdressSpaceNode> AddEnumValues([SuppressMessage("Minor Code Smell", "S1172:Unused method parameters should be removed", Justification = "Usage pending...")] OpcUADataModelPresenter presenter)
		{
			var nodes = NodeExpansionService.Instance.ValuesOfEnum(InformationModel, NodeForExpansion);
			foreach (var node in nodes)
			{
				// Enum values have no Type and no NodeForExpansion, so they are leaves with an
				// empty, non-link type cell.
				yield return new AdressSpaceNode(_presenter, this) { Name = node.Name, InformationModel = InformationModel, IsUnsupportedFeature = IsUnsupportedFeature };
			}
		}

		IEnumerable<AdressSpaceNode> AddMethodArguments([SuppressMessage("Minor Code Smell", "S1172:Unused method parameters should be removed", Justification = "Usage pending...")] OpcUADataModelPresenter presenter)
		{
			var nodes = NodeExpansionService.Instance.ArgumentsOfMethod(InformationModel, NodeForExpansion);
			foreach (var node in nodes)
			{
				var extendedNode = InformationModel.NodeForId(node.DataType);

				yield return new AdressSpaceNode(_presenter, this) { Name = node.Name, Type = NodeTypeService.Instance.TypeTextForNodeWithStructType(InformationModel, extendedNode, OpcDimensionality.FromArgument(node)), InformationModel = InformationModel, NodeForExpansion = NodeExpansionService.Instance.NodeForExpansion(InformationModel, extendedNode), IsUnsupportedFeature = IsUnsupportedFeature || InformationModelService.Instance.IsUnsupportedFeature(InformationModel, extendedNode) };
			}
		}


		/// <summary>
		/// ITreeTable implementation
		/// </summary>
		public int ChildCount => Children.Length;

		/// <summary>
		/// ITreeTable implementation
		/// </summary>
		public bool HasChildren => ChildNodes().SelectMany(node => node).Any();

		/// <summary>
		/// Name of the adress space node
		/// </summary>
		public string Name { get; internal set; }

		/// <summary>
		/// Indicates whether navigation is supported.
		/// </summary>
		internal bool IsNavigationSupported { get; set; }

		/// <summary>
		/// Indicates if the node is a placeholder.
		/// </summary>
		public bool IsPlaceholder { get; internal set; }

		/// <summary>
		/// Indicates, whether the node represents unsupported information.
		/// </summary>
		public bool IsUnsupportedFeature { get; private set; }

		/// <summary>
		/// Gets the parent tree node.
		/// </summary>
		public ITreeTableNode Parent { get; private set; }

		/// <summary>
		/// Gets the information model.
		/// </summary>
		public InformationModel InformationModel { get; internal set; }

		/// <summary>
		/// Gets the node for expansion.
		/// </summary>
		public AddressSpaceNode NodeForExpansion { get; internal set; }

		/// <summary>
		/// Gets the node.
		/// </summary>
		public AddressSpaceNode Node { get; internal set; }

		/// <summary>
		/// Gets the reference type.
		/// </summary>
		public AddressSpaceNode ReferenceType { get; internal set; }

		/// <summary>
		/// Gets a tree child at a certain position.
		/// </summary>
		/// <param name="nIndex">A child index</param>
		/// <returns>The node at index nIndex</returns>
		public ITreeTableNode GetChild(int nIndex)
		{
			// The index must be below ChildCount; the first call builds and caches all children.
			return Children[nIndex];
		}

		/// <summary>
		/// Gets the index of a certain node.
		/// </summary>
		/// <param name="node">A child node</param>
		/// <returns>The index of the node</returns>
		public int GetIndex(ITreeTableNode node) => -1;

		/// <summary>
		/// Gets the value of a column.
		/// </summary>
		/// <param name="nColumnIndex">Index of the column, 0-based</param>
		/// <returns>The value</returns>
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COL_OBJECT_TYPE:
					return Name;
				case COL_ELEMENT_TYPE:
					// The element column returns the node itself so the renderer picks it up as an
					// ILinkLabelControlContentProvider and draws Type as tokens.
					return this;
				case COL_REFERENCE_TYPE:
					return ReferenceType?.DisplayName ?? string.Empty;
				case COL_MODELLING_RULE:
					return ModellingRule;
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Gets the first column editable.
		/// </summary>
		/// <param name="nColumnIndex">Index of the column, 0-based</param>
		/// <returns>Whether the column is editable</returns>
		public bool IsEditable(int nColumnIndex)
		{
			// The element column is reported as editable, presumably so the control routes clicks
			// to the link label; SetValue ignores any value it receives.
			return nColumnIndex == COL_ELEMENT_TYPE;
		}

		/// <summary>
		/// Sets a value. This function is not implemented.
		/// </summary>
		/// <param name="nColumnIndex">Index of the column, 0-based</param>
		/// <param name="value">The value to set</param>
		[SuppressMessage("Major Code Smell", "S1186:Methods should not be empty", Justification = "This is how the interface is implemented.")]
		[SuppressMessage("Minor Code Smell", "S1172:Unused method parameters should be removed", Justification = "This is how the interface is implemented.")]
		public void SetValue(int nColumnIndex, object value) { }

		/// <summary>
		/// Does nothing. Ordering is done by default.
		/// </summary>
		/// <param name="nIndex1">The first column index, 0-based</param>
		/// <param name="nIndex2">The second column index, 0-based</param>
		[SuppressMessage("Major Code Smell", "S1186:Methods should not be empty", Justification = "This is how the interface is implemented.")]
		[SuppressMessage("Minor Code Smell", "S1172:Unused method parameters should be removed", Justification = "This is how the interface is implemented.")]
		public void SwapChildren(int nIndex1, int nIndex2) { }

		/// <summary>
		/// ILinkLabelControlContentProvider implementation
		/// </summary>
		/// <returns>An array of the currently implemented multiple link labels</returns>
		public IEnumerable<AttributedString> GetStringTokens()
		{
			// Exactly one token is produced, so the cell is either a single link or plain text.
			if (IsNavigationSupported)
			{
				yield return AttributedString.CreateLinkLabelString(Type);
			}
			else
			{
				yield return AttributedString.CreateNormalString(Type);
			}
		}

		/// <summary>
		/// ILinkLabelControlContentProvider implementation. Called from grid control when user clicks on a link label.
		/// Navigates to the node for expansion.
		/// </summary>
		/// <param name="attributedString"></param>
		public void LinkLabelClicked(AttributedString attributedString)
		{
			// Clicking does nothing when there is no expansion target, for example on enum values.
			if (null != NodeForExpansion)
			{
				_presenter.NavigateTo(NodeForExpansion.NodeId);
			}
		}
	}
}
