/*
 * Builds one set of child nodes for an object and its type, keyed by display name. The object's
 * own forward hierarchical and non-hierarchical references are entered first. The type's
 * references then fill in only the names that are still missing, so a child defined on the
 * instance wins over a type child with the same name.
 */
using Opc.Ua;
using System.Collections.Generic;
using System.Linq;

namespace ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel
{
	internal class ComponentsOfObjectMergedWithType
	{
		readonly InformationModel _model;
		readonly AddressSpaceNode _objectNode;
		readonly AddressSpaceNode _typeNode;
		/// <summary>
		/// Keyed by DisplayName. A later object child with the same name replaces an earlier one,
		/// while a type child is added only if its name is absent.
		/// </summary>
		readonly Dictionary<string, IAddressSpaceNode> _componentsFlat = new Dictionary<string, IAddressSpaceNode>();

		internal ComponentsOfObjectMergedWithType(InformationModel model, AddressSpaceNode objectNode, AddressSpaceNode typeNode)
		{
			_model = model;
			_objectNode = objectNode;
			_typeNode = typeNode;
		}

		internal IEnumerable<IAddressSpaceNode> AllComponents()
		{
			if (_objectNode != null)
			{
				ComponentsOfObjectNode();
			}
			if (_typeNode != null)
			{
				MergeWithObjectTypeComponents();
			}
			return _componentsFlat.Values;
		}

		private void ComponentsOfObjectNode()
		{
			foreach (var child in GetAllReferences(_objectNode))
			{
				_componentsFlat[child.DisplayName] = child;
			}
		}

		private void MergeWithObjectTypeComponents()
		{
			foreach (var child in GetAllReferences(_typeNode))
			{
				AddComponentIfNotPresent(child);
			}
		}

		private IEnumerable<AddressSpaceNode> GetAllReferences(AddressSpaceNode node)
		{
			// Only forward references are asked for (isInverse false). Hierarchical targets come
			// first, then non-hierarchical ones, each matched through the reference-type aliases
			// that GetReferences consults.
			return _model.GetReferences(node, Opc.Ua.ReferenceTypeIds.HierarchicalReferences, false)
				.Concat(_model.GetReferences(node, Opc.Ua.ReferenceTypeIds.NonHierarchicalReferences, false));
		}

		private void AddComponentIfNotPresent(IAddressSpaceNode component)
		{
			if (!_componentsFlat.ContainsKey(component.DisplayName))
			{
				_componentsFlat.Add(component.DisplayName, component);
			}
		}
	}
}
