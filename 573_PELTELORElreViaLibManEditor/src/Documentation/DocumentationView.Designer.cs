namespace PELTELOR.ElreVia.LibManEditor.Documentation
{
	partial class DocumentationView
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

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentationView));
			this._panelBrowser = new System.Windows.Forms.Panel();
			this._buttonBack = new System.Windows.Forms.Button();
			this._buttonForward = new System.Windows.Forms.Button();
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this._btnRefreshDocu = new System.Windows.Forms.Button();
			this._lbRefreshDocu = new System.Windows.Forms.Label();
			this._panelBrowser.SuspendLayout();
			this.SuspendLayout();
			// 
			// _panelBrowser
			// 
			this._panelBrowser.Controls.Add(this._buttonForward);
			this._panelBrowser.Controls.Add(this._buttonBack);
			resources.ApplyResources(this._panelBrowser, "_panelBrowser");
			this._panelBrowser.Name = "_panelBrowser";
			// 
			// _buttonBack
			// 
			resources.ApplyResources(this._buttonBack, "_buttonBack");
			this._buttonBack.BackColor = System.Drawing.Color.Transparent;
			this._buttonBack.Name = "_buttonBack";
			this._toolTip.SetToolTip(this._buttonBack, resources.GetString("_buttonBack.ToolTip"));
			this._buttonBack.UseVisualStyleBackColor = false;
			this._buttonBack.Click += new System.EventHandler(this.OnBackClick);
			// 
			// _buttonForward
			// 
			resources.ApplyResources(this._buttonForward, "_buttonForward");
			this._buttonForward.BackColor = System.Drawing.Color.Transparent;
			this._buttonForward.Name = "_buttonForward";
			this._toolTip.SetToolTip(this._buttonForward, resources.GetString("_buttonForward.ToolTip"));
			this._buttonForward.UseVisualStyleBackColor = false;
			this._buttonForward.Click += new System.EventHandler(this.OnForwardClick);
			// 
			// _toolTip
			// 
			this._toolTip.AutomaticDelay = 400;
			// 
			// _btnRefreshDocu
			// 
			this._btnRefreshDocu.BackColor = System.Drawing.Color.Transparent;
			this._btnRefreshDocu.Image = Strings.RefreshDocu;
			resources.ApplyResources(this._btnRefreshDocu, "_btnRefreshDocu");
			this._btnRefreshDocu.Name = "_btnRefreshDocu";
			this._btnRefreshDocu.UseVisualStyleBackColor = false;
			this._btnRefreshDocu.Click += new System.EventHandler(this.OnRefreshDocu_Click);
			// 
			// _lbRefreshDocu
			// 
			resources.ApplyResources(this._lbRefreshDocu, "_lbRefreshDocu");
			this._lbRefreshDocu.BackColor = System.Drawing.Color.White;
			this._lbRefreshDocu.Name = "_lbRefreshDocu";
			// 
			// DocumentationView
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._lbRefreshDocu);
			this.Controls.Add(this._btnRefreshDocu);
			this.Controls.Add(this._panelBrowser);
			this.Name = "DocumentationView";
			this._panelBrowser.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Button _buttonBack;
		private System.Windows.Forms.Panel _panelBrowser;
		private System.Windows.Forms.ToolTip _toolTip;
		private System.Windows.Forms.Button _btnRefreshDocu;
		private System.Windows.Forms.Label _lbRefreshDocu;
		private System.Windows.Forms.Button _buttonForward;
	}
}
