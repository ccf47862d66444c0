using System.ComponentModel;
using System.Windows.Forms;

namespace Lanrovel.Oscilloscope2.Implementations.View.Dialogs
{
	public partial class OpenFileDialogExtension
	{
		private IContainer components;

		private CheckBox OpenAsSettingsCheckBox;

		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OpenFileDialogExtension));
            this.OpenAsSettingsCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // OpenAsSettingsCheckBox
            // 
            resources.ApplyResources(this.OpenAsSettingsCheckBox, "OpenAsSettingsCheckBox");
            this.OpenAsSettingsCheckBox.Name = "OpenAsSettingsCheckBox";
            this.OpenAsSettingsCheckBox.UseVisualStyleBackColor = true;
            // 
            // OpenFileDialogExtension
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.OpenAsSettingsCheckBox);
            this.FileDlgStartLocation = FileDialogExtenders.AddOnWindowLocation.Bottom;
            this.Name = "OpenFileDialogExtension";
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
