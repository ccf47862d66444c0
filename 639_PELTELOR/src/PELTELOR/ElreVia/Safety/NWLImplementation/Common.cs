#region USING

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.LibraryObject;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Safety.NWLImplementation;
using PELTELOR.ElreVia.Core.I18n;

#endregion

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
	/// <summary>
	/// Shared version gates and parsing helpers for the network editor. Version checks read the
	/// selected compiler through APEnvironment.CompilerVersionMgr, so results can change when the
	/// user switches compiler.
	/// </summary>
	internal static class Common
	{
		// As usually: Greater-equal is not required. As all these are service versions, a hypthetical version like
		// "3.5.2.0" would not be published officially. See CW-9349.

		public static readonly Version V3_2_2_3 = new Version(3, 2, 2, 3);
		public static readonly Version V3_3_0_0 = new Version(3, 3, 0, 0);
		public static readonly Version V3_3_0_10 = new Version(3, 3, 0, 10);
		public static readonly Version V3_3_0_20 = new Version(3, 3, 0, 20);
		public static readonly Version V3_3_1_0 = new Version(3, 3, 1, 0);
		public static readonly Version V3_3_1_40 = new Version(3, 3, 1, 40);
		public static readonly Version V3_3_2_0 = new Version(3, 3, 2, 0);

		public static readonly Version V3_4_0_0 = new Version(3, 4, 0, 0);
		public static readonly Version V3_4_0_10 = new Version(3, 4, 0, 10);
		public static readonly Version V3_4_1_0 = new Version(3, 4, 1, 0);
		public static readonly Version V3_4_1_20 = new Version(3, 4, 1, 20);
		public static readonly Version V3_4_2_0 = new Version(3, 4, 2, 0);
		public static readonly Version V3_4_3_0 = new Version(3, 4, 3, 0);
		public static readonly Version V3_4_4_0 = new Version(3, 4, 4, 0);
		public static readonly Version V3_4_5_0 = new Version(3, 4, 5, 0);
		public static readonly Version V3_4_5_40 = new Version(3, 4, 5, 40);

		public static readonly Version V3_5_0_0 = new Version(3, 5, 0, 0);
		public static readonly Version V3_5_1_0 = new Version(3, 5, 1, 0);
		public static readonly Version V3_5_1_10 = new Version(3, 5, 1, 10);
		public static readonly Version V3_5_1_30 = new Version(3, 5, 1, 30);
		public static readonly Version V3_5_1_41 = new Version(3, 5, 1, 41);
		public static readonly Version V3_5_2_0 = new Version(3, 5, 2, 0);
		public static readonly Version V3_5_2_30 = new Version(3, 5, 2, 30);
		public static readonly Version V3_5_3_0 = new Version(3, 5, 3, 0);
		public static readonly Version V3_5_3_10 = new Version(3, 5, 3, 10);
		public static readonly Version V3_5_3_30 = new Version(3, 5, 3, 30);
		public static readonly Version V3_5_3_40 = new Version(3, 5, 3, 40);
		public static readonly Version V3_5_3_80 = new Version(3, 5, 3, 80);
		public static readonly Version V3_5_4_0 = new Version(3, 5, 4, 0);
		public static readonly Version V3_5_5_0 = new Version(3, 5, 5, 0);

		/// <summary>
		/// Upper bound on nesting depth, defined here for callers that walk nested items.
		/// </summary>
		public static readonly int MaximalNestingLevel = 300;

		/// <summary>
		/// If version is in a range with semantics A. Version may be app of OP version.
		///  (&lt;3.4.5.0) or (&gt;=3.5.0.0 and &lt;3.5.2.0)
		/// </summary>
		/// <param name="version"></param>
		/// <returns></returns>
		public static bool InVersionsRangeA(Version version)
		{
			if ((version < V3_4_5_0)
				|| (version >= V3_5_0_0 && version < V3_5_2_0))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// If version is in a range with semantics B. Version may be app of OP version.
		///  (&gt;=3.4.5.0 and &lt;3.5.0.0) or (&gt;=3.5.2.0)
		/// </summary>
		/// <param name="version"></param>
		/// <returns></returns>
		public static bool InVersionsRangeB(Version version)
		{
			if ((version >= V3_4_5_0 && version < V3_5_0_0)
				|| (version >= V3_5_2_0))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// If version of the selected compiler is in a range with semantics B.
		///  (&gt;=3.4.5.0 and &lt;3.5.0.0) or (&gt;=3.5.2.0)
		/// </summary>
		/// <returns></returns>
		public static bool CompilerVersionInVersionsRangeB()
		{
			// Same bounds as InVersionsRangeB, but read from the selected compiler instead of a
			// passed version. Keep both in step when a range limit moves.
			if ((APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 0) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0))
				|| (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0)))
			{
				return true;
			}

			return false;
		}

		public static bool NewSemantics
		{
			get
			{
				// True exactly when the selected compiler version lies in range B.
				return CompilerVersionInVersionsRangeB();
			}
		}

		/// <summary>
		///  (&gt;=3.4.5.40 and &lt;3.5.0.0) or (&gt;=3.5.2.30 and &lt;3.5.3.0) or (&gt;=3.5.3.10)
		/// </summary>
		/// <returns></returns>
		public static bool InFixedVersionRange
		{
			get
			{
				if ((APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 40) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0))
					|| (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 30) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 0))
					|| (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 10)))
				{
					return true;
				}

                return false;
			}
		}

		/// <summary>
		/// Returns only the first token's identifier text, and ignores anything after it. For null
		/// input, or when the first token is not an identifier, the result is string.Empty.
		/// </summary>
		public static string GetIdentifier(string st)
		{
			if (st != null)
			{
				IToken token = null;
				IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(st);
				scanner.GetNext(out token);
				if (token.Type == TokenType.Identifier)
				{
					return scanner.GetIdentifier(token);
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Tests, if string is equal to a variable or a compound or an index access.
		/// 
		/// Input: Such an expression can be part of an LCalc-statement or a box.
		/// 
		/// Usage sample: Check, if p100_34:=c12 is ok.
		/// </summary>
		/// <param name="st">input string</param>
		/// <returns>true: string is a single variable, compound or index access. false: else case</returns>
		public static bool IsCorrectIdentifier(string st)
		{
			if (st != null)
			{
				IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(st);
				IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);
				Debug.Assert(parser != null);
				// ParseOperand is called twice so that text holding a second operand after the
				// first is rejected, for example "a b".
				IExpression expr1 = parser.ParseOperand();

				if (expr1 != null)
				{
					IExpression expr2 = parser.ParseOperand();
					if (expr2 != null)
					{
						return false;
					}

					if (expr1 is IVariableExpression)
					{
						return true;
					}
					if (expr1 is ICompoAccessExpression)
					{
						return true;
					}
					if (expr1 is IIndexAccessExpression)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Tests, if string is equal to a variable
		/// </summary>
		/// <param name="st">input string</param>
		/// <returns>true if string is equal to a variable</returns>
		public static bool IsSimpeIdentifier(string st)
		{
			// Only checks that exactly one token is present; it does not check the token type. A
			// lone literal also passes. There is no null guard here, unlike GetIdentifier.
			IToken token = null;
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(st);
			Debug.Assert(scanner != null);
			scanner.GetNext(out token);
			// The first GetNext consumes the single expected token. The second one must then
			// report the end of input.
			return scanner.GetNext(out token) == TokenType.None;
		}

		/// <summary>
		/// Determines if the given expression is a variable, a compo access or an address expression.
		/// </summary>
		/// <param name="expr">the expression to be checked</param>
		/// <returns>true, if expr is a variable, a compo access or an address expression</returns>
		public static bool IsAllowedExpression(IExpression expr)
		{
			// Literals and the other listed forms are accepted directly. An index access is
			// accepted only when every index expression is itself allowed, checked by recursion,
			// so "a[b[1]]" passes but "a[i+1]" does not.
			if (expr is ILiteralExpression ||
				expr is IAddressExpression ||
				expr is IVariableExpression ||
				expr is ICompoAccessExpression ||
				expr is IDeRefAccessExpression ||
				expr is IGlobalScopeExpression)
			{
				return true;
			}
			if (expr is IIndexAccessExpression)
			{
				// Are indexes correct, too?
				IExpression[] exprs = ((IIndexAccessExpression)expr).Accesses;
				foreach (IExpression expr2 in exprs)
				{
					if (!IsAllowedExpression(expr2))
					{
						return false;
					}
				}

				return true;
			}
			return false;
		}

		/// <summary>
		/// Checks, if evaluating a string will be some human-relevant code. Check includes non-numeric and
		/// non-constant numeric values.
		/// </summary>
		/// <param name="stExpression"></param>
		/// <returns></returns>
		public static bool ContainsCode(string stExpression)
		{
			if (string.IsNullOrEmpty(stExpression))
			{
				return false;
			}

			// This scanner is created with extra flags so that comments and declarations come back
			// as their own token types and can be skipped below.
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stExpression, true, true, true, true);
			IToken tok;

			while (scanner.GetNext(out tok) != TokenType.None)
			{
				// Literals, comments, delimiters and declarations do not count as code. Any other
				// token type, such as an identifier or an operator, makes the text count as code
				// at once.
				if (tok.Type == TokenType.Literal ||
					tok.Type == TokenType.Comment ||
					tok.Type == TokenType.Delimiter ||
					tok.Type == TokenType.Declaration)
				{
					continue;
				}
				return true;
			}

			return false;
		}

		/// <summary>
		/// The main output is the first output slot that holds no operand, as the null check below
		/// shows. The result is null when there are no outputs, or when every output slot is
		/// occupied.
		/// </summary>
		public static int? GetBoxMainOutputIndex(IBoxTreeBox ibtb)
		{
			IOperand[] outputs = ibtb.Outputs.List;
			if (outputs.Length == 0)
			{
				return null; // hard box of type PIECEWISE_LIN
			}

			for (int n = 0; n < outputs.Length; ++n)
			{
				if (outputs[n] == null)
				{
					return n;
				}
			}

			return null;
		}

        /// <summary>
        /// Determines the operator (operator of the language model) from a string. The string can be an operator symbol 
        /// (like '+') or a quoted operator keyword (like "_ASSIGN"). If no operator are parsed, the result is
        /// Operator.None.
        /// </summary>
        /// <param name="stString">the string to be parsed</param>
        /// <returns>the operator</returns>
        public static Operator GetOperator(string stString)
        {
            // Accepts exactly one operator token, or the pair Expand followed by BracketEx with
            // nothing after it. Any extra token gives Operator.None.
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stString);
            IToken tok1;
            IToken tok2 = null;
            IToken tok3 = null;
            scanner.GetNext(out tok1);
            // Later tokens are read only while earlier ones exist, so tok2 and tok3 stay null
            // after an early end. The null checks below rely on this.
            if (tok1.Type != TokenType.None)
            {
                scanner.GetNext(out tok2);
                if (tok2.Type != TokenType.None)
                {
                    scanner.GetNext(out tok3);
                }
            }
            if ((tok1.Type == TokenType.Operator && scanner.GetOperator(tok1) != Operator.Expand &&
                    (tok2 != null && tok2.Type == TokenType.None)) ||
                (tok1.Type == TokenType.Operator && scanner.GetOperator(tok1) == Operator.Expand &&
                    tok2 != null && tok2.Type == TokenType.Operator && scanner.GetOperator(tok2) == Operator.BracketEx &&
                    tok3 != null && tok3.Type == TokenType.None))
            {
                return scanner.GetOperator(tok1);
            }
            return Operator.None;
        }

		internal static bool GetEnByPropertyOrParam(IBoxTreeBox ibtb)
		{
			// An explicit En value on IBoxTreeBox5 wins. Otherwise EN counts as set when the first
			// input parameter is named "EN".
			bool isSet = (ibtb is IBoxTreeBox5) && (ibtb as IBoxTreeBox5).En.HasValue;
			return isSet ? (ibtb as IBoxTreeBox5).En.Value : ibtb.InputParams.Names.Length >= 1 && ibtb.InputParams.Names[0] == "EN";
		}

		internal static bool GetEnoByPropertyOrParam(IBoxTreeBox ibtb)
		{
			// An explicit Eno value on IBoxTreeBox5 wins. Otherwise ENO counts as set when the
			// first output parameter is named "ENO".
			bool isSet = (ibtb is IBoxTreeBox5) && (ibtb as IBoxTreeBox5).Eno.HasValue;
			return isSet ? (ibtb as IBoxTreeBox5).Eno.Value : ibtb.OutputParams.Names.Length >= 1 && ibtb.OutputParams.Names[0] == "ENO";
		}


		/// <summary>
		/// Determines whether the given expression must be enclosed in parentheses in textual representation. This the case
		/// if the expression is more complex than a simple an address expression, a variable access, a compound access or an array access.
		/// </summary>
		/// <param name="stExpression">a string representation of an expression</param>
		/// <returns>true if the expression is complex and needs enclosing in brackets for secure evaluation</returns>
		internal static bool BracketsRequired(string stExpression)
		{
			// Empty text needs no brackets. Anything that IsAllowedExpression rejects, including a
			// failed parse, is bracketed.
			if (string.IsNullOrEmpty(stExpression))
				return false;

			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stExpression);
			IParser2 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;
			Debug.Assert(parser != null);
			IExpression expr = parser.ParseExpression();

			if (IsAllowedExpression(expr))
				return false;
			else
				return true;
		}
		
		internal static string EnEno
		{
			get
			{
				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0))
				{
					return "__ENENO";
				}
				else
				{
					return "_ENENO";
				}

			}
		}

		/// <summary>
		///	 Checks whether the given statement is an empty IL line, e.g. contains
		///	 only whitespace.
		/// </summary>
		/// <param name="ilStatement">the statement to test</param>
		/// <returns>true if the given statement is an empty IL line</returns>
		internal static bool IsEmptyStatement(IILStatement ilStatement)
		{
			// A statement counts as empty only when operator, operand and prefix are all null,
			// empty or whitespace. Operand itself is assumed to be non-null.
			if (String.IsNullOrEmpty(ilStatement.Operator) || String.IsNullOrEmpty(ilStatement.Operator.Trim()))
			{
				if (String.IsNullOrEmpty(ilStatement.Operand.OperandExpr) || String.IsNullOrEmpty(ilStatement.Operand.OperandExpr.Trim()))
				{
					return (String.IsNullOrEmpty(ilStatement.PreFix)
							|| String.IsNullOrEmpty(ilStatement.PreFix.Trim()));
				}
			}
			return false;
		}

		/// <summary>
		/// Finds out whether the given box has the list of all "operator-like calls".
		/// </summary>
		/// <param name="ibtb">the box to check</param>
		/// <returns>true if box is an operator-like call</returns>
		internal static bool OperatorLikeCall(IBoxTreeBox ibtb)
		{
			// Operator-like means the box has no instance expression and a call type other than
			// the structural ones listed here.
			return (ibtb.Instance.OperandExpr == null
				&& ibtb.CallType != Operator.Expand
				&& ibtb.CallType != Operator.Index
				&& ibtb.CallType != Operator.Address
				&& ibtb.CallType != Operator.Indirection
				&& ibtb.CallType != Operator.None);
		}

		/// <summary>
		/// 	Like <see cref="OperatorLikeCall" />, for which it is delegated to if correcting version property is set.
		/// 	If not the given box check whether is also <c>Operator.CompoAccess</c>.
		/// </summary>
		/// <param name="ibtb">the box to check</param>
		/// <returns>true if box is an operator-like call</returns>
		internal static bool OperatorLikeCall2(IBoxTreeBox ibtb)
		{
			// Same test as OperatorLikeCall, except that CompoAccess is also excluded.
			return (ibtb.Instance.OperandExpr == null
				&& ibtb.CallType != Operator.Expand
				&& ibtb.CallType != Operator.Index
				&& ibtb.CallType != Operator.Address
				&& ibtb.CallType != Operator.Indirection
				&& ibtb.CallType != Operator.None
				&& ibtb.CallType != Operator.CompoAccess);
		}

      

        internal static bool IsComparisonOperator(IBoxTreeBox ibtb)
        {
            bool result = false;
            OperatorInfo op = GetOperator(ibtb);
            if (op != null)
            {
                // The upper-cased box type is compared, so "ne" and "Ne" both match. An infix
                // OperatorInfo is also required.
                String opName = ibtb.BoxType.ToUpperInvariant().Trim();
                if( op.Infix &&
                      ( String.Equals( opName, "NE" ) ||
                        String.Equals( opName, "EQ" ) ||
                        String.Equals( opName, "GE" ) ||
                        String.Equals( opName, "GT" ) ||
                        String.Equals( opName, "LE" ) ||
                        String.Equals( opName, "LT" ) ) )
                {
                    result = true;
                }
            }
            return result;
        }

        internal static bool IsShortCircuitingOperator(IBoxTreeBox ibtb)
        {
            OperatorInfo op = GetOperator(ibtb);
            // Only the names AND_THEN and OR_ELSE count as short-circuiting.
            bool res = op != null && ( op.Name == "AND_THEN" || op.Name == "OR_ELSE" );
            return res;
        }

        /// <summary>
        /// Returns true if parameter is a valid name for an IEC61131-3 identifier.
        /// </summary>
        /// <param name="stName">the string to test</param>
        /// <returns>true if the name is a valid IEC61131-3 identifier</returns>
        internal static bool IsValidIECIdentifier(string stName)
        {
            if (String.IsNullOrWhiteSpace(stName))
            {
                return false;
            }

            // Match must find an identifier token to succeed. Blank or whitespace-only names are
            // rejected before the scanner is created.
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stName, true, true, true, true);
            Debug.Assert(scanner != null);
            IToken tok;

            return scanner.Match(TokenType.Identifier, true, out tok) > 0;
        }

        /// <summary>
        /// <para>If the given box has an operator type, a matching <c>OperatorInfo</c> instance is returned.</para>
        /// <para>If the given box has an exptension operator, i.e. a call to a function for conversion or to a static
        /// method of a class for conversion or an implicit conversion, an instance of <c>OperatorInfo</c> structure is
        /// constructed and returned.</para>
        /// <para>If neither is the case, null is returned.</para>
        /// </summary>
        /// <param name="ibtb">the box which debox type to analyse</param>
        /// <returns>an instance of <c>OperatorInfo</c> if the box has an operator type, null otherwise</returns>
        internal static OperatorInfo GetOperator( IBoxTreeBox ibtb )
        {
            OperatorInfo op;
            // Known operators are looked up by their upper-cased, trimmed box type.
            if( OperatorInfo.OPERATORS.TryGetValue( ibtb.BoxType.ToUpperInvariant().Trim(), out op ) )
            {
                return op;
            }

            if( IsConversionOperator( ibtb ) || IsOverloadedConversionOperator( ibtb ) )
            {
                // Operator where argument number needs to be changed in dependency of the number of inputs.
                return new OperatorInfo( ibtb.BoxType.ToUpperInvariant().Trim(), false, 1, 1 );
            }
            else
            {
                return null;
            }
        }

        internal static bool IsConversionOperator(IBoxTreeBox ibtb)
        {
            String st = ibtb.BoxType.Trim();
            // Matches "_TO_" anywhere in the box type, for example "INT_TO_REAL". The comparison
            // is case-sensitive because no upper-casing is done here.
            return st != null && st.IndexOf( "_TO_" ) >= 0;
        }

        internal static bool IsOverloadedConversionOperator(IBoxTreeBox ibtb)
        {
            String st = ibtb.BoxType.Trim();
            // Matches only a box type that starts with "TO_", for example "TO_INT".
            return st != null && st.IndexOf( "TO_" ) == 0;
        }
    } // class Common
} // Namespace
