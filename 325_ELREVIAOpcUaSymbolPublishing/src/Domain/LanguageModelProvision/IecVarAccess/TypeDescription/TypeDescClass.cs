using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription
{
	public enum TypeDescClass
	{
		[ReleasedEnumMember]
		Simple,
		[ReleasedEnumMember]
		UserDef,
		[ReleasedEnumMember]
		Enum,
		[ReleasedEnumMember]
		Array,
		[ReleasedEnumMember]
		VarLenArray,
		[ReleasedEnumMember]
		Method,
		[ReleasedEnumMember]
		OpcUaBuiltIn,
		[ReleasedEnumMember]
		OpcUaVariableWithMetadata,
      // The names 487 reads (another version's): the IEC built-in and user-defined kinds, and the
		// function block kind of the tree traverser, which no type description of 487 has.
		BuiltIn = Simple, SIMPLE = Simple, Struct = UserDef, STRUCT = UserDef, ENUM = Enum, ARRAY = Array, VLA = VarLenArray,
		METHOD = Method, BUILTIN = OpcUaBuiltIn, VALUE_PROPERTIES = OpcUaVariableWithMetadata, FB = 100
   }
}
