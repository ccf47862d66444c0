#region Using

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using EcWrapperDotNet;
using System.IO;
using System.Net.NetworkInformation;
using EcSlaveTestApplication_Tools;
using System.Text;
using System.Drawing.Design;

#endregion //Using

namespace EcSlaveTestApplication
{
    /// <summary>
    /// Test Application Form.
    /// </summary>
    /// With this test application one can perform different basic EtherCAT operations.
    public partial class EcSlaveTestApplication : Form
    {
        /// <summary>
        /// Command-line arguments as passed to the constructor; IsCmdLineParamSet scans them, so
        /// they are stored before anything asks for a switch.
        /// </summary>
        private string[] m_arrCmdLine;
        /// <summary>
        /// Backing list for notCntrItemBindingSource; the constructor makes it the binding source's
        /// data source, so it must exist before that assignment.
        /// </summary>
        private List<NotCntrItem> m_oNotCntrItem;

        /// <summary>
        /// The item list for input and output PDO items.
        /// </summary>
        private List<PDItem> m_arrPDItems;

        private StatusStrip ss_status;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private ToolStripDropDownButton tss_MasterState;
        private ToolStripMenuItem set_ms_operational;
        private ToolStripMenuItem set_ms_safeOp;
        private ToolStripMenuItem set_ms_preop;
        private ToolStripMenuItem set_ms_init;
        private MenuStrip ms_mainMenu;
        private ToolStripMenuItem tsm_file;
        private SplitContainer sc_mainview;
        private TextBox tb_LogOutput;
        private ToolStripMenuItem tsm_help;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem ms_unknown;
        private OpenFileDialog dlgOpenEniFile;
        private TreeView tv_Topology;
        private ImageList ilStateImages;
        private SplitContainer sc_VertTop;
        /// <summary>
        /// Drives the automatic refresh of the process-data page; cb_pd_AutoRefresh_CheckedChanged
        /// copies nud_pd_RefreshRate into its interval and starts or stops it.
        /// </summary>
        private Timer tim_procData;
        private ToolStripStatusLabel tssl_NotAllDevOp;
        private ToolStripStatusLabel tssl_FrameLoss;
        private ToolStripStatusLabel tssl_CycWkcError;
        private BindingSource notCntrItemBindingSource;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private OpenFileDialog dlgOpenFoeFile;
        private ImageList ilArrowImages;
        private Panel panel3;
        private RadioButton radioButton1;
        private RadioButton radioButton2;
        private TextBox textBox1;
        private GroupBox groupBox2;
        private Label label56;
        private Label label60;
        private Button button1;
        private NumericUpDown numericUpDown1;
        private NumericUpDown numericUpDown2;
        private Button button2;
        private Button button3;
        private TextBox textBox2;
        private TextBox textBox3;
        private TextBox textBox4;
        private TextBox textBox5;
        private Label label61;
        private Label label62;
        private Label label63;
        private Label label64;
        private Label label65;
        private Label label66;
        private TextBox textBox6;
        private Label label67;
        private SaveFileDialog dlgSaveFileDialog;
        private TabControl tc_navigation;
        private TabPage tp_Master;
        private GroupBox groupBox1;
        private Button btn_DeInitializeMaster;
        private Button btn_InitializeMaster;
        private GroupBox gb_Bustopology;
        private TextBox tb_bt_ScanResult;
        private Label label11;
        private Label label10;
        private TextBox tb_bt_ConfiguredSlaves;
        private Label label9;
        private TextBox tb_bt_ConnectedSlaves;
        private Label label8;
        private NumericUpDown nud_ScanBusTimeout;
        private Button btn_PerformScanBus;
        private GroupBox gb_MasterState;
        private Label label7;
        private NumericUpDown nud_StateChangeTimeout;
        private TextBox tb_ReqMasterState;
        private TextBox tb_CurMasterState;
        private Label label6;
        private Label label5;
        private Button btn_MS_Op;
        private Button btn_MS_SafeOp;
        private Button btn_MS_Preop;
        private Button btn_MS_Init;
        private TabPage tp_Slave;
        private GroupBox gb_SlaveRegister;
        private Label label54;
        private Label label55;
        private NumericUpDown nud_reg_timeout;
        private NumericUpDown nud_Reg_Size;
        private Button btn_reg_write;
        private Button btn_reg_read;
        private TextBox tb_Reg_ReadData;
        private TextBox tb_Reg_WriteData;
        private NumericUpDown nud_RegOffset;
        private Label label59;
        private GroupBox gb_si_mailbox;
        private GroupBox gp_mbx_boot;
        private TextBox tb_si_MBXOut2Size;
        private TextBox tb_si_MBXIn2Size;
        private Label label33;
        private Label label32;
        private GroupBox gp_mbx_standard;
        private TextBox tb_si_MBXOut1Size;
        private TextBox tb_si_MBXIn1Size;
        private Label label30;
        private Label label31;
        private GroupBox gb_ProcessData;
        private SplitContainer sc_ProcessData;
        private GroupBox gb_OutPD;
        private TextBox tb_pdout_sect_size2;
        private TextBox tb_pdout_sect_offset2;
        private CheckBox cb_PDOut2;
        private Label label37;
        private Label label36;
        private Label label35;
        private TextBox tb_pdout_sect_size1;
        private TextBox tb_pdout_sect_offset1;
        private CheckBox cb_PDOut1;
        private GroupBox gb_InPD;
        private TextBox tb_pdin_sect_size2;
        private TextBox tb_pdin_sect_offset2;
        private Label label38;
        private Label label39;
        private TextBox tb_pdin_sect_size1;
        private TextBox tb_pdin_sect_offset1;
        private GroupBox gb_SlaveInformation;
        private GroupBox gb_si_HotConnect;
        private CheckBox cb_si_Present;
        private CheckBox cb_si_Optional;
        private GroupBox gb_si_DC;
        private CheckBox cb_si_DC64;
        private CheckBox cb_si_DC32;
        private TextBox tb_si_CfgPhysAddress;
        private Label label29;
        private TextBox tb_si_AliasAddress;
        private Label label28;
        private TextBox tb_si_PhysAddress;
        private Label label27;
        private TextBox tb_si_devicename;
        private Label label26;
        private TextBox tb_si_serial;
        private TextBox tb_si_revision;
        private TextBox tb_si_productcode;
        private TextBox tb_si_vendorid;
        private Label label25;
        private Label label24;
        private Label label23;
        private Label label22;
        private GroupBox gb_SlaveStateCtrl;
        private Button btn_SS_BootStrap;
        private Label label19;
        private NumericUpDown nud_SS_StateChangeTimeout;
        private TextBox tb_SS_ReqState;
        private TextBox tb_SS_CurState;
        private Label label20;
        private Label label21;
        private Button btn_SS_OP;
        private Button btn_SS_SafeOp;
        private Button btn_SS_Preop;
        private Button btn_SS_Init;
        private TextBox tb_slave_slavefaddr;
        private Label l_Slv_SlaveAddr;
        private TabPage tp_ProcData;
        private GroupBox gb_PD_Control;
        private Label label12;
        private NumericUpDown nud_pd_RefreshRate;
        private CheckBox cb_pd_AutoRefresh;
        private Button btn_pd_Refresh;
        private SplitContainer sc_pd_ProcessData;
        private GroupBox gb_pd_Output;
        private GroupBox gb_pd_ChangeOutput;
        private Button btn_pd_ChangeOutputData;
        private TextBox tb_pd_ChangeOutputData;
        private Label lbl_pd_ChangeOutputData;
        private TextBox tb_pd_ChangeOutputOffset;
        private Label lbl_pd_ChangeOutputOffset;
        private TextBox tb_pd_display_output;
        private GroupBox gb_PD_Input;
        private TextBox tb_pd_display_input;
        private TabPage tp_coe;
        private GroupBox gb_coe_operations;
        private Label label18;
        private Label label34;
        private NumericUpDown nud_coe_mailboxtimeout;
        private Button btn_ReadObjectDictionary;
        private NumericUpDown nud_CoE_Size;
        private Button btn_coe_sdodownload;
        private Button btn_UploadDeviceIdent;
        private Button btn_UploadDeviceName;
        private Button btn_coe_sdoupload;
        private CheckBox cb_coe_CompleteAccess;
        private TextBox tb_CoE_ReadData;
        private TextBox tb_CoE_WriteData;
        private NumericUpDown nud_CoE_SubIndex;
        private NumericUpDown nud_CoE_Index;
        private Label label41;
        private Label label40;
        private TreeView tv_coe_dictionary;
        private TextBox tb_coe_slavefaddr;
        private TextBox tb_dn_DeviceName;
        private Label label13;
        private TextBox tb_di_Serial;
        private Label label17;
        private TextBox tb_di_Revision;
        private Label label16;
        private TextBox tb_di_ProductCode;
        private Label label15;
        private TextBox tb_di_VendorId;
        private Label label14;
        private Label l_coe_faddr;
        private TabPage tp_foe;
        private Panel panel2;
        private RadioButton rb_Binary;
        private RadioButton rb_String;
        private TextBox tb_FoeFile;
        private GroupBox gb_foe_operations;
        private Label label57;
        private Label label58;
        private Button btn_SelectFoeFile;
        private NumericUpDown nud_foe_mailboxtimeout;
        private NumericUpDown nud_FoE_Size;
        private Button btn_foe_filedownload;
        private Button btn_foe_fileupload;
        private TextBox tb_FoeSlaveFile;
        private TextBox tb_FoeResult;
        private TextBox tb_FoePassword;
        private TextBox tb_FoeMasterFile;
        private Label label52;
        private Label label49;
        private Label label53;
        private Label label48;
        private Label label50;
        private Label label51;
        private TextBox tb_foe_slavefaddr;
        private Label l_foe_faddr;
        private TabPage tp_eeprom;
        private TextBox tb_eeprom_file;
        private TextBox tb_eeprom_slavefaddr;
        private GroupBox gb_eeprom_operations;
        private Button btn_eeprom_writeFile;
        private Button btn_eeprom_readFile;
        private Button btn_eeprom_write;
        private Button btn_eeprom_read;
        private NumericUpDown nud_eeprom_timeout;
        private NumericUpDown nud_eeprom_size;
        private TextBox tb_eeprom_result;
        private Label label70;
        private Label label72;
        private Label label73;
        private Label lbl_eeprom_slavefaddr;
        private TextBox textBox7;
        private Label label4;
        private TextBox textBox8;
        private Label label80;
        private TextBox textBox9;
        private Label label81;
        private TextBox textBox10;
        private Label label82;
        private NumericUpDown numericUpDown3;
        private Label label83;
        private Label label84;
        private Label label85;
        private NumericUpDown numericUpDown4;
        private NumericUpDown numericUpDown5;
        private Button button4;
        private Button button5;
        private TextBox textBox11;
        private TextBox textBox12;
        private NumericUpDown numericUpDown6;
        private NumericUpDown numericUpDown7;
        private Label label86;
        private Label label87;
        private TextBox tb_si_SystemTimeDiff;
        private Label label88;
        private Label label89;
        private GroupBox groupBox3;
        private Label label90;
        private Label label91;
        private NumericUpDown numericUpDown8;
        private Button button6;
        private NumericUpDown numericUpDown9;
        private Button button7;
        private Button button8;
        private Button button9;
        private Button button10;
        private CheckBox checkBox1;
        private TextBox textBox13;
        private TextBox textBox14;
        private NumericUpDown numericUpDown10;
        private NumericUpDown numericUpDown11;
        private Label label92;
        private Label label93;
        private TreeView treeView1;
        private TextBox textBox15;
        private GroupBox groupBox4;
        private SplitContainer splitContainer1;
        private TextBox textBox16;
        private Label label94;
        private TextBox textBox17;
        private Label label95;
        private TextBox textBox18;
        private Label label96;
        private TextBox textBox19;
        private Label label97;
        private TextBox textBox20;
        private Label label98;
        private Label label99;
        private TabPage tabPage2;
        private GroupBox groupBox5;
        private Label label101;
        private Label label102;
        private Label label103;
        private Label label104;
        private Button button11;
        private TextBox textBox22;
        private GroupBox groupBox6;
        private RadioButton radioButton3;
        private GroupBox groupBox7;
        private Label label105;
        private TextBox textBox23;
        private NumericUpDown numericUpDown12;
        private Label label106;
        private NumericUpDown numericUpDown13;
        private CheckBox checkBox2;
        private Label label107;
        private RadioButton radioButton4;
        private GroupBox groupBox8;
        private Label label108;
        private CheckBox checkBox3;
        private GroupBox groupBox9;
        private Panel panel4;
        private ComboBox comboBox1;
        private ComboBox comboBox2;
        private Label label109;
        private Label label110;
        private ComboBox comboBox3;
        private NumericUpDown numericUpDown14;
        private GroupBox groupBox10;
        private Panel panel5;
        private ComboBox comboBox4;
        private ComboBox comboBox5;
        private Label label111;
        private Label label112;
        private ComboBox comboBox6;
        private CheckBox checkBox4;
        private Label label113;
        private NumericUpDown numericUpDown15;
        private TabPage tabPage3;
        private GroupBox groupBox11;
        private Button button12;
        private Button button13;
        private GroupBox groupBox12;
        private TextBox textBox24;
        private Label label114;
        private Label label115;
        private TextBox textBox25;
        private Label label116;
        private TextBox textBox26;
        private Label label117;
        private NumericUpDown numericUpDown16;
        private Button button14;
        private GroupBox groupBox13;
        private Label label118;
        private NumericUpDown numericUpDown17;
        private TextBox textBox27;
        private TextBox textBox28;
        private Label label119;
        private Label label120;
        private Button button15;
        private Button button16;
        private Button button17;
        private Button button18;
        private TabPage tabPage4;
        private GroupBox groupBox14;
        private Label label121;
        private Label label122;
        private NumericUpDown numericUpDown18;
        private NumericUpDown numericUpDown19;
        private Button button19;
        private Button button20;
        private TextBox textBox29;
        private TextBox textBox30;
        private NumericUpDown numericUpDown20;
        private Label label123;
        private GroupBox groupBox15;
        private GroupBox groupBox16;
        private TextBox textBox31;
        private TextBox textBox32;
        private Label label124;
        private Label label125;
        private GroupBox groupBox17;
        private TextBox textBox33;
        private TextBox textBox34;
        private Label label126;
        private Label label127;
        private GroupBox groupBox18;
        private SplitContainer splitContainer2;
        private GroupBox groupBox19;
        private TextBox textBox35;
        private TextBox textBox36;
        private CheckBox checkBox5;
        private Label label128;
        private Label label129;
        private Label label130;
        private TextBox textBox37;
        private TextBox textBox38;
        private CheckBox checkBox6;
        private GroupBox groupBox20;
        private TextBox textBox39;
        private TextBox textBox40;
        private Label label131;
        private Label label132;
        private TextBox textBox41;
        private TextBox textBox42;
        private GroupBox groupBox21;
        private GroupBox groupBox22;
        private CheckBox checkBox7;
        private CheckBox checkBox8;
        private GroupBox groupBox23;
        private Label label133;
        private CheckBox checkBox9;
        private CheckBox checkBox10;
        private TextBox textBox43;
        private Label label134;
        private TextBox textBox44;
        private Label label135;
        private TextBox textBox45;
        private Label label136;
        private TextBox textBox46;
        private Label label137;
        private TextBox textBox47;
        private Label label138;
        private TextBox textBox48;
        private TextBox textBox49;
        private TextBox textBox50;
        private TextBox textBox51;
        private Label label139;
        private Label label140;
        private Label label141;
        private Label label142;
        private GroupBox groupBox24;
        private Button button21;
        private Label label143;
        private NumericUpDown numericUpDown21;
        private TextBox textBox52;
        private TextBox textBox53;
        private Label label144;
        private Label label145;
        private Button button22;
        private Button button23;
        private Button button24;
        private Button button25;
        private TextBox textBox54;
        private Label label146;
        private TabPage tabPage5;
        private GroupBox groupBox25;
        private Label label147;
        private NumericUpDown numericUpDown22;
        private CheckBox checkBox11;
        private Button button26;
        private SplitContainer splitContainer3;
        private GroupBox groupBox26;
        private GroupBox groupBox27;
        private Button button27;
        private TextBox textBox55;
        private Label label148;
        private TextBox textBox56;
        private Label label149;
        private TextBox textBox57;
        private GroupBox groupBox28;
        private TextBox textBox58;
        private TabPage tabPage6;
        private GroupBox groupBox29;
        private Label label150;
        private Label label151;
        private NumericUpDown numericUpDown23;
        private Button button28;
        private NumericUpDown numericUpDown24;
        private Button button29;
        private Button button30;
        private Button button31;
        private Button button32;
        private CheckBox checkBox12;
        private TextBox textBox59;
        private TextBox textBox60;
        private NumericUpDown numericUpDown25;
        private NumericUpDown numericUpDown26;
        private Label label152;
        private Label label153;
        private TreeView treeView2;
        private TextBox textBox61;
        private GroupBox groupBox30;
        private SplitContainer splitContainer4;
        private TextBox textBox62;
        private Label label154;
        private TextBox textBox63;
        private Label label155;
        private TextBox textBox64;
        private Label label156;
        private TextBox textBox65;
        private Label label157;
        private TextBox textBox66;
        private Label label158;
        private Label label159;
        private TabPage tabPage7;
        private Panel panel6;
        private RadioButton radioButton5;
        private RadioButton radioButton6;
        private TextBox textBox67;
        private GroupBox groupBox31;
        private Label label160;
        private Label label161;
        private Button button33;
        private NumericUpDown numericUpDown27;
        private NumericUpDown numericUpDown28;
        private Button button34;
        private Button button35;
        private TextBox textBox68;
        private TextBox textBox69;
        private TextBox textBox70;
        private TextBox textBox71;
        private Label label162;
        private Label label163;
        private Label label164;
        private Label label165;
        private Label label166;
        private Label label167;
        private TextBox textBox72;
        private Label label168;
        private TabPage tabPage8;
        private GroupBox groupBox32;
        private Button button36;
        private TextBox textBox73;
        private Label label169;
        private TextBox textBox74;
        private Label label170;
        private TextBox textBox75;
        private Label label171;
        private TextBox textBox76;
        private Label label172;
        private NumericUpDown numericUpDown29;
        private Label label173;
        private Label label174;
        private Label label175;
        private NumericUpDown numericUpDown30;
        private NumericUpDown numericUpDown31;
        private Button button37;
        private Button button38;
        private TextBox textBox77;
        private TextBox textBox78;
        private NumericUpDown numericUpDown32;
        private NumericUpDown numericUpDown33;
        private Label label176;
        private Label label177;
        private TextBox textBox79;
        private Label label178;
        private TabPage tabPage9;
        private TextBox textBox80;
        private TextBox textBox81;
        private GroupBox groupBox33;
        private Button button39;
        private Button button40;
        private Button button41;
        private Button button42;
        private NumericUpDown numericUpDown34;
        private NumericUpDown numericUpDown35;
        private TextBox textBox82;
        private Label label179;
        private Label label180;
        private Label label181;
        private Label label182;
        private TabPage tabPage10;
        private DataGridView dataGridView1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private Button button43;
        private TabPage tabPage11;
        private CheckBox checkBox13;
        private GroupBox groupBox34;
        private TextBox textBox83;
        private Label label183;
        private Label label184;
        private NumericUpDown numericUpDown36;
        private Button button44;
        private Label label185;
        private NumericUpDown numericUpDown37;
        private Button button45;
        private Label label186;
        private Button button46;
        private Button button47;
        private Button button48;
        private NumericUpDown numericUpDown38;
        private Button button49;
        private GroupBox groupBox35;
        private Label label187;
        private NumericUpDown numericUpDown39;
        private Label label188;
        private Label label189;
        private NumericUpDown numericUpDown40;
        private NumericUpDown numericUpDown41;
        private NumericUpDown numericUpDown42;
        private NumericUpDown numericUpDown43;
        private Label label190;
        private Label label191;
        private TextBox textBox84;
        private Label label192;
        private TabPage tabPage12;
        private TextBox textBox85;
        private Label label193;
        private TextBox tb_SS_Status;
        private Label label200;
        private Button btn_eeprom_resetEsc;
        private GroupBox gb_CoE_DeviceName;
        private GroupBox gb_CoE_DeviceInformation;
        private CheckBox cb_CoE_DeviceCompleteAccess;
        private Label lbl_RemoteIPAddress;
        private TextBox tb_RemoteIPAddress;
        private NumericUpDown nup_RemotePort;
        private Label lbl_RemotePort;
        private TabPage tp_ConfStatAlias;
        private DataGridView dgv_StationAlias;
        private Button csa_RefreshButton;
        private Button csa_WriteButton;
        private DataGridViewTextBoxColumn name;
        private DataGridViewTextBoxColumn ec_address;
        private DataGridViewTextBoxColumn csa_address;
        private DataGridViewCheckBoxColumn WriteToSlave;
        private DataGridViewButtonColumn ManualMode;
        #region Main
        /// <summary>
        /// Builds the window in a fixed order: the arguments are stored before InitializeComponent
        /// and the title checks, the item lists exist before the binding source points at them, and
        /// the master wrapper is created before the status timer starts reading its counters.
        /// </summary>
        public EcSlaveTestApplication(string[] args)
        {
            // Assigned first because the TESTCASE checks below and InitializeMaster read it
            // through IsCmdLineParamSet.
            m_arrCmdLine = args;
            this.InitializeComponent();

            // Each recognised switch is appended to the title so the active test mode is visible;
            // with both switches the title ends in " (TESTCASE1) (TESTCASE2)".
            if (IsCmdLineParamSet("TESTCASE1")) { this.Text += " (TESTCASE1)"; }
            if (IsCmdLineParamSet("TESTCASE2")) { this.Text += " (TESTCASE2)"; }

            // cb_PD_CheckedChanged, UpdateSlaveMetaData and UpdateProcessDataFields use this list
            // without a null check, so it is created here, before any event can reach them.
            m_arrPDItems = new List<PDItem>();
            m_oNotCntrItem = new List<NotCntrItem>();
            ToolTip oToolTip = new ToolTip();
            // A fixed ToolTip tells the user that the identity read uses SDO complete access.
            oToolTip.SetToolTip(btn_UploadDeviceIdent, "Read DeviceIdentity performs a SDO complete access.");

            //init binding source
            notCntrItemBindingSource.DataSource = m_oNotCntrItem;

            // The wrapper and its notification handlers exist from now on, so handlers such as
            // tb_slave_slavefaddr_TextChanged can call m_oEcMasterDotNet before the master has
            // been initialized.
            InitMasterObject();

            //timer
            m_oTimer = new Timer();
            // 300 ms between ticks: UpdateOnTimer refreshes the status-strip counters and the
            // master state about three times per second.
            m_oTimer.Interval = 300;
            m_oTimer.Tick += new EventHandler(UpdateOnTimer);
            m_oTimer.Start();
        }

        /// <summary>
        /// Creates a new wrapper object and subscribes the EtherCAT, application and remote-access
        /// notification handlers to it. btn_DeInitializeMaster_Click calls it again after a
        /// shutdown, so the next InitializeMaster works on a fresh object rather than the
        /// deinitialized one.
        /// </summary>
        private void InitMasterObject()
        {
            m_oEcMasterDotNet = new CEcMasterDotNet();
            m_oEcMasterDotNet.OnEcNotification += new EcNotification(EcNotificationHandler);
            m_oEcMasterDotNet.OnAppNotification += new AppNotification(AppNotificationHandler);
            m_oEcMasterDotNet.OnRasNotification += new RasNotification(RasNotificationHandler);
        }
        #endregion // Main

        #region Middleware

        //Tools to load and store application parameter
        private void StoreApplicationParameter()
        {
            //the dll scope must be the same as the binary scope
            Settings1.Default.szRemoteIPAddress = tb_RemoteIPAddress.Text;
            // The NumericUpDown value is a decimal and is cast to int for the settings; Save
            // writes both values so the next LoadApplicationParameter sees them.
            Settings1.Default.dwRemotePort = (int)nup_RemotePort.Value;            
            Settings1.Default.Save();
        }
        /// <summary>
        /// Reload drops unsaved in-memory changes and rereads the stored settings. Assigning the
        /// stored port to nup_RemotePort.Value throws ArgumentOutOfRangeException if that number
        /// lies outside the control's Minimum and Maximum.
        /// </summary>
        private void LoadApplicationParameter()
        {
            Settings1.Default.Reload();
            tb_RemoteIPAddress.Text = Settings1.Default.szRemoteIPAddress;
            nup_RemotePort.Value = Settings1.Default.dwRemotePort;           
        }
        #endregion //Middleware

        #region Form events

        #region CmdLine
        /// <summary>
        /// Returns true when an argument, after upper-casing, equals "/" followed by param. Only
        /// the arguments are upper-cased, so callers pass param in upper case: "/testcase1" becomes
        /// "/TESTCASE1" and matches "TESTCASE1", whereas "TESTCASE1" without the slash or
        /// "-TESTCASE1" does not.
        /// </summary>
        private bool IsCmdLineParamSet(string param)
        {
            // No arguments at all, or a null array, means no switch is set.
            if (m_arrCmdLine == null || m_arrCmdLine.Length == 0)
                return false;

            string szParamUpper;

            foreach (string szParam in m_arrCmdLine)
            {
                szParamUpper = szParam.ToUpper();
                if (szParamUpper.Equals("/" + param))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion // CmdLine

        /// <summary>
        /// Puts the window into its uninitialized look, tags the state buttons with their target
        /// states, detaches the process-data check boxes, disables the scan controls and restores
        /// the saved remote address and port.
        /// </summary>
        private void SlaveTestApplication_Load(object sender, EventArgs e)
        {
            tss_MasterState.Image = ms_unknown.Image;
            tss_MasterState.Text = ms_unknown.Text;
            tb_CurMasterState.Text = "Uninitialized";
            tb_ReqMasterState.Text = "Uninitialized";

            // btn_MS_StateChange_Click and btn_SS_StateChange_Click unbox Tag to DN_EC_T_STATE and
            // EcDeviceState respectively, so a button wired to one of them must carry a Tag of
            // exactly that enum type or the cast throws.
            btn_MS_Init.Tag = DN_EC_T_STATE.INIT;
            btn_MS_Preop.Tag = DN_EC_T_STATE.PREOP;
            btn_MS_SafeOp.Tag = DN_EC_T_STATE.SAFEOP;
            btn_MS_Op.Tag = DN_EC_T_STATE.OP;
            btn_SS_Init.Tag = EcDeviceState.INIT;
            btn_SS_Preop.Tag = EcDeviceState.PREOP;
            btn_SS_SafeOp.Tag = EcDeviceState.SAFEOP;
            btn_SS_OP.Tag = EcDeviceState.OP;
            btn_SS_BootStrap.Tag = EcDeviceState.BOOTSTRAP;

            // With a null Tag, cb_PD_CheckedChanged returns at once, so toggling these boxes does
            // nothing until UpdateSlaveMetaData attaches PDItem objects for a selected slave.
            cb_PDOut1.Tag = null;
            cb_PDOut2.Tag = null;

            // The scan button and timeout stay disabled until InitializeMaster gets a successful
            // RegisterClient.
            UpdateScanBusState(false);
            LoadApplicationParameter();
        }
        #endregion // Form events       

        #region DbgMsgHook Function
        /// <summary>
        /// Appends one line to the log box and can be called from any thread. From a worker thread
        /// it uses Invoke, which blocks the caller until the UI thread has appended the text. The
        /// return value is true in every path.
        /// </summary>
        private bool DbgMsgHookCallback(string lpszDbgMsg)
        {
            if (tb_LogOutput.InvokeRequired)
            {
                // Invoke re-enters this method on the UI thread, where InvokeRequired is false and
                // the else branch appends the text.
                tb_LogOutput.Invoke(new DbgMsgHookCallBack(DbgMsgHookCallback), lpszDbgMsg);
            }
            else
            {
                // A caret at the very end means the user is following the log, and AppendText
                // scrolls to the new line. Otherwise the user has moved the caret to read older
                // output, so its position is saved and restored after appending to keep the view
                // where it was.
                if (tb_LogOutput.SelectionStart == tb_LogOutput.Text.Length)
                {
                    //Nothing selected
                    tb_LogOutput.AppendText(lpszDbgMsg + Environment.NewLine);
                }
                else
                {
                    int nCaret = tb_LogOutput.SelectionStart;
                    tb_LogOutput.AppendText(lpszDbgMsg + Environment.NewLine);
                    tb_LogOutput.SelectionStart = nCaret;
                    tb_LogOutput.ScrollToCaret();
                }
            }

            return true;
        }
        #endregion // DbgMsgHook Function

        #region EC-Master Functions      

        #region Initialize / Shutdown the EC-Master
        /// <summary>
        /// Initializes the master and registers this application as its client. Steps in order:
        /// deinit a running master, fill the init parameters, parse the remote IP address, call
        /// Init, register once as a probe and unregister, mark the master initialized, register
        /// again and keep the process-data pointers, save the settings, then either build the tree
        /// from the configuration or start a bus scan.
        /// </summary>
        private void InitializeMaster()
        {
            DN_EC_T_INIT_MASTER_PARMS pParms = new DN_EC_T_INIT_MASTER_PARMS();
            ECError eRetVal = ECError.EC_E_ERROR;

            // The log is cleared so it shows only messages of this initialization.
            tb_LogOutput.Clear();

            // A master left running by an earlier call is deinitialized before Init is called on
            // it again.
            if (m_bMasterInitialized)
            {
                m_oEcMasterDotNet.Deinit();
            }

            // set master initialization parameter
            pParms.dwSignature = c_ATECAT_SIGNATURE;
            // Limits come from the static readonly constants at the end of the class.
            pParms.dwMaxBusSlaves = c_MASTER_CFG_ECAT_MAX_BUS_SLAVES;
            pParms.dwMaxAcycFramesQueued = c_MASTER_CFG_MAX_QUEUED_ETH_FRAMES;
            pParms.dwMaxAcycCmdsPerCycle = c_MASTER_CFG_MAX_SLAVECMD_PER_FRAME;
            pParms.dwMaxAcycBytesPerCycle = c_MASTER_CFG_MAX_SENT_QUFRM_PER_CYC;
            pParms.dwEcatCmdMaxRetries = c_MASTER_CFG_ECAT_CMD_MAX_RETRIES;
            pParms.dwEcatCmdTimeout = 0;
            pParms.dwEoETimeout = c_MASTER_CFG_EOE_TIMEOUT;
            pParms.dwFoEBusyTimeout = c_MASTER_CFG_FOE_BUSY_TIMEOUT;
            pParms.dwAdditionalEoEEndpoints = 1;

            // Either TESTCASE switch limits the master to one slave per cycle.
            if (IsCmdLineParamSet("TESTCASE1") || IsCmdLineParamSet("TESTCASE2"))
            {
                pParms.dwMaxSlavesProcessedPerCycle = 1; //Note that this may slow down the network start-up
            }

            if (IsCmdLineParamSet("TESTCASE2"))
            {
                // With TESTCASE2 the log level is the zero value of DN_EC_LOG_LEVEL.
                pParms.dwLogLevel = default(DN_EC_LOG_LEVEL);
            }

            // The remote-access address starts as the loopback address and is replaced only when
            // the text box holds exactly four dot-separated parts.
            DN_EC_T_INITRASPARAMS tRasParms = new DN_EC_T_INITRASPARAMS();
            tRasParms.abyIpAddr = new byte[4];
            tRasParms.abyIpAddr[0] = 127;
            tRasParms.abyIpAddr[1] = 0;
            tRasParms.abyIpAddr[2] = 0;
            tRasParms.abyIpAddr[3] = 1;
            // String.Split never returns null, so in practice the part count decides: a text with
            // three dots yields four parts, anything else leaves the default.
            string[] ipV4Parts = tb_RemoteIPAddress.Text.Split(".".ToCharArray());
            if ((null != ipV4Parts) && (4 == ipV4Parts.Length))
            {
                for (int i = 0; i < 4; i++)
                {
                    // byte.Parse is not guarded here: a part that is not a number from 0 to 255,
                    // such as "300" or "a", throws and ends the whole initialization with an
                    // exception.
                    tRasParms.abyIpAddr[i] = byte.Parse(ipV4Parts[i]);
                }
            }

            DN_EC_T_INIT_MBXGATEWAY_PARMS mbxParms = null; // disable mailbox gateway by default

            // set port
            tRasParms.wPort = UInt16.Parse(nup_RemotePort.Text);

            // perform initialization 
            eRetVal = m_oEcMasterDotNet.Init(0, null, tRasParms, mbxParms, false);

            // On success the current state is fed through MasterStateChangedHandler with equal old
            // and new values, which fills the current-state box and the status strip.
            if (eRetVal == ECError.EC_E_NOERROR)
            {
                // set current state
                DN_EC_T_STATE eState = m_oEcMasterDotNet.GetMasterState();
                MasterStateChangedHandler(eState, eState);
            }

            // These boxes are filled even when Init failed, with whatever GetMasterState then
            // reports.
            tb_CurMasterState.Text = EcStateToString(m_oEcMasterDotNet.GetMasterState());
            tb_ReqMasterState.Text = EcStateToString(m_oEcMasterDotNet.GetMasterState());


            //Register this app
            DN_EC_T_REGISTERRESULTS oRegisterResults = new DN_EC_T_REGISTERRESULTS();
            // First registration only probes: on success the scan controls are enabled and the
            // client is unregistered at once, discarding these results.
            eRetVal = m_oEcMasterDotNet.RegisterClient(out oRegisterResults);
            if (eRetVal != ECError.EC_E_NOERROR)
            {
                MessageBox.Show("Could not register client! Error text: " + m_oEcMasterDotNet.GetErrorText(eRetVal));
                tb_CurMasterState.Text = "Uninitialized";
                tb_ReqMasterState.Text = "Uninitialized";
                UpdateScanBusState(false);
                return;
            }
            else
            {
                UpdateScanBusState(true);
                m_oEcMasterDotNet.UnregisterClient();
            }

            // Set before the second registration, so a failure there still leaves the flag true;
            // DeInitializeMaster then unregisters and deinitializes, and
            // btn_InitializeMaster_Click still enables the master controls after this method
            // returns.
            m_bMasterInitialized = true;

            //Register this app again
            eRetVal = m_oEcMasterDotNet.RegisterClient(out oRegisterResults);
            // If the kept registration fails, the state boxes return to "Uninitialized" and the
            // scan controls are disabled again.
            if (eRetVal != ECError.EC_E_NOERROR)
            {
                MessageBox.Show("Could not register client! Error text: " + m_oEcMasterDotNet.GetErrorText(eRetVal));
                tb_CurMasterState.Text = "Uninitialized";
                tb_ReqMasterState.Text = "Uninitialized";
                UpdateScanBusState(false);
                return;
            }

            //Init Variables
            m_pProcessDataIn = oRegisterResults.pbyPDIn;
            // These pointers and sizes are what UpdateProcessDataFields reads; DeInitializeMaster
            // resets them to zero.
            m_pProcessDataOut = oRegisterResults.pbyPDOut;
            m_dwProcDataInSize = oRegisterResults.dwPDInSize;
            m_dwProcDataOutSize = oRegisterResults.dwPDOutSize;

            UpdateScanBusState(true);

            // Settings are saved again once registration has succeeded.
            StoreApplicationParameter();

            tb_CurMasterState.Text = EcStateToString(m_oEcMasterDotNet.GetMasterState());
            tb_ReqMasterState.Text = EcStateToString(m_oEcMasterDotNet.GetMasterState());

            //If no topology is available do a Scanbus
            if (m_oEcMasterDotNet.GetNumConfiguredSlaves() == 0)
            {
                // With no configured slaves, a scan is started with timeout 0; on success the
                // method returns and the tree is built later, when the SB_STATUS notification
                // reaches EcNotificationHandler and calls UpdateSlaveTree.
                eRetVal = m_oEcMasterDotNet.RestartScanBus(0, false, false/* m_bOnlyBusSlaves - no gateway */);
                if (eRetVal == ECError.EC_E_NOERROR)
                {
                    return;
                }
            }
            else
            {
                // With a configuration the tree is built straight away from the current scan
                // status.
                UpdateSlaveTree();
                return;
            }

            // Reached only when the scan could not be started: the displays and scan controls are
            // reset, while m_bMasterInitialized stays true.
            tb_CurMasterState.Text = "Uninitialized";
            tb_ReqMasterState.Text = "Uninitialized";
            UpdateScanBusState(false);
        }

        /// <summary>
        /// Runs on a thread-pool thread when started through MasterStateChangeDelegate.BeginInvoke,
        /// so SetMasterState can wait up to dwTimeout without freezing the window. A failure goes
        /// to the log through DbgMsgHookCallback, which marshals to the UI thread; success shows up
        /// later through the STATECHANGED notification.
        /// </summary>
        private void MasterStateChangeWorker(uint dwTimeout, DN_EC_T_STATE eReqState)
        {
            ECError eRetVal = ECError.EC_E_ERROR;
            eRetVal = m_oEcMasterDotNet.SetMasterState(dwTimeout, eReqState);
            if (eRetVal != ECError.EC_E_NOERROR)
            {
                DbgMsgHookCallback("### Could not set master state operational: " + m_oEcMasterDotNet.GetErrorText(eRetVal));
            }
        }
        #endregion // Initialize / Shutdown the EC-Master       

        #region Tools for converting EC values
        /// <summary>
        /// Enum.ToString yields the member name for a defined value and the decimal number
        /// otherwise; a number is then rewritten as two-digit hex. If 18 is not a member of
        /// DN_EC_T_STATE, 18 turns into "18" and then "0x12".
        /// </summary>
        private string EcStateToString(DN_EC_T_STATE eState)
        {
            string szState = eState.ToString();
            int nState;
            if (Int32.TryParse(szState, out nState))
            {
                szState = String.Format("0x{0:X2}", nState);
            }
            return szState;
        }

        /// <summary>
        /// Maps an AL status code to a short text through the table below. A code not listed falls
        /// to the default and is shown as four hex digits, e.g. 0x0024 gives "0x0024".
        /// </summary>
        private string EcStatusCodeToString(UInt16 wAlStatusCode)
        {
            // see ETG1000.6
            string szStatusCode;

            switch (wAlStatusCode)
            {
                case 0x0000: szStatusCode = "No error"; break;
                case 0x0001: szStatusCode = "Unspecified error"; break;
                case 0x0011: szStatusCode = "Invalid requested state change"; break;
                case 0x0012: szStatusCode = "Unknown requested state"; break;
                case 0x0013: szStatusCode = "Bootstrap not supported"; break;
                case 0x0014: szStatusCode = "No valid firmware"; break;
                case 0x0015: szStatusCode = "Invalid mailbox configuration 1"; break;
                case 0x0016: szStatusCode = "Invalid mailbox configuration 2"; break;
                case 0x0017: szStatusCode = "Invalid sync manager configuration"; break;
                case 0x0018: szStatusCode = "No valid inputs available"; break;
                case 0x0019: szStatusCode = "No valid outputs available"; break;
                case 0x001A: szStatusCode = "Synchronization error"; break;
                case 0x001B: szStatusCode = "Sync manager watchdog"; break;
                case 0x001C: szStatusCode = "Invalid Sync Manager Types"; break;
                case 0x001D: szStatusCode = "Invalid Output Configuration"; break;
                case 0x001E: szStatusCode = "Invalid Input Configuration"; break;
                case 0x001F: szStatusCode = "Invalid Watchdog Configuration"; break;
                case 0x0020: szStatusCode = "Slave needs cold restart"; break;
                case 0x0021: szStatusCode = "Slave needs INIT"; break;
                case 0x0022: szStatusCode = "Slave needs PREOP"; break;
                case 0x0023: szStatusCode = "Slave needs SAFEOP"; break;
                case 0x002D: szStatusCode = "Invalid Output FMMU Configuration"; break;
                case 0x002E: szStatusCode = "Invalid Input FMMU Configuration"; break;
                case 0x0030: szStatusCode = "Invalid DC SYNCH Configuration"; break;
                case 0x0031: szStatusCode = "Invalid DC Latch Configuration"; break;
                case 0x0032: szStatusCode = "PLL Error"; break;
                case 0x0033: szStatusCode = "Invalid DC IO Error"; break;
                case 0x0034: szStatusCode = "Invalid DC Timeout Error"; break;
                case 0x0042: szStatusCode = "MBX_EOE"; break;
                case 0x0043: szStatusCode = "MBX_COE"; break;
                case 0x0044: szStatusCode = "MBX_FOE"; break;
                case 0x0045: szStatusCode = "MBX_SOE"; break;
                case 0x004F: szStatusCode = "MBX_VOE"; break;
                default: szStatusCode = String.Format("0x{0:X4}", wAlStatusCode); break;
            }
            return szStatusCode;
        }

        /// <summary>
        /// Same rule as EcStateToString for EcDeviceState: 0x08 gives "OP", whereas 0x12, which is
        /// not a member, gives "18" and then "0x12".
        /// </summary>
        private string EcDeviceStateToString(EcDeviceState eState)
        {
            string szState = eState.ToString();
            int nState;
            if (Int32.TryParse(szState, out nState))
            {
                szState = String.Format("0x{0:X2}", nState);
            }
            return szState;
        }
        #endregion //Tools for converting EC values

        #region Master Configuration
        /// <summary>
        /// Runs on a thread-pool thread when started from the scan handlers. It only starts the
        /// scan; the outcome arrives later as an SB_STATUS notification, so only a failure to start
        /// is logged here.
        /// </summary>
        private void PerformScanbus(uint dwTimeout)
        {
            ECError eRetVal = ECError.EC_E_ERROR;
            eRetVal = m_oEcMasterDotNet.RestartScanBus(dwTimeout, false, false);
            if (eRetVal != ECError.EC_E_NOERROR)
            {
                DbgMsgHookCallback("### Could not start BusTopology Scan: " + m_oEcMasterDotNet.GetErrorText(eRetVal));
            }
        }
        #endregion // Master Configuration
        #endregion // EC-Master Functions
        #region CEcDevice Functions
        /// <summary>
        /// Posted with the form's BeginInvoke, so it runs on the UI thread after the click handler
        /// returns, and the window does not respond while SetSlaveState waits up to dwTimeout. The
        /// state boxes are refreshed afterwards whether or not the request succeeded.
        /// </summary>
        private void SlaveStateChangeWorker(uint dwSlaveId, EcDeviceState eReqState, uint dwTimeout)
        {
            ECError eRetVal = ECError.EC_E_ERROR;
            // EcDeviceState is uint-based; the UInt16 cast keeps the low 16 bits, which hold every
            // member including Unknown (0xFFEF).
            eRetVal = m_oEcMasterDotNet.SetSlaveState(dwSlaveId, (UInt16)eReqState, dwTimeout);
            if (eRetVal != ECError.EC_E_NOERROR)
            {
                DbgMsgHookCallback("### Could not set slave state: " + m_oEcMasterDotNet.GetErrorText(eRetVal));
            }
            UpdateSlaveStateInfo(dwSlaveId);
        }
        #endregion // CEcDevice Functions

        #region EC-SDK Functions
        #region Read/Write Registers
        /// <summary>
        /// Writes wLen bytes from arrbyData to the slave register at wRegisterOffset. On success
        /// every byte of arrbyData is echoed in hex; the text is appended, so btn_reg_write_Click
        /// clears the box before posting this call. GetTextboxTextAsHexByteArray builds arrbyData
        /// with exactly wLen bytes, so the echo matches the written length.
        /// </summary>
        private void WriteSlaveRegister(UInt16 wSlaveAddress, UInt16 wRegisterOffset, byte[] arrbyData, UInt16 wLen, uint dwTimeout)
        {
            ECError eRetVal = ECError.EC_E_ERROR;

            eRetVal = m_oEcMasterDotNet.WriteSlaveRegister(true, wSlaveAddress, wRegisterOffset, arrbyData, wLen, dwTimeout);
            if (eRetVal != ECError.EC_E_NOERROR)
            {
                tb_Reg_ReadData.Text = m_oEcMasterDotNet.GetErrorText(eRetVal);
            }
            else
            {
                foreach (byte by in arrbyData)
                {
                    tb_Reg_ReadData.Text += by.ToString("X02") + " ";
                }
            }
        }
        /// <summary>
        /// Reads wLen bytes into a buffer of exactly that size and appends them as "XX " pairs;
        /// reading 0x11 and 0x22 shows "11 22 ". With wLen 0 the buffer is empty and nothing is
        /// appended. The caller clears the box first because this method appends.
        /// </summary>
        private void ReadSlaveRegister(UInt16 wSlaveAddress, UInt16 wRegisterOffset, UInt16 wLen, uint dwTimeout)
        {
            ECError eRetVal = ECError.EC_E_ERROR;
            byte[] arrData = new byte[wLen];

            eRetVal = m_oEcMasterDotNet.ReadSlaveRegister(true, wSlaveAddress, wRegisterOffset, arrData, wLen, dwTimeout);
            if (eRetVal != ECError.EC_E_NOERROR)
            {
                tb_Reg_ReadData.Text = m_oEcMasterDotNet.GetErrorText(eRetVal);
            }
            else
            {
                foreach (byte by in arrData)
                {
                    tb_Reg_ReadData.Text += by.ToString("X02") + " ";
                }
            }
        }
        #endregion // Read/Write Registers

        #region Read DeviceName, DeviceType
        /// <summary>
        /// Uploads CoE object 0x1008 subindex 0 into a 1000-byte buffer; the final 0 is the value
        /// SDOUpload passes when complete access is off. The buffer is decoded as ASCII and shown
        /// as the device name.
        /// </summary>
        private void UploadDeviceName(UInt16 wSlaveAddress, uint dwTimeout)
        {
            String strDeviceName = String.Empty;
            ECError eRetVal = ECError.EC_E_ERROR;
            uint dwSlaveID = CEcWrapperDotNet.s_INVALID_SLAVE_ID;
            uint dwOutBufSize = 0;

            byte[] byData = new byte[1000];

            // GetSlaveId turns the station address into the master's slave ID; the ID is not
            // checked here, and a failing upload shows its error text in the name box.
            dwSlaveID = m_oEcMasterDotNet.GetSlaveId(wSlaveAddress);

            eRetVal = m_oEcMasterDotNet.CoeSdoUpload(dwSlaveID, 0x1008, 0, byData, 1000, out dwOutBufSize, dwTimeout, 0);
            if (eRetVal != ECError.EC_E_NOERROR)
            {
                tb_dn_DeviceName.Text = m_oEcMasterDotNet.GetErrorText(eRetVal);
            }
            else
            {
                strDeviceName = System.Text.ASCIIEncoding.ASCII.GetString(byData);
                tb_dn_DeviceName.Text = strDeviceName;
            }
        }

        /// <summary>
        /// Reads the identity object 0x1018 either in one complete-access upload of 18 bytes,
        /// decoded by COE_OBJ1018.Create, or subindex by subindex. Vendor ID, product code,
        /// revision and serial number are shown in hex, or the same error text goes into all four
        /// boxes.
        /// </summary>
        private void UploadDeviceIdentity(UInt16 wSlaveAddress, uint dwTimeout)
        {
            COE_OBJ1018 oCoeObj1018 = new COE_OBJ1018();
            ECError eRetVal = ECError.EC_E_ERROR;
            uint dwOutBufSize = 0;
            uint dwSlaveID = CEcWrapperDotNet.s_INVALID_SLAVE_ID;
            byte[] arrbySdo = new byte[18]; //Max 1018 Size
            bool bCompleteAccess = cb_CoE_DeviceCompleteAccess.Checked;

            dwSlaveID = m_oEcMasterDotNet.GetSlaveId(wSlaveAddress);

            if (bCompleteAccess)
            {
                // The final argument 1 requests complete access; the 18-byte buffer bounds the
                // whole object.
                eRetVal = m_oEcMasterDotNet.CoeSdoUpload(dwSlaveID, 0x1018, 0, arrbySdo, 18, out dwOutBufSize, dwTimeout, 1);
                if (eRetVal == ECError.EC_E_NOERROR)
                {
                    // Create leaves every field zero if the buffer is shorter than SizeOf or the
                    // conversion fails, so the boxes then show "0x0" despite the successful
                    // upload.
                    oCoeObj1018 = COE_OBJ1018.Create(arrbySdo);
                }
            }
            else
            {
                // The loop runs once: each break skips the remaining subindices with eRetVal still
                // holding the failing call's error, and the last break ends the single pass.
                while (true)
                {
                    oCoeObj1018 = new COE_OBJ1018();

                    // Subindex 0 is read as a single byte.
                    eRetVal = m_oEcMasterDotNet.CoeSdoUpload(dwSlaveID, 0x1018, 0, arrbySdo, 1, out dwOutBufSize, dwTimeout, 0);
                    if (eRetVal != ECError.EC_E_NOERROR) break;

                    oCoeObj1018.wSubIndex0 = arrbySdo[0];

                    eRetVal = m_oEcMasterDotNet.CoeSdoUpload(dwSlaveID, 0x1018, 1, arrbySdo, 4, out dwOutBufSize, dwTimeout, 0);
                    if (eRetVal != ECError.EC_E_NOERROR) break;

                    // Each 4-byte read reuses the start of the shared buffer; BitConverter uses
                    // the machine's byte order, so bytes 02 00 00 00 give 2 on a little-endian
                    // machine.
                    oCoeObj1018.dwVendorID = BitConverter.ToUInt32(arrbySdo, 0);

                    eRetVal = m_oEcMasterDotNet.CoeSdoUpload(dwSlaveID, 0x1018, 2, arrbySdo, 4, out dwOutBufSize, dwTimeout, 0);
                    if (eRetVal != ECError.EC_E_NOERROR) break;

                    oCoeObj1018.dwProductcode = BitConverter.ToUInt32(arrbySdo, 0);

                    eRetVal = m_oEcMasterDotNet.CoeSdoUpload(dwSlaveID, 0x1018, 3, arrbySdo, 4, out dwOutBufSize, dwTimeout, 0);
                    if (eRetVal != ECError.EC_E_NOERROR) break;

                    oCoeObj1018.dwRevision = BitConverter.ToUInt32(arrbySdo, 0);

                    eRetVal = m_oEcMasterDotNet.CoeSdoUpload(dwSlaveID, 0x1018, 4, arrbySdo, 4, out dwOutBufSize, dwTimeout, 0);
                    if (eRetVal != ECError.EC_E_NOERROR) break;

                    oCoeObj1018.dwSerialnumber = BitConverter.ToUInt32(arrbySdo, 0);

                    break;
                }
            }
            // Any failing upload, in either mode, puts the same error text into all four boxes.
            if (eRetVal != ECError.EC_E_NOERROR)
            {
                tb_di_VendorId.Text = m_oEcMasterDotNet.GetErrorText(eRetVal);
                tb_di_ProductCode.Text = m_oEcMasterDotNet.GetErrorText(eRetVal);
                tb_di_Revision.Text = m_oEcMasterDotNet.GetErrorText(eRetVal);
                tb_di_Serial.Text = m_oEcMasterDotNet.GetErrorText(eRetVal);
            }
            else
            {
                tb_di_VendorId.Text = "0x" + oCoeObj1018.dwVendorID.ToString("X");
                tb_di_ProductCode.Text = "0x" + oCoeObj1018.dwProductcode.ToString("X");
                tb_di_Revision.Text = "0x" + oCoeObj1018.dwRevision.ToString("X");
                tb_di_Serial.Text = "0x" + oCoeObj1018.dwSerialnumber.ToString("X");
            }
        }
        #endregion // Read DeviceName, DeviceType

        #region CoE functions
        /// <summary>
        /// Uploads dwSize bytes of an object entry, with or without complete access, and appends
        /// them in hex to tb_CoE_ReadData, which the click handler clears beforehand. Runs on the
        /// UI thread, posted with the form's BeginInvoke.
        /// </summary>
        private void SDOUpload(UInt16 wSlaveAddress, UInt16 wIndex, byte bySubIndex, UInt32 dwSize, bool bCompleteAccess, uint dwTimeout)
        {
            ECError eRetVal = ECError.EC_E_ERROR;
            byte[] pbyData = new byte[dwSize];
            uint dwOutBufSize = 0;

            uint dwSlaveID = m_oEcMasterDotNet.GetSlaveId(wSlaveAddress);

            eRetVal = m_oEcMasterDotNet.CoeSdoUpload(dwSlaveID, wIndex, bySubIndex, pbyData, dwSize, out dwOutBufSize, dwTimeout, bCompleteAccess ? (uint)1 : (uint)0);

            if (eRetVal != ECError.EC_E_NOERROR)
            {
                tb_CoE_ReadData.Text = m_oEcMasterDotNet.GetErrorText(eRetVal);
            }
            else
            {
                // The bound is checked after appending, so indices 0 to 101 are shown: dwSize 200
                // shows 102 bytes, dwSize 50 shows all 50.
                for (int n = 0; n < pbyData.Length; n++)
                {
                    tb_CoE_ReadData.Text += pbyData[n].ToString("X02") + " ";
                    if (n > 100) { break; }
                }
            }
        }

        /// <summary>
        /// Downloads dwSize bytes to the object entry and on success echoes the data in hex. The
        /// click handler builds arrbyData with exactly dwSize bytes, zero-padded, so "01 02" with
        /// size 4 is echoed as "01 02 00 00 ".
        /// </summary>
        private void SDODownload(UInt16 wSlaveAddress, UInt16 wIndex, byte bySubIndex, byte[] arrbyData, uint dwSize, bool bCompleteAccess, uint dwTimeout)
        {
            ECError eRetVal = ECError.EC_E_NOERROR;
            uint dwSlaveID = CEcWrapperDotNet.s_INVALID_SLAVE_ID;

            dwSlaveID = m_oEcMasterDotNet.GetSlaveId(wSlaveAddress);

            eRetVal = m_oEcMasterDotNet.CoeSdoDownload(dwSlaveID, wIndex, bySubIndex, arrbyData, dwSize, dwTimeout, bCompleteAccess ? (uint)1 : (uint)0);
            
            if (eRetVal != ECError.EC_E_NOERROR)
            {
                tb_CoE_ReadData.Text = m_oEcMasterDotNet.GetErrorText(eRetVal);
            }
            else
            {
                tb_CoE_ReadData.Text = "";
                foreach (byte byTemp in arrbyData)
                {
                    tb_CoE_ReadData.Text += byTemp.ToString("X02") + " ";
                }
            }
        }

        /// <summary>
        /// Fills tv_coe_dictionary with one node per object, labelled "0x&lt;index&gt; :
        /// &lt;name&gt;". Each node receives its subindex 0 information and a single child for
        /// subindex 1, which makes it expandable; tv_coe_dictionary_BeforeExpand loads the
        /// remaining subindices on demand. Runs on the UI thread, so the wait cursor covers the
        /// whole walk.
        /// </summary>
        private void ReadObjectDictionaryWorker(UInt16 wSlaveAddress, uint dwTimeout)
        {
            Cursor.Current = Cursors.WaitCursor;
            uint dwSlaveID = m_oEcMasterDotNet.GetSlaveId(wSlaveAddress);
            IntPtr hMbxTferObject = IntPtr.Zero;
            // The mailbox transfer object is created first; if that fails nothing is listed, and
            // the handle is deleted at the end only when it is non-zero.
            if (ECError.EC_E_NOERROR == m_oEcMasterDotNet.MbxTferCreate(0, 256, out hMbxTferObject))
            {
                UInt16[] oODList;
                UInt32 dwListSize = 2248;
                UInt32 dwUsedSize = 0;
                ECError eRetVal = ECError.EC_E_ERROR;
                tv_coe_dictionary.BeginUpdate();

                // Requests the indices of all objects into a list of up to dwListSize entries.
                eRetVal = m_oEcMasterDotNet.CoeGetODList(dwSlaveID, DN_EC_T_COE_ODLIST_TYPE.ALL_OBJECTS, out oODList, dwListSize, out dwUsedSize, dwTimeout);
                if (eRetVal != ECError.EC_E_NOERROR)
                {
                    tv_coe_dictionary.Nodes.Add(m_oEcMasterDotNet.GetErrorText(eRetVal));
                }
                else
                {
                    foreach (UInt16 ushIndex in oODList)
                    {
                        // An index of zero ends the walk, so entries after the first zero are not
                        // read.
                        if (ushIndex == 0) { break; }

                        TreeNode oCoeNode;
                        DN_EC_T_COE_OBDESC oCoeObDesc;

                        // A failing object description also ends the walk, keeping the nodes added
                        // so far.
                        eRetVal = m_oEcMasterDotNet.CoeGetObjectDesc(dwSlaveID, ushIndex, out oCoeObDesc, dwTimeout);
                        if (eRetVal == ECError.EC_E_NOERROR)
                        {
                            oCoeNode = tv_coe_dictionary.Nodes.Add("0x" + ushIndex.ToString("X") + " : " + oCoeObDesc.pchObName);

                            //Actual Subindex
                            eRetVal = UpdateSubIndexListOfObjectDictionary(hMbxTferObject, dwSlaveID, dwTimeout, oCoeNode, ushIndex, oCoeObDesc, 1);
                            // With maxEntries 1, subindex 0 goes into the object node itself,
                            // subindex 1 becomes its single child, and at subindex 2 the node
                            // already has one child so the loop stops. Any error returned, such as
                            // a timeout, ends the whole walk.
                            if (eRetVal != ECError.EC_E_NOERROR) { break; }
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }

            // Reached on both paths, so the tree always leaves update mode.
            tv_coe_dictionary.EndUpdate();

            if (hMbxTferObject != IntPtr.Zero) { m_oEcMasterDotNet.MbxTferDelete(hMbxTferObject); }
            Cursor.Current = Cursors.Default;
        }
        #endregion // CoE functions

        #region FoE

        /// <summary>
        /// Uploads a file from the slave into a buffer of dwSize bytes, shows it in tb_FoeFile,
        /// then saves the received bytes under strFileNameMaster. Runs on the UI thread, posted
        /// with the form's BeginInvoke.
        /// </summary>
        private void FOEUpload(UInt16 wSlaveAddress, String strFileNameMaster, String strFileNameSlave, uint dwFileNameLen, uint dwSize, uint dwPassWd, uint dwTimeout)
        {
            ECError eRetVal = ECError.EC_E_ERROR;
            uint dwOutBufSize = 0;
            FileStream fsFile;
            uint dwSlaveID = 0;

            // The buffer size is the user's maximum; dwOutBufSize reports how many bytes the slave
            // actually sent.
            System.Byte[] byData = new byte[dwSize];

            dwSlaveID = m_oEcMasterDotNet.GetSlaveId(wSlaveAddress);

            eRetVal = m_oEcMasterDotNet.FoeFileUpload(dwSlaveID, strFileNameSlave, dwFileNameLen, byData, dwSize, out dwOutBufSize, dwPassWd, dwTimeout);

            if (eRetVal != ECError.EC_E_NOERROR)
            {
                tb_FoeFile.Text = String.Empty;
                tb_FoeResult.Text = m_oEcMasterDotNet.GetErrorText(eRetVal);
            }
            else
            {
                // The text box first receives the buffer as plain text; in binary view it is
                // converted to a hex dump right after.
                tb_FoeFile.Text = System.Text.ASCIIEncoding.ASCII.GetString(byData);

                // rb_Binary_CheckedChanged ignores sender and event arguments, so nulls are enough
                // for this direct call.
                if (rb_Binary.Checked) rb_Binary_CheckedChanged(null, null);

                //RECEIVE FILE
                try
                {
                    // File.Create overwrites an existing file; an invalid or empty path or missing
                    // rights show the exception message and nothing is written.
                    fsFile = File.Create(strFileNameMaster);
                }
                catch (Exception e)
                {
                    tb_FoeResult.Text = e.Message;
                    return;
                }
                try
                {
                    // Writes the smaller of buffer length and reported size, so the count never
                    // exceeds the buffer: with dwSize 1024 and 300 bytes received, 300 bytes go to
                    // the file.
                    fsFile.Write(byData, 0, Math.Min(byData.Length, (int)dwOutBufSize));
                }
                catch (Exception e)
                {
                    tb_FoeResult.Text = e.Message;
                    fsFile.Close();
                    return;
                }
                fsFile.Close();
                tb_FoeResult.Text = "File upload success ";
            }
        }

        /// <summary>
        /// Reads the master file into memory and downloads it to the slave under strFileNameSlave;
        /// the result text and the sent content are shown on the FoE page. Runs on the UI thread,
        /// posted with the form's BeginInvoke.
        /// </summary>
        private void FOEDownload(UInt16 wSlaveAddress, String strFileNameMaster, String strFileNameSlave, uint dwFileNameLen, uint dwPassWd, uint dwTimeout)
        {
            ECError eRetVal = ECError.EC_E_ERROR;
            uint dwSlaveID = 0;

            dwSlaveID = m_oEcMasterDotNet.GetSlaveId(wSlaveAddress);

            //SEND FILE
            FileStream fsFile;
            try
            {
                fsFile = File.OpenRead(strFileNameMaster);
            }
            catch (Exception e)
            {
                tb_FoeResult.Text = e.Message;
                return;
            }
            // The buffer is one byte longer than the file, while dwOutBufSize holds the file
            // length, which is the count passed to FoeFileDownload: a 10-byte file gives an
            // 11-byte buffer and 10 bytes sent.
            byte[] pbyBuffer = new byte[fsFile.Length + 1];
            uint dwOutBufSize = Convert.ToUInt32(fsFile.Length);
            try
            {
                // A read failure is reported and the file closed in the catch; on success it is
                // closed right after reading.
                fsFile.Read(pbyBuffer, 0, Convert.ToInt32(fsFile.Length));
                fsFile.Close();
            }
            catch (Exception e)
            {
                tb_FoeResult.Text = e.Message;
                fsFile.Close();
                return;
            }
            eRetVal = m_oEcMasterDotNet.FoeFileDownload(dwSlaveID, strFileNameSlave, dwFileNameLen, pbyBuffer, dwOutBufSize, dwPassWd, dwTimeout);

            if (eRetVal != ECError.EC_E_NOERROR)
            {
                tb_FoeFile.Text = String.Empty;
                tb_FoeResult.Text = m_oEcMasterDotNet.GetErrorText(eRetVal);
            }
            else
            {
                tb_FoeFile.Text = System.Text.ASCIIEncoding.ASCII.GetString(pbyBuffer);
                tb_FoeResult.Text = "File download success ";

                if (rb_Binary.Checked) rb_Binary_CheckedChanged(null, null);
            }
        }
        #endregion // FoE
        #endregion // EC-SDK Functions
        #region Error Destroy(Form closing)
        /// <summary>
        /// Stops the status timer first so UpdateOnTimer no longer runs during teardown, shuts the
        /// master down if the wrapper exists, then saves the remote address and port.
        /// </summary>
        private void SlaveTestApplication_FormClosing(object sender, FormClosingEventArgs e)
        {
            m_oTimer.Stop();
            m_oTimer = null;

            // Closing is never cancelled from here.
            e.Cancel = false;

            //This may happen if Object has created before Master
            if (m_oEcMasterDotNet != null)
            {
                DeInitializeMaster();
            }

            StoreApplicationParameter();
        }
        #endregion // Error Destroy(Form closing)
        #region Declarations
        /// <summary>
        /// Set by InitializeMaster after the probe registration succeeds and cleared by
        /// DeInitializeMaster; it gates the timer's master-state query, the process-data refresh
        /// and the unregister/deinit in DeInitializeMaster.
        /// </summary>
        private bool m_bMasterInitialized = false;
        /// <summary>
        /// Replaced by a new wrapper each time InitMasterObject runs.
        /// </summary>
        private CEcMasterDotNet m_oEcMasterDotNet = null;

        /// <summary>
        /// Status-strip timer created in the constructor and stopped on closing.
        /// </summary>
        private Timer m_oTimer = null;

        private List<NetworkInterface> m_oIpInterfaceList = new List<NetworkInterface>();
        private List<NetworkInterface> m_oIpInterfaceListRed = new List<NetworkInterface>();

        private byte m_byWorkProcessData = 0;


        // PROCESS DATA
        private IntPtr m_pProcessDataIn = IntPtr.Zero;                    // pointer to process data input memory provided by the master
        private IntPtr m_pProcessDataOut = IntPtr.Zero;                   // pointer to process data output memory provided by the master
        private uint m_dwProcDataInSize = 0;                    // size of process data input memory
        private uint m_dwProcDataOutSize = 0;                   // size of process data output memory
        /// <summary>
        /// These counters are incremented in EcNotificationHandler on the thread that raised the
        /// notification and read by UpdateOnTimer on the UI thread.
        /// </summary>
        private uint m_dwNotCountCWKC = 0;
        private uint m_dwNotCountNotAllDevOp = 0;
        private uint m_dwFrameLossCount = 0;

        #endregion // Declarations

        #region Code Created by Designer
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

       #endregion
        /// <summary>
        /// Status-strip menu for the master state: it does nothing without a wrapper or with no
        /// configured slaves, falls back to INIT when the clicked item matches none of the four,
        /// and runs the state change on the thread pool like the master-state buttons.
        /// </summary>
        private void tss_MasterState_DropDownItemClicked(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
        {
            DN_EC_T_STATE eMasterReqState = DN_EC_T_STATE.EC_E_STATE_INIT;

            if((null==m_oEcMasterDotNet) || (0==m_oEcMasterDotNet.GetNumConfiguredSlaves()) )
            {
                return;
            }

            if (e.ClickedItem == set_ms_init)
                eMasterReqState = DN_EC_T_STATE.EC_E_STATE_INIT;
            if (e.ClickedItem == set_ms_preop)
                eMasterReqState = DN_EC_T_STATE.EC_E_STATE_PREOP;
            if (e.ClickedItem == set_ms_safeOp)
                eMasterReqState = DN_EC_T_STATE.EC_E_STATE_SAFEOP;
            if (e.ClickedItem == set_ms_operational)
                eMasterReqState = DN_EC_T_STATE.EC_E_STATE_OPERATIONAL;
            tb_ReqMasterState.Text = EcStateToString(eMasterReqState);
            MasterStateChangeDelegate s = new MasterStateChangeDelegate(MasterStateChangeWorker);
            s.BeginInvoke((uint)nud_StateChangeTimeout.Value, eMasterReqState, null, null);
        }

        /// <summary>
        /// Switching tabs resyncs the address boxes with the selected topology node, as selecting a
        /// node does.
        /// </summary>
        private void tc_navigation_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            UpdateTabbedViewContentsOnSelection();
        }

        private void tv_Topology_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            UpdateTabbedViewContentsOnSelection();
        }

        private void logoPanel_DoubleClick(object sender, System.EventArgs e)
        {
            // Hands a fixed web address to the shell, which opens it with the default handler.
            System.Diagnostics.Process.Start("http://www.manufacturer.example");
        }

        private void exitToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void aboutToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // The about box is shown modally; the window waits until it closes.
            About a = new About();
            a.ShowDialog();
        }

        /// <summary>
        /// Saves the log as a file chosen in the save dialog; cancelling the dialog does nothing.
        /// </summary>
        private void saveToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            dlgSaveFileDialog.Filter = "Log Files (*.log)|*.log";
            DialogResult oRes = dlgSaveFileDialog.ShowDialog();
            if (oRes != DialogResult.OK)
                return;
            try
            {
                FileStream fs = System.IO.File.Create(dlgSaveFileDialog.FileName);
                try
                {
                    ASCIIEncoding oASCII = new ASCIIEncoding();
                    // ASCIIEncoding yields one byte per character, turning non-ASCII characters
                    // into '?', so Text.Length equals the number of bytes written.
                    fs.Write (oASCII.GetBytes(tb_LogOutput.Text), 0, tb_LogOutput.Text.Length);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Creating file failed: " + ex.Message);
                }
                // The file is closed even after a failed write; the outer catch covers failures of
                // File.Create itself, such as a path without write access.
                fs.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Creating file failed: " + ex.Message);
            }
        }

        private void copyToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            System.Windows.Forms.Clipboard.SetText(tb_LogOutput.Text);
        }

        private void clearToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            tb_LogOutput.Clear();
        }

        /// <summary>
        /// Stores the entered address and port before initializing, so they persist even if
        /// initialization fails. After success it enables the topology controls, starts a bus scan
        /// on the thread pool and swaps the enabled state of the init and deinit buttons.
        /// </summary>
        private void btn_InitializeMaster_Click(object sender, System.EventArgs e)
        {
            StoreApplicationParameter();
            InitializeMaster();
            
            if (m_bMasterInitialized) {
                // Master state changes are offered only when the master has configured slaves.
                if(0!=m_oEcMasterDotNet.GetNumConfiguredSlaves())
                {
                    gb_MasterState.Enabled = true;
                }
                gb_Bustopology.Enabled = true;
                // This scan is started in addition to the one InitializeMaster starts itself when
                // no slaves are configured.
                BusTopologyDelegate oDel = new BusTopologyDelegate (PerformScanbus);
                oDel.BeginInvoke((uint)nud_ScanBusTimeout.Value, null, null);
                btn_DeInitializeMaster.Enabled = true;
                btn_InitializeMaster.Enabled = false;
            }
        }

        /// <summary>
        /// Shuts the master down, disables and resets every master-related control and the topology
        /// tree, then creates a fresh wrapper so the next initialization starts from a new object.
        /// </summary>
        private void btn_DeInitializeMaster_Click(object sender, System.EventArgs e)
        {
            DeInitializeMaster();
            gb_Bustopology.Enabled = false;
            gb_MasterState.Enabled = false;
            btn_DeInitializeMaster.Enabled = false;
            btn_InitializeMaster.Enabled = true;
            tb_CurMasterState.Text = "Uninitialized";
            tb_ReqMasterState.Text = "Uninitialized";
            UpdateScanBusState(false);
            tv_Topology.Nodes.Clear();
            InitMasterObject();
        }

        /// <summary>
        /// Shared by the four master-state buttons: the target state comes from the Tag set in
        /// SlaveTestApplication_Load. The requested box shows the request at once, while the
        /// current box changes when the STATECHANGED notification arrives.
        /// </summary>
        private void btn_MS_StateChange_Click(object sender, System.EventArgs e)
        {
            DN_EC_T_STATE eMasterReqState = DN_EC_T_STATE.EC_E_STATE_UNKNOWN;

            eMasterReqState = (DN_EC_T_STATE) ((Button) sender).Tag;
            tb_ReqMasterState.Text = EcStateToString(eMasterReqState);
            MasterStateChangeDelegate s = new MasterStateChangeDelegate(MasterStateChangeWorker);
            // MasterStateChangeWorker runs on a thread-pool thread, so the window stays responsive
            // for the length of the timeout.
            s.BeginInvoke((uint)nud_StateChangeTimeout.Value, eMasterReqState, null, null);
        }

        private void btn_PerformScanBus_Click(object sender, System.EventArgs e)
        {
            BusTopologyDelegate oDel = new BusTopologyDelegate (PerformScanbus);
            oDel.BeginInvoke((uint)nud_ScanBusTimeout.Value, null, null);
        }

        /// <summary>
        /// Shared by the slave-state buttons, with the target state taken from Tag. ushort.Parse
        /// throws on an empty or non-numeric address box. The timeout comes from
        /// nud_StateChangeTimeout, and the worker is posted to the UI thread with the form's
        /// BeginInvoke.
        /// </summary>
        private void btn_SS_StateChange_Click(object sender, System.EventArgs e)
        {
            EcDeviceState eSlaveReqState = EcDeviceState.Unknown;

            eSlaveReqState = (EcDeviceState) ((Button) sender).Tag;
            tb_SS_ReqState.Text = EcDeviceStateToString(eSlaveReqState);
            uint dwSlavId = 0;
            dwSlavId = m_oEcMasterDotNet.GetSlaveId(ushort.Parse(tb_slave_slavefaddr.Text));
            BeginInvoke(new SlaveStateChangeDelegate(SlaveStateChangeWorker), 
                        dwSlavId, eSlaveReqState, (uint)nud_StateChangeTimeout.Value);
        }

        /// <summary>
        /// Decides from the address in the slave box whether it names the master, an unmanaged
        /// slave or a managed slave, sets the state and register controls accordingly, and
        /// refreshes the slave information. Example: with a configuration, address 0 is the master;
        /// an address that GetSlaveId maps to 0xFFFFFFFF is unmanaged; any other gets live state
        /// information.
        /// </summary>
        private void tb_slave_slavefaddr_TextChanged(object sender, System.EventArgs e)
        {
            ushort fixedAddr = 0;
            uint dwSlaveId = 0;
            bool bMasterSelected = false;
            bool bUnmanagedSlaveSelected = false;

            // An empty box clears the information fields through UpdateSlaveMetaData with address
            // 0.
            if ("" == tb_slave_slavefaddr.Text) {
                // empty textbox in unloaded dialog
                UpdateSlaveMetaData(fixedAddr);
                return;
            }

            fixedAddr = UInt16.Parse(tb_slave_slavefaddr.Text);
            // Without configured slaves every address counts as unmanaged, and address 1 is taken
            // as the master.
            if (0 == m_oEcMasterDotNet.GetNumConfiguredSlaves())
            {
                // if master is initialized but no slaves are configured, we allow address 1 which represents the master
                if (1 == fixedAddr)
                {
                    bMasterSelected = true;
                }
                bUnmanagedSlaveSelected = true;
            }
            else
            {
                bUnmanagedSlaveSelected = false;

                // With a configuration, address 0 is taken as the master.
                if (0 == fixedAddr)
                {
                    bMasterSelected = true;
                }
                
                dwSlaveId = m_oEcMasterDotNet.GetSlaveId(fixedAddr);
                
                // A slave ID of 0xFFFFFFFF from GetSlaveId marks the address as unmanaged.
                if (0xFFFFFFFF == dwSlaveId)
                {
                    // slave was added without config
                    bUnmanagedSlaveSelected = true;
                }
            }

            // The master check comes first, so a master address that also has no slave ID is shown
            // as the master node.
            if (bMasterSelected)
            {
                tb_SS_CurState.Text = "Master Node";
                tb_SS_ReqState.Text = "Master Node";
                gb_SlaveStateCtrl.Enabled = false;
                gb_SlaveRegister.Enabled = false;
            }
            else if (bUnmanagedSlaveSelected)
            {
                tb_SS_CurState.Text = "Unmanaged Slave";
                tb_SS_ReqState.Text = "Unmanaged Slave";
                tb_SS_Status.Text = "Unmanaged Slave";
                gb_SlaveStateCtrl.Enabled = false;
                gb_SlaveRegister.Enabled = false;
            }
            else
            {
                gb_SlaveStateCtrl.Enabled = true;
                gb_SlaveRegister.Enabled = true;
                // Only managed slaves get their current and requested states queried.
                UpdateSlaveStateInfo(dwSlaveId);
            }

            // Runs in every non-empty case, including master and unmanaged slaves.
            UpdateSlaveMetaData(fixedAddr);
        }

        /// <summary>
        /// Adds or removes the output section attached to a process-data check box. Remove compares
        /// references, as PDItem does not override Equals, so it removes exactly the instance held
        /// in Tag.
        /// </summary>
        private void cb_PD_CheckedChanged(object sender, System.EventArgs e)
        {
            CheckBox oCB = (CheckBox) sender;
            if (oCB.Tag == null)
                return;

            if (oCB.Checked)
            {
                m_arrPDItems.Add ((PDItem)oCB.Tag);
            }
            else
            {
                m_arrPDItems.Remove((PDItem)oCB.Tag);
            }            
        }

        /// <summary>
        /// Posts UploadDeviceName to the UI thread with the form's BeginInvoke, so the upload
        /// starts after this handler returns.
        /// </summary>
        private void btn_UploadDeviceName_Click(object sender, System.EventArgs e)
        {
            if ("" == tb_coe_slavefaddr.Text)
                return;	// empty textbox in unloaded dialog

            ushort wStationAddress = UInt16.Parse(tb_coe_slavefaddr.Text);
            uint dwTimeout = (uint) nud_coe_mailboxtimeout.Value;
            BeginInvoke(new UploadDeviceNameDelegate (UploadDeviceName), 
                        wStationAddress, dwTimeout);
        }

        /// <summary>
        /// Posts UploadDeviceIdentity the same way; the complete-access check box is read by the
        /// worker when it runs.
        /// </summary>
        private void btn_UploadDeviceIdent_Click(object sender, System.EventArgs e)
        {
            if ("" == tb_coe_slavefaddr.Text)
                return;	// empty textbox in unloaded dialog

            ushort wStationAddress = UInt16.Parse(tb_coe_slavefaddr.Text);    
            uint dwTimeout = (uint) nud_coe_mailboxtimeout.Value;
            BeginInvoke(new UploadDeviceIdentityDelegate (UploadDeviceIdentity), 
                        wStationAddress, dwTimeout);
        }

        /// <summary>
        /// The tree is cleared before the empty-address check, so clicking with no address still
        /// empties it.
        /// </summary>
        private void btn_ReadObjectDictionary_Click(object sender, System.EventArgs e)
        {
            tv_coe_dictionary.Nodes.Clear();
            if ("" == tb_coe_slavefaddr.Text)
                return;	// empty textbox in unloaded dialog
                    
            ushort wStationAddress = UInt16.Parse(tb_coe_slavefaddr.Text);   
            uint dwTimeout = (uint) nud_coe_mailboxtimeout.Value;
            BeginInvoke(new ObjectDictionaryReadDelegate (ReadObjectDictionaryWorker), 
                        wStationAddress, dwTimeout);
        }

        /// <summary>
        /// A new address clears the dictionary tree and identity boxes, so results of the previous
        /// slave are not shown against the new one.
        /// </summary>
        private void tb_coe_slavefaddr_TextChanged(object sender, System.EventArgs e)
        {
            if ("" == tb_coe_slavefaddr.Text)
                return;	// empty textbox in unloaded dialog
            tv_coe_dictionary.Nodes.Clear();
            tb_dn_DeviceName.Text = String.Empty;
            tb_di_VendorId.Text = String.Empty;
            tb_di_ProductCode.Text = String.Empty;
            tb_di_Revision.Text = String.Empty;
            tb_di_Serial.Text = String.Empty;
        }

        /// <summary>
        /// The read box is cleared here because SDOUpload appends to it.
        /// </summary>
        private void btn_coe_sdoupload_Click(object sender, System.EventArgs e)
        {
            if ("" == tb_coe_slavefaddr.Text)
                return;	// empty textbox in unloaded dialog

            ushort wStationAddress = UInt16.Parse(tb_coe_slavefaddr.Text);   
            ushort wIndex = (ushort) nud_CoE_Index.Value;
            byte bySubIndex = (byte) nud_CoE_SubIndex.Value;
            uint dwSize = (uint) nud_CoE_Size.Value;
            bool bCA = cb_coe_CompleteAccess.Checked;
            uint dwTimeout = (uint) nud_coe_mailboxtimeout.Value;
            
            tb_CoE_ReadData.Text = String.Empty;
            BeginInvoke(new SDOUploadDelegate (SDOUpload), 
                        wStationAddress, wIndex, bySubIndex, dwSize, bCA, dwTimeout);           

        }

        /// <summary>
        /// Both the address and the data box must be non-empty; the data text is parsed into
        /// exactly dwSize bytes before the download is posted.
        /// </summary>
        private void btn_coe_sdodownload_Click(object sender, System.EventArgs e)
        {
            if (("" == tb_coe_slavefaddr.Text)
                || ("" == tb_CoE_WriteData.Text))
                return;	// empty textbox in unloaded dialog

            ushort wStationAddress = UInt16.Parse(tb_coe_slavefaddr.Text);   
            ushort wIndex = (ushort) nud_CoE_Index.Value;
            byte bySubIndex = (byte) nud_CoE_SubIndex.Value;
            uint dwSize = (uint) nud_CoE_Size.Value;
            bool bCA = cb_coe_CompleteAccess.Checked;
            uint dwTimeout = (uint) nud_coe_mailboxtimeout.Value;
            String strErrMsg;
            byte[] oMbxData;

            // A null result means the text could not be parsed; the error message then goes to the
            // read box and nothing is sent.
            oMbxData = GetTextboxTextAsHexByteArray (tb_CoE_WriteData, dwSize, out strErrMsg);
            if (null != oMbxData)
            {
                // The write box is cleared only after a successful parse, so invalid input stays
                // editable.
                tb_CoE_WriteData.Text = String.Empty;
                BeginInvoke(new SDODownloadDelegate(SDODownload), 
                            wStationAddress, wIndex, bySubIndex, oMbxData, dwSize, bCA, dwTimeout);
            }
            else
                tb_CoE_ReadData.Text = strErrMsg;

        }

        /// <summary>
        /// Copies the selected node's index, subindex and size into the SDO fields. Size in bytes
        /// is the bit length rounded up: 12 bits give 2, 1 bit gives 1, 32 bits give 4. Nodes
        /// tagged after an entry error have bit length 0 and set size 0. A value outside a
        /// NumericUpDown's range makes the assignment throw.
        /// </summary>
        private void tv_coe_dictionary_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            //Set selected Odx fields
            if (null == tv_coe_dictionary.SelectedNode)
                return;

            CoEItem selectedODEntry = (CoEItem) tv_coe_dictionary.SelectedNode.Tag;
            tb_CoE_ReadData.Text = String.Empty;
            nud_CoE_Index.Value = selectedODEntry.Index;
            nud_CoE_SubIndex.Value = selectedODEntry.SubIndex;
            nud_CoE_Size.Value = (selectedODEntry.BitLen+7)/8;
        }

        /// <summary>
        /// Loads all subindices of an object node the first time it is expanded; nodes already
        /// filled are left as they are.
        /// </summary>
        private void tv_coe_dictionary_BeforeExpand(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
        {
            if ("" == tb_coe_slavefaddr.Text)
                return;	// empty textbox in unloaded dialog
                    
            ushort wStationAddress = UInt16.Parse(tb_coe_slavefaddr.Text);   
            uint   dwTimeout = (uint) nud_coe_mailboxtimeout.Value;
            // The single child added by ReadObjectDictionaryWorker carries the object index in its
            // CoEItem tag.
            CoEItem rootNode = (CoEItem) e.Node.Nodes[0].Tag;
            uint dwSlaveId = m_oEcMasterDotNet.GetSlaveId(wStationAddress);

            // Exactly one child means only the placeholder is present; a node with more children
            // was already loaded and is expanded unchanged.
            if(1!=e.Node.Nodes.Count)
                return; //do not expand if not only the root element is attached as a child
            IntPtr pMbxGetEntryDescTfer = IntPtr.Zero;

            // The mailbox transfer object is deleted on every later return path.
            if (m_oEcMasterDotNet.MbxTferCreate(0,256, out pMbxGetEntryDescTfer)!=ECError.eEcatError_SUCCESS)
            {
                return;
            }
            //get the number of array elements
            DN_EC_T_COE_OBDESC pObDesc;
            // Without an object description the node keeps its placeholder.
            if (m_oEcMasterDotNet.CoeGetObjectDesc(dwSlaveId, rootNode.Index, out pObDesc,dwTimeout) !=ECError.eEcatError_SUCCESS)
            {
                m_oEcMasterDotNet.MbxTferDelete(pMbxGetEntryDescTfer);
                return;
            }
            // The one attached child is all there is when the object has only subindex 1.
            if (e.Node.Nodes.Count == pObDesc.byMaxNumSubIndex)
            {
                //the related children are already expanded
                m_oEcMasterDotNet.MbxTferDelete(pMbxGetEntryDescTfer);
                return;
            }

            Cursor.Current = Cursors.WaitCursor;
            tv_coe_dictionary.BeginUpdate();
            // maxEntries -1 removes the child limit, so every subindex is added; subindex 0
            // information is written into the object node again.
            UpdateSubIndexListOfObjectDictionary(pMbxGetEntryDescTfer, dwSlaveId, dwTimeout,
                e.Node, rootNode.Index, pObDesc, -1);
            tv_coe_dictionary.EndUpdate();
            Cursor.Current = Cursors.Default;
    
            m_oEcMasterDotNet.MbxTferDelete(pMbxGetEntryDescTfer);
            return;
        }

        /// <summary>
        /// Rebuilds the children of pCurNode from the entry descriptions of object wIndex: subindex
        /// 0 annotates pCurNode itself and every further subindex becomes a child labelled
        /// "0x&lt;index&gt;:&lt;subindex&gt;". maxEntries caps the child count, -1 meaning no cap.
        /// A timeout or other error ends the walk and is returned; success is returned after the
        /// last subindex.
        /// </summary>
        ECError UpdateSubIndexListOfObjectDictionary(IntPtr pMbxGetEntryDescTfer, uint dwSlaveId, uint dwTimeout,
            TreeNode pCurNode, ushort wIndex, DN_EC_T_COE_OBDESC oObjDesc, int maxEntries)
        {
            ECError dwRetVal = ECError.eEcatError_SUCCESS;
	 
            //remove all subindex node
            while (pCurNode.Nodes.Count > 0)
            {
                // Old children are removed first, so a rebuild never duplicates entries.
                pCurNode.Nodes.RemoveAt(0);
            }
    
            byte bEntryDescAccess = 15;

            DN_EC_T_COE_ENTRYDESC pEntryDesc; 
            pEntryDesc = new DN_EC_T_COE_ENTRYDESC();
            // A ushort counter lets the loop end after subindex 255 when byMaxNumSubIndex is 255;
            // a byte counter would wrap to 0 and never exceed the bound.
            for (ushort nSubIndex=0; nSubIndex <= oObjDesc.byMaxNumSubIndex; nSubIndex++)
            {
                if (nSubIndex > 255) {
                    break;
                }
                // With maxEntries 1 the loop stops once one child exists; if that child was
                // removed for data type 0, the count stays 0 and the next subindex is tried.
                if((maxEntries!=-1) && (pCurNode.Nodes.Count>=maxEntries))
                    break;
                dwRetVal = m_oEcMasterDotNet.CoeGetEntryDesc(dwSlaveId, wIndex, (byte)nSubIndex, 
                    bEntryDescAccess, out pEntryDesc, dwTimeout);
                
                TreeNode pNewSubNode;
                // Subindex 0 has no child of its own; its information goes into the object node.
                if (0 == nSubIndex)
                {
                    pNewSubNode = pCurNode;
                }
                else
                {
                    pNewSubNode = pCurNode.Nodes.Add("0x" + wIndex.ToString("X") + ":" + nSubIndex.ToString("00"));
                }
                // On a timeout the current node is removed; for subindex 0 that is the object node
                // itself. The returned timeout stops the caller's walk.
                if (unchecked((Int32)dwRetVal == (Int32)ECError.eEcatError_TIMEOUT))
                {
                    pNewSubNode.Remove();
                    return dwRetVal;
                }
                else if ((UInt32)dwRetVal != (UInt32)ECError.eEcatError_SUCCESS)
                {
                    // Other errors are shown in the node text, and the node gets a CoEItem with
                    // bit length 0, so selecting it later sets size 0.
                    pNewSubNode.Text = pNewSubNode.Text + " -> " + m_oEcMasterDotNet.GetErrorText(dwRetVal);
                    pNewSubNode.Tag = new CoEItem (wIndex, (byte) nSubIndex, 0, 0, 0);
                    return dwRetVal;
                }

                // The tag carries index, subindex, access bits, data type and bit length for
                // tv_coe_dictionary_AfterSelect.
                pNewSubNode.Tag = new CoEItem(wIndex, (byte) nSubIndex, pEntryDesc.byObAccess, pEntryDesc.wDataType, pEntryDesc.wBitLen);
                
                // For subindex 0 of objects with byObjCode 8 or 9, only the access string is
                // added, and only while the text has no '(' yet, so a later reload does not add a
                // second one: "0x1018 : Identity" becomes "0x1018 : Identity (R)".
                if((0==nSubIndex) &&  ((8==oObjDesc.byObjCode) || (9==oObjDesc.byObjCode)))
                {	// Note: SubIndex 0
                    // no explicit data type information available        
                    if (-1==pNewSubNode.Text.IndexOf('(')) 
                    {
                        pNewSubNode.Text += " " + EntryDescAccessString(pEntryDesc.byObAccess);
                    }
                }
                else
                {
                    // regard special case: data type unknown (e.g. Graycode8)
                    if (0 == pEntryDesc.wDataType)
                    {
                        // An entry with data type 0 is dropped; for subindex 0 of other object
                        // codes that drops the object node itself.
                        pNewSubNode.Remove();
                    }
                    else
                    {
                        // normal case
                        pNewSubNode.Text += " : " + pEntryDesc.szObName + " " + EntryDescAccessString(pEntryDesc.byObAccess);
                    }
                }

            }

            return ECError.eEcatError_SUCCESS;
        }

        /// <summary>
        /// The chosen path is used as the master-side file by both FoE directions.
        /// </summary>
        private void btn_SelectFoeFile_Click(object sender, System.EventArgs e)
        {
            if (DialogResult.OK == dlgOpenFoeFile.ShowDialog())
                tb_FoeMasterFile.Text = dlgOpenFoeFile.FileName;
        }

        /// <summary>
        /// UInt32.Parse throws when the password box is empty or not a number. The length of the
        /// slave file name is passed along with the name; the work is posted to the UI thread.
        /// </summary>
        private void btn_foe_fileupload_Click(object sender, System.EventArgs e)
        {
            if ("" == tb_foe_slavefaddr.Text)
                return;	// empty textbox in unloaded dialog

            ushort wStationAddress = UInt16.Parse(tb_foe_slavefaddr.Text);
            uint dwSize = (uint) nud_FoE_Size.Value;
            uint dwPassWd = UInt32.Parse(tb_FoePassword.Text);
            uint dwTimeout = (uint) nud_foe_mailboxtimeout.Value;

            tb_FoeResult.Text = String.Empty;
            BeginInvoke(new FOEUploadDelegate (FOEUpload), wStationAddress, tb_FoeMasterFile.Text,
                        tb_FoeSlaveFile.Text, (uint) tb_FoeSlaveFile.Text.Length, dwSize, dwPassWd, dwTimeout);
        }

        /// <summary>
        /// Same parsing rules as the upload; there is no size field because FOEDownload sends the
        /// whole master file.
        /// </summary>
        private void btn_foe_filedownload_Click(object sender, System.EventArgs e)
        {
            if ("" == tb_foe_slavefaddr.Text)
                return;	// empty textbox in unloaded dialog

            ushort wStationAddress = UInt16.Parse(tb_foe_slavefaddr.Text);
            uint dwPassWd = UInt32.Parse(tb_FoePassword.Text);
            uint dwTimeout = (uint) nud_foe_mailboxtimeout.Value;

            tb_FoeResult.Text = String.Empty;
            BeginInvoke(new FOEDownloadDelegate (FOEDownload), wStationAddress, tb_FoeMasterFile.Text,
                        tb_FoeSlaveFile.Text, (uint) tb_FoeSlaveFile.Text.Length, dwPassWd, dwTimeout);
        }
        
        /// <summary>
        /// Refreshes once on a thread-pool thread; UpdateProcessDataFields marshals its text
        /// updates back to the UI thread.
        /// </summary>
        private void btn_pd_Refresh_Click(object sender, System.EventArgs e)
        {
            ProcessDataUpdateDelegate s = new ProcessDataUpdateDelegate(UpdateProcessDataFields);
            s.BeginInvoke(null, null);
        }
        
        /// <summary>
        /// Switching on copies the refresh rate into the timer and locks the rate and manual button
        /// while it runs; Timer.Interval throws for a value below 1. Switching off stops the timer
        /// and unlocks both controls.
        /// </summary>
        private void cb_pd_AutoRefresh_CheckedChanged(object sender, System.EventArgs e)
        {
            if (cb_pd_AutoRefresh.Checked)
            {
                btn_pd_Refresh.Enabled = false;
                nud_pd_RefreshRate.Enabled = false;
                tim_procData.Stop();
                tim_procData.Interval = (int)nud_pd_RefreshRate.Value;
                tim_procData.Enabled = true;
                tim_procData.Start();

            }
            else
            {
                tim_procData.Stop();
                tim_procData.Enabled = false;
                btn_pd_Refresh.Enabled = true;
                nud_pd_RefreshRate.Enabled = true;
            }
        }
        
        /// <summary>
        /// Each tick queues one refresh on the thread pool, like the manual button.
        /// </summary>
        private void tim_procData_Tick(object sender, System.EventArgs e)
        {
            ProcessDataUpdateDelegate s = new ProcessDataUpdateDelegate(UpdateProcessDataFields);
            s.BeginInvoke(null, null);
        }
        
        /// <summary>
        /// Sets a text box's text from any thread: from a worker it posts itself with BeginInvoke
        /// and returns without waiting. On the UI thread the caret is kept where the user put it,
        /// unless it was at the end.
        /// </summary>
        private void SetTextboxTextAsync (TextBox oTextBox, String strText)
        {
            if(oTextBox.InvokeRequired)
            {
                oTextBox.BeginInvoke(
                    new SetTextboxTextAsyncDelegate(SetTextboxTextAsync), oTextBox, strText);
            }
            else
            {
                if(oTextBox.SelectionStart == oTextBox.Text.Length)
                {
                    oTextBox.Text = strText;
                }
                else
                {
                    int curPos = oTextBox.SelectionStart;
                    oTextBox.Text = strText;
                    oTextBox.SelectionStart = curPos;
                    oTextBox.ScrollToCaret();
                } 
            }
        }

        /// <summary>
        /// Parses space-separated hex bytes into an array of exactly dwSize bytes, zero-padded, or
        /// returns null with an error message. Example with dwSize 4: "01  2 ff" gives 01 02 FF 00;
        /// tokens beyond dwSize are ignored.
        /// </summary>
        private byte[] GetTextboxTextAsHexByteArray (TextBox oTextBox, uint dwSize,
                                                    out String strErrMsg)
        {
            strErrMsg = "";
            byte[] data = new byte[dwSize];
            String strTextValue = oTextBox.Text;
            uint byteIdx = 0;
    
            foreach(String strByte in strTextValue.Trim().Split(' '))
            {
                if(byteIdx >= dwSize)
                    break;

                // Empty tokens from repeated spaces are skipped.
                if (strByte.Length <= 0)
                    continue;

                int convertedLongValue = 0;

                try 
                {
                    // Convert.ToInt32 with base 16 throws FormatException for text such as "zz",
                    // reported as the format error.
                    convertedLongValue = System.Convert.ToInt32(strByte, 16);
                }
                catch (Exception) 
                {
                    strErrMsg = "ERROR: Invalid data format! (e.g. 01 02)";
                    return null;
                }

                // "1FF" gives 511 and "FFFFFFFF" gives -1; both lie outside 0 to 0xFF and are
                // rejected.
                if (convertedLongValue < 0 || convertedLongValue > 0xFF)
                {
                    strErrMsg = "ERROR: Invalid data format!";
                    return null;
                }

                // Round-tripping through a decimal string gives the same byte as a direct cast.
                data[byteIdx++] = byte.Parse(convertedLongValue.ToString());
            } 

            // No parsed byte, for a blank text or dwSize 0, also counts as invalid.
            if (0 == byteIdx)
            {
                strErrMsg = "ERROR: Invalid data format!";
                return null;
            }

            return data;
        }


        /// <summary>
        /// Writes the first min(data.Length, len) bytes as a hex dump: each line has a four-digit
        /// hex offset, two groups of eight bytes separated by an extra space, and the printable
        /// characters at the end.
        /// </summary>
        public void WriteTextBoxInHexView (TextBox oTextBox, byte[] data, uint len)
        {
            // HexView is to represent a pattern close to the usual hexdump format
            String strTextViewOut = "";
            String strTextPartOut = "";
            uint handled = 0;
    
            for (int i = 0; i < Math.Min(data.Length, len); i++)
            {
                // Bytes 0x21 to 0x7E appear as themselves in the character column; everything
                // else, space included, becomes '.'.
                byte oByte = data[i];
                if (0 == (handled%16) && handled>0)
                {
                    // At each 16-byte boundary the finished line gets its character column and a
                    // line break before the next offset is written.
                    strTextViewOut += strTextPartOut;
                    strTextPartOut = "";
                    strTextViewOut += Environment.NewLine;
                }
                //index
                if (0 == (handled%16))
                {
                    strTextViewOut += handled.ToString("X04")+":";
                }
                //separator
                if (0 == (handled%8))
                {
                    // The extra space before bytes 0 and 8 of a line separates the two groups, in
                    // both the hex and the character column.
                    strTextViewOut += " ";
                    strTextPartOut += " ";
                }
                //hex view
                strTextViewOut += oByte.ToString("X2");
                // print iff it's printable, not representing a control character
                if(oByte < (byte)'!' || oByte > (byte)'~')
                    strTextPartOut += ".";
                else
                    strTextPartOut += ((char) oByte).ToString();
                strTextViewOut += " ";
                handled++;
            }
    
            if (strTextPartOut.Length>0)
            {
                // Pads a short last line so its character column lines up with full lines. A full
                // hex area is 50 characters wide; 3 bytes take 10, so (16-3)*3+1 = 40 spaces are
                // added. 10 bytes take 32, giving (16-10)*3 = 18; the +1 appears only when the
                // second group's separator is missing.
                int nOffset = (int)(Math.Min(data.Length, len)%16);
                if(nOffset > 0)
                {
                    if(nOffset>8) 
                        nOffset=(16-nOffset)*3;
                    else
                        nOffset=(16-nOffset)*3+1;
                }
                for(int i=0;i<nOffset;i++){
                    strTextViewOut += " ";
                }
                strTextViewOut += strTextPartOut;
            }
            oTextBox.Text = strTextViewOut;

        }

        /// <summary>
        /// Collects every space-separated token of exactly two characters as a hex byte and returns
        /// them in order; an empty box returns null. The "0000:" offsets are five characters long
        /// and are skipped.
        /// </summary>
        public byte[] ReadTextBoxInHexView(TextBox oTextBox)
        {
            if (oTextBox.Text.Length == 0)
                return null;
            String[] vals = oTextBox.Text.Split(' ');
            int i = 0;
            // Each byte needs at least two characters, so the text length bounds the byte count;
            // the bytes are copied into an array of the exact count afterwards.
            byte[] bTemp = new byte[oTextBox.Text.Length];
            foreach(String strToken in vals){
                if(strToken.Trim() != "" && strToken.Length==2){
                    bTemp[i++] = Byte.Parse(strToken, System.Globalization.NumberStyles.AllowHexSpecifier);
                }
            }
            byte[] bVal = new byte[i];
            for (int j = 0; j < i; j++)
                bVal[j] = bTemp[j];
            return bVal;
        }

        /// <summary>
        /// Rebuilds the topology tree from the current scan status: a "Master" root coloured and
        /// iconed by the master state and scan result, then one child per scanned slave, coloured
        /// by its scan status and, if that status is SUCCESS, iconed by its state.
        /// </summary>
        private void UpdateSlaveTree()
        {
            DN_EC_T_SB_STATUS_NTFY_DESC oScanBusResult = new DN_EC_T_SB_STATUS_NTFY_DESC();
            m_oEcMasterDotNet.GetScanBusStatus(out oScanBusResult);

            // This value equals ECScanBus.BUSY; while a scan is running, the existing tree is left
            // as is.
            if(oScanBusResult.dwResultCode == 0x98110008)
                return;

            tv_Topology.Nodes.Clear();

            TreeNode newSNode;
            TreeNode newMNode = tv_Topology.Nodes.Add("Master");
            DN_EC_T_SLAVE_PROP oSlaveProp = new DN_EC_T_SLAVE_PROP();
            // The master node gets station address 0, so selecting it puts 0 into the slave
            // address boxes.
            oSlaveProp.wStationAddress = 0;
            oSlaveProp.wAutoIncAddr = 1;
            oSlaveProp.achName = "Master";
            newMNode.Tag = new SlaveItem(oSlaveProp, m_oEcMasterDotNet.GetSlaveId(oSlaveProp.wStationAddress));

            // Image indices 1 to 4 follow INIT, PREOP, SAFEOP and OPERATIONAL; 0 is used for
            // UNKNOWN and any other value.
            switch (m_oEcMasterDotNet.GetMasterState())
            {
                case DN_EC_T_STATE.EC_E_STATE_UNKNOWN:
                    newMNode.ImageIndex = 0;
                    break;
                case DN_EC_T_STATE.EC_E_STATE_INIT:
                    newMNode.ImageIndex = 1;
                    break;
                case DN_EC_T_STATE.EC_E_STATE_PREOP:
                    newMNode.ImageIndex = 2;
                    break;
                case DN_EC_T_STATE.EC_E_STATE_SAFEOP:
                    newMNode.ImageIndex = 3;
                    break;
                case DN_EC_T_STATE.EC_E_STATE_OPERATIONAL:
                    newMNode.ImageIndex = 4;
                    break;
                default:
                    newMNode.ImageIndex = 0;
                    break;
            }

            ECError dwRetVal;

            // Red for a configuration mismatch, green for success, light gray for any other
            // result.
            switch ((ECScanBus)oScanBusResult.dwResultCode)
            {
                case ECScanBus.BUSCONFIG_MISMATCH:
                    newMNode.ForeColor = Color.Red;
                    break;
                case ECScanBus.SUCCESS:
                    newMNode.ForeColor = Color.Green;
                    break;
                default:
                    newMNode.ForeColor = Color.LightGray;
                    break;
            }
            
            // With no slaves, only the master node is shown and the tree is not expanded.
            if (0 == oScanBusResult.dwSlaveCount)
            {
                return;
            }

            dwRetVal = ECError.eEcatError_SUCCESS;
            ushort nSlave = 0;
            while (nSlave < oScanBusResult.dwSlaveCount)
            {
                DN_EC_T_GET_SLAVE_INFO oSlaveInfo;
                // Slaves are addressed by auto-increment address, 0 minus the position wrapped to
                // ushort: position 0 is 0, 1 is 0xFFFF, 2 is 0xFFFE.
                dwRetVal = m_oEcMasterDotNet.GetSlaveInfo(false, (ushort)(0-nSlave),out oSlaveInfo);
                if (dwRetVal != ECError.eEcatError_SUCCESS)
                {
                    // A slave whose information cannot be read is logged and left out of the tree;
                    // the loop goes on with the next position.
                    DbgMsgHookCallback("### Could not GetSlaveInfo! Error Text: " + m_oEcMasterDotNet.GetErrorText(dwRetVal));
                    nSlave++;
                    continue;
                }

                String sName = String.Empty;
                sName = oSlaveInfo.abyDeviceName;
                // A slave without a device name is labelled by vendor ID and product code, e.g.
                // "0x1 / 0x2A".
                if (oSlaveInfo.abyDeviceName.Equals(""))
                {
                    sName +="0x" + oSlaveInfo.dwVendorId.ToString("X");
                    sName += " / 0x" + oSlaveInfo.dwProductCode.ToString("X");                    
                }

                newSNode = newMNode.Nodes.Add(sName);

                oSlaveProp = new DN_EC_T_SLAVE_PROP();
                oSlaveProp.wStationAddress = oSlaveInfo.wPhysAddress;
                oSlaveProp.wAutoIncAddr = (ushort)(0-nSlave);
                oSlaveProp.achName = oSlaveInfo.abyDeviceName;
                // The tag keeps the slave's physical address and the slave ID looked up for it.
                newSNode.Tag = new SlaveItem(oSlaveProp, m_oEcMasterDotNet.GetSlaveId(oSlaveProp.wStationAddress));

                switch ((ECScanBus)oSlaveInfo.dwScanBusStatus)
                {
                    case ECScanBus.BUSCONFIG_MISMATCH:
                        newSNode.ForeColor = Color.Red;
                        break;
                    case ECScanBus.SUCCESS:
                        newSNode.ForeColor = Color.Green;
                        break;
                    default:
                        newSNode.ForeColor = Color.LightGray;
                        break;
                }

                // Slaves whose scan status is not SUCCESS are skipped before the state query and
                // keep the default icon.
                if ((ECScanBus)oSlaveInfo.dwScanBusStatus != ECScanBus.SUCCESS)
                {
                    nSlave++;
                    continue;
                }

                UInt16 wState = 0;
                UInt16 wConfiguredAddr = 0;
                // The state is queried for the slave ID of the configured physical address.
                dwRetVal = m_oEcMasterDotNet.GetSlaveState(m_oEcMasterDotNet.GetSlaveId(oSlaveInfo.wCfgPhyAddress),
                                                    out wState, out wConfiguredAddr);
	            if (dwRetVal == ECError.eEcatError_SUCCESS) 
	            {
		            switch ((EcDeviceState)wState) 
		            {
		            case EcDeviceState.BOOTSTRAP:
			            newSNode.ImageIndex = 0;
			            break;
                    case EcDeviceState.INIT:
			            newSNode.ImageIndex = 1;
			            break;
                    case EcDeviceState.PREOP:
			            newSNode.ImageIndex = 2;
			            break;
                    case EcDeviceState.SAFEOP:
			            newSNode.ImageIndex = 3;
			            break;
                    case EcDeviceState.OP:
			            newSNode.ImageIndex = 4;
			            break;
		            default:
			            newSNode.ImageIndex = 0;
			            break;
		            }
	            }
                nSlave++;
            }
            // Expanded so every slave is visible without clicking.
            tv_Topology.ExpandAll();
        }
        /********************/
        /* Private elements */
        /********************/

        private static readonly uint c_ATECAT_SIGNATURE = CEcWrapperDotNet.s_ATECAT_SIGNATURE;
        /// <summary>
        /// These values feed the DN_EC_T_INIT_MASTER_PARMS fields set in InitializeMaster.
        /// </summary>
        private static readonly uint c_MASTER_CFG_ECAT_CMD_MAX_RETRIES = 5;
        private static readonly uint c_MASTER_CFG_EOE_TIMEOUT = 1000;
        private static readonly uint c_MASTER_CFG_FOE_BUSY_TIMEOUT = 250;
        private static readonly uint c_MASTER_CFG_MAX_SENT_QUFRM_PER_CYC = 4;
        private static readonly uint c_MASTER_CFG_MAX_QUEUED_ETH_FRAMES = 32;
        private static readonly uint c_MASTER_CFG_MAX_SLAVECMD_PER_FRAME = 32;
        private static readonly ushort c_MASTER_CFG_ECAT_MAX_BUS_SLAVES = 512;

        /// <summary>
        /// Holds the identity object 0x1018 as read by UploadDeviceIdentity, either field by field
        /// or decoded from one complete-access buffer.
        /// </summary>
        public class COE_OBJ1018
        {
            public ushort wSubIndex0 = 0;
            public uint dwVendorID = 0;
            public uint dwProductcode = 0;
            public uint dwRevision = 0;
            public uint dwSerialnumber = 0;

            /// <summary>
            /// Returns an instance filled from the bytes when the array is at least SizeOf long and
            /// CreateObjectFromBytes succeeds; otherwise every field stays zero.
            /// </summary>
            public static COE_OBJ1018 Create(byte[] bytes)
            {
                COE_OBJ1018 retItem = new COE_OBJ1018();

                if ((bytes.Length >= COE_OBJ1018.SizeOf()))
                {
                    Object oTempStruct = new DN_EC_T_COE_OBJ1018();

                    if (ECError.EC_E_NOERROR == CEcWrapperDotNet.CreateObjectFromBytes(bytes, ref oTempStruct))
                    {
                        DN_EC_T_COE_OBJ1018 oSource = (DN_EC_T_COE_OBJ1018)oTempStruct;

                        retItem.wSubIndex0 = oSource.wSubIndex0;
                        retItem.dwVendorID = oSource.dwVendorID;
                        retItem.dwProductcode = oSource.dwProductcode;
                        retItem.dwRevision = oSource.dwRevision;
                        retItem.dwSerialnumber = oSource.dwSerialnumber;
                    }
                }

                return retItem;
            }

            /// <summary>
            /// Byte size of DN_EC_T_COE_OBJ1018 as the wrapper reports it; a failing query returns
            /// 0, which lets any array pass the length check in Create.
            /// </summary>
            public static uint SizeOf()
            {
                Object oTempStruct = new DN_EC_T_COE_OBJ1018();
                uint dwLength;

                if (ECError.EC_E_NOERROR != CEcWrapperDotNet.GetSizeOfObject(oTempStruct, out dwLength)) return 0;

                return dwLength;
            }
        }

        /// <summary>
        /// Tag of each topology node: the slave's properties plus the slave ID looked up in
        /// UpdateSlaveTree. UpdateTabbedViewContentsOnSelection reads its StationAddress.
        /// </summary>
        private class SlaveItem
        {
            private DN_EC_T_SLAVE_PROP m_oProp;
            private uint m_dwSlaveId;

            public SlaveItem(DN_EC_T_SLAVE_PROP oProp, uint dwSlaveId)
            {
                m_oProp = oProp;
                m_dwSlaveId = dwSlaveId;
            }

            /// <summary>
            /// The node display uses the stored name.
            /// </summary>
            public override string ToString()
            {
                return m_oProp.achName;
            }

            public ushort StationAddress
            {
                get { return m_oProp.wStationAddress; }
                set { m_oProp.wStationAddress = value;  }
            }

            public ushort AutoIncAddress
            {
                get { return m_oProp.wAutoIncAddr; }
                set { m_oProp.wAutoIncAddr = value; }
            }

            public string Name
            {
                get { return m_oProp.achName; }
                set { m_oProp.achName = value; }
            }

            public uint SlaveId
            {
                get { return m_dwSlaveId; }
                set { m_dwSlaveId = value; }
            }
        }

        /// <summary>
        /// An output section of the process image. UpdateProcessDataFields treats Offset and Size
        /// as bit counts, dividing the offset by 8 and rounding the size up to whole bytes.
        /// </summary>
        private class PDItem
        {
            private uint m_dwPDOffs;
            private uint m_dwPDSize;
            private bool m_bOutput;

            public PDItem(uint dwPDOffs, uint dwPDSize, bool bOutput)
            {
                m_dwPDOffs = dwPDOffs;
                m_dwPDSize = dwPDSize;
                m_bOutput = bOutput;
            }
            public uint Offset
            {
                get { return m_dwPDOffs; }
                set { m_dwPDOffs = value; }
            }
            public uint Size
            {
                get { return m_dwPDSize; }
                set { m_dwPDSize = value; }
            }
            public bool IsOut
            {
                get { return m_bOutput; }
                set { m_bOutput = value; }
            }
        }

        /// <summary>
        /// Tag of each CoE dictionary node: index, subindex, access bits, data type and bit length
        /// of one entry.
        /// </summary>
        private class CoEItem
        {
            private ushort  m_wIndex;
            private byte    m_bySubIndex;
            private byte    m_byAccess;
            private ushort  m_wDataType;
            private ushort  m_wBitLen;

            public CoEItem(ushort wIndex, byte bySubIndex, byte byAccess, ushort wDataType, ushort wBitLen)
            {
                m_wIndex = wIndex;
                m_bySubIndex = bySubIndex;
                m_byAccess = byAccess;
                m_wDataType = wDataType;
                m_wBitLen = wBitLen;
            }

            public ushort Index
            {
                get { return m_wIndex; }
                set { m_wIndex = value; }
            }
            public byte SubIndex
            {
                get { return m_bySubIndex; }
                set { m_bySubIndex = value; }
            }
            /// <summary>
            /// Access bits 0 to 2 mean read in PREOP, SAFEOP and OP, bits 3 to 5 write in the same
            /// states: access 0x09 sets RPreop and WPreop.
            /// </summary>
            public bool RPreop
            {
                get { return (0 < ((1 << 0) & m_byAccess)); }
            }
            public bool RSafeop
            {
                get { return (0 < ((1 << 1) & m_byAccess)); }
            }
            public bool ROp
            {
                get { return (0 < ((1 << 2) & m_byAccess)); }
            }
            public bool WPreop
            {
                get { return (0 < ((1 << 3) & m_byAccess)); }
            }
            public bool WSafeop
            {
                get { return (0 < ((1 << 4) & m_byAccess)); }
            }
            public bool WOp
            {
                get { return (0 < ((1 << 5) & m_byAccess)); }
            }
            public ushort DataType
            {
                get { return m_wDataType; }
                set { m_wDataType = value; }
            }
            public ushort BitLen
            {
                get { return m_wBitLen; }
                set { m_wBitLen = value; }
            }
        }

        /// <summary>
        /// Plain holder of a parameter number, name, data-type text and write flag; ToString
        /// returns the name.
        /// </summary>
        private class MotionReadParam
        {
            public ushort wPn;
            public string szName;
            public string szDataType;
            public bool fWriteAccess;

            public MotionReadParam(ushort pn, string name, string dataType, bool writeAccess)
            {
                wPn = pn;
                szName = name;
                szDataType = dataType;
                fWriteAccess = writeAccess; 
            }

            public override string ToString()
            {
                return szName;
            }
        }

        /// <summary>
        /// Delegate types for deferred calls. Those called as delegate.BeginInvoke, such as
        /// BusTopologyDelegate, MasterStateChangeDelegate and ProcessDataUpdateDelegate, run on the
        /// thread pool; those passed to the form's BeginInvoke run later on the UI thread.
        /// </summary>
        public delegate void SetTextboxTextAsyncDelegate(TextBox oTextBox, string strText);
        public delegate void BusTopologyDelegate(uint dwTimeout);
        public delegate void MasterStateChangeDelegate(uint dwTimeout, DN_EC_T_STATE eReq);
        public delegate void SlaveStateChangeDelegate(uint dwSlaveId, EcDeviceState eReqState, uint dwTimeout);
        public delegate void ProcessDataUpdateDelegate();
        public delegate void ReadSlaveRegisterDelegate(ushort wSlaveAddress, ushort wRegisterOffset, ushort wLen, uint dwTimeout);
        public delegate void WriteSlaveRegisterDelegate(ushort wSlaveAddress, ushort wRegisterOffset, byte[] arrbyData, ushort wLen, uint dwTimeout);
        public delegate void ObjectDictionaryReadDelegate(ushort wSlaveAddress, uint dwTimeout);
        public delegate void SDOUploadDelegate(ushort wSlaveAddress, ushort wIndex, byte bySubIndex, uint dwSize, bool bCompleteAccess, uint dwTimeout);
        public delegate void SDODownloadDelegate(ushort wSlaveAddress, ushort wIndex, byte bySubIndex, byte[] arrbyData, uint dwSize, bool bCompleteAccess, uint dwTimeout);
        public delegate void FOEDownloadDelegate(ushort wSlaveAddress, string strFileNameMaster, string strFileNameSlave, uint dwFileNameLen, uint dwPassWd, uint dwTimeout);
        public delegate void FOEUploadDelegate(ushort wSlaveAddress, string strFileNameMaster, string strFileNameSlave, uint dwFileNameLen, uint dwSize, uint dwPassWd, uint dwTimeout);
        public delegate void UploadDeviceNameDelegate(ushort wSlaveAddress, uint dwTimeout);
        public delegate void UploadDeviceIdentityDelegate(ushort wSlaveAddress, uint dwTimeout);
        /// <summary>
        /// Slave states as numbers; EcDeviceStateToString shows values outside this list, which the
        /// slave state reads can return, as hex.
        /// </summary>
        public enum EcDeviceState : uint { INIT = 0x01, PREOP = 0x02, BOOTSTRAP = 0x03, SAFEOP = 0x04, OP = 0x08, Unknown = 0xFFEF}
        /// <summary>
        /// Scan-bus result codes; Enum.ToString of a code not listed here shows its decimal number
        /// in the scan result box.
        /// </summary>
        public enum ECScanBus : uint
        {
            SUCCESS                 = 0x00000000,
            BUSY                    = 0x98110008,
            NOTREADY                = 0x98110007,
            BUSCONFIG_MISMATCH      = 0x9811001E,   // Number of connected slaves does not match defined slaves
            LINK_DISCONNECTED       = 0x9811002D,
            RED_LINEBREAK           = 0x98110126,
            JUNCTIONRED_LINEBREAK   = 0x98130026,
            LINE_CROSSED            = 0x9811017B,
            TIMEOUT                 = 0x98110010,   // Timeout during bus scan
            UNKNOWN                 = 0x9811000C,
        }

        #region Notifications
        /// <summary>
        /// Routes master notifications: state changes go to MasterStateChangedHandler, a scan
        /// result updates the topology page on the UI thread, three error kinds bump the status
        /// counters, and any attached error messages go to the log.
        /// </summary>
        private void EcNotificationHandler(DN_NotifyType type, DN_NotifyCode code, object data, string[] errMsgs)
        {
            // Notifications arrive on the thread of the master call that raised them, so all
            // control access is posted to the UI thread.
            switch (code)
            {
                case DN_NotifyCode.STATECHANGED:
                    DN_EC_T_STATECHANGE oStateChange = (DN_EC_T_STATECHANGE)data;
                    // MasterStateChangedHandler marshals itself, so it is called directly here.
                    MasterStateChangedHandler(oStateChange.oldState, oStateChange.newState);
                    break;
                case DN_NotifyCode.SB_STATUS:
                    DN_EC_T_SB_STATUS_NTFY_DESC oScanBusResult = (DN_EC_T_SB_STATUS_NTFY_DESC)data;
                    // The posted delegate captures the local result copy, so the UI-thread update
                    // uses the values of this notification.
                    BeginInvoke(new MethodInvoker(delegate
                    {
                        tb_bt_ScanResult.Text = ((ECScanBus)oScanBusResult.dwResultCode).ToString();
                        tb_bt_ConnectedSlaves.Text = oScanBusResult.dwSlaveCount.ToString();
                        tb_bt_ConfiguredSlaves.Text = m_oEcMasterDotNet.GetNumConfiguredSlaves().ToString();
                        UpdateSlaveTree();
                    }));
                    break;
                case DN_NotifyCode.CYCCMD_WKC_ERROR:
                    // Only the count is kept; UpdateOnTimer shows it at the next tick.
                    m_dwNotCountCWKC++;
                    break;
                case DN_NotifyCode.NOT_ALL_DEVICES_OPERATIONAL:
                    m_dwNotCountNotAllDevOp++;
                    break;
                case DN_NotifyCode.FRAMELOSS_AFTER_SLAVE:
                    m_dwFrameLossCount++;
                    break;
            }
            // Each message is posted separately, so they appear in the log in the order given.
            if (null != errMsgs)
            {
                foreach (string szErrMsg in errMsgs)
                {
                    BeginInvoke(new DbgMsgHookCallBack(DbgMsgHookCallback), szErrMsg);
                }
            }
        }

        /// <summary>
        /// Logs the code of an application notification and returns no output data.
        /// </summary>
        private void AppNotificationHandler(uint code, byte[] inData, out byte[] outData)
        {
            // The application defines no notifications of its own, so none is answered.
            outData = null;
            BeginInvoke(new DbgMsgHookCallBack(DbgMsgHookCallback), "Application notification 0x" + code.ToString("X"));
        }

        /// <summary>
        /// Logs the name of each remote-access notification code on the UI thread.
        /// </summary>
        private void RasNotificationHandler(DN_NotifyType type, DN_RasNotifyCode code, object data, string[] errMsgs)
        {
            BeginInvoke(new DbgMsgHookCallBack(DbgMsgHookCallback), "Remote access notification: " + code.ToString());
        }

        /// <summary>
        /// Shows a new master state in the state box and status strip. From a non-UI thread it
        /// reposts itself with BeginInvoke and returns at once, so the display may lag the
        /// notification.
        /// </summary>
        private void MasterStateChangedHandler(DN_EC_T_STATE eOldState, DN_EC_T_STATE eNewState)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<DN_EC_T_STATE, DN_EC_T_STATE>(MasterStateChangedHandler), eOldState, eNewState);
                return;
            }
            tb_CurMasterState.Text = EcStateToString(eNewState);
            tss_MasterState.Text = EcStateToString(eNewState);
        }

        /// <summary>
        /// Runs on the UI thread at each tick of the status timer: shows the three notification
        /// counters and, once the master is initialized, the master state read straight from the
        /// wrapper.
        /// </summary>
        private void UpdateOnTimer(object sender, EventArgs e)
        {
            tssl_NotAllDevOp.Text = "Not all devices OP: " + m_dwNotCountNotAllDevOp;
            tssl_FrameLoss.Text = "Frame loss: " + m_dwFrameLossCount;
            tssl_CycWkcError.Text = "Cyclic WKC errors: " + m_dwNotCountCWKC;
            if (m_bMasterInitialized)
            {
                tss_MasterState.Text = EcStateToString(m_oEcMasterDotNet.GetMasterState());
            }
        }
        #endregion // Notifications

        #region Form updates
        /// <summary>
        /// Unregisters and deinitializes only an initialized master, then always clears the
        /// process-data pointers and sizes, so no refresh reads memory from a shut-down master.
        /// </summary>
        private void DeInitializeMaster()
        {
            if (m_bMasterInitialized)
            {
                m_oEcMasterDotNet.UnregisterClient();
                m_oEcMasterDotNet.Deinit();
                m_bMasterInitialized = false;
            }
            m_pProcessDataIn = IntPtr.Zero;
            m_pProcessDataOut = IntPtr.Zero;
            m_dwProcDataInSize = 0;
            m_dwProcDataOutSize = 0;
        }

        /// <summary>
        /// Enables or disables the scan controls; disabling also empties the scan result fields.
        /// </summary>
        private void UpdateScanBusState(bool bConnected)
        {
            btn_PerformScanBus.Enabled = bConnected;
            nud_ScanBusTimeout.Enabled = bConnected;
            if (!bConnected)
            {
                tb_bt_ScanResult.Text = String.Empty;
                tb_bt_ConnectedSlaves.Text = String.Empty;
                tb_bt_ConfiguredSlaves.Text = String.Empty;
            }
        }

        /// <summary>
        /// Copies the selected node's station address into the CoE, FoE and slave address boxes;
        /// nodes without a SlaveItem tag are ignored.
        /// </summary>
        private void UpdateTabbedViewContentsOnSelection()
        {
            if ((null == tv_Topology.SelectedNode) || !(tv_Topology.SelectedNode.Tag is SlaveItem))
                return;

            string szAddress = ((SlaveItem)tv_Topology.SelectedNode.Tag).StationAddress.ToString();
            tb_coe_slavefaddr.Text = szAddress;
            tb_foe_slavefaddr.Text = szAddress;
            // Setting the same text raises no TextChanged, so the slave page is refreshed directly.
            if (tb_slave_slavefaddr.Text == szAddress)
                tb_slave_slavefaddr_TextChanged(tb_slave_slavefaddr, EventArgs.Empty);
            else
                tb_slave_slavefaddr.Text = szAddress;
        }

        /// <summary>
        /// Shows a slave's current and requested states and its AL status text. A failing state
        /// query shows its error in the current-state box and leaves the other boxes unchanged.
        /// </summary>
        private void UpdateSlaveStateInfo(uint dwSlaveId)
        {
            UInt16 wCurState = 0;
            UInt16 wReqState = 0;
            UInt16 wFixedAddr = 0;
            DN_EC_T_GET_SLAVE_INFO oSlaveInfo;

            ECError eRetVal = m_oEcMasterDotNet.GetSlaveState(dwSlaveId, out wCurState, out wReqState);
            if (eRetVal != ECError.EC_E_NOERROR)
            {
                tb_SS_CurState.Text = m_oEcMasterDotNet.GetErrorText(eRetVal);
                return;
            }
            tb_SS_CurState.Text = EcDeviceStateToString((EcDeviceState)wCurState);
            tb_SS_ReqState.Text = EcDeviceStateToString((EcDeviceState)wReqState);

            // The AL status code needs the fixed address and the slave information; if either
            // lookup fails, the status box keeps its previous text.
            if ((m_oEcMasterDotNet.GetSlaveFixedAddr(dwSlaveId, out wFixedAddr) == ECError.EC_E_NOERROR)
                && (m_oEcMasterDotNet.GetSlaveInfo(true, wFixedAddr, out oSlaveInfo) == ECError.EC_E_NOERROR))
            {
                tb_SS_Status.Text = EcStatusCodeToString(oSlaveInfo.wAlStatusCode);
            }
        }

        /// <summary>
        /// Fills the slave information, mailbox and process-data fields for a fixed address, and
        /// resets the output check boxes and the selected sections for the new slave.
        /// </summary>
        private void UpdateSlaveMetaData(ushort fixedAddr)
        {
            DN_EC_T_GET_SLAVE_INFO oSlaveInfo = null;
            // Address 0 stands for the master or an empty box and has no device information.
            if ((0 == fixedAddr) || (m_oEcMasterDotNet.GetSlaveInfo(true, fixedAddr, out oSlaveInfo) != ECError.EC_E_NOERROR))
            {
                oSlaveInfo = new DN_EC_T_GET_SLAVE_INFO();
                oSlaveInfo.abyDeviceName = String.Empty;
            }
            tb_si_vendorid.Text = "0x" + oSlaveInfo.dwVendorId.ToString("X");
            tb_si_productcode.Text = "0x" + oSlaveInfo.dwProductCode.ToString("X");
            tb_si_revision.Text = "0x" + oSlaveInfo.dwRevisionNumber.ToString("X");
            tb_si_serial.Text = "0x" + oSlaveInfo.dwSerialNumber.ToString("X");
            tb_si_devicename.Text = oSlaveInfo.abyDeviceName;
            tb_si_PhysAddress.Text = oSlaveInfo.wPhysAddress.ToString();
            tb_si_AliasAddress.Text = oSlaveInfo.wAliasAddress.ToString();
            tb_si_CfgPhysAddress.Text = oSlaveInfo.wCfgPhyAddress.ToString();
            tb_si_SystemTimeDiff.Text = oSlaveInfo.dwSystemTimeDifference.ToString();
            cb_si_DC32.Checked = oSlaveInfo.bDcSupport;
            cb_si_DC64.Checked = oSlaveInfo.bDc64Support;
            cb_si_Optional.Checked = oSlaveInfo.bIsOptional;
            cb_si_Present.Checked = oSlaveInfo.bIsPresent;
            tb_si_MBXOut1Size.Text = oSlaveInfo.dwMbxOutSize.ToString();
            tb_si_MBXIn1Size.Text = oSlaveInfo.dwMbxInSize.ToString();
            tb_si_MBXOut2Size.Text = oSlaveInfo.dwMbxOutSize2.ToString();
            tb_si_MBXIn2Size.Text = oSlaveInfo.dwMbxInSize2.ToString();
            tb_pdin_sect_offset1.Text = oSlaveInfo.dwPdOffsIn.ToString();
            tb_pdin_sect_size1.Text = oSlaveInfo.dwPdSizeIn.ToString();
            tb_pdin_sect_offset2.Text = oSlaveInfo.dwPdOffsIn2.ToString();
            tb_pdin_sect_size2.Text = oSlaveInfo.dwPdSizeIn2.ToString();
            tb_pdout_sect_offset1.Text = oSlaveInfo.dwPdOffsOut.ToString();
            tb_pdout_sect_size1.Text = oSlaveInfo.dwPdSizeOut.ToString();
            tb_pdout_sect_offset2.Text = oSlaveInfo.dwPdOffsOut2.ToString();
            tb_pdout_sect_size2.Text = oSlaveInfo.dwPdSizeOut2.ToString();

            // The check boxes are untagged first, so clearing them does not touch the item list.
            cb_PDOut1.Tag = null;
            cb_PDOut2.Tag = null;
            cb_PDOut1.Checked = false;
            cb_PDOut2.Checked = false;
            m_arrPDItems.Clear();
            // A section of size 0 cannot be chosen.
            cb_PDOut1.Enabled = (0 != oSlaveInfo.dwPdSizeOut);
            cb_PDOut2.Enabled = (0 != oSlaveInfo.dwPdSizeOut2);
            // Tags are attached last, so later checks add these sections while the resets above
            // left m_arrPDItems untouched.
            cb_PDOut1.Tag = new PDItem(oSlaveInfo.dwPdOffsOut, oSlaveInfo.dwPdSizeOut, true);
            cb_PDOut2.Tag = new PDItem(oSlaveInfo.dwPdOffsOut2, oSlaveInfo.dwPdSizeOut2, true);
        }

        /// <summary>
        /// Refreshes the process-data page from a thread-pool thread: the whole input image as hex
        /// on one line, then one hex line per chosen output section. Text goes to the boxes through
        /// SetTextboxTextAsync.
        /// </summary>
        private void UpdateProcessDataFields()
        {
            byte[] arrbyData;
            StringBuilder oText;

            // Without an initialized master the pointers are zero and nothing is shown.
            if (!m_bMasterInitialized)
                return;

            // The whole input image, m_dwProcDataInSize bytes from offset 0.
            CMyApp.GetPdByte(m_pProcessDataIn, 0, (int)m_dwProcDataInSize, out arrbyData);
            oText = new StringBuilder();
            foreach (byte by in arrbyData)
            {
                oText.Append(by.ToString("X02") + " ");
            }
            SetTextboxTextAsync(tb_pd_display_input, oText.ToString());

            // Outputs show the sections picked on the slave page, or the whole image when none is.
            oText = new StringBuilder();
            // A copy is iterated, so check-box changes on the UI thread do not modify the list
            // during the loop.
            List<PDItem> arrItems = new List<PDItem>(m_arrPDItems);
            if (0 == arrItems.Count)
            {
                arrItems.Add(new PDItem(0, m_dwProcDataOutSize * 8, true));
            }
            foreach (PDItem oItem in arrItems)
            {
                // Bit values become bytes: offset 16 and size 12 read 2 bytes from byte 2; the
                // default whole-image item reads m_dwProcDataOutSize bytes from 0.
                CMyApp.GetPdByte(m_pProcessDataOut, oItem.Offset / 8, (int)((oItem.Size + 7) / 8), out arrbyData);
                foreach (byte by in arrbyData)
                {
                    oText.Append(by.ToString("X02") + " ");
                }
                oText.Append(Environment.NewLine);
            }
            SetTextboxTextAsync(tb_pd_display_output, oText.ToString());
        }

        /// <summary>
        /// Builds "(R)", "(W)", "(RW)" or "()" from the access bits: any read bit adds R, any write
        /// bit adds W.
        /// </summary>
        private string EntryDescAccessString(byte byObAccess)
        {
            string szAccess = "(";
            if (0 != (byObAccess & (byte)(ECoeObEntryAccess.R_PREOP | ECoeObEntryAccess.R_SAFEOP | ECoeObEntryAccess.R_OP)))
                szAccess += "R";
            if (0 != (byObAccess & (byte)(ECoeObEntryAccess.W_PREOP | ECoeObEntryAccess.W_SAFEOP | ECoeObEntryAccess.W_OP)))
                szAccess += "W";
            return szAccess + ")";
        }

        private void rb_Binary_CheckedChanged(object sender, EventArgs e)
        {
            // The file box shows a hex dump in binary view and plain text otherwise.
            if (rb_Binary.Checked)
            {
                // Plain text becomes bytes again through ASCII and is redrawn as a hex dump.
                byte[] arrbyData = Encoding.ASCII.GetBytes(tb_FoeFile.Text);
                WriteTextBoxInHexView(tb_FoeFile, arrbyData, (uint)arrbyData.Length);
            }
            else
            {
                // Going back to text, the hex bytes are decoded as ASCII; an empty box stays as it
                // is.
                byte[] arrbyData = ReadTextBoxInHexView(tb_FoeFile);
                if (null != arrbyData)
                    tb_FoeFile.Text = Encoding.ASCII.GetString(arrbyData);
            }
        }
        #endregion // Form updates

        #region Register access
        /// <summary>
        /// Clears the result box, which ReadSlaveRegister appends to, and posts the read to the UI
        /// thread with offset, size and timeout from the controls.
        /// </summary>
        private void btn_reg_read_Click(object sender, System.EventArgs e)
        {
            if ("" == tb_slave_slavefaddr.Text)
                return;	// empty textbox in unloaded dialog

            ushort wStationAddress = UInt16.Parse(tb_slave_slavefaddr.Text);
            tb_Reg_ReadData.Text = String.Empty;
            BeginInvoke(new ReadSlaveRegisterDelegate(ReadSlaveRegister),
                        wStationAddress, (ushort)nud_RegOffset.Value, (ushort)nud_Reg_Size.Value, (uint)nud_reg_timeout.Value);
        }

        /// <summary>
        /// Parses the write data into exactly the register size, zero-padded, and posts the write;
        /// invalid data shows its error in the result box and nothing is written.
        /// </summary>
        private void btn_reg_write_Click(object sender, System.EventArgs e)
        {
            if (("" == tb_slave_slavefaddr.Text)
                || ("" == tb_Reg_WriteData.Text))
                return;	// empty textbox in unloaded dialog

            ushort wStationAddress = UInt16.Parse(tb_slave_slavefaddr.Text);
            ushort wLen = (ushort)nud_Reg_Size.Value;
            String strErrMsg;
            byte[] arrbyData = GetTextboxTextAsHexByteArray(tb_Reg_WriteData, wLen, out strErrMsg);
            if (null != arrbyData)
            {
                tb_Reg_ReadData.Text = String.Empty;
                BeginInvoke(new WriteSlaveRegisterDelegate(WriteSlaveRegister),
                            wStationAddress, (ushort)nud_RegOffset.Value, arrbyData, wLen, (uint)nud_reg_timeout.Value);
            }
            else
                tb_Reg_ReadData.Text = strErrMsg;
        }
        #endregion // Register access
    }
}
