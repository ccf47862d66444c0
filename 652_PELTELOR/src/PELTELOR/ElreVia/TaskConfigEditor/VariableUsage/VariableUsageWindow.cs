/*
 * Hosts the variable-usage table with its toolbar, filter controls and context menu, and forms the
 * view side of a pair with VariableUsageController. User actions such as column clicks, selection
 * changes, Ctrl+C, buttons, menu items and filter edits are forwarded to the controller through
 * _viewListener. The controller pushes state back through the IVariableUsageModelListener methods,
 * such as SetTableModel, CreateContextMenu, SetEnabled and the Show filter methods. While the
 * controller sets a filter control, _bFromController is raised so the resulting change event is
 * not sent back. SetEditor starts the first usage scan, and later compiles of the same application
 * start a new one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TaskConfigEditor.VariableUsage.TestAutomation;

namespace PELTELOR.ElreVia.TaskConfigEditor.VariableUsage
{
    public partial class VariableUsageWindow : UserControl, IVariableUsageModelListener
    {
        #region Member Variables

        /// <summary>
        /// Set by SetEditor; OnAfterCompile dereferences it for any non-empty GUID, so SetEditor
        /// must be called first.
        /// </summary>
        private TaskConfigEditor _editor;
        /// <summary>
        /// Created in the constructor with this window; it receives every user action and also
        /// serves as the processing-logic test automation support.
        /// </summary>
        private readonly IVariableUsageViewListener _viewListener;
        private readonly VariableUsagePresentationLayerTestAutomationSupport
            _presentationLayerTestAutomationSupport;
        /// <summary>
        /// Created once in CreateStaticContextMenuComponents and re-added each time
        /// CreateContextMenu rebuilds the menu.
        /// </summary>
        private ToolStripMenuItem _menuButtonItemBrowseCrossRefs;
        private ToolStripMenuItem _menuButtonItemCopy;
        /// <summary>
        /// True only while DoVariableUsageModelListenerAction runs, letting the filter handlers
        /// tell controller updates from user input.
        /// </summary>
        bool _bFromController;

        #endregion Member Variables

        #region Constructors

        /// <summary>
        /// InitializeComponent must run first because the context menu is attached to _ttv; the
        /// controller is created after the controls and menu items exist.
        /// </summary>
        public VariableUsageWindow()
        {
            InitializeComponent();
            CreateStaticContextMenuComponents();
            // Observer-Pattern
            _viewListener = new VariableUsageController(this);
            _presentationLayerTestAutomationSupport =
                new VariableUsagePresentationLayerTestAutomationSupport(this);
        }

        /// <summary>
        /// Attaches an empty context menu to _ttv and creates the two fixed items, which only
        /// CreateContextMenu adds to the menu.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods",
            MessageId = "System.Windows.Forms.ToolStripItemCollection.Add(System.String,System.Drawing.Image)"),
         SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        private void CreateStaticContextMenuComponents()
        {
            _ttv.ContextMenuStrip = new ContextMenuStrip();
            _menuButtonItemBrowseCrossRefs = new ToolStripMenuItem
                                   {
                                       Text = Resources.BrowseCrossRefs,
                                       Image = APEnvironment.Engine.ResourceManager.GetIcon(GetType(),
                                           "PELTELOR.ElreVia.TaskConfigEditor.Resources.CrossRefSmall.ico").ToBitmap()
                                   };
                _menuButtonItemBrowseCrossRefs.Click += OnMenuButtonItemBrowseCrossRefs_Activate;
                _menuButtonItemCopy = new ToolStripMenuItem
                                          {
                                              Text = Resources.CopyRows,
                                              Image = APEnvironment.Engine.ResourceManager.GetIcon(GetType(),
                                                  "PELTELOR.ElreVia.TaskConfigEditor.Resources.Copy.ico").ToBitmap()

                                          };
                _menuButtonItemCopy.Click += OnMenuButtonItemCopy_Activate;
        }

        #endregion Constructors

        #region IVariableUsageModelListener members

        /// <summary>
        /// Stores the editor and immediately asks the controller to determine variable usage for
        /// its application.
        /// </summary>
        public void SetEditor(TaskConfigEditor editor)
        {
            _editor = editor;
            _viewListener.DetermineVariableUsage(_editor.ApplicationGuid);
        }

        /// <summary>
        /// Compiles with an empty GUID or for another application are ignored, so only a compile of
        /// the edited application triggers a rescan.
        /// </summary>
        public void OnAfterCompile(CompileEventArgs e)
        {
            if (e.ApplicationGuid == Guid.Empty || e.ApplicationGuid != _editor.ApplicationGuid)
            {
                return;
            }

            // #8730
            _viewListener.DetermineVariableUsage(_editor.ApplicationGuid);
        }

        #endregion

        /// <summary>
        /// The controller receives the raw column index and decides the sort.
        /// </summary>
        private void OnColumnClick(object sender, ColumnClickEventArgs e)
        {
            _viewListener.SortByColumn(e.Column);
        }

        /// <summary>
        /// The selection is passed lazily; GetSelectedNodes reads the view only when the controller
        /// enumerates it.
        /// </summary>
        private void OnSelectionChanged(object sender, EventArgs e)
        {
            var selectedNodes = GetSelectedNodes();
            _viewListener.NodeSelectionChanged(selectedNodes);
        }

        /// <summary>
        /// Modifiers must equal Control exactly, so Ctrl+Shift+C does not copy.
        /// </summary>
        private void OnTreeTableViewKeyDown(object sender, KeyEventArgs e)
        {
            if (sender == _ttv)
            {
                if (Keys.Control == e.Modifiers && Keys.C == e.KeyCode)
                {
                    _viewListener.Copy();
                }
            }
        }

        private void OnButtonShowCrossReferences_Click(object sender, EventArgs e)
        {
            _viewListener.ShowCrossReferences();
        }

        private void OnButtonCopy_Click(object sender, EventArgs e)
        {
            _viewListener.Copy();
        }

        /// <summary>
        /// Skipped while the controller sets the checkbox itself. Otherwise the wait cursor shows
        /// during the recalculation, and the finally block resets it even if the controller throws.
        /// </summary>
        private void OnCheckboxFilterVarMultipleTasks_CheckedChanged(object sender, EventArgs e)
        {
            if (_bFromController)
            {
                return;
            }
            try
            {
                Cursor = Cursors.WaitCursor;
                _viewListener.FilterVariableUsedInMultipleTasksChanged(_cbFilterVarMultipleTasks.Checked);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void OnCheckboxFilterVarMultipleTasksWrite_CheckedChanged(object sender, EventArgs e)
        {
            if (_bFromController)
            {
                return;
            }
            try
            {
                Cursor = Cursors.WaitCursor;
                _viewListener.FilterVariableWrittenInMultipleTasksChanged(_cbFilterVarMultipleTasksWrite.Checked);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Each text change starts a new filter pass unless the change came from ShowTextualFilter.
        /// </summary>
        private void OnTextBoxFilter_TextChanged(object sender, EventArgs e)
        {
            if (_bFromController)
            {
                return;
            }
            try
            {
                Cursor = Cursors.WaitCursor;
                _viewListener.TextualFilterChanged(_textBoxFilter.Text);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void OnMenuButtonItemBrowseCrossRefs_Activate(object sender, EventArgs e)
        {
            _viewListener.ShowCrossReferences();
        }

        private void OnMenuButtonItemCopy_Activate(object sender, EventArgs e)
        {
            _viewListener.Copy();
        }

        /// <summary>
        /// Task items carry their task index in Tag; other senders and items without an int Tag are
        /// ignored, and the item's Checked state is passed as the requested visibility.
        /// </summary>
        private void OnMenuButtonItemTask_Activate(object sender, EventArgs e)
        {
            var menuItem = sender as ToolStripMenuItem;
            if (menuItem == null)
                return;
            var tag = menuItem.Tag;
            if (tag is int)
            {
                int iTaskId = (int) tag;
                _viewListener.TaskVisibilityChanged(iTaskId, menuItem.Checked);
            }
        }

        /// <summary>
        /// Maps each selected view node to its model node and yields only VariableUsageNode
        /// instances.
        /// </summary>
        private IEnumerable<VariableUsageNode> GetSelectedNodes()
        {
            var nCountSelectedNodes = _ttv.SelectedNodes.Count;
            for (var i = 0; i < nCountSelectedNodes; i++)
            {
                var modelNode = _ttv.GetModelNode(_ttv.SelectedNodes[i]);
                var node = modelNode as VariableUsageNode;
                if (node != null)
                {
                    yield return node;
                }
            }
        }

        /// <summary>
        /// Raises _bFromController around the action so that control events it raises synchronously
        /// are ignored by the handlers above; the finally block clears the flag even if the action
        /// throws.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes"),
         SuppressMessage("IDisposableAnalyzers.Correctness", "IDISP002:Dispose member")]
        private void DoVariableUsageModelListenerAction(Action action)
        {
            try
            {
                _bFromController = true;
                action();
            }
            finally
            {
                _bFromController = false;
            }
        }

        #region IVariableUsageModelListener members
        /// <summary>
        /// Rebuilds the menu with one item per task showing its visibility, a separator only when
        /// tasks exist, and then the two fixed items. Handlers are removed only from the task
        /// items, which carry an int Tag, since the fixed items are reused. The descriptions are
        /// enumerated twice, by the loop and by Any.
        /// </summary>
        public void CreateContextMenu(IEnumerable<TaskContextMenuDescription> taskContextMenuDescriptions)
        {
            var menuItemsForTasks = _ttv.ContextMenuStrip.Items
                                        .OfType<ToolStripMenuItem>()
                                        .Where(menuItem => menuItem.Tag is int)
                                        .ToList();
            foreach (var menuItem in menuItemsForTasks)
            {
                menuItem.Click -= OnMenuButtonItemTask_Activate;
            }
            _ttv.ContextMenuStrip.Items.Clear();
            foreach (var taskContextMenuDescription in taskContextMenuDescriptions)
            {
                var menuItem = new ToolStripMenuItem
                                   {
                                       Text = taskContextMenuDescription.Name,
                                       Tag = taskContextMenuDescription.Index,
                                       Checked = taskContextMenuDescription.Visible
                                   };
                menuItem.Click += OnMenuButtonItemTask_Activate;
                _ttv.ContextMenuStrip.Items.Add(menuItem);
            }
            if (taskContextMenuDescriptions.Any())
            {
                _ttv.ContextMenuStrip.Items.Add(new ToolStripSeparator());
            }
            _ttv.ContextMenuStrip.Items.Add(_menuButtonItemBrowseCrossRefs);
            _ttv.ContextMenuStrip.Items.Add(_menuButtonItemCopy);
        }
        /// <summary>
        /// The image order fixes the arrow indices used by VariableUsageModel.SortByColumn, 0 for
        /// ascending and 1 for descending. The model is given the view here, which it needs before
        /// Refill or sorting can run.
        /// </summary>
        public void SetTableModel(VariableUsageModel tableModel)
        {
            _ttv.Model = tableModel;
            var imageList = new ImageList();
            imageList.Images.Add(APEnvironment.Engine.ResourceManager.GetIcon(GetType(),
                "PELTELOR.ElreVia.TaskConfigEditor.Resources.Ascending.ico"));
            imageList.Images.Add(APEnvironment.Engine.ResourceManager.GetIcon(GetType(),
                "PELTELOR.ElreVia.TaskConfigEditor.Resources.Descending.ico"));
            // Used for columns.
            _ttv.SmallImageList = imageList;
            tableModel.SetTreeTableView(_ttv);
        }

        /// <summary>
        /// Only IncompleteHint is handled; any other position asserts in debug builds and is
        /// otherwise ignored.
        /// </summary>
        public void SetVisible(EEditorPosition eEditorPosition, bool bVisible)
        {
            switch (eEditorPosition)
            {
                case EEditorPosition.IncompleteHint:
                    _incompleteLabel.Visible = bVisible;
                    break;
                default:
                    Debug.Assert(false,
                            String.Format("Unhandled case {0} in Method VariableUsageWindows.SetVisible", eEditorPosition));
                    break;
            }
        }

        /// <summary>
        /// Keeps the enabled state of each toolbar button and its context menu item in step;
        /// unknown positions assert in debug builds only.
        /// </summary>
        public void SetEnabled(EEditorPosition eEditorPosition, bool bEnable)
        {
            switch (eEditorPosition)
            {
                case EEditorPosition.ShowCrossReferences:
                    _buttonShowCrossReferences.Enabled = bEnable;
                    _menuButtonItemBrowseCrossRefs.Enabled = bEnable;
                    break;
                case EEditorPosition.Copy:
                    _buttonCopy.Enabled = bEnable;
                    _menuButtonItemCopy.Enabled = bEnable;
                    break;
                default:
                    Debug.Assert(false,
                        String.Format("Unhandled case {0} in Method VariableUsageWindows.SetEnabled", eEditorPosition));
                    break;
            }
        }

        /// <summary>
        /// Setting Checked raises CheckedChanged only when the value changes, and the wrapper keeps
        /// that event from reaching the controller.
        /// </summary>
        public void ShowFilterVariableUsedInMultipleTasks(bool bFilterActive)
        {
            DoVariableUsageModelListenerAction(() => _cbFilterVarMultipleTasks.Checked = bFilterActive);
        }

        public void ShowFilterVariableWrittenInMultipleTasks(bool bFilterActive)
        {
            DoVariableUsageModelListenerAction(() => _cbFilterVarMultipleTasksWrite.Checked = bFilterActive);
        }

        public void ShowTextualFilter(string stTextualFilter)
        {
            DoVariableUsageModelListenerAction(() => _textBoxFilter.Text = stTextualFilter);
        }
        #endregion

        #region Properties
        internal IVariableUsageProcessingLogicTestAutomationSupport ProcessingLogicTestAutomationSupport
        {
            get { return _viewListener; }
        }

        internal IVariableUsagePresentationLayerTestAutomationSupport PresentationLayerTestAutomationSupport
        {
            get { return _presentationLayerTestAutomationSupport; }
        }

        /// <summary>
        /// Reads only the toolbar button, which SetEnabled keeps equal to the menu item; an
        /// unhandled position returns false after a debug assertion.
        /// </summary>
        internal bool IsEnabled(EEditorPosition eEditorPosition)
        {
            switch (eEditorPosition)
            {
                case EEditorPosition.ShowCrossReferences:
                    return _buttonShowCrossReferences.Enabled;
                case EEditorPosition.Copy:
                    return _buttonCopy.Enabled;
            }
            Debug.Assert(false, String.Format("Missing case {0} in VariableUsageWindow.IsEnabled", eEditorPosition));
            return false;
        }

        internal bool IsVisible(EEditorPosition eEditorPosition)
        {
            switch (eEditorPosition)
            {
                case EEditorPosition.IncompleteHint:
                    return _incompleteLabel.Visible;
            }
            Debug.Assert(false, String.Format("Missing case {0} in VariableUsageWindow.IsVisible", eEditorPosition));
            return false;
        }

        /// <summary>
        /// Null when no model is set or the model is not a VariableUsageModel.
        /// </summary>
        internal VariableUsageModel TableModel
        {
            get { return _ttv.Model as VariableUsageModel; }
        }
        #endregion Properties
    }
}
