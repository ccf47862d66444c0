using System;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// This static class contains helper methods for conversion of quantities.
	/// </summary>
	public static class ConvertHelper
	{

		/// <summary>
		/// Converts the string to an Int32 value.
		/// </summary>
		/// <param name="conv">String converter.</param>
		/// <param name="stValue">String to convert.</param>
		/// <param name="iValue">Result.</param>
		/// <returns>True if the conversion was successful.</returns>
		public static bool ConvertToInt32(IConverterFromIEC conv, string stValue, out Int32 iValue)
		{
			iValue = 0;
			try
			{
				TypeClass classtype;
				object obj;
				conv.GetInteger(stValue, out obj, out classtype);
				iValue = Convert.ToInt32(obj);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Converts the string to an UInt32 value.
		/// </summary>
		/// <param name="stValue">String to convert.</param>
		/// <param name="uiValue">Result.</param>
		/// <returns>True if the conversion was successful.</returns>
		public static bool ConvertToUInt32(IConverterFromIEC conv, string stValue, out uint uiValue)
		{
			// Plain decimal text is tried first. Other forms go through the converter, which is
			// skipped for null or empty strings.
			if (uint.TryParse(stValue, out uiValue))
			{
				return true;
			}
			else
			{
				TypeClass classtype;
				object obj;
				if (!string.IsNullOrEmpty(stValue))
				{
					try
					{
						conv.GetInteger(stValue, out obj, out classtype);
						// Convert.ToUInt32 throws on negative or too-large values, which then
						// report failure.
						uiValue = Convert.ToUInt32(obj);
						return true;
					}
					catch
					{ }
				}
				uiValue = 0;
				return false;
			}
		}

		/// <summary>
		/// Converts the string to an Int16 value.
		/// </summary>
		/// <param name="conv">String converter.</param>
		/// <param name="stValue">String to convert.</param>
		/// <param name="iValue">Result.</param>
		/// <returns>True if the conversion was successful.</returns>
		public static bool ConvertToInt16(IConverterFromIEC conv, string stValue, out Int16 iValue)
		{
			iValue = 0;
			try
			{
				TypeClass classtype;
				object obj;
				conv.GetInteger(stValue, out obj, out classtype);
				iValue = Convert.ToInt16(obj);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Converts the string to an UInt16 value.
		/// </summary>
		/// <param name="conv">String converter.</param>
		/// <param name="stValue">String to convert.</param>
		/// <param name="uiValue">Result.</param>
		/// <returns>True if the conversion was successful.</returns>
		public static bool ConvertToUInt16(IConverterFromIEC conv, string stValue, out UInt16 uiValue)
		{
			// Unlike ConvertToUInt32, an empty string here still goes to the converter, and its
			// exception becomes a false result.
			if (UInt16.TryParse(stValue, out uiValue))
			{
				return true;
			}
			try
			{
				TypeClass classtype;
				object obj;
				conv.GetInteger(stValue, out obj, out classtype);
				uiValue = Convert.ToUInt16(obj);
				return true;
			}
			catch
			{
				uiValue = 0;
				return false;
			}
		}

		/// <summary>
		/// Converts the string to an Byte value.
		/// </summary>
		/// <param name="conv">String converter.</param>
		/// <param name="stValue">String to convert.</param>
		/// <param name="byValue">Result.</param>
		/// <returns>True if the conversion was successful.</returns>
		public static bool ConvertToByte(IConverterFromIEC conv, string stValue, out Byte byValue)
		{
			if (string.IsNullOrEmpty(stValue))
			{
				byValue = 0;
				return false;
			}

			try
			{
				TypeClass classtype;
				object obj;
				// GetLiteralValue is used here instead of GetInteger, so any literal the converter
				// accepts may be used if it fits in a byte.
				conv.GetLiteralValue(stValue, out obj, out classtype);

				byValue = Convert.ToByte(obj);
				return true;
			}
			catch
			{
				byValue = 0;
				return false;
			}
		}

		/// <summary>
		/// Converts the string to a double value.
		/// </summary>
		/// <param name="dValue">Result.</param>
		/// <returns>True if the conversion was successful.</returns>
		public static bool ConvertToDouble(IConverterFromIEC conv, string stValue, out double dValue)
		{
			try
			{
				TypeClass classtype;
				object obj;
				conv.GetLiteralValue(stValue, out obj, out classtype);
				dValue = Convert.ToDouble(obj);
				return true;
			}
			catch
			{
				dValue = 0;
				return false;
			}
		}


		#region String <--> Byte-Array

		/// <summary>
		/// Converts a HEX-Encoded string to bytes.
		/// </summary>
		/// <param name="hex">HEX-encoded string.</param>
		/// <returns>Byte-Array.</returns>
		public static byte[] HexStringToBytes(String hex)
		{
			// Odd-length input gets one extra byte, taken from the final single hex digit. For
			// example, "ABC" gives 2 bytes: 0xAB, then 0x0C.
			byte[] bytes = new byte[(hex.Length + 1) / 2];
			try
			{
				int pos = 0;
				for (int i = 0; i < hex.Length; i += 2)
				{
					if (i < hex.Length - 1)
					{
						bytes[pos] = Convert.ToByte(hex.Substring(i, 2), 16);
					}
					else
					{
						bytes[pos] = Convert.ToByte(hex.Substring(i), 16);
					}
					pos++;
				}
			}
			catch { }
			return bytes;
		}

		/// <summary>
		/// Converts a byte array to a string.
		/// </summary>
		/// <param name="byAddress">Byte array.</param>
		/// <returns>String.</returns>
		public static string ConvertArrayToString(byte[] byAddress)
		{
			if (byAddress != null)
			{
				string stResult = string.Empty;
				// Every byte is written with the fixed DisplayMode.Type_DecimalPrefix3S,
				// regardless of any caller setting, and joined with commas without brackets.
				IConverterToIEC conv = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Type_DecimalPrefix3S);
				for (int i = 0; i < byAddress.Length; i++)
				{
					stResult += conv.GetInteger(byAddress[i], TypeClass.Byte);
					if (i < byAddress.Length - 1)
					{ stResult += ","; }
				}
				return stResult;
			}
			return string.Empty;
		}
		/// <summary>
		/// Converts a little-endian byte array to a long value.
		/// </summary>
		/// <param name="data">array of bytes</param>
		/// <param name="bIsSigned">signed</param>
		/// <param name="iBitSize">bitsize</param>
		/// <returns>Value.</returns>
		public static long ConvertArrayToLong(byte[] data, bool bIsSigned, int iBitSize)
		{
			long lRet = 0;
			// Only whole bytes are read: a bit size of 12 reads just 1 byte. Indexes past the end
			// of data add 0, so short arrays act as if zero-padded.
			for (int i = 0; i < iBitSize / 8; i++)
			{
				long val = 0;
				try
				{
					val = (long)data[i] << (i * 8);
				}
				catch { }
				lRet |= val;
			}
			// The sign test shifts a long; at 64 bits the value already carries its sign. For 8
			// bits, 0xFF has bit 7 set and becomes -1.
			if (bIsSigned && iBitSize < 64 && ((lRet & (1L << (iBitSize - 1))) != 0))
			{
				// Sign-extends by setting every bit above iBitSize. For example, with 16 bits,
				// 0x8000 becomes -32768.
				lRet |= -1L << iBitSize;
			}
			return lRet;
		}

		/// <summary>
		/// Converts an array of uints to a string like [0,2,5].
		/// </summary>
		/// <param name="uiData">uint array.</param>
		/// <returns>String.</returns>
		internal static string ConvertArrayToString(uint[] uiData, DisplayMode displaymode)
		{
			if (uiData != null)
			{
				// The result is bracketed, matching the form ConvertStringArray reads back. A null
				// array gives an empty string, not "[]".
				string stResult = "[";
				IConverterToIEC conv = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, displaymode);
				for (int i = 0; i < uiData.Length; i++)
				{
					stResult += conv.GetInteger(uiData[i], TypeClass.UInt);
					if (i < uiData.Length - 1)
					{ stResult += ","; }
				}
				stResult += "]";
				return stResult;
			}
			return string.Empty;
		}

		/// <summary>
		/// Converts a string like [0,2,5] to a uint array.
		/// </summary>
		/// <param name="stParamValue">String.</param>
		/// <returns>uint array.</returns>
		internal static LList<uint> ConvertStringArray(string stParamValue)
		{
			LList<uint> list = new LList<uint>();
			// Brackets anywhere in the string are dropped. Elements that do not parse as plain
			// decimal uint are skipped silently, so "[1,x,3]" gives {1,3}. A null input throws.
			string[] stArray = stParamValue.Replace("[", "").Replace("]", "").Split(',');
			if (stArray.Length > 0)
			{
				foreach (string stAddr in stArray)
				{
					uint addr;
					if (uint.TryParse(stAddr, out addr))
					{
						list.Add(addr);
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Converts a string like [127,222,348,456,849,....] to a Guid.
		/// </summary>
		/// <param name="stParamValue">String</param>
		/// <returns>Guid</returns>
		internal static Guid ConvertStringArrayGuid(string stParamValue)
		{
			Guid retval = Guid.Empty;
			if (string.IsNullOrEmpty(stParamValue))
			{
				return retval;
			}

			string[] stValArray = stParamValue.Replace("[", "").Replace("]", "").Split(',');
			if (stValArray.Length > 0)
			{
				try
				{
					byte[] guidBytes = new byte[16];
					IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
					// More than 16 elements overflows guidBytes and returns Guid.Empty. Fewer than
					// 16 leaves the trailing bytes as 0.
					for (int i = 0; i < stValArray.Length; i++)
					{
						object objValue;
						TypeClass tclass;

						converter.GetInteger(stValArray[i], out objValue, out tclass);
						guidBytes[i] = Convert.ToByte(objValue);
					}
					// The Guid(byte[]) constructor reads the first three fields little-endian, so
					// the byte order differs from the text form.
					retval = new Guid(guidBytes);
				}
				catch
				{
					retval = Guid.Empty;
				}
			}
			return retval;
		}

		#endregion
		/// <summary>
		/// Converts any string expression to a long value.
		/// </summary>
		/// <param name="stValue">String-</param>
		/// <returns>Result.</returns>
		internal static long GetLongValue(string stValue)
		{
			IConverterFromIEC conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
			try
			{
				TypeClass classtype;
				object obj;
				conv.GetLiteralValue(stValue, out obj, out classtype);
				return Convert.ToInt64(obj);
			}
			catch { }
			// Any conversion failure yields 0, which cannot be told apart from a literal 0.
			return 0;
		}

		internal static decimal GetDecimalValue(string stValue, string stDatatype)
		{
			try
			{
				IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stDatatype, false, false, false, false);
				ICompiledType type = APEnvironment.LanguageModelMgr.CreateParser(scanner).ParseTypeDeclaration();
				object result;
				TypeClass outType;

				APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetLiteralValue(stValue, out result, out outType);
				// The literal is taken as an Int64 and its bytes are cut or zero-extended to the
				// target type's size. On a little-endian machine this keeps the low bytes, so
				// ConvertRaw reinterprets them with the type's signedness.
				byte[] bytes = BitConverter.GetBytes(Convert.ToInt64(result));
				Array.Resize(ref bytes, type.Size(null));
				return Convert.ToDecimal(APEnvironment.LanguageModelMgr.ConvertRaw(bytes, type, Guid.Empty, BitConverter.IsLittleEndian ? ByteOrder.LittleEndian : ByteOrder.BigEndian));
			}
			catch
			{ }
			// An unparsable type or value yields 0.
			return decimal.Zero;

		}

	}
}
