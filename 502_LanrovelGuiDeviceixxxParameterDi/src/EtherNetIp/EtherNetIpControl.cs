/*
 * Builds a parameter page that pairs fixed parameter controls with four collapsible panels: fault
 * reaction, fieldbus custom words, fieldbus data mapping and alarm suppression. The constructor
 * lays out the controls, but Initialize must run before the page is shown. It creates the
 * custom-words control, fills the labels, configures the mapping table and sets up alarm
 * suppression. OnShow and OnHide attach and detach the mapping table's reload events and start or
 * stop the custom-words monitor. The mapping-table selection combo switches the table between two
 * mapping parameters once initialization is complete.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.CommonDialogs;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.AlarmSuppression;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.FieldbusCustomWords;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.Toolbox;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.GuiToolbox;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.EtherNetIp
{
    public class EtherNetIpControl : ParameterDialogBase
    {
        private FieldbusCustomWordsControlEtherNetIP fieldbusCustomWordsControl;

        /// <summary>
        /// Set only at the end of Initialize. It keeps cbxSelectedPdo_SelectedIndexChanged from
        /// acting while SelectedIndex is assigned, which happens before the mapping table is
        /// initialized.
        /// </summary>
        private bool initialized;

        private IContainer components;

        private RotarySwitchControl rotarySwitchControl23A3Sub0;

        private Panel panelTop;

        private ParameterDialogLabel parameterDialogLabel1;

        private ParameterControl parCtrl23A1Sub5;

        private ParameterControl parCtrl23A0Sub0;

        private ParameterControl parCtrl23A1Sub1;

        private ParameterControl parCtrl23A2Sub3;

        private ParameterControl parCtrl23A1Sub2;

        private ParameterControl parCtrl23A2Sub2;

        private ParameterControl parCtrl23A1Sub3;

        private ParameterControl parCtrl23A2Sub1;

        private ParameterControl parCtrl23A3Sub0;

        private Panel panelForExpandablePanels;

        private ExpandablePanel expandablePanelFaultReaction;

        private ParameterControl parCtrl2859Sub4;

        private ParameterControl parCtrl2859Sub3;

        private ParameterDialogLabel parameterDialogLabel2;

        private ParameterControl parCtrl2859Sub7;

        private ParameterControl parCtrl2859Sub6;

        private ParameterControl parCtrl2859Sub1;

        private ParameterControl parCtrl2859Sub5;

        private ParameterDialogLabel parameterDialogLabel3;

        private ExpandablePanel expandablePanelFieldbusDataMapping;

        private ParameterDialogLabel parameterDialogLabelAssemblySelection;

        private ComboBox cbxSelectedPdo;

        private ExpandablePanel expandablePanelFieldbusCustomWords;

        private Panel panelContainerFieldbusCustomWords;

        private Panel panel1;

        private Label lblRunReverseCCW;

        private Label lblRunForwardCW;

        private Label lblStartReverseCCW;

        private Label lblStartForwardCW;

        private Label label1;

        private PictureBox pictureBoxWarning;

        private ParameterControl parameterControl_282B_1;

        private ParameterControl parameterControl_2631_37;

        private FieldbusMappingTableControl fieldbusMappingTableControl;

        private ExpandablePanel expandablePanelAlarmSuppression;

        private AlarmSuppressionControl AlarmSuppressionControl;

        public EtherNetIpControl()
        {
            InitializeComponent();
        }

        public override void Initialize(IDevice device, IParameterDialogDescription description, IParameterDialogContainer container)
        {
            base.Initialize(device, description, container);
            // Created here rather than in InitializeComponent. OnShow, OnHide and the expand
            // handler use it without a null check, so Initialize must come first.
            fieldbusCustomWordsControl = new FieldbusCustomWordsControlEtherNetIP();
            fieldbusCustomWordsControl.Initialize(device, base.ParameterDialogContainer);
            panelContainerFieldbusCustomWords.Controls.Add(fieldbusCustomWordsControl);
            fieldbusCustomWordsControl.Dock = DockStyle.Top;
            expandablePanelFaultReaction.IsExpanded = false;
            expandablePanelFieldbusDataMapping.IsExpanded = false;
            expandablePanelFieldbusCustomWords.IsExpanded = false;
            cbxSelectedPdo.SelectedIndex = 0;
            // The first three names get a trailing ", " and the last does not, so the four labels
            // read as one comma-separated list.
            lblStartForwardCW.Text = Defines.GetDisplayNameAfterColonOrComplete(device, new IndexId(9777, 6)) + ", ";
            lblStartReverseCCW.Text = Defines.GetDisplayNameAfterColonOrComplete(device, new IndexId(9777, 7)) + ", ";
            lblRunForwardCW.Text = Defines.GetDisplayNameAfterColonOrComplete(device, new IndexId(9777, 8)) + ", ";
            lblRunReverseCCW.Text = Defines.GetDisplayNameAfterColonOrComplete(device, new IndexId(9777, 9));
            fieldbusMappingTableControl.ShowOnlyMappedParameter = true;
            // Uses the same mapping parameter and PdoType that the "Assembly 110" branch applies.
            // This overrides the designer's null MappingParameter and its 16-bit type.
            fieldbusMappingTableControl.Initialize(device, new IndexId(9440, 0), 16, 256, bBufferInvalidationsActive: true, "", PdoType.AdjInDynUser32bit);
            // The filter is set before RefreshData, so the first load already applies
            // FilterMappableParameters.
            fieldbusMappingTableControl.SetFilter(FilterMappableParameters);
            fieldbusMappingTableControl.RefreshData();
            InitializeAlarmSuppressionPanel(device);
            // The label is shown only when parameter 9123:0 exists on the device.
            parameterDialogLabel3.Visible = Defines.ExistsParameter(device, new IndexId(9123, 0));
            initialized = true;
        }

        /// <summary>
        /// The panel is kept only if parameter 10332:1 exists and the error list has at least one
        /// entry. Otherwise it is hidden and AlarmSuppressionControl is never initialized.
        /// </summary>
        private void InitializeAlarmSuppressionPanel(IDevice device)
        {
            IParameter parameter = SystemManager.GetService<IParameterManager>().GetParameter(device, new IndexId(10332, 1));
            var errorListRetriever = new ErrorListRetriever(device);
            var errorList = errorListRetriever.GetErrorList();
            // A null error list and an empty one are both treated as having no errors.
            bool flag = errorList != null && errorList.Any();
            if (parameter != null && flag)
            {
                expandablePanelAlarmSuppression.IsExpanded = false;
                AlarmSuppressionControl.Initialize(device, errorList);
            }
            else
            {
                expandablePanelAlarmSuppression.Hide();
            }
        }

        public override void OnShow()
        {
            base.OnShow();
            if (fieldbusMappingTableControl != null)
            {
                // These subscriptions are matched by the removals in OnHide, so a show/hide cycle
                // leaves no handler attached.
                fieldbusMappingTableControl.ReloadDataStart += fieldbusMappingTableControl_ReloadDataStart;
                fieldbusMappingTableControl.ReloadDataFinished += fieldbusMappingTableControl_ReloadDataFinished;
                fieldbusMappingTableControl.OnShow();
            }
            // The custom-words monitor runs only while its panel is expanded. The same rule is
            // applied when the panel is toggled.
            if (expandablePanelFieldbusCustomWords.IsExpanded)
            {
                fieldbusCustomWordsControl.ParameterMonitorComponent.Start();
            }
            else
            {
                fieldbusCustomWordsControl.ParameterMonitorComponent.Stop();
            }
        }

        public override void OnHide()
        {
            // Stopped whatever the expanded state, so nothing is polled while the page is hidden.
            fieldbusCustomWordsControl.ParameterMonitorComponent.Stop();
            if (fieldbusMappingTableControl != null)
            {
                fieldbusMappingTableControl.ReloadDataStart -= fieldbusMappingTableControl_ReloadDataStart;
                fieldbusMappingTableControl.ReloadDataFinished -= fieldbusMappingTableControl_ReloadDataFinished;
                fieldbusMappingTableControl.OnHide();
            }
            base.OnHide();
        }

        private void fieldbusMappingTableControl_ReloadDataFinished(object sender, EventArgs eventArgs)
        {
            // Re-enables the assembly choice once the table has finished reloading.
            cbxSelectedPdo.Enabled = true;
        }

        private void fieldbusMappingTableControl_ReloadDataStart(object sender, EventArgs eventArgs)
        {
            // Disables the combo for the length of a reload, so the mapping parameter cannot
            // change in the middle of one.
            cbxSelectedPdo.Enabled = false;
        }

        private void expandablePanelFieldbusCustomWords_ExpandedChanged(object sender, EventArgs e)
        {
            if (expandablePanelFieldbusCustomWords.IsExpanded)
            {
                fieldbusCustomWordsControl.ParameterMonitorComponent.Start();
            }
            else
            {
                fieldbusCustomWordsControl.ParameterMonitorComponent.Stop();
            }
        }

        /// <summary>
        /// Matches on the item text, which comes from resource strings. Text that matches neither
        /// assembly leaves the table unchanged.
        /// </summary>
        private void cbxSelectedPdo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (initialized)
            {
                if (cbxSelectedPdo.SelectedItem.ToString() == "Assembly 110")
                {
                    // Each branch sets the mapping parameter and the PdoType together, then
                    // refreshes. Changing only one of them would pair a table with the wrong data
                    // type.
                    fieldbusMappingTableControl.MappingParameter = new IndexId(9440, 0);
                    fieldbusMappingTableControl.AppliedPdoType = PdoType.AdjInDynUser32bit;
                    fieldbusMappingTableControl.RefreshData();
                }
                else if (cbxSelectedPdo.SelectedItem.ToString() == "Assembly 111")
                {
                    fieldbusMappingTableControl.MappingParameter = new IndexId(9441, 0);
                    fieldbusMappingTableControl.AppliedPdoType = PdoType.AdjOutDynUser32bit;
                    fieldbusMappingTableControl.RefreshData();
                }
            }
        }

        /// <summary>
        /// Returns false for any id that is not an IndexId. On Motec devices it also rejects
        /// indices 9808 through 9811. For example, IndexId 9810 is rejected on a Motec device but
        /// accepted on any other device.
        /// </summary>
        private bool FilterMappableParameters(ParameterId parameterId)
        {
            if (!(parameterId is IndexId indexId))
            {
                return false;
            }
            if (Defines.IsMotec(base.Device) && (9808 == indexId.Index || 9809 == indexId.Index || 9810 == indexId.Index || 9811 == indexId.Index))
            {
                return false;
            }
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                // After disposal the field is set to null, so the null checks in OnShow and OnHide
                // then skip the table.
                if (fieldbusMappingTableControl != null)
                {
                    fieldbusMappingTableControl.Dispose();
                    fieldbusMappingTableControl = null;
                }
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Every ParameterControl shares parameterMonitorComponent.
        /// parCtrl23A3Sub0 and rotarySwitchControl23A3Sub0 both bind I23A3:0, and the three I23A2
        /// controls have AllowEdit off. Several mapping-table settings made here are replaced in
        /// Initialize.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.EtherNetIp.EtherNetIpControl));
            this.panelTop = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblRunReverseCCW = new System.Windows.Forms.Label();
            this.lblRunForwardCW = new System.Windows.Forms.Label();
            this.lblStartReverseCCW = new System.Windows.Forms.Label();
            this.lblStartForwardCW = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBoxWarning = new System.Windows.Forms.PictureBox();
            this.parameterControl_282B_1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_2631_37 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterDialogLabel3 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parCtrl23A3Sub0 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterDialogLabel1 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parCtrl23A1Sub5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parCtrl23A0Sub0 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parCtrl23A1Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parCtrl23A2Sub3 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parCtrl23A1Sub2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parCtrl23A2Sub2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parCtrl23A1Sub3 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parCtrl23A2Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.rotarySwitchControl23A3Sub0 = new Lanrovel.Gui.Deviceixxx.ParameterDialogs.Toolbox.RotarySwitchControl();
            this.panelForExpandablePanels = new System.Windows.Forms.Panel();
            this.expandablePanelFieldbusCustomWords = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
            this.panelContainerFieldbusCustomWords = new System.Windows.Forms.Panel();
            this.expandablePanelFieldbusDataMapping = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
            this.fieldbusMappingTableControl = new Lanrovel.Gui.CommonDialogs.FieldbusMappingTableControl();
            this.parameterDialogLabelAssemblySelection = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.cbxSelectedPdo = new System.Windows.Forms.ComboBox();
            this.expandablePanelAlarmSuppression = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
            this.AlarmSuppressionControl = new Lanrovel.Gui.Deviceixxx.ParameterDialogs.AlarmSuppression.AlarmSuppressionControl();
            this.expandablePanelFaultReaction = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
            this.parCtrl2859Sub4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parCtrl2859Sub3 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterDialogLabel2 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parCtrl2859Sub7 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parCtrl2859Sub6 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parCtrl2859Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parCtrl2859Sub5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panelTop.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.pictureBoxWarning).BeginInit();
            this.panelForExpandablePanels.SuspendLayout();
            this.expandablePanelFieldbusCustomWords.SuspendLayout();
            this.expandablePanelFieldbusDataMapping.SuspendLayout();
            this.expandablePanelAlarmSuppression.SuspendLayout();
            this.expandablePanelFaultReaction.SuspendLayout();
            base.SuspendLayout();
            this.panelTop.Controls.Add(this.panel1);
            this.panelTop.Controls.Add(this.label1);
            this.panelTop.Controls.Add(this.pictureBoxWarning);
            this.panelTop.Controls.Add(this.parameterControl_282B_1);
            this.panelTop.Controls.Add(this.parameterControl_2631_37);
            this.panelTop.Controls.Add(this.parameterDialogLabel3);
            this.panelTop.Controls.Add(this.parCtrl23A3Sub0);
            this.panelTop.Controls.Add(this.parameterDialogLabel1);
            this.panelTop.Controls.Add(this.parCtrl23A1Sub5);
            this.panelTop.Controls.Add(this.parCtrl23A0Sub0);
            this.panelTop.Controls.Add(this.parCtrl23A1Sub1);
            this.panelTop.Controls.Add(this.parCtrl23A2Sub3);
            this.panelTop.Controls.Add(this.parCtrl23A1Sub2);
            this.panelTop.Controls.Add(this.parCtrl23A2Sub2);
            this.panelTop.Controls.Add(this.parCtrl23A1Sub3);
            this.panelTop.Controls.Add(this.parCtrl23A2Sub1);
            this.panelTop.Controls.Add(this.rotarySwitchControl23A3Sub0);
            componentResourceManager.ApplyResources(this.panelTop, "panelTop");
            this.panelTop.Name = "panelTop";
            this.panel1.Controls.Add(this.lblRunReverseCCW);
            this.panel1.Controls.Add(this.lblRunForwardCW);
            this.panel1.Controls.Add(this.lblStartReverseCCW);
            this.panel1.Controls.Add(this.lblStartForwardCW);
            componentResourceManager.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            componentResourceManager.ApplyResources(this.lblRunReverseCCW, "lblRunReverseCCW");
            this.lblRunReverseCCW.Name = "lblRunReverseCCW";
            componentResourceManager.ApplyResources(this.lblRunForwardCW, "lblRunForwardCW");
            this.lblRunForwardCW.Name = "lblRunForwardCW";
            componentResourceManager.ApplyResources(this.lblStartReverseCCW, "lblStartReverseCCW");
            this.lblStartReverseCCW.Name = "lblStartReverseCCW";
            componentResourceManager.ApplyResources(this.lblStartForwardCW, "lblStartForwardCW");
            this.lblStartForwardCW.Name = "lblStartForwardCW";
            componentResourceManager.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.pictureBoxWarning.Image = Resource.message_warning_40x40;
            componentResourceManager.ApplyResources(this.pictureBoxWarning, "pictureBoxWarning");
            this.pictureBoxWarning.Name = "pictureBoxWarning";
            this.pictureBoxWarning.TabStop = false;
            this.parameterControl_282B_1.LanrovelLayout = 1;
            componentResourceManager.ApplyResources(this.parameterControl_282B_1, "parameterControl_282B_1");
            this.parameterControl_282B_1.Name = "parameterControl_282B_1";
            this.parameterControl_282B_1.ParameterId = "I282B:1";
            this.parameterControl_282B_1.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl_2631_37.LanrovelLayout = 1;
            componentResourceManager.ApplyResources(this.parameterControl_2631_37, "parameterControl_2631_37");
            this.parameterControl_2631_37.Name = "parameterControl_2631_37";
            this.parameterControl_2631_37.ParameterId = "I2631:37";
            this.parameterControl_2631_37.ParameterMonitor = this.parameterMonitorComponent;
            componentResourceManager.ApplyResources(this.parameterDialogLabel3, "parameterDialogLabel3");
            this.parameterDialogLabel3.Name = "parameterDialogLabel3";
            this.parCtrl23A3Sub0.LanrovelLayout = 5;
            componentResourceManager.ApplyResources(this.parCtrl23A3Sub0, "parCtrl23A3Sub0");
            this.parCtrl23A3Sub0.Name = "parCtrl23A3Sub0";
            this.parCtrl23A3Sub0.ParameterId = "I23A3:0";
            this.parCtrl23A3Sub0.ParameterMonitor = this.parameterMonitorComponent;
            componentResourceManager.ApplyResources(this.parameterDialogLabel1, "parameterDialogLabel1");
            this.parameterDialogLabel1.Name = "parameterDialogLabel1";
            this.parCtrl23A1Sub5.LanrovelLayout = 1;
            componentResourceManager.ApplyResources(this.parCtrl23A1Sub5, "parCtrl23A1Sub5");
            this.parCtrl23A1Sub5.Name = "parCtrl23A1Sub5";
            this.parCtrl23A1Sub5.ParameterId = "I23A1:5";
            this.parCtrl23A1Sub5.ParameterMonitor = this.parameterMonitorComponent;
            this.parCtrl23A0Sub0.LanrovelLayout = 1;
            componentResourceManager.ApplyResources(this.parCtrl23A0Sub0, "parCtrl23A0Sub0");
            this.parCtrl23A0Sub0.Name = "parCtrl23A0Sub0";
            this.parCtrl23A0Sub0.ParameterId = "I23A0:0";
            this.parCtrl23A0Sub0.ParameterMonitor = this.parameterMonitorComponent;
            this.parCtrl23A1Sub1.LanrovelLayout = 1;
            componentResourceManager.ApplyResources(this.parCtrl23A1Sub1, "parCtrl23A1Sub1");
            this.parCtrl23A1Sub1.Name = "parCtrl23A1Sub1";
            this.parCtrl23A1Sub1.ParameterId = "I23A1:1";
            this.parCtrl23A1Sub1.ParameterMonitor = this.parameterMonitorComponent;
            this.parCtrl23A2Sub3.AllowEdit = false;
            this.parCtrl23A2Sub3.LanrovelLayout = 1;
            componentResourceManager.ApplyResources(this.parCtrl23A2Sub3, "parCtrl23A2Sub3");
            this.parCtrl23A2Sub3.Name = "parCtrl23A2Sub3";
            this.parCtrl23A2Sub3.ParameterId = "I23A2:3";
            this.parCtrl23A2Sub3.ParameterMonitor = this.parameterMonitorComponent;
            this.parCtrl23A1Sub2.LanrovelLayout = 1;
            componentResourceManager.ApplyResources(this.parCtrl23A1Sub2, "parCtrl23A1Sub2");
            this.parCtrl23A1Sub2.Name = "parCtrl23A1Sub2";
            this.parCtrl23A1Sub2.ParameterId = "I23A1:2";
            this.parCtrl23A1Sub2.ParameterMonitor = this.parameterMonitorComponent;
            this.parCtrl23A2Sub2.AllowEdit = false;
            this.parCtrl23A2Sub2.LanrovelLayout = 1;
            componentResourceManager.ApplyResources(this.parCtrl23A2Sub2, "parCtrl23A2Sub2");
            this.parCtrl23A2Sub2.Name = "parCtrl23A2Sub2";
            this.parCtrl23A2Sub2.ParameterId = "I23A2:2";
            this.parCtrl23A2Sub2.ParameterMonitor = this.parameterMonitorComponent;
            this.parCtrl23A1Sub3.LanrovelLayout = 1;
            componentResourceManager.ApplyResources(this.parCtrl23A1Sub3, "parCtrl23A1Sub3");
            this.parCtrl23A1Sub3.Name = "parCtrl23A1Sub3";
            this.parCtrl23A1Sub3.ParameterId = "I23A1:3";
            this.parCtrl23A1Sub3.ParameterMonitor = this.parameterMonitorComponent;
            this.parCtrl23A2Sub1.AllowEdit = false;
            this.parCtrl23A2Sub1.LanrovelLayout = 1;
            componentResourceManager.ApplyResources(this.parCtrl23A2Sub1, "parCtrl23A2Sub1");
            this.parCtrl23A2Sub1.Name = "parCtrl23A2Sub1";
            this.parCtrl23A2Sub1.ParameterId = "I23A2:1";
            this.parCtrl23A2Sub1.ParameterMonitor = this.parameterMonitorComponent;
            componentResourceManager.ApplyResources(this.rotarySwitchControl23A3Sub0, "rotarySwitchControl23A3Sub0");
            this.rotarySwitchControl23A3Sub0.Name = "rotarySwitchControl23A3Sub0";
            this.rotarySwitchControl23A3Sub0.ParameterId = "I23A3:0";
            this.rotarySwitchControl23A3Sub0.ParameterMonitor = this.parameterMonitorComponent;
            this.panelForExpandablePanels.Controls.Add(this.expandablePanelFieldbusCustomWords);
            this.panelForExpandablePanels.Controls.Add(this.expandablePanelFieldbusDataMapping);
            this.panelForExpandablePanels.Controls.Add(this.expandablePanelAlarmSuppression);
            this.panelForExpandablePanels.Controls.Add(this.expandablePanelFaultReaction);
            componentResourceManager.ApplyResources(this.panelForExpandablePanels, "panelForExpandablePanels");
            this.panelForExpandablePanels.Name = "panelForExpandablePanels";
            this.expandablePanelFieldbusCustomWords.Controls.Add(this.panelContainerFieldbusCustomWords);
            componentResourceManager.ApplyResources(this.expandablePanelFieldbusCustomWords, "expandablePanelFieldbusCustomWords");
            this.expandablePanelFieldbusCustomWords.ExpandedHeight = 815;
            this.expandablePanelFieldbusCustomWords.Name = "expandablePanelFieldbusCustomWords";
            this.expandablePanelFieldbusCustomWords.ExpandedChanged += new System.EventHandler(expandablePanelFieldbusCustomWords_ExpandedChanged);
            componentResourceManager.ApplyResources(this.panelContainerFieldbusCustomWords, "panelContainerFieldbusCustomWords");
            this.panelContainerFieldbusCustomWords.Name = "panelContainerFieldbusCustomWords";
            this.expandablePanelFieldbusDataMapping.Controls.Add(this.fieldbusMappingTableControl);
            this.expandablePanelFieldbusDataMapping.Controls.Add(this.parameterDialogLabelAssemblySelection);
            this.expandablePanelFieldbusDataMapping.Controls.Add(this.cbxSelectedPdo);
            componentResourceManager.ApplyResources(this.expandablePanelFieldbusDataMapping, "expandablePanelFieldbusDataMapping");
            this.expandablePanelFieldbusDataMapping.ExpandedHeight = 545;
            this.expandablePanelFieldbusDataMapping.Name = "expandablePanelFieldbusDataMapping";
            componentResourceManager.ApplyResources(this.fieldbusMappingTableControl, "fieldbusMappingTableControl");
            this.fieldbusMappingTableControl.AppliedPdoType = Lanrovel.Gui.CommonDialogs.PdoType.AdjInDynUser16bit;
            this.fieldbusMappingTableControl.MappingParameter = null;
            this.fieldbusMappingTableControl.Name = "fieldbusMappingTableControl";
            this.fieldbusMappingTableControl.ReadOnly = false;
            this.fieldbusMappingTableControl.ShowEdit = true;
            this.fieldbusMappingTableControl.ShowOnlyMappedParameter = false;
            this.fieldbusMappingTableControl.Title = null;
            componentResourceManager.ApplyResources(this.parameterDialogLabelAssemblySelection, "parameterDialogLabelAssemblySelection");
            this.parameterDialogLabelAssemblySelection.Name = "parameterDialogLabelAssemblySelection";
            this.cbxSelectedPdo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            componentResourceManager.ApplyResources(this.cbxSelectedPdo, "cbxSelectedPdo");
            this.cbxSelectedPdo.FormattingEnabled = true;
            this.cbxSelectedPdo.Items.AddRange(new object[]
            {
            componentResourceManager.GetString("cbxSelectedPdo.Items"),
            componentResourceManager.GetString("cbxSelectedPdo.Items1")
            });
            this.cbxSelectedPdo.Name = "cbxSelectedPdo";
            this.cbxSelectedPdo.SelectedIndexChanged += new System.EventHandler(cbxSelectedPdo_SelectedIndexChanged);
            this.expandablePanelAlarmSuppression.Controls.Add(this.AlarmSuppressionControl);
            componentResourceManager.ApplyResources(this.expandablePanelAlarmSuppression, "expandablePanelAlarmSuppression");
            this.expandablePanelAlarmSuppression.ExpandedHeight = 411;
            this.expandablePanelAlarmSuppression.Name = "expandablePanelAlarmSuppression";
            componentResourceManager.ApplyResources(this.AlarmSuppressionControl, "AlarmSuppressionControl");
            this.AlarmSuppressionControl.Name = "AlarmSuppressionControl";
            this.expandablePanelFaultReaction.Controls.Add(this.parCtrl2859Sub4);
            this.expandablePanelFaultReaction.Controls.Add(this.parCtrl2859Sub3);
            this.expandablePanelFaultReaction.Controls.Add(this.parameterDialogLabel2);
            this.expandablePanelFaultReaction.Controls.Add(this.parCtrl2859Sub7);
            this.expandablePanelFaultReaction.Controls.Add(this.parCtrl2859Sub6);
            this.expandablePanelFaultReaction.Controls.Add(this.parCtrl2859Sub1);
            this.expandablePanelFaultReaction.Controls.Add(this.parCtrl2859Sub5);
            componentResourceManager.ApplyResources(this.expandablePanelFaultReaction, "expandablePanelFaultReaction");
            this.expandablePanelFaultReaction.ExpandedHeight = 240;
            this.expandablePanelFaultReaction.Name = "expandablePanelFaultReaction";
            this.parCtrl2859Sub4.LanrovelLayout = 1;
            componentResourceManager.ApplyResources(this.parCtrl2859Sub4, "parCtrl2859Sub4");
            this.parCtrl2859Sub4.Name = "parCtrl2859Sub4";
            this.parCtrl2859Sub4.ParameterId = "I2859:4";
            this.parCtrl2859Sub4.ParameterMonitor = this.parameterMonitorComponent;
            this.parCtrl2859Sub3.LanrovelLayout = 1;
            componentResourceManager.ApplyResources(this.parCtrl2859Sub3, "parCtrl2859Sub3");
            this.parCtrl2859Sub3.Name = "parCtrl2859Sub3";
            this.parCtrl2859Sub3.ParameterId = "I2859:3";
            this.parCtrl2859Sub3.ParameterMonitor = this.parameterMonitorComponent;
            componentResourceManager.ApplyResources(this.parameterDialogLabel2, "parameterDialogLabel2");
            this.parameterDialogLabel2.Name = "parameterDialogLabel2";
            this.parCtrl2859Sub7.LanrovelLayout = 1;
            componentResourceManager.ApplyResources(this.parCtrl2859Sub7, "parCtrl2859Sub7");
            this.parCtrl2859Sub7.Name = "parCtrl2859Sub7";
            this.parCtrl2859Sub7.ParameterId = "I2859:7";
            this.parCtrl2859Sub7.ParameterMonitor = this.parameterMonitorComponent;
            this.parCtrl2859Sub6.LanrovelLayout = 1;
            componentResourceManager.ApplyResources(this.parCtrl2859Sub6, "parCtrl2859Sub6");
            this.parCtrl2859Sub6.Name = "parCtrl2859Sub6";
            this.parCtrl2859Sub6.ParameterId = "I2859:6";
            this.parCtrl2859Sub6.ParameterMonitor = this.parameterMonitorComponent;
            this.parCtrl2859Sub1.LanrovelLayout = 1;
            componentResourceManager.ApplyResources(this.parCtrl2859Sub1, "parCtrl2859Sub1");
            this.parCtrl2859Sub1.Name = "parCtrl2859Sub1";
            this.parCtrl2859Sub1.ParameterId = "I2859:1";
            this.parCtrl2859Sub1.ParameterMonitor = this.parameterMonitorComponent;
            this.parCtrl2859Sub5.LanrovelLayout = 1;
            componentResourceManager.ApplyResources(this.parCtrl2859Sub5, "parCtrl2859Sub5");
            this.parCtrl2859Sub5.Name = "parCtrl2859Sub5";
            this.parCtrl2859Sub5.ParameterId = "I2859:5";
            this.parCtrl2859Sub5.ParameterMonitor = this.parameterMonitorComponent;
            componentResourceManager.ApplyResources(this, "$this");
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            base.Controls.Add(this.panelForExpandablePanels);
            base.Controls.Add(this.panelTop);
            base.Name = "EtherNetIpControl";
            base.Controls.SetChildIndex(this.panelTop, 0);
            base.Controls.SetChildIndex(this.panelForExpandablePanels, 0);
            this.panelTop.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.pictureBoxWarning).EndInit();
            this.panelForExpandablePanels.ResumeLayout(false);
            this.expandablePanelFieldbusCustomWords.ResumeLayout(false);
            this.expandablePanelFieldbusDataMapping.ResumeLayout(false);
            this.expandablePanelAlarmSuppression.ResumeLayout(false);
            this.expandablePanelAlarmSuppression.PerformLayout();
            this.expandablePanelFaultReaction.ResumeLayout(false);
            base.ResumeLayout(false);
        }
    }
}
