/*
 * Entry point for running a refactoring. PerformRefactoring takes an operation and an optional UI,
 * which defaults to null, and returns a bool. Listeners attach to the run through seven events.
 * The service also exposes its configuration, factories and helpers.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Refactoring
{
    [ReleasedInterface]
    public interface IRefactoringService 
    {
        bool PerformRefactoring(IRefactoringOperation operation, IRefactoringUI ui = null);

		/// <summary>
		/// Two events share RefactoringCancelEventArgs and two share RefactoringExecutionEventArgs.
		/// The other three each have their own argument type.
		/// </summary>
		event System.EventHandler<RefactoringCancelEventArgs> RefactoringPreconfiguring;
		event System.EventHandler<RefactoringCollectDependingRefactoringsEventArgs> CollectingDependentRefactorings;
		event System.EventHandler<RefactoringCancelEventArgs> RefactoringPrepared;
		event System.EventHandler<RefactoringExecutionEventArgs> RefactoringPerforming;
		event System.EventHandler<RefactoringExecutionEventArgs> RefactoringPerformed;
		event System.EventHandler<RefactoringCommittedEventArgs> RefactoringCommitted;
		event System.EventHandler<RefactoringAbortedEventArgs> RefactoringAborted;

        IRefactoringConfiguration Configuration { get; }
        IRefactoringFactories Factories { get; }
        IRefactoringHelper Helper { get; }
        IAutomaticRefactoringHelper AutomaticRefactoringHelper { get; }
    }
}
