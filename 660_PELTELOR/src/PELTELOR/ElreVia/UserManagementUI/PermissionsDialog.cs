/*
 * Shows and edits which user groups are granted or denied each permission of the primary project,
 * and exports or imports those settings to files. OnLoad fills two tree-table views, one of
 * permission targets and one of groups, from the primary project's handle, which it keeps in
 * _nProjectHandle for every later call. Each selection change, and each grant, deny or clear,
 * recomputes the state shown on every group row in UpdateControlStates from the selected
 * permissions. Grant, deny and clear write through the user management service inside one undo
 * compound action, batched per permission checker, and then refresh the display.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.UserManagementUI
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_dlg_permissions.htm")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/Permissions.htm")]
    [AssociatedOnlineHelpTopic("core.UserManagementUI.UserManagement.chm::/Permissions....htm")]
    public class PermissionsDialog : Form
    {
        /// <summary>
        /// Property key passed to GetProperty on an object's meta stub in
        /// GetUnresolvedObjectPermission; a result that is not an IObjectAccessProperty counts as
        /// no explicit setting.
        /// </summary>
        private static readonly Guid GUID_OBJECTACCESSPROPERTY = new Guid(0x66E0AA87, 0x603E, 0x4e95, 0xB7, 0xAC, 0xDA, 0x3C, 0x4A, 0x09, 0x9B, 0x35);

        private TreeTableView _actionsTreeTableView;
        private Label _permissionsLabel;
        private Panel _permissionsPanel;
        private Button _closeButton;
        private Label _actionsLabel;
        private Panel _legendPanel;
        private TreeTableView _permissionsTreeTableView;
        private PictureBox _grantedPictureBox;
        private PictureBox _deniedPictureBox;
        private PictureBox _clearedGrantedPictureBox;
        private PictureBox _clearedDeniedPictureBox;
        private Label _grantedLabel;
        private Label _deniedLabel;
        private Label _legendLabel;
        private Label _clearedGrantedLabel;
        private Label _clearedDeniedLabel;
        private GroupBox _divider;
        private Label _note1Label;
        private Label _note2Label;
        /// <summary>
        /// Handle of the primary project captured in OnLoad, or -1 when none is open; the models,
        /// the group lookup and the object checks all use it, and SetPermissionState opens an undo
        /// action only when it is not negative.
        /// </summary>
        private int _nProjectHandle;
        private ToolStripButton _grantButton;
        private ToolStripButton _denyButton;
        private ToolStripButton _clearButton;

        /// <summary>
        /// Opens the context menu holding the export-all, export-selected and import items; see
        /// OnExportImportButtonClick.
        /// </summary>
        private Button _exportImportButton;

        public PermissionsDialog()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // All open editors are saved first, then both tree models are built for the project
            // handle.
            APEnvironment.Engine.EditorManager.SaveAllEditors(true);
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            _nProjectHandle = (project != null) ? project.Handle : -1;

            _actionsTreeTableView.Model = new ActionsTreeTableModel(_nProjectHandle);
            _permissionsTreeTableView.Model = new GroupPermissionTreeTableModel(_nProjectHandle);

            // Takes the first group whose IsOwnerGroup is true; the loop stops there, so any later
            // owner group is not used for the note text.
            IGroup ownerGroup = null;
            foreach (IGroup group in APEnvironment.UserManagement.GetGroups(_nProjectHandle))
            {
                if (group.IsOwnerGroup)
                {
                    ownerGroup = group;
                    break;
                }
            }

            Debug.Assert(ownerGroup != null);
            _note2Label.Text = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OwnerIsAllowedToDoEverything"), ownerGroup.Name);

            // Sets the toolbar buttons and the group-row states for the initial selection.
            UpdateControlStates();
        }

        /// <summary>
        /// Enables grant, deny and clear only when at least one permission target and at least one
        /// group are selected. Then it recomputes each group row's GroupPermission from all
        /// selected permissions and raises a change for that row. With no permission selected the
        /// inner loop does not run, and every row is set to None.
        /// </summary>
        private void UpdateControlStates()
        {
            IPermissionChecker[] checkers;
            IPermission[] permissions = GetSelectedPermissions(out checkers);
            IGroup[] groups = GetSelectedGroups();

            Debug.Assert(permissions != null);
            Debug.Assert(groups != null);

            _grantButton.Enabled = ((permissions.Length > 0) && (groups.Length > 0));
            _denyButton .Enabled = ((permissions.Length > 0) && (groups.Length > 0));
            _clearButton.Enabled = ((permissions.Length > 0) && (groups.Length > 0));

            foreach (TreeTableViewNode node in _permissionsTreeTableView.Nodes)
            {
                GroupPermissionTreeTableNode groupPermissionTreeTableNode = _permissionsTreeTableView.GetModelNode(node) as GroupPermissionTreeTableNode;
                GroupPermission groupPermission = GroupPermission.None;

                // Combines the per-permission states. The first non-None value is kept, and a
                // later value that differs resets the row to None and stops the loop. Example:
                // Granted and Granted give Granted; Granted then Denied give None.
                for (int i = 0; i < permissions.Length; i++)
                {
                    IPermission permission = permissions[i];
                    IPermissionChecker checker = checkers[i];

                    PermissionState unresolvedPermissionState;
                    // Object checkers read the explicit setting from the object's access property
                    // instead of the checker; the resolved state below always comes from the
                    // checker.
                    if (checker is IObjectPermissionChecker)
                    {
                        unresolvedPermissionState = GetUnresolvedObjectPermission(groupPermissionTreeTableNode.Group.Id, permission, (IObjectPermissionChecker)checker);
                    }
                    else
                    {
                        unresolvedPermissionState = checker.GetPermissionState(groupPermissionTreeTableNode.Group.Id, permission.Id, false);
                    }

                    PermissionState resolvedPermissionState = checker.GetPermissionState(groupPermissionTreeTableNode.Group.Id, permission.Id, true);
                    GroupPermission currentPermission = GroupPermission.None;

                    // An explicit Granted or Denied shows as Granted or Denied. With no explicit
                    // setting, the row shows ClearedGranted or ClearedDenied according to the
                    // resolved state, or None if the resolved state is neither.
                    if (unresolvedPermissionState == PermissionState.Default)
                    {
                        if (resolvedPermissionState == PermissionState.Granted)
                        {
                            currentPermission = GroupPermission.ClearedGranted;
                        }
                        else if (resolvedPermissionState == PermissionState.Denied)
                        {
                            currentPermission = GroupPermission.ClearedDenied;
                        }
                    }
                    else if (unresolvedPermissionState == PermissionState.Granted)
                    {
                        currentPermission = GroupPermission.Granted;
                    }
                    else if (unresolvedPermissionState == PermissionState.Denied)
                    {
                        currentPermission = GroupPermission.Denied;
                    }

                    if (groupPermission == GroupPermission.None)
                    {
                        groupPermission = currentPermission;
                    }
                    else
                    {
                        if (groupPermission != currentPermission)
                        {
                            groupPermission = GroupPermission.None;
                            break;
                        }
                    }
                }

                groupPermissionTreeTableNode.GroupPermission = groupPermission;
                // Reports the row as changed by its index under the model's sentinel.
                _permissionsTreeTableView.Model.RaiseChanged(
                    new TreeTableModelEventArgs(null, _permissionsTreeTableView.Model.Sentinel.GetIndex(groupPermissionTreeTableNode), groupPermissionTreeTableNode));
            }
        }

        /// <summary>
        /// Returns the group's explicit setting for a permission tied to a project object. It
        /// returns Default when the checker maps the permission to no object, when the object has
        /// no access property under GUID_OBJECTACCESSPROPERTY, when the property has no permission
        /// id for the kind, or when the group has nothing specified. The kind is matched by its
        /// enum name via ToString.
        /// </summary>
        private PermissionState GetUnresolvedObjectPermission(Guid groupId, IPermission permission, IObjectPermissionChecker iObjectPermissionChecker)
        {
            ObjectPermissionKind objectPermissionKind;

            Guid guidObject = iObjectPermissionChecker.GetObjectGuid(_nProjectHandle, permission.Id, out objectPermissionKind);
            if (guidObject == Guid.Empty)
            {
                return PermissionState.Default;
            }

            IObjectAccessProperty objectAccessProperty = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, guidObject).GetProperty(GUID_OBJECTACCESSPROPERTY) as IObjectAccessProperty;
            if (objectAccessProperty == null)
            {
                return PermissionState.Default;
            }

            Guid permissionId = objectAccessProperty.GetPermissionId(objectPermissionKind.ToString());
            if (permissionId == Guid.Empty)
            {
                return PermissionState.Default;
            }

            if (objectAccessProperty.IsPermissionSpecified(groupId, permissionId))
            {
                if (objectAccessProperty.IsPermissionGranted(groupId, permissionId))
                {
                    return PermissionState.Granted;
                }
                else
                {
                    return PermissionState.Denied;
                }
            }
            else
            {
                return PermissionState.Default;
            }
        }

        /// <summary>
        /// Returns the permissions of the selected target nodes, with their checkers in a parallel
        /// array, so index i of both belongs to the same node. Selected nodes that are not a
        /// TargetTreeTableNode are skipped, and an empty selection yields two empty arrays.
        /// </summary>
        private IPermission[] GetSelectedPermissions(out IPermissionChecker[] checkers)
        {
            ArrayList permissions = new ArrayList();
            ArrayList checkersList = new ArrayList();
            foreach (TreeTableViewNode node in _actionsTreeTableView.SelectedNodes)
            {
                TargetTreeTableNode targetTreeTableNode = _actionsTreeTableView.GetModelNode(node) as TargetTreeTableNode;
                if (targetTreeTableNode != null)
                {
                    permissions.Add(targetTreeTableNode.Permission);
                    checkersList.Add(targetTreeTableNode.GetPermissionChecker());
                }
            }
            IPermission[] result = new IPermission[permissions.Count];
            permissions.CopyTo(result);
            checkers = new IPermissionChecker[checkersList.Count];
            checkersList.CopyTo(checkers);
            return result;
        }

        /// <summary>
        /// Treats a permission as selected when its node in the actions view, or any ancestor of
        /// that node, is selected, so selecting a parent covers all its descendants. Returns false
        /// when the permission has no view node. ExportSelectedPermissionsCallback receives this
        /// dialog in OnExportSelectedPermissionsItemClick.
        /// </summary>
        public bool IsSelectedForExport(IPermission permission)
        {
            ActionsTreeTableModel actionsTreeTableModel = _actionsTreeTableView.Model as ActionsTreeTableModel;
            TargetTreeTableNode permissionNode = (actionsTreeTableModel != null) ? actionsTreeTableModel.GetTargetNode(permission) : null;
            TreeTableViewNode viewNode = _actionsTreeTableView.GetViewNode(permissionNode);
            if (viewNode == null)
            {
                return false;
            }
            if (viewNode.Selected)
            {
                return true;
            }
            for (TreeTableViewNode parent = viewNode.Parent; parent != null; parent = parent.Parent)
            {
                if (parent.Selected)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Collects the groups of the selected rows. Rows that are not a
        /// GroupPermissionTreeTableNode are skipped, and no selection gives an empty array.
        /// </summary>
        private IGroup[] GetSelectedGroups()
        {
            ArrayList groups = new ArrayList();
            foreach (TreeTableViewNode node in _permissionsTreeTableView.SelectedNodes)
            {
                GroupPermissionTreeTableNode groupPermissionTreeTableNode = _permissionsTreeTableView.GetModelNode(node) as GroupPermissionTreeTableNode;
                if (groupPermissionTreeTableNode != null)
                {
                    groups.Add(groupPermissionTreeTableNode.Group);
                }
            }
            IGroup[] result = new IGroup[groups.Count];
            groups.CopyTo(result);
            return result;
        }

        /// <summary>
        /// Applies one state to every selected permission for every selected group, calling
        /// SetPermissionState on the user management service once per distinct checker. Any
        /// exception is reported as an error message. The finally block still restores the cursor
        /// and closes the undo action, and the display is refreshed afterwards in every case.
        /// </summary>
        private void SetPermissionState(PermissionState permissionState)
        {
            IUndoManager undoManager = null;

            try
            {
                Cursor = Cursors.WaitCursor;

                // Without a project handle no undo manager is fetched, so the changes are made
                // outside any undo action.
                if (_nProjectHandle >= 0)
                {
                    undoManager = APEnvironment.ObjectMgr.GetUndoManager(_nProjectHandle);
                    undoManager.BeginCompoundAction("Set Permissions");
                }

                IPermissionChecker[] iPermissionCheckers;
                IPermission[] iPermissions = GetSelectedPermissions(out iPermissionCheckers);
                IGroup[] iGroups = GetSelectedGroups();
                Debug.Assert(iPermissions != null);
                Debug.Assert(iGroups != null);

                Guid[] guids = new Guid[iGroups.Length];
                for (int i = 0; i < guids.Length; i++)
                {
                    guids[i] = iGroups[i].Id;
                }

                ArrayList iPermissionsArrayList = new ArrayList(iPermissions);
                ArrayList iPermissionCheckersArrayList = new ArrayList(iPermissionCheckers);
                Debug.Assert(iPermissionsArrayList.Count == iPermissionCheckersArrayList.Count);

                // Groups the entries by checker reference. Each pass takes the checker at index 0,
                // removes every entry sharing it, and sends their ids in one call. Walking
                // backwards keeps the unvisited indices valid while removing. Example: checkers A,
                // B, A give a first call for A with the ids of entries 2 and 0, then a call for B.
                while (iPermissionsArrayList.Count > 0)
                {
                    IPermissionChecker iPermissionChecker = (IPermissionChecker)iPermissionCheckersArrayList[0];
                    ArrayList permissionIds = new ArrayList();
                    for (int i = iPermissionsArrayList.Count - 1; i >= 0; i--)
                    {
                        if (iPermissionCheckersArrayList[i] == iPermissionChecker)
                        {
                            permissionIds.Add(((IPermission)iPermissionsArrayList[i]).Id);
                            iPermissionsArrayList.RemoveAt(i);
                            iPermissionCheckersArrayList.RemoveAt(i);
                        }
                    }

                    Guid[] guidsPermissionIds = new Guid[permissionIds.Count];
                    permissionIds.CopyTo(guidsPermissionIds);
                    ((IUserManagement3)APEnvironment.UserManagement).SetPermissionState(iPermissionChecker, guids, guidsPermissionIds, permissionState);
                }
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
            finally
            {
                Cursor = Cursors.Default;
            
                if (undoManager != null)
                {
                    undoManager.EndCompoundAction();
                }

            }

            UpdateControlStates();
        }

        #region Designer

        private IContainer components;

        /// <summary>
        /// Builds the layout from resources. The close button is both the accept and the cancel
        /// button, with result OK. Both views allow multiple selection and call UpdateControlStates
        /// when their selection changes. Both file dialogs default to the perms extension.
        /// </summary>
        private void InitializeComponent()
        {

            this.components = new Container();
            ToolStrip toolStrip1 = new System.Windows.Forms.ToolStrip();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PermissionsDialog));
            this._grantButton = new System.Windows.Forms.ToolStripButton();
            this._denyButton = new System.Windows.Forms.ToolStripButton();
            this._clearButton = new System.Windows.Forms.ToolStripButton();
            this._actionsLabel = new System.Windows.Forms.Label();
            this._actionsTreeTableView = new TreeTableView();
            this._permissionsLabel = new System.Windows.Forms.Label();
            this._permissionsPanel = new System.Windows.Forms.Panel();
            this._permissionsTreeTableView = new TreeTableView();
            this._legendPanel = new System.Windows.Forms.Panel();
            this._clearedDeniedLabel = new System.Windows.Forms.Label();
            this._clearedGrantedLabel = new System.Windows.Forms.Label();
            this._legendLabel = new System.Windows.Forms.Label();
            this._deniedLabel = new System.Windows.Forms.Label();
            this._grantedLabel = new System.Windows.Forms.Label();
            this._clearedDeniedPictureBox = new System.Windows.Forms.PictureBox();
            this._clearedGrantedPictureBox = new System.Windows.Forms.PictureBox();
            this._deniedPictureBox = new System.Windows.Forms.PictureBox();
            this._grantedPictureBox = new System.Windows.Forms.PictureBox();
            this._closeButton = new System.Windows.Forms.Button();
            this._divider = new System.Windows.Forms.GroupBox();
            this._note1Label = new System.Windows.Forms.Label();
            this._note2Label = new System.Windows.Forms.Label();
            _exportImportButton = new System.Windows.Forms.Button();
            _exportImportContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            _exportAllPermissionsItem = new System.Windows.Forms.ToolStripMenuItem();
            _exportSelectedPermissionsItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            _importPermissionsItem = new System.Windows.Forms.ToolStripMenuItem();
            _exportDialog = new System.Windows.Forms.SaveFileDialog();
            _importDialog = new System.Windows.Forms.OpenFileDialog();
            toolStrip1.SuspendLayout();
            this._permissionsPanel.SuspendLayout();
            this._legendPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._clearedDeniedPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._clearedGrantedPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._deniedPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._grantedPictureBox)).BeginInit();
            _exportImportContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._grantButton,
            this._denyButton,
            this._clearButton});
            resources.ApplyResources(toolStrip1, "toolStrip1");
            toolStrip1.Name = "toolStrip1";
            // 
            // _grantButton
            // 
            resources.ApplyResources(this._grantButton, "_grantButton");
            this._grantButton.Name = "_grantButton";
            this._grantButton.Click += new System.EventHandler(this.OnGrantButtonClick);
            // 
            // _denyButton
            // 
            resources.ApplyResources(this._denyButton, "_denyButton");
            this._denyButton.Name = "_denyButton";
            this._denyButton.Click += new System.EventHandler(this.OnDenyButtonClick);
            // 
            // _clearButton
            // 
            resources.ApplyResources(this._clearButton, "_clearButton");
            this._clearButton.Name = "_clearButton";
            this._clearButton.Click += new System.EventHandler(this.OnClearButtonClick);
            // 
            // _actionsLabel
            // 
            resources.ApplyResources(this._actionsLabel, "_actionsLabel");
            this._actionsLabel.Name = "_actionsLabel";
            // 
            // _actionsTreeTableView
            // 
            this._actionsTreeTableView.AllowColumnReorder = false;
            this._actionsTreeTableView.AutoRestoreSelection = false;
            this._actionsTreeTableView.BackColor = System.Drawing.SystemColors.Window;
            this._actionsTreeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._actionsTreeTableView.DoNotShrinkColumnsAutomatically = false;
            this._actionsTreeTableView.ForceFocusOnClick = false;
            this._actionsTreeTableView.GridLines = false;
            this._actionsTreeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._actionsTreeTableView.HideSelection = false;
            this._actionsTreeTableView.ImmediateEdit = false;
            this._actionsTreeTableView.Indent = 20;
            this._actionsTreeTableView.KeepColumnWidthsAdjusted = true;
            resources.ApplyResources(this._actionsTreeTableView, "_actionsTreeTableView");
            this._actionsTreeTableView.Model = null;
            this._actionsTreeTableView.MultiSelect = true;
            this._actionsTreeTableView.Name = "_actionsTreeTableView";
            this._actionsTreeTableView.NoSearchStrings = false;
            this._actionsTreeTableView.OnlyWhenFocused = false;
            this._actionsTreeTableView.OpenEditOnDblClk = false;
            this._actionsTreeTableView.ReadOnly = false;
            this._actionsTreeTableView.Scrollable = true;
            this._actionsTreeTableView.ShowLines = true;
            this._actionsTreeTableView.ShowPlusMinus = true;
            this._actionsTreeTableView.ShowRootLines = true;
            this._actionsTreeTableView.ToggleOnDblClk = false;
            this._actionsTreeTableView.SelectionChanged += new System.EventHandler(this.OnActionsTreeTableViewSelectionChanged);
            // 
            // _permissionsLabel
            // 
            resources.ApplyResources(this._permissionsLabel, "_permissionsLabel");
            this._permissionsLabel.Name = "_permissionsLabel";
            // 
            // _permissionsPanel
            // 
            this._permissionsPanel.Controls.Add(this._permissionsTreeTableView);
            this._permissionsPanel.Controls.Add(toolStrip1);
            this._permissionsPanel.Controls.Add(this._legendPanel);
            resources.ApplyResources(this._permissionsPanel, "_permissionsPanel");
            this._permissionsPanel.Name = "_permissionsPanel";
            // 
            // _permissionsTreeTableView
            // 
            this._permissionsTreeTableView.AllowColumnReorder = false;
            this._permissionsTreeTableView.AutoRestoreSelection = false;
            this._permissionsTreeTableView.BackColor = System.Drawing.SystemColors.Window;
            this._permissionsTreeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._permissionsTreeTableView, "_permissionsTreeTableView");
            this._permissionsTreeTableView.DoNotShrinkColumnsAutomatically = false;
            this._permissionsTreeTableView.ForceFocusOnClick = false;
            this._permissionsTreeTableView.GridLines = false;
            this._permissionsTreeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._permissionsTreeTableView.HideSelection = false;
            this._permissionsTreeTableView.ImmediateEdit = false;
            this._permissionsTreeTableView.Indent = 20;
            this._permissionsTreeTableView.KeepColumnWidthsAdjusted = true;
            this._permissionsTreeTableView.Model = null;
            this._permissionsTreeTableView.MultiSelect = true;
            this._permissionsTreeTableView.Name = "_permissionsTreeTableView";
            this._permissionsTreeTableView.NoSearchStrings = false;
            this._permissionsTreeTableView.OnlyWhenFocused = false;
            this._permissionsTreeTableView.OpenEditOnDblClk = false;
            this._permissionsTreeTableView.ReadOnly = false;
            this._permissionsTreeTableView.Scrollable = true;
            this._permissionsTreeTableView.ShowLines = false;
            this._permissionsTreeTableView.ShowPlusMinus = false;
            this._permissionsTreeTableView.ShowRootLines = false;
            this._permissionsTreeTableView.ToggleOnDblClk = false;
            this._permissionsTreeTableView.SelectionChanged += new System.EventHandler(this.OnPermissionsTreeTableViewSelectionChanged);
            // 
            // _legendPanel
            // 
            this._legendPanel.Controls.Add(this._clearedDeniedLabel);
            this._legendPanel.Controls.Add(this._clearedGrantedLabel);
            this._legendPanel.Controls.Add(this._legendLabel);
            this._legendPanel.Controls.Add(this._deniedLabel);
            this._legendPanel.Controls.Add(this._grantedLabel);
            this._legendPanel.Controls.Add(this._clearedDeniedPictureBox);
            this._legendPanel.Controls.Add(this._clearedGrantedPictureBox);
            this._legendPanel.Controls.Add(this._deniedPictureBox);
            this._legendPanel.Controls.Add(this._grantedPictureBox);
            resources.ApplyResources(this._legendPanel, "_legendPanel");
            this._legendPanel.Name = "_legendPanel";
            // 
            // _clearedDeniedLabel
            // 
            resources.ApplyResources(this._clearedDeniedLabel, "_clearedDeniedLabel");
            this._clearedDeniedLabel.Name = "_clearedDeniedLabel";
            // 
            // _clearedGrantedLabel
            // 
            resources.ApplyResources(this._clearedGrantedLabel, "_clearedGrantedLabel");
            this._clearedGrantedLabel.Name = "_clearedGrantedLabel";
            // 
            // _legendLabel
            // 
            resources.ApplyResources(this._legendLabel, "_legendLabel");
            this._legendLabel.Name = "_legendLabel";
            // 
            // _deniedLabel
            // 
            resources.ApplyResources(this._deniedLabel, "_deniedLabel");
            this._deniedLabel.Name = "_deniedLabel";
            // 
            // _grantedLabel
            // 
            resources.ApplyResources(this._grantedLabel, "_grantedLabel");
            this._grantedLabel.Name = "_grantedLabel";
            // 
            // _clearedDeniedPictureBox
            // 
            resources.ApplyResources(this._clearedDeniedPictureBox, "_clearedDeniedPictureBox");
            this._clearedDeniedPictureBox.Name = "_clearedDeniedPictureBox";
            this._clearedDeniedPictureBox.TabStop = false;
            // 
            // _clearedGrantedPictureBox
            // 
            resources.ApplyResources(this._clearedGrantedPictureBox, "_clearedGrantedPictureBox");
            this._clearedGrantedPictureBox.Name = "_clearedGrantedPictureBox";
            this._clearedGrantedPictureBox.TabStop = false;
            // 
            // _deniedPictureBox
            // 
            resources.ApplyResources(this._deniedPictureBox, "_deniedPictureBox");
            this._deniedPictureBox.Name = "_deniedPictureBox";
            this._deniedPictureBox.TabStop = false;
            // 
            // _grantedPictureBox
            // 
            resources.ApplyResources(this._grantedPictureBox, "_grantedPictureBox");
            this._grantedPictureBox.Name = "_grantedPictureBox";
            this._grantedPictureBox.TabStop = false;
            // 
            // _closeButton
            // 
            this._closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this._closeButton, "_closeButton");
            this._closeButton.Name = "_closeButton";
            // 
            // _divider
            // 
            resources.ApplyResources(this._divider, "_divider");
            this._divider.Name = "_divider";
            this._divider.TabStop = false;
            // 
            // _note1Label
            // 
            resources.ApplyResources(this._note1Label, "_note1Label");
            this._note1Label.Name = "_note1Label";
            // 
            // _note2Label
            // 
            resources.ApplyResources(this._note2Label, "_note2Label");
            this._note2Label.Name = "_note2Label";
            //
            // _exportImportButton
            //
            resources.ApplyResources(this._exportImportButton, "_exportImportButton");
            this._exportImportButton.Name = "_exportImportButton";
            this._exportImportButton.UseVisualStyleBackColor = true;
            this._exportImportButton.Click += new System.EventHandler(this.OnExportImportButtonClick);
            // 
            // _exportDialog
            // 
            resources.ApplyResources(this._exportDialog, "_exportDialog");
            this._exportDialog.DefaultExt = "perms";
            // 
            // _importDialog
            //
            resources.ApplyResources(_importDialog, "_importDialog");
            _importDialog.DefaultExt = "perms";
            // 
            // _exportImportContextMenu
            // 
            _exportImportContextMenu.Name = "contextMenuStrip1";
            _exportImportContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._exportAllPermissionsItem,
            this._exportSelectedPermissionsItem,
            toolStripMenuItem1,
            this._importPermissionsItem});
            resources.ApplyResources(_exportImportContextMenu, "_exportImportContextMenu");
            // 
            // _exportAllPermissionsItem
            // 
            this._exportAllPermissionsItem.Name = "_exportAllPermissionsItem";
            resources.ApplyResources(this._exportAllPermissionsItem, "_exportAllPermissionsItem");
            this._exportAllPermissionsItem.Click += new System.EventHandler(this.OnExportAllPermissionsItemClick);
            // 
            // _exportSelectedPermissionsItem
            // 
            this._exportSelectedPermissionsItem.Name = "_exportSelectedPermissionsItem";
            resources.ApplyResources(this._exportSelectedPermissionsItem, "_exportSelectedPermissionsItem");
            this._exportSelectedPermissionsItem.Click += new System.EventHandler(this.OnExportSelectedPermissionsItemClick);
            // 
            // toolStripMenuItem1
            // 
            toolStripMenuItem1.Name = "toolStripMenuItem1";
            resources.ApplyResources(toolStripMenuItem1, "toolStripMenuItem1");
            // 
            // _importPermissionsItem
            // 
            this._importPermissionsItem.Name = "_importPermissionsItem";
            resources.ApplyResources(this._importPermissionsItem, "_importPermissionsItem");
            this._importPermissionsItem.Click += new System.EventHandler(this.OnImportPermissionsItemClick);
            // 
            // PermissionsDialog
            // 
            this.AcceptButton = this._closeButton;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this._closeButton;
            this.Controls.Add(this._exportImportButton);
            this.Controls.Add(this._note2Label);
            this.Controls.Add(this._note1Label);
            this.Controls.Add(this._divider);
            this.Controls.Add(this._actionsTreeTableView);
            this.Controls.Add(this._closeButton);
            this.Controls.Add(this._permissionsPanel);
            this.Controls.Add(this._permissionsLabel);
            this.Controls.Add(this._actionsLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PermissionsDialog";
            this.ShowInTaskbar = false;
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            this._permissionsPanel.ResumeLayout(false);
            this._permissionsPanel.PerformLayout();
            this._legendPanel.ResumeLayout(false);
            this._legendPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._clearedDeniedPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._clearedGrantedPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._deniedPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._grantedPictureBox)).EndInit();
            _exportImportContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void OnActionsTreeTableViewSelectionChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        private void OnPermissionsTreeTableViewSelectionChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        private void OnGrantButtonClick(object sender, EventArgs e)
        {
            SetPermissionState(PermissionState.Granted);
        }

        private void OnDenyButtonClick(object sender, EventArgs e)
        {
            SetPermissionState(PermissionState.Denied);
        }

        /// <summary>
        /// Default removes the explicit setting, after which the row shows the resolved state as
        /// ClearedGranted or ClearedDenied.
        /// </summary>
        private void OnClearButtonClick(object sender, EventArgs e)
        {
            SetPermissionState(PermissionState.Default);
        }

        private void OnExportAllPermissionsItemClick(object sender, EventArgs e)
        {
            DoExport(new ExportAllPermissionsCallback());
        }

        private void OnExportSelectedPermissionsItemClick(object sender, EventArgs e)
        {
            DoExport(new ExportSelectedPermissionsCallback(this));
        }

        /// <summary>
        /// Returns quietly when no project is open or the user cancels the save dialog. The
        /// dialog's remembered state is keyed by a fixed Guid, distinct from the import one, and
        /// stored only after OK. The stream from AuthFile.Create is disposed once ExportPermissions
        /// returns. Failures, including creating the file, go to the message service together with
        /// the exception.
        /// </summary>
        private void DoExport(IExportImportPermissionsCallback callback)
        {
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null)
            {
                return;
            }

            Guid exportImportGuid = new Guid("{09C3A717-2945-424F-A1AF-5C5B1C95FC2E}");
            FileDialogHelper.RestoreState(this._exportDialog, exportImportGuid);

            if (this._exportDialog.ShowDialog(this) != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            FileDialogHelper.StoreState(this._exportDialog, exportImportGuid);

            try
            {
                Cursor = Cursors.WaitCursor;
                using (AuthFileStream stream = AuthFile.Create(this._exportDialog.FileName))
                {
                    APEnvironment.UserManagement.ExportPermissions(project.Handle, stream, callback);
                }
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "ExportPermissions", ex);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Follows the same steps as DoExport, but for reading: the same early returns and
        /// dialog-state handling under its own Guid. The import callback is given the project
        /// handle.
        /// </summary>
        private void OnImportPermissionsItemClick(object sender, EventArgs e)
        {
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null)
            {
                return;
            }

            Guid exportImportGuid = new Guid("{604C4454-B57C-4C1F-BA9C-E4D37983E759}");
            FileDialogHelper.RestoreState(this._importDialog, exportImportGuid);

            if (this._importDialog.ShowDialog(this) != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            FileDialogHelper.StoreState(this._importDialog, exportImportGuid);

            try
            {
                Cursor = Cursors.WaitCursor;
                using (AuthFileStream stream = AuthFile.OpenRead(this._importDialog.FileName))
                {
                    APEnvironment.UserManagement.ImportPermissions(project.Handle, stream, new ImportPermissionsCallback(project.Handle));
                }
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "ImportPermissions", ex);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void OnExportImportButtonClick(object sender, EventArgs e)
        {
            // Opens the menu under the button's left edge, one pixel below its bottom.
            this._exportImportContextMenu.Show(this._exportImportButton, 0, this._exportImportButton.Height + 1);
        }

        private ContextMenuStrip _exportImportContextMenu;
        private ToolStripMenuItem _exportAllPermissionsItem;
        private ToolStripMenuItem _exportSelectedPermissionsItem;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem _importPermissionsItem;
        private SaveFileDialog _exportDialog;
        private OpenFileDialog _importDialog;
        #endregion
    }
}
