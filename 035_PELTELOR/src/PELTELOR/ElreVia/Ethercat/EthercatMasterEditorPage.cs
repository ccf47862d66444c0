/*
 * Edits the host parameters of one master connector through Windows Forms controls. Reload copies
 * each parameter the connector has into its control and hides or disables controls whose parameter
 * is absent or not writable; it sets _bReloadActive first so the change handlers do not write the
 * loaded values back. After loading, the change handlers write edits straight to the connector
 * returned by GetConnector(ConnectorId, true), while cycle time, address recalculation and mailbox
 * gateway settings wait for Save(true). A changed cycle time is pushed into the slaves and modules
 * below the device inside one undo compound action, which is closed on the next idle or compile
 * event, or undone if an update fails. While online, two variables of the driver's function block
 * instance are watched to show the last message and a bus load figure, and online and
 * project-structure events are subscribed in OnHandleCreated and removed in OnHandleDestroyed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceIdentification;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Views;
using _3S.ElreVia.DeviceScan;
using PELTELOR.ElreVia.Ethercat.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.EdsFiles;
using PELTELOR.ElreVia.Core.Extensions;

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>
    /// Page hosted by a connector editor frame. The owner must assign ConnectorEditorFrame,
    /// ConnectorId and Editor before calling Reload, because Reload reads the connector through the
    /// frame and the online state through Editor without checking either for null. The four
    /// attributes attach help topics to the page.
    /// </summary>
    [AssociatedOnlineHelpTopic("core_EtherCAT_Configuration_Editor.chm::/_ecat_edt_master_master.htm")]
    [AssociatedOnlineHelpTopic("core_EtherCAT_Configuration_Editor.chm::/Master.htm")]
    [AssociatedOnlineHelpTopic("ELREVIA.chm::/Master.htm")]
    [AssociatedOnlineHelpTopic("core.DeviceEditorEtherCat.Editor.chm::/Master.htm")]
    public class EthercatMasterEditorPage : System.Windows.Forms.UserControl, IEditorPage, IEditorPageAppearance
    {
        /// <summary>
        /// Frame that supplies the connector and the associated device object. It is assigned
        /// through ConnectorEditorFrame, which also hooks the frame's ParameterChanged event to
        /// _ehParameterChanged.
        /// </summary>
        private IConnectorEditorFrame _ParentFrame;
        /// <summary>
        /// Project structure whose Changed event is hooked in OnHandleCreated; it is kept only so
        /// OnHandleDestroyed can unhook the same object.
        /// </summary>
        private IProjectStructure _projectStructure;
        /// <summary>
        /// Destination MAC of the first adapter, shown in dashed form. Valid edits are stored as
        /// the two dword parameters ETC_MACADRDEST1 and ETC_MACADRDEST2.
        /// </summary>
        private System.Windows.Forms.TextBox _DeviceDest;
        /// <summary>
        /// Source MAC of the first adapter; valid edits go to ETC_MACADR1 and ETC_MACADR2. The box
        /// is disabled while the network is selected by name.
        /// </summary>
        private System.Windows.Forms.TextBox _DeviceSource;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox _checkBroadcast;
        private System.Windows.Forms.Button _btnBrowse;
        private NumericalHexControl _OutAdress;
        private System.Windows.Forms.Label label6;
        private NumericalHexControl _InAdress;
        private System.Windows.Forms.Label label7;
        private ExpandableGroupBox _grpNic1;
        private ExpandableGroupBox groupBox2;
        /// <summary>
        /// Mirrors bit 0 of the ETC_AUTOCONFIG parameter. When true, updateAutoconfig hides the
        /// process image address panel and Save skips the manual configuration recalculation.
        /// </summary>
        public bool bExpertstate { get; set; } = false;

        private CheckBox _checkAutoconfig;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.TextBox _tbLastMessage;
        private System.Windows.Forms.Label label11;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ExpandableGroupBox _grpOptions;
        private System.Windows.Forms.CheckBox _ckbUseLRW;
        private ExpandableGroupBox groupBox3;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private NumericUpDownWarning numericUpDown1;
        private System.Windows.Forms.RadioButton _rbSelectByName;
        private System.Windows.Forms.RadioButton _rbSelectByMac;
        private System.Windows.Forms.TextBox _tbNetworkName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox _ckbTaskMessage;
        private System.Windows.Forms.CheckBox _ckbAutoRestart;
        private System.Windows.Forms.Label _lblPercent;
        private System.Windows.Forms.Label _lblSyncOffset;
        private NumericUpDownWarning _numSyncOffset;
        private ExpandableGroupBox _grpNic2;
        private System.Windows.Forms.RadioButton _rbRedundancySelectByName;
        private System.Windows.Forms.RadioButton _rbRedundancySelectByMac;
        private System.Windows.Forms.TextBox _tbRedundancyNetworkName;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button _btnRedundancyBrowse;
        private System.Windows.Forms.CheckBox _RedundancycheckBroadcast;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox _RedundancyDeviceSource;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox _RedundancyDeviceDest;
        private System.Windows.Forms.CheckBox _ckbEnableRedundancy;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel _panelMailbox;
        private System.Windows.Forms.Panel _panelDiagnosis;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.Panel _panelRedundancy;
        private System.Windows.Forms.Panel _panelMacAddress;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label _lblSyncMonitoring;
        private System.Windows.Forms.Label _lblSyncMonitoringus;
        private NumericUpDownWarning _numSyncMonitoring;
        private System.Windows.Forms.CheckBox _ckbSyncMonitoring;
        private VerticalProgressBar _progressBusLoad;
        private System.Windows.Forms.Label _lblBusLoad;
        private System.Windows.Forms.Label _lblPercentage;
        private System.Windows.Forms.TextBox _tbBusLoad;
        private System.Windows.Forms.RadioButton _rbDCMode3;
        private System.Windows.Forms.RadioButton _rbDCMode2;
        private System.Windows.Forms.RadioButton _rbDCMode1;
        private System.Windows.Forms.CheckBox _ckbExactName;
        private System.Windows.Forms.CheckBox _ckbExactNameSecond;
        private System.Windows.Forms.Label _lblPercentInputs;
        private System.Windows.Forms.Label _lblSyncOffsetInputs;
        private NumericUpDownWarning _numSyncOffsetInputs;
        private System.Windows.Forms.Panel _panelAddresses;
        private ExpandableGroupBox _grpMailboxGateway;
        private System.Windows.Forms.CheckBox _ckbEnableMailboxGateway;
        private IPAddressControl _IpAddressMailbox;
        private Label _lblIPAddress;
        private PictureBox pictureBox1;

        //Buffers
        private bool _bReloadActive = false;
        /// <summary>
        /// Watch references indexed like _varname. PrepareWatchParameter and OnOvrChanged start at
        /// index 1, so slot 0 stays null.
        /// </summary>
        private IOnlineVarRef[] _ovr;
        /// <summary>
        /// Count of watch slots. PrepareWatchParameter sets it to _varname.Length, which is 3, and
        /// OnOvrChanged uses it as its loop bound.
        /// </summary>
        private int _numVars;

        /// <summary>
        /// Skip changing of the device structure, because we are about to do a compound step manukally.
        /// </summary>
        private bool bSkipStructureChange = false;
        /// <summary>
        /// Set when the input or output address or the LRW option is edited. Save(true) clears it
        /// and reruns CalcManualConfig only when automatic configuration is off, so in automatic
        /// mode the flag stays set.
        /// </summary>
        private bool _bAddressChange = false;
        /// <summary>
        /// Requests a deferred Reload. _ehParameterChanged sets it for every parameter change, and
        /// the next Paint reloads and clears it.
        /// </summary>
        private bool _bReload = false;
        /// <summary>
        /// Set by SetCycletimeChanged. UpdateSlaveData does its work only when the flag is set and
        /// clears it in its outer finally block.
        /// </summary>
        private bool _bCycleTimeChange = false;
        /// <summary>
        /// Result of ETCHelper.SupportsMicroSeconds for the device, read at the start of Reload.
        /// False forces the cycle time to multiples of 1000.
        /// </summary>
        private bool _bSupportsMicroSecond = true;
        /// <summary>
        /// Variable names appended to the function block instance path. Slot 1 feeds the last
        /// message box and slot 2 the bus load display; slot 0 is skipped.
        /// </summary>
        private readonly string[] _varname = new string[3] { "", "m_sLastMessage", "m_diBytesSent" };
        /// <summary>
        /// Undo manager whose compound action UpdateSlaveData opens. Application_Idle closes the
        /// action after success, and UpdateSlaveData ends and undoes it after a failure; the field
        /// is set to null once the action is closed.
        /// </summary>
        private IUndoManager _undoMgr;
        /// <summary>
        /// Dirty flag for the mailbox gateway controls. SetProjectChange sets it and
        /// SaveMailboxGateway consumes it.
        /// </summary>
        private bool _bChanged;

        /// <summary>
        /// Only builds the controls. Connector data appears once the owner has set the frame and
        /// connector id and calls Reload.
        /// </summary>
        public EthercatMasterEditorPage()
        {
			// This call is required by the Windows.Forms Designer.
            InitializeComponent();            
        }

        /// <summary>
        /// The page is itself the control that the frame hosts.
        /// </summary>
        public System.Windows.Forms.Control Control
        {
            get { return this; }
        }

        #region Code for designer

        #region Designer
        /// <summary>
        /// Builds the control tree and wires the change handlers. Several controls get a default
        /// state here: _rbSelectByMac, _rbRedundancySelectByMac and _rbDCMode1 are checked and
        /// _grpOptions is collapsed. Each default stays in place whenever Reload finds no value to
        /// replace it. The handlers wired here also fire when Reload assigns values, which is why
        /// the ones that write parameters test _bReloadActive.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EthercatMasterEditorPage));
            this._DeviceDest = new System.Windows.Forms.TextBox();
            this._DeviceSource = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this._checkBroadcast = new System.Windows.Forms.CheckBox();
            this._btnBrowse = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this._checkAutoconfig = new System.Windows.Forms.CheckBox();
            this._grpNic1 = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._ckbExactName = new System.Windows.Forms.CheckBox();
            this._ckbEnableRedundancy = new System.Windows.Forms.CheckBox();
            this._rbSelectByName = new System.Windows.Forms.RadioButton();
            this._rbSelectByMac = new System.Windows.Forms.RadioButton();
            this._tbNetworkName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox2 = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._OutAdress = new PELTELOR.ElreVia.Ethercat.Controls.NumericalHexControl();
            this._InAdress = new PELTELOR.ElreVia.Ethercat.Controls.NumericalHexControl();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this._tbLastMessage = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.groupBox3 = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._lblPercentInputs = new System.Windows.Forms.Label();
            this._lblSyncOffsetInputs = new System.Windows.Forms.Label();
            this._numSyncOffsetInputs = new PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning();
            this._rbDCMode3 = new System.Windows.Forms.RadioButton();
            this._rbDCMode2 = new System.Windows.Forms.RadioButton();
            this._rbDCMode1 = new System.Windows.Forms.RadioButton();
            this._ckbSyncMonitoring = new System.Windows.Forms.CheckBox();
            this._lblSyncMonitoring = new System.Windows.Forms.Label();
            this._lblSyncMonitoringus = new System.Windows.Forms.Label();
            this._numSyncMonitoring = new PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning();
            this._lblPercent = new System.Windows.Forms.Label();
            this._lblSyncOffset = new System.Windows.Forms.Label();
            this._numSyncOffset = new PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.numericUpDown1 = new PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning();
            this._grpOptions = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._ckbAutoRestart = new System.Windows.Forms.CheckBox();
            this._ckbTaskMessage = new System.Windows.Forms.CheckBox();
            this._ckbUseLRW = new System.Windows.Forms.CheckBox();
            this._grpNic2 = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._ckbExactNameSecond = new System.Windows.Forms.CheckBox();
            this._rbRedundancySelectByName = new System.Windows.Forms.RadioButton();
            this._rbRedundancySelectByMac = new System.Windows.Forms.RadioButton();
            this._tbRedundancyNetworkName = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this._btnRedundancyBrowse = new System.Windows.Forms.Button();
            this._RedundancycheckBroadcast = new System.Windows.Forms.CheckBox();
            this.label9 = new System.Windows.Forms.Label();
            this._RedundancyDeviceSource = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this._RedundancyDeviceDest = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this._panelAddresses = new System.Windows.Forms.Panel();
            this._panelMailbox = new System.Windows.Forms.Panel();
            this._grpMailboxGateway = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._lblIPAddress = new System.Windows.Forms.Label();
            this._IpAddressMailbox = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
            this._ckbEnableMailboxGateway = new System.Windows.Forms.CheckBox();
            this._panelDiagnosis = new System.Windows.Forms.Panel();
            this._lblPercentage = new System.Windows.Forms.Label();
            this._tbBusLoad = new System.Windows.Forms.TextBox();
            this._progressBusLoad = new VerticalProgressBar();
            this._lblBusLoad = new System.Windows.Forms.Label();
            this.panel7 = new System.Windows.Forms.Panel();
            this._panelRedundancy = new System.Windows.Forms.Panel();
            this._panelMacAddress = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this._grpNic1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._OutAdress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._InAdress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numSyncOffsetInputs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numSyncMonitoring)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numSyncOffset)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this._grpOptions.SuspendLayout();
            this._grpNic2.SuspendLayout();
            this.panel1.SuspendLayout();
            this._panelAddresses.SuspendLayout();
            this._panelMailbox.SuspendLayout();
            this._grpMailboxGateway.SuspendLayout();
            this._panelDiagnosis.SuspendLayout();
            this.panel7.SuspendLayout();
            this._panelRedundancy.SuspendLayout();
            this._panelMacAddress.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // _DeviceDest
            // 
            resources.ApplyResources(this._DeviceDest, "_DeviceDest");
            this._DeviceDest.Name = "_DeviceDest";
            this._DeviceDest.TextChanged += new System.EventHandler(this._DeviceDest_TextChanged);
            // 
            // _DeviceSource
            // 
            resources.ApplyResources(this._DeviceSource, "_DeviceSource");
            this._DeviceSource.Name = "_DeviceSource";
            this._DeviceSource.TextChanged += new System.EventHandler(this._DeviceSource_TextChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _checkBroadcast
            // 
            resources.ApplyResources(this._checkBroadcast, "_checkBroadcast");
            this._checkBroadcast.Name = "_checkBroadcast";
            this._checkBroadcast.CheckedChanged += new System.EventHandler(this._checkBroadcast_CheckedChanged);
            // 
            // _btnBrowse
            // 
            resources.ApplyResources(this._btnBrowse, "_btnBrowse");
            this._btnBrowse.Name = "_btnBrowse";
            this._btnBrowse.Click += new System.EventHandler(this._btnBrowse_Click);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // _checkAutoconfig
            // 
            resources.ApplyResources(this._checkAutoconfig, "_checkAutoconfig");
            this._checkAutoconfig.Name = "_checkAutoconfig";
            this._checkAutoconfig.CheckedChanged += new System.EventHandler(this._checkAutoconfig_CheckedChanged);
            // 
            // _grpNic1
            // 
            this._grpNic1.BackColor = System.Drawing.Color.Transparent;
            this._grpNic1.Controls.Add(this._ckbExactName);
            this._grpNic1.Controls.Add(this._ckbEnableRedundancy);
            this._grpNic1.Controls.Add(this._rbSelectByName);
            this._grpNic1.Controls.Add(this._rbSelectByMac);
            this._grpNic1.Controls.Add(this._tbNetworkName);
            this._grpNic1.Controls.Add(this.label1);
            this._grpNic1.Controls.Add(this._btnBrowse);
            this._grpNic1.Controls.Add(this._checkBroadcast);
            this._grpNic1.Controls.Add(this.label3);
            this._grpNic1.Controls.Add(this._DeviceSource);
            this._grpNic1.Controls.Add(this.label2);
            this._grpNic1.Controls.Add(this._DeviceDest);
            this._grpNic1.ExpandedHeight = 125;
            resources.ApplyResources(this._grpNic1, "_grpNic1");
            this._grpNic1.HeaderTooltip = null;
            this._grpNic1.Name = "_grpNic1";
            // 
            // _ckbExactName
            // 
            resources.ApplyResources(this._ckbExactName, "_ckbExactName");
            this._ckbExactName.Name = "_ckbExactName";
            this._ckbExactName.UseVisualStyleBackColor = true;
            this._ckbExactName.CheckedChanged += new System.EventHandler(this._ckbExactName_CheckedChanged);
            // 
            // _ckbEnableRedundancy
            // 
            resources.ApplyResources(this._ckbEnableRedundancy, "_ckbEnableRedundancy");
            this._ckbEnableRedundancy.Name = "_ckbEnableRedundancy";
            this._ckbEnableRedundancy.UseVisualStyleBackColor = true;
            this._ckbEnableRedundancy.CheckedChanged += new System.EventHandler(this._ckbEnableRedundancy_CheckedChanged);
            // 
            // _rbSelectByName
            // 
            resources.ApplyResources(this._rbSelectByName, "_rbSelectByName");
            this._rbSelectByName.Name = "_rbSelectByName";
            this._rbSelectByName.UseVisualStyleBackColor = true;
            this._rbSelectByName.CheckedChanged += new System.EventHandler(this._rbSelectByName_CheckedChanged);
            // 
            // _rbSelectByMac
            // 
            resources.ApplyResources(this._rbSelectByMac, "_rbSelectByMac");
            this._rbSelectByMac.Checked = true;
            this._rbSelectByMac.Name = "_rbSelectByMac";
            this._rbSelectByMac.TabStop = true;
            this._rbSelectByMac.UseVisualStyleBackColor = true;
            this._rbSelectByMac.CheckedChanged += new System.EventHandler(this._rbSelectByMac_CheckedChanged);
            // 
            // _tbNetworkName
            // 
            resources.ApplyResources(this._tbNetworkName, "_tbNetworkName");
            this._tbNetworkName.Name = "_tbNetworkName";
            this._tbNetworkName.TextChanged += new System.EventHandler(this._tbNetworkName_TextChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // groupBox2
            // 
            this.groupBox2.BackColor = System.Drawing.Color.Transparent;
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this._OutAdress);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this._InAdress);
            this.groupBox2.ExpandedHeight = 78;
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.HeaderTooltip = null;
            this.groupBox2.Name = "groupBox2";
            // 
            // _OutAdress
            // 
            this._OutAdress.Hexadecimal = true;
            resources.ApplyResources(this._OutAdress, "_OutAdress");
            this._OutAdress.Name = "_OutAdress";
            this._OutAdress.TextChanged += new System.EventHandler(this._OutAdress_TextChanged);
            // 
            // _InAdress
            // 
            this._InAdress.Hexadecimal = true;
            resources.ApplyResources(this._InAdress, "_InAdress");
            this._InAdress.Name = "_InAdress";
            this._InAdress.TextChanged += new System.EventHandler(this._InAdress_TextChanged);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // _tbLastMessage
            // 
            resources.ApplyResources(this._tbLastMessage, "_tbLastMessage");
            this._tbLastMessage.Name = "_tbLastMessage";
            this._tbLastMessage.ReadOnly = true;
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = Strings.logo;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // groupBox3
            // 
            this.groupBox3.BackColor = System.Drawing.Color.Transparent;
            this.groupBox3.Collapsible = true;
            this.groupBox3.Controls.Add(this._lblPercentInputs);
            this.groupBox3.Controls.Add(this._lblSyncOffsetInputs);
            this.groupBox3.Controls.Add(this._numSyncOffsetInputs);
            this.groupBox3.Controls.Add(this._rbDCMode3);
            this.groupBox3.Controls.Add(this._rbDCMode2);
            this.groupBox3.Controls.Add(this._rbDCMode1);
            this.groupBox3.Controls.Add(this._ckbSyncMonitoring);
            this.groupBox3.Controls.Add(this._lblSyncMonitoring);
            this.groupBox3.Controls.Add(this._lblSyncMonitoringus);
            this.groupBox3.Controls.Add(this._numSyncMonitoring);
            this.groupBox3.Controls.Add(this._lblPercent);
            this.groupBox3.Controls.Add(this._lblSyncOffset);
            this.groupBox3.Controls.Add(this._numSyncOffset);
            this.groupBox3.Controls.Add(this.label5);
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.numericUpDown1);
            this.groupBox3.ExpandedHeight = 244;
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.HeaderTooltip = null;
            this.groupBox3.Name = "groupBox3";
            // 
            // _lblPercentInputs
            // 
            resources.ApplyResources(this._lblPercentInputs, "_lblPercentInputs");
            this._lblPercentInputs.Name = "_lblPercentInputs";
            // 
            // _lblSyncOffsetInputs
            // 
            resources.ApplyResources(this._lblSyncOffsetInputs, "_lblSyncOffsetInputs");
            this._lblSyncOffsetInputs.Name = "_lblSyncOffsetInputs";
            // 
            // _numSyncOffsetInputs
            // 
            resources.ApplyResources(this._numSyncOffsetInputs, "_numSyncOffsetInputs");
            this._numSyncOffsetInputs.Name = "_numSyncOffsetInputs";
            this._numSyncOffsetInputs.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._numSyncOffsetInputs.ValueChanged += new System.EventHandler(this._numSyncOffsetInputs_ValueChanged);
            // 
            // _rbDCMode3
            // 
            resources.ApplyResources(this._rbDCMode3, "_rbDCMode3");
            this._rbDCMode3.Name = "_rbDCMode3";
            this._rbDCMode3.UseVisualStyleBackColor = true;
            this._rbDCMode3.CheckedChanged += new System.EventHandler(this._rbDCMode_CheckedChanged);
            // 
            // _rbDCMode2
            // 
            resources.ApplyResources(this._rbDCMode2, "_rbDCMode2");
            this._rbDCMode2.Name = "_rbDCMode2";
            this._rbDCMode2.UseVisualStyleBackColor = true;
            this._rbDCMode2.CheckedChanged += new System.EventHandler(this._rbDCMode_CheckedChanged);
            // 
            // _rbDCMode1
            // 
            resources.ApplyResources(this._rbDCMode1, "_rbDCMode1");
            this._rbDCMode1.Checked = true;
            this._rbDCMode1.Name = "_rbDCMode1";
            this._rbDCMode1.TabStop = true;
            this._rbDCMode1.UseVisualStyleBackColor = true;
            this._rbDCMode1.CheckedChanged += new System.EventHandler(this._rbDCMode_CheckedChanged);
            // 
            // _ckbSyncMonitoring
            // 
            resources.ApplyResources(this._ckbSyncMonitoring, "_ckbSyncMonitoring");
            this._ckbSyncMonitoring.Name = "_ckbSyncMonitoring";
            this._ckbSyncMonitoring.UseVisualStyleBackColor = true;
            this._ckbSyncMonitoring.CheckedChanged += new System.EventHandler(this._ckbSyncMonitoring_CheckedChanged);
            // 
            // _lblSyncMonitoring
            // 
            resources.ApplyResources(this._lblSyncMonitoring, "_lblSyncMonitoring");
            this._lblSyncMonitoring.Name = "_lblSyncMonitoring";
            // 
            // _lblSyncMonitoringus
            // 
            resources.ApplyResources(this._lblSyncMonitoringus, "_lblSyncMonitoringus");
            this._lblSyncMonitoringus.Name = "_lblSyncMonitoringus";
            // 
            // _numSyncMonitoring
            // 
            resources.ApplyResources(this._numSyncMonitoring, "_numSyncMonitoring");
            this._numSyncMonitoring.Name = "_numSyncMonitoring";
            this._numSyncMonitoring.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._numSyncMonitoring.ValueChanged += new System.EventHandler(this._numSyncMonitoring_ValueChanged);
            // 
            // _lblPercent
            // 
            resources.ApplyResources(this._lblPercent, "_lblPercent");
            this._lblPercent.Name = "_lblPercent";
            // 
            // _lblSyncOffset
            // 
            resources.ApplyResources(this._lblSyncOffset, "_lblSyncOffset");
            this._lblSyncOffset.Name = "_lblSyncOffset";
            // 
            // _numSyncOffset
            // 
            resources.ApplyResources(this._numSyncOffset, "_numSyncOffset");
            this._numSyncOffset.Name = "_numSyncOffset";
            this._numSyncOffset.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._numSyncOffset.ValueChanged += new System.EventHandler(this._numSyncOffset_ValueChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // numericUpDown1
            // 
            resources.ApplyResources(this.numericUpDown1, "numericUpDown1");
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.numericUpDown1.ValueChanged += new System.EventHandler(this.numericUpDown1_ValueChanged);
            // 
            // _grpOptions
            // 
            this._grpOptions.BackColor = System.Drawing.Color.Transparent;
            this._grpOptions.Collapsed = true;
            this._grpOptions.Collapsible = true;
            this._grpOptions.Controls.Add(this._ckbAutoRestart);
            this._grpOptions.Controls.Add(this._ckbTaskMessage);
            this._grpOptions.Controls.Add(this._ckbUseLRW);
            this._grpOptions.ExpandedHeight = 118;
            resources.ApplyResources(this._grpOptions, "_grpOptions");
            this._grpOptions.HeaderTooltip = null;
            this._grpOptions.Name = "_grpOptions";
            // 
            // _ckbAutoRestart
            // 
            resources.ApplyResources(this._ckbAutoRestart, "_ckbAutoRestart");
            this._ckbAutoRestart.Name = "_ckbAutoRestart";
            this._ckbAutoRestart.UseVisualStyleBackColor = true;
            this._ckbAutoRestart.CheckedChanged += new System.EventHandler(this._ckbAutoRestart_CheckedChanged);
            // 
            // _ckbTaskMessage
            // 
            resources.ApplyResources(this._ckbTaskMessage, "_ckbTaskMessage");
            this._ckbTaskMessage.Name = "_ckbTaskMessage";
            this._ckbTaskMessage.UseVisualStyleBackColor = true;
            this._ckbTaskMessage.CheckedChanged += new System.EventHandler(this._ckbTaskMessage_CheckedChanged);
            // 
            // _ckbUseLRW
            // 
            resources.ApplyResources(this._ckbUseLRW, "_ckbUseLRW");
            this._ckbUseLRW.Name = "_ckbUseLRW";
            this._ckbUseLRW.UseVisualStyleBackColor = true;
            this._ckbUseLRW.CheckedChanged += new System.EventHandler(this._ckbUseLRW_CheckedChanged);
            // 
            // _grpNic2
            // 
            this._grpNic2.BackColor = System.Drawing.Color.Transparent;
            this._grpNic2.Controls.Add(this._ckbExactNameSecond);
            this._grpNic2.Controls.Add(this._rbRedundancySelectByName);
            this._grpNic2.Controls.Add(this._rbRedundancySelectByMac);
            this._grpNic2.Controls.Add(this._tbRedundancyNetworkName);
            this._grpNic2.Controls.Add(this.label8);
            this._grpNic2.Controls.Add(this._btnRedundancyBrowse);
            this._grpNic2.Controls.Add(this._RedundancycheckBroadcast);
            this._grpNic2.Controls.Add(this.label9);
            this._grpNic2.Controls.Add(this._RedundancyDeviceSource);
            this._grpNic2.Controls.Add(this.label10);
            this._grpNic2.Controls.Add(this._RedundancyDeviceDest);
            this._grpNic2.ExpandedHeight = 125;
            resources.ApplyResources(this._grpNic2, "_grpNic2");
            this._grpNic2.HeaderTooltip = null;
            this._grpNic2.Name = "_grpNic2";
            // 
            // _ckbExactNameSecond
            // 
            resources.ApplyResources(this._ckbExactNameSecond, "_ckbExactNameSecond");
            this._ckbExactNameSecond.Name = "_ckbExactNameSecond";
            this._ckbExactNameSecond.UseVisualStyleBackColor = true;
            this._ckbExactNameSecond.CheckedChanged += new System.EventHandler(this._ckbExactNameSecond_CheckedChanged);
            // 
            // _rbRedundancySelectByName
            // 
            resources.ApplyResources(this._rbRedundancySelectByName, "_rbRedundancySelectByName");
            this._rbRedundancySelectByName.Name = "_rbRedundancySelectByName";
            this._rbRedundancySelectByName.UseVisualStyleBackColor = true;
            this._rbRedundancySelectByName.CheckedChanged += new System.EventHandler(this._rbRedundancySelectByName_CheckedChanged);
            // 
            // _rbRedundancySelectByMac
            // 
            resources.ApplyResources(this._rbRedundancySelectByMac, "_rbRedundancySelectByMac");
            this._rbRedundancySelectByMac.Checked = true;
            this._rbRedundancySelectByMac.Name = "_rbRedundancySelectByMac";
            this._rbRedundancySelectByMac.TabStop = true;
            this._rbRedundancySelectByMac.UseVisualStyleBackColor = true;
            this._rbRedundancySelectByMac.CheckedChanged += new System.EventHandler(this._rbRedundancySelectByMac_CheckedChanged);
            // 
            // _tbRedundancyNetworkName
            // 
            resources.ApplyResources(this._tbRedundancyNetworkName, "_tbRedundancyNetworkName");
            this._tbRedundancyNetworkName.Name = "_tbRedundancyNetworkName";
            this._tbRedundancyNetworkName.TextChanged += new System.EventHandler(this._tbRedundancyNetworkName_TextChanged);
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // _btnRedundancyBrowse
            // 
            resources.ApplyResources(this._btnRedundancyBrowse, "_btnRedundancyBrowse");
            this._btnRedundancyBrowse.Name = "_btnRedundancyBrowse";
            this._btnRedundancyBrowse.Click += new System.EventHandler(this._btnRedundancyBrowse_Click);
            // 
            // _RedundancycheckBroadcast
            // 
            resources.ApplyResources(this._RedundancycheckBroadcast, "_RedundancycheckBroadcast");
            this._RedundancycheckBroadcast.Name = "_RedundancycheckBroadcast";
            this._RedundancycheckBroadcast.CheckedChanged += new System.EventHandler(this._RedundancycheckBroadcast_CheckedChanged);
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // _RedundancyDeviceSource
            // 
            resources.ApplyResources(this._RedundancyDeviceSource, "_RedundancyDeviceSource");
            this._RedundancyDeviceSource.Name = "_RedundancyDeviceSource";
            this._RedundancyDeviceSource.TextChanged += new System.EventHandler(this._RedundancyDeviceSource_TextChanged);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // _RedundancyDeviceDest
            // 
            resources.ApplyResources(this._RedundancyDeviceDest, "_RedundancyDeviceDest");
            this._RedundancyDeviceDest.Name = "_RedundancyDeviceDest";
            this._RedundancyDeviceDest.TextChanged += new System.EventHandler(this._RedundancyDeviceDest_TextChanged);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this._panelAddresses);
            this.panel1.Controls.Add(this._panelMailbox);
            this.panel1.Controls.Add(this._panelDiagnosis);
            this.panel1.Controls.Add(this.panel7);
            this.panel1.Controls.Add(this._panelRedundancy);
            this.panel1.Controls.Add(this._panelMacAddress);
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Name = "panel1";
            // 
            // _panelAddresses
            // 
            this._panelAddresses.Controls.Add(this.groupBox2);
            resources.ApplyResources(this._panelAddresses, "_panelAddresses");
            this._panelAddresses.Name = "_panelAddresses";
            // 
            // _panelMailbox
            // 
            this._panelMailbox.Controls.Add(this._grpMailboxGateway);
            resources.ApplyResources(this._panelMailbox, "_panelMailbox");
            this._panelMailbox.Name = "_panelMailbox";
            // 
            // _grpMailboxGateway
            // 
            this._grpMailboxGateway.Controls.Add(this._lblIPAddress);
            this._grpMailboxGateway.Controls.Add(this._IpAddressMailbox);
            this._grpMailboxGateway.Controls.Add(this._ckbEnableMailboxGateway);
            resources.ApplyResources(this._grpMailboxGateway, "_grpMailboxGateway");
            this._grpMailboxGateway.Name = "_grpMailboxGateway";
            this._grpMailboxGateway.TabStop = false;
            // 
            // _lblIPAddress
            // 
            resources.ApplyResources(this._lblIPAddress, "_lblIPAddress");
            this._lblIPAddress.Name = "_lblIPAddress";
            // 
            // _IpAddressMailbox
            // 
            this._IpAddressMailbox.AddressBytes = new byte[4];
            this._IpAddressMailbox.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this._IpAddressMailbox, "_IpAddressMailbox");
            this._IpAddressMailbox.Name = "_IpAddressMailbox";
            this._IpAddressMailbox.ReadOnly = false;
            this._IpAddressMailbox.FieldChangedEvent += new System.EventHandler<PELTELOR.ElreVia.Controls.Controls.FieldChangedEventArgs>(this._IpAddressMailbox_FieldChangedEvent);
            // 
            // _ckbEnableMailboxGateway
            // 
            resources.ApplyResources(this._ckbEnableMailboxGateway, "_ckbEnableMailboxGateway");
            this._ckbEnableMailboxGateway.Name = "_ckbEnableMailboxGateway";
            this._ckbEnableMailboxGateway.UseVisualStyleBackColor = true;
            this._ckbEnableMailboxGateway.CheckedChanged += new System.EventHandler(this._ckbEnableMailboxGateway_CheckedChanged);
            // 
            // _panelDiagnosis
            // 
            this._panelDiagnosis.Controls.Add(this._lblPercentage);
            this._panelDiagnosis.Controls.Add(this._tbBusLoad);
            this._panelDiagnosis.Controls.Add(this._progressBusLoad);
            this._panelDiagnosis.Controls.Add(this._lblBusLoad);
            this._panelDiagnosis.Controls.Add(this._tbLastMessage);
            this._panelDiagnosis.Controls.Add(this.label11);
            resources.ApplyResources(this._panelDiagnosis, "_panelDiagnosis");
            this._panelDiagnosis.Name = "_panelDiagnosis";
            // 
            // _lblPercentage
            // 
            resources.ApplyResources(this._lblPercentage, "_lblPercentage");
            this._lblPercentage.Name = "_lblPercentage";
            // 
            // _tbBusLoad
            // 
            resources.ApplyResources(this._tbBusLoad, "_tbBusLoad");
            this._tbBusLoad.Name = "_tbBusLoad";
            this._tbBusLoad.ReadOnly = true;
            // 
            // _progressBusLoad
            // 
            resources.ApplyResources(this._progressBusLoad, "_progressBusLoad");
            this._progressBusLoad.Name = "_progressBusLoad";
            this._progressBusLoad.Step = 1;
            this._progressBusLoad.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            // 
            // _lblBusLoad
            // 
            resources.ApplyResources(this._lblBusLoad, "_lblBusLoad");
            this._lblBusLoad.Name = "_lblBusLoad";
            // 
            // panel7
            // 
            resources.ApplyResources(this.panel7, "panel7");
            this.panel7.Controls.Add(this._grpOptions);
            this.panel7.Controls.Add(this.groupBox3);
            this.panel7.Name = "panel7";
            // 
            // _panelRedundancy
            // 
            this._panelRedundancy.Controls.Add(this._grpNic2);
            resources.ApplyResources(this._panelRedundancy, "_panelRedundancy");
            this._panelRedundancy.Name = "_panelRedundancy";
            // 
            // _panelMacAddress
            // 
            this._panelMacAddress.Controls.Add(this._grpNic1);
            resources.ApplyResources(this._panelMacAddress, "_panelMacAddress");
            this._panelMacAddress.Name = "_panelMacAddress";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this._checkAutoconfig);
            this.panel3.Controls.Add(this.pictureBox1);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // EthercatMasterEditorPage
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panel1);
            this.Name = "EthercatMasterEditorPage";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.EthercatMasterEditorPage_Paint);
            this._grpNic1.ResumeLayout(false);
            this._grpNic1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._OutAdress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._InAdress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numSyncOffsetInputs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numSyncMonitoring)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numSyncOffset)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            this._grpOptions.ResumeLayout(false);
            this._grpOptions.PerformLayout();
            this._grpNic2.ResumeLayout(false);
            this._grpNic2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this._panelAddresses.ResumeLayout(false);
            this._panelMailbox.ResumeLayout(false);
            this._grpMailboxGateway.ResumeLayout(false);
            this._grpMailboxGateway.PerformLayout();
            this._panelDiagnosis.ResumeLayout(false);
            this._panelDiagnosis.PerformLayout();
            this.panel7.ResumeLayout(false);
            this._panelRedundancy.ResumeLayout(false);
            this._panelMacAddress.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion Designer
        #endregion

        /// <summary>
        /// The page supplies no icon.
        /// </summary>
        public System.Drawing.Icon Icon
        {
            get { return null; }
        }

        /// <summary>
        /// Localized page title taken from the string resources.
        /// </summary>
        public string PageName
        {
            get { return Strings.EtherCATMasterPageName; }
        }

        /// <summary>
        /// Owning connector editor. It supplies IsOnline in Reload and OnLoad, GetHost in
        /// CreateWatchParameter and the project handle in OnHandleCreated.
        /// </summary>
        internal EthercatMasterConnectorEditor Editor { get; set; }

        /// <summary>
        /// Refills the controls from the connector. The Load methods run in a fixed order;
        /// PrepareWatchParameter then rebuilds the online watches before the reload flag is
        /// cleared, and the online-only controls are shown or hidden last.
        /// </summary>
        public void Reload()
		{
            // Keeps the change handlers from writing back the values assigned below. It is cleared
            // only after the loads and the watch setup.
            _bReloadActive = true;

            // The address limits are set before LoadAutoConfig assigns the stored addresses. If an
            // assignment throws, LoadAutoConfig traces the error and the control keeps its value.
            _InAdress.Minimum = 1;
            _InAdress.Maximum = 536870911.875M;
            _OutAdress.Minimum = 1;
            _OutAdress.Maximum = 536870911.875M;
            
            SuspendLayout();
            
            // Must be known before LoadCycletime runs, because LoadCycletime takes the cycle time
            // minimum, increment and rounding from it.
            _bSupportsMicroSecond = ETCHelper.SupportsMicroSeconds(_ParentFrame.GetAssociatedDeviceObject(false));

            IConnector con = _ParentFrame.GetConnector(this.ConnectorId, false);
            // With no connector nothing is loaded and the method returns here.
            if (con == null)
                return;

            _checkBroadcast.Enabled = true;
            
            // Loaded first. LoadMac hides _panelMacAddress unless all four MAC parameters are
            // present, and the hide setting below may hide it as well.
            LoadMac(con);

			//process hide broadcast parameter
            if(con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_HIDEBROWSEBUTTON))
            {
                bool bHide = false;
                // bool.TryParse accepts only true or false in any letter case. Any other text
                // leaves bHide false, so the browse buttons stay visible.
                bool.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_HIDEBROWSEBUTTON).Value, out bHide);
                _btnBrowse.Visible = !bHide;
                _btnRedundancyBrowse.Visible = !bHide;
            }

            if (con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_HIDENICSETTINGS))
            {
                bool bHide = false;
                bool.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_HIDENICSETTINGS).Value, out bHide);
                // Hides both adapter panels. LoadSecondAdapter runs later and sets
                // _panelRedundancy visibility again from the redundancy parameter.
                _panelMacAddress.Visible = !bHide;
                _panelRedundancy.Visible = !bHide;
            }

            LoadAutoConfig(con);
            // Has to follow LoadAutoConfig, because it reads the bExpertstate value that
            // LoadAutoConfig has just set.
            updateAutoconfig();
            LoadCycletime(con);
            LoadNetwork(con);
            LoadOptions(con);
            LoadSyncOffset(con);
            LoadSecondAdapter(con);
            LoadSyncWindow(con);
            LoadSyncMode(con);
            LoadMailboxGateway(con);

            this.ResumeLayout();
            // Runs after layout resumes, while _bReloadActive is still set.
            PrepareWatchParameter();
            _bReloadActive = false;

            // The diagnosis panel, with the last message and bus load, is shown only while the
            // editor is online. Later login and logout events toggle it.
            _panelDiagnosis.Visible = Editor.IsOnline;
            _ckbAutoRestart.Visible = EtherCATAdaption.AutoRestartSlavesVisible;
            _ckbTaskMessage.Visible = EtherCATAdaption.MessagePerTaskVisible;

            // The options group starts collapsed and is expanded when any of the three options is
            // checked. The non-short-circuit | evaluates all three operands and gives the same
            // result as ||.
            if (_ckbUseLRW.Checked | _ckbAutoRestart.Checked | _ckbTaskMessage.Checked)
            {
                _grpOptions.Collapsed = false;
            }
        }

        /// <summary>
        /// Reads the process image addresses and the automatic configuration flag. The address
        /// values are IEC integer literals decoded by the language model converter.
        /// </summary>
        private void LoadAutoConfig(IConnector con)
        {
            // Converter from IEC literal text to a value and its type.
            var Lang = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            object _Object;
            TypeClass _Width;

            //IN address.
            string stAddress = con.HostParameterSet.GetParameter(ETCConstants.ETC_PIMAGEINADR).Value;
            // An empty parameter value leaves the address control unchanged.
            if (stAddress.Length != 0)
            {
                try
                {
                    // The converted value is unboxed to ulong. A failure in parsing, unboxing or
                    // assigning to the control is caught and traced, and the control keeps its
                    // previous value.
                    Lang.GetInteger(stAddress, out _Object, out _Width);
                    ulong ullAddr = (ulong)_Object;
                    _InAdress.Value = ullAddr;
                }
                catch(Exception ex)
                {
                    Trace.TraceError(ex.Message);
                }
            }
            //Output Address
            stAddress = con.HostParameterSet.GetParameter(ETCConstants.ETC_PIMAGEOUTADR).Value;
            // Decoded and handled on failure the same way as the input address.
            if (stAddress.Length != 0)
            {
                try
                {
                    Lang.GetInteger(stAddress, out _Object, out _Width);
                    ulong ullAddr = (ulong)_Object;
                    _OutAdress.Value = ullAddr;
                }
                catch (Exception ex)
                {
                    Trace.TraceError(ex.Message);
                }
            }
            //Autoconfig
            if (con.HostParameterSet.Contains(ETCConstants.ETC_AUTOCONFIG))
            {
                IParameter par = con.HostParameterSet.GetParameter(ETCConstants.ETC_AUTOCONFIG);
                // Access None hides the checkbox and Read disables it; in both cases its value is
                // still loaded.
                if (par.GetAccessRight(false) == AccessRight.None)
                {
                    _checkAutoconfig.Visible = false;
                }
                if (par.GetAccessRight(false) == AccessRight.Read)
                {
                    _checkAutoconfig.Enabled = false;
                }
                int aconf;
                // Only bit 0 counts. A value of 3 gives 3 & 1 = 1 and a checked box, while 2 gives
                // 0; unparseable text parses to 0 and leaves the box unchecked.
                int.TryParse(par.Value, out aconf);
                // Assigns the checkbox and bExpertstate together. If the checkbox handler fires,
                // it returns at once because a reload is active.
                _checkAutoconfig.Checked = bExpertstate = (aconf & 1) != 0;
            }
            else
            {
                //Autoconfig not supported for master
                _checkAutoconfig.Visible = false;
            }
        }

        /// <summary>
        /// Loads how the first adapter is selected (by MAC or by network name), the exact-name
        /// option and the name itself.
        /// </summary>
        private void LoadNetwork(IConnector con)
        {
            if (con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SELECTNETWORKBYNAME))
            {
                string product = con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SELECTNETWORKBYNAME).Value;
                if(!(string.IsNullOrEmpty(product)))
                {
                    bool bSelectByName;
                    // Assigning the radio buttons runs their handlers, which switch _tbNetworkName
                    // and _DeviceSource on or off but skip the parameter write during reload. An
                    // unparseable value parses as false and selects by MAC.
                    bool.TryParse(product, out bSelectByName);
                    _rbSelectByMac.Checked = !bSelectByName;
                    _rbSelectByName.Checked = bSelectByName;
                }
            }
            else
            {
                // Without the selection parameter, selection by name is not offered, so the name
                // box and both radio buttons are disabled.
                _tbNetworkName.Enabled = false;
                _rbSelectByMac.Enabled = false;
                _rbSelectByName.Enabled = false;
            }

            // Here a null result from GetParameter is what marks the parameter as absent.
            IParameter par = con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_COMPARENETWORKNAME);
            if (par != null)
            {
                bool bExactName;
                bool.TryParse(par.Value, out bExactName);
                _ckbExactName.Checked = bExactName;
                // The option is editable only if its parameter is writable and selection by name
                // is active.
                _ckbExactName.Enabled = ((par.GetAccessRight(false) == AccessRight.ReadWrite) || (par.GetAccessRight(false) == AccessRight.Write)) && _rbSelectByName.Checked;
            }
            else
            {
                _ckbExactName.Visible = false;
            }

            if (con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_NETWORKNAME))
            {
                string product = con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_NETWORKNAME).Value;
                if (!(string.IsNullOrEmpty(product)))
                {
                    // Quotes are removed because the write handlers store the name wrapped in
                    // them; a stored 'Port A' shows as Port A.
                    _tbNetworkName.Text = product.Replace("'", "").Replace("\"","");
                }
            }
        }

        /// <summary>
        /// Loads the redundancy adapter settings. The redundancy checkbox appears only when the
        /// connector has ETC_ENABLESECONDADAPTER.
        /// </summary>
        private void LoadSecondAdapter(IConnector con)
        {
            _ckbEnableRedundancy.Visible = con.HostParameterSet.Contains(ETCConstants.ETC_ENABLESECONDADAPTER);
            if (_ckbEnableRedundancy.Visible)
            {
                string product = null;
                bool bEnable = false;
                product = con.HostParameterSet.GetParameter(ETCConstants.ETC_ENABLESECONDADAPTER).Value;
                if (!(string.IsNullOrEmpty(product)))
                {
                    bool.TryParse(product, out bEnable);
                }
                // If the state changes, this assignment fires _ckbEnableRedundancy_CheckedChanged,
                // which updates panel visibility even during reload. The next line sets the same
                // visibility.
                _ckbEnableRedundancy.Checked = bEnable;
                _panelRedundancy.Visible = _ckbEnableRedundancy.Checked;
                // Errors from reading the second MAC pair are dropped, so the second network
                // settings still load.
                try
                {
                    LoadSecondMac(con);
                }
                catch
                {

                }
                LoadSecondNetwork(con);
            }
            else
            {
                _panelRedundancy.Visible = false;
            }
        }

        /// <summary>
        /// Unlike the first adapter's MACs, the second adapter's MACs are stored as strings that
        /// PrmDataUtil converts to and from 6-byte arrays.
        /// </summary>
        private void LoadSecondMac(IConnector con)
        {
            if(con.HostParameterSet.Contains(ETCConstants.ETC_SECONDMACADR) && con.HostParameterSet.Contains(ETCConstants.ETC_SECONDMACADRDEST))
            {
                MacAddress mac1 = new MacAddress();
                MacAddress mac2 = new MacAddress();
                string product = null;
                product = con.HostParameterSet.GetParameter(ETCConstants.ETC_SECONDMACADR).Value;
                if (!(string.IsNullOrEmpty(product)))
                {
                    // An empty value leaves mac1 unset, and IsValid below decides whether the text
                    // box is filled.
                    mac1.SetMacAddress(PrmDataUtil.ConvertStringToArray(product, 6));
                }
                product = con.HostParameterSet.GetParameter(ETCConstants.ETC_SECONDMACADRDEST).Value;
                if (!(string.IsNullOrEmpty(product)))
                {
                    mac2.SetMacAddress(PrmDataUtil.ConvertStringToArray(product, 6));
                }
                if (mac1.IsValid)
                {
                    _RedundancyDeviceSource.Text = mac1.GetDashedMacAddress();
                }
                if (mac2.IsValid)
                {
                    _RedundancyDeviceDest.Text = mac2.GetDashedMacAddress();

                    // An all-ones destination is the broadcast address: the broadcast box is
                    // checked and the destination box locked. Any other valid address unlocks the
                    // box.
                    if (mac2.GetMacAddress().CompareTo("FFFFFFFFFFFF") == 0)
                    {
                        _RedundancycheckBroadcast.Checked = true;
                        _RedundancyDeviceDest.Enabled = false;
                    }
                    else
                    {
                        _RedundancyDeviceDest.Enabled = true;
                    }
                }
            }
            else
            {
                // Both second-adapter MAC parameters are needed; if either is absent, the
                // redundancy panel is hidden.
                _panelRedundancy.Visible = false;
            }
        }

        /// <summary>
        /// Same steps as LoadNetwork, applied to the redundancy adapter's controls and parameters.
        /// </summary>
        private void LoadSecondNetwork(IConnector con)
        {
            if (con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SECONDSELECTNETWORKBYNAME))
            {
                string product = con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SECONDSELECTNETWORKBYNAME).Value;
                if (!(string.IsNullOrEmpty(product)))
                {
                    bool bSelectByName;
                    bool.TryParse(product, out bSelectByName);
                    _rbRedundancySelectByMac.Checked = !bSelectByName;
                    _rbRedundancySelectByName.Checked = bSelectByName;
                }
            }
            else
            {
                _tbRedundancyNetworkName.Enabled = false;
                _rbRedundancySelectByMac.Enabled = false;
                _rbRedundancySelectByName.Enabled = false;
            }

            IParameter par = con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_COMPARESECONDNETWORKNAME);
            if (par != null)
            {
                bool bExactName;
                bool.TryParse(par.Value, out bExactName);
                _ckbExactNameSecond.Checked = bExactName;
                _ckbExactNameSecond.Enabled = ((par.GetAccessRight(false) == AccessRight.ReadWrite) || (par.GetAccessRight(false) == AccessRight.Write)) && _rbRedundancySelectByName.Checked;
            }
            else
            {
                _ckbExactNameSecond.Visible = false;
            }

            if (con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SECONDNETWORKNAME))
            {
                string product = con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SECONDNETWORKNAME).Value;
                if (!(string.IsNullOrEmpty(product)))
                {
                    _tbRedundancyNetworkName.Text = product.Replace("'", "").Replace("\"", "");
                }
            }
        }

        /// <summary>
        /// Loads the two sync offset values, each limited to -50..50 in steps of 10. When a
        /// parameter is absent, its control and labels are hidden.
        /// </summary>
        private void LoadSyncOffset(IConnector con)
        {
            if(con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SYNCOFFSET))
            {
                _numSyncOffset.Minimum = -50;
                _numSyncOffset.Maximum = 50;
                _numSyncOffset.Increment = 10;
                sbyte syncOffset;
                // Values are parsed as sbyte. A stored 30 is shown as 30. A stored 70 parses but
                // fails the range check, so the control keeps its value. A stored 200 exceeds
                // sbyte, so TryParse yields 0 and 0 is shown.
                sbyte.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SYNCOFFSET).Value, out syncOffset);

                if (syncOffset >= -50 && syncOffset <= 50)
                {
                    _numSyncOffset.Value = syncOffset;
                }
            }
            else
            {
                _numSyncOffset.Visible = false;
                _lblPercent.Visible = false;
                _lblSyncOffset.Visible = false;
            }

            if (con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SYNCOFFSETINPUTS))
            {
                _numSyncOffsetInputs.Minimum = -50;
                _numSyncOffsetInputs.Maximum = 50;
                _numSyncOffsetInputs.Increment = 10;
                sbyte syncOffset;
                // Same parsing and range rule as the output offset above.
                sbyte.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SYNCOFFSETINPUTS).Value, out syncOffset);

                if (syncOffset >= -50 && syncOffset <= 50)
                {
                    _numSyncOffsetInputs.Value = syncOffset;
                }
            }
            else
            {
                _numSyncOffsetInputs.Visible = false;
                _lblPercentInputs.Visible = false;
                _lblSyncOffsetInputs.Visible = false;
            }
        }

        /// <summary>
        /// Loads the three option checkboxes. An absent parameter disables its checkbox, while an
        /// empty value leaves the checkbox as it is.
        /// </summary>
        private void LoadOptions(IConnector con)
        {
            if (con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_ENABLETASKMESSAGE))
            {
                string product = con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_ENABLETASKMESSAGE).Value;
                if (!(string.IsNullOrEmpty(product)))
                {
                    bool bEnable;
                    bool.TryParse(product, out bEnable);
                    _ckbTaskMessage.Checked = bEnable;
                }
            }
            else
            {
                _ckbTaskMessage.Enabled = false;
            }

            if (con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SLAVEAUTORESTART))
            {
                string product = con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SLAVEAUTORESTART).Value;
                if (!(string.IsNullOrEmpty(product)))
                {
                    bool bEnable;
                    bool.TryParse(product, out bEnable);
                    _ckbAutoRestart.Checked = bEnable;
                }
            }
            else
            {
                _ckbAutoRestart.Enabled = false;
            }

            if (con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_USELRW))
            {
                _ckbUseLRW.Enabled = true;
                bool lrw = false;
                bool.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_USELRW).Value, out lrw);
                // Only a stored true changes the checkbox; false or unparseable text leaves its
                // current state.
                if (lrw == true)
                {
                    _ckbUseLRW.Checked = true;
                }
            }
            else
            {
                _ckbUseLRW.Enabled = false;
            }
        }

        /// <summary>
        /// Sets the cycle time limits and value. With microsecond support the range is 100..1000000
        /// in steps of 100; otherwise it is 1000..1000000 in steps of 1000.
        /// </summary>
        private void LoadCycletime(IConnector con)
        {
            numericUpDown1.Minimum = 0;
            numericUpDown1.Maximum = 1000000;

            if (_bSupportsMicroSecond)
            {
                numericUpDown1.Minimum = 100;
                numericUpDown1.Increment = 100;
            }
            else
            {
                numericUpDown1.Minimum = 1000;
                numericUpDown1.Increment = 1000;
            }

            if (con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_CYCLETIME))
            {
                string product = con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_CYCLETIME).Value;
                // An empty value leaves the control unchanged; unparseable text parses as 0.
                if (product.Length != 0)
                {
                    long cycle;
                    long.TryParse(product, out cycle);
                    // Without microsecond support the value is rounded down to a multiple of 1000
                    // by integer division, so 2500 becomes 2000.
                    if (!_bSupportsMicroSecond)
                        cycle = (cycle / 1000) * 1000;
                    try
                    {
                        // A value outside the control's range may throw; the error is traced and
                        // the control keeps its value.
                        numericUpDown1.Value = cycle;
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Maps the sync mode parameter onto the three DC mode radio buttons: 0, 1 and 2 select the
        /// first, second and third.
        /// </summary>
        private void LoadSyncMode(IConnector con)
        {
            if (con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SYNCMODE))
            {
                IParameter par = con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SYNCMODE);
                // Access None hides the three buttons and stops loading; Read disables them.
                if (par.GetAccessRight(false) == AccessRight.None)
                {
                    _rbDCMode1.Visible   = false;
                    _rbDCMode2.Visible   = false;
                    _rbDCMode3.Visible   = false;
                    return;
                }
                else if (par.GetAccessRight(false) == AccessRight.Read)
                {
                    _rbDCMode1.Enabled = false;
                    _rbDCMode2.Enabled = false;
                    _rbDCMode3.Enabled = false;
                }

                // The third button's enabled state is then set from CheckExternalSyncMode.
                bool bSyncModeSupported = ETCHelper.CheckExternalSyncMode(con as IIoProvider);
                _rbDCMode3.Enabled = bSyncModeSupported;

                uint dcMode;
                uint.TryParse(par.Value, out dcMode);
                // Unparseable text parses as 0 and selects the first button. A number above 2
                // checks no button, so the previous choice remains (the first button by default).
                switch (dcMode)
                {
                    case 0:
                        _rbDCMode1.Checked = true;
                        break;
                    case 1:
                        _rbDCMode2.Checked = true;
                        break;
                    case 2:
                        _rbDCMode3.Checked = true;
                        // A stored mode 2 on a connector without external sync support is still
                        // loaded, but an error marker is set on the button.
                        if (!bSyncModeSupported)
                        {
                            errorProvider1.SetError(_rbDCMode3, Strings.ErrorNoExternalSync);
                        }
                        else
                        {
                            errorProvider1.SetError(_rbDCMode3, string.Empty);
                        }
                        break;
                }
            }
            else
            {
                _rbDCMode1.Visible = false;
                _rbDCMode2.Visible = false;
                _rbDCMode3.Visible = false;
            }
        }

        /// <summary>
        /// Loads the sync window monitoring value. The parameter is in nanoseconds, and the control
        /// shows microseconds in the range 1..32768 in steps of 10; a stored 0 means monitoring is
        /// off.
        /// </summary>
        private void LoadSyncWindow(IConnector con)
        {
            if(con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SYNCWINDOWMONITORING))
            {
                _numSyncMonitoring.Minimum = 1;
                _numSyncMonitoring.Maximum = 32768;
                _numSyncMonitoring.Increment = 10;

                uint syncwindow;
                uint.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SYNCWINDOWMONITORING).Value, out syncwindow);
                if (syncwindow > 0)
                {
                    _ckbSyncMonitoring.Checked = true;
                    // Rounds up to whole microseconds: 1500 ns gives (1500 + 999) / 1000 = 2, 1000
                    // ns gives 1, and 1 ns gives 1.
                    syncwindow = (syncwindow + 999) / 1000; //conversion from ns to us
                    // The value is clamped to the control's range; 40000000 ns becomes 40000 µs
                    // and is shown as 32768.
                    if (syncwindow > _numSyncMonitoring.Maximum)
                    {
                        _numSyncMonitoring.Value = _numSyncMonitoring.Maximum;
                    }
                    else if (syncwindow < _numSyncMonitoring.Minimum)
                    {
                        _numSyncMonitoring.Value = _numSyncMonitoring.Minimum;
                    }
                    else
                    {
                        _numSyncMonitoring.Value = syncwindow;
                    }
                }
                else
                {
                    // Monitoring is off: the box is unchecked, the input disabled and the value
                    // reset to the minimum of 1.
                    _ckbSyncMonitoring.Checked = false;
                    _numSyncMonitoring.Enabled = false;
                    _numSyncMonitoring.Value = _numSyncMonitoring.Minimum;
                }
            }
            else
            {
                _ckbSyncMonitoring.Visible  = false;
                _lblSyncMonitoring.Visible   = false;
                _lblSyncMonitoringus.Visible = false;
                _numSyncMonitoring.Visible   = false;
            }
        }

        /// <summary>
        /// Loads the first adapter's MACs. Each MAC is stored as two uint parameters that are
        /// assigned to FirstDWord and SecondDWord. All four parameters must exist or the MAC panel
        /// is hidden; unparseable parts become 0, and any exception is traced.
        /// </summary>
        private void LoadMac(IConnector con)
        {
            try
            {
                if (con.HostParameterSet.Contains(ETCConstants.ETC_MACADR1) && con.HostParameterSet.Contains(ETCConstants.ETC_MACADR2) && con.HostParameterSet.Contains(ETCConstants.ETC_MACADRDEST1) && con.HostParameterSet.Contains(ETCConstants.ETC_MACADRDEST2))
                {
                    MacAddress mac1 = new MacAddress();
                    MacAddress mac2 = new MacAddress();
                    uint product;
                    uint.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MACADR1).Value, out product);
                    mac1.FirstDWord = product;
                    uint.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MACADR2).Value, out product);
                    mac1.SecondDWord = product;
                    uint.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MACADRDEST1).Value, out product);
                    mac2.FirstDWord = product;
                    uint.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MACADRDEST2).Value, out product);
                    mac2.SecondDWord = product;
                    if (mac1.IsValid)
                    {
                        _DeviceSource.Text = mac1.GetDashedMacAddress();
                    }
                    if (mac2.IsValid)
                    {
                        _DeviceDest.Text = mac2.GetDashedMacAddress();

                        // A destination equal to the broadcast address checks the broadcast box
                        // and locks the destination text box.
                        if (mac2.GetMacAddress().CompareTo("FFFFFFFFFFFF") == 0)
                        {
                            _checkBroadcast.Checked = true;
                            _DeviceDest.Enabled = false;
                        }
                        else
                        {
                            _DeviceDest.Enabled = true;
                        }
                    }
                }
                else
                {
                    _panelMacAddress.Visible = false;
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
            }
        }

        #region IEditorPage Members

        /// <summary>
        /// Frame the page works on. Assigning a frame hooks its ParameterChanged event. Assigning
        /// null while a frame is set unhooks the handler and returns, leaving _ParentFrame as it
        /// was.
        /// </summary>
        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get { return _ParentFrame; }
            set
            {
                if (value == null && _ParentFrame != null)
                {
                    // Removal works with a new delegate instance, because delegates with the same
                    // target and method compare equal.
                    _ParentFrame.ParameterChanged -= new ParameterChangedEventHandler(_ehParameterChanged);
                    return;
                }
                _ParentFrame = value;
                if (_ParentFrame != null)
                {
                    _ParentFrame.ParameterChanged += new ParameterChangedEventHandler(_ehParameterChanged);
                }
            }
        }

        /// <summary>
        /// Identifier passed to GetConnector on every read and write of the connector.
        /// </summary>
        public int ConnectorId { get; set; }

        #endregion

        #region watch variables from registered plugin

        /// <summary>
        /// Detaches OnOvrChanged from each live watch, releases the watch and clears its slot; the
        /// array itself is kept.
        /// </summary>
        private void ReleaseWatches()
        {
            if (_ovr != null)
            {
                for (int i = 0; i < _ovr.Length; i++)
                {
                    if (_ovr[i] != null)
                    {
                        _ovr[i].Changed -= new OnlineVarRefEventHandler(OnOvrChanged);
                        _ovr[i].Release();
                        _ovr[i] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the watches for _varname. It is called from Reload, after login, after an
        /// application download and on operating state changes. The path prefix is the instance
        /// variable of the driver function block, or the device name when no such block is found.
        /// </summary>
        public void PrepareWatchParameter()
        {
            string strFBName = string.Empty;

            _numVars = _varname.Length;
            ReleaseWatches();
            _ovr = new IOnlineVarRef[_numVars];

            //get communication instance
            IDeviceObject deviceObj = this.ConnectorEditorFrame?.GetAssociatedDeviceObject(false);
            if (deviceObj == null)
                return;
            // Scans every required library of every connector. The last function block whose name
            // matches, ignoring case, supplies the prefix; for example, an instance named Drv
            // gives the path Drv.m_sLastMessage.
            foreach (IConnector2 connector in deviceObj.Connectors)
            {
                foreach (IRequiredLib lib in connector.DriverInfo.RequiredLibs)
                {
                    foreach (IFbInstance fbInst in lib.FbInstances)
                    {
                        if (fbInst.FbName.ToLowerInvariant() == "iodrvethercat")
                            strFBName = fbInst.Instance.Variable + ".";
                    }
                }
            }
            if (string.IsNullOrEmpty(strFBName))
            {
                // Fallback prefix: the device object's name followed by a dot.
                strFBName = deviceObj.MetaObject.Name + ".";
            }
            // Slot 0 is skipped. Only slot 2's result is used, to show or hide the four bus load
            // controls; slot 1's result is ignored.
            for (int i = 1; i < _numVars; i++)
            {
                bool bResult = CreateWatchParameter(strFBName, i);
                if (i == 2)
                {
                    _progressBusLoad.Visible = bResult;
                    _lblBusLoad.Visible = bResult;
                    _tbBusLoad.Visible = bResult;
                    _lblPercentage.Visible = bResult;
                }
            }
        }

        /// <summary>
        /// Creates one watch for stFBName plus _varname[nIndex]. It returns false only when the
        /// variable has no address information or creating the watch throws. With no IO application
        /// or no compile context, it creates nothing and returns true.
        /// </summary>
        private bool CreateWatchParameter(string stFBName, int nIndex)
        {
            Guid ioApplication = Guid.Empty;

            IMetaObject metaObject = Editor.GetHost();
            if (metaObject != null)
            {
                IDeviceObject2 deviceObject = metaObject.Object as IDeviceObject2;
                if (deviceObject != null)
                {
                    // The IO application GUID of the host device's driver is the application in
                    // which the variable path is resolved.
                    ioApplication = (deviceObject.DriverInfo as IDriverInfo2).IoApplication;
                }     
            }
            if (ioApplication != Guid.Empty)
            {
                //first release old watch
                if (_ovr[nIndex] != null)
                {
                    _ovr[nIndex].Changed -= new OnlineVarRefEventHandler(OnOvrChanged);
                    _ovr[nIndex].Release();
                    _ovr[nIndex] = null;
                }

                IVarRef varRef = null;
                try
                {
                    //do this only when online
                    if (APEnvironment.LanguageModelMgr.GetCompileContext(ioApplication) != null)
                    {
                        string stPath = stFBName + _varname[nIndex];
                        // GetVarReference resolves the path in the IO application, and a watch is
                        // created only when the variable has address information.
                        varRef = APEnvironment.LanguageModelMgr.GetVarReference(ioApplication, stPath);
                        if (varRef.AddressInfo != null)
                        {
                            _ovr[nIndex] = APEnvironment.OnlineMgr.CreateWatch(varRef);
                            _ovr[nIndex].Changed += new OnlineVarRefEventHandler(OnOvrChanged);
                            // Calling the handler at once shows the current value without waiting
                            // for the first change.
                            OnOvrChanged(_ovr[nIndex]);
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Updates the diagnosis controls for whichever watched slot raised the change. The display
        /// is chosen by value type: a string goes to the last message box and an int to the bus
        /// load controls.
        /// </summary>
        void OnOvrChanged(IOnlineVarRef varRef)
        {
            for (int i = 1; i < _numVars; i++)
            {
                if ((varRef == _ovr[i]))
                {
                    // A watch that is not in state Ok shows its state in angle brackets for the
                    // message slot, and greys out the bus load controls for slot 2.
                    if (varRef.State != VarRefState.Ok)
                    {
                        switch (i)
                        {
                            case 1:
                                _tbLastMessage.Text = "< " + varRef.State.ToString() + " >";
                                break;
                            case 2:
                                _progressBusLoad.Enabled = false;
                                _tbBusLoad.Enabled = false;
                                break;
                        }
                        continue;
                    }
                    if (varRef.Value is string)
                    {
                        string strValue = (string)varRef.Value;
                        _tbLastMessage.Text = strValue;
                    }
                    if (varRef.Value is int)
                    {
                        // Bus load is the int divided by 125000 and capped at 100; 6250000 gives
                        // 50, and 20000000 gives 160, which is shown as 100.
                        int nBusLoad = Math.Min(((int)varRef.Value / 125000), 100);
                        _progressBusLoad.Value = nBusLoad;
                        _tbBusLoad.Text = nBusLoad.ToString();
                        _progressBusLoad.Enabled = true;
                        _tbBusLoad.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Operating state changes rebuild all watches.
        /// </summary>
        void OnOperatingChange(object sender, OnlineEventArgs e)
		{
			PrepareWatchParameter();
		}

		void OnApplicationStateChanged(object sender, OnlineEventArgs e)
		{
			// Clears the last message when the application reported by the event has state
			// NotLoaded; an application the manager cannot find is ignored.
			IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(e.GuidObject);
			if (app == null)
				return;
			if (app.ApplicationState == ApplicationState.NotLoaded)
			{
                _tbLastMessage.Text = string.Empty;
			}
		}

        void OnlineMgr_AfterDeviceLogin(object sender, OnlineEventArgs e)
        {
            // After login the diagnosis panel is shown and the watches are built, since they are
            // created only when a compile context exists.
            _panelDiagnosis.Visible = true;
            PrepareWatchParameter();
        }

        void OnlineMgr_AfterDeviceLogout(object sender, OnlineEventArgs e)
        {
            // Logout only hides the panel; the watches stay until the next rebuild or until the
            // handle is destroyed.
            _panelDiagnosis.Visible = false;
        }

        #endregion watch variables from registered plugin

        protected override void OnHandleCreated(EventArgs e)
        {
            // These subscriptions are tied to the window handle and are removed again in
            // OnHandleDestroyed.
            APEnvironment.OnlineMgr.ApplicationStateChanged += new ApplicationStateChangedEventHandler(OnApplicationStateChanged);
            ((PELTELOR.ElreVia.Core.Online.IOnlineManager13)APEnvironment.OnlineMgr).OperatingStateChanged += new OperatingStateChangedEventHandler(OnOperatingChange);
            APEnvironment.OnlineMgr.AfterDeviceLogin += new AfterDeviceLoginEventHandler(OnlineMgr_AfterDeviceLogin);
            APEnvironment.OnlineMgr.AfterDeviceLogout += new AfterDeviceLogoutEventHandler(OnlineMgr_AfterDeviceLogout);
            ((PELTELOR.ElreVia.Core.Online.IOnlineManager6)APEnvironment.OnlineMgr).AfterApplicationDownload += new AfterApplicationDownloadEventHandler(OnlineMgr_AfterApplicationDownload);

            // The project handle is found through a null-conditional chain; if any link is null,
            // the project structure is not watched.
            int? projectHandle = Editor?.ConnectorEditorFrame?.GetAssociatedDeviceObject(false)?.MetaObject?.ProjectHandle;
            if (projectHandle.HasValue)
            {
                try
                {
                    // A failure while getting the project structure or hooking its Changed event
                    // is only traced.
                    _projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(projectHandle.Value);
                    _projectStructure.Changed += new PSChangedEventHandler(OnProjectStructureChanged);
                }
                catch (Exception ex)
                {
                    Trace.TraceError(ex.Message);
                }
            }

            base.OnHandleCreated(e);
        }

        void OnlineMgr_AfterApplicationDownload(object sender, OnlineEventArgs e)
        {
            // A download can change variable addresses, so the watches are rebuilt.
            PrepareWatchParameter();
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Removes every subscription made in OnHandleCreated and then releases the watches, so
            // no change callback reaches the page after its handle is gone.
            base.OnHandleDestroyed(e);

            if (_projectStructure != null)
            {
                _projectStructure.Changed -= new PSChangedEventHandler(OnProjectStructureChanged);
                _projectStructure = null;
            }

            APEnvironment.OnlineMgr.ApplicationStateChanged -= new ApplicationStateChangedEventHandler(OnApplicationStateChanged);
            ((PELTELOR.ElreVia.Core.Online.IOnlineManager13)APEnvironment.OnlineMgr).OperatingStateChanged -= new OperatingStateChangedEventHandler(OnOperatingChange);
            APEnvironment.OnlineMgr.AfterDeviceLogin -= new AfterDeviceLoginEventHandler(OnlineMgr_AfterDeviceLogin);
            APEnvironment.OnlineMgr.AfterDeviceLogout -= new AfterDeviceLogoutEventHandler(OnlineMgr_AfterDeviceLogout);
            ((PELTELOR.ElreVia.Core.Online.IOnlineManager6)APEnvironment.OnlineMgr).AfterApplicationDownload -= new AfterApplicationDownloadEventHandler(OnlineMgr_AfterApplicationDownload);

            ReleaseWatches();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // When the page loads while online, monitoring resumes on each existing watch.
            if (Editor != null && Editor.IsOnline)
            {
                if (_ovr != null)
                {
                    foreach (IOnlineVarRef ovr in _ovr)
                    {
                        if (ovr != null)
                        {
                            ovr.ResumeMonitoring();
                        }
                    }
                }
            }
        }

        private void OnProjectStructureChanged(object sender, PSChangedEventArgs e)
        {
            // Set while UpdateSlaveData modifies the slaves, so the structure changes caused by
            // the page itself do not trigger a reload.
            if (bSkipStructureChange)
            {
                return;
            }

            //Only the Step-Operations are of interest here.
            //The Begin and End compound action are called two many times.
            //All manual structure modifications will have compound Open/Close.
            if (e is PSChangedEventArgs3)
            {
                // Changes that arrive as undo or redo steps return without a reload.
                if ((e as PSChangedEventArgs3).TransactionContext == TransactionContext.Step_Redo
                    || ((e as PSChangedEventArgs3).TransactionContext == TransactionContext.Step_Undo))
                {
                    return;
                }
            }
            try
            {
                bool bMoved = false;
                // If any link in the chain is null, ownguid is null and the comparison below is
                // never true, so nothing reloads.
                Guid? ownguid = Editor?.ConnectorEditorFrame?.GetAssociatedDeviceObject(false)?.MetaObject?.ObjectGuid;
                foreach (IPSChange ps in e.Changes)
                {
                    if (ps.Action == PSChangeAction.ObjectMoved)
                    {
                        // A move reloads the page only when the moved object is a slave listed in
                        // ETCNotification.SlaveBuffer and its master is this page's device. The
                        // first such move ends the scan.
                        if (ETCNotification.SlaveBuffer.DeviceGuids.Contains(ps.AffectedNode.ObjectGuid))
                        {
                            IMetaObject master = ETCNotification.GetMaster(ps.AffectedNode.ProjectHandle, ps.AffectedNode.ObjectGuid);
                            if (master != null && master.ObjectGuid == ownguid)
                            {
                                bMoved = true;
                                break;
                            }
                        }
                    }
                }
                if (bMoved)
                    Reload();
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
            }
        }

        /// <summary>
        /// Reacts to parameter changes reported by the frame. A change of the cycle time parameter
        /// is copied into numericUpDown1 at once and marks the cycle time as changed for the next
        /// Save. Every change requests a full Reload on the next Paint.
        /// </summary>
        private void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            if (e.Parameter.Id == (long)ETCConstants.ETC_MASTER_CYCLETIME)
            {
                // The previous reload flag is saved and restored in finally, so a call made during
                // Reload does not end the reload state early.
                bool oldReload = _bReloadActive;
                try
                {
                    _bReloadActive = true;
                    if (!string.IsNullOrEmpty(e.Parameter.Value))
                    {
                        long cycle;
                        long.TryParse(e.Parameter.Value, out cycle);
                        // Same rounding as in LoadCycletime; without microsecond support, 2500
                        // becomes 2000.
                        if (!_bSupportsMicroSecond)
                            cycle = (cycle / 1000) * 1000;
                        try
                        {
                            numericUpDown1.Value = cycle;
                        }
                        catch (Exception ex)
                        {
                            Trace.TraceError(ex.Message);
                        }

                        // Marks the cycle time for propagation to the slaves in UpdateSlaveData,
                        // even though the control's own change handler was suppressed.
                        SetCycletimeChanged();
                    }
                }
                finally
                {
                    _bReloadActive = oldReload;
                }
            }
            _bReload = true;
        }

        /// <summary>
        /// Checking the box writes the broadcast address as the two destination dwords and locks
        /// the text box. If the text changes, _DeviceDest_TextChanged also runs and stores the same
        /// value. Unchecking only unlocks the box and keeps the address until it is edited.
        /// </summary>
        private void _checkBroadcast_CheckedChanged(object sender, EventArgs e)
        {
            if (_bReloadActive)
                return;

            if (_checkBroadcast.Checked)
            {
                MacAddress mac = new MacAddress("FF-FF-FF-FF-FF-FF");
                _DeviceDest.Text = mac.GetDashedMacAddress();
                _DeviceDest.Enabled = false;
                IConnector conn = _ParentFrame.GetConnector(this.ConnectorId, true);
                if (conn != null)
                {
                    conn.HostParameterSet.GetParameter(ETCConstants.ETC_MACADRDEST1).Value = mac.FirstDWord.ToString();
                    conn.HostParameterSet.GetParameter(ETCConstants.ETC_MACADRDEST2).Value = mac.SecondDWord.ToString();
                }
            }
            else
            {
                _DeviceDest.Enabled = true;
            }
        }

        private void _DeviceDest_TextChanged(object sender, EventArgs e)
        {		
            if (_bReloadActive == true)
                return;

            //New DeviceDestination MAC
            MacAddress NewMacAddress = new MacAddress(_DeviceDest.Text);
            
            // An invalid address only shows an error marker; nothing is written until the text
            // parses.
            if(!NewMacAddress.IsValid)
            {
                errorProvider1.SetError(_DeviceDest, Strings.Wrong_MACAddress);
            }
            else
            {
                errorProvider1.SetError(_DeviceDest, null);

                // A valid address is stored as two dwords, and then the text is replaced by the
                // dashed form.
                IConnector conn = _ParentFrame.GetConnector(this.ConnectorId, true);
                if (conn != null)
                {
                    conn.HostParameterSet.GetParameter(ETCConstants.ETC_MACADRDEST1).Value = NewMacAddress.FirstDWord.ToString();
                    conn.HostParameterSet.GetParameter(ETCConstants.ETC_MACADRDEST2).Value = NewMacAddress.SecondDWord.ToString();
                }

                //Set editor control to same position
                int oldSelectionIndex = _DeviceDest.SelectionStart;

                //Set new mac address string
                _DeviceDest.Text = NewMacAddress.GetDashedMacAddress();

                //restore selection position
                _DeviceDest.Select(oldSelectionIndex, 0);
            }
        }

        private void _DeviceSource_TextChanged(object sender, EventArgs e)
        {
			if(_bReloadActive == true)
                return;

            //New DeviceSource MAC
            MacAddress NewMacAddress = new MacAddress(_DeviceSource.Text);
            
            // Same flow as _DeviceDest_TextChanged, for the source address and ETC_MACADR1 and
            // ETC_MACADR2.
            if(!NewMacAddress.IsValid)
            {
                errorProvider1.SetError(_DeviceSource,Strings.Wrong_MACAddress);
            }
            else
            {
                errorProvider1.SetError(_DeviceSource,null);

                IConnector conn = _ParentFrame.GetConnector(this.ConnectorId, true);
                if (conn != null)
                {
                    conn.HostParameterSet.GetParameter(ETCConstants.ETC_MACADR1).Value = NewMacAddress.FirstDWord.ToString();
                    conn.HostParameterSet.GetParameter(ETCConstants.ETC_MACADR2).Value = NewMacAddress.SecondDWord.ToString();
                }
                //Set editor control to same position
                int oldSelectionIndex = _DeviceSource.SelectionStart;

                //Set new mac address string
                _DeviceSource.Text = NewMacAddress.GetDashedMacAddress();

                //restore selection position
                _DeviceSource.Select(oldSelectionIndex,0);
            }
        }

        /// <summary>
        /// Writes the input address as the decimal text of the control's value, unlike the IEC
        /// literal decoding in LoadAutoConfig, and marks the address as changed for Save.
        /// </summary>
        private void _InAdress_TextChanged(object sender, EventArgs e)
        {
            if (_bReloadActive == true)
                return;

            IConnector conn = _ParentFrame.GetConnector(this.ConnectorId, true);
            if (conn != null)
            {
                conn.HostParameterSet.GetParameter(ETCConstants.ETC_PIMAGEINADR).Value = _InAdress.Value.ToString();
            }
            _bAddressChange = true;
        }

        /// <summary>
        /// Output-address counterpart of _InAdress_TextChanged.
        /// </summary>
        private void _OutAdress_TextChanged(object sender, EventArgs e)
        {
            if (_bReloadActive == true)
                return;

            IConnector conn = _ParentFrame.GetConnector(this.ConnectorId, true);
            if(conn != null)
            {
                conn.HostParameterSet.GetParameter(ETCConstants.ETC_PIMAGEOUTADR).Value = _OutAdress.Value.ToString();
            }
            _bAddressChange = true;
        }

        /// <summary>
        /// Lets the user pick a network adapter of the online device for the first adapter. When
        /// redundancy is enabled, the second adapter's MAC is excluded from the list so both
        /// adapters cannot pick the same one.
        /// </summary>
        private void _btnBrowse_Click(object sender, EventArgs e)
        {
            string stMacAddress, stNetworkName;
            string stExcludedMacAddress = string.Empty;
            if(_ckbEnableRedundancy.Checked)
            {
                stExcludedMacAddress = _RedundancyDeviceSource.Text;
            }
            stMacAddress = SelectAdapter(out stNetworkName, stExcludedMacAddress);
            // The choice is applied through the text boxes, whose TextChanged handlers validate
            // and store the MAC and the network name. An empty result leaves both unchanged.
            if (string.IsNullOrEmpty(stMacAddress) == false)
            {
                _DeviceSource.Text = stMacAddress;
                _tbNetworkName.Text = stNetworkName.Replace("'","$'");
            }
        }

        /// <summary>
        /// Shows the adapter dialog and returns the chosen MAC, with the adapter name in
        /// stNetworkName and each single quote escaped as $'. It returns an empty string when the
        /// host has no GUID, no online device exists, the dialog ends without a selection or an
        /// exception occurs. Exceptions and an empty host GUID are reported through the message
        /// service.
        /// </summary>
        private string SelectAdapter(out string stNetworkName, string stExcludeMacAddress)
        {
            string stMacAddress = string.Empty;
            stNetworkName = string.Empty;
            // Dashes are removed and letters upper-cased so the value can be compared with the
            // adapters' stMacAddress in FillAdapters.
            stExcludeMacAddress = stExcludeMacAddress.Replace("-","").ToUpperInvariant();
            try
            {
                NetworkAdaptersForm adapterform = new NetworkAdaptersForm();

                Guid guid = ((IConnector3)_ParentFrame.GetConnector(ConnectorId, false)).GetHost().MetaObject.ObjectGuid;
                if (guid == Guid.Empty)
                {
                    // An empty host GUID is reported with the no-gateway message.
                    APEnvironment.MessageService.Error(Strings.No_Gateway, "No_Gateway", new object[] { });
                    return stMacAddress;
                }
                IOnlineDevice dev2 = APEnvironment.OnlineMgr.GetOnlineDevice(guid);
                // With no online device for the host, the method returns silently with an empty
                // MAC.
                if (dev2 == null)
                    return stMacAddress;

                FillAdapters(stExcludeMacAddress, adapterform, dev2);

                adapterform.ShowDialog();

                if (adapterform.GetSelectedAdapter() != null)
                {
                    stMacAddress = adapterform.GetSelectedAdapter().stMacAddress;
                    stNetworkName = adapterform.GetSelectedAdapter().stName.Replace("'", "$'");
                }
                return stMacAddress;
            }
            catch (DeviceNotConnectedException ex)
            {
                APEnvironment.MessageService.Error(ex.Message.ToString(), "DeviceNotConnectedException", new object[] { });
            }
            catch (InvalidOnlineConfigException ex)
            {
                APEnvironment.MessageService.Error(ex.Message.ToString(), "InvalidOnlineConfigException", new object[] { });
            }
            catch (EndOfBufferException)
            {
                // An EndOfBufferException while reading the adapter list is shown with the
                // unknown-adapter message.
                APEnvironment.MessageService.Error(Strings.ErrorAdapterUnkown, "EndOfBufferException", new object[] { });
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message.ToString(), "Exception", new object[] { });
            }

            return stMacAddress;
        }

        /// <summary>
        /// Adds every adapter returned for the device except the one whose MAC equals
        /// stExcludeMacAddress under ordinal string comparison. A null list adds no adapters.
        /// </summary>
        private static void FillAdapters(string stExcludeMacAddress, NetworkAdaptersForm adapterform, IOnlineDevice dev2)
        {
            NetworkAdapter[] adapters = BrowseNetworkAdapters.GetAdapters(dev2);
            if (adapters != null)
            {
                foreach (var ad in adapters)
                {
                    if (ad.stMacAddress != stExcludeMacAddress)
                        adapterform.AddAdapter(ad);
                }
            }
        }

        /// <summary>
        /// In automatic configuration the address controls are disabled and their panel hidden; in
        /// manual mode they are shown.
        /// </summary>
        private void updateAutoconfig()
        {
            _OutAdress.Enabled = !bExpertstate;
            _InAdress.Enabled = !bExpertstate;
            _panelAddresses.Visible = !bExpertstate;
        }

        /// <summary>
        /// Toggles automatic configuration. While bit 0 of ETC_AUTOCONFIG changes, the page is
        /// disabled and shows a wait cursor. When switching to manual, the addresses are
        /// recalculated. The editor is then saved, and other open device editors with
        /// identification type 65 are reloaded. The finally block re-enables everything.
        /// </summary>
        private void _checkAutoconfig_CheckedChanged(object sender, EventArgs e)
        {
            // _bReload is saved before the guard and restored in finally, so reload requests
            // raised through _ehParameterChanged by this handler's own writes are dropped.
            bool wasReload = _bReload;

            if (_bReloadActive)
                return;

            try
            {
                _bReload = false;
                this.Enabled = false;
                APEnvironment.FrameForm.Cursor = Cursors.WaitCursor;
                _checkAutoconfig.Enabled = false;

                IConnector conn = _ParentFrame.GetConnector(this.ConnectorId, true);
                IParameter param = conn != null ? conn.HostParameterSet.GetParameter(ETCConstants.ETC_AUTOCONFIG) : null;

                if (param != null)
                {
                    int curVal;
                    int.TryParse(param.Value, out curVal);
                    if (_checkAutoconfig.Checked)
                    {
                        // Other bits are kept: a stored 6 becomes 6 | 1 = 7 when checked, and a
                        // stored 7 becomes 7 & ~1 = 6 when unchecked.
                        conn.HostParameterSet.GetParameter(ETCConstants.ETC_AUTOCONFIG).Value = (curVal | 1).ToString();
                        bExpertstate = true;
                    }
                    else
                    {
                        conn.HostParameterSet.GetParameter(ETCConstants.ETC_AUTOCONFIG).Value = (curVal & ~1).ToString();
                        bExpertstate = false;
                    }
                }
                // Runs even when the parameter is absent; bExpertstate then keeps its previous
                // value.
                updateAutoconfig();

                if (!bExpertstate && conn != null)
                {
                    // Switching to manual recalculates the address configuration for the device.
                    ETCHelper.CalcManualConfig(conn.GetDeviceObject().MetaObject, true);
                }

                //Commit changes to project structure in order to have all data by the drop notification.
                ConnectorEditorFrame.Editor.Save(true);

                // Reload the open slave editors, because they may still hold outdated parameters.
                var editors = APEnvironment.Engine.EditorManager.GetEditors();
                // The page's own editor is skipped when reloading the others.
                Guid curEditorGuid = ConnectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject.ObjectGuid;

                foreach (var editor in editors)
                {
                    if (editor.ObjectGuid == curEditorGuid)
                        continue;
                    try
                    {
                        var dev = editor.GetObjectToRead().Object as IDeviceObject;
                        if (dev == null)
                            continue;
                        // Only editors whose device has identification type 65 are reloaded; a
                        // failure while reading one editor is traced and the loop continues.
                        if (dev.DeviceIdentification.Type == 65)
                            editor.Reload();
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError(ex.Message);
                    }
                }

                ((IView)ConnectorEditorFrame).Control.Select();
                // Runs ETCNotification.CheckData on the device; with no connector it receives
                // null.
                ETCNotification.CheckData(conn?.GetDeviceObject());
            }
            finally
            {
                //Restore button from above (or if exception raised)
                _checkAutoconfig.Enabled = true;

                APEnvironment.FrameForm.Cursor = Cursors.Default;
                this.Enabled = true;
                _bReload = wasReload;
            }
        }

        /// <summary>
        /// Handles user edits to the cycle time. The value is not written here; it reaches the
        /// slaves and the connector when Save(true) runs UpdateSlaveData.
        /// </summary>
        private void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            if (_bReloadActive)
                return;

            uint value = 0;
            try
            {
                // The flag is set before the conversion, so it is set even if the conversion below
                // throws.
                SetCycletimeChanged();
                value = (uint)numericUpDown1.Value;
                if (!_bSupportsMicroSecond)
                {
                    // Rounds down to a multiple of 1000, so 2500 becomes 2000. The rounded value
                    // is written back under _bReloadActive so that this handler does not run
                    // again.
                    value = (value / 1000) * 1000;
                    if (value != (uint)numericUpDown1.Value)
                    {
                        try
                        {
                            _bReloadActive = true;
                            numericUpDown1.Value = value;
                        }
                        finally
                        {
                            _bReloadActive = false;
                        }
                    }
                }

                errorProvider1.SetError(numericUpDown1, null);
                // If GetConnector with true returns null, the page reloads from the stored state.
                if (_ParentFrame.GetConnector(this.ConnectorId, true) == null)
                {
                    Reload();
                }
            }
            catch
            {
                // Any exception, such as a value that does not convert to uint, shows an error
                // marker on the control.
                errorProvider1.SetError(numericUpDown1, "This is not a valid master cycle time");
            }
        }

        /// <summary>
        /// Only called by page owner! Not by the property page itself!
        /// </summary>
        public void Save(bool bCommit)
        {
            // Only a commit does any work. The order is: mailbox gateway settings, then a pending
            // cycle time change for the slaves, then a manual address recalculation if addresses
            // changed. In automatic mode _bAddressChange stays set, so the recalculation waits for
            // a later commit in manual mode.
            if (bCommit)
            {
                SaveMailboxGateway();
                UpdateSlaveData();
                if (_bAddressChange)
                {
                    if (!bExpertstate)
                    {
                        //Rerun manual calc cause of address change.
                        _bAddressChange = false;
                        ETCHelper.CalcManualConfig(ConnectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject, true);
                    }
                }
            }
        }

        /// <summary>
        /// Update one slave and subordinate modules in rge underlying project.
        /// Prefers the IEditor instance over the IMetaObject.
        /// </summary>
        private bool UpdateOneSlave(Guid guidSlave, int nProjectHandle)
        {
            // Updates one slave with the current cycle time. An open editor for the slave is
            // preferred, the last match winning; otherwise the object is checked out from the
            // object manager. Returns true when the slave object was found and passed to
            // UpdateSlaveData without an exception.
            bool bReturn = false;
            bool b = false;
            IEditor edit = null;
            foreach (var editor in APEnvironment.Engine.EditorManager.GetEditors())
            {
                if (editor.ObjectGuid == guidSlave)
                {
                    b = true;
                    edit = editor;
                }
            }

            IMetaObject metaObject;

            if (b == false)
            {
                metaObject = null;
                try
                {
                    // ETCNotification.SkipModifiedEvent stays true while the object is checked out
                    // and is reset in finally.
                    ETCNotification.SkipModifiedEvent = true;
                    metaObject = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guidSlave);
                    if (metaObject != null)
                    {
                        ETCHelper.UpdateSlaveData(((IDeviceObject)metaObject.Object).Connectors[0], (int)numericUpDown1.Value);
                        bReturn = true;
                    }
                }
                catch (Exception ex)
                {
                    Trace.TraceError(ex.Message);
                }
                finally
                {
                    if (metaObject != null && metaObject.IsToModify)
                    {
                        // Hands the object back to the object manager with bReturn as the second
                        // argument, so a failed update passes false.
                        APEnvironment.ObjectMgr.SetObject(metaObject, bReturn, null);
                    }
                    ETCNotification.SkipModifiedEvent = false;
                }
            }
            else
            {
                // When an editor is open, the object is saved through it with the delta flag
                // returned by UpdateSlaveData.
                metaObject = edit.GetObjectToModify();
                if (metaObject != null)
                {
                    bool bDelta = ETCHelper.UpdateSlaveData(((IDeviceObject)metaObject.Object).Connectors[0], (int)numericUpDown1.Value);
                    edit.Save(bDelta);
                    bReturn = true;
                }
            }
            return bReturn;
        }

        /// <summary>
        /// Updates Im_ and Om_ bases (and CycleTime parameters) in all the line slaves and their modules
        /// </summary>
        private bool UpdateSlavesRecursive(int nProjectHandle, Guid[] subguids)
        {
            // Walks the objects below the master depth first. Explicit connectors are descended
            // into. Devices of type 65 are updated through UpdateOneSlave and their children
            // walked. Each device is also offered to UpdateModule. A false result from
            // UpdateOneSlave or from a nested walk stops the loop and returns false.
            bool bReturn = true;
            foreach (var subguid in subguids)
            {
                IMetaObject child = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, subguid);

                if (child.Object is IExplicitConnector)
                {
                    if (UpdateSlavesRecursive(nProjectHandle, child.SubObjectGuids) == false)
                    {
                        bReturn = false;
                        break;
                    }
                }

                IDeviceObject device = child.Object as IDeviceObject;

                if (device != null)
                {
                    if (device.DeviceIdentification.Type == 65)
                    {
                        if (UpdateOneSlave(subguid, nProjectHandle) == false)
                        {
                            bReturn = false;
                            break;
                        }
                        if (UpdateSlavesRecursive(nProjectHandle, child.SubObjectGuids) == false)
                        {
                            bReturn = false;
                            break;
                        }
                    }

                    // The module result is OR-ed into bReturn.
                    bReturn |= UpdateModule(nProjectHandle, subguid, device);
                    if (bReturn == false)
                        break;
                }
            }
            return bReturn;
        }

        /// <summary>
        /// Updates a device of type 68 through UpdateOneSlave when one of its connectors has
        /// ETC_NUMBER_OF_SDO_ADDRESS or ETC_NUMBER_OF_IDN_ADDRESS; for any other device it returns
        /// false.
        /// </summary>
        private bool UpdateModule(int nProjectHandle, Guid subguid, IDeviceObject device)
        {
            bool bReturn = false;

            if (device.DeviceIdentification.Type == 68)
            {
                var contains = false;
                foreach (IConnector connector in device.Connectors)
                {
                    if (connector.HostParameterSet.Contains(ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS))
                    {
                        contains = true;
                        break;
                    }
                    if (connector.HostParameterSet.Contains(ETCConstants.ETC_NUMBER_OF_IDN_ADDRESS))
                    {
                        contains = true;
                        break;
                    }
                }
                if (contains)
                {
                    bReturn = UpdateOneSlave(subguid, nProjectHandle);
                }
            }
            return bReturn;
        }

        /// <summary>
        /// Flags the cycle time for propagation by UpdateSlaveData.
        /// </summary>
        private void SetCycletimeChanged()
        {
            _bCycleTimeChange = true;
        }

        /// <summary>
        /// Pushes a changed cycle time to the slaves and modules under the master, and then to the
        /// task configuration and the connector, inside one undo compound action. On failure the
        /// action is ended and undone and the page reloads.
        /// </summary>
        private void UpdateSlaveData()
        {
            if (!_bCycleTimeChange)
                return;

            // bSkipStructureChange, set next, makes OnProjectStructureChanged ignore the structure
            // events that these updates raise.
            try
            {
                //This is necessary cause the undomanager by the project structure
                //can't be suspended by hand. But as we do no changes, there should be no undo step recorded.
                //(Not only by the manipulation of the IOnline* module.)
                bSkipStructureChange = true;

                IDeviceObject device = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                Guid ownguid = device.MetaObject.ObjectGuid;
                Int32 nProjectHandle = device.MetaObject.ProjectHandle;

                bool weOk = true;

                _undoMgr = APEnvironment.ObjectMgr.GetUndoManager(nProjectHandle);
                try
                {
                    // With no undo manager, the updates run without a compound action.
                    _undoMgr?.BeginCompoundAction("Ethercat");

                    weOk = UpdateSlavesRecursive(nProjectHandle, device.MetaObject.SubObjectGuids);

                    if (weOk)
                    {
                        ETCGlobalVariable globVars = new ETCGlobalVariable();
                        // Only after all slaves succeed is the task configuration checked with the
                        // new cycle time and the value written to the connector.
                        globVars.CheckTaskconfig(false, numericUpDown1.Value.ToString(), ownguid);

                        // The compound action is then left open; Application_Idle closes it on the
                        // first idle event or before the next compile, whichever comes first.
                        IConnector conn = _ParentFrame.GetConnector(this.ConnectorId, true);
                        if (conn != null)
                        {
                            conn.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_CYCLETIME).Value = numericUpDown1.Value.ToString();
                        }

                        //post compile cycletime and mapping array on first idle.
                        Application.Idle += new EventHandler(Application_Idle);
                        ((PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21)APEnvironment.LanguageModelMgr).BeforeCompile += new CompileEventHandler(Application_Idle);
                    }
                    else
                    {
                        // This return passes through the finally block, which undoes the partial
                        // changes because weOk is false.
                        return;
                    }
                }
                finally
                {
                    if (!weOk)
                    {
                        try
                        {
                            ETCNotification.SkipModifiedEvent = true;
                            _undoMgr?.EndCompoundAction();
                            // The undo runs while ETCNotification.SkipModifiedEvent is set. Errors
                            // are traced, and then the page reloads from the restored state.
                            _undoMgr?.Undo();
                            _undoMgr = null;
                        }
                        catch (Exception ex)
                        {
                            Trace.TraceError(ex.Message);
                        }
                        finally
                        {
                            ETCNotification.SkipModifiedEvent = false;
                        }
                        Reload();
                    }
                }
            }
            finally
            {
                // Both flags are reset whether the update succeeded, failed or threw.
                _bCycleTimeChange = false;

                bSkipStructureChange = false;
            }
        }

        /// <summary>
        /// Closes the compound action left open by UpdateSlaveData. The handler is subscribed to
        /// both the idle and the before-compile events and removes itself from both on its first
        /// call; a null _undoMgr makes any later call do nothing.
        /// </summary>
        void Application_Idle(object sender, EventArgs e)
        {
            Application.Idle -= new EventHandler(Application_Idle);
            ((PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21)APEnvironment.LanguageModelMgr).BeforeCompile -= new CompileEventHandler(Application_Idle);

            try
            {
                ETCNotification.SkipModifiedEvent = true;
                _undoMgr?.EndCompoundAction();
                _undoMgr = null;
            }
            finally
            {
                ETCNotification.SkipModifiedEvent = false;
            }
        }

        private void EthercatMasterEditorPage_Paint(object sender, PaintEventArgs e)
        {
            // Deferred reload: a parameter change reported by the frame takes effect on the next
            // repaint.
            if (_bReload)
            {
                Reload();
                _bReload = false;
            }
        }

        private void _ckbUseLRW_CheckedChanged(object sender, EventArgs e)
        {
            if (_bReloadActive)
                return;
            IConnector conn = _ParentFrame.GetConnector(this.ConnectorId, true);
            if (conn != null && conn.HostParameterSet.Contains(ETCConstants.ETC_MASTER_USELRW))
            {
                conn.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_USELRW).Value = _ckbUseLRW.Checked.ToString();
            }
            // The LRW option counts as an address change, so Save reruns the manual configuration.
            _bAddressChange = true;
        }

        public string PageIdentifier
        {
            get { return typeof(EthercatMasterEditorPage).Name; }
        }

        /// <summary>
        /// Stores the name in each parameter that exists: in single quotes for the string parameter
        /// and in double quotes for the WSTRING variant, so Port A becomes 'Port A' and "Port A".
        /// </summary>
        private void _tbNetworkName_TextChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                IConnector conn = _ParentFrame.GetConnector(this.ConnectorId, true);
                if (conn != null && conn.HostParameterSet.Contains(ETCConstants.ETC_MASTER_NETWORKNAME))
                {
                    conn.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_NETWORKNAME).Value = "'" + _tbNetworkName.Text + "'";
                }
                if (conn != null && conn.HostParameterSet.Contains(ETCConstants.ETC_MASTER_NETWORKNAMEWSTRING))
                {
                    conn.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_NETWORKNAMEWSTRING).Value = "\"" + _tbNetworkName.Text + "\"";
                }
            }
        }

        /// <summary>
        /// Selecting by name enables the name box, disables the source MAC box and writes True. The
        /// control changes also happen during reload; only the write is skipped. The exact-name
        /// checkbox follows the radio button's state.
        /// </summary>
        private void _rbSelectByName_CheckedChanged(object sender, EventArgs e)
        {
            if (_rbSelectByName.Checked)
            {
                _rbSelectByMac.Checked = false;
                _tbNetworkName.Enabled = true;
                _DeviceSource.Enabled = false;
                if ((!_bReloadActive))
                {
                    IConnector con = _ParentFrame.GetConnector(this.ConnectorId, true);
                    if (con != null && con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SELECTNETWORKBYNAME))
                    {
                        con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SELECTNETWORKBYNAME).Value = bool.TrueString;
                    }
                }
            }
            _ckbExactName.Enabled = _rbSelectByName.Checked;
        }

        /// <summary>
        /// Counterpart of selection by name: enables the source MAC box, disables the name box and
        /// writes False.
        /// </summary>
        private void _rbSelectByMac_CheckedChanged(object sender, EventArgs e)
        {
            if (_rbSelectByMac.Checked)
            {
                _rbSelectByName.Checked = false;
                _tbNetworkName.Enabled = false;
                _DeviceSource.Enabled = true;
                if ((!_bReloadActive))
                {
                    IConnector con = _ParentFrame.GetConnector(this.ConnectorId, true);
                    if (con != null && con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SELECTNETWORKBYNAME))
                    {
                        con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SELECTNETWORKBYNAME).Value = bool.FalseString;
                    }
                }
            }
        }

        /// <summary>
        /// Stores the checkbox state as True or False text, the form that bool.TryParse reads back
        /// in LoadOptions.
        /// </summary>
        private void _ckbTaskMessage_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                IConnector con = _ParentFrame.GetConnector(this.ConnectorId, true);
                if (con != null && con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_ENABLETASKMESSAGE))
                {
                    con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_ENABLETASKMESSAGE).Value = _ckbTaskMessage.Checked.ToString();
                }
            }
        }

        /// <summary>
        /// Stores the auto-restart option as True or False text, like the task message option.
        /// </summary>
        private void _ckbAutoRestart_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                IConnector con = _ParentFrame.GetConnector(this.ConnectorId, true);
                if (con != null && con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SLAVEAUTORESTART))
                {
                    con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SLAVEAUTORESTART).Value = _ckbAutoRestart.Checked.ToString();
                }
            }
        }

        /// <summary>
        /// Stores the offset as the decimal text of the control value. There is no Contains check,
        /// so the connector must have the parameter.
        /// </summary>
        private void _numSyncOffset_ValueChanged(object sender, EventArgs e)
        {
            if (_bReloadActive)
                return;
            IConnector conn = _ParentFrame.GetConnector(this.ConnectorId, true);
            if (conn != null)
            {
                conn.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SYNCOFFSET).Value = _numSyncOffset.Value.ToString();
            }
        }

        /// <summary>
        /// Panel visibility follows the checkbox even during reload; only the parameter write is
        /// guarded.
        /// </summary>
        private void _ckbEnableRedundancy_CheckedChanged(object sender, EventArgs e)
        {
            _panelRedundancy.Visible = _ckbEnableRedundancy.Checked;

            if (!_bReloadActive)
            {
                IConnector conn = _ParentFrame.GetConnector(this.ConnectorId, true);
                if (conn != null && conn.HostParameterSet.Contains(ETCConstants.ETC_ENABLESECONDADAPTER))
                {
                    conn.HostParameterSet.GetParameter(ETCConstants.ETC_ENABLESECONDADAPTER).Value = _ckbEnableRedundancy.Checked.ToString();
                }
            }
        }

        /// <summary>
        /// Redundancy counterpart of _checkBroadcast_CheckedChanged. It stores the broadcast
        /// address in the byte-array string form used by the second adapter.
        /// </summary>
        private void _RedundancycheckBroadcast_CheckedChanged(object sender, EventArgs e)
        {
            if (_bReloadActive)
                return;

            if (_RedundancycheckBroadcast.Checked)
            {
                MacAddress mac = new MacAddress("FF-FF-FF-FF-FF-FF");
                _RedundancyDeviceDest.Text = mac.GetDashedMacAddress();
                _RedundancyDeviceDest.Enabled = false;
                IConnector conn = _ParentFrame.GetConnector(this.ConnectorId, true);
                if (conn != null && conn.HostParameterSet.Contains(ETCConstants.ETC_SECONDMACADRDEST))
                {
                    conn.HostParameterSet.GetParameter(ETCConstants.ETC_SECONDMACADRDEST).Value = PrmDataUtil.ConvertArrayToString(mac.GetMacAddressArray);
                }
            }
            else
            {
                _RedundancyDeviceDest.Enabled = true;
            }
        }

        /// <summary>
        /// Browses for the second adapter, excluding the first adapter's MAC from the list.
        /// </summary>
        private void _btnRedundancyBrowse_Click(object sender, EventArgs e)
        {
            string stMacAddress, stNetworkName;
            stMacAddress = SelectAdapter(out stNetworkName, _DeviceSource.Text);
            if (string.IsNullOrEmpty(stMacAddress) == false)
            {
                _RedundancyDeviceSource.Text = stMacAddress;
                _tbRedundancyNetworkName.Text = stNetworkName.Replace("'", "$'");
            }
        }

        /// <summary>
        /// Second-adapter counterpart of _DeviceDest_TextChanged. A valid address is stored through
        /// PrmDataUtil as a byte-array string.
        /// </summary>
        private void _RedundancyDeviceDest_TextChanged(object sender, EventArgs e)
        {
            if (_bReloadActive == true)
                return;

            //New DeviceDestination MAC
            MacAddress NewMacAddress = new MacAddress(_RedundancyDeviceDest.Text);

            if (!NewMacAddress.IsValid)
            {
                errorProvider1.SetError(_RedundancyDeviceDest, Strings.Wrong_MACAddress);
            }
            else
            {
                errorProvider1.SetError(_RedundancyDeviceDest, null);

                IConnector conn = _ParentFrame.GetConnector(this.ConnectorId, true);
                if (conn != null && conn.HostParameterSet.Contains(ETCConstants.ETC_SECONDMACADRDEST))
                {
                    conn.HostParameterSet.GetParameter(ETCConstants.ETC_SECONDMACADRDEST).Value = PrmDataUtil.ConvertArrayToString(NewMacAddress.GetMacAddressArray);
                }

                //Set editor control to same position
                int oldSelectionIndex = _RedundancyDeviceDest.SelectionStart;

                //Set new mac address string
                _RedundancyDeviceDest.Text = NewMacAddress.GetDashedMacAddress();

                //restore selection position
                _RedundancyDeviceDest.Select(oldSelectionIndex, 0);
            }
        }

        /// <summary>
        /// Second-adapter counterpart of _DeviceSource_TextChanged, storing the address in
        /// byte-array string form.
        /// </summary>
        private void _RedundancyDeviceSource_TextChanged(object sender, EventArgs e)
        {
            if (_bReloadActive == true)
                return;

            //New DeviceSource MAC
            MacAddress NewMacAddress = new MacAddress(_RedundancyDeviceSource.Text);

            if (!NewMacAddress.IsValid)
            {
                errorProvider1.SetError(_RedundancyDeviceSource, Strings.Wrong_MACAddress);
            }
            else
            {
                errorProvider1.SetError(_RedundancyDeviceSource, null);

                IConnector conn = _ParentFrame.GetConnector(this.ConnectorId, true);
                if (conn != null && conn.HostParameterSet.Contains(ETCConstants.ETC_SECONDMACADR))
                {
                    conn.HostParameterSet.GetParameter(ETCConstants.ETC_SECONDMACADR).Value = PrmDataUtil.ConvertArrayToString(NewMacAddress.GetMacAddressArray);
                }
                //Set editor control to same position
                int oldSelectionIndex = _RedundancyDeviceSource.SelectionStart;

                //Set new mac address string
                _RedundancyDeviceSource.Text = NewMacAddress.GetDashedMacAddress();

                //restore selection position
                _RedundancyDeviceSource.Select(oldSelectionIndex, 0);
            }
        }

        /// <summary>
        /// Second-adapter counterpart of _tbNetworkName_TextChanged, with the same quoting.
        /// </summary>
        private void _tbRedundancyNetworkName_TextChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                IConnector conn = _ParentFrame.GetConnector(this.ConnectorId, true);
                if (conn != null && conn.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SECONDNETWORKNAME))
                {
                    conn.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SECONDNETWORKNAME).Value = "'" + _tbRedundancyNetworkName.Text + "'";
                }
                if (conn != null && conn.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SECONDNETWORKNAMEWSTRING))
                {
                    conn.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SECONDNETWORKNAMEWSTRING).Value = "\"" + _tbRedundancyNetworkName.Text + "\"";
                }
            }
        }

        /// <summary>
        /// Second-adapter counterpart of _rbSelectByMac_CheckedChanged.
        /// </summary>
        private void _rbRedundancySelectByMac_CheckedChanged(object sender, EventArgs e)
        {
            if (_rbRedundancySelectByMac.Checked)
            {
                _rbRedundancySelectByName.Checked = false;
                _tbRedundancyNetworkName.Enabled = false;
                _RedundancyDeviceSource.Enabled = true;
                if ((!_bReloadActive))
                {
                    IConnector con = _ParentFrame.GetConnector(this.ConnectorId, true);
                    if (con != null && con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SECONDSELECTNETWORKBYNAME))
                    {
                        con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SECONDSELECTNETWORKBYNAME).Value = bool.FalseString;
                    }
                }
            }
        }

        /// <summary>
        /// Second-adapter counterpart of _rbSelectByName_CheckedChanged, including the exact-name
        /// checkbox update.
        /// </summary>
        private void _rbRedundancySelectByName_CheckedChanged(object sender, EventArgs e)
        {
            if (_rbRedundancySelectByName.Checked)
            {
                _rbRedundancySelectByMac.Checked = false;
                _tbRedundancyNetworkName.Enabled = true;
                _RedundancyDeviceSource.Enabled = false;
                if ((!_bReloadActive))
                {
                    IConnector con = _ParentFrame.GetConnector(this.ConnectorId, true);
                    if (con != null && con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SECONDSELECTNETWORKBYNAME))
                    {
                        con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SECONDSELECTNETWORKBYNAME).Value = bool.TrueString;
                    }
                }
            }
            _ckbExactNameSecond.Enabled = _rbRedundancySelectByName.Checked;
        }

        /// <summary>
        /// Writes only while monitoring is checked. The microsecond value is stored in nanoseconds,
        /// so 250 µs becomes 250000.
        /// </summary>
        private void _numSyncMonitoring_ValueChanged(object sender, EventArgs e)
        {
            if (_bReloadActive == true || !(_ckbSyncMonitoring.Checked))
                return;

            IConnector conn = _ParentFrame.GetConnector(this.ConnectorId, true);
            if (conn != null && conn.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SYNCWINDOWMONITORING))
            {
                conn.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SYNCWINDOWMONITORING).Value = (_numSyncMonitoring.Value * 1000).ToString(); //resolution is 1 us, long has to be ns
            }
        }

        private void _ckbSyncMonitoring_CheckedChanged(object sender, EventArgs e)
        {
            if (_bReloadActive == false)
            {
                IConnector conn = _ParentFrame.GetConnector(this.ConnectorId, true);
                if (conn != null && conn.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SYNCWINDOWMONITORING))
                {
                    // Checking stores 1000 ns, which matches the 1 µs minimum; unchecking stores
                    // 0, which LoadSyncWindow reads as monitoring off.
                    conn.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SYNCWINDOWMONITORING).Value = _ckbSyncMonitoring.Checked ? "1000" : "0";
                }

                _numSyncMonitoring.Enabled = _ckbSyncMonitoring.Checked;
                if (!_ckbSyncMonitoring.Enabled)
                {//Clear text
                    _numSyncMonitoring.Text = string.Empty;
                }
                else
                {//Set minimum value
                    // If the value changes, _numSyncMonitoring_ValueChanged stores 1 × 1000 =
                    // 1000, matching the value written above.
                    _numSyncMonitoring.Value = _numSyncMonitoring.Minimum;
                }
            }
        }

        /// <summary>
        /// Shared by the three DC mode buttons. A switch can fire it for both the button being
        /// unchecked and the one being checked; each call reads which button is checked, so the
        /// stored 0, 1 or 2 follows the checked button, as in LoadSyncMode.
        /// </summary>
        private void _rbDCMode_CheckedChanged(object sender, EventArgs e)
        {
            if (_bReloadActive == false)
            {
                IConnector conn = _ParentFrame.GetConnector(this.ConnectorId, true);
                if (conn == null)
                    return;
                IParameter param = null;
                if (conn.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SYNCMODE))
                {
                    param = conn.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SYNCMODE);
                }
                else
                {
                    // An absent sync mode parameter is added as a read-write WORD before the value
                    // is set.
                    param = conn.HostParameterSet.AddParameter(ETCConstants.ETC_MASTER_SYNCMODE, "DCMode", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:WORD");
                }
                if (param != null)
                {
                    if(_rbDCMode1.Checked)
                    {
                        param.Value = "0";
                    }
                    if(_rbDCMode2.Checked)
                    {
                        param.Value = "1";
                    }
                    if(_rbDCMode3.Checked)
                    {
                        param.Value = "2";
                    }
                }
            }
        }

        /// <summary>
        /// Stores the exact-name option for the first adapter as True or False text.
        /// </summary>
        private void _ckbExactName_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                IConnector conn = _ParentFrame.GetConnector(this.ConnectorId, true);
                if (conn != null && conn.HostParameterSet.Contains(ETCConstants.ETC_MASTER_COMPARENETWORKNAME))
                {
                    conn.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_COMPARENETWORKNAME).Value = _ckbExactName.Checked.ToString();
                }
            }
        }

        /// <summary>
        /// Stores the exact-name option for the second adapter as True or False text.
        /// </summary>
        private void _ckbExactNameSecond_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                IConnector conn = _ParentFrame.GetConnector(this.ConnectorId, true);
                if (conn != null && conn.HostParameterSet.Contains(ETCConstants.ETC_MASTER_COMPARESECONDNETWORKNAME))
                {
                    conn.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_COMPARESECONDNETWORKNAME).Value = _ckbExactNameSecond.Checked.ToString();
                }
            }
        }

        /// <summary>
        /// Stores the input sync offset as the decimal text of the control value, if the connector
        /// has that parameter.
        /// </summary>
        private void _numSyncOffsetInputs_ValueChanged(object sender, EventArgs e)
        {
            if (_bReloadActive)
                return;

            IConnector conn = _ParentFrame.GetConnector(ConnectorId, true);
            if (conn != null && conn.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SYNCOFFSETINPUTS))
            {
                conn.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SYNCOFFSETINPUTS).Value = _numSyncOffsetInputs.Value.ToString();
            }
        }

        /// <summary>
        /// Loads the mailbox gateway settings. The panel is shown only when the enable parameter
        /// exists; bool.TryParse of a null value fails, so in that case the checkbox and IP field
        /// keep their state.
        /// </summary>
        private void LoadMailboxGateway(IConnector con)
        {
            IParameter enable = con.HostParameterSet.GetParameter(ETCConstants.ETC_ENABLEMAILBOXGATEWAY);
            _panelMailbox.Visible = enable != null;
            if (bool.TryParse(enable?.Value, out var enableVal))
            {
                _ckbEnableMailboxGateway.Checked = enableVal;
                _IpAddressMailbox.Enabled = enableVal;
            }

            IParameter address = con.HostParameterSet.GetParameter(ETCConstants.ETC_MAILBOXGATEWAYIPADDRESS);
            if (!string.IsNullOrEmpty(address?.Value))
            {
                // The stored address text is converted to a 4-byte array for the IP control.
                byte[] addressBytes = PrmDataUtil.ConvertStringToArray(address.Value, 4);
                _IpAddressMailbox.SetAddressBytes(addressBytes);
            }
        }

        /// <summary>
        /// Writes the gateway settings only after an edit. The flag is cleared before the write,
        /// even when no connector is available.
        /// </summary>
        private void SaveMailboxGateway()
        {
            if (!_bChanged)
                return;

            _bChanged = false;
            IConnector conn = ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
            if (conn == null)
                return;

            IParameter enable = conn.HostParameterSet.GetParameter(ETCConstants.ETC_ENABLEMAILBOXGATEWAY);
            if (enable != null)
                enable.Value = Convert.ToString(_ckbEnableMailboxGateway.Checked);

            IParameter address = conn.HostParameterSet.GetParameter(ETCConstants.ETC_MAILBOXGATEWAYIPADDRESS);
            if (address != null)
                address.Value = PrmDataUtil.ConvertArrayToString(_IpAddressMailbox.GetAddressBytes());
        }


        /// <summary>
        /// Marks the gateway settings as changed for the next Save(true); changes made during
        /// Reload are not counted.
        /// </summary>
        private void SetProjectChange()
        {
            if (!_bReloadActive)
            {
                IConnector conn = ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
                _bChanged = true;
            }
        }

        /// <summary>
        /// Any change in an IP field marks the gateway settings as changed.
        /// </summary>
        private void _IpAddressMailbox_FieldChangedEvent(object sender, FieldChangedEventArgs e)
        {
            SetProjectChange();
        }

        private void _ckbEnableMailboxGateway_CheckedChanged(object sender, EventArgs e)
        {
            // The IP field is editable only while the gateway is enabled.
            _IpAddressMailbox.Enabled = _ckbEnableMailboxGateway.Checked;
            SetProjectChange();
        }
    }
}
