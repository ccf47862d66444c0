#nullable disable
namespace Lanrovel.Datalogger.Core.Dialogs
{
	using System.Windows.Forms;

	partial class EditUnitDialog
	{
		/// <summary>
		///   Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public System.Windows.Forms.GroupBox fraUnit;

		public System.Windows.Forms.TextBox txtSignHighLimit;

		public System.Windows.Forms.TextBox txtSignLowLimit;

		public System.Windows.Forms.TextBox txtInternLowerLimit;

		public System.Windows.Forms.TextBox txtInternUpperLimit;

		public System.Windows.Forms.TextBox txtLowerLimit;

		public System.Windows.Forms.TextBox txtUnit;

		public System.Windows.Forms.TextBox txtUpperLimit;

		public System.Windows.Forms.PictureBox Image1;

		public System.Windows.Forms.PictureBox Image3;

		public System.Windows.Forms.Label lblIntUnitName;

		public System.Windows.Forms.Label txtInternUnit;

		public System.Windows.Forms.Label lblUsrLim;

		public System.Windows.Forms.Label lblIntLim;

		public System.Windows.Forms.PictureBox Image2;

		public System.Windows.Forms.Label lblIntLow;

		public System.Windows.Forms.Label lblIntHigh;

		public System.Windows.Forms.Label lblUsrLow;

		public System.Windows.Forms.Label lblUsrUnitName;

		public System.Windows.Forms.Label lblUsrHigh;

		internal System.Windows.Forms.Button cmdCancel;

		internal System.Windows.Forms.Button cmdDefault;

		internal System.Windows.Forms.Button cmdOK;

		/// <summary>
		///   Clean up any resources being used.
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
		///   Required method for Designer support - do not modify
		///   the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditUnitDialog));
			this.fraUnit = new System.Windows.Forms.GroupBox();
			this.txtSignHighLimit = new System.Windows.Forms.TextBox();
			this.txtSignLowLimit = new System.Windows.Forms.TextBox();
			this.txtInternLowerLimit = new System.Windows.Forms.TextBox();
			this.txtInternUpperLimit = new System.Windows.Forms.TextBox();
			this.txtLowerLimit = new System.Windows.Forms.TextBox();
			this.txtUnit = new System.Windows.Forms.TextBox();
			this.txtUpperLimit = new System.Windows.Forms.TextBox();
			this.Image1 = new System.Windows.Forms.PictureBox();
			this.Image3 = new System.Windows.Forms.PictureBox();
			this.lblIntUnitName = new System.Windows.Forms.Label();
			this.txtInternUnit = new System.Windows.Forms.Label();
			this.lblUsrLim = new System.Windows.Forms.Label();
			this.lblIntLim = new System.Windows.Forms.Label();
			this.Image2 = new System.Windows.Forms.PictureBox();
			this.lblIntLow = new System.Windows.Forms.Label();
			this.lblIntHigh = new System.Windows.Forms.Label();
			this.lblUsrLow = new System.Windows.Forms.Label();
			this.lblUsrUnitName = new System.Windows.Forms.Label();
			this.lblUsrHigh = new System.Windows.Forms.Label();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.cmdDefault = new System.Windows.Forms.Button();
			this.cmdOK = new System.Windows.Forms.Button();
			this.fraUnit.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.Image1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.Image3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.Image2)).BeginInit();
			this.SuspendLayout();
			// 
			// fraUnit
			// 
			this.fraUnit.BackColor = System.Drawing.SystemColors.Control;
			this.fraUnit.Controls.Add(this.txtSignHighLimit);
			this.fraUnit.Controls.Add(this.txtSignLowLimit);
			this.fraUnit.Controls.Add(this.txtInternLowerLimit);
			this.fraUnit.Controls.Add(this.txtInternUpperLimit);
			this.fraUnit.Controls.Add(this.txtLowerLimit);
			this.fraUnit.Controls.Add(this.txtUnit);
			this.fraUnit.Controls.Add(this.txtUpperLimit);
			this.fraUnit.Controls.Add(this.Image1);
			this.fraUnit.Controls.Add(this.Image3);
			this.fraUnit.Controls.Add(this.lblIntUnitName);
			this.fraUnit.Controls.Add(this.txtInternUnit);
			this.fraUnit.Controls.Add(this.lblUsrLim);
			this.fraUnit.Controls.Add(this.lblIntLim);
			this.fraUnit.Controls.Add(this.Image2);
			this.fraUnit.Controls.Add(this.lblIntLow);
			this.fraUnit.Controls.Add(this.lblIntHigh);
			this.fraUnit.Controls.Add(this.lblUsrLow);
			this.fraUnit.Controls.Add(this.lblUsrUnitName);
			this.fraUnit.Controls.Add(this.lblUsrHigh);
			this.fraUnit.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.fraUnit, "fraUnit");
			this.fraUnit.Name = "fraUnit";
			this.fraUnit.TabStop = false;
			// 
			// txtSignHighLimit
			// 
			this.txtSignHighLimit.AcceptsReturn = true;
			this.txtSignHighLimit.BackColor = System.Drawing.SystemColors.Menu;
			this.txtSignHighLimit.Cursor = System.Windows.Forms.Cursors.IBeam;
			resources.ApplyResources(this.txtSignHighLimit, "txtSignHighLimit");
			this.txtSignHighLimit.ForeColor = System.Drawing.SystemColors.WindowText;
			this.txtSignHighLimit.Name = "txtSignHighLimit";
			this.txtSignHighLimit.TabStop = false;
			// 
			// txtSignLowLimit
			// 
			this.txtSignLowLimit.AcceptsReturn = true;
			this.txtSignLowLimit.BackColor = System.Drawing.SystemColors.Menu;
			this.txtSignLowLimit.Cursor = System.Windows.Forms.Cursors.IBeam;
			resources.ApplyResources(this.txtSignLowLimit, "txtSignLowLimit");
			this.txtSignLowLimit.ForeColor = System.Drawing.SystemColors.WindowText;
			this.txtSignLowLimit.Name = "txtSignLowLimit";
			this.txtSignLowLimit.TabStop = false;
			// 
			// txtInternLowerLimit
			// 
			this.txtInternLowerLimit.AcceptsReturn = true;
			this.txtInternLowerLimit.BackColor = System.Drawing.SystemColors.Control;
			this.txtInternLowerLimit.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.txtInternLowerLimit.ForeColor = System.Drawing.SystemColors.WindowText;
			resources.ApplyResources(this.txtInternLowerLimit, "txtInternLowerLimit");
			this.txtInternLowerLimit.Name = "txtInternLowerLimit";
			this.txtInternLowerLimit.ReadOnly = true;
			this.txtInternLowerLimit.TabStop = false;
			// 
			// txtInternUpperLimit
			// 
			this.txtInternUpperLimit.AcceptsReturn = true;
			this.txtInternUpperLimit.BackColor = System.Drawing.SystemColors.Control;
			this.txtInternUpperLimit.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.txtInternUpperLimit.ForeColor = System.Drawing.SystemColors.WindowText;
			resources.ApplyResources(this.txtInternUpperLimit, "txtInternUpperLimit");
			this.txtInternUpperLimit.Name = "txtInternUpperLimit";
			this.txtInternUpperLimit.ReadOnly = true;
			this.txtInternUpperLimit.TabStop = false;
			// 
			// txtLowerLimit
			// 
			this.txtLowerLimit.BackColor = System.Drawing.SystemColors.Window;
			this.txtLowerLimit.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.txtLowerLimit.ForeColor = System.Drawing.SystemColors.WindowText;
			resources.ApplyResources(this.txtLowerLimit, "txtLowerLimit");
			this.txtLowerLimit.Name = "txtLowerLimit";
			this.txtLowerLimit.TextChanged += new System.EventHandler(this.OnTxtLowerLimitTextChanged);
			this.txtLowerLimit.Enter += new System.EventHandler(this.OnTxtLowerLimitEnter);
			// 
			// txtUnit
			// 
			this.txtUnit.AcceptsReturn = true;
			this.txtUnit.BackColor = System.Drawing.SystemColors.Window;
			this.txtUnit.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.txtUnit.ForeColor = System.Drawing.SystemColors.WindowText;
			resources.ApplyResources(this.txtUnit, "txtUnit");
			this.txtUnit.Name = "txtUnit";
			this.txtUnit.Enter += new System.EventHandler(this.OnTxtUnitEnter);
			// 
			// txtUpperLimit
			// 
			this.txtUpperLimit.BackColor = System.Drawing.SystemColors.Window;
			this.txtUpperLimit.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.txtUpperLimit.ForeColor = System.Drawing.SystemColors.WindowText;
			resources.ApplyResources(this.txtUpperLimit, "txtUpperLimit");
			this.txtUpperLimit.Name = "txtUpperLimit";
			this.txtUpperLimit.TextChanged += new System.EventHandler(this.OnTxtUpperLimitTextChanged);
			// 
			// Image1
			// 
			this.Image1.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.Image1, "Image1");
			this.Image1.Name = "Image1";
			this.Image1.TabStop = false;
			// 
			// Image3
			// 
			this.Image3.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.Image3, "Image3");
			this.Image3.Name = "Image3";
			this.Image3.TabStop = false;
			// 
			// lblIntUnitName
			// 
			this.lblIntUnitName.BackColor = System.Drawing.SystemColors.Control;
			this.lblIntUnitName.Cursor = System.Windows.Forms.Cursors.Default;
			this.lblIntUnitName.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.lblIntUnitName, "lblIntUnitName");
			this.lblIntUnitName.Name = "lblIntUnitName";
			// 
			// txtInternUnit
			// 
			this.txtInternUnit.BackColor = System.Drawing.SystemColors.Control;
			this.txtInternUnit.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.txtInternUnit.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.txtInternUnit, "txtInternUnit");
			this.txtInternUnit.ForeColor = System.Drawing.SystemColors.ControlText;
			this.txtInternUnit.Name = "txtInternUnit";
			// 
			// lblUsrLim
			// 
			this.lblUsrLim.BackColor = System.Drawing.SystemColors.Control;
			this.lblUsrLim.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.lblUsrLim, "lblUsrLim");
			this.lblUsrLim.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblUsrLim.Name = "lblUsrLim";
			// 
			// lblIntLim
			// 
			this.lblIntLim.BackColor = System.Drawing.SystemColors.Control;
			this.lblIntLim.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.lblIntLim, "lblIntLim");
			this.lblIntLim.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblIntLim.Name = "lblIntLim";
			// 
			// Image2
			// 
			this.Image2.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.Image2, "Image2");
			this.Image2.Name = "Image2";
			this.Image2.TabStop = false;
			// 
			// lblIntLow
			// 
			this.lblIntLow.BackColor = System.Drawing.SystemColors.Control;
			this.lblIntLow.Cursor = System.Windows.Forms.Cursors.Default;
			this.lblIntLow.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.lblIntLow, "lblIntLow");
			this.lblIntLow.Name = "lblIntLow";
			// 
			// lblIntHigh
			// 
			this.lblIntHigh.BackColor = System.Drawing.SystemColors.Control;
			this.lblIntHigh.Cursor = System.Windows.Forms.Cursors.Default;
			this.lblIntHigh.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.lblIntHigh, "lblIntHigh");
			this.lblIntHigh.Name = "lblIntHigh";
			// 
			// lblUsrLow
			// 
			this.lblUsrLow.BackColor = System.Drawing.SystemColors.Control;
			this.lblUsrLow.Cursor = System.Windows.Forms.Cursors.Default;
			this.lblUsrLow.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.lblUsrLow, "lblUsrLow");
			this.lblUsrLow.Name = "lblUsrLow";
			// 
			// lblUsrUnitName
			// 
			this.lblUsrUnitName.BackColor = System.Drawing.SystemColors.Control;
			this.lblUsrUnitName.Cursor = System.Windows.Forms.Cursors.Default;
			this.lblUsrUnitName.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.lblUsrUnitName, "lblUsrUnitName");
			this.lblUsrUnitName.Name = "lblUsrUnitName";
			// 
			// lblUsrHigh
			// 
			this.lblUsrHigh.BackColor = System.Drawing.SystemColors.Control;
			this.lblUsrHigh.Cursor = System.Windows.Forms.Cursors.Default;
			this.lblUsrHigh.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.lblUsrHigh, "lblUsrHigh");
			this.lblUsrHigh.Name = "lblUsrHigh";
			// 
			// cmdCancel
			// 
			resources.ApplyResources(this.cmdCancel, "cmdCancel");
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.Name = "cmdCancel";
			// 
			// cmdDefault
			// 
			resources.ApplyResources(this.cmdDefault, "cmdDefault");
			this.cmdDefault.Name = "cmdDefault";
			this.cmdDefault.Click += new System.EventHandler(this.OnCmdDefaultClick);
			// 
			// cmdOK
			// 
			resources.ApplyResources(this.cmdOK, "cmdOK");
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.Click += new System.EventHandler(this.OnCmdOK_Click);
			// 
			// EditUnitDialog
			// 
			this.AcceptButton = this.cmdOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.cmdCancel;
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdDefault);
			this.Controls.Add(this.cmdOK);
			this.Controls.Add(this.fraUnit);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EditUnitDialog";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.EditUnitDialog_Load);
			this.fraUnit.ResumeLayout(false);
			this.fraUnit.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.Image1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.Image3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.Image2)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
