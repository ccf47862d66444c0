namespace Lanrovel.ParameterDialogs.Devicei900.Basic.QuickStop.StandardTAs
{
    partial class QuickStopControl2
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.RadioButton radioButtonRatedVelocity;
        private System.Windows.Forms.RadioButton radioButtonSetVelocity;
        private Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent parameterMonitorComponent;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x500ASub15;
        private System.Windows.Forms.TextBox textBoxRatedVelocity;
        private System.Windows.Forms.Label labelRatedVelocityUnit;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x500ASub5Bit13;
        private System.Windows.Forms.Label labelQuickStopDistanceUnit;
        private System.Windows.Forms.TextBox textBoxQuickStopDistance;
        private System.Windows.Forms.Label labelQuickStopTimeUnit1;
        private System.Windows.Forms.TextBox textBoxQuickStopTime1;
        private System.Windows.Forms.Label labelQuickStopDistance;
        private System.Windows.Forms.Label labelQuickStopTime;
        private System.Windows.Forms.Label labelRatedVelocity;
        private Lanrovel.ParameterDialogs.Devicei900.Motion.Basic.OfflineParameterControl offlineParameterControl0x500ASub15;
        private System.Windows.Forms.PictureBox pictureBoxRamp;
        #region ParameterValueComponents
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x2C01Sub4;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x500ASub34;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x500ASub33;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x500ASub26;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x500ASub25;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x500ASub32;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x500ASub48;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x500ASub49;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x500ASub15;
        #endregion ParameterValueComponents
        private System.Windows.Forms.Label labelQuickStopTimeUnit2;
        private System.Windows.Forms.TextBox textBoxQuickStopTime2;

        private Lanrovel.Gui.GraphicsToolbox.ReferenceNumberControl referenceNumberControl1;
        private Lanrovel.Gui.GraphicsToolbox.ReferenceNumberControl referenceNumberControl2;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QuickStopControl2));
            this.radioButtonRatedVelocity = new System.Windows.Forms.RadioButton();
            this.radioButtonSetVelocity = new System.Windows.Forms.RadioButton();
            this.parameterMonitorComponent = new Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent(this.components);
            this.parameterControl0x500ASub15 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.textBoxRatedVelocity = new System.Windows.Forms.TextBox();
            this.labelRatedVelocityUnit = new System.Windows.Forms.Label();
            this.ledControl0x500ASub5Bit13 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.labelQuickStopDistanceUnit = new System.Windows.Forms.Label();
            this.textBoxQuickStopDistance = new System.Windows.Forms.TextBox();
            this.labelQuickStopTimeUnit1 = new System.Windows.Forms.Label();
            this.textBoxQuickStopTime1 = new System.Windows.Forms.TextBox();
            this.labelQuickStopDistance = new System.Windows.Forms.Label();
            this.labelQuickStopTime = new System.Windows.Forms.Label();
            this.labelRatedVelocity = new System.Windows.Forms.Label();
            this.offlineParameterControl0x500ASub15 = new Lanrovel.ParameterDialogs.Devicei900.Motion.Basic.OfflineParameterControl();
            this.pictureBoxRamp = new System.Windows.Forms.PictureBox();
            this.parameterValueComponent0x2C01Sub4 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub34 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub33 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub26 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub25 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub32 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub48 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub49 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub15 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.labelQuickStopTimeUnit2 = new System.Windows.Forms.Label();
            this.textBoxQuickStopTime2 = new System.Windows.Forms.TextBox();
            this.referenceNumberControl1 = new Lanrovel.Gui.GraphicsToolbox.ReferenceNumberControl();
            this.referenceNumberControl2 = new Lanrovel.Gui.GraphicsToolbox.ReferenceNumberControl();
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
            this.radioButtonRatedVelocity.CheckedChanged += new System.EventHandler(this.RadioButtonRatedVelocity_CheckedChanged);

            // radioButtonSetVelocity
            resources.ApplyResources(this.radioButtonSetVelocity, "radioButtonSetVelocity");
            this.radioButtonSetVelocity.Name = "radioButtonSetVelocity";
            this.radioButtonSetVelocity.TabStop = true;
            this.radioButtonSetVelocity.UseVisualStyleBackColor = true;
            this.radioButtonSetVelocity.CheckedChanged += new System.EventHandler(this.RadioButtonSetVelocity_CheckedChanged);

            // parameterControl0x500ASub15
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
            this.ledControl0x500ASub5Bit13.BitIndex = 13;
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
            resources.ApplyResources(this.textBoxQuickStopDistance, "textBoxQuickStopDistance");
            this.textBoxQuickStopDistance.Name = "textBoxQuickStopDistance";
            this.textBoxQuickStopDistance.ReadOnly = true;
           
            // 
            // labelQuickStopTimeUnit1
            resources.ApplyResources(this.labelQuickStopTimeUnit1, "labelQuickStopTimeUnit1");
            this.labelQuickStopTimeUnit1.Name = "labelQuickStopTimeUnit1";
          
            // 
            // textBoxQuickStopTime1
            resources.ApplyResources(this.textBoxQuickStopTime1, "textBoxQuickStopTime1");
            this.textBoxQuickStopTime1.Name = "textBoxQuickStopTime1";
            this.textBoxQuickStopTime1.ReadOnly = true;
        
            // 
            // labelQuickStopDistance
            resources.ApplyResources(this.labelQuickStopDistance, "labelQuickStopDistance");
            this.labelQuickStopDistance.Name = "labelQuickStopDistance";
          
            // 
            // labelQuickStopTime
            resources.ApplyResources(this.labelQuickStopTime, "labelQuickStopTime");
            this.labelQuickStopTime.Name = "labelQuickStopTime";
           
            // labelRatedVelocity
            resources.ApplyResources(this.labelRatedVelocity, "labelRatedVelocity");
            this.labelRatedVelocity.Name = "labelRatedVelocity";
            // 
            // offlineParameterControl0x500ASub15
            // 
            resources.ApplyResources(this.offlineParameterControl0x500ASub15, "offlineParameterControl0x500ASub15");
            this.offlineParameterControl0x500ASub15.Name = "offlineParameterControl0x500ASub15";
            this.offlineParameterControl0x500ASub15.ParameterName = "$DISPLAYNAME$";
            this.offlineParameterControl0x500ASub15.ParameterUnit = "$UNIT$";
            this.offlineParameterControl0x500ASub15.ParameterValue = 0.0;
            // 
            // pictureBoxRamp
            // 
            this.pictureBoxRamp.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.quick_stop_ramp2_300x225;
            resources.ApplyResources(this.pictureBoxRamp, "pictureBoxRamp");
            this.pictureBoxRamp.Name = "pictureBoxRamp";
            this.pictureBoxRamp.TabStop = false;



            // parameterValueComponent0x2C01Sub4
            // Machine rated frequency (nN)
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
            // Cross capacity cv
            this.parameterValueComponent0x500ASub32.ParameterId = "I500A:32";
            this.parameterValueComponent0x500ASub32.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500ASub32.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x500ASub32_ParameterResultNotified);
            // 
            // parameterValueComponent0x500ASub15
            // 
            // Set velocity
            this.parameterValueComponent0x500ASub15.ParameterId = "I500A:15";
            this.parameterValueComponent0x500ASub15.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500ASub15.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x500ASub15_ParameterResultNotified);
            // 
            // parameterValueComponent0x500ASub48
            // 
            // Torque limit /acceleration in the regulation range
            this.parameterValueComponent0x500ASub48.ParameterId = "I500A:48";
            this.parameterValueComponent0x500ASub48.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500ASub48.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x500ASub48_ParameterResultNotified);
            // 
            // parameterValueComponent0x500ASub49
            // 
            // Jerk time in regulation status
            this.parameterValueComponent0x500ASub49.ParameterId = "I500A:49";
            this.parameterValueComponent0x500ASub49.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500ASub49.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x500ASub49_ParameterResultNotified);
            // 
            // labelQuickStopTimeUnit2
            // 
            resources.ApplyResources(this.labelQuickStopTimeUnit2, "labelQuickStopTimeUnit2");
            this.labelQuickStopTimeUnit2.Name = "labelQuickStopTimeUnit2";
            // textBoxQuickStopTime2
            // 
            resources.ApplyResources(this.textBoxQuickStopTime2, "textBoxQuickStopTime2");
            this.textBoxQuickStopTime2.Name = "textBoxQuickStopTime2";
            this.textBoxQuickStopTime2.ReadOnly = true;

            // 
            // referenceNumberControl1
            // 
            resources.ApplyResources(this.referenceNumberControl1, "referenceNumberControl1");
            this.referenceNumberControl1.Name = "referenceNumberControl1";
            this.referenceNumberControl1.ReferenceNumber = 1;
            
            // 
            // referenceNumberControl2
            // 
            resources.ApplyResources(this.referenceNumberControl2, "referenceNumberControl2");
            this.referenceNumberControl2.Name = "referenceNumberControl2";
            this.referenceNumberControl2.ReferenceNumber = 2;

            // 
            // QuickStopControl2
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.referenceNumberControl2);
            this.Controls.Add(this.referenceNumberControl1);
            this.Controls.Add(this.labelQuickStopTimeUnit2);
            this.Controls.Add(this.textBoxQuickStopTime2);
            this.Controls.Add(this.pictureBoxRamp);
            this.Controls.Add(this.offlineParameterControl0x500ASub15);
            this.Controls.Add(this.labelRatedVelocity);
            this.Controls.Add(this.labelQuickStopTime);
            this.Controls.Add(this.labelQuickStopDistance);
            this.Controls.Add(this.labelQuickStopTimeUnit1);
            this.Controls.Add(this.textBoxQuickStopTime1);
            this.Controls.Add(this.labelQuickStopDistanceUnit);
            this.Controls.Add(this.textBoxQuickStopDistance);
            this.Controls.Add(this.ledControl0x500ASub5Bit13);
            this.Controls.Add(this.labelRatedVelocityUnit);
            this.Controls.Add(this.textBoxRatedVelocity);
            this.Controls.Add(this.parameterControl0x500ASub15);
            this.Controls.Add(this.radioButtonSetVelocity);
            this.Controls.Add(this.radioButtonRatedVelocity);
            this.Name = "QuickStopControl2";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRamp)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
