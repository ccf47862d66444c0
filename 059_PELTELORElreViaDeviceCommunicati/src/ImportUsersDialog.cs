/*
 * Lets the user pick users of the primary project and returns their ids, names and group names. On
 * load, the list view gets a model with one read-only, childless node per project user, sorted by
 * name without regard to case. Clicking OK copies the selection into three parallel arrays, and
 * GetSelection hands them out. Until OK is clicked those arrays are null.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// Dialog for selecting project users to import.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_edt_device_users_and_groups.htm")]
	[AssociatedOnlineHelpTopic("core.deviceeditor.editor.chm::/users_and_groups.htm")]
    public class ImportUsersDialog : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private TabControl _tabControl;
        private TreeTableView _projectUserListView;
        private Button _cancelButton;
        private Button _okButton;

        #region Constructors
        public ImportUsersDialog()
        {
            InitializeComponent();
        }

        #endregion
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                    this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region IDevice Helper
        /// <summary>
        /// Index i refers to the same user in all three arrays. They stay null if OK was never
        /// clicked.
        /// </summary>
        internal void GetSelection(out Guid[] userIds, out string[] userNames, out string[][] groupMemberships)
        {
			userIds = _userIds;
			userNames = _userNames;
			groupMemberships = _groupMemberships;
        }

        #endregion

        #region Events
        /// <summary>
        /// The model is built at load time, so users are queried from the primary project only when
        /// the form is loaded.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad (e);

            _projectUserListView.Model = new ProjectUserListModel();
        }

        /// <summary>
        /// The form closes only after this handler returns, so the selection is copied while the
        /// list view is still live.
        /// </summary>
        private void _okButton_Click(object sender, EventArgs e)
        {
            _userIds = new Guid[_projectUserListView.SelectedNodes.Count];
            _userNames = new string[_projectUserListView.SelectedNodes.Count];
            // A jagged array, so each user has a group list of its own length, possibly empty. For
            // example, two selected users, one in "Admin" and "Dev" and the other in no group,
            // give [["Admin","Dev"],[]].
            _groupMemberships = new string[_projectUserListView.SelectedNodes.Count][];
            for (int i = 0; i < _projectUserListView.SelectedNodes.Count; i++)
            {
                TreeTableViewNode node = (TreeTableViewNode) _projectUserListView.SelectedNodes[i];
                // Each selected view node is mapped back through the model to its ProjectUserNode,
                // which is how the IUser is reached.
                IUser user = ((ProjectUserNode)(_projectUserListView.GetModelNode(node))).User;
                _userIds[i] = user.Id;
                _userNames[i] = user.Name;
                // Groups are looked up per selected user in the primary project, the same project
                // the list was filled from.
                IGroup[] groups = APEnvironment.UserManagement.GetGroupsOfUser(APEnvironment.Engine.Projects.PrimaryProject.Handle, user.Id);
                _groupMemberships[i] = new string[groups.Length];
                for (int j = 0; j < groups.Length; j++)
                {
                    _groupMemberships[i][j] = groups[j].Name;
                }
            }
        }

        #endregion
        #region Designer generated Code


        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportUsersDialog));
            this._projectUserListView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._tabControl = new System.Windows.Forms.TabControl();
            this._cancelButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            System.Windows.Forms.TabPage tabPage2 = new System.Windows.Forms.TabPage();
            System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            tabPage2.SuspendLayout();
            this._tabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabPage2
            // 
            tabPage2.Controls.Add(this._projectUserListView);
            tabPage2.Controls.Add(label2);
            tabPage2.Controls.Add(label1);
            resources.ApplyResources(tabPage2, "_projectUsersTabPage");
            tabPage2.Name = "_projectUsersTabPage";
            tabPage2.UseVisualStyleBackColor = true;
            // 
            // _projectUserListView
            // 
            this._projectUserListView.BackColor = System.Drawing.SystemColors.Window;
            this._projectUserListView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._projectUserListView.DoNotShrinkColumnsAutomatically = false;
            this._projectUserListView.GridLines = false;
            this._projectUserListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._projectUserListView.HideSelection = false;
            this._projectUserListView.ImmediateEdit = false;
            this._projectUserListView.Indent = 20;
            this._projectUserListView.KeepColumnWidthsAdjusted = true;
            resources.ApplyResources(this._projectUserListView, "_projectUserListView");
            this._projectUserListView.Model = null;
            this._projectUserListView.MultiSelect = true;
            this._projectUserListView.Name = "_projectUserListView";
            this._projectUserListView.OpenEditOnDblClk = false;
            this._projectUserListView.ReadOnly = false;
            this._projectUserListView.Scrollable = true;
            this._projectUserListView.ShowLines = false;
            this._projectUserListView.ShowPlusMinus = false;
            this._projectUserListView.ShowRootLines = false;
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // _tabControl
            // 
            this._tabControl.Controls.Add(tabPage2);
            resources.ApplyResources(this._tabControl, "_tabControl");
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            // 
            // _cancelButton
            // 
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _okButton
            // 
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // ImportUsersDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._tabControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImportUsersDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            tabPage2.ResumeLayout(false);
            this._tabControl.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region Members
		private Guid[] _userIds;
		private string[] _userNames;
		private string[][] _groupMemberships;

        #endregion
    }

    /// <summary>
    /// A flat, single-column model with one root node per primary-project user, filled and sorted
    /// once in the constructor.
    /// </summary>
    internal class ProjectUserListModel : AbstractTreeTableModel
    {
        #region Constructors

        internal ProjectUserListModel()
        {
            // The single column has an empty header and an icon-plus-label renderer, which matches
            // the IconLabelTreeTableViewCellData that ProjectUserNode.GetValue returns.
            UnderlyingModel.AddColumn(String.Empty, HorizontalAlignment.Left, 
                IconLabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox,
                false);

            foreach(IUser user in APEnvironment.UserManagement.GetUsers(APEnvironment.Engine.Projects.PrimaryProject.Handle))
            {
                UnderlyingModel.AddRootNode(new ProjectUserNode(user));
            }

            // Sorts the nodes with ProjectUserNodeComparer, so "alice" comes before "Bob" whatever
            // the case.
            UnderlyingModel.Sort(null, true, ProjectUserNodeComparer.SINGLETON);
        }

        #endregion
    }

    /// <summary>
    /// A read-only leaf that wraps one user: it has no children and no parent and is never
    /// editable. Child access and writes throw, and GetIndex returns -1.
    /// </summary>
    internal class ProjectUserNode : ITreeTableNode
    {
        private IUser _user;

        internal ProjectUserNode(IUser user)
        {
            if (user == null)
                throw new ArgumentNullException("user");
            _user = user;
        }

        internal IUser User
        {
            get { return _user; }
        }

        #region ITreeTableNode Members

        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException("nIndex");
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public Object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    string label;
                    // Shows "Name (FullName)" when a full name exists and only the name otherwise.
                    // For example, "op1" with full name "Operator One" gives "op1 (Operator One)".
                    if(!String.IsNullOrEmpty(_user.FullName))
                    {
                        label = String.Format("{0} ({1})", _user.Name, _user.FullName);
                    }
                    else
                    {
                        label = _user.Name;
                    }
                    return new IconLabelTreeTableViewCellData(IMAGE_USER, label);

                // Only column 0 exists, matching the one column the model adds.
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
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

        #endregion

        #region Members

        /// <summary>
        /// Built once, when the type is first initialized, and shared by every node.
        /// </summary>
        private static readonly System.Drawing.Image IMAGE_USER =
            System.Drawing.Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.
            GetIcon(typeof(UserNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.UserSmall.ico").Handle);
   
        #endregion
    }

    /// <summary>
    /// Compares user names ordinally and ignoring case. Both arguments must be ProjectUserNode, or
    /// the cast throws.
    /// </summary>
    internal class ProjectUserNodeComparer : System.Collections.IComparer
    {
        public int Compare(object x, object y)
        {
            ProjectUserNode node1 = (ProjectUserNode) x;
            ProjectUserNode node2 = (ProjectUserNode) y;
            return string.Compare(node1.User.Name, node2.User.Name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The comparer holds no state, so one shared instance serves every sort.
        /// </summary>
        internal static readonly System.Collections.IComparer SINGLETON = new ProjectUserNodeComparer();

    }
}
