/*
 * Shows a name label and a name text box as a wizard page, with both controls and the page itself
 * set up from the page's resources. The page answers the validation interface, and it gives other
 * code in the assembly direct access to the name text box.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls;
using System.Resources;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    public class AlarmConfigurationChildWizardPage : System.Windows.Forms.UserControl, IValidateableControl
    {
        #region user interface

        private System.Windows.Forms.Label _nameLabel;
        private System.Windows.Forms.TextBox _nameTextBox;

        private System.ComponentModel.Container components = null;
        private ResourceManager _resourceMgr = new ResourceManager(typeof(Strings));

        #endregion

        #region construction / destruction
        public AlarmConfigurationChildWizardPage()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// Returns the text box control itself rather than its text, so callers can read the name
        /// or act on the control directly.
        /// </summary>
        internal Control ObjectNameControl 
        { 
            get 
            { 
                return _nameTextBox; 
            } 
        }

        #region Dispose
        /// <summary>
        /// Disposes the designer component container only when disposing is true; the base class is
        /// disposed in both cases.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion

        #region Load

        /// <summary>
        /// This is used to handle the first load
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        #endregion //Load

        #region Paintbrushes

        /// <summary>
        /// Suspends layout while the two controls are created and get their localized properties
        /// through ApplyResources, then resumes and forces one layout pass. The controls exist only
        /// after this runs, so the constructor must call it before anything touches _nameTextBox.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlarmConfigurationChildWizardPage));
            this._nameLabel = new System.Windows.Forms.Label();
            this._nameTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // _nameLabel
            // 
            this._nameLabel.AccessibleDescription = null;
            this._nameLabel.AccessibleName = null;
            resources.ApplyResources(this._nameLabel, "_nameLabel");
            this._nameLabel.Font = null;
            this._nameLabel.Name = "_nameLabel";
            // 
            // _nameTextBox
            // 
            this._nameTextBox.AccessibleDescription = null;
            this._nameTextBox.AccessibleName = null;
            resources.ApplyResources(this._nameTextBox, "_nameTextBox");
            this._nameTextBox.BackgroundImage = null;
            this._nameTextBox.Font = null;
            this._nameTextBox.Name = "_nameTextBox";
            // 
            // AlarmConfigurationChildWizardPage
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.Controls.Add(this._nameTextBox);
            this.Controls.Add(this._nameLabel);
            this.Name = "AlarmConfigurationChildWizardPage";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Validates the control by returning false if the input is not valid.
        /// </summary>
        /// <param name="message">An error message if the control is not valid.</param>
        /// <param name="failedControl">If the control is not valid, the failedControl returns the control in wich the failure occurs.</param>
        /// <returns>True if the control is valid, otherwise false.</returns>
        public bool Validate(ref string stMessage, ref Control failedControl)
        {
            return true;
        }
    }
}
