/*
 * Stores an OPC UA value rank and its array dimensions as a persisted object, built from method
 * arguments, structure fields or variable nodes. The constructor pads missing dimension lengths
 * with 0, the standard marker for an unknown length. It then rejects dimension lists that do not
 * fit the rank. The properties decide scalar or array form and IEC compatibility, and
 * GetArrayPostfix formats a bracket suffix for display.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using Opc.Ua;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

namespace ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel
{
	[StorageVersion("4.0.0.0")]
	[DebuggerDisplay("{GetArrayPostfix()}")]
	[TypeGuid("{183EEF55-693C-4746-BD24-B87B4D82872B}")]
	public class OpcDimensionality : GenericObject2, IOpcDimensionality
	{
		[DefaultSerialization("ValueRank")]
		[StorageVersion("4.0.0.0")]
		[DefaultDuplication(DuplicationMethod.DoNothing)]
		[DefaultValue(null)]
		public int ValueRank { get; private set; }

		[DefaultSerialization("Dimensions")]
		[StorageVersion("4.0.0.0")]
		[DefaultDuplication(DuplicationMethod.DoNothing)]
		[DefaultValue(null)]
		public List<uint> Dimensions { get; private set; }

		/// <summary>
		/// Read-only wrapper over the same list, so callers using the interface cannot change it.
		/// </summary>
		IEnumerable<uint> IOpcDimensionality.Dimensions => Dimensions.AsReadOnly();

		public static OpcDimensionality FromArgument(MethodArgument argument)
		{
			return new OpcDimensionality(argument.ValueRank, argument.ArrayDimensions);
		}

		public static OpcDimensionality FromStructureField(StructureField field)
		{
			return new OpcDimensionality(field.ValueRank, field.ArrayDimensions);
		}

		public static OpcDimensionality FromVariableNode(InformationModel model, AddressSpaceNode asn)
		{
			// The node must be in the model and be a variable state, otherwise the cast fails.
			BaseVariableState state = (BaseVariableState)model.NodeStateForId(asn.NodeId);
			return FromVariableNode(state);
		}

		public static OpcDimensionality FromVariableNode(BaseVariableState state)
		{
			return new OpcDimensionality(state.ValueRank, state.ArrayDimensions);
		}

		/// <summary>
		/// Required for PlcInformationModel deserialization.
		/// </summary>
		public OpcDimensionality()
		{
		}

		/// <summary>
		/// A null dimensions argument makes ToList throw ArgumentNullException. Examples: rank 2
		/// with [5] becomes [5, 0]. Rank -1, which is scalar, with [3] throws. Rank 2 with [1, 2,
		/// 3] passes the padding step and fails the last check.
		/// </summary>
		public OpcDimensionality(int valueRank, IEnumerable<uint> dimensions)
		{
			ValueRank = valueRank;
			Dimensions = dimensions.ToList();
			if ((ValueRank > 0) && (Dimensions.Count < ValueRank))
			{
				Dimensions.AddRange(Enumerable.Repeat<uint>(0, valueRank - Dimensions.Count));
			}
			if ((ValueRank <= 0) && (Dimensions.Count != 0))
			{
				throw new ArgumentException("Dimensions must be empty.");
			}
			if ((ValueRank > 0) && (Dimensions.Count != ValueRank))
			{
				throw new ArgumentException("ValueRank must be equal to Dimensions.");
			}
		}

		public bool IsIecCompatible
		{
			get
			{
				if (ValueRank == ValueRanks.Scalar)
				{
					return true;
				}
				// An array counts only if every length is fixed: [4, 2] is compatible, [4, 0] is
				// not. Rank 0 and ranks below -1 fall through to false.
				if ((ValueRank >= 1) && (Dimensions != null))
				{
					return Dimensions.All(d => d != 0);
				}
				return false;
			}
		}

		public bool IsScalar => ValueRank == ValueRanks.Scalar;

		/// <summary>
		/// True for rank 0 (one or more dimensions) and for every positive rank. Negative ranks,
		/// including scalar, are not arrays.
		/// </summary>
		public bool IsArray => ValueRank >= 0;

		public string GetArrayPostfix()
		{
			if (IsScalar)
			{
				return "";
			}

			if (IsArray)
			{
				// Unknown lengths print as empty slots. Example: [3, 0] gives "[3,]", and rank 0
				// with no dimensions gives "[]".
				string dimensionString = string.Join(",",
					Dimensions.Select(d => d > 0 ? d.ToString(CultureInfo.InvariantCulture) : ""));
				return $"[{dimensionString}]";
			}

			// Ranks below -1, such as any rank or scalar-or-one-dimension, also print as "[]".
			return "[]";
		}
	}
}
