/*
 * Walks an expression tree and reports whether any reachable node is an IErrorExpression.
 * ContainsError clears a flag and starts the walk; DoAccept either marks an error node or sends
 * the node back to this visitor through AcceptVisitor, and the overloads for composite expressions
 * call DoAccept on their children. All other overloads do nothing, so only the children of
 * operator, conversion, index, component, dereference, case-range and case-label nodes are
 * searched.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    internal sealed class ErrorExpressionChecker : IExprVisitor
    {
        /// <summary>
        /// Set by DoAccept and cleared only by ContainsError; a nested call to ContainsError on the
        /// same instance would reset it mid-walk.
        /// </summary>
        private bool _bErrorExpressionFound;

        /// <summary>
        /// Example: for an operator expression whose second operand is an error node,
        /// visit(IOperatorExpression) passes that operand to DoAccept, the flag is set and true is
        /// returned. The walk does not stop at the first hit; the rest of the tree is still
        /// visited.
        /// </summary>
        internal bool ContainsError(IExpression expression)
        {
            _bErrorExpressionFound = false;
            DoAccept(expression);
            return _bErrorExpressionFound;
        }

        /// <summary>
        /// Error nodes are not dispatched further, so their own children are never inspected. A
        /// null expression is not an IErrorExpression and reaches AcceptVisitor, which throws
        /// NullReferenceException, so every child passed here must be non-null.
        /// </summary>
        private void DoAccept(IExpression expression)
        {
            if (expression is IErrorExpression)
            {
                _bErrorExpressionFound = true;
            }
            else
            {
                expression.AcceptVisitor(this);
            }
        }


        #region IExprVisitor Member
        #region Statements
        public void visit(IWhileStatement whilst)
        {
        }

        public void visit(IRepeatStatement repeat)
        {
        }

        public void visit(IForStatement forloop)
        {
        }

        public void visit(IExitStatement exit)
        {
        }

        public void visit(IContinueStatement cont)
        {
        }

        public void visit(ISequenceStatement seq)
        {
        }

        public void visit(IAssignmentExpression assign)
        {
        }

        public void visit(IIfStatement ifst)
        {
        }

        public void visit(IReturnStatement returnst)
        {
        }

        public void visit(IJumpStatement gotost)
        {
        }

        public void visit(ILabelStatement label)
        {
        }

        public void visit(ICommentStatement comment)
        {
        }

        public void visit(IPragmaStatement pragma)
        {
        }

        public void visit(IExpressionStatement expstat)
        {
        }

        /// <summary>
        /// A call is treated as a leaf here; its arguments are not walked.
        /// </summary>
        public void visit(ICallExpression call)
        {
        }

        public void visit(IOperatorExpression op)
        {
            foreach (IExpression operand in op.Operands)
                DoAccept(operand);
        }

        public void visit(IConversionExpression conv)
        {
            DoAccept(conv.Exp);
        }

        public void visit(IThisExpression thisexp)
        {
        }

        public void visit(IBaseExpression baseexp)
        {
        }

        public void visit(ILiteralExpression literal)
        {
        }

        public void visit(IAddressExpression address)
        {
        }

        public void visit(IVariableExpression variable)
        {
        }

        /// <summary>
        /// The indexed variable is searched first, then each index expression in order.
        /// </summary>
        public void visit(IIndexAccessExpression indexaccess)
        {
            DoAccept(indexaccess.Var);
            foreach (IExpression access in indexaccess.Accesses)
                DoAccept(access);
        }

        public void visit(ICompoAccessExpression compo)
        {
            // Both sides of the component access are searched, left before right.
            DoAccept(compo.Left);
            DoAccept(compo.Right);
        }

        public void visit(IDeRefAccessExpression deref)
        {
            DoAccept(deref.Base);
        }

        public void visit(IGlobalScopeExpression globexp)
        {
        }

        public void visit(IEmptyStatement empty)
        {
        }

        /// <summary>
        /// Both bounds of the range are searched.
        /// </summary>
        public void visit(ICaseRangeExpression caserange)
        {
            DoAccept(caserange.Low);
            DoAccept(caserange.High);
        }

        /// <summary>
        /// Each expression listed in the case label is searched, while the case statement itself is
        /// a leaf.
        /// </summary>
        public void visit(ICaseLabelStatement caselabel)
        {
            foreach (IExpression caseexp in caselabel.cases)
                DoAccept(caseexp);
        }

        public void visit(ICaseStatement casest)
        {
        }

        public void visit(IBreakPointStatement bpstate)
        { }
        #endregion

        #region IPreprocessorExpression
        public void visit(IDefineReference defref)
        {
        }

        public void visit(IVariableReference varref)
        {
        }

        public void visit(ITypeReference typeref)
        {
        }

        public void visit(IPouReference pouref)
        {
        }

        #region IPreprocessorExpressions members


        public void visit(IDefinedExpression defexp)
        {
        }

        public void visit(IPragmaOperatorExpression popexp)
        {
        }

        public void visit(IPragmaIfStatement pifst)
        {
        }

        public void visit(IDefineStatement defstate)
        {
        }

        public void visit(IHasTypeExpression hastype)
        {
        }

        public void visit(IHasAttributeExpression hasattribute)
        {
        }

        public void visit(IHasValueExpression hasvalue)
        {
        }

        public void visit(IPragmaAssertion assertion)
        {
        }
        #endregion
        #endregion
        #endregion
    }
}
