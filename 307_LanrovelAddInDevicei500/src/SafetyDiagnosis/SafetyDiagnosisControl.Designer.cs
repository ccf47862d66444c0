using System.Drawing;
using System.Windows.Forms;
using Lanrovel.AddIn.Devicei500;
using Lanrovel.AddIn.Devicei500.SafetyDiagnosis;
using Lanrovel.Gui.ParameterToolbox;

namespace Lanrovel.AddIn.Devicei500.SafetyDiagnosis
{
    partial class SafetyDiagnosisControl
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SafetyDiagnosisControl));
            this.label_BaseCiAState = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.parameterControl_0x212A_010 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterMonitorComponent = new Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent(this.components);
            this.ledControl_SBusStatus = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.parameterControl_0x2128_000 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_0x212A_002 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_0xEA00_001 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_0x2115_001 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_0x2114_001 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_0x212C_001 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_0xF980_001 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_0x2115_002 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_0x6041_000 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_0x603F_000 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_0x2132_000 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_0x287B_013 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.expandablePanel_Logbook = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
            this.parameterControl_0x2130_017 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_0x2130_016 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_0x2130_015 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_0x2130_014 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_0x2130_013 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_0x2130_012 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_0x2130_011 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_0x2130_010 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_0x2130_009 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_0x2130_008 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_0x2130_007 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_0x2130_006 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_0x2130_005 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_0x2130_004 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_0x2130_003 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_0x2130_002 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_0x2130_001 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.expandablePanel_Process_data = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
            this.parameterControl_0x2894_010 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_0x2894_011 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label_SS1_SS2 = new System.Windows.Forms.Label();
            this.label_SDI = new System.Windows.Forms.Label();
            this.parameterControl_0x28BA_006 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_0x287B_13 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label_Actual_speed = new System.Windows.Forms.Label();
            this.expandablePanelFunctionStatusESCIP = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
            this.ledControl14 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl15 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.parameterControl1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.ledControl24 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.parameterControl2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.ledControl53 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl68 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl69 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.parameterControl3 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.ledControl78 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl79 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl94 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl95 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.parameterControl4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.expandablePanel_Function_status_ES = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
            this.Panel_Function_Status_For_ES = new System.Windows.Forms.Panel();
            this.ledControl9 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl10 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl11 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl12 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl13 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl17 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl19 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl21 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl23 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl26 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl27 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl28 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl29 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl30 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl31 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl32 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl33 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl34 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl36 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl38 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl39 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl40 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl41 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl42 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl43 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl44 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl45 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl46 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl47 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl48 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl50 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl51 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl52 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl54 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl55 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl56 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl57 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl58 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl59 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl60 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl61 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl62 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl63 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.parameterControl_0x2870_003 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_0x2870_002 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_0x2870_001 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_0x2874_000 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.expandablePanel_IO_For_ESIO = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
            this.Label_Pin4_Safe_InputTwo = new System.Windows.Forms.Label();
            this.Label_Pin2_Safe_InputTwo = new System.Windows.Forms.Label();
            this.Label_Pin4_Safe_InputOne = new System.Windows.Forms.Label();
            this.Label_Pin2_Safe_InputOne = new System.Windows.Forms.Label();
            this.Label_Pin5_Safe_InputOne = new System.Windows.Forms.Label();
            this.Label_Pin3_Safe_InputOne = new System.Windows.Forms.Label();
            this.Label_Pin1_Safe_InputOne = new System.Windows.Forms.Label();
            this.Label_Pin5_Safe_InputTwo = new System.Windows.Forms.Label();
            this.Label_Pin3_Safe_InputTwo = new System.Windows.Forms.Label();
            this.Label_Pin1_Safe_InputTwo = new System.Windows.Forms.Label();
            this.ledControl5 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.parameterControl5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl6 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.ledControlPin4_Safe_Input1 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl_Pin2_Safe_Input1 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl_Pin4_Safe_Input2 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl_Pin2_Safe_Input2 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl18 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl20 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl22 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl25 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.pictureBox5 = new System.Windows.Forms.PictureBox();
            this.expandablePanel_IO_For_ES_and_ESCIP = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
            this.ledControl_0x211B_000_Bit31 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.parameterControl_0x211B_000 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.pictureBox_IO_Image = new System.Windows.Forms.PictureBox();
            this.parameterValueComponent_0x2128_000 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent_0xEA00_001 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent_0x212A_002 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent_0x2118_001 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent_0x2118_016 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent_0x2118_017 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent_0x2118_002 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent_0x2118_018 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent_0x2118_019 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent_0x212A_010 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x2118_46 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x2118_61 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x2118_47 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x2118_63 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.expandablePanelFunctionStatus_ES_IO = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
            this.parameterControl7 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl8 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl9 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl10 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panel2 = new System.Windows.Forms.Panel();
            this.ledControl6 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl7 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl8 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl16 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl35 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl37 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl49 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl64 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl65 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl66 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl67 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl70 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl71 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl72 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl73 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl74 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl75 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl76 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl77 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl80 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl81 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl82 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl83 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl84 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl85 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl86 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl87 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl88 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl89 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl90 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl91 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl92 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl93 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl96 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl97 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl98 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl99 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl100 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl101 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl102 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl103 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl104 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl105 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl106 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl107 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl108 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl109 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl110 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl111 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl112 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl113 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl114 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl115 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl116 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl117 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.panel1.SuspendLayout();
            this.expandablePanel_Logbook.SuspendLayout();
            this.expandablePanel_Process_data.SuspendLayout();
            this.expandablePanelFunctionStatusESCIP.SuspendLayout();
            this.expandablePanel_Function_status_ES.SuspendLayout();
            this.Panel_Function_Status_For_ES.SuspendLayout();
            this.expandablePanel_IO_For_ESIO.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
            this.expandablePanel_IO_For_ES_and_ESCIP.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_IO_Image)).BeginInit();
            this.expandablePanelFunctionStatus_ES_IO.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label_BaseCiAState
            // 
            resources.ApplyResources(this.label_BaseCiAState, "label_BaseCiAState");
            this.label_BaseCiAState.Name = "label_BaseCiAState";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.parameterControl_0x212A_010);
            this.panel1.Controls.Add(this.ledControl_SBusStatus);
            this.panel1.Controls.Add(this.parameterControl_0x2128_000);
            this.panel1.Controls.Add(this.parameterControl_0x212A_002);
            this.panel1.Controls.Add(this.parameterControl_0xEA00_001);
            this.panel1.Controls.Add(this.parameterControl_0x2115_001);
            this.panel1.Controls.Add(this.parameterControl_0x2114_001);
            this.panel1.Controls.Add(this.parameterControl_0x212C_001);
            this.panel1.Controls.Add(this.parameterControl_0xF980_001);
            this.panel1.Controls.Add(this.parameterControl_0x2115_002);
            this.panel1.Controls.Add(this.parameterControl_0x6041_000);
            this.panel1.Controls.Add(this.parameterControl_0x603F_000);
            this.panel1.Controls.Add(this.label_BaseCiAState);
            this.panel1.Controls.Add(this.parameterControl_0x2132_000);
            this.panel1.Controls.Add(this.parameterControl_0x287B_013);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // parameterControl_0x212A_010
            // 
            this.parameterControl_0x212A_010.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl_0x212A_010, "parameterControl_0x212A_010");
            this.parameterControl_0x212A_010.Name = "parameterControl_0x212A_010";
            this.parameterControl_0x212A_010.ParameterId = "I212A:10";
            this.parameterControl_0x212A_010.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl_SBusStatus
            // 
            this.ledControl_SBusStatus.BitExpression = null;
            resources.ApplyResources(this.ledControl_SBusStatus, "ledControl_SBusStatus");
            this.ledControl_SBusStatus.Name = "ledControl_SBusStatus";
            this.ledControl_SBusStatus.ParameterId = null;
            // 
            // parameterControl_0x2128_000
            // 
            this.parameterControl_0x2128_000.AllowEdit = false;
            this.parameterControl_0x2128_000.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl_0x2128_000, "parameterControl_0x2128_000");
            this.parameterControl_0x2128_000.Name = "parameterControl_0x2128_000";
            this.parameterControl_0x2128_000.ParameterId = "I2128:0";
            this.parameterControl_0x2128_000.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_0x212A_002
            // 
            this.parameterControl_0x212A_002.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl_0x212A_002, "parameterControl_0x212A_002");
            this.parameterControl_0x212A_002.Name = "parameterControl_0x212A_002";
            this.parameterControl_0x212A_002.ParameterId = "I212A:2";
            this.parameterControl_0x212A_002.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_0xEA00_001
            // 
            this.parameterControl_0xEA00_001.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl_0xEA00_001, "parameterControl_0xEA00_001");
            this.parameterControl_0xEA00_001.Name = "parameterControl_0xEA00_001";
            this.parameterControl_0xEA00_001.ParameterId = "IEA00:1";
            this.parameterControl_0xEA00_001.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_0x2115_001
            // 
            this.parameterControl_0x2115_001.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl_0x2115_001, "parameterControl_0x2115_001");
            this.parameterControl_0x2115_001.Name = "parameterControl_0x2115_001";
            this.parameterControl_0x2115_001.ParameterId = "I2115:1";
            this.parameterControl_0x2115_001.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_0x2114_001
            // 
            this.parameterControl_0x2114_001.AllowEdit = false;
            this.parameterControl_0x2114_001.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl_0x2114_001, "parameterControl_0x2114_001");
            this.parameterControl_0x2114_001.Name = "parameterControl_0x2114_001";
            this.parameterControl_0x2114_001.ParameterId = "I2114:1";
            this.parameterControl_0x2114_001.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_0x212C_001
            // 
            this.parameterControl_0x212C_001.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl_0x212C_001, "parameterControl_0x212C_001");
            this.parameterControl_0x212C_001.Name = "parameterControl_0x212C_001";
            this.parameterControl_0x212C_001.ParameterId = "I212C:1";
            this.parameterControl_0x212C_001.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_0xF980_001
            // 
            this.parameterControl_0xF980_001.LabelText = "Safety address";
            this.parameterControl_0xF980_001.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl_0xF980_001, "parameterControl_0xF980_001");
            this.parameterControl_0xF980_001.Name = "parameterControl_0xF980_001";
            this.parameterControl_0xF980_001.ParameterId = "IF980:1";
            this.parameterControl_0xF980_001.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_0x2115_002
            // 
            this.parameterControl_0x2115_002.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl_0x2115_002, "parameterControl_0x2115_002");
            this.parameterControl_0x2115_002.Name = "parameterControl_0x2115_002";
            this.parameterControl_0x2115_002.ParameterId = "I2115:2";
            this.parameterControl_0x2115_002.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_0x6041_000
            // 
            this.parameterControl_0x6041_000.LanrovelLayout = 17;
            resources.ApplyResources(this.parameterControl_0x6041_000, "parameterControl_0x6041_000");
            this.parameterControl_0x6041_000.Name = "parameterControl_0x6041_000";
            this.parameterControl_0x6041_000.ParameterId = "I6041:0";
            this.parameterControl_0x6041_000.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_0x603F_000
            // 
            this.parameterControl_0x603F_000.LanrovelLayout = 17;
            resources.ApplyResources(this.parameterControl_0x603F_000, "parameterControl_0x603F_000");
            this.parameterControl_0x603F_000.Name = "parameterControl_0x603F_000";
            this.parameterControl_0x603F_000.ParameterId = "I603F:0";
            this.parameterControl_0x603F_000.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl_0x603F_000.ShowParameterEditor += new System.EventHandler<Lanrovel.Gui.ParameterToolbox.ParameterEditorEventArgs>(this.parameterControl_0x603F_000_ShowParameterEditor);
            // 
            // parameterControl_0x2132_000
            // 
            this.parameterControl_0x2132_000.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl_0x2132_000, "parameterControl_0x2132_000");
            this.parameterControl_0x2132_000.Name = "parameterControl_0x2132_000";
            this.parameterControl_0x2132_000.ParameterId = "I2132:0";
            this.parameterControl_0x2132_000.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_0x287B_013
            // 
            resources.ApplyResources(this.parameterControl_0x287B_013, "parameterControl_0x287B_013");
            this.parameterControl_0x287B_013.Name = "parameterControl_0x287B_013";
            this.parameterControl_0x287B_013.ParameterId = "I287B:13";
            this.parameterControl_0x287B_013.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // expandablePanel_Logbook
            // 
            this.expandablePanel_Logbook.Controls.Add(this.parameterControl_0x2130_017);
            this.expandablePanel_Logbook.Controls.Add(this.parameterControl_0x2130_016);
            this.expandablePanel_Logbook.Controls.Add(this.parameterControl_0x2130_015);
            this.expandablePanel_Logbook.Controls.Add(this.parameterControl_0x2130_014);
            this.expandablePanel_Logbook.Controls.Add(this.parameterControl_0x2130_013);
            this.expandablePanel_Logbook.Controls.Add(this.parameterControl_0x2130_012);
            this.expandablePanel_Logbook.Controls.Add(this.parameterControl_0x2130_011);
            this.expandablePanel_Logbook.Controls.Add(this.parameterControl_0x2130_010);
            this.expandablePanel_Logbook.Controls.Add(this.parameterControl_0x2130_009);
            this.expandablePanel_Logbook.Controls.Add(this.parameterControl_0x2130_008);
            this.expandablePanel_Logbook.Controls.Add(this.parameterControl_0x2130_007);
            this.expandablePanel_Logbook.Controls.Add(this.parameterControl_0x2130_006);
            this.expandablePanel_Logbook.Controls.Add(this.parameterControl_0x2130_005);
            this.expandablePanel_Logbook.Controls.Add(this.parameterControl_0x2130_004);
            this.expandablePanel_Logbook.Controls.Add(this.parameterControl_0x2130_003);
            this.expandablePanel_Logbook.Controls.Add(this.parameterControl_0x2130_002);
            this.expandablePanel_Logbook.Controls.Add(this.parameterControl_0x2130_001);
            resources.ApplyResources(this.expandablePanel_Logbook, "expandablePanel_Logbook");
            this.expandablePanel_Logbook.ExpandedHeight = 470;
            this.expandablePanel_Logbook.IsExpanded = false;
            this.expandablePanel_Logbook.Name = "expandablePanel_Logbook";
            // 
            // parameterControl_0x2130_017
            // 
            this.parameterControl_0x2130_017.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl_0x2130_017, "parameterControl_0x2130_017");
            this.parameterControl_0x2130_017.Name = "parameterControl_0x2130_017";
            this.parameterControl_0x2130_017.ParameterId = "I2130:17";
            this.parameterControl_0x2130_017.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_0x2130_016
            // 
            this.parameterControl_0x2130_016.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl_0x2130_016, "parameterControl_0x2130_016");
            this.parameterControl_0x2130_016.Name = "parameterControl_0x2130_016";
            this.parameterControl_0x2130_016.ParameterId = "I2130:16";
            this.parameterControl_0x2130_016.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_0x2130_015
            // 
            this.parameterControl_0x2130_015.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl_0x2130_015, "parameterControl_0x2130_015");
            this.parameterControl_0x2130_015.Name = "parameterControl_0x2130_015";
            this.parameterControl_0x2130_015.ParameterId = "I2130:15";
            this.parameterControl_0x2130_015.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_0x2130_014
            // 
            this.parameterControl_0x2130_014.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl_0x2130_014, "parameterControl_0x2130_014");
            this.parameterControl_0x2130_014.Name = "parameterControl_0x2130_014";
            this.parameterControl_0x2130_014.ParameterId = "I2130:14";
            this.parameterControl_0x2130_014.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_0x2130_013
            // 
            this.parameterControl_0x2130_013.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl_0x2130_013, "parameterControl_0x2130_013");
            this.parameterControl_0x2130_013.Name = "parameterControl_0x2130_013";
            this.parameterControl_0x2130_013.ParameterId = "I2130:13";
            this.parameterControl_0x2130_013.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_0x2130_012
            // 
            this.parameterControl_0x2130_012.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl_0x2130_012, "parameterControl_0x2130_012");
            this.parameterControl_0x2130_012.Name = "parameterControl_0x2130_012";
            this.parameterControl_0x2130_012.ParameterId = "I2130:12";
            this.parameterControl_0x2130_012.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_0x2130_011
            // 
            this.parameterControl_0x2130_011.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl_0x2130_011, "parameterControl_0x2130_011");
            this.parameterControl_0x2130_011.Name = "parameterControl_0x2130_011";
            this.parameterControl_0x2130_011.ParameterId = "I2130:11";
            this.parameterControl_0x2130_011.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_0x2130_010
            // 
            this.parameterControl_0x2130_010.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl_0x2130_010, "parameterControl_0x2130_010");
            this.parameterControl_0x2130_010.Name = "parameterControl_0x2130_010";
            this.parameterControl_0x2130_010.ParameterId = "I2130:10";
            this.parameterControl_0x2130_010.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_0x2130_009
            // 
            this.parameterControl_0x2130_009.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl_0x2130_009, "parameterControl_0x2130_009");
            this.parameterControl_0x2130_009.Name = "parameterControl_0x2130_009";
            this.parameterControl_0x2130_009.ParameterId = "I2130:9";
            this.parameterControl_0x2130_009.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_0x2130_008
            // 
            this.parameterControl_0x2130_008.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl_0x2130_008, "parameterControl_0x2130_008");
            this.parameterControl_0x2130_008.Name = "parameterControl_0x2130_008";
            this.parameterControl_0x2130_008.ParameterId = "I2130:8";
            this.parameterControl_0x2130_008.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_0x2130_007
            // 
            this.parameterControl_0x2130_007.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl_0x2130_007, "parameterControl_0x2130_007");
            this.parameterControl_0x2130_007.Name = "parameterControl_0x2130_007";
            this.parameterControl_0x2130_007.ParameterId = "I2130:7";
            this.parameterControl_0x2130_007.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_0x2130_006
            // 
            this.parameterControl_0x2130_006.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl_0x2130_006, "parameterControl_0x2130_006");
            this.parameterControl_0x2130_006.Name = "parameterControl_0x2130_006";
            this.parameterControl_0x2130_006.ParameterId = "I2130:6";
            this.parameterControl_0x2130_006.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_0x2130_005
            // 
            this.parameterControl_0x2130_005.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl_0x2130_005, "parameterControl_0x2130_005");
            this.parameterControl_0x2130_005.Name = "parameterControl_0x2130_005";
            this.parameterControl_0x2130_005.ParameterId = "I2130:5";
            this.parameterControl_0x2130_005.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_0x2130_004
            // 
            this.parameterControl_0x2130_004.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl_0x2130_004, "parameterControl_0x2130_004");
            this.parameterControl_0x2130_004.Name = "parameterControl_0x2130_004";
            this.parameterControl_0x2130_004.ParameterId = "I2130:4";
            this.parameterControl_0x2130_004.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_0x2130_003
            // 
            this.parameterControl_0x2130_003.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl_0x2130_003, "parameterControl_0x2130_003");
            this.parameterControl_0x2130_003.Name = "parameterControl_0x2130_003";
            this.parameterControl_0x2130_003.ParameterId = "I2130:3";
            this.parameterControl_0x2130_003.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_0x2130_002
            // 
            this.parameterControl_0x2130_002.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl_0x2130_002, "parameterControl_0x2130_002");
            this.parameterControl_0x2130_002.Name = "parameterControl_0x2130_002";
            this.parameterControl_0x2130_002.ParameterId = "I2130:2";
            this.parameterControl_0x2130_002.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_0x2130_001
            // 
            this.parameterControl_0x2130_001.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl_0x2130_001, "parameterControl_0x2130_001");
            this.parameterControl_0x2130_001.Name = "parameterControl_0x2130_001";
            this.parameterControl_0x2130_001.ParameterId = "I2130:1";
            this.parameterControl_0x2130_001.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // expandablePanel_Process_data
            // 
            this.expandablePanel_Process_data.Controls.Add(this.parameterControl_0x2894_010);
            this.expandablePanel_Process_data.Controls.Add(this.parameterControl_0x2894_011);
            this.expandablePanel_Process_data.Controls.Add(this.label_SS1_SS2);
            this.expandablePanel_Process_data.Controls.Add(this.label_SDI);
            this.expandablePanel_Process_data.Controls.Add(this.parameterControl_0x28BA_006);
            this.expandablePanel_Process_data.Controls.Add(this.parameterControl_0x287B_13);
            this.expandablePanel_Process_data.Controls.Add(this.label_Actual_speed);
            resources.ApplyResources(this.expandablePanel_Process_data, "expandablePanel_Process_data");
            this.expandablePanel_Process_data.ExpandedHeight = 520;
            this.expandablePanel_Process_data.IsExpanded = false;
            this.expandablePanel_Process_data.Name = "expandablePanel_Process_data";
            // 
            // parameterControl_0x2894_010
            // 
            resources.ApplyResources(this.parameterControl_0x2894_010, "parameterControl_0x2894_010");
            this.parameterControl_0x2894_010.Name = "parameterControl_0x2894_010";
            this.parameterControl_0x2894_010.ParameterId = "I2894:10";
            this.parameterControl_0x2894_010.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_0x2894_011
            // 
            resources.ApplyResources(this.parameterControl_0x2894_011, "parameterControl_0x2894_011");
            this.parameterControl_0x2894_011.Name = "parameterControl_0x2894_011";
            this.parameterControl_0x2894_011.ParameterId = "I2894:11";
            this.parameterControl_0x2894_011.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // label_SS1_SS2
            // 
            resources.ApplyResources(this.label_SS1_SS2, "label_SS1_SS2");
            this.label_SS1_SS2.Name = "label_SS1_SS2";
            // 
            // label_SDI
            // 
            resources.ApplyResources(this.label_SDI, "label_SDI");
            this.label_SDI.Name = "label_SDI";
            // 
            // parameterControl_0x28BA_006
            // 
            this.parameterControl_0x28BA_006.AllowEdit = false;
            resources.ApplyResources(this.parameterControl_0x28BA_006, "parameterControl_0x28BA_006");
            this.parameterControl_0x28BA_006.Name = "parameterControl_0x28BA_006";
            this.parameterControl_0x28BA_006.ParameterId = "I28BA:6";
            this.parameterControl_0x28BA_006.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_0x287B_13
            // 
            resources.ApplyResources(this.parameterControl_0x287B_13, "parameterControl_0x287B_13");
            this.parameterControl_0x287B_13.Name = "parameterControl_0x287B_13";
            this.parameterControl_0x287B_13.ParameterId = "I287B:13";
            this.parameterControl_0x287B_13.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // label_Actual_speed
            // 
            resources.ApplyResources(this.label_Actual_speed, "label_Actual_speed");
            this.label_Actual_speed.Name = "label_Actual_speed";
            // 
            // expandablePanelFunctionStatusESCIP
            // 
            this.expandablePanelFunctionStatusESCIP.Controls.Add(this.ledControl14);
            this.expandablePanelFunctionStatusESCIP.Controls.Add(this.ledControl15);
            this.expandablePanelFunctionStatusESCIP.Controls.Add(this.parameterControl1);
            this.expandablePanelFunctionStatusESCIP.Controls.Add(this.ledControl24);
            this.expandablePanelFunctionStatusESCIP.Controls.Add(this.parameterControl2);
            this.expandablePanelFunctionStatusESCIP.Controls.Add(this.ledControl53);
            this.expandablePanelFunctionStatusESCIP.Controls.Add(this.ledControl68);
            this.expandablePanelFunctionStatusESCIP.Controls.Add(this.ledControl69);
            this.expandablePanelFunctionStatusESCIP.Controls.Add(this.parameterControl3);
            this.expandablePanelFunctionStatusESCIP.Controls.Add(this.ledControl78);
            this.expandablePanelFunctionStatusESCIP.Controls.Add(this.ledControl79);
            this.expandablePanelFunctionStatusESCIP.Controls.Add(this.ledControl94);
            this.expandablePanelFunctionStatusESCIP.Controls.Add(this.ledControl95);
            this.expandablePanelFunctionStatusESCIP.Controls.Add(this.parameterControl4);
            resources.ApplyResources(this.expandablePanelFunctionStatusESCIP, "expandablePanelFunctionStatusESCIP");
            this.expandablePanelFunctionStatusESCIP.ExpandedHeight = 220;
            this.expandablePanelFunctionStatusESCIP.IsExpanded = false;
            this.expandablePanelFunctionStatusESCIP.Name = "expandablePanelFunctionStatusESCIP";
            // 
            // ledControl14
            // 
            this.ledControl14.BitExpression = null;
            this.ledControl14.BitIndex = 9;
            resources.ApplyResources(this.ledControl14, "ledControl14");
            this.ledControl14.Name = "ledControl14";
            this.ledControl14.ParameterId = "I2870:3";
            this.ledControl14.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl15
            // 
            this.ledControl15.BitExpression = null;
            this.ledControl15.BitIndex = 8;
            resources.ApplyResources(this.ledControl15, "ledControl15");
            this.ledControl15.Name = "ledControl15";
            this.ledControl15.ParameterId = "I2870:3";
            this.ledControl15.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl1
            // 
            this.parameterControl1.LanrovelLayout = 25;
            resources.ApplyResources(this.parameterControl1, "parameterControl1");
            this.parameterControl1.Name = "parameterControl1";
            this.parameterControl1.ParameterId = "I2870:3";
            this.parameterControl1.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl24
            // 
            this.ledControl24.BitExpression = null;
            this.ledControl24.BitIndex = 31;
            this.ledControl24.LedColor = Lanrovel.Gui.ParameterToolbox.LedColorStyle.RedGreenHighLow;
            resources.ApplyResources(this.ledControl24, "ledControl24");
            this.ledControl24.Name = "ledControl24";
            this.ledControl24.ParameterId = "I2870:2";
            this.ledControl24.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl2
            // 
            this.parameterControl2.LanrovelLayout = 25;
            resources.ApplyResources(this.parameterControl2, "parameterControl2");
            this.parameterControl2.Name = "parameterControl2";
            this.parameterControl2.ParameterId = "I2870:2";
            this.parameterControl2.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl53
            // 
            this.ledControl53.BitExpression = null;
            this.ledControl53.BitIndex = 16;
            resources.ApplyResources(this.ledControl53, "ledControl53");
            this.ledControl53.Name = "ledControl53";
            this.ledControl53.ParameterId = "I2870:1";
            this.ledControl53.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl68
            // 
            this.ledControl68.BitExpression = null;
            this.ledControl68.BitIndex = 1;
            resources.ApplyResources(this.ledControl68, "ledControl68");
            this.ledControl68.Name = "ledControl68";
            this.ledControl68.ParameterId = "I2870:1";
            this.ledControl68.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl69
            // 
            this.ledControl69.BitExpression = null;
            resources.ApplyResources(this.ledControl69, "ledControl69");
            this.ledControl69.Name = "ledControl69";
            this.ledControl69.ParameterId = "I2870:1";
            this.ledControl69.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl3
            // 
            this.parameterControl3.LanrovelLayout = 25;
            resources.ApplyResources(this.parameterControl3, "parameterControl3");
            this.parameterControl3.Name = "parameterControl3";
            this.parameterControl3.ParameterId = "I2870:1";
            this.parameterControl3.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl78
            // 
            this.ledControl78.BitExpression = null;
            this.ledControl78.BitIndex = 17;
            resources.ApplyResources(this.ledControl78, "ledControl78");
            this.ledControl78.Name = "ledControl78";
            this.ledControl78.ParameterId = "I2874:0";
            this.ledControl78.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl79
            // 
            this.ledControl79.BitExpression = null;
            this.ledControl79.BitIndex = 16;
            resources.ApplyResources(this.ledControl79, "ledControl79");
            this.ledControl79.Name = "ledControl79";
            this.ledControl79.ParameterId = "I2874:0";
            this.ledControl79.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl94
            // 
            this.ledControl94.BitExpression = null;
            this.ledControl94.BitIndex = 1;
            resources.ApplyResources(this.ledControl94, "ledControl94");
            this.ledControl94.Name = "ledControl94";
            this.ledControl94.ParameterId = "I2874:0";
            this.ledControl94.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl95
            // 
            this.ledControl95.BitExpression = null;
            resources.ApplyResources(this.ledControl95, "ledControl95");
            this.ledControl95.Name = "ledControl95";
            this.ledControl95.ParameterId = "I2874:0";
            this.ledControl95.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl4
            // 
            this.parameterControl4.LanrovelLayout = 25;
            resources.ApplyResources(this.parameterControl4, "parameterControl4");
            this.parameterControl4.Name = "parameterControl4";
            this.parameterControl4.ParameterId = "I2874:0";
            this.parameterControl4.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // expandablePanel_Function_status_ES
            // 
            this.expandablePanel_Function_status_ES.Controls.Add(this.Panel_Function_Status_For_ES);
            this.expandablePanel_Function_status_ES.Controls.Add(this.parameterControl_0x2870_003);
            this.expandablePanel_Function_status_ES.Controls.Add(this.parameterControl_0x2870_002);
            this.expandablePanel_Function_status_ES.Controls.Add(this.parameterControl_0x2870_001);
            this.expandablePanel_Function_status_ES.Controls.Add(this.parameterControl_0x2874_000);
            resources.ApplyResources(this.expandablePanel_Function_status_ES, "expandablePanel_Function_status_ES");
            this.expandablePanel_Function_status_ES.ExpandedHeight = 500;
            this.expandablePanel_Function_status_ES.IsExpanded = false;
            this.expandablePanel_Function_status_ES.Name = "expandablePanel_Function_status_ES";
            // 
            // Panel_Function_Status_For_ES
            // 
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl9);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl10);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl11);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl12);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl13);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl17);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl19);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl21);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl23);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl26);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl27);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl28);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl29);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl30);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl31);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl32);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl33);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl34);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl36);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl38);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl39);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl40);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl41);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl42);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl43);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl44);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl45);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl46);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl47);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl48);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl50);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl51);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl52);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl54);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl55);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl56);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl57);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl58);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl59);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl60);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl61);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl62);
            this.Panel_Function_Status_For_ES.Controls.Add(this.ledControl63);
            resources.ApplyResources(this.Panel_Function_Status_For_ES, "Panel_Function_Status_For_ES");
            this.Panel_Function_Status_For_ES.Name = "Panel_Function_Status_For_ES";
            // 
            // ledControl9
            // 
            this.ledControl9.BitExpression = null;
            this.ledControl9.BitIndex = 31;
            this.ledControl9.LedColor = Lanrovel.Gui.ParameterToolbox.LedColorStyle.RedGreenHighLow;
            resources.ApplyResources(this.ledControl9, "ledControl9");
            this.ledControl9.Name = "ledControl9";
            this.ledControl9.ParameterId = "I2870:2";
            this.ledControl9.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl10
            // 
            this.ledControl10.BitExpression = null;
            this.ledControl10.BitIndex = 24;
            resources.ApplyResources(this.ledControl10, "ledControl10");
            this.ledControl10.Name = "ledControl10";
            this.ledControl10.ParameterId = "I2870:2";
            this.ledControl10.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl11
            // 
            this.ledControl11.BitExpression = null;
            this.ledControl11.BitIndex = 22;
            resources.ApplyResources(this.ledControl11, "ledControl11");
            this.ledControl11.Name = "ledControl11";
            this.ledControl11.ParameterId = "I2870:2";
            this.ledControl11.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl12
            // 
            this.ledControl12.BitExpression = null;
            this.ledControl12.BitIndex = 19;
            resources.ApplyResources(this.ledControl12, "ledControl12");
            this.ledControl12.Name = "ledControl12";
            this.ledControl12.ParameterId = "I2870:2";
            this.ledControl12.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl13
            // 
            this.ledControl13.BitExpression = null;
            this.ledControl13.BitIndex = 7;
            resources.ApplyResources(this.ledControl13, "ledControl13");
            this.ledControl13.Name = "ledControl13";
            this.ledControl13.ParameterId = "I2870:2";
            this.ledControl13.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl17
            // 
            this.ledControl17.BitExpression = null;
            this.ledControl17.BitIndex = 6;
            resources.ApplyResources(this.ledControl17, "ledControl17");
            this.ledControl17.Name = "ledControl17";
            this.ledControl17.ParameterId = "I2870:2";
            this.ledControl17.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl19
            // 
            this.ledControl19.BitExpression = null;
            this.ledControl19.BitIndex = 5;
            resources.ApplyResources(this.ledControl19, "ledControl19");
            this.ledControl19.Name = "ledControl19";
            this.ledControl19.ParameterId = "I2870:2";
            this.ledControl19.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl21
            // 
            this.ledControl21.BitExpression = null;
            this.ledControl21.BitIndex = 4;
            resources.ApplyResources(this.ledControl21, "ledControl21");
            this.ledControl21.Name = "ledControl21";
            this.ledControl21.ParameterId = "I2870:2";
            this.ledControl21.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl23
            // 
            this.ledControl23.BitExpression = null;
            this.ledControl23.BitIndex = 3;
            resources.ApplyResources(this.ledControl23, "ledControl23");
            this.ledControl23.Name = "ledControl23";
            this.ledControl23.ParameterId = "I2870:2";
            this.ledControl23.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl26
            // 
            this.ledControl26.BitExpression = null;
            this.ledControl26.BitIndex = 2;
            resources.ApplyResources(this.ledControl26, "ledControl26");
            this.ledControl26.Name = "ledControl26";
            this.ledControl26.ParameterId = "I2870:2";
            this.ledControl26.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl27
            // 
            this.ledControl27.BitExpression = null;
            this.ledControl27.BitIndex = 1;
            resources.ApplyResources(this.ledControl27, "ledControl27");
            this.ledControl27.Name = "ledControl27";
            this.ledControl27.ParameterId = "I2870:2";
            this.ledControl27.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl28
            // 
            this.ledControl28.BitExpression = null;
            resources.ApplyResources(this.ledControl28, "ledControl28");
            this.ledControl28.Name = "ledControl28";
            this.ledControl28.ParameterId = "I2870:2";
            this.ledControl28.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl29
            // 
            this.ledControl29.BitExpression = null;
            this.ledControl29.BitIndex = 9;
            resources.ApplyResources(this.ledControl29, "ledControl29");
            this.ledControl29.Name = "ledControl29";
            this.ledControl29.ParameterId = "I2870:3";
            this.ledControl29.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl30
            // 
            this.ledControl30.BitExpression = null;
            this.ledControl30.BitIndex = 17;
            resources.ApplyResources(this.ledControl30, "ledControl30");
            this.ledControl30.Name = "ledControl30";
            this.ledControl30.ParameterId = "I2870:1";
            this.ledControl30.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl31
            // 
            this.ledControl31.BitExpression = null;
            this.ledControl31.BitIndex = 8;
            resources.ApplyResources(this.ledControl31, "ledControl31");
            this.ledControl31.Name = "ledControl31";
            this.ledControl31.ParameterId = "I2870:3";
            this.ledControl31.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl32
            // 
            this.ledControl32.BitExpression = null;
            this.ledControl32.BitIndex = 16;
            resources.ApplyResources(this.ledControl32, "ledControl32");
            this.ledControl32.Name = "ledControl32";
            this.ledControl32.ParameterId = "I2870:1";
            this.ledControl32.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl33
            // 
            this.ledControl33.BitExpression = null;
            this.ledControl33.BitIndex = 15;
            resources.ApplyResources(this.ledControl33, "ledControl33");
            this.ledControl33.Name = "ledControl33";
            this.ledControl33.ParameterId = "I2870:1";
            this.ledControl33.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl34
            // 
            this.ledControl34.BitExpression = null;
            this.ledControl34.BitIndex = 13;
            resources.ApplyResources(this.ledControl34, "ledControl34");
            this.ledControl34.Name = "ledControl34";
            this.ledControl34.ParameterId = "I2870:1";
            this.ledControl34.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl36
            // 
            this.ledControl36.BitExpression = null;
            this.ledControl36.BitIndex = 12;
            resources.ApplyResources(this.ledControl36, "ledControl36");
            this.ledControl36.Name = "ledControl36";
            this.ledControl36.ParameterId = "I2870:1";
            this.ledControl36.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl38
            // 
            this.ledControl38.BitExpression = null;
            this.ledControl38.BitIndex = 11;
            resources.ApplyResources(this.ledControl38, "ledControl38");
            this.ledControl38.Name = "ledControl38";
            this.ledControl38.ParameterId = "I2870:1";
            this.ledControl38.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl39
            // 
            this.ledControl39.BitExpression = null;
            this.ledControl39.BitIndex = 9;
            resources.ApplyResources(this.ledControl39, "ledControl39");
            this.ledControl39.Name = "ledControl39";
            this.ledControl39.ParameterId = "I2870:1";
            this.ledControl39.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl40
            // 
            this.ledControl40.BitExpression = null;
            this.ledControl40.BitIndex = 8;
            resources.ApplyResources(this.ledControl40, "ledControl40");
            this.ledControl40.Name = "ledControl40";
            this.ledControl40.ParameterId = "I2870:1";
            this.ledControl40.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl41
            // 
            this.ledControl41.BitExpression = null;
            this.ledControl41.BitIndex = 7;
            resources.ApplyResources(this.ledControl41, "ledControl41");
            this.ledControl41.Name = "ledControl41";
            this.ledControl41.ParameterId = "I2870:1";
            this.ledControl41.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl42
            // 
            this.ledControl42.BitExpression = null;
            this.ledControl42.BitIndex = 6;
            resources.ApplyResources(this.ledControl42, "ledControl42");
            this.ledControl42.Name = "ledControl42";
            this.ledControl42.ParameterId = "I2870:1";
            this.ledControl42.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl43
            // 
            this.ledControl43.BitExpression = null;
            this.ledControl43.BitIndex = 5;
            resources.ApplyResources(this.ledControl43, "ledControl43");
            this.ledControl43.Name = "ledControl43";
            this.ledControl43.ParameterId = "I2870:1";
            this.ledControl43.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl44
            // 
            this.ledControl44.BitExpression = null;
            this.ledControl44.BitIndex = 4;
            resources.ApplyResources(this.ledControl44, "ledControl44");
            this.ledControl44.Name = "ledControl44";
            this.ledControl44.ParameterId = "I2870:1";
            this.ledControl44.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl45
            // 
            this.ledControl45.BitExpression = null;
            this.ledControl45.BitIndex = 1;
            resources.ApplyResources(this.ledControl45, "ledControl45");
            this.ledControl45.Name = "ledControl45";
            this.ledControl45.ParameterId = "I2870:1";
            this.ledControl45.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl46
            // 
            this.ledControl46.BitExpression = null;
            resources.ApplyResources(this.ledControl46, "ledControl46");
            this.ledControl46.Name = "ledControl46";
            this.ledControl46.ParameterId = "I2870:1";
            this.ledControl46.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl47
            // 
            this.ledControl47.BitExpression = null;
            this.ledControl47.BitIndex = 26;
            resources.ApplyResources(this.ledControl47, "ledControl47");
            this.ledControl47.Name = "ledControl47";
            this.ledControl47.ParameterId = "I2874:0";
            this.ledControl47.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl48
            // 
            this.ledControl48.BitExpression = null;
            this.ledControl48.BitIndex = 25;
            resources.ApplyResources(this.ledControl48, "ledControl48");
            this.ledControl48.Name = "ledControl48";
            this.ledControl48.ParameterId = "I2874:0";
            this.ledControl48.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl50
            // 
            this.ledControl50.BitExpression = null;
            this.ledControl50.BitIndex = 23;
            resources.ApplyResources(this.ledControl50, "ledControl50");
            this.ledControl50.Name = "ledControl50";
            this.ledControl50.ParameterId = "I2874:0";
            this.ledControl50.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl51
            // 
            this.ledControl51.BitExpression = null;
            this.ledControl51.BitIndex = 17;
            resources.ApplyResources(this.ledControl51, "ledControl51");
            this.ledControl51.Name = "ledControl51";
            this.ledControl51.ParameterId = "I2874:0";
            this.ledControl51.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl52
            // 
            this.ledControl52.BitExpression = null;
            this.ledControl52.BitIndex = 16;
            resources.ApplyResources(this.ledControl52, "ledControl52");
            this.ledControl52.Name = "ledControl52";
            this.ledControl52.ParameterId = "I2874:0";
            this.ledControl52.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl54
            // 
            this.ledControl54.BitExpression = null;
            this.ledControl54.BitIndex = 11;
            resources.ApplyResources(this.ledControl54, "ledControl54");
            this.ledControl54.Name = "ledControl54";
            this.ledControl54.ParameterId = "I2874:0";
            this.ledControl54.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl55
            // 
            this.ledControl55.BitExpression = null;
            this.ledControl55.BitIndex = 9;
            resources.ApplyResources(this.ledControl55, "ledControl55");
            this.ledControl55.Name = "ledControl55";
            this.ledControl55.ParameterId = "I2874:0";
            this.ledControl55.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl56
            // 
            this.ledControl56.BitExpression = null;
            this.ledControl56.BitIndex = 8;
            resources.ApplyResources(this.ledControl56, "ledControl56");
            this.ledControl56.Name = "ledControl56";
            this.ledControl56.ParameterId = "I2874:0";
            this.ledControl56.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl57
            // 
            this.ledControl57.BitExpression = null;
            this.ledControl57.BitIndex = 7;
            resources.ApplyResources(this.ledControl57, "ledControl57");
            this.ledControl57.Name = "ledControl57";
            this.ledControl57.ParameterId = "I2874:0";
            this.ledControl57.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl58
            // 
            this.ledControl58.BitExpression = null;
            this.ledControl58.BitIndex = 6;
            resources.ApplyResources(this.ledControl58, "ledControl58");
            this.ledControl58.Name = "ledControl58";
            this.ledControl58.ParameterId = "I2874:0";
            this.ledControl58.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl59
            // 
            this.ledControl59.BitExpression = null;
            this.ledControl59.BitIndex = 5;
            resources.ApplyResources(this.ledControl59, "ledControl59");
            this.ledControl59.Name = "ledControl59";
            this.ledControl59.ParameterId = "I2874:0";
            this.ledControl59.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl60
            // 
            this.ledControl60.BitExpression = null;
            this.ledControl60.BitIndex = 4;
            resources.ApplyResources(this.ledControl60, "ledControl60");
            this.ledControl60.Name = "ledControl60";
            this.ledControl60.ParameterId = "I2874:0";
            this.ledControl60.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl61
            // 
            this.ledControl61.BitExpression = null;
            this.ledControl61.BitIndex = 3;
            resources.ApplyResources(this.ledControl61, "ledControl61");
            this.ledControl61.Name = "ledControl61";
            this.ledControl61.ParameterId = "I2874:0";
            this.ledControl61.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl62
            // 
            this.ledControl62.BitExpression = null;
            this.ledControl62.BitIndex = 1;
            resources.ApplyResources(this.ledControl62, "ledControl62");
            this.ledControl62.Name = "ledControl62";
            this.ledControl62.ParameterId = "I2874:0";
            this.ledControl62.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl63
            // 
            this.ledControl63.BitExpression = null;
            resources.ApplyResources(this.ledControl63, "ledControl63");
            this.ledControl63.Name = "ledControl63";
            this.ledControl63.ParameterId = "I2874:0";
            this.ledControl63.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_0x2870_003
            // 
            this.parameterControl_0x2870_003.LanrovelLayout = 25;
            resources.ApplyResources(this.parameterControl_0x2870_003, "parameterControl_0x2870_003");
            this.parameterControl_0x2870_003.Name = "parameterControl_0x2870_003";
            this.parameterControl_0x2870_003.ParameterId = "I2870:3";
            this.parameterControl_0x2870_003.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_0x2870_002
            // 
            this.parameterControl_0x2870_002.LanrovelLayout = 25;
            resources.ApplyResources(this.parameterControl_0x2870_002, "parameterControl_0x2870_002");
            this.parameterControl_0x2870_002.Name = "parameterControl_0x2870_002";
            this.parameterControl_0x2870_002.ParameterId = "I2870:2";
            this.parameterControl_0x2870_002.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_0x2870_001
            // 
            this.parameterControl_0x2870_001.LanrovelLayout = 25;
            resources.ApplyResources(this.parameterControl_0x2870_001, "parameterControl_0x2870_001");
            this.parameterControl_0x2870_001.Name = "parameterControl_0x2870_001";
            this.parameterControl_0x2870_001.ParameterId = "I2870:1";
            this.parameterControl_0x2870_001.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_0x2874_000
            // 
            this.parameterControl_0x2874_000.LanrovelLayout = 25;
            resources.ApplyResources(this.parameterControl_0x2874_000, "parameterControl_0x2874_000");
            this.parameterControl_0x2874_000.Name = "parameterControl_0x2874_000";
            this.parameterControl_0x2874_000.ParameterId = "I2874:0";
            this.parameterControl_0x2874_000.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // expandablePanel_IO_For_ESIO
            // 
            this.expandablePanel_IO_For_ESIO.Controls.Add(this.Label_Pin4_Safe_InputTwo);
            this.expandablePanel_IO_For_ESIO.Controls.Add(this.Label_Pin2_Safe_InputTwo);
            this.expandablePanel_IO_For_ESIO.Controls.Add(this.Label_Pin4_Safe_InputOne);
            this.expandablePanel_IO_For_ESIO.Controls.Add(this.Label_Pin2_Safe_InputOne);
            this.expandablePanel_IO_For_ESIO.Controls.Add(this.Label_Pin5_Safe_InputOne);
            this.expandablePanel_IO_For_ESIO.Controls.Add(this.Label_Pin3_Safe_InputOne);
            this.expandablePanel_IO_For_ESIO.Controls.Add(this.Label_Pin1_Safe_InputOne);
            this.expandablePanel_IO_For_ESIO.Controls.Add(this.Label_Pin5_Safe_InputTwo);
            this.expandablePanel_IO_For_ESIO.Controls.Add(this.Label_Pin3_Safe_InputTwo);
            this.expandablePanel_IO_For_ESIO.Controls.Add(this.Label_Pin1_Safe_InputTwo);
            this.expandablePanel_IO_For_ESIO.Controls.Add(this.ledControl5);
            this.expandablePanel_IO_For_ESIO.Controls.Add(this.parameterControl5);
            this.expandablePanel_IO_For_ESIO.Controls.Add(this.parameterControl6);
            this.expandablePanel_IO_For_ESIO.Controls.Add(this.pictureBox1);
            this.expandablePanel_IO_For_ESIO.Controls.Add(this.ledControlPin4_Safe_Input1);
            this.expandablePanel_IO_For_ESIO.Controls.Add(this.ledControl_Pin2_Safe_Input1);
            this.expandablePanel_IO_For_ESIO.Controls.Add(this.ledControl_Pin4_Safe_Input2);
            this.expandablePanel_IO_For_ESIO.Controls.Add(this.ledControl_Pin2_Safe_Input2);
            this.expandablePanel_IO_For_ESIO.Controls.Add(this.ledControl18);
            this.expandablePanel_IO_For_ESIO.Controls.Add(this.ledControl20);
            this.expandablePanel_IO_For_ESIO.Controls.Add(this.ledControl22);
            this.expandablePanel_IO_For_ESIO.Controls.Add(this.ledControl25);
            this.expandablePanel_IO_For_ESIO.Controls.Add(this.pictureBox2);
            this.expandablePanel_IO_For_ESIO.Controls.Add(this.pictureBox3);
            this.expandablePanel_IO_For_ESIO.Controls.Add(this.pictureBox4);
            this.expandablePanel_IO_For_ESIO.Controls.Add(this.pictureBox5);
            resources.ApplyResources(this.expandablePanel_IO_For_ESIO, "expandablePanel_IO_For_ESIO");
            this.expandablePanel_IO_For_ESIO.ExpandedHeight = 495;
            this.expandablePanel_IO_For_ESIO.IsExpanded = false;
            this.expandablePanel_IO_For_ESIO.Name = "expandablePanel_IO_For_ESIO";
            // 
            // Label_Pin4_Safe_InputTwo
            // 
            resources.ApplyResources(this.Label_Pin4_Safe_InputTwo, "Label_Pin4_Safe_InputTwo");
            this.Label_Pin4_Safe_InputTwo.Name = "Label_Pin4_Safe_InputTwo";
            // 
            // Label_Pin2_Safe_InputTwo
            // 
            resources.ApplyResources(this.Label_Pin2_Safe_InputTwo, "Label_Pin2_Safe_InputTwo");
            this.Label_Pin2_Safe_InputTwo.Name = "Label_Pin2_Safe_InputTwo";
            // 
            // Label_Pin4_Safe_InputOne
            // 
            resources.ApplyResources(this.Label_Pin4_Safe_InputOne, "Label_Pin4_Safe_InputOne");
            this.Label_Pin4_Safe_InputOne.Name = "Label_Pin4_Safe_InputOne";
            // 
            // Label_Pin2_Safe_InputOne
            // 
            resources.ApplyResources(this.Label_Pin2_Safe_InputOne, "Label_Pin2_Safe_InputOne");
            this.Label_Pin2_Safe_InputOne.Name = "Label_Pin2_Safe_InputOne";
            // 
            // Label_Pin5_Safe_InputOne
            // 
            resources.ApplyResources(this.Label_Pin5_Safe_InputOne, "Label_Pin5_Safe_InputOne");
            this.Label_Pin5_Safe_InputOne.Name = "Label_Pin5_Safe_InputOne";
            // 
            // Label_Pin3_Safe_InputOne
            // 
            resources.ApplyResources(this.Label_Pin3_Safe_InputOne, "Label_Pin3_Safe_InputOne");
            this.Label_Pin3_Safe_InputOne.Name = "Label_Pin3_Safe_InputOne";
            // 
            // Label_Pin1_Safe_InputOne
            // 
            resources.ApplyResources(this.Label_Pin1_Safe_InputOne, "Label_Pin1_Safe_InputOne");
            this.Label_Pin1_Safe_InputOne.Name = "Label_Pin1_Safe_InputOne";
            // 
            // Label_Pin5_Safe_InputTwo
            // 
            resources.ApplyResources(this.Label_Pin5_Safe_InputTwo, "Label_Pin5_Safe_InputTwo");
            this.Label_Pin5_Safe_InputTwo.Name = "Label_Pin5_Safe_InputTwo";
            // 
            // Label_Pin3_Safe_InputTwo
            // 
            resources.ApplyResources(this.Label_Pin3_Safe_InputTwo, "Label_Pin3_Safe_InputTwo");
            this.Label_Pin3_Safe_InputTwo.Name = "Label_Pin3_Safe_InputTwo";
            // 
            // Label_Pin1_Safe_InputTwo
            // 
            resources.ApplyResources(this.Label_Pin1_Safe_InputTwo, "Label_Pin1_Safe_InputTwo");
            this.Label_Pin1_Safe_InputTwo.Name = "Label_Pin1_Safe_InputTwo";
            // 
            // ledControl5
            // 
            this.ledControl5.BitExpression = null;
            this.ledControl5.BitIndex = 31;
            resources.ApplyResources(this.ledControl5, "ledControl5");
            this.ledControl5.Name = "ledControl5";
            this.ledControl5.ParameterId = "I211B:0";
            this.ledControl5.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl5.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Right;
            // 
            // parameterControl5
            // 
            this.parameterControl5.LanrovelLayout = 17;
            resources.ApplyResources(this.parameterControl5, "parameterControl5");
            this.parameterControl5.Name = "parameterControl5";
            this.parameterControl5.ParameterId = "I2122:0";
            this.parameterControl5.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl6
            // 
            this.parameterControl6.LanrovelLayout = 17;
            resources.ApplyResources(this.parameterControl6, "parameterControl6");
            this.parameterControl6.Name = "parameterControl6";
            this.parameterControl6.ParameterId = "I211B:0";
            this.parameterControl6.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::Lanrovel.AddIn.Devicei500.SafetyDiagnosis.Images.IO_background_625x220;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // ledControlPin4_Safe_Input1
            // 
            this.ledControlPin4_Safe_Input1.BitExpression = null;
            this.ledControlPin4_Safe_Input1.BitIndex = 1;
            resources.ApplyResources(this.ledControlPin4_Safe_Input1, "ledControlPin4_Safe_Input1");
            this.ledControlPin4_Safe_Input1.Name = "ledControlPin4_Safe_Input1";
            this.ledControlPin4_Safe_Input1.ParameterId = "I211B:0";
            this.ledControlPin4_Safe_Input1.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControlPin4_Safe_Input1.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Right;
            // 
            // ledControl_Pin2_Safe_Input1
            // 
            this.ledControl_Pin2_Safe_Input1.BitExpression = null;
            resources.ApplyResources(this.ledControl_Pin2_Safe_Input1, "ledControl_Pin2_Safe_Input1");
            this.ledControl_Pin2_Safe_Input1.Name = "ledControl_Pin2_Safe_Input1";
            this.ledControl_Pin2_Safe_Input1.ParameterId = "I211B:0";
            this.ledControl_Pin2_Safe_Input1.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl_Pin2_Safe_Input1.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Right;
            // 
            // ledControl_Pin4_Safe_Input2
            // 
            this.ledControl_Pin4_Safe_Input2.BitExpression = null;
            this.ledControl_Pin4_Safe_Input2.BitIndex = 3;
            resources.ApplyResources(this.ledControl_Pin4_Safe_Input2, "ledControl_Pin4_Safe_Input2");
            this.ledControl_Pin4_Safe_Input2.Name = "ledControl_Pin4_Safe_Input2";
            this.ledControl_Pin4_Safe_Input2.ParameterId = "I211B:0";
            this.ledControl_Pin4_Safe_Input2.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl_Pin4_Safe_Input2.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Right;
            // 
            // ledControl_Pin2_Safe_Input2
            // 
            this.ledControl_Pin2_Safe_Input2.BitExpression = null;
            this.ledControl_Pin2_Safe_Input2.BitIndex = 2;
            resources.ApplyResources(this.ledControl_Pin2_Safe_Input2, "ledControl_Pin2_Safe_Input2");
            this.ledControl_Pin2_Safe_Input2.Name = "ledControl_Pin2_Safe_Input2";
            this.ledControl_Pin2_Safe_Input2.ParameterId = "I211B:0";
            this.ledControl_Pin2_Safe_Input2.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl_Pin2_Safe_Input2.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Right;
            // 
            // ledControl18
            // 
            this.ledControl18.BitExpression = null;
            this.ledControl18.BitIndex = 1;
            resources.ApplyResources(this.ledControl18, "ledControl18");
            this.ledControl18.Name = "ledControl18";
            this.ledControl18.ParameterId = "I2122:0";
            this.ledControl18.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl18.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Right;
            // 
            // ledControl20
            // 
            this.ledControl20.BitExpression = null;
            resources.ApplyResources(this.ledControl20, "ledControl20");
            this.ledControl20.Name = "ledControl20";
            this.ledControl20.ParameterId = "I2122:0";
            this.ledControl20.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl20.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Right;
            // 
            // ledControl22
            // 
            this.ledControl22.BitExpression = null;
            this.ledControl22.BitIndex = 17;
            resources.ApplyResources(this.ledControl22, "ledControl22");
            this.ledControl22.Name = "ledControl22";
            this.ledControl22.ParameterId = "I211B:0";
            this.ledControl22.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl22.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Right;
            // 
            // ledControl25
            // 
            this.ledControl25.BitExpression = null;
            this.ledControl25.BitIndex = 16;
            resources.ApplyResources(this.ledControl25, "ledControl25");
            this.ledControl25.Name = "ledControl25";
            this.ledControl25.ParameterId = "I211B:0";
            this.ledControl25.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl25.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Right;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = global::Lanrovel.AddIn.Devicei500.SafetyDiagnosis.Images.IO___150x150;
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = global::Lanrovel.AddIn.Devicei500.SafetyDiagnosis.Images.IO___150x150;
            resources.ApplyResources(this.pictureBox3, "pictureBox3");
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.TabStop = false;
            // 
            // pictureBox4
            // 
            this.pictureBox4.Image = global::Lanrovel.AddIn.Devicei500.SafetyDiagnosis.Images.IO_AIE_AIS_150x150_png;
            resources.ApplyResources(this.pictureBox4, "pictureBox4");
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.TabStop = false;
            // 
            // pictureBox5
            // 
            this.pictureBox5.Image = global::Lanrovel.AddIn.Devicei500.SafetyDiagnosis.Images.IO_AIE_SD_Out_150x150_png;
            resources.ApplyResources(this.pictureBox5, "pictureBox5");
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.TabStop = false;
            // 
            // expandablePanel_IO_For_ES_and_ESCIP
            // 
            this.expandablePanel_IO_For_ES_and_ESCIP.Controls.Add(this.ledControl_0x211B_000_Bit31);
            this.expandablePanel_IO_For_ES_and_ESCIP.Controls.Add(this.parameterControl_0x211B_000);
            this.expandablePanel_IO_For_ES_and_ESCIP.Controls.Add(this.pictureBox_IO_Image);
            resources.ApplyResources(this.expandablePanel_IO_For_ES_and_ESCIP, "expandablePanel_IO_For_ES_and_ESCIP");
            this.expandablePanel_IO_For_ES_and_ESCIP.ExpandedHeight = 350;
            this.expandablePanel_IO_For_ES_and_ESCIP.IsExpanded = false;
            this.expandablePanel_IO_For_ES_and_ESCIP.Name = "expandablePanel_IO_For_ES_and_ESCIP";
            // 
            // ledControl_0x211B_000_Bit31
            // 
            this.ledControl_0x211B_000_Bit31.BitExpression = null;
            this.ledControl_0x211B_000_Bit31.BitIndex = 31;
            resources.ApplyResources(this.ledControl_0x211B_000_Bit31, "ledControl_0x211B_000_Bit31");
            this.ledControl_0x211B_000_Bit31.Name = "ledControl_0x211B_000_Bit31";
            this.ledControl_0x211B_000_Bit31.ParameterId = "I211B:0";
            this.ledControl_0x211B_000_Bit31.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl_0x211B_000_Bit31.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Right;
            // 
            // parameterControl_0x211B_000
            // 
            this.parameterControl_0x211B_000.LanrovelLayout = 17;
            resources.ApplyResources(this.parameterControl_0x211B_000, "parameterControl_0x211B_000");
            this.parameterControl_0x211B_000.Name = "parameterControl_0x211B_000";
            this.parameterControl_0x211B_000.ParameterId = "I211B:0";
            this.parameterControl_0x211B_000.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // pictureBox_IO_Image
            // 
            this.pictureBox_IO_Image.Image = global::Lanrovel.AddIn.Devicei500.SafetyDiagnosis.Images.IO__ES__background_625x220;
            resources.ApplyResources(this.pictureBox_IO_Image, "pictureBox_IO_Image");
            this.pictureBox_IO_Image.Name = "pictureBox_IO_Image";
            this.pictureBox_IO_Image.TabStop = false;
            // 
            // parameterValueComponent_0x2128_000
            // 
            this.parameterValueComponent_0x2128_000.ParameterId = "I2128:0";
            this.parameterValueComponent_0x2128_000.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent_0x2128_000.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent_0x2128_000_ParameterResultNotified);
            // 
            // parameterValueComponent_0xEA00_001
            // 
            this.parameterValueComponent_0xEA00_001.ParameterId = "IEA00:1";
            this.parameterValueComponent_0xEA00_001.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent_0xEA00_001.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent_0xEA00_001_ParameterResultNotified);
            // 
            // parameterValueComponent_0x212A_002
            // 
            this.parameterValueComponent_0x212A_002.ParameterId = "I212A:2";
            this.parameterValueComponent_0x212A_002.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent_0x212A_002.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent_0x212A_002_ParameterResultNotified);
            // 
            // parameterValueComponent_0x2118_001
            // 
            this.parameterValueComponent_0x2118_001.ParameterId = "I2118:1";
            this.parameterValueComponent_0x2118_001.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent_0x2118_001.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent_0x2118_001_ParameterResultNotified);
            // 
            // parameterValueComponent_0x2118_016
            // 
            this.parameterValueComponent_0x2118_016.ParameterId = "I2118:16";
            this.parameterValueComponent_0x2118_016.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent_0x2118_016.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent_0x2118_016_ParameterResultNotified);
            // 
            // parameterValueComponent_0x2118_017
            // 
            this.parameterValueComponent_0x2118_017.ParameterId = "I2118:17";
            this.parameterValueComponent_0x2118_017.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent_0x2118_017.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent_0x2118_017_ParameterResultNotified);
            // 
            // parameterValueComponent_0x2118_002
            // 
            this.parameterValueComponent_0x2118_002.ParameterId = "I2118:2";
            this.parameterValueComponent_0x2118_002.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent_0x2118_002.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent_0x2118_002_ParameterResultNotified);
            // 
            // parameterValueComponent_0x2118_018
            // 
            this.parameterValueComponent_0x2118_018.ParameterId = "I2118:18";
            this.parameterValueComponent_0x2118_018.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent_0x2118_018.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent_0x2118_018_ParameterResultNotified);
            // 
            // parameterValueComponent_0x2118_019
            // 
            this.parameterValueComponent_0x2118_019.ParameterId = "I2118:19";
            this.parameterValueComponent_0x2118_019.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent_0x2118_019.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent_0x2118_019_ParameterResultNotified);
            // 
            // parameterValueComponent_0x212A_010
            // 
            this.parameterValueComponent_0x212A_010.ParameterId = "I212A:10";
            this.parameterValueComponent_0x212A_010.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent_0x212A_010.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent_0x212A_010_ParameterResultNotified);
            // 
            // parameterValueComponent0x2118_46
            // 
            this.parameterValueComponent0x2118_46.ParameterId = "I2118:46";
            this.parameterValueComponent0x2118_46.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2118_46.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x2118_46_ParameterResultNotified);
            // 
            // parameterValueComponent0x2118_61
            // 
            this.parameterValueComponent0x2118_61.ParameterId = "I2118:61";
            this.parameterValueComponent0x2118_61.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2118_61.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x2118_61_ParameterResultNotified);
            // 
            // parameterValueComponent0x2118_47
            // 
            this.parameterValueComponent0x2118_47.ParameterId = "I2118:47";
            this.parameterValueComponent0x2118_47.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2118_47.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x2118_47_ParameterResultNotified);
            // 
            // parameterValueComponent0x2118_63
            // 
            this.parameterValueComponent0x2118_63.ParameterId = "I2118:63";
            this.parameterValueComponent0x2118_63.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2118_63.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x2118_63_ParameterResultNotified);
            // 
            // expandablePanelFunctionStatus_ES_IO
            // 
            this.expandablePanelFunctionStatus_ES_IO.Controls.Add(this.parameterControl7);
            this.expandablePanelFunctionStatus_ES_IO.Controls.Add(this.parameterControl8);
            this.expandablePanelFunctionStatus_ES_IO.Controls.Add(this.parameterControl9);
            this.expandablePanelFunctionStatus_ES_IO.Controls.Add(this.parameterControl10);
            this.expandablePanelFunctionStatus_ES_IO.Controls.Add(this.panel2);
            resources.ApplyResources(this.expandablePanelFunctionStatus_ES_IO, "expandablePanelFunctionStatus_ES_IO");
            this.expandablePanelFunctionStatus_ES_IO.ExpandedHeight = 500;
            this.expandablePanelFunctionStatus_ES_IO.IsExpanded = false;
            this.expandablePanelFunctionStatus_ES_IO.Name = "expandablePanelFunctionStatus_ES_IO";
            // 
            // parameterControl7
            // 
            this.parameterControl7.LanrovelLayout = 25;
            resources.ApplyResources(this.parameterControl7, "parameterControl7");
            this.parameterControl7.Name = "parameterControl7";
            this.parameterControl7.ParameterId = "I2870:3";
            this.parameterControl7.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl8
            // 
            this.parameterControl8.LanrovelLayout = 25;
            resources.ApplyResources(this.parameterControl8, "parameterControl8");
            this.parameterControl8.Name = "parameterControl8";
            this.parameterControl8.ParameterId = "I2870:2";
            this.parameterControl8.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl9
            // 
            this.parameterControl9.LanrovelLayout = 25;
            resources.ApplyResources(this.parameterControl9, "parameterControl9");
            this.parameterControl9.Name = "parameterControl9";
            this.parameterControl9.ParameterId = "I2870:1";
            this.parameterControl9.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl10
            // 
            this.parameterControl10.LanrovelLayout = 25;
            resources.ApplyResources(this.parameterControl10, "parameterControl10");
            this.parameterControl10.Name = "parameterControl10";
            this.parameterControl10.ParameterId = "I2874:0";
            this.parameterControl10.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.ledControl6);
            this.panel2.Controls.Add(this.ledControl7);
            this.panel2.Controls.Add(this.ledControl8);
            this.panel2.Controls.Add(this.ledControl16);
            this.panel2.Controls.Add(this.ledControl35);
            this.panel2.Controls.Add(this.ledControl37);
            this.panel2.Controls.Add(this.ledControl49);
            this.panel2.Controls.Add(this.ledControl64);
            this.panel2.Controls.Add(this.ledControl65);
            this.panel2.Controls.Add(this.ledControl66);
            this.panel2.Controls.Add(this.ledControl67);
            this.panel2.Controls.Add(this.ledControl70);
            this.panel2.Controls.Add(this.ledControl71);
            this.panel2.Controls.Add(this.ledControl72);
            this.panel2.Controls.Add(this.ledControl73);
            this.panel2.Controls.Add(this.ledControl74);
            this.panel2.Controls.Add(this.ledControl75);
            this.panel2.Controls.Add(this.ledControl76);
            this.panel2.Controls.Add(this.ledControl77);
            this.panel2.Controls.Add(this.ledControl80);
            this.panel2.Controls.Add(this.ledControl81);
            this.panel2.Controls.Add(this.ledControl82);
            this.panel2.Controls.Add(this.ledControl83);
            this.panel2.Controls.Add(this.ledControl84);
            this.panel2.Controls.Add(this.ledControl85);
            this.panel2.Controls.Add(this.ledControl86);
            this.panel2.Controls.Add(this.ledControl87);
            this.panel2.Controls.Add(this.ledControl88);
            this.panel2.Controls.Add(this.ledControl89);
            this.panel2.Controls.Add(this.ledControl90);
            this.panel2.Controls.Add(this.ledControl91);
            this.panel2.Controls.Add(this.ledControl92);
            this.panel2.Controls.Add(this.ledControl93);
            this.panel2.Controls.Add(this.ledControl96);
            this.panel2.Controls.Add(this.ledControl97);
            this.panel2.Controls.Add(this.ledControl98);
            this.panel2.Controls.Add(this.ledControl99);
            this.panel2.Controls.Add(this.ledControl100);
            this.panel2.Controls.Add(this.ledControl101);
            this.panel2.Controls.Add(this.ledControl102);
            this.panel2.Controls.Add(this.ledControl103);
            this.panel2.Controls.Add(this.ledControl104);
            this.panel2.Controls.Add(this.ledControl105);
            this.panel2.Controls.Add(this.ledControl106);
            this.panel2.Controls.Add(this.ledControl107);
            this.panel2.Controls.Add(this.ledControl108);
            this.panel2.Controls.Add(this.ledControl109);
            this.panel2.Controls.Add(this.ledControl110);
            this.panel2.Controls.Add(this.ledControl111);
            this.panel2.Controls.Add(this.ledControl112);
            this.panel2.Controls.Add(this.ledControl113);
            this.panel2.Controls.Add(this.ledControl114);
            this.panel2.Controls.Add(this.ledControl115);
            this.panel2.Controls.Add(this.ledControl116);
            this.panel2.Controls.Add(this.ledControl117);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // ledControl6
            // 
            this.ledControl6.BitExpression = null;
            this.ledControl6.BitIndex = 1;
            resources.ApplyResources(this.ledControl6, "ledControl6");
            this.ledControl6.Name = "ledControl6";
            this.ledControl6.ParameterId = "I2870:3";
            this.ledControl6.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl7
            // 
            this.ledControl7.BitExpression = null;
            this.ledControl7.BitIndex = 25;
            resources.ApplyResources(this.ledControl7, "ledControl7");
            this.ledControl7.Name = "ledControl7";
            this.ledControl7.ParameterId = "I2870:3";
            this.ledControl7.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl8
            // 
            this.ledControl8.BitExpression = null;
            resources.ApplyResources(this.ledControl8, "ledControl8");
            this.ledControl8.Name = "ledControl8";
            this.ledControl8.ParameterId = "I2870:3";
            this.ledControl8.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl16
            // 
            this.ledControl16.BitExpression = null;
            this.ledControl16.BitIndex = 24;
            resources.ApplyResources(this.ledControl16, "ledControl16");
            this.ledControl16.Name = "ledControl16";
            this.ledControl16.ParameterId = "I2870:3";
            this.ledControl16.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl35
            // 
            this.ledControl35.BitExpression = null;
            this.ledControl35.BitIndex = 31;
            this.ledControl35.LedColor = Lanrovel.Gui.ParameterToolbox.LedColorStyle.RedGreenHighLow;
            resources.ApplyResources(this.ledControl35, "ledControl35");
            this.ledControl35.Name = "ledControl35";
            this.ledControl35.ParameterId = "I2870:2";
            this.ledControl35.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl37
            // 
            this.ledControl37.BitExpression = null;
            this.ledControl37.BitIndex = 24;
            resources.ApplyResources(this.ledControl37, "ledControl37");
            this.ledControl37.Name = "ledControl37";
            this.ledControl37.ParameterId = "I2870:2";
            this.ledControl37.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl49
            // 
            this.ledControl49.BitExpression = null;
            this.ledControl49.BitIndex = 22;
            resources.ApplyResources(this.ledControl49, "ledControl49");
            this.ledControl49.Name = "ledControl49";
            this.ledControl49.ParameterId = "I2870:2";
            this.ledControl49.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl64
            // 
            this.ledControl64.BitExpression = null;
            this.ledControl64.BitIndex = 19;
            resources.ApplyResources(this.ledControl64, "ledControl64");
            this.ledControl64.Name = "ledControl64";
            this.ledControl64.ParameterId = "I2870:2";
            this.ledControl64.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl65
            // 
            this.ledControl65.BitExpression = null;
            this.ledControl65.BitIndex = 7;
            resources.ApplyResources(this.ledControl65, "ledControl65");
            this.ledControl65.Name = "ledControl65";
            this.ledControl65.ParameterId = "I2870:2";
            this.ledControl65.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl66
            // 
            this.ledControl66.BitExpression = null;
            this.ledControl66.BitIndex = 19;
            resources.ApplyResources(this.ledControl66, "ledControl66");
            this.ledControl66.Name = "ledControl66";
            this.ledControl66.ParameterId = "I2870:3";
            this.ledControl66.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl67
            // 
            this.ledControl67.BitExpression = null;
            this.ledControl67.BitIndex = 6;
            resources.ApplyResources(this.ledControl67, "ledControl67");
            this.ledControl67.Name = "ledControl67";
            this.ledControl67.ParameterId = "I2870:2";
            this.ledControl67.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl70
            // 
            this.ledControl70.BitExpression = null;
            this.ledControl70.BitIndex = 18;
            resources.ApplyResources(this.ledControl70, "ledControl70");
            this.ledControl70.Name = "ledControl70";
            this.ledControl70.ParameterId = "I2870:3";
            this.ledControl70.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl71
            // 
            this.ledControl71.BitExpression = null;
            this.ledControl71.BitIndex = 5;
            resources.ApplyResources(this.ledControl71, "ledControl71");
            this.ledControl71.Name = "ledControl71";
            this.ledControl71.ParameterId = "I2870:2";
            this.ledControl71.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl72
            // 
            this.ledControl72.BitExpression = null;
            this.ledControl72.BitIndex = 17;
            resources.ApplyResources(this.ledControl72, "ledControl72");
            this.ledControl72.Name = "ledControl72";
            this.ledControl72.ParameterId = "I2870:3";
            this.ledControl72.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl73
            // 
            this.ledControl73.BitExpression = null;
            this.ledControl73.BitIndex = 4;
            resources.ApplyResources(this.ledControl73, "ledControl73");
            this.ledControl73.Name = "ledControl73";
            this.ledControl73.ParameterId = "I2870:2";
            this.ledControl73.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl74
            // 
            this.ledControl74.BitExpression = null;
            this.ledControl74.BitIndex = 16;
            resources.ApplyResources(this.ledControl74, "ledControl74");
            this.ledControl74.Name = "ledControl74";
            this.ledControl74.ParameterId = "I2870:3";
            this.ledControl74.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl75
            // 
            this.ledControl75.BitExpression = null;
            this.ledControl75.BitIndex = 3;
            resources.ApplyResources(this.ledControl75, "ledControl75");
            this.ledControl75.Name = "ledControl75";
            this.ledControl75.ParameterId = "I2870:2";
            this.ledControl75.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl76
            // 
            this.ledControl76.BitExpression = null;
            this.ledControl76.BitIndex = 12;
            resources.ApplyResources(this.ledControl76, "ledControl76");
            this.ledControl76.Name = "ledControl76";
            this.ledControl76.ParameterId = "I2870:3";
            this.ledControl76.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl76.Tag = "";
            // 
            // ledControl77
            // 
            this.ledControl77.BitExpression = null;
            this.ledControl77.BitIndex = 2;
            resources.ApplyResources(this.ledControl77, "ledControl77");
            this.ledControl77.Name = "ledControl77";
            this.ledControl77.ParameterId = "I2870:2";
            this.ledControl77.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl80
            // 
            this.ledControl80.BitExpression = null;
            this.ledControl80.BitIndex = 1;
            resources.ApplyResources(this.ledControl80, "ledControl80");
            this.ledControl80.Name = "ledControl80";
            this.ledControl80.ParameterId = "I2870:2";
            this.ledControl80.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl81
            // 
            this.ledControl81.BitExpression = null;
            resources.ApplyResources(this.ledControl81, "ledControl81");
            this.ledControl81.Name = "ledControl81";
            this.ledControl81.ParameterId = "I2870:2";
            this.ledControl81.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl82
            // 
            this.ledControl82.BitExpression = null;
            this.ledControl82.BitIndex = 9;
            resources.ApplyResources(this.ledControl82, "ledControl82");
            this.ledControl82.Name = "ledControl82";
            this.ledControl82.ParameterId = "I2870:3";
            this.ledControl82.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl83
            // 
            this.ledControl83.BitExpression = null;
            this.ledControl83.BitIndex = 17;
            resources.ApplyResources(this.ledControl83, "ledControl83");
            this.ledControl83.Name = "ledControl83";
            this.ledControl83.ParameterId = "I2870:1";
            this.ledControl83.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl84
            // 
            this.ledControl84.BitExpression = null;
            this.ledControl84.BitIndex = 8;
            resources.ApplyResources(this.ledControl84, "ledControl84");
            this.ledControl84.Name = "ledControl84";
            this.ledControl84.ParameterId = "I2870:3";
            this.ledControl84.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl85
            // 
            this.ledControl85.BitExpression = null;
            this.ledControl85.BitIndex = 16;
            resources.ApplyResources(this.ledControl85, "ledControl85");
            this.ledControl85.Name = "ledControl85";
            this.ledControl85.ParameterId = "I2870:1";
            this.ledControl85.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl86
            // 
            this.ledControl86.BitExpression = null;
            this.ledControl86.BitIndex = 15;
            resources.ApplyResources(this.ledControl86, "ledControl86");
            this.ledControl86.Name = "ledControl86";
            this.ledControl86.ParameterId = "I2870:1";
            this.ledControl86.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl87
            // 
            this.ledControl87.BitExpression = null;
            this.ledControl87.BitIndex = 13;
            resources.ApplyResources(this.ledControl87, "ledControl87");
            this.ledControl87.Name = "ledControl87";
            this.ledControl87.ParameterId = "I2870:1";
            this.ledControl87.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl88
            // 
            this.ledControl88.BitExpression = null;
            this.ledControl88.BitIndex = 5;
            resources.ApplyResources(this.ledControl88, "ledControl88");
            this.ledControl88.Name = "ledControl88";
            this.ledControl88.ParameterId = "I2870:3";
            this.ledControl88.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl89
            // 
            this.ledControl89.BitExpression = null;
            this.ledControl89.BitIndex = 12;
            resources.ApplyResources(this.ledControl89, "ledControl89");
            this.ledControl89.Name = "ledControl89";
            this.ledControl89.ParameterId = "I2870:1";
            this.ledControl89.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl90
            // 
            this.ledControl90.BitExpression = null;
            this.ledControl90.BitIndex = 4;
            resources.ApplyResources(this.ledControl90, "ledControl90");
            this.ledControl90.Name = "ledControl90";
            this.ledControl90.ParameterId = "I2870:3";
            this.ledControl90.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl91
            // 
            this.ledControl91.BitExpression = null;
            this.ledControl91.BitIndex = 11;
            resources.ApplyResources(this.ledControl91, "ledControl91");
            this.ledControl91.Name = "ledControl91";
            this.ledControl91.ParameterId = "I2870:1";
            this.ledControl91.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl92
            // 
            this.ledControl92.BitExpression = null;
            this.ledControl92.BitIndex = 9;
            resources.ApplyResources(this.ledControl92, "ledControl92");
            this.ledControl92.Name = "ledControl92";
            this.ledControl92.ParameterId = "I2870:1";
            this.ledControl92.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl93
            // 
            this.ledControl93.BitExpression = null;
            this.ledControl93.BitIndex = 8;
            resources.ApplyResources(this.ledControl93, "ledControl93");
            this.ledControl93.Name = "ledControl93";
            this.ledControl93.ParameterId = "I2870:1";
            this.ledControl93.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl96
            // 
            this.ledControl96.BitExpression = null;
            this.ledControl96.BitIndex = 7;
            resources.ApplyResources(this.ledControl96, "ledControl96");
            this.ledControl96.Name = "ledControl96";
            this.ledControl96.ParameterId = "I2870:1";
            this.ledControl96.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl97
            // 
            this.ledControl97.BitExpression = null;
            this.ledControl97.BitIndex = 6;
            resources.ApplyResources(this.ledControl97, "ledControl97");
            this.ledControl97.Name = "ledControl97";
            this.ledControl97.ParameterId = "I2870:1";
            this.ledControl97.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl98
            // 
            this.ledControl98.BitExpression = null;
            this.ledControl98.BitIndex = 5;
            resources.ApplyResources(this.ledControl98, "ledControl98");
            this.ledControl98.Name = "ledControl98";
            this.ledControl98.ParameterId = "I2870:1";
            this.ledControl98.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl99
            // 
            this.ledControl99.BitExpression = null;
            this.ledControl99.BitIndex = 4;
            resources.ApplyResources(this.ledControl99, "ledControl99");
            this.ledControl99.Name = "ledControl99";
            this.ledControl99.ParameterId = "I2870:1";
            this.ledControl99.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl100
            // 
            this.ledControl100.BitExpression = null;
            this.ledControl100.BitIndex = 1;
            resources.ApplyResources(this.ledControl100, "ledControl100");
            this.ledControl100.Name = "ledControl100";
            this.ledControl100.ParameterId = "I2870:1";
            this.ledControl100.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl101
            // 
            this.ledControl101.BitExpression = null;
            resources.ApplyResources(this.ledControl101, "ledControl101");
            this.ledControl101.Name = "ledControl101";
            this.ledControl101.ParameterId = "I2870:1";
            this.ledControl101.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl102
            // 
            this.ledControl102.BitExpression = null;
            this.ledControl102.BitIndex = 26;
            resources.ApplyResources(this.ledControl102, "ledControl102");
            this.ledControl102.Name = "ledControl102";
            this.ledControl102.ParameterId = "I2874:0";
            this.ledControl102.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl103
            // 
            this.ledControl103.BitExpression = null;
            this.ledControl103.BitIndex = 25;
            resources.ApplyResources(this.ledControl103, "ledControl103");
            this.ledControl103.Name = "ledControl103";
            this.ledControl103.ParameterId = "I2874:0";
            this.ledControl103.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl104
            // 
            this.ledControl104.BitExpression = null;
            this.ledControl104.BitIndex = 24;
            resources.ApplyResources(this.ledControl104, "ledControl104");
            this.ledControl104.Name = "ledControl104";
            this.ledControl104.ParameterId = "I2874:0";
            this.ledControl104.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl105
            // 
            this.ledControl105.BitExpression = null;
            this.ledControl105.BitIndex = 23;
            resources.ApplyResources(this.ledControl105, "ledControl105");
            this.ledControl105.Name = "ledControl105";
            this.ledControl105.ParameterId = "I2874:0";
            this.ledControl105.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl106
            // 
            this.ledControl106.BitExpression = null;
            this.ledControl106.BitIndex = 17;
            resources.ApplyResources(this.ledControl106, "ledControl106");
            this.ledControl106.Name = "ledControl106";
            this.ledControl106.ParameterId = "I2874:0";
            this.ledControl106.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl107
            // 
            this.ledControl107.BitExpression = null;
            this.ledControl107.BitIndex = 16;
            resources.ApplyResources(this.ledControl107, "ledControl107");
            this.ledControl107.Name = "ledControl107";
            this.ledControl107.ParameterId = "I2874:0";
            this.ledControl107.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl108
            // 
            this.ledControl108.BitExpression = null;
            this.ledControl108.BitIndex = 11;
            resources.ApplyResources(this.ledControl108, "ledControl108");
            this.ledControl108.Name = "ledControl108";
            this.ledControl108.ParameterId = "I2874:0";
            this.ledControl108.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl109
            // 
            this.ledControl109.BitExpression = null;
            this.ledControl109.BitIndex = 9;
            resources.ApplyResources(this.ledControl109, "ledControl109");
            this.ledControl109.Name = "ledControl109";
            this.ledControl109.ParameterId = "I2874:0";
            this.ledControl109.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl110
            // 
            this.ledControl110.BitExpression = null;
            this.ledControl110.BitIndex = 8;
            resources.ApplyResources(this.ledControl110, "ledControl110");
            this.ledControl110.Name = "ledControl110";
            this.ledControl110.ParameterId = "I2874:0";
            this.ledControl110.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl111
            // 
            this.ledControl111.BitExpression = null;
            this.ledControl111.BitIndex = 7;
            resources.ApplyResources(this.ledControl111, "ledControl111");
            this.ledControl111.Name = "ledControl111";
            this.ledControl111.ParameterId = "I2874:0";
            this.ledControl111.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl112
            // 
            this.ledControl112.BitExpression = null;
            this.ledControl112.BitIndex = 6;
            resources.ApplyResources(this.ledControl112, "ledControl112");
            this.ledControl112.Name = "ledControl112";
            this.ledControl112.ParameterId = "I2874:0";
            this.ledControl112.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl113
            // 
            this.ledControl113.BitExpression = null;
            this.ledControl113.BitIndex = 5;
            resources.ApplyResources(this.ledControl113, "ledControl113");
            this.ledControl113.Name = "ledControl113";
            this.ledControl113.ParameterId = "I2874:0";
            this.ledControl113.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl114
            // 
            this.ledControl114.BitExpression = null;
            this.ledControl114.BitIndex = 4;
            resources.ApplyResources(this.ledControl114, "ledControl114");
            this.ledControl114.Name = "ledControl114";
            this.ledControl114.ParameterId = "I2874:0";
            this.ledControl114.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl115
            // 
            this.ledControl115.BitExpression = null;
            this.ledControl115.BitIndex = 3;
            resources.ApplyResources(this.ledControl115, "ledControl115");
            this.ledControl115.Name = "ledControl115";
            this.ledControl115.ParameterId = "I2874:0";
            this.ledControl115.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl116
            // 
            this.ledControl116.BitExpression = null;
            this.ledControl116.BitIndex = 1;
            resources.ApplyResources(this.ledControl116, "ledControl116");
            this.ledControl116.Name = "ledControl116";
            this.ledControl116.ParameterId = "I2874:0";
            this.ledControl116.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl117
            // 
            this.ledControl117.BitExpression = null;
            resources.ApplyResources(this.ledControl117, "ledControl117");
            this.ledControl117.Name = "ledControl117";
            this.ledControl117.ParameterId = "I2874:0";
            this.ledControl117.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // SafetyDiagnosisControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.expandablePanel_Logbook);
            this.Controls.Add(this.expandablePanel_Process_data);
            this.Controls.Add(this.expandablePanelFunctionStatusESCIP);
            this.Controls.Add(this.expandablePanel_Function_status_ES);
            this.Controls.Add(this.expandablePanelFunctionStatus_ES_IO);
            this.Controls.Add(this.expandablePanel_IO_For_ESIO);
            this.Controls.Add(this.expandablePanel_IO_For_ES_and_ESCIP);
            this.Controls.Add(this.panel1);
            this.Name = "SafetyDiagnosisControl";
            this.panel1.ResumeLayout(false);
            this.expandablePanel_Logbook.ResumeLayout(false);
            this.expandablePanel_Process_data.ResumeLayout(false);
            this.expandablePanelFunctionStatusESCIP.ResumeLayout(false);
            this.expandablePanel_Function_status_ES.ResumeLayout(false);
            this.Panel_Function_Status_For_ES.ResumeLayout(false);
            this.expandablePanel_IO_For_ESIO.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
            this.expandablePanel_IO_For_ES_and_ESCIP.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_IO_Image)).EndInit();
            this.expandablePanelFunctionStatus_ES_IO.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
