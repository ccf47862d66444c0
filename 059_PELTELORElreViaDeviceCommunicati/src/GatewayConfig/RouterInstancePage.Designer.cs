namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
    partial class RouterInstancePage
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RouterInstancePage));
            this.cmpRouterInstanceBindingSource  = new System.Windows.Forms.BindingSource(this.components);
            this.addressUpdateIntervalTextBox    = new System.Windows.Forms.TextBox();
            this.inactivityTimeoutTextBox        = new System.Windows.Forms.TextBox();
            this.nameTextBox                     = new System.Windows.Forms.TextBox();
            this.errorProvider                   = new System.Windows.Forms.ErrorProvider(this.components);
            System.Windows.Forms.Label addressUpdateIntervalLabel;
            addressUpdateIntervalLabel           = new System.Windows.Forms.Label();
            System.Windows.Forms.Label inactivityTimeoutLabel;
            inactivityTimeoutLabel               = new System.Windows.Forms.Label();
            System.Windows.Forms.Label nameLabel;
            nameLabel                            = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.cmpRouterInstanceBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            resources.ApplyResources(addressUpdateIntervalLabel, "addressUpdateIntervalLabel");
            addressUpdateIntervalLabel.Name = "addressUpdateIntervalLabel";
            resources.ApplyResources(inactivityTimeoutLabel, "inactivityTimeoutLabel");
            inactivityTimeoutLabel.Name = "inactivityTimeoutLabel";
            resources.ApplyResources(nameLabel, "nameLabel");
            nameLabel.Name = "nameLabel";
            this.cmpRouterInstanceBindingSource.DataSource = typeof(PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig.CmpRouterInstance);
            this.addressUpdateIntervalTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.cmpRouterInstanceBindingSource, "AddressUpdateInterval", true));
            resources.ApplyResources(this.addressUpdateIntervalTextBox, "addressUpdateIntervalTextBox");
            this.addressUpdateIntervalTextBox.Name = "addressUpdateIntervalTextBox";
            this.inactivityTimeoutTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.cmpRouterInstanceBindingSource, "InactivityTimeout", true));
            resources.ApplyResources(this.inactivityTimeoutTextBox, "inactivityTimeoutTextBox");
            this.inactivityTimeoutTextBox.Name = "inactivityTimeoutTextBox";
            this.nameTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.cmpRouterInstanceBindingSource, "Name", true));
            resources.ApplyResources(this.nameTextBox, "nameTextBox");
            this.nameTextBox.Name = "nameTextBox";
            this.errorProvider.ContainerControl = this;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(addressUpdateIntervalLabel);
            this.Controls.Add(this.addressUpdateIntervalTextBox);
            this.Controls.Add(inactivityTimeoutLabel);
            this.Controls.Add(this.inactivityTimeoutTextBox);
            this.Controls.Add(nameLabel);
            this.Controls.Add(this.nameTextBox);
            this.Name = "RouterInstancePage";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.cmpRouterInstanceBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private System.Windows.Forms.BindingSource cmpRouterInstanceBindingSource;
        private System.Windows.Forms.TextBox addressUpdateIntervalTextBox;
        private System.Windows.Forms.TextBox inactivityTimeoutTextBox;
        private System.Windows.Forms.TextBox nameTextBox;
        private System.Windows.Forms.ErrorProvider errorProvider;
    }
}
