/*
 * Bit flags held as a ulong on branch nodes, where node type, branch kind and signature type each
 * sit in their own byte.
 */
using PELTELOR.ElreVia.Core.Components;
using System;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess
{
	[Flags]
	public enum NamespaceNodeFlags : ulong
	{
		[ReleasedEnumMember]
		NodeTypeBranchNode = (1UL << 0),
		[ReleasedEnumMember]
		BranchNodeImplicitRootNode = (1UL << 8),
		/// <summary>
		/// 8 + 8 puts SigTypeGvl at bit 16 and SigTypeProgram at bit 17.
		/// </summary>
		[ReleasedEnumMember]
		SigTypeGvl = (1UL << (8 + 8)),
		[ReleasedEnumMember]
		SigTypeProgram = (1UL << (8 + 8 + 1)),
      // The names 487 reads (another version's).
		BP_BRANCH = NodeTypeBranchNode, BP_ROOT = BranchNodeImplicitRootNode
   }
}
