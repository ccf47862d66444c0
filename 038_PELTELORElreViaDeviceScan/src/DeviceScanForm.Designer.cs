namespace PELTELOR.ElreVia.DeviceScan
{
	partial class DeviceScanForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceScanForm));
			_btCopyProject = new System.Windows.Forms.Button();
			this._btScan = new System.Windows.Forms.Button();
			this._btClose = new System.Windows.Forms.Button();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            ScanDialogModel scanDialogModel1 = new ScanDialogModel();
			this._btInstall = new System.Windows.Forms.Button();
			this.scanControl1 = new ScanControl();
			this.btCancelScan = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _btCopyProject
			// 
			resources.ApplyResources(this._btCopyProject, "_btCopyProject");
			this._btCopyProject.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._btCopyProject.Name = "_btCopyProject";
			this._btCopyProject.UseVisualStyleBackColor = true;
			// 
			// _btScan
			// 
			resources.ApplyResources(this._btScan, "_btScan");
			this._btScan.Name = "_btScan";
			this._btScan.UseVisualStyleBackColor = true;
			this._btScan.Click += new System.EventHandler(this._btScan_Click);
			// 
			// _btClose
			// 
			resources.ApplyResources(this._btClose, "_btClose");
			this._btClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btClose.Name = "_btClose";
			this._btClose.UseVisualStyleBackColor = true;
			// 
			// _btInstall
			// 
			resources.ApplyResources(this._btInstall, "_btInstall");
			this._btInstall.Name = "_btInstall";
			this._btInstall.UseVisualStyleBackColor = true;
			this._btInstall.Click += new System.EventHandler(this._btInstall_Click);
			// 
			// scanControl1
			// 
		
			resources.ApplyResources(this.scanControl1, "scanControl1");
			this.scanControl1.MultiSelect = true;
			this.scanControl1.Name = "scanControl1";
			this.scanControl1.RootDevice = null;
		
			this.scanControl1.ViewModel = scanDialogModel1;
			// 
			// btCancelScan
			// 
			resources.ApplyResources(this.btCancelScan, "btCancelScan");
			this.btCancelScan.Name = "btCancelScan";
			this.btCancelScan.UseVisualStyleBackColor = true;
			this.btCancelScan.Click += new System.EventHandler(this.btCancelScan_Click);
			// 
			// DeviceScanForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.btCancelScan);
			this.Controls.Add(this._btInstall);
			this.Controls.Add(this.scanControl1);
			this.Controls.Add(this._btClose);
			this.Controls.Add(this._btScan);
			this.Controls.Add(_btCopyProject);
			this.MinimizeBox = false;
			this.Name = "DeviceScanForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DeviceScanForm_FormClosed);
			this.Shown += new System.EventHandler(this.DeviceScanForm_Shown);
			this.ResumeLayout(false);

		}

		#endregion

	}
}
