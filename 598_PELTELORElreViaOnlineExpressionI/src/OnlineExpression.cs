/*
 * The constructor walks the expression tree once with an ExpressionTreeAnalyzer, which yields the
 * online var refs keyed per variable, any analysis exception and whether variables occur at all.
 * Value builds a new ExpressionTreeEvaluator on every read, turns the folded literal into a long,
 * ulong or float and applies the expression's conversion factor. State, suspending and resuming
 * monitoring, the Changed event and Release all work over the same dictionary of var refs, which
 * SetOnlineVarRef can repoint by variable name. Var refs carry this instance's handler only while
 * Changed has subscribers.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    /// <summary>
    /// A typified watch expression. Its variables are read through the online var refs that the
    /// provider hands out; the value is the constant text that <see cref="ExpressionTreeEvaluator"/>
    /// writes from them, folded by the compiler.
    /// </summary>
    internal sealed class OnlineExpression : IOnlineExpression3
    {
        private readonly Guid _gdOnlineApplication;
        private readonly IExpression _expression;
        private readonly TypeClass _resultType;
        private readonly IOnlineVarRefProvider2 _ovp;
        /// <summary>
        /// Shared by every member; SetOnlineVarRef matches its keys through ToString, ignoring
        /// case, and Release empties it.
        /// </summary>
        private readonly Dictionary<object, IOnlineVarRef> _onlineVarRefs;

        internal OnlineExpression(Guid gdOnlineApplication, IExpression expression, TypeClass resultType, IOnlineVarRefProvider2 ovp)
        {
            _gdOnlineApplication = gdOnlineApplication;
            _expression = expression;
            _resultType = resultType;
            _ovp = ovp;

            ExpressionTreeAnalyzer analyzer = new ExpressionTreeAnalyzer(ovp);
            ((IExprement)expression).AcceptVisitor(analyzer);
            _onlineVarRefs = analyzer.OnlineVarRefs;
            // An analysis failure is stored rather than thrown, so construction succeeds and State
            // later reports Bad.
            this.Exception = analyzer.Exception;
            // True only when the analyzer found no variable in the tree.
            this.Constant = !analyzer.HasVariables;
        }

        internal OnlineExpressionException Exception { get; private set; }

        public bool Constant { get; private set; }

        public TypeClass ResultingType
        {
            get { return _resultType; }
        }

        public IExpression Expression
        {
            get { return _expression; }
        }

        public object Value
        {
            get
            {
                // Nothing is cached: each read evaluates again against the current var refs.
                ExpressionTreeEvaluator evaluator = new ExpressionTreeEvaluator(_gdOnlineApplication, _expression, _onlineVarRefs, _ovp);
                if (evaluator.IsResultNaN())
                {
                    return null;
                }

                ILiteralValue literal = evaluator.GetLiteralValue(evaluator.ConstantExpression);
                if (null == literal)
                {
                    return null;
                }

                object value;
                // Only the two long kinds stay integers; every other literal kind is read through
                // Float.
                switch (literal.KindOf)
                {
                    case KindOfLiteral.SignedLong:
                        value = literal.SignedLong;
                        break;
                    case KindOfLiteral.UnsignedLong:
                        value = literal.UnsignedLong;
                        break;
                    default:
                        value = literal.Float;
                        break;
                }
                return Utilities.ApplyConversionFactor(_expression, value);
            }
        }

        public VarRefState State
        {
            get
            {
                // An analysis exception outranks the var refs' own states.
                if (null != this.Exception)
                {
                    return VarRefState.Bad;
                }
                // Returns the first non-Good state met in the dictionary's enumeration order; with
                // no var refs, as for a constant expression, the result is Good.
                foreach (IOnlineVarRef varRef in _onlineVarRefs.Values)
                {
                    if (varRef.State != VarRefState.Good)
                    {
                        return varRef.State;
                    }
                }
                return VarRefState.Good;
            }
        }

        public ICompiledType ResultingCompiledType
        {
            get { return _expression.Type; }
        }

        public void SuspendMonitoring()
        {
            foreach (IOnlineVarRef varRef in _onlineVarRefs.Values)
            {
                varRef.SuspendMonitoring();
            }
        }

        public void ResumeMonitoring()
        {
            foreach (IOnlineVarRef varRef in _onlineVarRefs.Values)
            {
                varRef.ResumeMonitoring();
            }
        }

        private OnlineExpressionChangedEventHandler _changed;

        public event OnlineExpressionChangedEventHandler Changed
        {
            add
            {
                // Var refs are subscribed when the first handler arrives and unsubscribed in
                // remove once the last leaves, so an unobserved expression leaves no handler on
                // them.
                if (null == _changed)
                {
                    foreach (IOnlineVarRef varRef in _onlineVarRefs.Values)
                    {
                        varRef.Changed += OnVarRefChanged;
                    }
                }
                _changed += value;
            }
            remove
            {
                _changed -= value;
                if (null == _changed)
                {
                    foreach (IOnlineVarRef varRef in _onlineVarRefs.Values)
                    {
                        varRef.Changed -= OnVarRefChanged;
                    }
                }
            }
        }

        private void OnVarRefChanged(IOnlineVarRef varRef)
        {
            // Which var ref changed is not passed on; listeners receive only this expression as
            // sender.
            _changed?.Invoke(this);
        }

        public void SetOnlineVarRef(string stVariable, IOnlineVarRef onlineVarRef)
        {
            // Walks a copy of the keys so that assigning into the dictionary inside the loop does
            // not disturb the enumeration.
            foreach (object key in new List<object>(_onlineVarRefs.Keys))
            {
                // Every key whose text matches, ignoring case, is replaced, not just the first.
                if (string.Equals(key.ToString(), stVariable, StringComparison.OrdinalIgnoreCase))
                {
                    // The handler moves to the new var ref only while Changed has subscribers,
                    // keeping the rule set in the event accessors.
                    if (null != _changed)
                    {
                        _onlineVarRefs[key].Changed -= OnVarRefChanged;
                        onlineVarRef.Changed += OnVarRefChanged;
                    }
                    _onlineVarRefs[key] = onlineVarRef;
                }
            }
        }

        public void Release()
        {
            foreach (IOnlineVarRef varRef in _onlineVarRefs.Values)
            {
                varRef.Release();
            }
            // After this, monitoring calls and Changed subscriptions reach no var refs.
            _onlineVarRefs.Clear();
        }
    }
}
