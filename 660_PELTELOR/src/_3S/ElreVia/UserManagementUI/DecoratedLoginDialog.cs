/*
 * A login form that collects a user name and password, shows the groups that are required and the
 * project or library the login is for, and exposes the credentials, a subject and a button to a
 * password manager helper. The constructor builds the controls. Initialize is called afterwards
 * with a project handle and the group names: it fills the group list, the project text and the
 * subject, then creates the helper and passes this form to it through InitHost. The OK button is
 * enabled only while the trimmed user name is non-empty, and this is rechecked on load and on
 * every text change in either box.
 */
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.UserManagementUIWin;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;

namespace _3S.ElreVia.UserManagementUI
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_usermanagement_logon.htm")]
	[AssociatedOnlineHelpTopic("core.UserManagementUI.UserManagement.chm::/Logon.htm")]
    public class DecoratedLoginDialog : Form, IPasswordManagerUIHost
    {
        /// <summary>
        /// Subject reported to the password manager; it stays null when Initialize finds no project
        /// for the handle.
        /// </summary>
        private string _subject = null;
        private IPasswordManagerUIHelper _passwordManagerUIHelper = null;

        private Button _okButton;
        private Button _cancelButton;
        private Label _passwordLabel;
        private Label _userNameLabel;
        private PictureBox _pictureBox;
        private Label _inOrderLabel;
        private ListBox _groupsListBox;
        private Label _explanationLabel;
        private System.Windows.Forms.Label _projectLabel;
        private System.Windows.Forms.TextBox _projectTextBox;
        private System.Windows.Forms.Button _passwordManagerButton;
        private TextBox _passwordTextBox;
        private TextBox _userNameTextBox;
        private System.ComponentModel.Container components;

        public DecoratedLoginDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Groups are appended to the list, so calling this twice adds them twice; a null
        /// requiredGroups leaves the list empty.
        /// </summary>
        public void Initialize(int nProjectHandle, string[] requiredGroups)
        {
            if (requiredGroups != null)
            {
                foreach (string requiredGroup in requiredGroups)
                {
                    _groupsListBox.Items.Add(requiredGroup);
                }
            }

            // If no project matches, the project text stays blank and Subject stays null, but the
            // helper is still created and attached.
            IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle);
            if (project != null)
            {
                if (project.Library)
                {
                    // A library shows its Id in the "Library" format string, and a project shows
                    // its file name without extension, so a path ending in "Plant.project" shows
                    // "Plant".
                    _projectTextBox.Text = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Library"), project.Id);
                }
                else
                {
                    _projectTextBox.Text = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Project"), System.IO.Path.GetFileNameWithoutExtension(project.Path));
                }

                _subject = Common.GetPasswordManagerSubjectForProject(project);
            }

            _passwordManagerUIHelper = APEnvironment.CreatePasswordManagerUIHelper();
            // InitHost runs after the project text and subject are set, so the helper sees their
            // final values.
            _passwordManagerUIHelper.InitHost(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) { components.Dispose(); }
            base.Dispose(disposing);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            UpdateControlStates();
        }

        /// <summary>
        /// Only the user name decides: an empty password still allows OK, while a name of only
        /// spaces, such as "  ", trims to length 0 and disables it.
        /// </summary>
        private void UpdateControlStates()
        {
            _okButton.Enabled = _userNameTextBox.Text.Trim().Length > 0;
        }

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(DecoratedLoginDialog));
            _okButton = new System.Windows.Forms.Button();
            _cancelButton = new System.Windows.Forms.Button();
            _passwordTextBox = new System.Windows.Forms.TextBox();
            _passwordLabel = new System.Windows.Forms.Label();
            _userNameLabel = new System.Windows.Forms.Label();
            _userNameTextBox = new System.Windows.Forms.TextBox();
            _pictureBox = new System.Windows.Forms.PictureBox();
            _inOrderLabel = new System.Windows.Forms.Label();
            _groupsListBox = new System.Windows.Forms.ListBox();
            _explanationLabel = new System.Windows.Forms.Label();
            _projectLabel = new System.Windows.Forms.Label();
            _projectTextBox = new System.Windows.Forms.TextBox();
            _passwordManagerButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(_pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // _okButton
            // 
            _okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(_okButton, "_okButton");
            _okButton.Name = "_okButton";
            // 
            // _cancelButton
            // 
            _cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(_cancelButton, "_cancelButton");
            _cancelButton.Name = "_cancelButton";
            // 
            // _passwordTextBox
            // 
            resources.ApplyResources(_passwordTextBox, "_passwordTextBox");
            _passwordTextBox.Name = "_passwordTextBox";
            _passwordTextBox.TextChanged += new System.EventHandler(OnPasswordTextBoxTextChanged);
            // 
            // _passwordLabel
            // 
            resources.ApplyResources(_passwordLabel, "_passwordLabel");
            _passwordLabel.Name = "_passwordLabel";
            // 
            // _userNameLabel
            // 
            resources.ApplyResources(_userNameLabel, "_userNameLabel");
            _userNameLabel.Name = "_userNameLabel";
            // 
            // _userNameTextBox
            // 
            resources.ApplyResources(_userNameTextBox, "_userNameTextBox");
            _userNameTextBox.Name = "_userNameTextBox";
            _userNameTextBox.TextChanged += new System.EventHandler(OnUserNameTextBoxTextChanged);
            // 
            // _pictureBox
            // 
            resources.ApplyResources(_pictureBox, "_pictureBox");
            _pictureBox.Name = "_pictureBox";
            _pictureBox.TabStop = false;
            // 
            // _inOrderLabel
            // 
            resources.ApplyResources(_inOrderLabel, "_inOrderLabel");
            _inOrderLabel.Name = "_inOrderLabel";
            // 
            // _groupsListBox
            // 
            _groupsListBox.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(_groupsListBox, "_groupsListBox");
            _groupsListBox.Name = "_groupsListBox";
            _groupsListBox.SelectionMode = System.Windows.Forms.SelectionMode.None;
            _groupsListBox.Sorted = true;
            // 
            // _explanationLabel
            // 
            resources.ApplyResources(_explanationLabel, "_explanationLabel");
            _explanationLabel.Name = "_explanationLabel";
            // 
            // _projectLabel
            // 
            resources.ApplyResources(_projectLabel, "_projectLabel");
            this._projectLabel.Name = "_projectLabel";
            // 
            // _projectTextBox
            // 
            resources.ApplyResources(_projectTextBox, "_projectTextBox");
            this._projectTextBox.Name = "_projectTextBox";
            this._projectTextBox.ReadOnly = true;
            // 
            // _passwordManagerButton
            // 
            resources.ApplyResources(_passwordManagerButton, "_passwordManagerButton");
            this._passwordManagerButton.Name = "_passwordManagerButton";
            this._passwordManagerButton.UseVisualStyleBackColor = true;
            // 
            // DecoratedLoginDialog
            // 
            this.AcceptButton = _okButton;
            resources.ApplyResources(this, "$this");
            this.CancelButton = _cancelButton;
            this.Controls.Add(this._passwordManagerButton);
            this.Controls.Add(this._projectTextBox);
            this.Controls.Add(this._projectLabel);
            this.Controls.Add(_explanationLabel);
            this.Controls.Add(_groupsListBox);
            this.Controls.Add(_inOrderLabel);
            this.Controls.Add(_okButton);
            this.Controls.Add(_cancelButton);
            this.Controls.Add(_passwordTextBox);
            this.Controls.Add(_userNameTextBox);
            this.Controls.Add(_passwordLabel);
            this.Controls.Add(_userNameLabel);
            this.Controls.Add(_pictureBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DecoratedLoginDialog";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #region IPasswordManagerUIHost interface

        public System.Windows.Forms.Form Dialog
        {
            get { return this; }
        }

        public System.Windows.Forms.Button PasswordManagerButton
        {
            get { return _passwordManagerButton; }
        }

        public string UserName
        {
            // Trimmed to match the OK-button check, whereas Password is returned as typed.
            get { return _userNameTextBox.Text.Trim(); }
            set { _userNameTextBox.Text = value; }
        }

        public string Password
        {
            get { return _passwordTextBox.Text; }
            set { _passwordTextBox.Text = value; }
        }

        public string Subject
        {
            get { return _subject; }
        }

        #endregion IPasswordManagerUIHost interface

        #region Event Handlers

        private void OnUserNameTextBoxTextChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        /// <summary>
        /// The password has no effect on the result but triggers the same refresh.
        /// </summary>
        private void OnPasswordTextBoxTextChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        #endregion Event Handlers
    }
}
