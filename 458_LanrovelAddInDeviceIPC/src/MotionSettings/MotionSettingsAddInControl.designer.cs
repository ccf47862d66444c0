namespace Lanrovel.AddIn.DeviceIPC.MotionSettings
{
	partial class MotionSettingsAddInControl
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MotionSettingsAddInControl));
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.tsbHome = new System.Windows.Forms.ToolStripButton();
			this.toolStripBtnBack = new System.Windows.Forms.ToolStripButton();
			this.panel1 = new System.Windows.Forms.Panel();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabPageDiagnosis = new System.Windows.Forms.TabPage();
			this.tabPageSettings = new System.Windows.Forms.TabPage();
			this.labelNoParameters = new System.Windows.Forms.Label();
			this.toolStrip1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStrip1
			// 
			this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbHome,
            this.toolStripBtnBack});
			resources.ApplyResources(this.toolStrip1, "toolStrip1");
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			// 
			// tsbHome
			// 
			this.tsbHome.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.tsbHome, "tsbHome");
			this.tsbHome.Name = "tsbHome";
			this.tsbHome.Click += new System.EventHandler(this.TsbHomeClick);
			// 
			// toolStripBtnBack
			// 
			this.toolStripBtnBack.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripBtnBack, "toolStripBtnBack");
			this.toolStripBtnBack.Name = "toolStripBtnBack";
			this.toolStripBtnBack.Click += new System.EventHandler(this.ToolStripBtnBackClick);
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Controls.Add(this.tabControl);
			this.panel1.Controls.Add(this.labelNoParameters);
			this.panel1.Name = "panel1";
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.tabPageDiagnosis);
			this.tabControl.Controls.Add(this.tabPageSettings);
			resources.ApplyResources(this.tabControl, "tabControl");
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
			// 
			// tabPageDiagnosis
			// 
			resources.ApplyResources(this.tabPageDiagnosis, "tabPageDiagnosis");
			this.tabPageDiagnosis.BackColor = System.Drawing.SystemColors.Control;
			this.tabPageDiagnosis.Name = "tabPageDiagnosis";
			// 
			// tabPageSettings
			// 
			resources.ApplyResources(this.tabPageSettings, "tabPageSettings");
			this.tabPageSettings.BackColor = System.Drawing.SystemColors.Control;
			this.tabPageSettings.Name = "tabPageSettings";
			// 
			// labelNoParameters
			// 
			resources.ApplyResources(this.labelNoParameters, "labelNoParameters");
			this.labelNoParameters.Name = "labelNoParameters";
			// 
			// MotionSettingsAddInControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.toolStrip1);
			this.Name = "MotionSettingsAddInControl";
			resources.ApplyResources(this, "$this");
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.tabControl.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ToolStripButton toolStripBtnBack;
		private System.Windows.Forms.ToolStripButton tsbHome;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tabPageDiagnosis;
		private System.Windows.Forms.TabPage tabPageSettings;
		private System.Windows.Forms.Label labelNoParameters;
	}
}
