/*
 * A designer-built user control shows a label and a read-only name text box, both laid out from
 * localized form resources. It exposes that text box through ObjectNameControl and takes part in
 * page validation by accepting every time.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.OptionStorage;
using PELTELOR.ElreVia.Core.OSLibraryAccess;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.DataSources;
using PELTELOR.ElreVia.Core.Target;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
	public class AlarmConfigurationWizardPage : System.Windows.Forms.UserControl, IValidateableControl
	{
		/// <summary>
		/// Hands out the name text box typed only as Control; InitializeComponent makes it
		/// read-only, so users cannot edit it on this page.
		/// </summary>
		internal System.Windows.Forms.Control ObjectNameControl { get { return _nameTextBox; } }

		#region control members
		private System.Windows.Forms.Label _nameLabel;
		private System.Windows.Forms.TextBox _nameTextBox;
		private System.ComponentModel.Container components = null;
		#endregion

		private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));

		public AlarmConfigurationWizardPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The designer components are released only on an explicit Dispose, where disposing is
			// true; on the finalizer path other managed objects may already be gone.
			if( disposing )
			{
                if (components != null)
                    components.Dispose();
			}
			base.Dispose(disposing);
		}

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        #region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlarmConfigurationWizardPage));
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
            this._nameTextBox.ReadOnly = true;
            // 
            // AlarmConfigurationWizardPage
            // 
            this.Controls.Add(this._nameTextBox);
            this.Controls.Add(this._nameLabel);
            resources.ApplyResources(this, "$this");
            this.Name = "AlarmConfigurationWizardPage";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		#region IValidateableControl Member

        /// <summary>
        /// Leaves stMessage and failedControl as passed in and returns true, so this page never
        /// blocks the wizard from moving on.
        /// </summary>
        public bool Validate(ref string stMessage, ref Control failedControl)
        {
            return true;
        } 
		#endregion


	}
}
