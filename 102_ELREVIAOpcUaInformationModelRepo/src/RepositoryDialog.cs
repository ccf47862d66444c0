/*
 * Dialog that hosts a RepositoryControl above a close button. The button returns OK and also
 * serves as the cancel button, so Escape closes the dialog too.
 */
namespace ELREVIA.OpcUaInformationModelRepository
{
	using System.Windows.Forms;

	using PELTELOR.ElreVia.Core.OnlineHelp;

	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_opc_ua_information_model_repository.htm")]
	public class RepositoryDialog : Form
	{
		#region Designer created code

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Label _divider;
		private System.Windows.Forms.Button _closeButton;
		private RepositoryControl _repositoryControl;

		public RepositoryDialog()
		{
			this.InitializeComponent();

			// Runs after InitializeComponent because the control must exist, and before the dialog
			// is shown so the controller is ready when the control loads.
			_repositoryControl.Initialize();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RepositoryDialog));
			this._divider = new System.Windows.Forms.Label();
			this._closeButton = new System.Windows.Forms.Button();
			this._repositoryControl = new RepositoryControl();
			this.SuspendLayout();
			// 
			// _divider
			// 
			resources.ApplyResources(this._divider, "_divider");
			this._divider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._divider.Name = "_divider";
			// 
			// _closeButton
			// 
			resources.ApplyResources(this._closeButton, "_closeButton");
			this._closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._closeButton.Name = "_closeButton";
			// 
			// _repositoryControl
			// 
			resources.ApplyResources(this._repositoryControl, "_repositoryControl");
			this._repositoryControl.Name = "_repositoryControl";
			// 
			// RepositoryDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._closeButton;
			this.Controls.Add(this._repositoryControl);
			this.Controls.Add(this._closeButton);
			this.Controls.Add(this._divider);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RepositoryDialog";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
		}
		#endregion
	}
}
