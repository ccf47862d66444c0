/*
 * Declares the language model of one IEC variable access instance. It gathers declarations, type
 * descriptions, a node tree under a root, and init code statements, then emits init and online
 * change POUs into a language model. Numbered sub-interfaces add overloads by inheritance, each
 * one extending those before it.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Collections.Generic;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.Nodes;
using System;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess
{
	[ReleasedInterface]
	public interface ILmIecVarAccess
	{
		ILmIecVarAccessDeclarations Declarations { get; }

		ITypeDescFactory TypeDescCollector { get; }

		void SetAdditionalInitCodeProvider( IIecVarAccessInitCodeProvider provider );

		void SetRoot( IBranchTreeNode node );

		void AddInitCodeStatement( IStatement stmt );

		void AddInitCodeStatement( string stSnippet );

		void CreateInitPou( ILanguageModel lm );

		void InitTypesAndNodes();

		void CreatePrepareOnlineChangePou( ILanguageModel lm );
	}

	[ReleasedInterface]
	public interface ILmIecVarAccess2 : ILmIecVarAccess
	{
		/// <summary>
		/// Variant that takes the feature flags shaping the generated types and nodes.
		/// </summary>
		void InitTypesAndNodes( IEnumerable<IecVarAccessFeatureFlag> featureFlags );
	}
	[ReleasedInterface]
	public interface ILmIecVarAccess3 : ILmIecVarAccess2, ILmIecVarAccess
	{
		/// <summary>
		/// Adds an object guid to init POU creation.
		/// </summary>
		void CreateInitPou( ILanguageModel lm, Guid gdObject );
	}
	[ReleasedInterface]
	public interface ILmIecVarAccess4 : ILmIecVarAccess2, ILmIecVarAccess3, ILmIecVarAccess
	{
		void SetMappedAlarmGroups( IEnumerable<Guid> alarmGroups );
	}
}
