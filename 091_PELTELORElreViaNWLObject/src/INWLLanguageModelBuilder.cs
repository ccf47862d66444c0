using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// A factory for language model nodes, used when generating structured text from networks.
	/// </summary>
	[ReleasedInterface]
	public interface INWLLanguageModelBuilder
	{
		/// <summary>Creates the interface representation of a snippet.</summary>
		ISequenceStatement ParseInterfaceSnippet(string snippet);

		/// <summary>Creates the implementation representation of a snippet.</summary>
		ISequenceStatement2 ParseSTSnippet(string snippet);

		/// <summary>Creates an exprement associated with the specified position.</summary>
		IExprementPosition CreateExprementPosition(long position);

		/// <summary>Creates a nameref expression.</summary>
		IExpression CreateExpression(string text);

		/// <summary>Creates an expression for textual replacements with 2 variants: In ST, in IL.</summary>
		IExpression CreateExpression(string stText, string stAlternative);

		/// <summary>Creates a variable expression.</summary>
		IExpression CreateVariableExpression(string name);

		/// <summary>Creates a compo access expression.</summary>
		IExpression CreateCompoAccessExpression(string name, string member);

		/// <summary>Create a negated expression.</summary>
		IOperatorExpression CreateNegatedExpression(IExpression expression);

		/// <summary> Creates an assignment expression.</summary>
		IAssignmentExpression CreateAssignmentExpression(IExpression lhs, IExpression rhs, bool outputAssignment);

		/// <summary>
		/// Creates an error statement.
		/// </summary>
		/// <param name="pattern">The pattern for the error message.</param>
		/// <param name="args">Arguments for the pattern.</param>
		/// <returns>The error statement.</returns>
		IStatement CreateErrorStatement(string pattern, params object[] args);

		/// <summary>
		/// Creates a warning statement.
		/// </summary>
		/// <param name="pattern">The pattern for the warning message.</param>
		/// <param name="args">Arguments for the pattern.</param>
		/// <returns>The warning statement.</returns>
		IStatement CreateWarningStatement(string pattern, params object[] args);

		/// <summary>
		/// Creates a pragma statement with attributes.
		/// </summary>
		/// <param name="attributeName">The attribute name.</param>
		/// <param name="attributeValue">The attribute value.</param>
		/// <returns>The pragma statement.</returns>
		IPragmaStatement CreatePragmaAttributeStatement(string attributeName, string attributeValue);

		/// <summary>
		/// Creates an assignment statement depending on the given NWL flags.
		/// </summary>
		/// <param name="lhs">Left hand side of an assignment.</param>
		/// <param name="rhs">Expression that is assigned to <paramref name="lhs"/>.</param>
		/// <param name="flags">Flags object that specifies Set/Reset/Negation conditions.</param>
		/// <param name="noBp"> </param>
		/// <returns><paramref name="lhs"/> := <paramref name="rhs"/> or IF <paramref name="rhs"/> THEN <paramref name="lhs"/> := TRUE; ELSE <paramref name="lhs"/>:= FALSE; END_IF.</returns>
		IStatement CreateAssignmentStatement(IExpression lhs, IExpression rhs, IFlags2 flags, bool noBp);

		/// <summary>
		/// Creates an conditioned goto statement: IF <paramref name="condition"/> THEN GOTO <paramref name="label"/>.
		/// </summary>
		/// <param name="condition">Expression for the goto condition.</param>
		/// <param name="label">Label string.</param>
		/// <returns>The goto statement.</returns>
		IJumpStatement CreateJumpStatement(IExpression condition, string label);

		/// <summary>
		/// Creates a label statement.
		/// </summary>
		/// <param name="label">The label.</param>
		/// <returns>The label statement.</returns>
		ILabelStatement CreateLabelStatement(string label);

		/// <summary>
		/// Creates a conditioned return statement: IF <paramref name="condition"/> THEN RETURN; END_IF.
		/// </summary>
		/// <param name="condition">the condition expression</param>
		/// <returns>The stetement.</returns>
		IReturnStatement CreateReturnStatement(IExpression condition);

		/// <summary>
		/// Creates a conditioned statement: IF <paramref name="condition"/> THEN <paramref name="thenBlock"/>  ;  END_IF.
		/// </summary>
		/// <param name="condition">The condition expression.</param>
		/// <param name="thenBlock">The statement that is executed if <paramref name="condition"/> is true.</param>
		/// <returns>The <em>if</em> statement.</returns>
		IIfStatement CreateIfStatement(IExpression condition, IStatement thenBlock);

		/// <summary>Creates a list of variable declarations for a given dictionary of variable name/variable type-pairs.</summary>
		IVariableDeclarationListStatement CreateImplicitVariableDeclarations(IEnumerable<IImplicitVariable> variables, string action);

		/// <summary>
		/// Creates an operator expression.
		/// </summary>
		/// <param name="op">The operator.</param>
		/// <param name="expOperands">A list of expressions that are operands of the operator.</param>
		/// <returns>An expression-</returns>
		IOperatorExpression CreateOperatorExpression(Operator op, List<IExpression> expOperands);

		/// <summary>Creates an empty sequence statement.</summary>
		ISequenceStatement CreateSequenceStatement();

		/// <summary>Creates a converion expression.</summary>
		IConversionExpression CreateConversionExpression(string stFrom, string stTo, IExpression exp);

		/// <summary>
		/// Creates a call expression.
		/// </summary>
		/// <param name="target">Target of the call.</param>
		/// <param name="negate">Flag indicating whether the functionblock case is negated.</param>
		/// <param name="callee">Called function or function block instance.</param>
		/// <param name="inputAssignments">List of input assignment expressions.</param>
		/// <param name="outputAssignments">List of output assignment expressions.</param>
		/// <returns>The call expression.</returns>
		ICallExpression2 CreateCallExpression(IExpression target, bool negate, string callee, List<IAssignmentExpression> inputAssignments, List<IAssignmentExpression> outputAssignments);

		/// <summary>
		/// Creates a call statement.
		/// </summary>
		/// <param name="call">The call expression.</param>
		/// <returns>The call statement.</returns>
		IStatement CreateCallStatement(ICallExpression call);

		/// <summary>
		/// Creates a type assertion statement for a function block instance.
		/// </summary>
		/// <param name="instance">Instance name.</param>
		/// <param name="name">Instance type to assert.</param>
		/// <param name="qualifiedActionName">if set to <c>true</c> <paramref name="name"/> is a qualified action name.</param>
		/// <returns>The assertion statement.</returns>
		IStatement CreateTypeAssertionStatement(string instance, string name, bool qualifiedActionName);

		/// <summary>Creates a statement that asserts that an instance is not of an enumeration type.</summary>
		/// <param name="instance">Instance name.</param>
		/// <param name="error">Error text for the negative assertion case, may be<c>null</c>.</param>
		/// <returns>The negative enum assertion.</returns>
		IStatement CreateNotIsEnumTypeAssertionStatement(string instance, string error);

		/// <summary>Creates an expression statement from an expression depending on the return type of language.</summary>
		IExpressionStatement CreateExpressionStatement(IExpression expInner);

		/// <summary>
		/// Creates a super expression.
		/// </summary>
		/// <returns>The super expression.</returns>
		IBaseExpression CreateSuperExpression();

		/// <summary>
		/// Creates a this expression.
		/// </summary>
		/// <returns>The this expression.</returns>
		IThisExpression CreateThisExpression();
	}


	/// <summary>
	/// Adds the if/then/else overloads; condition i in the list pairs with the then-block at the
	/// same index.
	/// </summary>
	[ReleasedInterface]
	public interface INWLLanguageModelBuilder2 : INWLLanguageModelBuilder
	{
		/// <summary>Creates an <em>if</em> statement.</summary>
		IIfStatement CreateIfStatement(IExpression expCondition, ISequenceStatement2 seqThen);
		/// <summary>Creates an <em>if.. then.. else</em> statement from single statements.</summary>
		IIfStatement CreateIfStatement(IExpression expCondition, IStatement thenBlock, IStatement elseBlock);
		/// <summary>Creates an <em>if.. then.. else</em> statement.</summary>
		IIfStatement CreateIfStatement(IExpression expCondition, ISequenceStatement2 seqThen, ISequenceStatement2 seqElse);
		/// <summary>Creates an <em>if.. elsif.. else</em> statement.</summary>
		IIfStatement CreateIfStatement(IList<IExpression> exprConditions, IList<ISequenceStatement2> seqThens, ISequenceStatement2 seqElse);
	}


	/// <summary>
	/// Builds calls with positional input arguments instead of formal parameter assignments.
	/// </summary>
	[ReleasedInterface]
	public interface INWLLanguageModelBuilder3 : INWLLanguageModelBuilder2
	{
		/// <summary>
		/// Arguments are matched by position, so their order must follow the declaration order of
		/// the callee.
		/// </summary>
		ICallExpression2 CreateNonFormalCallExpression(IExpression target, bool negate, string callee, IList<IExpression> inputarguments, IList<IAssignmentExpression> outputassignments);
		/// <summary>
		/// Produces declarations for implicit variables that are emitted as static.
		/// </summary>
		ISequenceStatement CreateStaticImplicitVariableDeclarationSnippet(IEnumerable<IImplicitVariable> variables);
	}
}
