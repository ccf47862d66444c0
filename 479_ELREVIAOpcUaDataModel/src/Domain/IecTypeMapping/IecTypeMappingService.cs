/*
 * Maps OPC UA type nodes onto IEC type classes and builds IEC array type text from OPC UA
 * dimensionality. A single shared instance holds a UaAndIecTypesRelator table. KindOf sorts a PLC
 * node into function block, method, enum, DUT or simple. MapNodeClassToIecDataType walks the
 * base-type chain of data types until it finds a mapped primitive. The dimensionality methods
 * choose between fixed bounds, unknown bounds and variable-length arrays.
 */
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using Opc.Ua;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using ELREVIA.OpcUaDataModel.Domain.PlcInformationModel;

namespace ELREVIA.OpcUaDataModel.Domain.IecTypeMapping
{
	public class IecTypeMappingService
	{
		private static IecTypeMappingService _Instance = new IecTypeMappingService();
		public static IecTypeMappingService Instance => _Instance;

		private readonly UaAndIecTypesRelator _iecToUaTypeRelation = new UaAndIecTypesRelator();

		private IecTypeMappingService() { }

		public KindOfIecType KindOf(InformationModel model, IPlcNodeTypeInformation plcNode)
		{
			var uaTypeNode = model.NodeForId(plcNode.TypeNodeId);
			if (uaTypeNode.NodeClass == NodeClass.ObjectType)
				return KindOfIecType.FunctionBlock;

			if (uaTypeNode.NodeClass == NodeClass.Method)
				return KindOfIecType.Method;

			// Only user-defined IEC classes become enums or DUTs. A DataType with any other class
			// falls through to Simple.
			if ((uaTypeNode.NodeClass == NodeClass.DataType || uaTypeNode.NodeClass == NodeClass.VariableType) &&
				plcNode.IecTypeClass == TypeClass.USERDEF)
				return NodeTypeService.Instance.IsEnumeration(model, uaTypeNode) ? KindOfIecType.Enum : KindOfIecType.DUT;
			return KindOfIecType.Simple;
		}

		public TypeClass MapNodeClassToIecDataType(AddressSpaceNode uaTypeNode, InformationModel model)
		{
			switch (uaTypeNode.NodeClass)
			{
				case NodeClass.ObjectType:
				case NodeClass.VariableType:
					return TypeClass.USERDEF;
				case NodeClass.DataType:
					// Structures and enumerations count as user-defined. Other data types are
					// resolved through their base types.
					if (NodeTypeService.Instance.IsStructure(model, uaTypeNode)
					|| NodeTypeService.Instance.IsEnumeration(model, uaTypeNode))
						return TypeClass.USERDEF;
					return MapDataTypesToIecType(uaTypeNode, model);
				default:
					return TypeClass.ERROR_TYPE;
			}
		}

		private static string MapSingleDimensionToIecBounds(uint size)
		{
			return $"0..{size - 1}";
		}

		private static string MapSingleDimensionToIecBoundsWithUnknown(uint size)
		{
			// A size of 0 takes its upper bound from the localized upper-border text, while e.g. 4
			// gives 0..3.
			return size > 0 ? $"0..{size - 1}" : "0.." + Strings.IecTypeDeclarations_UpperBorder;
		}

		public string MapDimensionalityToIecDataTypeWithUnknown(string baseTypeName, OpcDimensionality dimensionality, bool bAllowVarLenArray)
		{
			// For fixed ranks each dimension gets its own bound. Dimensions [3, 0] without
			// variable length give ARRAY[0..2, 0..<upper border>]; with variable length every
			// bound is *.
			if (dimensionality.ValueRank >= ValueRanks.OneDimension)
			{
				var topLevelBoundsStrings = bAllowVarLenArray ? string.Join(", ", dimensionality.Dimensions.Select(size => "*")) :
					string.Join(", ", dimensionality.Dimensions.Select(MapSingleDimensionToIecBoundsWithUnknown));
				return "ARRAY[" + topLevelBoundsStrings + "] OF " + baseTypeName;
			}

			string validRankString;
			// Other value ranks produce a single bound. When the rank is one of the three known
			// kinds, an IEC comment naming it is added.
			switch (dimensionality.ValueRank)
			{
				case ValueRanks.OneOrMoreDimensions:
					validRankString = Strings.ValueRankDescription_OneOrMoreDimensions;
					break;
				case ValueRanks.Any:
					validRankString = Strings.ValueRankDescription_Any;
					break;
				case ValueRanks.ScalarOrOneDimension:
					validRankString = Strings.ValueRankDescription_ScalarOrOneDimension;
					break;
				default:
					validRankString = string.Empty;
					break;
			}

			var boundString = (bAllowVarLenArray ? "*" : "0.." + Strings.IecTypeDeclarations_UpperBorder);
			if (!string.IsNullOrEmpty(validRankString))
				boundString += " (" + "*" + validRankString + "*)";

			return "ARRAY[" + boundString + "] OF " + baseTypeName;
		}

		public string MapFixedDimensionalityToIecDataType(string baseTypeName, OpcDimensionality dimensionality)
		{
			if (dimensionality == null || dimensionality.IsScalar)
				return baseTypeName;
			// Dimensionality that is not IEC compatible yields an array with empty brackets here.
			if (!dimensionality.IsIecCompatible)
				return "ARRAY[] OF " + baseTypeName;
			var bounds = string.Join(", ", dimensionality.Dimensions.Select(MapSingleDimensionToIecBounds));
			return "ARRAY[" + bounds + "] OF " + baseTypeName;
		}

		public string MapDimensionalityToIecDataType(string baseTypeName, OpcDimensionality dimensionality, bool allowVarLenArray)
		{
			if (dimensionality == null || dimensionality.IsScalar)
				return baseTypeName;
			// Only incompatible dimensionality takes the unknown-bounds path; compatible
			// dimensionality gets fixed bounds.
			if (!dimensionality.IsIecCompatible)
				return MapDimensionalityToIecDataTypeWithUnknown(baseTypeName, dimensionality, allowVarLenArray);
			return MapFixedDimensionalityToIecDataType(baseTypeName, dimensionality);
		}

		private TypeClass MapDataTypesToIecType(AddressSpaceNode uaTypeNode, InformationModel model)
		{
			// Walks up from the given data type until a mapped type is found, e.g. a type derived
			// from Int32 yields DINT. Reaching BaseDataType or a node without a base type ends
			// with ERROR_TYPE.
			do
			{
				if (_iecToUaTypeRelation.MapUaTypeToIec(uaTypeNode.NodeId, out TypeClass typeClass))
					return typeClass;
				uaTypeNode = NodeTypeService.Instance.BaseTypeOfNode(model, uaTypeNode);
			} while (uaTypeNode != null && uaTypeNode.NodeId != DataTypeIds.BaseDataType);
			return TypeClass.ERROR_TYPE;
		}
	}
}
