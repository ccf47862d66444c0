/*
 * Declares the factory that builds the language model of an IEC variable access instance, together
 * with the branch and variable nodes of its tree, each created under a given father branch. Later
 * interfaces extend it by inheritance rather than changing it, adding an overload with an object
 * guid and a type description factory.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.Nodes;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess
{
	[ReleasedInterface]
	public interface IIecVarAccessLanguageModelCreationService
	{
		ILmIecVarAccess CreateIecVarAccessLm( string applicationName, string instanceName, string uniqueLmBaseName, ILanguageModel lmForDeclarations, ILanguageModelBuilder3 lmb );

		IBranchTreeNode CreateBranchTreeNode( string displayName, IBranchTreeNode father );

		IVariableNode CreateVariableNode( string displayName, string iecVarInstPath, IBranchTreeNode father, SymbolAccess access );
	}

	[ReleasedInterface]
	public interface IIecVarAccessLanguageModelCreationService2 : IIecVarAccessLanguageModelCreationService
	{
		/// <summary>
		/// Same as the base overload, with an object guid passed in addition.
		/// </summary>
		ILmIecVarAccess CreateIecVarAccessLm( string applicationName, string instanceName, Guid gdObject, string uniqueLmBaseName, ILanguageModel lmForDeclarations, ILanguageModelBuilder3 lmb );
	}

	[ReleasedInterface]
	public interface IIecVarAccessLanguageModelCreationService3 : IIecVarAccessLanguageModelCreationService2, IIecVarAccessLanguageModelCreationService
	{
		/// <summary>
		/// Creates a type description factory for the application identified by the given guid.
		/// </summary>
		ITypeDescFactory CreateTypeDescFactory( Guid applicationGuid );
	}
}
