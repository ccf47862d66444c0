namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
	partial class MessagePage
	{
		private System.ComponentModel.IContainer components = null;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MessagePage));
			this.messageLabel = new System.Windows.Forms.Label();
			this._pbWarning = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this._pbWarning)).BeginInit();
			this.SuspendLayout();
			// 
			// messageLabel
			// 
			resources.ApplyResources(this.messageLabel, "messageLabel");
			this.messageLabel.Name = "messageLabel";
			// 
			// _pbWarning
			// 
			resources.ApplyResources(this._pbWarning, "_pbWarning");
			this._pbWarning.Name = "_pbWarning";
			this._pbWarning.TabStop = false;
			// 
			// MessagePage
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.messageLabel);
			this.Controls.Add(this._pbWarning);
			resources.ApplyResources(this, "$this");
			this.Name = "MessagePage";
			((System.ComponentModel.ISupportInitialize)(this._pbWarning)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Label messageLabel;
		private System.Windows.Forms.PictureBox _pbWarning;
	}
}
