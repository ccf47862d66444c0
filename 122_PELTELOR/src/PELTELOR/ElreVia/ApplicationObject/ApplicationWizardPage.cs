using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.ApplicationObject
{
	/// <summary>
	/// Wizard page of the ApplicationObject.
	/// </summary>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_obj_application.htm")]
    [AssociatedOnlineHelpTopic("core.frame.overview.chm::/application.htm")]
	public class ApplicationWizardPage : UserControl, IValidateableControl
	{
        private Label _nameLabel;
        private TextBox _nameTextBox;
        private Container components = null;

        #region construction

        /// <summary>
		/// Creates a new instance of ApplicationWizardPage.
		/// </summary>
		public ApplicationWizardPage()
		{
			InitializeComponent();
		}

		#endregion

		#region public properties

		/// <summary>
		/// Gets a control which represents the name of the object.
		/// </summary>
		public Control ObjectNameControl
		{ 
			get{ return _nameTextBox; }
		}

		#endregion
		
		#region methods

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ApplicationWizardPage));
            this._nameLabel = new System.Windows.Forms.Label();
            this._nameTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // _nameLabel
            // 
            resources.ApplyResources(this._nameLabel, "_nameLabel");
            this._nameLabel.Name = "_nameLabel";
            // 
            // _nameTextBox
            // 
            resources.ApplyResources(this._nameTextBox, "_nameTextBox");
            this._nameTextBox.Name = "_nameTextBox";
            // 
            // ApplicationWizardPage
            // 
            this.Controls.Add(this._nameTextBox);
            this.Controls.Add(this._nameLabel);
            resources.ApplyResources(this, "$this");
            this.Name = "ApplicationWizardPage";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
        #endregion

        #endregion

        #region IValidateableControl Members
        /// <summary>
		/// Called by the user interface.
		/// Checks if the identifier is valid.
		/// </summary>
		/// <param name="stMessage">Out-parameter. The resulting message to print.</param>
		/// <param name="failedControl">Control to focus if validation fails.</param>
		/// <returns>True, if the identifier is valid.</returns>
		public bool Validate(ref string stMessage, ref Control failedControl)
		{
            // The name is trimmed before the check, so leading or trailing spaces do not make it
            // invalid.
            if (!ApplicationObject.CheckIdentifier(this._nameTextBox.Text.Trim()))
            {
                stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NameMustBeIdentifier");
                // Focus goes back to the name box so the user can correct it.
                failedControl = this._nameTextBox;
                return false;
            }
			return true;
		}
		#endregion
	}
}
