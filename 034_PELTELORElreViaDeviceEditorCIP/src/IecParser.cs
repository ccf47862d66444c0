/*
 * Converts and validates parameter values written as IEC literals, using the language model's IEC
 * converter. GetRawValue and GetStringValue move between literal text and little-endian raw bytes,
 * and InsertFixedValue forces enum-defined fixed bits into a 64-bit value. CheckRange sends a
 * value to a bit-string, REAL, LREAL or generic comparison against optional minimum and maximum
 * strings. The parse helpers turn literals into integers with a fallback, GetMinValue and
 * GetMaxValue give per-type limit strings, and the bit-position helpers derive the bit-string
 * bounds that CheckBitStringRange uses.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Globalization;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
	/// <summary>
	/// Helper class aimed to ease the dealing with IEC values.
	/// </summary>
	public static class IecParser
	{
		public static long GetRawValue(string stInput, TypeClass datatype)
		{
			long lRawValue = 0;
			IConverterFromIEC ConvFromIec = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

			// String input is wrapped in single quotes and WString input in double quotes, with
			// all spaces removed, so the converter reads it as an IEC string literal; e.g. ab c as
			// String becomes 'abc'.
			if (datatype == TypeClass.String)
				stInput = "\'" + stInput.Replace(" ", "") + "\'";
			else if (datatype == TypeClass.WString)
				stInput = "\"" + stInput.Replace(" ", "") + "\"";
            
			ConvFromIec.GetLiteralValue(stInput, out object oValue, out TypeClass TypeOut);
			var lmType = IECHelper.GetCompiledType(datatype.ToString());
			
			// The bytes come back little-endian, so byte i is shifted left by 8*i and OR-ed in;
			// e.g. bytes 0x34, 0x12 give 0x1234.
			var arrRaw = APEnvironment.LanguageModelMgr.ConvertToRaw(oValue, lmType, Guid.Empty, ByteOrder.LittleEndian);
			for (int i = 0; i < arrRaw.Length; i++)
			{
				lRawValue = lRawValue | ((long)arrRaw[i] << (i * 8));
			}
			return lRawValue;
		}

		public static string GetStringValue(byte[] raw, TypeClass dataType)
		{
			ICompiledType lmType = IECHelper.GetCompiledType(dataType.ToString());
			// When the type reports a nonzero size, the input is padded with zero bytes or cut to
			// exactly that size before conversion; with little-endian order the padding lands at
			// the high end, so one byte 0x05 for a 4-byte type still reads as 5.
			int iSize = lmType.Size((PELTELOR.ElreVia.Core.LanguageModel.IScope)null);
			if (iSize != 0)
			{
				Array.Resize(ref raw, iSize);
			}
			return APEnvironment.LanguageModelMgr.ConvertRaw(raw, lmType, Guid.Empty, PELTELOR.ElreVia.Core.LanguageModel.ByteOrder.LittleEndian).ToString();
		}

		public static string InsertFixedValue(string stParameterName, string stValue, ReadOnlyCollection<EnumType> EnumtypeList)
		{
			//Get the Values and insert the fixed bit
			BitArray valueArray = new BitArray(System.BitConverter.GetBytes(Convert.ToUInt64(stValue)));

			bool bWarning = false;
			foreach (EnumType type in EnumtypeList)
			{
				try
				{
					// For each fixed enum entry, EnumValue serves as the bit index and FixedValue
					// as the bit forced there; an index outside the 64 bits throws and the empty
					// catch skips that entry.
					if (type.Fixed)
					{
						// The warning is raised once after the loop if at least one forced bit
						// differed from the input.
						if (valueArray[(int)type.EnumValue] != type.FixedValue)
						{
							bWarning = true;
						}
						valueArray[(int)type.EnumValue] = type.FixedValue;
					}
				}
				catch { }
			}
			if (bWarning)
			{
				APEnvironment.MessageService.Warning(string.Format(Strings.ValueOverwritten, stParameterName), "ValueOverwritten");
			}
			// The bits are copied back into eight bytes and read as ulong; e.g. 5 with bit 1 fixed
			// to true gives 7.
			byte[] bytes = new byte[8];
			valueArray.CopyTo(bytes, 0);
			ulong uRetVal = System.BitConverter.ToUInt64(bytes, 0);
			stValue = uRetVal.ToString();
			return stValue;
		}

		static IComparable GetCompObject(string stInput, TypeCode destType)
		{
			// convert without specifying destType
			IConverterFromIEC2 conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC() as IConverterFromIEC2;
			IComparable comp = null;
			// An empty string yields null instead of a comparable value.
			if (stInput != string.Empty)
			{
				conv.GetLiteralValue(stInput, out object o, out TypeClass typeOut);
				// The literal is parsed without a target type and then converted to destType, so
				// values of different literal types are compared as the same .NET type.
				o = Convert.ChangeType(o, destType);
				comp = o as IComparable;
			}
			return comp;

		}

		static TypeCode ConvertDatatypeToTypeCode(CipDataType dataType)
		{
			// String types are checked by length, so they map to Int64.
			return CIPDataTypeExtension.IsString(dataType) ? TypeCode.Int64 : dataType.ConvertToTypeCode();
		}

		//primarily check for min and max for float and lreal and bitstrings
		public static bool CheckRange(string stMin, string stMax, string stVal, CipDataType datatype)
		{
			bool ok = true;
			try
			{
				TypeCode destType = ConvertDatatypeToTypeCode(datatype);
				// For strings the checked value is the length of stVal; e.g. a three-character
				// value is checked as 3.
				if (datatype.IsString())
					stVal = stVal.Length.ToString();
				//Check for hex without explicit type specifier
				stMin = IECHelper.NormalizeHexSpecifier(stMin, datatype);
				stMax = IECHelper.NormalizeHexSpecifier(stMax, datatype);

				//for bitstrings different checks are needed
				if (datatype.IsBitString()) 
				{
					ok = CheckBitStringRange(stMin, stMax, stVal, datatype);
				}
				else if (datatype == CipDataType.REAL)
				{
					ok = CheckRealRange(stMin, stMax, stVal);
				}
				else if (datatype == CipDataType.LREAL)
				{
					ok = CheckLrealRange(stMin, stMax, stVal);
				}
				else //Standard way to check min and max values
				{

					// Generic path: the value must satisfy min <= value <= max, with each bound
					// checked only when its string is non-empty.
					IComparable compMin = GetCompObject(stMin, destType);
					IComparable compMax = GetCompObject(stMax, destType);
					IComparable compValue = GetCompObject(stVal, destType);

					if (!string.IsNullOrEmpty(stMin))
						ok = compMin.CompareTo(compValue) <= 0;
					if (ok && !string.IsNullOrEmpty(stMax))
						ok = compMax.CompareTo(compValue) >= 0;
				}
			}
			catch
			{
				// Any parse or conversion failure marks the value as out of range.
				ok = false;
			}
			return ok;
		}

		private static bool CheckRealRange(string stMin, string stMax, string stVal)
		{
			bool ok = true;
			// A fixed '.' decimal separator makes parsing independent of the current culture; e.g.
			// 1.5 is read as one and a half.
			NumberFormatInfo nfo = new NumberFormatInfo
			{
				NumberDecimalSeparator = "."
			};
			float uiValue = float.Parse(stVal, nfo);
			if (!string.IsNullOrEmpty(stMax) && float.Parse(stMax, nfo) < uiValue)
				ok = false;
			if (!string.IsNullOrEmpty(stMin) && float.Parse(stMin, nfo) > uiValue)
				ok = false;
			return ok;
		}

		private static bool CheckLrealRange(string stMin, string stMax, string stVal)
		{
			bool ok = true;
			NumberFormatInfo nfo = new NumberFormatInfo
			{
				NumberDecimalSeparator = "."
			};
			double uiValue = double.Parse(stVal, nfo);
			if (!string.IsNullOrEmpty(stMax) && double.Parse(stMax, nfo) < uiValue)
				ok = false;
			if (!string.IsNullOrEmpty(stMin) && double.Parse(stMin, nfo) > uiValue)
				ok = false;
			return ok;
		}

		private static bool CheckBitStringRange(string stMin, string stMax, string stVal, CipDataType datatype)
		{
			bool ok = true;
			ulong uiMin = 0;
			// Without bounds the range is 0 to all type bits set, e.g. 255 for 8 bits. A given
			// minimum becomes the value of its lowest set bit and a given maximum is derived from
			// its highest and the minimum's lowest set bit.
			ulong uiMax = (ulong)Math.Pow(2, (double)datatype.GetBitSize()) - 1;
			ulong uiValue;
			if (!string.IsNullOrEmpty(stMin))
			{
				try
				{
					uiMin = ParseULong(GetMinBitStringValue(stMin), 0);
				}
				catch
				{
					uiMin = UInt64.MinValue;
				}
			}
			if (!string.IsNullOrEmpty(stMax))
			{
				try
				{
					uiMax = ParseULong(GetMaxBitStringValue(stMax, stMin), 0);
				}
				catch
				{
					uiMax = UInt64.MaxValue;
				}
			}
			uiValue = ParseULong(stVal, 0);
			// The value may only use bits that are set in uiMax: with max 0x0C, 0x04 passes and
			// 0x02 fails. A value of 0 is exempt from the minimum check.
			if ((uiMax | uiValue) != uiMax)
				ok = false;
			if (uiMin > uiValue && uiValue != 0 || uiMax < uiValue)
				ok = false;
			return ok;
		}

		public static bool TryParseULong(string stText, out ulong value)
		{
			value = 0;
			try
			{
				var iec = (APEnvironment.LanguageModelMgr.GetConverterFromIEC() as IConverterFromIEC2);
				// GetInteger overwrites the result of GetLiteralValue in oLit; a failure in either
				// call or in the conversion returns false with value 0.
				iec.GetLiteralValue(stText, out object oLit, out TypeClass typeTemp);
				iec.GetInteger(stText, out oLit, out typeTemp);
				value = Convert.ToUInt64(oLit);
			}
			catch
			{
				return false;
			}
			return true;
		}

		public static ulong ParseULong(string stText, ulong ulFallbackValue)
		{
			// Unparsable text yields the caller's fallback instead of an exception.
			if (TryParseULong(stText, out ulong value))
				return value;
			return ulFallbackValue;
		}

		public static bool TryParseLong(string stText, out long value)
		{
			value = 0;
			try
			{
				var iec = (APEnvironment.LanguageModelMgr.GetConverterFromIEC() as IConverterFromIEC2);
				iec.GetLiteralValue(stText, out object oLit, out TypeClass typeTemp);
				iec.GetInteger(stText, out oLit, out typeTemp);
				value = Convert.ToInt64(oLit);
			}
			catch
			{
				return false;
			}
			return true;
		}

		public static long ParseLong(string stText, long lFallbackValue)
		{
			if (TryParseLong(stText, out long value))
				return value;
			return lFallbackValue;
		}

		public static string GetMaxValue(TypeClass typeClass, NumberFormatInfo provider)
		{
			switch (typeClass)
			{
				case TypeClass.Bool:
					// Each supported type maps to its limit as text; LReal uses the "r" round-trip
					// format so the string parses back to the same double, and unlisted types give
					// null.
					return "1";
				case TypeClass.USInt:
					return "255";
				case TypeClass.UInt:
					return ((ushort)65535).ToString(provider);
				case TypeClass.UDInt:
					return uint.MaxValue.ToString(provider);
				case TypeClass.ULInt:
					return ulong.MaxValue.ToString(provider);
				case TypeClass.SInt:
					return "127";
				case TypeClass.Int:
					return ((short)32767).ToString(provider);
				case TypeClass.DInt:
					return int.MaxValue.ToString(provider);
				case TypeClass.LInt:
					return long.MaxValue.ToString(provider);
				case TypeClass.Real:
					return float.MaxValue.ToString(provider);
				case TypeClass.LReal:
					return double.MaxValue.ToString("r", provider);
				default:
					return null;
			}
		}
		public static string GetMinValue(TypeClass typeClass, NumberFormatInfo provider)
		{
			switch (typeClass)
			{
				case TypeClass.Bool:
					return "0";
				case TypeClass.USInt:
					return "0";
				case TypeClass.UInt:
					return ((ushort)0).ToString(provider);
				case TypeClass.UDInt:
					return ((uint)0).ToString(provider);
				case TypeClass.ULInt:
					return ((ulong)0).ToString(provider);
				case TypeClass.SInt:
					return "-128";
				case TypeClass.Int:
					return ((short)-32768).ToString(provider);
				case TypeClass.DInt:
					return int.MinValue.ToString(provider);
				case TypeClass.LInt:
					return long.MinValue.ToString(provider);
				case TypeClass.Real:
					return float.MinValue.ToString(provider);
				case TypeClass.LReal:
					return double.MinValue.ToString("r", provider);
				default:
					return null;
			}
		}

		public static int GetMaxBitPosition(string stMax)
		{
			int iRet = 0;
			int iPos = 0;
			IConverterFromIEC iecConv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
			object oTemp = null;
			TypeClass type;
			ulong uMax = 0;
			// The result is the index of the highest set bit, e.g. 12 (binary 1100) gives 3; a
			// value that fails to convert counts as UInt64.MaxValue and gives 63.
			iecConv.GetLiteralValue(stMax, out oTemp, out type);
			try
			{
				uMax = Convert.ToUInt64(oTemp.ToString());
			}
			catch
			{
				uMax = UInt64.MaxValue;
			}
			BitArray ba = new BitArray(System.BitConverter.GetBytes(uMax));
			foreach (var bCurr in ba)
			{
				if ((bool)bCurr)
					iRet = iPos;
				iPos++;
			}
			return iRet;
		}

		/// <summary>
		/// Returns the index of the lowest set bit, e.g. 12 gives 2; "0" or no minimum gives 0.
		/// </summary>
		public static int GetMinBitPosition(string stMin)
		{
			int iRet = 0;

			IConverterFromIEC iecConv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
			object oTemp = null;
			TypeClass type;
			if (!string.IsNullOrEmpty(stMin) && !stMin.Equals("0"))
			{
				iecConv.GetLiteralValue(stMin, out oTemp, out type);
				BitArray ba = new BitArray(System.BitConverter.GetBytes(Convert.ToUInt64(oTemp.ToString())));
				foreach (var bCurr in ba)
				{
					if ((bool)bCurr)
						return iRet;
					iRet++;
				}
			}
			return iRet;
		}
		public static string GetMinBitStringValue(string minimum)
		{
			int minimumPos = GetMinBitPosition(minimum);
			// E.g. minimum 12 has its lowest set bit at position 2, so "4" is returned.
			return ((ulong)Math.Pow(2, minimumPos)).ToString();
		}

		public static string GetMaxBitStringValue(string maximum, string minimum)
		{
			int maximumPos = GetMaxBitPosition(maximum);
			int minimumPos = GetMinBitPosition(minimum);
			// Max 12 and min 12 give positions 3 and 2, so (2^4 - 1) - (2^2 - 1) = 15 - 3 = 12,
			// the mask of bits 2 to 3.
			ulong ulMax = (ulong)Math.Pow(2, maximumPos + 1) - 1;
			ulong ulMin = (ulong)Math.Pow(2, minimumPos) - 1;
			ulMax = ulMax - ulMin;
			return ulMax.ToString();
		}
	}
}
