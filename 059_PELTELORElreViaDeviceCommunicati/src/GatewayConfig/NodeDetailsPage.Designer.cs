namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
	partial class NodeDetailsPage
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
			this.SuspendLayout();
			// 
			// NodeDetailsPage
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Name = "NodeDetailsPage";
			this.ResumeLayout(false);
		}

		#endregion
	}
}
