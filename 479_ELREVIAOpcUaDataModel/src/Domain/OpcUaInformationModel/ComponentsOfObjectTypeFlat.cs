/*
 * Flattens the components of an object type over its supertype chain and its interfaces into one
 * ordered list. The chain is climbed up to BaseObjectType, which is excluded, and then replayed
 * from the most basic type down. A subtype component whose display name is already present
 * replaces the inherited one in place, keeping the slot the base type gave it. Interface
 * components are gathered afterwards by recursive instances of this class and appended only when
 * their name did not come from the inheritance chain.
 */
using Opc.Ua;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel
{
	internal class ComponentsOfObjectTypeFlat
	{
		readonly InformationModel _model;
		readonly AddressSpaceNode _typeNode;
		readonly NodeId[] _referenceTypes;
		readonly List<IAddressSpaceNode> _componentsFlat = new List<IAddressSpaceNode>();
		/// <summary>
		/// Maps a display name to its slot in _componentsFlat. Only components from the inheritance
		/// chain are recorded here, not interface components.
		/// </summary>
		readonly Dictionary<string, int> componentOverrideIdx = new Dictionary<string, int>();

		internal ComponentsOfObjectTypeFlat(InformationModel model, AddressSpaceNode node, NodeId[] referenceTypes)
		{
			_model = model;
			_typeNode = node;
			_referenceTypes = referenceTypes;
		}

		internal IEnumerable<IAddressSpaceNode> AllComponentsFlattened()
		{
			ComponentsOfInheritedTypeNodesFlat();
			AddComponentsOfInterfaces();
			return _componentsFlat;
		}

		private void ComponentsOfInheritedTypeNodesFlat()
		{
			var inheritedNodes = new Stack<AddressSpaceNode>();
			AddressSpaceNode inheritedNode = _typeNode;
			// The start type is always pushed, even if it has no base type or is BaseObjectType
			// itself.
			do
			{
				inheritedNodes.Push(inheritedNode);
				inheritedNode = NodeTypeService.Instance.BaseTypeOfNode(_model, inheritedNode);
			} while (inheritedNode != null && inheritedNode.NodeId != ObjectTypeIds.BaseObjectType);

			// The stack yields the most basic type first. For the chain Derived → Base, Base's
			// components are placed first and Derived's same-named components then overwrite them.
			while (inheritedNodes.Count > 0)
			{
				inheritedNode = inheritedNodes.Pop();
				foreach (IAddressSpaceNode component in
					NodeExpansionService.Instance.ReferencesOfNode(_model, inheritedNode, _referenceTypes))
				{
					AddComponentAndOverride(component);
				}
			}
		}

		private void AddComponentsOfInterfaces()
		{
			foreach (AddressSpaceNode interfaceTypeNode in NodeTypeService.Instance.InterfaceTypesOfNode(_model, _typeNode))
			{
				var componentsFlattenedOfInterface = new ComponentsOfObjectTypeFlat(_model, interfaceTypeNode, this._referenceTypes);
				foreach (IAddressSpaceNode component in componentsFlattenedOfInterface.AllComponentsFlattened())
				{
					AddComponentIfNotPresent(component);
				}
			}
		}

		private void AddComponentAndOverride(IAddressSpaceNode component)
		{
			if (componentOverrideIdx.TryGetValue(component.DisplayName, out int overriderIndex))
			{
				// Example: Base adds "Speed" at index 0. Derived's "Speed" then replaces index 0
				// instead of appending a second entry.
				_componentsFlat[overriderIndex] = component;
			}
			else
			{
				componentOverrideIdx.Add(component.DisplayName, _componentsFlat.Count);
				_componentsFlat.Add(component);
			}
		}

		private void AddComponentIfNotPresent(IAddressSpaceNode component)
		{
			// Only names from the inheritance chain block an interface component. Names added from
			// other interfaces are not recorded in the index, so they don't block one another.
			if (!componentOverrideIdx.TryGetValue(component.DisplayName, out int _))
			{
				_componentsFlat.Add(component); 
			}
		}
	}
}
