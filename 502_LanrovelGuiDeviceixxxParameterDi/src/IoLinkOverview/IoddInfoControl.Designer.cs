namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.IoLinkOverview
{
    using System.ComponentModel;
    using System.Windows.Forms;

    partial class IoddInfoControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        private TextBox textBoxDeviceName;

        private TextBox textBoxVendorText;

        private PictureBox pictureBoxDeviceIcon;

        private PictureBox pictureBoxVendorLogo;

        private PictureBox pictureBoxWarning;

        private Label labelWarning;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(IoddInfoControl));
            this.textBoxDeviceName = new TextBox();
            this.textBoxVendorText = new TextBox();
            this.pictureBoxDeviceIcon = new PictureBox();
            this.pictureBoxVendorLogo = new PictureBox();
            this.pictureBoxWarning = new System.Windows.Forms.PictureBox();
            this.labelWarning = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDeviceIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxVendorLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).BeginInit();
            this.SuspendLayout();
            // 
            // textBoxDeviceName
            // 
            resources.ApplyResources(this.textBoxDeviceName, "textBoxDeviceName");
            this.textBoxDeviceName.Name = "textBoxDeviceName";
            this.textBoxDeviceName.ReadOnly = true;
            // 
            // textBoxVendorText
            // 
            resources.ApplyResources(this.textBoxVendorText, "textBoxVendorText");
            this.textBoxVendorText.Name = "textBoxVendorText";
            this.textBoxVendorText.ReadOnly = true;
            // 
            // pictureBoxDeviceIcon
            // 
            resources.ApplyResources(this.pictureBoxDeviceIcon, "pictureBoxDeviceIcon");
            this.pictureBoxDeviceIcon.Name = "pictureBoxDeviceIcon";
            this.pictureBoxDeviceIcon.TabStop = false;
            // 
            // pictureBoxVendorLogo
            // 
            resources.ApplyResources(this.pictureBoxVendorLogo, "pictureBoxVendorLogo");
            this.pictureBoxVendorLogo.Name = "pictureBoxVendorLogo";
            this.pictureBoxVendorLogo.TabStop = false;
            // 
            // pictureBoxWarning
            // 
            this.pictureBoxWarning.Image = global::Lanrovel.Gui.Deviceixxx.ParameterDialogs.Resource.message_warning_40x40;
            resources.ApplyResources(this.pictureBoxWarning, "pictureBoxWarning");
            this.pictureBoxWarning.Name = "pictureBoxWarning";
            this.pictureBoxWarning.TabStop = false;
            // 
            // labelWarning
            // 
            resources.ApplyResources(this.labelWarning, "labelWarning");
            this.labelWarning.Name = "labelWarning";
            // 
            // IoddInfoControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.labelWarning);
            this.Controls.Add(this.textBoxDeviceName);
            this.Controls.Add(this.textBoxVendorText);
            this.Controls.Add(this.pictureBoxDeviceIcon);
            this.Controls.Add(this.pictureBoxVendorLogo);
            this.Controls.Add(this.pictureBoxWarning);
            this.Name = "IoddInfoControl";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDeviceIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxVendorLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
