/*
 * Editor page for one EtherCAT slave connector: it copies the connector's host parameters into
 * controls and writes user edits back into that parameter set. ShowPage loads every section under
 * the _bReloadActive guard, so the change handlers, which mostly write straight to the connector,
 * stay silent while controls are filled. Watchdog and revision edits only set _bChange and are
 * written by Save(true), which Paint calls before it reloads whenever _bReload was raised. While a
 * window handle exists, the page follows online-manager events and keeps two watches that show the
 * slave state and the actual alias address. The static CheckData recomputes slave data when its
 * sync settings fail the check.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.ObjectInfo;

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>
    /// The help-topic attributes tie this page to several help entries. The implemented interfaces
    /// are how the hosting editor frame reads the page's name, icon, online state and visibility.
    /// </summary>
    [AssociatedOnlineHelpTopicAttribute("core_EtherCAT_Configuration_Editor.chm::/_ecat_edt_slave_slave.htm")]
    [AssociatedOnlineHelpTopicAttribute("core_EtherCAT_Configuration_Editor.chm::/Slave.htm")]
    [AssociatedOnlineHelpTopicAttribute("ELREVIA.chm::/Slave.htm")]
    [AssociatedOnlineHelpTopicAttribute("core.DeviceEditorEtherCat.Editor.chm::/Slave.htm")]
    public class EthercatSlaveEditorPage : UserControl, IEditorPage, IEditorPageAppearance3, IVisibleEditor
    {
        #region fields
        /// <summary>
        /// Frame that supplies the connector for ConnectorId and the associated device object. It
        /// is set through ConnectorEditorFrame, which also hooks the frame's ParameterChanged
        /// event.
        /// </summary>
        private IConnectorEditorFrame _ParentFrame;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning _numAutoIncAdr;
        private PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning _numETCAdr;
        private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox groupBox1;
        private System.Windows.Forms.TextBox _tbSlaveState;
        private System.Windows.Forms.Label label5;
        private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox groupBox3;
        private System.ComponentModel.IContainer components;
        private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox groupBox5;
        private System.Windows.Forms.CheckBox _ckbExpert;
        private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox _gBTimeouts;
        private System.Windows.Forms.Label _lblms3;
        private System.Windows.Forms.Label _lblPreop;
        private PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning _numPreopSafe;
        private System.Windows.Forms.Label _lblms2;
        private System.Windows.Forms.Label _lblInit;
        private PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning _numInitPreop;
        private System.Windows.Forms.Label _lblms1;
        private System.Windows.Forms.Label _lblSDO;
        private PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning _numSDOAccess;
        private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox _gbStartCheck;
        private System.Windows.Forms.CheckBox _ckbProductID;
        private System.Windows.Forms.CheckBox _ckbVendorID;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel _panelExpert;
        private System.Windows.Forms.Panel _panelDiagnosis;
        private System.Windows.Forms.Panel _panelSettings;
        private System.Windows.Forms.Panel _panelStationAlias;
        private System.Windows.Forms.CheckBox _ckbOptional;
        private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox _grpStationAlias;
        private System.Windows.Forms.Button _btWriteEEprom;
        private PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning _numStationAlias;
        private System.Windows.Forms.Label _lblActualAddress;
        private System.Windows.Forms.TextBox _tbActualAddress;
        private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox _grpWatchdog;
        private System.Windows.Forms.TextBox _tbReg420;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox _tbReg410;
        private System.Windows.Forms.Label label10;
        private PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning _numReg420;
        private System.Windows.Forms.CheckBox _ckbRegister420;
        private PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning _numReg410;
        private System.Windows.Forms.CheckBox _ckbRegister410;
        private PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning _numReg400;
        private System.Windows.Forms.CheckBox _ckbRegister400;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.ComboBox _cbRevisionNbr;
        private System.Windows.Forms.CheckBox _ckbRevisionNbr;
        private System.Windows.Forms.CheckBox _ckbSlotConfiguration;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.RadioButton _rbDataWord;
        private System.Windows.Forms.RadioButton _rbExplicitDevice;
        private System.Windows.Forms.RadioButton _rbStationAlias;
        private System.Windows.Forms.RadioButton _rbIdentDisabled;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label14;
        private PELTELOR.ElreVia.Ethercat.Controls.NumericalHexControl _numAdo;
        private System.Windows.Forms.CheckBox ckb_FixedAddress;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ErrorProvider errorProvider;
        /// <summary>
        /// Raised by Reload, by any ParameterChanged of the frame, and by Paint when the master's
        /// auto-config bit no longer matches _bAutoConfig. Paint, or the page becoming visible
        /// through IsHidden, then reloads the page and clears the flag.
        /// </summary>
        private bool _bReload;
        /// <summary>
        /// Set only through SetProjectChange, by watchdog and revision edits. Save(true) writes
        /// those settings only while this flag is set, and resets it first.
        /// </summary>
        private bool _bChange;
        /// <summary>
        /// Online watches, indexed like _varname. Slot 0 is never filled because
        /// PrepareWatchParameter starts at index 1. Entries are released before they are recreated
        /// and when the handle is destroyed.
        /// </summary>
        private IOnlineVarRef[] _ovr;
        /// <summary>
        /// Auto-increment offset returned by ETCHelper.CalculateAutoAddress. LoadOptional shows it
        /// negated, so an offset of 3 appears as -3 in the auto-increment field.
        /// </summary>
        private int _iSlaveOffset;
        /// <summary>
        /// Physical address returned through the out parameter of the same calculation. It is shown
        /// when auto-config is on and the address is not fixed, and is recalculated when fixed
        /// addressing is turned off.
        /// </summary>
        private int _iPhysicalAdddress;
        /// <summary>
        /// Bit 0 of the master's ETC_AUTOCONFIG parameter as last read by LoadOptional. Paint
        /// compares the master's current bit against it to detect a change made elsewhere.
        /// </summary>
        private bool _bAutoConfig;
        /// <summary>
        /// While true, every handler that writes to the connector returns early, so filling
        /// controls from code doesn't write back. ShowOptional and UpdateControlVisibility save and
        /// restore it, so nested calls keep the outer value.
        /// </summary>
        private bool _bReloadActive;
        /// <summary>
        /// Progress callback for the EEPROM write. It is non-null only while _btWriteEEprom_Click
        /// runs, and is finished and cleared in its finally block.
        /// </summary>
        private IProgressCallback _cb;
        /// <summary>
        /// Value pushed by the host through IsOnline. Many Load and Show methods read it to disable
        /// editing controls.
        /// </summary>
        private bool _bIsOnline;
        /// <summary>
        /// Last value set through IsHidden. A change to visible runs any reload that was deferred.
        /// </summary>
        private bool _isHidden;
        #endregion

        public bool bExpertstate
        {
            get;
            set;
        }

        /// <summary>
        /// Watched variable names, appended to the slave instance prefix. Index 1 feeds the slave
        /// state box and index 2 the actual address box in OnOvrChanged; the creation loop skips
        /// index 0.
        /// </summary>
        private readonly string[] _varname = new string[3]
        {
            "",
            "m_wSlaveStateAct",
            "m_uiActualAliasSlaveAddr"
        };
        
        #region ctor
        public EthercatSlaveEditorPage()
        {
            // Only builds the controls. No connector data is read until ShowPage, which needs
            // ConnectorEditorFrame and ConnectorId to be set first.
            InitializeComponent();
        }
        #endregion

        #region IEditorPage Members
        /// <summary>
        /// The page is its own UserControl, so the host embeds this instance directly.
        /// </summary>
        public Control Control { get { return this; } }
        #endregion

        #region initialisation of components
        /// <summary>
        /// Creates the control tree, applies the localized layout from the resource file and wires
        /// the handlers. Each initial Value or Checked is assigned before its handler is attached,
        /// so construction raises no change events. The start-check, timeout and watchdog groups
        /// start collapsed and _rbIdentDisabled starts checked. The watchdog fields start at 2498,
        /// 1000 and 1000, the same defaults watchdog_Changed restores. ShowPage later overrides
        /// several of the numeric ranges set here.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EthercatSlaveEditorPage));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.groupBox1 = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this.ckb_FixedAddress = new System.Windows.Forms.CheckBox();
            this._numAutoIncAdr = new PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning();
            this._numETCAdr = new PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning();
            this._tbSlaveState = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.groupBox3 = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this._ckbExpert = new System.Windows.Forms.CheckBox();
            this.groupBox5 = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._ckbOptional = new System.Windows.Forms.CheckBox();
            this._ckbProductID = new System.Windows.Forms.CheckBox();
            this._ckbVendorID = new System.Windows.Forms.CheckBox();
            this._gbStartCheck = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._ckbSlotConfiguration = new System.Windows.Forms.CheckBox();
            this._cbRevisionNbr = new System.Windows.Forms.ComboBox();
            this._ckbRevisionNbr = new System.Windows.Forms.CheckBox();
            this._gBTimeouts = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._lblms3 = new System.Windows.Forms.Label();
            this._lblPreop = new System.Windows.Forms.Label();
            this._numPreopSafe = new PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning();
            this._lblms2 = new System.Windows.Forms.Label();
            this._lblInit = new System.Windows.Forms.Label();
            this._numInitPreop = new PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning();
            this._lblms1 = new System.Windows.Forms.Label();
            this._lblSDO = new System.Windows.Forms.Label();
            this._numSDOAccess = new PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning();
            this.panel3 = new System.Windows.Forms.Panel();
            this._panelStationAlias = new System.Windows.Forms.Panel();
            this._grpStationAlias = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._rbDataWord = new System.Windows.Forms.RadioButton();
            this.label15 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this._numAdo = new PELTELOR.ElreVia.Ethercat.Controls.NumericalHexControl();
            this._rbExplicitDevice = new System.Windows.Forms.RadioButton();
            this._lblActualAddress = new System.Windows.Forms.Label();
            this._rbStationAlias = new System.Windows.Forms.RadioButton();
            this._rbIdentDisabled = new System.Windows.Forms.RadioButton();
            this._tbActualAddress = new System.Windows.Forms.TextBox();
            this._btWriteEEprom = new System.Windows.Forms.Button();
            this._numStationAlias = new PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning();
            this._panelExpert = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this._grpWatchdog = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this._tbReg420 = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this._tbReg410 = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this._numReg420 = new PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning();
            this._ckbRegister420 = new System.Windows.Forms.CheckBox();
            this._numReg410 = new PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning();
            this._ckbRegister410 = new System.Windows.Forms.CheckBox();
            this._numReg400 = new PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning();
            this._ckbRegister400 = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this._panelDiagnosis = new System.Windows.Forms.Panel();
            this._panelSettings = new System.Windows.Forms.Panel();
            this.panel6 = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numAutoIncAdr)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numETCAdr)).BeginInit();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.groupBox5.SuspendLayout();
            this._gbStartCheck.SuspendLayout();
            this._gBTimeouts.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numPreopSafe)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numInitPreop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numSDOAccess)).BeginInit();
            this.panel3.SuspendLayout();
            this._panelStationAlias.SuspendLayout();
            this._grpStationAlias.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numAdo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numStationAlias)).BeginInit();
            this._panelExpert.SuspendLayout();
            this.panel4.SuspendLayout();
            this._grpWatchdog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numReg420)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numReg410)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numReg400)).BeginInit();
            this.panel1.SuspendLayout();
            this._panelDiagnosis.SuspendLayout();
            this._panelSettings.SuspendLayout();
            this.panel5.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // groupBox1
            // 

            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this.ckb_FixedAddress);
            this.groupBox1.Controls.Add(this._numAutoIncAdr);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this._numETCAdr);
            this.groupBox1.ExpandedHeight = 76;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.HeaderTooltip = null;
            this.groupBox1.Name = "groupBox1";
            // 
            // ckb_FixedAddress
            // 
            resources.ApplyResources(this.ckb_FixedAddress, "ckb_FixedAddress");
            this.ckb_FixedAddress.Name = "ckb_FixedAddress";

            this.toolTip1.SetToolTip(this.ckb_FixedAddress, resources.GetString("ckb_FixedAddress.ToolTip"));
            this.ckb_FixedAddress.UseVisualStyleBackColor = true;
            this.ckb_FixedAddress.CheckedChanged += new System.EventHandler(this.ckb_FixedAddress_CheckedChanged);
            // 
            // _numAutoIncAdr
            // 
            resources.ApplyResources(this._numAutoIncAdr, "_numAutoIncAdr");
            this._numAutoIncAdr.Name = "_numAutoIncAdr";
            this._numAutoIncAdr.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._numAutoIncAdr.TextChanged += new System.EventHandler(this._tbAutoIncAdr_TextChanged);
            // 
            // _numETCAdr
            // 
            resources.ApplyResources(this._numETCAdr, "_numETCAdr");
            this._numETCAdr.Name = "_numETCAdr";
            this._numETCAdr.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._numETCAdr.TextChanged += new System.EventHandler(this._tbETCAdr_TextChanged);
            // 
            // _tbSlaveState
            // 
            resources.ApplyResources(this._tbSlaveState, "_tbSlaveState");
            this._tbSlaveState.Name = "_tbSlaveState";
            this._tbSlaveState.ReadOnly = true;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // groupBox3
            // 

            this.groupBox3.BackColor = System.Drawing.Color.Transparent;
            this.groupBox3.Controls.Add(this._tbSlaveState);
            this.groupBox3.Controls.Add(this.label5);
            this.groupBox3.ExpandedHeight = 49;
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.HeaderTooltip = null;
            this.groupBox3.Name = "groupBox3";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = Strings.logo;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // _ckbExpert
            // 
            resources.ApplyResources(this._ckbExpert, "_ckbExpert");
            this._ckbExpert.Name = "_ckbExpert";
            this._ckbExpert.CheckedChanged += new System.EventHandler(this._ckbExpert_CheckedChanged);
            // 
            // groupBox5
            // 

            this.groupBox5.BackColor = System.Drawing.Color.Transparent;
            this.groupBox5.Controls.Add(this._ckbOptional);
            this.groupBox5.Controls.Add(this._ckbExpert);
            this.groupBox5.ExpandedHeight = 76;
            resources.ApplyResources(this.groupBox5, "groupBox5");
            this.groupBox5.HeaderTooltip = null;
            this.groupBox5.Name = "groupBox5";
            // 
            // _ckbOptional
            // 
            resources.ApplyResources(this._ckbOptional, "_ckbOptional");
            this._ckbOptional.Name = "_ckbOptional";
            this._ckbOptional.UseVisualStyleBackColor = true;
            this._ckbOptional.CheckedChanged += new System.EventHandler(this._ckbOptional_CheckedChanged);
            // 
            // _ckbProductID
            // 
            resources.ApplyResources(this._ckbProductID, "_ckbProductID");
            this._ckbProductID.Name = "_ckbProductID";
            this._ckbProductID.CheckedChanged += new System.EventHandler(this._ckbProductID_CheckedChanged);
            // 
            // _ckbVendorID
            // 
            resources.ApplyResources(this._ckbVendorID, "_ckbVendorID");
            this._ckbVendorID.Name = "_ckbVendorID";
            this._ckbVendorID.CheckedChanged += new System.EventHandler(this._ckbVendorID_CheckedChanged);
            // 
            // _gbStartCheck
            // 

            this._gbStartCheck.BackColor = System.Drawing.Color.Transparent;
            this._gbStartCheck.Collapsed = true;
            this._gbStartCheck.Collapsible = true;
            this._gbStartCheck.Controls.Add(this._ckbSlotConfiguration);
            this._gbStartCheck.Controls.Add(this._cbRevisionNbr);
            this._gbStartCheck.Controls.Add(this._ckbRevisionNbr);
            this._gbStartCheck.Controls.Add(this._ckbProductID);
            this._gbStartCheck.Controls.Add(this._ckbVendorID);
            this._gbStartCheck.ExpandedHeight = 139;
            resources.ApplyResources(this._gbStartCheck, "_gbStartCheck");
            this._gbStartCheck.HeaderTooltip = null;
            this._gbStartCheck.Name = "_gbStartCheck";
            // 
            // _ckbSlotConfiguration
            // 
            resources.ApplyResources(this._ckbSlotConfiguration, "_ckbSlotConfiguration");
            this._ckbSlotConfiguration.Name = "_ckbSlotConfiguration";
            this._ckbSlotConfiguration.UseVisualStyleBackColor = true;
            this._ckbSlotConfiguration.CheckedChanged += new System.EventHandler(this._ckbSlotConfiguration_CheckedChanged);
            // 
            // _cbRevisionNbr
            // 
            this._cbRevisionNbr.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._cbRevisionNbr, "_cbRevisionNbr");
            this._cbRevisionNbr.FormattingEnabled = true;
            this._cbRevisionNbr.Items.AddRange(new object[] {
            resources.GetString("_cbRevisionNbr.Items"),
            resources.GetString("_cbRevisionNbr.Items1"),
            resources.GetString("_cbRevisionNbr.Items2"),
            resources.GetString("_cbRevisionNbr.Items3"),
            resources.GetString("_cbRevisionNbr.Items4"),
            resources.GetString("_cbRevisionNbr.Items5"),
            resources.GetString("_cbRevisionNbr.Items6"),
            resources.GetString("_cbRevisionNbr.Items7")});
            this._cbRevisionNbr.Name = "_cbRevisionNbr";
            this._cbRevisionNbr.SelectedIndexChanged += new System.EventHandler(this.RevisionNbr_CheckedChanged);
            // 
            // _ckbRevisionNbr
            // 
            resources.ApplyResources(this._ckbRevisionNbr, "_ckbRevisionNbr");
            this._ckbRevisionNbr.Name = "_ckbRevisionNbr";
            this._ckbRevisionNbr.CheckedChanged += new System.EventHandler(this.RevisionNbr_CheckedChanged);
            // 
            // _gBTimeouts
            // 

            this._gBTimeouts.BackColor = System.Drawing.Color.Transparent;
            this._gBTimeouts.Collapsed = true;
            this._gBTimeouts.Collapsible = true;
            this._gBTimeouts.Controls.Add(this._lblms3);
            this._gBTimeouts.Controls.Add(this._lblPreop);
            this._gBTimeouts.Controls.Add(this._numPreopSafe);
            this._gBTimeouts.Controls.Add(this._lblms2);
            this._gBTimeouts.Controls.Add(this._lblInit);
            this._gBTimeouts.Controls.Add(this._numInitPreop);
            this._gBTimeouts.Controls.Add(this._lblms1);
            this._gBTimeouts.Controls.Add(this._lblSDO);
            this._gBTimeouts.Controls.Add(this._numSDOAccess);
            this._gBTimeouts.ExpandedHeight = 139;
            resources.ApplyResources(this._gBTimeouts, "_gBTimeouts");
            this._gBTimeouts.HeaderTooltip = null;
            this._gBTimeouts.Name = "_gBTimeouts";
            // 
            // _lblms3
            // 
            resources.ApplyResources(this._lblms3, "_lblms3");
            this._lblms3.Name = "_lblms3";
            // 
            // _lblPreop
            // 
            resources.ApplyResources(this._lblPreop, "_lblPreop");
            this._lblPreop.Name = "_lblPreop";
            // 
            // _numPreopSafe
            // 
            resources.ApplyResources(this._numPreopSafe, "_numPreopSafe");
            this._numPreopSafe.Name = "_numPreopSafe";
            this._numPreopSafe.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._numPreopSafe.ValueChanged += new System.EventHandler(this._numPreopSafe_ValueChanged);
            // 
            // _lblms2
            // 
            resources.ApplyResources(this._lblms2, "_lblms2");
            this._lblms2.Name = "_lblms2";
            // 
            // _lblInit
            // 
            resources.ApplyResources(this._lblInit, "_lblInit");
            this._lblInit.Name = "_lblInit";
            // 
            // _numInitPreop
            // 
            resources.ApplyResources(this._numInitPreop, "_numInitPreop");
            this._numInitPreop.Name = "_numInitPreop";
            this._numInitPreop.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._numInitPreop.ValueChanged += new System.EventHandler(this._numInitPreop_ValueChanged);
            // 
            // _lblms1
            // 
            resources.ApplyResources(this._lblms1, "_lblms1");
            this._lblms1.Name = "_lblms1";
            // 
            // _lblSDO
            // 
            resources.ApplyResources(this._lblSDO, "_lblSDO");
            this._lblSDO.Name = "_lblSDO";
            // 
            // _numSDOAccess
            // 
            resources.ApplyResources(this._numSDOAccess, "_numSDOAccess");
            this._numSDOAccess.Name = "_numSDOAccess";
            this._numSDOAccess.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._numSDOAccess.ValueChanged += new System.EventHandler(this._numSDOAccess_ValueChanged);
            // 
            // panel3
            // 
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Controls.Add(this._panelStationAlias);
            this.panel3.Controls.Add(this._panelExpert);
            this.panel3.Controls.Add(this._panelDiagnosis);
            this.panel3.Controls.Add(this._panelSettings);
            this.panel3.Name = "panel3";
            // 
            // _panelStationAlias
            // 
            this._panelStationAlias.Controls.Add(this._grpStationAlias);
            resources.ApplyResources(this._panelStationAlias, "_panelStationAlias");
            this._panelStationAlias.Name = "_panelStationAlias";
            // 
            // _grpStationAlias
            // 

            this._grpStationAlias.BackColor = System.Drawing.Color.Transparent;
            this._grpStationAlias.Controls.Add(this._rbDataWord);
            this._grpStationAlias.Controls.Add(this.label15);
            this._grpStationAlias.Controls.Add(this.label14);
            this._grpStationAlias.Controls.Add(this._numAdo);
            this._grpStationAlias.Controls.Add(this._rbExplicitDevice);
            this._grpStationAlias.Controls.Add(this._lblActualAddress);
            this._grpStationAlias.Controls.Add(this._rbStationAlias);
            this._grpStationAlias.Controls.Add(this._rbIdentDisabled);
            this._grpStationAlias.Controls.Add(this._tbActualAddress);
            this._grpStationAlias.Controls.Add(this._btWriteEEprom);
            this._grpStationAlias.Controls.Add(this._numStationAlias);
            this._grpStationAlias.ExpandedHeight = 158;
            resources.ApplyResources(this._grpStationAlias, "_grpStationAlias");
            this._grpStationAlias.HeaderTooltip = null;
            this._grpStationAlias.Name = "_grpStationAlias";
            // 
            // _rbDataWord
            // 
            resources.ApplyResources(this._rbDataWord, "_rbDataWord");
            this._rbDataWord.Name = "_rbDataWord";
            this._rbDataWord.UseVisualStyleBackColor = true;
            this._rbDataWord.CheckedChanged += new System.EventHandler(this.Ident_Changed);
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // _numAdo
            // 
            resources.ApplyResources(this._numAdo, "_numAdo");
            this._numAdo.Hexadecimal = true;
            this._numAdo.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this._numAdo.Name = "_numAdo";
            this._numAdo.ReadOnly = true;
            this._numAdo.ValueChanged += new System.EventHandler(this.Ident_Changed);
            // 
            // _rbExplicitDevice
            // 
            resources.ApplyResources(this._rbExplicitDevice, "_rbExplicitDevice");
            this._rbExplicitDevice.Name = "_rbExplicitDevice";
            this._rbExplicitDevice.UseVisualStyleBackColor = true;
            this._rbExplicitDevice.CheckedChanged += new System.EventHandler(this.Ident_Changed);
            // 
            // _lblActualAddress
            // 
            resources.ApplyResources(this._lblActualAddress, "_lblActualAddress");
            this._lblActualAddress.Name = "_lblActualAddress";
            // 
            // _rbStationAlias
            // 
            resources.ApplyResources(this._rbStationAlias, "_rbStationAlias");
            this._rbStationAlias.Name = "_rbStationAlias";
            this._rbStationAlias.UseVisualStyleBackColor = true;
            this._rbStationAlias.CheckedChanged += new System.EventHandler(this.Ident_Changed);
            // 
            // _rbIdentDisabled
            // 
            resources.ApplyResources(this._rbIdentDisabled, "_rbIdentDisabled");
            this._rbIdentDisabled.Checked = true;
            this._rbIdentDisabled.Name = "_rbIdentDisabled";
            this._rbIdentDisabled.TabStop = true;
            this._rbIdentDisabled.UseVisualStyleBackColor = true;
            this._rbIdentDisabled.CheckedChanged += new System.EventHandler(this.Ident_Changed);
            // 
            // _tbActualAddress
            // 
            resources.ApplyResources(this._tbActualAddress, "_tbActualAddress");
            this._tbActualAddress.Name = "_tbActualAddress";
            this._tbActualAddress.ReadOnly = true;
            // 
            // _btWriteEEprom
            // 

            resources.ApplyResources(this._btWriteEEprom, "_btWriteEEprom");
            this._btWriteEEprom.Name = "_btWriteEEprom";
            this._btWriteEEprom.UseVisualStyleBackColor = true;
            this._btWriteEEprom.Click += new System.EventHandler(this._btWriteEEprom_Click);
            // 
            // _numStationAlias
            // 
            resources.ApplyResources(this._numStationAlias, "_numStationAlias");
            this._numStationAlias.Name = "_numStationAlias";
            this._numStationAlias.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._numStationAlias.ValueChanged += new System.EventHandler(this.Ident_Changed);
            // 
            // _panelExpert
            // 
            resources.ApplyResources(this._panelExpert, "_panelExpert");
            this._panelExpert.Controls.Add(this.panel4);
            this._panelExpert.Controls.Add(this.panel1);
            this._panelExpert.Name = "_panelExpert";
            // 
            // panel4
            // 
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Controls.Add(this._grpWatchdog);
            this.panel4.Name = "panel4";
            // 

            this._grpWatchdog.BackColor = System.Drawing.Color.Transparent;
            this._grpWatchdog.Collapsed = true;
            this._grpWatchdog.Collapsible = true;
            this._grpWatchdog.Controls.Add(this.label13);
            this._grpWatchdog.Controls.Add(this.label12);
            this._grpWatchdog.Controls.Add(this._tbReg420);
            this._grpWatchdog.Controls.Add(this.label11);
            this._grpWatchdog.Controls.Add(this._tbReg410);
            this._grpWatchdog.Controls.Add(this.label10);
            this._grpWatchdog.Controls.Add(this._numReg420);
            this._grpWatchdog.Controls.Add(this._ckbRegister420);
            this._grpWatchdog.Controls.Add(this._numReg410);
            this._grpWatchdog.Controls.Add(this._ckbRegister410);
            this._grpWatchdog.Controls.Add(this._numReg400);
            this._grpWatchdog.Controls.Add(this._ckbRegister400);
            this._grpWatchdog.ExpandedHeight = 107;
            resources.ApplyResources(this._grpWatchdog, "_grpWatchdog");
            this._grpWatchdog.HeaderTooltip = null;
            this._grpWatchdog.Name = "_grpWatchdog";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // _tbReg420
            // 
            resources.ApplyResources(this._tbReg420, "_tbReg420");
            this._tbReg420.Name = "_tbReg420";
            this._tbReg420.ReadOnly = true;
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // _tbReg410
            // 
            resources.ApplyResources(this._tbReg410, "_tbReg410");
            this._tbReg410.Name = "_tbReg410";
            this._tbReg410.ReadOnly = true;
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // _numReg420
            // 
            resources.ApplyResources(this._numReg420, "_numReg420");
            this._numReg420.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this._numReg420.Name = "_numReg420";
            this._numReg420.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this._numReg420.ValueChanged += new System.EventHandler(this.watchdog_Changed);
            // 
            // _ckbRegister420
            // 
            resources.ApplyResources(this._ckbRegister420, "_ckbRegister420");
            this._ckbRegister420.Name = "_ckbRegister420";
            this._ckbRegister420.UseVisualStyleBackColor = true;
            this._ckbRegister420.CheckedChanged += new System.EventHandler(this.watchdog_Changed);
            // 
            // _numReg410
            // 
            resources.ApplyResources(this._numReg410, "_numReg410");
            this._numReg410.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this._numReg410.Name = "_numReg410";
            this._numReg410.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this._numReg410.ValueChanged += new System.EventHandler(this.watchdog_Changed);
            // 
            // _ckbRegister410
            // 
            resources.ApplyResources(this._ckbRegister410, "_ckbRegister410");
            this._ckbRegister410.Name = "_ckbRegister410";
            this._ckbRegister410.UseVisualStyleBackColor = true;
            this._ckbRegister410.CheckedChanged += new System.EventHandler(this.watchdog_Changed);
            // 
            // _numReg400
            // 
            resources.ApplyResources(this._numReg400, "_numReg400");
            this._numReg400.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this._numReg400.Name = "_numReg400";
            this._numReg400.Value = new decimal(new int[] {
            2498,
            0,
            0,
            0});
            this._numReg400.ValueChanged += new System.EventHandler(this.watchdog_Changed);
            // 
            // _ckbRegister400
            // 
            resources.ApplyResources(this._ckbRegister400, "_ckbRegister400");
            this._ckbRegister400.Name = "_ckbRegister400";
            this._ckbRegister400.UseVisualStyleBackColor = true;
            this._ckbRegister400.CheckedChanged += new System.EventHandler(this.watchdog_Changed);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this._gbStartCheck);
            this.panel1.Controls.Add(this._gBTimeouts);
            this.panel1.Name = "panel1";
            // 
            // _panelDiagnosis
            // 
            this._panelDiagnosis.Controls.Add(this.groupBox3);
            resources.ApplyResources(this._panelDiagnosis, "_panelDiagnosis");
            this._panelDiagnosis.Name = "_panelDiagnosis";
            // 
            // _panelSettings
            // 
            resources.ApplyResources(this._panelSettings, "_panelSettings");
            this._panelSettings.Controls.Add(this.panel6);
            this._panelSettings.Controls.Add(this.panel5);
            this._panelSettings.Name = "_panelSettings";
            // 
            // panel6
            // 
            resources.ApplyResources(this.panel6, "panel6");
            this.panel6.Name = "panel6";
            // 
            // panel5
            // 
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Controls.Add(this.groupBox1);
            this.panel5.Controls.Add(this.groupBox5);
            this.panel5.Controls.Add(this.pictureBox1);
            this.panel5.Name = "panel5";
            // 
            // EthercatSlaveEditorPage
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panel3);
            this.Name = "EthercatSlaveEditorPage";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.EthercatSlaveEditorPage_Paint);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numAutoIncAdr)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numETCAdr)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this._gbStartCheck.ResumeLayout(false);
            this._gbStartCheck.PerformLayout();
            this._gBTimeouts.ResumeLayout(false);
            this._gBTimeouts.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numPreopSafe)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numInitPreop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numSDOAccess)).EndInit();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this._panelStationAlias.ResumeLayout(false);
            this._grpStationAlias.ResumeLayout(false);
            this._grpStationAlias.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numAdo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numStationAlias)).EndInit();
            this._panelExpert.ResumeLayout(false);
            this._panelExpert.PerformLayout();
            this.panel4.ResumeLayout(false);
            this._grpWatchdog.ResumeLayout(false);
            this._grpWatchdog.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numReg420)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numReg410)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numReg400)).EndInit();
            this.panel1.ResumeLayout(false);
            this._panelDiagnosis.ResumeLayout(false);
            this._panelSettings.ResumeLayout(false);
            this._panelSettings.PerformLayout();
            this.panel5.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region IEditorPageAppearance Members

        public System.Drawing.Icon Icon
        {
            get 
            { 
                // No page icon is supplied; the host receives null.
                return null;
            }
        }

        public string PageName
        {
            get 
            { 
                // The tab title comes from the localized Strings resource.
                return Strings.EtherCATSlavePageName;
            }
        }

        #endregion

        #region properties et.
        /// <summary>
        /// Owning connector editor, assigned from outside. It supplies the host object, the master
        /// connector, the online state and the device-description helper XmlHelper. Some methods
        /// check it for null, while others dereference it directly.
        /// </summary>
        internal EthercatSlaveConnectorEditor Editor
        {
            get;
            set;
        }
        #endregion

        #region online methods
        #region Changed and crated parameter

        /// <summary>
        /// Prepared the WatchParameterArray
        /// </summary>
        public void PrepareWatchParameter()
        {
            // Ends up as the variable prefix of every watch. For example, an instance variable
            // named X gives the watch name "X.m_wSlaveStateAct".
            string stFBName = string.Empty;
            // The array is allocated once and reused, so later calls replace the watches slot by
            // slot.
            if (_ovr == null)
            {
                _ovr = new IOnlineVarRef[_varname.Length];
            }

            // With no frame or no device, nothing is watched and any existing watches stay in
            // place.
            IDeviceObject device = ConnectorEditorFrame != null ? ConnectorEditorFrame.GetAssociatedDeviceObject(false) : null;
            if (device == null)
            {
                return;
            }

            // Scans every connector's required libraries for a function block whose name starts
            // with "etcslave", ignoring case. When several match, the last one found wins, because
            // each later match overwrites stFBName.
            foreach (IConnector2 connector in device.Connectors)
            {
                foreach (IRequiredLib reqLib in connector.DriverInfo.RequiredLibs)
                {
                    foreach (IFbInstance fbInstance in reqLib.FbInstances)
                    {
                        if (fbInstance.FbName.ToLowerInvariant().StartsWith("etcslave"))
                        {
                            stFBName = fbInstance.Instance.Variable + ".";
                        }
                    }
                }
            }

            // Without such an instance, the device object's own name serves as the prefix.
            if (string.IsNullOrEmpty(stFBName))
            {
                stFBName = device.MetaObject.Name + ".";
            }

            // Index 0 is skipped; one watch is created for each remaining name.
            for (int nIndex = 1; nIndex < _ovr.Length; nIndex++)
            {
                CreateWatchParameter(stFBName, nIndex);
            }
        }

        /// <summary>
        /// create and activate watch parameter for online values
        /// </summary>
        /// <param name="stFBName"></param>
        /// <param name="nIndex"></param>
        private void CreateWatchParameter(string stFBName, int nIndex)
        {
            // appGuid stays empty when the host object is missing or is not an IDeviceObject2. In
            // that case nothing happens, and any existing watch in the slot remains.
            Guid appGuid = Guid.Empty;
            IMetaObject metaObjectProjHost = Editor.GetHost();
            if (metaObjectProjHost != null)
            {
                IDeviceObject2 deviceHost = metaObjectProjHost.Object as IDeviceObject2;
                if (deviceHost != null)
                {
                    // The host's driver info is cast to IDriverInfo2 to read the IO application
                    // that the watched variables belong to.
                    appGuid = (deviceHost.DriverInfo as IDriverInfo2).IoApplication;
                }
            }

            if (appGuid != Guid.Empty)
            {
                // An existing watch is unhooked and released before a new one replaces it, so
                // repeated preparation doesn't stack handlers or leak watches.
                if (_ovr[nIndex] != null)
                {
                    _ovr[nIndex].Changed -= OnOvrChanged;
                    _ovr[nIndex].Release();
                    _ovr[nIndex] = null;
                }

                IVarRef varRef = null;
                try
                {
                    // Without a compile context for that application, no variable reference can be
                    // resolved, so the slot stays empty.
                    if (APEnvironment.LanguageModelMgr.GetCompileContext(appGuid) != null)
                    {
                        varRef = APEnvironment.LanguageModelMgr.GetVarReference(appGuid, stFBName + _varname[nIndex]);
                        _ovr[nIndex] = APEnvironment.OnlineMgr.CreateWatch(varRef);
                        _ovr[nIndex].Changed += OnOvrChanged;

                        // Calling the handler directly shows the current value at once, instead of
                        // waiting for the first change notification.
                        OnOvrChanged(_ovr[nIndex]);
                    }
                }
                catch (Exception)
                {
                    // Any failure while resolving or watching leaves the slot unhooked and
                    // cleared, rather than half set up.
                    if (_ovr[nIndex] != null)
                    {
                        _ovr[nIndex].Changed -= OnOvrChanged;
                        _ovr[nIndex].Release();
                        _ovr[nIndex] = null;
                    }
                }
            }
        }

        /// <summary>
        /// OnOvrChanged
        /// </summary>
        /// <param name="varRef"></param>
        private void OnOvrChanged(IOnlineVarRef varRef)
        {
            // The slot index of the firing watch selects which text box to update. An unknown
            // reference gives -1 and matches no case.
            int index = Array.IndexOf(_ovr, varRef);

            switch (index)
            {
                // m_wSlaveStateAct
                case 1:
                    {
                        // Any state other than Ok is shown as the state's name, framed by "< " and
                        // " >".
                        if (varRef.State != VarRefState.Ok)
                        {
                            _tbSlaveState.Text = "< " + varRef.State.ToString() + " >";
                        }
                        else
                        {
                            int value = 0;
                            // A value of any type other than ushort counts as 0, which reaches the
                            // default branch and blanks the box.
                            if (varRef.Value is ushort)
                            {
                                value = (ushort)varRef.Value;
                            }
                            // Only the low four bits select the text. For example, 0x0014 becomes
                            // 4 and shows the safe-operational string, and 0x0012 becomes 2 and
                            // shows the pre-operational string.
                            value &= 0x0F;
                            switch (value)
                            {
                                case 1:
                                    _tbSlaveState.Text = Strings.OperationMode_Init;
                                    break;

                                case 2:
                                    _tbSlaveState.Text = Strings.OperationMode_Preoperational;
                                    break;

                                case 3:
                                    _tbSlaveState.Text = Strings.OperationMode_BootStrap;
                                    break;

                                case 4:
                                    _tbSlaveState.Text = Strings.OperationMode_SafeOperational;
                                    break;

                                case 8:
                                    _tbSlaveState.Text = Strings.OperationMode_Operational;
                                    break;

                                // Values without a mapped text (0, 5 to 7, 9 to 15) clear the box.
                                default:
                                    _tbSlaveState.Text = "";
                                    break;
                            }
                        }
                        break;
                    }
                // m_uiActualAliasSlaveAddr
                case 2:
                    {
                        // The actual address box keeps its last text while the watch is not Ok.
                        if (varRef.State == VarRefState.Ok)
                        {
                            _tbActualAddress.Text = varRef.Value.ToString();
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// OnOperatingChange
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnOperatingChange(object sender, OnlineEventArgs e)
        {
            // An operating-state change rebuilds all watches through PrepareWatchParameter.
            PrepareWatchParameter();
        }

        /// <summary>
        /// OnApplicationStateChanged Event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnApplicationStateChanged(object sender, OnlineEventArgs e)
        {
            // Events for applications the online manager does not know are ignored.
            IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(e.GuidObject);
            if (app == null)
            {
                return;
            }

            // For an uninstalled application the slave state box is blanked; the other fields keep
            // their text.
            if (app.ApplicationState == ApplicationState.NotInstalled)
            {
                _tbSlaveState.Text = string.Empty;
            }

            // The write button's enabled state is re-evaluated on every application state change.
            EnableControls();
        }

        /// <summary>
        /// EnableControls
        /// </summary>
        private void EnableControls()
        {
            // The write button is enabled only when the editor reports an online application that
            // is in the Running state. Any exception is traced and leaves the button disabled.
            bool bEnable = false;
            Guid appGuid = Guid.Empty;
            try
            {
                if (Editor != null)
                {
                    appGuid = Editor.OnlineState.OnlineApplication;
                }
                if (appGuid != Guid.Empty)
                {
                    IOnlineApplication onlineApplication = APEnvironment.OnlineMgr.GetApplication(appGuid);
                    if (onlineApplication.ApplicationState == ApplicationState.Running)
                    {
                        bEnable = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
            }

            _btWriteEEprom.Enabled = bEnable;
        }

        /// <summary>
        /// Setup of online paraeter
        /// </summary>
        private void SetupWatchParameters()
        {
            // ShowPage wraps this call, so an exception here is traced and the rest of the page
            // still loads.
            IMetaObject metaObject = ConnectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject;
            if (metaObject != null)
            {
                // Computes this slave's auto-increment offset and, through the out parameter, its
                // physical address. LoadOptional uses both later in the same ShowPage run.
                _iSlaveOffset = ETCHelper.CalculateAutoAddress(metaObject.ObjectGuid, metaObject.ProjectHandle, out _iPhysicalAdddress);
                PrepareWatchParameter();
            }
        }
        #endregion
        #endregion

        #region IEditorPageState Members

        /// <summary>
        /// Schema page must be refreshed at next call
        /// </summary>
        public void Reload()
        {
            // Only marks the page for reload. The actual reload happens in Paint, or when IsHidden
            // turns false.
            _bReload = true;
        }
        
        /// <summary>
        /// query connector data
        /// </summary>
        internal void ShowPage()
        {
            // The guard stays set for the whole load, so assigning controls doesn't trigger the
            // handlers that write back to the connector.
            _bReloadActive = true;

            // Ranges are set before any stored value is loaded, because the loaders check or clamp
            // values against them. Auto-increment addresses are zero or negative (-65535 to 0);
            // physical and alias addresses run from 1 to 65535.
            _numAutoIncAdr.Minimum = -65535;
            _numAutoIncAdr.Maximum = 0;
            _numETCAdr.Minimum = 1;
            _numETCAdr.Maximum = 65535;
            _numStationAlias.Minimum = 1;
            _numStationAlias.Maximum = 65535;
            _numStationAlias.Increment = 1;

            // The watchdog fields are reset to their defaults here. LoadWatchdog overwrites them
            // only when a stored parameter exists.
            _numReg400.Minimum = 0;
            _numReg400.Maximum = 65535; _numReg400.Value = 2498; _numReg400.Increment = 1;

            _numReg410.Minimum = 0;
            _numReg410.Maximum = 65535; _numReg410.Value = 1000; _numReg410.Increment = 1;

            _numReg420.Minimum = 0;
            _numReg420.Maximum = 65535; _numReg420.Value = 1000; _numReg420.Increment = 1;

            // Without a connector, the page keeps its current contents.
            IConnector connector = _ParentFrame.GetConnector(ConnectorId, false);
            if (connector == null)
            {
                return;
            }
            
            try
            {
                // Failures while setting up watches are only traced, so the configuration is still
                // shown, without online values.
                SetupWatchParameters();
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
            }
            // Order matters. LoadFixedAddress must run before LoadOptional, which reads
            // ckb_FixedAddress.Checked to decide whether the physical address is editable or
            // calculated. LoadAdditionalParameters sets _ckbExpert before ShowAliasAddress and
            // ShowExpertSettings read it.
            LoadAddresses(connector);
            LoadAdditionalParameters(connector);
            LoadFixedAddress(connector);
            LoadOptional();
            LoadWatchdog();
            LoadRevisionCheck();
            // The diagnosis panel follows the editor's online flag here, but
            // UpdateControlVisibility below sets it again from _bIsOnline, and that later value is
            // the one that remains.
            if (Editor != null && Editor.IsOnline)
            {
                _panelDiagnosis.Visible = true;
            }
            else
            {
                _panelDiagnosis.Visible = false;
            }
            // Identification, expert groups and online-dependent enabling are applied after all
            // values are in place.
            ShowAliasAddress();
            ShowExpertSettings();
            UpdateControlVisibility();

            // Whether the optional checkbox is visible is a product-wide adaption setting, not a
            // connector parameter.
            _ckbOptional.Visible = EtherCATAdaption.SlaveOptionalVisible;
            // Slot configuration is editable only for modular devices whose ETC_MODULARDEVICE
            // parameter parses as true and for which Editor.XmlHelper.HasCanOpen() is true. A
            // missing or unparsable parameter keeps it disabled.
            _ckbSlotConfiguration.Enabled = false;
            bool isModularDevice;
            if (connector.HostParameterSet.Contains(ETCConstants.ETC_MODULARDEVICE) && bool.TryParse(connector.HostParameterSet.GetParameter(ETCConstants.ETC_MODULARDEVICE).Value, out isModularDevice) && isModularDevice)
            {
                _ckbSlotConfiguration.Enabled = Editor.XmlHelper.HasCanOpen();
            }

            _bReloadActive = false;
        }

        /// <summary>
        /// load settings and activate control
        /// </summary>
        private void LoadFixedAddress(IConnector con)
        {
            // Fixed addressing is offered only when the master connector's
            // ETC_MASTER_SUPPORTFIXEDADDRESSES parameter parses as true. Otherwise the checkbox
            // stays hidden, and its checked state is not touched.
            PELTELOR.ElreVia.DeviceObject.IConnector conMaster = Editor?.GetConnectorMaster();
            ckb_FixedAddress.Visible = false;
            if (conMaster != null)
            {
                bool supportFixedAddress;
                if (bool.TryParse(conMaster.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SUPPORTFIXEDADDRESSES)?.Value, out supportFixedAddress) && supportFixedAddress)
                {
                    ckb_FixedAddress.Visible = true;
                    var fixedParam = con.HostParameterSet.GetParameter(ETCConstants.ETC_FIXEDPHYSADR);
                    ckb_FixedAddress.Enabled = !_bIsOnline;
                    // The presence of the ETC_FIXEDPHYSADR parameter, not its value, marks the
                    // address as fixed. Setting Checked raises the handler, which returns at once
                    // while the load guard is set.
                    ckb_FixedAddress.Checked = fixedParam != null;
                }
            }
        }
        
        /// <summary>
        /// load settings for identification
        /// </summary>
        private void LoadAdditionalParameters(IConnector con)
        {
            // Expert mode is on only for the text TRUE, in any letter case. An empty value leaves
            // the checkbox unchanged.
            var temp = string.Empty;
            if (con.HostParameterSet.Contains(ETCConstants.ETC_EXPERTSETTINGS))
            {
               temp = con.HostParameterSet.GetParameter(ETCConstants.ETC_EXPERTSETTINGS).Value;
               if (temp != null && temp.Length > 0)
               {
                    _ckbExpert.Checked = string.Compare(temp, "TRUE", StringComparison.OrdinalIgnoreCase) == 0;
               }
            }


            // An unparsable slot-download value results in false, through TryParse.
            if (con.HostParameterSet.Contains(ETCConstants.ETC_DOWNLOADSLOTCONFIG))
            {
                temp = con.HostParameterSet.GetParameter(ETCConstants.ETC_DOWNLOADSLOTCONFIG).Value;
                if (!string.IsNullOrEmpty(temp))
                {
                    Boolean downloadSlotConfig = false;
                    Boolean.TryParse(temp, out downloadSlotConfig);
                    _ckbSlotConfiguration.Checked = downloadSlotConfig;
                }
            }

        } // LoadAdditionalParameters

        /// <summary>
        /// Load settings for addresses
        /// </summary>
        private void LoadAddresses(IConnector con)
        {
            // The stored physical address text is copied into both the address field and the
            // station alias field; the controls do the parsing.
            if (con.HostParameterSet.Contains(ETCConstants.ETC_PHYSADRPARAADR))
            {
                var temp = con.HostParameterSet.GetParameter(ETCConstants.ETC_PHYSADRPARAADR).Value;
                if (temp.Length > 0) 
                {
                    _numETCAdr.Text = temp;
                    _numStationAlias.Text = temp;
                }
            }

            // The auto-increment address is stored unsigned, and casting it back to int recovers
            // the negative value: "4294967293" gives -3. Text that is not a valid uint, such as
            // "-3", yields 0.
            if (con.HostParameterSet.Contains(ETCConstants.ETC_AUTOINCPARAADR))
            {
                var temp = con.HostParameterSet.GetParameter(ETCConstants.ETC_AUTOINCPARAADR).Value;
                if (temp.Length > 0) 
                {
                    uint val;
                    uint.TryParse(temp, out val);
                    int tempInt = (int)val;
                    // Any exception from assigning the value is traced, and the field keeps its
                    // previous value.
                    try
                    {
                        _numAutoIncAdr.Value = tempInt;
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// load watchdog-settings
        /// </summary>
        private void LoadWatchdog()
        {
            // The checkboxes are cleared first. Registers without a stored parameter therefore
            // keep the defaults that watchdog_Changed restores for unchecked fields.
            IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            _ckbRegister400.Checked = false;
            _ckbRegister410.Checked = false;
            _ckbRegister420.Checked = false;
            var param = GetRegister400Parameter(false);
            if (param != null)
            {
                ushort nValue;
                // The stored value is converted from its IEC text. The field is updated only when
                // the result fits its range; otherwise it keeps its default while the checkbox
                // reads checked.
                ConvertHelper.ConvertToUInt16(converter, param.Value, out nValue);
                _ckbRegister400.Checked = true;
                if ((_numReg400.Minimum <= nValue) && (nValue <= _numReg400.Maximum))
                {
                    _numReg400.Value = nValue;
                }
            }

            // The second and third registers are handled the same way.
            param = GetRegister410Parameter(false);
            if (param != null)
            {
                ushort nValue;
                ConvertHelper.ConvertToUInt16(converter, param.Value, out nValue);
                _ckbRegister410.Checked = true;
                if ((_numReg410.Minimum <= nValue) && (nValue <= _numReg410.Maximum))
                {
                    _numReg410.Value = nValue;
                }
            }

            param = GetRegister420Parameter(false);
            if (param != null)
            {
                ushort nValue;
                ConvertHelper.ConvertToUInt16(converter, param.Value, out nValue);
                _ckbRegister420.Checked = true;
                if ((_numReg420.Minimum <= nValue) && (nValue <= _numReg420.Maximum))
                {
                    _numReg420.Value = nValue;
                }
            }
        }

        private void LoadRevisionCheck()
        {
            // Clearing first means a connector without the revision parameter shows the check as
            // off.
            _ckbRevisionNbr.Checked = false;
            var param = GetCheckRevsionParameter(false);
            if (param != null)
            {
                // Checking the box runs RevisionNbr_CheckedChanged, which resets the selection to
                // index 0. The stored index is applied afterwards, so this order must stay.
                _ckbRevisionNbr.Checked = true;
                
                var cvReader = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                byte value;
                ConvertHelper.ConvertToByte(cvReader, param.Value, out value);
                // Only indexes inside the combo's item list are applied. With eight items, 5
                // selects the sixth entry, while 9 leaves the current selection.
                if (value >= 0 && value < _cbRevisionNbr.Items.Count)
                {
                    _cbRevisionNbr.SelectedIndex = value;
                }
            }
        }

        /// <summary>
        /// load data for optional identification
        /// </summary>
        private void LoadOptional()
        {
            // Without a master connector, nothing here changes, including whether the address
            // fields are enabled.
            IConnector connectorMaster = null;
            if (Editor != null)
            {
                connectorMaster = Editor.GetConnectorMaster();
            }

            if (connectorMaster != null)
            {
                // Auto-config is bit 0 of the master parameter: "5" or "1" turn it on, while "4"
                // or unparsable text turn it off. A missing parameter keeps the previous
                // _bAutoConfig.
                var param = connectorMaster.HostParameterSet.GetParameter(ETCConstants.ETC_AUTOCONFIG);
                if (param != null)
                {
                    int nValue;
                    Int32.TryParse(param.Value, out nValue);
                    _bAutoConfig = (((nValue) & 1) != 0);
                }

                // Sets the no-value mode of both address fields and clears their text before the
                // branches below assign them again.
                ChangeShowNoValue();

                if (_bAutoConfig)
                {
                    try
                    {
                        // With auto-config, the physical address is editable only offline and only
                        // when fixed; otherwise the calculated address replaces it.
                        _ckbOptional.Enabled = !_bIsOnline;
                        _numETCAdr.Enabled = !_bIsOnline && ckb_FixedAddress.Checked;
                        if (!ckb_FixedAddress.Checked)
                        {
                            _numETCAdr.Value = _iPhysicalAdddress;
                        }
                        // The alias field mirrors the physical address until ShowStationAlias
                        // loads a stored alias.
                        _numStationAlias.Value = _numETCAdr.Value;
                        // The auto-increment address is always calculated in this mode, shown
                        // negated and read-only.
                        _numAutoIncAdr.Enabled = false;
                        _numAutoIncAdr.Value = -_iSlaveOffset;
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError(ex.Message); // Default value set in device description, nothing ot be done
                    }
                }
                else
                {
                    // Without auto-config, neither fixed addressing nor optional identification
                    // applies, and both addresses are typed by hand while offline.
                    ckb_FixedAddress.Enabled = false;
                    _ckbOptional.Enabled = false;
                    _numETCAdr.Enabled = !_bIsOnline;
                    _numAutoIncAdr.Enabled = !_bIsOnline;
                }
            }
        }

        private void ChangeShowNoValue()
        {
            IDeviceObject device = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
            // The addresses show no value when the device is disabled or excluded from the build,
            // unless a fixed address is set.
            bool showNoValue = (device.Disable || ETCHelper.IsExcludedFromBuild(device.MetaObject)) && !ckb_FixedAddress.Checked;
            _numETCAdr.ShowNoValue = showNoValue;
            // The text is cleared in both modes; callers assign the values again afterwards where
            // needed.
            _numETCAdr.Text = string.Empty;
            _numAutoIncAdr.ShowNoValue = showNoValue;
            _numAutoIncAdr.Text = string.Empty;
        }

        /// <summary>
        /// load data for optional identification
        /// </summary>
        private void ShowAliasAddress()
        {
            // Adaption can hide the whole identification group, in which case nothing else here
            // runs.
            _panelStationAlias.Visible = !EtherCATAdaption.DisableIdentificationGroup;
            if (Editor == null || !_panelStationAlias.Visible)
            {
                return;
            }

            // Each identification mode is selectable only if the device description supports it
            // and the page is offline.
            _rbExplicitDevice.Enabled = Editor.XmlHelper.HasIdentificationReg134 && !_bIsOnline;
            _rbDataWord.Enabled = !string.IsNullOrEmpty(Editor.XmlHelper.IdentificationAdo) && !_bIsOnline;
            _rbStationAlias.Enabled = !_bIsOnline;

            // Optional defaults to false when the parameter is missing or unparsable.
            bool bOptional = false;
            var param = GetOptionalParameter(false);
            if (param != null)
            {
                Boolean.TryParse(param.Value, out bOptional);
                if (_bReloadActive) // while loading, dependencies should not yet be set -> avoid CheckedChanged event
                {
                    _ckbOptional.Checked = bOptional;
                }
            }

            // Without a mode parameter the mode is None; unparsable text becomes 0 before the
            // cast.
            ETCConstants.ETC_IDENTIFICATION IdentMode = ETCConstants.ETC_IDENTIFICATION.None;
            param = GetDeviceIdentModeParameter(false);
            if (param != null)
            {
                byte uiIdentMode;
                Byte.TryParse(param.Value, out uiIdentMode);
                IdentMode = (ETCConstants.ETC_IDENTIFICATION)uiIdentMode;
            }

            // The ADO stays 0 when the parameter is absent. It is parsed as decimal, matching how
            // Ident_Changed stores it through decimal.ToString.
            ushort uiIdentAdo = 0;
            param = GetDeviceIdentADOParameter(false);
            if (param != null)
            {
                ushort.TryParse(param.Value, out uiIdentAdo);
            }

            // For an optional slave, ShowOptional may pick a default mode. For a non-optional
            // slave, the group is shown only in expert mode.
            if (bOptional)
            {
                ShowOptional(ref IdentMode, ref uiIdentAdo);
            }
            else
            {
                _rbIdentDisabled.Enabled = !_bIsOnline;
                if (_ckbExpert.Checked )
                {
                    _panelStationAlias.Visible = true;
                }
                else
                {
                    _panelStationAlias.Visible = false;
                }
            }

            // The alias value is loaded first, then the mode, which may set
            // _numStationAlias.Enabled again, and finally the write button, which depends on the
            // selected radio.
            ShowStationAlias();
            ShowIdentMode(IdentMode, uiIdentAdo);
            ShowWriteButton();
        }

        /// <summary>
        /// Show optional data (identification filed)
        /// </summary>
        private void ShowOptional(ref ETCConstants.ETC_IDENTIFICATION IdentMode, ref ushort uiIdentAdo)
        {
            // Saves the caller's guard and forces it on, so selecting a radio here doesn't run
            // Ident_Changed. The finally block restores the guard even when an exception occurs.
            var temp = _bReloadActive;
            try
            {
                _bReloadActive = true;
                _panelStationAlias.Visible = true;
                _rbIdentDisabled.Enabled = false;
                // A default is chosen only while identification is still disabled; an existing
                // choice is kept. The preference order is the ADO from the description, then
                // explicit device identification, then station alias.
                if (_rbIdentDisabled.Checked)
                {
                    if (!string.IsNullOrEmpty(Editor.XmlHelper.IdentificationAdo))
                    {
                        _rbDataWord.Checked = true;
                        IdentMode = ETCConstants.ETC_IDENTIFICATION.AdoDeviceIdentification;
                        string temp2 = Editor.XmlHelper.IdentificationAdo.ToUpperInvariant();
                        // The description value is read as hexadecimal when it carries a #x
                        // prefix, so "#x1234" gives 4660; without the prefix it is read as
                        // decimal. Parse failures give 0.
                        if (temp2.Contains("#X"))
                        {
                            temp2 = temp2.Replace("#X", "");
                            ushort.TryParse(temp2, System.Globalization.NumberStyles.HexNumber, null, out uiIdentAdo);
                        }
                        else
                        {
                            ushort.TryParse(temp2, out uiIdentAdo);
                        }
                    }
                    else if (Editor.XmlHelper.HasIdentificationReg134)
                    {
                        _rbExplicitDevice.Checked = true;
                        IdentMode = ETCConstants.ETC_IDENTIFICATION.ExplicitDeviceIdentification;
                        // 308 here and 18 below are the same ADO values that SaveParamMode writes
                        // for these modes.
                        uiIdentAdo = 308;
                    }
                    else
                    {
                        _rbStationAlias.Checked = true;
                        IdentMode = ETCConstants.ETC_IDENTIFICATION.StationAlias;
                        uiIdentAdo = 18;
                    }
                }
            }
            finally
            {
                _bReloadActive = temp;
            }
        }

        /// <summary>
        /// Show ident value
        /// </summary>
        private void ShowStationAlias()
        {
            // A stored alias is shown, and is editable only if its parameter is flagged for
            // download. Without a parameter, the field is disabled and mirrors the physical
            // address.
            ushort uiIdentValue;
            var param = GetDeviceIdentValueParameter(false);
            if (param != null)
            {
                // An unparsable alias becomes 0, which is below the 1 to 65535 range, so the field
                // is left unchanged.
                ushort.TryParse(param.Value, out uiIdentValue);
                _numStationAlias.Enabled = ((IParameter4)param).Download;
            }
            else
            {
                _numStationAlias.Enabled = false;
                uiIdentValue = (ushort)_numETCAdr.Value;
            }

            try
            {
                if ((_numStationAlias.Minimum <= uiIdentValue) && (uiIdentValue <= _numStationAlias.Maximum))
                {
                    _numStationAlias.Value = uiIdentValue;
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
            }
        }

        /// <summary>
        /// Show ident value mode
        /// </summary>
        private void ShowIdentMode(ETCConstants.ETC_IDENTIFICATION IdentMode, ushort uiIdentAdo)
        {
            // Selects the matching radio and enables the ADO field only for data-word mode. The
            // alias field is enabled for every mode except None, and a value outside the enum
            // changes nothing.
            switch (IdentMode)
            {
                case ETCConstants.ETC_IDENTIFICATION.None:
                    _rbIdentDisabled.Checked = true;
                    _numAdo.Enabled = false;
                    _numAdo.ReadOnly = true;
                    _numStationAlias.Enabled = false;
                    break;

                case ETCConstants.ETC_IDENTIFICATION.StationAlias:
                    _rbStationAlias.Checked = true;
                    _numAdo.Enabled = false;
                    _numAdo.ReadOnly = true;
                    _numStationAlias.Enabled = true;
                    break;

                case ETCConstants.ETC_IDENTIFICATION.ExplicitDeviceIdentification:
                    _rbExplicitDevice.Checked = true;
                    _numAdo.Enabled = false;
                    _numAdo.ReadOnly = true;
                    _numStationAlias.Enabled = true;
                    break;

                case  ETCConstants.ETC_IDENTIFICATION.AdoDeviceIdentification:
                    _rbDataWord.Checked = true;
                    _numAdo.Enabled = true;
                    _numAdo.ReadOnly = false;
                    _numStationAlias.Enabled = true;
                    break;
            }

            // The ADO is clamped into the control's range before it is shown; with the maximum of
            // 65535, every ushort passes unchanged. With identification disabled, the field keeps
            // its value.
            if (!_rbIdentDisabled.Checked)
            {
                uiIdentAdo = Math.Min(uiIdentAdo, (ushort)_numAdo.Maximum);
                uiIdentAdo = Math.Max(uiIdentAdo, (ushort)_numAdo.Minimum);
                _numAdo.Value = uiIdentAdo;
            }
        }

        private Guid GetOnlineSettingsGuid()
        {
            // Looks up a customized online setting for the slave read through the object manager.
            // Any failure, including a missing host, yields Guid.Empty.
            try
            {
                IMetaObject metaObjectConnector = Editor.GetHost();
                if (metaObjectConnector == null)
                {
                    return Guid.Empty;
                }

                IMetaObject metaObjectSlave = APEnvironment.ObjectMgr.GetObjectToRead(metaObjectConnector.ProjectHandle, metaObjectConnector.ObjectGuid);
                IDeviceObject deviceSlave = metaObjectSlave?.Object as IDeviceObject;
                return OnlineSettings.GetOnlineSettingGuid("customized-etcservices", deviceSlave);
            }
            catch
            {
                return Guid.Empty;
            }
        }

        private bool CheckOnlineForWriteButton(out bool bEnableWriteButton)
        {
            // Returns true when a customized setting exists, in which case the button is also
            // reported as enabled, or when the editor is online. The out flag is true only in the
            // first case.
            bEnableWriteButton = false;
            if (GetOnlineSettingsGuid() != Guid.Empty)
            {
                bEnableWriteButton = true;
                return true;
            }

            return Editor?.IsOnline ?? false;
        }

        /// <summary>
        /// Show write station alias button
        /// </summary>
        private void ShowWriteButton()
        {
            bool enableWriteButton;
            if (CheckOnlineForWriteButton(out enableWriteButton))
            {
                // The button shows only in station alias mode, while the actual-address row shows
                // whenever the check above succeeds.
                _btWriteEEprom.Visible = _rbStationAlias.Checked;
                _lblActualAddress.Visible = true;
                _tbActualAddress.Visible = true;
            }
            else
            {
                _btWriteEEprom.Visible = false;
                _lblActualAddress.Visible = false;
                _tbActualAddress.Visible = false;
            }

            // Without a customized setting, EnableControls sets Enabled from the running
            // application. With one, Enabled is left as it is here.
            if (!enableWriteButton)
            {
                EnableControls();
            }
        }


        /// <summary>
        /// Show expert settings
        /// </summary>
        private void ShowExpertSettings()
        {
            // Expert mode toggles all of these labels, fields and groups together. The
            // startup-check group additionally needs the adaption flag.
            _lblInit.Visible = _ckbExpert.Checked;
            _lblPreop.Visible = _ckbExpert.Checked;
            _lblSDO.Visible = _ckbExpert.Checked;
            _lblms1.Visible = _ckbExpert.Checked;
            _lblms2.Visible = _ckbExpert.Checked;
            _lblms3.Visible = _ckbExpert.Checked;

            _gbStartCheck.Visible = _ckbExpert.Checked && EtherCATAdaption.SlaveStartupCheckingVisible;
            _gBTimeouts.Visible = _ckbExpert.Checked;
            _panelExpert.Visible = _ckbExpert.Checked;

            _ckbProductID.Visible = _ckbExpert.Checked;
            _ckbVendorID.Visible = _ckbExpert.Checked;
            _numInitPreop.Visible = _ckbExpert.Checked;
            _numPreopSafe.Visible = _ckbExpert.Checked;
            _numSDOAccess.Visible = _ckbExpert.Checked;

            // The timeout ranges of 0 to 100000 are set before stored values are clamped into
            // them.
            _numInitPreop.Minimum = 0;
            _numInitPreop.Maximum = 100000;
            _numPreopSafe.Minimum = 0;
            _numPreopSafe.Maximum = 100000;
            _numSDOAccess.Minimum = 0;
            _numSDOAccess.Maximum = 100000;

            // Reads straight from the connector. A missing check parameter leaves its checkbox
            // unchanged, and a missing timeout falls back to a default.
            IConnector connector = _ParentFrame.GetConnector(ConnectorId, false);
            string temp = connector.HostParameterSet.GetParameter(ETCConstants.ETC_CHECKPRODUCTID)?.Value;
            if (!string.IsNullOrEmpty(temp))
            {
                _ckbProductID.Checked = (string.Compare(temp, "TRUE", StringComparison.OrdinalIgnoreCase) == 0);
            }

            temp = connector.HostParameterSet.GetParameter(ETCConstants.ETC_CHECKVENDORID)?.Value;
            if (!string.IsNullOrEmpty(temp))
            {
                _ckbVendorID.Checked = (string.Compare(temp, "TRUE", StringComparison.OrdinalIgnoreCase) == 0);
            }

            // Stored timeouts are clamped, so "250000" shows as 100000, and unparsable text
            // becomes 0. Missing timeouts show the defaults 1000, 3000 and 10000 without writing
            // them to the connector.
            temp = connector.HostParameterSet.GetParameter(ETCConstants.ETC_SDOTIMEOUT)?.Value;
            if (!string.IsNullOrEmpty(temp))
            {
                ulong timeout;
                ulong.TryParse(temp, out timeout);
                timeout = Math.Min(timeout, (ulong)_numSDOAccess.Maximum);
                timeout = Math.Max(timeout, (ulong)_numSDOAccess.Minimum);
                _numSDOAccess.Value = timeout;
            }
            else
            {
                _numSDOAccess.Value = 1000;
            }

            temp = connector.HostParameterSet.GetParameter(ETCConstants.ETC_INITPREOPTIMEOUT)?.Value;
            if (!string.IsNullOrEmpty(temp))
            {
                ulong timeout;
                ulong.TryParse(temp, out timeout);
                timeout = Math.Min(timeout, (ulong)_numInitPreop.Maximum);
                timeout = Math.Max(timeout, (ulong)_numInitPreop.Minimum);
                _numInitPreop.Value = timeout;
            }
            else
            {
                _numInitPreop.Value = 3000;
            }

            temp = connector.HostParameterSet.GetParameter(ETCConstants.ETC_PREOPOPTIMEOUT)?.Value;
            if (!string.IsNullOrEmpty(temp))
            {
                ulong timeout;
                ulong.TryParse(temp, out timeout);
                timeout = Math.Min(timeout, (ulong)_numPreopSafe.Maximum);
                timeout = Math.Max(timeout, (ulong)_numPreopSafe.Minimum);
                _numPreopSafe.Value = timeout;
            }
            else
            {
                _numPreopSafe.Value = 10000;
            }
        }

        #region load save
        /// <summary>
        /// Save settings of connector
        /// </summary>
        public void Save(bool bCommit)
        {
            // Only an explicit commit with pending watchdog or revision edits writes anything; the
            // handlers have already written all other settings.
            if (!bCommit || !_bChange)
            {
                return;
            }

            _bChange = false;

            // The connector is requested with modify set, because parameters may be added or
            // removed.
            IConnector connector = _ParentFrame.GetConnector(ConnectorId, true);
            if (connector == null)
            {
                return;
            }

            // Each register and the revision check is added or updated when checked, and removed
            // when unchecked.
            SaveWatchdog1(connector);
            SaveWatchdog2(connector);
            SaveWatchdog3(connector);
            SaveRevision(connector);

        }

        private void SaveWatchdog1(IConnector con)
        {
            // When checked, the register parameter is fetched or created and the field's decimal
            // value is stored as text. When unchecked, any existing parameter is deleted so the
            // connector no longer carries it.
            if (_ckbRegister400.Checked)
            {
                var param = GetRegister400Parameter(true);
                if (param != null)
                {
                    param.Value = _numReg400.Value.ToString();
                }
            }
            else
            {
                var param = GetRegister400Parameter(false);
                if (param != null)
                {
                    con.HostParameterSet.RemoveParameter(param.Id);
                }
            }
        }

        private void SaveWatchdog2(IConnector con)
        {
            // Same as SaveWatchdog1, for the second register.
            if (_ckbRegister410.Checked)
            {
                var param = GetRegister410Parameter(true);
                if (param != null)
                {
                    param.Value = _numReg410.Value.ToString();
                }
            }
            else
            {
                var param = GetRegister410Parameter(false);
                if (param != null)
                {
                    con.HostParameterSet.RemoveParameter(param.Id);
                }
            }
        }

        private void SaveWatchdog3(IConnector con)
        {
            // Same as SaveWatchdog1, for the third register.
            if (_ckbRegister420.Checked)
            {
                var param = GetRegister420Parameter(true);
                if (param != null)
                {
                    param.Value = _numReg420.Value.ToString();
                }
            }
            else
            {
                var param = GetRegister420Parameter(false);
                if (param != null)
                {
                    con.HostParameterSet.RemoveParameter(param.Id);
                }
            }
        }

        private void SaveRevision(IConnector con)
        {
            // Stores the combo's selected index as the parameter value; LoadRevisionCheck reads it
            // back as a byte.
            if (_ckbRevisionNbr.Checked)
            {
                var param = GetCheckRevsionParameter(true);
                if (param != null)
                {
                    param.Value = _cbRevisionNbr.SelectedIndex.ToString();
                }
            }
            else
            {
                var param = GetCheckRevsionParameter(false);
                if (param != null)
                {
                    con.HostParameterSet.RemoveParameter(param.Id);
                }
            }
        }
        #endregion

        #region events
        /// <summary>
        /// event handler by changing the ETCAdr-value
        /// </summary>
        private void _tbETCAdr_TextChanged(object sender, EventArgs e)
        {
            if (_bReloadActive)
            {
                return;
            }

            // Writes the typed text into the physical address parameter immediately; that
            // parameter must already exist on the connector.
            IConnector connector = _ParentFrame.GetConnector(ConnectorId, true);

            if (connector != null)
            {
                connector.HostParameterSet.GetParameter(ETCConstants.ETC_PHYSADRPARAADR).Value = _numETCAdr.Text;
            }
        }

        /// <summary>
        /// event handler if the autoInc-value is changed
        /// </summary>
        private void _tbAutoIncAdr_TextChanged(object sender, EventArgs e)
        {
            if (_bReloadActive)
            {
                return;
            }

            // Negative auto-increment addresses wrap to unsigned in the default unchecked context,
            // so -3 is stored as "4294967293". LoadAddresses reverses the cast.
            uint autoIncAdr = (uint)(int)_numAutoIncAdr.Value;

            IConnector connector = _ParentFrame.GetConnector(ConnectorId, true);
            if (connector != null)
            {
                connector.HostParameterSet.GetParameter(ETCConstants.ETC_AUTOINCPARAADR).Value = autoIncAdr.ToString();
            }
        }
        #endregion
        #endregion

        #region IEditorUserControl Members

        /// <summary>
        /// API ConnectorEditorFrame
        /// </summary>
        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return this._ParentFrame;
            }
            set
            {
                // Assigning null only unhooks the parameter handler and keeps the previous frame
                // reference. A non-null frame is stored and hooked.
                if (value == null && _ParentFrame != null)
                {
                    _ParentFrame.ParameterChanged -= _ehParameterChanged;
                }
                else
                {
                    this._ParentFrame = value;
                    if (_ParentFrame != null)
                    {
                        _ParentFrame.ParameterChanged += _ehParameterChanged;
                    }
                }
            }
        }

        /// <summary>
        /// specific ConnectorID
        /// </summary>
        public int ConnectorId { get; set; }

        #endregion

        #region keyndling/ handle event and destroy event
        /// <summary>
        /// register on handle create event 
        /// </summary>
        /// <param name="e"></param>
        protected override void OnHandleCreated(EventArgs e)
        {
            // Online-manager events are hooked only while a window handle exists and are unhooked
            // in OnHandleDestroyed. The casts require the manager to implement the interfaces that
            // carry the operating-state and download events.
            APEnvironment.OnlineMgr.ApplicationStateChanged += new ApplicationStateChangedEventHandler(OnApplicationStateChanged);
            ((PELTELOR.ElreVia.Core.Online.IOnlineManager13)APEnvironment.OnlineMgr).OperatingStateChanged += new OperatingStateChangedEventHandler(OnOperatingChange);
            ((PELTELOR.ElreVia.Core.Online.IOnlineManager6)APEnvironment.OnlineMgr).AfterApplicationDownload += new AfterApplicationDownloadEventHandler(OnlineMgr_AfterApplicationDownload);
            base.OnHandleCreated(e);
        }

        /// <summary>
        /// notification after the start of the action in the application manager
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnlineMgr_AfterApplicationDownload(object sender, OnlineEventArgs e)
        {
            // After an application download, all variable references are rebuilt.
            PrepareWatchParameter();
        }
        /// <summary>
        /// deregistartion of events
        /// </summary>
        /// <param name="e"></param>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            // New delegates for the same methods remove the earlier subscriptions, because
            // delegate equality compares the target and the method.
            APEnvironment.OnlineMgr.ApplicationStateChanged -= new ApplicationStateChangedEventHandler(OnApplicationStateChanged);
            ((PELTELOR.ElreVia.Core.Online.IOnlineManager13)APEnvironment.OnlineMgr).OperatingStateChanged -= new OperatingStateChangedEventHandler(OnOperatingChange);
            ((PELTELOR.ElreVia.Core.Online.IOnlineManager6)APEnvironment.OnlineMgr).AfterApplicationDownload -= new AfterApplicationDownloadEventHandler(OnlineMgr_AfterApplicationDownload);

            // All live watches are unhooked and released, so the online manager stops pushing
            // values to a destroyed page.
            if (_ovr != null)
            {
                for (int indexVarRef = 0; indexVarRef < _ovr.Length; indexVarRef++)
                {
                    if (_ovr[indexVarRef] != null)
                    {
                        _ovr[indexVarRef].Changed -= OnOvrChanged;
                        _ovr[indexVarRef].Release();
                        _ovr[indexVarRef] = null;
                    }
                }
            }
        }

        /// <summary>
        /// event in the case of a parameter is changing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _ehParameterChanged(object sender, PELTELOR.ElreVia.DeviceObject.ParameterChangedEventArgs e)
        {
            // Any parameter change on the frame marks the page for reload on the next paint.
            _bReload = true;
        }

        /// <summary>
        /// painting
        /// </summary>
        private void EthercatSlaveEditorPage_Paint(object sender, PaintEventArgs e)
        {
            // Detects a change of the master's auto-config bit since the last LoadOptional, for
            // example when _bAutoConfig is true but the master now holds "0", and forces a reload.
            PELTELOR.ElreVia.DeviceObject.IConnector conMaster = Editor?.GetConnectorMaster();
            if (conMaster != null)
            {
                string temp = conMaster.HostParameterSet.GetParameter(ETCConstants.ETC_AUTOCONFIG)?.Value;
                if (!string.IsNullOrEmpty(temp))
                {
                    int nValue;
                    Int32.TryParse(temp, out nValue);
                    if ((((nValue) & 1) != 0) != _bAutoConfig)
                    {
                        _bReload = true;
                    }
                }
            }

            // Pending edits are saved before reloading, so ShowPage doesn't overwrite them with
            // the stored values. Paint runs often, so this work happens only while the flag is
            // set.
            if (_bReload)
            {
                Save(true);
                ShowPage();
                _bReload = false;
            }
        }

        /// <summary>
        /// Merken von Changes, daher reload notwendig
        /// </summary>
        private void SetProjectChange()
        {
            // Marks watchdog or revision edits as pending for Save.
            _bChange = true;
            PELTELOR.ElreVia.DeviceObject.IConnector connector = _ParentFrame.GetConnector(ConnectorId, true);
        }
        #endregion //keyndling/ handle event and destroy event

        public static void CheckData(Guid guidSlave, int nProjectHandle)
        {
            // With both a slave ETC_DC_SYNC0CYCLETIME parameter and a master cycle time,
            // ETCHelper.CalcSyncSettings decides validity. Without them, a slave connector of
            // module type 68 is invalid. Every other case, including a missing device or master,
            // counts as valid.
            bool isValid = true;
            IConnector masterConnector = null;
            IDeviceObject slaveDevice = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidSlave)?.Object as IDeviceObject;
            if (slaveDevice != null && slaveDevice.Connectors.Count > 0)
            {
                var slaveConnector = slaveDevice.Connectors[0];
                masterConnector = ETCHelper.GetConnectorMaster(guidSlave, nProjectHandle);
                if (slaveConnector != null && masterConnector != null)
                {
                    if (slaveConnector.HostParameterSet.Contains(ETCConstants.ETC_DC_SYNC0CYCLETIME) && masterConnector.HostParameterSet.Contains(ETCConstants.ETC_MASTER_CYCLETIME))
                    {
                        int cycleTime;
                        // An unparsable master cycle time is passed as 0.
                        int.TryParse(masterConnector.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_CYCLETIME).Value, out cycleTime);
                        isValid = ETCHelper.CalcSyncSettings(slaveConnector, cycleTime, true);
                    }
                    else if (slaveConnector.ModuleType == 68)
                    {
                        isValid = false;
                    }
                }
            }

            // SaveSlaveData is reached only with a non-null master, because isValid can turn false
            // only after the master was found.
            if (!isValid)
            {
                SaveSlaveData(guidSlave, nProjectHandle, masterConnector);
            }
        }

        private static void SaveSlaveData(Guid guidSlave, int nProjectHandle, IConnector master)
        {
            // Opens the slave for modification, lets ETCHelper.UpdateSlaveData adjust its first
            // connector, and returns the object in the finally block. Exceptions are traced.
            bool bDoWrite = false;
            IMetaObject metaObject = null;
            try
            {
                metaObject = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guidSlave);
                if (metaObject != null)
                {
                    IDeviceObject slave = (IDeviceObject)metaObject.Object;
                    int cycleTime = 0;
                    if (master.HostParameterSet.Contains(ETCConstants.ETC_MASTER_CYCLETIME))
                    {
                        int.TryParse(master.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_CYCLETIME).Value, out cycleTime);
                    }
                    bDoWrite = ETCHelper.UpdateSlaveData(slave.Connectors[0], cycleTime);
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
            }
            finally
            {
                if ((metaObject != null) && metaObject.IsToModify)
                {
                    // Runs even after an exception, so the object is not left open for
                    // modification. It passes bDoWrite, which stays false after an exception.
                    APEnvironment.ObjectMgr.SetObject(metaObject, bDoWrite, null);
                }
            }
        }

        /// <summary>
        /// event handler on changing the checkbox expert
        /// </summary>
        private void _ckbExpert_CheckedChanged(object sender, EventArgs e)
        {
            if (_bReloadActive)
                return;

            PELTELOR.ElreVia.DeviceObject.IConnector connector = _ParentFrame.GetConnector(ConnectorId, true);
            if (connector == null)
                return;

            // Expert mode is stored as a BOOL parameter that is created on demand and excluded
            // from download. Turning expert mode off removes the parameter.
            if (_ckbExpert.Checked == true)
            {
                PELTELOR.ElreVia.DeviceObject.IParameter param;
                if (connector.HostParameterSet.Contains(ETCConstants.ETC_EXPERTSETTINGS))
                {
                    param = connector.HostParameterSet.GetParameter(ETCConstants.ETC_EXPERTSETTINGS);
                }
                else
                {
                    var paramSet = connector.HostParameterSet;
                    param = paramSet.AddParameter(ETCConstants.ETC_EXPERTSETTINGS, "EnableExpertSettings",
                        DeviceObject.AccessRight.None, DeviceObject.AccessRight.None, ChannelType.None, "std:BOOL");
                }
                if (param != null)
                {
                    param.Value = _ckbExpert.Checked.ToString();
                    (param as DeviceObject.IParameter4)?.SetDownload(false);
                }
            }
            else
            {
                if (connector.HostParameterSet.Contains(ETCConstants.ETC_EXPERTSETTINGS))
                {
                    connector.HostParameterSet.RemoveParameter(ETCConstants.ETC_EXPERTSETTINGS);
                }
            }

            // Creates the startup-check and timeout parameters the first time expert mode is used.
            // The individual detail handlers need them, because they only update parameters that
            // already exist.
            SaveParams(connector);

            if (Editor != null)
            {
                // Frames that implement IParameterSetEditorFrame2 are asked to update their pages
                // for this editor.
                var frame = ConnectorEditorFrame as IParameterSetEditorFrame2;
                frame?.UpdatePages(Editor);
            }
            // Refreshes the expert groups and the identification group for the new state.
            ShowExpertSettings();
            ShowAliasAddress();
        }

        private void SaveParams(IConnector con)
        {
            // Adds each missing startup-check and timeout parameter to the General section, using
            // the current control value. Existing parameters are left untouched, so stored
            // settings are never overwritten here. Returns without changes if the section can't be
            // obtained.
            PELTELOR.ElreVia.DeviceObject.IParameterSet2 conParamSet = null;
            PELTELOR.ElreVia.DeviceObject.IStringTable strTable = null;
            try
            {
                conParamSet = (PELTELOR.ElreVia.DeviceObject.IParameterSet2)con.HostParameterSet;
                strTable = conParamSet.StringTable;
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
            }
            var sect = SectionHelper.GetOrCreateSection(conParamSet, null, "General") ;
            if (sect == null)
                return;

            DeviceObject.IStringRef constantStringRef = strTable.CreateStringRef("", "", "");
            if (!con.HostParameterSet.Contains(ETCConstants.ETC_CHECKPRODUCTID))
            {
                var descr = strTable.CreateStringRef("", "", ETCConstants.ETC_DESCR_PRODUCTCODECHECK);
                var param = conParamSet.AddParameter(ETCConstants.ETC_CHECKPRODUCTID, descr, constantStringRef,
                    DeviceObject.AccessRight.Show | DeviceObject.AccessRight.Write_Parameter,
                    DeviceObject.AccessRight.Show | DeviceObject.AccessRight.Write_Parameter,
                    ChannelType.None, "std:BOOL", sect);
                param.Value = _ckbProductID.Checked.ToString();
            }

            if (!con.HostParameterSet.Contains(ETCConstants.ETC_CHECKVENDORID))
            {
                var descr = strTable.CreateStringRef("", "", ETCConstants.ETC_DESCR_VENDORCODECHECK);
                var param = conParamSet.AddParameter(ETCConstants.ETC_CHECKVENDORID, descr, constantStringRef,
                    DeviceObject.AccessRight.Show | DeviceObject.AccessRight.Write_Parameter,
                    DeviceObject.AccessRight.Show | DeviceObject.AccessRight.Write_Parameter,
                    ChannelType.None, "std:BOOL", sect);
                param.Value = _ckbVendorID.Checked.ToString();
            }

            if (!con.HostParameterSet.Contains(ETCConstants.ETC_SDOTIMEOUT))
            {
                // The timeouts get literal description texts, while the check parameters use
                // description constants; all three are DWORDs.
                var descr = strTable.CreateStringRef("", "", "Timeout SDO Access");
                var param = conParamSet.AddParameter(ETCConstants.ETC_SDOTIMEOUT, descr, constantStringRef,
                    DeviceObject.AccessRight.Show | DeviceObject.AccessRight.Write_Parameter,
                    DeviceObject.AccessRight.Show | DeviceObject.AccessRight.Write_Parameter,
                    ChannelType.None, "std:DWORD", sect);
                param.Value = _numSDOAccess.Value.ToString();
            }

            if (!con.HostParameterSet.Contains(ETCConstants.ETC_INITPREOPTIMEOUT))
            {
                var descr = strTable.CreateStringRef("", "", "Timeout Init to Preop");
                var param = conParamSet.AddParameter(ETCConstants.ETC_INITPREOPTIMEOUT, descr, constantStringRef,
                    DeviceObject.AccessRight.Show | DeviceObject.AccessRight.Write_Parameter,
                    DeviceObject.AccessRight.Show | DeviceObject.AccessRight.Write_Parameter,
                    ChannelType.None, "std:DWORD", sect);
                param.Value = _numInitPreop.Value.ToString();
            }

            if (!con.HostParameterSet.Contains(ETCConstants.ETC_PREOPOPTIMEOUT))
            {
                var descr = strTable.CreateStringRef("", "", "Timeout Preop to Safeop");
                var param = conParamSet.AddParameter(ETCConstants.ETC_PREOPOPTIMEOUT, descr, constantStringRef,
                    DeviceObject.AccessRight.Show | DeviceObject.AccessRight.Write_Parameter,
                    DeviceObject.AccessRight.Show | DeviceObject.AccessRight.Write_Parameter,
                    ChannelType.None, "std:DWORD", sect);
                param.Value = _numPreopSafe.Value.ToString();
            }
        }

        /// <summary>
        /// event handler on changing the checkbox vendorID
        /// </summary>
        private void _ckbVendorID_CheckedChanged(object sender, EventArgs e)
        {
            if (_bReloadActive)
                return;

            PELTELOR.ElreVia.DeviceObject.IConnector connector = _ParentFrame.GetConnector(ConnectorId, true);

            // Like the other detail handlers, this only updates a parameter that already exists;
            // SaveParams creates it when expert mode is enabled.
            if (connector != null && connector.HostParameterSet.Contains(ETCConstants.ETC_CHECKVENDORID))
            {
                connector.HostParameterSet.GetParameter(ETCConstants.ETC_CHECKVENDORID).Value = _ckbVendorID.Checked.ToString();
            }
        }

        /// <summary>
        /// event handler on changing the checkbox productID
        /// </summary>
        private void _ckbProductID_CheckedChanged(object sender, EventArgs e)
        {
            if (_bReloadActive)
                return;

            PELTELOR.ElreVia.DeviceObject.IConnector connector = _ParentFrame.GetConnector(ConnectorId, true);

            // Same rule as the vendor check: only an existing parameter is updated.
            if (connector != null && connector.HostParameterSet.Contains(ETCConstants.ETC_CHECKPRODUCTID))
            {
                connector.HostParameterSet.GetParameter(ETCConstants.ETC_CHECKPRODUCTID).Value = _ckbProductID.Checked.ToString();
            }
        }

        /// <summary>
        /// event handler by changin the timeout value of SDO access
        /// </summary>
        private void _numSDOAccess_ValueChanged(object sender, EventArgs e)
        {
            if (_bReloadActive)
                return;

            PELTELOR.ElreVia.DeviceObject.IConnector connector = _ParentFrame.GetConnector(ConnectorId, true);

            // Stores the decimal value as text, such as "1000", only if the parameter exists.
            if (connector != null && connector.HostParameterSet.Contains(ETCConstants.ETC_SDOTIMEOUT))
            {
                connector.HostParameterSet.GetParameter(ETCConstants.ETC_SDOTIMEOUT).Value = _numSDOAccess.Value.ToString();
            }
        }

        /// <summary>
        /// event handler by changing the timeout value in init preop
        /// </summary>
        private void _numInitPreop_ValueChanged(object sender, EventArgs e)
        {
            if (_bReloadActive)
                return;

            PELTELOR.ElreVia.DeviceObject.IConnector connector = _ParentFrame.GetConnector(ConnectorId, true);

            // Same pattern for the init-to-preop timeout.
            if (connector != null && connector.HostParameterSet.Contains(ETCConstants.ETC_INITPREOPTIMEOUT))
            {
                connector.HostParameterSet.GetParameter(ETCConstants.ETC_INITPREOPTIMEOUT).Value = _numInitPreop.Value.ToString();
            }
        }

        /// <summary>
        /// event handler by changing the timeout value in preopsafe
        /// </summary>
        private void _numPreopSafe_ValueChanged(object sender, EventArgs e)
        {
            if (_bReloadActive)
                return;

            PELTELOR.ElreVia.DeviceObject.IConnector connector = _ParentFrame.GetConnector(ConnectorId, true);

            // Same pattern for the preop-to-safeop timeout.
            if (connector != null && connector.HostParameterSet.Contains(ETCConstants.ETC_PREOPOPTIMEOUT))
            {
                connector.HostParameterSet.GetParameter(ETCConstants.ETC_PREOPOPTIMEOUT).Value = _numPreopSafe.Value.ToString();
            }
        }

        /// <summary>
        /// returned the page identifier
        /// </summary>
        public string PageIdentifier { get { return "EthercatSlaveEditorPage"; } }

        /// <summary>
        /// event handler for change (ident-panel)
        /// </summary>
        private void Ident_Changed(object sender, EventArgs e)
        {
            // Wired to all four radios, the ADO field and the alias field. Switching radios raises
            // it twice, once for the radio that is unchecked and once for the one that is checked.
            if (_bReloadActive)
            {
                return;
            }

            // Ident Mode
            SaveParamMode();

            // Ident ADO
            var param = GetDeviceIdentADOParameter(true);
            // The ADO is downloaded only in data-word mode.
            if (param != null)
            {
                param.Value = _numAdo.Value.ToString();
                (param as DeviceObject.IParameter4).SetDownload(_rbDataWord.Checked);
            }

            // Ident Value -
            param = GetDeviceIdentValueParameter(true);
            // The alias value is downloaded for every mode except disabled.
            if (param != null)
            {
                param.Value = _numStationAlias.Value.ToString();
                (param as DeviceObject.IParameter4).SetDownload(!_rbIdentDisabled.Checked);
            }

            // Refreshes the group. Setting a radio that is already checked raises no new
            // CheckedChanged, so this does not loop.
            ShowAliasAddress();
        }

        /// <summary>
        /// read and save parameter IdentMode
        /// </summary>
        private void SaveParamMode()
        {
            // Ident Mode
            var param = GetDeviceIdentModeParameter(true);
            if (param == null) // dont need the parameter
            {
                return;
            }

            // Disabled stores mode "0", stops its download and zeroes the ADO field. The other
            // modes store "1" for station alias, "2" for explicit device or "3" for data word, and
            // are downloaded.
            if (_rbIdentDisabled.Checked)
            {
                param.Value = "0";
                (param as DeviceObject.IParameter4).SetDownload(false);
                _numAdo.Value = 0;
                return;
            }

            (param as DeviceObject.IParameter4).SetDownload(true);
            if (_rbStationAlias.Checked)
            {
                param.Value = "1";
                // Assigning _numAdo.Value raises its ValueChanged, which is also wired to
                // Ident_Changed and runs while the guard is off.
                _numAdo.Value = 18;
            }
            if (_rbExplicitDevice.Checked)
            {
                param.Value = "2";
                _numAdo.Value = 308;
            }

            if (_rbDataWord.Checked)
            {
                // The ADO from the description is loaded only when switching into data-word mode,
                // so a value edited afterwards survives later saves. A stored "3" skips this
                // block.
                if (param.Value != "3") // set only first time
                {
                    string temp = Editor.XmlHelper.IdentificationAdo.ToUpperInvariant();
                    ushort nValue;
                    if (temp.Contains("#X"))
                    {
                        temp = temp.Replace("#X", "");
                        ushort.TryParse(temp, System.Globalization.NumberStyles.HexNumber, null, out nValue);
                    }
                    else
                    {
                        ushort.TryParse(temp, out nValue);
                    }
                    try
                    {
                        _numAdo.Value = nValue;
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError(ex.Message);
                    }

                    param.Value = "3";
                }
            }
        }

        /// <summary>
        /// Get (and create) parameter DeviceIdentValue
        /// </summary>
        private PELTELOR.ElreVia.DeviceObject.IParameter GetDeviceIdentValueParameter(bool bModify)
        {
            // Returns the existing parameter, creates it as a WORD in the General section when
            // bModify is set, and otherwise returns null. Every Get...Parameter method follows
            // this pattern with its own id, description and type.
            PELTELOR.ElreVia.DeviceObject.IConnector connector = ConnectorEditorFrame?.GetConnector(ConnectorId, bModify);

            if (connector != null)
            {
                // identification of application the slave uses for indexing.
                if (connector.HostParameterSet.Contains(ETCConstants.ETC_STATIONALIAS))
                {
                    return connector.HostParameterSet.GetParameter(ETCConstants.ETC_STATIONALIAS);
                }
                else if (bModify)
                {
                    PELTELOR.ElreVia.DeviceObject.IParameterSet2 conParamSet = null;
                    PELTELOR.ElreVia.DeviceObject.IStringTable strTable = null;
                    try
                    {
                        conParamSet = (PELTELOR.ElreVia.DeviceObject.IParameterSet2)connector.HostParameterSet;
                        strTable = conParamSet.StringTable;
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError(ex.Message);
                    }
                    var sect = SectionHelper.GetOrCreateSection(conParamSet, null, "General");
                    if (sect != null)
                    {
                        var constantStringRef = strTable.CreateStringRef("", "", "");
                        var descr = strTable.CreateStringRef("", "", ETCConstants.ETC_DESCR_STATIONALIAS);
                        return conParamSet.AddParameter(ETCConstants.ETC_STATIONALIAS, descr, constantStringRef,
                            DeviceObject.AccessRight.Show | DeviceObject.AccessRight.Write_Parameter,
                            DeviceObject.AccessRight.Show | DeviceObject.AccessRight.Write_Parameter,
                            ChannelType.None, "std:WORD", sect);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Get (and create) parameter device ident mode
        /// </summary>
        private PELTELOR.ElreVia.DeviceObject.IParameter GetDeviceIdentModeParameter(bool bModify)
        {
            // Mode parameter, typed USINT, holding "0" to "3" as written by SaveParamMode.
            PELTELOR.ElreVia.DeviceObject.IConnector connector = ConnectorEditorFrame?.GetConnector(ConnectorId, bModify);

            if (connector != null)
            {
                // identification of application the slave uses for indexing.
                if (connector.HostParameterSet.Contains(ETCConstants.ETC_DEVICEIDENTMODE))
                {
                    return connector.HostParameterSet.GetParameter(ETCConstants.ETC_DEVICEIDENTMODE);
                }
                else if (bModify)
                {
                    PELTELOR.ElreVia.DeviceObject.IParameterSet2 conParamSet = null;
                    PELTELOR.ElreVia.DeviceObject.IStringTable strTable = null;
                    try
                    {
                        conParamSet = (PELTELOR.ElreVia.DeviceObject.IParameterSet2)connector.HostParameterSet;
                        strTable = conParamSet.StringTable;
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError(ex.Message);
                    }
                    var sect = SectionHelper.GetOrCreateSection(conParamSet, null, "General");
                    if (sect != null)
                    {
                        var constantStringRef = strTable.CreateStringRef("", "", "");
                        var descr = strTable.CreateStringRef("", "", ETCConstants.ETC_DESCR_DEVICEIDENTMODE);
                        return conParamSet.AddParameter(ETCConstants.ETC_DEVICEIDENTMODE, descr, constantStringRef,
                            DeviceObject.AccessRight.Show | DeviceObject.AccessRight.Write_Parameter,
                            DeviceObject.AccessRight.Show | DeviceObject.AccessRight.Write_Parameter,
                            ChannelType.None, "std:USINT", sect);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Get (and create) parameter ADO
        /// </summary>
        private PELTELOR.ElreVia.DeviceObject.IParameter GetDeviceIdentADOParameter(bool bModify)
        {
            // ADO parameter, typed UINT; Ident_Changed and ShowAliasAddress store and read it as
            // decimal text.
            PELTELOR.ElreVia.DeviceObject.IConnector connector = ConnectorEditorFrame?.GetConnector(ConnectorId, bModify);

            if (connector != null)
            {
                // identification of application the slave uses for indexing.
                if (connector.HostParameterSet.Contains(ETCConstants.ETC_DEVICEIDENTADO))
                {
                    return connector.HostParameterSet.GetParameter(ETCConstants.ETC_DEVICEIDENTADO);
                }
                else if (bModify)
                {
                    PELTELOR.ElreVia.DeviceObject.IParameterSet2 conParamSet = null;
                    PELTELOR.ElreVia.DeviceObject.IStringTable strTable = null;
                    try
                    {
                        conParamSet = (PELTELOR.ElreVia.DeviceObject.IParameterSet2)connector.HostParameterSet;
                        strTable = conParamSet.StringTable;
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError(ex.Message);
                    }
                    var sect = SectionHelper.GetOrCreateSection(conParamSet, null, "General");
                    if (sect != null)
                    {
                        var constantStringRef = strTable.CreateStringRef("", "", "");
                        var descr = strTable.CreateStringRef("", "", ETCConstants.ETC_DESCR_DEVICEIDENTADO);
                        return conParamSet.AddParameter(ETCConstants.ETC_DEVICEIDENTADO, descr, constantStringRef,
                            DeviceObject.AccessRight.Show | DeviceObject.AccessRight.Write_Parameter,
                            DeviceObject.AccessRight.Show | DeviceObject.AccessRight.Write_Parameter,
                            ChannelType.None, "std:UINT", sect);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Get (and create) parameter optional
        /// </summary>
        private PELTELOR.ElreVia.DeviceObject.IParameter GetOptionalParameter(bool bModify)
        {
            // Optional flag, typed BOOL. This and the getters below require ConnectorEditorFrame
            // to be set.
            IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, bModify);

            if (connector != null)
            {
                if (connector.HostParameterSet.Contains(ETCConstants.ETC_OPTIONAL))
                {
                    return connector.HostParameterSet.GetParameter(ETCConstants.ETC_OPTIONAL);
                }
                else if (bModify)
                {
                    PELTELOR.ElreVia.DeviceObject.IParameterSet2 conParamSet = null;
                    PELTELOR.ElreVia.DeviceObject.IStringTable strTable = null;
                    try
                    {
                        conParamSet = (PELTELOR.ElreVia.DeviceObject.IParameterSet2)connector.HostParameterSet;
                        strTable = conParamSet.StringTable;
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError(ex.Message);
                    }
                    var sect = SectionHelper.GetOrCreateSection(conParamSet, null, "General");
                    if (sect != null)
                    {
                        var constantStringRef = strTable.CreateStringRef("", "", "");
                        var descr = strTable.CreateStringRef("", "", ETCConstants.ETC_DESCR_OPTIONAL);
                        return conParamSet.AddParameter(ETCConstants.ETC_OPTIONAL, descr, constantStringRef,
                            DeviceObject.AccessRight.Show | DeviceObject.AccessRight.Write_Parameter,
                            DeviceObject.AccessRight.Show | DeviceObject.AccessRight.Write_Parameter,
                            ChannelType.None, "std:BOOL", sect);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Get (and create) parameter Register400
        /// </summary>
        private PELTELOR.ElreVia.DeviceObject.IParameter GetRegister400Parameter(bool bModify)
        {
            // The watchdog register parameters are WORDs, matching the 0 to 65535 range of their
            // fields.
            IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, bModify);

            if (connector != null)
            {
                if (connector.HostParameterSet.Contains(ETCConstants.ETC_WATCHDOG_REG0400))
                {
                    return connector.HostParameterSet.GetParameter(ETCConstants.ETC_WATCHDOG_REG0400);
                }
                else if (bModify)
                {
                    PELTELOR.ElreVia.DeviceObject.IParameterSet2 conParamSet = null;
                    PELTELOR.ElreVia.DeviceObject.IStringTable strTable = null;
                    try
                    {
                        conParamSet = (PELTELOR.ElreVia.DeviceObject.IParameterSet2)connector.HostParameterSet;
                        strTable = conParamSet.StringTable;
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError(ex.Message);
                    }
                    var sect = SectionHelper.GetOrCreateSection(conParamSet, null, "General");
                    if (sect != null)
                    {
                        var constantStringRef = strTable.CreateStringRef("", "", "");
                        var descr = strTable.CreateStringRef("", "", ETCConstants.ETC_DESCR_WATCHDOG_REG0400);
                        return conParamSet.AddParameter(ETCConstants.ETC_WATCHDOG_REG0400, descr, constantStringRef,
                            DeviceObject.AccessRight.Show | DeviceObject.AccessRight.Write_Parameter,
                            DeviceObject.AccessRight.Show | DeviceObject.AccessRight.Write_Parameter,
                            ChannelType.None, "std:WORD", sect);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Get (and create) parameter Register410
        /// </summary>
        private PELTELOR.ElreVia.DeviceObject.IParameter GetRegister410Parameter(bool bModify)
        {
            // Second watchdog register, same pattern.
            IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, bModify);
            if (connector != null)
            {
                if (connector.HostParameterSet.Contains(ETCConstants.ETC_WATCHDOG_REG0410))
                {
                    return connector.HostParameterSet.GetParameter(ETCConstants.ETC_WATCHDOG_REG0410);
                }
                else if (bModify)
                {
                    PELTELOR.ElreVia.DeviceObject.IParameterSet2 conParamSet = null;
                    PELTELOR.ElreVia.DeviceObject.IStringTable strTable = null;
                    try
                    {
                        conParamSet = (PELTELOR.ElreVia.DeviceObject.IParameterSet2)connector.HostParameterSet;
                        strTable = conParamSet.StringTable;
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError(ex.Message);
                    }
                    var sect = SectionHelper.GetOrCreateSection(conParamSet, null, "General");
                    if (sect != null)
                    {
                        var constantStringRef = strTable.CreateStringRef("", "", "");
                        var descr = strTable.CreateStringRef("", "", ETCConstants.ETC_DESCR_WATCHDOG_REG0410);
                        return conParamSet.AddParameter(ETCConstants.ETC_WATCHDOG_REG0410, descr, constantStringRef,
                            DeviceObject.AccessRight.Show | DeviceObject.AccessRight.Write_Parameter,
                            DeviceObject.AccessRight.Show | DeviceObject.AccessRight.Write_Parameter,
                            ChannelType.None, "std:WORD", sect);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Get (and create) parameter Register420
        /// </summary>
        private PELTELOR.ElreVia.DeviceObject.IParameter GetRegister420Parameter(bool bModify)
        {
            // Third watchdog register, same pattern.
            IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, bModify);
            if (connector != null)
            {
                if (connector.HostParameterSet.Contains(ETCConstants.ETC_WATCHDOG_REG0420))
                {
                    return connector.HostParameterSet.GetParameter(ETCConstants.ETC_WATCHDOG_REG0420);
                }
                else if (bModify)
                {
                    PELTELOR.ElreVia.DeviceObject.IParameterSet2 conParamSet = null;
                    PELTELOR.ElreVia.DeviceObject.IStringTable strTable = null;
                    try
                    {
                        conParamSet = (PELTELOR.ElreVia.DeviceObject.IParameterSet2)connector.HostParameterSet;
                        strTable = conParamSet.StringTable;
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError(ex.Message);
                    }
                    var sect = SectionHelper.GetOrCreateSection(conParamSet, null, "General");
                    if (sect != null)
                    {
                        var constantStringRef = strTable.CreateStringRef("", "", "");
                        var descr = strTable.CreateStringRef("", "", ETCConstants.ETC_DESCR_WATCHDOG_REG0420);
                        return conParamSet.AddParameter(ETCConstants.ETC_WATCHDOG_REG0420, descr, constantStringRef,
                            DeviceObject.AccessRight.Show | DeviceObject.AccessRight.Write_Parameter,
                            DeviceObject.AccessRight.Show | DeviceObject.AccessRight.Write_Parameter,
                            ChannelType.None, "std:WORD", sect);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Get (and create) parameter ETC_CHECKREVISIONNBR
        /// </summary>
        private PELTELOR.ElreVia.DeviceObject.IParameter GetCheckRevsionParameter(bool bModify)
        {
            // Revision-check parameter, typed BYTE, holding the combo index.
            IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, bModify);

            if (connector == null)
            {
                return null;
            }

            if (connector.HostParameterSet.Contains(ETCConstants.ETC_CHECKREVISIONNBR))
            {
                return connector.HostParameterSet.GetParameter(ETCConstants.ETC_CHECKREVISIONNBR);
            }
            else if (bModify)
            {
                PELTELOR.ElreVia.DeviceObject.IParameterSet2 conParamSet = null;
                PELTELOR.ElreVia.DeviceObject.IStringTable strTable = null;
                try
                {
                    conParamSet = (PELTELOR.ElreVia.DeviceObject.IParameterSet2)connector.HostParameterSet;
                    strTable = conParamSet.StringTable;
                }
                catch (Exception ex)
                {
                    Trace.TraceError(ex.Message);
                }
                var sect = SectionHelper.GetOrCreateSection(conParamSet, null, "General");
                if (sect != null)
                {
                    var constantStringRef = strTable.CreateStringRef("", "", "");
                    var descr = strTable.CreateStringRef("", "", ETCConstants.ETC_DESCR_REVISIONNBRCHECK);
                    return conParamSet.AddParameter(ETCConstants.ETC_CHECKREVISIONNBR, descr, constantStringRef,
                        DeviceObject.AccessRight.Show | DeviceObject.AccessRight.Write_Parameter,
                        DeviceObject.AccessRight.Show | DeviceObject.AccessRight.Write_Parameter,
                        ChannelType.None, "std:BYTE", sect);
                }
            }

            return null;
        }
        /// <summary>
        /// event handler automatic ident changed
        /// </summary>
        private void _ckbOptional_CheckedChanged(object sender, EventArgs e)
        {
            if (_bReloadActive)
                return;

            // if auto ident set to active, set all group members to active
            var param = (GetOptionalParameter(true) as DeviceObject.IParameter4);
            if (param != null)
            {
                // The optional flag is downloaded only while it is checked.
                param.SetDownload(_ckbOptional.Checked);
                param.Value = _ckbOptional.Checked.ToString();
            }

            // Unchecking optional falls back to disabled identification. That radio change runs
            // Ident_Changed, which stores mode "0".
            if (!_ckbOptional.Checked && !_rbIdentDisabled.Checked) 
            {
                _rbIdentDisabled.Checked = true;
            }

            ShowAliasAddress();
        }

        /// <summary>
        /// event handler button click write station alias
        /// </summary>
        private void _btWriteEEprom_Click(object sender, EventArgs e)
        {
            // Sends the physical address and the new alias for this slave through the EtherCAT
            // service, and reports the result as an information or error message. Exceptions are
            // swallowed without a message, and the progress callback is always finished.
            try
            {
                IMetaObject MetaObjectMaster = Editor.GetConnectorMaster()?.GetDeviceObject().MetaObject;
                IMetaObject metaObjectSlave = ConnectorEditorFrame.GetAssociatedDeviceObject(false)?.MetaObject;

                if (MetaObjectMaster != null && metaObjectSlave != null)
                {
                    // A non-abortable progress operation with a single task wraps the blocking
                    // service call.
                    _cb = APEnvironment.Engine.StartLengthyOperation();
                    _cb.Abortable = false;
                    _cb.NextTask(string.Empty, 1, string.Empty);
                    // Both values are cast to ushort; ShowPage limits both fields to the range 1
                    // to 65535.
                    if (APEnvironment.EthercatService.SendAliasAddressService(null, MetaObjectMaster.ObjectGuid, metaObjectSlave.ObjectGuid, (ushort)_numETCAdr.Value, false, (ushort)_numStationAlias.Value))
                    {
                        APEnvironment.MessageService.Information(Strings.MessageWriteEEprom, "MessageWriteEEprom");
                    }
                    else
                    {
                        APEnvironment.MessageService.Error(Strings.MessageWriteEEpromWatchdogExpired, "MessageWriteEEpromWatchdogExpired");
                    }
                }
                return;
            }
            catch
            {
                return;
            }
            finally
            {
                _cb?.Finish();
                _cb = null;
            }
        }

        /// <summary>
        /// get the boolean value of whether the pages has an online mode
        /// </summary>
        public bool HasOnlineMode { get { return false; } }

        private void UpdateControlVisibility()
        {
            // When offline, alias and fixed-address loading run again under the guard, so enabling
            // controls writes nothing. When online, the write button is shown and all
            // identification radios are locked.
            _panelDiagnosis.Visible = _bIsOnline;

            if (!_bIsOnline) //show (all) station alias in offline case
            {
                var temp = _bReloadActive;
                try
                {
                    _bReloadActive = true;
                    ShowAliasAddress();
                    IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, false);
                    LoadFixedAddress(connector);
                }
                finally
                {
                    _bReloadActive = temp;
                }
            }
            else
            {
                ShowWriteButton();
                // !_bIsOnline is false in this branch, so all four radios end up disabled.
                _rbDataWord.Enabled = !_bIsOnline;
                _rbExplicitDevice.Enabled = !_bIsOnline;
                _rbIdentDisabled.Enabled = !_bIsOnline;
                _rbStationAlias.Enabled = !_bIsOnline;
            }
        }

        private void watchdog_Changed(object sender, EventArgs e)
        {
            // Each register field is editable only while its checkbox is set. Unchecking restores
            // the defaults 2498, 1000 and 1000.
            _numReg400.Enabled = _ckbRegister400.Checked;
            _numReg410.Enabled = _ckbRegister410.Checked;
            _numReg420.Enabled = _ckbRegister420.Checked;

            if (!_ckbRegister400.Checked)
            {
                _numReg400.Value = 2498;
            }

            if (!_ckbRegister410.Checked)
            {
                _numReg410.Value = 1000;
            }

            if (!_ckbRegister420.Checked)
            {
                _numReg420.Value = 1000;
            }

            // Calculation for watchdog time
            double nTime = (double)(_numReg400.Value + 2) * (double)_numReg410.Value;
            nTime /= 25000;
            _tbReg410.Text = nTime.ToString("f");

            nTime = (double)(_numReg400.Value + 2) * (double)_numReg420.Value;
            nTime /= 25000;
            _tbReg420.Text = nTime.ToString("f");

            // Changes made during loading are not marked as pending.
            if (!_bReloadActive)
            {
                SetProjectChange();
            }
        }

        private void RevisionNbr_CheckedChanged(object sender, EventArgs e)
        {
            // Shared by the checkbox and the combo. Only toggling the checkbox resets the
            // selection to the first entry.
            _cbRevisionNbr.Enabled = _ckbRevisionNbr.Checked;

            if (sender == _ckbRevisionNbr)
                _cbRevisionNbr.SelectedIndex = 0;

            if (!_bReloadActive)
            {
                SetProjectChange();
            }
        }

        private void _ckbSlotConfiguration_CheckedChanged(object sender, EventArgs e)
        {
            // Does nothing while loading or when Editor.XmlHelper.HasCanOpen() is false.
            if (_bReloadActive || !Editor.XmlHelper.HasCanOpen())
            {
                return;
            }

            PELTELOR.ElreVia.DeviceObject.IConnector connector = _ParentFrame.GetConnector(ConnectorId, true);

            if (connector == null)
            {
                return;
            }

            // Like expert mode, the slot flag is a non-downloaded BOOL that is created on demand
            // and removed when cleared.
            if (_ckbSlotConfiguration.Checked == true)
            {
                PELTELOR.ElreVia.DeviceObject.IParameter param;
                if (connector.HostParameterSet.Contains(ETCConstants.ETC_DOWNLOADSLOTCONFIG))
                {
                    param = connector.HostParameterSet.GetParameter(ETCConstants.ETC_DOWNLOADSLOTCONFIG);
                }
                else
                {
                    var paramSet = connector.HostParameterSet;
                    param = paramSet.AddParameter(ETCConstants.ETC_DOWNLOADSLOTCONFIG, "DownloadSlotConfig",
                        DeviceObject.AccessRight.None, DeviceObject.AccessRight.None, ChannelType.None, "std:BOOL");
                }
                if (param != null)
                {
                    param.Value = _ckbSlotConfiguration.Checked.ToString();
                    (param as DeviceObject.IParameter4)?.SetDownload(false);
                }
            }
            else
            {
                if (connector.HostParameterSet.Contains(ETCConstants.ETC_DOWNLOADSLOTCONFIG))
                {
                    connector.HostParameterSet.RemoveParameter(ETCConstants.ETC_DOWNLOADSLOTCONFIG);
                }
            }

            // Modular device data is recomputed after each change, on a modifiable device object.
            ETCNotification.UpdateModularDeviceData(ConnectorEditorFrame.GetAssociatedDeviceObject(true), false, true, false, false, false);
        }

        /// <summary>
        /// Gets/Sets the controls that are not affected by IsOnline
        /// </summary>
        public System.Collections.Generic.IList<Control> OnlineModeExcludeList
        {
            get
            {
                // A new list is built on each call.
                return new System.Collections.Generic.List<Control>
                {
                    _panelStationAlias,
                    _ckbExpert
                };
            }
        }

        /// <summary>
        /// The current online status of the page
        /// </summary>
        /// <remarks>
        /// Pages are in offline mode by default. The Device Editor sets the page to online mode while the device is logged in.
        /// </remarks>
        public bool IsOnline 
        { 
            get
            {
                return _bIsOnline;
            }
            
            set
            {
                // Setting the flag refreshes visibility and enabled states at once.
                _bIsOnline = value;
                UpdateControlVisibility();
            }
        }

        /// <summary>
        /// Indicates if the page is the currently active page
        /// </summary>
        public bool IsHidden
        {
            get
            {
                return _isHidden;
            }
            set
            {
                _isHidden = value;
                // A reload that was deferred while the page was hidden runs now, without the Save
                // that Paint performs first.
                if (!_isHidden && _bReload)
                {
                    ShowPage();
                    _bReload = false;
                }
            }
        }

        private void ckb_FixedAddress_CheckedChanged(object sender, EventArgs e)
        {
            // When fixed, the current address is stored and a Show-only ETC_FIXEDPHYSADR flag is
            // added. When not fixed, the stored address is reset to "0", the flag is dropped, the
            // editor is saved and the recalculated physical address is shown. Any exception
            // triggers a reload instead.
            if (_bReloadActive)
            {
                return;
            }

            try
            {
                PELTELOR.ElreVia.DeviceObject.IConnector connector = _ParentFrame.GetConnector(ConnectorId, true);

                if (connector == null)
                {
                    return;
                }
                // The address is editable only while fixed. ChangeShowNoValue then re-evaluates
                // the no-value display, which depends on this checkbox.
                _numETCAdr.Enabled = ckb_FixedAddress.Checked;
                ChangeShowNoValue();
                if (ckb_FixedAddress.Checked)
                {
                    connector.HostParameterSet.GetParameter(ETCConstants.ETC_PHYSADRPARAADR).Value = _numETCAdr.Text;
                    var conParamSet = connector.HostParameterSet as PELTELOR.ElreVia.DeviceObject.IParameterSet2;
                    var strTable = conParamSet?.StringTable;
                    var sect = SectionHelper.GetOrCreateSection(conParamSet, null, "General");
                    if (sect != null && strTable != null)
                    {
                        var constantStringRef = strTable.CreateStringRef("", "", "");
                        var descr = strTable.CreateStringRef("", "", "FixedPhysicalAdress");
                        conParamSet.AddParameter(ETCConstants.ETC_FIXEDPHYSADR, descr, constantStringRef,
                             DeviceObject.AccessRight.Show,
                             DeviceObject.AccessRight.Show,
                             ChannelType.None, "std:BOOL", sect).Value = bool.TrueString.ToString();
                    }
                }
                else
                {
                    connector.HostParameterSet.GetParameter(ETCConstants.ETC_PHYSADRPARAADR).Value = "0";
                    connector.HostParameterSet.RemoveParameter(ETCConstants.ETC_FIXEDPHYSADR);
                    ((IEditorView)_ParentFrame).Editor.Save(true);
                    // Recalculates the automatic physical address after the save, storing it in
                    // _iPhysicalAdddress and the address field.
                    ETCHelper.CalculateAutoAddress(((IEditorView)_ParentFrame).Editor.ObjectGuid, ((IEditorView)_ParentFrame).Editor.ProjectHandle, out _iPhysicalAdddress);
                    _numETCAdr.Value = _iPhysicalAdddress;
                }
            }
            catch
            {
                // Reload only sets _bReload, so the page reads the connector again at the next
                // paint.
                Reload();
            }
        }
    }
}
