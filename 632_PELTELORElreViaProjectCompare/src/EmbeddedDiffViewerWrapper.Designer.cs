namespace PELTELOR.ElreVia.ProjectCompare
{
	partial class EmbeddedDiffViewerWrapper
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EmbeddedDiffViewerWrapper));
			this._compatibilityWarningLabel = new System.Windows.Forms.Label();
			this._compatibilityModeWrapperPanel = new System.Windows.Forms.FlowLayoutPanel();
			this._compatAcceptAllRadioButton = new System.Windows.Forms.RadioButton();
			this._compatAcceptNothingRadioButton = new System.Windows.Forms.RadioButton();
			this._compatAsSelectedRadioButton = new System.Windows.Forms.RadioButton();
			this._compatibilityModeWrapperPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _compatibilityWarningLabel
			// 
			resources.ApplyResources(this._compatibilityWarningLabel, "_compatibilityWarningLabel");
			this._compatibilityWarningLabel.Name = "_compatibilityWarningLabel";
			// 
			// _compatibilityModeWrapperPanel
			// 
			resources.ApplyResources(this._compatibilityModeWrapperPanel, "_compatibilityModeWrapperPanel");
			this._compatibilityModeWrapperPanel.BackColor = System.Drawing.Color.Yellow;
			this._compatibilityModeWrapperPanel.Controls.Add(this._compatibilityWarningLabel);
			this._compatibilityModeWrapperPanel.Controls.Add(this._compatAcceptAllRadioButton);
			this._compatibilityModeWrapperPanel.Controls.Add(this._compatAcceptNothingRadioButton);
			this._compatibilityModeWrapperPanel.Controls.Add(this._compatAsSelectedRadioButton);
			this._compatibilityModeWrapperPanel.Name = "_compatibilityModeWrapperPanel";
			// 
			// _compatAcceptAllRadioButton
			// 
			resources.ApplyResources(this._compatAcceptAllRadioButton, "_compatAcceptAllRadioButton");
			this._compatAcceptAllRadioButton.Name = "_compatAcceptAllRadioButton";
			this._compatAcceptAllRadioButton.UseVisualStyleBackColor = true;
			this._compatAcceptAllRadioButton.CheckedChanged += new System.EventHandler(this.CompatAcceptCheckedChanged);
			// 
			// _compatAcceptNothingRadioButton
			// 
			resources.ApplyResources(this._compatAcceptNothingRadioButton, "_compatAcceptNothingRadioButton");
			this._compatAcceptNothingRadioButton.Checked = true;
			this._compatAcceptNothingRadioButton.Name = "_compatAcceptNothingRadioButton";
			this._compatAcceptNothingRadioButton.TabStop = true;
			this._compatAcceptNothingRadioButton.UseVisualStyleBackColor = true;
			this._compatAcceptNothingRadioButton.CheckedChanged += new System.EventHandler(this.CompatAcceptCheckedChanged);
			// 
			// _compatAsSelectedRadioButton
			// 
			resources.ApplyResources(this._compatAsSelectedRadioButton, "_compatAsSelectedRadioButton");
			this._compatAsSelectedRadioButton.Name = "_compatAsSelectedRadioButton";
			this._compatAsSelectedRadioButton.UseVisualStyleBackColor = true;
			this._compatAsSelectedRadioButton.CheckedChanged += new System.EventHandler(this.CompatAcceptCheckedChanged);
			// 
			// EmbeddedDiffViewerWrapper
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._compatibilityModeWrapperPanel);
			this.Name = "EmbeddedDiffViewerWrapper";
			this._compatibilityModeWrapperPanel.ResumeLayout(false);
			this._compatibilityModeWrapperPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Label _compatibilityWarningLabel;
		private System.Windows.Forms.FlowLayoutPanel _compatibilityModeWrapperPanel;
		private System.Windows.Forms.RadioButton _compatAcceptAllRadioButton;
		private System.Windows.Forms.RadioButton _compatAcceptNothingRadioButton;
		private System.Windows.Forms.RadioButton _compatAsSelectedRadioButton;
	}
}
