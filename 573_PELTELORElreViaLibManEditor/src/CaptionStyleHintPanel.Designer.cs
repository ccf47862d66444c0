namespace PELTELOR.ElreVia.LibManEditor
{
	public partial class CaptionStyleHintPanel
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

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CaptionStyleHintPanel));
			this._panel = new System.Windows.Forms.Panel();
			this._hintLabel = new System.Windows.Forms.Label();
			this._panel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _panel
			// 
			this._panel.Controls.Add(this._hintLabel);
			resources.ApplyResources(this._panel, "_panel");
			this._panel.Name = "_panel";
			// 
			// _hintLabel
			// 
			resources.ApplyResources(this._hintLabel, "_hintLabel");
			this._hintLabel.Name = "_hintLabel";
			// 
			// CaptionStyleHintPanel
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.InactiveCaption;
			this.Controls.Add(this._panel);
			this.Name = "CaptionStyleHintPanel";
			this._panel.ResumeLayout(false);
			this._panel.PerformLayout();
			this.ResumeLayout(false);

		}

		private System.Windows.Forms.Panel _panel;
		private System.Windows.Forms.Label _hintLabel;

		#endregion
	}
}
