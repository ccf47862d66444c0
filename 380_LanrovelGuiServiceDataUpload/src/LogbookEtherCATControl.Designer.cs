namespace Lanrovel.Gui.ServiceDataUpload
{
	partial class LogbookEtherCATControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogbookEtherCATControl));
			this.btnHelpErrorDetails = new System.Windows.Forms.Button();
			this.buttonExport = new System.Windows.Forms.Button();
			this.saveFileDialogExport = new System.Windows.Forms.SaveFileDialog();
			this.buttonRefresh = new System.Windows.Forms.Button();
			this.buttonDeleteLogbook = new System.Windows.Forms.Button();
			this.sbtnResetError = new Lanrovel.GuiToolbox.SplitButton();
			this.contextMenuStripResetError = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.axisAToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.axisBToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.logbookGridControl = new Lanrovel.Gui.ServiceDataUpload.LogbookGridControl();
			this.contextMenuStripResetError.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnHelpErrorDetails
			// 
			resources.ApplyResources(this.btnHelpErrorDetails, "btnHelpErrorDetails");
			this.btnHelpErrorDetails.Name = "btnHelpErrorDetails";
			this.btnHelpErrorDetails.UseVisualStyleBackColor = true;
			this.btnHelpErrorDetails.Click += new System.EventHandler(this.btnHelpErrorDetails_Click);
			// 
			// buttonExport
			// 
			resources.ApplyResources(this.buttonExport, "buttonExport");
			this.buttonExport.Name = "buttonExport";
			this.buttonExport.UseVisualStyleBackColor = true;
			this.buttonExport.Click += new System.EventHandler(this.buttonExport_Click);
			// 
			// saveFileDialogExport
			// 
			this.saveFileDialogExport.DefaultExt = "log";
			resources.ApplyResources(this.saveFileDialogExport, "saveFileDialogExport");
			this.saveFileDialogExport.RestoreDirectory = true;
			// 
			// buttonRefresh
			// 
			resources.ApplyResources(this.buttonRefresh, "buttonRefresh");
			this.buttonRefresh.Image = global::Lanrovel.Gui.ServiceDataUpload.Properties.Resources.Update;
			this.buttonRefresh.Name = "buttonRefresh";
			this.buttonRefresh.UseVisualStyleBackColor = true;
			this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
			// 
			// buttonDeleteLogbook
			// 
			resources.ApplyResources(this.buttonDeleteLogbook, "buttonDeleteLogbook");
			this.buttonDeleteLogbook.Name = "buttonDeleteLogbook";
			this.buttonDeleteLogbook.UseVisualStyleBackColor = true;
			this.buttonDeleteLogbook.Click += new System.EventHandler(this.buttonDeleteLogbook_Click);
			// 
			// sbtnResetError
			// 
			resources.ApplyResources(this.sbtnResetError, "sbtnResetError");
			this.sbtnResetError.ContextMenuStrip = this.contextMenuStripResetError;
			this.sbtnResetError.Name = "sbtnResetError";
			this.sbtnResetError.UseVisualStyleBackColor = true;
			this.sbtnResetError.Click += new System.EventHandler(this.sbtnResetError_Click);
			// 
			// contextMenuStripResetError
			// 
			this.contextMenuStripResetError.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.axisAToolStripMenuItem,
			this.axisBToolStripMenuItem});
			this.contextMenuStripResetError.Name = "contextMenuStripResetError";
			resources.ApplyResources(this.contextMenuStripResetError, "contextMenuStripResetError");
			// 
			// axisAToolStripMenuItem
			// 
			this.axisAToolStripMenuItem.Name = "axisAToolStripMenuItem";
			resources.ApplyResources(this.axisAToolStripMenuItem, "axisAToolStripMenuItem");
			this.axisAToolStripMenuItem.Click += new System.EventHandler(this.axisAToolStripMenuItem_Click);
			// 
			// axisBToolStripMenuItem
			// 
			this.axisBToolStripMenuItem.Name = "axisBToolStripMenuItem";
			resources.ApplyResources(this.axisBToolStripMenuItem, "axisBToolStripMenuItem");
			this.axisBToolStripMenuItem.Click += new System.EventHandler(this.axisBToolStripMenuItem_Click);
			// 
			// logbookGridControl
			// 
			resources.ApplyResources(this.logbookGridControl, "logbookGridControl");
			this.logbookGridControl.CurrentDeviceTime = null;
			this.logbookGridControl.Device = null;
			this.logbookGridControl.Name = "logbookGridControl";
			// 
			// LogbookEtherCATControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.logbookGridControl);
			this.Controls.Add(this.sbtnResetError);
			this.Controls.Add(this.buttonDeleteLogbook);
			this.Controls.Add(this.btnHelpErrorDetails);
			this.Controls.Add(this.buttonRefresh);
			this.Controls.Add(this.buttonExport);
			this.Name = "LogbookEtherCATControl";
			resources.ApplyResources(this, "$this");
			this.Load += new System.EventHandler(this.LogbookEtherCATControl_Load);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.LogbookEtherCATControl_HelpRequested);
			this.contextMenuStripResetError.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Button btnHelpErrorDetails;
		private System.Windows.Forms.Button buttonRefresh;
		private System.Windows.Forms.Button buttonExport;
		private System.Windows.Forms.SaveFileDialog saveFileDialogExport;
		private System.Windows.Forms.Button buttonDeleteLogbook;
		private Lanrovel.GuiToolbox.SplitButton sbtnResetError;
		private System.Windows.Forms.ContextMenuStrip contextMenuStripResetError;
		private System.Windows.Forms.ToolStripMenuItem axisAToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem axisBToolStripMenuItem;
		private LogbookGridControl logbookGridControl;
	}
}
