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
	}
}
