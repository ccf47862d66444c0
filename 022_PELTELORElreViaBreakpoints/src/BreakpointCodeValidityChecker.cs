using System;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Breakpoints
{
    internal class BreakpointCodeValidityChecker : IExprVisitor2
    {
        private ICompileContext _comcon;
        private IScope _scope;
        /// <summary>
        /// Global scope used to resolve call signatures and compiled POUs by id in
        /// visit(ICallExpression); property accessors are looked up through _comcon instead.
        /// </summary>
        private IScope4 _globalScope;
        private IStatement _statement;
        /// <summary>
        /// Set to true by either error helper and never reset, so it reflects every error recorded
        /// by this instance.
        /// </summary>
        private bool _bInvalid;

        /// <summary>
        /// Messages in the order the traversal met them; each error helper appends one entry.
        /// </summary>
        private LList<string> _errorMessages = new LList<string>();

        public BreakpointCodeValidityChecker(ICompileContext comcon, IScope scope, IStatement statement)
        {
            _comcon = comcon;
            _scope = scope;
            _globalScope = _comcon.CreateGlobalIScope() as IScope4;
            _statement = statement;
        }

        /// <summary>
        /// Returns true when something unsupported was found. Each call visits the statement again
        /// and appends to the same list, so a second call on one instance repeats the messages.
        /// </summary>
        public bool CheckForUnsupportedLangElements(out string[] errorMessages)
        {            
            _statement.AcceptVisitor(this);

            errorMessages = _errorMessages.ToArray();
            return _bInvalid;
        }       
        
        /// <summary>
        /// Reduces a node's source text to a short message: only the text before the first line
        /// break, cut to 50 characters. For example, a 70-character first line becomes its first 50
        /// characters plus "...", 53 in all. An empty message yields an empty entry.
        /// </summary>
        private void AddErrorForInvalidStatement(string message)
        {
            // Splitting on each character of NewLine separately means either a carriage return or
            // a line feed ends the first line.
            var firstLine = message.Split(Environment.NewLine.ToCharArray()).FirstOrDefault();
            // The length is taken before truncation so the ellipsis test below still sees the
            // original length.
            var len = firstLine.Length;
            firstLine = firstLine.Substring(0, Math.Min(50, firstLine.Length));
            if (len > 50)
            {
                firstLine += "...";
            }
            _errorMessages.Add(firstLine);

            _bInvalid = true;
        }

        /// <summary>
        /// Records a ready-made resource message unchanged, unlike AddErrorForInvalidStatement
        /// which shortens node text.
        /// </summary>
        private void AddErrorMessage(string msg)
        {
            _errorMessages.Add(msg);
            _bInvalid = true;
        }
        

        #region IExprVisitor2 members

        public void visit(ISequenceStatement seq)
        {
            foreach (var state in seq.Statements)
            {
                state.AcceptVisitor(this);
            }
        }

        public void visit(IAssignmentExpression assign)
        {
            assign.LValue.AcceptVisitor(this);
            assign.RValue.AcceptVisitor(this);
        }

        public void visit(ICommentStatement comment) { }

        public void visit(IExpressionStatement expstat)
        {
            expstat.Expr.AcceptVisitor(this);
        }

        /// <summary>
        /// A call passes only when its callee resolves to a function-block signature, it has no
        /// output assignments, and its compiled POU, if one is found, carries bForceStep. Each
        /// failure returns at once, so a call yields at most one message and its arguments are then
        /// not visited.
        /// </summary>
        public void visit(ICallExpression call)
        {
            ISignature4 pouSig = null;
            var varExp = GetVarExpFromCallee(call.Callee);
            if (varExp != null)
            {
                pouSig = varExp.GetSignature(_globalScope) as ISignature4;
            }
            
            // Covers both an unresolvable callee shape (varExp null, see GetVarExpFromCallee) and
            // a signature that is not a function block.
            if (pouSig == null || pouSig.POUType != Operator.kPOU_BLOCK)
            {
                AddErrorForInvalidStatement(call.ToString());
                return;
            }

            if (call.OutputAssigns.Length > 0)
            {
                AddErrorMessage(Strings.BPCodeMultipleOutputAssignsUnsupported);
                return;
            }

            // A POU with no compiled entry is not rejected here; only a found POU lacking
            // bForceStep is.
            var compiledPou = _globalScope.GetCompiledPOUById(pouSig.Id);
            if (compiledPou != null && !compiledPou.GetFlag(CompiledPOUFlags.bForceStep))
            {
                AddErrorMessage(string.Format(Strings.BPCodePOUNotCallable, call.Callee));
                return;
            }

            // The callee and input arguments are checked only after the call itself passed, so
            // property or operator use inside them is still caught.
            call.Callee.AcceptVisitor(this);
            foreach (var exp in call.InputAssigns)
            {
                exp.AcceptVisitor(this);
            }
        }

        /// <summary>
        /// For a component access such as a.b the right-hand part b is taken; otherwise the callee
        /// itself. Any other shape gives null.
        /// </summary>
        private IVariableExpression2 GetVarExpFromCallee(IExpression callee)
        {
            IVariableExpression2 varExp = null;
            if (callee is ICompoAccessExpression)
            {
                varExp = (callee as ICompoAccessExpression).Right as IVariableExpression2;
            }
            else
            {
                varExp = callee as IVariableExpression2;
            }
            return varExp;
        }

        /// <summary>
        /// Bitwise AND, OR and XOR are accepted only when the result type is Bool; negation and
        /// post-increment or post-decrement are rejected for Real and LReal. A rejected operator's
        /// operands are not visited.
        /// </summary>
        public void visit(IOperatorExpression op)
        {
            var opCode = op.Code;

            switch (opCode)
            {
                case Operator.kBitAnd:
                case Operator.kBitOr:
                case Operator.kBitXor:
                    if (op.Type.Class != TypeClass.Bool)
                    {
                        AddErrorMessage(string.Format(Strings.OperatorCannotBeUsedForBitOp, op.Code));
                        return;
                    }
                    break;
                case Operator.kNeg:
                case Operator.kPostDec:
                case Operator.kPostInc:
                    if (op.Type.Class == TypeClass.Real || op.Type.Class == TypeClass.LReal)
                    {
                        AddErrorMessage(string.Format(Strings.InterpreterOperatorNotSupportedForType, op.Code, op.Type));
                        return;
                    }
                    break;
            }

            foreach (var operand in op.Operands)
            {
                operand.AcceptVisitor(this);
            }
        }

        /// <summary>
        /// Conversions and address expressions are accepted without visiting their contents, so
        /// nothing inside them is checked.
        /// </summary>
        public void visit(IConversionExpression conv)
        {
        }

        public void visit(IThisExpression thisexp) { }

        public void visit(ILiteralExpression literal) { }

        public void visit(IAddressExpression address)
        {
        }

        /// <summary>
        /// Only variables resolving in the local scope with a get or set attribute are checked;
        /// unresolved or plain variables pass. When both attributes exist the getter is checked.
        /// </summary>
        public void visit(IVariableExpression variable)
        {
            var scopedVar = variable.GetVariable(_scope);
            if (scopedVar != null)
            {
                if (scopedVar.HasAttribute("get") || scopedVar.HasAttribute("set"))
                {
                    if (!CheckPropertyAccess(variable, scopedVar.HasAttribute("get")))
                    {
                        AddErrorMessage(string.Format(Strings.BPCodePropNotUsable, variable));
                    }
                }
            }
        }
        
        /// <summary>
        /// Builds the accessor name from the variable's text, e.g. a variable printing as Speed
        /// gives "__getSpeed" or "__setSpeed", finds it as a sub-signature, then looks up its
        /// compiled POU. Any missing step gives false; otherwise the result is the POU's bForceStep
        /// flag.
        /// </summary>
        private bool CheckPropertyAccess(IVariableExpression variable, bool bGetter)
        {
            var varSig = (variable as IExpression5).GetSignatureEx(_scope);
            if (varSig == null)
            {
                return false;
            }
            string name = string.Empty;
            if (bGetter)
            {
                name = string.Format("__get{0}", variable);
            }
            else
            {
                name = string.Format("__set{0}", variable);
            }

            var subSig = varSig.GetSubSignature(name);
            if (subSig == null)
            {
                return false;
            }

            var compiledPou = _comcon.GetCompiledPOUById(subSig.Id);
            if (compiledPou == null)
            {
                return false;
            }
            return compiledPou.GetFlag(CompiledPOUFlags.bForceStep);
        }

        /// <summary>
        /// Only the indexed variable is visited; the index expressions themselves are not checked.
        /// </summary>
        public void visit(IIndexAccessExpression indexaccess)
        {
            indexaccess.Var.AcceptVisitor(this);
        }

        public void visit(ICompoAccessExpression compo)
        {
            compo.Left.AcceptVisitor(this);
            compo.Right.AcceptVisitor(this);
        }

        public void visit(IDeRefAccessExpression deref)
        {
            deref.Base.AcceptVisitor(this);
        }

        public void visit(IGlobalScopeExpression globexp) { }

        public void visit(IEmptyStatement empty) { }

        /// <summary>
        /// From here on each node kind is rejected outright, reported as the first line of its own
        /// text.
        /// </summary>
        public void visit(IHasConstantValueExpression hasvalue)
        {
            AddErrorForInvalidStatement(hasvalue.ToString());
        }

        public void visit(IWhileStatement whilst)
        {
            AddErrorForInvalidStatement(whilst.ToString());
        }

        public void visit(IRepeatStatement repeat)
        {
            AddErrorForInvalidStatement(repeat.ToString());
        }

        public void visit(IForStatement forloop)
        {
            AddErrorForInvalidStatement(forloop.ToString());
        }

        public void visit(IExitStatement exit)
        {
            AddErrorForInvalidStatement(exit.ToString());
        }

        public void visit(IContinueStatement cont)
        {
            AddErrorForInvalidStatement(cont.ToString());
        }

        public void visit(IIfStatement ifst)
        {
            AddErrorForInvalidStatement(ifst.ToString());
        }

        public void visit(IReturnStatement returnst)
        {
            AddErrorForInvalidStatement(returnst.ToString());
        }

        public void visit(IJumpStatement gotost)
        {
            AddErrorForInvalidStatement(gotost.ToString());
        }

        public void visit(ILabelStatement label)
        {
            AddErrorForInvalidStatement(label.ToString());
        }

        public void visit(IPragmaStatement pragma)
        {
            AddErrorForInvalidStatement(pragma.ToString());
        }

        public void visit(IBaseExpression baseexp)
        {
            AddErrorForInvalidStatement(baseexp.ToString());
        }

        public void visit(ICaseRangeExpression caserange)
        {
            AddErrorForInvalidStatement(caserange.ToString());
        }

        public void visit(ICaseLabelStatement caselabel)
        {
            AddErrorForInvalidStatement(caselabel.ToString());
        }

        public void visit(ICaseStatement casest)
        {
            AddErrorForInvalidStatement(casest.ToString());
        }

        /// <summary>
        /// A breakpoint statement nested inside breakpoint code is rejected like the other
        /// unsupported kinds.
        /// </summary>
        public void visit(IBreakPointStatement bpstate)
        {
            AddErrorForInvalidStatement(bpstate.ToString());
        }

        public void visit(IDefineReference defref)
        {
            AddErrorForInvalidStatement(defref.ToString());
        }

        public void visit(IVariableReference varref)
        {
            AddErrorForInvalidStatement(varref.ToString());
        }

        public void visit(ITypeReference typeref)
        {
            AddErrorForInvalidStatement(typeref.ToString());
        }

        public void visit(IPouReference pouref)
        {
            AddErrorForInvalidStatement(pouref.ToString());
        }

        public void visit(IDefinedExpression defexp)
        {
            AddErrorForInvalidStatement(defexp.ToString());
        }

        public void visit(IPragmaOperatorExpression popexp)
        {
            AddErrorForInvalidStatement(popexp.ToString());
        }

        public void visit(IPragmaIfStatement pifst)
        {
            AddErrorForInvalidStatement(pifst.ToString());
        }

        public void visit(IDefineStatement defstate)
        {
            AddErrorForInvalidStatement(defstate.ToString());
        }

        public void visit(IHasTypeExpression hastype)
        {
            AddErrorForInvalidStatement(hastype.ToString());
        }

        public void visit(IHasAttributeExpression hasattribute)
        {
            AddErrorForInvalidStatement(hasattribute.ToString());
        }

        public void visit(IHasValueExpression hasvalue)
        {
            AddErrorForInvalidStatement(hasvalue.ToString());
        }

        public void visit(IPragmaAssertion assertion)
        {
            AddErrorForInvalidStatement(assertion.ToString());
        }
        
        #endregion
    }
}
