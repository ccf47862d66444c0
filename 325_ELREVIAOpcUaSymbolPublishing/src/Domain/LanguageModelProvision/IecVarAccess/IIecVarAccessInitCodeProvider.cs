/*
 * Declares callbacks, one per kind of item, through which an extra provider contributes init code
 * for user-defined and method type descriptions, variables, branches and struct members.
 * ILmIecVarAccess.SetAdditionalInitCodeProvider registers such a provider.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.Nodes;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess
{
	[ReleasedInterface]
	public interface IIecVarAccessInitCodeProvider
	{
		void ForUserDefTypeDescription( ITypeDescUserDef typeDesc );
		void ForMethodTypeDescription( ITypeDescUserDef typeDesc );
		void ForVariable( IVariableNode varNode, string qualifiedVarName );
		void ForBranch( IBranchTreeNode branch );
		void ForStructMemberTypeDescription( ITypeDescMember typeDescMember, string qualifiedTypeVarName, int memberIdx );
	}
}
