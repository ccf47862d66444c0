namespace Lanrovel.AddIn.Information
{
	partial class InformationControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.PictureBox pictureBoxWarningImage;
		private System.Windows.Forms.Panel panelSectionContainer;


		#region Component Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InformationControl));
			this.pictureBoxWarningImage = new System.Windows.Forms.PictureBox();
			this.panelSectionContainer = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarningImage)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureBoxWarningImage
			// 
			resources.ApplyResources(this.pictureBoxWarningImage, "pictureBoxWarningImage");
			this.pictureBoxWarningImage.Name = "pictureBoxWarningImage";
			this.pictureBoxWarningImage.TabStop = false;
			// 
			// panelSectionContainer
			// 
			resources.ApplyResources(this.panelSectionContainer, "panelSectionContainer");
			this.panelSectionContainer.Name = "panelSectionContainer";
			// 
			// InformationControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.panelSectionContainer);
			this.Controls.Add(this.pictureBoxWarningImage);
			this.Name = "InformationControl";
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarningImage)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
