/*
 * Gives each statement kind its own virtual visit overload whose default body throws
 * NotSupportedException, so a derived visitor overrides only the kinds it handles and fails with
 * an exception on any other. C# overload resolution picks the overload from the argument's
 * compile-time type, and the virtual call then runs the override of the visitor's runtime type.
 * The class has no fields and every method here throws, so it adds no behaviour of its own beyond
 * rejecting unhandled kinds.
 */
namespace VisuUtilities
{
    using System;
    using PELTELOR.ElreVia.Core.LanguageModel;

    /// <summary>
    /// This class implements visit methods that throw a NotSupportedException in order to reduce the amount of methods
    /// that needs to be overwritten.
    /// </summary>
    public class DummyBasClassWithNotImplementedStatementVisitMethods
    {
        #region IStatement

        #region IStatementWithExecutionState

        #region (IStatementOfCompoundStatement)

        /// <inheritdoc cref="IWhileStatement" />
        public virtual void visit(IWhileStatement whilst)
        {
            // Without an override, meeting a while statement raises this exception, which
            // propagates to whoever dispatched the call unless caught there.
            throw new NotSupportedException();
        }

        /// <inheritdoc cref="IRepeatStatement" />
        public virtual void visit(IRepeatStatement repeat)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc cref="IForStatement" />
        public virtual void visit(IForStatement forloop)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc cref="IExitStatement" />
        public virtual void visit(IExitStatement exit)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc cref="IContinueStatement" />
        public virtual void visit(IContinueStatement cont)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc cref="ISequenceStatement" />
        public virtual void visit(ISequenceStatement seq)
        {
            // The default does not descend into anything nested; an override that wants nested
            // statements visited must dispatch them itself.
            throw new NotSupportedException();
        }

        /// <inheritdoc cref="IIfStatement" />
        public virtual void visit(IIfStatement ifst)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc cref="IReturnStatement" />
        public virtual void visit(IReturnStatement returnst)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc cref="IJumpStatement" />
        public virtual void visit(IJumpStatement gotost)
        {
            throw new NotSupportedException();
        }
        #endregion

        /// <inheritdoc cref="ILabelStatement" />
        public virtual void visit(ILabelStatement label)
        {
            // The label overload sits outside the region of statements with execution state, but
            // it behaves the same and needs its own override.
            throw new NotSupportedException();
        }
        #endregion

        /// <inheritdoc cref="ICommentStatement" />
        public virtual void visit(ICommentStatement comment)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc cref="IPragmaStatement" />
        public virtual void visit(IPragmaStatement pragma)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc cref="IExpressionStatement" />
        public virtual void visit(IExpressionStatement expstat)
        {
            // An expression statement is handled here only as a whole; the derived class adds
            // separate overloads for assignment and call expressions.
            throw new NotSupportedException();
        }
        #endregion
    }
}
