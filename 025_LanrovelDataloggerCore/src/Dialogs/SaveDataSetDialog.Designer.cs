namespace Lanrovel.Datalogger.Core.Dialogs
{
	/// <summary>
	/// Represents the designer part of the save dataset dialog.
	/// </summary>
	public partial class SaveDataSetDialog
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Represents the bottom panel.
		/// </summary>
		private System.Windows.Forms.Panel panelBottom;

		/// <summary>
		/// Represents the file panel.
		/// </summary>
		private System.Windows.Forms.Panel panelFile;

		/// <summary>
		/// Represents the export button.
		/// </summary>
		internal System.Windows.Forms.Button btnExport;

		/// <summary>
		/// Represents the project panel.
		/// </summary>
		private System.Windows.Forms.Panel panelProject;

		/// <summary>
		/// Represents the OK button.
		/// </summary>
		internal System.Windows.Forms.Button btnOK;

		/// <summary>
		/// Represents the cancel panel.
		/// </summary>
		private System.Windows.Forms.Panel panelCancel;

		/// <summary>
		/// Represents the cancel button.
		/// </summary>
		internal System.Windows.Forms.Button btnCancel;

		/// <summary>
		/// Represents the section label.
		/// </summary>
		internal System.Windows.Forms.Label lblSection;

		/// <summary>
		/// Represents the comments text box.
		/// </summary>
		private System.Windows.Forms.TextBox txtComments;

		/// <summary>
		/// Represents the comment panel.
		/// </summary>
		private System.Windows.Forms.Panel panel1;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SaveDataSetDialog));
			this.panelBottom = new System.Windows.Forms.Panel();
			this.panelFile = new System.Windows.Forms.Panel();
			this.btnExport = new System.Windows.Forms.Button();
			this.panelProject = new System.Windows.Forms.Panel();
			this.btnOK = new System.Windows.Forms.Button();
			this.panelCancel = new System.Windows.Forms.Panel();
			this.btnCancel = new System.Windows.Forms.Button();
			this.lblSection = new System.Windows.Forms.Label();
			this.txtComments = new System.Windows.Forms.TextBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panelBottom.SuspendLayout();
			this.panelFile.SuspendLayout();
			this.panelProject.SuspendLayout();
			this.panelCancel.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();

			// panelBottom
			this.panelBottom.Controls.Add(this.panelFile);
			this.panelBottom.Controls.Add(this.panelProject);
			this.panelBottom.Controls.Add(this.panelCancel);
			resources.ApplyResources(this.panelBottom, "panelBottom");
			this.panelBottom.Name = "panelBottom";

			// panelFile
			this.panelFile.Controls.Add(this.btnExport);
			resources.ApplyResources(this.panelFile, "panelFile");
			this.panelFile.Name = "panelFile";

			// btnExport
			resources.ApplyResources(this.btnExport, "btnExport");
			this.btnExport.Name = "btnExport";
			this.btnExport.Click += new System.EventHandler(this.OnExportClick);

			// panelProject
			this.panelProject.Controls.Add(this.btnOK);
			resources.ApplyResources(this.panelProject, "panelProject");
			this.panelProject.Name = "panelProject";

			// btnOK
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.Name = "btnOK";
			this.btnOK.Click += new System.EventHandler(this.OnButtonOKClick);

			// panelCancel
			this.panelCancel.Controls.Add(this.btnCancel);
			resources.ApplyResources(this.panelCancel, "panelCancel");
			this.panelCancel.Name = "panelCancel";

			// btnCancel
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.Name = "btnCancel";

			// lblSection
			resources.ApplyResources(this.lblSection, "lblSection");
			this.lblSection.Name = "lblSection";

			// txtComments
			resources.ApplyResources(this.txtComments, "txtComments");
			this.txtComments.Name = "txtComments";

			// panel1
			this.panel1.Controls.Add(this.txtComments);
			this.panel1.Controls.Add(this.lblSection);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";

			// SaveDataSetDialog
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.panelBottom);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SaveDataSetDialog";
			this.ShowInTaskbar = false;
			this.panelBottom.ResumeLayout(false);
			this.panelFile.ResumeLayout(false);
			this.panelProject.ResumeLayout(false);
			this.panelCancel.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
