using Lanrovel.Gui.ParameterToolbox;
using ZedGraph;

namespace LoadIdentificationAddIn.GUI
{
    partial class IdentificationControl
    {


        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IdentificationControl));
            this.IdentTabControl = new System.Windows.Forms.TabControl();
            this.PageSettings = new System.Windows.Forms.TabPage();
            this.AutosavePfad = new System.Windows.Forms.TextBox();
            this.AutosaveText = new System.Windows.Forms.Label();
            this.Versionslabel = new System.Windows.Forms.Label();
            this.btContinue = new System.Windows.Forms.Button();
            this.btSettingsDefault = new System.Windows.Forms.Button();
            this.grpStepSettings = new System.Windows.Forms.GroupBox();
            this.label11 = new System.Windows.Forms.Label();
            this.label72 = new System.Windows.Forms.Label();
            this.txtToleranceStep = new System.Windows.Forms.TextBox();
            this.label64 = new System.Windows.Forms.Label();
            this.txtSpeedStep2 = new System.Windows.Forms.TextBox();
            this.cbUnitStep = new System.Windows.Forms.ComboBox();
            this.btHelpSprung = new System.Windows.Forms.Button();
            this.lblEinheitSprung = new System.Windows.Forms.Label();
            this.txtSpeedStep1 = new System.Windows.Forms.TextBox();
            this.label21 = new System.Windows.Forms.Label();
            this.grpCurrentSettings = new System.Windows.Forms.GroupBox();
            this.Strecke_Trapez = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.cbUnitCurrent = new System.Windows.Forms.ComboBox();
            this.txtSpeedCurrent2 = new System.Windows.Forms.TextBox();
            this.btHelpStrom = new System.Windows.Forms.Button();
            this.lblEinheitTrapez = new System.Windows.Forms.Label();
            this.txtSpeedCurrent1 = new System.Windows.Forms.TextBox();
            this.label75 = new System.Windows.Forms.Label();
            this.grpInertiaSettings = new System.Windows.Forms.GroupBox();
            this.Strecke_Dreieck = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.txtSpeedInertia2 = new System.Windows.Forms.TextBox();
            this.cbUnitInertia = new System.Windows.Forms.ComboBox();
            this.btHelpMasse = new System.Windows.Forms.Button();
            this.lblEinheitDreieck = new System.Windows.Forms.Label();
            this.txtSpeedInertia1 = new System.Windows.Forms.TextBox();
            this.label80 = new System.Windows.Forms.Label();
            this.grpPRBSSettings = new System.Windows.Forms.GroupBox();
            this.checkBox_DC_Brake = new System.Windows.Forms.CheckBox();
            this.btHelpPRBS = new System.Windows.Forms.Button();
            this.label70 = new System.Windows.Forms.Label();
            this.txtPrbsAmplitude = new System.Windows.Forms.TextBox();
            this.label71 = new System.Windows.Forms.Label();
            this.label74 = new System.Windows.Forms.Label();
            this.Controli750 = new LoadIdentificationAddIn.GUI.IdentificationControli750();
            this.Controli900 = new LoadIdentificationAddIn.GUI.IdentificationControli900();
            this.Controli700 = new LoadIdentificationAddIn.GUI.IdentificationControli700();
            this.Control8400 = new LoadIdentificationAddIn.GUI.IdentificationControl8400();
            this.Control9400 = new LoadIdentificationAddIn.GUI.IdentificationControl9400();
            this.PageMain = new System.Windows.Forms.TabPage();
            this.grpControlQuality = new System.Windows.Forms.GroupBox();
            this.lblSettlingTimeNew = new System.Windows.Forms.Label();
            this.lblRiseTimeNew = new System.Windows.Forms.Label();
            this.lblSettlingTimeOld = new System.Windows.Forms.Label();
            this.lblRiseTimeOld = new System.Windows.Forms.Label();
            this.lblOvershootNew = new System.Windows.Forms.Label();
            this.lblOvershootOld = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.grpIdentControl = new System.Windows.Forms.GroupBox();
            this.checkBoxFolders = new System.Windows.Forms.CheckBox();
            this.btReset = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.auswahlAchseA = new System.Windows.Forms.RadioButton();
            this.auswahlAchseB = new System.Windows.Forms.RadioButton();
            this.radioBtnDo_LowMFE = new System.Windows.Forms.RadioButton();
            this.radioBtnDo_MFE = new System.Windows.Forms.RadioButton();
            this.radioBtnDo_PRBS = new System.Windows.Forms.RadioButton();
            this.checkBoxAutoSave = new System.Windows.Forms.CheckBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.PdoCheckBox = new System.Windows.Forms.CheckBox();
            this.panelRKausmessen = new System.Windows.Forms.Panel();
            this.radioBtnRa_LowMFE = new System.Windows.Forms.RadioButton();
            this.radioBtnRa_MFE = new System.Windows.Forms.RadioButton();
            this.radioBtnRa_PRBS = new System.Windows.Forms.RadioButton();
            this.pbDonePrbs_Current = new System.Windows.Forms.PictureBox();
            this.checkRA_Current = new System.Windows.Forms.CheckBox();
            this.pbDonePrbs_Position = new System.Windows.Forms.PictureBox();
            this.pbDonePrbs_Speed = new System.Windows.Forms.PictureBox();
            this.checkRA_Position = new System.Windows.Forms.CheckBox();
            this.checkRA_Speed = new System.Windows.Forms.CheckBox();
            this.checkDoStage_RA_ausmessen = new System.Windows.Forms.CheckBox();
            this.checkDoStage_CurrentController = new System.Windows.Forms.CheckBox();
            this.lblActiveStage = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.pBarStage = new System.Windows.Forms.ProgressBar();
            this.pbDoneCurrent = new System.Windows.Forms.PictureBox();
            this.pbDoneInertia = new System.Windows.Forms.PictureBox();
            this.pbDoneCurrentController = new System.Windows.Forms.PictureBox();
            this.pbDonePrbs = new System.Windows.Forms.PictureBox();
            this.panelStepResponse = new System.Windows.Forms.Panel();
            this.pbDoneStepNew = new System.Windows.Forms.PictureBox();
            this.pbDoneStepOld = new System.Windows.Forms.PictureBox();
            this.checkStepSettingsNew = new System.Windows.Forms.CheckBox();
            this.checkStepSettingsOld = new System.Windows.Forms.CheckBox();
            this.checkDoStage_StepResponse = new System.Windows.Forms.CheckBox();
            this.checkDoStage_Current = new System.Windows.Forms.CheckBox();
            this.checkDoStage_Inertia = new System.Windows.Forms.CheckBox();
            this.checkDoStage_PRBS = new System.Windows.Forms.CheckBox();
            this.btIdentAbort = new System.Windows.Forms.Button();
            this.btIdentStart = new System.Windows.Forms.Button();
            this.grpManJog = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.trackManJogSpeed = new System.Windows.Forms.TrackBar();
            this.btManJogPos = new System.Windows.Forms.Button();
            this.btManJogSetRef = new System.Windows.Forms.Button();
            this.btManJogNeg = new System.Windows.Forms.Button();
            this.btManJogStop = new System.Windows.Forms.Button();
            this.Results9400 = new LoadIdentificationAddIn.GUI.ResultsControl9400();
            this.Resultsi700 = new LoadIdentificationAddIn.GUI.ResultsControli700();
            this.Results8400 = new LoadIdentificationAddIn.GUI.ResultsControl8400();
            this.Resultsi900 = new LoadIdentificationAddIn.GUI.ResultsControli900();
            this.Resultsi750 = new LoadIdentificationAddIn.GUI.ResultsControli750();
            this.PageBodeChart = new System.Windows.Forms.TabPage();
            this.cBBodeHide11 = new System.Windows.Forms.CheckBox();
            this.fitChooseSTR = new System.Windows.Forms.RadioButton();
            this.fitChooseKA = new System.Windows.Forms.RadioButton();
            this.fitChooseDMS = new System.Windows.Forms.RadioButton();
            this.fitChooseZMS = new System.Windows.Forms.RadioButton();
            this.fitChooseEMS = new System.Windows.Forms.RadioButton();
            this.label8 = new System.Windows.Forms.Label();
            this.btnBodeFit = new System.Windows.Forms.Button();
            this.BP_NextFill1 = new System.Windows.Forms.Label();
            this.BP_NextFill2 = new System.Windows.Forms.Label();
            this.BP_NextFill3 = new System.Windows.Forms.Label();
            this.BP_NextFill4 = new System.Windows.Forms.Label();
            this.BP_NextFill5 = new System.Windows.Forms.Label();
            this.BP_NextFill6 = new System.Windows.Forms.Label();
            this.BP_NextFill7 = new System.Windows.Forms.Label();
            this.BP_NextFill8 = new System.Windows.Forms.Label();
            this.BP_NextFill9 = new System.Windows.Forms.Label();
            this.BP_NextFill10 = new System.Windows.Forms.Label();
            this.btnBodeHelp = new System.Windows.Forms.Button();
            this.cBBodeHide10 = new System.Windows.Forms.CheckBox();
            this.cBBodeHide9 = new System.Windows.Forms.CheckBox();
            this.cBBodeHide8 = new System.Windows.Forms.CheckBox();
            this.cBBodeHide7 = new System.Windows.Forms.CheckBox();
            this.cBBodeHide6 = new System.Windows.Forms.CheckBox();
            this.cBBodeHide5 = new System.Windows.Forms.CheckBox();
            this.cBBodeHide4 = new System.Windows.Forms.CheckBox();
            this.cBBodeHide3 = new System.Windows.Forms.CheckBox();
            this.cBBodeHide2 = new System.Windows.Forms.CheckBox();
            this.cBBodeHide1 = new System.Windows.Forms.CheckBox();
            this.btnBodeLoad = new System.Windows.Forms.Button();
            this.btnBodeSave = new System.Windows.Forms.Button();
            this.lblBodeGraph = new System.Windows.Forms.Label();
            this.btnBodeDel = new System.Windows.Forms.Button();
            this.txtBode = new System.Windows.Forms.TextBox();
            this.btnBodeDelAll = new System.Windows.Forms.Button();
            this.chartBode = new ZedGraph.ZedGraphControl();
            this.pictureBox6 = new System.Windows.Forms.PictureBox();
            this.pictureBox5 = new System.Windows.Forms.PictureBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.PageBodeDrzTrq = new System.Windows.Forms.TabPage();
            this.radioSelBode10 = new System.Windows.Forms.RadioButton();
            this.radioSelBode9 = new System.Windows.Forms.RadioButton();
            this.radioSelBode8 = new System.Windows.Forms.RadioButton();
            this.radioSelBode7 = new System.Windows.Forms.RadioButton();
            this.radioSelBode6 = new System.Windows.Forms.RadioButton();
            this.radioSelBode5 = new System.Windows.Forms.RadioButton();
            this.radioSelBode4 = new System.Windows.Forms.RadioButton();
            this.radioSelBode3 = new System.Windows.Forms.RadioButton();
            this.radioSelBode2 = new System.Windows.Forms.RadioButton();
            this.radioSelBode1 = new System.Windows.Forms.RadioButton();
            this.cBBodeDrzPartHide5 = new System.Windows.Forms.CheckBox();
            this.cBBodeDrzPartHide4 = new System.Windows.Forms.CheckBox();
            this.cBBodeDrzPartHide3 = new System.Windows.Forms.CheckBox();
            this.cBBodeDrzPartHide2 = new System.Windows.Forms.CheckBox();
            this.cBBodeDrzPartHide1 = new System.Windows.Forms.CheckBox();
            this.btnBodeDrzDel = new System.Windows.Forms.Button();
            this.chartBodeDrz = new ZedGraph.ZedGraphControl();
            this.PageFrictionChart = new System.Windows.Forms.TabPage();
            this.RK_NextFill1 = new System.Windows.Forms.Label();
            this.RK_NextFill2 = new System.Windows.Forms.Label();
            this.RK_NextFill3 = new System.Windows.Forms.Label();
            this.RK_NextFill4 = new System.Windows.Forms.Label();
            this.RK_NextFill5 = new System.Windows.Forms.Label();
            this.RK_NextFill6 = new System.Windows.Forms.Label();
            this.RK_NextFill7 = new System.Windows.Forms.Label();
            this.RK_NextFill8 = new System.Windows.Forms.Label();
            this.RK_NextFill9 = new System.Windows.Forms.Label();
            this.RK_NextFill10 = new System.Windows.Forms.Label();
            this.btnFrictionHideAll = new System.Windows.Forms.Button();
            this.cBFrictionHide10 = new System.Windows.Forms.CheckBox();
            this.cBFrictionHide9 = new System.Windows.Forms.CheckBox();
            this.cBFrictionHide8 = new System.Windows.Forms.CheckBox();
            this.cBFrictionHide7 = new System.Windows.Forms.CheckBox();
            this.cBFrictionHide6 = new System.Windows.Forms.CheckBox();
            this.cBFrictionHide5 = new System.Windows.Forms.CheckBox();
            this.cBFrictionHide4 = new System.Windows.Forms.CheckBox();
            this.cBFrictionHide3 = new System.Windows.Forms.CheckBox();
            this.cBFrictionHide2 = new System.Windows.Forms.CheckBox();
            this.cBFrictionHide1 = new System.Windows.Forms.CheckBox();
            this.btnFrictionShow = new System.Windows.Forms.Button();
            this.btnFrictionDelAll = new System.Windows.Forms.Button();
            this.lblFrictionSmooth = new System.Windows.Forms.Label();
            this.lblFrictionGraph = new System.Windows.Forms.Label();
            this.btnFrictionSave = new System.Windows.Forms.Button();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.tBarFriction = new System.Windows.Forms.TrackBar();
            this.chartFriction = new ZedGraph.ZedGraphControl();
            this.PageMotorTorqueChart = new System.Windows.Forms.TabPage();
            this.cBFrictionTorqueHide10 = new System.Windows.Forms.CheckBox();
            this.cBFrictionTorqueHide9 = new System.Windows.Forms.CheckBox();
            this.cBFrictionTorqueHide8 = new System.Windows.Forms.CheckBox();
            this.cBFrictionTorqueHide7 = new System.Windows.Forms.CheckBox();
            this.cBFrictionTorqueHide6 = new System.Windows.Forms.CheckBox();
            this.cBFrictionTorqueHide5 = new System.Windows.Forms.CheckBox();
            this.cBFrictionTorqueHide4 = new System.Windows.Forms.CheckBox();
            this.cBFrictionTorqueHide3 = new System.Windows.Forms.CheckBox();
            this.cBFrictionTorqueHide2 = new System.Windows.Forms.CheckBox();
            this.cBFrictionTorqueHide1 = new System.Windows.Forms.CheckBox();
            this.btnTorqueDelAll = new System.Windows.Forms.Button();
            this.lblTorqueSmooth = new System.Windows.Forms.Label();
            this.tBarTorque = new System.Windows.Forms.TrackBar();
            this.chartMotorTorque = new ZedGraph.ZedGraphControl();
            this.PageMotorSpeedChart = new System.Windows.Forms.TabPage();
            this.cBFrictionSpeedHide10 = new System.Windows.Forms.CheckBox();
            this.cBFrictionSpeedHide9 = new System.Windows.Forms.CheckBox();
            this.cBFrictionSpeedHide8 = new System.Windows.Forms.CheckBox();
            this.cBFrictionSpeedHide7 = new System.Windows.Forms.CheckBox();
            this.cBFrictionSpeedHide6 = new System.Windows.Forms.CheckBox();
            this.cBFrictionSpeedHide5 = new System.Windows.Forms.CheckBox();
            this.cBFrictionSpeedHide4 = new System.Windows.Forms.CheckBox();
            this.cBFrictionSpeedHide3 = new System.Windows.Forms.CheckBox();
            this.cBFrictionSpeedHide2 = new System.Windows.Forms.CheckBox();
            this.cBFrictionSpeedHide1 = new System.Windows.Forms.CheckBox();
            this.btnSpeedDelAll = new System.Windows.Forms.Button();
            this.lblSpeedSmooth = new System.Windows.Forms.Label();
            this.tBarSpeed = new System.Windows.Forms.TrackBar();
            this.chartMotorSpeed = new ZedGraph.ZedGraphControl();
            this.PageMotorCurrentFrequencyChart = new System.Windows.Forms.TabPage();
            this.SA_alsOrdnung = new System.Windows.Forms.RadioButton();
            this.SA_inHz = new System.Windows.Forms.RadioButton();
            this.SA_NextFill1 = new System.Windows.Forms.Label();
            this.SA_NextFill2 = new System.Windows.Forms.Label();
            this.SA_NextFill3 = new System.Windows.Forms.Label();
            this.SA_NextFill4 = new System.Windows.Forms.Label();
            this.SA_NextFill5 = new System.Windows.Forms.Label();
            this.SA_NextFill6 = new System.Windows.Forms.Label();
            this.SA_NextFill7 = new System.Windows.Forms.Label();
            this.SA_NextFill8 = new System.Windows.Forms.Label();
            this.SA_NextFill9 = new System.Windows.Forms.Label();
            this.SA_NextFill10 = new System.Windows.Forms.Label();
            this.btnSpectralHideAll = new System.Windows.Forms.Button();
            this.cBSpectralHide10 = new System.Windows.Forms.CheckBox();
            this.cBSpectralHide9 = new System.Windows.Forms.CheckBox();
            this.cBSpectralHide8 = new System.Windows.Forms.CheckBox();
            this.cBSpectralHide7 = new System.Windows.Forms.CheckBox();
            this.cBSpectralHide6 = new System.Windows.Forms.CheckBox();
            this.cBSpectralHide5 = new System.Windows.Forms.CheckBox();
            this.cBSpectralHide4 = new System.Windows.Forms.CheckBox();
            this.cBSpectralHide3 = new System.Windows.Forms.CheckBox();
            this.cBSpectralHide2 = new System.Windows.Forms.CheckBox();
            this.cBSpectralHide1 = new System.Windows.Forms.CheckBox();
            this.btnSpectralLoad = new System.Windows.Forms.Button();
            this.btnSpectralDelAll = new System.Windows.Forms.Button();
            this.label15 = new System.Windows.Forms.Label();
            this.btnSpectralSave = new System.Windows.Forms.Button();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.chartMotorCurrentFrequency = new ZedGraph.ZedGraphControl();
            this.PageMotorCurrentTimeChart = new System.Windows.Forms.TabPage();
            this.cBCurrentHide10 = new System.Windows.Forms.CheckBox();
            this.cBCurrentHide9 = new System.Windows.Forms.CheckBox();
            this.cBCurrentHide8 = new System.Windows.Forms.CheckBox();
            this.cBCurrentHide7 = new System.Windows.Forms.CheckBox();
            this.cBCurrentHide6 = new System.Windows.Forms.CheckBox();
            this.cBCurrentHide5 = new System.Windows.Forms.CheckBox();
            this.cBCurrentHide4 = new System.Windows.Forms.CheckBox();
            this.cBCurrentHide3 = new System.Windows.Forms.CheckBox();
            this.cBCurrentHide2 = new System.Windows.Forms.CheckBox();
            this.cBCurrentHide1 = new System.Windows.Forms.CheckBox();
            this.btnCurrentHideAll = new System.Windows.Forms.Button();
            this.lblCurrentSmooth = new System.Windows.Forms.Label();
            this.tBarCurrentTime = new System.Windows.Forms.TrackBar();
            this.chartMotorCurrentTime = new ZedGraph.ZedGraphControl();
            this.PageStepSpeedChart = new System.Windows.Forms.TabPage();
            this.SP_NextFill1 = new System.Windows.Forms.Label();
            this.SP_NextFill2 = new System.Windows.Forms.Label();
            this.SP_NextFill3 = new System.Windows.Forms.Label();
            this.SP_NextFill4 = new System.Windows.Forms.Label();
            this.SP_NextFill5 = new System.Windows.Forms.Label();
            this.SP_NextFill6 = new System.Windows.Forms.Label();
            this.SP_NextFill7 = new System.Windows.Forms.Label();
            this.SP_NextFill8 = new System.Windows.Forms.Label();
            this.SP_NextFill9 = new System.Windows.Forms.Label();
            this.SP_NextFill10 = new System.Windows.Forms.Label();
            this.btnStepHideAll = new System.Windows.Forms.Button();
            this.cBSpeedStepHide10 = new System.Windows.Forms.CheckBox();
            this.cBSpeedStepHide9 = new System.Windows.Forms.CheckBox();
            this.cBSpeedStepHide8 = new System.Windows.Forms.CheckBox();
            this.cBSpeedStepHide7 = new System.Windows.Forms.CheckBox();
            this.cBSpeedStepHide6 = new System.Windows.Forms.CheckBox();
            this.cBSpeedStepHide5 = new System.Windows.Forms.CheckBox();
            this.cBSpeedStepHide4 = new System.Windows.Forms.CheckBox();
            this.cBSpeedStepHide3 = new System.Windows.Forms.CheckBox();
            this.cBSpeedStepHide2 = new System.Windows.Forms.CheckBox();
            this.cBSpeedStepHide1 = new System.Windows.Forms.CheckBox();
            this.btnStepLoad = new System.Windows.Forms.Button();
            this.btnStepDelAll = new System.Windows.Forms.Button();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.btnStepSave = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.tBarStep = new System.Windows.Forms.TrackBar();
            this.chartMotorSpeedTime = new ZedGraph.ZedGraphControl();
            this.parameterMonitor = new ParameterMonitorComponent(this.components);
            this.BodePlot_toolTip01 = new System.Windows.Forms.ToolTip(this.components);
            this.BodePlot_toolTip02 = new System.Windows.Forms.ToolTip(this.components);
            this.BodePlot_toolTip03 = new System.Windows.Forms.ToolTip(this.components);
            this.BodePlot_toolTip04 = new System.Windows.Forms.ToolTip(this.components);
            this.BodePlot_toolTip05 = new System.Windows.Forms.ToolTip(this.components);
            this.BodePlot_toolTip06 = new System.Windows.Forms.ToolTip(this.components);
            this.BodePlot_toolTip07 = new System.Windows.Forms.ToolTip(this.components);
            this.BodePlot_toolTip08 = new System.Windows.Forms.ToolTip(this.components);
            this.BodePlot_toolTip09 = new System.Windows.Forms.ToolTip(this.components);
            this.BodePlot_toolTip10 = new System.Windows.Forms.ToolTip(this.components);
            this.BodePlot_toolTip11 = new System.Windows.Forms.ToolTip(this.components);
            this.Reibung_toolTip01 = new System.Windows.Forms.ToolTip(this.components);
            this.Reibung_toolTip02 = new System.Windows.Forms.ToolTip(this.components);
            this.Reibung_toolTip03 = new System.Windows.Forms.ToolTip(this.components);
            this.Reibung_toolTip04 = new System.Windows.Forms.ToolTip(this.components);
            this.Reibung_toolTip05 = new System.Windows.Forms.ToolTip(this.components);
            this.Reibung_toolTip07 = new System.Windows.Forms.ToolTip(this.components);
            this.Reibung_toolTip08 = new System.Windows.Forms.ToolTip(this.components);
            this.Reibung_toolTip09 = new System.Windows.Forms.ToolTip(this.components);
            this.Reibung_toolTip10 = new System.Windows.Forms.ToolTip(this.components);
            this.Reibung_toolTip06 = new System.Windows.Forms.ToolTip(this.components);
            this.Spectral_toolTip01 = new System.Windows.Forms.ToolTip(this.components);
            this.Spectral_toolTip02 = new System.Windows.Forms.ToolTip(this.components);
            this.Spectral_toolTip03 = new System.Windows.Forms.ToolTip(this.components);
            this.Spectral_toolTip04 = new System.Windows.Forms.ToolTip(this.components);
            this.Spectral_toolTip05 = new System.Windows.Forms.ToolTip(this.components);
            this.Spectral_toolTip06 = new System.Windows.Forms.ToolTip(this.components);
            this.Spectral_toolTip07 = new System.Windows.Forms.ToolTip(this.components);
            this.Spectral_toolTip08 = new System.Windows.Forms.ToolTip(this.components);
            this.Spectral_toolTip09 = new System.Windows.Forms.ToolTip(this.components);
            this.Spectral_toolTip10 = new System.Windows.Forms.ToolTip(this.components);
            this.Step_toolTip01 = new System.Windows.Forms.ToolTip(this.components);
            this.Step_toolTip02 = new System.Windows.Forms.ToolTip(this.components);
            this.Step_toolTip03 = new System.Windows.Forms.ToolTip(this.components);
            this.Step_toolTip04 = new System.Windows.Forms.ToolTip(this.components);
            this.Step_toolTip05 = new System.Windows.Forms.ToolTip(this.components);
            this.Step_toolTip06 = new System.Windows.Forms.ToolTip(this.components);
            this.Step_toolTip07 = new System.Windows.Forms.ToolTip(this.components);
            this.Step_toolTip08 = new System.Windows.Forms.ToolTip(this.components);
            this.Step_toolTip09 = new System.Windows.Forms.ToolTip(this.components);
            this.Step_toolTip10 = new System.Windows.Forms.ToolTip(this.components);
            this.Reset_toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.IdentTabControl.SuspendLayout();
            this.PageSettings.SuspendLayout();
            this.grpStepSettings.SuspendLayout();
            this.grpCurrentSettings.SuspendLayout();
            this.grpInertiaSettings.SuspendLayout();
            this.grpPRBSSettings.SuspendLayout();
            this.PageMain.SuspendLayout();
            this.grpControlQuality.SuspendLayout();
            this.grpIdentControl.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panelRKausmessen.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbDonePrbs_Current)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDonePrbs_Position)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDonePrbs_Speed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDoneCurrent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDoneInertia)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDoneCurrentController)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDonePrbs)).BeginInit();
            this.panelStepResponse.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbDoneStepNew)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDoneStepOld)).BeginInit();
            this.grpManJog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackManJogSpeed)).BeginInit();
            this.PageBodeChart.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.PageBodeDrzTrq.SuspendLayout();
            this.PageFrictionChart.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tBarFriction)).BeginInit();
            this.PageMotorTorqueChart.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tBarTorque)).BeginInit();
            this.PageMotorSpeedChart.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tBarSpeed)).BeginInit();
            this.PageMotorCurrentFrequencyChart.SuspendLayout();
            this.PageMotorCurrentTimeChart.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tBarCurrentTime)).BeginInit();
            this.PageStepSpeedChart.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tBarStep)).BeginInit();
            this.SuspendLayout();
            // 
            // IdentTabControl
            // 
            this.IdentTabControl.Controls.Add(this.PageSettings);
            this.IdentTabControl.Controls.Add(this.PageMain);
            this.IdentTabControl.Controls.Add(this.PageBodeChart);
            this.IdentTabControl.Controls.Add(this.PageBodeDrzTrq);
            this.IdentTabControl.Controls.Add(this.PageFrictionChart);
            this.IdentTabControl.Controls.Add(this.PageMotorTorqueChart);
            this.IdentTabControl.Controls.Add(this.PageMotorSpeedChart);
            this.IdentTabControl.Controls.Add(this.PageMotorCurrentFrequencyChart);
            this.IdentTabControl.Controls.Add(this.PageMotorCurrentTimeChart);
            this.IdentTabControl.Controls.Add(this.PageStepSpeedChart);
            resources.ApplyResources(this.IdentTabControl, "IdentTabControl");
            this.IdentTabControl.Name = "IdentTabControl";
            this.IdentTabControl.SelectedIndex = 0;
            this.IdentTabControl.Click += new System.EventHandler(this.IdentTabControl_Click);
            // 
            // PageSettings
            // 
            this.PageSettings.BackColor = System.Drawing.SystemColors.Control;
            this.PageSettings.Controls.Add(this.AutosavePfad);
            this.PageSettings.Controls.Add(this.AutosaveText);
            this.PageSettings.Controls.Add(this.Versionslabel);
            this.PageSettings.Controls.Add(this.btContinue);
            this.PageSettings.Controls.Add(this.btSettingsDefault);
            this.PageSettings.Controls.Add(this.grpStepSettings);
            this.PageSettings.Controls.Add(this.grpCurrentSettings);
            this.PageSettings.Controls.Add(this.grpInertiaSettings);
            this.PageSettings.Controls.Add(this.grpPRBSSettings);
            this.PageSettings.Controls.Add(this.Controli750);
            this.PageSettings.Controls.Add(this.Controli900);
            this.PageSettings.Controls.Add(this.Controli700);
            this.PageSettings.Controls.Add(this.Control8400);
            this.PageSettings.Controls.Add(this.Control9400);
            resources.ApplyResources(this.PageSettings, "PageSettings");
            this.PageSettings.Name = "PageSettings";
            // 
            // AutosavePfad
            // 
            resources.ApplyResources(this.AutosavePfad, "AutosavePfad");
            this.AutosavePfad.Name = "AutosavePfad";
            this.AutosavePfad.TextChanged += new System.EventHandler(this.AutosavePfad_TextChanged);
            // 
            // AutosaveText
            // 
            resources.ApplyResources(this.AutosaveText, "AutosaveText");
            this.AutosaveText.Name = "AutosaveText";
            // 
            // Versionslabel
            // 
            resources.ApplyResources(this.Versionslabel, "Versionslabel");
            this.Versionslabel.Name = "Versionslabel";
            // 
            // btContinue
            // 
            this.btContinue.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.btContinue, "btContinue");
            this.btContinue.Name = "btContinue";
            this.btContinue.UseVisualStyleBackColor = false;
            this.btContinue.Click += new System.EventHandler(this.btContinue_Click);
            // 
            // btSettingsDefault
            // 
            this.btSettingsDefault.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.btSettingsDefault, "btSettingsDefault");
            this.btSettingsDefault.Name = "btSettingsDefault";
            this.btSettingsDefault.UseVisualStyleBackColor = false;
            this.btSettingsDefault.Click += new System.EventHandler(this.btSettingsDefault_Click);
            // 
            // grpStepSettings
            // 
            this.grpStepSettings.Controls.Add(this.label11);
            this.grpStepSettings.Controls.Add(this.label72);
            this.grpStepSettings.Controls.Add(this.txtToleranceStep);
            this.grpStepSettings.Controls.Add(this.label64);
            this.grpStepSettings.Controls.Add(this.txtSpeedStep2);
            this.grpStepSettings.Controls.Add(this.cbUnitStep);
            this.grpStepSettings.Controls.Add(this.btHelpSprung);
            this.grpStepSettings.Controls.Add(this.lblEinheitSprung);
            this.grpStepSettings.Controls.Add(this.txtSpeedStep1);
            this.grpStepSettings.Controls.Add(this.label21);
            resources.ApplyResources(this.grpStepSettings, "grpStepSettings");
            this.grpStepSettings.Name = "grpStepSettings";
            this.grpStepSettings.TabStop = false;
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // label72
            // 
            resources.ApplyResources(this.label72, "label72");
            this.label72.Name = "label72";
            // 
            // txtToleranceStep
            // 
            resources.ApplyResources(this.txtToleranceStep, "txtToleranceStep");
            this.txtToleranceStep.Name = "txtToleranceStep";
            this.txtToleranceStep.TextChanged += new System.EventHandler(this.txtToleranceStep_TextChanged);
            // 
            // label64
            // 
            resources.ApplyResources(this.label64, "label64");
            this.label64.Name = "label64";
            // 
            // txtSpeedStep2
            // 
            resources.ApplyResources(this.txtSpeedStep2, "txtSpeedStep2");
            this.txtSpeedStep2.Name = "txtSpeedStep2";
            this.txtSpeedStep2.TextChanged += new System.EventHandler(this.txtSpeedStep2_TextChanged_1);
            // 
            // cbUnitStep
            // 
            this.cbUnitStep.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbUnitStep.FormattingEnabled = true;
            this.cbUnitStep.Items.AddRange(new object[] {
            resources.GetString("cbUnitStep.Items"),
            resources.GetString("cbUnitStep.Items1")});
            resources.ApplyResources(this.cbUnitStep, "cbUnitStep");
            this.cbUnitStep.Name = "cbUnitStep";
            this.cbUnitStep.SelectedIndexChanged += new System.EventHandler(this.cbUnitStep_SelectedIndexChanged);
            // 
            // btHelpSprung
            // 
            resources.ApplyResources(this.btHelpSprung, "btHelpSprung");
            this.btHelpSprung.Name = "btHelpSprung";
            this.btHelpSprung.UseVisualStyleBackColor = true;
            this.btHelpSprung.Click += new System.EventHandler(this.btHelpSprung_Click);
            // 
            // lblEinheitSprung
            // 
            resources.ApplyResources(this.lblEinheitSprung, "lblEinheitSprung");
            this.lblEinheitSprung.Name = "lblEinheitSprung";
            // 
            // txtSpeedStep1
            // 
            resources.ApplyResources(this.txtSpeedStep1, "txtSpeedStep1");
            this.txtSpeedStep1.Name = "txtSpeedStep1";
            this.txtSpeedStep1.TextChanged += new System.EventHandler(this.txtSpeedStep1_TextChanged);
            // 
            // label21
            // 
            resources.ApplyResources(this.label21, "label21");
            this.label21.Name = "label21";
            // 
            // grpCurrentSettings
            // 
            this.grpCurrentSettings.Controls.Add(this.Strecke_Trapez);
            this.grpCurrentSettings.Controls.Add(this.label14);
            this.grpCurrentSettings.Controls.Add(this.label10);
            this.grpCurrentSettings.Controls.Add(this.cbUnitCurrent);
            this.grpCurrentSettings.Controls.Add(this.txtSpeedCurrent2);
            this.grpCurrentSettings.Controls.Add(this.btHelpStrom);
            this.grpCurrentSettings.Controls.Add(this.lblEinheitTrapez);
            this.grpCurrentSettings.Controls.Add(this.txtSpeedCurrent1);
            this.grpCurrentSettings.Controls.Add(this.label75);
            resources.ApplyResources(this.grpCurrentSettings, "grpCurrentSettings");
            this.grpCurrentSettings.Name = "grpCurrentSettings";
            this.grpCurrentSettings.TabStop = false;
            // 
            // Strecke_Trapez
            // 
            resources.ApplyResources(this.Strecke_Trapez, "Strecke_Trapez");
            this.Strecke_Trapez.Name = "Strecke_Trapez";
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // cbUnitCurrent
            // 
            this.cbUnitCurrent.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbUnitCurrent.FormattingEnabled = true;
            this.cbUnitCurrent.Items.AddRange(new object[] {
            resources.GetString("cbUnitCurrent.Items"),
            resources.GetString("cbUnitCurrent.Items1")});
            resources.ApplyResources(this.cbUnitCurrent, "cbUnitCurrent");
            this.cbUnitCurrent.Name = "cbUnitCurrent";
            this.cbUnitCurrent.SelectedIndexChanged += new System.EventHandler(this.cbUnitCurrent_SelectedIndexChanged);
            // 
            // txtSpeedCurrent2
            // 
            resources.ApplyResources(this.txtSpeedCurrent2, "txtSpeedCurrent2");
            this.txtSpeedCurrent2.Name = "txtSpeedCurrent2";
            this.txtSpeedCurrent2.TextChanged += new System.EventHandler(this.txtSpeedCurrent2_TextChanged);
            // 
            // btHelpStrom
            // 
            resources.ApplyResources(this.btHelpStrom, "btHelpStrom");
            this.btHelpStrom.Name = "btHelpStrom";
            this.btHelpStrom.UseVisualStyleBackColor = true;
            this.btHelpStrom.Click += new System.EventHandler(this.btHelpStrom_Click);
            // 
            // lblEinheitTrapez
            // 
            resources.ApplyResources(this.lblEinheitTrapez, "lblEinheitTrapez");
            this.lblEinheitTrapez.Name = "lblEinheitTrapez";
            // 
            // txtSpeedCurrent1
            // 
            resources.ApplyResources(this.txtSpeedCurrent1, "txtSpeedCurrent1");
            this.txtSpeedCurrent1.Name = "txtSpeedCurrent1";
            this.txtSpeedCurrent1.TextChanged += new System.EventHandler(this.txtSpeedCurrent1_TextChanged);
            // 
            // label75
            // 
            resources.ApplyResources(this.label75, "label75");
            this.label75.Name = "label75";
            // 
            // grpInertiaSettings
            // 
            this.grpInertiaSettings.Controls.Add(this.Strecke_Dreieck);
            this.grpInertiaSettings.Controls.Add(this.label16);
            this.grpInertiaSettings.Controls.Add(this.label9);
            this.grpInertiaSettings.Controls.Add(this.txtSpeedInertia2);
            this.grpInertiaSettings.Controls.Add(this.cbUnitInertia);
            this.grpInertiaSettings.Controls.Add(this.btHelpMasse);
            this.grpInertiaSettings.Controls.Add(this.lblEinheitDreieck);
            this.grpInertiaSettings.Controls.Add(this.txtSpeedInertia1);
            this.grpInertiaSettings.Controls.Add(this.label80);
            resources.ApplyResources(this.grpInertiaSettings, "grpInertiaSettings");
            this.grpInertiaSettings.Name = "grpInertiaSettings";
            this.grpInertiaSettings.TabStop = false;
            // 
            // Strecke_Dreieck
            // 
            resources.ApplyResources(this.Strecke_Dreieck, "Strecke_Dreieck");
            this.Strecke_Dreieck.Name = "Strecke_Dreieck";
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.Name = "label16";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // txtSpeedInertia2
            // 
            resources.ApplyResources(this.txtSpeedInertia2, "txtSpeedInertia2");
            this.txtSpeedInertia2.Name = "txtSpeedInertia2";
            this.txtSpeedInertia2.TextChanged += new System.EventHandler(this.txtSpeedInertia2_TextChanged);
            // 
            // cbUnitInertia
            // 
            this.cbUnitInertia.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbUnitInertia.FormattingEnabled = true;
            this.cbUnitInertia.Items.AddRange(new object[] {
            resources.GetString("cbUnitInertia.Items"),
            resources.GetString("cbUnitInertia.Items1")});
            resources.ApplyResources(this.cbUnitInertia, "cbUnitInertia");
            this.cbUnitInertia.Name = "cbUnitInertia";
            this.cbUnitInertia.SelectedIndexChanged += new System.EventHandler(this.cbUnitInertia_SelectedIndexChanged);
            // 
            // btHelpMasse
            // 
            resources.ApplyResources(this.btHelpMasse, "btHelpMasse");
            this.btHelpMasse.Name = "btHelpMasse";
            this.btHelpMasse.UseVisualStyleBackColor = true;
            this.btHelpMasse.Click += new System.EventHandler(this.btHelpMasse_Click);
            // 
            // lblEinheitDreieck
            // 
            resources.ApplyResources(this.lblEinheitDreieck, "lblEinheitDreieck");
            this.lblEinheitDreieck.Name = "lblEinheitDreieck";
            // 
            // txtSpeedInertia1
            // 
            resources.ApplyResources(this.txtSpeedInertia1, "txtSpeedInertia1");
            this.txtSpeedInertia1.Name = "txtSpeedInertia1";
            this.txtSpeedInertia1.TextChanged += new System.EventHandler(this.txtSpeedInertia1_TextChanged);
            // 
            // label80
            // 
            resources.ApplyResources(this.label80, "label80");
            this.label80.Name = "label80";
            // 
            // grpPRBSSettings
            // 
            this.grpPRBSSettings.Controls.Add(this.checkBox_DC_Brake);
            this.grpPRBSSettings.Controls.Add(this.btHelpPRBS);
            this.grpPRBSSettings.Controls.Add(this.label70);
            this.grpPRBSSettings.Controls.Add(this.txtPrbsAmplitude);
            this.grpPRBSSettings.Controls.Add(this.label71);
            this.grpPRBSSettings.Controls.Add(this.label74);
            resources.ApplyResources(this.grpPRBSSettings, "grpPRBSSettings");
            this.grpPRBSSettings.Name = "grpPRBSSettings";
            this.grpPRBSSettings.TabStop = false;
            // 
            // checkBox_DC_Brake
            // 
            resources.ApplyResources(this.checkBox_DC_Brake, "checkBox_DC_Brake");
            this.checkBox_DC_Brake.Checked = true;
            this.checkBox_DC_Brake.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox_DC_Brake.Name = "checkBox_DC_Brake";
            this.checkBox_DC_Brake.UseVisualStyleBackColor = true;
            // 
            // btHelpPRBS
            // 
            resources.ApplyResources(this.btHelpPRBS, "btHelpPRBS");
            this.btHelpPRBS.Name = "btHelpPRBS";
            this.btHelpPRBS.UseVisualStyleBackColor = true;
            this.btHelpPRBS.Click += new System.EventHandler(this.btHelpPRBS_Click);
            // 
            // label70
            // 
            resources.ApplyResources(this.label70, "label70");
            this.label70.Name = "label70";
            // 
            // txtPrbsAmplitude
            // 
            resources.ApplyResources(this.txtPrbsAmplitude, "txtPrbsAmplitude");
            this.txtPrbsAmplitude.Name = "txtPrbsAmplitude";
            this.txtPrbsAmplitude.TextChanged += new System.EventHandler(this.txtPrbsAmplitude_TextChanged);
            // 
            // label71
            // 
            resources.ApplyResources(this.label71, "label71");
            this.label71.Name = "label71";
            // 
            // label74
            // 
            resources.ApplyResources(this.label74, "label74");
            this.label74.Name = "label74";
            // 
            // Controli750
            // 
            resources.ApplyResources(this.Controli750, "Controli750");
            this.Controli750.Name = "Controli750";
            // 
            // Controli900
            // 
            resources.ApplyResources(this.Controli900, "Controli900");
            this.Controli900.Name = "Controli900";
            // 
            // Controli700
            // 
            resources.ApplyResources(this.Controli700, "Controli700");
            this.Controli700.Name = "Controli700";
            // 
            // Control8400
            // 
            resources.ApplyResources(this.Control8400, "Control8400");
            this.Control8400.Name = "Control8400";
            // 
            // Control9400
            // 
            resources.ApplyResources(this.Control9400, "Control9400");
            this.Control9400.Name = "Control9400";
            // 
            // PageMain
            // 
            this.PageMain.BackColor = System.Drawing.SystemColors.Control;
            this.PageMain.Controls.Add(this.grpControlQuality);
            this.PageMain.Controls.Add(this.grpIdentControl);
            this.PageMain.Controls.Add(this.grpManJog);
            this.PageMain.Controls.Add(this.Results9400);
            this.PageMain.Controls.Add(this.Resultsi700);
            this.PageMain.Controls.Add(this.Results8400);
            this.PageMain.Controls.Add(this.Resultsi900);
            this.PageMain.Controls.Add(this.Resultsi750);
            resources.ApplyResources(this.PageMain, "PageMain");
            this.PageMain.Name = "PageMain";
            // 
            // grpControlQuality
            // 
            this.grpControlQuality.Controls.Add(this.lblSettlingTimeNew);
            this.grpControlQuality.Controls.Add(this.lblRiseTimeNew);
            this.grpControlQuality.Controls.Add(this.lblSettlingTimeOld);
            this.grpControlQuality.Controls.Add(this.lblRiseTimeOld);
            this.grpControlQuality.Controls.Add(this.lblOvershootNew);
            this.grpControlQuality.Controls.Add(this.lblOvershootOld);
            this.grpControlQuality.Controls.Add(this.label4);
            this.grpControlQuality.Controls.Add(this.label3);
            this.grpControlQuality.Controls.Add(this.label6);
            this.grpControlQuality.Controls.Add(this.label5);
            this.grpControlQuality.Controls.Add(this.label2);
            resources.ApplyResources(this.grpControlQuality, "grpControlQuality");
            this.grpControlQuality.Name = "grpControlQuality";
            this.grpControlQuality.TabStop = false;
            // 
            // lblSettlingTimeNew
            // 
            resources.ApplyResources(this.lblSettlingTimeNew, "lblSettlingTimeNew");
            this.lblSettlingTimeNew.Name = "lblSettlingTimeNew";
            // 
            // lblRiseTimeNew
            // 
            resources.ApplyResources(this.lblRiseTimeNew, "lblRiseTimeNew");
            this.lblRiseTimeNew.Name = "lblRiseTimeNew";
            // 
            // lblSettlingTimeOld
            // 
            resources.ApplyResources(this.lblSettlingTimeOld, "lblSettlingTimeOld");
            this.lblSettlingTimeOld.Name = "lblSettlingTimeOld";
            // 
            // lblRiseTimeOld
            // 
            resources.ApplyResources(this.lblRiseTimeOld, "lblRiseTimeOld");
            this.lblRiseTimeOld.Name = "lblRiseTimeOld";
            // 
            // lblOvershootNew
            // 
            resources.ApplyResources(this.lblOvershootNew, "lblOvershootNew");
            this.lblOvershootNew.Name = "lblOvershootNew";
            // 
            // lblOvershootOld
            // 
            resources.ApplyResources(this.lblOvershootOld, "lblOvershootOld");
            this.lblOvershootOld.Name = "lblOvershootOld";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // grpIdentControl
            // 
            this.grpIdentControl.Controls.Add(this.checkBoxFolders);
            this.grpIdentControl.Controls.Add(this.btReset);
            this.grpIdentControl.Controls.Add(this.panel1);
            this.grpIdentControl.Controls.Add(this.radioBtnDo_LowMFE);
            this.grpIdentControl.Controls.Add(this.radioBtnDo_MFE);
            this.grpIdentControl.Controls.Add(this.radioBtnDo_PRBS);
            this.grpIdentControl.Controls.Add(this.checkBoxAutoSave);
            this.grpIdentControl.Controls.Add(this.pictureBox1);
            this.grpIdentControl.Controls.Add(this.PdoCheckBox);
            this.grpIdentControl.Controls.Add(this.panelRKausmessen);
            this.grpIdentControl.Controls.Add(this.checkDoStage_CurrentController);
            this.grpIdentControl.Controls.Add(this.lblActiveStage);
            this.grpIdentControl.Controls.Add(this.label7);
            this.grpIdentControl.Controls.Add(this.pBarStage);
            this.grpIdentControl.Controls.Add(this.pbDoneCurrent);
            this.grpIdentControl.Controls.Add(this.pbDoneInertia);
            this.grpIdentControl.Controls.Add(this.pbDoneCurrentController);
            this.grpIdentControl.Controls.Add(this.pbDonePrbs);
            this.grpIdentControl.Controls.Add(this.panelStepResponse);
            this.grpIdentControl.Controls.Add(this.checkDoStage_Current);
            this.grpIdentControl.Controls.Add(this.checkDoStage_Inertia);
            this.grpIdentControl.Controls.Add(this.checkDoStage_PRBS);
            this.grpIdentControl.Controls.Add(this.btIdentAbort);
            this.grpIdentControl.Controls.Add(this.btIdentStart);
            resources.ApplyResources(this.grpIdentControl, "grpIdentControl");
            this.grpIdentControl.Name = "grpIdentControl";
            this.grpIdentControl.TabStop = false;
            // 
            // checkBoxFolders
            // 
            resources.ApplyResources(this.checkBoxFolders, "checkBoxFolders");
            this.checkBoxFolders.Name = "checkBoxFolders";
            this.checkBoxFolders.UseVisualStyleBackColor = true;
            // 
            // btReset
            // 
            this.btReset.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.btReset, "btReset");
            this.btReset.Name = "btReset";
            this.btReset.UseVisualStyleBackColor = false;
            this.btReset.Click += new System.EventHandler(this.button1_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.auswahlAchseA);
            this.panel1.Controls.Add(this.auswahlAchseB);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // auswahlAchseA
            // 
            resources.ApplyResources(this.auswahlAchseA, "auswahlAchseA");
            this.auswahlAchseA.Checked = true;
            this.auswahlAchseA.Name = "auswahlAchseA";
            this.auswahlAchseA.TabStop = true;
            this.auswahlAchseA.UseVisualStyleBackColor = true;
            this.auswahlAchseA.CheckedChanged += new System.EventHandler(this.auswahlAchseA_CheckedChanged);
            // 
            // auswahlAchseB
            // 
            resources.ApplyResources(this.auswahlAchseB, "auswahlAchseB");
            this.auswahlAchseB.Name = "auswahlAchseB";
            this.auswahlAchseB.UseVisualStyleBackColor = true;
            this.auswahlAchseB.CheckedChanged += new System.EventHandler(this.auswahlAchseB_CheckedChanged);
            // 
            // radioBtnDo_LowMFE
            // 
            resources.ApplyResources(this.radioBtnDo_LowMFE, "radioBtnDo_LowMFE");
            this.radioBtnDo_LowMFE.Name = "radioBtnDo_LowMFE";
            this.radioBtnDo_LowMFE.UseVisualStyleBackColor = true;
            // 
            // radioBtnDo_MFE
            // 
            resources.ApplyResources(this.radioBtnDo_MFE, "radioBtnDo_MFE");
            this.radioBtnDo_MFE.Name = "radioBtnDo_MFE";
            this.radioBtnDo_MFE.UseVisualStyleBackColor = true;
            // 
            // radioBtnDo_PRBS
            // 
            resources.ApplyResources(this.radioBtnDo_PRBS, "radioBtnDo_PRBS");
            this.radioBtnDo_PRBS.Checked = true;
            this.radioBtnDo_PRBS.Name = "radioBtnDo_PRBS";
            this.radioBtnDo_PRBS.TabStop = true;
            this.radioBtnDo_PRBS.UseVisualStyleBackColor = true;
            // 
            // checkBoxAutoSave
            // 
            resources.ApplyResources(this.checkBoxAutoSave, "checkBoxAutoSave");
            this.checkBoxAutoSave.Name = "checkBoxAutoSave";
            this.checkBoxAutoSave.UseVisualStyleBackColor = true;
            this.checkBoxAutoSave.CheckedChanged += new System.EventHandler(this.checkBoxAutoSave_CheckedChanged);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.LightCoral;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // PdoCheckBox
            // 
            resources.ApplyResources(this.PdoCheckBox, "PdoCheckBox");
            this.PdoCheckBox.Name = "PdoCheckBox";
            this.PdoCheckBox.UseVisualStyleBackColor = true;
            this.PdoCheckBox.CheckedChanged += new System.EventHandler(this.PdoCheckBox_CheckedChanged);
            // 
            // panelRKausmessen
            // 
            this.panelRKausmessen.Controls.Add(this.radioBtnRa_LowMFE);
            this.panelRKausmessen.Controls.Add(this.radioBtnRa_MFE);
            this.panelRKausmessen.Controls.Add(this.radioBtnRa_PRBS);
            this.panelRKausmessen.Controls.Add(this.pbDonePrbs_Current);
            this.panelRKausmessen.Controls.Add(this.checkRA_Current);
            this.panelRKausmessen.Controls.Add(this.pbDonePrbs_Position);
            this.panelRKausmessen.Controls.Add(this.pbDonePrbs_Speed);
            this.panelRKausmessen.Controls.Add(this.checkRA_Position);
            this.panelRKausmessen.Controls.Add(this.checkRA_Speed);
            this.panelRKausmessen.Controls.Add(this.checkDoStage_RA_ausmessen);
            resources.ApplyResources(this.panelRKausmessen, "panelRKausmessen");
            this.panelRKausmessen.Name = "panelRKausmessen";
            // 
            // radioBtnRa_LowMFE
            // 
            resources.ApplyResources(this.radioBtnRa_LowMFE, "radioBtnRa_LowMFE");
            this.radioBtnRa_LowMFE.Name = "radioBtnRa_LowMFE";
            this.radioBtnRa_LowMFE.TabStop = true;
            this.radioBtnRa_LowMFE.UseVisualStyleBackColor = true;
            // 
            // radioBtnRa_MFE
            // 
            resources.ApplyResources(this.radioBtnRa_MFE, "radioBtnRa_MFE");
            this.radioBtnRa_MFE.Name = "radioBtnRa_MFE";
            this.radioBtnRa_MFE.TabStop = true;
            this.radioBtnRa_MFE.UseVisualStyleBackColor = true;
            // 
            // radioBtnRa_PRBS
            // 
            resources.ApplyResources(this.radioBtnRa_PRBS, "radioBtnRa_PRBS");
            this.radioBtnRa_PRBS.Checked = true;
            this.radioBtnRa_PRBS.Name = "radioBtnRa_PRBS";
            this.radioBtnRa_PRBS.TabStop = true;
            this.radioBtnRa_PRBS.UseVisualStyleBackColor = true;
            // 
            // pbDonePrbs_Current
            // 
            this.pbDonePrbs_Current.BackColor = System.Drawing.Color.LightCoral;
            resources.ApplyResources(this.pbDonePrbs_Current, "pbDonePrbs_Current");
            this.pbDonePrbs_Current.Name = "pbDonePrbs_Current";
            this.pbDonePrbs_Current.TabStop = false;
            // 
            // checkRA_Current
            // 
            resources.ApplyResources(this.checkRA_Current, "checkRA_Current");
            this.checkRA_Current.Name = "checkRA_Current";
            this.checkRA_Current.UseVisualStyleBackColor = true;
            this.checkRA_Current.CheckedChanged += new System.EventHandler(this.checkRA_Current_CheckedChanged);
            // 
            // pbDonePrbs_Position
            // 
            this.pbDonePrbs_Position.BackColor = System.Drawing.Color.LightCoral;
            resources.ApplyResources(this.pbDonePrbs_Position, "pbDonePrbs_Position");
            this.pbDonePrbs_Position.Name = "pbDonePrbs_Position";
            this.pbDonePrbs_Position.TabStop = false;
            // 
            // pbDonePrbs_Speed
            // 
            this.pbDonePrbs_Speed.BackColor = System.Drawing.Color.LightCoral;
            resources.ApplyResources(this.pbDonePrbs_Speed, "pbDonePrbs_Speed");
            this.pbDonePrbs_Speed.Name = "pbDonePrbs_Speed";
            this.pbDonePrbs_Speed.TabStop = false;
            // 
            // checkRA_Position
            // 
            resources.ApplyResources(this.checkRA_Position, "checkRA_Position");
            this.checkRA_Position.Name = "checkRA_Position";
            this.checkRA_Position.UseVisualStyleBackColor = true;
            this.checkRA_Position.CheckedChanged += new System.EventHandler(this.checkRA_Position_CheckedChanged);
            // 
            // checkRA_Speed
            // 
            resources.ApplyResources(this.checkRA_Speed, "checkRA_Speed");
            this.checkRA_Speed.Name = "checkRA_Speed";
            this.checkRA_Speed.UseVisualStyleBackColor = true;
            this.checkRA_Speed.CheckedChanged += new System.EventHandler(this.checkRA_Speed_CheckedChanged);
            // 
            // checkDoStage_RA_ausmessen
            // 
            resources.ApplyResources(this.checkDoStage_RA_ausmessen, "checkDoStage_RA_ausmessen");
            this.checkDoStage_RA_ausmessen.Name = "checkDoStage_RA_ausmessen";
            this.checkDoStage_RA_ausmessen.UseVisualStyleBackColor = true;
            this.checkDoStage_RA_ausmessen.CheckedChanged += new System.EventHandler(this.checkBox3_CheckedChanged);
            // 
            // checkDoStage_CurrentController
            // 
            resources.ApplyResources(this.checkDoStage_CurrentController, "checkDoStage_CurrentController");
            this.checkDoStage_CurrentController.Name = "checkDoStage_CurrentController";
            this.checkDoStage_CurrentController.UseVisualStyleBackColor = true;
            // 
            // lblActiveStage
            // 
            resources.ApplyResources(this.lblActiveStage, "lblActiveStage");
            this.lblActiveStage.Name = "lblActiveStage";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // pBarStage
            // 
            resources.ApplyResources(this.pBarStage, "pBarStage");
            this.pBarStage.Name = "pBarStage";
            this.pBarStage.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            // 
            // pbDoneCurrent
            // 
            this.pbDoneCurrent.BackColor = System.Drawing.Color.LightCoral;
            resources.ApplyResources(this.pbDoneCurrent, "pbDoneCurrent");
            this.pbDoneCurrent.Name = "pbDoneCurrent";
            this.pbDoneCurrent.TabStop = false;
            // 
            // pbDoneInertia
            // 
            this.pbDoneInertia.BackColor = System.Drawing.Color.LightCoral;
            resources.ApplyResources(this.pbDoneInertia, "pbDoneInertia");
            this.pbDoneInertia.Name = "pbDoneInertia";
            this.pbDoneInertia.TabStop = false;
            // 
            // pbDoneCurrentController
            // 
            this.pbDoneCurrentController.BackColor = System.Drawing.Color.LightCoral;
            resources.ApplyResources(this.pbDoneCurrentController, "pbDoneCurrentController");
            this.pbDoneCurrentController.Name = "pbDoneCurrentController";
            this.pbDoneCurrentController.TabStop = false;
            // 
            // pbDonePrbs
            // 
            this.pbDonePrbs.BackColor = System.Drawing.Color.LightCoral;
            resources.ApplyResources(this.pbDonePrbs, "pbDonePrbs");
            this.pbDonePrbs.Name = "pbDonePrbs";
            this.pbDonePrbs.TabStop = false;
            // 
            // panelStepResponse
            // 
            this.panelStepResponse.Controls.Add(this.pbDoneStepNew);
            this.panelStepResponse.Controls.Add(this.pbDoneStepOld);
            this.panelStepResponse.Controls.Add(this.checkStepSettingsNew);
            this.panelStepResponse.Controls.Add(this.checkStepSettingsOld);
            this.panelStepResponse.Controls.Add(this.checkDoStage_StepResponse);
            resources.ApplyResources(this.panelStepResponse, "panelStepResponse");
            this.panelStepResponse.Name = "panelStepResponse";
            // 
            // pbDoneStepNew
            // 
            this.pbDoneStepNew.BackColor = System.Drawing.Color.LightCoral;
            resources.ApplyResources(this.pbDoneStepNew, "pbDoneStepNew");
            this.pbDoneStepNew.Name = "pbDoneStepNew";
            this.pbDoneStepNew.TabStop = false;
            // 
            // pbDoneStepOld
            // 
            this.pbDoneStepOld.BackColor = System.Drawing.Color.LightCoral;
            resources.ApplyResources(this.pbDoneStepOld, "pbDoneStepOld");
            this.pbDoneStepOld.Name = "pbDoneStepOld";
            this.pbDoneStepOld.TabStop = false;
            // 
            // checkStepSettingsNew
            // 
            resources.ApplyResources(this.checkStepSettingsNew, "checkStepSettingsNew");
            this.checkStepSettingsNew.Name = "checkStepSettingsNew";
            this.checkStepSettingsNew.UseVisualStyleBackColor = true;
            this.checkStepSettingsNew.CheckedChanged += new System.EventHandler(this.checkStepSettingsNew_CheckedChanged);
            // 
            // checkStepSettingsOld
            // 
            resources.ApplyResources(this.checkStepSettingsOld, "checkStepSettingsOld");
            this.checkStepSettingsOld.Name = "checkStepSettingsOld";
            this.checkStepSettingsOld.UseVisualStyleBackColor = true;
            this.checkStepSettingsOld.CheckedChanged += new System.EventHandler(this.checkStepSettingsOld_CheckedChanged);
            // 
            // checkDoStage_StepResponse
            // 
            resources.ApplyResources(this.checkDoStage_StepResponse, "checkDoStage_StepResponse");
            this.checkDoStage_StepResponse.Name = "checkDoStage_StepResponse";
            this.checkDoStage_StepResponse.UseVisualStyleBackColor = true;
            this.checkDoStage_StepResponse.CheckedChanged += new System.EventHandler(this.checkDoStage_StepResponse_CheckedChanged);
            // 
            // checkDoStage_Current
            // 
            resources.ApplyResources(this.checkDoStage_Current, "checkDoStage_Current");
            this.checkDoStage_Current.Name = "checkDoStage_Current";
            this.checkDoStage_Current.UseVisualStyleBackColor = true;
            this.checkDoStage_Current.CheckedChanged += new System.EventHandler(this.checkDoStage_Current_CheckedChanged);
            // 
            // checkDoStage_Inertia
            // 
            resources.ApplyResources(this.checkDoStage_Inertia, "checkDoStage_Inertia");
            this.checkDoStage_Inertia.Name = "checkDoStage_Inertia";
            this.checkDoStage_Inertia.UseVisualStyleBackColor = true;
            this.checkDoStage_Inertia.CheckedChanged += new System.EventHandler(this.checkDoStage_Inertia_CheckedChanged);
            // 
            // checkDoStage_PRBS
            // 
            resources.ApplyResources(this.checkDoStage_PRBS, "checkDoStage_PRBS");
            this.checkDoStage_PRBS.Name = "checkDoStage_PRBS";
            this.checkDoStage_PRBS.UseVisualStyleBackColor = true;
            this.checkDoStage_PRBS.CheckedChanged += new System.EventHandler(this.checkDoStage_PRBS_CheckedChanged);
            // 
            // btIdentAbort
            // 
            this.btIdentAbort.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.btIdentAbort, "btIdentAbort");
            this.btIdentAbort.Name = "btIdentAbort";
            this.btIdentAbort.UseVisualStyleBackColor = false;
            this.btIdentAbort.Click += new System.EventHandler(this.btIdentAbort_Click);
            // 
            // btIdentStart
            // 
            this.btIdentStart.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.btIdentStart, "btIdentStart");
            this.btIdentStart.Name = "btIdentStart";
            this.btIdentStart.UseVisualStyleBackColor = false;
            this.btIdentStart.Click += new System.EventHandler(this.btIdentStart_Click);
            // 
            // grpManJog
            // 
            this.grpManJog.Controls.Add(this.label1);
            this.grpManJog.Controls.Add(this.trackManJogSpeed);
            this.grpManJog.Controls.Add(this.btManJogPos);
            this.grpManJog.Controls.Add(this.btManJogSetRef);
            this.grpManJog.Controls.Add(this.btManJogNeg);
            this.grpManJog.Controls.Add(this.btManJogStop);
            resources.ApplyResources(this.grpManJog, "grpManJog");
            this.grpManJog.Name = "grpManJog";
            this.grpManJog.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // trackManJogSpeed
            // 
            resources.ApplyResources(this.trackManJogSpeed, "trackManJogSpeed");
            this.trackManJogSpeed.LargeChange = 2;
            this.trackManJogSpeed.Name = "trackManJogSpeed";
            this.trackManJogSpeed.Scroll += new System.EventHandler(this.trackManJogSpeed_Scroll);
            // 
            // btManJogPos
            // 
            resources.ApplyResources(this.btManJogPos, "btManJogPos");
            this.btManJogPos.Name = "btManJogPos";
            this.btManJogPos.UseVisualStyleBackColor = true;
            this.btManJogPos.Click += new System.EventHandler(this.btManJogPos_Click);
            // 
            // btManJogSetRef
            // 
            resources.ApplyResources(this.btManJogSetRef, "btManJogSetRef");
            this.btManJogSetRef.Name = "btManJogSetRef";
            this.btManJogSetRef.UseVisualStyleBackColor = true;
            this.btManJogSetRef.Click += new System.EventHandler(this.btManJogSetRef_Click);
            // 
            // btManJogNeg
            // 
            resources.ApplyResources(this.btManJogNeg, "btManJogNeg");
            this.btManJogNeg.Name = "btManJogNeg";
            this.btManJogNeg.UseVisualStyleBackColor = true;
            this.btManJogNeg.Click += new System.EventHandler(this.btManJogNeg_Click);
            // 
            // btManJogStop
            // 
            resources.ApplyResources(this.btManJogStop, "btManJogStop");
            this.btManJogStop.Name = "btManJogStop";
            this.btManJogStop.UseVisualStyleBackColor = true;
            this.btManJogStop.Click += new System.EventHandler(this.btManJogStop_Click);
            // 
            // Results9400
            // 
            resources.ApplyResources(this.Results9400, "Results9400");
            this.Results9400.Name = "Results9400";
            // 
            // Resultsi700
            // 
            resources.ApplyResources(this.Resultsi700, "Resultsi700");
            this.Resultsi700.Name = "Resultsi700";
            // 
            // Results8400
            // 
            resources.ApplyResources(this.Results8400, "Results8400");
            this.Results8400.Name = "Results8400";
            // 
            // Resultsi900
            // 
            resources.ApplyResources(this.Resultsi900, "Resultsi900");
            this.Resultsi900.Name = "Resultsi900";
            // 
            // Resultsi750
            // 
            resources.ApplyResources(this.Resultsi750, "Resultsi750");
            this.Resultsi750.Name = "Resultsi750";
            // 
            // PageBodeChart
            // 
            this.PageBodeChart.BackColor = System.Drawing.SystemColors.Control;
            this.PageBodeChart.Controls.Add(this.cBBodeHide11);
            this.PageBodeChart.Controls.Add(this.fitChooseSTR);
            this.PageBodeChart.Controls.Add(this.fitChooseKA);
            this.PageBodeChart.Controls.Add(this.fitChooseDMS);
            this.PageBodeChart.Controls.Add(this.fitChooseZMS);
            this.PageBodeChart.Controls.Add(this.fitChooseEMS);
            this.PageBodeChart.Controls.Add(this.label8);
            this.PageBodeChart.Controls.Add(this.btnBodeFit);
            this.PageBodeChart.Controls.Add(this.BP_NextFill1);
            this.PageBodeChart.Controls.Add(this.BP_NextFill2);
            this.PageBodeChart.Controls.Add(this.BP_NextFill3);
            this.PageBodeChart.Controls.Add(this.BP_NextFill4);
            this.PageBodeChart.Controls.Add(this.BP_NextFill5);
            this.PageBodeChart.Controls.Add(this.BP_NextFill6);
            this.PageBodeChart.Controls.Add(this.BP_NextFill7);
            this.PageBodeChart.Controls.Add(this.BP_NextFill8);
            this.PageBodeChart.Controls.Add(this.BP_NextFill9);
            this.PageBodeChart.Controls.Add(this.BP_NextFill10);
            this.PageBodeChart.Controls.Add(this.btnBodeHelp);
            this.PageBodeChart.Controls.Add(this.cBBodeHide10);
            this.PageBodeChart.Controls.Add(this.cBBodeHide9);
            this.PageBodeChart.Controls.Add(this.cBBodeHide8);
            this.PageBodeChart.Controls.Add(this.cBBodeHide7);
            this.PageBodeChart.Controls.Add(this.cBBodeHide6);
            this.PageBodeChart.Controls.Add(this.cBBodeHide5);
            this.PageBodeChart.Controls.Add(this.cBBodeHide4);
            this.PageBodeChart.Controls.Add(this.cBBodeHide3);
            this.PageBodeChart.Controls.Add(this.cBBodeHide2);
            this.PageBodeChart.Controls.Add(this.cBBodeHide1);
            this.PageBodeChart.Controls.Add(this.btnBodeLoad);
            this.PageBodeChart.Controls.Add(this.btnBodeSave);
            this.PageBodeChart.Controls.Add(this.lblBodeGraph);
            this.PageBodeChart.Controls.Add(this.btnBodeDel);
            this.PageBodeChart.Controls.Add(this.txtBode);
            this.PageBodeChart.Controls.Add(this.btnBodeDelAll);
            this.PageBodeChart.Controls.Add(this.chartBode);
            this.PageBodeChart.Controls.Add(this.pictureBox6);
            this.PageBodeChart.Controls.Add(this.pictureBox5);
            this.PageBodeChart.Controls.Add(this.pictureBox3);
            this.PageBodeChart.Controls.Add(this.pictureBox4);
            this.PageBodeChart.Controls.Add(this.pictureBox2);
            resources.ApplyResources(this.PageBodeChart, "PageBodeChart");
            this.PageBodeChart.Name = "PageBodeChart";
            // 
            // cBBodeHide11
            // 
            this.cBBodeHide11.AllowDrop = true;
            resources.ApplyResources(this.cBBodeHide11, "cBBodeHide11");
            this.cBBodeHide11.Name = "cBBodeHide11";
            this.Spectral_toolTip07.SetToolTip(this.cBBodeHide11, resources.GetString("cBBodeHide11.ToolTip"));
            this.Spectral_toolTip04.SetToolTip(this.cBBodeHide11, resources.GetString("cBBodeHide11.ToolTip1"));
            this.cBBodeHide11.UseVisualStyleBackColor = true;
            this.cBBodeHide11.CheckedChanged += new System.EventHandler(this.cBBodeHide11_CheckedChanged);
            // 
            // fitChooseSTR
            // 
            resources.ApplyResources(this.fitChooseSTR, "fitChooseSTR");
            this.fitChooseSTR.Name = "fitChooseSTR";
            this.fitChooseSTR.UseVisualStyleBackColor = true;
            this.fitChooseSTR.CheckedChanged += new System.EventHandler(this.fitChooseSTR_CheckedChanged_1);
            // 
            // fitChooseKA
            // 
            resources.ApplyResources(this.fitChooseKA, "fitChooseKA");
            this.fitChooseKA.Checked = true;
            this.fitChooseKA.Name = "fitChooseKA";
            this.fitChooseKA.TabStop = true;
            this.fitChooseKA.UseVisualStyleBackColor = true;
            this.fitChooseKA.CheckedChanged += new System.EventHandler(this.fitChooseKA_CheckedChanged);
            // 
            // fitChooseDMS
            // 
            resources.ApplyResources(this.fitChooseDMS, "fitChooseDMS");
            this.fitChooseDMS.Name = "fitChooseDMS";
            this.fitChooseDMS.UseVisualStyleBackColor = true;
            this.fitChooseDMS.CheckedChanged += new System.EventHandler(this.fitChooseDMS_CheckedChanged);
            // 
            // fitChooseZMS
            // 
            resources.ApplyResources(this.fitChooseZMS, "fitChooseZMS");
            this.fitChooseZMS.Name = "fitChooseZMS";
            this.fitChooseZMS.UseVisualStyleBackColor = true;
            this.fitChooseZMS.CheckedChanged += new System.EventHandler(this.fitChooseZMS_CheckedChanged);
            // 
            // fitChooseEMS
            // 
            resources.ApplyResources(this.fitChooseEMS, "fitChooseEMS");
            this.fitChooseEMS.Name = "fitChooseEMS";
            this.fitChooseEMS.UseVisualStyleBackColor = true;
            this.fitChooseEMS.CheckedChanged += new System.EventHandler(this.fitChooseEMS_CheckedChanged);
            // 
            // label8
            // 
            this.label8.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // btnBodeFit
            // 
            resources.ApplyResources(this.btnBodeFit, "btnBodeFit");
            this.btnBodeFit.Name = "btnBodeFit";
            this.btnBodeFit.UseVisualStyleBackColor = true;
            this.btnBodeFit.Click += new System.EventHandler(this.btnBodeFit_Click);
            // 
            // BP_NextFill1
            // 
            resources.ApplyResources(this.BP_NextFill1, "BP_NextFill1");
            this.BP_NextFill1.Name = "BP_NextFill1";
            // 
            // BP_NextFill2
            // 
            resources.ApplyResources(this.BP_NextFill2, "BP_NextFill2");
            this.BP_NextFill2.Name = "BP_NextFill2";
            // 
            // BP_NextFill3
            // 
            resources.ApplyResources(this.BP_NextFill3, "BP_NextFill3");
            this.BP_NextFill3.Name = "BP_NextFill3";
            // 
            // BP_NextFill4
            // 
            resources.ApplyResources(this.BP_NextFill4, "BP_NextFill4");
            this.BP_NextFill4.Name = "BP_NextFill4";
            // 
            // BP_NextFill5
            // 
            resources.ApplyResources(this.BP_NextFill5, "BP_NextFill5");
            this.BP_NextFill5.Name = "BP_NextFill5";
            // 
            // BP_NextFill6
            // 
            resources.ApplyResources(this.BP_NextFill6, "BP_NextFill6");
            this.BP_NextFill6.Name = "BP_NextFill6";
            // 
            // BP_NextFill7
            // 
            resources.ApplyResources(this.BP_NextFill7, "BP_NextFill7");
            this.BP_NextFill7.Name = "BP_NextFill7";
            // 
            // BP_NextFill8
            // 
            resources.ApplyResources(this.BP_NextFill8, "BP_NextFill8");
            this.BP_NextFill8.Name = "BP_NextFill8";
            // 
            // BP_NextFill9
            // 
            resources.ApplyResources(this.BP_NextFill9, "BP_NextFill9");
            this.BP_NextFill9.Name = "BP_NextFill9";
            // 
            // BP_NextFill10
            // 
            resources.ApplyResources(this.BP_NextFill10, "BP_NextFill10");
            this.BP_NextFill10.Name = "BP_NextFill10";
            // 
            // btnBodeHelp
            // 
            resources.ApplyResources(this.btnBodeHelp, "btnBodeHelp");
            this.btnBodeHelp.Name = "btnBodeHelp";
            this.btnBodeHelp.UseVisualStyleBackColor = true;
            this.btnBodeHelp.Click += new System.EventHandler(this.btnBodeHelp_Click);
            // 
            // cBBodeHide10
            // 
            resources.ApplyResources(this.cBBodeHide10, "cBBodeHide10");
            this.cBBodeHide10.Name = "cBBodeHide10";
            this.Spectral_toolTip07.SetToolTip(this.cBBodeHide10, resources.GetString("cBBodeHide10.ToolTip"));
            this.Spectral_toolTip04.SetToolTip(this.cBBodeHide10, resources.GetString("cBBodeHide10.ToolTip1"));
            this.cBBodeHide10.UseVisualStyleBackColor = true;
            this.cBBodeHide10.CheckedChanged += new System.EventHandler(this.cBBodeHide10_CheckedChanged);
            // 
            // cBBodeHide9
            // 
            resources.ApplyResources(this.cBBodeHide9, "cBBodeHide9");
            this.cBBodeHide9.Name = "cBBodeHide9";
            this.Spectral_toolTip07.SetToolTip(this.cBBodeHide9, resources.GetString("cBBodeHide9.ToolTip"));
            this.Spectral_toolTip04.SetToolTip(this.cBBodeHide9, resources.GetString("cBBodeHide9.ToolTip1"));
            this.cBBodeHide9.UseVisualStyleBackColor = true;
            this.cBBodeHide9.CheckedChanged += new System.EventHandler(this.cBBodeHide9_CheckedChanged);
            // 
            // cBBodeHide8
            // 
            resources.ApplyResources(this.cBBodeHide8, "cBBodeHide8");
            this.cBBodeHide8.Name = "cBBodeHide8";
            this.Spectral_toolTip07.SetToolTip(this.cBBodeHide8, resources.GetString("cBBodeHide8.ToolTip"));
            this.Spectral_toolTip04.SetToolTip(this.cBBodeHide8, resources.GetString("cBBodeHide8.ToolTip1"));
            this.cBBodeHide8.UseVisualStyleBackColor = true;
            this.cBBodeHide8.CheckedChanged += new System.EventHandler(this.cBBodeHide8_CheckedChanged);
            // 
            // cBBodeHide7
            // 
            resources.ApplyResources(this.cBBodeHide7, "cBBodeHide7");
            this.cBBodeHide7.Name = "cBBodeHide7";
            this.Spectral_toolTip07.SetToolTip(this.cBBodeHide7, resources.GetString("cBBodeHide7.ToolTip"));
            this.Spectral_toolTip04.SetToolTip(this.cBBodeHide7, resources.GetString("cBBodeHide7.ToolTip1"));
            this.cBBodeHide7.UseVisualStyleBackColor = true;
            this.cBBodeHide7.CheckedChanged += new System.EventHandler(this.cBBodeHide7_CheckedChanged);
            // 
            // cBBodeHide6
            // 
            resources.ApplyResources(this.cBBodeHide6, "cBBodeHide6");
            this.cBBodeHide6.Name = "cBBodeHide6";
            this.Spectral_toolTip07.SetToolTip(this.cBBodeHide6, resources.GetString("cBBodeHide6.ToolTip"));
            this.Spectral_toolTip04.SetToolTip(this.cBBodeHide6, resources.GetString("cBBodeHide6.ToolTip1"));
            this.cBBodeHide6.UseVisualStyleBackColor = true;
            this.cBBodeHide6.CheckedChanged += new System.EventHandler(this.cBBodeHide6_CheckedChanged);
            // 
            // cBBodeHide5
            // 
            resources.ApplyResources(this.cBBodeHide5, "cBBodeHide5");
            this.cBBodeHide5.Name = "cBBodeHide5";
            this.Spectral_toolTip07.SetToolTip(this.cBBodeHide5, resources.GetString("cBBodeHide5.ToolTip"));
            this.Spectral_toolTip04.SetToolTip(this.cBBodeHide5, resources.GetString("cBBodeHide5.ToolTip1"));
            this.cBBodeHide5.UseVisualStyleBackColor = true;
            this.cBBodeHide5.CheckedChanged += new System.EventHandler(this.cBBodeHide5_CheckedChanged);
            // 
            // cBBodeHide4
            // 
            resources.ApplyResources(this.cBBodeHide4, "cBBodeHide4");
            this.cBBodeHide4.Name = "cBBodeHide4";
            this.Spectral_toolTip07.SetToolTip(this.cBBodeHide4, resources.GetString("cBBodeHide4.ToolTip"));
            this.Spectral_toolTip04.SetToolTip(this.cBBodeHide4, resources.GetString("cBBodeHide4.ToolTip1"));
            this.cBBodeHide4.UseVisualStyleBackColor = true;
            this.cBBodeHide4.CheckedChanged += new System.EventHandler(this.cBBodeHide4_CheckedChanged);
            // 
            // cBBodeHide3
            // 
            resources.ApplyResources(this.cBBodeHide3, "cBBodeHide3");
            this.cBBodeHide3.Name = "cBBodeHide3";
            this.Spectral_toolTip07.SetToolTip(this.cBBodeHide3, resources.GetString("cBBodeHide3.ToolTip"));
            this.Spectral_toolTip04.SetToolTip(this.cBBodeHide3, resources.GetString("cBBodeHide3.ToolTip1"));
            this.cBBodeHide3.UseVisualStyleBackColor = true;
            this.cBBodeHide3.CheckedChanged += new System.EventHandler(this.cBBodeHide3_CheckedChanged);
            // 
            // cBBodeHide2
            // 
            resources.ApplyResources(this.cBBodeHide2, "cBBodeHide2");
            this.cBBodeHide2.Name = "cBBodeHide2";
            this.Spectral_toolTip07.SetToolTip(this.cBBodeHide2, resources.GetString("cBBodeHide2.ToolTip"));
            this.Spectral_toolTip04.SetToolTip(this.cBBodeHide2, resources.GetString("cBBodeHide2.ToolTip1"));
            this.cBBodeHide2.UseVisualStyleBackColor = true;
            this.cBBodeHide2.CheckedChanged += new System.EventHandler(this.cBBodeHide2_CheckedChanged);
            // 
            // cBBodeHide1
            // 
            resources.ApplyResources(this.cBBodeHide1, "cBBodeHide1");
            this.cBBodeHide1.Name = "cBBodeHide1";
            this.Spectral_toolTip07.SetToolTip(this.cBBodeHide1, resources.GetString("cBBodeHide1.ToolTip"));
            this.Spectral_toolTip04.SetToolTip(this.cBBodeHide1, resources.GetString("cBBodeHide1.ToolTip1"));
            this.cBBodeHide1.UseVisualStyleBackColor = true;
            this.cBBodeHide1.CheckedChanged += new System.EventHandler(this.cBBodeHide1_CheckedChanged);
            // 
            // btnBodeLoad
            // 
            resources.ApplyResources(this.btnBodeLoad, "btnBodeLoad");
            this.btnBodeLoad.Name = "btnBodeLoad";
            this.btnBodeLoad.UseVisualStyleBackColor = true;
            this.btnBodeLoad.Click += new System.EventHandler(this.btnBodeLoad_Click);
            // 
            // btnBodeSave
            // 
            resources.ApplyResources(this.btnBodeSave, "btnBodeSave");
            this.btnBodeSave.Name = "btnBodeSave";
            this.btnBodeSave.UseVisualStyleBackColor = true;
            this.btnBodeSave.Click += new System.EventHandler(this.btnBodeSave_Click);
            // 
            // lblBodeGraph
            // 
            resources.ApplyResources(this.lblBodeGraph, "lblBodeGraph");
            this.lblBodeGraph.Name = "lblBodeGraph";
            // 
            // btnBodeDel
            // 
            resources.ApplyResources(this.btnBodeDel, "btnBodeDel");
            this.btnBodeDel.Name = "btnBodeDel";
            this.btnBodeDel.UseVisualStyleBackColor = true;
            this.btnBodeDel.Click += new System.EventHandler(this.btnBodeDel_Click);
            // 
            // txtBode
            // 
            resources.ApplyResources(this.txtBode, "txtBode");
            this.txtBode.Name = "txtBode";
            this.txtBode.TextChanged += new System.EventHandler(this.check_string);
            // 
            // btnBodeDelAll
            // 
            resources.ApplyResources(this.btnBodeDelAll, "btnBodeDelAll");
            this.btnBodeDelAll.Name = "btnBodeDelAll";
            this.btnBodeDelAll.UseVisualStyleBackColor = true;
            this.btnBodeDelAll.Click += new System.EventHandler(this.btnBodeDelAll_Click);
            // 
            // chartBode
            // 
            this.chartBode.IsSynchronizeXAxes = true;
            resources.ApplyResources(this.chartBode, "chartBode");
            this.chartBode.Name = "chartBode";
            this.chartBode.ScrollGrace = 0D;
            this.chartBode.ScrollMaxX = 0D;
            this.chartBode.ScrollMaxY = 0D;
            this.chartBode.ScrollMaxY2 = 0D;
            this.chartBode.ScrollMinX = 0D;
            this.chartBode.ScrollMinY = 0D;
            this.chartBode.ScrollMinY2 = 0D;
            // 
            // pictureBox6
            // 
            this.pictureBox6.Image = global::LoadIdentificationAddIn.Properties.Resources.STR_Fit_Example;
            resources.ApplyResources(this.pictureBox6, "pictureBox6");
            this.pictureBox6.Name = "pictureBox6";
            this.pictureBox6.TabStop = false;
            // 
            // pictureBox5
            // 
            this.pictureBox5.Image = global::LoadIdentificationAddIn.Properties.Resources.KA_Fit_Example;
            resources.ApplyResources(this.pictureBox5, "pictureBox5");
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.TabStop = false;
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = global::LoadIdentificationAddIn.Properties.Resources.ZMS_Fit_Example;
            resources.ApplyResources(this.pictureBox3, "pictureBox3");
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.TabStop = false;
            // 
            // pictureBox4
            // 
            this.pictureBox4.Image = global::LoadIdentificationAddIn.Properties.Resources.DMS_Fit_Example;
            resources.ApplyResources(this.pictureBox4, "pictureBox4");
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = global::LoadIdentificationAddIn.Properties.Resources.EMS_Fit_Example;
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            // 
            // PageBodeDrzTrq
            // 
            this.PageBodeDrzTrq.Controls.Add(this.radioSelBode10);
            this.PageBodeDrzTrq.Controls.Add(this.radioSelBode9);
            this.PageBodeDrzTrq.Controls.Add(this.radioSelBode8);
            this.PageBodeDrzTrq.Controls.Add(this.radioSelBode7);
            this.PageBodeDrzTrq.Controls.Add(this.radioSelBode6);
            this.PageBodeDrzTrq.Controls.Add(this.radioSelBode5);
            this.PageBodeDrzTrq.Controls.Add(this.radioSelBode4);
            this.PageBodeDrzTrq.Controls.Add(this.radioSelBode3);
            this.PageBodeDrzTrq.Controls.Add(this.radioSelBode2);
            this.PageBodeDrzTrq.Controls.Add(this.radioSelBode1);
            this.PageBodeDrzTrq.Controls.Add(this.cBBodeDrzPartHide5);
            this.PageBodeDrzTrq.Controls.Add(this.cBBodeDrzPartHide4);
            this.PageBodeDrzTrq.Controls.Add(this.cBBodeDrzPartHide3);
            this.PageBodeDrzTrq.Controls.Add(this.cBBodeDrzPartHide2);
            this.PageBodeDrzTrq.Controls.Add(this.cBBodeDrzPartHide1);
            this.PageBodeDrzTrq.Controls.Add(this.btnBodeDrzDel);
            this.PageBodeDrzTrq.Controls.Add(this.chartBodeDrz);
            resources.ApplyResources(this.PageBodeDrzTrq, "PageBodeDrzTrq");
            this.PageBodeDrzTrq.Name = "PageBodeDrzTrq";
            this.PageBodeDrzTrq.UseVisualStyleBackColor = true;
            // 
            // radioSelBode10
            // 
            resources.ApplyResources(this.radioSelBode10, "radioSelBode10");
            this.radioSelBode10.Name = "radioSelBode10";
            this.radioSelBode10.TabStop = true;
            this.radioSelBode10.UseVisualStyleBackColor = true;
            this.radioSelBode10.CheckedChanged += new System.EventHandler(this.radioSelBode10_CheckedChanged);
            // 
            // radioSelBode9
            // 
            resources.ApplyResources(this.radioSelBode9, "radioSelBode9");
            this.radioSelBode9.Name = "radioSelBode9";
            this.radioSelBode9.TabStop = true;
            this.radioSelBode9.UseVisualStyleBackColor = true;
            this.radioSelBode9.CheckedChanged += new System.EventHandler(this.radioSelBode9_CheckedChanged);
            // 
            // radioSelBode8
            // 
            resources.ApplyResources(this.radioSelBode8, "radioSelBode8");
            this.radioSelBode8.Name = "radioSelBode8";
            this.radioSelBode8.TabStop = true;
            this.radioSelBode8.UseVisualStyleBackColor = true;
            this.radioSelBode8.CheckedChanged += new System.EventHandler(this.radioSelBode8_CheckedChanged);
            // 
            // radioSelBode7
            // 
            resources.ApplyResources(this.radioSelBode7, "radioSelBode7");
            this.radioSelBode7.Name = "radioSelBode7";
            this.radioSelBode7.TabStop = true;
            this.radioSelBode7.UseVisualStyleBackColor = true;
            this.radioSelBode7.CheckedChanged += new System.EventHandler(this.radioSelBode7_CheckedChanged);
            // 
            // radioSelBode6
            // 
            resources.ApplyResources(this.radioSelBode6, "radioSelBode6");
            this.radioSelBode6.Name = "radioSelBode6";
            this.radioSelBode6.TabStop = true;
            this.radioSelBode6.UseVisualStyleBackColor = true;
            this.radioSelBode6.CheckedChanged += new System.EventHandler(this.radioSelBode6_CheckedChanged);
            // 
            // radioSelBode5
            // 
            resources.ApplyResources(this.radioSelBode5, "radioSelBode5");
            this.radioSelBode5.Name = "radioSelBode5";
            this.radioSelBode5.TabStop = true;
            this.radioSelBode5.UseVisualStyleBackColor = true;
            this.radioSelBode5.CheckedChanged += new System.EventHandler(this.radioSelBode5_CheckedChanged);
            // 
            // radioSelBode4
            // 
            resources.ApplyResources(this.radioSelBode4, "radioSelBode4");
            this.radioSelBode4.Name = "radioSelBode4";
            this.radioSelBode4.TabStop = true;
            this.radioSelBode4.UseVisualStyleBackColor = true;
            this.radioSelBode4.CheckedChanged += new System.EventHandler(this.radioSelBode4_CheckedChanged);
            // 
            // radioSelBode3
            // 
            resources.ApplyResources(this.radioSelBode3, "radioSelBode3");
            this.radioSelBode3.Name = "radioSelBode3";
            this.radioSelBode3.TabStop = true;
            this.radioSelBode3.UseVisualStyleBackColor = true;
            this.radioSelBode3.CheckedChanged += new System.EventHandler(this.radioSelBode3_CheckedChanged);
            // 
            // radioSelBode2
            // 
            resources.ApplyResources(this.radioSelBode2, "radioSelBode2");
            this.radioSelBode2.Name = "radioSelBode2";
            this.radioSelBode2.TabStop = true;
            this.radioSelBode2.UseVisualStyleBackColor = true;
            this.radioSelBode2.CheckedChanged += new System.EventHandler(this.radioSelBode2_CheckedChanged);
            // 
            // radioSelBode1
            // 
            resources.ApplyResources(this.radioSelBode1, "radioSelBode1");
            this.radioSelBode1.Name = "radioSelBode1";
            this.radioSelBode1.TabStop = true;
            this.radioSelBode1.UseVisualStyleBackColor = true;
            this.radioSelBode1.CheckedChanged += new System.EventHandler(this.radioSelBode1_CheckedChanged);
            // 
            // cBBodeDrzPartHide5
            // 
            resources.ApplyResources(this.cBBodeDrzPartHide5, "cBBodeDrzPartHide5");
            this.cBBodeDrzPartHide5.Name = "cBBodeDrzPartHide5";
            this.cBBodeDrzPartHide5.UseVisualStyleBackColor = true;
            this.cBBodeDrzPartHide5.CheckedChanged += new System.EventHandler(this.cBBodeDrzPartHide5_CheckedChanged);
            // 
            // cBBodeDrzPartHide4
            // 
            resources.ApplyResources(this.cBBodeDrzPartHide4, "cBBodeDrzPartHide4");
            this.cBBodeDrzPartHide4.Name = "cBBodeDrzPartHide4";
            this.cBBodeDrzPartHide4.UseVisualStyleBackColor = true;
            this.cBBodeDrzPartHide4.CheckedChanged += new System.EventHandler(this.cBBodeDrzPartHide4_CheckedChanged);
            // 
            // cBBodeDrzPartHide3
            // 
            resources.ApplyResources(this.cBBodeDrzPartHide3, "cBBodeDrzPartHide3");
            this.cBBodeDrzPartHide3.Name = "cBBodeDrzPartHide3";
            this.cBBodeDrzPartHide3.UseVisualStyleBackColor = true;
            this.cBBodeDrzPartHide3.CheckedChanged += new System.EventHandler(this.cBBodeDrzPartHide3_CheckedChanged);
            // 
            // cBBodeDrzPartHide2
            // 
            resources.ApplyResources(this.cBBodeDrzPartHide2, "cBBodeDrzPartHide2");
            this.cBBodeDrzPartHide2.Name = "cBBodeDrzPartHide2";
            this.cBBodeDrzPartHide2.UseVisualStyleBackColor = true;
            this.cBBodeDrzPartHide2.CheckedChanged += new System.EventHandler(this.cBBodeDrzPartHide2_CheckedChanged);
            // 
            // cBBodeDrzPartHide1
            // 
            resources.ApplyResources(this.cBBodeDrzPartHide1, "cBBodeDrzPartHide1");
            this.cBBodeDrzPartHide1.Name = "cBBodeDrzPartHide1";
            this.cBBodeDrzPartHide1.UseVisualStyleBackColor = true;
            this.cBBodeDrzPartHide1.CheckedChanged += new System.EventHandler(this.cBBodeDrzPartHide1_CheckedChanged);
            // 
            // btnBodeDrzDel
            // 
            resources.ApplyResources(this.btnBodeDrzDel, "btnBodeDrzDel");
            this.btnBodeDrzDel.Name = "btnBodeDrzDel";
            this.btnBodeDrzDel.UseVisualStyleBackColor = true;
            this.btnBodeDrzDel.Click += new System.EventHandler(this.btnBodeDrzDel_Click_1);
            // 
            // chartBodeDrz
            // 
            this.chartBodeDrz.IsSynchronizeXAxes = true;
            resources.ApplyResources(this.chartBodeDrz, "chartBodeDrz");
            this.chartBodeDrz.Name = "chartBodeDrz";
            this.chartBodeDrz.ScrollGrace = 0D;
            this.chartBodeDrz.ScrollMaxX = 0D;
            this.chartBodeDrz.ScrollMaxY = 0D;
            this.chartBodeDrz.ScrollMaxY2 = 0D;
            this.chartBodeDrz.ScrollMinX = 0D;
            this.chartBodeDrz.ScrollMinY = 0D;
            this.chartBodeDrz.ScrollMinY2 = 0D;
            // 
            // PageFrictionChart
            // 
            this.PageFrictionChart.BackColor = System.Drawing.SystemColors.Control;
            this.PageFrictionChart.Controls.Add(this.RK_NextFill1);
            this.PageFrictionChart.Controls.Add(this.RK_NextFill2);
            this.PageFrictionChart.Controls.Add(this.RK_NextFill3);
            this.PageFrictionChart.Controls.Add(this.RK_NextFill4);
            this.PageFrictionChart.Controls.Add(this.RK_NextFill5);
            this.PageFrictionChart.Controls.Add(this.RK_NextFill6);
            this.PageFrictionChart.Controls.Add(this.RK_NextFill7);
            this.PageFrictionChart.Controls.Add(this.RK_NextFill8);
            this.PageFrictionChart.Controls.Add(this.RK_NextFill9);
            this.PageFrictionChart.Controls.Add(this.RK_NextFill10);
            this.PageFrictionChart.Controls.Add(this.btnFrictionHideAll);
            this.PageFrictionChart.Controls.Add(this.cBFrictionHide10);
            this.PageFrictionChart.Controls.Add(this.cBFrictionHide9);
            this.PageFrictionChart.Controls.Add(this.cBFrictionHide8);
            this.PageFrictionChart.Controls.Add(this.cBFrictionHide7);
            this.PageFrictionChart.Controls.Add(this.cBFrictionHide6);
            this.PageFrictionChart.Controls.Add(this.cBFrictionHide5);
            this.PageFrictionChart.Controls.Add(this.cBFrictionHide4);
            this.PageFrictionChart.Controls.Add(this.cBFrictionHide3);
            this.PageFrictionChart.Controls.Add(this.cBFrictionHide2);
            this.PageFrictionChart.Controls.Add(this.cBFrictionHide1);
            this.PageFrictionChart.Controls.Add(this.btnFrictionShow);
            this.PageFrictionChart.Controls.Add(this.btnFrictionDelAll);
            this.PageFrictionChart.Controls.Add(this.lblFrictionSmooth);
            this.PageFrictionChart.Controls.Add(this.lblFrictionGraph);
            this.PageFrictionChart.Controls.Add(this.btnFrictionSave);
            this.PageFrictionChart.Controls.Add(this.textBox2);
            this.PageFrictionChart.Controls.Add(this.tBarFriction);
            this.PageFrictionChart.Controls.Add(this.chartFriction);
            resources.ApplyResources(this.PageFrictionChart, "PageFrictionChart");
            this.PageFrictionChart.Name = "PageFrictionChart";
            // 
            // RK_NextFill1
            // 
            resources.ApplyResources(this.RK_NextFill1, "RK_NextFill1");
            this.RK_NextFill1.Name = "RK_NextFill1";
            // 
            // RK_NextFill2
            // 
            resources.ApplyResources(this.RK_NextFill2, "RK_NextFill2");
            this.RK_NextFill2.Name = "RK_NextFill2";
            // 
            // RK_NextFill3
            // 
            resources.ApplyResources(this.RK_NextFill3, "RK_NextFill3");
            this.RK_NextFill3.Name = "RK_NextFill3";
            // 
            // RK_NextFill4
            // 
            resources.ApplyResources(this.RK_NextFill4, "RK_NextFill4");
            this.RK_NextFill4.Name = "RK_NextFill4";
            // 
            // RK_NextFill5
            // 
            resources.ApplyResources(this.RK_NextFill5, "RK_NextFill5");
            this.RK_NextFill5.Name = "RK_NextFill5";
            // 
            // RK_NextFill6
            // 
            resources.ApplyResources(this.RK_NextFill6, "RK_NextFill6");
            this.RK_NextFill6.Name = "RK_NextFill6";
            // 
            // RK_NextFill7
            // 
            resources.ApplyResources(this.RK_NextFill7, "RK_NextFill7");
            this.RK_NextFill7.Name = "RK_NextFill7";
            // 
            // RK_NextFill8
            // 
            resources.ApplyResources(this.RK_NextFill8, "RK_NextFill8");
            this.RK_NextFill8.Name = "RK_NextFill8";
            // 
            // RK_NextFill9
            // 
            resources.ApplyResources(this.RK_NextFill9, "RK_NextFill9");
            this.RK_NextFill9.Name = "RK_NextFill9";
            // 
            // RK_NextFill10
            // 
            resources.ApplyResources(this.RK_NextFill10, "RK_NextFill10");
            this.RK_NextFill10.Name = "RK_NextFill10";
            // 
            // btnFrictionHideAll
            // 
            resources.ApplyResources(this.btnFrictionHideAll, "btnFrictionHideAll");
            this.btnFrictionHideAll.Name = "btnFrictionHideAll";
            this.btnFrictionHideAll.UseVisualStyleBackColor = true;
            this.btnFrictionHideAll.Click += new System.EventHandler(this.btnFrictionHideAll_Click);
            // 
            // cBFrictionHide10
            // 
            resources.ApplyResources(this.cBFrictionHide10, "cBFrictionHide10");
            this.cBFrictionHide10.Name = "cBFrictionHide10";
            this.cBFrictionHide10.UseVisualStyleBackColor = true;
            this.cBFrictionHide10.CheckedChanged += new System.EventHandler(this.cBFrictionHide10_CheckedChanged);
            // 
            // cBFrictionHide9
            // 
            resources.ApplyResources(this.cBFrictionHide9, "cBFrictionHide9");
            this.cBFrictionHide9.Name = "cBFrictionHide9";
            this.cBFrictionHide9.UseVisualStyleBackColor = true;
            this.cBFrictionHide9.CheckedChanged += new System.EventHandler(this.cBFrictionHide9_CheckedChanged);
            // 
            // cBFrictionHide8
            // 
            resources.ApplyResources(this.cBFrictionHide8, "cBFrictionHide8");
            this.cBFrictionHide8.Name = "cBFrictionHide8";
            this.cBFrictionHide8.UseVisualStyleBackColor = true;
            this.cBFrictionHide8.CheckedChanged += new System.EventHandler(this.cBFrictionHide8_CheckedChanged);
            // 
            // cBFrictionHide7
            // 
            resources.ApplyResources(this.cBFrictionHide7, "cBFrictionHide7");
            this.cBFrictionHide7.Name = "cBFrictionHide7";
            this.cBFrictionHide7.UseVisualStyleBackColor = true;
            this.cBFrictionHide7.CheckedChanged += new System.EventHandler(this.cBFrictionHide7_CheckedChanged);
            // 
            // cBFrictionHide6
            // 
            resources.ApplyResources(this.cBFrictionHide6, "cBFrictionHide6");
            this.cBFrictionHide6.Name = "cBFrictionHide6";
            this.cBFrictionHide6.UseVisualStyleBackColor = true;
            this.cBFrictionHide6.CheckedChanged += new System.EventHandler(this.cBFrictionHide6_CheckedChanged);
            // 
            // cBFrictionHide5
            // 
            resources.ApplyResources(this.cBFrictionHide5, "cBFrictionHide5");
            this.cBFrictionHide5.Name = "cBFrictionHide5";
            this.cBFrictionHide5.UseVisualStyleBackColor = true;
            this.cBFrictionHide5.CheckedChanged += new System.EventHandler(this.cBFrictionHide5_CheckedChanged);
            // 
            // cBFrictionHide4
            // 
            resources.ApplyResources(this.cBFrictionHide4, "cBFrictionHide4");
            this.cBFrictionHide4.Name = "cBFrictionHide4";
            this.cBFrictionHide4.UseVisualStyleBackColor = true;
            this.cBFrictionHide4.CheckedChanged += new System.EventHandler(this.cBFrictionHide4_CheckedChanged);
            // 
            // cBFrictionHide3
            // 
            resources.ApplyResources(this.cBFrictionHide3, "cBFrictionHide3");
            this.cBFrictionHide3.Name = "cBFrictionHide3";
            this.cBFrictionHide3.UseVisualStyleBackColor = true;
            this.cBFrictionHide3.CheckedChanged += new System.EventHandler(this.cBFrictionHide3_CheckedChanged);
            // 
            // cBFrictionHide2
            // 
            resources.ApplyResources(this.cBFrictionHide2, "cBFrictionHide2");
            this.cBFrictionHide2.Name = "cBFrictionHide2";
            this.cBFrictionHide2.UseVisualStyleBackColor = true;
            this.cBFrictionHide2.CheckedChanged += new System.EventHandler(this.cBFrictionHide2_CheckedChanged);
            // 
            // cBFrictionHide1
            // 
            resources.ApplyResources(this.cBFrictionHide1, "cBFrictionHide1");
            this.cBFrictionHide1.Name = "cBFrictionHide1";
            this.cBFrictionHide1.UseVisualStyleBackColor = true;
            this.cBFrictionHide1.CheckedChanged += new System.EventHandler(this.cBFrictionHide1_CheckedChanged);
            // 
            // btnFrictionShow
            // 
            resources.ApplyResources(this.btnFrictionShow, "btnFrictionShow");
            this.btnFrictionShow.Name = "btnFrictionShow";
            this.btnFrictionShow.UseVisualStyleBackColor = true;
            this.btnFrictionShow.Click += new System.EventHandler(this.btnFrictionLoad_Click);
            // 
            // btnFrictionDelAll
            // 
            resources.ApplyResources(this.btnFrictionDelAll, "btnFrictionDelAll");
            this.btnFrictionDelAll.Name = "btnFrictionDelAll";
            this.btnFrictionDelAll.UseVisualStyleBackColor = true;
            this.btnFrictionDelAll.Click += new System.EventHandler(this.btnFrictionDelAll_Click);
            // 
            // lblFrictionSmooth
            // 
            resources.ApplyResources(this.lblFrictionSmooth, "lblFrictionSmooth");
            this.lblFrictionSmooth.Name = "lblFrictionSmooth";
            // 
            // lblFrictionGraph
            // 
            resources.ApplyResources(this.lblFrictionGraph, "lblFrictionGraph");
            this.lblFrictionGraph.Name = "lblFrictionGraph";
            // 
            // btnFrictionSave
            // 
            resources.ApplyResources(this.btnFrictionSave, "btnFrictionSave");
            this.btnFrictionSave.Name = "btnFrictionSave";
            this.btnFrictionSave.Tag = "0";
            this.btnFrictionSave.UseVisualStyleBackColor = true;
            this.btnFrictionSave.Click += new System.EventHandler(this.btnFrictionSave_Click);
            // 
            // textBox2
            // 
            resources.ApplyResources(this.textBox2, "textBox2");
            this.textBox2.Name = "textBox2";
            this.textBox2.TextChanged += new System.EventHandler(this.check_string);
            // 
            // tBarFriction
            // 
            resources.ApplyResources(this.tBarFriction, "tBarFriction");
            this.tBarFriction.Name = "tBarFriction";
            this.tBarFriction.Scroll += new System.EventHandler(this.tBarFriction_Scroll);
            // 
            // chartFriction
            // 
            resources.ApplyResources(this.chartFriction, "chartFriction");
            this.chartFriction.Name = "chartFriction";
            this.chartFriction.ScrollGrace = 0D;
            this.chartFriction.ScrollMaxX = 0D;
            this.chartFriction.ScrollMaxY = 0D;
            this.chartFriction.ScrollMaxY2 = 0D;
            this.chartFriction.ScrollMinX = 0D;
            this.chartFriction.ScrollMinY = 0D;
            this.chartFriction.ScrollMinY2 = 0D;
            // 
            // PageMotorTorqueChart
            // 
            this.PageMotorTorqueChart.BackColor = System.Drawing.SystemColors.Control;
            this.PageMotorTorqueChart.Controls.Add(this.cBFrictionTorqueHide10);
            this.PageMotorTorqueChart.Controls.Add(this.cBFrictionTorqueHide9);
            this.PageMotorTorqueChart.Controls.Add(this.cBFrictionTorqueHide8);
            this.PageMotorTorqueChart.Controls.Add(this.cBFrictionTorqueHide7);
            this.PageMotorTorqueChart.Controls.Add(this.cBFrictionTorqueHide6);
            this.PageMotorTorqueChart.Controls.Add(this.cBFrictionTorqueHide5);
            this.PageMotorTorqueChart.Controls.Add(this.cBFrictionTorqueHide4);
            this.PageMotorTorqueChart.Controls.Add(this.cBFrictionTorqueHide3);
            this.PageMotorTorqueChart.Controls.Add(this.cBFrictionTorqueHide2);
            this.PageMotorTorqueChart.Controls.Add(this.cBFrictionTorqueHide1);
            this.PageMotorTorqueChart.Controls.Add(this.btnTorqueDelAll);
            this.PageMotorTorqueChart.Controls.Add(this.lblTorqueSmooth);
            this.PageMotorTorqueChart.Controls.Add(this.tBarTorque);
            this.PageMotorTorqueChart.Controls.Add(this.chartMotorTorque);
            resources.ApplyResources(this.PageMotorTorqueChart, "PageMotorTorqueChart");
            this.PageMotorTorqueChart.Name = "PageMotorTorqueChart";
            // 
            // cBFrictionTorqueHide10
            // 
            resources.ApplyResources(this.cBFrictionTorqueHide10, "cBFrictionTorqueHide10");
            this.cBFrictionTorqueHide10.Name = "cBFrictionTorqueHide10";
            this.cBFrictionTorqueHide10.UseVisualStyleBackColor = true;
            this.cBFrictionTorqueHide10.CheckedChanged += new System.EventHandler(this.cBFrictionTorqueHide10_CheckedChanged);
            // 
            // cBFrictionTorqueHide9
            // 
            resources.ApplyResources(this.cBFrictionTorqueHide9, "cBFrictionTorqueHide9");
            this.cBFrictionTorqueHide9.Name = "cBFrictionTorqueHide9";
            this.cBFrictionTorqueHide9.UseVisualStyleBackColor = true;
            this.cBFrictionTorqueHide9.CheckedChanged += new System.EventHandler(this.cBFrictionTorqueHide9_CheckedChanged);
            // 
            // cBFrictionTorqueHide8
            // 
            resources.ApplyResources(this.cBFrictionTorqueHide8, "cBFrictionTorqueHide8");
            this.cBFrictionTorqueHide8.Name = "cBFrictionTorqueHide8";
            this.cBFrictionTorqueHide8.UseVisualStyleBackColor = true;
            this.cBFrictionTorqueHide8.CheckedChanged += new System.EventHandler(this.cBFrictionTorqueHide8_CheckedChanged);
            // 
            // cBFrictionTorqueHide7
            // 
            resources.ApplyResources(this.cBFrictionTorqueHide7, "cBFrictionTorqueHide7");
            this.cBFrictionTorqueHide7.Name = "cBFrictionTorqueHide7";
            this.cBFrictionTorqueHide7.UseVisualStyleBackColor = true;
            this.cBFrictionTorqueHide7.CheckedChanged += new System.EventHandler(this.cBFrictionTorqueHide7_CheckedChanged);
            // 
            // cBFrictionTorqueHide6
            // 
            resources.ApplyResources(this.cBFrictionTorqueHide6, "cBFrictionTorqueHide6");
            this.cBFrictionTorqueHide6.Name = "cBFrictionTorqueHide6";
            this.cBFrictionTorqueHide6.UseVisualStyleBackColor = true;
            this.cBFrictionTorqueHide6.CheckedChanged += new System.EventHandler(this.cBFrictionTorqueHide6_CheckedChanged);
            // 
            // cBFrictionTorqueHide5
            // 
            resources.ApplyResources(this.cBFrictionTorqueHide5, "cBFrictionTorqueHide5");
            this.cBFrictionTorqueHide5.Name = "cBFrictionTorqueHide5";
            this.cBFrictionTorqueHide5.UseVisualStyleBackColor = true;
            this.cBFrictionTorqueHide5.CheckedChanged += new System.EventHandler(this.cBFrictionTorqueHide5_CheckedChanged);
            // 
            // cBFrictionTorqueHide4
            // 
            resources.ApplyResources(this.cBFrictionTorqueHide4, "cBFrictionTorqueHide4");
            this.cBFrictionTorqueHide4.Name = "cBFrictionTorqueHide4";
            this.cBFrictionTorqueHide4.UseVisualStyleBackColor = true;
            this.cBFrictionTorqueHide4.CheckedChanged += new System.EventHandler(this.cBFrictionTorqueHide4_CheckedChanged);
            // 
            // cBFrictionTorqueHide3
            // 
            resources.ApplyResources(this.cBFrictionTorqueHide3, "cBFrictionTorqueHide3");
            this.cBFrictionTorqueHide3.Name = "cBFrictionTorqueHide3";
            this.cBFrictionTorqueHide3.UseVisualStyleBackColor = true;
            this.cBFrictionTorqueHide3.CheckedChanged += new System.EventHandler(this.cBFrictionTorqueHide3_CheckedChanged);
            // 
            // cBFrictionTorqueHide2
            // 
            resources.ApplyResources(this.cBFrictionTorqueHide2, "cBFrictionTorqueHide2");
            this.cBFrictionTorqueHide2.Name = "cBFrictionTorqueHide2";
            this.cBFrictionTorqueHide2.UseVisualStyleBackColor = true;
            this.cBFrictionTorqueHide2.CheckedChanged += new System.EventHandler(this.cBFrictionTorqueHide2_CheckedChanged);
            // 
            // cBFrictionTorqueHide1
            // 
            resources.ApplyResources(this.cBFrictionTorqueHide1, "cBFrictionTorqueHide1");
            this.cBFrictionTorqueHide1.Name = "cBFrictionTorqueHide1";
            this.cBFrictionTorqueHide1.UseVisualStyleBackColor = true;
            this.cBFrictionTorqueHide1.CheckedChanged += new System.EventHandler(this.cBFrictionTorqueHide1_CheckedChanged);
            // 
            // btnTorqueDelAll
            // 
            resources.ApplyResources(this.btnTorqueDelAll, "btnTorqueDelAll");
            this.btnTorqueDelAll.Name = "btnTorqueDelAll";
            this.btnTorqueDelAll.UseVisualStyleBackColor = true;
            this.btnTorqueDelAll.Click += new System.EventHandler(this.btnTorqueDelAll_Click);
            // 
            // lblTorqueSmooth
            // 
            resources.ApplyResources(this.lblTorqueSmooth, "lblTorqueSmooth");
            this.lblTorqueSmooth.Name = "lblTorqueSmooth";
            // 
            // tBarTorque
            // 
            resources.ApplyResources(this.tBarTorque, "tBarTorque");
            this.tBarTorque.Name = "tBarTorque";
            this.tBarTorque.Scroll += new System.EventHandler(this.tBarTorque_Scroll);
            // 
            // chartMotorTorque
            // 
            resources.ApplyResources(this.chartMotorTorque, "chartMotorTorque");
            this.chartMotorTorque.Name = "chartMotorTorque";
            this.chartMotorTorque.ScrollGrace = 0D;
            this.chartMotorTorque.ScrollMaxX = 0D;
            this.chartMotorTorque.ScrollMaxY = 0D;
            this.chartMotorTorque.ScrollMaxY2 = 0D;
            this.chartMotorTorque.ScrollMinX = 0D;
            this.chartMotorTorque.ScrollMinY = 0D;
            this.chartMotorTorque.ScrollMinY2 = 0D;
            // 
            // PageMotorSpeedChart
            // 
            this.PageMotorSpeedChart.BackColor = System.Drawing.SystemColors.Control;
            this.PageMotorSpeedChart.Controls.Add(this.cBFrictionSpeedHide10);
            this.PageMotorSpeedChart.Controls.Add(this.cBFrictionSpeedHide9);
            this.PageMotorSpeedChart.Controls.Add(this.cBFrictionSpeedHide8);
            this.PageMotorSpeedChart.Controls.Add(this.cBFrictionSpeedHide7);
            this.PageMotorSpeedChart.Controls.Add(this.cBFrictionSpeedHide6);
            this.PageMotorSpeedChart.Controls.Add(this.cBFrictionSpeedHide5);
            this.PageMotorSpeedChart.Controls.Add(this.cBFrictionSpeedHide4);
            this.PageMotorSpeedChart.Controls.Add(this.cBFrictionSpeedHide3);
            this.PageMotorSpeedChart.Controls.Add(this.cBFrictionSpeedHide2);
            this.PageMotorSpeedChart.Controls.Add(this.cBFrictionSpeedHide1);
            this.PageMotorSpeedChart.Controls.Add(this.btnSpeedDelAll);
            this.PageMotorSpeedChart.Controls.Add(this.lblSpeedSmooth);
            this.PageMotorSpeedChart.Controls.Add(this.tBarSpeed);
            this.PageMotorSpeedChart.Controls.Add(this.chartMotorSpeed);
            resources.ApplyResources(this.PageMotorSpeedChart, "PageMotorSpeedChart");
            this.PageMotorSpeedChart.Name = "PageMotorSpeedChart";
            // 
            // cBFrictionSpeedHide10
            // 
            resources.ApplyResources(this.cBFrictionSpeedHide10, "cBFrictionSpeedHide10");
            this.cBFrictionSpeedHide10.Name = "cBFrictionSpeedHide10";
            this.cBFrictionSpeedHide10.UseVisualStyleBackColor = true;
            this.cBFrictionSpeedHide10.CheckedChanged += new System.EventHandler(this.cBFrictionSpeedHide10_CheckedChanged);
            // 
            // cBFrictionSpeedHide9
            // 
            resources.ApplyResources(this.cBFrictionSpeedHide9, "cBFrictionSpeedHide9");
            this.cBFrictionSpeedHide9.Name = "cBFrictionSpeedHide9";
            this.cBFrictionSpeedHide9.UseVisualStyleBackColor = true;
            this.cBFrictionSpeedHide9.CheckedChanged += new System.EventHandler(this.cBFrictionSpeedHide9_CheckedChanged);
            // 
            // cBFrictionSpeedHide8
            // 
            resources.ApplyResources(this.cBFrictionSpeedHide8, "cBFrictionSpeedHide8");
            this.cBFrictionSpeedHide8.Name = "cBFrictionSpeedHide8";
            this.cBFrictionSpeedHide8.UseVisualStyleBackColor = true;
            this.cBFrictionSpeedHide8.CheckedChanged += new System.EventHandler(this.cBFrictionSpeedHide8_CheckedChanged);
            // 
            // cBFrictionSpeedHide7
            // 
            resources.ApplyResources(this.cBFrictionSpeedHide7, "cBFrictionSpeedHide7");
            this.cBFrictionSpeedHide7.Name = "cBFrictionSpeedHide7";
            this.cBFrictionSpeedHide7.UseVisualStyleBackColor = true;
            this.cBFrictionSpeedHide7.CheckedChanged += new System.EventHandler(this.cBFrictionSpeedHide7_CheckedChanged);
            // 
            // cBFrictionSpeedHide6
            // 
            resources.ApplyResources(this.cBFrictionSpeedHide6, "cBFrictionSpeedHide6");
            this.cBFrictionSpeedHide6.Name = "cBFrictionSpeedHide6";
            this.cBFrictionSpeedHide6.UseVisualStyleBackColor = true;
            this.cBFrictionSpeedHide6.CheckedChanged += new System.EventHandler(this.cBFrictionSpeedHide6_CheckedChanged);
            // 
            // cBFrictionSpeedHide5
            // 
            resources.ApplyResources(this.cBFrictionSpeedHide5, "cBFrictionSpeedHide5");
            this.cBFrictionSpeedHide5.Name = "cBFrictionSpeedHide5";
            this.cBFrictionSpeedHide5.UseVisualStyleBackColor = true;
            this.cBFrictionSpeedHide5.CheckedChanged += new System.EventHandler(this.cBFrictionSpeedHide5_CheckedChanged);
            // 
            // cBFrictionSpeedHide4
            // 
            resources.ApplyResources(this.cBFrictionSpeedHide4, "cBFrictionSpeedHide4");
            this.cBFrictionSpeedHide4.Name = "cBFrictionSpeedHide4";
            this.cBFrictionSpeedHide4.UseVisualStyleBackColor = true;
            this.cBFrictionSpeedHide4.CheckedChanged += new System.EventHandler(this.cBFrictionSpeedHide4_CheckedChanged);
            // 
            // cBFrictionSpeedHide3
            // 
            resources.ApplyResources(this.cBFrictionSpeedHide3, "cBFrictionSpeedHide3");
            this.cBFrictionSpeedHide3.Name = "cBFrictionSpeedHide3";
            this.cBFrictionSpeedHide3.UseVisualStyleBackColor = true;
            this.cBFrictionSpeedHide3.CheckedChanged += new System.EventHandler(this.cBFrictionSpeedHide3_CheckedChanged);
            // 
            // cBFrictionSpeedHide2
            // 
            resources.ApplyResources(this.cBFrictionSpeedHide2, "cBFrictionSpeedHide2");
            this.cBFrictionSpeedHide2.Name = "cBFrictionSpeedHide2";
            this.cBFrictionSpeedHide2.UseVisualStyleBackColor = true;
            this.cBFrictionSpeedHide2.CheckedChanged += new System.EventHandler(this.cBFrictionSpeedHide2_CheckedChanged);
            // 
            // cBFrictionSpeedHide1
            // 
            resources.ApplyResources(this.cBFrictionSpeedHide1, "cBFrictionSpeedHide1");
            this.cBFrictionSpeedHide1.Name = "cBFrictionSpeedHide1";
            this.cBFrictionSpeedHide1.UseVisualStyleBackColor = true;
            this.cBFrictionSpeedHide1.CheckedChanged += new System.EventHandler(this.cBFrictionSpeedHide1_CheckedChanged);
            // 
            // btnSpeedDelAll
            // 
            resources.ApplyResources(this.btnSpeedDelAll, "btnSpeedDelAll");
            this.btnSpeedDelAll.Name = "btnSpeedDelAll";
            this.btnSpeedDelAll.UseVisualStyleBackColor = true;
            this.btnSpeedDelAll.Click += new System.EventHandler(this.btnSpeedDelAll_Click);
            // 
            // lblSpeedSmooth
            // 
            resources.ApplyResources(this.lblSpeedSmooth, "lblSpeedSmooth");
            this.lblSpeedSmooth.Name = "lblSpeedSmooth";
            // 
            // tBarSpeed
            // 
            resources.ApplyResources(this.tBarSpeed, "tBarSpeed");
            this.tBarSpeed.Name = "tBarSpeed";
            this.tBarSpeed.Scroll += new System.EventHandler(this.tBarSpeed_Scroll);
            // 
            // chartMotorSpeed
            // 
            resources.ApplyResources(this.chartMotorSpeed, "chartMotorSpeed");
            this.chartMotorSpeed.Name = "chartMotorSpeed";
            this.chartMotorSpeed.ScrollGrace = 0D;
            this.chartMotorSpeed.ScrollMaxX = 0D;
            this.chartMotorSpeed.ScrollMaxY = 0D;
            this.chartMotorSpeed.ScrollMaxY2 = 0D;
            this.chartMotorSpeed.ScrollMinX = 0D;
            this.chartMotorSpeed.ScrollMinY = 0D;
            this.chartMotorSpeed.ScrollMinY2 = 0D;
            // 
            // PageMotorCurrentFrequencyChart
            // 
            this.PageMotorCurrentFrequencyChart.BackColor = System.Drawing.SystemColors.Control;
            this.PageMotorCurrentFrequencyChart.Controls.Add(this.SA_alsOrdnung);
            this.PageMotorCurrentFrequencyChart.Controls.Add(this.SA_inHz);
            this.PageMotorCurrentFrequencyChart.Controls.Add(this.SA_NextFill1);
            this.PageMotorCurrentFrequencyChart.Controls.Add(this.SA_NextFill2);
            this.PageMotorCurrentFrequencyChart.Controls.Add(this.SA_NextFill3);
            this.PageMotorCurrentFrequencyChart.Controls.Add(this.SA_NextFill4);
            this.PageMotorCurrentFrequencyChart.Controls.Add(this.SA_NextFill5);
            this.PageMotorCurrentFrequencyChart.Controls.Add(this.SA_NextFill6);
            this.PageMotorCurrentFrequencyChart.Controls.Add(this.SA_NextFill7);
            this.PageMotorCurrentFrequencyChart.Controls.Add(this.SA_NextFill8);
            this.PageMotorCurrentFrequencyChart.Controls.Add(this.SA_NextFill9);
            this.PageMotorCurrentFrequencyChart.Controls.Add(this.SA_NextFill10);
            this.PageMotorCurrentFrequencyChart.Controls.Add(this.btnSpectralHideAll);
            this.PageMotorCurrentFrequencyChart.Controls.Add(this.cBSpectralHide10);
            this.PageMotorCurrentFrequencyChart.Controls.Add(this.cBSpectralHide9);
            this.PageMotorCurrentFrequencyChart.Controls.Add(this.cBSpectralHide8);
            this.PageMotorCurrentFrequencyChart.Controls.Add(this.cBSpectralHide7);
            this.PageMotorCurrentFrequencyChart.Controls.Add(this.cBSpectralHide6);
            this.PageMotorCurrentFrequencyChart.Controls.Add(this.cBSpectralHide5);
            this.PageMotorCurrentFrequencyChart.Controls.Add(this.cBSpectralHide4);
            this.PageMotorCurrentFrequencyChart.Controls.Add(this.cBSpectralHide3);
            this.PageMotorCurrentFrequencyChart.Controls.Add(this.cBSpectralHide2);
            this.PageMotorCurrentFrequencyChart.Controls.Add(this.cBSpectralHide1);
            this.PageMotorCurrentFrequencyChart.Controls.Add(this.btnSpectralLoad);
            this.PageMotorCurrentFrequencyChart.Controls.Add(this.btnSpectralDelAll);
            this.PageMotorCurrentFrequencyChart.Controls.Add(this.label15);
            this.PageMotorCurrentFrequencyChart.Controls.Add(this.btnSpectralSave);
            this.PageMotorCurrentFrequencyChart.Controls.Add(this.textBox3);
            this.PageMotorCurrentFrequencyChart.Controls.Add(this.chartMotorCurrentFrequency);
            resources.ApplyResources(this.PageMotorCurrentFrequencyChart, "PageMotorCurrentFrequencyChart");
            this.PageMotorCurrentFrequencyChart.Name = "PageMotorCurrentFrequencyChart";
            // 
            // SA_alsOrdnung
            // 
            resources.ApplyResources(this.SA_alsOrdnung, "SA_alsOrdnung");
            this.SA_alsOrdnung.Name = "SA_alsOrdnung";
            this.SA_alsOrdnung.UseVisualStyleBackColor = true;
            this.SA_alsOrdnung.CheckedChanged += new System.EventHandler(this.SA_alsOrdnung_CheckedChanged);
            // 
            // SA_inHz
            // 
            resources.ApplyResources(this.SA_inHz, "SA_inHz");
            this.SA_inHz.Checked = true;
            this.SA_inHz.Name = "SA_inHz";
            this.SA_inHz.TabStop = true;
            this.SA_inHz.UseVisualStyleBackColor = true;
            this.SA_inHz.CheckedChanged += new System.EventHandler(this.SA_inHz_CheckedChanged);
            // 
            // SA_NextFill1
            // 
            resources.ApplyResources(this.SA_NextFill1, "SA_NextFill1");
            this.SA_NextFill1.Name = "SA_NextFill1";
            // 
            // SA_NextFill2
            // 
            resources.ApplyResources(this.SA_NextFill2, "SA_NextFill2");
            this.SA_NextFill2.Name = "SA_NextFill2";
            // 
            // SA_NextFill3
            // 
            resources.ApplyResources(this.SA_NextFill3, "SA_NextFill3");
            this.SA_NextFill3.Name = "SA_NextFill3";
            // 
            // SA_NextFill4
            // 
            resources.ApplyResources(this.SA_NextFill4, "SA_NextFill4");
            this.SA_NextFill4.Name = "SA_NextFill4";
            // 
            // SA_NextFill5
            // 
            resources.ApplyResources(this.SA_NextFill5, "SA_NextFill5");
            this.SA_NextFill5.Name = "SA_NextFill5";
            // 
            // SA_NextFill6
            // 
            resources.ApplyResources(this.SA_NextFill6, "SA_NextFill6");
            this.SA_NextFill6.Name = "SA_NextFill6";
            // 
            // SA_NextFill7
            // 
            resources.ApplyResources(this.SA_NextFill7, "SA_NextFill7");
            this.SA_NextFill7.Name = "SA_NextFill7";
            // 
            // SA_NextFill8
            // 
            resources.ApplyResources(this.SA_NextFill8, "SA_NextFill8");
            this.SA_NextFill8.Name = "SA_NextFill8";
            // 
            // SA_NextFill9
            // 
            resources.ApplyResources(this.SA_NextFill9, "SA_NextFill9");
            this.SA_NextFill9.Name = "SA_NextFill9";
            // 
            // SA_NextFill10
            // 
            resources.ApplyResources(this.SA_NextFill10, "SA_NextFill10");
            this.SA_NextFill10.Name = "SA_NextFill10";
            // 
            // btnSpectralHideAll
            // 
            resources.ApplyResources(this.btnSpectralHideAll, "btnSpectralHideAll");
            this.btnSpectralHideAll.Name = "btnSpectralHideAll";
            this.btnSpectralHideAll.UseVisualStyleBackColor = true;
            this.btnSpectralHideAll.Click += new System.EventHandler(this.btnSpectralHideAll_Click);
            // 
            // cBSpectralHide10
            // 
            resources.ApplyResources(this.cBSpectralHide10, "cBSpectralHide10");
            this.cBSpectralHide10.Name = "cBSpectralHide10";
            this.cBSpectralHide10.UseVisualStyleBackColor = true;
            this.cBSpectralHide10.CheckedChanged += new System.EventHandler(this.cBSpectralHide10_CheckedChanged);
            // 
            // cBSpectralHide9
            // 
            resources.ApplyResources(this.cBSpectralHide9, "cBSpectralHide9");
            this.cBSpectralHide9.Name = "cBSpectralHide9";
            this.cBSpectralHide9.UseVisualStyleBackColor = true;
            this.cBSpectralHide9.CheckedChanged += new System.EventHandler(this.cBSpectralHide9_CheckedChanged);
            // 
            // cBSpectralHide8
            // 
            resources.ApplyResources(this.cBSpectralHide8, "cBSpectralHide8");
            this.cBSpectralHide8.Name = "cBSpectralHide8";
            this.cBSpectralHide8.UseVisualStyleBackColor = true;
            this.cBSpectralHide8.CheckedChanged += new System.EventHandler(this.cBSpectralHide8_CheckedChanged);
            // 
            // cBSpectralHide7
            // 
            resources.ApplyResources(this.cBSpectralHide7, "cBSpectralHide7");
            this.cBSpectralHide7.Name = "cBSpectralHide7";
            this.cBSpectralHide7.UseVisualStyleBackColor = true;
            this.cBSpectralHide7.CheckedChanged += new System.EventHandler(this.cBSpectralHide7_CheckedChanged);
            // 
            // cBSpectralHide6
            // 
            resources.ApplyResources(this.cBSpectralHide6, "cBSpectralHide6");
            this.cBSpectralHide6.Name = "cBSpectralHide6";
            this.cBSpectralHide6.UseVisualStyleBackColor = true;
            this.cBSpectralHide6.CheckedChanged += new System.EventHandler(this.cBSpectralHide6_CheckedChanged);
            // 
            // cBSpectralHide5
            // 
            resources.ApplyResources(this.cBSpectralHide5, "cBSpectralHide5");
            this.cBSpectralHide5.Name = "cBSpectralHide5";
            this.cBSpectralHide5.UseVisualStyleBackColor = true;
            this.cBSpectralHide5.CheckedChanged += new System.EventHandler(this.cBSpectralHide5_CheckedChanged);
            // 
            // cBSpectralHide4
            // 
            resources.ApplyResources(this.cBSpectralHide4, "cBSpectralHide4");
            this.cBSpectralHide4.Name = "cBSpectralHide4";
            this.cBSpectralHide4.UseVisualStyleBackColor = true;
            this.cBSpectralHide4.CheckedChanged += new System.EventHandler(this.cBSpectralHide4_CheckedChanged);
            // 
            // cBSpectralHide3
            // 
            resources.ApplyResources(this.cBSpectralHide3, "cBSpectralHide3");
            this.cBSpectralHide3.Name = "cBSpectralHide3";
            this.cBSpectralHide3.UseVisualStyleBackColor = true;
            this.cBSpectralHide3.CheckedChanged += new System.EventHandler(this.cBSpectralHide3_CheckedChanged);
            // 
            // cBSpectralHide2
            // 
            resources.ApplyResources(this.cBSpectralHide2, "cBSpectralHide2");
            this.cBSpectralHide2.Name = "cBSpectralHide2";
            this.cBSpectralHide2.UseVisualStyleBackColor = true;
            this.cBSpectralHide2.CheckedChanged += new System.EventHandler(this.cBSpectralHide2_CheckedChanged);
            // 
            // cBSpectralHide1
            // 
            resources.ApplyResources(this.cBSpectralHide1, "cBSpectralHide1");
            this.cBSpectralHide1.Name = "cBSpectralHide1";
            this.cBSpectralHide1.UseVisualStyleBackColor = true;
            this.cBSpectralHide1.CheckedChanged += new System.EventHandler(this.cBSpectralHide1_CheckedChanged);
            // 
            // btnSpectralLoad
            // 
            resources.ApplyResources(this.btnSpectralLoad, "btnSpectralLoad");
            this.btnSpectralLoad.Name = "btnSpectralLoad";
            this.btnSpectralLoad.UseVisualStyleBackColor = true;
            this.btnSpectralLoad.Click += new System.EventHandler(this.btnSpectralLoad_Click);
            // 
            // btnSpectralDelAll
            // 
            resources.ApplyResources(this.btnSpectralDelAll, "btnSpectralDelAll");
            this.btnSpectralDelAll.Name = "btnSpectralDelAll";
            this.btnSpectralDelAll.UseVisualStyleBackColor = true;
            this.btnSpectralDelAll.Click += new System.EventHandler(this.btnSpectralDelAll_Click);
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // btnSpectralSave
            // 
            resources.ApplyResources(this.btnSpectralSave, "btnSpectralSave");
            this.btnSpectralSave.Name = "btnSpectralSave";
            this.btnSpectralSave.UseVisualStyleBackColor = true;
            this.btnSpectralSave.Click += new System.EventHandler(this.btnSpectralSave_Click);
            // 
            // textBox3
            // 
            resources.ApplyResources(this.textBox3, "textBox3");
            this.textBox3.Name = "textBox3";
            // 
            // chartMotorCurrentFrequency
            // 
            resources.ApplyResources(this.chartMotorCurrentFrequency, "chartMotorCurrentFrequency");
            this.chartMotorCurrentFrequency.Name = "chartMotorCurrentFrequency";
            this.chartMotorCurrentFrequency.ScrollGrace = 0D;
            this.chartMotorCurrentFrequency.ScrollMaxX = 0D;
            this.chartMotorCurrentFrequency.ScrollMaxY = 0D;
            this.chartMotorCurrentFrequency.ScrollMaxY2 = 0D;
            this.chartMotorCurrentFrequency.ScrollMinX = 0D;
            this.chartMotorCurrentFrequency.ScrollMinY = 0D;
            this.chartMotorCurrentFrequency.ScrollMinY2 = 0D;
            // 
            // PageMotorCurrentTimeChart
            // 
            this.PageMotorCurrentTimeChart.BackColor = System.Drawing.SystemColors.Control;
            this.PageMotorCurrentTimeChart.Controls.Add(this.cBCurrentHide10);
            this.PageMotorCurrentTimeChart.Controls.Add(this.cBCurrentHide9);
            this.PageMotorCurrentTimeChart.Controls.Add(this.cBCurrentHide8);
            this.PageMotorCurrentTimeChart.Controls.Add(this.cBCurrentHide7);
            this.PageMotorCurrentTimeChart.Controls.Add(this.cBCurrentHide6);
            this.PageMotorCurrentTimeChart.Controls.Add(this.cBCurrentHide5);
            this.PageMotorCurrentTimeChart.Controls.Add(this.cBCurrentHide4);
            this.PageMotorCurrentTimeChart.Controls.Add(this.cBCurrentHide3);
            this.PageMotorCurrentTimeChart.Controls.Add(this.cBCurrentHide2);
            this.PageMotorCurrentTimeChart.Controls.Add(this.cBCurrentHide1);
            this.PageMotorCurrentTimeChart.Controls.Add(this.btnCurrentHideAll);
            this.PageMotorCurrentTimeChart.Controls.Add(this.lblCurrentSmooth);
            this.PageMotorCurrentTimeChart.Controls.Add(this.tBarCurrentTime);
            this.PageMotorCurrentTimeChart.Controls.Add(this.chartMotorCurrentTime);
            resources.ApplyResources(this.PageMotorCurrentTimeChart, "PageMotorCurrentTimeChart");
            this.PageMotorCurrentTimeChart.Name = "PageMotorCurrentTimeChart";
            // 
            // cBCurrentHide10
            // 
            resources.ApplyResources(this.cBCurrentHide10, "cBCurrentHide10");
            this.cBCurrentHide10.Name = "cBCurrentHide10";
            this.cBCurrentHide10.UseVisualStyleBackColor = true;
            this.cBCurrentHide10.CheckedChanged += new System.EventHandler(this.cBCurrentHide10_CheckedChanged);
            // 
            // cBCurrentHide9
            // 
            resources.ApplyResources(this.cBCurrentHide9, "cBCurrentHide9");
            this.cBCurrentHide9.Name = "cBCurrentHide9";
            this.cBCurrentHide9.UseVisualStyleBackColor = true;
            this.cBCurrentHide9.CheckedChanged += new System.EventHandler(this.cBCurrentHide9_CheckedChanged);
            // 
            // cBCurrentHide8
            // 
            resources.ApplyResources(this.cBCurrentHide8, "cBCurrentHide8");
            this.cBCurrentHide8.Name = "cBCurrentHide8";
            this.cBCurrentHide8.UseVisualStyleBackColor = true;
            this.cBCurrentHide8.CheckedChanged += new System.EventHandler(this.cBCurrentHide8_CheckedChanged);
            // 
            // cBCurrentHide7
            // 
            resources.ApplyResources(this.cBCurrentHide7, "cBCurrentHide7");
            this.cBCurrentHide7.Name = "cBCurrentHide7";
            this.cBCurrentHide7.UseVisualStyleBackColor = true;
            this.cBCurrentHide7.CheckedChanged += new System.EventHandler(this.cBCurrentHide7_CheckedChanged);
            // 
            // cBCurrentHide6
            // 
            resources.ApplyResources(this.cBCurrentHide6, "cBCurrentHide6");
            this.cBCurrentHide6.Name = "cBCurrentHide6";
            this.cBCurrentHide6.UseVisualStyleBackColor = true;
            this.cBCurrentHide6.CheckedChanged += new System.EventHandler(this.cBCurrentHide6_CheckedChanged);
            // 
            // cBCurrentHide5
            // 
            resources.ApplyResources(this.cBCurrentHide5, "cBCurrentHide5");
            this.cBCurrentHide5.Name = "cBCurrentHide5";
            this.cBCurrentHide5.UseVisualStyleBackColor = true;
            this.cBCurrentHide5.CheckedChanged += new System.EventHandler(this.cBCurrentHide5_CheckedChanged);
            // 
            // cBCurrentHide4
            // 
            resources.ApplyResources(this.cBCurrentHide4, "cBCurrentHide4");
            this.cBCurrentHide4.Name = "cBCurrentHide4";
            this.cBCurrentHide4.UseVisualStyleBackColor = true;
            this.cBCurrentHide4.CheckedChanged += new System.EventHandler(this.cBCurrentHide4_CheckedChanged);
            // 
            // cBCurrentHide3
            // 
            resources.ApplyResources(this.cBCurrentHide3, "cBCurrentHide3");
            this.cBCurrentHide3.Name = "cBCurrentHide3";
            this.cBCurrentHide3.UseVisualStyleBackColor = true;
            this.cBCurrentHide3.CheckedChanged += new System.EventHandler(this.cBCurrentHide3_CheckedChanged);
            // 
            // cBCurrentHide2
            // 
            resources.ApplyResources(this.cBCurrentHide2, "cBCurrentHide2");
            this.cBCurrentHide2.Name = "cBCurrentHide2";
            this.cBCurrentHide2.UseVisualStyleBackColor = true;
            this.cBCurrentHide2.CheckedChanged += new System.EventHandler(this.cBCurrentHide2_CheckedChanged);
            // 
            // cBCurrentHide1
            // 
            resources.ApplyResources(this.cBCurrentHide1, "cBCurrentHide1");
            this.cBCurrentHide1.Name = "cBCurrentHide1";
            this.cBCurrentHide1.UseVisualStyleBackColor = true;
            this.cBCurrentHide1.CheckedChanged += new System.EventHandler(this.cBCurrentHide1_CheckedChanged);
            // 
            // btnCurrentHideAll
            // 
            resources.ApplyResources(this.btnCurrentHideAll, "btnCurrentHideAll");
            this.btnCurrentHideAll.Name = "btnCurrentHideAll";
            this.btnCurrentHideAll.UseVisualStyleBackColor = true;
            this.btnCurrentHideAll.Click += new System.EventHandler(this.btnCurrentDelAll_Click);
            // 
            // lblCurrentSmooth
            // 
            resources.ApplyResources(this.lblCurrentSmooth, "lblCurrentSmooth");
            this.lblCurrentSmooth.Name = "lblCurrentSmooth";
            // 
            // tBarCurrentTime
            // 
            resources.ApplyResources(this.tBarCurrentTime, "tBarCurrentTime");
            this.tBarCurrentTime.Name = "tBarCurrentTime";
            this.tBarCurrentTime.Scroll += new System.EventHandler(this.tBarCurrentTime_Scroll);
            // 
            // chartMotorCurrentTime
            // 
            resources.ApplyResources(this.chartMotorCurrentTime, "chartMotorCurrentTime");
            this.chartMotorCurrentTime.Name = "chartMotorCurrentTime";
            this.chartMotorCurrentTime.ScrollGrace = 0D;
            this.chartMotorCurrentTime.ScrollMaxX = 0D;
            this.chartMotorCurrentTime.ScrollMaxY = 0D;
            this.chartMotorCurrentTime.ScrollMaxY2 = 0D;
            this.chartMotorCurrentTime.ScrollMinX = 0D;
            this.chartMotorCurrentTime.ScrollMinY = 0D;
            this.chartMotorCurrentTime.ScrollMinY2 = 0D;
            // 
            // PageStepSpeedChart
            // 
            this.PageStepSpeedChart.Controls.Add(this.SP_NextFill1);
            this.PageStepSpeedChart.Controls.Add(this.SP_NextFill2);
            this.PageStepSpeedChart.Controls.Add(this.SP_NextFill3);
            this.PageStepSpeedChart.Controls.Add(this.SP_NextFill4);
            this.PageStepSpeedChart.Controls.Add(this.SP_NextFill5);
            this.PageStepSpeedChart.Controls.Add(this.SP_NextFill6);
            this.PageStepSpeedChart.Controls.Add(this.SP_NextFill7);
            this.PageStepSpeedChart.Controls.Add(this.SP_NextFill8);
            this.PageStepSpeedChart.Controls.Add(this.SP_NextFill9);
            this.PageStepSpeedChart.Controls.Add(this.SP_NextFill10);
            this.PageStepSpeedChart.Controls.Add(this.btnStepHideAll);
            this.PageStepSpeedChart.Controls.Add(this.cBSpeedStepHide10);
            this.PageStepSpeedChart.Controls.Add(this.cBSpeedStepHide9);
            this.PageStepSpeedChart.Controls.Add(this.cBSpeedStepHide8);
            this.PageStepSpeedChart.Controls.Add(this.cBSpeedStepHide7);
            this.PageStepSpeedChart.Controls.Add(this.cBSpeedStepHide6);
            this.PageStepSpeedChart.Controls.Add(this.cBSpeedStepHide5);
            this.PageStepSpeedChart.Controls.Add(this.cBSpeedStepHide4);
            this.PageStepSpeedChart.Controls.Add(this.cBSpeedStepHide3);
            this.PageStepSpeedChart.Controls.Add(this.cBSpeedStepHide2);
            this.PageStepSpeedChart.Controls.Add(this.cBSpeedStepHide1);
            this.PageStepSpeedChart.Controls.Add(this.btnStepLoad);
            this.PageStepSpeedChart.Controls.Add(this.btnStepDelAll);
            this.PageStepSpeedChart.Controls.Add(this.label12);
            this.PageStepSpeedChart.Controls.Add(this.label13);
            this.PageStepSpeedChart.Controls.Add(this.btnStepSave);
            this.PageStepSpeedChart.Controls.Add(this.textBox1);
            this.PageStepSpeedChart.Controls.Add(this.tBarStep);
            this.PageStepSpeedChart.Controls.Add(this.chartMotorSpeedTime);
            resources.ApplyResources(this.PageStepSpeedChart, "PageStepSpeedChart");
            this.PageStepSpeedChart.Name = "PageStepSpeedChart";
            this.PageStepSpeedChart.UseVisualStyleBackColor = true;
            // 
            // SP_NextFill1
            // 
            resources.ApplyResources(this.SP_NextFill1, "SP_NextFill1");
            this.SP_NextFill1.Name = "SP_NextFill1";
            // 
            // SP_NextFill2
            // 
            resources.ApplyResources(this.SP_NextFill2, "SP_NextFill2");
            this.SP_NextFill2.Name = "SP_NextFill2";
            // 
            // SP_NextFill3
            // 
            resources.ApplyResources(this.SP_NextFill3, "SP_NextFill3");
            this.SP_NextFill3.Name = "SP_NextFill3";
            // 
            // SP_NextFill4
            // 
            resources.ApplyResources(this.SP_NextFill4, "SP_NextFill4");
            this.SP_NextFill4.Name = "SP_NextFill4";
            // 
            // SP_NextFill5
            // 
            resources.ApplyResources(this.SP_NextFill5, "SP_NextFill5");
            this.SP_NextFill5.Name = "SP_NextFill5";
            // 
            // SP_NextFill6
            // 
            resources.ApplyResources(this.SP_NextFill6, "SP_NextFill6");
            this.SP_NextFill6.Name = "SP_NextFill6";
            // 
            // SP_NextFill7
            // 
            resources.ApplyResources(this.SP_NextFill7, "SP_NextFill7");
            this.SP_NextFill7.Name = "SP_NextFill7";
            // 
            // SP_NextFill8
            // 
            resources.ApplyResources(this.SP_NextFill8, "SP_NextFill8");
            this.SP_NextFill8.Name = "SP_NextFill8";
            // 
            // SP_NextFill9
            // 
            resources.ApplyResources(this.SP_NextFill9, "SP_NextFill9");
            this.SP_NextFill9.Name = "SP_NextFill9";
            // 
            // SP_NextFill10
            // 
            resources.ApplyResources(this.SP_NextFill10, "SP_NextFill10");
            this.SP_NextFill10.Name = "SP_NextFill10";
            // 
            // btnStepHideAll
            // 
            resources.ApplyResources(this.btnStepHideAll, "btnStepHideAll");
            this.btnStepHideAll.Name = "btnStepHideAll";
            this.btnStepHideAll.UseVisualStyleBackColor = true;
            this.btnStepHideAll.Click += new System.EventHandler(this.btnStepHideAll_Click);
            // 
            // cBSpeedStepHide10
            // 
            resources.ApplyResources(this.cBSpeedStepHide10, "cBSpeedStepHide10");
            this.cBSpeedStepHide10.Name = "cBSpeedStepHide10";
            this.cBSpeedStepHide10.UseVisualStyleBackColor = true;
            this.cBSpeedStepHide10.CheckedChanged += new System.EventHandler(this.cBSpeedStepHide10_CheckedChanged);
            // 
            // cBSpeedStepHide9
            // 
            resources.ApplyResources(this.cBSpeedStepHide9, "cBSpeedStepHide9");
            this.cBSpeedStepHide9.Name = "cBSpeedStepHide9";
            this.cBSpeedStepHide9.UseVisualStyleBackColor = true;
            this.cBSpeedStepHide9.CheckedChanged += new System.EventHandler(this.cBSpeedStepHide9_CheckedChanged);
            // 
            // cBSpeedStepHide8
            // 
            resources.ApplyResources(this.cBSpeedStepHide8, "cBSpeedStepHide8");
            this.cBSpeedStepHide8.Name = "cBSpeedStepHide8";
            this.cBSpeedStepHide8.UseVisualStyleBackColor = true;
            this.cBSpeedStepHide8.CheckedChanged += new System.EventHandler(this.cBSpeedStepHide8_CheckedChanged);
            // 
            // cBSpeedStepHide7
            // 
            resources.ApplyResources(this.cBSpeedStepHide7, "cBSpeedStepHide7");
            this.cBSpeedStepHide7.Name = "cBSpeedStepHide7";
            this.cBSpeedStepHide7.UseVisualStyleBackColor = true;
            this.cBSpeedStepHide7.CheckedChanged += new System.EventHandler(this.cBSpeedStepHide7_CheckedChanged);
            // 
            // cBSpeedStepHide6
            // 
            resources.ApplyResources(this.cBSpeedStepHide6, "cBSpeedStepHide6");
            this.cBSpeedStepHide6.Name = "cBSpeedStepHide6";
            this.cBSpeedStepHide6.UseVisualStyleBackColor = true;
            this.cBSpeedStepHide6.CheckedChanged += new System.EventHandler(this.cBSpeedStepHide6_CheckedChanged);
            // 
            // cBSpeedStepHide5
            // 
            resources.ApplyResources(this.cBSpeedStepHide5, "cBSpeedStepHide5");
            this.cBSpeedStepHide5.Name = "cBSpeedStepHide5";
            this.cBSpeedStepHide5.UseVisualStyleBackColor = true;
            this.cBSpeedStepHide5.CheckedChanged += new System.EventHandler(this.cBSpeedStepHide5_CheckedChanged);
            // 
            // cBSpeedStepHide4
            // 
            resources.ApplyResources(this.cBSpeedStepHide4, "cBSpeedStepHide4");
            this.cBSpeedStepHide4.Name = "cBSpeedStepHide4";
            this.cBSpeedStepHide4.UseVisualStyleBackColor = true;
            this.cBSpeedStepHide4.CheckedChanged += new System.EventHandler(this.cBSpeedStepHide4_CheckedChanged);
            // 
            // cBSpeedStepHide3
            // 
            resources.ApplyResources(this.cBSpeedStepHide3, "cBSpeedStepHide3");
            this.cBSpeedStepHide3.Name = "cBSpeedStepHide3";
            this.cBSpeedStepHide3.UseVisualStyleBackColor = true;
            this.cBSpeedStepHide3.CheckedChanged += new System.EventHandler(this.cBSpeedStepHide3_CheckedChanged);
            // 
            // cBSpeedStepHide2
            // 
            resources.ApplyResources(this.cBSpeedStepHide2, "cBSpeedStepHide2");
            this.cBSpeedStepHide2.Name = "cBSpeedStepHide2";
            this.cBSpeedStepHide2.UseVisualStyleBackColor = true;
            this.cBSpeedStepHide2.CheckedChanged += new System.EventHandler(this.cBSpeedStepHide2_CheckedChanged);
            // 
            // cBSpeedStepHide1
            // 
            resources.ApplyResources(this.cBSpeedStepHide1, "cBSpeedStepHide1");
            this.cBSpeedStepHide1.Name = "cBSpeedStepHide1";
            this.cBSpeedStepHide1.UseVisualStyleBackColor = true;
            this.cBSpeedStepHide1.CheckedChanged += new System.EventHandler(this.cBSpeedStepHide1_CheckedChanged);
            // 
            // btnStepLoad
            // 
            resources.ApplyResources(this.btnStepLoad, "btnStepLoad");
            this.btnStepLoad.Name = "btnStepLoad";
            this.btnStepLoad.UseVisualStyleBackColor = true;
            this.btnStepLoad.Click += new System.EventHandler(this.btnStepLoad_Click);
            // 
            // btnStepDelAll
            // 
            resources.ApplyResources(this.btnStepDelAll, "btnStepDelAll");
            this.btnStepDelAll.Name = "btnStepDelAll";
            this.btnStepDelAll.UseVisualStyleBackColor = true;
            this.btnStepDelAll.Click += new System.EventHandler(this.btnStepDelAll_Click);
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // btnStepSave
            // 
            resources.ApplyResources(this.btnStepSave, "btnStepSave");
            this.btnStepSave.Name = "btnStepSave";
            this.btnStepSave.UseVisualStyleBackColor = true;
            this.btnStepSave.Click += new System.EventHandler(this.btnStepSave_Click);
            // 
            // textBox1
            // 
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.Name = "textBox1";
            // 
            // tBarStep
            // 
            resources.ApplyResources(this.tBarStep, "tBarStep");
            this.tBarStep.Name = "tBarStep";
            this.tBarStep.Scroll += new System.EventHandler(this.tBarStep_Scroll);
            // 
            // chartMotorSpeedTime
            // 
            resources.ApplyResources(this.chartMotorSpeedTime, "chartMotorSpeedTime");
            this.chartMotorSpeedTime.Name = "chartMotorSpeedTime";
            this.chartMotorSpeedTime.ScrollGrace = 0D;
            this.chartMotorSpeedTime.ScrollMaxX = 0D;
            this.chartMotorSpeedTime.ScrollMaxY = 0D;
            this.chartMotorSpeedTime.ScrollMaxY2 = 0D;
            this.chartMotorSpeedTime.ScrollMinX = 0D;
            this.chartMotorSpeedTime.ScrollMinY = 0D;
            this.chartMotorSpeedTime.ScrollMinY2 = 0D;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.IdentTabControl);
            this.Name = "IdentificationControl";
            this.IdentTabControl.ResumeLayout(false);
            this.PageSettings.ResumeLayout(false);
            this.PageSettings.PerformLayout();
            this.grpStepSettings.ResumeLayout(false);
            this.grpStepSettings.PerformLayout();
            this.grpCurrentSettings.ResumeLayout(false);
            this.grpCurrentSettings.PerformLayout();
            this.grpInertiaSettings.ResumeLayout(false);
            this.grpInertiaSettings.PerformLayout();
            this.grpPRBSSettings.ResumeLayout(false);
            this.grpPRBSSettings.PerformLayout();
            this.PageMain.ResumeLayout(false);
            this.grpControlQuality.ResumeLayout(false);
            this.grpControlQuality.PerformLayout();
            this.grpIdentControl.ResumeLayout(false);
            this.grpIdentControl.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panelRKausmessen.ResumeLayout(false);
            this.panelRKausmessen.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbDonePrbs_Current)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDonePrbs_Position)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDonePrbs_Speed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDoneCurrent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDoneInertia)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDoneCurrentController)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDonePrbs)).EndInit();
            this.panelStepResponse.ResumeLayout(false);
            this.panelStepResponse.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbDoneStepNew)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDoneStepOld)).EndInit();
            this.grpManJog.ResumeLayout(false);
            this.grpManJog.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackManJogSpeed)).EndInit();
            this.PageBodeChart.ResumeLayout(false);
            this.PageBodeChart.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.PageBodeDrzTrq.ResumeLayout(false);
            this.PageBodeDrzTrq.PerformLayout();
            this.PageFrictionChart.ResumeLayout(false);
            this.PageFrictionChart.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tBarFriction)).EndInit();
            this.PageMotorTorqueChart.ResumeLayout(false);
            this.PageMotorTorqueChart.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tBarTorque)).EndInit();
            this.PageMotorSpeedChart.ResumeLayout(false);
            this.PageMotorSpeedChart.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tBarSpeed)).EndInit();
            this.PageMotorCurrentFrequencyChart.ResumeLayout(false);
            this.PageMotorCurrentFrequencyChart.PerformLayout();
            this.PageMotorCurrentTimeChart.ResumeLayout(false);
            this.PageMotorCurrentTimeChart.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tBarCurrentTime)).EndInit();
            this.PageStepSpeedChart.ResumeLayout(false);
            this.PageStepSpeedChart.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tBarStep)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
