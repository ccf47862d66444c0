namespace Lanrovel.Gui.MotorAndEncoder
{
#pragma warning disable SP1009, SP1014, SP1015

    partial class WizardWithPresetValuesForm
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardWithPresetValuesForm));
            this.bgwLoad = new System.ComponentModel.BackgroundWorker();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.panelStepList = new System.Windows.Forms.Panel();
            this.panelStepFinish = new System.Windows.Forms.Panel();
            this.panelCompleted = new System.Windows.Forms.Panel();
            this.rtbxCompleted = new System.Windows.Forms.RichTextBox();
            this.pbxCompleted = new System.Windows.Forms.PictureBox();
            this.lblCompleted = new System.Windows.Forms.Label();
            this.btnCompletedClose = new System.Windows.Forms.Button();
            this.panelBackgroundFinish = new System.Windows.Forms.Panel();
            this.rtbxProtocol = new System.Windows.Forms.RichTextBox();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copyToClipboardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lblProtocol = new System.Windows.Forms.Label();
            this.panelStepSelectMotor = new System.Windows.Forms.Panel();
            this.panelMonitoring = new System.Windows.Forms.Panel();
            this.buttonMonitoringHelp = new System.Windows.Forms.Button();
            this.pictureBoxWarningMonitoring = new System.Windows.Forms.PictureBox();
            this.labelMonitoring = new System.Windows.Forms.Label();
            this.comboBoxMonitoring = new System.Windows.Forms.ComboBox();
            this.panelThermalSensor = new System.Windows.Forms.Panel();
            this.buttonThermalSensorHelp = new System.Windows.Forms.Button();
            this.pictureBoxWarningThermalSensor = new System.Windows.Forms.PictureBox();
            this.comboBoxThermalSensor = new System.Windows.Forms.ComboBox();
            this.panelMotorIndexIsEmpty = new System.Windows.Forms.Panel();
            this.lblMotorIndexIsEmptyInfo = new System.Windows.Forms.Label();
            this.pbxMotorIndexIsEmptyInfo = new System.Windows.Forms.PictureBox();
            this.rtbxMotorIndexIsEmptyInfo = new System.Windows.Forms.RichTextBox();
            this.lvMotorDetails = new System.Windows.Forms.ListView();
            this.columnParameter = new System.Windows.Forms.ColumnHeader();
            this.columnValue = new System.Windows.Forms.ColumnHeader();
            this.lblRatedPowerUnit = new System.Windows.Forms.Label();
            this.btnSelectMotorCancel = new System.Windows.Forms.Button();
            this.lblDots = new System.Windows.Forms.Label();
            this.btnSelectMotorNext = new System.Windows.Forms.Button();
            this.lblMotorName = new System.Windows.Forms.Label();
            this.lblRatedPower = new System.Windows.Forms.Label();
            this.lblFilterCriteria = new System.Windows.Forms.Label();
            this.lblC86 = new System.Windows.Forms.Label();
            this.tbMotorName = new System.Windows.Forms.TextBox();
            this.tbC86 = new System.Windows.Forms.TextBox();
            this.tbRatedPowerMax = new System.Windows.Forms.TextBox();
            this.tbRatedPowerMin = new System.Windows.Forms.TextBox();
            this.dgvMotors = new System.Windows.Forms.DataGridView();
            this.dgvMotorsColumnC86 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvMotorsColumnName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvMotorsColumnRatedPower = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panelStepPresetValues = new System.Windows.Forms.Panel();
            this.rtbxPresetValues = new System.Windows.Forms.RichTextBox();
            this.pbxPresetValues = new System.Windows.Forms.PictureBox();
            this.tcPresetValues = new System.Windows.Forms.TabControl();
            this.tpMotorParameters = new System.Windows.Forms.TabPage();
            this.panelMotorParameter = new System.Windows.Forms.Panel();
            this.panelC6Change = new System.Windows.Forms.Panel();
            this.pbxC6Change = new System.Windows.Forms.PictureBox();
            this.labelC6Change = new System.Windows.Forms.Label();
            this.dgvMotorParameters = new System.Windows.Forms.DataGridView();
            this.dgvMotorParametersColumnCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvMotorParametersColumnSubCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvMotorParametersColumnName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvMotorParametersColumnValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvMotorParametersColumnUnit = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cbxUsePresetValueC6 = new System.Windows.Forms.CheckBox();
            this.cbxUsePresetValuesMotorParameter = new System.Windows.Forms.CheckBox();
            this.lblPresetValueC6 = new System.Windows.Forms.Label();
            this.panelNoMotorParameter = new System.Windows.Forms.Panel();
            this.pictureBoxNoMotorParameter = new System.Windows.Forms.PictureBox();
            this.labelNoMotorParameter = new System.Windows.Forms.Label();
            this.tpFeedbackParameters = new System.Windows.Forms.TabPage();
            this.panelFeedbackParameter = new System.Windows.Forms.Panel();
            this.dgvFeedbackParameters = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn9 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn10 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cbxUsePresetValuesFeedbackParameter = new System.Windows.Forms.CheckBox();
            this.panelNoFeedbackParameter = new System.Windows.Forms.Panel();
            this.pictureBoxNoFeedbackParameter = new System.Windows.Forms.PictureBox();
            this.labelNoFeedbackParameter = new System.Windows.Forms.Label();
            this.tpPlantParameters = new System.Windows.Forms.TabPage();
            this.panelOperationZeroLoadParameter = new System.Windows.Forms.Panel();
            this.dgvPlantParameters = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cbxUsePresetValueC11 = new System.Windows.Forms.CheckBox();
            this.cbxUsePresetValuesPlantParameter = new System.Windows.Forms.CheckBox();
            this.lblPresetValueC11 = new System.Windows.Forms.Label();
            this.panelNoOperationZeroLoadParameter = new System.Windows.Forms.Panel();
            this.pictureBoxNoOperationZeroLoadParameter = new System.Windows.Forms.PictureBox();
            this.labelNoOperationZeroLoadParameter = new System.Windows.Forms.Label();
            this.lblPresetValues = new System.Windows.Forms.Label();
            this.btnPresetValuesCancel = new System.Windows.Forms.Button();
            this.btnPresetValuesNext = new System.Windows.Forms.Button();
            this.panelBackgroundPresetValues = new System.Windows.Forms.Panel();
            this.bgwFinish = new System.ComponentModel.BackgroundWorker();
            this.panelStepMotorFeedbackSystem = new System.Windows.Forms.Panel();
            this.panelFilterCriteriaEncoder = new System.Windows.Forms.Panel();
            this.lblType = new System.Windows.Forms.Label();
            this.tbIncrementsPerRevolution = new System.Windows.Forms.TextBox();
            this.lblIncrementsPerRevolution = new System.Windows.Forms.Label();
            this.tbType = new System.Windows.Forms.TextBox();
            this.lblEncoderFilterCriteria = new System.Windows.Forms.Label();
            this.lblEncoderInterface = new System.Windows.Forms.Label();
            this.lblOnlyAbsoluteEncoders = new System.Windows.Forms.Label();
            this.comboBoxEncoderInterface = new System.Windows.Forms.ComboBox();
            this.checkBoxOnlyAbsoluteEncoders = new System.Windows.Forms.CheckBox();
            this.cbUseMotorFeedbackForPositionControl = new System.Windows.Forms.CheckBox();
            this.radioButtonEncoder = new System.Windows.Forms.RadioButton();
            this.radioButtonResolver = new System.Windows.Forms.RadioButton();
            this.radioButtonNoFeedback = new System.Windows.Forms.RadioButton();
            this.labelSelection = new System.Windows.Forms.Label();
            this.panelEncoderIndexIsEmpty = new System.Windows.Forms.Panel();
            this.lblEncoderIndexIsEmptyInfo = new System.Windows.Forms.Label();
            this.pbxEncoderIndexIsEmptyInfo = new System.Windows.Forms.PictureBox();
            this.rtbxEncoderIndexIsEmptyInfo = new System.Windows.Forms.RichTextBox();
            this.comboBoxEncoderTerminal = new System.Windows.Forms.ComboBox();
            this.lvEncoderDetails = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.dgvEncoder = new System.Windows.Forms.DataGridView();
            this.dgvColumnType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvColumnInterface = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvColumnIncrementsPerRevolution = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvColumnAbsoluteRevolutions = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblEncoderDescription = new System.Windows.Forms.Label();
            this.btnMotorFeedbackSystemCancel = new System.Windows.Forms.Button();
            this.btnMotorFeedbackSystemNext = new System.Windows.Forms.Button();
            this.bgwLoadEncoderIndex = new System.ComponentModel.BackgroundWorker();
            this.panelStepThermalSensor = new System.Windows.Forms.Panel();
            this.panelUnsupportedSensor = new System.Windows.Forms.Panel();
            this.pbxUnsupportedSensor = new System.Windows.Forms.PictureBox();
            this.cbxUnsupportedSensor = new System.Windows.Forms.CheckBox();
            this.lblUnsupportedSensor_1 = new System.Windows.Forms.Label();
            this.lblUnsupportedSensor_2 = new System.Windows.Forms.Label();
            this.panelUnknownThermalSensor = new System.Windows.Forms.Panel();
            this.pbxUnknownSensor = new System.Windows.Forms.PictureBox();
            this.cbxConfirmWithoutSensorParameterizationForUnknownSensor = new System.Windows.Forms.CheckBox();
            this.lblUnknownSensor_1 = new System.Windows.Forms.Label();
            this.lblUnknownSensor_2 = new System.Windows.Forms.Label();
            this.panelMotorWithPt1000NoSpecificCharacteristicAvailable = new System.Windows.Forms.Panel();
            this.pbxPt1000NoSpecific = new System.Windows.Forms.PictureBox();
            this.cbxConfirmWithoutSensorParameterization = new System.Windows.Forms.CheckBox();
            this.lblPt1000NoSpecific_1 = new System.Windows.Forms.Label();
            this.lblPt1000NoSpecific_2 = new System.Windows.Forms.Label();
            this.panelHeadUnknownThermalSensor = new System.Windows.Forms.Panel();
            this.lblMotorContext_2 = new System.Windows.Forms.Label();
            this.lblThermalSensorValue_2 = new System.Windows.Forms.Label();
            this.lblHeadUnknownSensor_1 = new System.Windows.Forms.Label();
            this.btnThermalSensorCancel = new System.Windows.Forms.Button();
            this.btnThermalSensorNext = new System.Windows.Forms.Button();
            this.panelLanrovelMotorWithPt1000And2Ptc = new System.Windows.Forms.Panel();
            this.rbtnPt1000And2xPtc_2 = new System.Windows.Forms.RadioButton();
            this.rbtnPt1000And2xPtc_1 = new System.Windows.Forms.RadioButton();
            this.lblPt1000And2xPtc_2 = new System.Windows.Forms.Label();
            this.lblPt1000And2PtcInterpolationPoint2 = new System.Windows.Forms.Label();
            this.lblPt1000And2xPtc_1 = new System.Windows.Forms.Label();
            this.lblPt1000And2PtcInterpolationPoint1 = new System.Windows.Forms.Label();
            this.panelLanrovelMotorWithPt1000 = new System.Windows.Forms.Panel();
            this.lblPt1000_2 = new System.Windows.Forms.Label();
            this.lblPt1000InterpolationPoint2 = new System.Windows.Forms.Label();
            this.lblPt1000InterpolationPoint1 = new System.Windows.Forms.Label();
            this.lblPt1000_1 = new System.Windows.Forms.Label();
            this.panelHead = new System.Windows.Forms.Panel();
            this.lblMotorContext = new System.Windows.Forms.Label();
            this.lblThermalSensorValue = new System.Windows.Forms.Label();
            this.lblInverterNameAndVersion = new System.Windows.Forms.Label();
            this.lblProblemDescription = new System.Windows.Forms.Label();
            this.lblTheInverter = new System.Windows.Forms.Label();
            this.labelThermalSensor = new System.Windows.Forms.Label();
            this.panelStepFinish.SuspendLayout();
            this.panelCompleted.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxCompleted)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.panelStepSelectMotor.SuspendLayout();
            this.panelMonitoring.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarningMonitoring)).BeginInit();
            this.panelThermalSensor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarningThermalSensor)).BeginInit();
            this.panelMotorIndexIsEmpty.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxMotorIndexIsEmptyInfo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvMotors)).BeginInit();
            this.panelStepPresetValues.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxPresetValues)).BeginInit();
            this.tcPresetValues.SuspendLayout();
            this.tpMotorParameters.SuspendLayout();
            this.panelMotorParameter.SuspendLayout();
            this.panelC6Change.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxC6Change)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvMotorParameters)).BeginInit();
            this.panelNoMotorParameter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNoMotorParameter)).BeginInit();
            this.tpFeedbackParameters.SuspendLayout();
            this.panelFeedbackParameter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvFeedbackParameters)).BeginInit();
            this.panelNoFeedbackParameter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNoFeedbackParameter)).BeginInit();
            this.tpPlantParameters.SuspendLayout();
            this.panelOperationZeroLoadParameter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPlantParameters)).BeginInit();
            this.panelNoOperationZeroLoadParameter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNoOperationZeroLoadParameter)).BeginInit();
            this.panelStepMotorFeedbackSystem.SuspendLayout();
            this.panelFilterCriteriaEncoder.SuspendLayout();
            this.panelEncoderIndexIsEmpty.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxEncoderIndexIsEmptyInfo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvEncoder)).BeginInit();
            this.panelStepThermalSensor.SuspendLayout();
            this.panelUnsupportedSensor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxUnsupportedSensor)).BeginInit();
            this.panelUnknownThermalSensor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxUnknownSensor)).BeginInit();
            this.panelMotorWithPt1000NoSpecificCharacteristicAvailable.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxPt1000NoSpecific)).BeginInit();
            this.panelHeadUnknownThermalSensor.SuspendLayout();
            this.panelLanrovelMotorWithPt1000And2Ptc.SuspendLayout();
            this.panelLanrovelMotorWithPt1000.SuspendLayout();
            this.panelHead.SuspendLayout();
            this.SuspendLayout();
            // 
            // bgwLoad
            // 
            this.bgwLoad.WorkerReportsProgress = true;
            this.bgwLoad.WorkerSupportsCancellation = true;
            this.bgwLoad.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgwLoad_DoWork);
            this.bgwLoad.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgwLoad_RunWorkerCompleted);
            // 
            // statusStrip
            // 
            resources.ApplyResources(this.statusStrip, "statusStrip");
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.SizingGrip = false;
            // 
            // panelStepList
            // 
            this.panelStepList.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            resources.ApplyResources(this.panelStepList, "panelStepList");
            this.panelStepList.Name = "panelStepList";
            // 
            // panelStepFinish
            // 
            this.panelStepFinish.Controls.Add(this.panelCompleted);
            this.panelStepFinish.Controls.Add(this.rtbxProtocol);
            this.panelStepFinish.Controls.Add(this.lblProtocol);
            resources.ApplyResources(this.panelStepFinish, "panelStepFinish");
            this.panelStepFinish.Name = "panelStepFinish";
            // 
            // panelCompleted
            // 
            this.panelCompleted.Controls.Add(this.rtbxCompleted);
            this.panelCompleted.Controls.Add(this.pbxCompleted);
            this.panelCompleted.Controls.Add(this.lblCompleted);
            this.panelCompleted.Controls.Add(this.btnCompletedClose);
            this.panelCompleted.Controls.Add(this.panelBackgroundFinish);
            resources.ApplyResources(this.panelCompleted, "panelCompleted");
            this.panelCompleted.Name = "panelCompleted";
            // 
            // rtbxCompleted
            // 
            this.rtbxCompleted.BackColor = System.Drawing.SystemColors.ControlLight;
            this.rtbxCompleted.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.rtbxCompleted, "rtbxCompleted");
            this.rtbxCompleted.Name = "rtbxCompleted";
            this.rtbxCompleted.ReadOnly = true;
            // 
            // pbxCompleted
            // 
            this.pbxCompleted.BackColor = System.Drawing.SystemColors.ControlLight;
            resources.ApplyResources(this.pbxCompleted, "pbxCompleted");
            this.pbxCompleted.Name = "pbxCompleted";
            this.pbxCompleted.TabStop = false;
            // 
            // lblCompleted
            // 
            this.lblCompleted.BackColor = System.Drawing.SystemColors.ControlLight;
            this.lblCompleted.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.lblCompleted, "lblCompleted");
            this.lblCompleted.Name = "lblCompleted";
            // 
            // btnCompletedClose
            // 
            resources.ApplyResources(this.btnCompletedClose, "btnCompletedClose");
            this.btnCompletedClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnCompletedClose.Name = "btnCompletedClose";
            this.btnCompletedClose.UseVisualStyleBackColor = true;
            // 
            // panelBackgroundFinish
            // 
            this.panelBackgroundFinish.BackColor = System.Drawing.SystemColors.ControlLight;
            this.panelBackgroundFinish.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panelBackgroundFinish, "panelBackgroundFinish");
            this.panelBackgroundFinish.Name = "panelBackgroundFinish";
            // 
            // rtbxProtocol
            // 
            this.rtbxProtocol.BackColor = System.Drawing.SystemColors.Control;
            this.rtbxProtocol.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.rtbxProtocol, "rtbxProtocol");
            this.rtbxProtocol.Name = "rtbxProtocol";
            this.rtbxProtocol.ReadOnly = true;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyToClipboardToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // copyToClipboardToolStripMenuItem
            // 
            this.copyToClipboardToolStripMenuItem.Name = "copyToClipboardToolStripMenuItem";
            resources.ApplyResources(this.copyToClipboardToolStripMenuItem, "copyToClipboardToolStripMenuItem");
            this.copyToClipboardToolStripMenuItem.Click += new System.EventHandler(this.copyToClipboardToolStripMenuItem_Click);
            // 
            // lblProtocol
            // 
            resources.ApplyResources(this.lblProtocol, "lblProtocol");
            this.lblProtocol.Name = "lblProtocol";
            // 
            // panelStepSelectMotor
            // 
            this.panelStepSelectMotor.Controls.Add(this.panelMonitoring);
            this.panelStepSelectMotor.Controls.Add(this.panelThermalSensor);
            this.panelStepSelectMotor.Controls.Add(this.panelMotorIndexIsEmpty);
            this.panelStepSelectMotor.Controls.Add(this.lvMotorDetails);
            this.panelStepSelectMotor.Controls.Add(this.lblRatedPowerUnit);
            this.panelStepSelectMotor.Controls.Add(this.btnSelectMotorCancel);
            this.panelStepSelectMotor.Controls.Add(this.lblDots);
            this.panelStepSelectMotor.Controls.Add(this.btnSelectMotorNext);
            this.panelStepSelectMotor.Controls.Add(this.lblMotorName);
            this.panelStepSelectMotor.Controls.Add(this.lblRatedPower);
            this.panelStepSelectMotor.Controls.Add(this.lblFilterCriteria);
            this.panelStepSelectMotor.Controls.Add(this.lblC86);
            this.panelStepSelectMotor.Controls.Add(this.tbMotorName);
            this.panelStepSelectMotor.Controls.Add(this.tbC86);
            this.panelStepSelectMotor.Controls.Add(this.tbRatedPowerMax);
            this.panelStepSelectMotor.Controls.Add(this.tbRatedPowerMin);
            this.panelStepSelectMotor.Controls.Add(this.dgvMotors);
            resources.ApplyResources(this.panelStepSelectMotor, "panelStepSelectMotor");
            this.panelStepSelectMotor.Name = "panelStepSelectMotor";
            // 
            // panelMonitoring
            // 
            this.panelMonitoring.Controls.Add(this.labelMonitoring);
            this.panelMonitoring.Controls.Add(this.pictureBoxWarningMonitoring);
            this.panelMonitoring.Controls.Add(this.buttonMonitoringHelp);
            this.panelMonitoring.Controls.Add(this.comboBoxMonitoring);
            resources.ApplyResources(this.panelMonitoring, "panelMonitoring");
            this.panelMonitoring.Name = "panelMonitoring";
            // 
            // buttonMonitoringHelp
            // 
            resources.ApplyResources(this.buttonMonitoringHelp, "buttonMonitoringHelp");
            this.buttonMonitoringHelp.Name = "buttonMonitoringHelp";
            this.buttonMonitoringHelp.UseVisualStyleBackColor = true;
            this.buttonMonitoringHelp.Click += new System.EventHandler(this.buttonMotorMonitoringHelp_Click);
            // 
            // pictureBoxWarningMonitoring
            // 
            this.pictureBoxWarningMonitoring.Image = global::Lanrovel.Gui.MotorAndEncoder.Resource.message_warning_20x20;
            resources.ApplyResources(this.pictureBoxWarningMonitoring, "pictureBoxWarningMonitoring");
            this.pictureBoxWarningMonitoring.Name = "pictureBoxWarningMonitoring";
            this.pictureBoxWarningMonitoring.TabStop = false;
            // 
            // labelMonitoring
            // 
            resources.ApplyResources(this.labelMonitoring, "labelMonitoring");
            this.labelMonitoring.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelMonitoring.Name = "labelMonitoring";
            // 
            // comboBoxMonitoring
            // 
            this.comboBoxMonitoring.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxMonitoring.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxMonitoring, "comboBoxMonitoring");
            this.comboBoxMonitoring.Name = "comboBoxMonitoring";
            this.comboBoxMonitoring.SelectedIndexChanged += new System.EventHandler(this.comboBoxMonitoring_SelectedIndexChanged);
            // 
            // panelThermalSensor
            // 
            this.panelThermalSensor.Controls.Add(this.labelThermalSensor);
            this.panelThermalSensor.Controls.Add(this.pictureBoxWarningThermalSensor);
            this.panelThermalSensor.Controls.Add(this.buttonThermalSensorHelp);
            this.panelThermalSensor.Controls.Add(this.comboBoxThermalSensor);
            resources.ApplyResources(this.panelThermalSensor, "panelThermalSensor");
            this.panelThermalSensor.Name = "panelThermalSensor";
            // 
            // buttonThermalSensorHelp
            // 
            resources.ApplyResources(this.buttonThermalSensorHelp, "buttonThermalSensorHelp");
            this.buttonThermalSensorHelp.Name = "buttonThermalSensorHelp";
            this.buttonThermalSensorHelp.UseVisualStyleBackColor = true;
            this.buttonThermalSensorHelp.Click += new System.EventHandler(this.buttonThermalSensorHelp_Click);
            // 
            // pictureBoxWarningThermalSensor
            // 
            this.pictureBoxWarningThermalSensor.Image = global::Lanrovel.Gui.MotorAndEncoder.Resource.message_warning_20x20;
            resources.ApplyResources(this.pictureBoxWarningThermalSensor, "pictureBoxWarningThermalSensor");
            this.pictureBoxWarningThermalSensor.Name = "pictureBoxWarningThermalSensor";
            this.pictureBoxWarningThermalSensor.TabStop = false;
            // 
            // comboBoxThermalSensor
            // 
            this.comboBoxThermalSensor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxThermalSensor.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxThermalSensor, "comboBoxThermalSensor");
            this.comboBoxThermalSensor.Name = "comboBoxThermalSensor";
            this.comboBoxThermalSensor.SelectedIndexChanged += new System.EventHandler(this.comboBoxThermalSensor_SelectedIndexChanged);
            // 
            // panelMotorIndexIsEmpty
            // 
            resources.ApplyResources(this.panelMotorIndexIsEmpty, "panelMotorIndexIsEmpty");
            this.panelMotorIndexIsEmpty.BackColor = System.Drawing.SystemColors.Control;
            this.panelMotorIndexIsEmpty.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelMotorIndexIsEmpty.Controls.Add(this.lblMotorIndexIsEmptyInfo);
            this.panelMotorIndexIsEmpty.Controls.Add(this.pbxMotorIndexIsEmptyInfo);
            this.panelMotorIndexIsEmpty.Controls.Add(this.rtbxMotorIndexIsEmptyInfo);
            this.panelMotorIndexIsEmpty.Name = "panelMotorIndexIsEmpty";
            // 
            // lblMotorIndexIsEmptyInfo
            // 
            resources.ApplyResources(this.lblMotorIndexIsEmptyInfo, "lblMotorIndexIsEmptyInfo");
            this.lblMotorIndexIsEmptyInfo.Name = "lblMotorIndexIsEmptyInfo";
            // 
            // pbxMotorIndexIsEmptyInfo
            // 
            resources.ApplyResources(this.pbxMotorIndexIsEmptyInfo, "pbxMotorIndexIsEmptyInfo");
            this.pbxMotorIndexIsEmptyInfo.Name = "pbxMotorIndexIsEmptyInfo";
            this.pbxMotorIndexIsEmptyInfo.TabStop = false;
            // 
            // rtbxMotorIndexIsEmptyInfo
            // 
            this.rtbxMotorIndexIsEmptyInfo.BackColor = System.Drawing.SystemColors.Control;
            this.rtbxMotorIndexIsEmptyInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.rtbxMotorIndexIsEmptyInfo, "rtbxMotorIndexIsEmptyInfo");
            this.rtbxMotorIndexIsEmptyInfo.Name = "rtbxMotorIndexIsEmptyInfo";
            // 
            // lvMotorDetails
            // 
            this.lvMotorDetails.BackColor = System.Drawing.SystemColors.Control;
            this.lvMotorDetails.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnParameter,
            this.columnValue});
            this.lvMotorDetails.GridLines = true;
            this.lvMotorDetails.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvMotorDetails.HideSelection = false;
            resources.ApplyResources(this.lvMotorDetails, "lvMotorDetails");
            this.lvMotorDetails.MultiSelect = false;
            this.lvMotorDetails.Name = "lvMotorDetails";
            this.lvMotorDetails.TabStop = false;
            this.lvMotorDetails.UseCompatibleStateImageBehavior = false;
            this.lvMotorDetails.View = System.Windows.Forms.View.Details;
            // 
            // columnParameter
            // 
            resources.ApplyResources(this.columnParameter, "columnParameter");
            // 
            // columnValue
            // 
            resources.ApplyResources(this.columnValue, "columnValue");
            // 
            // lblRatedPowerUnit
            // 
            resources.ApplyResources(this.lblRatedPowerUnit, "lblRatedPowerUnit");
            this.lblRatedPowerUnit.Name = "lblRatedPowerUnit";
            // 
            // btnSelectMotorCancel
            // 
            resources.ApplyResources(this.btnSelectMotorCancel, "btnSelectMotorCancel");
            this.btnSelectMotorCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnSelectMotorCancel.Name = "btnSelectMotorCancel";
            this.btnSelectMotorCancel.UseVisualStyleBackColor = true;
            // 
            // lblDots
            // 
            resources.ApplyResources(this.lblDots, "lblDots");
            this.lblDots.Name = "lblDots";
            // 
            // btnSelectMotorNext
            // 
            resources.ApplyResources(this.btnSelectMotorNext, "btnSelectMotorNext");
            this.btnSelectMotorNext.Name = "btnSelectMotorNext";
            this.btnSelectMotorNext.UseVisualStyleBackColor = true;
            this.btnSelectMotorNext.Click += new System.EventHandler(this.btnSelectMotorNext_Click);
            // 
            // lblMotorName
            // 
            resources.ApplyResources(this.lblMotorName, "lblMotorName");
            this.lblMotorName.Name = "lblMotorName";
            // 
            // lblRatedPower
            // 
            resources.ApplyResources(this.lblRatedPower, "lblRatedPower");
            this.lblRatedPower.Name = "lblRatedPower";
            // 
            // lblFilterCriteria
            // 
            resources.ApplyResources(this.lblFilterCriteria, "lblFilterCriteria");
            this.lblFilterCriteria.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblFilterCriteria.Name = "lblFilterCriteria";
            // 
            // lblC86
            // 
            resources.ApplyResources(this.lblC86, "lblC86");
            this.lblC86.Name = "lblC86";
            // 
            // tbMotorName
            // 
            resources.ApplyResources(this.tbMotorName, "tbMotorName");
            this.tbMotorName.Name = "tbMotorName";
            this.tbMotorName.TextChanged += new System.EventHandler(this.tbMotorName_TextChanged);
            // 
            // tbC86
            // 
            resources.ApplyResources(this.tbC86, "tbC86");
            this.tbC86.Name = "tbC86";
            this.tbC86.TextChanged += new System.EventHandler(this.tbC86_TextChanged);
            // 
            // tbRatedPowerMax
            // 
            resources.ApplyResources(this.tbRatedPowerMax, "tbRatedPowerMax");
            this.tbRatedPowerMax.Name = "tbRatedPowerMax";
            this.tbRatedPowerMax.TextChanged += new System.EventHandler(this.tbRatedPowerMax_TextChanged);
            // 
            // tbRatedPowerMin
            // 
            resources.ApplyResources(this.tbRatedPowerMin, "tbRatedPowerMin");
            this.tbRatedPowerMin.Name = "tbRatedPowerMin";
            this.tbRatedPowerMin.TextChanged += new System.EventHandler(this.tbRatedPowerMin_TextChanged);
            // 
            // dgvMotors
            // 
            this.dgvMotors.AllowUserToAddRows = false;
            this.dgvMotors.AllowUserToDeleteRows = false;
            this.dgvMotors.AllowUserToResizeRows = false;
            this.dgvMotors.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvMotors.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dgvMotors.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgvMotors.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            this.dgvMotors.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvMotors.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dgvMotorsColumnC86,
            this.dgvMotorsColumnName,
            this.dgvMotorsColumnRatedPower});
            this.dgvMotors.GridColor = System.Drawing.SystemColors.ControlLight;
            resources.ApplyResources(this.dgvMotors, "dgvMotors");
            this.dgvMotors.MultiSelect = false;
            this.dgvMotors.Name = "dgvMotors";
            this.dgvMotors.ReadOnly = true;
            this.dgvMotors.RowHeadersVisible = false;
            this.dgvMotors.RowTemplate.ReadOnly = true;
            this.dgvMotors.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvMotors.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvMotors.SelectionChanged += new System.EventHandler(this.dgvMotors_SelectionChanged);
            // 
            // dgvMotorsColumnC86
            // 
            this.dgvMotorsColumnC86.FillWeight = 13.69626F;
            resources.ApplyResources(this.dgvMotorsColumnC86, "dgvMotorsColumnC86");
            this.dgvMotorsColumnC86.Name = "dgvMotorsColumnC86";
            this.dgvMotorsColumnC86.ReadOnly = true;
            // 
            // dgvMotorsColumnName
            // 
            this.dgvMotorsColumnName.FillWeight = 150F;
            resources.ApplyResources(this.dgvMotorsColumnName, "dgvMotorsColumnName");
            this.dgvMotorsColumnName.Name = "dgvMotorsColumnName";
            this.dgvMotorsColumnName.ReadOnly = true;
            // 
            // dgvMotorsColumnRatedPower
            // 
            this.dgvMotorsColumnRatedPower.FillWeight = 70F;
            resources.ApplyResources(this.dgvMotorsColumnRatedPower, "dgvMotorsColumnRatedPower");
            this.dgvMotorsColumnRatedPower.Name = "dgvMotorsColumnRatedPower";
            this.dgvMotorsColumnRatedPower.ReadOnly = true;
            // 
            // panelStepPresetValues
            // 
            this.panelStepPresetValues.Controls.Add(this.rtbxPresetValues);
            this.panelStepPresetValues.Controls.Add(this.pbxPresetValues);
            this.panelStepPresetValues.Controls.Add(this.tcPresetValues);
            this.panelStepPresetValues.Controls.Add(this.lblPresetValues);
            this.panelStepPresetValues.Controls.Add(this.btnPresetValuesCancel);
            this.panelStepPresetValues.Controls.Add(this.btnPresetValuesNext);
            this.panelStepPresetValues.Controls.Add(this.panelBackgroundPresetValues);
            resources.ApplyResources(this.panelStepPresetValues, "panelStepPresetValues");
            this.panelStepPresetValues.Name = "panelStepPresetValues";
            // 
            // rtbxPresetValues
            // 
            this.rtbxPresetValues.BackColor = System.Drawing.SystemColors.ControlLight;
            this.rtbxPresetValues.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.rtbxPresetValues, "rtbxPresetValues");
            this.rtbxPresetValues.Name = "rtbxPresetValues";
            this.rtbxPresetValues.ReadOnly = true;
            // 
            // pbxPresetValues
            // 
            this.pbxPresetValues.BackColor = System.Drawing.SystemColors.ControlLight;
            resources.ApplyResources(this.pbxPresetValues, "pbxPresetValues");
            this.pbxPresetValues.Name = "pbxPresetValues";
            this.pbxPresetValues.TabStop = false;
            // 
            // tcPresetValues
            // 
            this.tcPresetValues.Controls.Add(this.tpMotorParameters);
            this.tcPresetValues.Controls.Add(this.tpFeedbackParameters);
            this.tcPresetValues.Controls.Add(this.tpPlantParameters);
            resources.ApplyResources(this.tcPresetValues, "tcPresetValues");
            this.tcPresetValues.Name = "tcPresetValues";
            this.tcPresetValues.SelectedIndex = 0;
            // 
            // tpMotorParameters
            // 
            this.tpMotorParameters.BackColor = System.Drawing.SystemColors.Control;
            this.tpMotorParameters.Controls.Add(this.panelMotorParameter);
            this.tpMotorParameters.Controls.Add(this.panelNoMotorParameter);
            resources.ApplyResources(this.tpMotorParameters, "tpMotorParameters");
            this.tpMotorParameters.Name = "tpMotorParameters";
            // 
            // panelMotorParameter
            // 
            this.panelMotorParameter.Controls.Add(this.panelC6Change);
            this.panelMotorParameter.Controls.Add(this.dgvMotorParameters);
            this.panelMotorParameter.Controls.Add(this.cbxUsePresetValueC6);
            this.panelMotorParameter.Controls.Add(this.cbxUsePresetValuesMotorParameter);
            this.panelMotorParameter.Controls.Add(this.lblPresetValueC6);
            resources.ApplyResources(this.panelMotorParameter, "panelMotorParameter");
            this.panelMotorParameter.Name = "panelMotorParameter";
            // 
            // panelC6Change
            // 
            this.panelC6Change.Controls.Add(this.pbxC6Change);
            this.panelC6Change.Controls.Add(this.labelC6Change);
            resources.ApplyResources(this.panelC6Change, "panelC6Change");
            this.panelC6Change.Name = "panelC6Change";
            // 
            // pbxC6Change
            // 
            resources.ApplyResources(this.pbxC6Change, "pbxC6Change");
            this.pbxC6Change.Name = "pbxC6Change";
            this.pbxC6Change.TabStop = false;
            // 
            // labelC6Change
            // 
            this.labelC6Change.AutoEllipsis = true;
            resources.ApplyResources(this.labelC6Change, "labelC6Change");
            this.labelC6Change.Name = "labelC6Change";
            // 
            // dgvMotorParameters
            // 
            this.dgvMotorParameters.AllowUserToAddRows = false;
            this.dgvMotorParameters.AllowUserToDeleteRows = false;
            this.dgvMotorParameters.AllowUserToResizeRows = false;
            this.dgvMotorParameters.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dgvMotorParameters.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgvMotorParameters.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            this.dgvMotorParameters.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvMotorParameters.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dgvMotorParametersColumnCode,
            this.dgvMotorParametersColumnSubCode,
            this.dgvMotorParametersColumnName,
            this.dgvMotorParametersColumnValue,
            this.dgvMotorParametersColumnUnit});
            this.dgvMotorParameters.GridColor = System.Drawing.SystemColors.ControlLight;
            resources.ApplyResources(this.dgvMotorParameters, "dgvMotorParameters");
            this.dgvMotorParameters.MultiSelect = false;
            this.dgvMotorParameters.Name = "dgvMotorParameters";
            this.dgvMotorParameters.ReadOnly = true;
            this.dgvMotorParameters.RowHeadersVisible = false;
            this.dgvMotorParameters.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // dgvMotorParametersColumnCode
            // 
            resources.ApplyResources(this.dgvMotorParametersColumnCode, "dgvMotorParametersColumnCode");
            this.dgvMotorParametersColumnCode.Name = "dgvMotorParametersColumnCode";
            this.dgvMotorParametersColumnCode.ReadOnly = true;
            // 
            // dgvMotorParametersColumnSubCode
            // 
            resources.ApplyResources(this.dgvMotorParametersColumnSubCode, "dgvMotorParametersColumnSubCode");
            this.dgvMotorParametersColumnSubCode.Name = "dgvMotorParametersColumnSubCode";
            this.dgvMotorParametersColumnSubCode.ReadOnly = true;
            // 
            // dgvMotorParametersColumnName
            // 
            this.dgvMotorParametersColumnName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dgvMotorParametersColumnName.FillWeight = 70F;
            resources.ApplyResources(this.dgvMotorParametersColumnName, "dgvMotorParametersColumnName");
            this.dgvMotorParametersColumnName.Name = "dgvMotorParametersColumnName";
            this.dgvMotorParametersColumnName.ReadOnly = true;
            // 
            // dgvMotorParametersColumnValue
            // 
            this.dgvMotorParametersColumnValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dgvMotorParametersColumnValue.FillWeight = 30F;
            resources.ApplyResources(this.dgvMotorParametersColumnValue, "dgvMotorParametersColumnValue");
            this.dgvMotorParametersColumnValue.Name = "dgvMotorParametersColumnValue";
            this.dgvMotorParametersColumnValue.ReadOnly = true;
            // 
            // dgvMotorParametersColumnUnit
            // 
            resources.ApplyResources(this.dgvMotorParametersColumnUnit, "dgvMotorParametersColumnUnit");
            this.dgvMotorParametersColumnUnit.Name = "dgvMotorParametersColumnUnit";
            this.dgvMotorParametersColumnUnit.ReadOnly = true;
            // 
            // cbxUsePresetValueC6
            // 
            resources.ApplyResources(this.cbxUsePresetValueC6, "cbxUsePresetValueC6");
            this.cbxUsePresetValueC6.Name = "cbxUsePresetValueC6";
            this.cbxUsePresetValueC6.UseVisualStyleBackColor = true;
            this.cbxUsePresetValueC6.CheckedChanged += new System.EventHandler(this.cbxUseC6_CheckedChanged);
            // 
            // cbxUsePresetValuesMotorParameter
            // 
            resources.ApplyResources(this.cbxUsePresetValuesMotorParameter, "cbxUsePresetValuesMotorParameter");
            this.cbxUsePresetValuesMotorParameter.Name = "cbxUsePresetValuesMotorParameter";
            this.cbxUsePresetValuesMotorParameter.UseVisualStyleBackColor = true;
            this.cbxUsePresetValuesMotorParameter.CheckedChanged += new System.EventHandler(this.cbxUseMotorParameters_CheckedChanged);
            // 
            // lblPresetValueC6
            // 
            this.lblPresetValueC6.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.lblPresetValueC6, "lblPresetValueC6");
            this.lblPresetValueC6.Name = "lblPresetValueC6";
            // 
            // panelNoMotorParameter
            // 
            this.panelNoMotorParameter.Controls.Add(this.pictureBoxNoMotorParameter);
            this.panelNoMotorParameter.Controls.Add(this.labelNoMotorParameter);
            resources.ApplyResources(this.panelNoMotorParameter, "panelNoMotorParameter");
            this.panelNoMotorParameter.Name = "panelNoMotorParameter";
            // 
            // pictureBoxNoMotorParameter
            // 
            resources.ApplyResources(this.pictureBoxNoMotorParameter, "pictureBoxNoMotorParameter");
            this.pictureBoxNoMotorParameter.Name = "pictureBoxNoMotorParameter";
            this.pictureBoxNoMotorParameter.TabStop = false;
            // 
            // labelNoMotorParameter
            // 
            this.labelNoMotorParameter.AutoEllipsis = true;
            resources.ApplyResources(this.labelNoMotorParameter, "labelNoMotorParameter");
            this.labelNoMotorParameter.Name = "labelNoMotorParameter";
            // 
            // tpFeedbackParameters
            // 
            this.tpFeedbackParameters.BackColor = System.Drawing.SystemColors.Control;
            this.tpFeedbackParameters.Controls.Add(this.panelFeedbackParameter);
            this.tpFeedbackParameters.Controls.Add(this.panelNoFeedbackParameter);
            resources.ApplyResources(this.tpFeedbackParameters, "tpFeedbackParameters");
            this.tpFeedbackParameters.Name = "tpFeedbackParameters";
            // 
            // panelFeedbackParameter
            // 
            this.panelFeedbackParameter.Controls.Add(this.dgvFeedbackParameters);
            this.panelFeedbackParameter.Controls.Add(this.cbxUsePresetValuesFeedbackParameter);
            resources.ApplyResources(this.panelFeedbackParameter, "panelFeedbackParameter");
            this.panelFeedbackParameter.Name = "panelFeedbackParameter";
            // 
            // dgvFeedbackParameters
            // 
            this.dgvFeedbackParameters.AllowUserToAddRows = false;
            this.dgvFeedbackParameters.AllowUserToDeleteRows = false;
            this.dgvFeedbackParameters.AllowUserToResizeRows = false;
            this.dgvFeedbackParameters.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dgvFeedbackParameters.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgvFeedbackParameters.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            this.dgvFeedbackParameters.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvFeedbackParameters.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn6,
            this.dataGridViewTextBoxColumn7,
            this.dataGridViewTextBoxColumn8,
            this.dataGridViewTextBoxColumn9,
            this.dataGridViewTextBoxColumn10});
            this.dgvFeedbackParameters.GridColor = System.Drawing.SystemColors.ControlLight;
            resources.ApplyResources(this.dgvFeedbackParameters, "dgvFeedbackParameters");
            this.dgvFeedbackParameters.MultiSelect = false;
            this.dgvFeedbackParameters.Name = "dgvFeedbackParameters";
            this.dgvFeedbackParameters.ReadOnly = true;
            this.dgvFeedbackParameters.RowHeadersVisible = false;
            this.dgvFeedbackParameters.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // dataGridViewTextBoxColumn6
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn6, "dataGridViewTextBoxColumn6");
            this.dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
            this.dataGridViewTextBoxColumn6.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn7
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn7, "dataGridViewTextBoxColumn7");
            this.dataGridViewTextBoxColumn7.Name = "dataGridViewTextBoxColumn7";
            this.dataGridViewTextBoxColumn7.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn8
            // 
            this.dataGridViewTextBoxColumn8.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn8.FillWeight = 70F;
            resources.ApplyResources(this.dataGridViewTextBoxColumn8, "dataGridViewTextBoxColumn8");
            this.dataGridViewTextBoxColumn8.Name = "dataGridViewTextBoxColumn8";
            this.dataGridViewTextBoxColumn8.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn9
            // 
            this.dataGridViewTextBoxColumn9.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn9.FillWeight = 30F;
            resources.ApplyResources(this.dataGridViewTextBoxColumn9, "dataGridViewTextBoxColumn9");
            this.dataGridViewTextBoxColumn9.Name = "dataGridViewTextBoxColumn9";
            this.dataGridViewTextBoxColumn9.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn10
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn10, "dataGridViewTextBoxColumn10");
            this.dataGridViewTextBoxColumn10.Name = "dataGridViewTextBoxColumn10";
            this.dataGridViewTextBoxColumn10.ReadOnly = true;
            // 
            // cbxUsePresetValuesFeedbackParameter
            // 
            resources.ApplyResources(this.cbxUsePresetValuesFeedbackParameter, "cbxUsePresetValuesFeedbackParameter");
            this.cbxUsePresetValuesFeedbackParameter.Checked = true;
            this.cbxUsePresetValuesFeedbackParameter.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbxUsePresetValuesFeedbackParameter.Name = "cbxUsePresetValuesFeedbackParameter";
            this.cbxUsePresetValuesFeedbackParameter.UseVisualStyleBackColor = true;
            this.cbxUsePresetValuesFeedbackParameter.CheckedChanged += new System.EventHandler(this.cbxUsePresetValuesFeedbackParameter_CheckedChanged);
            // 
            // panelNoFeedbackParameter
            // 
            this.panelNoFeedbackParameter.Controls.Add(this.pictureBoxNoFeedbackParameter);
            this.panelNoFeedbackParameter.Controls.Add(this.labelNoFeedbackParameter);
            resources.ApplyResources(this.panelNoFeedbackParameter, "panelNoFeedbackParameter");
            this.panelNoFeedbackParameter.Name = "panelNoFeedbackParameter";
            // 
            // pictureBoxNoFeedbackParameter
            // 
            resources.ApplyResources(this.pictureBoxNoFeedbackParameter, "pictureBoxNoFeedbackParameter");
            this.pictureBoxNoFeedbackParameter.Name = "pictureBoxNoFeedbackParameter";
            this.pictureBoxNoFeedbackParameter.TabStop = false;
            // 
            // labelNoFeedbackParameter
            // 
            this.labelNoFeedbackParameter.AutoEllipsis = true;
            resources.ApplyResources(this.labelNoFeedbackParameter, "labelNoFeedbackParameter");
            this.labelNoFeedbackParameter.Name = "labelNoFeedbackParameter";
            // 
            // tpPlantParameters
            // 
            this.tpPlantParameters.BackColor = System.Drawing.SystemColors.Control;
            this.tpPlantParameters.Controls.Add(this.panelOperationZeroLoadParameter);
            this.tpPlantParameters.Controls.Add(this.panelNoOperationZeroLoadParameter);
            resources.ApplyResources(this.tpPlantParameters, "tpPlantParameters");
            this.tpPlantParameters.Name = "tpPlantParameters";
            // 
            // panelOperationZeroLoadParameter
            // 
            this.panelOperationZeroLoadParameter.Controls.Add(this.dgvPlantParameters);
            this.panelOperationZeroLoadParameter.Controls.Add(this.cbxUsePresetValueC11);
            this.panelOperationZeroLoadParameter.Controls.Add(this.cbxUsePresetValuesPlantParameter);
            this.panelOperationZeroLoadParameter.Controls.Add(this.lblPresetValueC11);
            resources.ApplyResources(this.panelOperationZeroLoadParameter, "panelOperationZeroLoadParameter");
            this.panelOperationZeroLoadParameter.Name = "panelOperationZeroLoadParameter";
            // 
            // dgvPlantParameters
            // 
            this.dgvPlantParameters.AllowUserToAddRows = false;
            this.dgvPlantParameters.AllowUserToDeleteRows = false;
            this.dgvPlantParameters.AllowUserToResizeRows = false;
            this.dgvPlantParameters.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dgvPlantParameters.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgvPlantParameters.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            this.dgvPlantParameters.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvPlantParameters.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn2,
            this.dataGridViewTextBoxColumn3,
            this.dataGridViewTextBoxColumn4,
            this.dataGridViewTextBoxColumn5});
            this.dgvPlantParameters.GridColor = System.Drawing.SystemColors.ControlLight;
            resources.ApplyResources(this.dgvPlantParameters, "dgvPlantParameters");
            this.dgvPlantParameters.MultiSelect = false;
            this.dgvPlantParameters.Name = "dgvPlantParameters";
            this.dgvPlantParameters.ReadOnly = true;
            this.dgvPlantParameters.RowHeadersVisible = false;
            this.dgvPlantParameters.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // dataGridViewTextBoxColumn1
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn2
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn3.FillWeight = 70F;
            resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn4.FillWeight = 30F;
            resources.ApplyResources(this.dataGridViewTextBoxColumn4, "dataGridViewTextBoxColumn4");
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn5
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn5, "dataGridViewTextBoxColumn5");
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.ReadOnly = true;
            // 
            // cbxUsePresetValueC11
            // 
            resources.ApplyResources(this.cbxUsePresetValueC11, "cbxUsePresetValueC11");
            this.cbxUsePresetValueC11.Name = "cbxUsePresetValueC11";
            this.cbxUsePresetValueC11.UseVisualStyleBackColor = true;
            this.cbxUsePresetValueC11.CheckedChanged += new System.EventHandler(this.cbxUseC11_CheckedChanged);
            // 
            // cbxUsePresetValuesPlantParameter
            // 
            resources.ApplyResources(this.cbxUsePresetValuesPlantParameter, "cbxUsePresetValuesPlantParameter");
            this.cbxUsePresetValuesPlantParameter.Name = "cbxUsePresetValuesPlantParameter";
            this.cbxUsePresetValuesPlantParameter.UseVisualStyleBackColor = true;
            this.cbxUsePresetValuesPlantParameter.CheckedChanged += new System.EventHandler(this.cbxUsePlantParameters_CheckedChanged);
            // 
            // lblPresetValueC11
            // 
            this.lblPresetValueC11.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.lblPresetValueC11, "lblPresetValueC11");
            this.lblPresetValueC11.Name = "lblPresetValueC11";
            // 
            // panelNoOperationZeroLoadParameter
            // 
            this.panelNoOperationZeroLoadParameter.Controls.Add(this.pictureBoxNoOperationZeroLoadParameter);
            this.panelNoOperationZeroLoadParameter.Controls.Add(this.labelNoOperationZeroLoadParameter);
            resources.ApplyResources(this.panelNoOperationZeroLoadParameter, "panelNoOperationZeroLoadParameter");
            this.panelNoOperationZeroLoadParameter.Name = "panelNoOperationZeroLoadParameter";
            // 
            // pictureBoxNoOperationZeroLoadParameter
            // 
            resources.ApplyResources(this.pictureBoxNoOperationZeroLoadParameter, "pictureBoxNoOperationZeroLoadParameter");
            this.pictureBoxNoOperationZeroLoadParameter.Name = "pictureBoxNoOperationZeroLoadParameter";
            this.pictureBoxNoOperationZeroLoadParameter.TabStop = false;
            // 
            // labelNoOperationZeroLoadParameter
            // 
            this.labelNoOperationZeroLoadParameter.AutoEllipsis = true;
            resources.ApplyResources(this.labelNoOperationZeroLoadParameter, "labelNoOperationZeroLoadParameter");
            this.labelNoOperationZeroLoadParameter.Name = "labelNoOperationZeroLoadParameter";
            // 
            // lblPresetValues
            // 
            this.lblPresetValues.BackColor = System.Drawing.SystemColors.ControlLight;
            this.lblPresetValues.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.lblPresetValues, "lblPresetValues");
            this.lblPresetValues.Name = "lblPresetValues";
            // 
            // btnPresetValuesCancel
            // 
            resources.ApplyResources(this.btnPresetValuesCancel, "btnPresetValuesCancel");
            this.btnPresetValuesCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnPresetValuesCancel.Name = "btnPresetValuesCancel";
            this.btnPresetValuesCancel.UseVisualStyleBackColor = true;
            // 
            // btnPresetValuesNext
            // 
            resources.ApplyResources(this.btnPresetValuesNext, "btnPresetValuesNext");
            this.btnPresetValuesNext.Name = "btnPresetValuesNext";
            this.btnPresetValuesNext.UseVisualStyleBackColor = true;
            this.btnPresetValuesNext.Click += new System.EventHandler(this.btnPresetValuesNext_Click);
            // 
            // panelBackgroundPresetValues
            // 
            this.panelBackgroundPresetValues.BackColor = System.Drawing.SystemColors.ControlLight;
            this.panelBackgroundPresetValues.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panelBackgroundPresetValues, "panelBackgroundPresetValues");
            this.panelBackgroundPresetValues.Name = "panelBackgroundPresetValues";
            // 
            // bgwFinish
            // 
            this.bgwFinish.WorkerReportsProgress = true;
            this.bgwFinish.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgwFinish_DoWork);
            this.bgwFinish.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.BackgroundWorkerProgressChanged);
            this.bgwFinish.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgwFinish_RunWorkerCompleted);
            // 
            // panelStepMotorFeedbackSystem
            // 
            this.panelStepMotorFeedbackSystem.Controls.Add(this.panelFilterCriteriaEncoder);
            this.panelStepMotorFeedbackSystem.Controls.Add(this.cbUseMotorFeedbackForPositionControl);
            this.panelStepMotorFeedbackSystem.Controls.Add(this.radioButtonEncoder);
            this.panelStepMotorFeedbackSystem.Controls.Add(this.radioButtonResolver);
            this.panelStepMotorFeedbackSystem.Controls.Add(this.radioButtonNoFeedback);
            this.panelStepMotorFeedbackSystem.Controls.Add(this.labelSelection);
            this.panelStepMotorFeedbackSystem.Controls.Add(this.panelEncoderIndexIsEmpty);
            this.panelStepMotorFeedbackSystem.Controls.Add(this.comboBoxEncoderTerminal);
            this.panelStepMotorFeedbackSystem.Controls.Add(this.lvEncoderDetails);
            this.panelStepMotorFeedbackSystem.Controls.Add(this.dgvEncoder);
            this.panelStepMotorFeedbackSystem.Controls.Add(this.lblEncoderDescription);
            this.panelStepMotorFeedbackSystem.Controls.Add(this.btnMotorFeedbackSystemCancel);
            this.panelStepMotorFeedbackSystem.Controls.Add(this.btnMotorFeedbackSystemNext);
            resources.ApplyResources(this.panelStepMotorFeedbackSystem, "panelStepMotorFeedbackSystem");
            this.panelStepMotorFeedbackSystem.Name = "panelStepMotorFeedbackSystem";
            // 
            // panelFilterCriteriaEncoder
            // 
            this.panelFilterCriteriaEncoder.Controls.Add(this.lblType);
            this.panelFilterCriteriaEncoder.Controls.Add(this.tbIncrementsPerRevolution);
            this.panelFilterCriteriaEncoder.Controls.Add(this.lblIncrementsPerRevolution);
            this.panelFilterCriteriaEncoder.Controls.Add(this.tbType);
            this.panelFilterCriteriaEncoder.Controls.Add(this.lblEncoderFilterCriteria);
            this.panelFilterCriteriaEncoder.Controls.Add(this.lblEncoderInterface);
            this.panelFilterCriteriaEncoder.Controls.Add(this.lblOnlyAbsoluteEncoders);
            this.panelFilterCriteriaEncoder.Controls.Add(this.comboBoxEncoderInterface);
            this.panelFilterCriteriaEncoder.Controls.Add(this.checkBoxOnlyAbsoluteEncoders);
            resources.ApplyResources(this.panelFilterCriteriaEncoder, "panelFilterCriteriaEncoder");
            this.panelFilterCriteriaEncoder.Name = "panelFilterCriteriaEncoder";
            // 
            // lblType
            // 
            resources.ApplyResources(this.lblType, "lblType");
            this.lblType.Name = "lblType";
            // 
            // tbIncrementsPerRevolution
            // 
            resources.ApplyResources(this.tbIncrementsPerRevolution, "tbIncrementsPerRevolution");
            this.tbIncrementsPerRevolution.Name = "tbIncrementsPerRevolution";
            this.tbIncrementsPerRevolution.TextChanged += new System.EventHandler(this.tbIncrementsPerRevolution_TextChanged);
            // 
            // lblIncrementsPerRevolution
            // 
            resources.ApplyResources(this.lblIncrementsPerRevolution, "lblIncrementsPerRevolution");
            this.lblIncrementsPerRevolution.Name = "lblIncrementsPerRevolution";
            // 
            // tbType
            // 
            resources.ApplyResources(this.tbType, "tbType");
            this.tbType.Name = "tbType";
            this.tbType.TextChanged += new System.EventHandler(this.tbType_TextChanged);
            // 
            // lblEncoderFilterCriteria
            // 
            resources.ApplyResources(this.lblEncoderFilterCriteria, "lblEncoderFilterCriteria");
            this.lblEncoderFilterCriteria.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblEncoderFilterCriteria.Name = "lblEncoderFilterCriteria";
            // 
            // lblEncoderInterface
            // 
            resources.ApplyResources(this.lblEncoderInterface, "lblEncoderInterface");
            this.lblEncoderInterface.Name = "lblEncoderInterface";
            // 
            // lblOnlyAbsoluteEncoders
            // 
            resources.ApplyResources(this.lblOnlyAbsoluteEncoders, "lblOnlyAbsoluteEncoders");
            this.lblOnlyAbsoluteEncoders.Name = "lblOnlyAbsoluteEncoders";
            // 
            // comboBoxEncoderInterface
            // 
            this.comboBoxEncoderInterface.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxEncoderInterface.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxEncoderInterface, "comboBoxEncoderInterface");
            this.comboBoxEncoderInterface.Name = "comboBoxEncoderInterface";
            this.comboBoxEncoderInterface.SelectedIndexChanged += new System.EventHandler(this.comboBoxEncoderInterface_SelectedIndexChanged);
            // 
            // checkBoxOnlyAbsoluteEncoders
            // 
            resources.ApplyResources(this.checkBoxOnlyAbsoluteEncoders, "checkBoxOnlyAbsoluteEncoders");
            this.checkBoxOnlyAbsoluteEncoders.Name = "checkBoxOnlyAbsoluteEncoders";
            this.checkBoxOnlyAbsoluteEncoders.UseVisualStyleBackColor = true;
            this.checkBoxOnlyAbsoluteEncoders.CheckedChanged += new System.EventHandler(this.checkBoxOnlyAbsoluteEncoders_CheckedChanged);
            // 
            // cbUseMotorFeedbackForPositionControl
            // 
            resources.ApplyResources(this.cbUseMotorFeedbackForPositionControl, "cbUseMotorFeedbackForPositionControl");
            this.cbUseMotorFeedbackForPositionControl.Name = "cbUseMotorFeedbackForPositionControl";
            this.cbUseMotorFeedbackForPositionControl.UseVisualStyleBackColor = true;
            // 
            // radioButtonEncoder
            // 
            resources.ApplyResources(this.radioButtonEncoder, "radioButtonEncoder");
            this.radioButtonEncoder.Name = "radioButtonEncoder";
            this.radioButtonEncoder.TabStop = true;
            this.radioButtonEncoder.UseVisualStyleBackColor = true;
            this.radioButtonEncoder.CheckedChanged += new System.EventHandler(this.rbSelection_CheckedChanged);
            // 
            // radioButtonResolver
            // 
            resources.ApplyResources(this.radioButtonResolver, "radioButtonResolver");
            this.radioButtonResolver.Name = "radioButtonResolver";
            this.radioButtonResolver.TabStop = true;
            this.radioButtonResolver.UseVisualStyleBackColor = true;
            this.radioButtonResolver.CheckedChanged += new System.EventHandler(this.rbSelection_CheckedChanged);
            // 
            // radioButtonNoFeedback
            // 
            resources.ApplyResources(this.radioButtonNoFeedback, "radioButtonNoFeedback");
            this.radioButtonNoFeedback.Name = "radioButtonNoFeedback";
            this.radioButtonNoFeedback.TabStop = true;
            this.radioButtonNoFeedback.UseVisualStyleBackColor = true;
            this.radioButtonNoFeedback.CheckedChanged += new System.EventHandler(this.rbSelection_CheckedChanged);
            // 
            // labelSelection
            // 
            resources.ApplyResources(this.labelSelection, "labelSelection");
            this.labelSelection.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelSelection.Name = "labelSelection";
            // 
            // panelEncoderIndexIsEmpty
            // 
            resources.ApplyResources(this.panelEncoderIndexIsEmpty, "panelEncoderIndexIsEmpty");
            this.panelEncoderIndexIsEmpty.BackColor = System.Drawing.SystemColors.Control;
            this.panelEncoderIndexIsEmpty.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelEncoderIndexIsEmpty.Controls.Add(this.lblEncoderIndexIsEmptyInfo);
            this.panelEncoderIndexIsEmpty.Controls.Add(this.pbxEncoderIndexIsEmptyInfo);
            this.panelEncoderIndexIsEmpty.Controls.Add(this.rtbxEncoderIndexIsEmptyInfo);
            this.panelEncoderIndexIsEmpty.Name = "panelEncoderIndexIsEmpty";
            // 
            // lblEncoderIndexIsEmptyInfo
            // 
            resources.ApplyResources(this.lblEncoderIndexIsEmptyInfo, "lblEncoderIndexIsEmptyInfo");
            this.lblEncoderIndexIsEmptyInfo.Name = "lblEncoderIndexIsEmptyInfo";
            // 
            // pbxEncoderIndexIsEmptyInfo
            // 
            resources.ApplyResources(this.pbxEncoderIndexIsEmptyInfo, "pbxEncoderIndexIsEmptyInfo");
            this.pbxEncoderIndexIsEmptyInfo.Name = "pbxEncoderIndexIsEmptyInfo";
            this.pbxEncoderIndexIsEmptyInfo.TabStop = false;
            // 
            // rtbxEncoderIndexIsEmptyInfo
            // 
            this.rtbxEncoderIndexIsEmptyInfo.BackColor = System.Drawing.SystemColors.Control;
            this.rtbxEncoderIndexIsEmptyInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.rtbxEncoderIndexIsEmptyInfo, "rtbxEncoderIndexIsEmptyInfo");
            this.rtbxEncoderIndexIsEmptyInfo.Name = "rtbxEncoderIndexIsEmptyInfo";
            // 
            // comboBoxEncoderTerminal
            // 
            this.comboBoxEncoderTerminal.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxEncoderTerminal.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxEncoderTerminal, "comboBoxEncoderTerminal");
            this.comboBoxEncoderTerminal.Name = "comboBoxEncoderTerminal";
            this.comboBoxEncoderTerminal.SelectedIndexChanged += new System.EventHandler(this.comboBoxEncoderTerminal_SelectedIndexChanged);
            // 
            // lvEncoderDetails
            // 
            this.lvEncoderDetails.BackColor = System.Drawing.SystemColors.Control;
            this.lvEncoderDetails.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.lvEncoderDetails.GridLines = true;
            this.lvEncoderDetails.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvEncoderDetails.HideSelection = false;
            resources.ApplyResources(this.lvEncoderDetails, "lvEncoderDetails");
            this.lvEncoderDetails.MultiSelect = false;
            this.lvEncoderDetails.Name = "lvEncoderDetails";
            this.lvEncoderDetails.TabStop = false;
            this.lvEncoderDetails.UseCompatibleStateImageBehavior = false;
            this.lvEncoderDetails.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // dgvEncoder
            // 
            this.dgvEncoder.AllowUserToAddRows = false;
            this.dgvEncoder.AllowUserToDeleteRows = false;
            this.dgvEncoder.AllowUserToResizeRows = false;
            this.dgvEncoder.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvEncoder.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dgvEncoder.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgvEncoder.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            this.dgvEncoder.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvEncoder.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dgvColumnType,
            this.dgvColumnInterface,
            this.dgvColumnIncrementsPerRevolution,
            this.dgvColumnAbsoluteRevolutions});
            this.dgvEncoder.GridColor = System.Drawing.SystemColors.ControlLight;
            resources.ApplyResources(this.dgvEncoder, "dgvEncoder");
            this.dgvEncoder.MultiSelect = false;
            this.dgvEncoder.Name = "dgvEncoder";
            this.dgvEncoder.ReadOnly = true;
            this.dgvEncoder.RowHeadersVisible = false;
            this.dgvEncoder.RowTemplate.ReadOnly = true;
            this.dgvEncoder.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvEncoder.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvEncoder.SelectionChanged += new System.EventHandler(this.dgvEncoder_SelectionChanged);
            // 
            // dgvColumnType
            // 
            this.dgvColumnType.FillWeight = 155F;
            resources.ApplyResources(this.dgvColumnType, "dgvColumnType");
            this.dgvColumnType.Name = "dgvColumnType";
            this.dgvColumnType.ReadOnly = true;
            this.dgvColumnType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dgvColumnInterface
            // 
            this.dgvColumnInterface.FillWeight = 90F;
            resources.ApplyResources(this.dgvColumnInterface, "dgvColumnInterface");
            this.dgvColumnInterface.Name = "dgvColumnInterface";
            this.dgvColumnInterface.ReadOnly = true;
            this.dgvColumnInterface.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dgvColumnIncrementsPerRevolution
            // 
            this.dgvColumnIncrementsPerRevolution.FillWeight = 90F;
            resources.ApplyResources(this.dgvColumnIncrementsPerRevolution, "dgvColumnIncrementsPerRevolution");
            this.dgvColumnIncrementsPerRevolution.Name = "dgvColumnIncrementsPerRevolution";
            this.dgvColumnIncrementsPerRevolution.ReadOnly = true;
            this.dgvColumnIncrementsPerRevolution.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dgvColumnAbsoluteRevolutions
            // 
            this.dgvColumnAbsoluteRevolutions.FillWeight = 90F;
            resources.ApplyResources(this.dgvColumnAbsoluteRevolutions, "dgvColumnAbsoluteRevolutions");
            this.dgvColumnAbsoluteRevolutions.Name = "dgvColumnAbsoluteRevolutions";
            this.dgvColumnAbsoluteRevolutions.ReadOnly = true;
            this.dgvColumnAbsoluteRevolutions.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // lblEncoderDescription
            // 
            resources.ApplyResources(this.lblEncoderDescription, "lblEncoderDescription");
            this.lblEncoderDescription.Name = "lblEncoderDescription";
            // 
            // btnMotorFeedbackSystemCancel
            // 
            resources.ApplyResources(this.btnMotorFeedbackSystemCancel, "btnMotorFeedbackSystemCancel");
            this.btnMotorFeedbackSystemCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnMotorFeedbackSystemCancel.Name = "btnMotorFeedbackSystemCancel";
            this.btnMotorFeedbackSystemCancel.UseVisualStyleBackColor = true;
            // 
            // btnMotorFeedbackSystemNext
            // 
            resources.ApplyResources(this.btnMotorFeedbackSystemNext, "btnMotorFeedbackSystemNext");
            this.btnMotorFeedbackSystemNext.Name = "btnMotorFeedbackSystemNext";
            this.btnMotorFeedbackSystemNext.UseVisualStyleBackColor = true;
            this.btnMotorFeedbackSystemNext.Click += new System.EventHandler(this.btnMotorFeedbackSystemNext_Click);
            // 
            // bgwLoadEncoderIndex
            // 
            this.bgwLoadEncoderIndex.WorkerReportsProgress = true;
            this.bgwLoadEncoderIndex.WorkerSupportsCancellation = true;
            this.bgwLoadEncoderIndex.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgwLoadEncoderIndex_DoWork);
            this.bgwLoadEncoderIndex.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgwLoadEncoderIndex_RunWorkerCompleted);
            // 
            // panelStepThermalSensor
            // 
            this.panelStepThermalSensor.Controls.Add(this.panelUnsupportedSensor);
            this.panelStepThermalSensor.Controls.Add(this.panelUnknownThermalSensor);
            this.panelStepThermalSensor.Controls.Add(this.panelMotorWithPt1000NoSpecificCharacteristicAvailable);
            this.panelStepThermalSensor.Controls.Add(this.panelHeadUnknownThermalSensor);
            this.panelStepThermalSensor.Controls.Add(this.btnThermalSensorCancel);
            this.panelStepThermalSensor.Controls.Add(this.btnThermalSensorNext);
            this.panelStepThermalSensor.Controls.Add(this.panelLanrovelMotorWithPt1000And2Ptc);
            this.panelStepThermalSensor.Controls.Add(this.panelLanrovelMotorWithPt1000);
            this.panelStepThermalSensor.Controls.Add(this.panelHead);
            resources.ApplyResources(this.panelStepThermalSensor, "panelStepThermalSensor");
            this.panelStepThermalSensor.Name = "panelStepThermalSensor";
            // 
            // panelUnsupportedSensor
            // 
            this.panelUnsupportedSensor.Controls.Add(this.pbxUnsupportedSensor);
            this.panelUnsupportedSensor.Controls.Add(this.cbxUnsupportedSensor);
            this.panelUnsupportedSensor.Controls.Add(this.lblUnsupportedSensor_1);
            this.panelUnsupportedSensor.Controls.Add(this.lblUnsupportedSensor_2);
            resources.ApplyResources(this.panelUnsupportedSensor, "panelUnsupportedSensor");
            this.panelUnsupportedSensor.Name = "panelUnsupportedSensor";
            // 
            // pbxUnsupportedSensor
            // 
            resources.ApplyResources(this.pbxUnsupportedSensor, "pbxUnsupportedSensor");
            this.pbxUnsupportedSensor.Name = "pbxUnsupportedSensor";
            this.pbxUnsupportedSensor.TabStop = false;
            // 
            // cbxUnsupportedSensor
            // 
            resources.ApplyResources(this.cbxUnsupportedSensor, "cbxUnsupportedSensor");
            this.cbxUnsupportedSensor.Name = "cbxUnsupportedSensor";
            this.cbxUnsupportedSensor.UseVisualStyleBackColor = true;
            this.cbxUnsupportedSensor.CheckedChanged += new System.EventHandler(this.cbxUnsupportedSensor_CheckedChanged);
            // 
            // lblUnsupportedSensor_1
            // 
            resources.ApplyResources(this.lblUnsupportedSensor_1, "lblUnsupportedSensor_1");
            this.lblUnsupportedSensor_1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblUnsupportedSensor_1.Name = "lblUnsupportedSensor_1";
            // 
            // lblUnsupportedSensor_2
            // 
            resources.ApplyResources(this.lblUnsupportedSensor_2, "lblUnsupportedSensor_2");
            this.lblUnsupportedSensor_2.Name = "lblUnsupportedSensor_2";
            // 
            // panelUnknownThermalSensor
            // 
            this.panelUnknownThermalSensor.Controls.Add(this.pbxUnknownSensor);
            this.panelUnknownThermalSensor.Controls.Add(this.cbxConfirmWithoutSensorParameterizationForUnknownSensor);
            this.panelUnknownThermalSensor.Controls.Add(this.lblUnknownSensor_1);
            this.panelUnknownThermalSensor.Controls.Add(this.lblUnknownSensor_2);
            resources.ApplyResources(this.panelUnknownThermalSensor, "panelUnknownThermalSensor");
            this.panelUnknownThermalSensor.Name = "panelUnknownThermalSensor";
            // 
            // pbxUnknownSensor
            // 
            resources.ApplyResources(this.pbxUnknownSensor, "pbxUnknownSensor");
            this.pbxUnknownSensor.Name = "pbxUnknownSensor";
            this.pbxUnknownSensor.TabStop = false;
            // 
            // cbxConfirmWithoutSensorParameterizationForUnknownSensor
            // 
            resources.ApplyResources(this.cbxConfirmWithoutSensorParameterizationForUnknownSensor, "cbxConfirmWithoutSensorParameterizationForUnknownSensor");
            this.cbxConfirmWithoutSensorParameterizationForUnknownSensor.Name = "cbxConfirmWithoutSensorParameterizationForUnknownSensor";
            this.cbxConfirmWithoutSensorParameterizationForUnknownSensor.UseVisualStyleBackColor = true;
            this.cbxConfirmWithoutSensorParameterizationForUnknownSensor.CheckedChanged += new System.EventHandler(this.cbxConfirmWithoutSensorParameterizationForUnknownSensor_CheckedChanged);
            // 
            // lblUnknownSensor_1
            // 
            resources.ApplyResources(this.lblUnknownSensor_1, "lblUnknownSensor_1");
            this.lblUnknownSensor_1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblUnknownSensor_1.Name = "lblUnknownSensor_1";
            // 
            // lblUnknownSensor_2
            // 
            resources.ApplyResources(this.lblUnknownSensor_2, "lblUnknownSensor_2");
            this.lblUnknownSensor_2.Name = "lblUnknownSensor_2";
            // 
            // panelMotorWithPt1000NoSpecificCharacteristicAvailable
            // 
            this.panelMotorWithPt1000NoSpecificCharacteristicAvailable.Controls.Add(this.pbxPt1000NoSpecific);
            this.panelMotorWithPt1000NoSpecificCharacteristicAvailable.Controls.Add(this.cbxConfirmWithoutSensorParameterization);
            this.panelMotorWithPt1000NoSpecificCharacteristicAvailable.Controls.Add(this.lblPt1000NoSpecific_1);
            this.panelMotorWithPt1000NoSpecificCharacteristicAvailable.Controls.Add(this.lblPt1000NoSpecific_2);
            resources.ApplyResources(this.panelMotorWithPt1000NoSpecificCharacteristicAvailable, "panelMotorWithPt1000NoSpecificCharacteristicAvailable");
            this.panelMotorWithPt1000NoSpecificCharacteristicAvailable.Name = "panelMotorWithPt1000NoSpecificCharacteristicAvailable";
            // 
            // pbxPt1000NoSpecific
            // 
            resources.ApplyResources(this.pbxPt1000NoSpecific, "pbxPt1000NoSpecific");
            this.pbxPt1000NoSpecific.Name = "pbxPt1000NoSpecific";
            this.pbxPt1000NoSpecific.TabStop = false;
            // 
            // cbxConfirmWithoutSensorParameterization
            // 
            resources.ApplyResources(this.cbxConfirmWithoutSensorParameterization, "cbxConfirmWithoutSensorParameterization");
            this.cbxConfirmWithoutSensorParameterization.Name = "cbxConfirmWithoutSensorParameterization";
            this.cbxConfirmWithoutSensorParameterization.UseVisualStyleBackColor = true;
            this.cbxConfirmWithoutSensorParameterization.CheckedChanged += new System.EventHandler(this.cbxConfirmWithoutSensorParameterization_CheckedChanged);
            // 
            // lblPt1000NoSpecific_1
            // 
            resources.ApplyResources(this.lblPt1000NoSpecific_1, "lblPt1000NoSpecific_1");
            this.lblPt1000NoSpecific_1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblPt1000NoSpecific_1.Name = "lblPt1000NoSpecific_1";
            // 
            // lblPt1000NoSpecific_2
            // 
            resources.ApplyResources(this.lblPt1000NoSpecific_2, "lblPt1000NoSpecific_2");
            this.lblPt1000NoSpecific_2.Name = "lblPt1000NoSpecific_2";
            // 
            // panelHeadUnknownThermalSensor
            // 
            this.panelHeadUnknownThermalSensor.BackColor = System.Drawing.Color.Gainsboro;
            this.panelHeadUnknownThermalSensor.Controls.Add(this.lblMotorContext_2);
            this.panelHeadUnknownThermalSensor.Controls.Add(this.lblThermalSensorValue_2);
            this.panelHeadUnknownThermalSensor.Controls.Add(this.lblHeadUnknownSensor_1);
            resources.ApplyResources(this.panelHeadUnknownThermalSensor, "panelHeadUnknownThermalSensor");
            this.panelHeadUnknownThermalSensor.Name = "panelHeadUnknownThermalSensor";
            // 
            // lblMotorContext_2
            // 
            resources.ApplyResources(this.lblMotorContext_2, "lblMotorContext_2");
            this.lblMotorContext_2.Name = "lblMotorContext_2";
            // 
            // lblThermalSensorValue_2
            // 
            resources.ApplyResources(this.lblThermalSensorValue_2, "lblThermalSensorValue_2");
            this.lblThermalSensorValue_2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblThermalSensorValue_2.Name = "lblThermalSensorValue_2";
            // 
            // lblHeadUnknownSensor_1
            // 
            resources.ApplyResources(this.lblHeadUnknownSensor_1, "lblHeadUnknownSensor_1");
            this.lblHeadUnknownSensor_1.Name = "lblHeadUnknownSensor_1";
            // 
            // btnThermalSensorCancel
            // 
            resources.ApplyResources(this.btnThermalSensorCancel, "btnThermalSensorCancel");
            this.btnThermalSensorCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnThermalSensorCancel.Name = "btnThermalSensorCancel";
            this.btnThermalSensorCancel.UseVisualStyleBackColor = true;
            // 
            // btnThermalSensorNext
            // 
            resources.ApplyResources(this.btnThermalSensorNext, "btnThermalSensorNext");
            this.btnThermalSensorNext.Name = "btnThermalSensorNext";
            this.btnThermalSensorNext.UseVisualStyleBackColor = true;
            this.btnThermalSensorNext.Click += new System.EventHandler(this.btnThermalSensorNext_Click);
            // 
            // panelLanrovelMotorWithPt1000And2Ptc
            // 
            this.panelLanrovelMotorWithPt1000And2Ptc.Controls.Add(this.rbtnPt1000And2xPtc_2);
            this.panelLanrovelMotorWithPt1000And2Ptc.Controls.Add(this.rbtnPt1000And2xPtc_1);
            this.panelLanrovelMotorWithPt1000And2Ptc.Controls.Add(this.lblPt1000And2xPtc_2);
            this.panelLanrovelMotorWithPt1000And2Ptc.Controls.Add(this.lblPt1000And2PtcInterpolationPoint2);
            this.panelLanrovelMotorWithPt1000And2Ptc.Controls.Add(this.lblPt1000And2xPtc_1);
            this.panelLanrovelMotorWithPt1000And2Ptc.Controls.Add(this.lblPt1000And2PtcInterpolationPoint1);
            resources.ApplyResources(this.panelLanrovelMotorWithPt1000And2Ptc, "panelLanrovelMotorWithPt1000And2Ptc");
            this.panelLanrovelMotorWithPt1000And2Ptc.Name = "panelLanrovelMotorWithPt1000And2Ptc";
            // 
            // rbtnPt1000And2xPtc_2
            // 
            resources.ApplyResources(this.rbtnPt1000And2xPtc_2, "rbtnPt1000And2xPtc_2");
            this.rbtnPt1000And2xPtc_2.Name = "rbtnPt1000And2xPtc_2";
            this.rbtnPt1000And2xPtc_2.UseVisualStyleBackColor = true;
            // 
            // rbtnPt1000And2xPtc_1
            // 
            resources.ApplyResources(this.rbtnPt1000And2xPtc_1, "rbtnPt1000And2xPtc_1");
            this.rbtnPt1000And2xPtc_1.Checked = true;
            this.rbtnPt1000And2xPtc_1.Name = "rbtnPt1000And2xPtc_1";
            this.rbtnPt1000And2xPtc_1.TabStop = true;
            this.rbtnPt1000And2xPtc_1.UseVisualStyleBackColor = true;
            // 
            // lblPt1000And2xPtc_2
            // 
            resources.ApplyResources(this.lblPt1000And2xPtc_2, "lblPt1000And2xPtc_2");
            this.lblPt1000And2xPtc_2.Name = "lblPt1000And2xPtc_2";
            // 
            // lblPt1000And2PtcInterpolationPoint2
            // 
            resources.ApplyResources(this.lblPt1000And2PtcInterpolationPoint2, "lblPt1000And2PtcInterpolationPoint2");
            this.lblPt1000And2PtcInterpolationPoint2.Name = "lblPt1000And2PtcInterpolationPoint2";
            // 
            // lblPt1000And2xPtc_1
            // 
            resources.ApplyResources(this.lblPt1000And2xPtc_1, "lblPt1000And2xPtc_1");
            this.lblPt1000And2xPtc_1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblPt1000And2xPtc_1.Name = "lblPt1000And2xPtc_1";
            // 
            // lblPt1000And2PtcInterpolationPoint1
            // 
            resources.ApplyResources(this.lblPt1000And2PtcInterpolationPoint1, "lblPt1000And2PtcInterpolationPoint1");
            this.lblPt1000And2PtcInterpolationPoint1.Name = "lblPt1000And2PtcInterpolationPoint1";
            // 
            // panelLanrovelMotorWithPt1000
            // 
            this.panelLanrovelMotorWithPt1000.Controls.Add(this.lblPt1000_2);
            this.panelLanrovelMotorWithPt1000.Controls.Add(this.lblPt1000InterpolationPoint2);
            this.panelLanrovelMotorWithPt1000.Controls.Add(this.lblPt1000InterpolationPoint1);
            this.panelLanrovelMotorWithPt1000.Controls.Add(this.lblPt1000_1);
            resources.ApplyResources(this.panelLanrovelMotorWithPt1000, "panelLanrovelMotorWithPt1000");
            this.panelLanrovelMotorWithPt1000.Name = "panelLanrovelMotorWithPt1000";
            // 
            // lblPt1000_2
            // 
            resources.ApplyResources(this.lblPt1000_2, "lblPt1000_2");
            this.lblPt1000_2.Name = "lblPt1000_2";
            // 
            // lblPt1000InterpolationPoint2
            // 
            resources.ApplyResources(this.lblPt1000InterpolationPoint2, "lblPt1000InterpolationPoint2");
            this.lblPt1000InterpolationPoint2.Name = "lblPt1000InterpolationPoint2";
            // 
            // lblPt1000InterpolationPoint1
            // 
            resources.ApplyResources(this.lblPt1000InterpolationPoint1, "lblPt1000InterpolationPoint1");
            this.lblPt1000InterpolationPoint1.Name = "lblPt1000InterpolationPoint1";
            // 
            // lblPt1000_1
            // 
            resources.ApplyResources(this.lblPt1000_1, "lblPt1000_1");
            this.lblPt1000_1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblPt1000_1.Name = "lblPt1000_1";
            // 
            // panelHead
            // 
            this.panelHead.BackColor = System.Drawing.Color.Gainsboro;
            this.panelHead.Controls.Add(this.lblMotorContext);
            this.panelHead.Controls.Add(this.lblThermalSensorValue);
            this.panelHead.Controls.Add(this.lblInverterNameAndVersion);
            this.panelHead.Controls.Add(this.lblProblemDescription);
            this.panelHead.Controls.Add(this.lblTheInverter);
            resources.ApplyResources(this.panelHead, "panelHead");
            this.panelHead.Name = "panelHead";
            // 
            // lblMotorContext
            // 
            resources.ApplyResources(this.lblMotorContext, "lblMotorContext");
            this.lblMotorContext.Name = "lblMotorContext";
            // 
            // lblThermalSensorValue
            // 
            resources.ApplyResources(this.lblThermalSensorValue, "lblThermalSensorValue");
            this.lblThermalSensorValue.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblThermalSensorValue.Name = "lblThermalSensorValue";
            // 
            // lblInverterNameAndVersion
            // 
            resources.ApplyResources(this.lblInverterNameAndVersion, "lblInverterNameAndVersion");
            this.lblInverterNameAndVersion.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblInverterNameAndVersion.Name = "lblInverterNameAndVersion";
            // 
            // lblProblemDescription
            // 
            resources.ApplyResources(this.lblProblemDescription, "lblProblemDescription");
            this.lblProblemDescription.Name = "lblProblemDescription";
            // 
            // lblTheInverter
            // 
            resources.ApplyResources(this.lblTheInverter, "lblTheInverter");
            this.lblTheInverter.Name = "lblTheInverter";
            // 
            // labelThermalSensor
            // 
            resources.ApplyResources(this.labelThermalSensor, "labelThermalSensor");
            this.labelThermalSensor.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelThermalSensor.Name = "labelThermalSensor";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.panelStepSelectMotor);
            this.Controls.Add(this.panelStepPresetValues);
            this.Controls.Add(this.panelStepMotorFeedbackSystem);
            this.Controls.Add(this.panelStepThermalSensor);
            this.Controls.Add(this.panelStepFinish);
            this.Controls.Add(this.panelStepList);
            this.Controls.Add(this.statusStrip);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WizardWithPresetValuesForm";
            this.Load += new System.EventHandler(this.SelectEncoderWizardForm_Load);
            this.panelStepFinish.ResumeLayout(false);
            this.panelCompleted.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbxCompleted)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.panelStepSelectMotor.ResumeLayout(false);
            this.panelStepSelectMotor.PerformLayout();
            this.panelMonitoring.ResumeLayout(false);
            this.panelMonitoring.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarningMonitoring)).EndInit();
            this.panelThermalSensor.ResumeLayout(false);
            this.panelThermalSensor.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarningThermalSensor)).EndInit();
            this.panelMotorIndexIsEmpty.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbxMotorIndexIsEmptyInfo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvMotors)).EndInit();
            this.panelStepPresetValues.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbxPresetValues)).EndInit();
            this.tcPresetValues.ResumeLayout(false);
            this.tpMotorParameters.ResumeLayout(false);
            this.panelMotorParameter.ResumeLayout(false);
            this.panelMotorParameter.PerformLayout();
            this.panelC6Change.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbxC6Change)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvMotorParameters)).EndInit();
            this.panelNoMotorParameter.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNoMotorParameter)).EndInit();
            this.tpFeedbackParameters.ResumeLayout(false);
            this.panelFeedbackParameter.ResumeLayout(false);
            this.panelFeedbackParameter.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvFeedbackParameters)).EndInit();
            this.panelNoFeedbackParameter.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNoFeedbackParameter)).EndInit();
            this.tpPlantParameters.ResumeLayout(false);
            this.panelOperationZeroLoadParameter.ResumeLayout(false);
            this.panelOperationZeroLoadParameter.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPlantParameters)).EndInit();
            this.panelNoOperationZeroLoadParameter.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNoOperationZeroLoadParameter)).EndInit();
            this.panelStepMotorFeedbackSystem.ResumeLayout(false);
            this.panelStepMotorFeedbackSystem.PerformLayout();
            this.panelFilterCriteriaEncoder.ResumeLayout(false);
            this.panelFilterCriteriaEncoder.PerformLayout();
            this.panelEncoderIndexIsEmpty.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbxEncoderIndexIsEmptyInfo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvEncoder)).EndInit();
            this.panelStepThermalSensor.ResumeLayout(false);
            this.panelUnsupportedSensor.ResumeLayout(false);
            this.panelUnsupportedSensor.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxUnsupportedSensor)).EndInit();
            this.panelUnknownThermalSensor.ResumeLayout(false);
            this.panelUnknownThermalSensor.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxUnknownSensor)).EndInit();
            this.panelMotorWithPt1000NoSpecificCharacteristicAvailable.ResumeLayout(false);
            this.panelMotorWithPt1000NoSpecificCharacteristicAvailable.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxPt1000NoSpecific)).EndInit();
            this.panelHeadUnknownThermalSensor.ResumeLayout(false);
            this.panelHeadUnknownThermalSensor.PerformLayout();
            this.panelLanrovelMotorWithPt1000And2Ptc.ResumeLayout(false);
            this.panelLanrovelMotorWithPt1000And2Ptc.PerformLayout();
            this.panelLanrovelMotorWithPt1000.ResumeLayout(false);
            this.panelLanrovelMotorWithPt1000.PerformLayout();
            this.panelHead.ResumeLayout(false);
            this.panelHead.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
#pragma warning restore SP1009, SP1014, SP1015
}
