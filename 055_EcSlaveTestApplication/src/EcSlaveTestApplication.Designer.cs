namespace EcSlaveTestApplication
{
    partial class EcSlaveTestApplication
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ms_mainMenu = new System.Windows.Forms.MenuStrip();
            this.tsm_file = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsm_help = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ss_status = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.tss_MasterState = new System.Windows.Forms.ToolStripDropDownButton();
            this.set_ms_init = new System.Windows.Forms.ToolStripMenuItem();
            this.set_ms_preop = new System.Windows.Forms.ToolStripMenuItem();
            this.set_ms_safeOp = new System.Windows.Forms.ToolStripMenuItem();
            this.set_ms_operational = new System.Windows.Forms.ToolStripMenuItem();
            this.ms_unknown = new System.Windows.Forms.ToolStripMenuItem();
            this.tssl_NotAllDevOp = new System.Windows.Forms.ToolStripStatusLabel();
            this.tssl_FrameLoss = new System.Windows.Forms.ToolStripStatusLabel();
            this.tssl_CycWkcError = new System.Windows.Forms.ToolStripStatusLabel();
            this.sc_mainview = new System.Windows.Forms.SplitContainer();
            this.sc_VertTop = new System.Windows.Forms.SplitContainer();
            this.tv_Topology = new System.Windows.Forms.TreeView();
            this.tb_LogOutput = new System.Windows.Forms.TextBox();
            this.tc_navigation = new System.Windows.Forms.TabControl();
            this.tp_Master = new System.Windows.Forms.TabPage();
            this.tp_Slave = new System.Windows.Forms.TabPage();
            this.tp_ProcData = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lbl_RemoteIPAddress = new System.Windows.Forms.Label();
            this.tb_RemoteIPAddress = new System.Windows.Forms.TextBox();
            this.lbl_RemotePort = new System.Windows.Forms.Label();
            this.nup_RemotePort = new System.Windows.Forms.NumericUpDown();
            this.btn_InitializeMaster = new System.Windows.Forms.Button();
            this.btn_DeInitializeMaster = new System.Windows.Forms.Button();
            this.gb_Bustopology = new System.Windows.Forms.GroupBox();
            this.label8 = new System.Windows.Forms.Label();
            this.tb_bt_ConnectedSlaves = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.tb_bt_ConfiguredSlaves = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.tb_bt_ScanResult = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.nud_ScanBusTimeout = new System.Windows.Forms.NumericUpDown();
            this.btn_PerformScanBus = new System.Windows.Forms.Button();
            this.gb_MasterState = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.tb_CurMasterState = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.tb_ReqMasterState = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.nud_StateChangeTimeout = new System.Windows.Forms.NumericUpDown();
            this.btn_MS_Init = new System.Windows.Forms.Button();
            this.btn_MS_Preop = new System.Windows.Forms.Button();
            this.btn_MS_SafeOp = new System.Windows.Forms.Button();
            this.btn_MS_Op = new System.Windows.Forms.Button();
            this.l_Slv_SlaveAddr = new System.Windows.Forms.Label();
            this.tb_slave_slavefaddr = new System.Windows.Forms.TextBox();
            this.gb_SlaveStateCtrl = new System.Windows.Forms.GroupBox();
            this.label20 = new System.Windows.Forms.Label();
            this.tb_SS_CurState = new System.Windows.Forms.TextBox();
            this.label21 = new System.Windows.Forms.Label();
            this.tb_SS_ReqState = new System.Windows.Forms.TextBox();
            this.label200 = new System.Windows.Forms.Label();
            this.tb_SS_Status = new System.Windows.Forms.TextBox();
            this.label19 = new System.Windows.Forms.Label();
            this.nud_SS_StateChangeTimeout = new System.Windows.Forms.NumericUpDown();
            this.btn_SS_Init = new System.Windows.Forms.Button();
            this.btn_SS_Preop = new System.Windows.Forms.Button();
            this.btn_SS_SafeOp = new System.Windows.Forms.Button();
            this.btn_SS_OP = new System.Windows.Forms.Button();
            this.btn_SS_BootStrap = new System.Windows.Forms.Button();
            this.gb_SlaveRegister = new System.Windows.Forms.GroupBox();
            this.label59 = new System.Windows.Forms.Label();
            this.nud_RegOffset = new System.Windows.Forms.NumericUpDown();
            this.label54 = new System.Windows.Forms.Label();
            this.nud_Reg_Size = new System.Windows.Forms.NumericUpDown();
            this.label55 = new System.Windows.Forms.Label();
            this.nud_reg_timeout = new System.Windows.Forms.NumericUpDown();
            this.tb_Reg_WriteData = new System.Windows.Forms.TextBox();
            this.btn_reg_write = new System.Windows.Forms.Button();
            this.tb_Reg_ReadData = new System.Windows.Forms.TextBox();
            this.btn_reg_read = new System.Windows.Forms.Button();
            this.gb_SlaveInformation = new System.Windows.Forms.GroupBox();
            this.label22 = new System.Windows.Forms.Label();
            this.tb_si_vendorid = new System.Windows.Forms.TextBox();
            this.label23 = new System.Windows.Forms.Label();
            this.tb_si_productcode = new System.Windows.Forms.TextBox();
            this.label24 = new System.Windows.Forms.Label();
            this.tb_si_revision = new System.Windows.Forms.TextBox();
            this.label25 = new System.Windows.Forms.Label();
            this.tb_si_serial = new System.Windows.Forms.TextBox();
            this.label26 = new System.Windows.Forms.Label();
            this.tb_si_devicename = new System.Windows.Forms.TextBox();
            this.label27 = new System.Windows.Forms.Label();
            this.tb_si_PhysAddress = new System.Windows.Forms.TextBox();
            this.label28 = new System.Windows.Forms.Label();
            this.tb_si_AliasAddress = new System.Windows.Forms.TextBox();
            this.label29 = new System.Windows.Forms.Label();
            this.tb_si_CfgPhysAddress = new System.Windows.Forms.TextBox();
            this.label88 = new System.Windows.Forms.Label();
            this.tb_si_SystemTimeDiff = new System.Windows.Forms.TextBox();
            this.gb_si_mailbox = new System.Windows.Forms.GroupBox();
            this.label30 = new System.Windows.Forms.Label();
            this.tb_si_MBXOut1Size = new System.Windows.Forms.TextBox();
            this.tb_si_MBXIn1Size = new System.Windows.Forms.TextBox();
            this.label32 = new System.Windows.Forms.Label();
            this.tb_si_MBXOut2Size = new System.Windows.Forms.TextBox();
            this.tb_si_MBXIn2Size = new System.Windows.Forms.TextBox();
            this.gb_ProcessData = new System.Windows.Forms.GroupBox();
            this.label38 = new System.Windows.Forms.Label();
            this.tb_pdin_sect_offset1 = new System.Windows.Forms.TextBox();
            this.tb_pdin_sect_size1 = new System.Windows.Forms.TextBox();
            this.tb_pdin_sect_offset2 = new System.Windows.Forms.TextBox();
            this.tb_pdin_sect_size2 = new System.Windows.Forms.TextBox();
            this.label35 = new System.Windows.Forms.Label();
            this.tb_pdout_sect_offset1 = new System.Windows.Forms.TextBox();
            this.tb_pdout_sect_size1 = new System.Windows.Forms.TextBox();
            this.tb_pdout_sect_offset2 = new System.Windows.Forms.TextBox();
            this.tb_pdout_sect_size2 = new System.Windows.Forms.TextBox();
            this.cb_PDOut1 = new System.Windows.Forms.CheckBox();
            this.cb_PDOut2 = new System.Windows.Forms.CheckBox();
            this.gb_si_DC = new System.Windows.Forms.GroupBox();
            this.cb_si_DC32 = new System.Windows.Forms.CheckBox();
            this.cb_si_DC64 = new System.Windows.Forms.CheckBox();
            this.gb_si_HotConnect = new System.Windows.Forms.GroupBox();
            this.cb_si_Optional = new System.Windows.Forms.CheckBox();
            this.cb_si_Present = new System.Windows.Forms.CheckBox();
            this.gb_PD_Control = new System.Windows.Forms.GroupBox();
            this.btn_pd_Refresh = new System.Windows.Forms.Button();
            this.cb_pd_AutoRefresh = new System.Windows.Forms.CheckBox();
            this.label12 = new System.Windows.Forms.Label();
            this.nud_pd_RefreshRate = new System.Windows.Forms.NumericUpDown();
            this.gb_PD_Input = new System.Windows.Forms.GroupBox();
            this.tb_pd_display_input = new System.Windows.Forms.TextBox();
            this.gb_pd_Output = new System.Windows.Forms.GroupBox();
            this.tb_pd_display_output = new System.Windows.Forms.TextBox();
            this.tp_coe = new System.Windows.Forms.TabPage();
            this.l_coe_faddr = new System.Windows.Forms.Label();
            this.tb_coe_slavefaddr = new System.Windows.Forms.TextBox();
            this.gb_CoE_DeviceName = new System.Windows.Forms.GroupBox();
            this.btn_UploadDeviceName = new System.Windows.Forms.Button();
            this.tb_dn_DeviceName = new System.Windows.Forms.TextBox();
            this.gb_CoE_DeviceInformation = new System.Windows.Forms.GroupBox();
            this.btn_UploadDeviceIdent = new System.Windows.Forms.Button();
            this.cb_CoE_DeviceCompleteAccess = new System.Windows.Forms.CheckBox();
            this.label14 = new System.Windows.Forms.Label();
            this.tb_di_VendorId = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.tb_di_ProductCode = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.tb_di_Revision = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.tb_di_Serial = new System.Windows.Forms.TextBox();
            this.gb_coe_operations = new System.Windows.Forms.GroupBox();
            this.label40 = new System.Windows.Forms.Label();
            this.nud_CoE_Index = new System.Windows.Forms.NumericUpDown();
            this.label41 = new System.Windows.Forms.Label();
            this.nud_CoE_SubIndex = new System.Windows.Forms.NumericUpDown();
            this.label34 = new System.Windows.Forms.Label();
            this.nud_CoE_Size = new System.Windows.Forms.NumericUpDown();
            this.label18 = new System.Windows.Forms.Label();
            this.nud_coe_mailboxtimeout = new System.Windows.Forms.NumericUpDown();
            this.cb_coe_CompleteAccess = new System.Windows.Forms.CheckBox();
            this.tb_CoE_WriteData = new System.Windows.Forms.TextBox();
            this.btn_coe_sdodownload = new System.Windows.Forms.Button();
            this.tb_CoE_ReadData = new System.Windows.Forms.TextBox();
            this.btn_coe_sdoupload = new System.Windows.Forms.Button();
            this.btn_ReadObjectDictionary = new System.Windows.Forms.Button();
            this.tv_coe_dictionary = new System.Windows.Forms.TreeView();
            this.tp_foe = new System.Windows.Forms.TabPage();
            this.l_foe_faddr = new System.Windows.Forms.Label();
            this.tb_foe_slavefaddr = new System.Windows.Forms.TextBox();
            this.gb_foe_operations = new System.Windows.Forms.GroupBox();
            this.label48 = new System.Windows.Forms.Label();
            this.tb_FoeMasterFile = new System.Windows.Forms.TextBox();
            this.btn_SelectFoeFile = new System.Windows.Forms.Button();
            this.label49 = new System.Windows.Forms.Label();
            this.tb_FoeSlaveFile = new System.Windows.Forms.TextBox();
            this.label50 = new System.Windows.Forms.Label();
            this.tb_FoePassword = new System.Windows.Forms.TextBox();
            this.label51 = new System.Windows.Forms.Label();
            this.nud_FoE_Size = new System.Windows.Forms.NumericUpDown();
            this.label52 = new System.Windows.Forms.Label();
            this.nud_foe_mailboxtimeout = new System.Windows.Forms.NumericUpDown();
            this.btn_foe_filedownload = new System.Windows.Forms.Button();
            this.btn_foe_fileupload = new System.Windows.Forms.Button();
            this.tb_FoeResult = new System.Windows.Forms.TextBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.rb_String = new System.Windows.Forms.RadioButton();
            this.rb_Binary = new System.Windows.Forms.RadioButton();
            this.tb_FoeFile = new System.Windows.Forms.TextBox();
            this.ilStateImages = new System.Windows.Forms.ImageList(this.components);
            this.tim_procData = new System.Windows.Forms.Timer(this.components);
            this.notCntrItemBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dlgSaveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.dlgOpenFoeFile = new System.Windows.Forms.OpenFileDialog();
            this.ms_mainMenu.SuspendLayout();
            this.ss_status.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sc_mainview)).BeginInit();
            this.sc_mainview.Panel1.SuspendLayout();
            this.sc_mainview.Panel2.SuspendLayout();
            this.sc_mainview.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sc_VertTop)).BeginInit();
            this.sc_VertTop.Panel1.SuspendLayout();
            this.sc_VertTop.Panel2.SuspendLayout();
            this.sc_VertTop.SuspendLayout();
            this.tc_navigation.SuspendLayout();
            this.tp_Master.SuspendLayout();
            this.tp_Slave.SuspendLayout();
            this.tp_ProcData.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.gb_Bustopology.SuspendLayout();
            this.gb_MasterState.SuspendLayout();
            this.gb_SlaveStateCtrl.SuspendLayout();
            this.gb_SlaveRegister.SuspendLayout();
            this.gb_SlaveInformation.SuspendLayout();
            this.gb_si_mailbox.SuspendLayout();
            this.gb_ProcessData.SuspendLayout();
            this.gb_si_DC.SuspendLayout();
            this.gb_si_HotConnect.SuspendLayout();
            this.gb_PD_Control.SuspendLayout();
            this.gb_PD_Input.SuspendLayout();
            this.gb_pd_Output.SuspendLayout();
            this.tp_coe.SuspendLayout();
            this.gb_CoE_DeviceName.SuspendLayout();
            this.gb_CoE_DeviceInformation.SuspendLayout();
            this.gb_coe_operations.SuspendLayout();
            this.tp_foe.SuspendLayout();
            this.gb_foe_operations.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nup_RemotePort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_ScanBusTimeout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_StateChangeTimeout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_SS_StateChangeTimeout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_RegOffset)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_Reg_Size)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_reg_timeout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_pd_RefreshRate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_CoE_Index)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_CoE_SubIndex)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_CoE_Size)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_coe_mailboxtimeout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_FoE_Size)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_foe_mailboxtimeout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.notCntrItemBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // ms_mainMenu
            // 
            this.ms_mainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsm_file,
            this.tsm_help});
            this.ms_mainMenu.Location = new System.Drawing.Point(0, 0);
            this.ms_mainMenu.Size = new System.Drawing.Size(1000, 24);
            this.ms_mainMenu.Name = "ms_mainMenu";
            // 
            // tsm_file
            // 
            this.tsm_file.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveToolStripMenuItem,
            this.copyToolStripMenuItem,
            this.clearToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.tsm_file.Text = "&File";
            this.tsm_file.Name = "tsm_file";
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Text = "&Save log...";
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Text = "&Copy log";
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // clearToolStripMenuItem
            // 
            this.clearToolStripMenuItem.Text = "C&lear log";
            this.clearToolStripMenuItem.Name = "clearToolStripMenuItem";
            this.clearToolStripMenuItem.Click += new System.EventHandler(this.clearToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // tsm_help
            // 
            this.tsm_help.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem});
            this.tsm_help.Text = "&Help";
            this.tsm_help.Name = "tsm_help";
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Text = "&About...";
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // ss_status
            // 
            this.ss_status.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.tss_MasterState,
            this.tssl_NotAllDevOp,
            this.tssl_FrameLoss,
            this.tssl_CycWkcError});
            this.ss_status.Name = "ss_status";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Text = "Master state:";
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            // 
            // tss_MasterState
            // 
            this.tss_MasterState.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.set_ms_init,
            this.set_ms_preop,
            this.set_ms_safeOp,
            this.set_ms_operational});
            this.tss_MasterState.Text = "Unknown";
            this.tss_MasterState.Name = "tss_MasterState";
            this.tss_MasterState.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.tss_MasterState_DropDownItemClicked);
            // 
            // set_ms_init
            // 
            this.set_ms_init.Text = "INIT";
            this.set_ms_init.Name = "set_ms_init";
            // 
            // set_ms_preop
            // 
            this.set_ms_preop.Text = "PREOP";
            this.set_ms_preop.Name = "set_ms_preop";
            // 
            // set_ms_safeOp
            // 
            this.set_ms_safeOp.Text = "SAFEOP";
            this.set_ms_safeOp.Name = "set_ms_safeOp";
            // 
            // set_ms_operational
            // 
            this.set_ms_operational.Text = "OP";
            this.set_ms_operational.Name = "set_ms_operational";
            // 
            // ms_unknown
            // 
            this.ms_unknown.Text = "Unknown";
            this.ms_unknown.Name = "ms_unknown";
            // 
            // tssl_NotAllDevOp
            // 
            this.tssl_NotAllDevOp.Name = "tssl_NotAllDevOp";
            // 
            // tssl_FrameLoss
            // 
            this.tssl_FrameLoss.Name = "tssl_FrameLoss";
            // 
            // tssl_CycWkcError
            // 
            this.tssl_CycWkcError.Name = "tssl_CycWkcError";
            // 
            // sc_mainview
            // 
            this.sc_mainview.Panel1.Controls.Add(this.sc_VertTop);
            this.sc_mainview.Panel2.Controls.Add(this.tb_LogOutput);
            this.sc_mainview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sc_mainview.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.sc_mainview.Size = new System.Drawing.Size(1000, 660);
            this.sc_mainview.SplitterDistance = 500;
            this.sc_mainview.Name = "sc_mainview";
            // 
            // sc_VertTop
            // 
            this.sc_VertTop.Panel1.Controls.Add(this.tv_Topology);
            this.sc_VertTop.Panel2.Controls.Add(this.tc_navigation);
            this.sc_VertTop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sc_VertTop.Size = new System.Drawing.Size(1000, 500);
            this.sc_VertTop.SplitterDistance = 250;
            this.sc_VertTop.Name = "sc_VertTop";
            // 
            // tv_Topology
            // 
            this.tv_Topology.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tv_Topology.HideSelection = false;
            this.tv_Topology.ImageList = this.ilStateImages;
            this.tv_Topology.Name = "tv_Topology";
            this.tv_Topology.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tv_Topology_AfterSelect);
            // 
            // tb_LogOutput
            // 
            this.tb_LogOutput.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tb_LogOutput.Multiline = true;
            this.tb_LogOutput.ReadOnly = true;
            this.tb_LogOutput.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.tb_LogOutput.Name = "tb_LogOutput";
            // 
            // tc_navigation
            // 
            this.tc_navigation.Controls.Add(this.tp_Master);
            this.tc_navigation.Controls.Add(this.tp_Slave);
            this.tc_navigation.Controls.Add(this.tp_ProcData);
            this.tc_navigation.Controls.Add(this.tp_coe);
            this.tc_navigation.Controls.Add(this.tp_foe);
            this.tc_navigation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tc_navigation.Name = "tc_navigation";
            this.tc_navigation.SelectedIndexChanged += new System.EventHandler(this.tc_navigation_SelectedIndexChanged);
            // 
            // tp_Master
            // 
            this.tp_Master.Controls.Add(this.groupBox1);
            this.tp_Master.Controls.Add(this.gb_Bustopology);
            this.tp_Master.Controls.Add(this.gb_MasterState);
            this.tp_Master.Text = "Master";
            this.tp_Master.Name = "tp_Master";
            // 
            // tp_Slave
            // 
            this.tp_Slave.Controls.Add(this.l_Slv_SlaveAddr);
            this.tp_Slave.Controls.Add(this.tb_slave_slavefaddr);
            this.tp_Slave.Controls.Add(this.gb_SlaveStateCtrl);
            this.tp_Slave.Controls.Add(this.gb_SlaveRegister);
            this.tp_Slave.Controls.Add(this.gb_SlaveInformation);
            this.tp_Slave.Text = "Slave";
            this.tp_Slave.Name = "tp_Slave";
            // 
            // tp_ProcData
            // 
            this.tp_ProcData.Controls.Add(this.gb_PD_Control);
            this.tp_ProcData.Controls.Add(this.gb_PD_Input);
            this.tp_ProcData.Controls.Add(this.gb_pd_Output);
            this.tp_ProcData.Text = "Process Data";
            this.tp_ProcData.Name = "tp_ProcData";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lbl_RemoteIPAddress);
            this.groupBox1.Controls.Add(this.tb_RemoteIPAddress);
            this.groupBox1.Controls.Add(this.lbl_RemotePort);
            this.groupBox1.Controls.Add(this.nup_RemotePort);
            this.groupBox1.Controls.Add(this.btn_InitializeMaster);
            this.groupBox1.Controls.Add(this.btn_DeInitializeMaster);
            this.groupBox1.Location = new System.Drawing.Point(6, 6);
            this.groupBox1.Size = new System.Drawing.Size(700, 56);
            this.groupBox1.Text = "Remote master";
            this.groupBox1.Name = "groupBox1";
            // 
            // lbl_RemoteIPAddress
            // 
            this.lbl_RemoteIPAddress.AutoSize = true;
            this.lbl_RemoteIPAddress.Location = new System.Drawing.Point(10, 25);
            this.lbl_RemoteIPAddress.Text = "IP address";
            this.lbl_RemoteIPAddress.Name = "lbl_RemoteIPAddress";
            // 
            // tb_RemoteIPAddress
            // 
            this.tb_RemoteIPAddress.Location = new System.Drawing.Point(80, 22);
            this.tb_RemoteIPAddress.Size = new System.Drawing.Size(110, 20);
            this.tb_RemoteIPAddress.Name = "tb_RemoteIPAddress";
            // 
            // lbl_RemotePort
            // 
            this.lbl_RemotePort.AutoSize = true;
            this.lbl_RemotePort.Location = new System.Drawing.Point(200, 25);
            this.lbl_RemotePort.Text = "Port";
            this.lbl_RemotePort.Name = "lbl_RemotePort";
            // 
            // nup_RemotePort
            // 
            this.nup_RemotePort.Location = new System.Drawing.Point(240, 22);
            this.nup_RemotePort.Size = new System.Drawing.Size(80, 20);
            this.nup_RemotePort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.nup_RemotePort.Value = new decimal(new int[] { 6000, 0, 0, 0 });
            this.nup_RemotePort.Name = "nup_RemotePort";
            // 
            // btn_InitializeMaster
            // 
            this.btn_InitializeMaster.Location = new System.Drawing.Point(340, 20);
            this.btn_InitializeMaster.Size = new System.Drawing.Size(90, 23);
            this.btn_InitializeMaster.Text = "Connect";
            this.btn_InitializeMaster.Name = "btn_InitializeMaster";
            this.btn_InitializeMaster.Click += new System.EventHandler(this.btn_InitializeMaster_Click);
            // 
            // btn_DeInitializeMaster
            // 
            this.btn_DeInitializeMaster.Location = new System.Drawing.Point(440, 20);
            this.btn_DeInitializeMaster.Size = new System.Drawing.Size(90, 23);
            this.btn_DeInitializeMaster.Text = "Disconnect";
            this.btn_DeInitializeMaster.Enabled = false;
            this.btn_DeInitializeMaster.Name = "btn_DeInitializeMaster";
            this.btn_DeInitializeMaster.Click += new System.EventHandler(this.btn_DeInitializeMaster_Click);
            // 
            // gb_Bustopology
            // 
            this.gb_Bustopology.Controls.Add(this.label8);
            this.gb_Bustopology.Controls.Add(this.tb_bt_ConnectedSlaves);
            this.gb_Bustopology.Controls.Add(this.label9);
            this.gb_Bustopology.Controls.Add(this.tb_bt_ConfiguredSlaves);
            this.gb_Bustopology.Controls.Add(this.label10);
            this.gb_Bustopology.Controls.Add(this.tb_bt_ScanResult);
            this.gb_Bustopology.Controls.Add(this.label11);
            this.gb_Bustopology.Controls.Add(this.nud_ScanBusTimeout);
            this.gb_Bustopology.Controls.Add(this.btn_PerformScanBus);
            this.gb_Bustopology.Location = new System.Drawing.Point(6, 68);
            this.gb_Bustopology.Size = new System.Drawing.Size(700, 80);
            this.gb_Bustopology.Text = "Bus topology";
            this.gb_Bustopology.Enabled = false;
            this.gb_Bustopology.Name = "gb_Bustopology";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(10, 25);
            this.label8.Text = "Connected slaves";
            this.label8.Name = "label8";
            // 
            // tb_bt_ConnectedSlaves
            // 
            this.tb_bt_ConnectedSlaves.Location = new System.Drawing.Point(110, 22);
            this.tb_bt_ConnectedSlaves.Size = new System.Drawing.Size(60, 20);
            this.tb_bt_ConnectedSlaves.ReadOnly = true;
            this.tb_bt_ConnectedSlaves.Name = "tb_bt_ConnectedSlaves";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(180, 25);
            this.label9.Text = "Configured slaves";
            this.label9.Name = "label9";
            // 
            // tb_bt_ConfiguredSlaves
            // 
            this.tb_bt_ConfiguredSlaves.Location = new System.Drawing.Point(280, 22);
            this.tb_bt_ConfiguredSlaves.Size = new System.Drawing.Size(60, 20);
            this.tb_bt_ConfiguredSlaves.ReadOnly = true;
            this.tb_bt_ConfiguredSlaves.Name = "tb_bt_ConfiguredSlaves";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(350, 25);
            this.label10.Text = "Scan result";
            this.label10.Name = "label10";
            // 
            // tb_bt_ScanResult
            // 
            this.tb_bt_ScanResult.Location = new System.Drawing.Point(420, 22);
            this.tb_bt_ScanResult.Size = new System.Drawing.Size(160, 20);
            this.tb_bt_ScanResult.ReadOnly = true;
            this.tb_bt_ScanResult.Name = "tb_bt_ScanResult";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(10, 53);
            this.label11.Text = "Timeout [ms]";
            this.label11.Name = "label11";
            // 
            // nud_ScanBusTimeout
            // 
            this.nud_ScanBusTimeout.Location = new System.Drawing.Point(110, 50);
            this.nud_ScanBusTimeout.Size = new System.Drawing.Size(80, 20);
            this.nud_ScanBusTimeout.Maximum = new decimal(new int[] { 60000, 0, 0, 0 });
            this.nud_ScanBusTimeout.Value = new decimal(new int[] { 5000, 0, 0, 0 });
            this.nud_ScanBusTimeout.Name = "nud_ScanBusTimeout";
            // 
            // btn_PerformScanBus
            // 
            this.btn_PerformScanBus.Location = new System.Drawing.Point(200, 48);
            this.btn_PerformScanBus.Size = new System.Drawing.Size(90, 23);
            this.btn_PerformScanBus.Text = "Scan bus";
            this.btn_PerformScanBus.Name = "btn_PerformScanBus";
            this.btn_PerformScanBus.Click += new System.EventHandler(this.btn_PerformScanBus_Click);
            // 
            // gb_MasterState
            // 
            this.gb_MasterState.Controls.Add(this.label5);
            this.gb_MasterState.Controls.Add(this.tb_CurMasterState);
            this.gb_MasterState.Controls.Add(this.label6);
            this.gb_MasterState.Controls.Add(this.tb_ReqMasterState);
            this.gb_MasterState.Controls.Add(this.label7);
            this.gb_MasterState.Controls.Add(this.nud_StateChangeTimeout);
            this.gb_MasterState.Controls.Add(this.btn_MS_Init);
            this.gb_MasterState.Controls.Add(this.btn_MS_Preop);
            this.gb_MasterState.Controls.Add(this.btn_MS_SafeOp);
            this.gb_MasterState.Controls.Add(this.btn_MS_Op);
            this.gb_MasterState.Location = new System.Drawing.Point(6, 154);
            this.gb_MasterState.Size = new System.Drawing.Size(700, 80);
            this.gb_MasterState.Text = "Master state";
            this.gb_MasterState.Enabled = false;
            this.gb_MasterState.Name = "gb_MasterState";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(10, 25);
            this.label5.Text = "Current";
            this.label5.Name = "label5";
            // 
            // tb_CurMasterState
            // 
            this.tb_CurMasterState.Location = new System.Drawing.Point(80, 22);
            this.tb_CurMasterState.Size = new System.Drawing.Size(120, 20);
            this.tb_CurMasterState.ReadOnly = true;
            this.tb_CurMasterState.Name = "tb_CurMasterState";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(210, 25);
            this.label6.Text = "Requested";
            this.label6.Name = "label6";
            // 
            // tb_ReqMasterState
            // 
            this.tb_ReqMasterState.Location = new System.Drawing.Point(280, 22);
            this.tb_ReqMasterState.Size = new System.Drawing.Size(120, 20);
            this.tb_ReqMasterState.ReadOnly = true;
            this.tb_ReqMasterState.Name = "tb_ReqMasterState";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(410, 25);
            this.label7.Text = "Timeout [ms]";
            this.label7.Name = "label7";
            // 
            // nud_StateChangeTimeout
            // 
            this.nud_StateChangeTimeout.Location = new System.Drawing.Point(490, 22);
            this.nud_StateChangeTimeout.Size = new System.Drawing.Size(80, 20);
            this.nud_StateChangeTimeout.Maximum = new decimal(new int[] { 60000, 0, 0, 0 });
            this.nud_StateChangeTimeout.Value = new decimal(new int[] { 5000, 0, 0, 0 });
            this.nud_StateChangeTimeout.Name = "nud_StateChangeTimeout";
            // 
            // btn_MS_Init
            // 
            this.btn_MS_Init.Location = new System.Drawing.Point(10, 48);
            this.btn_MS_Init.Size = new System.Drawing.Size(90, 23);
            this.btn_MS_Init.Text = "INIT";
            this.btn_MS_Init.Name = "btn_MS_Init";
            this.btn_MS_Init.Click += new System.EventHandler(this.btn_MS_StateChange_Click);
            // 
            // btn_MS_Preop
            // 
            this.btn_MS_Preop.Location = new System.Drawing.Point(106, 48);
            this.btn_MS_Preop.Size = new System.Drawing.Size(90, 23);
            this.btn_MS_Preop.Text = "PREOP";
            this.btn_MS_Preop.Name = "btn_MS_Preop";
            this.btn_MS_Preop.Click += new System.EventHandler(this.btn_MS_StateChange_Click);
            // 
            // btn_MS_SafeOp
            // 
            this.btn_MS_SafeOp.Location = new System.Drawing.Point(202, 48);
            this.btn_MS_SafeOp.Size = new System.Drawing.Size(90, 23);
            this.btn_MS_SafeOp.Text = "SAFEOP";
            this.btn_MS_SafeOp.Name = "btn_MS_SafeOp";
            this.btn_MS_SafeOp.Click += new System.EventHandler(this.btn_MS_StateChange_Click);
            // 
            // btn_MS_Op
            // 
            this.btn_MS_Op.Location = new System.Drawing.Point(298, 48);
            this.btn_MS_Op.Size = new System.Drawing.Size(90, 23);
            this.btn_MS_Op.Text = "OP";
            this.btn_MS_Op.Name = "btn_MS_Op";
            this.btn_MS_Op.Click += new System.EventHandler(this.btn_MS_StateChange_Click);
            // 
            // l_Slv_SlaveAddr
            // 
            this.l_Slv_SlaveAddr.AutoSize = true;
            this.l_Slv_SlaveAddr.Location = new System.Drawing.Point(6, 9);
            this.l_Slv_SlaveAddr.Text = "Station address";
            this.l_Slv_SlaveAddr.Name = "l_Slv_SlaveAddr";
            // 
            // tb_slave_slavefaddr
            // 
            this.tb_slave_slavefaddr.Location = new System.Drawing.Point(100, 6);
            this.tb_slave_slavefaddr.Size = new System.Drawing.Size(80, 20);
            this.tb_slave_slavefaddr.Name = "tb_slave_slavefaddr";
            this.tb_slave_slavefaddr.TextChanged += new System.EventHandler(this.tb_slave_slavefaddr_TextChanged);
            // 
            // gb_SlaveStateCtrl
            // 
            this.gb_SlaveStateCtrl.Controls.Add(this.label20);
            this.gb_SlaveStateCtrl.Controls.Add(this.tb_SS_CurState);
            this.gb_SlaveStateCtrl.Controls.Add(this.label21);
            this.gb_SlaveStateCtrl.Controls.Add(this.tb_SS_ReqState);
            this.gb_SlaveStateCtrl.Controls.Add(this.label200);
            this.gb_SlaveStateCtrl.Controls.Add(this.tb_SS_Status);
            this.gb_SlaveStateCtrl.Controls.Add(this.label19);
            this.gb_SlaveStateCtrl.Controls.Add(this.nud_SS_StateChangeTimeout);
            this.gb_SlaveStateCtrl.Controls.Add(this.btn_SS_Init);
            this.gb_SlaveStateCtrl.Controls.Add(this.btn_SS_Preop);
            this.gb_SlaveStateCtrl.Controls.Add(this.btn_SS_SafeOp);
            this.gb_SlaveStateCtrl.Controls.Add(this.btn_SS_OP);
            this.gb_SlaveStateCtrl.Controls.Add(this.btn_SS_BootStrap);
            this.gb_SlaveStateCtrl.Location = new System.Drawing.Point(6, 32);
            this.gb_SlaveStateCtrl.Size = new System.Drawing.Size(700, 80);
            this.gb_SlaveStateCtrl.Text = "Slave state";
            this.gb_SlaveStateCtrl.Enabled = false;
            this.gb_SlaveStateCtrl.Name = "gb_SlaveStateCtrl";
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(10, 25);
            this.label20.Text = "Current";
            this.label20.Name = "label20";
            // 
            // tb_SS_CurState
            // 
            this.tb_SS_CurState.Location = new System.Drawing.Point(70, 22);
            this.tb_SS_CurState.Size = new System.Drawing.Size(100, 20);
            this.tb_SS_CurState.ReadOnly = true;
            this.tb_SS_CurState.Name = "tb_SS_CurState";
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(180, 25);
            this.label21.Text = "Requested";
            this.label21.Name = "label21";
            // 
            // tb_SS_ReqState
            // 
            this.tb_SS_ReqState.Location = new System.Drawing.Point(250, 22);
            this.tb_SS_ReqState.Size = new System.Drawing.Size(100, 20);
            this.tb_SS_ReqState.ReadOnly = true;
            this.tb_SS_ReqState.Name = "tb_SS_ReqState";
            // 
            // label200
            // 
            this.label200.AutoSize = true;
            this.label200.Location = new System.Drawing.Point(360, 25);
            this.label200.Text = "AL status";
            this.label200.Name = "label200";
            // 
            // tb_SS_Status
            // 
            this.tb_SS_Status.Location = new System.Drawing.Point(420, 22);
            this.tb_SS_Status.Size = new System.Drawing.Size(160, 20);
            this.tb_SS_Status.ReadOnly = true;
            this.tb_SS_Status.Name = "tb_SS_Status";
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(490, 53);
            this.label19.Text = "Timeout [ms]";
            this.label19.Name = "label19";
            // 
            // nud_SS_StateChangeTimeout
            // 
            this.nud_SS_StateChangeTimeout.Location = new System.Drawing.Point(580, 50);
            this.nud_SS_StateChangeTimeout.Size = new System.Drawing.Size(80, 20);
            this.nud_SS_StateChangeTimeout.Maximum = new decimal(new int[] { 60000, 0, 0, 0 });
            this.nud_SS_StateChangeTimeout.Value = new decimal(new int[] { 5000, 0, 0, 0 });
            this.nud_SS_StateChangeTimeout.Name = "nud_SS_StateChangeTimeout";
            // 
            // btn_SS_Init
            // 
            this.btn_SS_Init.Location = new System.Drawing.Point(10, 48);
            this.btn_SS_Init.Size = new System.Drawing.Size(88, 23);
            this.btn_SS_Init.Text = "INIT";
            this.btn_SS_Init.Name = "btn_SS_Init";
            this.btn_SS_Init.Click += new System.EventHandler(this.btn_SS_StateChange_Click);
            // 
            // btn_SS_Preop
            // 
            this.btn_SS_Preop.Location = new System.Drawing.Point(104, 48);
            this.btn_SS_Preop.Size = new System.Drawing.Size(88, 23);
            this.btn_SS_Preop.Text = "PREOP";
            this.btn_SS_Preop.Name = "btn_SS_Preop";
            this.btn_SS_Preop.Click += new System.EventHandler(this.btn_SS_StateChange_Click);
            // 
            // btn_SS_SafeOp
            // 
            this.btn_SS_SafeOp.Location = new System.Drawing.Point(198, 48);
            this.btn_SS_SafeOp.Size = new System.Drawing.Size(88, 23);
            this.btn_SS_SafeOp.Text = "SAFEOP";
            this.btn_SS_SafeOp.Name = "btn_SS_SafeOp";
            this.btn_SS_SafeOp.Click += new System.EventHandler(this.btn_SS_StateChange_Click);
            // 
            // btn_SS_OP
            // 
            this.btn_SS_OP.Location = new System.Drawing.Point(292, 48);
            this.btn_SS_OP.Size = new System.Drawing.Size(88, 23);
            this.btn_SS_OP.Text = "OP";
            this.btn_SS_OP.Name = "btn_SS_OP";
            this.btn_SS_OP.Click += new System.EventHandler(this.btn_SS_StateChange_Click);
            // 
            // btn_SS_BootStrap
            // 
            this.btn_SS_BootStrap.Location = new System.Drawing.Point(386, 48);
            this.btn_SS_BootStrap.Size = new System.Drawing.Size(88, 23);
            this.btn_SS_BootStrap.Text = "BOOT";
            this.btn_SS_BootStrap.Name = "btn_SS_BootStrap";
            this.btn_SS_BootStrap.Click += new System.EventHandler(this.btn_SS_StateChange_Click);
            // 
            // gb_SlaveRegister
            // 
            this.gb_SlaveRegister.Controls.Add(this.label59);
            this.gb_SlaveRegister.Controls.Add(this.nud_RegOffset);
            this.gb_SlaveRegister.Controls.Add(this.label54);
            this.gb_SlaveRegister.Controls.Add(this.nud_Reg_Size);
            this.gb_SlaveRegister.Controls.Add(this.label55);
            this.gb_SlaveRegister.Controls.Add(this.nud_reg_timeout);
            this.gb_SlaveRegister.Controls.Add(this.tb_Reg_WriteData);
            this.gb_SlaveRegister.Controls.Add(this.btn_reg_write);
            this.gb_SlaveRegister.Controls.Add(this.tb_Reg_ReadData);
            this.gb_SlaveRegister.Controls.Add(this.btn_reg_read);
            this.gb_SlaveRegister.Location = new System.Drawing.Point(6, 118);
            this.gb_SlaveRegister.Size = new System.Drawing.Size(700, 80);
            this.gb_SlaveRegister.Text = "Register access";
            this.gb_SlaveRegister.Enabled = false;
            this.gb_SlaveRegister.Name = "gb_SlaveRegister";
            // 
            // label59
            // 
            this.label59.AutoSize = true;
            this.label59.Location = new System.Drawing.Point(10, 25);
            this.label59.Text = "Offset";
            this.label59.Name = "label59";
            // 
            // nud_RegOffset
            // 
            this.nud_RegOffset.Location = new System.Drawing.Point(60, 22);
            this.nud_RegOffset.Size = new System.Drawing.Size(70, 20);
            this.nud_RegOffset.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.nud_RegOffset.Value = new decimal(new int[] { 304, 0, 0, 0 });
            this.nud_RegOffset.Hexadecimal = true;
            this.nud_RegOffset.Name = "nud_RegOffset";
            // 
            // label54
            // 
            this.label54.AutoSize = true;
            this.label54.Location = new System.Drawing.Point(140, 25);
            this.label54.Text = "Size";
            this.label54.Name = "label54";
            // 
            // nud_Reg_Size
            // 
            this.nud_Reg_Size.Location = new System.Drawing.Point(180, 22);
            this.nud_Reg_Size.Size = new System.Drawing.Size(60, 20);
            this.nud_Reg_Size.Maximum = new decimal(new int[] { 4096, 0, 0, 0 });
            this.nud_Reg_Size.Value = new decimal(new int[] { 2, 0, 0, 0 });
            this.nud_Reg_Size.Name = "nud_Reg_Size";
            // 
            // label55
            // 
            this.label55.AutoSize = true;
            this.label55.Location = new System.Drawing.Point(250, 25);
            this.label55.Text = "Timeout [ms]";
            this.label55.Name = "label55";
            // 
            // nud_reg_timeout
            // 
            this.nud_reg_timeout.Location = new System.Drawing.Point(330, 22);
            this.nud_reg_timeout.Size = new System.Drawing.Size(70, 20);
            this.nud_reg_timeout.Maximum = new decimal(new int[] { 60000, 0, 0, 0 });
            this.nud_reg_timeout.Value = new decimal(new int[] { 1000, 0, 0, 0 });
            this.nud_reg_timeout.Name = "nud_reg_timeout";
            // 
            // tb_Reg_WriteData
            // 
            this.tb_Reg_WriteData.Location = new System.Drawing.Point(10, 50);
            this.tb_Reg_WriteData.Size = new System.Drawing.Size(250, 20);
            this.tb_Reg_WriteData.Name = "tb_Reg_WriteData";
            // 
            // btn_reg_write
            // 
            this.btn_reg_write.Location = new System.Drawing.Point(266, 48);
            this.btn_reg_write.Size = new System.Drawing.Size(70, 23);
            this.btn_reg_write.Text = "Write";
            this.btn_reg_write.Name = "btn_reg_write";
            this.btn_reg_write.Click += new System.EventHandler(this.btn_reg_write_Click);
            // 
            // tb_Reg_ReadData
            // 
            this.tb_Reg_ReadData.Location = new System.Drawing.Point(350, 50);
            this.tb_Reg_ReadData.Size = new System.Drawing.Size(250, 20);
            this.tb_Reg_ReadData.ReadOnly = true;
            this.tb_Reg_ReadData.Name = "tb_Reg_ReadData";
            // 
            // btn_reg_read
            // 
            this.btn_reg_read.Location = new System.Drawing.Point(606, 48);
            this.btn_reg_read.Size = new System.Drawing.Size(70, 23);
            this.btn_reg_read.Text = "Read";
            this.btn_reg_read.Name = "btn_reg_read";
            this.btn_reg_read.Click += new System.EventHandler(this.btn_reg_read_Click);
            // 
            // gb_SlaveInformation
            // 
            this.gb_SlaveInformation.Controls.Add(this.label22);
            this.gb_SlaveInformation.Controls.Add(this.tb_si_vendorid);
            this.gb_SlaveInformation.Controls.Add(this.label23);
            this.gb_SlaveInformation.Controls.Add(this.tb_si_productcode);
            this.gb_SlaveInformation.Controls.Add(this.label24);
            this.gb_SlaveInformation.Controls.Add(this.tb_si_revision);
            this.gb_SlaveInformation.Controls.Add(this.label25);
            this.gb_SlaveInformation.Controls.Add(this.tb_si_serial);
            this.gb_SlaveInformation.Controls.Add(this.label26);
            this.gb_SlaveInformation.Controls.Add(this.tb_si_devicename);
            this.gb_SlaveInformation.Controls.Add(this.label27);
            this.gb_SlaveInformation.Controls.Add(this.tb_si_PhysAddress);
            this.gb_SlaveInformation.Controls.Add(this.label28);
            this.gb_SlaveInformation.Controls.Add(this.tb_si_AliasAddress);
            this.gb_SlaveInformation.Controls.Add(this.label29);
            this.gb_SlaveInformation.Controls.Add(this.tb_si_CfgPhysAddress);
            this.gb_SlaveInformation.Controls.Add(this.label88);
            this.gb_SlaveInformation.Controls.Add(this.tb_si_SystemTimeDiff);
            this.gb_SlaveInformation.Controls.Add(this.gb_si_mailbox);
            this.gb_SlaveInformation.Controls.Add(this.gb_ProcessData);
            this.gb_SlaveInformation.Controls.Add(this.gb_si_DC);
            this.gb_SlaveInformation.Controls.Add(this.gb_si_HotConnect);
            this.gb_SlaveInformation.Location = new System.Drawing.Point(6, 204);
            this.gb_SlaveInformation.Size = new System.Drawing.Size(700, 250);
            this.gb_SlaveInformation.Text = "Slave information";
            this.gb_SlaveInformation.Name = "gb_SlaveInformation";
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(10, 23);
            this.label22.Text = "Vendor ID";
            this.label22.Name = "label22";
            // 
            // tb_si_vendorid
            // 
            this.tb_si_vendorid.Location = new System.Drawing.Point(100, 20);
            this.tb_si_vendorid.Size = new System.Drawing.Size(150, 20);
            this.tb_si_vendorid.ReadOnly = true;
            this.tb_si_vendorid.Name = "tb_si_vendorid";
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(10, 48);
            this.label23.Text = "Product code";
            this.label23.Name = "label23";
            // 
            // tb_si_productcode
            // 
            this.tb_si_productcode.Location = new System.Drawing.Point(100, 45);
            this.tb_si_productcode.Size = new System.Drawing.Size(150, 20);
            this.tb_si_productcode.ReadOnly = true;
            this.tb_si_productcode.Name = "tb_si_productcode";
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(10, 73);
            this.label24.Text = "Revision";
            this.label24.Name = "label24";
            // 
            // tb_si_revision
            // 
            this.tb_si_revision.Location = new System.Drawing.Point(100, 70);
            this.tb_si_revision.Size = new System.Drawing.Size(150, 20);
            this.tb_si_revision.ReadOnly = true;
            this.tb_si_revision.Name = "tb_si_revision";
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Location = new System.Drawing.Point(10, 98);
            this.label25.Text = "Serial number";
            this.label25.Name = "label25";
            // 
            // tb_si_serial
            // 
            this.tb_si_serial.Location = new System.Drawing.Point(100, 95);
            this.tb_si_serial.Size = new System.Drawing.Size(150, 20);
            this.tb_si_serial.ReadOnly = true;
            this.tb_si_serial.Name = "tb_si_serial";
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(10, 123);
            this.label26.Text = "Device name";
            this.label26.Name = "label26";
            // 
            // tb_si_devicename
            // 
            this.tb_si_devicename.Location = new System.Drawing.Point(100, 120);
            this.tb_si_devicename.Size = new System.Drawing.Size(150, 20);
            this.tb_si_devicename.ReadOnly = true;
            this.tb_si_devicename.Name = "tb_si_devicename";
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.Location = new System.Drawing.Point(10, 148);
            this.label27.Text = "Phys. address";
            this.label27.Name = "label27";
            // 
            // tb_si_PhysAddress
            // 
            this.tb_si_PhysAddress.Location = new System.Drawing.Point(100, 145);
            this.tb_si_PhysAddress.Size = new System.Drawing.Size(150, 20);
            this.tb_si_PhysAddress.ReadOnly = true;
            this.tb_si_PhysAddress.Name = "tb_si_PhysAddress";
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.Location = new System.Drawing.Point(10, 173);
            this.label28.Text = "Alias address";
            this.label28.Name = "label28";
            // 
            // tb_si_AliasAddress
            // 
            this.tb_si_AliasAddress.Location = new System.Drawing.Point(100, 170);
            this.tb_si_AliasAddress.Size = new System.Drawing.Size(150, 20);
            this.tb_si_AliasAddress.ReadOnly = true;
            this.tb_si_AliasAddress.Name = "tb_si_AliasAddress";
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.Location = new System.Drawing.Point(10, 198);
            this.label29.Text = "Cfg. address";
            this.label29.Name = "label29";
            // 
            // tb_si_CfgPhysAddress
            // 
            this.tb_si_CfgPhysAddress.Location = new System.Drawing.Point(100, 195);
            this.tb_si_CfgPhysAddress.Size = new System.Drawing.Size(150, 20);
            this.tb_si_CfgPhysAddress.ReadOnly = true;
            this.tb_si_CfgPhysAddress.Name = "tb_si_CfgPhysAddress";
            // 
            // label88
            // 
            this.label88.AutoSize = true;
            this.label88.Location = new System.Drawing.Point(10, 223);
            this.label88.Text = "Sys. time diff.";
            this.label88.Name = "label88";
            // 
            // tb_si_SystemTimeDiff
            // 
            this.tb_si_SystemTimeDiff.Location = new System.Drawing.Point(100, 220);
            this.tb_si_SystemTimeDiff.Size = new System.Drawing.Size(150, 20);
            this.tb_si_SystemTimeDiff.ReadOnly = true;
            this.tb_si_SystemTimeDiff.Name = "tb_si_SystemTimeDiff";
            // 
            // gb_si_mailbox
            // 
            this.gb_si_mailbox.Controls.Add(this.label30);
            this.gb_si_mailbox.Controls.Add(this.tb_si_MBXOut1Size);
            this.gb_si_mailbox.Controls.Add(this.tb_si_MBXIn1Size);
            this.gb_si_mailbox.Controls.Add(this.label32);
            this.gb_si_mailbox.Controls.Add(this.tb_si_MBXOut2Size);
            this.gb_si_mailbox.Controls.Add(this.tb_si_MBXIn2Size);
            this.gb_si_mailbox.Location = new System.Drawing.Point(270, 14);
            this.gb_si_mailbox.Size = new System.Drawing.Size(200, 75);
            this.gb_si_mailbox.Text = "Mailbox (out / in)";
            this.gb_si_mailbox.Name = "gb_si_mailbox";
            // 
            // label30
            // 
            this.label30.AutoSize = true;
            this.label30.Location = new System.Drawing.Point(8, 23);
            this.label30.Text = "Standard";
            this.label30.Name = "label30";
            // 
            // tb_si_MBXOut1Size
            // 
            this.tb_si_MBXOut1Size.Location = new System.Drawing.Point(70, 20);
            this.tb_si_MBXOut1Size.Size = new System.Drawing.Size(55, 20);
            this.tb_si_MBXOut1Size.ReadOnly = true;
            this.tb_si_MBXOut1Size.Name = "tb_si_MBXOut1Size";
            // 
            // tb_si_MBXIn1Size
            // 
            this.tb_si_MBXIn1Size.Location = new System.Drawing.Point(130, 20);
            this.tb_si_MBXIn1Size.Size = new System.Drawing.Size(55, 20);
            this.tb_si_MBXIn1Size.ReadOnly = true;
            this.tb_si_MBXIn1Size.Name = "tb_si_MBXIn1Size";
            // 
            // label32
            // 
            this.label32.AutoSize = true;
            this.label32.Location = new System.Drawing.Point(8, 49);
            this.label32.Text = "Bootstrap";
            this.label32.Name = "label32";
            // 
            // tb_si_MBXOut2Size
            // 
            this.tb_si_MBXOut2Size.Location = new System.Drawing.Point(70, 46);
            this.tb_si_MBXOut2Size.Size = new System.Drawing.Size(55, 20);
            this.tb_si_MBXOut2Size.ReadOnly = true;
            this.tb_si_MBXOut2Size.Name = "tb_si_MBXOut2Size";
            // 
            // tb_si_MBXIn2Size
            // 
            this.tb_si_MBXIn2Size.Location = new System.Drawing.Point(130, 46);
            this.tb_si_MBXIn2Size.Size = new System.Drawing.Size(55, 20);
            this.tb_si_MBXIn2Size.ReadOnly = true;
            this.tb_si_MBXIn2Size.Name = "tb_si_MBXIn2Size";
            // 
            // gb_ProcessData
            // 
            this.gb_ProcessData.Controls.Add(this.label38);
            this.gb_ProcessData.Controls.Add(this.tb_pdin_sect_offset1);
            this.gb_ProcessData.Controls.Add(this.tb_pdin_sect_size1);
            this.gb_ProcessData.Controls.Add(this.tb_pdin_sect_offset2);
            this.gb_ProcessData.Controls.Add(this.tb_pdin_sect_size2);
            this.gb_ProcessData.Controls.Add(this.label35);
            this.gb_ProcessData.Controls.Add(this.tb_pdout_sect_offset1);
            this.gb_ProcessData.Controls.Add(this.tb_pdout_sect_size1);
            this.gb_ProcessData.Controls.Add(this.tb_pdout_sect_offset2);
            this.gb_ProcessData.Controls.Add(this.tb_pdout_sect_size2);
            this.gb_ProcessData.Controls.Add(this.cb_PDOut1);
            this.gb_ProcessData.Controls.Add(this.cb_PDOut2);
            this.gb_ProcessData.Location = new System.Drawing.Point(270, 92);
            this.gb_ProcessData.Size = new System.Drawing.Size(420, 75);
            this.gb_ProcessData.Text = "Process data (bit offset / bit size)";
            this.gb_ProcessData.Name = "gb_ProcessData";
            // 
            // label38
            // 
            this.label38.AutoSize = true;
            this.label38.Location = new System.Drawing.Point(8, 23);
            this.label38.Text = "Inputs";
            this.label38.Name = "label38";
            // 
            // tb_pdin_sect_offset1
            // 
            this.tb_pdin_sect_offset1.Location = new System.Drawing.Point(70, 20);
            this.tb_pdin_sect_offset1.Size = new System.Drawing.Size(50, 20);
            this.tb_pdin_sect_offset1.ReadOnly = true;
            this.tb_pdin_sect_offset1.Name = "tb_pdin_sect_offset1";
            // 
            // tb_pdin_sect_size1
            // 
            this.tb_pdin_sect_size1.Location = new System.Drawing.Point(124, 20);
            this.tb_pdin_sect_size1.Size = new System.Drawing.Size(40, 20);
            this.tb_pdin_sect_size1.ReadOnly = true;
            this.tb_pdin_sect_size1.Name = "tb_pdin_sect_size1";
            // 
            // tb_pdin_sect_offset2
            // 
            this.tb_pdin_sect_offset2.Location = new System.Drawing.Point(170, 20);
            this.tb_pdin_sect_offset2.Size = new System.Drawing.Size(50, 20);
            this.tb_pdin_sect_offset2.ReadOnly = true;
            this.tb_pdin_sect_offset2.Name = "tb_pdin_sect_offset2";
            // 
            // tb_pdin_sect_size2
            // 
            this.tb_pdin_sect_size2.Location = new System.Drawing.Point(224, 20);
            this.tb_pdin_sect_size2.Size = new System.Drawing.Size(40, 20);
            this.tb_pdin_sect_size2.ReadOnly = true;
            this.tb_pdin_sect_size2.Name = "tb_pdin_sect_size2";
            // 
            // label35
            // 
            this.label35.AutoSize = true;
            this.label35.Location = new System.Drawing.Point(8, 49);
            this.label35.Text = "Outputs";
            this.label35.Name = "label35";
            // 
            // tb_pdout_sect_offset1
            // 
            this.tb_pdout_sect_offset1.Location = new System.Drawing.Point(70, 46);
            this.tb_pdout_sect_offset1.Size = new System.Drawing.Size(50, 20);
            this.tb_pdout_sect_offset1.ReadOnly = true;
            this.tb_pdout_sect_offset1.Name = "tb_pdout_sect_offset1";
            // 
            // tb_pdout_sect_size1
            // 
            this.tb_pdout_sect_size1.Location = new System.Drawing.Point(124, 46);
            this.tb_pdout_sect_size1.Size = new System.Drawing.Size(40, 20);
            this.tb_pdout_sect_size1.ReadOnly = true;
            this.tb_pdout_sect_size1.Name = "tb_pdout_sect_size1";
            // 
            // tb_pdout_sect_offset2
            // 
            this.tb_pdout_sect_offset2.Location = new System.Drawing.Point(170, 46);
            this.tb_pdout_sect_offset2.Size = new System.Drawing.Size(50, 20);
            this.tb_pdout_sect_offset2.ReadOnly = true;
            this.tb_pdout_sect_offset2.Name = "tb_pdout_sect_offset2";
            // 
            // tb_pdout_sect_size2
            // 
            this.tb_pdout_sect_size2.Location = new System.Drawing.Point(224, 46);
            this.tb_pdout_sect_size2.Size = new System.Drawing.Size(40, 20);
            this.tb_pdout_sect_size2.ReadOnly = true;
            this.tb_pdout_sect_size2.Name = "tb_pdout_sect_size2";
            // 
            // cb_PDOut1
            // 
            this.cb_PDOut1.AutoSize = true;
            this.cb_PDOut1.Location = new System.Drawing.Point(275, 46);
            this.cb_PDOut1.Text = "Show 1";
            this.cb_PDOut1.Name = "cb_PDOut1";
            this.cb_PDOut1.CheckedChanged += new System.EventHandler(this.cb_PD_CheckedChanged);
            // 
            // cb_PDOut2
            // 
            this.cb_PDOut2.AutoSize = true;
            this.cb_PDOut2.Location = new System.Drawing.Point(345, 46);
            this.cb_PDOut2.Text = "Show 2";
            this.cb_PDOut2.Name = "cb_PDOut2";
            this.cb_PDOut2.CheckedChanged += new System.EventHandler(this.cb_PD_CheckedChanged);
            // 
            // gb_si_DC
            // 
            this.gb_si_DC.Controls.Add(this.cb_si_DC32);
            this.gb_si_DC.Controls.Add(this.cb_si_DC64);
            this.gb_si_DC.Location = new System.Drawing.Point(270, 170);
            this.gb_si_DC.Size = new System.Drawing.Size(200, 45);
            this.gb_si_DC.Text = "Distributed clocks";
            this.gb_si_DC.Name = "gb_si_DC";
            // 
            // cb_si_DC32
            // 
            this.cb_si_DC32.AutoSize = true;
            this.cb_si_DC32.Location = new System.Drawing.Point(8, 18);
            this.cb_si_DC32.Text = "32 bit";
            this.cb_si_DC32.Name = "cb_si_DC32";
            // 
            // cb_si_DC64
            // 
            this.cb_si_DC64.AutoSize = true;
            this.cb_si_DC64.Location = new System.Drawing.Point(90, 18);
            this.cb_si_DC64.Text = "64 bit";
            this.cb_si_DC64.Name = "cb_si_DC64";
            // 
            // gb_si_HotConnect
            // 
            this.gb_si_HotConnect.Controls.Add(this.cb_si_Optional);
            this.gb_si_HotConnect.Controls.Add(this.cb_si_Present);
            this.gb_si_HotConnect.Location = new System.Drawing.Point(480, 170);
            this.gb_si_HotConnect.Size = new System.Drawing.Size(210, 45);
            this.gb_si_HotConnect.Text = "Hot connect";
            this.gb_si_HotConnect.Name = "gb_si_HotConnect";
            // 
            // cb_si_Optional
            // 
            this.cb_si_Optional.AutoSize = true;
            this.cb_si_Optional.Location = new System.Drawing.Point(8, 18);
            this.cb_si_Optional.Text = "Optional";
            this.cb_si_Optional.Name = "cb_si_Optional";
            // 
            // cb_si_Present
            // 
            this.cb_si_Present.AutoSize = true;
            this.cb_si_Present.Location = new System.Drawing.Point(100, 18);
            this.cb_si_Present.Text = "Present";
            this.cb_si_Present.Name = "cb_si_Present";
            // 
            // gb_PD_Control
            // 
            this.gb_PD_Control.Controls.Add(this.btn_pd_Refresh);
            this.gb_PD_Control.Controls.Add(this.cb_pd_AutoRefresh);
            this.gb_PD_Control.Controls.Add(this.label12);
            this.gb_PD_Control.Controls.Add(this.nud_pd_RefreshRate);
            this.gb_PD_Control.Location = new System.Drawing.Point(6, 6);
            this.gb_PD_Control.Size = new System.Drawing.Size(700, 50);
            this.gb_PD_Control.Text = "Refresh";
            this.gb_PD_Control.Name = "gb_PD_Control";
            // 
            // btn_pd_Refresh
            // 
            this.btn_pd_Refresh.Location = new System.Drawing.Point(10, 18);
            this.btn_pd_Refresh.Size = new System.Drawing.Size(90, 23);
            this.btn_pd_Refresh.Text = "Refresh";
            this.btn_pd_Refresh.Name = "btn_pd_Refresh";
            this.btn_pd_Refresh.Click += new System.EventHandler(this.btn_pd_Refresh_Click);
            // 
            // cb_pd_AutoRefresh
            // 
            this.cb_pd_AutoRefresh.AutoSize = true;
            this.cb_pd_AutoRefresh.Location = new System.Drawing.Point(120, 21);
            this.cb_pd_AutoRefresh.Text = "Auto refresh";
            this.cb_pd_AutoRefresh.Name = "cb_pd_AutoRefresh";
            this.cb_pd_AutoRefresh.CheckedChanged += new System.EventHandler(this.cb_pd_AutoRefresh_CheckedChanged);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(240, 23);
            this.label12.Text = "Rate [ms]";
            this.label12.Name = "label12";
            // 
            // nud_pd_RefreshRate
            // 
            this.nud_pd_RefreshRate.Location = new System.Drawing.Point(310, 20);
            this.nud_pd_RefreshRate.Size = new System.Drawing.Size(80, 20);
            this.nud_pd_RefreshRate.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.nud_pd_RefreshRate.Value = new decimal(new int[] { 500, 0, 0, 0 });
            this.nud_pd_RefreshRate.Minimum = new decimal(new int[] { 10, 0, 0, 0 });
            this.nud_pd_RefreshRate.Name = "nud_pd_RefreshRate";
            // 
            // gb_PD_Input
            // 
            this.gb_PD_Input.Controls.Add(this.tb_pd_display_input);
            this.gb_PD_Input.Location = new System.Drawing.Point(6, 62);
            this.gb_PD_Input.Size = new System.Drawing.Size(345, 380);
            this.gb_PD_Input.Text = "Inputs";
            this.gb_PD_Input.Name = "gb_PD_Input";
            // 
            // tb_pd_display_input
            // 
            this.tb_pd_display_input.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tb_pd_display_input.Multiline = true;
            this.tb_pd_display_input.ReadOnly = true;
            this.tb_pd_display_input.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tb_pd_display_input.Size = new System.Drawing.Size(339, 361);
            this.tb_pd_display_input.Name = "tb_pd_display_input";
            // 
            // gb_pd_Output
            // 
            this.gb_pd_Output.Controls.Add(this.tb_pd_display_output);
            this.gb_pd_Output.Location = new System.Drawing.Point(361, 62);
            this.gb_pd_Output.Size = new System.Drawing.Size(345, 380);
            this.gb_pd_Output.Text = "Outputs";
            this.gb_pd_Output.Name = "gb_pd_Output";
            // 
            // tb_pd_display_output
            // 
            this.tb_pd_display_output.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tb_pd_display_output.Multiline = true;
            this.tb_pd_display_output.ReadOnly = true;
            this.tb_pd_display_output.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tb_pd_display_output.Size = new System.Drawing.Size(339, 361);
            this.tb_pd_display_output.Name = "tb_pd_display_output";
            // 
            // tp_coe
            // 
            this.tp_coe.Controls.Add(this.l_coe_faddr);
            this.tp_coe.Controls.Add(this.tb_coe_slavefaddr);
            this.tp_coe.Controls.Add(this.gb_CoE_DeviceName);
            this.tp_coe.Controls.Add(this.gb_CoE_DeviceInformation);
            this.tp_coe.Controls.Add(this.gb_coe_operations);
            this.tp_coe.Controls.Add(this.tv_coe_dictionary);
            this.tp_coe.Text = "CoE";
            this.tp_coe.Name = "tp_coe";
            // 
            // l_coe_faddr
            // 
            this.l_coe_faddr.AutoSize = true;
            this.l_coe_faddr.Location = new System.Drawing.Point(6, 9);
            this.l_coe_faddr.Text = "Station address";
            this.l_coe_faddr.Name = "l_coe_faddr";
            // 
            // tb_coe_slavefaddr
            // 
            this.tb_coe_slavefaddr.Location = new System.Drawing.Point(100, 6);
            this.tb_coe_slavefaddr.Size = new System.Drawing.Size(80, 20);
            this.tb_coe_slavefaddr.Name = "tb_coe_slavefaddr";
            this.tb_coe_slavefaddr.TextChanged += new System.EventHandler(this.tb_coe_slavefaddr_TextChanged);
            // 
            // gb_CoE_DeviceName
            // 
            this.gb_CoE_DeviceName.Controls.Add(this.btn_UploadDeviceName);
            this.gb_CoE_DeviceName.Controls.Add(this.tb_dn_DeviceName);
            this.gb_CoE_DeviceName.Location = new System.Drawing.Point(6, 32);
            this.gb_CoE_DeviceName.Size = new System.Drawing.Size(700, 50);
            this.gb_CoE_DeviceName.Text = "Device name (0x1008)";
            this.gb_CoE_DeviceName.Name = "gb_CoE_DeviceName";
            // 
            // btn_UploadDeviceName
            // 
            this.btn_UploadDeviceName.Location = new System.Drawing.Point(10, 18);
            this.btn_UploadDeviceName.Size = new System.Drawing.Size(90, 23);
            this.btn_UploadDeviceName.Text = "Read";
            this.btn_UploadDeviceName.Name = "btn_UploadDeviceName";
            this.btn_UploadDeviceName.Click += new System.EventHandler(this.btn_UploadDeviceName_Click);
            // 
            // tb_dn_DeviceName
            // 
            this.tb_dn_DeviceName.Location = new System.Drawing.Point(110, 20);
            this.tb_dn_DeviceName.Size = new System.Drawing.Size(300, 20);
            this.tb_dn_DeviceName.ReadOnly = true;
            this.tb_dn_DeviceName.Name = "tb_dn_DeviceName";
            // 
            // gb_CoE_DeviceInformation
            // 
            this.gb_CoE_DeviceInformation.Controls.Add(this.btn_UploadDeviceIdent);
            this.gb_CoE_DeviceInformation.Controls.Add(this.cb_CoE_DeviceCompleteAccess);
            this.gb_CoE_DeviceInformation.Controls.Add(this.label14);
            this.gb_CoE_DeviceInformation.Controls.Add(this.tb_di_VendorId);
            this.gb_CoE_DeviceInformation.Controls.Add(this.label15);
            this.gb_CoE_DeviceInformation.Controls.Add(this.tb_di_ProductCode);
            this.gb_CoE_DeviceInformation.Controls.Add(this.label16);
            this.gb_CoE_DeviceInformation.Controls.Add(this.tb_di_Revision);
            this.gb_CoE_DeviceInformation.Controls.Add(this.label17);
            this.gb_CoE_DeviceInformation.Controls.Add(this.tb_di_Serial);
            this.gb_CoE_DeviceInformation.Location = new System.Drawing.Point(6, 88);
            this.gb_CoE_DeviceInformation.Size = new System.Drawing.Size(700, 75);
            this.gb_CoE_DeviceInformation.Text = "Device identity (0x1018)";
            this.gb_CoE_DeviceInformation.Name = "gb_CoE_DeviceInformation";
            // 
            // btn_UploadDeviceIdent
            // 
            this.btn_UploadDeviceIdent.Location = new System.Drawing.Point(10, 18);
            this.btn_UploadDeviceIdent.Size = new System.Drawing.Size(90, 23);
            this.btn_UploadDeviceIdent.Text = "Read";
            this.btn_UploadDeviceIdent.Name = "btn_UploadDeviceIdent";
            this.btn_UploadDeviceIdent.Click += new System.EventHandler(this.btn_UploadDeviceIdent_Click);
            // 
            // cb_CoE_DeviceCompleteAccess
            // 
            this.cb_CoE_DeviceCompleteAccess.AutoSize = true;
            this.cb_CoE_DeviceCompleteAccess.Location = new System.Drawing.Point(10, 48);
            this.cb_CoE_DeviceCompleteAccess.Text = "Complete access";
            this.cb_CoE_DeviceCompleteAccess.Name = "cb_CoE_DeviceCompleteAccess";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(140, 23);
            this.label14.Text = "Vendor ID";
            this.label14.Name = "label14";
            // 
            // tb_di_VendorId
            // 
            this.tb_di_VendorId.Location = new System.Drawing.Point(230, 20);
            this.tb_di_VendorId.Size = new System.Drawing.Size(150, 20);
            this.tb_di_VendorId.ReadOnly = true;
            this.tb_di_VendorId.Name = "tb_di_VendorId";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(410, 23);
            this.label15.Text = "Product code";
            this.label15.Name = "label15";
            // 
            // tb_di_ProductCode
            // 
            this.tb_di_ProductCode.Location = new System.Drawing.Point(500, 20);
            this.tb_di_ProductCode.Size = new System.Drawing.Size(150, 20);
            this.tb_di_ProductCode.ReadOnly = true;
            this.tb_di_ProductCode.Name = "tb_di_ProductCode";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(140, 49);
            this.label16.Text = "Revision";
            this.label16.Name = "label16";
            // 
            // tb_di_Revision
            // 
            this.tb_di_Revision.Location = new System.Drawing.Point(230, 46);
            this.tb_di_Revision.Size = new System.Drawing.Size(150, 20);
            this.tb_di_Revision.ReadOnly = true;
            this.tb_di_Revision.Name = "tb_di_Revision";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(410, 49);
            this.label17.Text = "Serial number";
            this.label17.Name = "label17";
            // 
            // tb_di_Serial
            // 
            this.tb_di_Serial.Location = new System.Drawing.Point(500, 46);
            this.tb_di_Serial.Size = new System.Drawing.Size(150, 20);
            this.tb_di_Serial.ReadOnly = true;
            this.tb_di_Serial.Name = "tb_di_Serial";
            // 
            // gb_coe_operations
            // 
            this.gb_coe_operations.Controls.Add(this.label40);
            this.gb_coe_operations.Controls.Add(this.nud_CoE_Index);
            this.gb_coe_operations.Controls.Add(this.label41);
            this.gb_coe_operations.Controls.Add(this.nud_CoE_SubIndex);
            this.gb_coe_operations.Controls.Add(this.label34);
            this.gb_coe_operations.Controls.Add(this.nud_CoE_Size);
            this.gb_coe_operations.Controls.Add(this.label18);
            this.gb_coe_operations.Controls.Add(this.nud_coe_mailboxtimeout);
            this.gb_coe_operations.Controls.Add(this.cb_coe_CompleteAccess);
            this.gb_coe_operations.Controls.Add(this.tb_CoE_WriteData);
            this.gb_coe_operations.Controls.Add(this.btn_coe_sdodownload);
            this.gb_coe_operations.Controls.Add(this.tb_CoE_ReadData);
            this.gb_coe_operations.Controls.Add(this.btn_coe_sdoupload);
            this.gb_coe_operations.Controls.Add(this.btn_ReadObjectDictionary);
            this.gb_coe_operations.Location = new System.Drawing.Point(6, 169);
            this.gb_coe_operations.Size = new System.Drawing.Size(700, 105);
            this.gb_coe_operations.Text = "SDO access";
            this.gb_coe_operations.Name = "gb_coe_operations";
            // 
            // label40
            // 
            this.label40.AutoSize = true;
            this.label40.Location = new System.Drawing.Point(10, 23);
            this.label40.Text = "Index";
            this.label40.Name = "label40";
            // 
            // nud_CoE_Index
            // 
            this.nud_CoE_Index.Location = new System.Drawing.Point(60, 20);
            this.nud_CoE_Index.Size = new System.Drawing.Size(70, 20);
            this.nud_CoE_Index.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.nud_CoE_Index.Value = new decimal(new int[] { 4096, 0, 0, 0 });
            this.nud_CoE_Index.Hexadecimal = true;
            this.nud_CoE_Index.Name = "nud_CoE_Index";
            // 
            // label41
            // 
            this.label41.AutoSize = true;
            this.label41.Location = new System.Drawing.Point(140, 23);
            this.label41.Text = "Subindex";
            this.label41.Name = "label41";
            // 
            // nud_CoE_SubIndex
            // 
            this.nud_CoE_SubIndex.Location = new System.Drawing.Point(200, 20);
            this.nud_CoE_SubIndex.Size = new System.Drawing.Size(50, 20);
            this.nud_CoE_SubIndex.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.nud_CoE_SubIndex.Value = new decimal(new int[] { 0, 0, 0, 0 });
            this.nud_CoE_SubIndex.Name = "nud_CoE_SubIndex";
            // 
            // label34
            // 
            this.label34.AutoSize = true;
            this.label34.Location = new System.Drawing.Point(260, 23);
            this.label34.Text = "Size";
            this.label34.Name = "label34";
            // 
            // nud_CoE_Size
            // 
            this.nud_CoE_Size.Location = new System.Drawing.Point(300, 20);
            this.nud_CoE_Size.Size = new System.Drawing.Size(60, 20);
            this.nud_CoE_Size.Maximum = new decimal(new int[] { 4096, 0, 0, 0 });
            this.nud_CoE_Size.Value = new decimal(new int[] { 4, 0, 0, 0 });
            this.nud_CoE_Size.Name = "nud_CoE_Size";
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(370, 23);
            this.label18.Text = "Timeout [ms]";
            this.label18.Name = "label18";
            // 
            // nud_coe_mailboxtimeout
            // 
            this.nud_coe_mailboxtimeout.Location = new System.Drawing.Point(450, 20);
            this.nud_coe_mailboxtimeout.Size = new System.Drawing.Size(70, 20);
            this.nud_coe_mailboxtimeout.Maximum = new decimal(new int[] { 60000, 0, 0, 0 });
            this.nud_coe_mailboxtimeout.Value = new decimal(new int[] { 5000, 0, 0, 0 });
            this.nud_coe_mailboxtimeout.Name = "nud_coe_mailboxtimeout";
            // 
            // cb_coe_CompleteAccess
            // 
            this.cb_coe_CompleteAccess.AutoSize = true;
            this.cb_coe_CompleteAccess.Location = new System.Drawing.Point(530, 22);
            this.cb_coe_CompleteAccess.Text = "Complete access";
            this.cb_coe_CompleteAccess.Name = "cb_coe_CompleteAccess";
            // 
            // tb_CoE_WriteData
            // 
            this.tb_CoE_WriteData.Location = new System.Drawing.Point(10, 48);
            this.tb_CoE_WriteData.Size = new System.Drawing.Size(250, 20);
            this.tb_CoE_WriteData.Name = "tb_CoE_WriteData";
            // 
            // btn_coe_sdodownload
            // 
            this.btn_coe_sdodownload.Location = new System.Drawing.Point(266, 46);
            this.btn_coe_sdodownload.Size = new System.Drawing.Size(80, 23);
            this.btn_coe_sdodownload.Text = "Download";
            this.btn_coe_sdodownload.Name = "btn_coe_sdodownload";
            this.btn_coe_sdodownload.Click += new System.EventHandler(this.btn_coe_sdodownload_Click);
            // 
            // tb_CoE_ReadData
            // 
            this.tb_CoE_ReadData.Location = new System.Drawing.Point(350, 48);
            this.tb_CoE_ReadData.Size = new System.Drawing.Size(250, 20);
            this.tb_CoE_ReadData.ReadOnly = true;
            this.tb_CoE_ReadData.Name = "tb_CoE_ReadData";
            // 
            // btn_coe_sdoupload
            // 
            this.btn_coe_sdoupload.Location = new System.Drawing.Point(606, 46);
            this.btn_coe_sdoupload.Size = new System.Drawing.Size(80, 23);
            this.btn_coe_sdoupload.Text = "Upload";
            this.btn_coe_sdoupload.Name = "btn_coe_sdoupload";
            this.btn_coe_sdoupload.Click += new System.EventHandler(this.btn_coe_sdoupload_Click);
            // 
            // btn_ReadObjectDictionary
            // 
            this.btn_ReadObjectDictionary.Location = new System.Drawing.Point(10, 74);
            this.btn_ReadObjectDictionary.Size = new System.Drawing.Size(160, 23);
            this.btn_ReadObjectDictionary.Text = "Read object dictionary";
            this.btn_ReadObjectDictionary.Name = "btn_ReadObjectDictionary";
            this.btn_ReadObjectDictionary.Click += new System.EventHandler(this.btn_ReadObjectDictionary_Click);
            // 
            // tv_coe_dictionary
            // 
            this.tv_coe_dictionary.Location = new System.Drawing.Point(6, 280);
            this.tv_coe_dictionary.Size = new System.Drawing.Size(700, 200);
            this.tv_coe_dictionary.Name = "tv_coe_dictionary";
            this.tv_coe_dictionary.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tv_coe_dictionary_AfterSelect);
            this.tv_coe_dictionary.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.tv_coe_dictionary_BeforeExpand);
            // 
            // tp_foe
            // 
            this.tp_foe.Controls.Add(this.l_foe_faddr);
            this.tp_foe.Controls.Add(this.tb_foe_slavefaddr);
            this.tp_foe.Controls.Add(this.gb_foe_operations);
            this.tp_foe.Controls.Add(this.panel2);
            this.tp_foe.Controls.Add(this.tb_FoeFile);
            this.tp_foe.Text = "FoE";
            this.tp_foe.Name = "tp_foe";
            // 
            // l_foe_faddr
            // 
            this.l_foe_faddr.AutoSize = true;
            this.l_foe_faddr.Location = new System.Drawing.Point(6, 9);
            this.l_foe_faddr.Text = "Station address";
            this.l_foe_faddr.Name = "l_foe_faddr";
            // 
            // tb_foe_slavefaddr
            // 
            this.tb_foe_slavefaddr.Location = new System.Drawing.Point(100, 6);
            this.tb_foe_slavefaddr.Size = new System.Drawing.Size(80, 20);
            this.tb_foe_slavefaddr.Name = "tb_foe_slavefaddr";
            // 
            // gb_foe_operations
            // 
            this.gb_foe_operations.Controls.Add(this.label48);
            this.gb_foe_operations.Controls.Add(this.tb_FoeMasterFile);
            this.gb_foe_operations.Controls.Add(this.btn_SelectFoeFile);
            this.gb_foe_operations.Controls.Add(this.label49);
            this.gb_foe_operations.Controls.Add(this.tb_FoeSlaveFile);
            this.gb_foe_operations.Controls.Add(this.label50);
            this.gb_foe_operations.Controls.Add(this.tb_FoePassword);
            this.gb_foe_operations.Controls.Add(this.label51);
            this.gb_foe_operations.Controls.Add(this.nud_FoE_Size);
            this.gb_foe_operations.Controls.Add(this.label52);
            this.gb_foe_operations.Controls.Add(this.nud_foe_mailboxtimeout);
            this.gb_foe_operations.Controls.Add(this.btn_foe_filedownload);
            this.gb_foe_operations.Controls.Add(this.btn_foe_fileupload);
            this.gb_foe_operations.Controls.Add(this.tb_FoeResult);
            this.gb_foe_operations.Location = new System.Drawing.Point(6, 32);
            this.gb_foe_operations.Size = new System.Drawing.Size(700, 130);
            this.gb_foe_operations.Text = "File access";
            this.gb_foe_operations.Name = "gb_foe_operations";
            // 
            // label48
            // 
            this.label48.AutoSize = true;
            this.label48.Location = new System.Drawing.Point(10, 23);
            this.label48.Text = "Master file";
            this.label48.Name = "label48";
            // 
            // tb_FoeMasterFile
            // 
            this.tb_FoeMasterFile.Location = new System.Drawing.Point(100, 20);
            this.tb_FoeMasterFile.Size = new System.Drawing.Size(450, 20);
            this.tb_FoeMasterFile.Name = "tb_FoeMasterFile";
            // 
            // btn_SelectFoeFile
            // 
            this.btn_SelectFoeFile.Location = new System.Drawing.Point(556, 18);
            this.btn_SelectFoeFile.Size = new System.Drawing.Size(30, 23);
            this.btn_SelectFoeFile.Text = "...";
            this.btn_SelectFoeFile.Name = "btn_SelectFoeFile";
            this.btn_SelectFoeFile.Click += new System.EventHandler(this.btn_SelectFoeFile_Click);
            // 
            // label49
            // 
            this.label49.AutoSize = true;
            this.label49.Location = new System.Drawing.Point(10, 49);
            this.label49.Text = "Slave file";
            this.label49.Name = "label49";
            // 
            // tb_FoeSlaveFile
            // 
            this.tb_FoeSlaveFile.Location = new System.Drawing.Point(100, 46);
            this.tb_FoeSlaveFile.Size = new System.Drawing.Size(200, 20);
            this.tb_FoeSlaveFile.Name = "tb_FoeSlaveFile";
            // 
            // label50
            // 
            this.label50.AutoSize = true;
            this.label50.Location = new System.Drawing.Point(320, 49);
            this.label50.Text = "Password";
            this.label50.Name = "label50";
            // 
            // tb_FoePassword
            // 
            this.tb_FoePassword.Location = new System.Drawing.Point(390, 46);
            this.tb_FoePassword.Size = new System.Drawing.Size(100, 20);
            this.tb_FoePassword.Text = "0";
            this.tb_FoePassword.Name = "tb_FoePassword";
            // 
            // label51
            // 
            this.label51.AutoSize = true;
            this.label51.Location = new System.Drawing.Point(10, 75);
            this.label51.Text = "Size";
            this.label51.Name = "label51";
            // 
            // nud_FoE_Size
            // 
            this.nud_FoE_Size.Location = new System.Drawing.Point(100, 72);
            this.nud_FoE_Size.Size = new System.Drawing.Size(80, 20);
            this.nud_FoE_Size.Maximum = new decimal(new int[] { 65536, 0, 0, 0 });
            this.nud_FoE_Size.Value = new decimal(new int[] { 1024, 0, 0, 0 });
            this.nud_FoE_Size.Name = "nud_FoE_Size";
            // 
            // label52
            // 
            this.label52.AutoSize = true;
            this.label52.Location = new System.Drawing.Point(200, 75);
            this.label52.Text = "Timeout [ms]";
            this.label52.Name = "label52";
            // 
            // nud_foe_mailboxtimeout
            // 
            this.nud_foe_mailboxtimeout.Location = new System.Drawing.Point(280, 72);
            this.nud_foe_mailboxtimeout.Size = new System.Drawing.Size(70, 20);
            this.nud_foe_mailboxtimeout.Maximum = new decimal(new int[] { 60000, 0, 0, 0 });
            this.nud_foe_mailboxtimeout.Value = new decimal(new int[] { 5000, 0, 0, 0 });
            this.nud_foe_mailboxtimeout.Name = "nud_foe_mailboxtimeout";
            // 
            // btn_foe_filedownload
            // 
            this.btn_foe_filedownload.Location = new System.Drawing.Point(10, 98);
            this.btn_foe_filedownload.Size = new System.Drawing.Size(80, 23);
            this.btn_foe_filedownload.Text = "Download";
            this.btn_foe_filedownload.Name = "btn_foe_filedownload";
            this.btn_foe_filedownload.Click += new System.EventHandler(this.btn_foe_filedownload_Click);
            // 
            // btn_foe_fileupload
            // 
            this.btn_foe_fileupload.Location = new System.Drawing.Point(96, 98);
            this.btn_foe_fileupload.Size = new System.Drawing.Size(80, 23);
            this.btn_foe_fileupload.Text = "Upload";
            this.btn_foe_fileupload.Name = "btn_foe_fileupload";
            this.btn_foe_fileupload.Click += new System.EventHandler(this.btn_foe_fileupload_Click);
            // 
            // tb_FoeResult
            // 
            this.tb_FoeResult.Location = new System.Drawing.Point(190, 100);
            this.tb_FoeResult.Size = new System.Drawing.Size(500, 20);
            this.tb_FoeResult.ReadOnly = true;
            this.tb_FoeResult.Name = "tb_FoeResult";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.rb_String);
            this.panel2.Controls.Add(this.rb_Binary);
            this.panel2.Location = new System.Drawing.Point(6, 168);
            this.panel2.Size = new System.Drawing.Size(700, 24);
            this.panel2.Name = "panel2";
            // 
            // rb_String
            // 
            this.rb_String.AutoSize = true;
            this.rb_String.Location = new System.Drawing.Point(4, 3);
            this.rb_String.Checked = true;
            this.rb_String.Text = "String";
            this.rb_String.Name = "rb_String";
            // 
            // rb_Binary
            // 
            this.rb_Binary.AutoSize = true;
            this.rb_Binary.Location = new System.Drawing.Point(120, 3);
            this.rb_Binary.Text = "Binary";
            this.rb_Binary.Name = "rb_Binary";
            this.rb_Binary.CheckedChanged += new System.EventHandler(this.rb_Binary_CheckedChanged);
            // 
            // tb_FoeFile
            // 
            this.tb_FoeFile.Location = new System.Drawing.Point(6, 198);
            this.tb_FoeFile.Size = new System.Drawing.Size(700, 260);
            this.tb_FoeFile.Multiline = true;
            this.tb_FoeFile.ReadOnly = true;
            this.tb_FoeFile.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tb_FoeFile.Name = "tb_FoeFile";
            // 
            // ilStateImages
            // 
            this.ilStateImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.ilStateImages.ImageSize = new System.Drawing.Size(16, 16);
            this.ilStateImages.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // tim_procData
            // 
            this.tim_procData.Tick += new System.EventHandler(this.tim_procData_Tick);
            // 
            // EcSlaveTestApplication
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1000, 720);
            this.Controls.Add(this.sc_mainview);
            this.Controls.Add(this.ss_status);
            this.Controls.Add(this.ms_mainMenu);
            this.MainMenuStrip = this.ms_mainMenu;
            this.Name = "EcSlaveTestApplication";
            this.Text = "EtherCAT Slave Test Application";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SlaveTestApplication_FormClosing);
            this.Load += new System.EventHandler(this.SlaveTestApplication_Load);
            ((System.ComponentModel.ISupportInitialize)(this.nup_RemotePort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_ScanBusTimeout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_StateChangeTimeout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_SS_StateChangeTimeout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_RegOffset)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_Reg_Size)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_reg_timeout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_pd_RefreshRate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_CoE_Index)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_CoE_SubIndex)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_CoE_Size)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_coe_mailboxtimeout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_FoE_Size)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_foe_mailboxtimeout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.notCntrItemBindingSource)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.gb_foe_operations.ResumeLayout(false);
            this.gb_foe_operations.PerformLayout();
            this.tp_foe.ResumeLayout(false);
            this.tp_foe.PerformLayout();
            this.gb_coe_operations.ResumeLayout(false);
            this.gb_coe_operations.PerformLayout();
            this.gb_CoE_DeviceInformation.ResumeLayout(false);
            this.gb_CoE_DeviceInformation.PerformLayout();
            this.gb_CoE_DeviceName.ResumeLayout(false);
            this.gb_CoE_DeviceName.PerformLayout();
            this.tp_coe.ResumeLayout(false);
            this.tp_coe.PerformLayout();
            this.gb_pd_Output.ResumeLayout(false);
            this.gb_pd_Output.PerformLayout();
            this.gb_PD_Input.ResumeLayout(false);
            this.gb_PD_Input.PerformLayout();
            this.gb_PD_Control.ResumeLayout(false);
            this.gb_PD_Control.PerformLayout();
            this.gb_si_HotConnect.ResumeLayout(false);
            this.gb_si_HotConnect.PerformLayout();
            this.gb_si_DC.ResumeLayout(false);
            this.gb_si_DC.PerformLayout();
            this.gb_ProcessData.ResumeLayout(false);
            this.gb_ProcessData.PerformLayout();
            this.gb_si_mailbox.ResumeLayout(false);
            this.gb_si_mailbox.PerformLayout();
            this.gb_SlaveInformation.ResumeLayout(false);
            this.gb_SlaveInformation.PerformLayout();
            this.gb_SlaveRegister.ResumeLayout(false);
            this.gb_SlaveRegister.PerformLayout();
            this.gb_SlaveStateCtrl.ResumeLayout(false);
            this.gb_SlaveStateCtrl.PerformLayout();
            this.gb_MasterState.ResumeLayout(false);
            this.gb_MasterState.PerformLayout();
            this.gb_Bustopology.ResumeLayout(false);
            this.gb_Bustopology.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tp_ProcData.ResumeLayout(false);
            this.tp_ProcData.PerformLayout();
            this.tp_Slave.ResumeLayout(false);
            this.tp_Slave.PerformLayout();
            this.tp_Master.ResumeLayout(false);
            this.tp_Master.PerformLayout();
            this.tc_navigation.ResumeLayout(false);
            this.sc_VertTop.Panel1.ResumeLayout(false);
            this.sc_VertTop.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sc_VertTop)).EndInit();
            this.sc_VertTop.ResumeLayout(false);
            this.sc_mainview.Panel1.ResumeLayout(false);
            this.sc_mainview.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sc_mainview)).EndInit();
            this.sc_mainview.ResumeLayout(false);
            this.ss_status.ResumeLayout(false);
            this.ss_status.PerformLayout();
            this.ms_mainMenu.ResumeLayout(false);
            this.ms_mainMenu.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem clearToolStripMenuItem;
    }
}
