using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditorCIP.Ctrl;
using PELTELOR.ElreVia.ControlsContrib.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    partial class EthernetIPConnectionForm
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
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EthernetIPConnectionForm));
            this._btOK = new System.Windows.Forms.Button();
            this._btCancel = new System.Windows.Forms.Button();
            this._lblRPI = new System.Windows.Forms.Label();
            this._numRPI = new System.Windows.Forms.NumericUpDown();
            this._grpGenericParams = new System.Windows.Forms.GroupBox();
            this._lblGenericConnectionPath = new System.Windows.Forms.Label();
            this._tbGenericConnectionPath = new System.Windows.Forms.TextBox();
            this._comboTimeOutMultiplier = new PELTELOR.ElreVia.ControlsContrib.Controls.ExtendedComboBox();
            this._lblTimeOutMultiplier = new System.Windows.Forms.Label();
            this._comboTransportType = new PELTELOR.ElreVia.ControlsContrib.Controls.ExtendedComboBox();
            this._lblTransportType = new System.Windows.Forms.Label();
            this._comboTriggerType = new PELTELOR.ElreVia.ControlsContrib.Controls.ExtendedComboBox();
            this._lblTriggerTypeTarget = new System.Windows.Forms.Label();
            this._lblConfig2Size = new System.Windows.Forms.Label();
            this._lblOutputSize = new System.Windows.Forms.Label();
            this._lblInputSize = new System.Windows.Forms.Label();
            this._grpOTParams = new System.Windows.Forms.GroupBox();
            this._numHeartbeatMultiplier = new System.Windows.Forms.NumericUpDown();
            this._lblHeartbeatMultiplier = new System.Windows.Forms.Label();
            this._comboPriorityScanner = new PELTELOR.ElreVia.ControlsContrib.Controls.ExtendedComboBox();
            this._lblPriorityScanner = new System.Windows.Forms.Label();
            this._comboConfig1Size = new PELTELOR.ElreVia.ControlsContrib.Controls.ExtendedComboBox();
            this._lblConfig1Size = new System.Windows.Forms.Label();
            this._numTransmissionInhibitScanner = new System.Windows.Forms.NumericUpDown();
            this._comboRealTimeFormatScanner = new PELTELOR.ElreVia.ControlsContrib.Controls.ExtendedComboBox();
            this._lblTransmissionInhibitScanner = new System.Windows.Forms.Label();
            this._comboOTSize = new PELTELOR.ElreVia.ControlsContrib.Controls.ExtendedComboBox();
            this._comboConfig2Size = new PELTELOR.ElreVia.ControlsContrib.Controls.ExtendedComboBox();
            this._comboModeScanner = new PELTELOR.ElreVia.ControlsContrib.Controls.ExtendedComboBox();
            this._lblRealTimeFormatTarget = new System.Windows.Forms.Label();
            this._comboTypeScanner = new PELTELOR.ElreVia.ControlsContrib.Controls.ExtendedComboBox();
            this._lblModeScanner = new System.Windows.Forms.Label();
            this._lblTypeScanner = new System.Windows.Forms.Label();
            this._numTransmissionInhibitTarget = new System.Windows.Forms.NumericUpDown();
            this._lblTransmissionInhibitTarget = new System.Windows.Forms.Label();
            this._grpTOParams = new System.Windows.Forms.GroupBox();
            this._comboPriorityTarget = new PELTELOR.ElreVia.ControlsContrib.Controls.ExtendedComboBox();
            this._lblPriorityTarget = new System.Windows.Forms.Label();
            this._lblRealTimeFormatScanner = new System.Windows.Forms.Label();
            this._comboRealTimeFormatTarget = new PELTELOR.ElreVia.ControlsContrib.Controls.ExtendedComboBox();
            this._comboTOSize = new PELTELOR.ElreVia.ControlsContrib.Controls.ExtendedComboBox();
            this._comboModeTarget = new PELTELOR.ElreVia.ControlsContrib.Controls.ExtendedComboBox();
            this._comboTypeTarget = new PELTELOR.ElreVia.ControlsContrib.Controls.ExtendedComboBox();
            this._lblModeTarget = new System.Windows.Forms.Label();
            this._lblTypeTarget = new System.Windows.Forms.Label();
            this._parametersTree = new PELTELOR.ElreVia.PropertyView.Controls.TreeTableView();
            this._rbGenericConnection = new System.Windows.Forms.RadioButton();
            this._rbDefaultConnection = new System.Windows.Forms.RadioButton();
            this._pnMainPanel = new System.Windows.Forms.Panel();
            this._pnSettingsPanel = new System.Windows.Forms.Panel();
            this._pnDefaultConnection = new System.Windows.Forms.Panel();
            this._grpConnection = new System.Windows.Forms.GroupBox();
            this._pnGenericConnection = new System.Windows.Forms.Panel();
            this._grpPathSettings = new System.Windows.Forms.GroupBox();
            this._rbConnectionTag = new System.Windows.Forms.RadioButton();
            this._pnAutomicPath = new System.Windows.Forms.Panel();
            this._chkConfigAssembly = new System.Windows.Forms.CheckBox();
            this._chkConsumingPoint = new System.Windows.Forms.CheckBox();
            this._pnConfigPath = new System.Windows.Forms.Panel();
            this._tbConfigClass = new System.Windows.Forms.TextBox();
            this._lblConfigClass = new System.Windows.Forms.Label();
            this._tbConfigAttribute = new System.Windows.Forms.TextBox();
            this._btnEditConfigInstance = new System.Windows.Forms.Button();
            this._tbConfigID = new System.Windows.Forms.TextBox();
            this._lblConfigAttribute = new System.Windows.Forms.Label();
            this._lblConfigInstance = new System.Windows.Forms.Label();
            this._chkProducingPoint = new System.Windows.Forms.CheckBox();
            this._pnConsumptionPath = new System.Windows.Forms.Panel();
            this._tbConsumptionClass = new System.Windows.Forms.TextBox();
            this._lblConsumptionClass = new System.Windows.Forms.Label();
            this._tbConsumptionAttribute = new System.Windows.Forms.TextBox();
            this._btnEditConsumptionInstance = new System.Windows.Forms.Button();
            this._tbConsumptionID = new System.Windows.Forms.TextBox();
            this._lblConsumptionInstance = new System.Windows.Forms.Label();
            this._lblConsumptionAttribute = new System.Windows.Forms.Label();
            this._pnProductionPath = new System.Windows.Forms.Panel();
            this._tbProductionClass = new System.Windows.Forms.TextBox();
            this._lblProductionClass = new System.Windows.Forms.Label();
            this._tbProductionAttribute = new System.Windows.Forms.TextBox();
            this._btnProductionInstance = new System.Windows.Forms.Button();
            this._tbProductionID = new System.Windows.Forms.TextBox();
            this._lblProductionAttribute = new System.Windows.Forms.Label();
            this._lblProductionInstance = new System.Windows.Forms.Label();
            this._rbManualTypePath = new System.Windows.Forms.RadioButton();
            this._rbAutoGeneratePath = new System.Windows.Forms.RadioButton();
            this._pnConnectionType = new System.Windows.Forms.Panel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.errorProvider1 = new PELTELOR.ElreVia.DeviceEditorCIP.Ctrl.ExtendedErrorProvider();
            ((System.ComponentModel.ISupportInitialize)(this._numRPI)).BeginInit();
            this._grpGenericParams.SuspendLayout();
            this._grpOTParams.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numHeartbeatMultiplier)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numTransmissionInhibitScanner)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numTransmissionInhibitTarget)).BeginInit();
            this._grpTOParams.SuspendLayout();
            this._pnMainPanel.SuspendLayout();
            this._pnSettingsPanel.SuspendLayout();
            this._pnDefaultConnection.SuspendLayout();
            this._grpConnection.SuspendLayout();
            this._pnGenericConnection.SuspendLayout();
            this._grpPathSettings.SuspendLayout();
            this._pnAutomicPath.SuspendLayout();
            this._pnConfigPath.SuspendLayout();
            this._pnConsumptionPath.SuspendLayout();
            this._pnProductionPath.SuspendLayout();
            this._pnConnectionType.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // _btOK
            // 
            resources.ApplyResources(this._btOK, "_btOK");
            this._btOK.Name = "_btOK";
            this._btOK.UseVisualStyleBackColor = true;
            this._btOK.Click += new System.EventHandler(this._btOK_Click);
            // 
            // _btCancel
            // 
            resources.ApplyResources(this._btCancel, "_btCancel");
            this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btCancel.Name = "_btCancel";
            this._btCancel.UseVisualStyleBackColor = true;
            // 
            // _lblRPI
            // 
            resources.ApplyResources(this._lblRPI, "_lblRPI");
            this._lblRPI.Name = "_lblRPI";
            this.toolTip1.SetToolTip(this._lblRPI, resources.GetString("_lblRPI.ToolTip"));
            // 
            // _numRPI
            // 
            resources.ApplyResources(this._numRPI, "_numRPI");
            this._numRPI.Name = "_numRPI";
            this._numRPI.ValueChanged += new System.EventHandler(this._numRPI_ValueChanged);
            this._numRPI.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._Decimal_KeyPress);
            // 
            // _grpGenericParams
            // 
            resources.ApplyResources(this._grpGenericParams, "_grpGenericParams");
            this._grpGenericParams.Controls.Add(this._lblGenericConnectionPath);
            this._grpGenericParams.Controls.Add(this._tbGenericConnectionPath);
            this._grpGenericParams.Controls.Add(this._comboTimeOutMultiplier);
            this._grpGenericParams.Controls.Add(this._lblTimeOutMultiplier);
            this._grpGenericParams.Controls.Add(this._comboTransportType);
            this._grpGenericParams.Controls.Add(this._lblTransportType);
            this._grpGenericParams.Controls.Add(this._comboTriggerType);
            this._grpGenericParams.Controls.Add(this._numRPI);
            this._grpGenericParams.Controls.Add(this._lblRPI);
            this._grpGenericParams.Controls.Add(this._lblTriggerTypeTarget);
            this._grpGenericParams.Name = "_grpGenericParams";
            this._grpGenericParams.TabStop = false;
            // 
            // _lblGenericConnectionPath
            // 
            resources.ApplyResources(this._lblGenericConnectionPath, "_lblGenericConnectionPath");
            this._lblGenericConnectionPath.Name = "_lblGenericConnectionPath";
            // 
            // _tbGenericConnectionPath
            // 
            resources.ApplyResources(this._tbGenericConnectionPath, "_tbGenericConnectionPath");
            this._tbGenericConnectionPath.Name = "_tbGenericConnectionPath";
            this._tbGenericConnectionPath.ReadOnly = true;
            this._tbGenericConnectionPath.TextChanged += new System.EventHandler(this._tbConnectionPath_TextChanged);
            this._tbGenericConnectionPath.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._HexPath_KeyPress);
            this._tbGenericConnectionPath.Leave += new System.EventHandler(this._tbConnectionPath_Leave);
            // 
            // _comboTimeOutMultiplier
            // 
            this._comboTimeOutMultiplier.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._comboTimeOutMultiplier, "_comboTimeOutMultiplier");
            this._comboTimeOutMultiplier.FormattingEnabled = true;
            this._comboTimeOutMultiplier.Name = "_comboTimeOutMultiplier";
            this._comboTimeOutMultiplier.SelectedIndexChanged += new System.EventHandler(this._comboTimeOutMultiplier_SelectedIndexChanged);
            // 
            // _lblTimeOutMultiplier
            // 
            resources.ApplyResources(this._lblTimeOutMultiplier, "_lblTimeOutMultiplier");
            this._lblTimeOutMultiplier.Name = "_lblTimeOutMultiplier";
            // 
            // _comboTransportType
            // 
            this._comboTransportType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._comboTransportType, "_comboTransportType");
            this._comboTransportType.FormattingEnabled = true;
            this._comboTransportType.Name = "_comboTransportType";
            this._comboTransportType.SelectedIndexChanged += new System.EventHandler(this._comboTransportType_SelectedIndexChanged);
            // 
            // _lblTransportType
            // 
            resources.ApplyResources(this._lblTransportType, "_lblTransportType");
            this._lblTransportType.Name = "_lblTransportType";
            // 
            // _comboTriggerType
            // 
            this._comboTriggerType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._comboTriggerType, "_comboTriggerType");
            this._comboTriggerType.FormattingEnabled = true;
            this._comboTriggerType.Name = "_comboTriggerType";
            this._comboTriggerType.SelectedIndexChanged += new System.EventHandler(this._comboTriggerTypeTarget_SelectedIndexChanged);
            // 
            // _lblTriggerTypeTarget
            // 
            resources.ApplyResources(this._lblTriggerTypeTarget, "_lblTriggerTypeTarget");
            this._lblTriggerTypeTarget.Name = "_lblTriggerTypeTarget";
            // 
            // _lblConfig2Size
            // 
            resources.ApplyResources(this._lblConfig2Size, "_lblConfig2Size");
            this._lblConfig2Size.Name = "_lblConfig2Size";
            // 
            // _lblOutputSize
            // 
            resources.ApplyResources(this._lblOutputSize, "_lblOutputSize");
            this._lblOutputSize.Name = "_lblOutputSize";
            this.toolTip1.SetToolTip(this._lblOutputSize, resources.GetString("_lblOutputSize.ToolTip"));
            // 
            // _lblInputSize
            // 
            resources.ApplyResources(this._lblInputSize, "_lblInputSize");
            this._lblInputSize.Name = "_lblInputSize";
            this.toolTip1.SetToolTip(this._lblInputSize, resources.GetString("_lblInputSize.ToolTip"));
            // 
            // _grpOTParams
            // 
            this._grpOTParams.Controls.Add(this._numHeartbeatMultiplier);
            this._grpOTParams.Controls.Add(this._lblHeartbeatMultiplier);
            this._grpOTParams.Controls.Add(this._comboPriorityScanner);
            this._grpOTParams.Controls.Add(this._lblPriorityScanner);
            this._grpOTParams.Controls.Add(this._comboConfig1Size);
            this._grpOTParams.Controls.Add(this._lblConfig1Size);
            this._grpOTParams.Controls.Add(this._numTransmissionInhibitScanner);
            this._grpOTParams.Controls.Add(this._comboRealTimeFormatScanner);
            this._grpOTParams.Controls.Add(this._lblTransmissionInhibitScanner);
            this._grpOTParams.Controls.Add(this._comboOTSize);
            this._grpOTParams.Controls.Add(this._lblInputSize);
            this._grpOTParams.Controls.Add(this._comboConfig2Size);
            this._grpOTParams.Controls.Add(this._comboModeScanner);
            this._grpOTParams.Controls.Add(this._lblRealTimeFormatTarget);
            this._grpOTParams.Controls.Add(this._comboTypeScanner);
            this._grpOTParams.Controls.Add(this._lblConfig2Size);
            this._grpOTParams.Controls.Add(this._lblModeScanner);
            this._grpOTParams.Controls.Add(this._lblTypeScanner);
            resources.ApplyResources(this._grpOTParams, "_grpOTParams");
            this._grpOTParams.Name = "_grpOTParams";
            this._grpOTParams.TabStop = false;
            // 
            // _numHeartbeatMultiplier
            // 
            resources.ApplyResources(this._numHeartbeatMultiplier, "_numHeartbeatMultiplier");
            this._numHeartbeatMultiplier.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numHeartbeatMultiplier.Name = "_numHeartbeatMultiplier";
            this._numHeartbeatMultiplier.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numHeartbeatMultiplier.ValueChanged += new System.EventHandler(this._numHeartbeatMultiplier_ValueChanged);
            this._numHeartbeatMultiplier.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._Decimal_KeyPress);
            // 
            // _lblHeartbeatMultiplier
            // 
            resources.ApplyResources(this._lblHeartbeatMultiplier, "_lblHeartbeatMultiplier");
            this._lblHeartbeatMultiplier.Name = "_lblHeartbeatMultiplier";
            // 
            // _comboPriorityScanner
            // 
            this._comboPriorityScanner.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._comboPriorityScanner, "_comboPriorityScanner");
            this._comboPriorityScanner.FormattingEnabled = true;
            this._comboPriorityScanner.Name = "_comboPriorityScanner";
            this._comboPriorityScanner.SelectedIndexChanged += new System.EventHandler(this._comboPriorityScanner_SelectedIndexChanged);
            // 
            // _lblPriorityScanner
            // 
            resources.ApplyResources(this._lblPriorityScanner, "_lblPriorityScanner");
            this._lblPriorityScanner.Name = "_lblPriorityScanner";
            // 
            // _comboConfig1Size
            // 
            this._comboConfig1Size.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._comboConfig1Size, "_comboConfig1Size");
            this._comboConfig1Size.FormattingEnabled = true;
            this._comboConfig1Size.Name = "_comboConfig1Size";
            this._comboConfig1Size.SelectedIndexChanged += new System.EventHandler(this._comboConfig1Size_SelectedIndexChanged);
            this._comboConfig1Size.TextChanged += new System.EventHandler(this._comboConfig1Size_SelectedIndexChanged);
            // 
            // _lblConfig1Size
            // 
            resources.ApplyResources(this._lblConfig1Size, "_lblConfig1Size");
            this._lblConfig1Size.Name = "_lblConfig1Size";
            // 
            // _numTransmissionInhibitScanner
            // 
            resources.ApplyResources(this._numTransmissionInhibitScanner, "_numTransmissionInhibitScanner");
            this._numTransmissionInhibitScanner.Name = "_numTransmissionInhibitScanner";
            this._numTransmissionInhibitScanner.ValueChanged += new System.EventHandler(this._numTransmissionInhibitScanner_ValueChanged);
            this._numTransmissionInhibitScanner.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._Decimal_KeyPress);
            // 
            // _comboRealTimeFormatScanner
            // 
            this._comboRealTimeFormatScanner.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboRealTimeFormatScanner.FormattingEnabled = true;
            resources.ApplyResources(this._comboRealTimeFormatScanner, "_comboRealTimeFormatScanner");
            this._comboRealTimeFormatScanner.Name = "_comboRealTimeFormatScanner";
            this._comboRealTimeFormatScanner.SelectedIndexChanged += new System.EventHandler(this._comboRealTimeFormatScanner_SelectedIndexChanged);
            // 
            // _lblTransmissionInhibitScanner
            // 
            resources.ApplyResources(this._lblTransmissionInhibitScanner, "_lblTransmissionInhibitScanner");
            this._lblTransmissionInhibitScanner.Name = "_lblTransmissionInhibitScanner";
            // 
            // _comboOTSize
            // 
            this._comboOTSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._comboOTSize, "_comboOTSize");
            this._comboOTSize.FormattingEnabled = true;
            this._comboOTSize.Name = "_comboOTSize";
            this._comboOTSize.SelectedIndexChanged += new System.EventHandler(this._comboOTSize_SelectedIndexChanged);
            this._comboOTSize.EnabledChanged += new System.EventHandler(this.ResetErrorOnEnableChanged);
            this._comboOTSize.TextChanged += new System.EventHandler(this._comboOTSize_SelectedIndexChanged);
            this._comboOTSize.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._Decimal_KeyPress);
            this._comboOTSize.Leave += new System.EventHandler(this.SizeElementLeaved);
            // 
            // _comboConfig2Size
            // 
            this._comboConfig2Size.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._comboConfig2Size, "_comboConfig2Size");
            this._comboConfig2Size.FormattingEnabled = true;
            this._comboConfig2Size.Name = "_comboConfig2Size";
            this._comboConfig2Size.SelectedIndexChanged += new System.EventHandler(this._comboConfig2Size_SelectedIndexChanged);
            this._comboConfig2Size.EnabledChanged += new System.EventHandler(this.ResetErrorOnEnableChanged);
            this._comboConfig2Size.TextChanged += new System.EventHandler(this._comboConfig2Size_SelectedIndexChanged);
            this._comboConfig2Size.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._Decimal_KeyPress);
            this._comboConfig2Size.Leave += new System.EventHandler(this.SizeElementLeaved);
            // 
            // _comboModeScanner
            // 
            this._comboModeScanner.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._comboModeScanner, "_comboModeScanner");
            this._comboModeScanner.FormattingEnabled = true;
            this._comboModeScanner.Name = "_comboModeScanner";
            this._comboModeScanner.SelectedIndexChanged += new System.EventHandler(this._comboModeScanner_SelectedIndexChanged);
            // 
            // _lblRealTimeFormatTarget
            // 
            resources.ApplyResources(this._lblRealTimeFormatTarget, "_lblRealTimeFormatTarget");
            this._lblRealTimeFormatTarget.Name = "_lblRealTimeFormatTarget";
            // 
            // _comboTypeScanner
            // 
            this._comboTypeScanner.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._comboTypeScanner, "_comboTypeScanner");
            this._comboTypeScanner.FormattingEnabled = true;
            this._comboTypeScanner.Name = "_comboTypeScanner";
            this._comboTypeScanner.SelectedIndexChanged += new System.EventHandler(this._comboTypeScanner_SelectedIndexChanged);
            // 
            // _lblModeScanner
            // 
            resources.ApplyResources(this._lblModeScanner, "_lblModeScanner");
            this._lblModeScanner.Name = "_lblModeScanner";
            // 
            // _lblTypeScanner
            // 
            resources.ApplyResources(this._lblTypeScanner, "_lblTypeScanner");
            this._lblTypeScanner.Name = "_lblTypeScanner";
            // 
            // _numTransmissionInhibitTarget
            // 
            resources.ApplyResources(this._numTransmissionInhibitTarget, "_numTransmissionInhibitTarget");
            this._numTransmissionInhibitTarget.Name = "_numTransmissionInhibitTarget";
            this._numTransmissionInhibitTarget.ValueChanged += new System.EventHandler(this._numTransmissionInhibitTarget_ValueChanged);
            this._numTransmissionInhibitTarget.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._Decimal_KeyPress);
            // 
            // _lblTransmissionInhibitTarget
            // 
            resources.ApplyResources(this._lblTransmissionInhibitTarget, "_lblTransmissionInhibitTarget");
            this._lblTransmissionInhibitTarget.Name = "_lblTransmissionInhibitTarget";
            // 
            // _grpTOParams
            // 
            this._grpTOParams.Controls.Add(this._comboPriorityTarget);
            this._grpTOParams.Controls.Add(this._lblPriorityTarget);
            this._grpTOParams.Controls.Add(this._lblRealTimeFormatScanner);
            this._grpTOParams.Controls.Add(this._comboRealTimeFormatTarget);
            this._grpTOParams.Controls.Add(this._numTransmissionInhibitTarget);
            this._grpTOParams.Controls.Add(this._lblTransmissionInhibitTarget);
            this._grpTOParams.Controls.Add(this._comboTOSize);
            this._grpTOParams.Controls.Add(this._comboModeTarget);
            this._grpTOParams.Controls.Add(this._comboTypeTarget);
            this._grpTOParams.Controls.Add(this._lblOutputSize);
            this._grpTOParams.Controls.Add(this._lblModeTarget);
            this._grpTOParams.Controls.Add(this._lblTypeTarget);
            resources.ApplyResources(this._grpTOParams, "_grpTOParams");
            this._grpTOParams.Name = "_grpTOParams";
            this._grpTOParams.TabStop = false;
            // 
            // _comboPriorityTarget
            // 
            this._comboPriorityTarget.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._comboPriorityTarget, "_comboPriorityTarget");
            this._comboPriorityTarget.FormattingEnabled = true;
            this._comboPriorityTarget.Name = "_comboPriorityTarget";
            this._comboPriorityTarget.SelectedIndexChanged += new System.EventHandler(this._comboPriorityTarget_SelectedIndexChanged);
            // 
            // _lblPriorityTarget
            // 
            resources.ApplyResources(this._lblPriorityTarget, "_lblPriorityTarget");
            this._lblPriorityTarget.Name = "_lblPriorityTarget";
            // 
            // _lblRealTimeFormatScanner
            // 
            resources.ApplyResources(this._lblRealTimeFormatScanner, "_lblRealTimeFormatScanner");
            this._lblRealTimeFormatScanner.Name = "_lblRealTimeFormatScanner";
            // 
            // _comboRealTimeFormatTarget
            // 
            this._comboRealTimeFormatTarget.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboRealTimeFormatTarget.FormattingEnabled = true;
            resources.ApplyResources(this._comboRealTimeFormatTarget, "_comboRealTimeFormatTarget");
            this._comboRealTimeFormatTarget.Name = "_comboRealTimeFormatTarget";
            this._comboRealTimeFormatTarget.SelectedIndexChanged += new System.EventHandler(this._comboRealTimeFormatTarget_SelectedIndexChanged);
            // 
            // _comboTOSize
            // 
            this._comboTOSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._comboTOSize, "_comboTOSize");
            this._comboTOSize.FormattingEnabled = true;
            this._comboTOSize.Name = "_comboTOSize";
            this._comboTOSize.SelectedIndexChanged += new System.EventHandler(this._comboTOSize_SelectedIndexChanged);
            this._comboTOSize.EnabledChanged += new System.EventHandler(this.ResetErrorOnEnableChanged);
            this._comboTOSize.TextChanged += new System.EventHandler(this._comboTOSize_SelectedIndexChanged);
            this._comboTOSize.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._Decimal_KeyPress);
            this._comboTOSize.Leave += new System.EventHandler(this.SizeElementLeaved);
            // 
            // _comboModeTarget
            // 
            this._comboModeTarget.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._comboModeTarget, "_comboModeTarget");
            this._comboModeTarget.FormattingEnabled = true;
            this._comboModeTarget.Name = "_comboModeTarget";
            this._comboModeTarget.SelectedIndexChanged += new System.EventHandler(this._comboModeTarget_SelectedIndexChanged);
            // 
            // _comboTypeTarget
            // 
            this._comboTypeTarget.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._comboTypeTarget, "_comboTypeTarget");
            this._comboTypeTarget.FormattingEnabled = true;
            this._comboTypeTarget.Name = "_comboTypeTarget";
            this._comboTypeTarget.SelectedIndexChanged += new System.EventHandler(this._comboTypeTarget_SelectedIndexChanged);
            // 
            // _lblModeTarget
            // 
            resources.ApplyResources(this._lblModeTarget, "_lblModeTarget");
            this._lblModeTarget.Name = "_lblModeTarget";
            // 
            // _lblTypeTarget
            // 
            resources.ApplyResources(this._lblTypeTarget, "_lblTypeTarget");
            this._lblTypeTarget.Name = "_lblTypeTarget";
            // 
            // _parametersTree
            // 
            this._parametersTree.AllowColumnReorder = false;
            resources.ApplyResources(this._parametersTree, "_parametersTree");
            this._parametersTree.AutoRestoreSelection = false;
            this._parametersTree.BackColor = System.Drawing.SystemColors.Window;
            this._parametersTree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._parametersTree.DoNotShrinkColumnsAutomatically = false;
            this._parametersTree.ForceFocusOnClick = false;
            this._parametersTree.GridLines = true;
            this._parametersTree.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._parametersTree.HideSelection = false;
            this._parametersTree.ImmediateEdit = false;
            this._parametersTree.Indent = 20;
            this._parametersTree.KeepColumnWidthsAdjusted = false;
            this._parametersTree.Model = null;
            this._parametersTree.MultiSelect = false;
            this._parametersTree.Name = "_parametersTree";
            this._parametersTree.NoSearchStrings = false;
            this._parametersTree.OnlyWhenFocused = false;
            this._parametersTree.OpenEditOnDblClk = false;
            this._parametersTree.ReadOnly = false;
            this._parametersTree.Scrollable = true;
            this._parametersTree.ShowLines = true;
            this._parametersTree.ShowPlusMinus = true;
            this._parametersTree.ShowRootLines = false;
            this._parametersTree.ToggleOnDblClk = false;
            this._parametersTree.SelectionChanged += new System.EventHandler(this._parametersTree_SelectionChanged);
            // 
            // _rbGenericConnection
            // 
            resources.ApplyResources(this._rbGenericConnection, "_rbGenericConnection");
            this._rbGenericConnection.Name = "_rbGenericConnection";
            this._rbGenericConnection.UseVisualStyleBackColor = true;
            this._rbGenericConnection.CheckedChanged += new System.EventHandler(this._rbGenericConnection_CheckedChanged);
            // 
            // _rbDefaultConnection
            // 
            resources.ApplyResources(this._rbDefaultConnection, "_rbDefaultConnection");
            this._rbDefaultConnection.Name = "_rbDefaultConnection";
            this._rbDefaultConnection.UseVisualStyleBackColor = true;
            this._rbDefaultConnection.CheckedChanged += new System.EventHandler(this._rbDefaultConnection_CheckedChanged);
            // 
            // _pnMainPanel
            // 
            resources.ApplyResources(this._pnMainPanel, "_pnMainPanel");
            this._pnMainPanel.Controls.Add(this._pnSettingsPanel);
            this._pnMainPanel.Controls.Add(this._pnDefaultConnection);
            this._pnMainPanel.Controls.Add(this._pnGenericConnection);
            this._pnMainPanel.Controls.Add(this._pnConnectionType);
            this._pnMainPanel.Name = "_pnMainPanel";
            // 
            // _pnSettingsPanel
            // 
            resources.ApplyResources(this._pnSettingsPanel, "_pnSettingsPanel");
            this._pnSettingsPanel.Controls.Add(this._grpTOParams);
            this._pnSettingsPanel.Controls.Add(this._grpGenericParams);
            this._pnSettingsPanel.Controls.Add(this._grpOTParams);
            this._pnSettingsPanel.Name = "_pnSettingsPanel";
            this._pnSettingsPanel.TabStop = true;
            // 
            // _pnDefaultConnection
            // 
            resources.ApplyResources(this._pnDefaultConnection, "_pnDefaultConnection");
            this._pnDefaultConnection.Controls.Add(this._grpConnection);
            this._pnDefaultConnection.Name = "_pnDefaultConnection";
            this._pnDefaultConnection.TabStop = true;
            // 
            // _grpConnection
            // 
            resources.ApplyResources(this._grpConnection, "_grpConnection");
            this._grpConnection.Controls.Add(this._parametersTree);
            this._grpConnection.Name = "_grpConnection";
            this._grpConnection.TabStop = false;
            // 
            // _pnGenericConnection
            // 
            resources.ApplyResources(this._pnGenericConnection, "_pnGenericConnection");
            this._pnGenericConnection.Controls.Add(this._grpPathSettings);
            this._pnGenericConnection.Name = "_pnGenericConnection";
            this._pnGenericConnection.TabStop = true;
            // 
            // _grpPathSettings
            // 
            this._grpPathSettings.Controls.Add(this._rbConnectionTag);
            this._grpPathSettings.Controls.Add(this._pnAutomicPath);
            this._grpPathSettings.Controls.Add(this._rbManualTypePath);
            this._grpPathSettings.Controls.Add(this._rbAutoGeneratePath);
            resources.ApplyResources(this._grpPathSettings, "_grpPathSettings");
            this._grpPathSettings.Name = "_grpPathSettings";
            this._grpPathSettings.TabStop = false;
            // 
            // _rbConnectionTag
            // 
            resources.ApplyResources(this._rbConnectionTag, "_rbConnectionTag");
            this._rbConnectionTag.Name = "_rbConnectionTag";
            this._rbConnectionTag.TabStop = true;
            this._rbConnectionTag.UseVisualStyleBackColor = true;
            this._rbConnectionTag.CheckedChanged += new System.EventHandler(this._rbConnectionTag_CheckedChanged);
            // 
            // _pnAutomicPath
            // 
            this._pnAutomicPath.Controls.Add(this._chkConfigAssembly);
            this._pnAutomicPath.Controls.Add(this._chkConsumingPoint);
            this._pnAutomicPath.Controls.Add(this._pnConfigPath);
            this._pnAutomicPath.Controls.Add(this._chkProducingPoint);
            this._pnAutomicPath.Controls.Add(this._pnConsumptionPath);
            this._pnAutomicPath.Controls.Add(this._pnProductionPath);
            resources.ApplyResources(this._pnAutomicPath, "_pnAutomicPath");
            this._pnAutomicPath.Name = "_pnAutomicPath";
            this._pnAutomicPath.TabStop = true;
            // 
            // _chkConfigAssembly
            // 
            resources.ApplyResources(this._chkConfigAssembly, "_chkConfigAssembly");
            this._chkConfigAssembly.Checked = true;
            this._chkConfigAssembly.CheckState = System.Windows.Forms.CheckState.Checked;
            this._chkConfigAssembly.Name = "_chkConfigAssembly";
            this._chkConfigAssembly.UseVisualStyleBackColor = true;
            this._chkConfigAssembly.CheckedChanged += new System.EventHandler(this._chkConfigAssembly_CheckedChanged);
            // 
            // _chkConsumingPoint
            // 
            resources.ApplyResources(this._chkConsumingPoint, "_chkConsumingPoint");
            this._chkConsumingPoint.Checked = true;
            this._chkConsumingPoint.CheckState = System.Windows.Forms.CheckState.Checked;
            this._chkConsumingPoint.Name = "_chkConsumingPoint";
            this._chkConsumingPoint.UseVisualStyleBackColor = true;
            this._chkConsumingPoint.CheckedChanged += new System.EventHandler(this._chkConsumingPoint_CheckedChanged);
            // 
            // _pnConfigPath
            // 
            this._pnConfigPath.Controls.Add(this._tbConfigClass);
            this._pnConfigPath.Controls.Add(this._lblConfigClass);
            this._pnConfigPath.Controls.Add(this._tbConfigAttribute);
            this._pnConfigPath.Controls.Add(this._btnEditConfigInstance);
            this._pnConfigPath.Controls.Add(this._tbConfigID);
            this._pnConfigPath.Controls.Add(this._lblConfigAttribute);
            this._pnConfigPath.Controls.Add(this._lblConfigInstance);
            resources.ApplyResources(this._pnConfigPath, "_pnConfigPath");
            this._pnConfigPath.Name = "_pnConfigPath";
            this._pnConfigPath.TabStop = true;
            // 
            // _tbConfigClass
            // 
            resources.ApplyResources(this._tbConfigClass, "_tbConfigClass");
            this._tbConfigClass.Name = "_tbConfigClass";
            this._tbConfigClass.EnabledChanged += new System.EventHandler(this.ConnectionPathElementLeaved);
            this._tbConfigClass.TextChanged += new System.EventHandler(this.ConnectionPathElementChanged);
            this._tbConfigClass.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._Hex_KeyPress);
            this._tbConfigClass.Leave += new System.EventHandler(this.ConnectionPathElementLeaved);
            // 
            // _lblConfigClass
            // 
            resources.ApplyResources(this._lblConfigClass, "_lblConfigClass");
            this._lblConfigClass.Name = "_lblConfigClass";
            // 
            // _tbConfigAttribute
            // 
            resources.ApplyResources(this._tbConfigAttribute, "_tbConfigAttribute");
            this._tbConfigAttribute.Name = "_tbConfigAttribute";
            this._tbConfigAttribute.EnabledChanged += new System.EventHandler(this.ConnectionPathElementLeaved);
            this._tbConfigAttribute.TextChanged += new System.EventHandler(this.ConnectionPathElementChanged);
            this._tbConfigAttribute.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._Hex_KeyPress);
            this._tbConfigAttribute.Leave += new System.EventHandler(this.ConnectionPathElementLeaved);
            // 
            // _btnEditConfigInstance
            // 
            resources.ApplyResources(this._btnEditConfigInstance, "_btnEditConfigInstance");
            this._btnEditConfigInstance.Name = "_btnEditConfigInstance";
            this._btnEditConfigInstance.TabStop = false;
            this._btnEditConfigInstance.UseVisualStyleBackColor = true;
            // 
            // _tbConfigID
            // 
            resources.ApplyResources(this._tbConfigID, "_tbConfigID");
            this._tbConfigID.Name = "_tbConfigID";
            this._tbConfigID.EnabledChanged += new System.EventHandler(this.ConnectionPathElementLeaved);
            this._tbConfigID.TextChanged += new System.EventHandler(this.ConnectionPathElementChanged);
            this._tbConfigID.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._Hex_KeyPress);
            this._tbConfigID.Leave += new System.EventHandler(this.ConnectionPathElementLeaved);
            // 
            // _lblConfigAttribute
            // 
            resources.ApplyResources(this._lblConfigAttribute, "_lblConfigAttribute");
            this._lblConfigAttribute.Name = "_lblConfigAttribute";
            // 
            // _lblConfigInstance
            // 
            resources.ApplyResources(this._lblConfigInstance, "_lblConfigInstance");
            this._lblConfigInstance.Name = "_lblConfigInstance";
            // 
            // _chkProducingPoint
            // 
            resources.ApplyResources(this._chkProducingPoint, "_chkProducingPoint");
            this._chkProducingPoint.Checked = true;
            this._chkProducingPoint.CheckState = System.Windows.Forms.CheckState.Checked;
            this._chkProducingPoint.Name = "_chkProducingPoint";
            this._chkProducingPoint.UseVisualStyleBackColor = true;
            this._chkProducingPoint.CheckedChanged += new System.EventHandler(this._chkProducingPoint_CheckedChanged);
            // 
            // _pnConsumptionPath
            // 
            this._pnConsumptionPath.Controls.Add(this._tbConsumptionClass);
            this._pnConsumptionPath.Controls.Add(this._lblConsumptionClass);
            this._pnConsumptionPath.Controls.Add(this._tbConsumptionAttribute);
            this._pnConsumptionPath.Controls.Add(this._btnEditConsumptionInstance);
            this._pnConsumptionPath.Controls.Add(this._tbConsumptionID);
            this._pnConsumptionPath.Controls.Add(this._lblConsumptionInstance);
            this._pnConsumptionPath.Controls.Add(this._lblConsumptionAttribute);
            resources.ApplyResources(this._pnConsumptionPath, "_pnConsumptionPath");
            this._pnConsumptionPath.Name = "_pnConsumptionPath";
            this._pnConsumptionPath.TabStop = true;
            // 
            // _tbConsumptionClass
            // 
            resources.ApplyResources(this._tbConsumptionClass, "_tbConsumptionClass");
            this._tbConsumptionClass.Name = "_tbConsumptionClass";
            this._tbConsumptionClass.EnabledChanged += new System.EventHandler(this.ConnectionPathElementLeaved);
            this._tbConsumptionClass.TextChanged += new System.EventHandler(this.ConnectionPathElementChanged);
            this._tbConsumptionClass.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._Hex_KeyPress);
            this._tbConsumptionClass.Leave += new System.EventHandler(this.ConnectionPathElementLeaved);
            // 
            // _lblConsumptionClass
            // 
            resources.ApplyResources(this._lblConsumptionClass, "_lblConsumptionClass");
            this._lblConsumptionClass.Name = "_lblConsumptionClass";
            // 
            // _tbConsumptionAttribute
            // 
            resources.ApplyResources(this._tbConsumptionAttribute, "_tbConsumptionAttribute");
            this._tbConsumptionAttribute.Name = "_tbConsumptionAttribute";
            this._tbConsumptionAttribute.EnabledChanged += new System.EventHandler(this.ConnectionPathElementLeaved);
            this._tbConsumptionAttribute.TextChanged += new System.EventHandler(this.ConnectionPathElementChanged);
            this._tbConsumptionAttribute.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._Hex_KeyPress);
            this._tbConsumptionAttribute.Leave += new System.EventHandler(this.ConnectionPathElementLeaved);
            // 
            // _btnEditConsumptionInstance
            // 
            resources.ApplyResources(this._btnEditConsumptionInstance, "_btnEditConsumptionInstance");
            this._btnEditConsumptionInstance.Name = "_btnEditConsumptionInstance";
            this._btnEditConsumptionInstance.TabStop = false;
            this._btnEditConsumptionInstance.UseVisualStyleBackColor = true;
            // 
            // _tbConsumptionID
            // 
            resources.ApplyResources(this._tbConsumptionID, "_tbConsumptionID");
            this._tbConsumptionID.Name = "_tbConsumptionID";
            this._tbConsumptionID.EnabledChanged += new System.EventHandler(this.ConnectionPathElementLeaved);
            this._tbConsumptionID.TextChanged += new System.EventHandler(this.ConnectionPathElementChanged);
            this._tbConsumptionID.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._Hex_KeyPress);
            this._tbConsumptionID.Leave += new System.EventHandler(this.ConnectionPathElementLeaved);
            // 
            // _lblConsumptionInstance
            // 
            resources.ApplyResources(this._lblConsumptionInstance, "_lblConsumptionInstance");
            this._lblConsumptionInstance.Name = "_lblConsumptionInstance";
            // 
            // _lblConsumptionAttribute
            // 
            resources.ApplyResources(this._lblConsumptionAttribute, "_lblConsumptionAttribute");
            this._lblConsumptionAttribute.Name = "_lblConsumptionAttribute";
            // 
            // _pnProductionPath
            // 
            this._pnProductionPath.Controls.Add(this._tbProductionClass);
            this._pnProductionPath.Controls.Add(this._lblProductionClass);
            this._pnProductionPath.Controls.Add(this._tbProductionAttribute);
            this._pnProductionPath.Controls.Add(this._btnProductionInstance);
            this._pnProductionPath.Controls.Add(this._tbProductionID);
            this._pnProductionPath.Controls.Add(this._lblProductionAttribute);
            this._pnProductionPath.Controls.Add(this._lblProductionInstance);
            resources.ApplyResources(this._pnProductionPath, "_pnProductionPath");
            this._pnProductionPath.Name = "_pnProductionPath";
            this._pnProductionPath.TabStop = true;
            // 
            // _tbProductionClass
            // 
            resources.ApplyResources(this._tbProductionClass, "_tbProductionClass");
            this._tbProductionClass.Name = "_tbProductionClass";
            this._tbProductionClass.EnabledChanged += new System.EventHandler(this.ConnectionPathElementLeaved);
            this._tbProductionClass.TextChanged += new System.EventHandler(this.ConnectionPathElementChanged);
            this._tbProductionClass.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._Hex_KeyPress);
            this._tbProductionClass.Leave += new System.EventHandler(this.ConnectionPathElementLeaved);
            // 
            // _lblProductionClass
            // 
            resources.ApplyResources(this._lblProductionClass, "_lblProductionClass");
            this._lblProductionClass.Name = "_lblProductionClass";
            // 
            // _tbProductionAttribute
            // 
            resources.ApplyResources(this._tbProductionAttribute, "_tbProductionAttribute");
            this._tbProductionAttribute.Name = "_tbProductionAttribute";
            this._tbProductionAttribute.EnabledChanged += new System.EventHandler(this.ConnectionPathElementLeaved);
            this._tbProductionAttribute.TextChanged += new System.EventHandler(this.ConnectionPathElementChanged);
            this._tbProductionAttribute.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._Hex_KeyPress);
            this._tbProductionAttribute.Leave += new System.EventHandler(this.ConnectionPathElementLeaved);
            // 
            // _btnProductionInstance
            // 
            resources.ApplyResources(this._btnProductionInstance, "_btnProductionInstance");
            this._btnProductionInstance.Name = "_btnProductionInstance";
            this._btnProductionInstance.TabStop = false;
            this._btnProductionInstance.UseVisualStyleBackColor = true;
            // 
            // _tbProductionID
            // 
            resources.ApplyResources(this._tbProductionID, "_tbProductionID");
            this._tbProductionID.Name = "_tbProductionID";
            this._tbProductionID.EnabledChanged += new System.EventHandler(this.ConnectionPathElementLeaved);
            this._tbProductionID.TextChanged += new System.EventHandler(this.ConnectionPathElementChanged);
            this._tbProductionID.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._Hex_KeyPress);
            this._tbProductionID.Leave += new System.EventHandler(this.ConnectionPathElementLeaved);
            // 
            // _lblProductionAttribute
            // 
            resources.ApplyResources(this._lblProductionAttribute, "_lblProductionAttribute");
            this._lblProductionAttribute.Name = "_lblProductionAttribute";
            // 
            // _lblProductionInstance
            // 
            resources.ApplyResources(this._lblProductionInstance, "_lblProductionInstance");
            this._lblProductionInstance.Name = "_lblProductionInstance";
            // 
            // _rbManualTypePath
            // 
            resources.ApplyResources(this._rbManualTypePath, "_rbManualTypePath");
            this._rbManualTypePath.Name = "_rbManualTypePath";
            this._rbManualTypePath.TabStop = true;
            this._rbManualTypePath.UseVisualStyleBackColor = true;
            this._rbManualTypePath.CheckedChanged += new System.EventHandler(this._rbManualTypePath_CheckedChanged);
            // 
            // _rbAutoGeneratePath
            // 
            resources.ApplyResources(this._rbAutoGeneratePath, "_rbAutoGeneratePath");
            this._rbAutoGeneratePath.Checked = true;
            this._rbAutoGeneratePath.Name = "_rbAutoGeneratePath";
            this._rbAutoGeneratePath.TabStop = true;
            this._rbAutoGeneratePath.UseVisualStyleBackColor = true;
            this._rbAutoGeneratePath.CheckedChanged += new System.EventHandler(this._rbAutoGeneratePath_CheckedChanged);
            // 
            // _pnConnectionType
            // 
            resources.ApplyResources(this._pnConnectionType, "_pnConnectionType");
            this._pnConnectionType.Controls.Add(this._rbDefaultConnection);
            this._pnConnectionType.Controls.Add(this._rbGenericConnection);
            this._pnConnectionType.Name = "_pnConnectionType";
            this._pnConnectionType.TabStop = true;
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // EthernetIPConnectionForm
            // 
            this.AcceptButton = this._btOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btCancel;
            this.ControlBox = false;
            this.Controls.Add(this._pnMainPanel);
            this.Controls.Add(this._btCancel);
            this.Controls.Add(this._btOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EthernetIPConnectionForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this._numRPI)).EndInit();
            this._grpGenericParams.ResumeLayout(false);
            this._grpGenericParams.PerformLayout();
            this._grpOTParams.ResumeLayout(false);
            this._grpOTParams.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numHeartbeatMultiplier)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numTransmissionInhibitScanner)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numTransmissionInhibitTarget)).EndInit();
            this._grpTOParams.ResumeLayout(false);
            this._grpTOParams.PerformLayout();
            this._pnMainPanel.ResumeLayout(false);
            this._pnSettingsPanel.ResumeLayout(false);
            this._pnDefaultConnection.ResumeLayout(false);
            this._grpConnection.ResumeLayout(false);
            this._pnGenericConnection.ResumeLayout(false);
            this._grpPathSettings.ResumeLayout(false);
            this._grpPathSettings.PerformLayout();
            this._pnAutomicPath.ResumeLayout(false);
            this._pnAutomicPath.PerformLayout();
            this._pnConfigPath.ResumeLayout(false);
            this._pnConfigPath.PerformLayout();
            this._pnConsumptionPath.ResumeLayout(false);
            this._pnConsumptionPath.PerformLayout();
            this._pnProductionPath.ResumeLayout(false);
            this._pnProductionPath.PerformLayout();
            this._pnConnectionType.ResumeLayout(false);
            this._pnConnectionType.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Button _btOK;
        private System.Windows.Forms.Button _btCancel;
        private Label _lblRPI;
        private NumericUpDown _numRPI;
        private GroupBox _grpGenericParams;
        private ExtendedComboBox _comboConfig2Size;
        private Label _lblConfig2Size;
        private ExtendedComboBox _comboOTSize;
        private Label _lblOutputSize;
        private ExtendedComboBox _comboTOSize;
        private Label _lblInputSize;
        private GroupBox _grpTOParams;
        private ExtendedComboBox _comboTypeTarget;
        private Label _lblTypeTarget;
        private ExtendedComboBox _comboModeTarget;
        private Label _lblModeTarget;
        private GroupBox _grpOTParams;
        private ExtendedComboBox _comboTriggerType;
        private Label _lblTriggerTypeTarget;
        private ExtendedComboBox _comboModeScanner;
        private ExtendedComboBox _comboTypeScanner;
        private Label _lblModeScanner;
        private Label _lblTypeScanner;
        private TreeTableView _parametersTree;
        private NumericUpDown _numTransmissionInhibitTarget;
        private Label _lblTransmissionInhibitTarget;
        private ExtendedComboBox _comboRealTimeFormatScanner;
        private Label _lblRealTimeFormatScanner;
        private ExtendedComboBox _comboRealTimeFormatTarget;
        private Label _lblRealTimeFormatTarget;
        private Label _lblTransportType;
        private ExtendedComboBox _comboTransportType;
        private NumericUpDown _numTransmissionInhibitScanner;
        private Label _lblTransmissionInhibitScanner;
        private ExtendedComboBox _comboTimeOutMultiplier;
        private Label _lblTimeOutMultiplier;
        private RadioButton _rbDefaultConnection;
        private RadioButton _rbGenericConnection;
        private Panel _pnMainPanel;
        private Panel _pnGenericConnection;
        private Panel _pnConnectionType;
        private Panel _pnDefaultConnection;
        private GroupBox _grpConnection;
        private Panel _pnSettingsPanel;
        private Label _lblGenericConnectionPath;
        private TextBox _tbGenericConnectionPath;
        private GroupBox _grpPathSettings;
        private RadioButton _rbManualTypePath;
        private RadioButton _rbAutoGeneratePath;
        private ExtendedErrorProvider errorProvider1;
        private Button _btnEditConfigInstance;
        private Panel _pnConfigPath;
        private Label _lblConfigAttribute;
        private TextBox _tbConfigAttribute;
        private TextBox _tbConfigClass;
        private Label _lblConfigClass;
        private Label _lblConfigInstance;
        private TextBox _tbConfigID;
        private Panel _pnConsumptionPath;
        private Label _lblConsumptionAttribute;
        private TextBox _tbConsumptionAttribute;
        private TextBox _tbConsumptionClass;
        private Label _lblConsumptionClass;
        private TextBox _tbConsumptionID;
        private Label _lblConsumptionInstance;
        private Panel _pnProductionPath;
        private Label _lblProductionAttribute;
        private TextBox _tbProductionAttribute;
        private TextBox _tbProductionClass;
        private Label _lblProductionClass;
        private Label _lblProductionInstance;
        private TextBox _tbProductionID;
        private CheckBox _chkProducingPoint;
        private Button _btnProductionInstance;
        private Button _btnEditConsumptionInstance;
        private CheckBox _chkConsumingPoint;
        private CheckBox _chkConfigAssembly;
        private Panel _pnAutomicPath;
        private ExtendedComboBox _comboConfig1Size;
        private Label _lblConfig1Size;
        private System.Windows.Forms.ToolTip toolTip1;
        private RadioButton _rbConnectionTag;
        private ExtendedComboBox _comboPriorityTarget;
        private Label _lblPriorityTarget;
        private ExtendedComboBox _comboPriorityScanner;
        private Label _lblPriorityScanner;
        private NumericUpDown _numHeartbeatMultiplier;
        private Label _lblHeartbeatMultiplier;
    }
}
