namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.Basic
{
	partial class BasicControl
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
			if (disposing)
			{
				if (this.warningIndicator != null)
				{
					this.warningIndicator.Dispose();
				}

				if (components != null)
				{
					components.Dispose();
				}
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BasicControl));
			this.linkLabelLineVoltageSetup = new System.Windows.Forms.LinkLabel();
			this.parameterControl2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.linkLabelStartingStoppingBehaviorSetup = new System.Windows.Forms.LinkLabel();
			this.linkLabelAcceleration = new System.Windows.Forms.LinkLabel();
			this.linkLabelFunctionIOSetup0 = new System.Windows.Forms.LinkLabel();
			this.linkLabelQuickStop = new System.Windows.Forms.LinkLabel();
			this.linkLabelSShapedRamps = new System.Windows.Forms.LinkLabel();
			this.panelTop = new System.Windows.Forms.Panel();
			this.linkLabelMonitoringFunctions = new System.Windows.Forms.LinkLabel();
			this.linkLabel2 = new System.Windows.Forms.LinkLabel();
			this.pictureBoxMonitoringFunctions = new System.Windows.Forms.PictureBox();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.linkLabelDualRating = new System.Windows.Forms.LinkLabel();
			this.pictureBoxSRampSetup = new System.Windows.Forms.PictureBox();
			this.pictureBoxQickStopSetup = new System.Windows.Forms.PictureBox();
			this.pictureBoxAccDecSetup = new System.Windows.Forms.PictureBox();
			this.pictureBoxDualRatingSetup = new System.Windows.Forms.PictureBox();
			this.pictureBoxStartStopSetup = new System.Windows.Forms.PictureBox();
			this.pictureBoxLineVoltageSetup = new System.Windows.Forms.PictureBox();
			this.expandablePanelDefaultControlSourceSelection = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
			this.panelDefCtrlSel_2824NotExist = new System.Windows.Forms.Panel();
			this.pictureBoxWarning = new System.Windows.Forms.PictureBox();
			this.label6 = new System.Windows.Forms.Label();
			this.pictureBox5 = new System.Windows.Forms.PictureBox();
			this.linkLabelFunctionIOSetupNotExist = new System.Windows.Forms.LinkLabel();
			this.label8 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.pictureBox0x2DB8Sub2Bit4 = new System.Windows.Forms.PictureBox();
			this.parameterControl0x282BSub1PanelNotExists = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl0x2637Sub37PanelNotExists = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.pictureBox8 = new System.Windows.Forms.PictureBox();
			this.label12 = new System.Windows.Forms.Label();
			this.panelDefCtrlSrcSel_2824Equals0 = new System.Windows.Forms.Panel();
			this.pictureBoxWarning1 = new System.Windows.Forms.PictureBox();
			this.panelKeypadFullControl = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.parameterControlI2602_003 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.labelDefCtrlSrcSelNetwork0 = new System.Windows.Forms.Label();
			this.pictureBox4 = new System.Windows.Forms.PictureBox();
			this.labelDefCtrlSrcSelKeypad0 = new System.Windows.Forms.Label();
			this.parameterControl1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.labelDefCtrlSrcSelFlexible0 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.pictureBoxSwitchNetwork = new System.Windows.Forms.PictureBox();
			this.parameterControl_282B_1_Flexible = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.pictureBoxSwitchKeypad = new System.Windows.Forms.PictureBox();
			this.parameterControl_2631_37 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl_2631_12 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.pictureBox_2824Equals0 = new System.Windows.Forms.PictureBox();
			this.label5 = new System.Windows.Forms.Label();
			this.panelDefCtrlSrcSel_2824Equals1 = new System.Windows.Forms.Panel();
			this.pictureBoxWarning2 = new System.Windows.Forms.PictureBox();
			this.parameterControl6 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.linkLabelFunctionIOSetup1 = new System.Windows.Forms.LinkLabel();
			this.label9 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.labelDefCtrlSrcSelNetwork1 = new System.Windows.Forms.Label();
			this.labelDefCtrlSrcSelKeypad1 = new System.Windows.Forms.Label();
			this.labelDefCtrlSrcSelFlexible1 = new System.Windows.Forms.Label();
			this.pictureBox_2824Equals1 = new System.Windows.Forms.PictureBox();
			this.expandablePanelDefaultSetpointSourceSelection = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
			this.parameterControl_2602_003 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.panelMessageKeypadFullControl = new System.Windows.Forms.Panel();
			this.label2 = new System.Windows.Forms.Label();
			this.pictureBox3 = new System.Windows.Forms.PictureBox();
			this.panelDefSetpSrcSelContainer = new System.Windows.Forms.Panel();
			this.panelDefSetpSrcSelOptionOverwrite = new System.Windows.Forms.Panel();
			this.panelOptionalOverwrite = new System.Windows.Forms.Panel();
			this.linkLabelSetpointSelection = new System.Windows.Forms.LinkLabel();
			this.labelLeft = new System.Windows.Forms.Label();
			this.panelDefSetpSrcSelTorqueControl = new System.Windows.Forms.Panel();
			this.parameterControl_2860_3 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.labelTorqueControl = new System.Windows.Forms.Label();
			this.linkLabelTorqueCtrl_50 = new System.Windows.Forms.LinkLabel();
			this.linkLabelTorqueCtrl_2_3 = new System.Windows.Forms.LinkLabel();
			this.linkLabelTorqueCtrl_4 = new System.Windows.Forms.LinkLabel();
			this.linkLabelTorqueCtrl_5 = new System.Windows.Forms.LinkLabel();
			this.linkLabelTorqueCtrl_11_25 = new System.Windows.Forms.LinkLabel();
			this.linkLabelTorqueCtrl_31_38 = new System.Windows.Forms.LinkLabel();
			this.parameterControl_2601_3 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.panelDefSetpSrcSelFrequencyControl = new System.Windows.Forms.Panel();
			this.parameterControl_2860_2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.labelPidControl = new System.Windows.Forms.Label();
			this.labelFrequencyControl = new System.Windows.Forms.Label();
			this.parameterControl_2860_1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.linkLabelPidCtrl_50 = new System.Windows.Forms.LinkLabel();
			this.linkLabelFreqCtrl_50 = new System.Windows.Forms.LinkLabel();
			this.linkLabelPidCtrl_31_38 = new System.Windows.Forms.LinkLabel();
			this.linkLabelFreqCtrl_31_38 = new System.Windows.Forms.LinkLabel();
			this.linkLabelPidCtrl_11_25 = new System.Windows.Forms.LinkLabel();
			this.linkLabelFreqCtrl_11_25 = new System.Windows.Forms.LinkLabel();
			this.linkLabelPidCtrl_5 = new System.Windows.Forms.LinkLabel();
			this.linkLabelFreqCtrl_5 = new System.Windows.Forms.LinkLabel();
			this.linkLabelPidCtrl_4 = new System.Windows.Forms.LinkLabel();
			this.linkLabelFreqCtrl_4 = new System.Windows.Forms.LinkLabel();
			this.linkLabelPidCtrl_2_3 = new System.Windows.Forms.LinkLabel();
			this.linkLabelFreqCtrl_2_3 = new System.Windows.Forms.LinkLabel();
			this.parameterControl_2601_1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl_2601_2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterValueComponentI2824 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.parameterValueComponentI2860_1 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.parameterValueComponentI2860_2 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.parameterValueComponentI2860_3 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.parameterValueComponentI2DB8_1 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.parameterValueComponentI2DB8_2 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.parameterValueComponentI2602_003 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.panelTop.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxMonitoringFunctions)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxSRampSetup)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxQickStopSetup)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxAccDecSetup)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxDualRatingSetup)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxStartStopSetup)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLineVoltageSetup)).BeginInit();
			this.expandablePanelDefaultControlSourceSelection.SuspendLayout();
			this.panelDefCtrlSel_2824NotExist.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox0x2DB8Sub2Bit4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox8)).BeginInit();
			this.panelDefCtrlSrcSel_2824Equals0.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning1)).BeginInit();
			this.panelKeypadFullControl.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxSwitchNetwork)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxSwitchKeypad)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox_2824Equals0)).BeginInit();
			this.panelDefCtrlSrcSel_2824Equals1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox_2824Equals1)).BeginInit();
			this.expandablePanelDefaultSetpointSourceSelection.SuspendLayout();
			this.panelMessageKeypadFullControl.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
			this.panelDefSetpSrcSelContainer.SuspendLayout();
			this.panelDefSetpSrcSelOptionOverwrite.SuspendLayout();
			this.panelOptionalOverwrite.SuspendLayout();
			this.panelDefSetpSrcSelTorqueControl.SuspendLayout();
			this.panelDefSetpSrcSelFrequencyControl.SuspendLayout();
			this.SuspendLayout();
			// 
			// linkLabelLineVoltageSetup
			// 
			resources.ApplyResources(this.linkLabelLineVoltageSetup, "linkLabelLineVoltageSetup");
			this.linkLabelLineVoltageSetup.Name = "linkLabelLineVoltageSetup";
			this.linkLabelLineVoltageSetup.TabStop = true;
			this.linkLabelLineVoltageSetup.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// parameterControl2
			// 
			this.parameterControl2.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayoutEnum.Bold;
			resources.ApplyResources(this.parameterControl2, "parameterControl2");
			this.parameterControl2.Name = "parameterControl2";
			this.parameterControl2.ParameterId = "I2001";
			this.parameterControl2.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// linkLabelStartingStoppingBehaviorSetup
			// 
			resources.ApplyResources(this.linkLabelStartingStoppingBehaviorSetup, "linkLabelStartingStoppingBehaviorSetup");
			this.linkLabelStartingStoppingBehaviorSetup.Name = "linkLabelStartingStoppingBehaviorSetup";
			this.linkLabelStartingStoppingBehaviorSetup.TabStop = true;
			this.linkLabelStartingStoppingBehaviorSetup.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// linkLabelAcceleration
			// 
			resources.ApplyResources(this.linkLabelAcceleration, "linkLabelAcceleration");
			this.linkLabelAcceleration.Name = "linkLabelAcceleration";
			this.linkLabelAcceleration.TabStop = true;
			this.linkLabelAcceleration.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// linkLabelFunctionIOSetup0
			// 
			resources.ApplyResources(this.linkLabelFunctionIOSetup0, "linkLabelFunctionIOSetup0");
			this.linkLabelFunctionIOSetup0.Name = "linkLabelFunctionIOSetup0";
			this.linkLabelFunctionIOSetup0.TabStop = true;
			this.linkLabelFunctionIOSetup0.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// linkLabelQuickStop
			// 
			resources.ApplyResources(this.linkLabelQuickStop, "linkLabelQuickStop");
			this.linkLabelQuickStop.Name = "linkLabelQuickStop";
			this.linkLabelQuickStop.TabStop = true;
			this.linkLabelQuickStop.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// linkLabelSShapedRamps
			// 
			resources.ApplyResources(this.linkLabelSShapedRamps, "linkLabelSShapedRamps");
			this.linkLabelSShapedRamps.Name = "linkLabelSShapedRamps";
			this.linkLabelSShapedRamps.TabStop = true;
			this.linkLabelSShapedRamps.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// panelTop
			// 
			this.panelTop.Controls.Add(this.linkLabelMonitoringFunctions);
			this.panelTop.Controls.Add(this.linkLabel2);
			this.panelTop.Controls.Add(this.pictureBoxMonitoringFunctions);
			this.panelTop.Controls.Add(this.linkLabel1);
			this.panelTop.Controls.Add(this.linkLabelDualRating);
			this.panelTop.Controls.Add(this.pictureBoxSRampSetup);
			this.panelTop.Controls.Add(this.pictureBoxQickStopSetup);
			this.panelTop.Controls.Add(this.pictureBoxAccDecSetup);
			this.panelTop.Controls.Add(this.pictureBoxDualRatingSetup);
			this.panelTop.Controls.Add(this.pictureBoxStartStopSetup);
			this.panelTop.Controls.Add(this.pictureBoxLineVoltageSetup);
			this.panelTop.Controls.Add(this.linkLabelLineVoltageSetup);
			this.panelTop.Controls.Add(this.parameterControl2);
			this.panelTop.Controls.Add(this.linkLabelSShapedRamps);
			this.panelTop.Controls.Add(this.linkLabelStartingStoppingBehaviorSetup);
			this.panelTop.Controls.Add(this.linkLabelQuickStop);
			this.panelTop.Controls.Add(this.linkLabelAcceleration);
			resources.ApplyResources(this.panelTop, "panelTop");
			this.panelTop.Name = "panelTop";
			// 
			// linkLabelMonitoringFunctions
			// 
			resources.ApplyResources(this.linkLabelMonitoringFunctions, "linkLabelMonitoringFunctions");
			this.linkLabelMonitoringFunctions.Name = "linkLabelMonitoringFunctions";
			this.linkLabelMonitoringFunctions.TabStop = true;
			this.linkLabelMonitoringFunctions.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// linkLabel2
			// 
			resources.ApplyResources(this.linkLabel2, "linkLabel2");
			this.linkLabel2.Name = "linkLabel2";
			// 
			// pictureBoxMonitoringFunctions
			// 
			resources.ApplyResources(this.pictureBoxMonitoringFunctions, "pictureBoxMonitoringFunctions");
			this.pictureBoxMonitoringFunctions.Name = "pictureBoxMonitoringFunctions";
			this.pictureBoxMonitoringFunctions.TabStop = false;
			// 
			// linkLabel1
			// 
			resources.ApplyResources(this.linkLabel1, "linkLabel1");
			this.linkLabel1.Name = "linkLabel1";
			// 
			// linkLabelDualRating
			// 
			resources.ApplyResources(this.linkLabelDualRating, "linkLabelDualRating");
			this.linkLabelDualRating.Name = "linkLabelDualRating";
			this.linkLabelDualRating.TabStop = true;
			this.linkLabelDualRating.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// pictureBoxSRampSetup
			// 
			this.pictureBoxSRampSetup.Image = global::Lanrovel.Gui.Deviceixxx.ParameterDialogs.Resource.S_Ramp_Setup_Button_70x40;
			resources.ApplyResources(this.pictureBoxSRampSetup, "pictureBoxSRampSetup");
			this.pictureBoxSRampSetup.Name = "pictureBoxSRampSetup";
			this.pictureBoxSRampSetup.TabStop = false;
			// 
			// pictureBoxQickStopSetup
			// 
			this.pictureBoxQickStopSetup.Image = global::Lanrovel.Gui.Deviceixxx.ParameterDialogs.Resource.Qick_Stop_Setup_Button_70x40;
			resources.ApplyResources(this.pictureBoxQickStopSetup, "pictureBoxQickStopSetup");
			this.pictureBoxQickStopSetup.Name = "pictureBoxQickStopSetup";
			this.pictureBoxQickStopSetup.TabStop = false;
			// 
			// pictureBoxAccDecSetup
			// 
			this.pictureBoxAccDecSetup.Image = global::Lanrovel.Gui.Deviceixxx.ParameterDialogs.Resource.Acc_Dec_Setup_Button_70x40;
			resources.ApplyResources(this.pictureBoxAccDecSetup, "pictureBoxAccDecSetup");
			this.pictureBoxAccDecSetup.Name = "pictureBoxAccDecSetup";
			this.pictureBoxAccDecSetup.TabStop = false;
			// 
			// pictureBoxDualRatingSetup
			// 
			this.pictureBoxDualRatingSetup.Image = global::Lanrovel.Gui.Deviceixxx.ParameterDialogs.Resource.Dual_Rating_Setup_Button_70x40;
			resources.ApplyResources(this.pictureBoxDualRatingSetup, "pictureBoxDualRatingSetup");
			this.pictureBoxDualRatingSetup.Name = "pictureBoxDualRatingSetup";
			this.pictureBoxDualRatingSetup.TabStop = false;
			// 
			// pictureBoxStartStopSetup
			// 
			this.pictureBoxStartStopSetup.Image = global::Lanrovel.Gui.Deviceixxx.ParameterDialogs.Resource.Start_Stop_Setup_Button_70x40;
			resources.ApplyResources(this.pictureBoxStartStopSetup, "pictureBoxStartStopSetup");
			this.pictureBoxStartStopSetup.Name = "pictureBoxStartStopSetup";
			this.pictureBoxStartStopSetup.TabStop = false;
			// 
			// pictureBoxLineVoltageSetup
			// 
			this.pictureBoxLineVoltageSetup.Image = global::Lanrovel.Gui.Deviceixxx.ParameterDialogs.Resource.Line_Voltage_Setup_Button_70x40;
			resources.ApplyResources(this.pictureBoxLineVoltageSetup, "pictureBoxLineVoltageSetup");
			this.pictureBoxLineVoltageSetup.Name = "pictureBoxLineVoltageSetup";
			this.pictureBoxLineVoltageSetup.TabStop = false;
			// 
			// expandablePanelDefaultControlSourceSelection
			// 
			this.expandablePanelDefaultControlSourceSelection.Controls.Add(this.panelDefCtrlSel_2824NotExist);
			this.expandablePanelDefaultControlSourceSelection.Controls.Add(this.panelDefCtrlSrcSel_2824Equals0);
			this.expandablePanelDefaultControlSourceSelection.Controls.Add(this.panelDefCtrlSrcSel_2824Equals1);
			resources.ApplyResources(this.expandablePanelDefaultControlSourceSelection, "expandablePanelDefaultControlSourceSelection");
			this.expandablePanelDefaultControlSourceSelection.ExpandedHeight = 315;
			this.expandablePanelDefaultControlSourceSelection.Name = "expandablePanelDefaultControlSourceSelection";
			// 
			// panelDefCtrlSel_2824NotExist
			// 
			this.panelDefCtrlSel_2824NotExist.Controls.Add(this.pictureBoxWarning);
			this.panelDefCtrlSel_2824NotExist.Controls.Add(this.label6);
			this.panelDefCtrlSel_2824NotExist.Controls.Add(this.pictureBox5);
			this.panelDefCtrlSel_2824NotExist.Controls.Add(this.linkLabelFunctionIOSetupNotExist);
			this.panelDefCtrlSel_2824NotExist.Controls.Add(this.label8);
			this.panelDefCtrlSel_2824NotExist.Controls.Add(this.label11);
			this.panelDefCtrlSel_2824NotExist.Controls.Add(this.pictureBox0x2DB8Sub2Bit4);
			this.panelDefCtrlSel_2824NotExist.Controls.Add(this.parameterControl0x282BSub1PanelNotExists);
			this.panelDefCtrlSel_2824NotExist.Controls.Add(this.parameterControl0x2637Sub37PanelNotExists);
			this.panelDefCtrlSel_2824NotExist.Controls.Add(this.pictureBox8);
			this.panelDefCtrlSel_2824NotExist.Controls.Add(this.label12);
			resources.ApplyResources(this.panelDefCtrlSel_2824NotExist, "panelDefCtrlSel_2824NotExist");
			this.panelDefCtrlSel_2824NotExist.Name = "panelDefCtrlSel_2824NotExist";
			// 
			// pictureBoxWarning
			// 
			this.pictureBoxWarning.Image = global::Lanrovel.Gui.Deviceixxx.ParameterDialogs.Resource.message_warning_20x20;
			resources.ApplyResources(this.pictureBoxWarning, "pictureBoxWarning");
			this.pictureBoxWarning.Name = "pictureBoxWarning";
			this.pictureBoxWarning.TabStop = false;
			this.toolTip.SetToolTip(this.pictureBoxWarning, resources.GetString("pictureBoxWarning.ToolTip"));
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// pictureBox5
			// 
			this.pictureBox5.Image = global::Lanrovel.Gui.Deviceixxx.ParameterDialogs.Resource.message_info_40x40;
			resources.ApplyResources(this.pictureBox5, "pictureBox5");
			this.pictureBox5.Name = "pictureBox5";
			this.pictureBox5.TabStop = false;
			// 
			// linkLabelFunctionIOSetupNotExist
			// 
			resources.ApplyResources(this.linkLabelFunctionIOSetupNotExist, "linkLabelFunctionIOSetupNotExist");
			this.linkLabelFunctionIOSetupNotExist.Name = "linkLabelFunctionIOSetupNotExist";
			this.linkLabelFunctionIOSetupNotExist.TabStop = true;
			this.linkLabelFunctionIOSetupNotExist.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// label8
			// 
			resources.ApplyResources(this.label8, "label8");
			this.label8.Name = "label8";
			// 
			// label11
			// 
			resources.ApplyResources(this.label11, "label11");
			this.label11.Name = "label11";
			// 
			// pictureBox0x2DB8Sub2Bit4
			// 
			this.pictureBox0x2DB8Sub2Bit4.Image = global::Lanrovel.Gui.Deviceixxx.ParameterDialogs.Resource.Switch_2_unknown_50x75_160301;
			resources.ApplyResources(this.pictureBox0x2DB8Sub2Bit4, "pictureBox0x2DB8Sub2Bit4");
			this.pictureBox0x2DB8Sub2Bit4.Name = "pictureBox0x2DB8Sub2Bit4";
			this.pictureBox0x2DB8Sub2Bit4.TabStop = false;
			// 
			// parameterControl0x282BSub1PanelNotExists
			// 
			this.parameterControl0x282BSub1PanelNotExists.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayoutEnum.Bold;
			resources.ApplyResources(this.parameterControl0x282BSub1PanelNotExists, "parameterControl0x282BSub1PanelNotExists");
			this.parameterControl0x282BSub1PanelNotExists.Name = "parameterControl0x282BSub1PanelNotExists";
			this.parameterControl0x282BSub1PanelNotExists.ParameterId = "I282B:1";
			this.parameterControl0x282BSub1PanelNotExists.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl0x2637Sub37PanelNotExists
			// 
			this.parameterControl0x2637Sub37PanelNotExists.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayoutEnum.Bold;
			resources.ApplyResources(this.parameterControl0x2637Sub37PanelNotExists, "parameterControl0x2637Sub37PanelNotExists");
			this.parameterControl0x2637Sub37PanelNotExists.Name = "parameterControl0x2637Sub37PanelNotExists";
			this.parameterControl0x2637Sub37PanelNotExists.ParameterId = "I2631:37";
			this.parameterControl0x2637Sub37PanelNotExists.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// pictureBox8
			// 
			this.pictureBox8.Image = global::Lanrovel.Gui.Deviceixxx.ParameterDialogs.Resource.Default_Control_Source_Selection_2824_not_exist_375x150;
			resources.ApplyResources(this.pictureBox8, "pictureBox8");
			this.pictureBox8.Name = "pictureBox8";
			this.pictureBox8.TabStop = false;
			// 
			// label12
			// 
			resources.ApplyResources(this.label12, "label12");
			this.label12.Name = "label12";
			this.label12.UseMnemonic = false;
			// 
			// panelDefCtrlSrcSel_2824Equals0
			// 
			this.panelDefCtrlSrcSel_2824Equals0.Controls.Add(this.pictureBoxWarning1);
			this.panelDefCtrlSrcSel_2824Equals0.Controls.Add(this.panelKeypadFullControl);
			this.panelDefCtrlSrcSel_2824Equals0.Controls.Add(this.labelDefCtrlSrcSelNetwork0);
			this.panelDefCtrlSrcSel_2824Equals0.Controls.Add(this.pictureBox4);
			this.panelDefCtrlSrcSel_2824Equals0.Controls.Add(this.labelDefCtrlSrcSelKeypad0);
			this.panelDefCtrlSrcSel_2824Equals0.Controls.Add(this.linkLabelFunctionIOSetup0);
			this.panelDefCtrlSrcSel_2824Equals0.Controls.Add(this.parameterControl1);
			this.panelDefCtrlSrcSel_2824Equals0.Controls.Add(this.labelDefCtrlSrcSelFlexible0);
			this.panelDefCtrlSrcSel_2824Equals0.Controls.Add(this.label4);
			this.panelDefCtrlSrcSel_2824Equals0.Controls.Add(this.pictureBoxSwitchNetwork);
			this.panelDefCtrlSrcSel_2824Equals0.Controls.Add(this.parameterControl_282B_1_Flexible);
			this.panelDefCtrlSrcSel_2824Equals0.Controls.Add(this.pictureBoxSwitchKeypad);
			this.panelDefCtrlSrcSel_2824Equals0.Controls.Add(this.parameterControl_2631_37);
			this.panelDefCtrlSrcSel_2824Equals0.Controls.Add(this.parameterControl_2631_12);
			this.panelDefCtrlSrcSel_2824Equals0.Controls.Add(this.pictureBox_2824Equals0);
			this.panelDefCtrlSrcSel_2824Equals0.Controls.Add(this.label5);
			resources.ApplyResources(this.panelDefCtrlSrcSel_2824Equals0, "panelDefCtrlSrcSel_2824Equals0");
			this.panelDefCtrlSrcSel_2824Equals0.Name = "panelDefCtrlSrcSel_2824Equals0";
			// 
			// pictureBoxWarning1
			// 
			this.pictureBoxWarning1.Image = global::Lanrovel.Gui.Deviceixxx.ParameterDialogs.Resource.message_warning_20x20;
			resources.ApplyResources(this.pictureBoxWarning1, "pictureBoxWarning1");
			this.pictureBoxWarning1.Name = "pictureBoxWarning1";
			this.pictureBoxWarning1.TabStop = false;
			this.toolTip.SetToolTip(this.pictureBoxWarning1, resources.GetString("pictureBoxWarning1.ToolTip"));
			// 
			// panelKeypadFullControl
			// 
			this.panelKeypadFullControl.Controls.Add(this.label1);
			this.panelKeypadFullControl.Controls.Add(this.parameterControlI2602_003);
			resources.ApplyResources(this.panelKeypadFullControl, "panelKeypadFullControl");
			this.panelKeypadFullControl.Name = "panelKeypadFullControl";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// parameterControlI2602_003
			// 
			this.parameterControlI2602_003.AllowEdit = false;
			this.parameterControlI2602_003.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayoutEnum.Bold;
			resources.ApplyResources(this.parameterControlI2602_003, "parameterControlI2602_003");
			this.parameterControlI2602_003.Name = "parameterControlI2602_003";
			this.parameterControlI2602_003.ParameterId = "I2602:3";
			this.parameterControlI2602_003.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// labelDefCtrlSrcSelNetwork0
			// 
			resources.ApplyResources(this.labelDefCtrlSrcSelNetwork0, "labelDefCtrlSrcSelNetwork0");
			this.labelDefCtrlSrcSelNetwork0.Name = "labelDefCtrlSrcSelNetwork0";
			// 
			// pictureBox4
			// 
			this.pictureBox4.Image = global::Lanrovel.Gui.Deviceixxx.ParameterDialogs.Resource.message_info_40x40;
			resources.ApplyResources(this.pictureBox4, "pictureBox4");
			this.pictureBox4.Name = "pictureBox4";
			this.pictureBox4.TabStop = false;
			// 
			// labelDefCtrlSrcSelKeypad0
			// 
			resources.ApplyResources(this.labelDefCtrlSrcSelKeypad0, "labelDefCtrlSrcSelKeypad0");
			this.labelDefCtrlSrcSelKeypad0.Name = "labelDefCtrlSrcSelKeypad0";
			// 
			// parameterControl1
			// 
			this.parameterControl1.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayoutEnum.Regular;
			resources.ApplyResources(this.parameterControl1, "parameterControl1");
			this.parameterControl1.Name = "parameterControl1";
			this.parameterControl1.ParameterId = "I2824:0";
			this.parameterControl1.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// labelDefCtrlSrcSelFlexible0
			// 
			resources.ApplyResources(this.labelDefCtrlSrcSelFlexible0, "labelDefCtrlSrcSelFlexible0");
			this.labelDefCtrlSrcSelFlexible0.Name = "labelDefCtrlSrcSelFlexible0";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// pictureBoxSwitchNetwork
			// 
			this.pictureBoxSwitchNetwork.Image = global::Lanrovel.Gui.Deviceixxx.ParameterDialogs.Resource.Switch_2_unknown_50x75_160301;
			resources.ApplyResources(this.pictureBoxSwitchNetwork, "pictureBoxSwitchNetwork");
			this.pictureBoxSwitchNetwork.Name = "pictureBoxSwitchNetwork";
			this.pictureBoxSwitchNetwork.TabStop = false;
			// 
			// parameterControl_282B_1_Flexible
			// 
			this.parameterControl_282B_1_Flexible.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayoutEnum.Bold;
			resources.ApplyResources(this.parameterControl_282B_1_Flexible, "parameterControl_282B_1_Flexible");
			this.parameterControl_282B_1_Flexible.Name = "parameterControl_282B_1_Flexible";
			this.parameterControl_282B_1_Flexible.ParameterId = "I282B:1";
			this.parameterControl_282B_1_Flexible.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// pictureBoxSwitchKeypad
			// 
			this.pictureBoxSwitchKeypad.Image = global::Lanrovel.Gui.Deviceixxx.ParameterDialogs.Resource.Switch_2_unknown_50x75_160301;
			resources.ApplyResources(this.pictureBoxSwitchKeypad, "pictureBoxSwitchKeypad");
			this.pictureBoxSwitchKeypad.Name = "pictureBoxSwitchKeypad";
			this.pictureBoxSwitchKeypad.TabStop = false;
			// 
			// parameterControl_2631_37
			// 
			this.parameterControl_2631_37.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayoutEnum.Bold;
			resources.ApplyResources(this.parameterControl_2631_37, "parameterControl_2631_37");
			this.parameterControl_2631_37.Name = "parameterControl_2631_37";
			this.parameterControl_2631_37.ParameterId = "I2631:37";
			this.parameterControl_2631_37.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_2631_12
			// 
			this.parameterControl_2631_12.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayoutEnum.Bold;
			resources.ApplyResources(this.parameterControl_2631_12, "parameterControl_2631_12");
			this.parameterControl_2631_12.Name = "parameterControl_2631_12";
			this.parameterControl_2631_12.ParameterId = "I2631:12";
			this.parameterControl_2631_12.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// pictureBox_2824Equals0
			// 
			this.pictureBox_2824Equals0.Image = global::Lanrovel.Gui.Deviceixxx.ParameterDialogs.Resource.Default_Control_Source_Selection_2824_0__375x150;
			resources.ApplyResources(this.pictureBox_2824Equals0, "pictureBox_2824Equals0");
			this.pictureBox_2824Equals0.Name = "pictureBox_2824Equals0";
			this.pictureBox_2824Equals0.TabStop = false;
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			this.label5.UseMnemonic = false;
			// 
			// panelDefCtrlSrcSel_2824Equals1
			// 
			this.panelDefCtrlSrcSel_2824Equals1.Controls.Add(this.pictureBoxWarning2);
			this.panelDefCtrlSrcSel_2824Equals1.Controls.Add(this.parameterControl6);
			this.panelDefCtrlSrcSel_2824Equals1.Controls.Add(this.parameterControl5);
			this.panelDefCtrlSrcSel_2824Equals1.Controls.Add(this.pictureBox2);
			this.panelDefCtrlSrcSel_2824Equals1.Controls.Add(this.linkLabelFunctionIOSetup1);
			this.panelDefCtrlSrcSel_2824Equals1.Controls.Add(this.label9);
			this.panelDefCtrlSrcSel_2824Equals1.Controls.Add(this.label10);
			this.panelDefCtrlSrcSel_2824Equals1.Controls.Add(this.labelDefCtrlSrcSelNetwork1);
			this.panelDefCtrlSrcSel_2824Equals1.Controls.Add(this.labelDefCtrlSrcSelKeypad1);
			this.panelDefCtrlSrcSel_2824Equals1.Controls.Add(this.labelDefCtrlSrcSelFlexible1);
			this.panelDefCtrlSrcSel_2824Equals1.Controls.Add(this.pictureBox_2824Equals1);
			resources.ApplyResources(this.panelDefCtrlSrcSel_2824Equals1, "panelDefCtrlSrcSel_2824Equals1");
			this.panelDefCtrlSrcSel_2824Equals1.Name = "panelDefCtrlSrcSel_2824Equals1";
			// 
			// pictureBoxWarning2
			// 
			this.pictureBoxWarning2.Image = global::Lanrovel.Gui.Deviceixxx.ParameterDialogs.Resource.message_warning_20x20;
			resources.ApplyResources(this.pictureBoxWarning2, "pictureBoxWarning2");
			this.pictureBoxWarning2.Name = "pictureBoxWarning2";
			this.pictureBoxWarning2.TabStop = false;
			this.toolTip.SetToolTip(this.pictureBoxWarning2, resources.GetString("pictureBoxWarning2.ToolTip"));
			// 
			// parameterControl6
			// 
			this.parameterControl6.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayoutEnum.Bold;
			resources.ApplyResources(this.parameterControl6, "parameterControl6");
			this.parameterControl6.Name = "parameterControl6";
			this.parameterControl6.ParameterId = "I282B:1";
			this.parameterControl6.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl5
			// 
			this.parameterControl5.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayoutEnum.Regular;
			resources.ApplyResources(this.parameterControl5, "parameterControl5");
			this.parameterControl5.Name = "parameterControl5";
			this.parameterControl5.ParameterId = "I2824:0";
			this.parameterControl5.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// pictureBox2
			// 
			this.pictureBox2.Image = global::Lanrovel.Gui.Deviceixxx.ParameterDialogs.Resource.message_info_40x40;
			resources.ApplyResources(this.pictureBox2, "pictureBox2");
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.TabStop = false;
			// 
			// linkLabelFunctionIOSetup1
			// 
			resources.ApplyResources(this.linkLabelFunctionIOSetup1, "linkLabelFunctionIOSetup1");
			this.linkLabelFunctionIOSetup1.Name = "linkLabelFunctionIOSetup1";
			this.linkLabelFunctionIOSetup1.TabStop = true;
			this.linkLabelFunctionIOSetup1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// label9
			// 
			resources.ApplyResources(this.label9, "label9");
			this.label9.Name = "label9";
			// 
			// label10
			// 
			resources.ApplyResources(this.label10, "label10");
			this.label10.Name = "label10";
			this.label10.UseMnemonic = false;
			// 
			// labelDefCtrlSrcSelNetwork1
			// 
			resources.ApplyResources(this.labelDefCtrlSrcSelNetwork1, "labelDefCtrlSrcSelNetwork1");
			this.labelDefCtrlSrcSelNetwork1.Name = "labelDefCtrlSrcSelNetwork1";
			// 
			// labelDefCtrlSrcSelKeypad1
			// 
			resources.ApplyResources(this.labelDefCtrlSrcSelKeypad1, "labelDefCtrlSrcSelKeypad1");
			this.labelDefCtrlSrcSelKeypad1.Name = "labelDefCtrlSrcSelKeypad1";
			// 
			// labelDefCtrlSrcSelFlexible1
			// 
			resources.ApplyResources(this.labelDefCtrlSrcSelFlexible1, "labelDefCtrlSrcSelFlexible1");
			this.labelDefCtrlSrcSelFlexible1.Name = "labelDefCtrlSrcSelFlexible1";
			// 
			// pictureBox_2824Equals1
			// 
			this.pictureBox_2824Equals1.Image = global::Lanrovel.Gui.Deviceixxx.ParameterDialogs.Resource.Default_Control_Source_Selection_2824_1__375x150;
			resources.ApplyResources(this.pictureBox_2824Equals1, "pictureBox_2824Equals1");
			this.pictureBox_2824Equals1.Name = "pictureBox_2824Equals1";
			this.pictureBox_2824Equals1.TabStop = false;
			// 
			// expandablePanelDefaultSetpointSourceSelection
			// 
			this.expandablePanelDefaultSetpointSourceSelection.Controls.Add(this.parameterControl_2602_003);
			this.expandablePanelDefaultSetpointSourceSelection.Controls.Add(this.panelMessageKeypadFullControl);
			this.expandablePanelDefaultSetpointSourceSelection.Controls.Add(this.panelDefSetpSrcSelContainer);
			resources.ApplyResources(this.expandablePanelDefaultSetpointSourceSelection, "expandablePanelDefaultSetpointSourceSelection");
			this.expandablePanelDefaultSetpointSourceSelection.ExpandedHeight = 265;
			this.expandablePanelDefaultSetpointSourceSelection.Name = "expandablePanelDefaultSetpointSourceSelection";
			// 
			// parameterControl_2602_003
			// 
			this.parameterControl_2602_003.AllowEdit = false;
			this.parameterControl_2602_003.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayoutEnum.Bold;
			resources.ApplyResources(this.parameterControl_2602_003, "parameterControl_2602_003");
			this.parameterControl_2602_003.Name = "parameterControl_2602_003";
			this.parameterControl_2602_003.ParameterId = "I2602:3";
			this.parameterControl_2602_003.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// panelMessageKeypadFullControl
			// 
			this.panelMessageKeypadFullControl.Controls.Add(this.label2);
			this.panelMessageKeypadFullControl.Controls.Add(this.pictureBox3);
			resources.ApplyResources(this.panelMessageKeypadFullControl, "panelMessageKeypadFullControl");
			this.panelMessageKeypadFullControl.Name = "panelMessageKeypadFullControl";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// pictureBox3
			// 
			this.pictureBox3.Image = global::Lanrovel.Gui.Deviceixxx.ParameterDialogs.Resource.message_warning_40x40;
			resources.ApplyResources(this.pictureBox3, "pictureBox3");
			this.pictureBox3.Name = "pictureBox3";
			this.pictureBox3.TabStop = false;
			// 
			// panelDefSetpSrcSelContainer
			// 
			this.panelDefSetpSrcSelContainer.Controls.Add(this.panelDefSetpSrcSelOptionOverwrite);
			this.panelDefSetpSrcSelContainer.Controls.Add(this.panelDefSetpSrcSelTorqueControl);
			this.panelDefSetpSrcSelContainer.Controls.Add(this.panelDefSetpSrcSelFrequencyControl);
			resources.ApplyResources(this.panelDefSetpSrcSelContainer, "panelDefSetpSrcSelContainer");
			this.panelDefSetpSrcSelContainer.Name = "panelDefSetpSrcSelContainer";
			// 
			// panelDefSetpSrcSelOptionOverwrite
			// 
			this.panelDefSetpSrcSelOptionOverwrite.Controls.Add(this.panelOptionalOverwrite);
			resources.ApplyResources(this.panelDefSetpSrcSelOptionOverwrite, "panelDefSetpSrcSelOptionOverwrite");
			this.panelDefSetpSrcSelOptionOverwrite.Name = "panelDefSetpSrcSelOptionOverwrite";
			// 
			// panelOptionalOverwrite
			// 
			this.panelOptionalOverwrite.Controls.Add(this.linkLabelSetpointSelection);
			this.panelOptionalOverwrite.Controls.Add(this.labelLeft);
			resources.ApplyResources(this.panelOptionalOverwrite, "panelOptionalOverwrite");
			this.panelOptionalOverwrite.Name = "panelOptionalOverwrite";
			// 
			// linkLabelSetpointSelection
			// 
			resources.ApplyResources(this.linkLabelSetpointSelection, "linkLabelSetpointSelection");
			this.linkLabelSetpointSelection.Name = "linkLabelSetpointSelection";
			this.linkLabelSetpointSelection.TabStop = true;
			this.linkLabelSetpointSelection.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// labelLeft
			// 
			resources.ApplyResources(this.labelLeft, "labelLeft");
			this.labelLeft.Name = "labelLeft";
			// 
			// panelDefSetpSrcSelTorqueControl
			// 
			this.panelDefSetpSrcSelTorqueControl.Controls.Add(this.parameterControl_2860_3);
			this.panelDefSetpSrcSelTorqueControl.Controls.Add(this.labelTorqueControl);
			this.panelDefSetpSrcSelTorqueControl.Controls.Add(this.linkLabelTorqueCtrl_50);
			this.panelDefSetpSrcSelTorqueControl.Controls.Add(this.linkLabelTorqueCtrl_2_3);
			this.panelDefSetpSrcSelTorqueControl.Controls.Add(this.linkLabelTorqueCtrl_4);
			this.panelDefSetpSrcSelTorqueControl.Controls.Add(this.linkLabelTorqueCtrl_5);
			this.panelDefSetpSrcSelTorqueControl.Controls.Add(this.linkLabelTorqueCtrl_11_25);
			this.panelDefSetpSrcSelTorqueControl.Controls.Add(this.linkLabelTorqueCtrl_31_38);
			this.panelDefSetpSrcSelTorqueControl.Controls.Add(this.parameterControl_2601_3);
			resources.ApplyResources(this.panelDefSetpSrcSelTorqueControl, "panelDefSetpSrcSelTorqueControl");
			this.panelDefSetpSrcSelTorqueControl.Name = "panelDefSetpSrcSelTorqueControl";
			// 
			// parameterControl_2860_3
			// 
			this.parameterControl_2860_3.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayoutEnum.Regular;
			resources.ApplyResources(this.parameterControl_2860_3, "parameterControl_2860_3");
			this.parameterControl_2860_3.Name = "parameterControl_2860_3";
			this.parameterControl_2860_3.ParameterId = "I2860:3";
			this.parameterControl_2860_3.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// labelTorqueControl
			// 
			this.labelTorqueControl.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.labelTorqueControl, "labelTorqueControl");
			this.labelTorqueControl.Name = "labelTorqueControl";
			this.labelTorqueControl.UseCompatibleTextRendering = true;
			// 
			// linkLabelTorqueCtrl_50
			// 
			resources.ApplyResources(this.linkLabelTorqueCtrl_50, "linkLabelTorqueCtrl_50");
			this.linkLabelTorqueCtrl_50.Name = "linkLabelTorqueCtrl_50";
			this.linkLabelTorqueCtrl_50.TabStop = true;
			this.linkLabelTorqueCtrl_50.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// linkLabelTorqueCtrl_2_3
			// 
			resources.ApplyResources(this.linkLabelTorqueCtrl_2_3, "linkLabelTorqueCtrl_2_3");
			this.linkLabelTorqueCtrl_2_3.Name = "linkLabelTorqueCtrl_2_3";
			this.linkLabelTorqueCtrl_2_3.TabStop = true;
			this.linkLabelTorqueCtrl_2_3.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// linkLabelTorqueCtrl_4
			// 
			resources.ApplyResources(this.linkLabelTorqueCtrl_4, "linkLabelTorqueCtrl_4");
			this.linkLabelTorqueCtrl_4.Name = "linkLabelTorqueCtrl_4";
			this.linkLabelTorqueCtrl_4.TabStop = true;
			this.linkLabelTorqueCtrl_4.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// linkLabelTorqueCtrl_5
			// 
			resources.ApplyResources(this.linkLabelTorqueCtrl_5, "linkLabelTorqueCtrl_5");
			this.linkLabelTorqueCtrl_5.Name = "linkLabelTorqueCtrl_5";
			this.linkLabelTorqueCtrl_5.TabStop = true;
			this.linkLabelTorqueCtrl_5.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// linkLabelTorqueCtrl_11_25
			// 
			resources.ApplyResources(this.linkLabelTorqueCtrl_11_25, "linkLabelTorqueCtrl_11_25");
			this.linkLabelTorqueCtrl_11_25.Name = "linkLabelTorqueCtrl_11_25";
			this.linkLabelTorqueCtrl_11_25.TabStop = true;
			this.linkLabelTorqueCtrl_11_25.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// linkLabelTorqueCtrl_31_38
			// 
			resources.ApplyResources(this.linkLabelTorqueCtrl_31_38, "linkLabelTorqueCtrl_31_38");
			this.linkLabelTorqueCtrl_31_38.Name = "linkLabelTorqueCtrl_31_38";
			this.linkLabelTorqueCtrl_31_38.TabStop = true;
			this.linkLabelTorqueCtrl_31_38.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// parameterControl_2601_3
			// 
			resources.ApplyResources(this.parameterControl_2601_3, "parameterControl_2601_3");
			this.parameterControl_2601_3.Name = "parameterControl_2601_3";
			this.parameterControl_2601_3.ParameterId = "I2601:3";
			this.parameterControl_2601_3.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// panelDefSetpSrcSelFrequencyControl
			// 
			this.panelDefSetpSrcSelFrequencyControl.Controls.Add(this.parameterControl_2860_2);
			this.panelDefSetpSrcSelFrequencyControl.Controls.Add(this.labelPidControl);
			this.panelDefSetpSrcSelFrequencyControl.Controls.Add(this.labelFrequencyControl);
			this.panelDefSetpSrcSelFrequencyControl.Controls.Add(this.parameterControl_2860_1);
			this.panelDefSetpSrcSelFrequencyControl.Controls.Add(this.linkLabelPidCtrl_50);
			this.panelDefSetpSrcSelFrequencyControl.Controls.Add(this.linkLabelFreqCtrl_50);
			this.panelDefSetpSrcSelFrequencyControl.Controls.Add(this.linkLabelPidCtrl_31_38);
			this.panelDefSetpSrcSelFrequencyControl.Controls.Add(this.linkLabelFreqCtrl_31_38);
			this.panelDefSetpSrcSelFrequencyControl.Controls.Add(this.linkLabelPidCtrl_11_25);
			this.panelDefSetpSrcSelFrequencyControl.Controls.Add(this.linkLabelFreqCtrl_11_25);
			this.panelDefSetpSrcSelFrequencyControl.Controls.Add(this.linkLabelPidCtrl_5);
			this.panelDefSetpSrcSelFrequencyControl.Controls.Add(this.linkLabelFreqCtrl_5);
			this.panelDefSetpSrcSelFrequencyControl.Controls.Add(this.linkLabelPidCtrl_4);
			this.panelDefSetpSrcSelFrequencyControl.Controls.Add(this.linkLabelFreqCtrl_4);
			this.panelDefSetpSrcSelFrequencyControl.Controls.Add(this.linkLabelPidCtrl_2_3);
			this.panelDefSetpSrcSelFrequencyControl.Controls.Add(this.linkLabelFreqCtrl_2_3);
			this.panelDefSetpSrcSelFrequencyControl.Controls.Add(this.parameterControl_2601_1);
			this.panelDefSetpSrcSelFrequencyControl.Controls.Add(this.parameterControl_2601_2);
			resources.ApplyResources(this.panelDefSetpSrcSelFrequencyControl, "panelDefSetpSrcSelFrequencyControl");
			this.panelDefSetpSrcSelFrequencyControl.Name = "panelDefSetpSrcSelFrequencyControl";
			// 
			// parameterControl_2860_2
			// 
			this.parameterControl_2860_2.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayoutEnum.Regular;
			resources.ApplyResources(this.parameterControl_2860_2, "parameterControl_2860_2");
			this.parameterControl_2860_2.Name = "parameterControl_2860_2";
			this.parameterControl_2860_2.ParameterId = "I2860:2";
			this.parameterControl_2860_2.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// labelPidControl
			// 
			this.labelPidControl.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.labelPidControl, "labelPidControl");
			this.labelPidControl.Name = "labelPidControl";
			this.labelPidControl.UseCompatibleTextRendering = true;
			// 
			// labelFrequencyControl
			// 
			this.labelFrequencyControl.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.labelFrequencyControl, "labelFrequencyControl");
			this.labelFrequencyControl.Name = "labelFrequencyControl";
			this.labelFrequencyControl.UseCompatibleTextRendering = true;
			// 
			// parameterControl_2860_1
			// 
			this.parameterControl_2860_1.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayoutEnum.Regular;
			resources.ApplyResources(this.parameterControl_2860_1, "parameterControl_2860_1");
			this.parameterControl_2860_1.Name = "parameterControl_2860_1";
			this.parameterControl_2860_1.ParameterId = "I2860:1";
			this.parameterControl_2860_1.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// linkLabelPidCtrl_50
			// 
			resources.ApplyResources(this.linkLabelPidCtrl_50, "linkLabelPidCtrl_50");
			this.linkLabelPidCtrl_50.Name = "linkLabelPidCtrl_50";
			this.linkLabelPidCtrl_50.TabStop = true;
			this.linkLabelPidCtrl_50.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// linkLabelFreqCtrl_50
			// 
			resources.ApplyResources(this.linkLabelFreqCtrl_50, "linkLabelFreqCtrl_50");
			this.linkLabelFreqCtrl_50.Name = "linkLabelFreqCtrl_50";
			this.linkLabelFreqCtrl_50.TabStop = true;
			this.linkLabelFreqCtrl_50.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// linkLabelPidCtrl_31_38
			// 
			resources.ApplyResources(this.linkLabelPidCtrl_31_38, "linkLabelPidCtrl_31_38");
			this.linkLabelPidCtrl_31_38.Name = "linkLabelPidCtrl_31_38";
			this.linkLabelPidCtrl_31_38.TabStop = true;
			this.linkLabelPidCtrl_31_38.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// linkLabelFreqCtrl_31_38
			// 
			resources.ApplyResources(this.linkLabelFreqCtrl_31_38, "linkLabelFreqCtrl_31_38");
			this.linkLabelFreqCtrl_31_38.Name = "linkLabelFreqCtrl_31_38";
			this.linkLabelFreqCtrl_31_38.TabStop = true;
			this.linkLabelFreqCtrl_31_38.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// linkLabelPidCtrl_11_25
			// 
			resources.ApplyResources(this.linkLabelPidCtrl_11_25, "linkLabelPidCtrl_11_25");
			this.linkLabelPidCtrl_11_25.Name = "linkLabelPidCtrl_11_25";
			this.linkLabelPidCtrl_11_25.TabStop = true;
			this.linkLabelPidCtrl_11_25.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// linkLabelFreqCtrl_11_25
			// 
			resources.ApplyResources(this.linkLabelFreqCtrl_11_25, "linkLabelFreqCtrl_11_25");
			this.linkLabelFreqCtrl_11_25.Name = "linkLabelFreqCtrl_11_25";
			this.linkLabelFreqCtrl_11_25.TabStop = true;
			this.linkLabelFreqCtrl_11_25.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// linkLabelPidCtrl_5
			// 
			resources.ApplyResources(this.linkLabelPidCtrl_5, "linkLabelPidCtrl_5");
			this.linkLabelPidCtrl_5.Name = "linkLabelPidCtrl_5";
			this.linkLabelPidCtrl_5.TabStop = true;
			this.linkLabelPidCtrl_5.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// linkLabelFreqCtrl_5
			// 
			resources.ApplyResources(this.linkLabelFreqCtrl_5, "linkLabelFreqCtrl_5");
			this.linkLabelFreqCtrl_5.Name = "linkLabelFreqCtrl_5";
			this.linkLabelFreqCtrl_5.TabStop = true;
			this.linkLabelFreqCtrl_5.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// linkLabelPidCtrl_4
			// 
			resources.ApplyResources(this.linkLabelPidCtrl_4, "linkLabelPidCtrl_4");
			this.linkLabelPidCtrl_4.Name = "linkLabelPidCtrl_4";
			this.linkLabelPidCtrl_4.TabStop = true;
			this.linkLabelPidCtrl_4.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// linkLabelFreqCtrl_4
			// 
			resources.ApplyResources(this.linkLabelFreqCtrl_4, "linkLabelFreqCtrl_4");
			this.linkLabelFreqCtrl_4.Name = "linkLabelFreqCtrl_4";
			this.linkLabelFreqCtrl_4.TabStop = true;
			this.linkLabelFreqCtrl_4.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// linkLabelPidCtrl_2_3
			// 
			resources.ApplyResources(this.linkLabelPidCtrl_2_3, "linkLabelPidCtrl_2_3");
			this.linkLabelPidCtrl_2_3.Name = "linkLabelPidCtrl_2_3";
			this.linkLabelPidCtrl_2_3.TabStop = true;
			this.linkLabelPidCtrl_2_3.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// linkLabelFreqCtrl_2_3
			// 
			resources.ApplyResources(this.linkLabelFreqCtrl_2_3, "linkLabelFreqCtrl_2_3");
			this.linkLabelFreqCtrl_2_3.Name = "linkLabelFreqCtrl_2_3";
			this.linkLabelFreqCtrl_2_3.TabStop = true;
			this.linkLabelFreqCtrl_2_3.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// parameterControl_2601_1
			// 
			resources.ApplyResources(this.parameterControl_2601_1, "parameterControl_2601_1");
			this.parameterControl_2601_1.Name = "parameterControl_2601_1";
			this.parameterControl_2601_1.ParameterId = "I2601:1";
			this.parameterControl_2601_1.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_2601_2
			// 
			resources.ApplyResources(this.parameterControl_2601_2, "parameterControl_2601_2");
			this.parameterControl_2601_2.Name = "parameterControl_2601_2";
			this.parameterControl_2601_2.ParameterId = "I2601:2";
			this.parameterControl_2601_2.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterValueComponentI2824
			// 
			this.parameterValueComponentI2824.ParameterId = "I2824";
			this.parameterValueComponentI2824.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponentI2824.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponentI2824_ParameterResultNotified);
			// 
			// parameterValueComponentI2860_1
			// 
			this.parameterValueComponentI2860_1.ParameterId = "I2860:1";
			this.parameterValueComponentI2860_1.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponentI2860_1.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponentI2860_1_ParameterResultNotified);
			// 
			// parameterValueComponentI2860_2
			// 
			this.parameterValueComponentI2860_2.ParameterId = "I2860:2";
			this.parameterValueComponentI2860_2.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponentI2860_2.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponentI2860_2_ParameterResultNotified);
			// 
			// parameterValueComponentI2860_3
			// 
			this.parameterValueComponentI2860_3.ParameterId = "I2860:3";
			this.parameterValueComponentI2860_3.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponentI2860_3.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponentI2860_3_ParameterResultNotified);
			// 
			// parameterValueComponentI2DB8_1
			// 
			this.parameterValueComponentI2DB8_1.ParameterId = "I2DB8:1";
			this.parameterValueComponentI2DB8_1.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponentI2DB8_1.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponentI2DB8_1_ParameterResultNotified);
			// 
			// parameterValueComponentI2DB8_2
			// 
			this.parameterValueComponentI2DB8_2.ParameterId = "I2DB8:2";
			this.parameterValueComponentI2DB8_2.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponentI2DB8_2.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponentI2DB8_2_ParameterResultNotified);
			// 
			// parameterValueComponentI2602_003
			// 
			this.parameterValueComponentI2602_003.ParameterId = "I2602:3";
			this.parameterValueComponentI2602_003.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponentI2602_003.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponentI2602_003_ParameterResultNotified);
			// 
			// BasicControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.expandablePanelDefaultSetpointSourceSelection);
			this.Controls.Add(this.expandablePanelDefaultControlSourceSelection);
			this.Controls.Add(this.panelTop);
			this.Name = "BasicControl";
			this.Controls.SetChildIndex(this.panelTop, 0);
			this.Controls.SetChildIndex(this.expandablePanelDefaultControlSourceSelection, 0);
			this.Controls.SetChildIndex(this.expandablePanelDefaultSetpointSourceSelection, 0);
			this.panelTop.ResumeLayout(false);
			this.panelTop.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxMonitoringFunctions)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxSRampSetup)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxQickStopSetup)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxAccDecSetup)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxDualRatingSetup)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxStartStopSetup)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLineVoltageSetup)).EndInit();
			this.expandablePanelDefaultControlSourceSelection.ResumeLayout(false);
			this.panelDefCtrlSel_2824NotExist.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox0x2DB8Sub2Bit4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox8)).EndInit();
			this.panelDefCtrlSrcSel_2824Equals0.ResumeLayout(false);
			this.panelDefCtrlSrcSel_2824Equals0.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning1)).EndInit();
			this.panelKeypadFullControl.ResumeLayout(false);
			this.panelKeypadFullControl.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxSwitchNetwork)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxSwitchKeypad)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox_2824Equals0)).EndInit();
			this.panelDefCtrlSrcSel_2824Equals1.ResumeLayout(false);
			this.panelDefCtrlSrcSel_2824Equals1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox_2824Equals1)).EndInit();
			this.expandablePanelDefaultSetpointSourceSelection.ResumeLayout(false);
			this.panelMessageKeypadFullControl.ResumeLayout(false);
			this.panelMessageKeypadFullControl.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
			this.panelDefSetpSrcSelContainer.ResumeLayout(false);
			this.panelDefSetpSrcSelOptionOverwrite.ResumeLayout(false);
			this.panelOptionalOverwrite.ResumeLayout(false);
			this.panelOptionalOverwrite.PerformLayout();
			this.panelDefSetpSrcSelTorqueControl.ResumeLayout(false);
			this.panelDefSetpSrcSelTorqueControl.PerformLayout();
			this.panelDefSetpSrcSelFrequencyControl.ResumeLayout(false);
			this.panelDefSetpSrcSelFrequencyControl.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.LinkLabel linkLabelLineVoltageSetup;
		private ParameterToolbox.ParameterControl parameterControl2;
		private System.Windows.Forms.LinkLabel linkLabelStartingStoppingBehaviorSetup;
		private System.Windows.Forms.LinkLabel linkLabelAcceleration;
		private System.Windows.Forms.LinkLabel linkLabelFunctionIOSetup0;
		private System.Windows.Forms.LinkLabel linkLabelQuickStop;
		private System.Windows.Forms.LinkLabel linkLabelSShapedRamps;
		private System.Windows.Forms.Panel panelTop;
		private Gui.ParameterToolbox.ExpandablePanel expandablePanelDefaultControlSourceSelection;
		private Gui.ParameterToolbox.ExpandablePanel expandablePanelDefaultSetpointSourceSelection;
		private System.Windows.Forms.PictureBox pictureBox_2824Equals0;
		private System.Windows.Forms.Label labelDefCtrlSrcSelFlexible0;
		private System.Windows.Forms.Label labelDefCtrlSrcSelKeypad0;
		private System.Windows.Forms.Label labelDefCtrlSrcSelNetwork0;
		private System.Windows.Forms.PictureBox pictureBoxSwitchNetwork;
		private System.Windows.Forms.PictureBox pictureBoxSwitchKeypad;
		private ParameterToolbox.ParameterControl parameterControl_2631_37;
		private ParameterToolbox.ParameterControl parameterControl_282B_1_Flexible;
		private ParameterToolbox.ParameterControl parameterControl_2631_12;
		private System.Windows.Forms.PictureBox pictureBox4;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private ParameterToolbox.ParameterControl parameterControl1;
		private ParameterToolbox.ParameterValueComponent parameterValueComponentI2824;
		private System.Windows.Forms.Panel panelDefCtrlSrcSel_2824Equals0;
		private System.Windows.Forms.Panel panelDefCtrlSrcSel_2824Equals1;
		private System.Windows.Forms.PictureBox pictureBox_2824Equals1;
		private System.Windows.Forms.Label labelDefCtrlSrcSelNetwork1;
		private System.Windows.Forms.Label labelDefCtrlSrcSelKeypad1;
		private System.Windows.Forms.Label labelDefCtrlSrcSelFlexible1;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.LinkLabel linkLabelFunctionIOSetup1;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label10;
		private ParameterToolbox.ParameterControl parameterControl5;
		private ParameterToolbox.ParameterControl parameterControl6;
		private System.Windows.Forms.Panel panelDefSetpSrcSelContainer;
		private System.Windows.Forms.Panel panelDefSetpSrcSelOptionOverwrite;
		private System.Windows.Forms.Panel panelOptionalOverwrite;
		private System.Windows.Forms.LinkLabel linkLabelSetpointSelection;
		private System.Windows.Forms.Label labelLeft;
		private System.Windows.Forms.Panel panelDefSetpSrcSelTorqueControl;
		private System.Windows.Forms.Panel panelDefSetpSrcSelFrequencyControl;
		private System.Windows.Forms.Label labelFrequencyControl;
		private ParameterToolbox.ParameterControl parameterControl_2860_1;
		private ParameterToolbox.ParameterControl parameterControl_2601_1;
		private System.Windows.Forms.LinkLabel linkLabelFreqCtrl_2_3;
		private ParameterToolbox.ParameterControl parameterControl_2860_3;
		private System.Windows.Forms.Label labelTorqueControl;
		private ParameterToolbox.ParameterControl parameterControl_2601_3;
		private System.Windows.Forms.LinkLabel linkLabelFreqCtrl_50;
		private System.Windows.Forms.LinkLabel linkLabelFreqCtrl_31_38;
		private System.Windows.Forms.LinkLabel linkLabelFreqCtrl_11_25;
		private System.Windows.Forms.LinkLabel linkLabelFreqCtrl_5;
		private System.Windows.Forms.LinkLabel linkLabelFreqCtrl_4;
		private System.Windows.Forms.LinkLabel linkLabelTorqueCtrl_50;
		private System.Windows.Forms.LinkLabel linkLabelTorqueCtrl_2_3;
		private System.Windows.Forms.LinkLabel linkLabelTorqueCtrl_4;
		private System.Windows.Forms.LinkLabel linkLabelTorqueCtrl_5;
		private System.Windows.Forms.LinkLabel linkLabelTorqueCtrl_11_25;
		private System.Windows.Forms.LinkLabel linkLabelTorqueCtrl_31_38;
		private System.Windows.Forms.LinkLabel linkLabelPidCtrl_5;
		private System.Windows.Forms.LinkLabel linkLabelPidCtrl_4;
		private System.Windows.Forms.LinkLabel linkLabelPidCtrl_2_3;
		private ParameterToolbox.ParameterValueComponent parameterValueComponentI2860_1;
		private ParameterToolbox.ParameterControl parameterControl_2601_2;
		private ParameterToolbox.ParameterValueComponent parameterValueComponentI2860_2;
		private ParameterToolbox.ParameterValueComponent parameterValueComponentI2860_3;
		private ParameterToolbox.ParameterValueComponent parameterValueComponentI2DB8_1;
		private ParameterToolbox.ParameterValueComponent parameterValueComponentI2DB8_2;
		private ParameterToolbox.ParameterValueComponent parameterValueComponentI2602_003;
		private System.Windows.Forms.Panel panelKeypadFullControl;
		private System.Windows.Forms.Label label1;
		private ParameterToolbox.ParameterControl parameterControlI2602_003;
		private ParameterToolbox.ParameterControl parameterControl_2602_003;
		private System.Windows.Forms.Panel panelMessageKeypadFullControl;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.PictureBox pictureBox3;
		private System.Windows.Forms.PictureBox pictureBoxLineVoltageSetup;
		private System.Windows.Forms.PictureBox pictureBoxStartStopSetup;
		private System.Windows.Forms.PictureBox pictureBoxSRampSetup;
		private System.Windows.Forms.PictureBox pictureBoxQickStopSetup;
		private System.Windows.Forms.PictureBox pictureBoxAccDecSetup;
		private System.Windows.Forms.PictureBox pictureBoxDualRatingSetup;
		private System.Windows.Forms.LinkLabel linkLabelDualRating;
		private System.Windows.Forms.PictureBox pictureBoxWarning2;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.PictureBox pictureBoxWarning1;
		private System.Windows.Forms.LinkLabel linkLabelMonitoringFunctions;
		private System.Windows.Forms.LinkLabel linkLabel2;
		private System.Windows.Forms.PictureBox pictureBoxMonitoringFunctions;
		private System.Windows.Forms.LinkLabel linkLabel1;
		private System.Windows.Forms.Panel panelDefCtrlSel_2824NotExist;
		private System.Windows.Forms.PictureBox pictureBoxWarning;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.PictureBox pictureBox5;
		private System.Windows.Forms.LinkLabel linkLabelFunctionIOSetupNotExist;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.PictureBox pictureBox0x2DB8Sub2Bit4;
		private ParameterToolbox.ParameterControl parameterControl0x282BSub1PanelNotExists;
		private ParameterToolbox.ParameterControl parameterControl0x2637Sub37PanelNotExists;
		private System.Windows.Forms.PictureBox pictureBox8;
		private System.Windows.Forms.Label label12;
		private ParameterToolbox.ParameterControl parameterControl_2860_2;
		private System.Windows.Forms.Label labelPidControl;
		private System.Windows.Forms.LinkLabel linkLabelPidCtrl_50;
		private System.Windows.Forms.LinkLabel linkLabelPidCtrl_31_38;
		private System.Windows.Forms.LinkLabel linkLabelPidCtrl_11_25;
	}
}
