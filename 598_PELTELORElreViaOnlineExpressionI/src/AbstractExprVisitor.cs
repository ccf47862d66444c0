/*
 * Provides a base visitor for language-model expressions in which every expression and
 * preprocessor visit records an OnlineExpressionException saying that monitoring of that kind of
 * expression is not supported, while the plain statement visits do nothing. Subclasses override
 * the virtual visits for the node kinds they can handle and leave the rest to the default error
 * path. Nothing is thrown: a caller runs AcceptVisitor with the visitor and then reads Exception
 * to learn whether an unsupported node was met. Two static tables, filled once in the static
 * constructor, give operand counts for a set of operator values.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    /// <summary>
    /// Implements IExprVisitor directly, so every overload of the interface appears here; no member
    /// is abstract, so the abstract modifier only prevents direct instantiation.
    /// </summary>
    internal abstract class AbstractExprVisitor : IExprVisitor
    {
        /// <summary>
        /// Runs once before the type is first used, so both tables are filled before any subclass
        /// reads them; Dictionary.Add throws on a repeated key, so listing an operator twice would
        /// fail type initialization and leave the class unusable.
        /// </summary>
        static AbstractExprVisitor()
        {
            _htOperandCount = new Dictionary<Operator, sbyte>();
            // Each entry maps an Operator value to its operand count; the value is an sbyte, so a
            // negative entry can be stored.
            _htOperandCount.Add((Operator)36, 1);
            _htOperandCount.Add((Operator)38, 1);
            _htOperandCount.Add((Operator)39, 3);
            _htOperandCount.Add((Operator)40, 2);
            _htOperandCount.Add((Operator)41, 2);
            _htOperandCount.Add((Operator)42, 1);
            // This is the only entry with -1; every other count is 1, 2 or 3.
            _htOperandCount.Add((Operator)43, -1);
            _htOperandCount.Add((Operator)44, 3);
            _htOperandCount.Add((Operator)45, 2);
            _htOperandCount.Add((Operator)46, 2);
            _htOperandCount.Add((Operator)47, 2);
            _htOperandCount.Add((Operator)48, 2);
            _htOperandCount.Add((Operator)49, 1);
            _htOperandCount.Add((Operator)50, 2);
            _htOperandCount.Add((Operator)51, 1);
            _htOperandCount.Add((Operator)52, 1);
            _htOperandCount.Add((Operator)53, 1);
            _htOperandCount.Add((Operator)54, 1);
            _htOperandCount.Add((Operator)55, 1);
            _htOperandCount.Add((Operator)56, 1);
            _htOperandCount.Add((Operator)57, 1);
            _htOperandCount.Add((Operator)58, 1);
            _htOperandCount.Add((Operator)59, 1);
            _htOperandCount.Add((Operator)122, 2);
            _htOperandCount.Add((Operator)123, 2);
            _htOperandCount.Add((Operator)124, 2);
            _htOperandCount.Add((Operator)125, 2);
            _htOperandCount.Add((Operator)126, 2);
            _htOperandCount.Add((Operator)127, 2);
            _htOperandCount.Add((Operator)129, 2);
            _htOperandCount.Add((Operator)131, 2);
            _htOperandCount.Add((Operator)133, 1);
            _htOperandCount.Add((Operator)134, 2);
            _htOperandCount.Add((Operator)135, 2);
            _htOperandCount.Add((Operator)136, 2);
            _htOperandCount.Add((Operator)137, 2);
            _htOperandCount.Add((Operator)138, 2);
            _htOperandCount.Add((Operator)139, 2);
            _htOperandCount.Add((Operator)157, 2);
            _htOperandCount.Add((Operator)158, 2);
            _htOperandCount.Add((Operator)159, 2);
            _htOperandCount.Add((Operator)160, 2);
            _htOperandCount.Add((Operator)161, 2);
            _htOperandCount.Add((Operator)175, 2);
            _htOperandCount.Add((Operator)176, 2);
            _htOperandCount.Add((Operator)177, 2);
            _htOperandCount.Add((Operator)178, 2);
            _htOperandCount.Add((Operator)179, 2);
            _htOperandCount.Add((Operator)180, 2);

            // Each of these seven operators is also in _htOperandCount with the same count of 2,
            // so this table is a narrower lookup drawn from the first one rather than a second
            // source of counts.
            _htOperandCountIndexAccess = new Dictionary<Operator, sbyte>();
            _htOperandCountIndexAccess.Add((Operator)157, 2);
            _htOperandCountIndexAccess.Add((Operator)158, 2);
            _htOperandCountIndexAccess.Add((Operator)122, 2);
            _htOperandCountIndexAccess.Add((Operator)123, 2);
            _htOperandCountIndexAccess.Add((Operator)124, 2);
            _htOperandCountIndexAccess.Add((Operator)125, 2);
            _htOperandCountIndexAccess.Add((Operator)126, 2);
        }

        protected static Dictionary<Operator, sbyte> _htOperandCount;
        protected static Dictionary<Operator, sbyte> _htOperandCountIndexAccess;

        /// <summary>
        /// Holds the error from StandardErrorHandling; each unsupported node overwrites it, so
        /// after a walk that meets several such nodes only the last one is kept, and nothing in
        /// this class resets it.
        /// </summary>
        protected OnlineExpressionException _onlineExpressionException;
        protected bool _bCheckIndexAccessExpression;

        /// <summary>
        /// Read after the visit; null means no default expression visit was reached.
        /// </summary>
        internal OnlineExpressionException Exception { get { return _onlineExpressionException; } }

        #region IExprVisitor members
        #region Statements
        /// <summary>
        /// Statement visits are not virtual and have empty bodies, so statements pass without an
        /// error, and a subclass can only change them by re-implementing the interface.
        /// </summary>
        public void visit(IWhileStatement whilst) { }
        public void visit(IRepeatStatement repeat) { }
        public void visit(IForStatement forloop) { }
        public void visit(IExitStatement exit) { }
        public void visit(IContinueStatement cont) { }
        public void visit(ISequenceStatement seq) { }
        public void visit(IIfStatement ifst) { }
        public void visit(IReturnStatement returnst) { }
        public void visit(IJumpStatement gotost) { }
        public void visit(ILabelStatement label) { }
        public void visit(ICommentStatement comment) { }
        public void visit(IPragmaStatement pragma) { }
        public void visit(IEmptyStatement empty) { }
        public void visit(ICaseLabelStatement caselabel) { }
        public void visit(ICaseStatement casest) { }
        public void visit(IBreakPointStatement bpstate) { }
        #endregion

        #region Expressions
        /// <summary>
        /// Default for each expression kind: record the error instead of throwing, so the caller
        /// decides how to report it. Without an override in a subclass, meeting this node makes
        /// monitoring fail with the unsupported-type message.
        /// </summary>
        public virtual void visit(IAssignmentExpression assign)
        {
            StandardErrorHandling(typeof(IAssignmentExpression), assign.ToString());
        }

        public virtual void visit(IExpressionStatement expstat)
        {
            StandardErrorHandling(typeof(IExpressionStatement), expstat.ToString()); ;
        }

        public virtual void visit(ICallExpression call)
        {
            StandardErrorHandling(typeof(ICallExpression), call.ToString());
        }

        public virtual void visit(IOperatorExpression op)
        {
            StandardErrorHandling(typeof(IOperatorExpression), op.ToString());
        }

        public virtual void visit(IConversionExpression conv)
        {
            StandardErrorHandling(typeof(IConversionExpression), conv.ToString());
        }

        public virtual void visit(IThisExpression thisexp)
        {
            StandardErrorHandling(typeof(IThisExpression), thisexp.ToString());
        }

        public virtual void visit(IBaseExpression baseexp)
        {
            StandardErrorHandling(typeof(IBaseExpression), baseexp.ToString()); ;
        }

        public virtual void visit(ILiteralExpression literal)
        {
            StandardErrorHandling(typeof(ILiteralExpression), literal.ToString());
        }

        public virtual void visit(IAddressExpression address)
        {
            StandardErrorHandling(typeof(IAddressExpression), address.ToString());
        }

        public virtual void visit(IVariableExpression variable)
        {
            StandardErrorHandling(typeof(IVariableExpression), variable.ToString());
        }

        public virtual void visit(IIndexAccessExpression indexaccess)
        {
            StandardErrorHandling(typeof(IIndexAccessExpression), indexaccess.ToString());
        }

        public virtual void visit(ICompoAccessExpression compo)
        {
            StandardErrorHandling(typeof(ICompoAccessExpression), compo.ToString());
        }

        public virtual void visit(IDeRefAccessExpression deref)
        {
            StandardErrorHandling(typeof(IDeRefAccessExpression), deref.ToString());
        }

        public virtual void visit(IGlobalScopeExpression globexp)
        {
            StandardErrorHandling(typeof(IGlobalScopeExpression), globexp.ToString());
        }

        public virtual void visit(ICaseRangeExpression caserange)
        {
            StandardErrorHandling(typeof(ICaseRangeExpression), caserange.ToString());
        }
        #endregion

        #region IPreprocessorExpressions members


        public virtual void visit(IDefineReference defref)
        {
            StandardErrorHandling(typeof(IDefineReference), defref.ToString());
        }

        public virtual void visit(IVariableReference varref)
        {
            StandardErrorHandling(typeof(IVariableReference), varref.ToString());
        }

        public virtual void visit(ITypeReference typeref)
        {
            StandardErrorHandling(typeof(ITypeReference), typeref.ToString());
        }

        public virtual void visit(IPouReference pouref)
        {
            StandardErrorHandling(typeof(IPouReference), pouref.ToString());
        }

        public virtual void visit(IDefinedExpression defexp)
        {
            StandardErrorHandling(typeof(IDefinedExpression), defexp.ToString());
        }

        public virtual void visit(IPragmaOperatorExpression popexp)
        {
            StandardErrorHandling(typeof(IPragmaOperatorExpression), popexp.ToString());
        }

        public virtual void visit(IPragmaIfStatement pifst)
        {
            StandardErrorHandling(typeof(IPragmaIfStatement), pifst.ToString());
        }

        public virtual void visit(IDefineStatement defstate)
        {
            StandardErrorHandling(typeof(IDefineStatement), defstate.ToString());
        }

        public virtual void visit(IHasTypeExpression hastype)
        {
            StandardErrorHandling(typeof(IHasTypeExpression), hastype.ToString());
        }

        public virtual void visit(IHasAttributeExpression hasattribute)
        {
            StandardErrorHandling(typeof(IHasAttributeExpression), hasattribute.ToString());
        }

        public virtual void visit(IHasValueExpression hasvalue)
        {
            StandardErrorHandling(typeof(IHasValueExpression), hasvalue.ToString());
        }

        public virtual void visit(IPragmaAssertion assertion)
        {
            StandardErrorHandling(typeof(IPragmaAssertion), assertion.ToString());
        }
        #endregion
        #endregion

        /// <summary>
        /// stValue is the node's text from ToString and becomes the exception's first argument;
        /// itfType chooses the name shown in the message.
        /// </summary>
        private void StandardErrorHandling (Type itfType, string stValue)
        {
            // The lookup key is the interface's simple name, such as IIndexAccessExpression;
            // GetString returns null when the resource has no such key, and the raw type name is
            // shown instead.
            String stDisplayedLang = Strings.ResourceManager.GetString(itfType.Name);
            if (stDisplayedLang == null)
                stDisplayedLang = itfType.Name;
            // The display name fills the message's placeholder, and the new exception replaces any
            // earlier one.
            _onlineExpressionException = new OnlineExpressionException(stValue, String.Format(Strings.MonitoringOfExpressionTypeNotSupported_Error, stDisplayedLang));
        }

    }
}
