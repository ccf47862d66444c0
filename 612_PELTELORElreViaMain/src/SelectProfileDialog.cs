/*
 * Lets the user pick one profile from the component manager's profile list in a drop-down that
 * accepts only listed entries. The constructor fills the list and preselects an entry, and a
 * caller may preselect one by setting Profile. The Continue button writes the chosen entry back
 * into Profile as it closes the dialog with OK.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Main.Properties;

namespace PELTELOR.ElreVia.Main
{
    #region class SelectProfileDialog

    [AssociatedOnlineHelpTopic("core.Frame.Overview.chm::/profile.htm")]
    class SelectProfileDialog : Form
    {
        #region ctors

        public SelectProfileDialog()
        {
            InitializeComponent();

            // name list of profiles
            string[] rnames = ComponentManager.Singleton.ProfileList.GetProfiles();
            foreach (string stName in rnames)
                _profileComboBox.Items.Add(stName);

            // select first profile
            if (rnames.Length != 0)
                _profileComboBox.SelectedIndex = 0;
        }

        #endregion

        #region private members

        private string _stProfile;

        #endregion

        #region public methods

        public string Profile
        {
            get { return _stProfile; }
            // Records the value and moves the selection to it; a null leaves the current selection
            // as it is. Profile keeps this value unless Continue is clicked.
            set
            {
                _stProfile = value;
                if (_stProfile != null)
                    _profileComboBox.SelectedItem = _stProfile;
            }
        }

        #endregion

        #region IDisposable Members

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof (SelectProfileDialog));
            this._profileLabel = new Label();
            this._profileComboBox = new ComboBox();
            this._pictureBox = new PictureBox();
            this._exitButton = new Button();
            this._continueButton = new Button();
            ((ISupportInitialize) (this._pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // _profileLabel
            // 
            resources.ApplyResources(this._profileLabel, "_profileLabel");
            this._profileLabel.Name = "_profileLabel";
            // 
            // _profileComboBox
            // 
            this._profileComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._profileComboBox, "_profileComboBox");
            this._profileComboBox.Name = "_profileComboBox";
            // 
            // _pictureBox
            // 
            this._pictureBox.Image = Resources.ELREVIA;
            resources.ApplyResources(this._pictureBox, "_pictureBox");
            this._pictureBox.Name = "_pictureBox";
            this._pictureBox.TabStop = false;
            // 
            // _exitButton
            // 
            this._exitButton.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this._exitButton, "_exitButton");
            this._exitButton.Name = "_exitButton";
            // 
            // _continueButton
            // 
            this._continueButton.DialogResult = DialogResult.OK;
            resources.ApplyResources(this._continueButton, "_continueButton");
            this._continueButton.Name = "_continueButton";
            this._continueButton.Click += OnContinueButtonClick;
            // 
            // SelectProfileDialog
            // 
            this.AcceptButton = this._continueButton;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this._exitButton;
            this.Controls.Add(this._continueButton);
            this.Controls.Add(this._exitButton);
            this.Controls.Add(this._pictureBox);
            this.Controls.Add(this._profileComboBox);
            this.Controls.Add(this._profileLabel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectProfileDialog";
            ((ISupportInitialize) (this._pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region misc generated controls

        private Label _profileLabel;
        private ComboBox _profileComboBox;
        private PictureBox _pictureBox;
        private Button _exitButton;
        private Button _continueButton;
        private Container components;

        #endregion

        #region implementation

        /// <summary>
        /// Runs for both a mouse click and Enter, since Continue is the AcceptButton; Exit or
        /// Escape returns Cancel and leaves Profile unchanged.
        /// </summary>
        private void OnContinueButtonClick(object sender, EventArgs e)
        {
            _stProfile = (string)_profileComboBox.SelectedItem;
        }

        #endregion
    }

    #endregion
}
