/*
 * Holds the state and start-up of a WinForms user control that implements IAddInControl. The state
 * covers the device and the identification manager, a tracer and a worker thread, the controls the
 * designer creates, fixed-size buffers of chart curves and their data, flags for input checks, and
 * flags that mark stages as done. The constructor runs in a fixed order: InitializeComponent
 * first, then the tracer, then chart setup through InitialiseCharts, then clearing six
 * step-response quality labels. Most curve buffers have ten slots, the same as the ChartColours
 * palette; the Bode amplitude and phase buffers have eleven and the Bode Drz buffers have five.
 */
using System.Windows.Forms;
using LoadIdentificationAddIn.DBMethods;
using LoadIdentificationAddIn.Methods;
using LoadIdentificationAddIn.Manager;
using ZedGraph;
using Microsoft.Practices.Unity;
using LoadIdentificationAddIn.ContainerClasses;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using System.Threading;
using Lanrovel.Model.Network;
using System.ComponentModel;
using Lanrovel.Gui.ParameterToolbox;
using System.Drawing;
using Lanrovel.Model.Device;
using LoadIdentificationAddIn.Contracts;
using LoadIdentificationAddIn.LXD;
using Lanrovel.Model.Device_v01;
using LoadIdentificationAddIn.Methods.i700;
using LoadIdentificationAddIn.Methods.i900;
using LoadIdentificationAddIn.GUI.DataTransfer;
using IdentificationAddIn.LoadIdentification;

namespace LoadIdentificationAddIn.GUI
{
    public partial class IdentificationControl : UserControl, IAddInControl
    {
        // Device and Manager Objects
        private Lanrovel.Model.Device.IDeviceDescription DeviceDescription;
        /// <summary>
        /// Declared with no initializer, so it is null until some code assigns it; the constructor
        /// shown does not assign it.
        /// </summary>
        private LoadIdentificationAddIn.Manager.IdentificationManager IdentManager;
        /// <summary>
        /// Assigned only in the constructor, right after InitializeComponent returns. Any code that
        /// InitializeComponent runs therefore still sees Tracer as null.
        /// </summary>
        private Lanrovel.Engineering.ITracing Tracer;
        /// <summary>
        /// Null until assigned; nothing in the constructor creates or starts a thread.
        /// </summary>
        private System.Threading.Thread WorkerThread;

        // Results
        private LoadIdentificationAddIn.ContainerClasses.AnalysisResult LatestResults;

        /// <summary>
        /// Backing field for the Device property. It is a separate field from DeviceDescription,
        /// and setting one does not change the other.
        /// </summary>
        private Lanrovel.Model.Device.IDevice device;

        /// <summary>
        /// Plain get/set with no checks and no change event, so any value, null included, is stored
        /// as given and read back unchanged.
        /// </summary>
        public Lanrovel.Model.Device.IDevice Device
        {
            get { return device; }
            set { device = value; }
        }

        private string Geraetename;

        #region Controls

        /// <summary>
        /// None of the control fields in this region has an initializer, so each stays null until
        /// assigned. The constructor touches labels only after InitializeComponent, so these fields
        /// must be set by then or the label writes throw NullReferenceException.
        /// </summary>
        private System.Windows.Forms.TabControl IdentTabControl;
        private System.Windows.Forms.TabPage PageSettings;
        private System.Windows.Forms.TabPage PageMain;
        private System.Windows.Forms.Button btManJogStop;
        private System.Windows.Forms.Button btManJogNeg;
        private System.Windows.Forms.Button btManJogPos;
        private System.Windows.Forms.Button btManJogSetRef;
        private System.Windows.Forms.TrackBar trackManJogSpeed;
        private System.Windows.Forms.GroupBox grpManJog;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btSettingsDefault;
        private System.Windows.Forms.GroupBox grpStepSettings;
        private System.Windows.Forms.Label label72;
        private System.Windows.Forms.TextBox txtToleranceStep;
        private System.Windows.Forms.Label label64;
        private System.Windows.Forms.TextBox txtSpeedStep2;
        private System.Windows.Forms.ComboBox cbUnitStep;
        private System.Windows.Forms.Button btHelpSprung;
        private System.Windows.Forms.Label lblEinheitSprung;
        private System.Windows.Forms.TextBox txtSpeedStep1;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.GroupBox grpCurrentSettings;
        private System.Windows.Forms.ComboBox cbUnitCurrent;
        private System.Windows.Forms.TextBox txtSpeedCurrent2;
        private System.Windows.Forms.Button btHelpStrom;
        private System.Windows.Forms.Label lblEinheitTrapez;
        private System.Windows.Forms.TextBox txtSpeedCurrent1;
        private System.Windows.Forms.Label label75;
        private System.Windows.Forms.GroupBox grpInertiaSettings;
        private System.Windows.Forms.TextBox txtSpeedInertia2;
        private System.Windows.Forms.ComboBox cbUnitInertia;
        private System.Windows.Forms.Button btHelpMasse;
        private System.Windows.Forms.Label lblEinheitDreieck;
        private System.Windows.Forms.TextBox txtSpeedInertia1;
        private System.Windows.Forms.Label label80;
        private System.Windows.Forms.GroupBox grpPRBSSettings;
        private System.Windows.Forms.Button btHelpPRBS;
        private System.Windows.Forms.Label label70;
        private System.Windows.Forms.TextBox txtPrbsAmplitude;
        private System.Windows.Forms.Label label71;
        private System.Windows.Forms.GroupBox grpIdentControl;
        private System.Windows.Forms.Panel panelStepResponse;
        private System.Windows.Forms.CheckBox checkStepSettingsNew;
        private System.Windows.Forms.CheckBox checkStepSettingsOld;
        private System.Windows.Forms.CheckBox checkDoStage_StepResponse;
        private System.Windows.Forms.CheckBox checkDoStage_Current;
        private System.Windows.Forms.CheckBox checkDoStage_Inertia;
        private System.Windows.Forms.CheckBox checkDoStage_PRBS;
        private System.Windows.Forms.Button btIdentAbort;
        private System.Windows.Forms.Button btIdentStart;
        /// <summary>
        /// One identification control field exists for each of the suffixes 9400, 8400, i700 and
        /// i900, and i750 is declared at the end of the region. Each one pairs with a results
        /// control that has the same suffix.
        /// </summary>
        private IdentificationControl9400 Control9400;
        private IdentificationControl8400 Control8400;
        private IdentificationControli700 Controli700;
        private IdentificationControli900 Controli900;
        private System.Windows.Forms.TabPage PageBodeChart;
        private System.Windows.Forms.TabPage PageFrictionChart;
        private System.Windows.Forms.TabPage PageMotorCurrentTimeChart;
        private System.Windows.Forms.TabPage PageMotorCurrentFrequencyChart;
        private System.Windows.Forms.TabPage PageMotorSpeedChart;
        private System.Windows.Forms.TabPage PageMotorTorqueChart;
        private ZedGraph.ZedGraphControl chartFriction;
        private ZedGraph.ZedGraphControl chartMotorCurrentTime;
        private ZedGraph.ZedGraphControl chartMotorCurrentFrequency;
        private ZedGraph.ZedGraphControl chartMotorSpeed;
        private ZedGraph.ZedGraphControl chartMotorTorque;
        private ZedGraph.ZedGraphControl chartBode;
        private Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent parameterMonitor;
        private System.Windows.Forms.PictureBox pbDoneCurrent;
        private System.Windows.Forms.PictureBox pbDoneInertia;
        private System.Windows.Forms.PictureBox pbDonePrbs;
        private System.Windows.Forms.PictureBox pbDoneStepNew;
        private System.Windows.Forms.PictureBox pbDoneStepOld;
        private System.Windows.Forms.GroupBox grpControlQuality;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblSettlingTimeNew;
        private System.Windows.Forms.Label lblRiseTimeNew;
        private System.Windows.Forms.Label lblSettlingTimeOld;
        private System.Windows.Forms.Label lblRiseTimeOld;
        private System.Windows.Forms.Label lblOvershootNew;
        private System.Windows.Forms.Label lblOvershootOld;
        private System.Windows.Forms.Label lblActiveStage;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ProgressBar pBarStage;
        /// <summary>
        /// Results controls that match the suffixed identification controls above, with the i750
        /// pair declared at the end of the region.
        /// </summary>
        private ResultsControl9400 Results9400;
        private ResultsControl8400 Results8400;
        private ResultsControli700 Resultsi700;
        private ResultsControli900 Resultsi900;
        private System.Windows.Forms.CheckBox checkDoStage_CurrentController;
        private System.Windows.Forms.PictureBox pbDoneCurrentController;
        private System.Windows.Forms.Button btContinue;
        private System.Windows.Forms.TrackBar tBarCurrentTime;
        private System.Windows.Forms.TrackBar tBarFriction;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.TrackBar tBarTorque;
        private System.Windows.Forms.Label lblTorqueSmooth;
        private System.Windows.Forms.Button btnTorqueDelAll;
        private System.Windows.Forms.Button btnCurrentHideAll;
        private System.Windows.Forms.Label lblCurrentSmooth;
        private System.Windows.Forms.Button btnFrictionDelAll;
        private System.Windows.Forms.Label lblFrictionSmooth;
        private System.Windows.Forms.Label lblFrictionGraph;
        private System.Windows.Forms.Button btnFrictionSave;
        private System.Windows.Forms.Button btnSpeedDelAll;
        private System.Windows.Forms.Label lblSpeedSmooth;
        private System.Windows.Forms.TrackBar tBarSpeed;
        private System.Windows.Forms.Button btnBodeDelAll;
        private System.Windows.Forms.Label lblBodeGraph;
        private System.Windows.Forms.Button btnBodeDel;
        private System.Windows.Forms.TextBox txtBode;
        private System.Windows.Forms.Button btnFrictionShow;
        private System.Windows.Forms.TabPage PageBodeDrzTrq;
        private System.Windows.Forms.Button btnBodeDrzDel;
        private ZedGraph.ZedGraphControl chartBodeDrz;
        private System.Windows.Forms.Label label74;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Panel panelRKausmessen;
        private System.Windows.Forms.PictureBox pbDonePrbs_Position;
        private System.Windows.Forms.PictureBox pbDonePrbs_Speed;
        private System.Windows.Forms.CheckBox checkRA_Position;
        private System.Windows.Forms.CheckBox checkRA_Speed;
        private System.Windows.Forms.CheckBox checkDoStage_RA_ausmessen;
        private System.Windows.Forms.PictureBox pbDonePrbs_Current;
        private System.Windows.Forms.CheckBox checkRA_Current;
        private System.Windows.Forms.RadioButton auswahlAchseB;
        private System.Windows.Forms.RadioButton auswahlAchseA;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.CheckBox PdoCheckBox;
        /// <summary>
        /// The ten friction hide boxes are declared out of numeric order. Each hide family
        /// (Friction, FrictionTorque, FrictionSpeed, SpeedStep, Spectral, Current, Bode) has ten
        /// boxes numbered 1 to 10, and Bode adds an eleventh below.
        /// </summary>
        private System.Windows.Forms.CheckBox cBFrictionHide1;
        private System.Windows.Forms.CheckBox cBFrictionHide8;
        private System.Windows.Forms.CheckBox cBFrictionHide7;
        private System.Windows.Forms.CheckBox cBFrictionHide6;
        private System.Windows.Forms.CheckBox cBFrictionHide5;
        private System.Windows.Forms.CheckBox cBFrictionHide4;
        private System.Windows.Forms.CheckBox cBFrictionHide3;
        private System.Windows.Forms.CheckBox cBFrictionHide2;
        private System.Windows.Forms.CheckBox cBFrictionHide10;
        private System.Windows.Forms.CheckBox cBFrictionHide9;
        private System.Windows.Forms.Button btnFrictionHideAll;
        private System.Windows.Forms.TabPage PageStepSpeedChart;
        private ZedGraph.ZedGraphControl chartMotorSpeedTime;
        private System.Windows.Forms.CheckBox cBFrictionTorqueHide10;
        private System.Windows.Forms.CheckBox cBFrictionTorqueHide9;
        private System.Windows.Forms.CheckBox cBFrictionTorqueHide8;
        private System.Windows.Forms.CheckBox cBFrictionTorqueHide7;
        private System.Windows.Forms.CheckBox cBFrictionTorqueHide6;
        private System.Windows.Forms.CheckBox cBFrictionTorqueHide5;
        private System.Windows.Forms.CheckBox cBFrictionTorqueHide4;
        private System.Windows.Forms.CheckBox cBFrictionTorqueHide3;
        private System.Windows.Forms.CheckBox cBFrictionTorqueHide2;
        private System.Windows.Forms.CheckBox cBFrictionTorqueHide1;
        private System.Windows.Forms.CheckBox cBFrictionSpeedHide10;
        private System.Windows.Forms.CheckBox cBFrictionSpeedHide9;
        private System.Windows.Forms.CheckBox cBFrictionSpeedHide8;
        private System.Windows.Forms.CheckBox cBFrictionSpeedHide7;
        private System.Windows.Forms.CheckBox cBFrictionSpeedHide6;
        private System.Windows.Forms.CheckBox cBFrictionSpeedHide5;
        private System.Windows.Forms.CheckBox cBFrictionSpeedHide4;
        private System.Windows.Forms.CheckBox cBFrictionSpeedHide3;
        private System.Windows.Forms.CheckBox cBFrictionSpeedHide2;
        private System.Windows.Forms.CheckBox cBFrictionSpeedHide1;
        private System.Windows.Forms.Button btnStepHideAll;
        private System.Windows.Forms.CheckBox cBSpeedStepHide10;
        private System.Windows.Forms.CheckBox cBSpeedStepHide9;
        private System.Windows.Forms.CheckBox cBSpeedStepHide8;
        private System.Windows.Forms.CheckBox cBSpeedStepHide7;
        private System.Windows.Forms.CheckBox cBSpeedStepHide6;
        private System.Windows.Forms.CheckBox cBSpeedStepHide5;
        private System.Windows.Forms.CheckBox cBSpeedStepHide4;
        private System.Windows.Forms.CheckBox cBSpeedStepHide3;
        private System.Windows.Forms.CheckBox cBSpeedStepHide2;
        private System.Windows.Forms.CheckBox cBSpeedStepHide1;
        private System.Windows.Forms.Button btnStepLoad;
        private System.Windows.Forms.Button btnStepDelAll;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Button btnStepSave;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.TrackBar tBarStep;
        private System.Windows.Forms.Button btnSpectralHideAll;
        private System.Windows.Forms.CheckBox cBSpectralHide10;
        private System.Windows.Forms.CheckBox cBSpectralHide9;
        private System.Windows.Forms.CheckBox cBSpectralHide8;
        private System.Windows.Forms.CheckBox cBSpectralHide7;
        private System.Windows.Forms.CheckBox cBSpectralHide6;
        private System.Windows.Forms.CheckBox cBSpectralHide5;
        private System.Windows.Forms.CheckBox cBSpectralHide4;
        private System.Windows.Forms.CheckBox cBSpectralHide3;
        private System.Windows.Forms.CheckBox cBSpectralHide2;
        private System.Windows.Forms.CheckBox cBSpectralHide1;
        private System.Windows.Forms.Button btnSpectralLoad;
        private System.Windows.Forms.Button btnSpectralDelAll;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Button btnSpectralSave;
        private System.Windows.Forms.TextBox textBox3;
        private System.Windows.Forms.CheckBox cBCurrentHide10;
        private System.Windows.Forms.CheckBox cBCurrentHide9;
        private System.Windows.Forms.CheckBox cBCurrentHide8;
        private System.Windows.Forms.CheckBox cBCurrentHide7;
        private System.Windows.Forms.CheckBox cBCurrentHide6;
        private System.Windows.Forms.CheckBox cBCurrentHide5;
        private System.Windows.Forms.CheckBox cBCurrentHide4;
        private System.Windows.Forms.CheckBox cBCurrentHide3;
        private System.Windows.Forms.CheckBox cBCurrentHide2;
        private System.Windows.Forms.CheckBox cBCurrentHide1;
        private System.Windows.Forms.CheckBox cBBodeHide10;
        private System.Windows.Forms.CheckBox cBBodeHide9;
        private System.Windows.Forms.CheckBox cBBodeHide8;
        private System.Windows.Forms.CheckBox cBBodeHide7;
        private System.Windows.Forms.CheckBox cBBodeHide6;
        private System.Windows.Forms.CheckBox cBBodeHide5;
        private System.Windows.Forms.CheckBox cBBodeHide4;
        private System.Windows.Forms.CheckBox cBBodeHide3;
        private System.Windows.Forms.CheckBox cBBodeHide2;
        private System.Windows.Forms.CheckBox cBBodeHide1;
        private System.Windows.Forms.Button btnBodeLoad;
        private System.Windows.Forms.Button btnBodeSave;
        private System.Windows.Forms.CheckBox cBBodeDrzPartHide5;
        private System.Windows.Forms.CheckBox cBBodeDrzPartHide4;
        private System.Windows.Forms.CheckBox cBBodeDrzPartHide3;
        private System.Windows.Forms.CheckBox cBBodeDrzPartHide2;
        private System.Windows.Forms.CheckBox cBBodeDrzPartHide1;
        /// <summary>
        /// Ten Bode selection radio buttons numbered 1 to 10, declared out of order. That is one
        /// fewer than the eleven Bode hide boxes.
        /// </summary>
        private System.Windows.Forms.RadioButton radioSelBode1;
        private System.Windows.Forms.RadioButton radioSelBode2;
        private System.Windows.Forms.RadioButton radioSelBode10;
        private System.Windows.Forms.RadioButton radioSelBode9;
        private System.Windows.Forms.RadioButton radioSelBode8;
        private System.Windows.Forms.RadioButton radioSelBode7;
        private System.Windows.Forms.RadioButton radioSelBode6;
        private System.Windows.Forms.RadioButton radioSelBode5;
        private System.Windows.Forms.RadioButton radioSelBode4;
        private System.Windows.Forms.RadioButton radioSelBode3;
        private System.Windows.Forms.Button btnBodeHelp;
        /// <summary>
        /// Four label families (BP, RK, SA, SP) with ten NextFill labels each, numbered 1 to 10,
        /// which matches the ten-slot curve buffers.
        /// </summary>
        private System.Windows.Forms.Label BP_NextFill1;
        private System.Windows.Forms.Label BP_NextFill2;
        private System.Windows.Forms.Label BP_NextFill3;
        private System.Windows.Forms.Label BP_NextFill4;
        private System.Windows.Forms.Label BP_NextFill5;
        private System.Windows.Forms.Label BP_NextFill6;
        private System.Windows.Forms.Label BP_NextFill7;
        private System.Windows.Forms.Label BP_NextFill8;
        private System.Windows.Forms.Label BP_NextFill9;
        private System.Windows.Forms.Label BP_NextFill10;
        private System.Windows.Forms.Label RK_NextFill1;
        private System.Windows.Forms.Label RK_NextFill2;
        private System.Windows.Forms.Label RK_NextFill3;
        private System.Windows.Forms.Label RK_NextFill4;
        private System.Windows.Forms.Label RK_NextFill5;
        private System.Windows.Forms.Label RK_NextFill6;
        private System.Windows.Forms.Label RK_NextFill7;
        private System.Windows.Forms.Label RK_NextFill8;
        private System.Windows.Forms.Label RK_NextFill9;
        private System.Windows.Forms.Label RK_NextFill10;
        private System.Windows.Forms.Label SA_NextFill1;
        private System.Windows.Forms.Label SA_NextFill2;
        private System.Windows.Forms.Label SA_NextFill3;
        private System.Windows.Forms.Label SA_NextFill4;
        private System.Windows.Forms.Label SA_NextFill5;
        private System.Windows.Forms.Label SA_NextFill6;
        private System.Windows.Forms.Label SA_NextFill7;
        private System.Windows.Forms.Label SA_NextFill8;
        private System.Windows.Forms.Label SA_NextFill9;
        private System.Windows.Forms.Label SA_NextFill10;
        private System.Windows.Forms.Label SP_NextFill1;
        private System.Windows.Forms.Label SP_NextFill2;
        private System.Windows.Forms.Label SP_NextFill3;
        private System.Windows.Forms.Label SP_NextFill4;
        private System.Windows.Forms.Label SP_NextFill5;
        private System.Windows.Forms.Label SP_NextFill6;
        private System.Windows.Forms.Label SP_NextFill7;
        private System.Windows.Forms.Label SP_NextFill8;
        private System.Windows.Forms.Label SP_NextFill9;
        private System.Windows.Forms.Label SP_NextFill10;
        private System.Windows.Forms.RadioButton SA_alsOrdnung;
        private System.Windows.Forms.RadioButton SA_inHz;
        private System.Windows.Forms.Label Versionslabel;
        private System.Windows.Forms.Button btnBodeFit;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.RadioButton fitChooseDMS;
        private System.Windows.Forms.PictureBox pictureBox4;
        private System.Windows.Forms.RadioButton fitChooseZMS;
        private System.Windows.Forms.RadioButton fitChooseEMS;
        private System.Windows.Forms.PictureBox pictureBox5;
        private System.Windows.Forms.RadioButton fitChooseKA;
        private System.Windows.Forms.RadioButton fitChooseSTR;
        private System.Windows.Forms.PictureBox pictureBox6;
        private System.Windows.Forms.CheckBox cBBodeHide11;
        private System.Windows.Forms.CheckBox checkBoxAutoSave;
        private System.Windows.Forms.Label AutosaveText;
        private System.Windows.Forms.TextBox AutosavePfad;
        private System.Windows.Forms.RadioButton radioBtnDo_PRBS;
        private System.Windows.Forms.RadioButton radioBtnDo_LowMFE;
        private System.Windows.Forms.RadioButton radioBtnDo_MFE;
        private System.Windows.Forms.RadioButton radioBtnRa_LowMFE;
        private System.Windows.Forms.RadioButton radioBtnRa_MFE;
        private System.Windows.Forms.RadioButton radioBtnRa_PRBS;
        private System.Windows.Forms.Label Strecke_Trapez;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label Strecke_Dreieck;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Panel panel1;
        /// <summary>
        /// There are eleven BodePlot tooltips, one for each of the eleven Bode hide boxes. The
        /// Reibung, Spectral and Step families have ten tooltips each, and Reibung_toolTip06 is
        /// declared after 10.
        /// </summary>
        private System.Windows.Forms.ToolTip BodePlot_toolTip11;
        private System.Windows.Forms.ToolTip BodePlot_toolTip10;
        private System.Windows.Forms.ToolTip BodePlot_toolTip09;
        private System.Windows.Forms.ToolTip BodePlot_toolTip08;
        private System.Windows.Forms.ToolTip BodePlot_toolTip07;
        private System.Windows.Forms.ToolTip BodePlot_toolTip06;
        private System.Windows.Forms.ToolTip BodePlot_toolTip05;
        private System.Windows.Forms.ToolTip BodePlot_toolTip04;
        private System.Windows.Forms.ToolTip BodePlot_toolTip03;
        private System.Windows.Forms.ToolTip BodePlot_toolTip02;
        private System.Windows.Forms.ToolTip BodePlot_toolTip01;
        private System.Windows.Forms.ToolTip Reibung_toolTip01;
        private System.Windows.Forms.ToolTip Reibung_toolTip02;
        private System.Windows.Forms.ToolTip Reibung_toolTip03;
        private System.Windows.Forms.ToolTip Reibung_toolTip04;
        private System.Windows.Forms.ToolTip Reibung_toolTip05;
        private System.Windows.Forms.ToolTip Reibung_toolTip07;
        private System.Windows.Forms.ToolTip Reibung_toolTip08;
        private System.Windows.Forms.ToolTip Reibung_toolTip09;
        private System.Windows.Forms.ToolTip Reibung_toolTip10;
        private System.Windows.Forms.ToolTip Reibung_toolTip06;
        private System.Windows.Forms.ToolTip Spectral_toolTip01;
        private System.Windows.Forms.ToolTip Spectral_toolTip02;
        private System.Windows.Forms.ToolTip Spectral_toolTip03;
        private System.Windows.Forms.ToolTip Spectral_toolTip04;
        private System.Windows.Forms.ToolTip Spectral_toolTip05;
        private System.Windows.Forms.ToolTip Spectral_toolTip06;
        private System.Windows.Forms.ToolTip Spectral_toolTip07;
        private System.Windows.Forms.ToolTip Spectral_toolTip08;
        private System.Windows.Forms.ToolTip Spectral_toolTip09;
        private System.Windows.Forms.ToolTip Spectral_toolTip10;
        private System.Windows.Forms.ToolTip Step_toolTip01;
        private System.Windows.Forms.ToolTip Step_toolTip02;
        private System.Windows.Forms.ToolTip Step_toolTip03;
        private System.Windows.Forms.ToolTip Step_toolTip04;
        private System.Windows.Forms.ToolTip Step_toolTip05;
        private System.Windows.Forms.ToolTip Step_toolTip06;
        private System.Windows.Forms.ToolTip Step_toolTip07;
        private System.Windows.Forms.ToolTip Step_toolTip08;
        private System.Windows.Forms.ToolTip Step_toolTip09;
        private System.Windows.Forms.ToolTip Step_toolTip10;
        private System.Windows.Forms.Button btReset;
        private System.Windows.Forms.ToolTip Reset_toolTip;
        private System.Windows.Forms.CheckBox checkBoxFolders;
        private System.Windows.Forms.CheckBox checkBox_DC_Brake;
        /// <summary>
        /// The i750 identification and results controls are declared last in the region but follow
        /// the same pairing as the other suffixed controls.
        /// </summary>
        private IdentificationControli750 Controli750;
        private ResultsControli750 Resultsi750;

        #endregion

        #region Charts

        // Bode
        private LineItem[] CurvesBodeAmpMax = new LineItem[1];
        /// <summary>
        /// The amplitude and phase arrays have eleven slots, indices 0 to 10, against ten in the
        /// Bode data arrays below. Any index of 10 is valid here but out of range for
        /// CurvesBodeFrequency, CurvesBodeAmplitude and CurvesBodePhase. CurvesBodeAmpMax has
        /// exactly one slot, index 0.
        /// </summary>
        private LineItem[] CurvesBodeAmp = new LineItem[11];
        private LineItem[] CurvesBodePha = new LineItem[11];
        /// <summary>
        /// Starts at 0 and is not changed in the constructor. Used as an index, it stays in range
        /// for the phase array only from 0 to 10.
        /// </summary>
        private int CurvesBodeCounter = 0;

        // Bode DrehzahlTemperatur

        private LineItem[] CurvesBodeDrz = new LineItem[5];
        /// <summary>
        /// The Drz and Trq arrays both have five slots, indices 0 to 4, and five cBBodeDrzPartHide
        /// boxes exist. A counter value of 5 or more would be out of range here.
        /// </summary>
        private LineItem[] CurvesBodeTrq = new LineItem[5];
        /// <summary>
        /// Starts at 0 and is not changed in the constructor.
        /// </summary>
        private int CurvesBodeDrzCounter = 0;

        // Friction
        private LineItem[] CurvesFriction = new LineItem[10];
        /// <summary>
        /// The torque curves sit in the friction group and share its ten-slot size, so one index
        /// from 0 to 9 addresses both CurvesFriction and CurvesTorque.
        /// </summary>
        private LineItem[] CurvesTorque = new LineItem[10];
        /// <summary>
        /// Starts at 0. Valid indices for the friction, torque and friction-data arrays are 0 to 9.
        /// </summary>
        private int CurvesFrictionCounter = 0;

        // Speed charts
        private LineItem[] CurvesSpeed = new LineItem[10];
        /// <summary>
        /// Starts at 0. CurvesTorqueCharts, just below, is the other chart counter and has no curve
        /// array in its own group.
        /// </summary>
        private int CurvesSpeedCharts = 0;

        // Torque charts
        private int CurvesTorqueCharts = 0;

        // Spectral charts
        private LineItem[] CurvesCurrentSpectral = new LineItem[10];
        /// <summary>
        /// Starts at 0. CurvesCurrentSpectral has ten slots, indices 0 to 9.
        /// </summary>
        private int CurvesCurrentSpectralCounter = 0;

        // Current charts
        private LineItem[] CurvesCurrent = new LineItem[10];
        /// <summary>
        /// Starts at 0 and indexes a ten-slot array, so 9 is the highest valid value.
        /// </summary>
        private int CurvesCurrentCounter = 0;

        // Speed Step charts
        private LineItem[] CurvesSpeedStep = new LineItem[10];
        /// <summary>
        /// Starts at 0. CurvesSpeedStep and CurvesSpeedStepData each have ten slots.
        /// </summary>
        private int CurvesSpeedStepCounter = 0;

        /// <summary>
        /// The four flags for Bode, Friction, Current and SpeedStep all start false, and the
        /// constructor does not change any of them.
        /// </summary>
        private bool CurvesBodeAlleGefuellt = false;
        private bool CurvesFrictionAlleGefuellt = false;
        private bool CurvesCurrentAlleGefuellt = false;
        private bool CurvesSpeedStepAlleGefuellt = false;


        // data points
        private ContainerClasses.AnalysisResultPrbs[] CurvesPrbsData = new ContainerClasses.AnalysisResultPrbs[10];
        /// <summary>
        /// Each element of these result arrays starts as null until it is assigned. Reading a
        /// member of an unfilled slot throws NullReferenceException.
        /// </summary>
        private ContainerClasses.AnalysisResultCurrent[] CurvesCurrentData = new ContainerClasses.AnalysisResultCurrent[10];
        private ContainerClasses.AnalysisResultInertia[] CurvesFrictionData = new ContainerClasses.AnalysisResultInertia[10];
        private ContainerClasses.AnalysisResultStep[] CurvesSpeedStepData = new ContainerClasses.AnalysisResultStep[10];

        /// <summary>
        /// Only the outer arrays of these jagged arrays exist: ten null references each. Each inner
        /// double[] must be assigned before CurvesSpeedTime[i][j] can be read or written.
        /// </summary>
        private double[][] CurvesSpeedTime = new double[10][];
        private double[][] CurvesSpeedSpeed = new double[10][];
        private double[][] CurvesTorqueTime = new double[10][];
        private double[][] CurvesTorqueTorque = new double[10][];
        private double[][] CurvesSpeedStepTime = new double[10][];
        private double[][] CurvesSpeedStepSpeed = new double[10][];

        /// <summary>
        /// The Bode frequency, amplitude and phase data have ten outer slots each, unlike the
        /// eleven-slot CurvesBodeAmp and CurvesBodePha. As with the other jagged arrays, each inner
        /// array starts null.
        /// </summary>
        private double[][] CurvesBodeFrequency = new double[10][];
        private double[][] CurvesBodeAmplitude = new double[10][];
        private double[][] CurvesBodePhase = new double[10][];

        #endregion

        #region Locals

        /// <summary>
        /// Every flag in this group starts false, so each input counts as invalid until some code
        /// sets its flag.
        /// </summary>
        private bool PrbsAmplitude_InputIsValid = false;
        private bool PrbsDuration_InputIsValid = false;

        /// <summary>
        /// The Inertia, Current and Step groups each have two flags, one for the field numbered 1
        /// and one for the field numbered 2 (txtSpeedInertia1 and 2, and so on).
        /// </summary>
        private bool SpeedInertia1_InputIsValid = false;
        private bool SpeedInertia2_InputIsValid = false;

        private bool SpeedCurrent1_InputIsValid = false;
        private bool SpeedCurrent2_InputIsValid = false;

        private bool SpeedStep1_InputIsValid = false;
        private bool SpeedStep2_InputIsValid = false;

        /// <summary>
        /// Only one tolerance flag exists, for the single txtToleranceStep field.
        /// </summary>
        private bool ToleranceStep_InputIsValid = false;

        /// <summary>
        /// No access modifier is given, so the field is private by C# default. It holds exactly ten
        /// colours: index 0 is DarkRed and index 9 is Gray, matching the ten slots of most curve
        /// buffers.
        /// </summary>
        System.Drawing.Color[] ChartColours = new System.Drawing.Color[] { System.Drawing.Color.DarkRed, System.Drawing.Color.DarkBlue, System.Drawing.Color.SeaGreen,
                System.Drawing.Color.Orange, System.Drawing.Color.DarkGoldenrod, System.Drawing.Color.Cyan, System.Drawing.Color.Magenta,
                System.Drawing.Color.LimeGreen, System.Drawing.Color.CornflowerBlue, System.Drawing.Color.Gray   };

        /// <summary>
        /// There are eighteen flags, an A and a B flag for each of nine stages: Prbs, CC, Inertia,
        /// Current, StepOld, StepNew, Prbs_Current, Prbs_Speed and Prbs_Position. All start false.
        /// </summary>
        private bool merkerDonePrbsA = false;
        private bool merkerDonePrbsB = false;
        private bool merkerDoneCCA = false;
        private bool merkerDoneCCB = false;
        private bool merkerDoneInertiaA = false;
        private bool merkerDoneInertiaB = false;
        private bool merkerDoneCurrentA = false;
        private bool merkerDoneCurrentB = false;
        private bool merkerDoneStepOldA = false;
        private bool merkerDoneStepOldB = false;
        private bool merkerDoneStepNewA = false;
        private bool merkerDoneStepNewB = false;
        private bool merkerDonePrbs_CurrentA = false;
        private bool merkerDonePrbs_CurrentB = false;
        private bool merkerDonePrbs_SpeedA = false;
        private bool merkerDonePrbs_SpeedB = false;
        private bool merkerDonePrbs_PositionA = false;
        private bool merkerDonePrbs_PositionB = false;

        /// <summary>
        /// Starts null and is not assigned in the constructor shown.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #endregion



        /// <summary>
        /// Steps run in order: build controls, fetch the tracer, open the trace, set up the charts,
        /// clear the labels, close the trace. Each later step needs the earlier ones, because the
        /// chart and label steps use fields that InitializeComponent must assign first.
        /// </summary>
        public IdentificationControl()
        {
            // Has to come first, because InitialiseCharts and the label writes below dereference
            // control fields that have no initializer.
            InitializeComponent();
            // The tracer is requested with this control as the argument. It must be assigned
            // before EnterMethod on the next line, or that call throws NullReferenceException.
            Tracer = Lanrovel.Engineering.SystemManager.GetTracing(this);
            // Pairs with LeaveMethod at the end. LeaveMethod is reached only if every step in
            // between finishes without an exception.
            Tracer.EnterMethod();

            // Runs after InitializeComponent, so the chart controls can be used here, and before
            // the label writes.
            InitialiseCharts();

            // Parameter-Monitor Settings
            lblOvershootOld.Text = "";
            // All six quality labels, overshoot, rise time and settling time for Old and New, are
            // set to an empty string. No values are shown until the labels are written again.
            lblOvershootNew.Text = "";
            lblRiseTimeOld.Text = "";
            lblRiseTimeNew.Text = "";
            lblSettlingTimeOld.Text = "";
            lblSettlingTimeNew.Text = "";

            // Closes the trace opened by EnterMethod; it is the last step of the constructor.
            Tracer.LeaveMethod();
        }

        /// <summary>
        /// Calls the eight chart initializers in a fixed order, with no branches and no return
        /// value. Each call completes before the next begins.
        /// </summary>
        private void InitialiseCharts()
        {
            // Bode comes first, then Bode Drz, friction, motor speed, motor torque, motor current
            // over time, motor current over frequency and speed step.
            InitialiseBodeChart();
            InitialiseBodeDrzChart();
            InitialiseFrictionChart();
            InitialiseMotorSpeedChart();
            InitialiseMotorTorqueChart();
            InitialiseMotorCurrentTimeChart();
            InitialiseMotorCurrentFrequencyChart();
            // The speed-step chart is the last of the eight, so its setup runs after all the
            // others have finished.
            InitialiseMotorSpeedStepChart();
        }
    }
}
