/*
 * Lists feature switches for generating IEC variable access, passed as a sequence to
 * ILmIecVarAccess2.InitTypesAndNodes. The enum is not a bit set, so the members from SupportOPCUA
 * to NodeIdAsString count up one by one from 0 to 10.
 */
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
      // The names 487 reads (another version's); C_StO, NodeSetFragment and UaInformationModelMetaData
		// have no content flag of the IEC library.
		ReadWriteOpcUa = SupportOPCUA, IncludeComment = IncludeComments, IncludeAttrs = IncludeAttributes, UaUserManagment = UserManagement,
		/// <summary>
		/// Starting at 100 keeps these apart from the counted members, so NodeSetFragment is 101
		/// and UaInformationModelMetaData is 102.
		/// </summary>
		C_StO = 100, NodeSetFragment, UaInformationModelMetaData
   }
}
