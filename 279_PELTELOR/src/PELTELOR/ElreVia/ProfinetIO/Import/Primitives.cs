/*
 * Parses the hex numbers and space-separated value lists found in GSDML attributes into integers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;

namespace PELTELOR.ElreVia.ProfinetIO.Import
{
	class Primitives
	{
		/// <summary>
		/// Input without a 0x or 0X prefix yields 0 instead of throwing, while bad digits after the
		/// prefix still throw from UInt32.Parse.
		/// </summary>
		internal static UInt32 ReadIdentNr(string unsigned32hex)
		{
			if (unsigned32hex.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
			{
				return UInt32.Parse(unsigned32hex.Substring(2), NumberStyles.AllowHexSpecifier);
			}
            return 0;
        }

		/// <summary>
		/// Unlike ReadIdentNr, a missing prefix throws. "0x1F" gives 31, and a value above 0xFFFF
		/// throws from UInt16.Parse.
		/// </summary>
		internal static UInt16 ReadUInt16Hex(string hexNr)
		{
			if (hexNr.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
			{
				return UInt16.Parse(hexNr.Substring(2), NumberStyles.AllowHexSpecifier);
			}

			throw new Exception("No valid Unsigned16 hex-number");
		}

		internal static UInt16[] ReadValueList(string valueList)
		{
			ValueList<UInt16> list = ValueList<UInt16>.Create(valueList,
				delegate(string part)
				{
					return UInt16.Parse(part);
				}
			);

			List<UInt16> valList = new List<UInt16>(list.GetValues(
				delegate(UInt16 input)
				{
					// The step that walks a range such as "1..5" to its next value; single values come back as parsed.
					return ++input;
				}));
			return valList.ToArray();
		}

		/// <summary>
		/// Splits on spaces only and drops empty pieces, so "1  2 3" gives three elements. Null or
		/// empty input gives an empty array, and ranges are not expanded here.
		/// </summary>
		internal static T[] ReadValueList<T>(string valueList, Converter<String, T> converter) where T: IConvertible
		{
			if (!string.IsNullOrEmpty(valueList))
			{
				String[] parts = valueList.Split(new char[] {' '}, StringSplitOptions.RemoveEmptyEntries);
				T[] list = Array.ConvertAll(parts, converter);
				return list;
			}
			else
				return new T[] {};
		}
	}
}
