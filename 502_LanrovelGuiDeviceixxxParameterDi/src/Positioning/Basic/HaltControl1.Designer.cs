namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.Positioning.Basic
{
    partial class HaltControl1
    {
        /// <summary>
        /// Designer components
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Component Designer generated code

        /// <summary>
        /// Creates and lays out the child controls
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HaltControl1));
            this.pictureBoxStop_ramp1 = new System.Windows.Forms.PictureBox();
            this.labelRatedVelocity = new System.Windows.Forms.Label();
            this.labelQuickstopTimeDisplayName = new System.Windows.Forms.Label();
            this.labelQuickstopDistanceDisplayName = new System.Windows.Forms.Label();
            this.labelQuickstopTimeUnit = new System.Windows.Forms.Label();
            this.textBoxQuickstopTime = new System.Windows.Forms.TextBox();
            this.labelQuickstopDistanceUnit = new System.Windows.Forms.Label();
            this.textBoxQuickstopDistance = new System.Windows.Forms.TextBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.labelRatedVelocityUnit = new System.Windows.Forms.Label();
            this.textBoxRatedVelocity = new System.Windows.Forms.TextBox();
            this.radioButtonMaxVelocity = new System.Windows.Forms.RadioButton();
            this.radioButtonRatedVelocity = new System.Windows.Forms.RadioButton();
            this.offlineParameterControl0x500ASub15 = new OfflineParameterControl();
            this.parameterControl0x500ASub45 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterMonitorComponent = new Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent(this.components);
            this.parameterControl0x500ASub15 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.radioButtonSetVelocity = new System.Windows.Forms.RadioButton();
            this.parameterValueComponent0x2C01Sub4 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub34 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub33 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub45 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub32 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub186 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub187 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub15 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxStop_ramp1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxStop_ramp1
            // 
            this.pictureBoxStop_ramp1.Image = Resource.stop_ramp1_300x225;
            resources.ApplyResources(this.pictureBoxStop_ramp1, "pictureBoxStop_ramp1");
            this.pictureBoxStop_ramp1.Name = "pictureBoxStop_ramp1";
            this.pictureBoxStop_ramp1.TabStop = false;
            // 
            // labelRatedVelocity
            // 
            resources.ApplyResources(this.labelRatedVelocity, "labelRatedVelocity");
            this.labelRatedVelocity.Name = "labelRatedVelocity";
            // 
            // labelQuickstopTimeDisplayName
            // 
            resources.ApplyResources(this.labelQuickstopTimeDisplayName, "labelQuickstopTimeDisplayName");
            this.labelQuickstopTimeDisplayName.Name = "labelQuickstopTimeDisplayName";
            // 
            // labelQuickstopDistanceDisplayName
            // 
            resources.ApplyResources(this.labelQuickstopDistanceDisplayName, "labelQuickstopDistanceDisplayName");
            this.labelQuickstopDistanceDisplayName.Name = "labelQuickstopDistanceDisplayName";
            // 
            // labelQuickstopTimeUnit
            // 
            resources.ApplyResources(this.labelQuickstopTimeUnit, "labelQuickstopTimeUnit");
            this.labelQuickstopTimeUnit.Name = "labelQuickstopTimeUnit";
            // 
            // textBoxQuickstopTime
            // 
            resources.ApplyResources(this.textBoxQuickstopTime, "textBoxQuickstopTime");
            this.textBoxQuickstopTime.Name = "textBoxQuickstopTime";
            this.textBoxQuickstopTime.ReadOnly = true;
            // 
            // labelQuickstopDistanceUnit
            // 
            resources.ApplyResources(this.labelQuickstopDistanceUnit, "labelQuickstopDistanceUnit");
            this.labelQuickstopDistanceUnit.Name = "labelQuickstopDistanceUnit";
            // 
            // textBoxQuickstopDistance
            // 
            resources.ApplyResources(this.textBoxQuickstopDistance, "textBoxQuickstopDistance");
            this.textBoxQuickstopDistance.Name = "textBoxQuickstopDistance";
            this.textBoxQuickstopDistance.ReadOnly = true;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = Resource.ic_reference_1_16x16;
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            // 
            // labelRatedVelocityUnit
            // 
            resources.ApplyResources(this.labelRatedVelocityUnit, "labelRatedVelocityUnit");
            this.labelRatedVelocityUnit.Name = "labelRatedVelocityUnit";
            // 
            // textBoxRatedVelocity
            // 
            resources.ApplyResources(this.textBoxRatedVelocity, "textBoxRatedVelocity");
            this.textBoxRatedVelocity.Name = "textBoxRatedVelocity";
            this.textBoxRatedVelocity.ReadOnly = true;
            // 
            // radioButtonMaxVelocity
            // 
            resources.ApplyResources(this.radioButtonMaxVelocity, "radioButtonMaxVelocity");
            this.radioButtonMaxVelocity.Name = "radioButtonMaxVelocity";
            this.radioButtonMaxVelocity.UseVisualStyleBackColor = true;
            this.radioButtonMaxVelocity.CheckedChanged += new System.EventHandler(this.radioButtonMaxVelocity_CheckedChanged);
            // 
            // radioButtonRatedVelocity
            // 
            resources.ApplyResources(this.radioButtonRatedVelocity, "radioButtonRatedVelocity");
            this.radioButtonRatedVelocity.Checked = true;
            this.radioButtonRatedVelocity.Name = "radioButtonRatedVelocity";
            this.radioButtonRatedVelocity.TabStop = true;
            this.radioButtonRatedVelocity.UseVisualStyleBackColor = true;
            this.radioButtonRatedVelocity.CheckedChanged += new System.EventHandler(this.radioButtonRatedVelocity_CheckedChanged);
            // 
            // offlineParameterControl0x500ASub15
            // 
            resources.ApplyResources(this.offlineParameterControl0x500ASub15, "offlineParameterControl0x500ASub15");
            this.offlineParameterControl0x500ASub15.MaxValue = 0D;
            this.offlineParameterControl0x500ASub15.MinValue = 0D;
            this.offlineParameterControl0x500ASub15.Name = "offlineParameterControl0x500ASub15";
            this.offlineParameterControl0x500ASub15.ParameterName = "$DISPLAYNAME$";
            this.offlineParameterControl0x500ASub15.ParameterUnit = "$UNIT$";
            this.offlineParameterControl0x500ASub15.ParameterValue = 0D;
            // 
            // parameterControl0x500ASub45
            // 
            this.parameterControl0x500ASub45.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x500ASub45, "parameterControl0x500ASub45");
            this.parameterControl0x500ASub45.Name = "parameterControl0x500ASub45";
            this.parameterControl0x500ASub45.ParameterId = "I500A:45";
            this.parameterControl0x500ASub45.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x500ASub15
            // 
            this.parameterControl0x500ASub15.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x500ASub15, "parameterControl0x500ASub15");
            this.parameterControl0x500ASub15.Name = "parameterControl0x500ASub15";
            this.parameterControl0x500ASub15.ParameterId = "I500A:15";
            this.parameterControl0x500ASub15.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // radioButtonSetVelocity
            // 
            resources.ApplyResources(this.radioButtonSetVelocity, "radioButtonSetVelocity");
            this.radioButtonSetVelocity.Name = "radioButtonSetVelocity";
            this.radioButtonSetVelocity.UseVisualStyleBackColor = true;
            this.radioButtonSetVelocity.CheckedChanged += new System.EventHandler(this.radioButtonSetVelocity_CheckedChanged);
            // 
            // parameterValueComponent0x2C01Sub4
            // 
            this.parameterValueComponent0x2C01Sub4.ParameterId = "I2C01:4";
            this.parameterValueComponent0x2C01Sub4.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2C01Sub4.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x2C01Sub4_ParameterResultNotified);
            // 
            // parameterValueComponent0x500ASub34
            // 
            this.parameterValueComponent0x500ASub34.ParameterId = "I500A:34";
            this.parameterValueComponent0x500ASub34.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500ASub34.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x500ASub34_ParameterResultNotified);
            // 
            // parameterValueComponent0x500ASub33
            // 
            this.parameterValueComponent0x500ASub33.ParameterId = "I500A:33";
            this.parameterValueComponent0x500ASub33.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500ASub33.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x500ASub33_ParameterResultNotified);
            // 
            // parameterValueComponent0x500ASub45
            // 
            this.parameterValueComponent0x500ASub45.ParameterId = "I500A:45";
            this.parameterValueComponent0x500ASub45.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500ASub45.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x500ASub45_ParameterResultNotified);
            // 
            // parameterValueComponent0x500ASub32
            // 
            this.parameterValueComponent0x500ASub32.ParameterId = "I500A:32";
            this.parameterValueComponent0x500ASub32.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500ASub32.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x500ASub32_ParameterResultNotified);
            // 
            // parameterValueComponent0x500ASub186
            // 
            this.parameterValueComponent0x500ASub186.ParameterId = "I500A:186";
            this.parameterValueComponent0x500ASub186.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500ASub186.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x500ASub186_ParameterResultNotified);
            // 
            // parameterValueComponent0x500ASub187
            // 
            this.parameterValueComponent0x500ASub187.ParameterId = "I500A:187";
            this.parameterValueComponent0x500ASub187.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500ASub187.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x500ASub187_ParameterResultNotified);
            // 
            // parameterValueComponent0x500ASub15
            // 
            this.parameterValueComponent0x500ASub15.ParameterId = "I500A:15";
            this.parameterValueComponent0x500ASub15.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500ASub15.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x500ASub15_ParameterResultNotified);
            // 
            // HaltControl1
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.radioButtonSetVelocity);
            this.Controls.Add(this.labelRatedVelocity);
            this.Controls.Add(this.labelQuickstopTimeDisplayName);
            this.Controls.Add(this.labelQuickstopDistanceDisplayName);
            this.Controls.Add(this.labelQuickstopTimeUnit);
            this.Controls.Add(this.textBoxQuickstopTime);
            this.Controls.Add(this.labelQuickstopDistanceUnit);
            this.Controls.Add(this.textBoxQuickstopDistance);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.labelRatedVelocityUnit);
            this.Controls.Add(this.textBoxRatedVelocity);
            this.Controls.Add(this.radioButtonMaxVelocity);
            this.Controls.Add(this.radioButtonRatedVelocity);
            this.Controls.Add(this.pictureBoxStop_ramp1);
            this.Controls.Add(this.offlineParameterControl0x500ASub15);
            this.Controls.Add(this.parameterControl0x500ASub45);
            this.Controls.Add(this.parameterControl0x500ASub15);
            this.Name = "HaltControl1";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxStop_ramp1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.PictureBox pictureBoxStop_ramp1;
        private System.Windows.Forms.Label labelRatedVelocity;
        private System.Windows.Forms.Label labelQuickstopTimeDisplayName;
        private System.Windows.Forms.Label labelQuickstopDistanceDisplayName;
        private System.Windows.Forms.Label labelQuickstopTimeUnit;
        private System.Windows.Forms.TextBox textBoxQuickstopTime;
        private System.Windows.Forms.Label labelQuickstopDistanceUnit;
        private System.Windows.Forms.TextBox textBoxQuickstopDistance;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Label labelRatedVelocityUnit;
        private System.Windows.Forms.TextBox textBoxRatedVelocity;
        private System.Windows.Forms.RadioButton radioButtonMaxVelocity;
        private System.Windows.Forms.RadioButton radioButtonRatedVelocity;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x500ASub45;
        private OfflineParameterControl offlineParameterControl0x500ASub15;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x500ASub15;
        private System.Windows.Forms.RadioButton radioButtonSetVelocity;
        private Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent parameterMonitorComponent;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x2C01Sub4;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x500ASub34;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x500ASub33;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x500ASub45;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x500ASub32;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x500ASub186;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x500ASub187;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x500ASub15;
    }
}
