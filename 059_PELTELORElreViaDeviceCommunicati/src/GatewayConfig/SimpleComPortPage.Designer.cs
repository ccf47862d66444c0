namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
    partial class SimpleComPortPage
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
            System.Windows.Forms.Label comPortLabel;
            System.Windows.Forms.Label baudrateLabel;
            System.Windows.Forms.Label enableAutoAddressingLabel;
            System.Windows.Forms.Label localAddressLabel;
            System.Windows.Forms.Label nameLabel;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SimpleComPortPage));
            this.baudrateComboBox = new System.Windows.Forms.ComboBox();
            this.cmpBlkDrvSimpleComBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.enableAutoAddressingCheckBox = new System.Windows.Forms.CheckBox();
            this.localAddressTextBox = new System.Windows.Forms.TextBox();
            this.nameTextBox = new System.Windows.Forms.TextBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.comPortNumericUpDown = new System.Windows.Forms.NumericUpDown();
            comPortLabel = new System.Windows.Forms.Label();
            baudrateLabel = new System.Windows.Forms.Label();
            enableAutoAddressingLabel = new System.Windows.Forms.Label();
            localAddressLabel = new System.Windows.Forms.Label();
            nameLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.cmpBlkDrvSimpleComBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comPortNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // comPortLabel
            // 
            resources.ApplyResources(comPortLabel, "comPortLabel");
            comPortLabel.Name = "comPortLabel";
            // 
            // baudrateLabel
            // 
            resources.ApplyResources(baudrateLabel, "baudrateLabel");
            baudrateLabel.Name = "baudrateLabel";
            // 
            // enableAutoAddressingLabel
            // 
            resources.ApplyResources(enableAutoAddressingLabel, "enableAutoAddressingLabel");
            enableAutoAddressingLabel.Name = "enableAutoAddressingLabel";
            // 
            // localAddressLabel
            // 
            resources.ApplyResources(localAddressLabel, "localAddressLabel");
            localAddressLabel.Name = "localAddressLabel";
            // 
            // nameLabel
            // 
            resources.ApplyResources(nameLabel, "nameLabel");
            nameLabel.Name = "nameLabel";
            // 
            // baudrateComboBox
            // 
            this.baudrateComboBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.cmpBlkDrvSimpleComBindingSource, "Baudrate", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.baudrateComboBox.FormattingEnabled = true;
            this.baudrateComboBox.Items.AddRange(new object[] {
            resources.GetString("baudrateComboBox.Items"),
            resources.GetString("baudrateComboBox.Items1"),
            resources.GetString("baudrateComboBox.Items2"),
            resources.GetString("baudrateComboBox.Items3"),
            resources.GetString("baudrateComboBox.Items4"),
            resources.GetString("baudrateComboBox.Items5"),
            resources.GetString("baudrateComboBox.Items6"),
            resources.GetString("baudrateComboBox.Items7")});
            resources.ApplyResources(this.baudrateComboBox, "baudrateComboBox");
            this.baudrateComboBox.Name = "baudrateComboBox";
            // 
            // cmpBlkDrvSimpleComBindingSource
            // 
            this.cmpBlkDrvSimpleComBindingSource.DataSource = typeof(PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig.ComPortDrv);
            // 
            // enableAutoAddressingCheckBox
            // 
            resources.ApplyResources(this.enableAutoAddressingCheckBox, "enableAutoAddressingCheckBox");
            this.enableAutoAddressingCheckBox.Name = "enableAutoAddressingCheckBox";
            this.enableAutoAddressingCheckBox.ThreeState = true;
            // 
            // localAddressTextBox
            // 
            this.localAddressTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.cmpBlkDrvSimpleComBindingSource, "LocalAddress", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this.localAddressTextBox, "localAddressTextBox");
            this.localAddressTextBox.Name = "localAddressTextBox";
            // 
            // nameTextBox
            // 
            this.nameTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.cmpBlkDrvSimpleComBindingSource, "Name", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this.nameTextBox, "nameTextBox");
            this.nameTextBox.Name = "nameTextBox";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // comPortNumericUpDown
            // 
            this.comPortNumericUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.cmpBlkDrvSimpleComBindingSource, "ComPort", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this.comPortNumericUpDown, "comPortNumericUpDown");
            this.comPortNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.comPortNumericUpDown.Name = "comPortNumericUpDown";
            this.comPortNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // SimpleComPortPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.comPortNumericUpDown);
            this.Controls.Add(baudrateLabel);
            this.Controls.Add(this.baudrateComboBox);
            this.Controls.Add(comPortLabel);
            this.Controls.Add(enableAutoAddressingLabel);
            this.Controls.Add(this.enableAutoAddressingCheckBox);
            this.Controls.Add(localAddressLabel);
            this.Controls.Add(this.localAddressTextBox);
            this.Controls.Add(nameLabel);
            this.Controls.Add(this.nameTextBox);
            this.Name = "SimpleComPortPage";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.cmpBlkDrvSimpleComBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comPortNumericUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.BindingSource cmpBlkDrvSimpleComBindingSource;
        private System.Windows.Forms.ComboBox baudrateComboBox;
        private System.Windows.Forms.CheckBox enableAutoAddressingCheckBox;
        private System.Windows.Forms.TextBox localAddressTextBox;
        private System.Windows.Forms.TextBox nameTextBox;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.NumericUpDown comPortNumericUpDown;
    }
}
