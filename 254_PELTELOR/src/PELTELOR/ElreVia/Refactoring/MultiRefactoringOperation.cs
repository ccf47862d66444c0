// The refactoring's multi-operation, in no file of the part: written from its callers (the performer wraps every
// operation in it and adds the depending operations that providers hand in, the factories create it, the
// configuration dialog beside it lists its operations and the selected ones).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Refactoring.MultiRefactoringOp
{
    /// <summary>
    /// Operations performed together. Each keeps the cross references it finds; the selected ones take part.
    /// An operation that conflicts with one already held is not added again, so collecting the depending
    /// operations ends once a round adds nothing new.
    /// </summary>
    internal sealed class MultiRefactoringOperation : IMultiRefactoringOperation
    {
        private readonly List<IRefactoringOperation> _operations = new List<IRefactoringOperation>();
        private readonly List<IRefactoringOperation> _selected = new List<IRefactoringOperation>();

        public MultiRefactoringOperation(IRefactoringOperation operation)
            : this(new[] { operation })
        {
        }

        public MultiRefactoringOperation(IEnumerable<IRefactoringOperation> operations)
        {
            if (operations == null)
                throw new ArgumentNullException(nameof(operations));
            foreach (var op in operations)
                AddDependingOperation(op);
        }

        public event EventHandler ConfigurationUpdated;

        /// <summary>Adds the operation unless it is there or conflicts with one that is; it starts selected unless it says otherwise.</summary>
        public void AddDependingOperation(IRefactoringOperation operation)
        {
            if (operation == null)
                throw new ArgumentNullException(nameof(operation));
            if (_operations.Contains(operation) || _operations.Any(op => op.Conflicts(operation)))
                return;
            _operations.Add(operation);
            var selectable = operation as IRefactoringOperationSupportsSelectedByDefault;
            if (selectable == null || selectable.SelectedByDefault)
                _selected.Add(operation);
            operation.ConfigurationUpdated += SubOperationConfigurationUpdated;
        }

        public IEnumerable<IRefactoringOperation> SelectedSubOperations
        {
            get { return _selected.AsReadOnly(); }
        }

        public int Count
        {
            get { return _operations.Count; }
        }

        public IRefactoringOperation this[int index]
        {
            get { return _operations[index]; }
        }

        public IEnumerator<IRefactoringOperation> GetEnumerator()
        {
            return _operations.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public string Description
        {
            get { return _operations.Count > 0 ? _operations[0].Description : string.Empty; }
        }

        public string ToolTip
        {
            get { return _operations.Count > 0 ? _operations[0].ToolTip : string.Empty; }
        }

        public string Reason
        {
            get { return _operations.Count > 0 ? _operations[0].Reason : string.Empty; }
        }

        /// <summary>The union of the selected operations' cross references, each mapped to its own operation.</summary>
        public void FindCrossReferences(out ICrossRefCollection crossrefs)
        {
            ICrossRefCollection result = CrossRefCollection.EMTPY;
            foreach (var op in _selected)
            {
                op.FindCrossReferences(out ICrossRefCollection own);
                if (own != null)
                    result = result.GetUnion(own);
            }
            crossrefs = result;
        }

        public bool Conflicts(IRefactoringOperation other)
        {
            if (other is IMultiRefactoringOperation multi)
                return multi.Any(Conflicts);
            return _operations.Any(op => op != other && op.Conflicts(other));
        }

        public bool IsPreconfigured
        {
            get { return _selected.All(op => op.IsPreconfigured); }
        }

        /// <summary>
        /// One operation configures itself; of several the user chooses in the dialog, then each chosen one that
        /// is not yet configured shows its own dialog.
        /// </summary>
        public DialogResult ShowPreconfigurationDialog(IWin32Window parent)
        {
            if (_operations.Count > 1)
            {
                DialogResult result = ShowSelectionDialog(parent);
                if (result != DialogResult.OK)
                    return result;
            }
            foreach (var op in _selected.ToList())
            {
                if (op.IsPreconfigured)
                    continue;
                DialogResult result = op.ShowPreconfigurationDialog(parent);
                if (result != DialogResult.OK)
                    return result;
            }
            return DialogResult.OK;
        }

        public Control HeaderPanel
        {
            get { return _operations.Count == 1 ? _operations[0].HeaderPanel : null; }
        }

        public bool IsReconfigurable
        {
            get { return _operations.Count > 1 || _operations.Any(op => op.IsReconfigurable); }
        }

        public void ShowReconfigurationDialog(IWin32Window parent)
        {
            if (_operations.Count == 1)
            {
                _operations[0].ShowReconfigurationDialog(parent);
                return;
            }
            if (ShowSelectionDialog(parent) == DialogResult.OK)
                ConfigurationUpdated?.Invoke(this, EventArgs.Empty);
        }

        private DialogResult ShowSelectionDialog(IWin32Window parent)
        {
            using (var dialog = new MultiRefactoringConfigurationDialog())
            {
                dialog.Initialize(this);
                DialogResult result = dialog.ShowDialog(parent);
                if (result == DialogResult.OK)
                {
                    _selected.Clear();
                    _selected.AddRange(dialog.SelectedOperations);
                }
                return result;
            }
        }

        public void OnRefactoringPerforming(object sender, RefactoringExecutionEventArgs args)
        {
            foreach (var op in _operations.OfType<IRefactoringOperationEvents>())
                op.OnRefactoringPerforming(sender, args);
        }

        public void OnRefactoringPerformed(object sender, RefactoringExecutionEventArgs args)
        {
            foreach (var op in _operations.OfType<IRefactoringOperationEvents>())
                op.OnRefactoringPerformed(sender, args);
        }

        public void OnRefactoringCommitted(object sender, RefactoringCommittedEventArgs args)
        {
            foreach (var op in _operations.OfType<IRefactoringOperationEvents>())
                op.OnRefactoringCommitted(sender, args);
        }

        public void OnRefactoringAborted(object sender, RefactoringAbortedEventArgs args)
        {
            foreach (var op in _operations.OfType<IRefactoringOperationEvents>())
                op.OnRefactoringAborted(sender, args);
        }

        private void SubOperationConfigurationUpdated(object sender, EventArgs e)
        {
            ConfigurationUpdated?.Invoke(this, e);
        }

        public void Dispose()
        {
            foreach (var op in _operations)
            {
                op.ConfigurationUpdated -= SubOperationConfigurationUpdated;
                op.Dispose();
            }
        }
    }

    /// <summary>The operations that follow the service's events (add and reorder variables); the multi-operation hands them on.</summary>
    internal interface IRefactoringOperationEvents
    {
        void OnRefactoringPerforming(object sender, RefactoringExecutionEventArgs args);
        void OnRefactoringPerformed(object sender, RefactoringExecutionEventArgs args);
        void OnRefactoringCommitted(object sender, RefactoringCommittedEventArgs args);
        void OnRefactoringAborted(object sender, RefactoringAbortedEventArgs args);
    }
}
