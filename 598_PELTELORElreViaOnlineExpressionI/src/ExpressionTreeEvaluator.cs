/*
 * Rebuilds an expression tree as text in which each leaf is replaced by the online value recorded
 * for it, so the text can be read back as a constant expression. A visitor walk started by
 * ConstantExpression or IsResultNaN fills the shared _sb. Operators become parenthesised infix or
 * function-style text, conversions become X_TO_Y calls, and standard library calls are handed to
 * StandardLibCallFactory. The other visited node kinds go through AppendValue, which finds their
 * IOnlineVarRef by the key from ExpressionTreeAnalyzer.GetKeyOfExpression and writes a typed
 * literal such as DINT#42. IsResultNaN repeats the walk with _bCheckNaN set so the division checks
 * can flag the result, and GetLiteralValue typifies such text back into a literal value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
using PELTELOR.ElreVia.OnlineExpressionInterpreter.Calls;
using PELTELOR.ElreVia.OnlineExpressionInterpreter.NaNChecks;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    /// <summary>
    /// converts an expression tree back to normal textual expression.
    /// should be used for expressions that have been analyzed with <see cref="ExpressionTreeAnalyzer"/> earlier.
    /// The key lookup in here is <see cref="ExpressionTreeAnalyzer.GetKeyOfExpression"/>
    /// that maps an expression to the <see cref="IOnlineVarRef"/>-object in <see cref="_onlineVarRefs"/>.
    /// </summary>
    [SuppressMessage(
        "Major Code Smell",
        "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)",
        Justification = "A class implementing the visitor pattern normally violates the class coupling metric")]
    internal class ExpressionTreeEvaluator : AbstractExprVisitor
    {
        private readonly IExpression _expression;
        /// <summary>
        /// Application whose compile and precompile contexts are used to qualify enumeration values
        /// and to typify text in GetLiteralValue.
        /// </summary>
        private Guid _gdOnlineApplication = Guid.Empty;
        /// <summary>
        /// Passed to GetKeyOfExpression so that lookup keys match the keys in _onlineVarRefs; also
        /// used by GetTypeOfExpression.
        /// </summary>
        private readonly IOnlineVarRefProvider2 _ovp;
        /// <summary>
        /// Output buffer shared by all visit methods. It is replaced with a new instance at the
        /// start of each walk, so ConstantExpr returns the text of the most recent walk.
        /// </summary>
        private StringBuilder _sb;
        /// <summary>
        /// Online values keyed by ExpressionTreeAnalyzer.GetKeyOfExpression; the constructor
        /// assigns the caller's dictionary to this field.
        /// </summary>
        private readonly Dictionary<object, IOnlineVarRef> _onlineVarRefs = new Dictionary<object, IOnlineVarRef>();
        /// <summary>
        /// Binary operator codes written between their operands, as in "(a + b)". Only these
        /// operators pass through the NaN checks.
        /// </summary>
        protected static readonly Dictionary<Operator, string> _htInfixBinaryOperators;
        /// <summary>
        /// Binary operator codes written as a function around both operands, as in "(MIN(a,b))". A
        /// binary code in neither table makes the dictionary indexer in visit(IOperatorExpression)
        /// throw KeyNotFoundException.
        /// </summary>
        protected static readonly Dictionary<Operator, string> _htPrefixBinaryOperators;

        /// <summary>
        /// NaN checks per operator code, consulted only while _bCheckNaN is set.
        /// </summary>
        private static Dictionary<Operator, INaNCheck> s_htNaNChecks;
        /// <summary>
        /// Set by IsResultNaN and cleared by ConstantExpression. It makes the
        /// Before/AfterCheckSubExpression hooks active during the walk.
        /// </summary>
        private bool _bCheckNaN;

        /// <summary>
        /// Result flag of IsResultNaN. It is cleared before the walk and set by
        /// AfterCheckSubExpression when a check reports a failure.
        /// </summary>
        [SuppressMessage(
            "Minor Code Smell",
            "S1450:Private fields only used as local variables in methods should become local variables",
            Justification = "False positive! Method AfterCheckSubExpression sets the flag to true, method IsResultNaN exposes this flag to outside")]
        private bool _bNaN;

        /// <summary>
        /// Fills the static operator tables once, before any instance exists. Dictionary.Add would
        /// throw if a code were registered twice in one table.
        /// </summary>
        static ExpressionTreeEvaluator()
        {
            s_htNaNChecks = new Dictionary<Operator, INaNCheck>();
            // Only DIVINT and DIVDINT get a NaN check. A division registered under another operator
            // code is written out but never flagged by IsResultNaN.
            s_htNaNChecks.Add(Operator.DIVINT, DivistionByZeroCheck.Instance);
            s_htNaNChecks.Add(Operator.DIVDINT, DivistionByZeroCheck.Instance);

            _htInfixBinaryOperators = new Dictionary<Operator, string>();
            _htInfixBinaryOperators.Add(Operator.ADDINT, "+");
            _htInfixBinaryOperators.Add(Operator.SUBINT, "-");
            _htInfixBinaryOperators.Add(Operator.MULTINT, "*");
            _htInfixBinaryOperators.Add(Operator.DIVINT, "/");
            _htInfixBinaryOperators.Add(Operator.MODINT, "MOD");
            _htInfixBinaryOperators.Add(Operator.ANDBOOL, "AND");
            _htInfixBinaryOperators.Add(Operator.ORBOOL, "OR");
            _htInfixBinaryOperators.Add(Operator.XORBOOL, "XOR");
            _htInfixBinaryOperators.Add(Operator.EQINT, "=");
            _htInfixBinaryOperators.Add(Operator.NOTEQINT, "<>");
            _htInfixBinaryOperators.Add(Operator.GEINT, ">=");
            _htInfixBinaryOperators.Add(Operator.GTINT, ">");
            _htInfixBinaryOperators.Add(Operator.LEINT, "<=");
            _htInfixBinaryOperators.Add(Operator.LTINT, "<");
            // The DINT-suffixed codes reuse the same symbols as their INT counterparts, so the
            // text does not reveal which variant was used.
            _htInfixBinaryOperators.Add(Operator.ADDDINT, "+");
            _htInfixBinaryOperators.Add(Operator.SUBDINT, "-");
            _htInfixBinaryOperators.Add(Operator.MULTDINT, "*");
            // Exponentiation under EXPTDINT is written infix as "**", while EXPTDREAL below is
            // written as the prefix function EXPT.
            _htInfixBinaryOperators.Add(Operator.EXPTDINT, "**");
            _htInfixBinaryOperators.Add(Operator.DIVDINT, "/");
            _htInfixBinaryOperators.Add(Operator.LTDINT, "<");
            _htInfixBinaryOperators.Add(Operator.GTDINT, ">");
            _htInfixBinaryOperators.Add(Operator.LEDINT, "<=");
            _htInfixBinaryOperators.Add(Operator.GEDINT, ">=");
            _htInfixBinaryOperators.Add(Operator.EQDINT, "=");
            _htInfixBinaryOperators.Add(Operator.NOTEQDINT, "<>");

            _htPrefixBinaryOperators = new Dictionary<Operator, string>();
            _htPrefixBinaryOperators.Add(Operator.MINADDR, "MIN");
            _htPrefixBinaryOperators.Add(Operator.MAXADDR, "MAX");
            _htPrefixBinaryOperators.Add(Operator.ROLDWORD, "ROL");
            _htPrefixBinaryOperators.Add(Operator.RORDWORD, "ROR");
            _htPrefixBinaryOperators.Add(Operator.SHLDWORD, "SHL");
            _htPrefixBinaryOperators.Add(Operator.SHRDWORD, "SHR");
            _htPrefixBinaryOperators.Add(Operator.EXPTDREAL, "EXPT");
        }

        /// <summary>
        /// ctor to set required data members
        /// </summary>
        /// <param name="gdOnlineApplication">Target object</param>
        /// <param name="expression">Expression tree that has been annotated with online values</param>
        /// <param name="onlineVarRefs">Hashtable holding <see cref="IOnlineVarRef"/>, keys are objects of <see cref="ExpressionTreeAnalyzer.GetKeyOfExpression"/>.
        /// </param>
        /// <param name="ovp">OnlinevarRefProvider required to resolve SubCompoExpressions</param>
        internal ExpressionTreeEvaluator(
            Guid gdOnlineApplication,
            IExpression expression,
            Dictionary<object, IOnlineVarRef> onlineVarRefs,
            IOnlineVarRefProvider2 ovp)
        {
            // The initial value of _onlineVarRefs is overwritten here. The dictionary is not
            // copied, so later changes by the caller are visible to the walk.
            _gdOnlineApplication = gdOnlineApplication;
            _expression = expression;
            _onlineVarRefs = onlineVarRefs;
            _ovp = ovp;
        }

        /// <summary>
        /// resolve the constant expression
        /// </summary>
        internal string ConstantExpression
        {
            get
            {
                // Turning the NaN hooks off means AfterCheckSubExpression never touches _bNaN
                // during a plain text walk.
                _bCheckNaN = false;
                // A fresh buffer per call keeps text from an earlier walk or from IsResultNaN out
                // of the result.
                _sb = new StringBuilder();

                ((IExprement)_expression).AcceptVisitor(this);
                return ConstantExpr;
            }
        }

        /// <summary>
        /// Returns the text of the last walk without walking again, or an empty string when no walk
        /// has run yet.
        /// </summary>
        internal string ConstantExpr
        {
            get
            {
                if (_sb != null)
                {
                    return _sb.ToString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Checks if the result of the expression is NaN
        /// </summary>
        internal bool IsResultNaN()
        {
            // The walk also rebuilds _sb, so ConstantExpr afterwards holds the same text a
            // ConstantExpression call would produce.
            _bCheckNaN = true;
            _bNaN = false;

            _sb = new StringBuilder();
            ((IExprement)_expression).AcceptVisitor(this);
            return _bNaN;
        }

        /// <summary>
        /// return the compiled type of the expression, taken from the expression itself or from its online variable reference
        /// </summary>
        internal ICompiledType GetTypeOfExpression(IExpression expression)
        {
            if (expression == null)
            {
                throw new ArgumentNullException(nameof(expression));
            }

            // The expression's own type takes precedence. The online reference is only consulted
            // when the node carries no type.
            if (expression.Type != null)
            {
                return expression.Type;
            }

            // Same key scheme as AppendValue, so a node with no entry, or whose entry has no typed
            // expression, yields null.
            object objKey = ExpressionTreeAnalyzer.GetKeyOfExpression(_ovp, expression);
            if (_onlineVarRefs.TryGetValue(objKey, out var onlVarRef)
                && onlVarRef.Expression != null
                && onlVarRef.Expression.Type != null)
            {
                return onlVarRef.Expression.Type;
            }

            return null;
        }

        /// <summary>
        /// Writes the online value for one leaf node. If there is no entry for the node's key, or
        /// the entry's state is not Good, nothing is written and the node contributes empty text to
        /// the result.
        /// </summary>
        private void AppendValue(IExpression exp)
        {
            object objKey = ExpressionTreeAnalyzer.GetKeyOfExpression(_ovp, exp);
            if (!_onlineVarRefs.ContainsKey(objKey))
            {
                return;
            }

            IOnlineVarRef onlineVarRef = _onlineVarRefs[objKey];
            if (onlineVarRef.State != VarRefState.Good)
            {
                return;
            }

            object objValue = onlineVarRef.Value;
            string stValue = null;

            // When the declared type is a basic integer, its base type name becomes the prefix and
            // the value is written with ToString. For example, a WORD holding 7 gives "WORD#7" if
            // BaseType prints as the type name.
            if (onlineVarRef.Expression != null && IsBasicInteger(onlineVarRef.Expression.Type))
            {
                _sb.Append(onlineVarRef.Expression.Type.BaseType.ToString() + "#");
            }
            else if (!AppendValueOnlyTypePrefix(objValue))
            {
                if (objValue is long)
                {
                    stValue = AppendValueInt64(onlineVarRef, objValue, stValue);
                }
                else if (objValue is float)
                {
                    float fValue = (float)objValue;
                    _sb.Append("REAL#");
                    // The "R" format with the invariant culture keeps a decimal point and enough
                    // digits to round-trip, so 1.5f becomes "REAL#1.5" whatever the UI culture is.
                    stValue = fValue.ToString("R", CultureInfo.InvariantCulture);
                }
                else if (objValue is double)
                {
                    double dValue = (double)objValue;
                    _sb.Append("LREAL#");
                    stValue = dValue.ToString("R", CultureInfo.InvariantCulture);
                }
                else if (objValue is string)
                {
                    stValue = AppendValueString(onlineVarRef, objValue as string, stValue);
                }
                else if (objValue is DateTime)
                {
                    DateTime dtValue = (DateTime)objValue;
                    stValue = AppendValueDateTime(onlineVarRef, dtValue, stValue);
                }
            }

            // This fallback handles every case above that produced no text, including prefix-only
            // integers, LINT values and unmatched types such as DateTime under T_TIME.
            if (stValue == null)
            {
                stValue = onlineVarRef.Value.ToString();
            }

            _sb.Append(stValue);
        }

        /// <summary>
        /// Writes only the IEC prefix for CLR integer types other than long and reports whether one
        /// matched. A byte is written as BYTE# and a ulong as LWORD#, never as USINT# or ULINT#.
        /// </summary>
        private bool AppendValueOnlyTypePrefix(object objValue)
        {
            if (objValue is sbyte)
            {
                _sb.Append("SINT#");
            }
            else if (objValue is short)
            {
                _sb.Append("INT#");
            }
            else if (objValue is int)
            {
                _sb.Append("DINT#");
            }
            else if (objValue is byte)
            {
                _sb.Append("BYTE#");
            }
            else if (objValue is ushort)
            {
                _sb.Append("UINT#");
            }
            else if (objValue is uint)
            {
                _sb.Append("UDINT#");
            }
            else if (objValue is ulong)
            {
                _sb.Append("LWORD#");
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the formatted literal, or the incoming stValue (null from AppendValue) when
        /// there is no type, for T_TIME, or for other type classes, which leaves the value to the
        /// ToString fallback.
        /// </summary>
        private static string AppendValueDateTime(IOnlineVarRef onlineVarRef, DateTime dtValue, string stValue)
        {
            if (onlineVarRef.Expression != null && onlineVarRef.Expression.Type != null)
            {
                switch (onlineVarRef.Expression.Type.Class)
                {
                    case TypeClass.T_TIME:
                        break;
                    // Fields are not zero-padded, so a month or day below ten is written with a
                    // single digit.
                    case TypeClass.T_DATE:
                        stValue = string.Format("DATE#{0}-{1}-{2}", dtValue.Year, dtValue.Month, dtValue.Day);
                        break;
                    case TypeClass.T_DT:
                        stValue = string.Format(
                            "DT#{0}-{1}-{2}-{3}:{4}:{5}",
                            dtValue.Year,
                            dtValue.Month,
                            dtValue.Day,
                            dtValue.Hour,
                            dtValue.Minute,
                            dtValue.Second);
                        break;
                    case TypeClass.T_TOD:
                        // The milliseconds are padded to three digits. For example, 10:05:03.007
                        // becomes "TOD#10:5:3.007".
                        stValue = string.Format(
                            "TOD#{0}:{1}:{2}.{3:000}",
                            dtValue.Hour,
                            dtValue.Minute,
                            dtValue.Second,
                            dtValue.Millisecond);
                        break;
                }
            }

            return stValue;
        }

        /// <summary>
        /// The third parameter is returned unchanged when no type is known; AppendValue passes
        /// null, so the raw string then comes out through the ToString fallback.
        /// </summary>
        private string AppendValueString(IOnlineVarRef onlineVarRef, string stValue, string stValueLeftOfEqualSign)
        {
            if (onlineVarRef.Expression != null && onlineVarRef.Expression.Type != null)
            {
                switch (onlineVarRef.Expression.Type.Class)
                {
                    case TypeClass.T_STRING:
                        // The QuotingHelper flag selects the WSTRING quoting rules (true) over the
                        // STRING rules (false).
                        stValueLeftOfEqualSign = new QuotingHelper(false).QuoteLiteral(stValue);
                        break;

                    case TypeClass.T_WSTRING:
                        stValueLeftOfEqualSign = new QuotingHelper(true).QuoteLiteral(stValue);
                        break;

                    case TypeClass.T_ENUM:
                        // Enumeration values arrive as strings and are turned into a qualified
                        // name, with the raw string used if any lookup step fails.
                        stValueLeftOfEqualSign = GetQualifiedEnumerationValue(
                            stValue,
                            onlineVarRef.Expression.Type);
                        break;

                    default:
                        stValueLeftOfEqualSign = stValue;
                        break;
                }
            }

            return stValueLeftOfEqualSign;
        }

        /// <summary>
        /// TIME values are written in milliseconds without a LINT prefix; 1500 gives "TIME#1500ms".
        /// Any other long gets "LINT#" and returns null so that AppendValue writes the digits.
        /// </summary>
        private string AppendValueInt64(IOnlineVarRef onlineVarRef, object objValue, string stValue)
        {
            if (onlineVarRef.Expression != null
                && onlineVarRef.Expression.Type != null
                && onlineVarRef.Expression.Type.Class == TypeClass.T_TIME)
            {
                stValue = string.Format("TIME#{0}ms", Convert.ToInt64(objValue));
            }

            if (stValue == null)
            {
                _sb.Append("LINT#");
            }

            return stValue;
        }

        /// <summary>
        /// Scans the text to the end and keeps the last identifier token, so a value made of
        /// several identifiers reduces to its final one. With no identifier the input is returned
        /// as it is.
        /// </summary>
        private static string GetEnumComponent(string value)
        {
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(value, false, false, false, false);
            IToken token = null;
            TokenType type;
            do
            {
                type = scanner.GetNext(out IToken nextToken);

                if (type == TokenType.Ident)
                {
                    token = nextToken;
                }
            }
            while (type != TokenType.EndOfFile);

            if (token == null)
            {
                return value;
            }

            return scanner.GetIdentifier(token);
        }

        /// <summary>
        /// Builds "namespace.TypeName.Member", or "TypeName.Member" when the library table gives no
        /// namespace. A non-enum type, a missing compile context or a missing signature returns the
        /// value unqualified.
        /// </summary>
        private string GetQualifiedEnumerationValue(string value, ICompiledType type)
        {
            if (!(type is IEnumType2 enumType))
            {
                return value;
            }

            ICompileContext scope = APEnvironment.LanguageModelMgr.GetCompileContext(_gdOnlineApplication);
            if (scope == null)
            {
                return value;
            }

            ISignature signature = scope.GetSignatureById(enumType.SignatureId);
            if (signature == null)
            {
                return value;
            }

            _IPreCompileContext ipc = (_IPreCompileContext)APEnvironment.LanguageModelMgr.GetPrecompileContext(_gdOnlineApplication);
            // The namespace prefix is resolved from the library table for the library that
            // declares the enumeration.
            string prefix = ipc._GetLibraryTable(_gdOnlineApplication).GetLocalLibraryNamespaceRecursiveExt(ipc, signature.LibraryPath);
            string enumerationValue = signature.OrgName + "." + GetEnumComponent(value);
            return !string.IsNullOrEmpty(prefix) ? prefix + "." + enumerationValue : enumerationValue;
        }

        /// <summary>
        /// Both IsInteger and one of these twelve classes must hold. Other integer-like classes
        /// fall through to the CLR-type-based prefixes in AppendValue.
        /// </summary>
        private bool IsBasicInteger(ICompiledType type)
        {
            return type != null && type.IsInteger && (type.Class == TypeClass.T_SINT
                                                      || type.Class == TypeClass.T_INT
                                                      || type.Class == TypeClass.T_DINT
                                                      || type.Class == TypeClass.T_LINT
                                                      || type.Class == TypeClass.T_USINT
                                                      || type.Class == TypeClass.T_UINT
                                                      || type.Class == TypeClass.T_UDINT
                                                      || type.Class == TypeClass.T_ULINT
                                                      || type.Class == TypeClass.T_BYTE
                                                      || type.Class == TypeClass.T_WORD
                                                      || type.Class == TypeClass.T_DWORD
                                                      || type.Class == TypeClass.T_LWORD);
        }

        /// <summary>
        /// Calls the factory can rebuild are written as its constant text. Any other call is
        /// treated as a leaf, and its online result is written as a value.
        /// </summary>
        public override void visit(ICallExpression call)
        {
            StandardLibCall slCall
                = StandardLibCallFactory.Instance.GetCall(call, _gdOnlineApplication, _onlineVarRefs);
            if (slCall != null)
            {
                _sb.Append(slCall.ConstantExpression);
            }
            else
            {
                this.AppendValue(call);
            }
        }

        #region non-const-Expression

        /// <summary>
        /// Each operator is wrapped in an outer pair of parentheses, so nesting keeps evaluation
        /// order without any precedence rules. A code missing from _htOperandCount writes only
        /// "()".
        /// </summary>
        public override void visit(IOperatorExpression op)
        {
            _sb.Append("(");

            if (_htOperandCount.ContainsKey(op.Code))
            {
                switch (_htOperandCount[op.Code])
                {
                    case 1:
                        // Unary operators and the three-operand and default cases write the
                        // operator code's text as a function name, for example "(CODE(x))".
                        _sb.Append(op.Code).Append("(");
                        ((IExprement)op.Operands[0]).AcceptVisitor(this);
                        _sb.Append(")");
                        break;
                    case 2:
                    {
                        // binary operator
                        if (_htInfixBinaryOperators.ContainsKey(op.Code))
                        {
                            ((IExprement)op.Operands[0]).AcceptVisitor(this);

                            _sb.Append(" ");
                            _sb.Append(_htInfixBinaryOperators[op.Code]);
                            _sb.Append(" ");

                            // The NaN hooks wrap only the second operand of infix operators, so a
                            // check registered for operand 0 or on a prefix operator never runs.
                            BeforeCheckSubExpression(op.Code, 1);

                            ((IExprement)op.Operands[1]).AcceptVisitor(this);

                            AfterCheckSubExpression(op.Code, 1);
                        }
                        else
                        {
                            _sb.Append(_htPrefixBinaryOperators[op.Code]);

                            _sb.Append("(");
                            ((IExprement)op.Operands[0]).AcceptVisitor(this);
                            _sb.Append(",");
                            ((IExprement)op.Operands[1]).AcceptVisitor(this);
                            _sb.Append(")");
                        }

                        break;
                    }

                    case 3:
                        _sb.Append(op.Code).Append("(");

                        ((IExprement)op.Operands[0]).AcceptVisitor(this);
                        _sb.Append(",");
                        ((IExprement)op.Operands[1]).AcceptVisitor(this);
                        _sb.Append(",");
                        ((IExprement)op.Operands[2]).AcceptVisitor(this);

                        _sb.Append(")");
                        break;

                    // Covers every other operand count, including zero and more than three, and
                    // writes the operands as a comma-separated argument list.
                    default:
                        _sb.Append(op.Code).Append("(");
                        for (int i = 0; i < op.Operands.Length; i++)
                        {
                            if (i > 0)
                            {
                                _sb.Append(",");
                            }

                            ((IExprement)op.Operands[i]).AcceptVisitor(this);
                        }

                        _sb.Append(")");

                        break;
                }
            }

            _sb.Append(")");
        }

        public override void visit(IConversionExpression conv)
        {
            // A conversion to the same type adds no text. Otherwise names such as INT and REAL
            // build a call like "INT_TO_REAL(x)".
            if (conv.From == conv.To)
            {
                ((IExprement)conv.Exp).AcceptVisitor(this);
            }
            else
            {
                _sb.Append(
                    string.Format(
                        "{0}_TO_{1}(",
                        Utilities.GetTypeNameForConversionFunction(conv.From),
                        Utilities.GetTypeNameForConversionFunction(conv.To)));
                ((IExprement)conv.Exp).AcceptVisitor(this);
                _sb.Append(")");
            }
        }

        #endregion non-const-Expression

        #region const-Expression

        public override void visit(ILiteralExpression literal)
        {
            this.AppendValue(literal);
        }

        public override void visit(IIndexAccessExpression indexaccess)
        {
            this.AppendValue(indexaccess);
        }

        public override void visit(ICompoAccessExpression compo)
        {
            this.AppendValue(compo);
        }

        public override void visit(IGlobalScopeExpression globexp)
        {
            this.AppendValue(globexp);
        }

        public override void visit(IVariableExpression variable)
        {
            this.AppendValue(variable);
        }

        public override void visit(IAddressExpression address)
        {
            this.AppendValue(address);
        }

        public override void visit(IDeRefAccessExpression deref)
        {
            this.AppendValue(deref);
        }

        #endregion const-Expression

        #region NaN

        /// <summary>
        /// Only runs while IsResultNaN is walking and only when the check for this operator targets
        /// the given operand index. The check receives this evaluator before that operand is
        /// visited.
        /// </summary>
        private void BeforeCheckSubExpression(Operator op, int iWhichOperandToCheck)
        {
            if (!_bCheckNaN)
            {
                return;
            }

            if (!s_htNaNChecks.TryGetValue(op, out var nanCheck) || nanCheck.WhichOperandToCheck != iWhichOperandToCheck)
            {
                return;
            }

            nanCheck.BeforeCheckSubExpression(this);
        }

        /// <summary>
        /// Mirrors BeforeCheckSubExpression. A false return from the check's
        /// AfterCheckSubExpression sets _bNaN, and later operators never clear it.
        /// </summary>
        private void AfterCheckSubExpression(Operator op, int iWhichOperandToCheck)
        {
            if (!_bCheckNaN)
            {
                return;
            }

            if (!s_htNaNChecks.TryGetValue(op, out var nanCheck) || nanCheck.WhichOperandToCheck != iWhichOperandToCheck
                || nanCheck.AfterCheckSubExpression())
            {
                return;
            }

            _bNaN = true;
        }

        #endregion NaN

        /// <summary>
        /// Typifies text such as the output of ConstantExpr in the application's context and
        /// evaluates it as a literal against a newly created global scope.
        /// </summary>
        internal ILiteralValue GetLiteralValue(string stConstantExpr)
        {
            var expTypifier2 = (IExpressionTypifier2)APEnvironment.LanguageModelMgr.CreateTypifier(_gdOnlineApplication, -1, false, false);
            IExpression varExp = OnlineExpressionInterpreter.TypifyExpression(stConstantExpr, expTypifier2, out OnlineExpressionException oex);
            IScope scope = APEnvironment.LanguageModelMgr.GetCompileContext(_gdOnlineApplication)
                .CreateGlobalIScope();
            return varExp.Literal(scope);
        }
    }
}
