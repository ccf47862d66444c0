namespace PELTELOR.ElreVia.ProjectCompare
{
	partial class ExceptionDiffViewer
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExceptionDiffViewer));
			this._messageLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// _messageLabel
			// 
			resources.ApplyResources(this._messageLabel, "_messageLabel");
			this._messageLabel.AutoEllipsis = true;
			this._messageLabel.BackColor = System.Drawing.SystemColors.Control;
			this._messageLabel.Name = "_messageLabel";
			// 
			// ExceptionDiffViewer
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._messageLabel);
			this.Name = "ExceptionDiffViewer";
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Label _messageLabel;
	}
}
