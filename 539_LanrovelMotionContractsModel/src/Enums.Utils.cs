/*
 * Converts several model enums to and from names held in ResourceStrings, with each class pairing
 * a To method and a Parse method. CurveClassification is handled as flags: the name is built by
 * testing bits one mask at a time, and parsing splits on a separator and ORs bits together. The
 * other enums map a small fixed set of values to names. Any unmatched value or name raises
 * ArgumentOutOfRangeException with a resource message.
 */
using System;
using System.Text;

namespace Lanrovel.Motion.Contracts.Model
{
	public static class ClassificationNames
	{
		public static string ToClassificationName(CurveClassification value)
		{
			var result = "";

			// i doubles on each pass (i += i), so the loop walks a growing series of masks while i
			// stays below the bound constant; each pass keeps only the bits of value under the
			// current mask.
			for (var i = ConstantLookup.GetValue(0); i < ConstantLookup.GetValue(3); i += i)
			{
				var state = (int)value & i;
				// Masks whose bits are not set in value add nothing, so an empty flag set yields
				// an empty string.
				if (state == 0)
					continue;
				// state is offset by the starting constant before the switch; any offset not
				// listed falls to default, which compares the raw state against two further
				// constants.
				switch (state - ConstantLookup.GetValue(0))
				{
					case 0:
						result += ResourceStrings.GetString(11361);
						break;
					case 1:
						result += ResourceStrings.GetString(11382);
						break;
					case 3:
						result += ResourceStrings.GetString(11271);
						break;
					case 2:
						// This offset is rejected with an exception rather than given a name.
						throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(11712));
					default:
						if (state == ConstantLookup.GetValue(1))
							result += ResourceStrings.GetString(11305);
						else if (state == ConstantLookup.GetValue(2))
							result += ResourceStrings.GetString(11312);
						else
							throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(11712));
						break;
				}
			}

			// A trailing separator character is trimmed from the end of the joined names.
			var separator = new char[ConstantLookup.GetValue(0)];
			separator[ConstantLookup.GetValue(4)] = (char)ConstantLookup.GetValue(5);
			return result.TrimEnd(separator);
		}

		public static CurveClassification ParseClassificationName(string value)
		{
			// Starts from the value given by a looked-up constant and ORs in one bit per
			// recognized name.
			var result = (CurveClassification)ConstantLookup.GetValue(4);

			var separator = new char[ConstantLookup.GetValue(0)];
			separator[ConstantLookup.GetValue(4)] = (char)ConstantLookup.GetValue(5);
			// Splits on the same separator built in ToClassificationName. Pieces are trimmed, and
			// empty ones, as from a doubled or trailing separator, are skipped. A null value fails
			// at Split.
			foreach (var s in value.Split(separator))
			{
				var state = s.Trim();
				if (string.IsNullOrEmpty(state))
					continue;
				if (state == ResourceStrings.GetString(11716))
					result = (CurveClassification)((int)result | ConstantLookup.GetValue(0));
				else if (state == ResourceStrings.GetString(11653))
					result = (CurveClassification)((int)result | ConstantLookup.GetValue(6));
				else if (state == ResourceStrings.GetString(11669))
					result = (CurveClassification)((int)result | ConstantLookup.GetValue(7));
				else if (state == ResourceStrings.GetString(11710))
					result = (CurveClassification)((int)result | ConstantLookup.GetValue(1));
				else if (state == ResourceStrings.GetString(11584))
					result = (CurveClassification)((int)result | ConstantLookup.GetValue(2));
				else
					throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(11603));
			}
			// A repeated name ORs the same bit again, so duplicates leave the result unchanged.
			return result;
		}
	}

	public static class FlagConverter
	{
		public static string ToLevelName(TraverseDirection value)
		{
			// Only the three named directions map; any other value cast into the enum throws.
			switch (value)
			{
				case TraverseDirection.Forward:
					return ResourceStrings.GetString(11500);
				case TraverseDirection.Backward:
					return ResourceStrings.GetString(11399);
				case TraverseDirection.Bidirectional:
					return ResourceStrings.GetString(11423);
				default:
					throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(11414));
			}
		}

		public static TraverseDirection ParseLevelName(string value)
		{
			// Matching is exact, case-sensitive string equality checked in order, and the first
			// match wins.
			if (value == ResourceStrings.GetString(11431)) return (TraverseDirection)ConstantLookup.GetValue(4);
			if (value == ResourceStrings.GetString(11732)) return (TraverseDirection)ConstantLookup.GetValue(0);
			if (value == ResourceStrings.GetString(11744)) return (TraverseDirection)ConstantLookup.GetValue(6);
			throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(11771));
		}
	}

	public static class SignNames
	{
		public static string ToSignName(MeasureSystemKind value)
		{
			// Only underlying value zero and the first looked-up constant have names; every other
			// value throws.
			if ((int)value == 0) return ResourceStrings.GetString(11514);
			if ((int)value == ConstantLookup.GetValue(0)) return ResourceStrings.GetString(11601);
			throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(11527));
		}

		public static MeasureSystemKind ParseSignName(string value)
		{
			if (value == ResourceStrings.GetString(11547)) return (MeasureSystemKind)ConstantLookup.GetValue(4);
			if (value == ResourceStrings.GetString(11545)) return (MeasureSystemKind)ConstantLookup.GetValue(0);
			throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(11551));
		}
	}

	public static class UnitNames
	{
		public static string ToUnitName(CurveFamily value)
		{
			// Only the three named families map; other values throw.
			switch (value)
			{
				case CurveFamily.Standard:
					return ResourceStrings.GetString(11406);
				case CurveFamily.Extended:
					return ResourceStrings.GetString(11446);
				case CurveFamily.Compact:
					return ResourceStrings.GetString(11343);
				default:
					throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(11328));
			}
		}

		public static CurveFamily ParseUnitName(string value)
		{
			// Each name maps to the enum value given by a looked-up constant; an unknown or null
			// name throws.
			if (value == ResourceStrings.GetString(11332)) return (CurveFamily)ConstantLookup.GetValue(4);
			if (value == ResourceStrings.GetString(11357)) return (CurveFamily)ConstantLookup.GetValue(0);
			if (value == ResourceStrings.GetString(11370)) return (CurveFamily)ConstantLookup.GetValue(6);
			throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(11375));
		}
	}

	public static class PolarityNames
	{
		public static string ToPolarityName(LimitMode value)
		{
			// As with the other two-value enums, only zero and the first looked-up constant are
			// named.
			if ((int)value == 0) return ResourceStrings.GetString(11434);
			if ((int)value == ConstantLookup.GetValue(0)) return ResourceStrings.GetString(11453);
			throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(11756));
		}

		public static LimitMode ParsePolarityName(string value)
		{
			if (value == ResourceStrings.GetString(11773)) return (LimitMode)ConstantLookup.GetValue(4);
			if (value == ResourceStrings.GetString(11662)) return (LimitMode)ConstantLookup.GetValue(0);
			throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(11651));
		}
	}

	public static class ToggleNames
	{
		/// <summary>
		/// Only zero and the first looked-up constant are named; anything else throws.
		/// </summary>
		public static string ToToggleName(ModificationKind value)
		{
			if ((int)value == 0) return ResourceStrings.GetString(11512);
			if ((int)value == ConstantLookup.GetValue(0)) return ResourceStrings.GetString(11607);
			throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(11629));
		}

		public static ModificationKind ParseToggleName(string value)
		{
			if (value == ResourceStrings.GetString(11617)) return (ModificationKind)ConstantLookup.GetValue(4);
			if (value == ResourceStrings.GetString(11639)) return (ModificationKind)ConstantLookup.GetValue(0);
			throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(11533));
		}
	}
}
