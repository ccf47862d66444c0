using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>Wizard page for LibManObjects.</summary>
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_obj_library_manager.htm")]
	[AssociatedOnlineHelpTopic("core.libmaneditor.editor.chm::/core_libmaneditor_editor_home.htm")]
	public class LibManWizardPage : System.Windows.Forms.UserControl, IValidateableControl
	{
		/// <summary>
		/// Read-only field that only shows the object name.
		/// </summary>
		private System.Windows.Forms.TextBox _nameTextBox;
		private System.Windows.Forms.Label _nameLabel;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>Initializes a new instance of the <see cref="LibManWizardPage"/> class.</summary>
		public LibManWizardPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Gets a control to preserve the wizards title bar. May be null.
		/// </summary>
		public Control ObjectNameControl
        {
			get {
				return this._nameTextBox;
			}
		}

		/// <summary>Validates the data in this wizard page.</summary>
		/// <param name="stMessage">When this method returns, this parameter contains a message how to resolve an error. This parameter may not be null.</param>
		/// <param name="failedControl">When this method returns, this parameter contains the control which validation failed. This parameter may not be null.</param>
		/// <returns>
		///   <c>true</c> if the wizard page is in a valid state; <c>false</c> otherwise.</returns>
		public bool Validate(ref string stMessage, ref Control failedControl)
		{
			// The page holds nothing the user can edit, so it is always valid and never sets a
			// message or failed control.
			return true;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The designer container may be null when no components were added to it.
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(LibManWizardPage));
			this._nameTextBox = new System.Windows.Forms.TextBox();
			this._nameLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// _nameTextBox
			// 
			resources.ApplyResources(this._nameTextBox, "_nameTextBox");
			this._nameTextBox.Name = "_nameTextBox";
			this._nameTextBox.ReadOnly = true;
			// 
			// _nameLabel
			// 
			resources.ApplyResources(this._nameLabel, "_nameLabel");
			this._nameLabel.Name = "_nameLabel";
			// 
			// LibManWizardPage
			// 
			this.Controls.Add(this._nameTextBox);
			this.Controls.Add(this._nameLabel);
			this.Name = "LibManWizardPage";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
