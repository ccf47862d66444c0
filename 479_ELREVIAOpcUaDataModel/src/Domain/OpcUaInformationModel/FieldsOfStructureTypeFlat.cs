/*
 * Flattens the fields of a structured data type over its supertype chain, stopping before
 * BaseDataType. Types are pushed while climbing the chain and popped from the most basic down. A
 * field redefined under the same name in a subtype therefore replaces the inherited field at its
 * original position.
 */
using Opc.Ua;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel
{
	internal class FieldsOfStructureTypeFlat
	{
		readonly InformationModel _model;
		readonly AddressSpaceNode _typeNode;
		readonly List<StructureField> _fieldsFlat = new List<StructureField>();
		/// <summary>
		/// Maps a field name to its index in _fieldsFlat, so inherited fields can be overwritten in
		/// place.
		/// </summary>
		readonly Dictionary<string, int> fieldOverrideIdx = new Dictionary<string, int>();

		internal FieldsOfStructureTypeFlat(InformationModel model, AddressSpaceNode node)
		{
			_model = model;
			_typeNode = node;
		}

		/// <summary>
		/// A second call yields the same list, because every name is already indexed and is only
		/// overwritten.
		/// </summary>
		internal IEnumerable<StructureField> AllFieldsFlattened()
		{
			FieldsOfInheritedTypesFlat();
			return _fieldsFlat;
		}

		private void FieldsOfInheritedTypesFlat()
		{
			var inheritedNodes = new Stack<AddressSpaceNode>();
			AddressSpaceNode inheritedNode = _typeNode;
			do
			{
				inheritedNodes.Push(inheritedNode);
				inheritedNode = NodeTypeService.Instance.BaseTypeOfNode(_model, inheritedNode);
			} while (inheritedNode != null && inheritedNode.NodeId != DataTypeIds.BaseDataType);

			while (inheritedNodes.Count > 0)
			{
				inheritedNode = inheritedNodes.Pop();
				foreach (StructureField field in
					NodeExpansionService.Instance.FieldsOfStructure(_model, inheritedNode))
				{
					AddFieldAndOverride(field);
				}
			}
		}

		private void AddFieldAndOverride(StructureField field)
		{
			if (fieldOverrideIdx.TryGetValue(field.Name, out int overriderIndex))
			{
				_fieldsFlat[overriderIndex] = field;
			}
			else
			{
				fieldOverrideIdx.Add(field.Name, _fieldsFlat.Count);
				_fieldsFlat.Add(field);
			}
		}
	}
}
