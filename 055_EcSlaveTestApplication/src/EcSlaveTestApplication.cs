using EcSlaveTestApplication_Tools;
using System.Collections.Generic;
using System.Windows.Forms;

namespace EcSlaveTestApplication
{
    public partial class EcSlaveTestApplication : Form
    {
        /// <summary>
        /// This field and the two lists below have no initializer, so each is null until assigned.
        /// Any access before that throws NullReferenceException.
        /// </summary>
        private string[] m_arrCmdLine;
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
        /// <summary>
        /// Controls may only be changed from the thread that created them, so log text produced on
        /// another thread has to go through Invoke or BeginInvoke. MaxLength limits typing only,
        /// not AppendText, so the log keeps growing in memory for as long as the form is open.
        /// </summary>
        private TextBox tb_LogOutput;
        private ToolStripMenuItem tsm_help;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem ms_unknown;
        /// <summary>
        /// FileName keeps its previous value when the user cancels, so it is meaningful only after
        /// ShowDialog returns DialogResult.OK.
        /// </summary>
        private OpenFileDialog dlgOpenEniFile;
        private TreeView tv_Topology;
        /// <summary>
        /// Images in an ImageList are chosen by position. Inserting or reordering images changes
        /// which icon every stored index shows.
        /// </summary>
        private ImageList ilStateImages;
        private SplitContainer sc_VertTop;
        /// <summary>
        /// This is the Windows Forms timer, so Tick runs on the UI thread and may touch controls
        /// directly, but a slow bus call inside it freezes the window for that long. Ticks never
        /// overlap: while a handler runs, further ticks are merged rather than queued. A handler
        /// slower than the interval therefore lowers the real refresh rate instead of piling up.
        /// Interval is in milliseconds and must be greater than zero.
        /// </summary>
        private Timer tim_procData;
        private ToolStripStatusLabel tssl_NotAllDevOp;
        private ToolStripStatusLabel tssl_FrameLoss;
        private ToolStripStatusLabel tssl_CycWkcError;
        /// <summary>
        /// A BindingSource over a plain List&lt;T&gt; is not told when items are added, removed or
        /// changed. Bound controls keep showing the old rows until ResetBindings is called or the
        /// DataSource is set again.
        /// </summary>
        private BindingSource notCntrItemBindingSource;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private OpenFileDialog dlgOpenFoeFile;
        /// <summary>
        /// Indexes into this list also refer to image positions, so its order has to stay fixed.
        /// </summary>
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
        /// <summary>
        /// Setting Value from code outside Minimum..Maximum throws ArgumentOutOfRangeException,
        /// while typed input is clamped to that range. Value is a decimal, so timeouts and sizes
        /// read from these boxes need a cast to an integer type.
        /// </summary>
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
        /// <summary>
        /// CheckedChanged also fires when Checked is set from code. Its handler therefore runs for
        /// program changes as well as user clicks.
        /// </summary>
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
        /// <summary>
        /// Each added node repaints the tree. BeginUpdate and EndUpdate around a bulk fill limit
        /// this to one repaint.
        /// </summary>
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
        /// <summary>
        /// Radio buttons exclude each other only among siblings in one parent container. A choice
        /// that must be exclusive needs its buttons in the same panel and apart from any other
        /// radio group.
        /// </summary>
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
        /// <summary>
        /// SelectedIndex is -1 and SelectedItem is null while nothing is chosen, so reads from this
        /// box have to handle that case.
        /// </summary>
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
        /// <summary>
        /// A port lies in 0 to 65535, while NumericUpDown defaults to a range of 0 to 100, so
        /// Minimum and Maximum have to cover the full range. Value is a decimal and needs a cast
        /// before use as a port number.
        /// </summary>
        private NumericUpDown nup_RemotePort;
        private Label lbl_RemotePort;
        private TabPage tp_ConfStatAlias;
        /// <summary>
        /// Text typed into a cell reaches the cell Value only when the edit is committed, by
        /// leaving the cell or calling EndEdit. Reading the grid while a cell is still being edited
        /// returns the old value.
        /// </summary>
        private DataGridView dgv_StationAlias;
        private Button csa_RefreshButton;
        private Button csa_WriteButton;
        private DataGridViewTextBoxColumn name;
        private DataGridViewTextBoxColumn ec_address;
        private DataGridViewTextBoxColumn csa_address;
        /// <summary>
        /// An unbound check box cell holds null until it is set, so reading it needs a null check
        /// before treating it as a bool. A click changes the cell value only when the cell leaves
        /// edit mode, so code that must react to the tick at once has to commit the edit first.
        /// </summary>
        private DataGridViewCheckBoxColumn WriteToSlave;
        /// <summary>
        /// Clicks on button cells raise the grid's CellContentClick event, not an event on the
        /// column. The handler has to compare the column and row index before acting, since the
        /// event fires for every cell with content.
        /// </summary>
        private DataGridViewButtonColumn ManualMode;
    }
}
