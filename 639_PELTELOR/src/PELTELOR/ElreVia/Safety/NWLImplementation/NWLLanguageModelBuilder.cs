using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Safety.NWLObject;
using static _3S.ElreVia.SafetyEditor.APEnvironment;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
    class NWLLanguageModelBuilder : INWLLanguageModelBuilder2, INWLLanguageModelBuilder
    {
        #region Constructor

        internal NWLLanguageModelBuilder(ILanguageModelBuilder5 builder)
        {
            if (builder == null)
                throw new ArgumentNullException("builder");
            _builder = builder;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Position of the current item
        /// </summary>
        private IExprementPosition CurrentPosition
        {
            get { return _currentPosition; }
        }
        #endregion

        #region INWLLanguageModelBuilder Members

        /// <summary>
        /// Current function block
        /// </summary>
        public INWLItem CurrentItem
        {
            get { return _currentItem; }
            set
            {
                if(value != _currentItem)
                {
                    // The position is recreated only when the item actually changes, so a position
                    // set through CreateExprementPosition survives re-assigning the same item.
                    _currentItem = value;
                    // A null item also clears the position; methods that dereference
                    // CurrentPosition then throw.
                    _currentPosition = _currentItem != null ? _builder.CreateExprementPosition(_currentItem.Id) : null;
                }
            }
        }

        /// <summary>
        /// Parses a snippet of interface text
        /// </summary>
        /// <param name="snippet">Snippet of interface text</param>
        /// <returns>Instance of sequence statement or null if parsing failed</returns>
        public ISequenceStatement ParseInterfaceSnippet(string snippet)
        {
            var retVal = _builder.ParseInterfaceSnippet(snippet, true);
            return retVal;

        }

        /// <summary>
        /// Parses a snippet of ST code
        /// </summary>
        /// <param name="snippet">Snippet of st code</param>
        /// <returns>Instance of sequence statement or null if parsing failed</returns>
        public ISequenceStatement2 ParseSTSnippet(string snippet)
        {
            var retVal = _builder.ParseSTSnippet(snippet, true);
            return retVal;

        }

        /// <summary>
		/// Creates an operator expression
		/// </summary>
		/// <param name="op">Type of operator, i.e. OR or AND</param>
		/// <param name="expOperands">List of operands</param>
		/// <returns>Built expression</returns>
		public IOperatorExpression CreateOperatorExpression(Operator op, List<IExpression> expOperands)
        {
            IOperatorExpression exp = _builder.CreateOperatorExpression(_currentPosition, op, expOperands);
            return exp;
        }


        /// <summary>
        /// Creates a conversion expression
        /// </summary>
        /// <param name="stFrom">Type of expression</param>
        /// <param name="stTo">Type, to which the expression should be converted</param>
        /// <param name="exp">Expression to be converted</param>
        public IConversionExpression CreateConversionExpression(string stFrom, string stTo, IExpression exp)
        {
            var typeFrom = _builder.ParseType(stFrom);
            var typeTo = _builder.ParseType(stTo);
            if (typeFrom != null && typeTo != null)
                return _builder.CreateConversionExpression(_currentPosition, typeFrom.Class, typeTo.Class, exp);
            return null;
        }

        /// <summary>
        /// Creates an expression
        /// </summary>
        /// <param name="text">Expression's text</param>
        /// <returns>Built expression or null if failed</returns>
        public IExpression CreateExpression(string text)
        {
            if (text == null)
                return null;

            bool greaterEqual3_5_6_0 = CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0);
            if (greaterEqual3_5_6_0)
            {
                // Newer compilers take the position as a "{p n}" prefix in the text itself, so the
                // position argument is passed as null. CurrentPosition must be set here, otherwise
                // this throws.
                text = string.Format("{{p {0}}}{1}", CurrentPosition.Position, text);
                string strErrors;
                // Unlike the older branch, an error expression is returned as is and strErrors is
                // discarded.
                IExpression exp = this._builder.ParseExpression(null, text, true, true, out strErrors);
                return exp;
            }
            else
            {
                var exp = _builder.ParseExpression(_currentPosition, text, true);
                // Older compilers signal failure with an error expression, which is mapped to null
                // so callers see one failure value.
                return exp is IErrorExpression ? null : exp;
            }
        }

        public IExpression CreateExpression(string stText, string stAlternativeText)
        {
            if (stText == null)
                return null;

            IExpression exp;
            string posText = string.Empty;
            // With no current position the prefix stays empty and the text is parsed unannotated.
            if (_currentPosition != null)
            {
                // The position prefix packs Position and PositionOffset into one long, so the
                // parser sees the exact column; the single-text overload above uses only Position.
                long p = PositionHelper.CombinePosition(_currentPosition.Position, _currentPosition.PositionOffset);
                posText = string.Format("{{p {0}}}", p);
            }
            exp = _builder.ParseExpression(_currentPosition, posText + stText, true);
            // The alternative text is tried only when the first parse yields an error expression;
            // an empty or null alternative keeps the error expression as the result.
            if (exp is IErrorExpression && !string.IsNullOrEmpty(stAlternativeText))
                exp = _builder.ParseExpression(_currentPosition, posText + stAlternativeText, true);
            return exp;
        }

        /// <summary>
        /// Creates a variable expression
        /// </summary>
        /// <param name="text">Text of the variable</param>
        /// <returns>Built expression or null if failed</returns>
        public IExpression CreateVariableExpression(string text)
        {
            if (text == null)
                return null;

            IExpression exp = _builder.CreateVariableExpression(CurrentPosition, text);

            return exp;
        }

        /// <summary>
        /// Creates a compo access expression
        /// </summary>
        /// <param name="name">Name of function block instance</param>
        /// <param name="member">Member, i.e. output of function block</param>
        /// <returns>Built expression or null if failed</returns>
        public IExpression CreateCompoAccessExpression(string name, string member)
        {
            if (name == null || member == null)
                return null;

            // The instance name is parsed as a full expression because it may be a variable or a
            // constant reference.
            IExpression expVarOrConstRef = _builder.ParseExpression(name, true);
            IVariableExpression2 expVar = _builder.CreateVariableExpression(CurrentPosition, member);
            IExpression exp = _builder.CreateCompoAccessExpression(CurrentPosition, expVarOrConstRef, expVar);

            return exp;
        }

        /// <summary>
		/// Creates a negated expression
		/// </summary>
		/// <param name="expression">Some expression to be negated</param>
		/// <returns>Built expression</returns>
		public IOperatorExpression CreateNegatedExpression(IExpression expression)
        {
            if (expression == null) return null;
            IOperatorExpression expNegated;
            expNegated = _builder.CreateOperatorExpression(CurrentPosition, Operator.LogNeg, expression);
            return expNegated;
        }


        /// <summary>
        /// Creates an assignment expression
        /// </summary>
        /// <param name="lhs">Left-hand side of assignment</param>
        /// <param name="rhs">Right-hand side of the assignment</param>
        /// <returns>Built assignment expression</returns>
        public IAssignmentExpression CreateAssignmentExpression(IExpression lhs, IExpression rhs, bool outputAssignment)
        {
            Operator op = outputAssignment ? Operator.Output : Operator.NormalAssign;
            IAssignmentExpression asg = _builder.CreateAssignmentExpression(CurrentPosition, lhs, rhs, op);
            return asg;
        }

        /// <summary>
        /// Creates a ST error pragma statement from a text pattern
        /// Text pattern follows the standard string.Format syntax
        /// </summary>
        /// <param name="pattern">Text pattern</param>
        /// <param name="args">Arguments controlling the pattern</param>
        public IStatement CreateErrorStatement(string pattern, params object[] args)
        {
            // Pattern and args follow string.Format rules, so literal braces in the pattern must
            // be doubled.
            string strText = string.Format(pattern, args);
            strText = strText.Replace("'", "$'");
            string strStatement = string.Format("error '{0}'", strText);
            IStatement preprocStmnt = _builder.CreatePragmaStatement2(CurrentPosition, strStatement);
            return preprocStmnt;
        }

        /// <summary>
        /// Creates a ST warning pragma statement from a text pattern
        /// Text pattern follows the standard string.Format syntax
        /// </summary>
        /// <param name="pattern">Text pattern</param>
        /// <param name="args">Arguments controlling the pattern</param>
        public IStatement CreateWarningStatement(string pattern, params object[] args)
        {
            string strText = string.Format(pattern, args);
            strText = strText.Replace("'", "$'");
            string strStatement = string.Format("warning '{0}'", strText);
            IStatement preprocStmnt = _builder.CreatePragmaStatement2(CurrentPosition, strStatement);
            return preprocStmnt;
        }

        /// <summary>
        /// Creates a pragma attribute statement from a attribute name and attribute value
        /// </summary>
        /// <param name="attributeName">Attribute name</param>
        /// <param name="attributeValue">Attribute value</param>
        public IPragmaStatement CreatePragmaAttributeStatement(string attributeName, string attributeValue)
        {
            IPragmaStatement pragmaStmnt = _builder.CreatePragmaAttributeStatement(CurrentPosition, attributeName, attributeValue);
            return pragmaStmnt;
        }

        /// <summary>
        /// Creates an assignment statement
        /// </summary>
        /// <param name="lhs">Left-hand side of assignment</param>
        /// <param name="rhs">Right-hand side of assignment</param>
        /// <param name="flags">Flags of function block</param>
        /// <returns>Built statement</returns>
        public IStatement CreateAssignmentStatement(IExpression lhs, IExpression rhs, IFlags2 flags, bool noBp)
        {
            Operator op;
            // Reset takes precedence over Set2 when both flags are set. flags must not be null.
            if (flags.Reset)
                op = Operator.Reset;
            else if (flags.Set2)
                op = Operator.Set;
            else
                op = Operator.NormalAssign;

            var exp = _builder.CreateAssignmentExpression(CurrentPosition, lhs, rhs, op);
            var statement = _builder.CreateExpressionStatement(exp);
            if(noBp)
            {
                var notbp = _builder.CreatePragmaStatement2(CurrentPosition, "nobp");
                var bp = _builder.CreatePragmaStatement2(CurrentPosition, "bp");
                var seq = _builder.CreateSequenceStatement(CurrentPosition);
                seq.AddStatement(notbp);
                seq.AddStatement(statement);
                seq.AddStatement(bp);
                return seq;
            }
            
            return statement;
        }

        public ILabelStatement CreateLabelStatement(string label)
        {
            return _builder.CreateLabelStatement(this.CurrentPosition, label);
        }

        /// <summary>
		/// Creates an IF-Statement
		/// </summary>
		/// <param name="condition">Some condition, i.e. TRUE or x</param>
		/// <param name="thenBlock">Statements being executed if condition is TRUE</param>
		/// <returns>Built if statement</returns>
		public IIfStatement CreateIfStatement(IExpression condition, IStatement thenBlock)
        {
            ISequenceStatement2 seqThen = _builder.CreateSequenceStatement(_currentPosition);
            seqThen.AddStatement(thenBlock);

            IIfStatement iifStmnt = _builder.CreateIfStatement(_currentPosition, condition, seqThen);
            return iifStmnt;
        }

        /// <summary>
        /// Creates an IF-Statement
        /// </summary>
        /// <param name="expCondition">Some condition, i.e. TRUE or x</param>
        /// <param name="elseBlock">Statements being executed if condition is FALSE</param>
        /// <returns>Built if statement</returns>
        public IIfStatement CreateIfStatement(IExpression expCondition, IStatement thenBlock, IStatement elseBlock)
        {
            ISequenceStatement2 seqThen = _builder.CreateSequenceStatement(_currentPosition);
            seqThen.AddStatement(thenBlock);


            ISequenceStatement2 seqElse = _builder.CreateSequenceStatement(_currentPosition);
            seqElse.AddStatement(elseBlock);

            IIfStatement iifStmnt = _builder.CreateIfStatement(_currentPosition, expCondition, seqThen, seqElse);
            return iifStmnt;
        }

        /// <summary>
        /// Creates an IF-Statement
        /// </summary>
        /// <param name="expCondition">Some condition, i.e. TRUE or x</param>
        /// <param name="seqThen">Statements being executed if condition is TRUE</param>
        /// <returns>Built if statement</returns>
        public IIfStatement CreateIfStatement(IExpression expCondition, ISequenceStatement2 seqThen)
        {
            IIfStatement iifStmnt = _builder.CreateIfStatement(_currentPosition, expCondition, seqThen);
            return iifStmnt;
        }

        /// <summary>
        /// Creates an IF-Statement
        /// </summary>
        /// <param name="expCondition">Some condition, i.e. TRUE or x</param>
        /// <param name="seqThen">Statements being executed if condition is TRUE</param>
        /// <param name="seqElse">Statements being executed id condition is FALSE</param>
        /// <returns>Built if statement</returns>
        public IIfStatement CreateIfStatement(IExpression expCondition, ISequenceStatement2 seqThen, ISequenceStatement2 seqElse)
        {
            IIfStatement iifStmnt = _builder.CreateIfStatement(_currentPosition, expCondition, seqThen, seqElse);
            return iifStmnt;
        }

        /// <summary>
        /// Creates an IF statement with ELSIF branches
        /// </summary>
        /// <param name="exprConditions">List of various conditions</param>
        /// <param name="seqThens">List of condition blocks, i.e. [TRUE -> ..., FALSE ->...,TRUE -> ...]</param>
        /// <param name="seqElse">Block to be executed if no condition fits, i.e. ELSE</param>
        /// <returns>Built if statement with ELSIF</returns>
        public IIfStatement CreateIfStatement(IList<IExpression> exprConditions, IList<ISequenceStatement2> seqThens, ISequenceStatement2 seqElse)
        {
            // Conditions and THEN blocks are paired by index, so the counts must match.
            if (exprConditions.Count != seqThens.Count)
                throw new Exception("Unbalanced count of conditions and THEN-blocks");

            // Builds the ELSIF chain from the last condition backwards: each IF becomes the ELSE
            // of the one before it. With two conditions c0, c1 and else E the result is IF c0 THEN
            // t0 ELSE (IF c1 THEN t1 ELSE E).
            IStatement currStatement = seqElse;
            for (int i = exprConditions.Count - 1; i >= 0; --i)
            {
                IExpression expCondition = exprConditions[i];
                ISequenceStatement2 seqThen = seqThens[i];

                if (expCondition == null)
                    throw new ArgumentNullException("exprCondition");
                if (seqThen == null)
                    throw new ArgumentNullException("seqThens");

                // Each nested IF is wrapped in a sequence because the else branch must be a
                // sequence statement.
                ISequenceStatement2 seqElse2 = _builder.CreateSequenceStatement(_currentPosition);
                seqElse2.AddStatement(currStatement);
                currStatement = _builder.CreateIfStatement(_currentPosition, expCondition, seqThen, seqElse2);
            }

            // With empty lists no IF is built, currStatement stays seqElse and the cast gives
            // null.
            IIfStatement iifStmnt = currStatement as IIfStatement;
            return iifStmnt;
        }

        /// <summary>
        /// Creates a variable declaration list statement
        /// </summary>
        /// <param name="variables">Variables</param>
        public IVariableDeclarationListStatement CreateImplicitVariableDeclarations(IEnumerable<IImplicitVariable> variables, string action)
        {
            var seqDeclStmnt = _builder.CreateSequenceStatement(_currentPosition);

            // The action attribute comes first so it precedes all declarations in the list.
            if(!string.IsNullOrEmpty(action))
            {
                var action_pragma = _builder.CreatePragmaAttributeStatement(CurrentPosition, "action", action);
                seqDeclStmnt.AddStatement(action_pragma);
            }

            foreach (var v in variables)
            {
                if (v.Attributes != null)
                {
                    foreach (var a in v.Attributes)
                    {
                        var pragmaAttr = _builder.CreatePragmaAttributeStatement(_currentPosition, a.Name, a.Value);
                        seqDeclStmnt.AddStatement(pragmaAttr);
                    }
                }


                ICompiledType iopin_ctyp;
                if (v.Type != null)
                {
                    // Variables without a type get the __LAZY type so their type can be settled
                    // later.
                    iopin_ctyp = _builder.ParseType(v.Type, false);
                }
                else
                {
                    iopin_ctyp = _builder.ParseType("__LAZY", false);
                }

                var stmnt_iopin = _builder.CreateVariableDeclarationStatement(_currentPosition, v.Name, iopin_ctyp, null, null);
                seqDeclStmnt.AddStatement(stmnt_iopin);
            }

            // All implicit variables are declared in one output variable block.
            var stmnt = _builder.CreateVariableDeclarationListStatement(_currentPosition, VarFlag.Out, seqDeclStmnt);
            return stmnt;
        }

        public ISequenceStatement CreateSequenceStatement()
        {
            var seq = _builder.CreateSequenceStatement(CurrentPosition);
            return seq;
        }

        public ICallExpression2 CreateCallExpression(IExpression target, bool negate, string callee,
                                                     List<IAssignmentExpression> inputAssignments, List<IAssignmentExpression> outputAssignments)
        {
            // A null input list is replaced by an empty one.
            if (inputAssignments == null)
                inputAssignments = new List<IAssignmentExpression>();

            // Output assignments are copied into a new list so the list passed by the caller is
            // not handed to the builder.
            List<IAssignmentExpression> expOutputAssignments = new List<IAssignmentExpression>();
            if (outputAssignments != null)
            {
                foreach (var assignment in outputAssignments)
                {
                    expOutputAssignments.Add(assignment);
                }
            }

            // The callee is prefixed with the current position so the parsed callee carries it;
            // CurrentPosition must be set.
            string calleeExpStr = "{p " + CurrentPosition.Position.ToString() + "}" + callee;
            var calleXp = _builder.ParseExpression(calleeExpStr, true);
            var callExp = _builder.CreateCallExpression(CurrentPosition, calleXp, null, null, inputAssignments, expOutputAssignments);
            return callExp;
        }

        public IStatement CreateCallStatement(ICallExpression callExpression)
        {
            var wrapper = this._builder.CreateSequenceStatement(CurrentPosition);
            var exp = _builder.CreateExpressionStatement(callExpression);
            wrapper.AddStatement(exp);
            var statement = wrapper;

            return statement;
        }

        /// <summary>
        /// Creates a type assertion statement
        /// </summary>
        /// <param name="instance">Instance expression</param>
        /// <param name="name">Type name</param>
        /// <param name="qualifiedActionName">true, if name is an qualified action name; false, if it is a type name</param>
        public IStatement CreateTypeAssertionStatement(string instance, string name, bool qualifiedActionName)
        {
            string typeName;
            if (qualifiedActionName)
            {
                // For a qualified action name the part after the last dot is dropped to get the
                // owning type, e.g. A.B.Act gives A.B; a name without a dot is used whole.
                int last = name.LastIndexOf('.');
                if (last >= 0)
                    typeName = name.Substring(0, last);
                else
                    typeName = name;
            }
            else
            {
                typeName = name;
            }

            string strErrorText = string.Format(Strings.NWLErrNotAnInstanceOf, instance, typeName);
            strErrorText = strErrorText.Replace("$'", "'");

            var expInstance = _builder.ParseExpression(instance, true);
            var typeKeyword = _builder.ParseType(typeName, false);
            var varRef = _builder.CreateVariableReference(CurrentPosition, expInstance);
            var hasTypeExpression = _builder.CreateHasTypeExpression(CurrentPosition, varRef, typeKeyword);
            var stmnt = _builder.CreatePragmaAssertion(CurrentPosition, hasTypeExpression, strErrorText);
            return stmnt;
        }

        public IStatement CreateNotIsEnumTypeAssertionStatement(string instance, string error)
        {
            string assertion = string.Format("assert(NOT isenumtype({0}), '{1}')", instance, error);
            IStatement preprocStmnt = _builder.CreatePragmaStatement2(CurrentPosition, assertion);
            return preprocStmnt;
        }

        public IReturnStatement CreateReturnStatement(IExpression condition)
        {
            IReturnStatement retStmnt = _builder.CreateReturnStatement(_currentPosition, condition);
            return retStmnt;
        }

        public IJumpStatement CreateJumpStatement(IExpression condition, string label)
        {
            IJumpStatement jumpStmnt = _builder.CreateJumpStatement(_currentPosition, condition, label);
            return jumpStmnt;
        }

        public IExpressionStatement CreateExpressionStatement(IExpression expInner)
        {
            IExpressionStatement stmnt = _builder.CreateExpressionStatement(expInner);
            return stmnt;
        }

        public IBaseExpression CreateSuperExpression()
        {
            IBaseExpression s = _builder.CreateSuperExpression(CurrentPosition);
            return s;
        }

        public IThisExpression CreateThisExpression()
        {
            IThisExpression t = _builder.CreateThisExpression(CurrentPosition);
            return t;
        }

        /// <summary>
        /// Creates explement position from given position
        /// </summary>
        /// <param name="position">position</param>
        /// <returns>explement position</returns>
        public IExprementPosition CreateExprementPosition(long position)
        {
            // -1 clears the current position instead of creating one.
            if (position == -1)
                _currentPosition = null;
            else
                _currentPosition = _builder.CreateExprementPosition(position);

            return _currentPosition;
        }

        #endregion

        #region Data

        private Core.LanguageModel.ILanguageModelBuilder5 _builder;
        private INWLItem _currentItem;
        private IExprementPosition _currentPosition;

        #endregion
    }
}
