/*
 * Holds the variable-usage table for a TreeTableView and rebuilds that view's columns and rows
 * whenever a new set of nodes arrives. Refill first records the current column widths and the
 * sorted column. Fixed columns are recorded by position and task columns by the task index in
 * their Tag. It then rebuilds through RefillModel and restores the widths and the sort before
 * resuming the view's layout and updates. Columns 0 to 2 are fixed, followed by one column per
 * visible task in the order of Tasks. SortByColumn keeps the sort column and direction between
 * calls, and the clipboard methods turn the selected rows into tab-separated text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TaskConfigEditor.VariableUsage
{
    /// <summary>
    /// The <see cref="TreeTableView"/> has to be wrapped with our own <see cref="ITreeTableModel"/> implementation
    /// since the <see cref="TreeTableView"/> allows only one TreeTableModel to be set permanently.
    /// </summary>
    public class VariableUsageModel : AbstractTreeTableModel
    {
        /// <summary>
        /// View whose columns are read and rewritten here; it stays null until SetTreeTableView is
        /// called, so Refill, SortByColumn and the clipboard copy need that call first.
        /// </summary>
        private TreeTableView _ttv;
        /// <summary>
        /// Index of the column sorted last, or -1 for none; together with _bSortedAscending it
        /// decides whether SortByColumn toggles the direction or starts ascending.
        /// </summary>
        private int _iColumnIndexSorted = -1;
        private bool _bSortedAscending;
        /// <summary>
        /// Holds positions in Tasks, not column indices; RefillModel adds a column only for indices
        /// in this set, and the nodes count usage only for these tasks.
        /// </summary>
        private readonly HashSet<int> _hsVisibleTasks = new HashSet<int>();
        private readonly List<VariableUsageNode> _alVariableUsages = new List<VariableUsageNode>();
        /// <summary>
        /// Renderer of the variable name column, the only column using it; ApplyFilter passes the
        /// filter text here.
        /// </summary>
        private readonly HighlightingTreeTableViewRenderer _renderer = HighlightingTreeTableViewRenderer.Instance;

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        internal VariableUsageModel()
        {
        }

        internal void SetTreeTableView(TreeTableView ttv)
        {
            _ttv = ttv;
        }

        /// <summary>
        /// Positions in this array are the task indices stored in VisibleTasks and in the task
        /// column Tags; RefillModel reads its Length, so it must be set before Refill.
        /// </summary>
        internal ITaskInfo[] Tasks { get; set; }

        internal HashSet<int> VisibleTasks
        {
            get { return _hsVisibleTasks; }
        }

        internal List<VariableUsageNode> VariableUsages
        {
            get { return _alVariableUsages; }
        }

        internal bool IsTaskVisible(int nTaskId)
        {
            return _hsVisibleTasks.Contains(nTaskId);
        }

        /// <summary>
        /// Widths are read before the rebuild because RefillModel removes and recreates every
        /// column; a recorded width of -1 or 0 falls back to a default afterwards.
        /// </summary>
        internal void Refill(IEnumerable<VariableUsageNode> nodes)
        {
            // Preserve the column width from the current view.
            // The width is taken initially from this model, which is not present.
            var columnWidthVariableName = _ttv.Columns.Count > 0 ? _ttv.Columns[0].Width : -1;
            var columnWidthType = _ttv.Columns.Count > 1 ? _ttv.Columns[1].Width : -1;
            var columnWidthUsageCount = _ttv.Columns.Count > 2 ? _ttv.Columns[2].Width : -1;
            // Task column widths are keyed by task index, not position, so a width follows its
            // task. Example: task 2 in column 4 with width 120 moves to column 3 when task 1 is
            // hidden and still gets 120.
            var mapTaskIdToColumnWidth = new Dictionary<int, int>();
            if (_ttv.Columns.Count > 3)
            {
                for (var iColumnIndex = 3; iColumnIndex < UnderlyingModel.ColumnCount; iColumnIndex++)
                {
                    var iTaskId = (int)GetColumn(iColumnIndex).Tag;
                    mapTaskIdToColumnWidth.Add(iTaskId, _ttv.Columns[iColumnIndex].Width);
                }
            }

            // Remember sorting as we have to restore it.
            TreeTableViewColumn columnSorted = null;
            // Only indices above 0 are remembered, so a sort on the variable name column is not
            // restored after a refill; the column object is kept so its Tag can locate a task
            // column again.
            if (_iColumnIndexSorted > 0 && _iColumnIndexSorted < ColumnCount)
            {
                columnSorted = GetColumn(_iColumnIndexSorted);
            }

            // The finally block resumes layout and ends the update that RefillModel started, even
            // if the rebuild throws.
            try
            {
                RefillModel(nodes);
            }
            finally
            {
                // Reapply the column widths
                _ttv.Columns[0].Width = columnWidthVariableName > 0 ? columnWidthVariableName : 250;
                _ttv.Columns[1].Width = columnWidthType > 0 ? columnWidthType : 150;
                _ttv.Columns[2].Width = columnWidthUsageCount > 0 ? columnWidthUsageCount : 80;
                // A task column that did not exist before the refill gets the default width of 80.
                for (var iColumnIndex = 3; iColumnIndex < UnderlyingModel.ColumnCount; iColumnIndex++)
                {
                    var iTaskId = (int)GetColumn(iColumnIndex).Tag;
                    _ttv.Columns[iColumnIndex].Width =
                        mapTaskIdToColumnWidth.ContainsKey(iTaskId) ? mapTaskIdToColumnWidth[iTaskId] : 80;                    
                }
                
                // Restore the column sorting
                RestoreSorting(columnSorted);
                // Pairs with SuspendLayout and BeginUpdate at the start of RefillModel; the sort
                // above therefore runs while the view is still suspended.
                _ttv.ResumeLayout();
                _ttv.EndUpdate();
            }
        }

        /// <summary>
        /// A task column is looked up again by its Tag because its index may have changed, while a
        /// fixed column keeps its old index; nothing is sorted when the task column no longer
        /// exists.
        /// </summary>
        private void RestoreSorting(TreeTableViewColumn columnSorted)
        {
            if (columnSorted == null)
                return;
            var iColumnIndexSorted = _iColumnIndexSorted;
            if (columnSorted.Tag != null)
            {
                var iTaskId = (int) columnSorted.Tag;
                iColumnIndexSorted = GetColumnByTaskId(iTaskId);
            }
            if (iColumnIndexSorted <= 0)
                iColumnIndexSorted = -1;
            if (iColumnIndexSorted < 0)
                return;
            // SortByColumn toggles when the index equals _iColumnIndexSorted, so flipping first
            // keeps the direction: a descending sort on column 2 stays descending. If a task
            // column moved to a new index, SortByColumn starts ascending instead.
            _bSortedAscending = !_bSortedAscending;
            SortByColumn(iColumnIndexSorted);
        }

        /// <summary>
        /// Leaves the view inside BeginUpdate and SuspendLayout; Refill ends both in its finally
        /// block.
        /// </summary>
        private void RefillModel(IEnumerable<VariableUsageNode> nodes)
        {
            _ttv.BeginUpdate();
            _ttv.SuspendLayout();
            UnderlyingModel.ClearRootNodes();

            // Tear down the columns.
            for (var iColumnIndex = UnderlyingModel.ColumnCount - 1; iColumnIndex >= 0; iColumnIndex--)
            {
                // Removing from the last index down keeps the remaining indices valid during
                // removal.
                UnderlyingModel.RemoveColumn(iColumnIndex);
            }

            // Set the columns up again.
            UnderlyingModel.AddColumn(
                Resources.Variables,
                HorizontalAlignment.Left,
                _renderer,
                TextBoxTreeTableViewEditor.TextBox,
                false);
            UnderlyingModel.AddColumn(
                Resources.Type,
                HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox,
                false);
            UnderlyingModel.AddColumn(
                Resources.UsageCount,
                HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox,
                false);
            // Example: with three tasks and only indices 0 and 2 visible, columns 3 and 4 are
            // created with Tags 0 and 2.
            for (var iTaskIndex = 0; iTaskIndex < Tasks.Length; iTaskIndex++)
            {
                if (IsTaskVisible(iTaskIndex))
                {
                    var iColumnIndex = UnderlyingModel.AddColumn(
                        Tasks[iTaskIndex].TaskName,
                        HorizontalAlignment.Center,
                        LabelTreeTableViewRenderer.NormalString,
                        TextBoxTreeTableViewEditor.TextBox,
                        false);
                    // GetColumnByTaskId, Refill and VariableUsageNode.GetValue all use this Tag to
                    // map a column back to its task.
                    GetColumn(iColumnIndex).Tag = iTaskIndex;
                }
            }

            // Set the root nodes.
            foreach (var node in nodes)
            {
                UnderlyingModel.AddRootNode(node);
            }
        }

        /// <summary>
        /// Writes a header line from the view's column titles, then one line per selected node, all
        /// tab-separated; a null or empty selection does nothing.
        /// </summary>
        internal void CopySelectedNodesIntoClipboard(IEnumerable<VariableUsageNode> selectedNodes)
        {
            if (selectedNodes != null && selectedNodes.Any())
            {
                var sb = new LStringBuilder();
                // The flag becomes true after the first header, so a tab is written before every
                // header except the first.
                var bFirst = false;
                foreach (ColumnHeader header in _ttv.Columns)
                {
                    if (bFirst)
                    {
                        sb.Append(VariableUsageNode.DELIMITER_FOR_CLIPBOARD);
                    }
                    sb.Append(header.Text);
                    bFirst = true;
                }
                sb.AppendLine();
                foreach (var selectedNode in selectedNodes)
                {
                    sb.AppendLine(selectedNode.GetStringRepresentationForClipboard());
                }
                PutTextIntoClipboard(sb.ToString());
            }
        }

        /// <summary>
        /// Success ends the loop. On an ExternalException the loop either stops because the
        /// clipboard already holds this text, or waits 100 ms and retries. After five failures the
        /// text is dropped silently, so about half a second of waiting at most.
        /// </summary>
        private void PutTextIntoClipboard(string stText)
        {
            Debug.Assert(stText != null);

            // #11166
            // Guard against the exception "Requested Clipboard operation did not succeed",
            // Five tries, if not successfull, ignore it and leave it to the user to repeat this action
            for (var i = 0; i < 5; i++)
            {
                try
                {
                    // Passing true asks Windows Forms to keep the data on the clipboard after the
                    // application exits.
                    Clipboard.SetDataObject(stText, true);
                }
                catch (ExternalException)
                {
                    // Another Application interferes with the clipboard. Check if text is already set.
                    // This can happen, because SetDataObject does two things:
                    // 1. Throws ExternalException because of this interference.
                    // 2. Setting the data may not yet have been finished. 
                    try
                    {
                        var iData = Clipboard.GetDataObject();
                        if (iData != null && iData.GetDataPresent(DataFormats.StringFormat) &&
                            (iData.GetData(DataFormats.StringFormat) as string) == stText)
                        {
                            // Text was put into Clipboard successfully
                            break;
                        }
                    }
                    catch {} // never mind
                    Thread.Sleep(100);
                    continue;
                }
                break;
            }
        }

        /// <summary>
        /// Returns the column index by the given task id.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods")]
        private int GetColumnByTaskId(int nTaskId)
        {
            // Linear scan where the first match wins; columns with a null Tag, such as the fixed
            // ones built in RefillModel, are skipped.
            for (var iColumns = 0; iColumns < ColumnCount; iColumns++)
            {
                var column = GetColumn(iColumns);
                if (column.Tag != null && ((int)column.Tag) == nTaskId)
                    return iColumns;
            }
            return -1;
        }

        /// <summary>
        /// Sorts the nodes under the Sentinel with a VariableUsageColumnComparer for the chosen
        /// column and direction, then updates the header arrows.
        /// </summary>
        internal void SortByColumn(int iColumnIndex)
        {
            if (_iColumnIndexSorted == iColumnIndex)
                _bSortedAscending = !_bSortedAscending;
            else
            {
                _iColumnIndexSorted = iColumnIndex;
                _bSortedAscending = true;
            }
            UnderlyingModel.Sort(UnderlyingModel.Sentinel, false, new VariableUsageColumnComparer(iColumnIndex, _bSortedAscending));

            // Show the sorting indicator in the right column.
            for (var iColumns = 0; iColumns < _ttv.Columns.Count; iColumns++)
            {
                // Image indices 0 and 1 are the ascending and descending icons that
                // VariableUsageWindow.SetTableModel places in the view's image list.
                if (iColumns == _iColumnIndexSorted)
                {
                    // Set sorting indicator (arrow)
                    if (_bSortedAscending)
                        _ttv.Columns[iColumns].ImageIndex = 0;
                    else
                        _ttv.Columns[iColumns].ImageIndex = 1;
                }
                else
                {
                    // Remove sorting indicator (arrow) and alignment.
                    _ttv.Columns[iColumns].ImageIndex = -1;
                    _ttv.Columns[iColumns].TextAlign = HorizontalAlignment.Left;
                }
            }
        }
        
        /// <summary>
        /// Only hands the text to the variable name column's renderer; no rows are removed or added
        /// here.
        /// </summary>
        internal void ApplyFilter(string stFilter)
        {
            _renderer.SetFilter(stFilter);
        }

        /// <summary>
        /// Enumerates lazily and skips any child that is not a VariableUsageNode, so it reflects
        /// the model at enumeration time.
        /// </summary>
        internal IEnumerable<VariableUsageNode> GetRootNodes()
        {
            var nCountRootNodes = Sentinel.ChildCount;
            for (var i = 0; i < nCountRootNodes; i++)
            {
                var node = Sentinel.GetChild(i) as VariableUsageNode;
                if (node != null)
                {
                    yield return node;
                }
            }
        }

        /// <summary>
        /// Counts every child of the Sentinel, including any that GetRootNodes would skip.
        /// </summary>
        internal int GetRowCount()
        {
            return UnderlyingModel.Sentinel.ChildCount;
        }

        internal int GetColumnCount()
        {
            return UnderlyingModel.ColumnCount;
        }
    }
}
