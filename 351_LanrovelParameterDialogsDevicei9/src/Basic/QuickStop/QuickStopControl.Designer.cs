using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.ParameterDialogs.Devicei900.Basic.QuickStop;
using Lanrovel.ParameterDialogs.Devicei900.Basic.QuickStop.CiA402Advanced;
using Lanrovel.ParameterDialogs.Devicei900.Basic.QuickStop.StandardTAs;
using Lanrovel.ParameterDialogs.Devicei900.Motion.Basic;

namespace Lanrovel.ParameterDialogs.Devicei900.Basic.QuickStop
{
    partial class QuickStopControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private ParameterControl parameterControl0x605ASub0;
        private ParameterControl parameterControl0x6085Sub0;
        private ParameterControl parameterControl0x2826Sub0;
        private ParameterControl parameterControl0x605ESub0;

        private Gui.ParameterToolbox.ExpandablePanel expandablePanelQuickStop;
        private System.Windows.Forms.RadioButton radioButtonSpeedSetpoint;
        private System.Windows.Forms.RadioButton radioButtonRatedSpeed;
        private ParameterControl parameterControl0x2C01Sub4;
        private ParameterControl parameterControl0x2DD3Sub1;
        private LedControl ledControl0x6041Sub0Bit5;
        private System.Windows.Forms.TextBox textBoxQuickStopDistance;
        private System.Windows.Forms.Label labelQuickStopDistance;
        private System.Windows.Forms.TextBox textBoxQuickStopTime;
        private Gui.GraphicsToolbox.ReferenceNumberControl referenceNumberControl2;
        private System.Windows.Forms.Label labelQuickStopTimeUnit;
        private System.Windows.Forms.Label labelQuickStopDistanceUnit;
        private System.Windows.Forms.PictureBox pictureBoxQuickStop;
        private OfflineParameterControl offlineParameterControl0x2DD3Sub1;
        private ExpandablePanel expandablePanelApplicationQuickStop1;
        private ParameterControl parameterControl0x500ASub49;
        private ParameterControl parameterControl0x500ASub48;
        private System.Windows.Forms.LinkLabel linkLabelKinematics;
        private ExpandablePanel expandablePanelApplicationQuickStop2;
        private ParameterControl parameterControl0x500DSub49;
        private ParameterControl parameterControl0x500DSub48;
        private ParameterControl parameterControl0x503FSub10;
        private Lanrovel.ParameterDialogs.Devicei900.Basic.QuickStop.StandardTAs.QuickStopControl1 quickStopControl1ForStandardTAs;
        private Lanrovel.ParameterDialogs.Devicei900.Basic.QuickStop.StandardTAs.QuickStopControl2 quickStopControl2ForStandardTAs;
        private Lanrovel.ParameterDialogs.Devicei900.Basic.QuickStop.CiA402Advanced.QuickStopControl1 quickStopControl1ForCiA402Advanced;
        private Lanrovel.ParameterDialogs.Devicei900.Basic.QuickStop.CiA402Advanced.QuickStopControl2 quickStopControl2ForCiA402Advanced;
        private ParameterValueComponent parameterValueComponent0x500ASub49;
        private ParameterValueComponent parameterValueComponent0x500DSub49;
        private ParameterValueComponent parameterValueComponent0x2C01Sub4;
        private ParameterValueComponent parameterValueComponent0x608FSub1;
        private ParameterValueComponent parameterValueComponent0x2DD3Sub1;
        private ParameterValueComponent parameterValueComponent0x6085Sub0;
        private GuiToolbox.ParameterDialogLabel parameterDialogLabel1;
        private System.Windows.Forms.Panel panelQSDesceleration;
        private System.Windows.Forms.PictureBox pictureBox1;
        private GuiToolbox.ParameterDialogLabel parameterDialogLabel2;
        private GuiToolbox.ParameterDialogLabel parameterDialogLabelQuickStopDeceleration;
        private System.Windows.Forms.TextBox textBoxQuickStopDeceleration;
        private System.Windows.Forms.Button buttonApplyQuickStopDeceleration;
        private GuiToolbox.ParameterDialogLabel parameterDialogLabel3;
        private GuiToolbox.ParameterDialogLabel parameterDialogLabel4;
        private GuiToolbox.ParameterDialogLabel parameterDialogLabel5;
        private GuiToolbox.ParameterDialogLabel parameterDialogLabel6;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabelApplicationQSDesc;
        private System.Windows.Forms.PictureBox pictureBox2;
        private ParameterValueComponent parameterValueComponent0x503fSub10;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel0x6085Unit;
        private ParameterValueComponent parameterValueComponent0x500ASub34;
        private ParameterValueComponent parameterValueComponent0x500ASub33;
        private ParameterValueComponent parameterValueComponent0x500ASub26;
        private ParameterValueComponent parameterValueComponent0x500ASub25;
        private ParameterValueComponent parameterValueComponent0x500ASub32;
        private ParameterValueComponent parameterValueComponent0x500ASub48;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label labelTimeOutUnit;
        private System.Windows.Forms.TextBox textBoxResultingTime;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel7;
        private ParameterControl parameterControl0x2828Sub1;
        private System.Windows.Forms.Label label1;
        private ParameterValueComponent parameterValueComponent0x2828Sub01;
        private ParameterValueComponent parameterValueComponent0x2826Sub0;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabelQuickStopDescription;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel8;
        private ParameterControl parameterControl0x2DE1Sub2;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel9;
        private ParameterValueComponent parameterValueComponent0x4000Sub0;

           
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
                ConnectionManager.ConnectionStateChanged -= ConnectionManager_ConnectionStateChanged;
                WriteAccessProtectionManager.WriteAccessProtectionStateChanged -= WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged;
                offlineParameterControl0x2DD3Sub1.ValueChanged -= OfflineParameterControl0x2DD3Sub1_OnValueChanged;
                quickStopControl1ForStandardTAs.ValuesChangedEvent -= QuickStopControl1ForStandardTAs_OnValuesChangedEvent;
                quickStopControl2ForStandardTAs.ValuesChangedEvent -= QuickStopControl2ForStandardTAs_OnValuesChangedEvent;
                quickStopControl1ForCiA402Advanced.ValuesChangedEvent -= QuickStopControl1ForCiA402Advanced_OnValuesChangedEvent;
                quickStopControl2ForCiA402Advanced.ValuesChangedEvent -= QuickStopControl2ForCiA402Advanced_OnValuesChangedEvent;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QuickStopControl));
            this.parameterControl0x605ASub0 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x6085Sub0 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2826Sub0 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x605ESub0 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.expandablePanelQuickStop = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
            this.parameterDialogLabel9 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterControl0x2DE1Sub2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterDialogLabelQuickStopDescription = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel8 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.labelTimeOutUnit = new System.Windows.Forms.Label();
            this.textBoxResultingTime = new System.Windows.Forms.TextBox();
            this.parameterDialogLabel7 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterControl0x2828Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label1 = new System.Windows.Forms.Label();
            this.parameterDialogLabel5 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel4 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel3 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.pictureBoxQuickStop = new System.Windows.Forms.PictureBox();
            this.referenceNumberControl2 = new Lanrovel.Gui.GraphicsToolbox.ReferenceNumberControl();
            this.labelQuickStopTimeUnit = new System.Windows.Forms.Label();
            this.labelQuickStopDistanceUnit = new System.Windows.Forms.Label();
            this.textBoxQuickStopTime = new System.Windows.Forms.TextBox();
            this.textBoxQuickStopDistance = new System.Windows.Forms.TextBox();
            this.labelQuickStopDistance = new System.Windows.Forms.Label();
            this.ledControl0x6041Sub0Bit5 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.radioButtonSpeedSetpoint = new System.Windows.Forms.RadioButton();
            this.radioButtonRatedSpeed = new System.Windows.Forms.RadioButton();
            this.offlineParameterControl0x2DD3Sub1 = new Lanrovel.ParameterDialogs.Devicei900.Motion.Basic.OfflineParameterControl();
            this.parameterControl0x2C01Sub4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2DD3Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.expandablePanelApplicationQuickStop1 = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
            this.panelQSDesceleration = new System.Windows.Forms.Panel();
            this.parameterDialogLabel0x6085Unit = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.buttonApplyQuickStopDeceleration = new System.Windows.Forms.Button();
            this.textBoxQuickStopDeceleration = new System.Windows.Forms.TextBox();
            this.parameterDialogLabelQuickStopDeceleration = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel2 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.parameterDialogLabel1 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.quickStopControl1ForStandardTAs = new Lanrovel.ParameterDialogs.Devicei900.Basic.QuickStop.StandardTAs.QuickStopControl1();
            this.linkLabelKinematics = new System.Windows.Forms.LinkLabel();
            this.parameterControl0x500ASub49 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x500ASub48 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.quickStopControl2ForStandardTAs = new Lanrovel.ParameterDialogs.Devicei900.Basic.QuickStop.StandardTAs.QuickStopControl2();
            this.expandablePanelApplicationQuickStop2 = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
            this.parameterDialogLabelApplicationQSDesc = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.parameterDialogLabel6 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterControl0x503FSub10 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x500DSub49 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x500DSub48 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.quickStopControl2ForCiA402Advanced = new Lanrovel.ParameterDialogs.Devicei900.Basic.QuickStop.CiA402Advanced.QuickStopControl2();
            this.quickStopControl1ForCiA402Advanced = new Lanrovel.ParameterDialogs.Devicei900.Basic.QuickStop.CiA402Advanced.QuickStopControl1();
            this.parameterValueComponent0x500ASub49 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500DSub49 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x2C01Sub4 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x608FSub1 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x2DD3Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x6085Sub0 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x503fSub10 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub34 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub33 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub26 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub25 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub32 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub48 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x2828Sub01 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x2826Sub0 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x4000Sub0 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.expandablePanelQuickStop.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxQuickStop)).BeginInit();
            this.expandablePanelApplicationQuickStop1.SuspendLayout();
            this.panelQSDesceleration.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.expandablePanelApplicationQuickStop2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.SuspendLayout();
            // 
            // parameterControl0x605ASub0
            // 
            this.parameterControl0x605ASub0.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.ControlLayout.DecimalRightUnitRight;
            resources.ApplyResources(this.parameterControl0x605ASub0, "parameterControl0x605ASub0");
            this.parameterControl0x605ASub0.Name = "parameterControl0x605ASub0";
            this.parameterControl0x605ASub0.ParameterId = "I605A:0";
            this.parameterControl0x605ASub0.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x6085Sub0
            // 
            resources.ApplyResources(this.parameterControl0x6085Sub0, "parameterControl0x6085Sub0");
            this.parameterControl0x6085Sub0.Name = "parameterControl0x6085Sub0";
            this.parameterControl0x6085Sub0.ParameterId = "I6085:0";
            this.parameterControl0x6085Sub0.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2826Sub0
            // 
            resources.ApplyResources(this.parameterControl0x2826Sub0, "parameterControl0x2826Sub0");
            this.parameterControl0x2826Sub0.Name = "parameterControl0x2826Sub0";
            this.parameterControl0x2826Sub0.ParameterId = "I2826:0";
            this.parameterControl0x2826Sub0.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x605ESub0
            // 
            this.parameterControl0x605ESub0.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.ControlLayout.DecimalRightUnitRight;
            resources.ApplyResources(this.parameterControl0x605ESub0, "parameterControl0x605ESub0");
            this.parameterControl0x605ESub0.Name = "parameterControl0x605ESub0";
            this.parameterControl0x605ESub0.ParameterId = "I605E:0";
            this.parameterControl0x605ESub0.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // expandablePanelQuickStop
            // 
            this.expandablePanelQuickStop.Controls.Add(this.parameterDialogLabel9);
            this.expandablePanelQuickStop.Controls.Add(this.parameterControl0x2DE1Sub2);
            this.expandablePanelQuickStop.Controls.Add(this.parameterDialogLabelQuickStopDescription);
            this.expandablePanelQuickStop.Controls.Add(this.parameterDialogLabel8);
            this.expandablePanelQuickStop.Controls.Add(this.panel2);
            this.expandablePanelQuickStop.Controls.Add(this.label1);
            this.expandablePanelQuickStop.Controls.Add(this.parameterDialogLabel5);
            this.expandablePanelQuickStop.Controls.Add(this.parameterDialogLabel4);
            this.expandablePanelQuickStop.Controls.Add(this.parameterDialogLabel3);
            this.expandablePanelQuickStop.Controls.Add(this.pictureBoxQuickStop);
            this.expandablePanelQuickStop.Controls.Add(this.referenceNumberControl2);
            this.expandablePanelQuickStop.Controls.Add(this.labelQuickStopTimeUnit);
            this.expandablePanelQuickStop.Controls.Add(this.labelQuickStopDistanceUnit);
            this.expandablePanelQuickStop.Controls.Add(this.textBoxQuickStopTime);
            this.expandablePanelQuickStop.Controls.Add(this.textBoxQuickStopDistance);
            this.expandablePanelQuickStop.Controls.Add(this.labelQuickStopDistance);
            this.expandablePanelQuickStop.Controls.Add(this.ledControl0x6041Sub0Bit5);
            this.expandablePanelQuickStop.Controls.Add(this.radioButtonSpeedSetpoint);
            this.expandablePanelQuickStop.Controls.Add(this.radioButtonRatedSpeed);
            this.expandablePanelQuickStop.Controls.Add(this.parameterControl0x605ESub0);
            this.expandablePanelQuickStop.Controls.Add(this.parameterControl0x605ASub0);
            this.expandablePanelQuickStop.Controls.Add(this.parameterControl0x6085Sub0);
            this.expandablePanelQuickStop.Controls.Add(this.parameterControl0x2826Sub0);
            this.expandablePanelQuickStop.Controls.Add(this.offlineParameterControl0x2DD3Sub1);
            this.expandablePanelQuickStop.Controls.Add(this.parameterControl0x2C01Sub4);
            this.expandablePanelQuickStop.Controls.Add(this.parameterControl0x2DD3Sub1);
            resources.ApplyResources(this.expandablePanelQuickStop, "expandablePanelQuickStop");
            this.expandablePanelQuickStop.ExpandedHeight = 395;
            this.expandablePanelQuickStop.Name = "expandablePanelQuickStop";
            // 
            // parameterDialogLabel9
            // 
            resources.ApplyResources(this.parameterDialogLabel9, "parameterDialogLabel9");
            this.parameterDialogLabel9.Name = "parameterDialogLabel9";
            // 
            // parameterControl0x2DE1Sub2
            // 
            this.parameterControl0x2DE1Sub2.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.ControlLayout.DecimalRightUnitRight;
            resources.ApplyResources(this.parameterControl0x2DE1Sub2, "parameterControl0x2DE1Sub2");
            this.parameterControl0x2DE1Sub2.Name = "parameterControl0x2DE1Sub2";
            this.parameterControl0x2DE1Sub2.ParameterId = "I2DE1:2";
            this.parameterControl0x2DE1Sub2.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterDialogLabelQuickStopDescription
            // 
            resources.ApplyResources(this.parameterDialogLabelQuickStopDescription, "parameterDialogLabelQuickStopDescription");
            this.parameterDialogLabelQuickStopDescription.Name = "parameterDialogLabelQuickStopDescription";
            // 
            // parameterDialogLabel8
            // 
            resources.ApplyResources(this.parameterDialogLabel8, "parameterDialogLabel8");
            this.parameterDialogLabel8.Name = "parameterDialogLabel8";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.labelTimeOutUnit);
            this.panel2.Controls.Add(this.textBoxResultingTime);
            this.panel2.Controls.Add(this.parameterDialogLabel7);
            this.panel2.Controls.Add(this.parameterControl0x2828Sub1);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // labelTimeOutUnit
            // 
            resources.ApplyResources(this.labelTimeOutUnit, "labelTimeOutUnit");
            this.labelTimeOutUnit.Name = "labelTimeOutUnit";
            // 
            // textBoxResultingTime
            // 
            resources.ApplyResources(this.textBoxResultingTime, "textBoxResultingTime");
            this.textBoxResultingTime.Name = "textBoxResultingTime";
            this.textBoxResultingTime.ReadOnly = true;
            // 
            // parameterDialogLabel7
            // 
            resources.ApplyResources(this.parameterDialogLabel7, "parameterDialogLabel7");
            this.parameterDialogLabel7.Name = "parameterDialogLabel7";
            // 
            // parameterControl0x2828Sub1
            // 
            resources.ApplyResources(this.parameterControl0x2828Sub1, "parameterControl0x2828Sub1");
            this.parameterControl0x2828Sub1.Name = "parameterControl0x2828Sub1";
            this.parameterControl0x2828Sub1.ParameterId = "I2828:1";
            this.parameterControl0x2828Sub1.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // parameterDialogLabel5
            // 
            resources.ApplyResources(this.parameterDialogLabel5, "parameterDialogLabel5");
            this.parameterDialogLabel5.Name = "parameterDialogLabel5";
            // 
            // parameterDialogLabel4
            // 
            resources.ApplyResources(this.parameterDialogLabel4, "parameterDialogLabel4");
            this.parameterDialogLabel4.Name = "parameterDialogLabel4";
            // 
            // parameterDialogLabel3
            // 
            resources.ApplyResources(this.parameterDialogLabel3, "parameterDialogLabel3");
            this.parameterDialogLabel3.Name = "parameterDialogLabel3";
            // 
            // pictureBoxQuickStop
            // 
            this.pictureBoxQuickStop.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.quick_stop_ramp1_300x225;
            resources.ApplyResources(this.pictureBoxQuickStop, "pictureBoxQuickStop");
            this.pictureBoxQuickStop.Name = "pictureBoxQuickStop";
            this.pictureBoxQuickStop.TabStop = false;
            // 
            // referenceNumberControl2
            // 
            resources.ApplyResources(this.referenceNumberControl2, "referenceNumberControl2");
            this.referenceNumberControl2.Name = "referenceNumberControl2";
            this.referenceNumberControl2.ReferenceNumber = 1;
            // 
            // labelQuickStopTimeUnit
            // 
            resources.ApplyResources(this.labelQuickStopTimeUnit, "labelQuickStopTimeUnit");
            this.labelQuickStopTimeUnit.Name = "labelQuickStopTimeUnit";
            // 
            // labelQuickStopDistanceUnit
            // 
            resources.ApplyResources(this.labelQuickStopDistanceUnit, "labelQuickStopDistanceUnit");
            this.labelQuickStopDistanceUnit.Name = "labelQuickStopDistanceUnit";
            // 
            // textBoxQuickStopTime
            // 
            resources.ApplyResources(this.textBoxQuickStopTime, "textBoxQuickStopTime");
            this.textBoxQuickStopTime.Name = "textBoxQuickStopTime";
            this.textBoxQuickStopTime.ReadOnly = true;
            // 
            // textBoxQuickStopDistance
            // 
            resources.ApplyResources(this.textBoxQuickStopDistance, "textBoxQuickStopDistance");
            this.textBoxQuickStopDistance.Name = "textBoxQuickStopDistance";
            this.textBoxQuickStopDistance.ReadOnly = true;
            // 
            // labelQuickStopDistance
            // 
            resources.ApplyResources(this.labelQuickStopDistance, "labelQuickStopDistance");
            this.labelQuickStopDistance.Name = "labelQuickStopDistance";
            // 
            // ledControl0x6041Sub0Bit5
            // 
            this.ledControl0x6041Sub0Bit5.BitExpression = null;
            this.ledControl0x6041Sub0Bit5.BitIndex = 5;
            this.ledControl0x6041Sub0Bit5.BitInverted = true;
            this.ledControl0x6041Sub0Bit5.LedColor = Lanrovel.Gui.ParameterToolbox.LedColorStyle.Green;
            resources.ApplyResources(this.ledControl0x6041Sub0Bit5, "ledControl0x6041Sub0Bit5");
            this.ledControl0x6041Sub0Bit5.Name = "ledControl0x6041Sub0Bit5";
            this.ledControl0x6041Sub0Bit5.ParameterId = "I6041:0";
            this.ledControl0x6041Sub0Bit5.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x6041Sub0Bit5.TabStop = false;
            this.ledControl0x6041Sub0Bit5.TextRequired = false;
            // 
            // radioButtonSpeedSetpoint
            // 
            resources.ApplyResources(this.radioButtonSpeedSetpoint, "radioButtonSpeedSetpoint");
            this.radioButtonSpeedSetpoint.Name = "radioButtonSpeedSetpoint";
            this.radioButtonSpeedSetpoint.TabStop = true;
            this.radioButtonSpeedSetpoint.UseVisualStyleBackColor = true;
            this.radioButtonSpeedSetpoint.CheckedChanged += new System.EventHandler(this.RadioButtonSpeedSetPoint_CheckedChanged);
            // 
            // radioButtonRatedSpeed
            // 
            resources.ApplyResources(this.radioButtonRatedSpeed, "radioButtonRatedSpeed");
            this.radioButtonRatedSpeed.Checked = true;
            this.radioButtonRatedSpeed.Name = "radioButtonRatedSpeed";
            this.radioButtonRatedSpeed.TabStop = true;
            this.radioButtonRatedSpeed.UseVisualStyleBackColor = true;
            this.radioButtonRatedSpeed.CheckedChanged += new System.EventHandler(this.RadioButtonRatedSpeed_CheckedChanged);
            // 
            // offlineParameterControl0x2DD3Sub1
            // 
            resources.ApplyResources(this.offlineParameterControl0x2DD3Sub1, "offlineParameterControl0x2DD3Sub1");
            this.offlineParameterControl0x2DD3Sub1.MaxValue = 0D;
            this.offlineParameterControl0x2DD3Sub1.MinValue = 0D;
            this.offlineParameterControl0x2DD3Sub1.Name = "offlineParameterControl0x2DD3Sub1";
            this.offlineParameterControl0x2DD3Sub1.ParameterName = "$DISPLAYNAME$";
            this.offlineParameterControl0x2DD3Sub1.ParameterUnit = "$UNIT$";
            this.offlineParameterControl0x2DD3Sub1.ParameterValue = 0D;
            // 
            // parameterControl0x2C01Sub4
            // 
            this.parameterControl0x2C01Sub4.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x2C01Sub4, "parameterControl0x2C01Sub4");
            this.parameterControl0x2C01Sub4.Name = "parameterControl0x2C01Sub4";
            this.parameterControl0x2C01Sub4.ParameterId = "I2C01:4";
            this.parameterControl0x2C01Sub4.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2DD3Sub1
            // 
            this.parameterControl0x2DD3Sub1.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x2DD3Sub1, "parameterControl0x2DD3Sub1");
            this.parameterControl0x2DD3Sub1.Name = "parameterControl0x2DD3Sub1";
            this.parameterControl0x2DD3Sub1.ParameterId = "I2DD3:1";
            this.parameterControl0x2DD3Sub1.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // expandablePanelApplicationQuickStop1
            // 
            this.expandablePanelApplicationQuickStop1.Controls.Add(this.panelQSDesceleration);
            this.expandablePanelApplicationQuickStop1.Controls.Add(this.parameterDialogLabel1);
            this.expandablePanelApplicationQuickStop1.Controls.Add(this.quickStopControl1ForStandardTAs);
            this.expandablePanelApplicationQuickStop1.Controls.Add(this.linkLabelKinematics);
            this.expandablePanelApplicationQuickStop1.Controls.Add(this.parameterControl0x500ASub49);
            this.expandablePanelApplicationQuickStop1.Controls.Add(this.parameterControl0x500ASub48);
            this.expandablePanelApplicationQuickStop1.Controls.Add(this.quickStopControl2ForStandardTAs);
            resources.ApplyResources(this.expandablePanelApplicationQuickStop1, "expandablePanelApplicationQuickStop1");
            this.expandablePanelApplicationQuickStop1.ExpandedHeight = 325;
            this.expandablePanelApplicationQuickStop1.Name = "expandablePanelApplicationQuickStop1";
            // 
            // panelQSDesceleration
            // 
            this.panelQSDesceleration.Controls.Add(this.parameterDialogLabel0x6085Unit);
            this.panelQSDesceleration.Controls.Add(this.buttonApplyQuickStopDeceleration);
            this.panelQSDesceleration.Controls.Add(this.textBoxQuickStopDeceleration);
            this.panelQSDesceleration.Controls.Add(this.parameterDialogLabelQuickStopDeceleration);
            this.panelQSDesceleration.Controls.Add(this.parameterDialogLabel2);
            this.panelQSDesceleration.Controls.Add(this.pictureBox1);
            resources.ApplyResources(this.panelQSDesceleration, "panelQSDesceleration");
            this.panelQSDesceleration.Name = "panelQSDesceleration";
            // 
            // parameterDialogLabel0x6085Unit
            // 
            resources.ApplyResources(this.parameterDialogLabel0x6085Unit, "parameterDialogLabel0x6085Unit");
            this.parameterDialogLabel0x6085Unit.Name = "parameterDialogLabel0x6085Unit";
            // 
            // buttonApplyQuickStopDeceleration
            // 
            resources.ApplyResources(this.buttonApplyQuickStopDeceleration, "buttonApplyQuickStopDeceleration");
            this.buttonApplyQuickStopDeceleration.Name = "buttonApplyQuickStopDeceleration";
            this.buttonApplyQuickStopDeceleration.UseVisualStyleBackColor = true;
            this.buttonApplyQuickStopDeceleration.Click += new System.EventHandler(this.buttonApplyQuickStopDeceleration_Click);
            // 
            // textBoxQuickStopDeceleration
            // 
            resources.ApplyResources(this.textBoxQuickStopDeceleration, "textBoxQuickStopDeceleration");
            this.textBoxQuickStopDeceleration.Name = "textBoxQuickStopDeceleration";
            this.textBoxQuickStopDeceleration.ReadOnly = true;
            // 
            // parameterDialogLabelQuickStopDeceleration
            // 
            resources.ApplyResources(this.parameterDialogLabelQuickStopDeceleration, "parameterDialogLabelQuickStopDeceleration");
            this.parameterDialogLabelQuickStopDeceleration.Name = "parameterDialogLabelQuickStopDeceleration";
            // 
            // parameterDialogLabel2
            // 
            resources.ApplyResources(this.parameterDialogLabel2, "parameterDialogLabel2");
            this.parameterDialogLabel2.Name = "parameterDialogLabel2";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.message_warning_40x40;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // parameterDialogLabel1
            // 
            resources.ApplyResources(this.parameterDialogLabel1, "parameterDialogLabel1");
            this.parameterDialogLabel1.Name = "parameterDialogLabel1";
            // 
            // quickStopControl1ForStandardTAs
            // 
            resources.ApplyResources(this.quickStopControl1ForStandardTAs, "quickStopControl1ForStandardTAs");
            this.quickStopControl1ForStandardTAs.Name = "quickStopControl1ForStandardTAs";
            // 
            // linkLabelKinematics
            // 
            resources.ApplyResources(this.linkLabelKinematics, "linkLabelKinematics");
            this.linkLabelKinematics.Name = "linkLabelKinematics";
            this.linkLabelKinematics.TabStop = true;
            this.linkLabelKinematics.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabelKinematics_LinkClicked);
            // 
            // parameterControl0x500ASub49
            // 
            resources.ApplyResources(this.parameterControl0x500ASub49, "parameterControl0x500ASub49");
            this.parameterControl0x500ASub49.Name = "parameterControl0x500ASub49";
            this.parameterControl0x500ASub49.ParameterId = "I500A:49";
            this.parameterControl0x500ASub49.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x500ASub48
            // 
            resources.ApplyResources(this.parameterControl0x500ASub48, "parameterControl0x500ASub48");
            this.parameterControl0x500ASub48.Name = "parameterControl0x500ASub48";
            this.parameterControl0x500ASub48.ParameterId = "I500A:48";
            this.parameterControl0x500ASub48.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // quickStopControl2ForStandardTAs
            // 
            resources.ApplyResources(this.quickStopControl2ForStandardTAs, "quickStopControl2ForStandardTAs");
            this.quickStopControl2ForStandardTAs.Name = "quickStopControl2ForStandardTAs";
            // 
            // expandablePanelApplicationQuickStop2
            // 
            this.expandablePanelApplicationQuickStop2.Controls.Add(this.parameterDialogLabelApplicationQSDesc);
            this.expandablePanelApplicationQuickStop2.Controls.Add(this.pictureBox2);
            this.expandablePanelApplicationQuickStop2.Controls.Add(this.parameterDialogLabel6);
            this.expandablePanelApplicationQuickStop2.Controls.Add(this.parameterControl0x503FSub10);
            this.expandablePanelApplicationQuickStop2.Controls.Add(this.parameterControl0x500DSub49);
            this.expandablePanelApplicationQuickStop2.Controls.Add(this.parameterControl0x500DSub48);
            this.expandablePanelApplicationQuickStop2.Controls.Add(this.quickStopControl2ForCiA402Advanced);
            this.expandablePanelApplicationQuickStop2.Controls.Add(this.quickStopControl1ForCiA402Advanced);
            resources.ApplyResources(this.expandablePanelApplicationQuickStop2, "expandablePanelApplicationQuickStop2");
            this.expandablePanelApplicationQuickStop2.ExpandedHeight = 375;
            this.expandablePanelApplicationQuickStop2.Name = "expandablePanelApplicationQuickStop2";
            // 
            // parameterDialogLabelApplicationQSDesc
            // 
            resources.ApplyResources(this.parameterDialogLabelApplicationQSDesc, "parameterDialogLabelApplicationQSDesc");
            this.parameterDialogLabelApplicationQSDesc.Name = "parameterDialogLabelApplicationQSDesc";
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.ic_info_16x16;
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            // 
            // parameterDialogLabel6
            // 
            resources.ApplyResources(this.parameterDialogLabel6, "parameterDialogLabel6");
            this.parameterDialogLabel6.Name = "parameterDialogLabel6";
            // 
            // parameterControl0x503FSub10
            // 
            this.parameterControl0x503FSub10.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.ControlLayout.DecimalRightUnitRight;
            resources.ApplyResources(this.parameterControl0x503FSub10, "parameterControl0x503FSub10");
            this.parameterControl0x503FSub10.Name = "parameterControl0x503FSub10";
            this.parameterControl0x503FSub10.ParameterId = "I503F:10";
            this.parameterControl0x503FSub10.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x500DSub49
            // 
            resources.ApplyResources(this.parameterControl0x500DSub49, "parameterControl0x500DSub49");
            this.parameterControl0x500DSub49.Name = "parameterControl0x500DSub49";
            this.parameterControl0x500DSub49.ParameterId = "I500D:49";
            this.parameterControl0x500DSub49.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x500DSub48
            // 
            resources.ApplyResources(this.parameterControl0x500DSub48, "parameterControl0x500DSub48");
            this.parameterControl0x500DSub48.Name = "parameterControl0x500DSub48";
            this.parameterControl0x500DSub48.ParameterId = "I500D:48";
            this.parameterControl0x500DSub48.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // quickStopControl2ForCiA402Advanced
            // 
            resources.ApplyResources(this.quickStopControl2ForCiA402Advanced, "quickStopControl2ForCiA402Advanced");
            this.quickStopControl2ForCiA402Advanced.Name = "quickStopControl2ForCiA402Advanced";
            // 
            // quickStopControl1ForCiA402Advanced
            // 
            resources.ApplyResources(this.quickStopControl1ForCiA402Advanced, "quickStopControl1ForCiA402Advanced");
            this.quickStopControl1ForCiA402Advanced.Name = "quickStopControl1ForCiA402Advanced";
            // 
            // parameterValueComponent0x500ASub49
            // 
            this.parameterValueComponent0x500ASub49.ParameterId = "I500A:49";
            this.parameterValueComponent0x500ASub49.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500ASub49.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x500ASub49_ParameterResultNotified);
            // 
            // parameterValueComponent0x500DSub49
            // 
            this.parameterValueComponent0x500DSub49.ParameterId = "I500D:49";
            this.parameterValueComponent0x500DSub49.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500DSub49.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x500DSub49_ParameterResultNotified);
            // 
            // parameterValueComponent0x2C01Sub4
            // 
            this.parameterValueComponent0x2C01Sub4.ParameterId = "I2C01:4";
            this.parameterValueComponent0x2C01Sub4.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2C01Sub4.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x2C01Sub4_ParameterResultNotified);
            // 
            // parameterValueComponent0x608FSub1
            // 
            this.parameterValueComponent0x608FSub1.ParameterId = "I608F:1";
            this.parameterValueComponent0x608FSub1.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x608FSub1.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x608FSub1_ParameterResultNotified);
            // 
            // parameterValueComponent0x2DD3Sub1
            // 
            this.parameterValueComponent0x2DD3Sub1.ParameterId = "I2DD3:1";
            this.parameterValueComponent0x2DD3Sub1.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2DD3Sub1.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x2DD3Sub1_ParameterResultNotified);
            // 
            // parameterValueComponent0x6085Sub0
            // 
            this.parameterValueComponent0x6085Sub0.ParameterId = "I6085:0";
            this.parameterValueComponent0x6085Sub0.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x6085Sub0.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x6085Sub0_ParameterResultNotified);
            // 
            // parameterValueComponent0x503fSub10
            // 
            this.parameterValueComponent0x503fSub10.ParameterId = "I503F:10";
            this.parameterValueComponent0x503fSub10.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x503fSub10.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x503fSub10_ParameterResultNotified);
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
            // parameterValueComponent0x2828Sub01
            // 
            this.parameterValueComponent0x2828Sub01.ParameterId = "I2828:01";
            this.parameterValueComponent0x2828Sub01.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2828Sub01.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x2828Sub01_ParameterResultNotified);
            // 
            // parameterValueComponent0x2826Sub0
            // 
            this.parameterValueComponent0x2826Sub0.ParameterId = "I2826:0";
            this.parameterValueComponent0x2826Sub0.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2826Sub0.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x2826Sub0_ParameterResultNotified);
            // 
            // parameterValueComponent0x4000Sub0
            // 
            this.parameterValueComponent0x4000Sub0.ParameterId = "I4000:0";
            this.parameterValueComponent0x4000Sub0.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x4000Sub0.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x4000Sub0_ParameterResultNotified);
            // 
            // QuickStopControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.expandablePanelApplicationQuickStop2);
            this.Controls.Add(this.expandablePanelQuickStop);
            this.Controls.Add(this.expandablePanelApplicationQuickStop1);
            this.Name = "QuickStopControl";
            this.Controls.SetChildIndex(this.expandablePanelApplicationQuickStop1, 0);
            this.Controls.SetChildIndex(this.expandablePanelQuickStop, 0);
            this.Controls.SetChildIndex(this.expandablePanelApplicationQuickStop2, 0);
            this.expandablePanelQuickStop.ResumeLayout(false);
            this.expandablePanelQuickStop.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxQuickStop)).EndInit();
            this.expandablePanelApplicationQuickStop1.ResumeLayout(false);
            this.expandablePanelApplicationQuickStop1.PerformLayout();
            this.panelQSDesceleration.ResumeLayout(false);
            this.panelQSDesceleration.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.expandablePanelApplicationQuickStop2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
