/*
 * Entry point for running a refactoring, and the place where its lifecycle events are raised.
 * PerformRefactoring rejects a null operation and hands the work to a RefactoringPerformer, which
 * is disposed when the call returns. The performer is given this service, so it can raise events
 * through the internal On methods. For the performing, performed, committed and aborted stages,
 * the operation's own handler runs before the external subscribers. The configuration, factory and
 * helper properties only forward to Common.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Refactoring
{
    [TypeGuid("9FF9CA6B-4B5B-4D65-A4D6-992A8490A5A2")]
    [SystemInterface("PELTELOR.ElreVia.Refactoring.IRefactoringService")]
    public class RefactoringService : IRefactoringService
    {
        public bool PerformRefactoring(IRefactoringOperation operation, IRefactoringUI ui = null)
        {
            if (operation == null)
            {
                throw new ArgumentNullException(nameof(operation));
            }

            // The UI may be null; in that case the performer decides how the refactoring runs
            // without a dialog.
            using (var performer = new RefactoringPerformer(operation, ui, this))
            {
                return performer.PerformRefactoring();
            }
        }

        public event EventHandler<RefactoringCancelEventArgs> RefactoringPreconfiguring;
        public event EventHandler<RefactoringCollectDependingRefactoringsEventArgs> CollectingDependentRefactorings;
        public event EventHandler<RefactoringCancelEventArgs> RefactoringPrepared;
        public event EventHandler<RefactoringExecutionEventArgs> RefactoringPerforming;
        public event EventHandler<RefactoringExecutionEventArgs> RefactoringPerformed;
        public event EventHandler<RefactoringCommittedEventArgs> RefactoringCommitted;
        public event EventHandler<RefactoringAbortedEventArgs> RefactoringAborted;

        /// <summary>
        /// Cancel-style arguments let subscribers veto the refactoring before configuration and
        /// again once it is prepared.
        /// </summary>
        internal void OnRefactoringPreconfiguring(RefactoringCancelEventArgs args)
        {
            RefactoringPreconfiguring?.Invoke(this, args);
        }

        /// <summary>
        /// Subscribers can add dependent refactorings to the arguments so they run together with
        /// this one.
        /// </summary>
        internal void OnCollectingDependentRefactorings(RefactoringCollectDependingRefactoringsEventArgs args)
        {
            CollectingDependentRefactorings?.Invoke(this, args);
        }

        internal void OnRefactoringPrepared(RefactoringCancelEventArgs args)
        {
            RefactoringPrepared?.Invoke(this, args);
        }

        internal void OnRefactoringPerforing(RefactoringExecutionEventArgs args)
        {
            // The operation reacts first, so subscribers see any state it sets up for this stage.
            args.Operation.OnRefactoringPerforming(this, args);
            RefactoringPerforming?.Invoke(this, args);
        }

        internal void OnRefactoringPerformed(RefactoringExecutionEventArgs args)
        {
            args.Operation.OnRefactoringPerformed(this, args);
            RefactoringPerformed?.Invoke(this, args);
        }

        internal void OnRefactoringCommitted(RefactoringCommittedEventArgs args)
        {
            args.Operation.OnRefactoringCommitted(this, args);
            RefactoringCommitted?.Invoke(this, args);
        }

        internal void OnRefactoringAborted(RefactoringAbortedEventArgs args)
        {
            args.Operation.OnRefactoringAborted(this, args);
            RefactoringAborted?.Invoke(this, args);
        }

        public IRefactoringConfiguration Configuration => Common.Configuration;

        public IRefactoringFactories Factories => Common.Factories;

        public IRefactoringHelper Helper => Common.Helper;

        public IAutomaticRefactoringHelper AutomaticRefactoringHelper => Common.AutomaticRefactoringHelper;

        public void Initialize(bool firstCall)
        {
            if (firstCall)
            {
                this.PerformRefactoring(null, null);
            }
        }
    }
}
