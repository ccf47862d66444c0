/*
 * Static helpers for the network-language editor. The two Lazy fields are the only shared state:
 * they fetch precompile utilities and a localization helper from APEnvironment on first use. Most
 * string checks create a fresh scanner, and sometimes a parser, from
 * APEnvironment.LanguageModelMgr and decide by the kind of the first few tokens or of the parsed
 * expression. Box helpers classify an IBoxTreeBox by its BoxType, call type, instance and EN/ENO
 * settings. GetBoxTypes combines GetEnByPropertyOrParam, GetEnoByPropertyOrParam,
 * GetOperator(string) and CreateAndStuff to build default input and output type lists for a box.
 * Version constants and compiler-version checks select behaviour by version windows.
 */
namespace PELTELOR.ElreVia.NWLObject
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Threading;

    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.ProjectCompare;
    using PELTELOR.ElreVia.LanguageModelUtilities;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.ProjectLocalization;
    using PELTELOR.ElreVia.Compiler;
    using PELTELOR.ElreVia.VarDeclObject;

    /// <summary>
    /// common constants and functions used within the Network Language project
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// Uses the default thread-safety mode, so the factory runs at most once. If the cast to
        /// IPreCompileUtilities7 throws, Lazy caches that exception and rethrows it on every later
        /// read of Value.
        /// </summary>
        private static readonly Lazy<IPreCompileUtilities7> s_precompileUtilities7 = new Lazy<IPreCompileUtilities7>(() => (IPreCompileUtilities7)APEnvironment.LanguageModelUtilities.PreCompileUtils);
        /// <summary>
        /// PublicationOnly lets several threads run the factory at once, and the first value stored
        /// wins. An exception is not cached, so a failed read is retried on the next access.
        /// </summary>
        private static readonly Lazy<ILocalizationHelper> s_translationHelper = new Lazy<ILocalizationHelper>(() => APEnvironment.LocalizationManagerOrNull.Helper, LazyThreadSafetyMode.PublicationOnly);

        /// <summary>
        /// Resolved on first read and reused after that.
        /// </summary>
        internal static IPreCompileUtilities7 PreCompileUtilities7
        {
            get
            {
                return s_precompileUtilities7.Value;
            }
        }

        internal static ILocalizationHelper TranslationHelper
        {
            get
            {
                return s_translationHelper.Value;
            }
        }

        /// <summary>
        /// Forwards the text and its message key unchanged to the environment's message service.
        /// </summary>
        internal static void ShowInformation(string stMessage, string stMessageKey)
        {
            APEnvironment.MessageService.Information(
                stMessage,
                stMessageKey);
        }

        /// <summary>
        /// Returns whatever the message service's prompt yields; defaultResult is passed through
        /// for the service to use.
        /// </summary>
        internal static PromptResult ShowPrompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey)
        {
            return APEnvironment.MessageService.Prompt(
                stMessage,
                choice,
                defaultResult,
                stMessageKey);
        }

        /// <summary>
        /// older ElreVia versions 
        /// </summary>
        public static readonly Version V3_2_2_3 = new Version(3, 2, 2, 3);
        /// <summary>
        /// Version compares component by component, so V3_4_5_40 sorts above V3_4_5_0 and below
        /// V3_5_0_0. The range checks below depend on this ordering.
        /// </summary>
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
        /// <summary>
        /// newer ElreVia versions
        /// </summary>
        public static readonly Version V3_5_0_0 = new Version(3, 5, 0, 0);
        /// <summary>
        /// The gap between V3_4_5_40 and V3_5_0_0 is what lets the 3.4.5.x line and the 3.5.x line
        /// be treated as separate windows in the range checks.
        /// </summary>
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

        [SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
        [SuppressMessage("Microsoft.Globalization", "CA1309:UseOrdinalStringComparison")] // case insensitive
        public static bool InVersionsRangeA(Version version)
        {
            // older compiler (< v3.4.5.0) or from v3.5.0.0 to before v3.5.2.0
            if (version < V3_4_5_0 || V3_5_0_0 <= version && version < V3_5_2_0)
            {
                return true;
            }
            return false;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
        [SuppressMessage("Microsoft.Globalization", "CA1309:UseOrdinalStringComparison")] // case insensitive
        public static bool InVersionsRangeB(Version version)
        {
            // from v3.4.5.0 to before v3.5.0.0, and v3.5.2.0 and newer
            if ((V3_4_5_0 <= version && version < V3_5_0_0) || V3_5_2_0 <= version)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// compiler from v3.4.5.0 to before v3.5.0.0 or from v3.5.2.0
        /// </summary>
        public static bool CompilerVersionInVersionsRangeB()
        {
            // Uses the same bounds as InVersionsRangeB but takes no argument. It asks
            // CompilerVersionMgr about the current compiler instead, so the result can change when
            // the project's compiler version changes.
            if ((APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 0) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0))
                || APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// compiler has new semantic language rules for NWL
        /// </summary>
        public static bool NewSemantics
        {
            get 
            {
                // Same answer as CompilerVersionInVersionsRangeB, so both must stay in step if the
                // version windows move.
                return CompilerVersionInVersionsRangeB();
            }
        }

        /// <summary>
        /// compiler version in fixed byte code conversion version range 
        /// </summary>
        public static bool InFixedVersionRange
        {
            get
            {
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 40) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0)      // 3.4.5
                  || APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 30) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 0)  // 3.5.2
                  || APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 10))                                                                         // >= 3.5.3.10
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// get identifier from string or empty string
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public static string GetIdentifier(string st)
        {
            IToken token = null;
            // A null input skips scanning entirely and falls through to the empty-string result.
            if (st != null)
            {
                IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(st, false, false, false, false);
                // Only the first token is read. Anything after it is ignored, so a string that
                // starts with an identifier yields that identifier even if more text follows.
                scanner.GetNext(out token);
                // Any first token that is not an identifier, such as a literal or an operator,
                // gives the empty string.
                if (token.Type == TokenType.Identifier)
                {
                    return scanner.GetIdentifier(token);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// suitable for input, output and in-out variables
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public static bool IsCorrectIdentifier(string st)
        {
            if (st != null)
            {
                // Parses two operands in a row. The second parse tells whether anything
                // operand-like follows the first one.
                IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(st, false, false, false, false);
                IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);
                // Debug.Assert only fires in debug builds. A null parser in release builds reaches
                // ParseOperand directly.
                Debug.Assert(parser != null);
                IExpression operand1 = parser.ParseOperand();
                IExpression operand2 = parser.ParseOperand();

                // Rejects when nothing parsed, or when a second operand exists. So exactly one
                // operand must make up the whole string.
                if (operand1 == null || (operand1 != null && operand2 != null))
                {
                    return false;
                }

                // Only a plain variable, a component access such as a.b, or an index access such
                // as a[i] is accepted. Any other single operand, such as a literal, falls through
                // to false.
                if (operand1 is IVariableExpression || operand1 is ICompoAccessExpression || operand1 is IIndexAccessExpression)
                {
                    return true;
                }
            }
            return false;
        }

        [SuppressMessage("Microsoft.Globalization", "CA1309:UseOrdinalStringComparison")] // string comparison with one short may cause performance issues
        public static bool IsSimpeIdentifier(string st)
        {
            // Accepts any string that scans to exactly one token. The first token's type is never
            // examined; the result depends only on whether the second GetNext returns EOF.
            IToken token = null;
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(st, false, false, false, false);
            Debug.Assert(scanner != null);
            scanner.GetNext(out token);
            return scanner.GetNext(out token) == TokenType.EOF;
        }

        /// <summary>
        /// Decides which expression shapes may appear without surrounding brackets;
        /// BracketsRequired uses it. A null expr matches none of the type tests and yields false.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public static bool IsAllowedExpression(IExpression expr)
        {
            /* acceptable expressions are:
             * Literal constant Expression (LiteralExpression),
             * Variable Expression / AddressExpression,
             * Member selection Expression (CompositeAccessExpression), 
             * & Expression / DerefAccessExpression,
             * Index-Access-Expression / IndexAccessExpression */
            if (expr is ILiteralExpression || expr is IAddressExpression || expr is IVariableExpression ||
                expr is ICompoAccessExpression || expr is IDeRefAccessExpression || expr is IGlobalScopeExpression)
            {
                return true;
            }
            else if (expr is IIndexAccessExpression)
            {
                // Only the index expressions in Accesses are checked, recursively, and each must
                // itself be an allowed form. Example: a[i] passes, while a[i+1] fails if i+1
                // parses to a kind not listed above. An empty Accesses list yields true.
                foreach (IExpression expres in ((IIndexAccessExpression)expr).Accesses)
                {
                    if (!IsAllowedExpression(expres))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public static bool ContainsCode(string stExpression)
        {
            // Null or empty input has no code.
            if (string.IsNullOrEmpty(stExpression))
            {
                return false;
            }
            // Unlike most scanners here, this one is created with all four flags set. The loop
            // relies on comment, space and newline tokens being reported as tokens.
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stExpression, true, true, true, true);
            IToken token;
            while (scanner.GetNext(out token) != TokenType.EOF)
            {
                // only comment, space
                if (token.Type != TokenType.Comment && token.Type != TokenType.Space &&
                    token.Type != TokenType.NewLine && token.Type != TokenType.Literal)
                {
                    return true;
                }
            }
            // only comment
            return false;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public static int? GetBoxMainOutputIndex(IBoxTreeBox ibtb)
        {
            // Returns the position of the first null slot in the output list. Example: outputs [x,
            // null, y] give 1, and a list with no null slot gives null, as does an empty list.
            IOperand[] oldOperands = ibtb.Outputs.List;
            if (oldOperands.Length == 0)
            {
                return null;
            }
            for (int iIndex = 0; iIndex < oldOperands.Length; iIndex++)
            {
                if (oldOperands[iIndex] == null)
                {
                    return iIndex;
                }
            }
            return null;
        }

        /// <summary>
        /// Accepts exactly two token shapes. The first is a single operator token other than
        /// Numeric followed by EOF. The second is a Numeric operator, then a Div operator, then
        /// EOF. Anything else returns Operator.None, including an empty string, whose first token
        /// is EOF. GetBoxTypes uses this to decide whether a box type is treated as an operator.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public static Operator GetOperator(string stString)
        {
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stString, false, false, false, false);
            IToken operatorToken;
            IToken conversionToken2;
            /* find as many of the following tokens as possible */
            conversionToken2 = null;
            IToken conversionToken1 = null;
            scanner.GetNext(out operatorToken);
            // Tokens are read only while the previous one was not EOF. The null checks in the
            // condition below cover a scan that stopped early.
            if (operatorToken.Type != TokenType.EOF)
            {
                scanner.GetNext(out conversionToken1);
                if (conversionToken1.Type != TokenType.EOF)
                {
                    scanner.GetNext(out conversionToken2);
                }
            }
            if (
               (operatorToken.Type == TokenType.Operator && scanner.GetOperator(operatorToken) != Operator.Numeric
                && conversionToken1 != null && conversionToken1.Type == TokenType.EOF)
               ||
               (operatorToken.Type == TokenType.Operator && scanner.GetOperator(operatorToken) == Operator.Numeric
                && conversionToken1 != null && conversionToken1.Type == TokenType.Operator && (int)scanner.GetOperator(conversionToken1) == (int)Operator.Div
                && conversionToken2 != null && conversionToken2.Type == TokenType.EOF))
            {
                return scanner.GetOperator(operatorToken);
            }
            else
            {
                return Operator.None;
            }
        }

        internal static bool GetEnByPropertyOrParam(IBoxTreeBox ibtb)
        {
            // An explicit En value on an IBoxTreeBox5 takes precedence. Only when it is absent, or
            // the box lacks that interface, is EN inferred from the parameter list.
            if (ibtb is IBoxTreeBox5)
            {
                if ((ibtb as IBoxTreeBox5).En != null)
                {
                    return (ibtb as IBoxTreeBox5).En.Value;
                }
            }
            string[] stInputParams = ibtb.InputParams.Names;
            // The first input parameter must be named exactly "EN". The comparison is ordinal and
            // case-sensitive, and an empty parameter list gives false.
            return stInputParams.Length >= 1 && stInputParams[0] == "EN";
        }

        internal static bool GetEnoByPropertyOrParam(IBoxTreeBox ibtb)
        {
            // Mirrors GetEnByPropertyOrParam for the output side: an explicit Eno wins, otherwise
            // the first output parameter must be named exactly "ENO".
            if (ibtb is IBoxTreeBox5)
            {
                if ((ibtb as IBoxTreeBox5).Eno != null)
                {
                    return (ibtb as IBoxTreeBox5).Eno.Value;
                }
            }
            string[] stOutputParams = ibtb.OutputParams.Names;
            return stOutputParams.Length >= 1 && stOutputParams[0] == "ENO";
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        internal static bool BracketsRequired(string stExpression)
        {
            // Empty or null input never needs brackets.
            if (string.IsNullOrEmpty(stExpression))
            {
                return false;
            }
            // Parses the whole string as one expression. Brackets are needed whenever the result
            // is not one of the shapes IsAllowedExpression accepts. Example: a.b needs none, a + b
            // does, and a string that parses to null also counts as needing them.
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stExpression, false, false, false, false);
            IParser2 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;
            Debug.Assert(parser != null);
            if (IsAllowedExpression(parser.ParseExpression()))
            {
                return false;
            }
            return true;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        internal static string EnEno
        {
            get
            {
                // A fixed name handed to callers; nothing in this class interprets it.
                return "__ENENO";
            }
        }

        /// <summary>
        /// this method checks if the ILStatement is empty (nothing inside prefix, operator and operand)
        /// </summary>
        /// <param name="ilStatement"> the ilStatement in question </param>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        internal static bool IsEmptyStatement(IILStatement ilStatement)
        {
            // Each part counts as empty when it is null, empty or only whitespace, and all three
            // must be empty. Operand itself is dereferenced, so it must not be null.
            return (string.IsNullOrEmpty(ilStatement.Operator) || string.IsNullOrEmpty(ilStatement.Operator.Trim()))
                && (string.IsNullOrEmpty(ilStatement.Operand.OperandExpr) || string.IsNullOrEmpty(ilStatement.Operand.OperandExpr.Trim()))
                && (string.IsNullOrEmpty(ilStatement.PreFix) || string.IsNullOrEmpty(ilStatement.PreFix.Trim()));
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        internal static bool IsEmptyOperand(IOperand[] iopList, bool bGreaterEqualV35100)
        {
            // A null or zero-length list is empty.
            if (iopList == null)
            {
                return true;
            }
            if (iopList.Length == 0)
            {
                return true;
            }
            // With the flag set and a single entry, the entry's text decides. A null entry or
            // null/empty OperandExpr counts as empty, but whitespace such as " " does not.
            // Example: one operand with "" gives true with the flag and false without it.
            if (iopList.Length == 1 && bGreaterEqualV35100)
            {
                return string.IsNullOrEmpty(iopList[0]?.OperandExpr);
            }
            // Without the flag, or with more than one entry, only whether the first slot is null
            // matters.
            return iopList[0] == null;
        }

        /// <summary>
        /// checks if the IBoxTreeBox has no instance and is not a program, function or method call
        /// </summary>
        /// <param name="ibtb">the IBoxTreeBox in question</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        internal static bool OperatorLikeCall(IBoxTreeBox ibtb)
        {
            // True for a box with no instance expression whose call type is none of Program,
            // Callcnd, MethodCall, Function or None. Instance must be non-null, because it is
            // dereferenced without a null check.
            return ibtb.Instance.OperandExpr == null && // FB call
                   ibtb.CallType != Operator.Program && ibtb.CallType != Operator.Callcnd && ibtb.CallType != Operator.MethodCall &&
                   ibtb.CallType != Operator.Function && ibtb.CallType != Operator.None;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        internal static bool OperatorLikeCall2(IBoxTreeBox ibtb)
        {
            // Same test as OperatorLikeCall, but CallWithProperty is also excluded, so such a box
            // gives false here and can give true there.
            return ibtb.Instance.OperandExpr == null && // FB call
                   ibtb.CallType != Operator.Program && ibtb.CallType != Operator.Callcnd && ibtb.CallType != Operator.MethodCall &&
                    ibtb.CallType != Operator.Function && ibtb.CallType != Operator.None && ibtb.CallType != Operator.CallWithProperty;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        internal static bool IsComparisonOperator(IBoxTreeBox ibtb)
        {
            bool bResult = false;
            // Uses the IBoxTreeBox overload below, which returns null for boxes that are neither
            // table operators nor conversions.
            OperatorInfo operatorInfo = GetOperator(ibtb);
            if (operatorInfo != null)
            {
                string stBoxType = ibtb.BoxType.ToUpperInvariant().Trim();
                // Both conditions must hold: the operator is infix and the normalized box type is
                // one of the six letter names. A symbolic box type such as "<=" gives false here
                // even if its operator entry is infix.
                if (operatorInfo.Infix &&
                    (String.Equals(stBoxType, "NE", StringComparison.Ordinal) || String.Equals(stBoxType, "EQ", StringComparison.Ordinal)
                    || String.Equals(stBoxType, "GE", StringComparison.Ordinal) || String.Equals(stBoxType, "GT", StringComparison.Ordinal)
                    || String.Equals(stBoxType, "LE", StringComparison.Ordinal) || String.Equals(stBoxType, "LT", StringComparison.Ordinal)))
                {
                    bResult = true;
                }
            }
            return bResult;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        internal static bool IsShortCircuitingOperator(IBoxTreeBox ibtb)
        {
            OperatorInfo operatorInfo = GetOperator(ibtb);
            // For table entries the Name comes from OPERATORS. For conversions it is the
            // upper-cased, trimmed box type, which never equals these two names unless it contains
            // "_TO_" or starts with "TO_".
            if (operatorInfo != null && (operatorInfo.Name == "AND_THEN" || operatorInfo.Name == "OR_ELSE"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        ///  checks whether a given string is a valid IEC variable identifier 
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        internal static bool IsValidIECIdentifier(string stName)
        {
            // Null, empty or whitespace-only names are rejected before a scanner is created.
            if (string.IsNullOrWhiteSpace(stName))
            {
                return false;
            }
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stName, true, true, true, true);
            Debug.Assert(scanner != null);
            IToken token;
            return scanner.Match(TokenType.Identifier, true, out token) > 0; // returns the number of movements on the string (!= 0 for success)
        }

        /// <summary>
        /// this function checks if the given IBoxTreeBox is a local call
        /// a local call of a free method has no Instance
        /// a local call of a method has SUPER^ or THIS^ as Instance
        /// </summary>
        /// <param name="ibtb">the IBoxTreeBox in question</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        internal static bool IsLocalMethodCall(IBoxTreeBox ibtb)
        {
            // Only method calls can be local; every other call type gives false.
            if (ibtb.CallType != Operator.MethodCall)
            {
                return false;
            }
            // A null Instance or an empty instance expression both count as local, through the
            // null-conditional access.
            if (string.IsNullOrEmpty(ibtb.Instance?.OperandExpr))
            {
                return true;
            }
            string stOperandExpr = ibtb.Instance.OperandExpr;
            // The comparison is case-insensitive but not trimmed, so "this^" passes while " THIS^"
            // or "THIS^ " does not.
            return stOperandExpr.ToUpperInvariant() == "SUPER^" ||
                    stOperandExpr.ToUpperInvariant() == "THIS^";

        }

        /// <summary>
        /// is the BoxTreeBox an Operator or sth else ?
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        internal static OperatorInfo GetOperator(IBoxTreeBox ibtb)
        {
            // The table is looked up with the upper-cased, trimmed box type, so "add " and "ADD"
            // find the same entry.
            if (OperatorInfo.OPERATORS.TryGetValue(ibtb.BoxType.ToUpperInvariant().Trim(), out OperatorInfo result))
            {
                return result;
            }

            // Names not in the table but shaped like a conversion, for example containing "_TO_"
            // or starting with "TO_", get an OperatorInfo built on the spot. Each call returns a
            // new instance rather than a shared one.
            if (IsConversionOperator(ibtb) || IsOverloadedConversionOperator(ibtb))
            {
                return new OperatorInfo(ibtb.BoxType.ToUpperInvariant().Trim(), false, 1, 1);
            }

            return null;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        internal static bool IsConversionOperator(IBoxTreeBox ibtb)
        {
            // case-sensitive comparison of method names ("CONST" vs. "Const")
            string stBoxType = ibtb.BoxType.Trim();
            // True when "_TO_" occurs anywhere in the trimmed box type. Unlike GetOperator, the
            // text is not upper-cased, so "int_to_real" gives false.
            return (!(stBoxType == null || stBoxType.IndexOf("_TO_") < 0));
        }
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        internal static bool IsOverloadedConversionOperator(IBoxTreeBox ibtb)
        {
            string stBoxType = ibtb.BoxType.Trim();
            // True only when the trimmed box type starts with "TO_". Example: "TO_INT" passes,
            // while "XTO_INT" and "to_int" do not.
            return (stBoxType != null && stBoxType.IndexOf("TO_") == 0);
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        internal static bool IsKindOfPOU(KindOfPOU kind, int nProjectHandle, Guid guidObject)
        {
            // A missing object gives false without reading anything.
            if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guidObject))
            {
                IEmbeddedObject[] objectDeclaration = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidObject).Object.EmbeddedObjects;
                IVarDeclObject pouDeclaration = null;
                if (objectDeclaration != null)
                {
                    // Only the first embedded IVarDeclObject is considered; later ones are
                    // ignored.
                    foreach (IEmbeddedObject embO in objectDeclaration)
                    {
                        if (embO is IVarDeclObject)
                        {
                            pouDeclaration = embO as IVarDeclObject;
                            break;
                        }
                    }
                }
                if (pouDeclaration != null)
                {
                    ITextVarDeclObject textPouDeclaration = pouDeclaration as ITextVarDeclObject;
                    // Only textual declarations are examined; any other kind of declaration gives
                    // false.
                    if (textPouDeclaration != null)
                    {
                        string stDeclaration = textPouDeclaration.TextDocument.Text;
                        IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stDeclaration, false, false, false, false);
                        IToken scanToken;
                        // The kind is decided by the first token of the declaration text alone. It
                        // must be an operator token matching the requested kind.
                        scanner.GetNext(out scanToken);
                        if (scanToken.Type == TokenType.Operator)
                        {
                            Operator ope = scanner.GetOperator(scanToken);
                            // Only the Function, FunctionBlock and Program kinds can give true;
                            // any other requested kind falls through to false.
                            if (ope == Operator.Function && kind == KindOfPOU.Function)
                            {
                                return true;
                            }
                            if (ope == Operator.FunctionBlock && kind == KindOfPOU.FunctionBlock)
                            {
                                return true;
                            }
                            if (ope == Operator.Program && kind == KindOfPOU.Program)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        internal static string CleanOperand(IOperand iop, bool bTrim)
        {
            if (iop == null)
            {
                // Throws at once for a null operand.
                throw new ArgumentNullException("iop");
            }
            string stOperandExpr = iop.OperandExpr;
            if (bTrim)
            {
                stOperandExpr = stOperandExpr.Trim();
            }
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 20) ||
                APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 70) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0))
            {
                // from 3.5.13.20 or between 3.5.12.70 and 3.5.13.0 a trailing comment is cut off
                if (!bTrim)
                {
                    stOperandExpr = stOperandExpr.Trim();
                }
                int nCommentPos = stOperandExpr.IndexOf("//");
                // A "//" at position 0 is not cut, so text that starts with a comment is kept
                // whole. Example: "a // x" becomes "a " after trimming and cutting, because the
                // space before the comment stays.
                if (nCommentPos > 0)
                {
                    stOperandExpr = stOperandExpr.Substring(0, nCommentPos);
                }
            }
            return stOperandExpr;
        }

        /// <param name="ibtb">Operator-box</param>
        /// <param name="objectGuid">object guid</param>
        /// <param name="stInputTypes">can't be null</param>
        /// <param name="stOutputTypes">can't be null</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        internal static void GetBoxTypes(IBoxTreeBox ibtb, Guid objectGuid, out string[] stInputTypes, out string[] stOutputTypes)
        {
            // The out arrays start as zero-length arrays and are replaced only by non-empty lists.
            // Callers therefore always get non-null arrays on normal return.
            LList<string> stlInputTypes = new LList<string>();
            LList<string> stlOutputTypes = new LList<string>();
            stInputTypes = new string[0];
            stOutputTypes = new string[0];

            // EN and ENO each add one BOOL at the front of their list, before the operator's own
            // types.
            bool bEn = GetEnByPropertyOrParam(ibtb);
            bool bEno = GetEnoByPropertyOrParam(ibtb);

            // Box types that scan as an operator get default types chosen here. Any other box
            // falls to the else branch and takes the declared parameter types.
            if (GetOperator(ibtb.BoxType) != Operator.None)
            {
                if (bEn)
                {
                    stlInputTypes.Add("BOOL");
                }
                if (bEno)
                {
                    stlOutputTypes.Add("BOOL");
                }
                // Variadic operators get one type per input item. The EN item is excluded from the
                // count because it already got its BOOL above.
                int nBoxTypeInputItemCount = bEn ? ibtb.InputItemList.Length - 1 : ibtb.InputItemList.Length;
                IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(ibtb.BoxType, false, false, false, false);
                IToken token;
                Operator conversion1 = Operator.None;
                Operator conversion2 = Operator.None;
                scanner.GetNext(out token);
                // For a conversion token the scanner supplies the source and target operators. The
                // source becomes the input type and the target the output type, each upper-cased,
                // and a None side adds nothing.
                if (token.Type == TokenType.Operator && scanner.GetOperator(token) == Operator.Conversion)
                {
                    scanner.GetConversion(token, out conversion1, out conversion2);
                    if (conversion1 != Operator.None)
                    {
                        stlInputTypes.Add(scanner.GetOperatorText(conversion1).ToUpperInvariant());
                    }
                    if (conversion2 != Operator.None)
                    {
                        stlOutputTypes.Add(scanner.GetOperatorText(conversion2).ToUpperInvariant());
                    }
                }
                else if (token.Type == TokenType.Operator && scanner.GetOperator(token) == Operator.CallWithProperty)
                {
                    // A CallWithProperty box gets an INT input. Its output takes the type of the
                    // first non-EN input item when that item is an operand, and INT otherwise.
                    stlInputTypes.Add("INT");
                    // Index 1 skips the EN item when EN is present.
                    if (ibtb.InputItemList[bEn ? 1 : 0].IsOperand())
                    {
                        stlOutputTypes.Add((ibtb.InputItemList[bEn ? 1 : 0] as IBoxTreeOperand).Operand.Type);
                    }
                    else
                    {
                        stlOutputTypes.Add("INT");
                    }
                }
                else
                {
                    // Example: ADD with EN set and 4 input items gives inputs BOOL, INT, INT, INT,
                    // and outputs INT, or BOOL, INT when ENO is also set.
                    switch (ibtb.BoxType.ToUpperInvariant().Trim())
                    {
                        case "ADD":
                        case "MUL":
                        case "MIN":
                        case "MAX":
                            stlInputTypes.AddRange(CreateAndStuff("INT", nBoxTypeInputItemCount));
                            stlOutputTypes.Add("INT");
                            break;
                        case "AND":
                        case "OR":
                        case "XOR":
                        case "AND_THEN":
                        case "OR_ELSE":
                            stlInputTypes.AddRange(CreateAndStuff("BOOL", nBoxTypeInputItemCount));
                            stlOutputTypes.Add("BOOL");
                            break;
                        case "MUX":
                            stlInputTypes.AddRange(CreateAndStuff("INT", nBoxTypeInputItemCount));
                            stlOutputTypes.Add("INT");
                            break;
                        case "SUB":
                        case "DIV":
                        case "+":
                        case "-":
                        case "*":
                        case "/":
                        case "ABS":
                        case "MOD":
                            // Fixed-arity operators always get exactly two INT inputs here,
                            // whatever the actual number of input items.
                            stlInputTypes.Add("INT");
                            stlInputTypes.Add("INT");
                            stlOutputTypes.Add("INT");
                            break;
                        case "EXPT":
                            stlInputTypes.Add("INT");
                            stlInputTypes.Add("INT");
                            stlOutputTypes.Add("REAL");
                            break;
                        case "EQ":
                        case "NE":
                        case "GT":
                        case "GE":
                        case "LT":
                        case "LE":
                        case "=":
                        case "<>":
                        case ">":
                        case ">=":
                        case "<":
                        case "<=":
                            stlInputTypes.Add("INT");
                            stlInputTypes.Add("INT");
                            stlOutputTypes.Add("BOOL");
                            break;
                        case "ANDN":
                        case "ORN":
                        case "XORN":
                        case "NOT":
                        case "&":
                        case "|":
                            stlInputTypes.Add("BOOL");
                            stlOutputTypes.Add("BOOL");
                            break;
                        case "ASIN":
                        case "ACOS":
                        case "ATAN":
                        case "SQRT":
                        case "SIN":
                        case "COS":
                        case "TAN":
                        case "EXP":
                        case "LOG":
                        case "LN":
                            stlInputTypes.Add("LREAL");
                            stlOutputTypes.Add("LREAL");
                            break;
                        case "ROL":
                        case "ROR":
                        case "SHL":
                        case "SHR":
                            stlInputTypes.Add("BYTE");
                            stlInputTypes.Add("BYTE");
                            stlOutputTypes.Add("BYTE");
                            break;
                        case "BITADR":
                            stlInputTypes.Add("BOOL");
                            stlOutputTypes.Add("DWORD");
                            break;
                        case "SEL":
                            stlInputTypes.Add("BOOL");
                            stlInputTypes.Add("INT");
                            stlInputTypes.Add("INT");
                            stlOutputTypes.Add("INT");
                            break;
                        case "LIMIT":
                            stlInputTypes.Add("INT");
                            stlInputTypes.Add("INT");
                            stlInputTypes.Add("INT");
                            stlOutputTypes.Add("INT");
                            break;
                        case "SIZEOF":
                            stlInputTypes.Add("INT");
                            stlOutputTypes.Add("INT");
                            break;
                        case "XSIZEOF":
                            stlInputTypes.Add("UDINT");
                            stlOutputTypes.Add("UDINT");
                            break;
                        case "TRUNC":
                            stlInputTypes.Add("REAL");
                            stlOutputTypes.Add("DINT");
                            break;
                        case "TRUNC_INT":
                            stlInputTypes.Add("REAL");
                            stlOutputTypes.Add("INT");
                            break;
                        case "TIME":
                            // TIME and LTIME add no input type; only EN, when present, appears in
                            // the inputs.
                            stlOutputTypes.Add("TIME");
                            break;
                        case "LTIME":
                            stlOutputTypes.Add("LTIME");
                            break;
                        default:
                            // Any other operator name defaults to a single BOOL input and a BOOL
                            // output.
                            stlInputTypes.Add("BOOL");
                            stlOutputTypes.Add("BOOL");
                            break;
                    }
                }
            }
            else /* not an operator */
            {
                // Non-operator boxes copy the declared parameter types as they are, including any
                // EN/ENO parameters.
                stlInputTypes.AddRange(ibtb.InputParams.Types);
                stlOutputTypes.AddRange(ibtb.OutputParams.Types);
            }
            // An empty list leaves the zero-length array from above in place.
            if (stlInputTypes.Count > 0)
            {
                stInputTypes = stlInputTypes.ToArray();
            }
            if (stlOutputTypes.Count > 0)
            {
                stOutputTypes = stlOutputTypes.ToArray();
            }
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        internal static string[] CreateAndStuff(string stString, int nCount)
        {
            // Returns nCount copies of the same string, or an empty array for 0. A negative count
            // makes the array allocation throw OverflowException.
            string[] stStrings = new string[nCount];
            for (int i = 0; i < nCount; i++)
            {
                stStrings[i] = stString;
            }
            return stStrings;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        internal static void CopyFlags(IFlags destination, IFlags source)
        {
            // Both arguments are required and are checked before anything is copied.
            if (destination == null)
            {
                throw new ArgumentNullException("destination");
            }
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            IFlags2 destination2 = destination as IFlags2;
            // Destinations that implement IFlags2 copy through CopyFrom. Other destinations get
            // the six flags assigned one by one, and any further flag is not copied.
            if (destination2 != null)
            {
                destination2.CopyFrom(source);
            }
            else
            {
                destination.Negation = source.Negation;
                destination.Rtrig = source.Rtrig;
                destination.Ftrig = source.Ftrig;
                destination.Set = source.Set;
                destination.Jump = source.Jump;
                destination.Return = source.Return;
            }
        }

        /// <summary>
        /// Declared static readonly rather than const, so code in other assemblies reads the value
        /// at run time instead of compiling it in.
        /// </summary>
        public static readonly int MaximalNestingLevel = 300;
    }
}
