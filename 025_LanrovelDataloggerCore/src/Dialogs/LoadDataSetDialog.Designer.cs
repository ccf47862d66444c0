namespace Lanrovel.Datalogger.Core.Dialogs
{
	/// <summary>
	/// Represents the designer part of the load dataset dialog.
	/// </summary>
	public partial class LoadDataSetDialog
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Represents the file select button.
		/// </summary>
		internal System.Windows.Forms.Button BtnFileSelect;

		/// <summary>
		/// Represents the file name text box.
		/// </summary>
		internal System.Windows.Forms.TextBox txtFileName;

		/// <summary>
		/// Represents the comment label.
		/// </summary>
		internal System.Windows.Forms.Label Label3;

		/// <summary>
		/// Represents the comment text box.
		/// </summary>
		internal System.Windows.Forms.TextBox txtComment;

		/// <summary>
		/// Represents the cancel button.
		/// </summary>
		internal System.Windows.Forms.Button btnCancel;

		/// <summary>
		/// Represents the open button.
		/// </summary>
		internal System.Windows.Forms.Button btnOpen;

		/// <summary>
		/// Represents the file panel.
		/// </summary>
		private System.Windows.Forms.Panel panel1;

		/// <summary>
		/// Represents the PC label.
		/// </summary>
		private System.Windows.Forms.Label labelPC;

		/// <summary>
		/// Represents the button panel.
		/// </summary>
		private System.Windows.Forms.Panel panel2;

		/// <summary>
		/// Represents the comment panel.
		/// </summary>
		private System.Windows.Forms.Panel panel3;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoadDataSetDialog));
			this.BtnFileSelect = new System.Windows.Forms.Button();
			this.txtFileName = new System.Windows.Forms.TextBox();
			this.Label3 = new System.Windows.Forms.Label();
			this.txtComment = new System.Windows.Forms.TextBox();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOpen = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.labelPC = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel3.SuspendLayout();
			this.SuspendLayout();

			// BtnFileSelect
			resources.ApplyResources(this.BtnFileSelect, "BtnFileSelect");
			this.BtnFileSelect.Name = "BtnFileSelect";
			this.BtnFileSelect.TabStop = false;
			this.BtnFileSelect.UseVisualStyleBackColor = true;
			this.BtnFileSelect.Click += new System.EventHandler(this.OnButtonFileSelectClick);

			// txtFileName
			resources.ApplyResources(this.txtFileName, "txtFileName");
			this.txtFileName.Name = "txtFileName";
			this.txtFileName.TabStop = false;
			this.txtFileName.Leave += new System.EventHandler(this.OnTxtFileNameLeave);

			// Label3
			resources.ApplyResources(this.Label3, "Label3");
			this.Label3.Name = "Label3";

			// txtComment
			this.txtComment.AcceptsReturn = true;
			this.txtComment.AcceptsTab = true;
			this.txtComment.AllowDrop = true;
			resources.ApplyResources(this.txtComment, "txtComment");
			this.txtComment.Name = "txtComment";
			this.txtComment.ReadOnly = true;
			this.txtComment.TabStop = false;

			// btnCancel
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";

			// btnOpen
			resources.ApplyResources(this.btnOpen, "btnOpen");
			this.btnOpen.Name = "btnOpen";
			this.btnOpen.Click += new System.EventHandler(this.OnOpenClick);

			// panel1
			this.panel1.Controls.Add(this.BtnFileSelect);
			this.panel1.Controls.Add(this.txtFileName);
			this.panel1.Controls.Add(this.labelPC);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";

			// labelPC
			resources.ApplyResources(this.labelPC, "labelPC");
			this.labelPC.Name = "labelPC";

			// panel2
			this.panel2.Controls.Add(this.btnOpen);
			this.panel2.Controls.Add(this.btnCancel);
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.Name = "panel2";

			// panel3
			this.panel3.Controls.Add(this.txtComment);
			this.panel3.Controls.Add(this.Label3);
			resources.ApplyResources(this.panel3, "panel3");
			this.panel3.Name = "panel3";

			// LoadDataSetDialog
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LoadDataSetDialog";
			this.ShowInTaskbar = false;
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
