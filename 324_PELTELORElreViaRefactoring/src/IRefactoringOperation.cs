using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>
    /// One refactoring step: it finds the cross references it changes, may be configured by a
    /// dialog first and tells whether it conflicts with another step.
    /// </summary>
    [ReleasedInterface]
    public interface IRefactoringOperation : IDisposable
    {
        string Description { get; }
        string ToolTip { get; }
        string Reason { get; }
        void FindCrossReferences(out ICrossRefCollection crossrefs);
        bool Conflicts(IRefactoringOperation other);
        bool IsPreconfigured { get; }
        DialogResult ShowPreconfigurationDialog(IWin32Window parent);
        Control HeaderPanel { get; }
        bool IsReconfigurable { get; }
        void ShowReconfigurationDialog(IWin32Window parent);
        event EventHandler ConfigurationUpdated;
    }

    /// <summary>
    /// The operations performed together in one refactoring; the events hand it to their handlers.
    /// </summary>
    [ReleasedInterface]
    public interface IMultiRefactoringOperation : IRefactoringOperation, IReadOnlyList<IRefactoringOperation>
    {
        // The sub-operations the user chose to carry out (the symbol configuration, 114, applies them).
        IEnumerable<IRefactoringOperation> SelectedSubOperations { get; }

        // Told by the refactoring service (254) before its own subscribers.
        void OnRefactoringPerforming(object sender, RefactoringExecutionEventArgs args);
        void OnRefactoringPerformed(object sender, RefactoringExecutionEventArgs args);
        void OnRefactoringCommitted(object sender, RefactoringCommittedEventArgs args);
        void OnRefactoringAborted(object sender, RefactoringAbortedEventArgs args);
    }

    /// <summary>
    /// Rename of the object (POU, method, ...) that Signature describes.
    /// </summary>
    [ReleasedInterface]
    public interface IRefactoringRenameSignatureOperation : IRefactoringRenameOperation
    {
    }
}
