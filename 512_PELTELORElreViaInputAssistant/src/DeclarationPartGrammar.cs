using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// IEC61131 grammar for intelli-sense via "InputAssistant" in declaration part.
	/// </summary>
	class DeclarationPartGrammar : IGrammar
	{
		/// <summary>
		/// Names map to a single non-terminal instance, so every rule that mentions a name refers
		/// to the same object.
		/// </summary>
		private LDictionary<string, INonTerminal> _nonTerminals = new LDictionary<string, INonTerminal>();
		private LDictionary<PELTELOR.ElreVia.Core.LanguageModel.Operator, ExpectedOperator> _operators = new LDictionary<PELTELOR.ElreVia.Core.LanguageModel.Operator, ExpectedOperator>();
		private LDictionary<INonTerminal, List<IGrammarRule>> _rules = new LDictionary<INonTerminal, List<IGrammarRule>>();

		INonTerminal _start;
		

#region build-up-routines

		/// <summary>
		/// Adds the given rule to the greammar.
		/// </summary>
		/// <param name="rule"></param>
		void AddRule(IGrammarRule rule)
		{
			// Alternatives for one start symbol collect in one list in the order they were added.
			if (_rules.ContainsKey(rule.StartSymbol))
				_rules[rule.StartSymbol].Add(rule);
			else
				_rules[rule.StartSymbol] = new List<IGrammarRule>() { rule };
		}

		/// <summary>
		/// Get a INonTerminal with user defined name for later uses
		/// </summary>
		/// <param name="nt">The name of the INonTerminal</param>
		/// <returns>The INonTerminal</returns>
		INonTerminal NonTerminal(string nt)
		{
			// Repeated calls with one name return the same instance, which lets rules refer to
			// non-terminals before those are defined.
			if (_nonTerminals.ContainsKey(nt) == false)
			{
				INonTerminal nonTerminal = new NonTerminal(nt);
				_nonTerminals[nt] = nonTerminal;
				return nonTerminal;
			}

			return _nonTerminals[nt];
		}

		/// <summary>
		/// Some terminals are use so often that they need to  be provided to the user without
		/// knowing how to access to them. Therefore this map have been used.
		/// </summary>
		/// <param name="op">The requested representation which is mandatory</param>
		/// <returns></returns>
		ExpectedOperator Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator op)
		{
			// Operators are cached so that each operator becomes a single shared terminal.
			if (_operators.ContainsKey(op) == false)
			{
				ITerminal terminal = new ExpectedOperator(op);
				_operators[op] = (ExpectedOperator)terminal;
				return (ExpectedOperator)terminal;
			}

			return _operators[op];
		}

		/// <summary>
		/// Builds the path from the start symbol to all its productions. The output of a Sequence is mainly the start symbol
		/// and the productions which retrieved by notating the ProductionSequence.
		/// </summary>
		/// <param name="start">The start terminal</param>
		/// <param name="productionSequence">The production sequence which starts with the "start" parameter</param>
		/// <returns>The constructed start symbol. There is no more need to maintain it but it can be maintained in case of.</returns>
		INonTerminal Sequence(string start, params ILexicalElement[] productionSequence)
		{
			INonTerminal startSymbol = NonTerminal(start);
			IGrammarRule rule = new GrammarRule(startSymbol, productionSequence.ToList());
			AddRule(rule);

			return startSymbol;
		}

		/// <summary>
		/// Builds the path  for all given alternatives to one start symbol.
		/// The output of Alternative is the new start symbol and the productions retrieved.
		/// </summary>
		/// <param name="start">The name of the start symbol</param>
		/// <param name="alternatives">An arbitrary number of alternatives which correspond to the start symbol</param>
		/// <returns>The constructed start symbol. There is no more need to maintain it but it can be maintained in case of.</returns>
		INonTerminal Alternative(string start, params ILexicalElement[] alternatives)
		{
			INonTerminal startSymbol = NonTerminal(start);
			foreach (ILexicalElement alt in alternatives)
				Sequence(start, alt);
			return startSymbol;
		}
		
		/// <summary>
		/// The empty phrase i.e. the epsilon
		/// </summary>
		/// <param name="start">A empty phrase does not have a production, but it has still a start terminal.</param>
		/// <returns>The "empty" terminal rule</returns>
		INonTerminal Epsilon(string start)
		{
			INonTerminal startSymbol = NonTerminal(start);
			// A rule with no production sequence matches empty input, so its state is complete at
			// once.
			IGrammarRule rule = new GrammarRule(startSymbol);
			AddRule(rule);
			return startSymbol;
		}

		/// <summary>
		/// Optional is just an Alternative with one Alternative is an Epsilon and all other are for productions.
		/// </summary>
		/// <param name="start">The name of the start symbol</param>
		/// <param name="productionSequence">The production for the non-epsilon starting sequence</param>
		/// <returns>The Terminal for the Optional. Again it is not needed to maintain this terminal</returns>
		INonTerminal Optional(string start, params ILexicalElement[] productionSequence)
		{
			INonTerminal startSymbol = NonTerminal(start);
			Epsilon(start);
			Sequence(start, productionSequence);
			return startSymbol;
		}

		/// <summary>
		/// Build a EBNF "[" ap "]*" sequence for zero or N callings
		/// </summary>
		/// <param name="start">The start name</param>
		/// <param name="el">The element</param>
		/// <returns>The "zero or n" Terminal for further uses.</returns>
		INonTerminal ZeroOrN(string start, ILexicalElement el)
		{
			INonTerminal startSymbol = NonTerminal(start);
			// Left-recursive: start is either empty or start followed by el, so "a a a" is start
			// a, start a, start a after the empty start.
			Optional(start, startSymbol, el);
			return startSymbol;
		}

		/// <summary>
		/// Build a EBNF "{" ap "}*" sequence for at least one calling.
		/// </summary>
		/// <param name="start">The start name</param>
		/// <param name="el">The element</param>
		/// <returns>The "one or n" Terminal for further uses.</returns>
		INonTerminal OneOrN(string start, ILexicalElement el)
		{
			INonTerminal startSymbol = NonTerminal(start);
			// The ZeroOrN call adds its rules to a separate name, so this name gains only the rule
			// el followed by zero or more el.
			Sequence(start, el, ZeroOrN(start + "-more", el));
			return startSymbol;
		}

#endregion

		/// <summary>
		/// A simple check which proofs if for all unused/used terminals there is in fact a production.
		/// If not it must be fixed...
		/// </summary>
		void CheckGrammar()
		{
			// The rule keys are the non-terminals that have productions; the dictionary values are
			// all non-terminals ever named.
			IEnumerable<INonTerminal> lastSymbols = _rules.Keys;
			IEnumerable<INonTerminal> startSymbols = from nt in _nonTerminals.Values select nt;

			IEnumerable<INonTerminal> unreachableStarts = lastSymbols.Except(startSymbols);
			IEnumerable<INonTerminal> unproducedStarts = startSymbols.Except(lastSymbols);
			// Only a debug build reports the gap; a release build goes on with non-terminals that
			// have no rule.
			Debug.Assert(unreachableStarts.Count() == 0 && unproducedStarts.Count() == 0, string.Format("The given grammar is incomplete. The following starting symbols are unused:\n{0}\nThe following non-terminals are not handled by a grammar rule:\n{1}", string.Join("\n", from s in unreachableStarts select s.ToString()), string.Join("\n", from s in unproducedStarts select s.ToString())));
		}

		internal DeclarationPartGrammar()
		{
			_start = NonTerminal("decl");
			// These parentheses and the dot are built outside the operator cache, so they are
			// separate instances from any Terminal call for the same operator.
			var OPEN_PAREN = new ExpectedOperator(PELTELOR.ElreVia.Core.LanguageModel.Operator.OpenParen);
			var CLOSE_PAREN = new ExpectedOperator(PELTELOR.ElreVia.Core.LanguageModel.Operator.CloseParen);
			var COLON = Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.Colon);
			var SEMI_COLON = Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.Semicolon);
			var COMMA = Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.Comma);
			var END_VAR = Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.EndVariables);
			var EXTENDS = Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.Extends);
			var OPEN_BRACKET = Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.OpenBracket);
			var CLOSE_BRACKET = Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.CloseBracket);
			var ASSIGN = Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.Becomes);
			var DOT = new ExpectedOperator(PELTELOR.ElreVia.Core.LanguageModel.Operator.Dot);
			var IDENTIFIER_TYPE = new ExpectedIdentifierType();
			var NS_DOT = Sequence("ns-dot", new ExpectedNamespace(), DOT);
			var ZERO_OR_N_NAMESPACES = ZeroOrN("zero-or-n-ns-dot", NS_DOT);
			// Each of the four sequences has its own name, so each variable stands for one
			// identifier kind.
			var TYPE_IDENTIFIER = Sequence("type", ZERO_OR_N_NAMESPACES, new ExpectedIdentifierType(new VariablesInputAssistantCategory()));
			var VARIABLES_IDENTIFIER = Sequence("variables-identifier", ZERO_OR_N_NAMESPACES, new ExpectedIdentifierType(new VariablesInputAssistantCategory()));
			var STRUCT_TYPE_IDENTIFIER = Sequence("struct-type-identifier", ZERO_OR_N_NAMESPACES, new ExpectedIdentifierType(new StructuredTypesInputAssistantCategory()));
			var QUALIFIED_TYPE_IDENTIFIER = Sequence("qualified-type-identifier", ZERO_OR_N_NAMESPACES, new ExpectedType());
			var STRUCT_TYPE_TERMINAL = new ExpectedIdentifierType(new StructuredTypesInputAssistantCategory());
			var VARIABLES_TERMINAL = new ExpectedIdentifierType(new VariablesInputAssistantCategory());
			var GENERIC_OP_TERMINAL = new ExpectedGenericOperator();
			var LITERAL_EXPECTED = new ExpectedLiteral();

			#region POU-header
			INonTerminal INFIX_OP = Alternative("infix-op", Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.BinaryAnd), Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.LogicalAnd), Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.LogicalAndThen), Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.BinaryOr), Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.LogicalOr), Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.LogicalOrElse), Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.LogicalSubtraction), Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.LogicalSymetricDifference), Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.LogicalExclusiveOr), Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.LogicalBackslash), Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.Modulo), Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.Subtraction), Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.Power), Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.Addition), Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.Division), Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.Multiplication));
			
			INonTerminal ACCESS_MOD = Alternative("visibility-qualifier", Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.Public), Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.Internal), Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.Protected), Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.Private));
			INonTerminal TEST_FINAL = Optional("opt-final", Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.Final));
			INonTerminal TEST_ACCESS_MOD = Optional("opt-visibility-qualifier", ACCESS_MOD);

			// A declaration is either declarations or the final and visibility qualifiers in
			// either order.
			Sequence("decl", Alternative("opt-final-visibilty", NonTerminal("declarations"), Sequence("final-vis-seq", TEST_FINAL, TEST_ACCESS_MOD), Sequence("vis-final-seq", TEST_ACCESS_MOD, TEST_FINAL)));

			// Each variable line is name, optional location, colon, type and semicolon, repeated
			// zero or more times.
			INonTerminal VAR_DECL_INIT = ZeroOrN("var-init-decl", Sequence("init-decl-semicolon", IDENTIFIER_TYPE, NonTerminal("opt-location"), COLON, NonTerminal("var-decl"), SEMI_COLON));

			// Non-terminals named here before their rules, such as "opt-location" and "var-decl",
			// are defined further down; a missing definition is only caught by the check at the
			// end.
			Alternative("declarations",
				Sequence("func-decl", Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.Function), IDENTIFIER_TYPE, COLON, QUALIFIED_TYPE_IDENTIFIER, ZeroOrN("zero-or-n-io-var-decls-or-var-decls", Alternative("io-var-decls-or-func-var-decls", NonTerminal("io-var-decl"), NonTerminal("func-var-decl")))),
				Sequence("meth-decl", Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.Method), IDENTIFIER_TYPE, Optional("opt-colon-and-type", COLON, QUALIFIED_TYPE_IDENTIFIER), ZeroOrN("zero-or-n-io-var-decls-or-var-decls", Alternative("io-var-decls-or-func-var-decls", NonTerminal("io-var-decl"), NonTerminal("func-var-decl")))),
				Sequence("itf-decl", Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.Interface), IDENTIFIER_TYPE, Optional("opt-extends-type", Sequence("extends-type", EXTENDS, QUALIFIED_TYPE_IDENTIFIER))),
				OneOrN("gvl-decl", Sequence("gvl-decl-seq", Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.VariablesGlobal), Optional("opt-const-retain-pers", Alternative("const-retain-pers", Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.Constant), Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.Retain), Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.Persistent))), VAR_DECL_INIT, END_VAR)),
				Sequence("data-type-decl", Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.Type), IDENTIFIER_TYPE, COLON, Alternative("type-decl",
					Sequence("struct-type-decl", Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.Struct), VAR_DECL_INIT, Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.EndStruct)),
					Sequence("union-type-decl", Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.Union), VAR_DECL_INIT, Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.EndUnion)),
					Sequence("enum-type-decl", OPEN_PAREN, ZeroOrN("zero-or-n-enum-assigns", Sequence("enum-assign-comma", IDENTIFIER_TYPE, NonTerminal("opt-assign"), COMMA)), Sequence("enum-assign", IDENTIFIER_TYPE, NonTerminal("opt-assign")), CLOSE_PAREN, SEMI_COLON)), Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.EndType)),
				Sequence("fb-decl", Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.FunctionBlock), IDENTIFIER_TYPE, NonTerminal("opt-extends-type"), Optional("opt-implements", Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.Implements), OneOrN("one-or-n-implements", STRUCT_TYPE_IDENTIFIER)), NonTerminal("zero-or-n-io-var-decls-or-var-decls")),
				Sequence("program-decl", Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.Program), IDENTIFIER_TYPE, NonTerminal("zero-or-n-io-var-decls-or-var-decls")));
			#endregion

			#region variable-decl
			// Defined after its first use in the enum rules; this works because the name resolves
			// to the same instance.
			INonTerminal OPT_ASSIGN = Optional("opt-assign", Sequence("assignment-expr", ASSIGN, NonTerminal("expr")));
			Optional("opt-location", Sequence("location", Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.At), new ExpectedDirectVar()));
			// A subrange is two expressions around the range operator, as in 0..9.
			INonTerminal SUBRANGE = Sequence("subrange", NonTerminal("expr"), Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.Range), NonTerminal("expr"));
			Alternative("var-decl", NonTerminal("simple-var-decl"), NonTerminal("string-var-decl"), NonTerminal("array-var-decl"), NonTerminal("pointer-var-decl"), NonTerminal("struct-var-decl"));
			INonTerminal ARRAY_INIT = Alternative("array-init", NonTerminal("expr"), Sequence("array-init-n-times", LITERAL_EXPECTED, OPEN_PAREN, NonTerminal("expr"), CLOSE_PAREN));
			INonTerminal STRUCT_MEMBER_INIT = Sequence("struct-member-init", STRUCT_TYPE_TERMINAL, ASSIGN, NonTerminal("expr"));
			INonTerminal STRUCT_INIT = Sequence("struct-init", ASSIGN, OPEN_PAREN, STRUCT_MEMBER_INIT, ZeroOrN("more-struct-member-inits", Sequence("comma-struct-member-init", COMMA, STRUCT_MEMBER_INIT)), CLOSE_PAREN);
			Sequence("simple-var-decl", QUALIFIED_TYPE_IDENTIFIER, OPT_ASSIGN);
			Sequence("array-var-decl", Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.Array), OPEN_BRACKET, SUBRANGE, ZeroOrN("more-subranges", Sequence("comma-subrange", COMMA, SUBRANGE)), CLOSE_BRACKET, Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.Of), QUALIFIED_TYPE_IDENTIFIER, Optional("opt-array-assign", Sequence("array-assign", Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.Becomes), OPEN_BRACKET, ARRAY_INIT, ZeroOrN("more-array-inits", Sequence("comma-array-init", COMMA, ARRAY_INIT)), CLOSE_BRACKET)));
			Sequence("pointer-var-decl", Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.Pointer), Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.To), QUALIFIED_TYPE_IDENTIFIER, OPT_ASSIGN);
			Sequence("struct-var-decl", QUALIFIED_TYPE_IDENTIFIER, Optional("opt-struct-init", STRUCT_INIT));
			Sequence("string-var-decl", Alternative("string-type", Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.String), Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.WideString), Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.VariablesIdentifier)), Alternative("string-size-def", Sequence("paren-size-def", OPEN_PAREN, NonTerminal("expr"), CLOSE_PAREN), Sequence("bracket-size-def", OPEN_BRACKET, NonTerminal("expr"), CLOSE_BRACKET)), OPT_ASSIGN);
			#endregion

			#region io-var-decl
			INonTerminal IO_VAR_DECL = Alternative("io-var-decl", NonTerminal("input-decl"), NonTerminal("output-decl"), NonTerminal("in-out-decl"));
			INonTerminal IO_VAR_IO_RETAIN = Optional("opt-retain", Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.Retain));
			INonTerminal INPUT_VAR_DECL = Sequence("input-decl", Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.VariablesInput), IO_VAR_IO_RETAIN, VAR_DECL_INIT, END_VAR);
			INonTerminal OUTPUT_VAR_DECL = Sequence("output-decl", Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.VariablesOutput), IO_VAR_IO_RETAIN, VAR_DECL_INIT, END_VAR);
			INonTerminal IN_OUT_DECL = Sequence("in-out-decl", Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.VariablesInput_Output), VAR_DECL_INIT, END_VAR);

			INonTerminal FUNC_VAR_DECL_CONSTANT = Optional("opt-constant", Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.Constant));
			INonTerminal FUNC_VAR_DECL = Sequence("func-var-decl", Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.Variables), FUNC_VAR_DECL_CONSTANT, VAR_DECL_INIT, END_VAR);
			#endregion

			#region expr
			// A unary expression is an optional minus or negation followed by a primary
			// expression.
			INonTerminal UNARY_EXPR = Sequence("unary-expr", Optional("opt-unary-modifier", Alternative("unary-modifier", Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.Subtraction), Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.LogicalNegation))), Alternative("primary-expr", TYPE_IDENTIFIER, LITERAL_EXPECTED, NonTerminal("enum-value"), VARIABLES_TERMINAL, Sequence("parenthesized-expr", OPEN_PAREN, NonTerminal("expr"), CLOSE_PAREN), NonTerminal("call-expr"), NonTerminal("op-expr")));
			// An expression is a unary expression followed by zero or more pairs of infix operator
			// and unary expression, with no precedence.
			INonTerminal EXPR = Sequence("expr", UNARY_EXPR, ZeroOrN("more-expr", Sequence("infix-op-unary-exp", INFIX_OP, UNARY_EXPR)));
			#endregion

			#region enum-value
			INonTerminal ENUM_VALUE = Sequence("enum-value", VARIABLES_TERMINAL);
			#endregion

			#region op-expr
			INonTerminal OP_EXPR = Sequence("op-expr", GENERIC_OP_TERMINAL, OPEN_PAREN, Optional("opt-op-expr-list", Sequence("expr-list", EXPR, ZeroOrN("more-op-expr", Sequence("comma-op-expr", COMMA, EXPR)))), CLOSE_PAREN);
			#endregion

			#region fn
			// A parameter is an expression, optionally preceded by a name and the assignment
			// operator.
			INonTerminal FN_CALL = Sequence("call-expr", QUALIFIED_TYPE_IDENTIFIER, OPEN_PAREN, ZeroOrN("zero-or-n-params", Sequence("in-assign", Optional("opt-in-assign", Sequence("param-assign", VARIABLES_IDENTIFIER, Terminal(PELTELOR.ElreVia.Core.LanguageModel.Operator.Becomes))), EXPR)), CLOSE_PAREN);
			#endregion

			// The check must run last, once every named non-terminal has been given its rules.
			CheckGrammar();
		}

		#region IGrammar Members

		public IEnumerable<IGrammarRule> Rules { get { return from rules in _rules.Values from rule in rules select rule; } }
		public INonTerminal StartSymbol { get { return _start; } }
		public IEnumerable<IGrammarRule> GetRulesForSymbol(INonTerminal StartSymbol)
		{
			// The indexer throws for a symbol that has no rules, so callers may ask only for
			// non-terminals of this grammar.
			return _rules[StartSymbol];
		}
		#endregion

	}
}
