namespace Lanrovel.ParameterDialogs.Devicei900.Motion.BasicVM
{
    partial class HaltVmControl1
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

                if (writeAccessProtectionManager != null)
                {
                    writeAccessProtectionManager.WriteAccessProtectionStateChanged -=
                        WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged;
                }

                if (connectionManager != null)
                {
                    connectionManager.ConnectionStateChanged -= ConnectionManager_ConnectionStateChanged;
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HaltVmControl1));
            this.radioButtonRatedVelocity = new System.Windows.Forms.RadioButton();
            this.radioButtonSetVelocity = new System.Windows.Forms.RadioButton();
            this.parameterMonitorComponent = new Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent(this.components);
            this.parameterControl0x500ASub15 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.textBoxRatedVelocity = new System.Windows.Forms.TextBox();
            this.labelRatedVelocityUnit = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.labelQuickstopDistanceUnit = new System.Windows.Forms.Label();
            this.textBoxQuickstopDistance = new System.Windows.Forms.TextBox();
            this.labelQuickstopTimeUnit = new System.Windows.Forms.Label();
            this.textBoxQuickstopTime = new System.Windows.Forms.TextBox();
            this.labelQuickstopDistanceDisplayName = new System.Windows.Forms.Label();
            this.labelQuickstopTimeDisplayName = new System.Windows.Forms.Label();
            this.labelRatedVelocity = new System.Windows.Forms.Label();
            this.offlineParameterControl0x500ASub15 = new Lanrovel.ParameterDialogs.Devicei900.Motion.Basic.OfflineParameterControl();
            this.pictureBoxRamp = new System.Windows.Forms.PictureBox();
            this.parameterValueComponent0x2C01Sub4 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub34 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub33 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub26 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub25 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub32 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub186 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub187 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub15 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0X5045Sub11 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRamp)).BeginInit();
            this.SuspendLayout();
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
            // radioButtonSetVelocity
            // 
            resources.ApplyResources(this.radioButtonSetVelocity, "radioButtonSetVelocity");
            this.radioButtonSetVelocity.Name = "radioButtonSetVelocity";
            this.radioButtonSetVelocity.UseVisualStyleBackColor = true;
            this.radioButtonSetVelocity.CheckedChanged += new System.EventHandler(this.radioButtonSetVelocity_CheckedChanged);
            // 
            // parameterControl0x500ASub15
            // 
            this.parameterControl0x500ASub15.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x500ASub15, "parameterControl0x500ASub15");
            this.parameterControl0x500ASub15.Name = "parameterControl0x500ASub15";
            this.parameterControl0x500ASub15.ParameterId = "I500A:15";
            this.parameterControl0x500ASub15.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // textBoxRatedVelocity
            // 
            resources.ApplyResources(this.textBoxRatedVelocity, "textBoxRatedVelocity");
            this.textBoxRatedVelocity.Name = "textBoxRatedVelocity";
            this.textBoxRatedVelocity.ReadOnly = true;
            // 
            // labelRatedVelocityUnit
            // 
            resources.ApplyResources(this.labelRatedVelocityUnit, "labelRatedVelocityUnit");
            this.labelRatedVelocityUnit.Name = "labelRatedVelocityUnit";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = Resource.reference_1_16x16;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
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
            // labelQuickstopDistanceDisplayName
            // 
            resources.ApplyResources(this.labelQuickstopDistanceDisplayName, "labelQuickstopDistanceDisplayName");
            this.labelQuickstopDistanceDisplayName.Name = "labelQuickstopDistanceDisplayName";
            // 
            // labelQuickstopTimeDisplayName
            // 
            resources.ApplyResources(this.labelQuickstopTimeDisplayName, "labelQuickstopTimeDisplayName");
            this.labelQuickstopTimeDisplayName.Name = "labelQuickstopTimeDisplayName";
            // 
            // labelRatedVelocity
            // 
            resources.ApplyResources(this.labelRatedVelocity, "labelRatedVelocity");
            this.labelRatedVelocity.Name = "labelRatedVelocity";
            // 
            // offlineParameterControl0x500ASub15
            // 
            resources.ApplyResources(this.offlineParameterControl0x500ASub15, "offlineParameterControl0x500ASub15");
            this.offlineParameterControl0x500ASub15.Name = "offlineParameterControl0x500ASub15";
            this.offlineParameterControl0x500ASub15.ParameterName = "$DISPLAYNAME$";
            this.offlineParameterControl0x500ASub15.ParameterUnit = "$UNIT$";
            this.offlineParameterControl0x500ASub15.ParameterValue = 0D;
            // 
            // pictureBoxRamp
            // 
            this.pictureBoxRamp.Image = Resource.stop_ramp1_300x225;
            resources.ApplyResources(this.pictureBoxRamp, "pictureBoxRamp");
            this.pictureBoxRamp.Name = "pictureBoxRamp";
            this.pictureBoxRamp.TabStop = false;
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
            // parameterValueComponent0x500ASub26
            // 
            this.parameterValueComponent0x500ASub26.ParameterId = "I500A:26";
            this.parameterValueComponent0x500ASub26.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500ASub26.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x500ASub26_ParameterResultNotified);
            // 
            // parameterValueComponent0x500ASub25
            // 
            this.parameterValueComponent0x500ASub25.ParameterId = "I500A:25";
            this.parameterValueComponent0x500ASub25.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500ASub25.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x500ASub25_ParameterResultNotified);
            // 
            // parameterValueComponent0x500ASub32
            // 
            this.parameterValueComponent0x500ASub32.ParameterId = "I500A:32";
            this.parameterValueComponent0x500ASub32.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500ASub32.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x500ASub32_ParameterResultNotified);
            // 
            // parameterValueComponent0x500ASub186
            // 
            this.parameterValueComponent0x500ASub186.ParameterId = "I500C:186";
            this.parameterValueComponent0x500ASub186.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500ASub186.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x500ASub48_ParameterResultNotified);
            // 
            // parameterValueComponent0x500ASub187
            // 
            this.parameterValueComponent0x500ASub187.ParameterId = "I500C:187";
            this.parameterValueComponent0x500ASub187.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500ASub187.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x500ASub49_ParameterResultNotified);
            // 
            // parameterValueComponent0x500ASub15
            // 
            this.parameterValueComponent0x500ASub15.ParameterId = "I500C:15";
            this.parameterValueComponent0x500ASub15.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500ASub15.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x500ASub15_ParameterResultNotified);
            // 
            // parameterValueComponent0X5045Sub11
            // 
            this.parameterValueComponent0X5045Sub11.ParameterId = "I5045:11";
            this.parameterValueComponent0X5045Sub11.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0X5045Sub11.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0X5045Sub11_ParameterResultNotified);
            // 
            // HaltVmControl1
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBoxRamp);
            this.Controls.Add(this.offlineParameterControl0x500ASub15);
            this.Controls.Add(this.labelRatedVelocity);
            this.Controls.Add(this.labelQuickstopTimeDisplayName);
            this.Controls.Add(this.labelQuickstopDistanceDisplayName);
            this.Controls.Add(this.labelQuickstopTimeUnit);
            this.Controls.Add(this.textBoxQuickstopTime);
            this.Controls.Add(this.labelQuickstopDistanceUnit);
            this.Controls.Add(this.textBoxQuickstopDistance);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.labelRatedVelocityUnit);
            this.Controls.Add(this.textBoxRatedVelocity);
            this.Controls.Add(this.parameterControl0x500ASub15);
            this.Controls.Add(this.radioButtonSetVelocity);
            this.Controls.Add(this.radioButtonRatedVelocity);
            this.Name = "HaltVmControl1";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRamp)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.RadioButton radioButtonRatedVelocity;
        private System.Windows.Forms.RadioButton radioButtonSetVelocity;
        private Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent parameterMonitorComponent;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x500ASub15;
        private System.Windows.Forms.TextBox textBoxRatedVelocity;
        private System.Windows.Forms.Label labelRatedVelocityUnit;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label labelQuickstopDistanceUnit;
        private System.Windows.Forms.TextBox textBoxQuickstopDistance;
        private System.Windows.Forms.Label labelQuickstopTimeUnit;
        private System.Windows.Forms.TextBox textBoxQuickstopTime;
        private System.Windows.Forms.Label labelQuickstopDistanceDisplayName;
        private System.Windows.Forms.Label labelQuickstopTimeDisplayName;
        private System.Windows.Forms.Label labelRatedVelocity;
        private Lanrovel.ParameterDialogs.Devicei900.Motion.Basic.OfflineParameterControl offlineParameterControl0x500ASub15;
        private System.Windows.Forms.PictureBox pictureBoxRamp;
        private Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x2C01Sub4;
        private Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x500ASub34;
        private Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x500ASub33;
        private Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x500ASub26;
        private Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x500ASub25;
        private Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x500ASub32;
        private Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x500ASub186;
        private Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x500ASub187;
        private Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x500ASub15;
        private Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0X5045Sub11;
    }
}
