/*
 * Declares a variable-declaration language model that collects the variables of an IEC variable
 * access instance, with or without initial values, including array variables.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using ELREVIA.OpcUaDataModel.Domain.LanguageModelProvision;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision
{
	[ReleasedInterface]
	public interface ILmIecVarAccessDeclarations : IVariableDeclarationLm
	{
		string IecVarAccessInstanceName { get; }

		/// <summary>
		/// Unlike the other Add methods this one takes no name and returns a string, so the caller
		/// learns from the result how to refer to the added variable.
		/// </summary>
		string AddAnonVariableWithInitialValue( string typeName, IExpression initialValue );

		void AddVariable( string name, string iecType );

		void AddArrayTypeVariableWithInitialValues( string name, string iecBaseTypeName, IEnumerable<IExpression> initialValues );

		void AddVariableWithInitialValue( string name, string iecType, IExpression initialExp );

		string UniqueImplicitVariableName( string baseName );

		bool HasDeclaration( string name );
	}
}
