/*
 * Fills OnlineVarRefs in one walk over a parsed expression, with each entry keyed by its node. The
 * visitor steps down through operators, conversions and call arguments. Literals get constant
 * refs. Variable-like accesses and non-standard calls are looked up through the provider by their
 * text, and a failed lookup stores an exception instead of an entry. Callers read OnlineVarRefs,
 * HasVariables and that exception after the walk.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    /// <summary>
    /// Walks an expression tree and collects, per node that holds a value, the online var ref that
    /// <see cref="ExpressionTreeEvaluator"/> writes in its place: literals get a constant one,
    /// variables the one that the provider hands out.
    /// </summary>
    internal sealed class ExpressionTreeAnalyzer : AbstractExprVisitor
    {
        private readonly IOnlineVarRefProvider2 _ovp;

        internal ExpressionTreeAnalyzer(IOnlineVarRefProvider2 ovp)
        {
            _ovp = ovp;
        }

        internal Dictionary<object, IOnlineVarRef> OnlineVarRefs { get; } = new Dictionary<object, IOnlineVarRef>();

        /// <summary>
        /// Set before the lookup, so it is true even when every variable of the expression is
        /// unknown to the provider.
        /// </summary>
        internal bool HasVariables { get; private set; }

        /// <summary>
        /// The key under which the var ref of a node is kept: the node itself.
        /// </summary>
        internal static object GetKeyOfExpression(IOnlineVarRefProvider2 ovp, IExpression expression)
        {
            return expression;
        }

        private void AddVariable(IExpression expression)
        {
            HasVariables = true;
            IOnlineVarRef varRef = null != _ovp ? _ovp.GetVarRef(expression.ToString()) : null;
            // A missing provider and an unknown text both end here: the node gets no entry and the
            // exception is stored, and a later failure overwrites an earlier one.
            if (null == varRef)
            {
                _onlineExpressionException = new OnlineExpressionException(expression.ToString(),
                    string.Format(Strings.VariableNotPartof_CompiledApp, expression, string.Empty));
                return;
            }
            OnlineVarRefs[GetKeyOfExpression(_ovp, expression)] = varRef;
        }

        public override void visit(ILiteralExpression literal)
        {
            OnlineVarRefs[GetKeyOfExpression(_ovp, literal)] = new ConstantOnlineVarRef(literal.ToString(), (TypeClass)29);
        }

        public override void visit(IOperatorExpression op)
        {
            foreach (IExpression operand in op.Operands)
            {
                ((IExprement)operand).AcceptVisitor(this);
            }
        }

        public override void visit(IConversionExpression conv)
        {
            ((IExprement)conv.Exp).AcceptVisitor(this);
        }

        public override void visit(ICallExpression call)
        {
            foreach (IAssignmentExpression assign in call.InputAssigns)
            {
                ((IExprement)assign.RValue).AcceptVisitor(this);
            }
            // Arguments are visited first; a standard library call adds no entry of its own, so
            // only its arguments get refs.
            if (!Calls.StandardLibCallFactory.Instance.IsStandardLibCall(call))
            {
                AddVariable(call);
            }
        }

        public override void visit(IVariableExpression variable)
        {
            AddVariable(variable);
        }

        /// <summary>
        /// The access is looked up whole by its text without visiting its parts, so for a[i] only
        /// the whole access gets a ref, not i.
        /// </summary>
        public override void visit(IIndexAccessExpression indexaccess)
        {
            AddVariable(indexaccess);
        }

        public override void visit(ICompoAccessExpression compo)
        {
            AddVariable(compo);
        }

        public override void visit(IDeRefAccessExpression deref)
        {
            AddVariable(deref);
        }

        public override void visit(IGlobalScopeExpression globexp)
        {
            AddVariable(globexp);
        }
    }
}
