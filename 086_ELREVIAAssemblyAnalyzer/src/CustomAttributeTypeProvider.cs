/*
 * Provides types as plain strings to the System.Reflection.Metadata custom attribute decoder and
 * takes the rest of its type formatting from DisassemblingTypeProvider. System.Type is written as
 * "[System.Runtime]System.Type", and the underlying type of an enum is found by resolving its name
 * at runtime.
 */
namespace ELREVIA.AssemblyAnalyzer
{
	using System;
	using System.Reflection.Metadata;

	internal class CustomAttributeTypeProvider : DisassemblingTypeProvider, 
		ICustomAttributeTypeProvider<string>,
		ISimpleTypeProvider<string>, 
		ISZArrayTypeProvider<string>
	{
		public string GetSystemType()
		{
			return "[System.Runtime]System.Type";
		}

		public bool IsSystemType(string type)
		{
			// Accepts the exact string returned by GetSystemType, or any name that Type.GetType
			// resolves to System.Type. Unknown names give null there, so they yield false.
			return type == "[System.Runtime]System.Type" || Type.GetType(type) == typeof(Type);
		}

		public string GetTypeFromSerializedName(string name)
		{
			return name;
		}

		public PrimitiveTypeCode GetUnderlyingEnumType(string type)
		{
			// This string form writes nested types with '/', but Type.GetType needs '+', so A/B
			// becomes A+B before the lookup. A name that does not resolve leaves t null.
			Type t = Type.GetType(type.Replace('/', '+'));
			if (type.Contains("_3S.ElreVia.Core.Components.APLayer"))
			{
				// Layer enums are treated as Int32.
				return PrimitiveTypeCode.Int32;
			}
			if (t == typeof(SByteEnum))
				return PrimitiveTypeCode.SByte;
			if (t == typeof(Int16Enum))
				return PrimitiveTypeCode.Int16;
			if (t == typeof(Int32Enum))
				return PrimitiveTypeCode.Int32;
			if (t == typeof(Int64Enum))
				return PrimitiveTypeCode.Int64;
			if (t == typeof(ByteEnum))
				return PrimitiveTypeCode.Byte;
			if (t == typeof(UInt16Enum))
				return PrimitiveTypeCode.UInt16;
			if (t == typeof(UInt32Enum))
				return PrimitiveTypeCode.UInt32;
			if (t == typeof(UInt64Enum))
				return PrimitiveTypeCode.UInt64;
			// Any other enum, including one whose name did not resolve, throws here.
			throw new ArgumentOutOfRangeException(type);
		}
		
	}
}
