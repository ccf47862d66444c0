/*
 * Holds a two-way table between OPC UA built-in data type ids and IEC type classes, filled once in
 * the constructor. Forward lookups give the IEC class for a UA type. Reverse lookups, including
 * one that returns the id as formatted text, give the UA type for an IEC class.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using Opc.Ua;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaDataModel.Domain.IecTypeMapping
{
	[TypeGuid("{D3598110-B6B1-4A3F-A760-8B0184A46C00}")]
	public class UaAndIecTypesRelator : IOpcUaAndIecTypeRelator
	{
		private readonly Dictionary<NodeId, TypeClass> _uaToIecType = new Dictionary<NodeId, TypeClass>();
		private readonly Dictionary<TypeClass, NodeId> _iecToUaType = new Dictionary<TypeClass, NodeId>();

		public UaAndIecTypesRelator()
		{
			TypeRelation(DataTypeIds.Boolean, TypeClass.BOOL);
			TypeRelation(DataTypeIds.Byte, TypeClass.BYTE);
			TypeRelation(DataTypeIds.SByte, TypeClass.SINT);
			TypeRelation(DataTypeIds.Int16, TypeClass.INT);
			TypeRelation(DataTypeIds.UInt16, TypeClass.UINT);
			TypeRelation(DataTypeIds.Int32, TypeClass.DINT);
			TypeRelation(DataTypeIds.UInt32, TypeClass.UDINT);
			TypeRelation(DataTypeIds.Int64, TypeClass.LINT);
			TypeRelation(DataTypeIds.UInt64, TypeClass.ULINT);
			TypeRelation(DataTypeIds.Float, TypeClass.REAL);
			TypeRelation(DataTypeIds.Double, TypeClass.LREAL);
			TypeRelation(DataTypeIds.Duration, TypeClass.TIME);
			TypeRelation(DataTypeIds.String, TypeClass.STRING);
			TypeRelation(DataTypeIds.DateTime, TypeClass.DATE_AND_TIME);
			// Both DateTime and UtcTime map forward to DATE_AND_TIME. Because the reverse entry is
			// overwritten, DATE_AND_TIME maps back to UtcTime.
			TypeRelation(DataTypeIds.UtcTime, TypeClass.DATE_AND_TIME);
			AdditionalIECRelations();
		}

		private void AdditionalIECRelations()
		{
			// These entries are reverse-only, so e.g. USINT maps to Byte while Byte still maps
			// forward to BYTE.
			_iecToUaType[TypeClass.USINT] = DataTypeIds.Byte;
			_iecToUaType[TypeClass.LTIME] = DataTypeIds.Int64;
			_iecToUaType[TypeClass.DATE] = DataTypeIds.DateTime;
			_iecToUaType[TypeClass.TOD] = DataTypeIds.DateTime;
		}

		private void TypeRelation(NodeId uaType, TypeClass iecType)
		{
			// Indexer assignment overwrites, so when two calls share a key the later one wins.
			_uaToIecType[uaType] = iecType;
			_iecToUaType[iecType] = uaType;
		}

		internal bool MapUaTypeToIec(NodeId uaType, out TypeClass iecType) =>
			_uaToIecType.TryGetValue(uaType, out iecType);

		internal bool MapIecTypeToUa(TypeClass iecType, out NodeId uaType) =>
			_iecToUaType.TryGetValue(iecType, out uaType);

		public bool MapIecTypeToUa(TypeClass iecType, out string uaTypeIdFormatted)
		{
			uaTypeIdFormatted = string.Empty;
			if (_iecToUaType.TryGetValue(iecType, out NodeId uaType))
				uaTypeIdFormatted = uaType.Format();
			// Returns true only when the class is in the table and its formatted id is non-empty.
			return !string.IsNullOrEmpty(uaTypeIdFormatted);
		}
	}
}
