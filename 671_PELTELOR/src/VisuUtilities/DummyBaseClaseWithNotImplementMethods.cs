namespace VisuUtilities
{
    using System;
    using PELTELOR.ElreVia.Core.LanguageModel;

    /// <summary>
    /// This class implements visit methods that throw a NotSupportedException in order to reduce the amount of methods
    /// that needs to be overwritten.
    /// </summary>
    public class DummyBaseClaseWithNotImplementMethods : DummyBasClassWithNotImplementedStatementVisitMethods
    {
        #region IStatement

        #region IExpressionStatement

        /// <inheritdoc cref="IAssignmentExpression" />
        public virtual void visit(IAssignmentExpression assign)
        {
            // An override here runs only when the argument's static type is the assignment
            // interface; the same object passed as an expression statement goes to the inherited
            // overload instead.
            throw new NotSupportedException();
        }

        /// <inheritdoc cref="ICallExpression" />
        public virtual void visit(ICallExpression call)
        {
            throw new NotSupportedException();
        }

        #endregion

        /// <inheritdoc cref="IEmptyStatement" />
        public virtual void visit(IEmptyStatement empty)
        {
            throw new NotSupportedException();
        }

        #region ICaseStatement

        /// <inheritdoc cref="ICaseRangeExpression" />
        public virtual void visit(ICaseRangeExpression caserange)
        {
            // Case ranges, case labels and whole case statements each have their own overload, so
            // overriding only one of them still leaves the other two throwing.
            throw new NotSupportedException();
        }

        /// <inheritdoc cref="ICaseLabelStatement" />
        public virtual void visit(ICaseLabelStatement caselabel)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc cref="ICaseStatement" />
        public virtual void visit(ICaseStatement casest)
        {
            throw new NotSupportedException();
        }

        #endregion

        /// <inheritdoc cref="IBreakPointStatement" />
        public virtual void visit(IBreakPointStatement bpstate)
        {
            // Throwing here means a visitor that meets a breakpoint statement fails instead of
            // ignoring it; an override with an empty body skips such statements.
            throw new NotSupportedException();
        }

        #endregion

        #region IExpression

        /// <inheritdoc cref="IDefineReference" />
        public virtual void visit(IDefineReference defref)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc cref="IVariableReference" />
        public virtual void visit(IVariableReference varref)
        {
            // Define, variable, type and Pou references are split into separate overloads, each
            // needing its own override.
            throw new NotSupportedException();
        }

        /// <inheritdoc cref="ITypeReference" />
        public virtual void visit(ITypeReference typeref)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc cref="IPouReference" />
        public virtual void visit(IPouReference pouref)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc cref="IDefinedExpression" />
        public virtual void visit(IDefinedExpression defexp)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc cref="IPragmaOperatorExpression" />
        public virtual void visit(IPragmaOperatorExpression popexp)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IPragmaStatement

        /// <inheritdoc cref="IPragmaIfStatement" />
        public virtual void visit(IPragmaIfStatement pifst)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc cref="IDefineStatement" />
        public virtual void visit(IDefineStatement defstate)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc cref="IHasTypeExpression" />
        public virtual void visit(IHasTypeExpression hastype)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc cref="IHasAttributeExpression" />
        public virtual void visit(IHasAttributeExpression hasattribute)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc cref="IHasValueExpression" />
        public virtual void visit(IHasValueExpression hasvalue)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc cref="IPragmaAssertion" />
        public virtual void visit(IPragmaAssertion assertion)
        {
            // An empty override here is the way to accept assertions without acting on them.
            throw new NotSupportedException();
        }
        #endregion
    }
}
