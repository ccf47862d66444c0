namespace Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Lanrovel.Gui.GraphicsToolbox;
    using Lanrovel.Gui.ParameterDialogs;
    using Lanrovel.Gui.ParameterToolbox;
    using Lanrovel.GuiToolbox;

    partial class MotorBrakeControl : ParameterDialogBase
    {
        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MotorBrakeControl));
            this.panelMain = new System.Windows.Forms.Panel();
            this.expandablePanelBrakeTest = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
            this.panel_buttonAbort = new System.Windows.Forms.Panel();
            this.buttonAbort = new System.Windows.Forms.Button();
            this.panel_ButtonStart1 = new System.Windows.Forms.Panel();
            this.buttonStart = new System.Windows.Forms.Button();
            this.pictureBox18 = new System.Windows.Forms.PictureBox();
            this.panelError1 = new System.Windows.Forms.Panel();
            this.label16 = new System.Windows.Forms.Label();
            this.pictureBox19 = new System.Windows.Forms.PictureBox();
            this.pictureBoxProgressxSub121 = new System.Windows.Forms.PictureBox();
            this.parameterControl0x500xSub127 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x500xSub126 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x500xSub125 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x500xSub124 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x500xSub123 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x500xSub122 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x500xSub116 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.expandablePanelGrindInBrake = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.bitCheckboxControlParameterSub142Bit3 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.parameterControl0x500xSub010 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x500xSub169 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x500xSub168 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label23 = new System.Windows.Forms.Label();
            this.pictureBox23 = new System.Windows.Forms.PictureBox();
            this.pictureBox22 = new System.Windows.Forms.PictureBox();
            this.pictureBox21 = new System.Windows.Forms.PictureBox();
            this.pictureBox20 = new System.Windows.Forms.PictureBox();
            this.panel_buttonAbort1 = new System.Windows.Forms.Panel();
            this.buttonAbort1 = new System.Windows.Forms.Button();
            this.panel_ButtonStart = new System.Windows.Forms.Panel();
            this.buttonStart1 = new System.Windows.Forms.Button();
            this.label22 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.panel_ButtonRight = new System.Windows.Forms.Panel();
            this.buttonRight = new System.Windows.Forms.Button();
            this.bitCheckboxControl0x500xSub142 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.panelError = new System.Windows.Forms.Panel();
            this.label15 = new System.Windows.Forms.Label();
            this.pictureBox10 = new System.Windows.Forms.PictureBox();
            this.textBoxMinStaticBrakeTorqueTol = new System.Windows.Forms.TextBox();
            this.textBoxDynamicBrakeTorque = new System.Windows.Forms.TextBox();
            this.textBoxBrakeEnergy = new System.Windows.Forms.TextBox();
            this.textBoxCycle = new System.Windows.Forms.TextBox();
            this.parameterControl0x500xSub147 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.textBoxMaxTravelDistance = new System.Windows.Forms.TextBox();
            this.textBoxOffOnTime = new System.Windows.Forms.TextBox();
            this.textBoxOffTime = new System.Windows.Forms.TextBox();
            this.textBoxOnTime = new System.Windows.Forms.TextBox();
            this.ledControlBrakeReleasedBit12 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.pictureBoxProgressxSub140 = new System.Windows.Forms.PictureBox();
            this.parameterControl0x500xSub148 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x500xSub146 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x500xSub145 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.pictureBoxWarning0x500xSub146 = new System.Windows.Forms.PictureBox();
            this.pictureBoxWarning0x500xSub145 = new System.Windows.Forms.PictureBox();
            this.pictureBoxOffTimeWarning = new System.Windows.Forms.PictureBox();
            this.pictureBoxOnTimeWarning = new System.Windows.Forms.PictureBox();
            this.labelActualValue = new System.Windows.Forms.Label();
            this.labelTakeOver = new System.Windows.Forms.Label();
            this.labelSuggestedValue = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.labelCycle = new System.Windows.Forms.Label();
            this.labelOffTime = new System.Windows.Forms.Label();
            this.labelOnTime = new System.Windows.Forms.Label();
            this.pictureBox17 = new System.Windows.Forms.PictureBox();
            this.pictureBox16 = new System.Windows.Forms.PictureBox();
            this.pictureBox15 = new System.Windows.Forms.PictureBox();
            this.pictureBox14 = new System.Windows.Forms.PictureBox();
            this.pictureBox13 = new System.Windows.Forms.PictureBox();
            this.pictureBox12 = new System.Windows.Forms.PictureBox();
            this.pictureBox11 = new System.Windows.Forms.PictureBox();
            this.labelBrake = new System.Windows.Forms.Label();
            this.labelStart = new System.Windows.Forms.Label();
            this.pictureBoxGrindInBrake = new System.Windows.Forms.PictureBox();
            this.label14 = new System.Windows.Forms.Label();
            this.parameterControl0x500xSub144 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x500xSub143 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x500xSub141 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panelbitCheckboxControl0x2820Sub20Bit0 = new System.Windows.Forms.Panel();
            this.bitCheckboxControl0x2820Sub20Bit0 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.panelDigitalOutputWarning = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.pictureBoxWarning = new System.Windows.Forms.PictureBox();
            this.linkLabelIOTerminal = new System.Windows.Forms.LinkLabel();
            this.parameterControl0x2634Sub2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2820Sub23 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2820Sub22 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2820Sub13 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.pnlSafetyErrMsg = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.pictureBox9 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.lblBottomView = new System.Windows.Forms.Label();
            this.pictureBox7 = new System.Windows.Forms.PictureBox();
            this.pictureBox6 = new System.Windows.Forms.PictureBox();
            this.ledControl0x2820Sub11Text2 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x2820Sub11Text1 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.parameterDialogLabelControlword = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterControl0x2820Sub21 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.referenceNumberControl1 = new Lanrovel.Gui.GraphicsToolbox.ReferenceNumberControl();
            this.parameterControl0x2820Sub11 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.pictureBox5 = new System.Windows.Forms.PictureBox();
            this.ledControl0x282ASub4Bit0 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.invertBitControl_2820Sub5 = new Lanrovel.Gui.ParameterToolbox.InvertBitControl();
            this.parameterControl0x2820Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.parameterDialogLabelReleaseBrake = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabelOperationEnable = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.ledControl0x6041Sub0Bit2 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.parameterDialogLabel1 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.label5 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.parameterControl0x2820Sub9 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.ledControl0x6040Sub0Bit14 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.parameterDialogLabel5 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterControl0x2820Sub10 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2820Sub3 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2820Sub15 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2820Sub2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2820Sub6 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2820Sub4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2820Sub19 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.pnlSBC = new System.Windows.Forms.Panel();
            this.ledControl0x2870Sub2Bit19 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.parameterControl0x28E5Sub0 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.lblSBC = new System.Windows.Forms.Label();
            this.parameterControl0x28E4Sub0 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.ledControl0x2874Sub0 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl0x2870Sub3 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.pictureBox8 = new System.Windows.Forms.PictureBox();
            this.parameterValueComponent0x2820Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x2820Sub11 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.parameterValueComponent0x2870Sub2 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x28E4Sub0 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x28E5Sub0 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x2820Sub5 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x2820Sub23 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x2634Sub2 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500xSub140 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500xSub121 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500xSub145 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500xSub146 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500xSub147 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.toolTipbitCheckboxControl0x2820Sub20Bit0 = new System.Windows.Forms.ToolTip(this.components);
            this.parameterValueComponent0x500xSub141 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500xSub143 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500xSub144 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500xSub4 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x500xSub5 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.labelBrakeTestNoTwo = new System.Windows.Forms.Label();
            this.panelMain.SuspendLayout();
            this.expandablePanelBrakeTest.SuspendLayout();
            this.panel_buttonAbort.SuspendLayout();
            this.panel_ButtonStart1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox18)).BeginInit();
            this.panelError1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox19)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxProgressxSub121)).BeginInit();
            this.expandablePanelGrindInBrake.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox23)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox22)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox21)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox20)).BeginInit();
            this.panel_buttonAbort1.SuspendLayout();
            this.panel_ButtonStart.SuspendLayout();
            this.panel_ButtonRight.SuspendLayout();
            this.panelError.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxProgressxSub140)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning0x500xSub146)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning0x500xSub145)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOffTimeWarning)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOnTimeWarning)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox17)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox16)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox15)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox14)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox13)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox11)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxGrindInBrake)).BeginInit();
            this.panel1.SuspendLayout();
            this.panelbitCheckboxControl0x2820Sub20Bit0.SuspendLayout();
            this.panelDigitalOutputWarning.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).BeginInit();
            this.pnlSafetyErrMsg.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.pnlSBC.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox8)).BeginInit();
            this.SuspendLayout();
            // 
            // panelMain
            // 
            this.panelMain.Controls.Add(this.expandablePanelBrakeTest);
            this.panelMain.Controls.Add(this.expandablePanelGrindInBrake);
            this.panelMain.Controls.Add(this.panel1);
            resources.ApplyResources(this.panelMain, "panelMain");
            this.panelMain.Name = "panelMain";
            // 
            // expandablePanelBrakeTest
            // 
            this.expandablePanelBrakeTest.Controls.Add(this.labelBrakeTestNoTwo);
            this.expandablePanelBrakeTest.Controls.Add(this.panel_buttonAbort);
            this.expandablePanelBrakeTest.Controls.Add(this.panel_ButtonStart1);
            this.expandablePanelBrakeTest.Controls.Add(this.pictureBox18);
            this.expandablePanelBrakeTest.Controls.Add(this.panelError1);
            this.expandablePanelBrakeTest.Controls.Add(this.pictureBoxProgressxSub121);
            this.expandablePanelBrakeTest.Controls.Add(this.parameterControl0x500xSub127);
            this.expandablePanelBrakeTest.Controls.Add(this.parameterControl0x500xSub126);
            this.expandablePanelBrakeTest.Controls.Add(this.parameterControl0x500xSub125);
            this.expandablePanelBrakeTest.Controls.Add(this.parameterControl0x500xSub124);
            this.expandablePanelBrakeTest.Controls.Add(this.parameterControl0x500xSub123);
            this.expandablePanelBrakeTest.Controls.Add(this.parameterControl0x500xSub122);
            this.expandablePanelBrakeTest.Controls.Add(this.parameterControl0x500xSub116);
            resources.ApplyResources(this.expandablePanelBrakeTest, "expandablePanelBrakeTest");
            this.expandablePanelBrakeTest.ExpandedHeight = 600;
            this.expandablePanelBrakeTest.Name = "expandablePanelBrakeTest";
            // 
            // panel_buttonAbort
            // 
            this.panel_buttonAbort.Controls.Add(this.buttonAbort);
            resources.ApplyResources(this.panel_buttonAbort, "panel_buttonAbort");
            this.panel_buttonAbort.Name = "panel_buttonAbort";
            this.panel_buttonAbort.MouseLeave += new System.EventHandler(this.panel_buttonAbort_MouseLeave);
            this.panel_buttonAbort.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel_buttonAbort_MouseMove);
            // 
            // buttonAbort
            // 
            resources.ApplyResources(this.buttonAbort, "buttonAbort");
            this.buttonAbort.Name = "buttonAbort";
            this.buttonAbort.TabStop = false;
            this.buttonAbort.UseVisualStyleBackColor = true;
            this.buttonAbort.Click += new System.EventHandler(this.buttonAbort_Click);
            // 
            // panel_ButtonStart1
            // 
            this.panel_ButtonStart1.Controls.Add(this.buttonStart);
            resources.ApplyResources(this.panel_ButtonStart1, "panel_ButtonStart1");
            this.panel_ButtonStart1.Name = "panel_ButtonStart1";
            this.panel_ButtonStart1.MouseLeave += new System.EventHandler(this.panel_ButtonStart_MouseLeave);
            this.panel_ButtonStart1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel_ButtonStart_MouseMove);
            // 
            // buttonStart
            // 
            resources.ApplyResources(this.buttonStart, "buttonStart");
            this.buttonStart.Name = "buttonStart";
            this.buttonStart.TabStop = false;
            this.buttonStart.UseVisualStyleBackColor = true;
            this.buttonStart.Click += new System.EventHandler(this.buttonStart_Click);
            // 
            // pictureBox18
            // 
            this.pictureBox18.Image = Resource.ic_info_16x16;
            resources.ApplyResources(this.pictureBox18, "pictureBox18");
            this.pictureBox18.Name = "pictureBox18";
            this.pictureBox18.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBox18, resources.GetString("pictureBox18.ToolTip"));
            // 
            // panelError1
            // 
            this.panelError1.Controls.Add(this.label16);
            this.panelError1.Controls.Add(this.pictureBox19);
            resources.ApplyResources(this.panelError1, "panelError1");
            this.panelError1.Name = "panelError1";
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.Name = "label16";
            // 
            // pictureBox19
            // 
            this.pictureBox19.Image = Resource.ic_led_error_red_16x16;
            resources.ApplyResources(this.pictureBox19, "pictureBox19");
            this.pictureBox19.Name = "pictureBox19";
            this.pictureBox19.TabStop = false;
            // 
            // pictureBoxProgressxSub121
            // 
            resources.ApplyResources(this.pictureBoxProgressxSub121, "pictureBoxProgressxSub121");
            this.pictureBoxProgressxSub121.Name = "pictureBoxProgressxSub121";
            this.pictureBoxProgressxSub121.TabStop = false;
            // 
            // parameterControl0x500xSub127
            // 
            resources.ApplyResources(this.parameterControl0x500xSub127, "parameterControl0x500xSub127");
            this.parameterControl0x500xSub127.Name = "parameterControl0x500xSub127";
            this.parameterControl0x500xSub127.ParameterId = "I500A:127";
            this.parameterControl0x500xSub127.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x500xSub126
            // 
            resources.ApplyResources(this.parameterControl0x500xSub126, "parameterControl0x500xSub126");
            this.parameterControl0x500xSub126.Name = "parameterControl0x500xSub126";
            this.parameterControl0x500xSub126.ParameterId = "I500A:126";
            this.parameterControl0x500xSub126.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x500xSub125
            // 
            resources.ApplyResources(this.parameterControl0x500xSub125, "parameterControl0x500xSub125");
            this.parameterControl0x500xSub125.Name = "parameterControl0x500xSub125";
            this.parameterControl0x500xSub125.ParameterId = "I500A:125";
            this.parameterControl0x500xSub125.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x500xSub124
            // 
            resources.ApplyResources(this.parameterControl0x500xSub124, "parameterControl0x500xSub124");
            this.parameterControl0x500xSub124.Name = "parameterControl0x500xSub124";
            this.parameterControl0x500xSub124.ParameterId = "I500A:124";
            this.parameterControl0x500xSub124.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x500xSub123
            // 
            resources.ApplyResources(this.parameterControl0x500xSub123, "parameterControl0x500xSub123");
            this.parameterControl0x500xSub123.Name = "parameterControl0x500xSub123";
            this.parameterControl0x500xSub123.ParameterId = "I500A:123";
            this.parameterControl0x500xSub123.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x500xSub122
            // 
            this.parameterControl0x500xSub122.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x500xSub122, "parameterControl0x500xSub122");
            this.parameterControl0x500xSub122.Name = "parameterControl0x500xSub122";
            this.parameterControl0x500xSub122.ParameterId = "I500A:122";
            this.parameterControl0x500xSub122.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x500xSub116
            // 
            this.parameterControl0x500xSub116.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x500xSub116, "parameterControl0x500xSub116");
            this.parameterControl0x500xSub116.Name = "parameterControl0x500xSub116";
            this.parameterControl0x500xSub116.ParameterId = "I500A:116";
            this.parameterControl0x500xSub116.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // expandablePanelGrindInBrake
            // 
            this.expandablePanelGrindInBrake.Controls.Add(this.panel3);
            this.expandablePanelGrindInBrake.Controls.Add(this.panel2);
            this.expandablePanelGrindInBrake.Controls.Add(this.pictureBox23);
            this.expandablePanelGrindInBrake.Controls.Add(this.pictureBox22);
            this.expandablePanelGrindInBrake.Controls.Add(this.pictureBox21);
            this.expandablePanelGrindInBrake.Controls.Add(this.pictureBox20);
            this.expandablePanelGrindInBrake.Controls.Add(this.panel_buttonAbort1);
            this.expandablePanelGrindInBrake.Controls.Add(this.panel_ButtonStart);
            this.expandablePanelGrindInBrake.Controls.Add(this.label22);
            this.expandablePanelGrindInBrake.Controls.Add(this.label21);
            this.expandablePanelGrindInBrake.Controls.Add(this.label19);
            this.expandablePanelGrindInBrake.Controls.Add(this.label18);
            this.expandablePanelGrindInBrake.Controls.Add(this.label17);
            this.expandablePanelGrindInBrake.Controls.Add(this.label13);
            this.expandablePanelGrindInBrake.Controls.Add(this.panel_ButtonRight);
            this.expandablePanelGrindInBrake.Controls.Add(this.bitCheckboxControl0x500xSub142);
            this.expandablePanelGrindInBrake.Controls.Add(this.panelError);
            this.expandablePanelGrindInBrake.Controls.Add(this.textBoxMinStaticBrakeTorqueTol);
            this.expandablePanelGrindInBrake.Controls.Add(this.textBoxDynamicBrakeTorque);
            this.expandablePanelGrindInBrake.Controls.Add(this.textBoxBrakeEnergy);
            this.expandablePanelGrindInBrake.Controls.Add(this.textBoxCycle);
            this.expandablePanelGrindInBrake.Controls.Add(this.parameterControl0x500xSub147);
            this.expandablePanelGrindInBrake.Controls.Add(this.textBoxMaxTravelDistance);
            this.expandablePanelGrindInBrake.Controls.Add(this.textBoxOffOnTime);
            this.expandablePanelGrindInBrake.Controls.Add(this.textBoxOffTime);
            this.expandablePanelGrindInBrake.Controls.Add(this.textBoxOnTime);
            this.expandablePanelGrindInBrake.Controls.Add(this.ledControlBrakeReleasedBit12);
            this.expandablePanelGrindInBrake.Controls.Add(this.pictureBoxProgressxSub140);
            this.expandablePanelGrindInBrake.Controls.Add(this.parameterControl0x500xSub148);
            this.expandablePanelGrindInBrake.Controls.Add(this.parameterControl0x500xSub146);
            this.expandablePanelGrindInBrake.Controls.Add(this.parameterControl0x500xSub145);
            this.expandablePanelGrindInBrake.Controls.Add(this.pictureBoxWarning0x500xSub146);
            this.expandablePanelGrindInBrake.Controls.Add(this.pictureBoxWarning0x500xSub145);
            this.expandablePanelGrindInBrake.Controls.Add(this.pictureBoxOffTimeWarning);
            this.expandablePanelGrindInBrake.Controls.Add(this.pictureBoxOnTimeWarning);
            this.expandablePanelGrindInBrake.Controls.Add(this.labelActualValue);
            this.expandablePanelGrindInBrake.Controls.Add(this.labelTakeOver);
            this.expandablePanelGrindInBrake.Controls.Add(this.labelSuggestedValue);
            this.expandablePanelGrindInBrake.Controls.Add(this.label20);
            this.expandablePanelGrindInBrake.Controls.Add(this.labelCycle);
            this.expandablePanelGrindInBrake.Controls.Add(this.labelOffTime);
            this.expandablePanelGrindInBrake.Controls.Add(this.labelOnTime);
            this.expandablePanelGrindInBrake.Controls.Add(this.pictureBox17);
            this.expandablePanelGrindInBrake.Controls.Add(this.pictureBox16);
            this.expandablePanelGrindInBrake.Controls.Add(this.pictureBox15);
            this.expandablePanelGrindInBrake.Controls.Add(this.pictureBox14);
            this.expandablePanelGrindInBrake.Controls.Add(this.pictureBox13);
            this.expandablePanelGrindInBrake.Controls.Add(this.pictureBox12);
            this.expandablePanelGrindInBrake.Controls.Add(this.pictureBox11);
            this.expandablePanelGrindInBrake.Controls.Add(this.labelBrake);
            this.expandablePanelGrindInBrake.Controls.Add(this.labelStart);
            this.expandablePanelGrindInBrake.Controls.Add(this.pictureBoxGrindInBrake);
            this.expandablePanelGrindInBrake.Controls.Add(this.label14);
            this.expandablePanelGrindInBrake.Controls.Add(this.parameterControl0x500xSub144);
            this.expandablePanelGrindInBrake.Controls.Add(this.parameterControl0x500xSub143);
            this.expandablePanelGrindInBrake.Controls.Add(this.parameterControl0x500xSub141);
            this.expandablePanelGrindInBrake.Controls.Add(this.label12);
            this.expandablePanelGrindInBrake.Controls.Add(this.label11);
            this.expandablePanelGrindInBrake.Controls.Add(this.label10);
            this.expandablePanelGrindInBrake.Controls.Add(this.label9);
            this.expandablePanelGrindInBrake.Controls.Add(this.label8);
            this.expandablePanelGrindInBrake.Controls.Add(this.label7);
            this.expandablePanelGrindInBrake.Controls.Add(this.label6);
            this.expandablePanelGrindInBrake.Controls.Add(this.label4);
            resources.ApplyResources(this.expandablePanelGrindInBrake, "expandablePanelGrindInBrake");
            this.expandablePanelGrindInBrake.ExpandedHeight = 840;
            this.expandablePanelGrindInBrake.Name = "expandablePanelGrindInBrake";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.bitCheckboxControlParameterSub142Bit3);
            this.panel3.Controls.Add(this.parameterControl0x500xSub010);
            this.panel3.Controls.Add(this.parameterControl0x500xSub169);
            this.panel3.Controls.Add(this.parameterControl0x500xSub168);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // bitCheckboxControlParameterSub142Bit3
            // 
            this.bitCheckboxControlParameterSub142Bit3.BitExpression = null;
            this.bitCheckboxControlParameterSub142Bit3.BitIndex = 3;
            resources.ApplyResources(this.bitCheckboxControlParameterSub142Bit3, "bitCheckboxControlParameterSub142Bit3");
            this.bitCheckboxControlParameterSub142Bit3.Name = "bitCheckboxControlParameterSub142Bit3";
            this.bitCheckboxControlParameterSub142Bit3.ParameterId = "I500A:142";
            this.bitCheckboxControlParameterSub142Bit3.ParameterMonitor = this.parameterMonitorComponent;
            this.bitCheckboxControlParameterSub142Bit3.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.RightTop;
            // 
            // parameterControl0x500xSub010
            // 
            this.parameterControl0x500xSub010.LanrovelLayout = 11;
            resources.ApplyResources(this.parameterControl0x500xSub010, "parameterControl0x500xSub010");
            this.parameterControl0x500xSub010.Name = "parameterControl0x500xSub010";
            this.parameterControl0x500xSub010.ParameterId = "I500A:010";
            this.parameterControl0x500xSub010.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x500xSub169
            // 
            resources.ApplyResources(this.parameterControl0x500xSub169, "parameterControl0x500xSub169");
            this.parameterControl0x500xSub169.Name = "parameterControl0x500xSub169";
            this.parameterControl0x500xSub169.ParameterId = "I500A:169";
            this.parameterControl0x500xSub169.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x500xSub168
            // 
            resources.ApplyResources(this.parameterControl0x500xSub168, "parameterControl0x500xSub168");
            this.parameterControl0x500xSub168.Name = "parameterControl0x500xSub168";
            this.parameterControl0x500xSub168.ParameterId = "I500A:168";
            this.parameterControl0x500xSub168.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.label23);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // label23
            // 
            resources.ApplyResources(this.label23, "label23");
            this.label23.Name = "label23";
            // 
            // pictureBox23
            // 
            this.pictureBox23.Image = Resource.ic_info_16x16;
            resources.ApplyResources(this.pictureBox23, "pictureBox23");
            this.pictureBox23.Name = "pictureBox23";
            this.pictureBox23.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBox23, resources.GetString("pictureBox23.ToolTip"));
            // 
            // pictureBox22
            // 
            this.pictureBox22.Image = Resource.ic_info_16x16;
            resources.ApplyResources(this.pictureBox22, "pictureBox22");
            this.pictureBox22.Name = "pictureBox22";
            this.pictureBox22.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBox22, resources.GetString("pictureBox22.ToolTip"));
            // 
            // pictureBox21
            // 
            this.pictureBox21.Image = Resource.ic_info_16x16;
            resources.ApplyResources(this.pictureBox21, "pictureBox21");
            this.pictureBox21.Name = "pictureBox21";
            this.pictureBox21.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBox21, resources.GetString("pictureBox21.ToolTip"));
            // 
            // pictureBox20
            // 
            this.pictureBox20.Image = Resource.ic_info_16x16;
            resources.ApplyResources(this.pictureBox20, "pictureBox20");
            this.pictureBox20.Name = "pictureBox20";
            this.pictureBox20.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBox20, resources.GetString("pictureBox20.ToolTip"));
            // 
            // panel_buttonAbort1
            // 
            this.panel_buttonAbort1.Controls.Add(this.buttonAbort1);
            resources.ApplyResources(this.panel_buttonAbort1, "panel_buttonAbort1");
            this.panel_buttonAbort1.Name = "panel_buttonAbort1";
            this.panel_buttonAbort1.MouseLeave += new System.EventHandler(this.panel_buttonAbort1_MouseLeave);
            this.panel_buttonAbort1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel_buttonAbort1_MouseMove);
            // 
            // buttonAbort1
            // 
            resources.ApplyResources(this.buttonAbort1, "buttonAbort1");
            this.buttonAbort1.Name = "buttonAbort1";
            this.buttonAbort1.TabStop = false;
            this.buttonAbort1.UseVisualStyleBackColor = true;
            this.buttonAbort1.Click += new System.EventHandler(this.buttonAbort1_Click);
            // 
            // panel_ButtonStart
            // 
            this.panel_ButtonStart.Controls.Add(this.buttonStart1);
            resources.ApplyResources(this.panel_ButtonStart, "panel_ButtonStart");
            this.panel_ButtonStart.Name = "panel_ButtonStart";
            this.panel_ButtonStart.MouseLeave += new System.EventHandler(this.panel_ButtonStart1_MouseLeave);
            this.panel_ButtonStart.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel_ButtonStart1_MouseMove);
            // 
            // buttonStart1
            // 
            resources.ApplyResources(this.buttonStart1, "buttonStart1");
            this.buttonStart1.Name = "buttonStart1";
            this.buttonStart1.TabStop = false;
            this.buttonStart1.UseVisualStyleBackColor = true;
            this.buttonStart1.Click += new System.EventHandler(this.buttonStart1_Click);
            // 
            // label22
            // 
            resources.ApplyResources(this.label22, "label22");
            this.label22.Name = "label22";
            // 
            // label21
            // 
            resources.ApplyResources(this.label21, "label21");
            this.label21.Name = "label21";
            // 
            // label19
            // 
            resources.ApplyResources(this.label19, "label19");
            this.label19.Name = "label19";
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.Name = "label18";
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.Name = "label17";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // panel_ButtonRight
            // 
            this.panel_ButtonRight.Controls.Add(this.buttonRight);
            resources.ApplyResources(this.panel_ButtonRight, "panel_ButtonRight");
            this.panel_ButtonRight.Name = "panel_ButtonRight";
            this.panel_ButtonRight.MouseLeave += new System.EventHandler(this.panel_ButtonRight_MouseLeave);
            this.panel_ButtonRight.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel_ButtonRight_MouseMove);
            // 
            // buttonRight
            // 
            resources.ApplyResources(this.buttonRight, "buttonRight");
            this.buttonRight.Image = Resource.right_32x32;
            this.buttonRight.Name = "buttonRight";
            this.buttonRight.UseVisualStyleBackColor = true;
            this.buttonRight.Click += new System.EventHandler(this.buttonRight_Click);
            // 
            // bitCheckboxControl0x500xSub142
            // 
            this.bitCheckboxControl0x500xSub142.BitExpression = null;
            this.bitCheckboxControl0x500xSub142.BitIndex = 1;
            resources.ApplyResources(this.bitCheckboxControl0x500xSub142, "bitCheckboxControl0x500xSub142");
            this.bitCheckboxControl0x500xSub142.Name = "bitCheckboxControl0x500xSub142";
            this.bitCheckboxControl0x500xSub142.ParameterId = null;
            this.bitCheckboxControl0x500xSub142.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // panelError
            // 
            this.panelError.Controls.Add(this.label15);
            this.panelError.Controls.Add(this.pictureBox10);
            resources.ApplyResources(this.panelError, "panelError");
            this.panelError.Name = "panelError";
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // pictureBox10
            // 
            this.pictureBox10.Image = Resource.ic_led_error_red_16x16;
            resources.ApplyResources(this.pictureBox10, "pictureBox10");
            this.pictureBox10.Name = "pictureBox10";
            this.pictureBox10.TabStop = false;
            // 
            // textBoxMinStaticBrakeTorqueTol
            // 
            resources.ApplyResources(this.textBoxMinStaticBrakeTorqueTol, "textBoxMinStaticBrakeTorqueTol");
            this.textBoxMinStaticBrakeTorqueTol.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxMinStaticBrakeTorqueTol.Name = "textBoxMinStaticBrakeTorqueTol";
            this.textBoxMinStaticBrakeTorqueTol.TextChanged += new System.EventHandler(this.textBoxMinStaticBrakeTorqueTol_TextChanged);
            this.textBoxMinStaticBrakeTorqueTol.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxMinStaticBrakeTorqueTol_KeyDown);
            this.textBoxMinStaticBrakeTorqueTol.Leave += new System.EventHandler(this.textBoxMinStaticBrakeTorqueTol_Leave);
            // 
            // textBoxDynamicBrakeTorque
            // 
            resources.ApplyResources(this.textBoxDynamicBrakeTorque, "textBoxDynamicBrakeTorque");
            this.textBoxDynamicBrakeTorque.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxDynamicBrakeTorque.Name = "textBoxDynamicBrakeTorque";
            this.textBoxDynamicBrakeTorque.TextChanged += new System.EventHandler(this.textBoxDynamicBrakeTorque_TextChanged);
            this.textBoxDynamicBrakeTorque.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxDynamicBrakeTorque_KeyDown);
            this.textBoxDynamicBrakeTorque.Leave += new System.EventHandler(this.textBoxDynamicBrakeTorque_Leave);
            // 
            // textBoxBrakeEnergy
            // 
            resources.ApplyResources(this.textBoxBrakeEnergy, "textBoxBrakeEnergy");
            this.textBoxBrakeEnergy.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxBrakeEnergy.Name = "textBoxBrakeEnergy";
            this.textBoxBrakeEnergy.TextChanged += new System.EventHandler(this.textBoxBrakeEnergy_TextChanged);
            this.textBoxBrakeEnergy.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxBrakeEnergy_KeyDown);
            this.textBoxBrakeEnergy.Leave += new System.EventHandler(this.textBoxBrakeEnergy_Leave);
            // 
            // textBoxCycle
            // 
            resources.ApplyResources(this.textBoxCycle, "textBoxCycle");
            this.textBoxCycle.Name = "textBoxCycle";
            this.textBoxCycle.ReadOnly = true;
            // 
            // parameterControl0x500xSub147
            // 
            this.parameterControl0x500xSub147.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x500xSub147, "parameterControl0x500xSub147");
            this.parameterControl0x500xSub147.Name = "parameterControl0x500xSub147";
            this.parameterControl0x500xSub147.ParameterId = "I500A:147";
            this.parameterControl0x500xSub147.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // textBoxMaxTravelDistance
            // 
            resources.ApplyResources(this.textBoxMaxTravelDistance, "textBoxMaxTravelDistance");
            this.textBoxMaxTravelDistance.Name = "textBoxMaxTravelDistance";
            this.textBoxMaxTravelDistance.ReadOnly = true;
            // 
            // textBoxOffOnTime
            // 
            resources.ApplyResources(this.textBoxOffOnTime, "textBoxOffOnTime");
            this.textBoxOffOnTime.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxOffOnTime.Name = "textBoxOffOnTime";
            this.textBoxOffOnTime.TextChanged += new System.EventHandler(this.textBoxOffOnTime_TextChanged);
            this.textBoxOffOnTime.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxOffOnTime_KeyDown);
            this.textBoxOffOnTime.Leave += new System.EventHandler(this.textBoxOffOnTime_Leave);
            // 
            // textBoxOffTime
            // 
            resources.ApplyResources(this.textBoxOffTime, "textBoxOffTime");
            this.textBoxOffTime.Name = "textBoxOffTime";
            this.textBoxOffTime.ReadOnly = true;
            // 
            // textBoxOnTime
            // 
            resources.ApplyResources(this.textBoxOnTime, "textBoxOnTime");
            this.textBoxOnTime.Name = "textBoxOnTime";
            this.textBoxOnTime.ReadOnly = true;
            // 
            // ledControlBrakeReleasedBit12
            // 
            this.ledControlBrakeReleasedBit12.BitExpression = null;
            this.ledControlBrakeReleasedBit12.BitIndex = 12;
            resources.ApplyResources(this.ledControlBrakeReleasedBit12, "ledControlBrakeReleasedBit12");
            this.ledControlBrakeReleasedBit12.Name = "ledControlBrakeReleasedBit12";
            this.ledControlBrakeReleasedBit12.ParameterId = "I500A:5";
            this.ledControlBrakeReleasedBit12.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // pictureBoxProgressxSub140
            // 
            resources.ApplyResources(this.pictureBoxProgressxSub140, "pictureBoxProgressxSub140");
            this.pictureBoxProgressxSub140.Name = "pictureBoxProgressxSub140";
            this.pictureBoxProgressxSub140.TabStop = false;
            // 
            // parameterControl0x500xSub148
            // 
            resources.ApplyResources(this.parameterControl0x500xSub148, "parameterControl0x500xSub148");
            this.parameterControl0x500xSub148.Name = "parameterControl0x500xSub148";
            this.parameterControl0x500xSub148.ParameterId = "I500A:148";
            this.parameterControl0x500xSub148.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x500xSub146
            // 
            this.parameterControl0x500xSub146.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x500xSub146, "parameterControl0x500xSub146");
            this.parameterControl0x500xSub146.Name = "parameterControl0x500xSub146";
            this.parameterControl0x500xSub146.ParameterId = "I500A:146";
            this.parameterControl0x500xSub146.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x500xSub145
            // 
            this.parameterControl0x500xSub145.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x500xSub145, "parameterControl0x500xSub145");
            this.parameterControl0x500xSub145.Name = "parameterControl0x500xSub145";
            this.parameterControl0x500xSub145.ParameterId = "I500A:145";
            this.parameterControl0x500xSub145.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // pictureBoxWarning0x500xSub146
            // 
            this.pictureBoxWarning0x500xSub146.Image = Resource.message_warning_20x20;
            resources.ApplyResources(this.pictureBoxWarning0x500xSub146, "pictureBoxWarning0x500xSub146");
            this.pictureBoxWarning0x500xSub146.Name = "pictureBoxWarning0x500xSub146";
            this.pictureBoxWarning0x500xSub146.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBoxWarning0x500xSub146, resources.GetString("pictureBoxWarning0x500xSub146.ToolTip"));
            // 
            // pictureBoxWarning0x500xSub145
            // 
            this.pictureBoxWarning0x500xSub145.Image = Resource.message_warning_20x20;
            resources.ApplyResources(this.pictureBoxWarning0x500xSub145, "pictureBoxWarning0x500xSub145");
            this.pictureBoxWarning0x500xSub145.Name = "pictureBoxWarning0x500xSub145";
            this.pictureBoxWarning0x500xSub145.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBoxWarning0x500xSub145, resources.GetString("pictureBoxWarning0x500xSub145.ToolTip"));
            // 
            // pictureBoxOffTimeWarning
            // 
            this.pictureBoxOffTimeWarning.Image = Resource.message_warning_20x20;
            resources.ApplyResources(this.pictureBoxOffTimeWarning, "pictureBoxOffTimeWarning");
            this.pictureBoxOffTimeWarning.Name = "pictureBoxOffTimeWarning";
            this.pictureBoxOffTimeWarning.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBoxOffTimeWarning, resources.GetString("pictureBoxOffTimeWarning.ToolTip"));
            // 
            // pictureBoxOnTimeWarning
            // 
            this.pictureBoxOnTimeWarning.Image = Resource.message_warning_20x20;
            resources.ApplyResources(this.pictureBoxOnTimeWarning, "pictureBoxOnTimeWarning");
            this.pictureBoxOnTimeWarning.Name = "pictureBoxOnTimeWarning";
            this.pictureBoxOnTimeWarning.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBoxOnTimeWarning, resources.GetString("pictureBoxOnTimeWarning.ToolTip"));
            // 
            // labelActualValue
            // 
            resources.ApplyResources(this.labelActualValue, "labelActualValue");
            this.labelActualValue.Name = "labelActualValue";
            // 
            // labelTakeOver
            // 
            resources.ApplyResources(this.labelTakeOver, "labelTakeOver");
            this.labelTakeOver.Name = "labelTakeOver";
            // 
            // labelSuggestedValue
            // 
            resources.ApplyResources(this.labelSuggestedValue, "labelSuggestedValue");
            this.labelSuggestedValue.Name = "labelSuggestedValue";
            // 
            // label20
            // 
            resources.ApplyResources(this.label20, "label20");
            this.label20.Name = "label20";
            // 
            // labelCycle
            // 
            resources.ApplyResources(this.labelCycle, "labelCycle");
            this.labelCycle.Name = "labelCycle";
            // 
            // labelOffTime
            // 
            resources.ApplyResources(this.labelOffTime, "labelOffTime");
            this.labelOffTime.Name = "labelOffTime";
            // 
            // labelOnTime
            // 
            resources.ApplyResources(this.labelOnTime, "labelOnTime");
            this.labelOnTime.Name = "labelOnTime";
            // 
            // pictureBox17
            // 
            this.pictureBox17.Image = Resource.reference_5_16x16;
            resources.ApplyResources(this.pictureBox17, "pictureBox17");
            this.pictureBox17.Name = "pictureBox17";
            this.pictureBox17.TabStop = false;
            // 
            // pictureBox16
            // 
            this.pictureBox16.Image = Resource.reference_4_16x16;
            resources.ApplyResources(this.pictureBox16, "pictureBox16");
            this.pictureBox16.Name = "pictureBox16";
            this.pictureBox16.TabStop = false;
            // 
            // pictureBox15
            // 
            this.pictureBox15.Image = Resource.reference_3_16x16;
            resources.ApplyResources(this.pictureBox15, "pictureBox15");
            this.pictureBox15.Name = "pictureBox15";
            this.pictureBox15.TabStop = false;
            // 
            // pictureBox14
            // 
            this.pictureBox14.Image = Resource.reference_2_16x16;
            resources.ApplyResources(this.pictureBox14, "pictureBox14");
            this.pictureBox14.Name = "pictureBox14";
            this.pictureBox14.TabStop = false;
            // 
            // pictureBox13
            // 
            this.pictureBox13.Image = Resource.reference_1_16x16;
            resources.ApplyResources(this.pictureBox13, "pictureBox13");
            this.pictureBox13.Name = "pictureBox13";
            this.pictureBox13.TabStop = false;
            // 
            // pictureBox12
            // 
            this.pictureBox12.Image = Resource.message_warning_20x20;
            resources.ApplyResources(this.pictureBox12, "pictureBox12");
            this.pictureBox12.Name = "pictureBox12";
            this.pictureBox12.TabStop = false;
            // 
            // pictureBox11
            // 
            this.pictureBox11.Image = Resource.message_warning_20x20;
            resources.ApplyResources(this.pictureBox11, "pictureBox11");
            this.pictureBox11.Name = "pictureBox11";
            this.pictureBox11.TabStop = false;
            // 
            // labelBrake
            // 
            resources.ApplyResources(this.labelBrake, "labelBrake");
            this.labelBrake.Name = "labelBrake";
            // 
            // labelStart
            // 
            resources.ApplyResources(this.labelStart, "labelStart");
            this.labelStart.Name = "labelStart";
            // 
            // pictureBoxGrindInBrake
            // 
            this.pictureBoxGrindInBrake.Image = Resource.Grind_in_brake_1_500x275;
            resources.ApplyResources(this.pictureBoxGrindInBrake, "pictureBoxGrindInBrake");
            this.pictureBoxGrindInBrake.Name = "pictureBoxGrindInBrake";
            this.pictureBoxGrindInBrake.TabStop = false;
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // parameterControl0x500xSub144
            // 
            resources.ApplyResources(this.parameterControl0x500xSub144, "parameterControl0x500xSub144");
            this.parameterControl0x500xSub144.Name = "parameterControl0x500xSub144";
            this.parameterControl0x500xSub144.ParameterId = "I500A:144";
            this.parameterControl0x500xSub144.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x500xSub143
            // 
            resources.ApplyResources(this.parameterControl0x500xSub143, "parameterControl0x500xSub143");
            this.parameterControl0x500xSub143.Name = "parameterControl0x500xSub143";
            this.parameterControl0x500xSub143.ParameterId = "I500A:143";
            this.parameterControl0x500xSub143.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x500xSub141
            // 
            this.parameterControl0x500xSub141.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x500xSub141, "parameterControl0x500xSub141");
            this.parameterControl0x500xSub141.Name = "parameterControl0x500xSub141";
            this.parameterControl0x500xSub141.ParameterId = "I500A:141";
            this.parameterControl0x500xSub141.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.panelbitCheckboxControl0x2820Sub20Bit0);
            this.panel1.Controls.Add(this.panelDigitalOutputWarning);
            this.panel1.Controls.Add(this.linkLabelIOTerminal);
            this.panel1.Controls.Add(this.parameterControl0x2634Sub2);
            this.panel1.Controls.Add(this.parameterControl0x2820Sub23);
            this.panel1.Controls.Add(this.parameterControl0x2820Sub22);
            this.panel1.Controls.Add(this.parameterControl0x2820Sub13);
            this.panel1.Controls.Add(this.pnlSafetyErrMsg);
            this.panel1.Controls.Add(this.pictureBox2);
            this.panel1.Controls.Add(this.lblBottomView);
            this.panel1.Controls.Add(this.pictureBox7);
            this.panel1.Controls.Add(this.pictureBox6);
            this.panel1.Controls.Add(this.ledControl0x2820Sub11Text2);
            this.panel1.Controls.Add(this.ledControl0x2820Sub11Text1);
            this.panel1.Controls.Add(this.parameterDialogLabelControlword);
            this.panel1.Controls.Add(this.parameterControl0x2820Sub21);
            this.panel1.Controls.Add(this.referenceNumberControl1);
            this.panel1.Controls.Add(this.parameterControl0x2820Sub11);
            this.panel1.Controls.Add(this.pictureBox5);
            this.panel1.Controls.Add(this.ledControl0x282ASub4Bit0);
            this.panel1.Controls.Add(this.invertBitControl_2820Sub5);
            this.panel1.Controls.Add(this.parameterControl0x2820Sub1);
            this.panel1.Controls.Add(this.pictureBox4);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.parameterDialogLabelReleaseBrake);
            this.panel1.Controls.Add(this.parameterDialogLabelOperationEnable);
            this.panel1.Controls.Add(this.ledControl0x6041Sub0Bit2);
            this.panel1.Controls.Add(this.parameterDialogLabel1);
            this.panel1.Controls.Add(this.label5);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.parameterControl0x2820Sub9);
            this.panel1.Controls.Add(this.ledControl0x6040Sub0Bit14);
            this.panel1.Controls.Add(this.parameterDialogLabel5);
            this.panel1.Controls.Add(this.parameterControl0x2820Sub10);
            this.panel1.Controls.Add(this.parameterControl0x2820Sub3);
            this.panel1.Controls.Add(this.parameterControl0x2820Sub15);
            this.panel1.Controls.Add(this.parameterControl0x2820Sub2);
            this.panel1.Controls.Add(this.parameterControl0x2820Sub6);
            this.panel1.Controls.Add(this.parameterControl0x2820Sub4);
            this.panel1.Controls.Add(this.parameterControl0x2820Sub19);
            this.panel1.Controls.Add(this.pictureBox3);
            this.panel1.Controls.Add(this.pnlSBC);
            this.panel1.Name = "panel1";
            // 
            // panelbitCheckboxControl0x2820Sub20Bit0
            // 
            this.panelbitCheckboxControl0x2820Sub20Bit0.Controls.Add(this.bitCheckboxControl0x2820Sub20Bit0);
            resources.ApplyResources(this.panelbitCheckboxControl0x2820Sub20Bit0, "panelbitCheckboxControl0x2820Sub20Bit0");
            this.panelbitCheckboxControl0x2820Sub20Bit0.Name = "panelbitCheckboxControl0x2820Sub20Bit0";
            this.panelbitCheckboxControl0x2820Sub20Bit0.MouseLeave += new System.EventHandler(this.panelbitCheckboxControl0x2820Sub20Bit0_MouseLeave);
            this.panelbitCheckboxControl0x2820Sub20Bit0.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelbitCheckboxControl0x2820Sub20Bit0_MouseMove);
            // 
            // bitCheckboxControl0x2820Sub20Bit0
            // 
            this.bitCheckboxControl0x2820Sub20Bit0.BitExpression = null;
            resources.ApplyResources(this.bitCheckboxControl0x2820Sub20Bit0, "bitCheckboxControl0x2820Sub20Bit0");
            this.bitCheckboxControl0x2820Sub20Bit0.Name = "bitCheckboxControl0x2820Sub20Bit0";
            this.bitCheckboxControl0x2820Sub20Bit0.ParameterId = "I2820:20";
            this.bitCheckboxControl0x2820Sub20Bit0.ParameterMonitor = this.parameterMonitorComponent;
            this.toolTipbitCheckboxControl0x2820Sub20Bit0.SetToolTip(this.bitCheckboxControl0x2820Sub20Bit0, resources.GetString("bitCheckboxControl0x2820Sub20Bit0.ToolTip"));
            this.toolTip1.SetToolTip(this.bitCheckboxControl0x2820Sub20Bit0, resources.GetString("bitCheckboxControl0x2820Sub20Bit0.ToolTip1"));
            // 
            // panelDigitalOutputWarning
            // 
            resources.ApplyResources(this.panelDigitalOutputWarning, "panelDigitalOutputWarning");
            this.panelDigitalOutputWarning.Controls.Add(this.label3);
            this.panelDigitalOutputWarning.Controls.Add(this.pictureBoxWarning);
            this.panelDigitalOutputWarning.Name = "panelDigitalOutputWarning";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // pictureBoxWarning
            // 
            this.pictureBoxWarning.Image = Resource.message_warning_40x40;
            resources.ApplyResources(this.pictureBoxWarning, "pictureBoxWarning");
            this.pictureBoxWarning.Name = "pictureBoxWarning";
            this.pictureBoxWarning.TabStop = false;
            // 
            // linkLabelIOTerminal
            // 
            resources.ApplyResources(this.linkLabelIOTerminal, "linkLabelIOTerminal");
            this.linkLabelIOTerminal.Name = "linkLabelIOTerminal";
            this.linkLabelIOTerminal.TabStop = true;
            this.linkLabelIOTerminal.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
            // 
            // parameterControl0x2634Sub2
            // 
            this.parameterControl0x2634Sub2.LanrovelLayout = 9;
            resources.ApplyResources(this.parameterControl0x2634Sub2, "parameterControl0x2634Sub2");
            this.parameterControl0x2634Sub2.Name = "parameterControl0x2634Sub2";
            this.parameterControl0x2634Sub2.ParameterId = "I2634:2";
            this.parameterControl0x2634Sub2.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2820Sub23
            // 
            this.parameterControl0x2820Sub23.LanrovelLayout = 9;
            resources.ApplyResources(this.parameterControl0x2820Sub23, "parameterControl0x2820Sub23");
            this.parameterControl0x2820Sub23.Name = "parameterControl0x2820Sub23";
            this.parameterControl0x2820Sub23.ParameterId = "I2820:23";
            this.parameterControl0x2820Sub23.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2820Sub22
            // 
            this.parameterControl0x2820Sub22.LanrovelLayout = 9;
            resources.ApplyResources(this.parameterControl0x2820Sub22, "parameterControl0x2820Sub22");
            this.parameterControl0x2820Sub22.Name = "parameterControl0x2820Sub22";
            this.parameterControl0x2820Sub22.ParameterId = "I2820:22";
            this.parameterControl0x2820Sub22.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2820Sub13
            // 
            resources.ApplyResources(this.parameterControl0x2820Sub13, "parameterControl0x2820Sub13");
            this.parameterControl0x2820Sub13.Name = "parameterControl0x2820Sub13";
            this.parameterControl0x2820Sub13.ParameterId = "I2820:13";
            this.parameterControl0x2820Sub13.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // pnlSafetyErrMsg
            // 
            this.pnlSafetyErrMsg.Controls.Add(this.label2);
            this.pnlSafetyErrMsg.Controls.Add(this.pictureBox9);
            resources.ApplyResources(this.pnlSafetyErrMsg, "pnlSafetyErrMsg");
            this.pnlSafetyErrMsg.Name = "pnlSafetyErrMsg";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // pictureBox9
            // 
            this.pictureBox9.Image = Resource.message_abort_40x40;
            resources.ApplyResources(this.pictureBox9, "pictureBox9");
            this.pictureBox9.Name = "pictureBox9";
            this.pictureBox9.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = Resource.Motor_brake_switch_R2b_70x30;
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            // 
            // lblBottomView
            // 
            resources.ApplyResources(this.lblBottomView, "lblBottomView");
            this.lblBottomView.Name = "lblBottomView";
            // 
            // pictureBox7
            // 
            this.pictureBox7.Image = Resource.Motor_brake_1_70x30;
            resources.ApplyResources(this.pictureBox7, "pictureBox7");
            this.pictureBox7.Name = "pictureBox7";
            this.pictureBox7.TabStop = false;
            // 
            // pictureBox6
            // 
            this.pictureBox6.Image = Resource.Motor_brake_1_70x30;
            resources.ApplyResources(this.pictureBox6, "pictureBox6");
            this.pictureBox6.Name = "pictureBox6";
            this.pictureBox6.TabStop = false;
            // 
            // ledControl0x2820Sub11Text2
            // 
            this.ledControl0x2820Sub11Text2.BitExpression = null;
            resources.ApplyResources(this.ledControl0x2820Sub11Text2, "ledControl0x2820Sub11Text2");
            this.ledControl0x2820Sub11Text2.Name = "ledControl0x2820Sub11Text2";
            this.ledControl0x2820Sub11Text2.ParameterId = null;
            this.toolTip1.SetToolTip(this.ledControl0x2820Sub11Text2, resources.GetString("ledControl0x2820Sub11Text2.ToolTip"));
            // 
            // ledControl0x2820Sub11Text1
            // 
            this.ledControl0x2820Sub11Text1.BitExpression = null;
            this.ledControl0x2820Sub11Text1.LedState = true;
            resources.ApplyResources(this.ledControl0x2820Sub11Text1, "ledControl0x2820Sub11Text1");
            this.ledControl0x2820Sub11Text1.Name = "ledControl0x2820Sub11Text1";
            this.ledControl0x2820Sub11Text1.ParameterId = null;
            this.toolTip1.SetToolTip(this.ledControl0x2820Sub11Text1, resources.GetString("ledControl0x2820Sub11Text1.ToolTip"));
            // 
            // parameterDialogLabelControlword
            // 
            resources.ApplyResources(this.parameterDialogLabelControlword, "parameterDialogLabelControlword");
            this.parameterDialogLabelControlword.Name = "parameterDialogLabelControlword";
            // 
            // parameterControl0x2820Sub21
            // 
            resources.ApplyResources(this.parameterControl0x2820Sub21, "parameterControl0x2820Sub21");
            this.parameterControl0x2820Sub21.Name = "parameterControl0x2820Sub21";
            this.parameterControl0x2820Sub21.ParameterId = "I2820:21";
            this.parameterControl0x2820Sub21.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // referenceNumberControl1
            // 
            resources.ApplyResources(this.referenceNumberControl1, "referenceNumberControl1");
            this.referenceNumberControl1.Name = "referenceNumberControl1";
            this.referenceNumberControl1.ReferenceNumber = 1;
            // 
            // parameterControl0x2820Sub11
            // 
            this.parameterControl0x2820Sub11.LanrovelLayout = 9;
            resources.ApplyResources(this.parameterControl0x2820Sub11, "parameterControl0x2820Sub11");
            this.parameterControl0x2820Sub11.Name = "parameterControl0x2820Sub11";
            this.parameterControl0x2820Sub11.ParameterId = "I2820:11";
            this.parameterControl0x2820Sub11.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // pictureBox5
            // 
            this.pictureBox5.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.Motor_brake_control_switch_0_50x55;
            resources.ApplyResources(this.pictureBox5, "pictureBox5");
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.TabStop = false;
            // 
            // ledControl0x282ASub4Bit0
            // 
            this.ledControl0x282ASub4Bit0.BitExpression = null;
            resources.ApplyResources(this.ledControl0x282ASub4Bit0, "ledControl0x282ASub4Bit0");
            this.ledControl0x282ASub4Bit0.Name = "ledControl0x282ASub4Bit0";
            this.ledControl0x282ASub4Bit0.ParameterId = "I282A:4";
            this.ledControl0x282ASub4Bit0.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x282ASub4Bit0.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.RightTop;
            this.ledControl0x282ASub4Bit0.TextRequired = false;
            // 
            // invertBitControl_2820Sub5
            // 
            this.invertBitControl_2820Sub5.AppliedButtonLayout = Lanrovel.Gui.ParameterToolbox.ButtonLayout.Vertically;
            resources.ApplyResources(this.invertBitControl_2820Sub5, "invertBitControl_2820Sub5");
            this.invertBitControl_2820Sub5.Name = "invertBitControl_2820Sub5";
            this.invertBitControl_2820Sub5.ParameterId = "I2820:5";
            this.invertBitControl_2820Sub5.ParameterMonitor = this.parameterMonitorComponent;
            this.invertBitControl_2820Sub5.SignalFlow = Lanrovel.Gui.ParameterToolbox.SignalFlowLayout.RightToLeft;
            // 
            // parameterControl0x2820Sub1
            // 
            this.parameterControl0x2820Sub1.LanrovelLayout = 9;
            resources.ApplyResources(this.parameterControl0x2820Sub1, "parameterControl0x2820Sub1");
            this.parameterControl0x2820Sub1.Name = "parameterControl0x2820Sub1";
            this.parameterControl0x2820Sub1.ParameterId = "I2820:1";
            this.parameterControl0x2820Sub1.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // pictureBox4
            // 
            this.pictureBox4.Image = Resource.Motor_brake_mode_switch_0_50x55;
            resources.ApplyResources(this.pictureBox4, "pictureBox4");
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // parameterDialogLabelReleaseBrake
            // 
            resources.ApplyResources(this.parameterDialogLabelReleaseBrake, "parameterDialogLabelReleaseBrake");
            this.parameterDialogLabelReleaseBrake.Name = "parameterDialogLabelReleaseBrake";
            // 
            // parameterDialogLabelOperationEnable
            // 
            resources.ApplyResources(this.parameterDialogLabelOperationEnable, "parameterDialogLabelOperationEnable");
            this.parameterDialogLabelOperationEnable.Name = "parameterDialogLabelOperationEnable";
            // 
            // ledControl0x6041Sub0Bit2
            // 
            this.ledControl0x6041Sub0Bit2.BitExpression = null;
            this.ledControl0x6041Sub0Bit2.BitIndex = 2;
            this.ledControl0x6041Sub0Bit2.LedColor = Lanrovel.Gui.ParameterToolbox.LedColorStyle.Red;
            resources.ApplyResources(this.ledControl0x6041Sub0Bit2, "ledControl0x6041Sub0Bit2");
            this.ledControl0x6041Sub0Bit2.Name = "ledControl0x6041Sub0Bit2";
            this.ledControl0x6041Sub0Bit2.ParameterId = "I6041:0";
            this.ledControl0x6041Sub0Bit2.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x6041Sub0Bit2.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.RightTop;
            this.ledControl0x6041Sub0Bit2.TextRequired = false;
            // 
            // parameterDialogLabel1
            // 
            resources.ApplyResources(this.parameterDialogLabel1, "parameterDialogLabel1");
            this.parameterDialogLabel1.Name = "parameterDialogLabel1";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = Resource.i900_x106_x107_200x200;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // parameterControl0x2820Sub9
            // 
            this.parameterControl0x2820Sub9.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x2820Sub9, "parameterControl0x2820Sub9");
            this.parameterControl0x2820Sub9.Name = "parameterControl0x2820Sub9";
            this.parameterControl0x2820Sub9.ParameterId = "I2820:9";
            this.parameterControl0x2820Sub9.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl0x6040Sub0Bit14
            // 
            this.ledControl0x6040Sub0Bit14.BitExpression = null;
            this.ledControl0x6040Sub0Bit14.BitIndex = 14;
            this.ledControl0x6040Sub0Bit14.LedColor = Lanrovel.Gui.ParameterToolbox.LedColorStyle.Red;
            resources.ApplyResources(this.ledControl0x6040Sub0Bit14, "ledControl0x6040Sub0Bit14");
            this.ledControl0x6040Sub0Bit14.Name = "ledControl0x6040Sub0Bit14";
            this.ledControl0x6040Sub0Bit14.ParameterId = "I6040:0";
            this.ledControl0x6040Sub0Bit14.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x6040Sub0Bit14.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.RightTop;
            this.ledControl0x6040Sub0Bit14.TextRequired = false;
            // 
            // parameterDialogLabel5
            // 
            resources.ApplyResources(this.parameterDialogLabel5, "parameterDialogLabel5");
            this.parameterDialogLabel5.Name = "parameterDialogLabel5";
            // 
            // parameterControl0x2820Sub10
            // 
            resources.ApplyResources(this.parameterControl0x2820Sub10, "parameterControl0x2820Sub10");
            this.parameterControl0x2820Sub10.Name = "parameterControl0x2820Sub10";
            this.parameterControl0x2820Sub10.ParameterId = "I2820:10";
            this.parameterControl0x2820Sub10.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2820Sub3
            // 
            resources.ApplyResources(this.parameterControl0x2820Sub3, "parameterControl0x2820Sub3");
            this.parameterControl0x2820Sub3.Name = "parameterControl0x2820Sub3";
            this.parameterControl0x2820Sub3.ParameterId = "I2820:3";
            this.parameterControl0x2820Sub3.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2820Sub15
            // 
            this.parameterControl0x2820Sub15.LanrovelLayout = 9;
            resources.ApplyResources(this.parameterControl0x2820Sub15, "parameterControl0x2820Sub15");
            this.parameterControl0x2820Sub15.Name = "parameterControl0x2820Sub15";
            this.parameterControl0x2820Sub15.ParameterId = "I2820:15";
            this.parameterControl0x2820Sub15.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2820Sub2
            // 
            resources.ApplyResources(this.parameterControl0x2820Sub2, "parameterControl0x2820Sub2");
            this.parameterControl0x2820Sub2.Name = "parameterControl0x2820Sub2";
            this.parameterControl0x2820Sub2.ParameterId = "I2820:2";
            this.parameterControl0x2820Sub2.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2820Sub6
            // 
            this.parameterControl0x2820Sub6.LanrovelLayout = 9;
            resources.ApplyResources(this.parameterControl0x2820Sub6, "parameterControl0x2820Sub6");
            this.parameterControl0x2820Sub6.Name = "parameterControl0x2820Sub6";
            this.parameterControl0x2820Sub6.ParameterId = "I2820:6";
            this.parameterControl0x2820Sub6.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2820Sub4
            // 
            this.parameterControl0x2820Sub4.LanrovelLayout = 9;
            resources.ApplyResources(this.parameterControl0x2820Sub4, "parameterControl0x2820Sub4");
            this.parameterControl0x2820Sub4.Name = "parameterControl0x2820Sub4";
            this.parameterControl0x2820Sub4.ParameterId = "I2820:4";
            this.parameterControl0x2820Sub4.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2820Sub19
            // 
            this.parameterControl0x2820Sub19.LanrovelLayout = 11;
            resources.ApplyResources(this.parameterControl0x2820Sub19, "parameterControl0x2820Sub19");
            this.parameterControl0x2820Sub19.Name = "parameterControl0x2820Sub19";
            this.parameterControl0x2820Sub19.ParameterId = "I2820:19";
            this.parameterControl0x2820Sub19.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = Resource.Motor_brake_1125x250;
            resources.ApplyResources(this.pictureBox3, "pictureBox3");
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.TabStop = false;
            // 
            // pnlSBC
            // 
            this.pnlSBC.Controls.Add(this.ledControl0x2870Sub2Bit19);
            this.pnlSBC.Controls.Add(this.parameterControl0x28E5Sub0);
            this.pnlSBC.Controls.Add(this.lblSBC);
            this.pnlSBC.Controls.Add(this.parameterControl0x28E4Sub0);
            this.pnlSBC.Controls.Add(this.ledControl0x2874Sub0);
            this.pnlSBC.Controls.Add(this.ledControl0x2870Sub3);
            this.pnlSBC.Controls.Add(this.pictureBox8);
            resources.ApplyResources(this.pnlSBC, "pnlSBC");
            this.pnlSBC.Name = "pnlSBC";
            // 
            // ledControl0x2870Sub2Bit19
            // 
            this.ledControl0x2870Sub2Bit19.BitExpression = null;
            this.ledControl0x2870Sub2Bit19.BitIndex = 19;
            this.ledControl0x2870Sub2Bit19.LedColor = Lanrovel.Gui.ParameterToolbox.LedColorStyle.Red;
            this.ledControl0x2870Sub2Bit19.LedState = true;
            resources.ApplyResources(this.ledControl0x2870Sub2Bit19, "ledControl0x2870Sub2Bit19");
            this.ledControl0x2870Sub2Bit19.Name = "ledControl0x2870Sub2Bit19";
            this.ledControl0x2870Sub2Bit19.ParameterId = "I2870:2";
            this.ledControl0x2870Sub2Bit19.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x2870Sub2Bit19.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.RightTop;
            this.ledControl0x2870Sub2Bit19.TextRequired = false;
            // 
            // parameterControl0x28E5Sub0
            // 
            this.parameterControl0x28E5Sub0.LanrovelLayout = 9;
            resources.ApplyResources(this.parameterControl0x28E5Sub0, "parameterControl0x28E5Sub0");
            this.parameterControl0x28E5Sub0.Name = "parameterControl0x28E5Sub0";
            this.parameterControl0x28E5Sub0.ParameterId = "I28E5:0";
            this.parameterControl0x28E5Sub0.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // lblSBC
            // 
            resources.ApplyResources(this.lblSBC, "lblSBC");
            this.lblSBC.Name = "lblSBC";
            // 
            // parameterControl0x28E4Sub0
            // 
            this.parameterControl0x28E4Sub0.LanrovelLayout = 9;
            resources.ApplyResources(this.parameterControl0x28E4Sub0, "parameterControl0x28E4Sub0");
            this.parameterControl0x28E4Sub0.Name = "parameterControl0x28E4Sub0";
            this.parameterControl0x28E4Sub0.ParameterId = "I28E4:0";
            this.parameterControl0x28E4Sub0.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl0x2874Sub0
            // 
            this.ledControl0x2874Sub0.BitExpression = null;
            this.ledControl0x2874Sub0.BitIndex = 25;
            this.ledControl0x2874Sub0.BitInverted = true;
            this.ledControl0x2874Sub0.LedState = true;
            resources.ApplyResources(this.ledControl0x2874Sub0, "ledControl0x2874Sub0");
            this.ledControl0x2874Sub0.Name = "ledControl0x2874Sub0";
            this.ledControl0x2874Sub0.ParameterId = "I2874:0";
            this.ledControl0x2874Sub0.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x2874Sub0.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.RightTop;
            this.ledControl0x2874Sub0.TextRequired = false;
            // 
            // ledControl0x2870Sub3
            // 
            this.ledControl0x2870Sub3.BitExpression = null;
            this.ledControl0x2870Sub3.LedState = true;
            resources.ApplyResources(this.ledControl0x2870Sub3, "ledControl0x2870Sub3");
            this.ledControl0x2870Sub3.Name = "ledControl0x2870Sub3";
            this.ledControl0x2870Sub3.ParameterId = "I2870:3";
            this.ledControl0x2870Sub3.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x2870Sub3.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.RightTop;
            this.ledControl0x2870Sub3.TextRequired = false;
            // 
            // pictureBox8
            // 
            this.pictureBox8.Image = Resource.SBC_220x175;
            resources.ApplyResources(this.pictureBox8, "pictureBox8");
            this.pictureBox8.Name = "pictureBox8";
            this.pictureBox8.TabStop = false;
            // 
            // parameterValueComponent0x2820Sub1
            // 
            this.parameterValueComponent0x2820Sub1.ParameterId = "I2820:1";
            this.parameterValueComponent0x2820Sub1.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2820Sub1.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x2820Sub1_ParameterResultNotified);
            // 
            // parameterValueComponent0x2820Sub11
            // 
            this.parameterValueComponent0x2820Sub11.ParameterId = "I2820:11";
            this.parameterValueComponent0x2820Sub11.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2820Sub11.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x2820Sub11_ParameterResultNotified);
            // 
            // parameterValueComponent0x2870Sub2
            // 
            this.parameterValueComponent0x2870Sub2.ParameterId = "I2870:2";
            this.parameterValueComponent0x2870Sub2.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2870Sub2.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x2870Sub2_ParameterResultNotified);
            // 
            // parameterValueComponent0x28E4Sub0
            // 
            this.parameterValueComponent0x28E4Sub0.ParameterId = "I28E4:0";
            this.parameterValueComponent0x28E4Sub0.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x28E4Sub0.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x28E4Sub0_ParameterResultNotified);
            // 
            // parameterValueComponent0x28E5Sub0
            // 
            this.parameterValueComponent0x28E5Sub0.ParameterId = "I28E5:0";
            this.parameterValueComponent0x28E5Sub0.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x28E5Sub0.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x28E5Sub0_ParameterResultNotified);
            // 
            // parameterValueComponent0x2820Sub5
            // 
            this.parameterValueComponent0x2820Sub5.ParameterId = "I2820:5";
            this.parameterValueComponent0x2820Sub5.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2820Sub5.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x2820Sub5_ParameterResultNotified);
            // 
            // parameterValueComponent0x2820Sub23
            // 
            this.parameterValueComponent0x2820Sub23.ParameterId = "I2820:23";
            this.parameterValueComponent0x2820Sub23.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2820Sub23.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x2820Sub23_ParameterResultNotified);
            // 
            // parameterValueComponent0x2634Sub2
            // 
            this.parameterValueComponent0x2634Sub2.ParameterId = "I2634:2";
            this.parameterValueComponent0x2634Sub2.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2634Sub2.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x2634Sub2_ParameterResultNotified);
            // 
            // parameterValueComponent0x500xSub140
            // 
            this.parameterValueComponent0x500xSub140.ParameterId = "I500A:140";
            this.parameterValueComponent0x500xSub140.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500xSub140.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x500xSub140_ParameterResultNotified);
            // 
            // parameterValueComponent0x500xSub121
            // 
            this.parameterValueComponent0x500xSub121.ParameterId = "I500A:121";
            this.parameterValueComponent0x500xSub121.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500xSub121.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x500xSub121_ParameterResultNotified);
            // 
            // parameterValueComponent0x500xSub145
            // 
            this.parameterValueComponent0x500xSub145.ParameterId = "I500A:145";
            this.parameterValueComponent0x500xSub145.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500xSub145.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x500xSub145_ParameterResultNotified);
            // 
            // parameterValueComponent0x500xSub146
            // 
            this.parameterValueComponent0x500xSub146.ParameterId = "I500A:146";
            this.parameterValueComponent0x500xSub146.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500xSub146.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x500xSub146_ParameterResultNotified);
            // 
            // parameterValueComponent0x500xSub147
            // 
            this.parameterValueComponent0x500xSub147.ParameterId = "I500A:147";
            this.parameterValueComponent0x500xSub147.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500xSub147.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x500xSub147_ParameterResultNotified);
            // 
            // parameterValueComponent0x500xSub141
            // 
            this.parameterValueComponent0x500xSub141.ParameterId = "I500A:141";
            this.parameterValueComponent0x500xSub141.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500xSub141.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x500xSub141_ParameterResultNotified);
            // 
            // parameterValueComponent0x500xSub143
            // 
            this.parameterValueComponent0x500xSub143.ParameterId = "I500A:143";
            this.parameterValueComponent0x500xSub143.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500xSub143.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x500xSub143_ParameterResultNotified);
            // 
            // parameterValueComponent0x500xSub144
            // 
            this.parameterValueComponent0x500xSub144.ParameterId = "I500A:144";
            this.parameterValueComponent0x500xSub144.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500xSub144.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x500xSub144_ParameterResultNotified);
            // 
            // parameterValueComponent0x500xSub4
            // 
            this.parameterValueComponent0x500xSub4.ParameterId = "I500A:004";
            this.parameterValueComponent0x500xSub4.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500xSub4.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x500xSub4_ParameterResultNotified);
            // 
            // parameterValueComponent0x500xSub5
            // 
            this.parameterValueComponent0x500xSub5.ParameterId = "I500A:005";
            this.parameterValueComponent0x500xSub5.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500xSub5.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x500xSub5_ParameterResultNotified);
            // 
            // labelBrakeTestNoTwo
            // 
            this.labelBrakeTestNoTwo.AllowDrop = true;
            resources.ApplyResources(this.labelBrakeTestNoTwo, "labelBrakeTestNoTwo");
            this.labelBrakeTestNoTwo.Name = "labelBrakeTestNoTwo";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelMain);
            this.Name = "MotorBrakeControl";
            this.Controls.SetChildIndex(this.panelMain, 0);
            this.panelMain.ResumeLayout(false);
            this.expandablePanelBrakeTest.ResumeLayout(false);
            this.panel_buttonAbort.ResumeLayout(false);
            this.panel_ButtonStart1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox18)).EndInit();
            this.panelError1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox19)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxProgressxSub121)).EndInit();
            this.expandablePanelGrindInBrake.ResumeLayout(false);
            this.expandablePanelGrindInBrake.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox23)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox22)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox21)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox20)).EndInit();
            this.panel_buttonAbort1.ResumeLayout(false);
            this.panel_ButtonStart.ResumeLayout(false);
            this.panel_ButtonRight.ResumeLayout(false);
            this.panel_ButtonRight.PerformLayout();
            this.panelError.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxProgressxSub140)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning0x500xSub146)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning0x500xSub145)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOffTimeWarning)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOnTimeWarning)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox17)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox16)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox15)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox14)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox13)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox11)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxGrindInBrake)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panelbitCheckboxControl0x2820Sub20Bit0.ResumeLayout(false);
            this.panelDigitalOutputWarning.ResumeLayout(false);
            this.panelDigitalOutputWarning.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).EndInit();
            this.pnlSafetyErrMsg.ResumeLayout(false);
            this.pnlSafetyErrMsg.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.pnlSBC.ResumeLayout(false);
            this.pnlSBC.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox8)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Panel panelMain;
        private Panel panel1;
        private PictureBox pictureBox1;
        private ReferenceNumberControl referenceNumberControl1;
        private LedControl ledControl0x6041Sub0Bit2;
        private LedControl ledControl0x6040Sub0Bit14;
        private LedControl ledControl0x282ASub4Bit0;
        private LedControl ledControl0x2870Sub3;
        private LedControl ledControl0x2870Sub2Bit19;
        private LedControl ledControl0x2874Sub0;
        private ParameterControl parameterControl0x2820Sub1;
        private PictureBox pictureBox3;
        private PictureBox pictureBox4;
        private PictureBox pictureBox5;
        private PictureBox pictureBox2;
        private ParameterControl parameterControl0x2820Sub15;
        private ParameterControl parameterControl0x2820Sub3;
        private ParameterControl parameterControl0x2820Sub19;
        private ParameterValueComponent parameterValueComponent0x2820Sub1;
        private ParameterValueComponent parameterValueComponent0x2820Sub11;
        private InvertBitControl invertBitControl_2820Sub5;
        private ParameterControl parameterControl0x28E5Sub0;
        private ParameterValueComponent parameterValueComponent0x2870Sub2;
        private ParameterValueComponent parameterValueComponent0x28E4Sub0;
        private ParameterControl parameterControl0x28E4Sub0;
        private ParameterValueComponent parameterValueComponent0x28E5Sub0;
        private ParameterValueComponent parameterValueComponent0x2820Sub5;
        private ParameterControl parameterControl0x2820Sub2;
        private ParameterControl parameterControl0x2820Sub4;
        private LedControl ledControl0x2820Sub11Text2;
        private LedControl ledControl0x2820Sub11Text1;
        private ParameterControl parameterControl0x2820Sub13;
        private ParameterValueComponent parameterValueComponent0x2820Sub23;
        private ParameterValueComponent parameterValueComponent0x2634Sub2;
        private ParameterControl parameterControl0x2820Sub23;
        private ParameterControl parameterControl0x2820Sub22;
        private Label label5;
        private ParameterControl parameterControl0x2820Sub9;
        private ParameterDialogLabel parameterDialogLabel5;
        private Panel pnlSBC;
        private PictureBox pictureBox8;
        private PictureBox pictureBox9;
        private Label lblSBC;
        private ParameterControl parameterControl0x2634Sub2;
        private ParameterControl parameterControl0x2820Sub21;
        private ParameterControl parameterControl0x2820Sub11;
        private ParameterDialogLabel parameterDialogLabelControlword;
        private ParameterControl parameterControl0x500xSub127;
        private ParameterControl parameterControl0x500xSub126;
        private ParameterControl parameterControl0x500xSub125;
        private ParameterControl parameterControl0x500xSub124;
        private ParameterControl parameterControl0x500xSub123;
        private ParameterControl parameterControl0x500xSub122;
        private ParameterControl parameterControl0x500xSub116;
        private ParameterValueComponent parameterValueComponent0x500xSub140;
        private PictureBox pictureBoxProgressxSub121;
        private ParameterValueComponent parameterValueComponent0x500xSub121;
        private ParameterValueComponent parameterValueComponent0x500xSub145;
        private PictureBox pictureBoxWarning0x500xSub146;
        private PictureBox pictureBoxWarning0x500xSub145;
        private PictureBox pictureBoxOffTimeWarning;
        private PictureBox pictureBoxOnTimeWarning;
        private Label labelActualValue;
        private Label labelTakeOver;
        private Label labelSuggestedValue;
        private Label label20;
        private Label labelCycle;
        private Label labelOffTime;
        private Label labelOnTime;
        private PictureBox pictureBox17;
        private PictureBox pictureBox16;
        private PictureBox pictureBox15;
        private PictureBox pictureBox14;
        private PictureBox pictureBox13;
        private PictureBox pictureBox12;
        private PictureBox pictureBox11;
        private Label labelBrake;
        private Label labelStart;
        private PictureBox pictureBoxGrindInBrake;
        private Label label14;
        private ParameterControl parameterControl0x500xSub144;
        private ParameterControl parameterControl0x500xSub143;
        private ParameterControl parameterControl0x500xSub141;
        private Label label12;
        private Label label11;
        private Label label10;
        private Label label9;
        private Label label8;
        private Label label7;
        private Label label6;
        private Label label4;
        private Label label1;
        private ParameterValueComponent parameterValueComponent0x500xSub146;
        private ParameterValueComponent parameterValueComponent0x500xSub147;
        private ParameterControl parameterControl0x500xSub010;
        private LedControl ledControlBrakeReleasedBit12;
        private ParameterControl parameterControl0x500xSub168;
        private ParameterControl parameterControl0x500xSub169;
        private ToolTip toolTip1;
        private PictureBox pictureBoxProgressxSub140;
        private ParameterControl parameterControl0x500xSub148;
        private ParameterControl parameterControl0x500xSub147;
        private ParameterControl parameterControl0x500xSub146;
        private ParameterControl parameterControl0x500xSub145;
        private TextBox textBoxMinStaticBrakeTorqueTol;
        private TextBox textBoxDynamicBrakeTorque;
        private TextBox textBoxBrakeEnergy;
        private TextBox textBoxCycle;
        private TextBox textBoxMaxTravelDistance;
        private TextBox textBoxOffOnTime;
        private TextBox textBoxOffTime;
        private TextBox textBoxOnTime;
        private PictureBox pictureBox10;
        private ExpandablePanel expandablePanelGrindInBrake;
        private ExpandablePanel expandablePanelBrakeTest;
        private Button buttonAbort1;
        private Button buttonStart1;
        private Panel panel_buttonAbort1;
        private Panel panel_ButtonStart;
        private Panel panel_buttonAbort;
        private Panel panel_ButtonStart1;
        private Button buttonAbort;
        private Button buttonStart;
        private PictureBox pictureBox20;
        private PictureBox pictureBox21;
        private PictureBox pictureBox22;
        private PictureBox pictureBox23;
        private Label label16;
        private PictureBox pictureBox19;
        private Label label15;
        private PictureBox pictureBox18;
        private Panel panelError1;
        private Panel panelError;
        private Label label22;
        private Label label21;
        private Label label19;
        private Label label18;
        private Label label17;
        private Label label13;
        private Button buttonRight;
        private BitCheckboxControl bitCheckboxControl0x500xSub142;
        private Panel panel_ButtonRight;
        private Label labelBrakeTestNoTwo;
        private Label label23;
        private Panel panelDigitalOutputWarning;
        private Label label3;
        private PictureBox pictureBoxWarning;
        private Label label2;
        private Panel pnlSafetyErrMsg;
        private ParameterValueComponent parameterValueComponent0x500xSub141;
        private ParameterValueComponent parameterValueComponent0x500xSub143;
        private ParameterValueComponent parameterValueComponent0x500xSub144;
        private ParameterDialogLabel parameterDialogLabel1;
        private ParameterValueComponent parameterValueComponent0x500xSub4;
        private ParameterValueComponent parameterValueComponent0x500xSub5;
        private ParameterControl parameterControl0x2820Sub10;
        private BitCheckboxControl bitCheckboxControl0x2820Sub20Bit0;
        private ToolTip toolTipbitCheckboxControl0x2820Sub20Bit0;
        private ParameterControl parameterControl0x2820Sub6;
        private LinkLabel linkLabelIOTerminal;
        private Label lblBottomView;
        private PictureBox pictureBox6;
        private PictureBox pictureBox7;
        private Panel panelbitCheckboxControl0x2820Sub20Bit0;
        private Panel panel3;
        private BitCheckboxControl bitCheckboxControlParameterSub142Bit3;
        private Panel panel2;
        private ParameterDialogLabel parameterDialogLabelReleaseBrake;
        private ParameterDialogLabel parameterDialogLabelOperationEnable;
    }
}
