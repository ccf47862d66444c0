using PELTELOR.ElreVia.Core.LanguageModel;
using System;
using System.Collections.Generic;
using System.Text;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// Holds one wrapped builder plus the current item and its position; nearly every method
    /// forwards to the wrapped builder, passing the current position wherever the wrapped call
    /// takes one.
    /// </summary>
    internal class NWLLanguageModelBuilder : INWLLanguageModelBuilder2, INWLLanguageModelBuilder, INWLLanguageModelBuilder3
    {
        /// <summary>
        /// Assigned once in the constructor, which rejects null, so it is non-null for the object's
        /// lifetime.
        /// </summary>
        private ILanguageModelBuilder5 _builder = null;
        /// <summary>
        /// Kept in step with _currentPosition by the CurrentItem setter, but
        /// CreateExprementPosition can replace the position without touching this field.
        /// </summary>
        private INWLItem _currentItem;
        private IExprementPosition _currentPosition;

        internal NWLLanguageModelBuilder(ILanguageModelBuilder5 builder)
        {
            if (builder == null)
                throw new ArgumentNullException("builder");
            _builder = builder;
        }

        /// <summary>
        /// Reads the same field as _currentPosition, so methods using either name see the same
        /// value.
        /// </summary>
        private IExprementPosition CurrentPosition
        {
            get { return _currentPosition; }
        }

        public INWLItem CurrentItem
        {
            get { return _currentItem; }
            set 
            {
                // The position is rebuilt only when a different item reference is assigned;
                // reassigning the same item keeps whatever position is current, including one set
                // through CreateExprementPosition.
                if (value != _currentItem)
                {
                    _currentItem = value;
                    // A null item clears the position; otherwise a new position is created from
                    // the item's Id.
                    _currentPosition = _currentItem == null ? null : _builder.CreateExprementPosition(_currentItem.Id);
                }
            }
        }

        public ISequenceStatement ParseInterfaceSnippet(string snippet)
        {
            return _builder.ParseInterfaceSnippet(snippet, true);
        }

        public ISequenceStatement2 ParseSTSnippet(string snippet)
        {
            return _builder.ParseSTSnippet(snippet, true);
        }

        public IOperatorExpression CreateOperatorExpression(Operator op, List<IExpression> expOperands)
        {
            return _builder.CreateOperatorExpression(_currentPosition, op, expOperands);
        }

        /// <summary>
        /// Both type names are parsed first; if either fails to parse, null is returned and no
        /// conversion is built. Otherwise the conversion is built from the Class of each compiled
        /// type.
        /// </summary>
        public IConversionExpression CreateConversionExpression(string stFrom, string stTo, IExpression exp)
        {
            ICompiledType typeFrom = _builder.ParseType(stFrom);
            ICompiledType typeTo = _builder.ParseType(stTo);
            if (typeFrom != null && typeTo != null)
            {
                return _builder.CreateConversionExpression(_currentPosition, typeFrom.Class, typeTo.Class, exp);
            }
            return null;
        }

        public IExpression CreateExpression(string text)
        {
            if (text == null)
                return null;
            // The doubled braces are format escapes for literal braces: Position 42 and text "a+b"
            // give "{p 42}a+b". This reads CurrentPosition.Position, so a current position must be
            // set, otherwise a NullReferenceException is thrown.
            text = string.Format("{{p {0}}}{1}", CurrentPosition.Position, text);
            string stErrorText;
            // The parser's error text is received but not returned; a failed parse is visible only
            // through the returned expression.
            return _builder.ParseExpression(null, text, true, true, out stErrorText);
        }

        public IExpression CreateExpression(string stText, string stAlternativeText)
        {
            if (stText == null)
                return null;
            // Unlike the one-argument overload, this works with no current position: the prefix
            // stays empty and the text is parsed unmarked.
            IExpression exprResult;
            string posText = string.Empty;
            if (_currentPosition != null)
            {
                // The marker uses the position combined with its offset, not the bare Position
                // used by the other overload.
                long globalPos = Utilities.PositionHelper.CombinePosition(_currentPosition.Position, _currentPosition.PositionOffset);
                posText = string.Format("{{p {0}}}", globalPos);
            }
            exprResult = _builder.ParseExpression(_currentPosition, posText + stText, true);
            // The alternative text is tried only when the first parse yields an IErrorExpression
            // and an alternative was supplied; if that parse also fails, its error result is
            // returned.
            if (exprResult is IErrorExpression)
            {
                //second try with the optional text
                if (!string.IsNullOrEmpty(stAlternativeText))
                    exprResult = _builder.ParseExpression(_currentPosition, posText + stAlternativeText, true);
            }
            return exprResult;
        }

        public IExpression CreateVariableExpression(string text)
        {
            if (text == null)
                return null;
            return _builder.CreateVariableExpression(CurrentPosition, text);
        }

        public IExpression CreateCompoAccessExpression(string name, string member)
        {
            // A null name or member returns null rather than building a partial access.
            if (name == null || member == null)
                return null;
            // The object side is parsed from text, while the member is built directly as a
            // variable expression; both are then joined into one component access.
            IExpression expression = _builder.ParseExpression(name, true);
            IVariableExpression2 varExp = _builder.CreateVariableExpression(CurrentPosition, member);
            return _builder.CreateCompoAccessExpression(CurrentPosition, expression, varExp);
        }

        public IOperatorExpression CreateNegatedExpression(IExpression expression)
        {
            if (expression == null)
                return null;
            return _builder.CreateOperatorExpression(CurrentPosition, Operator.Negate, expression);
        }

        public IAssignmentExpression CreateAssignmentExpression(IExpression lhs, IExpression rhs, bool outputAssignment)
        {
            // An output assignment uses ASSIGNOUT; any other assignment uses BECOMES.
            Operator op = outputAssignment ? Operator.ASSIGNOUT : Operator.BECOMES;
            return _builder.CreateAssignmentExpression(CurrentPosition, lhs, rhs, op);
        }

        public IStatement CreateErrorStatement(string pattern, params object[] args)
        {
            string stMessage = string.Format(pattern, args);
            stMessage = stMessage.Replace("'", "$'");
            string stPragmaStatement = string.Format("error '{0}'", stMessage);
            return _builder.CreatePragmaStatement2(CurrentPosition, stPragmaStatement);
        }

        public IStatement CreateWarningStatement(string pattern, params object[] args)
        {
            string stMessage = string.Format(pattern, args);
            stMessage = stMessage.Replace("'", "$'");
            string stPragmaStatement = string.Format("warning '{0}'", stMessage);
            return _builder.CreatePragmaStatement2(CurrentPosition, stPragmaStatement);
        }

        public IPragmaStatement CreatePragmaAttributeStatement(string attributeName, string attributeValue)
        {
            return _builder.CreatePragmaAttributeStatement(CurrentPosition, attributeName, attributeValue);
        }

        public IStatement CreateAssignmentStatement(IExpression lhs, IExpression rhs, IFlags2 flags, bool noBp)
        {
            Operator op;
            // Reset is checked first, so when both Reset and Set2 are true the operator is
            // ASSIGNRESET. A null flags argument throws.
            if (flags.Reset)
            {
                op = Operator.ASSIGNRESET;
            }
            else if (flags.Set2)
            {
                op = Operator.ASSIGNSET;
            }
            else
            {
                op = Operator.BECOMES;
            }

            IExpression expressionAssignment = _builder.CreateAssignmentExpression(CurrentPosition, lhs, rhs, op);
            IStatement statement = _builder.CreateExpressionStatement(expressionAssignment);
            if (noBp)
            {
                IStatement nobpStatement = _builder.CreatePragmaStatement2(CurrentPosition, "nobp");
                IStatement bpStatement = _builder.CreatePragmaStatement2(CurrentPosition, "bp");
                ISequenceStatement2 seq = _builder.CreateSequenceStatement(CurrentPosition);
                seq.AddStatement(nobpStatement);
                seq.AddStatement(statement);
                seq.AddStatement(bpStatement);
                return seq;
            }
            return statement;
        }

        public ILabelStatement CreateLabelStatement(string label)
        {
            return _builder.CreateLabelStatement(CurrentPosition, label);
        }

        public IIfStatement CreateIfStatement(IExpression condition, IStatement thenBlock)
        {
            // The wrapped if factory takes sequences, so a single statement is first placed into a
            // fresh sequence.
            ISequenceStatement2 thenSequence = _builder.CreateSequenceStatement(CurrentPosition);
            thenSequence.AddStatement(thenBlock);
            return _builder.CreateIfStatement(CurrentPosition, condition, thenSequence);
        }

        public IIfStatement CreateIfStatement(IExpression expCondition, IStatement thenBlock, IStatement elseBlock)
        {
            // The then and else statements each get their own sequence at the current position.
            ISequenceStatement2 thenSequence = _builder.CreateSequenceStatement(CurrentPosition);
            thenSequence.AddStatement(thenBlock);
            ISequenceStatement2 elseSequence = _builder.CreateSequenceStatement(CurrentPosition);
            elseSequence.AddStatement(elseBlock);
            return _builder.CreateIfStatement(CurrentPosition, expCondition, thenSequence, elseSequence);
        }

        public IIfStatement CreateIfStatement(IExpression expCondition, ISequenceStatement2 seqThen)
        {
            return _builder.CreateIfStatement(CurrentPosition, expCondition, seqThen);
        }

        public IIfStatement CreateIfStatement(IExpression expCondition, ISequenceStatement2 seqThen, ISequenceStatement2 seqElse)
        {
            return _builder.CreateIfStatement(CurrentPosition, expCondition, seqThen, seqElse);
        }

        public IIfStatement CreateIfStatement(IList<IExpression> exprConditions, IList<ISequenceStatement2> seqThens, ISequenceStatement2 seqElse)
        {
            // The count mismatch is checked before anything is built, so no partial chain is
            // created.
            if (exprConditions.Count != seqThens.Count)
                throw new Exception("Unbalanced count of conditions and THEN-blocks");

            IStatement elseBlock = seqElse; 
            // The chain is built from the last condition backwards. Each step wraps the current
            // else in a new sequence and makes it the else branch of the if for condition i. With
            // conditions c0, c1: i=1 gives "if c1 then t1 else seqElse", and i=0 then gives "if c0
            // then t0 else (that if)".
            for (int i = exprConditions.Count - 1; i >= 0; --i)
            {
                IExpression exprCondition = exprConditions[i];
                ISequenceStatement2 seqThen = seqThens[i];
                if (exprCondition == null)
                    throw new ArgumentNullException("exprCondition");
                if (seqThen == null)
                    throw new ArgumentNullException("seqThens");
                ISequenceStatement2 tmpSeqElse = _builder.CreateSequenceStatement(CurrentPosition);
                tmpSeqElse.AddStatement(elseBlock);
                elseBlock = _builder.CreateIfStatement(CurrentPosition, exprCondition, seqThen, tmpSeqElse);
            }

            // With empty lists the loop does not run, so the result is seqElse cast with as, which
            // is null unless that object is itself an IIfStatement.
            return elseBlock as IIfStatement;
        }

        public IVariableDeclarationListStatement CreateImplicitVariableDeclarations(IEnumerable<IImplicitVariable> variables, string action)
        {
            ISequenceStatement seqImplicitVars = _builder.CreateSequenceStatement(CurrentPosition);
            if (!string.IsNullOrEmpty(action))
            {
                var stmtAction = _builder.CreatePragmaAttributeStatement(CurrentPosition, "action", action);
                seqImplicitVars.AddStatement(stmtAction);
            }
            foreach (var implicitVar in variables)
            {
                if (implicitVar.Attributes != null)
                {
                    foreach (var atti in implicitVar.Attributes)
                    {
                        var stmtAtti = _builder.CreatePragmaAttributeStatement(CurrentPosition, atti.Name, atti.Value);
                        seqImplicitVars.AddStatement(stmtAtti);
                    }
                }
                ICompiledType ctype;
                if (implicitVar.Type != null)
                {
                    // A variable without a type is declared with the type parsed from "__LAZY".
                    ctype = _builder.ParseType(implicitVar.Type, false);
                }
                else
                {
                    ctype = _builder.ParseType("__LAZY", false);
                }
                var stmt = _builder.CreateVariableDeclarationStatement(CurrentPosition, implicitVar.Name, ctype, (IExpression)null, (IDirectVariable)null);
                seqImplicitVars.AddStatement(stmt);
            }
            // The whole sequence is wrapped as a single local variable declaration list.
            return _builder.CreateVariableDeclarationListStatement(CurrentPosition, VarFlag.Local, seqImplicitVars);
        }

        public ISequenceStatement CreateSequenceStatement()
        {
            return _builder.CreateSequenceStatement(CurrentPosition);
        }

        public ICallExpression2 CreateCallExpression(IExpression target, bool negate, string callee, List<IAssignmentExpression> inputAssignments, List<IAssignmentExpression> outputAssignments)
        {
            // A null input list becomes empty. Output assignments are copied into a new list, so
            // later changes to the caller's list do not reach the built call.
            if (inputAssignments == null)
                inputAssignments = new List<IAssignmentExpression>();
            List<IAssignmentExpression> outputAssigns = new List<IAssignmentExpression>();
            if (outputAssignments != null)
            {
                foreach (var obj in outputAssignments)
                {
                    outputAssigns.Add(obj);
                }
            }
            // The callee is parsed as text carrying the current Position marker, so a current
            // position must be set here as well.
            string stFunctionName = "{p " + CurrentPosition.Position.ToString() + "}" + callee;
            IExpression callExpression;
            string stErrorText;

            callExpression = null;
            callExpression = _builder.ParseExpression(null, stFunctionName, true, true, out stErrorText);

            return _builder.CreateCallExpression(null, callExpression, null, null, inputAssignments, outputAssigns);
        }

        /// <summary>
        /// The call is wrapped as a one-element sequence rather than returned as a bare expression
        /// statement.
        /// </summary>
        public IStatement CreateCallStatement(ICallExpression callExpression)
        {
            ISequenceStatement2 seq = _builder.CreateSequenceStatement(CurrentPosition);
            IStatement callStatement = _builder.CreateExpressionStatement(callExpression);
            seq.AddStatement(callStatement);
            return seq;
        }

        public IStatement CreateTypeAssertionStatement(string instance, string name, bool qualifiedActionName)
        {
            string localName;
            if(qualifiedActionName)
            {
                // For a qualified name the last dotted segment is dropped: "A.B.Run" gives "A.B",
                // and a name with no dot is used whole. A null name throws.
                int dotPos = name.LastIndexOf('.');
                if (dotPos >= 0)
                    localName = name.Substring(0, dotPos);
                else
                    localName = name;
            }
            else
            {
                localName = name;
            }
            if(localName.Contains("<>"))
            {
                //type of a static type call expression cannot be statically known, no need for type assertion
                return null;
            }
            string stError = string.Format(Strings.NWLErrNotAnInstanceOf, instance, localName);
            // Reverses the $' escaping in the formatted resource message, turning it back into
            // plain single quotes.
            stError = stError.Replace("$'", "'");

            // The instance is parsed as an expression and the type name is parsed as a type; the
            // assertion checks that the instance has that type and reports the message on failure.
            IExpression expInst = _builder.ParseExpression(instance, true);
            ICompiledType typeClass = _builder.ParseType(localName, false);
            IVariableReference varRef = _builder.CreateVariableReference(CurrentPosition, expInst);
            IHasTypeExpression exprHasType = _builder.CreateHasTypeExpression(CurrentPosition, varRef, typeClass);

            return _builder.CreatePragmaAssertion(CurrentPosition, exprHasType, stError);
        }

        public IStatement CreateNotIsEnumTypeAssertionStatement(string instance, string error)
        {
            string statement = string.Format("assert(NOT isenumtype({0}), '{1}')", instance, error);
            return _builder.CreatePragmaStatement2(CurrentPosition, statement);
        }

        public IReturnStatement CreateReturnStatement(IExpression condition)
        {
            return _builder.CreateReturnStatement(CurrentPosition, condition);
        }

        public IJumpStatement CreateJumpStatement(IExpression condition, string label)
        {
            return _builder.CreateJumpStatement(CurrentPosition, condition, label);
        }

        public IExpressionStatement CreateExpressionStatement(IExpression expInner)
        {
            return _builder.CreateExpressionStatement(expInner);
        }


        public IBaseExpression CreateSuperExpression()
        {
            return _builder.CreateSuperExpression(CurrentPosition);
        }

        public IThisExpression CreateThisExpression()
        {
            return _builder.CreateThisExpression(CurrentPosition);
        }

        public IExprementPosition CreateExprementPosition(long position)
        {
            // Passing -1 clears the current position; any other value creates a new position.
            // CurrentItem stays unchanged either way, and the new position is returned (null for
            // -1).
            if (position == -1)
                _currentPosition = null;
            else
                _currentPosition = _builder.CreateExprementPosition(position);
            return _currentPosition;
        }

        public ICallExpression2 CreateNonFormalCallExpression(IExpression target, bool negate, string callee, IList<IExpression> inputAssignments, IList<IAssignmentExpression> outputAssignments)
        {
            // Like CreateCallExpression, but the inputs are plain expressions, the parse discards
            // no error text, and the current position is passed to the wrapped factory.
            if (inputAssignments == null)
                inputAssignments = new List<IExpression>();
            List<IAssignmentExpression> outputAssigns = new List<IAssignmentExpression>();
            if (outputAssignments != null)
            {
                foreach (var obj in outputAssignments)
                {
                    outputAssigns.Add(obj);
                }
            }
            string stFunctionName = "{p " + CurrentPosition.Position.ToString() + "}" + callee;//hack: target ignored
            IExpression callExpression;
            callExpression = _builder.ParseExpression(stFunctionName, true);
            return _builder.CreateNonFormalCallExpression(CurrentPosition, callExpression, null, null, inputAssignments, outputAssigns);
        }

        public ISequenceStatement CreateStaticImplicitVariableDeclarationSnippet(IEnumerable<IImplicitVariable> variables)
        {
            // Builds a textual VAR_STAT ... END_VAR block and parses it, unlike
            // CreateImplicitVariableDeclarations, which builds statement objects directly.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("VAR_STAT");
            foreach (var implicitVar in variables)
            {
                if (implicitVar.Attributes != null)
                {
                    foreach (var atti in implicitVar.Attributes)
                    {
                        var stmtAtti = _builder.CreatePragmaAttributeStatement(CurrentPosition, atti.Name, atti.Value);
                        sb.AppendLine(stmtAtti.ToString());
                    }
                }
                ICompiledType ctype;
                if (implicitVar.Type != null)
                {
                    ctype = _builder.ParseType(implicitVar.Type, false);
                }
                else
                {
                    ctype = _builder.ParseType("__LAZY", false);
                }
                // Each declaration is written as "name : type;", using the compiled type's
                // ToString, with "__LAZY" parsed when no type is given.
                string stDecl = string.Format("{0} : {1};", implicitVar.Name, ctype);
                sb.AppendLine(stDecl);
            }
            sb.AppendLine("END_VAR");
            return _builder.ParseInterfaceSnippet(sb.ToString(), true);
        }
    }
}
