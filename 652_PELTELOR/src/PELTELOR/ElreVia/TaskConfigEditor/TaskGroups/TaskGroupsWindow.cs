/*
 * User control that shows task groups and their tasks in a tree table view and passes user actions
 * to a TaskGroupController created in the constructor. Toolbar buttons, context menu entries and
 * the Delete key map to adding or removing a group. Selection changes, drag starts and drops are
 * first resolved to TaskGroupNode or TaskNode model nodes. Through ITaskGroupModelListener the
 * control takes in the table model, has its commands enabled or disabled, and selects nodes or
 * cells on request. When an owning tab page is set, it is brought to front before a cell is
 * focused.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using TD.SandBar;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProjectCompare;

using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskConfigEditor.TaskGroups
{
    public partial class TaskGroupsWindow : UserControl, ITaskGroupModelListener
    {
        /// <summary>
        /// Assigned once in the constructor; every event handler and editor call goes through it.
        /// </summary>
        private readonly ITaskGroupViewListener _taskGroupViewListener;

        /// <summary>
        /// Zugehörige Kontrollelemente
        /// Benötigt für die Sicherstellung der SChwarz/Gelb Registerkarten
        /// </summary>
        private System.Windows.Forms.TabControl _owningTabControl = null;
        /// <summary>
        /// Both fields must be set through SetOwningTabControlAndTagePage for FocusCell to switch
        /// tabs; if either is null, the switch is skipped.
        /// </summary>
        private System.Windows.Forms.TabPage    _owningTabPage    = null;

        /// <summary>
        /// InitializeComponent must run first, because the context menu items and the tree handlers
        /// below attach to _contextMenu and _ttv, which it creates.
        /// </summary>
        public TaskGroupsWindow()
        {
            InitializeComponent();
            // SandBarMenu
            ((MenuItemBase)_contextMenu).Items.AddRange(CreateContextMenu());
            // Attaches the Delete key and drag-and-drop handlers here; the selection handler is
            // attached in InitializeComponent.
            _ttv.KeyUp += OnTreeTableViewKeyUp;
            _ttv.NodeDrag += OnTreeTableViewNodeDrag;
            _ttv.DragDrop += OnDragDrop;
            _ttv.DragEnter += OnDragEnter;
            _ttv.DragOver += OnDragOver;

            // The controller receives this control as its view.
            _taskGroupViewListener = new TaskGroupController(this);
        }

        /// <summary>
        /// Zugehörige Kontrollelemente
        /// Benötigt für die sicherstellung der Schwarz/Gelb Registerkarten
        /// </summary>
        /// <param name="owningTabControl"> Das TabeControl auf dem das Tab sitzt</param>
        /// <param name="owningTabPage"> Das zu diesem Fenster zugehöriger TabPage</param>
        internal void SetOwningTabControlAndTagePage(System.Windows.Forms.TabControl owningTabControl, System.Windows.Forms.TabPage owningTabPage)
        {
            _owningTabControl = owningTabControl;
            _owningTabPage = owningTabPage;
        }

        #region Create Context Menu
        /// <summary>
        /// Creates the two menu items, stores them in the fields that SetEnabled later toggles, and
        /// returns them for the context menu. The remove item carries the Del shortcut alongside
        /// the KeyUp handling of Delete.
        /// </summary>
        private TD.SandBar.ToolbarItemBase[] CreateContextMenu()
        {
            _menuButtonItemAddEventHandler = new TD.SandBar.MenuButtonItem();
            _menuButtonItemRemoveEventHandler = new TD.SandBar.MenuButtonItem();
            _menuButtonItemAddEventHandler.Text = Helper.I18N("MenuItemAddGroup");
            _menuButtonItemAddEventHandler.Activate += this._menuButtonItemAddEventHandler_Activate;
            _menuButtonItemRemoveEventHandler.Shortcut = Shortcut.Del;
            _menuButtonItemRemoveEventHandler.Text = Helper.I18N("MenuItemRemoveGroup");
            _menuButtonItemRemoveEventHandler.Activate += this._menuButtonItemRemoveEventHandler_Activate;

            AssignIcon(_menuButtonItemAddEventHandler, "Add");
            AssignIcon(_menuButtonItemRemoveEventHandler, "Delete");

            TD.SandBar.ToolbarItemBase[] arMenuItems = new TD.SandBar.ToolbarItemBase[]
            {
                _menuButtonItemAddEventHandler, _menuButtonItemRemoveEventHandler
            };

            return arMenuItems;
        }

        private void AssignIcon(MenuButtonItem menuItem, string stIconName)
        {
            if (null != menuItem)
            {
                // Builds the resource name from the given icon name; for example, "Delete" yields
                // the Delete.ico resource under TaskConfigEditor.Resources.
                menuItem.Icon = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), string.Format(@"PELTELOR.ElreVia.TaskConfigEditor.Resources.{0}.ico", stIconName));
            }
        }
        #endregion

        /// <summary>
        /// Without a controller no standard command can run, so false is returned.
        /// </summary>
        internal bool CanExecuteStandardCommand(Guid commandGuid)
        {
            if (_taskGroupViewListener == null)
            {
                return false;
            }

            return _taskGroupViewListener.CanExecuteStandardCommand(commandGuid);
        }

        internal void ExecuteStandardCommand(Guid commandGuid)
        {
            if (_taskGroupViewListener != null)
            {
                _taskGroupViewListener.ExecuteStandardCommand(commandGuid);
            }
        }

        internal void SetEditor(TaskConfigEditor editor)
        {
            _taskGroupViewListener.SetOwningEditor(editor);
        }

        internal void DoAfterLogin()
        {
            _taskGroupViewListener.AfterLogin();
        }

        internal void DoAfterLogout()
        {
            _taskGroupViewListener.AfterLogout();
        }

        #region event listener

        private void OnButtonAddGroupClick(object sender, EventArgs e)
        {
            _taskGroupViewListener.AddTaskGroup();
        }

        private void OnButtonRemoveGroupClick(object sender, EventArgs e)
        {
            _taskGroupViewListener.RemoveTaskGroup();
        }

        private void _menuButtonItemAddEventHandler_Activate(object sender, EventArgs e)
        {
            _taskGroupViewListener.AddTaskGroup();
        }

        private void _menuButtonItemRemoveEventHandler_Activate(object sender, EventArgs e)
        {
            _taskGroupViewListener.RemoveTaskGroup();
        }

        /// <summary>
        /// Only the Delete key acts here, removing a group through the controller.
        /// </summary>
        private void OnTreeTableViewKeyUp(object sender, KeyEventArgs e)
        {
            if (Keys.Delete == e.KeyCode)
            {
                _taskGroupViewListener.RemoveTaskGroup();
            }
        }

        /// <summary>
        /// With no selection the controller receives null, and a selected task row, which is not a
        /// group, also casts to null. Only the first selected node counts; MultiSelect is set to
        /// false in InitializeComponent.
        /// </summary>
        private void OnTaskGroupsSelectionChanged(object sender, EventArgs e)
        {
            TaskGroupNode taskGroupNode = null;
            if (0 < _ttv.SelectedNodes.Count)
            {
                TreeTableViewNode treeTablgeViewNode = _ttv.SelectedNodes[0];
                taskGroupNode = _ttv.GetModelNode(treeTablgeViewNode) as TaskGroupNode;
            }
            _taskGroupViewListener.TaskGroupNodeSelected(taskGroupNode);
        }

        /// <summary>
        /// Only drags from this tree view are handled. The controller builds the data object and
        /// can decline by returning null; otherwise the drag is started with Move as the allowed
        /// effect.
        /// </summary>
        private void OnTreeTableViewNodeDrag(object sender, TreeTableViewDragEventArgs e)
        {
            DragDropEffects dragDropEffects = DragDropEffects.None;

            if (sender == _ttv)
            {
                TaskNode taskNode = _ttv.GetModelNode(e.Node) as TaskNode;

                DataObject dataObject = _taskGroupViewListener.BeginDrag(sender, taskNode, out dragDropEffects);

                if (dataObject != null)
                {
                    this._ttv.DoDragDrop(dataObject, DragDropEffects.Move);
                }
            }
        }

        /// <summary>
        /// The drop target is the group under the cursor, or the group of the task under it. Data
        /// that is not a TaskDragDropDataObject reaches the controller as null.
        /// </summary>
        private void OnDragDrop(object sender, DragEventArgs e)
        {
            TaskGroupNode taskGroupNode = this.GetTaskGroupNodeDuringDrag(sender, e);
            _taskGroupViewListener.EndDragDrop(taskGroupNode, e.Data as TaskDragDropDataObject);
        }

        

        /// <summary>
        /// The allowed effect is worked out again on entering and on every move, so the cursor
        /// follows the current target group.
        /// </summary>
        private void OnDragEnter(object sender, DragEventArgs e)
        {
            TaskGroupNode taskGroupNode = this.GetTaskGroupNodeDuringDrag(sender, e);
            e.Effect = _taskGroupViewListener.GetDragDropEffects(sender, taskGroupNode, e.Data as TaskDragDropDataObject);
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            TaskGroupNode taskGroupNode = GetTaskGroupNodeDuringDrag(sender, e);
            e.Effect = _taskGroupViewListener.GetDragDropEffects(sender, taskGroupNode, e.Data as TaskDragDropDataObject);
        }

        /// <summary>
        /// Maps the screen position of a drag event to a group: a group row gives itself, a task
        /// row gives its parent group, and empty space or other rows give null. Example: hovering
        /// over a task inside group A returns A's node.
        /// </summary>
        private TaskGroupNode GetTaskGroupNodeDuringDrag(object sender, DragEventArgs e)
        {
            TaskGroupNode taskGroupNode = null;
            Point point = new Point(e.X, e.Y);

            TreeTableViewNode currentNode = null;

            // DragEventArgs carries screen coordinates, so they are converted to client
            // coordinates before the hit test.
            point = this._ttv.PointToClient(point);
            currentNode = this._ttv.GetNodeAt(point.X, point.Y);
            if (null != currentNode)
            {
                taskGroupNode = _ttv.GetModelNode(currentNode) as TaskGroupNode;
            }
            if (null == taskGroupNode)
            {
                TaskNode taskNode = _ttv.GetModelNode(currentNode) as TaskNode;
                if (null != taskNode)
                {
                    taskGroupNode = taskNode.Parent as TaskGroupNode;
                }
            }
            return taskGroupNode;
        }
        #endregion

        #region ITaskGroupModelListener Members

        /// <summary>
        /// The model learns its view first. StoreState and RestoreState then bracket the model
        /// swap, so the view state saved beforehand is reapplied to the new model.
        /// </summary>
        public void SetTableModel(TaskGroupModel tableModel)
        {
            tableModel.SetTreeTableView(_ttv);
            _ttv.StoreState();
            _ttv.Model = tableModel;
            _ttv.RestoreState();
        }

        /// <summary>
        /// Keeps each toolbar button and its matching context menu entry in step; any other
        /// position is ignored.
        /// </summary>
        public void SetEnabled(Common.EEditorPosition eEditorPosition, bool bEnable)
        {
            switch (eEditorPosition)
            {
                case Common.EEditorPosition.AddTaskGroup:
                    {
                        this._buttonAddGroup.Enabled = bEnable;
                        this._menuButtonItemAddEventHandler.Enabled = bEnable;
                    }
                    break;

                case Common.EEditorPosition.RemoveTaskGroup:
                    {
                        this._buttonRemoveGroup.Enabled = bEnable;
                        this._menuButtonItemRemoveEventHandler.Enabled = bEnable;
                    }
                    break;
            }
        }

        /// <summary>
        /// Selects the view node for the group and focuses its column 0; a group without a view
        /// node is ignored.
        /// </summary>
        public void SelectNode(TaskGroupNode taskGroupNode)
        {
            var node = this._ttv.GetViewNode(taskGroupNode);

            if (node != null)
            {
                node.Selected = true;
                node.Focus(0);
            }
        }

        /// <summary>
        /// Brings the owning tab page to front, then selects the top-level row iRow and focuses
        /// column iCol. Rows are counted among the sentinel's direct children only, so iRow 0 is
        /// the first top-level node.
        /// </summary>
        public void FocusCell(int iRow, int iCol)
        {
            // Register in vorderdrund renduerne falls noetig
            if(_owningTabControl != null && _owningTabPage != null)
            {
                _owningTabControl.SelectedTab = _owningTabPage;
            }

            // Example: with three top-level nodes, iRow 2 is accepted, while iRow 3 or a negative
            // row does nothing.
            if (_ttv != null &&
               _ttv.Model != null &&
               0 <= iRow && iRow < _ttv.Model.Sentinel.ChildCount)
            {
               var Node = _ttv.Model.Sentinel.GetChild(iRow);

               if (Node != null)
               {
                     var viewNode = _ttv.GetViewNode(Node);
                     if (viewNode != null)
                     {
                        viewNode.Selected = true;
                        viewNode.Focus(iCol);
                     }
               }
            }
        }
        #endregion
    }
}
