using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess
{
	public enum IecVarAccessFeatureFlag
	{
		[ReleasedEnumMember]
		SupportOPCUA,
		[ReleasedEnumMember]
		IncludeComments,
		[ReleasedEnumMember]
		IncludeAttributes,
		[ReleasedEnumMember]
		IncludeTypeNodeAttributes,
		[ReleasedEnumMember]
		IncludeExecutables,
		[ReleasedEnumMember]
		UseEmptyNamespaceByDefault,
		[ReleasedEnumMember]
		OPCUAInformationModel,
		[ReleasedEnumMember]
		OPCUAControlBrowsingInIEC,
		[ReleasedEnumMember]
		StringsAsUTF8,
		[ReleasedEnumMember]
		UserManagement,
		[ReleasedEnumMember]
		NodeIdAsString,
	}
}
