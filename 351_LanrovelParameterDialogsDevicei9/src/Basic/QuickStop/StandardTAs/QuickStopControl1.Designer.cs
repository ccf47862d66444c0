namespace Lanrovel.ParameterDialogs.Devicei900.Basic.QuickStop.StandardTAs
{
    partial class QuickStopControl1
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.components?.Dispose();

                ConnectionManager.ConnectionStateChanged -= this.ConnectionManager_ConnectionStateChanged;

                WriteAccessProtectionManager.WriteAccessProtectionStateChanged -= this.WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged;

                this.offlineParameterControl0x500ASub15.ValueChanged -= this.OfflineParameterControl0x2DD3Sub1_OnValueChanged;

                this.parameterMonitorComponent.Stop();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QuickStopControl1));
            this.radioButtonRatedVelocity = new System.Windows.Forms.RadioButton();
            this.radioButtonSetVelocity = new System.Windows.Forms.RadioButton();
            this.parameterMonitorComponent = new Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent(this.components);
            this.parameterControl0x500ASub15 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.textBoxRatedVelocity = new System.Windows.Forms.TextBox();
            this.labelRatedVelocityUnit = new System.Windows.Forms.Label();
            this.ledControl0x500ASub5Bit13 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.labelQuickStopDistanceUnit = new System.Windows.Forms.Label();
            this.textBoxQuickStopDistance = new System.Windows.Forms.TextBox();
            this.labelQuickStopTimeUnit = new System.Windows.Forms.Label();
            this.textBoxQuickStopTime = new System.Windows.Forms.TextBox();
            this.labelQuickStopDistance = new System.Windows.Forms.Label();
            this.labelQuickStopTime = new System.Windows.Forms.Label();
            this.labelRatedVelocity = new System.Windows.Forms.Label();
            this.offlineParameterControl0x500ASub15 = new Lanrovel.ParameterDialogs.Devicei900.Motion.Basic.OfflineParameterControl();
            this.pictureBoxQuickStop = new System.Windows.Forms.PictureBox();
            this.parameterValueComponent0x2C01Sub4 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub34 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub33 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub26 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub25 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub32 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub48 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub49 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub15 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.referenceNumberControl1 = new Lanrovel.Gui.GraphicsToolbox.ReferenceNumberControl();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxQuickStop)).BeginInit();
            this.SuspendLayout();
            // 
            // radioButtonRatedVelocity
            // 
            resources.ApplyResources(this.radioButtonRatedVelocity, "radioButtonRatedVelocity");
            this.radioButtonRatedVelocity.Checked = true;
            this.radioButtonRatedVelocity.Name = "radioButtonRatedVelocity";
            this.radioButtonRatedVelocity.TabStop = true;
            this.radioButtonRatedVelocity.UseVisualStyleBackColor = true;
            this.radioButtonRatedVelocity.CheckedChanged += new System.EventHandler(this.RadioButtonRatedVelocity_CheckedChanged);
            // 
            // radioButtonSetVelocity
            // 
            resources.ApplyResources(this.radioButtonSetVelocity, "radioButtonSetVelocity");
            this.radioButtonSetVelocity.Name = "radioButtonSetVelocity";
            this.radioButtonSetVelocity.TabStop = true;
            this.radioButtonSetVelocity.UseVisualStyleBackColor = true;
            this.radioButtonSetVelocity.CheckedChanged += new System.EventHandler(this.RadioButtonSetVelocity_CheckedChanged);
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
            // ledControl0x500ASub5Bit13
            // 
            this.ledControl0x500ASub5Bit13.BitExpression = null;
            this.ledControl0x500ASub5Bit13.BitIndex = ((uint)(13u));
            this.ledControl0x500ASub5Bit13.LedColor = Lanrovel.Gui.ParameterToolbox.LedColorStyle.Red;
            resources.ApplyResources(this.ledControl0x500ASub5Bit13, "ledControl0x500ASub5Bit13");
            this.ledControl0x500ASub5Bit13.Name = "ledControl0x500ASub5Bit13";
            this.ledControl0x500ASub5Bit13.ParameterId = "I500A:5";
            this.ledControl0x500ASub5Bit13.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x500ASub5Bit13.TabStop = false;
            // 
            // labelQuickStopDistanceUnit
            // 
            resources.ApplyResources(this.labelQuickStopDistanceUnit, "labelQuickStopDistanceUnit");
            this.labelQuickStopDistanceUnit.Name = "labelQuickStopDistanceUnit";
            // 
            // textBoxQuickStopDistance
            // 
            resources.ApplyResources(this.textBoxQuickStopDistance, "textBoxQuickStopDistance");
            this.textBoxQuickStopDistance.Name = "textBoxQuickStopDistance";
            this.textBoxQuickStopDistance.ReadOnly = true;
            // 
            // labelQuickStopTimeUnit
            // 
            resources.ApplyResources(this.labelQuickStopTimeUnit, "labelQuickStopTimeUnit");
            this.labelQuickStopTimeUnit.Name = "labelQuickStopTimeUnit";
            // 
            // textBoxQuickStopTime
            // 
            resources.ApplyResources(this.textBoxQuickStopTime, "textBoxQuickStopTime");
            this.textBoxQuickStopTime.Name = "textBoxQuickStopTime";
            this.textBoxQuickStopTime.ReadOnly = true;
            // 
            // labelQuickStopDistance
            // 
            resources.ApplyResources(this.labelQuickStopDistance, "labelQuickStopDistance");
            this.labelQuickStopDistance.Name = "labelQuickStopDistance";
            // 
            // labelQuickStopTime
            // 
            resources.ApplyResources(this.labelQuickStopTime, "labelQuickStopTime");
            this.labelQuickStopTime.Name = "labelQuickStopTime";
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
            // pictureBoxQuickStop
            // 
            this.pictureBoxQuickStop.Image = global::Lanrovel.ParameterDialogs.Devicei900.Basic.QuickStop.StandardTAs.Resource.quick_stop_ramp1_300x225;
            resources.ApplyResources(this.pictureBoxQuickStop, "pictureBoxQuickStop");
            this.pictureBoxQuickStop.Name = "pictureBoxQuickStop";
            this.pictureBoxQuickStop.TabStop = false;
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
            // parameterValueComponent0x500ASub48
            // 
            this.parameterValueComponent0x500ASub48.ParameterId = "I500A:48";
            this.parameterValueComponent0x500ASub48.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500ASub48.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x500ASub48_ParameterResultNotified);
            // 
            // parameterValueComponent0x500ASub49
            // 
            this.parameterValueComponent0x500ASub49.ParameterId = "I500A:49";
            this.parameterValueComponent0x500ASub49.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500ASub49.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x500ASub49_ParameterResultNotified);
            // 
            // parameterValueComponent0x500ASub15
            // 
            this.parameterValueComponent0x500ASub15.ParameterId = "I500A:15";
            this.parameterValueComponent0x500ASub15.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500ASub15.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x500ASub15_ParameterResultNotified);
            // 
            // referenceNumberControl1
            // 
            resources.ApplyResources(this.referenceNumberControl1, "referenceNumberControl1");
            this.referenceNumberControl1.Name = "referenceNumberControl1";
            this.referenceNumberControl1.ReferenceNumber = 1;
            // 
            // QuickStopControl1
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.referenceNumberControl1);
            this.Controls.Add(this.pictureBoxQuickStop);
            this.Controls.Add(this.offlineParameterControl0x500ASub15);
            this.Controls.Add(this.labelRatedVelocity);
            this.Controls.Add(this.labelQuickStopTime);
            this.Controls.Add(this.labelQuickStopDistance);
            this.Controls.Add(this.labelQuickStopTimeUnit);
            this.Controls.Add(this.textBoxQuickStopTime);
            this.Controls.Add(this.labelQuickStopDistanceUnit);
            this.Controls.Add(this.textBoxQuickStopDistance);
            this.Controls.Add(this.ledControl0x500ASub5Bit13);
            this.Controls.Add(this.labelRatedVelocityUnit);
            this.Controls.Add(this.textBoxRatedVelocity);
            this.Controls.Add(this.parameterControl0x500ASub15);
            this.Controls.Add(this.radioButtonSetVelocity);
            this.Controls.Add(this.radioButtonRatedVelocity);
            this.Name = "QuickStopControl1";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxQuickStop)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.RadioButton radioButtonRatedVelocity;
        private System.Windows.Forms.RadioButton radioButtonSetVelocity;
        private Gui.ParameterToolbox.ParameterMonitorComponent parameterMonitorComponent;
        private Gui.ParameterToolbox.ParameterControl parameterControl0x500ASub15;
        private System.Windows.Forms.TextBox textBoxRatedVelocity;
        private System.Windows.Forms.Label labelRatedVelocityUnit;
        private Gui.ParameterToolbox.LedControl ledControl0x500ASub5Bit13;
        private System.Windows.Forms.Label labelQuickStopDistanceUnit;
        private System.Windows.Forms.TextBox textBoxQuickStopDistance;
        private System.Windows.Forms.Label labelQuickStopTimeUnit;
        private System.Windows.Forms.TextBox textBoxQuickStopTime;
        private System.Windows.Forms.Label labelQuickStopDistance;
        private System.Windows.Forms.Label labelQuickStopTime;
        private System.Windows.Forms.Label labelRatedVelocity;
        private ParameterDialogs.Devicei900.Motion.Basic.OfflineParameterControl offlineParameterControl0x500ASub15;
        private System.Windows.Forms.PictureBox pictureBoxQuickStop;
        private Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x2C01Sub4;
        private Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x500ASub34;
        private Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x500ASub33;
        private Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x500ASub26;
        private Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x500ASub25;
        private Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x500ASub32;
        private Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x500ASub48;
        private Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x500ASub49;
        private Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x500ASub15;
        private Gui.GraphicsToolbox.ReferenceNumberControl referenceNumberControl1;
    }
}
