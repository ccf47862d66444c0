using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>
    /// Before the refactoring runs; a handler sets Cancelled to stop it.
    /// </summary>
    public class RefactoringCancelEventArgs : EventArgs
    {
        public RefactoringCancelEventArgs(int nSourceProject, IMultiRefactoringOperation operation)
        {
            SourceProject = nSourceProject;
            Operation = operation;
        }

        public int SourceProject { get; }
        public IMultiRefactoringOperation Operation { get; }
        public bool Cancelled { get; set; }
    }

    /// <summary>
    /// Lets handlers add the operations that the refactoring's own operations make necessary.
    /// </summary>
    public class RefactoringCollectDependingRefactoringsEventArgs : RefactoringCancelEventArgs
    {
        private readonly Action<IRefactoringOperation> _addOperation;

        public RefactoringCollectDependingRefactoringsEventArgs(int nSourceProject, IMultiRefactoringOperation operation,
            Action<IRefactoringOperation> addOperation)
            : base(nSourceProject, operation)
        {
            _addOperation = addOperation;
        }

        public void AddOperation(IRefactoringOperation operation)
        {
            _addOperation(operation);
        }
    }

    /// <summary>
    /// A refactoring running from the source project into the destination project (the copy that
    /// gets changed).
    /// </summary>
    public class RefactoringExecutionEventArgs : EventArgs
    {
        private readonly MarkAsFailureCallback _markAsFailure;

        public RefactoringExecutionEventArgs(int nSourceProject, int nDestinationProject, IMultiRefactoringOperation operation,
            ICrossRefCollection crossReferences)
            : this(nSourceProject, nDestinationProject, operation, crossReferences, null)
        {
        }

        protected RefactoringExecutionEventArgs(int nSourceProject, int nDestinationProject, IMultiRefactoringOperation operation,
            ICrossRefCollection crossReferences, MarkAsFailureCallback markAsFailure)
        {
            ProjectHandle = nSourceProject;
            DestinationProject = nDestinationProject;
            Operation = operation;
            CrossReferences = crossReferences;
            _markAsFailure = markAsFailure;
        }

        public int ProjectHandle { get; }
        public int DestinationProject { get; }
        public IMultiRefactoringOperation Operation { get; }
        public ICrossRefCollection CrossReferences { get; }

        /// <summary>
        /// Records that changing the object failed; outside a performing pass nothing records it.
        /// </summary>
        public void MarkAsFailure(Guid objectGuid, Exception reason)
        {
            _markAsFailure?.Invoke(objectGuid, reason);
        }
    }

    /// <summary>
    /// One pass over the affected objects; structural callbacks registered here run for the object
    /// being changed.
    /// </summary>
    public class RefactoringExecutionPerformerEventArgs : RefactoringExecutionEventArgs
    {
        private readonly Action<StructuralRefactoringCallback> _addStructuralCallback;

        public RefactoringExecutionPerformerEventArgs(int nSourceProject, int nDestinationProject, IMultiRefactoringOperation operation,
            ICrossRefCollection crossReferences, bool bFirstRun, MarkAsFailureCallback markAsFailure,
            Action<StructuralRefactoringCallback> addStructuralCallback)
            : base(nSourceProject, nDestinationProject, operation, crossReferences, markAsFailure)
        {
            FirstRun = bFirstRun;
            _addStructuralCallback = addStructuralCallback;
        }

        public bool FirstRun { get; }

        public void AddStructuralRefactoringCallback(StructuralRefactoringCallback callback)
        {
            _addStructuralCallback(callback);
        }
    }

    /// <summary>
    /// The refactoring's changes were taken over.
    /// </summary>
    public class RefactoringCommittedEventArgs : RefactoringExecutionEventArgs
    {
        public RefactoringCommittedEventArgs(int nSourceProject, int nDestinationProject, IMultiRefactoringOperation operation,
            ICrossRefCollection crossReferences)
            : base(nSourceProject, nDestinationProject, operation, crossReferences)
        {
        }
    }

    /// <summary>
    /// The refactoring was cancelled by the user or ended with an exception; nothing was taken over.
    /// </summary>
    public class RefactoringAbortedEventArgs : RefactoringExecutionEventArgs
    {
        public RefactoringAbortedEventArgs(int nSourceProject, int nDestinationProject, IMultiRefactoringOperation operation,
            ICrossRefCollection crossReferences, bool bUserCancelled, Exception exception)
            : base(nSourceProject, nDestinationProject, operation, crossReferences)
        {
            UserCancelled = bUserCancelled;
            Exception = exception;
        }

        public bool UserCancelled { get; }
        public Exception Exception { get; }
    }
}
