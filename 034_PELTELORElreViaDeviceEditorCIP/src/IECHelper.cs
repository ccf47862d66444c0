using System;
using System.ComponentModel;
using System.Globalization;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Log;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
	internal static partial class IECHelper
	{
		/// <summary>
		/// Returns the element count of the first dimension only. For ARRAY[0..9] this is 10. It
		/// returns 0 for an empty string or a type that is not an array.
		/// </summary>
		/// <summary>The language model's type of an IEC type declaration (ARRAY [..] OF .., DINT, ..).</summary>
		internal static ICompiledType GetCompiledType(string stType)
		{
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stType, false, false, false, false);
			return APEnvironment.LanguageModelMgr.CreateParser(scanner).ParseTypeDeclaration();
		}

		public static int GetIECArrayLength(string stArray)
		{
			int iLength = 0;
			if (!String.IsNullOrEmpty(stArray))
			{
				IArrayType arrayType = GetCompiledType(stArray) as IArrayType;
				if (arrayType != null)
				{
					ILiteralExpression upperBorder = arrayType.Dimensions[0].UpperBorder as ILiteralExpression;
					ILiteralExpression lowerBorder = arrayType.Dimensions[0].LowerBorder as ILiteralExpression;
					// A bound given as a constant name is not a literal expression, so the
					// length stays 0 in that case.
					if (upperBorder != null && lowerBorder != null)
						iLength = (int)(upperBorder.LongValue - lowerBorder.LongValue + 1);
				}
			}
			return iLength;
		}

        public static TypeClass GetBaseTypeClass(string stDataType)
        {
            ICompiledType type = GetCompiledType(stDataType);
            if (type == null)
            { return TypeClass.T_UNKNOWN; }
            return type.BaseType.Class;
        }

		/// <summary>
		/// Unlike GetBaseTypeClass, a compile error here is swallowed and T_UNKNOWN is returned.
		/// </summary>
		public static TypeClass GetClass(string stDataType)
		{
			ICompiledType type = null;
			try
			{
				type = GetCompiledType(stDataType);
			}
			catch {}
			if (type == null)
			{ return TypeClass.T_UNKNOWN; }
			
            return type.Class;
		}

		public static UInt32 GetDataTypeBitSize(string stIECDataType)
		{
			ICompiledType pTypeOfData = GetCompiledType(stIECDataType);
			if (pTypeOfData == null)
			{ return 0; }

			// Size is in bytes, so multiplying by 8 gives bits. For example, a DINT is 4 bytes and
			// gives 32.
			return (UInt32)(pTypeOfData.Size(null) * 8);
		}

		/// <summary>
		/// Turns C-style prefixes into IEC form. "0xFF" becomes "16#ff" for an unsigned type. A
		/// signed type is converted to decimal through its .NET type, so "0xFFFF" as INT gives
		/// "-1". If the conversion fails, the lowercase input is returned.
		/// </summary>
		public static string NormalizeHexSpecifier(string stValue, CipDataType eDataType)
		{
			stValue = stValue.Trim().ToLowerInvariant();
			if (stValue.StartsWith("0x"))
			{
				if (eDataType.IsSignedNumeric())
				{
					// convert to decimal with negative sign
					try
					{
                        TypeCode typeCode = eDataType.ConvertToTypeCode();
                        var conv = TypeDescriptor.GetConverter(Type.GetType(String.Format("System.{0}", typeCode)));

                        var value = conv.ConvertFromString(null, System.Globalization.CultureInfo.InvariantCulture, stValue);
                        if (value != null)
							stValue = value.ToString();
					}
					catch
					{
					}
				}
				else
				{
					stValue = "16#" + stValue.Substring(2);
				}
			}
			else if (stValue.StartsWith("0b"))
			{
				stValue = "2#" + stValue.Substring(2);
			}
			return stValue;
		}

		/// <summary>
		/// Any non-zero integer becomes "TRUE" and 0 becomes "FALSE". Text that cannot be parsed is
		/// returned unchanged.
		/// </summary>
		public static string GetBooleanStringValue(string stValue)
		{
			IConverterFromIEC2 converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC() as IConverterFromIEC2;
			try
			{
				object value;
				TypeClass classType;
				converter.GetInteger(stValue, out value, out classType);
				UInt32 uiValue = Convert.ToUInt32(value);

				if (uiValue == 0)
					stValue = "FALSE";
				else
					stValue = "TRUE";
			}
			catch{}
			return stValue;
		}

	}
}
