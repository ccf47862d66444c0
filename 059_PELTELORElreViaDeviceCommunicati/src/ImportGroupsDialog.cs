/*
 * Shows a modal dialog that lists the user-management groups of the primary project, lets the user
 * select several, and on OK records each selected group's name, its user member names and a map
 * from user name to user id. ProjectGroupListModel fills the list with one ProjectGroupNode per
 * group, sorted by name with ProjectGroupNodeComparer, when the form loads. The OK handler maps
 * each selected view node back through the model to its group. The caller reads the result with
 * GetSelection after the dialog returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// Dialog to select from all groups defined per project and to import thses groups with all it's users into the groups of the devices user
    /// management
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_edt_device_users_and_groups.htm")]
    [AssociatedOnlineHelpTopic ("core.deviceeditor.editor.chm::/users_and_groups.htm")]
    public class ImportGroupsDialog : Form
    {
        /// <summary>
        /// Parallel to _groupMemberships: entry i of _groupMemberships holds the member names of
        /// the group named at index i. Both stay null until OK is clicked.
        /// </summary>
        private string[] _groupNames;
        private string[][] _groupMemberships;
        /// <summary>
        /// Shared by all selected groups and keyed by user name, so a user found in several
        /// selected groups gets a single entry holding the last id written.
        /// </summary>
        private Dictionary<string, Guid> _usernameToID;
        private System.ComponentModel.IContainer components;
        private TabControl _tabControl;
        private TreeTableView _projectGroupListView;
        private Button _cancelButton;
        private Button _okButton;
        internal Label _labelExplanation;

        /// <summary>
        /// Create a new ImportGroupsDialog instance.
        /// </summary>
        public ImportGroupsDialog(bool areRuntimeAndUserMgmtAtLeastSP16)
        {
            InitializeComponent();
            // The explanation label is shown only when the flag passed in is true.
            if (areRuntimeAndUserMgmtAtLeastSP16 == false)
            {
                this._labelExplanation.Visible = false;
            }
            else
            {
                this._labelExplanation.Visible = true;
            }
            this._usernameToID = new Dictionary<string, Guid>();
        }
        
        /// <summary>
        /// Hands out the dialog's own arrays and dictionary. If OK was never clicked, both arrays
        /// are null and the dictionary is empty.
        /// </summary>
        internal void GetSelection(out string[] groupNames, out string[][] groupMemberships, out Dictionary<string, Guid> usernameToID)
        {
            groupNames = this._groupNames;
            groupMemberships = this._groupMemberships;
            usernameToID = this._usernameToID;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The model is built here rather than in the constructor, so the project's groups are
            // read when the form loads.
            this._projectGroupListView.Model = new ProjectGroupListModel();
        }

        private void _okButton_Click(object sender, EventArgs e)
        {
            // Both arrays are sized to the selection, so with no selection they are empty arrays
            // rather than null.
            this._groupNames = new string[this._projectGroupListView.SelectedNodes.Count];
            this._groupMemberships = new string[this._projectGroupListView.SelectedNodes.Count][];
            for (int i = 0; i < this._projectGroupListView.SelectedNodes.Count; i++)
            {
                TreeTableViewNode viewNode = this._projectGroupListView.SelectedNodes[i];
                // The cast holds because ProjectGroupListModel adds only ProjectGroupNode rows.
                IGroup group = ((ProjectGroupNode)this._projectGroupListView.GetModelNode(viewNode)).Group;
                this._groupNames[i] = group.Name;
                List<string> userNames = new List<string>();
                foreach (IUser user in group.GetAllUserMembers(true))
                {
                    userNames.Add(user.Name);
                    // The indexer is used rather than Add, so a user met again in another group
                    // overwrites its entry instead of throwing.
                    this._usernameToID[user.Name] = user.Id;
                }
                this._groupMemberships[i] = userNames.ToArray();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Texts, sizes and positions come from the form's resources through ApplyResources. OK and
        /// Cancel set DialogResult, so either one closes the modal dialog. OK's Click handler is
        /// also wired to the OK button.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportGroupsDialog));
            this._labelExplanation = new Label();
            this._projectGroupListView = new TreeTableView();
            this._tabControl = new TabControl();
            this._cancelButton = new Button();
            this._okButton = new Button();
            TabPage _projectGroupsTabPage = new TabPage();
            Label label1 = new Label();
            _projectGroupsTabPage.SuspendLayout();
            this._tabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // _projectGroupsTabPage
            // 
            _projectGroupsTabPage.Controls.Add(this._labelExplanation);
            _projectGroupsTabPage.Controls.Add(this._projectGroupListView);
            _projectGroupsTabPage.Controls.Add(label1);
            resources.ApplyResources(_projectGroupsTabPage, "_projectGroupsTabPage");
            _projectGroupsTabPage.Name = "_projectGroupsTabPage";
            _projectGroupsTabPage.UseVisualStyleBackColor = true;
            // 
            // _labelExplanation
            // 
            resources.ApplyResources(this._labelExplanation, "_labelExplanation");
            this._labelExplanation.Name = "_labelExplanation";
            // 
            // _projectGroupListView
            // 
            this._projectGroupListView.AllowColumnReorder = false;
            this._projectGroupListView.AutoRestoreSelection = false;
            this._projectGroupListView.BackColor = SystemColors.Window;
            this._projectGroupListView.BorderStyle = BorderStyle.Fixed3D;
            resources.ApplyResources(this._projectGroupListView, "_projectGroupListView");
            this._projectGroupListView.DoNotShrinkColumnsAutomatically = false;
            this._projectGroupListView.ForceFocusOnClick = false;
            this._projectGroupListView.GridLines = false;
            this._projectGroupListView.HeaderStyle = ColumnHeaderStyle.None;
            this._projectGroupListView.HideSelection = false;
            this._projectGroupListView.ImmediateEdit = false;
            this._projectGroupListView.Indent = 20;
            this._projectGroupListView.KeepColumnWidthsAdjusted = true;
            this._projectGroupListView.Model = null;
            this._projectGroupListView.MultiSelect = true;
            this._projectGroupListView.Name = "_projectGroupListView";
            this._projectGroupListView.NoSearchStrings = false;
            this._projectGroupListView.OnlyWhenFocused = false;
            this._projectGroupListView.OpenEditOnDblClk = false;
            this._projectGroupListView.ReadOnly = false;
            this._projectGroupListView.Scrollable = true;
            this._projectGroupListView.ShowLines = false;
            this._projectGroupListView.ShowPlusMinus = false;
            this._projectGroupListView.ShowRootLines = false;
            this._projectGroupListView.ToggleOnDblClk = false;
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // _tabControl
            // 
            this._tabControl.Controls.Add(_projectGroupsTabPage);
            resources.ApplyResources(this._tabControl, "_tabControl");
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            // 
            // _cancelButton
            // 
            this._cancelButton.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _okButton
            // 
            this._okButton.DialogResult = DialogResult.OK;
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new EventHandler(this._okButton_Click);
            // 
            // ImportGroupsDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._tabControl);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImportGroupsDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            _projectGroupsTabPage.ResumeLayout(false);
            this._tabControl.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// A flat, one-column list model with no header and one root row per group of the primary
    /// project, sorted by group name.
    /// </summary>
    internal class ProjectGroupListModel : AbstractTreeTableModel
    {
        internal ProjectGroupListModel()
        {
            // The column title is empty because the view's header is hidden.
            UnderlyingModel.AddColumn(string.Empty, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            foreach (IGroup group in APEnvironment.UserManagement.GetGroups(APEnvironment.Engine.Projects.PrimaryProject.Handle))
            {
                UnderlyingModel.AddRootNode(new ProjectGroupNode(group));
            }
            // Sort on name
            this.UnderlyingModel.Sort(null, true, ProjectGroupNodeComparer.SINGLETON);
        }
    }

    /// <summary>
    /// A read-only leaf row wrapping a non-null group. It has no children and no parent, and its
    /// single cell shows a group icon with the group name.
    /// </summary>
    internal class ProjectGroupNode : ITreeTableNode
    {
        /// <summary>
        /// The icon is loaded once for the type and shared by every row.
        /// </summary>
        private static readonly Image IMAGE_GROUP = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(
            typeof(ProjectGroupNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.GroupSmall.ico").Handle);

        private IGroup _group;

        internal ProjectGroupNode(IGroup group)
        {
            if (group == null) throw new ArgumentNullException("group");
            this._group = group;
        }

        internal IGroup Group
        {
            get { return this._group; }
        }

        public int ChildCount
        {
            get { return 0; }
        }

        /// <summary>
        /// Every index is out of range because ChildCount is 0.
        /// </summary>
        public ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException("nIndex");
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        /// <summary>
        /// Only column 0 exists; any other index throws.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == 0)
            {
                return new IconLabelTreeTableViewCellData(IMAGE_GROUP, this._group.Name);
            }
            throw new ArgumentOutOfRangeException("nColumnIndex");
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("This node is read-only.");
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new ArgumentOutOfRangeException("nIndex1");
        }
    }

    /// <summary>
    /// Orders ProjectGroupNode objects by group name using ordinal, case-insensitive comparison.
    /// For example, "admin" and "Admin" compare equal, and "b" sorts before "C". Arguments of any
    /// other type make the casts throw.
    /// </summary>
    internal class ProjectGroupNodeComparer : System.Collections.IComparer
    {
        internal static readonly System.Collections.IComparer SINGLETON = new ProjectGroupNodeComparer();

        public int Compare(object x, object y)
        {
            ProjectGroupNode first = (ProjectGroupNode)x;
            ProjectGroupNode second = (ProjectGroupNode)y;
            return System.String.Compare(first.Group.Name, second.Group.Name, StringComparison.OrdinalIgnoreCase);
        }
    }
}
