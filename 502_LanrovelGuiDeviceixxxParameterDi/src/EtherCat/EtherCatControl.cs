/*
 * A parameter dialog page that lays out device parameter editors, mostly bound to the inherited
 * parameterMonitorComponent, and groups them into a fixed area and four collapsible panels. The
 * constructor only builds the controls, and Initialize must then run with a device. Initialize
 * fills labels from device display names, adds the custom-words control, starts the mapping table
 * on 0x24E0 and decides whether the alarm suppression panel is shown. OnShow and OnHide pair up:
 * they attach and detach the mapping table's reload events and start or stop the custom-words
 * monitor. The initialized flag keeps the PDO combo box handler idle until Initialize has
 * finished.
 */
#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Common.Resources;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.CommonDialogs;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.AlarmSuppression;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.FieldbusCustomWords;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.Toolbox;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.GuiToolbox;
using DorsaVo;

#endregion

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.EtherCat
{
    public class EtherCatControl : ParameterDialogBase
    {
        private FieldbusCustomWordsControlEtherCAT fieldbusCustomWordsControl;
        /// <summary>
        /// Stays false until the last line of Initialize. While it is false,
        /// cbxSelectedPdo_SelectedIndexChanged returns at once.
        /// </summary>
        private bool initialized;
        private IContainer components;
        private Panel panelArea1;
        private ParameterControl parCtrl2363Sub0;
        private ParameterDialogLabel parameterDialogLabel1;
        private ParameterControl parCtrl2361Sub4;
        private ParameterControl parCtrl2362Sub4;
        private ParameterControl parCtrl2360Sub0;
        private RotarySwitchControl rotarySwitchControl2363Sub0;
        private Panel panelForExpandablePanels;
        private ExpandablePanel expandablePanelFaultReaction;
        private ParameterDialogLabel parameterDialogLabel2;
        private ParameterControl parCtrl2859Sub5;
        private ParameterControl parCtrl2859Sub4;
        private ParameterControl parCtrl2859Sub3;
        private ParameterControl parCtrl2859Sub1;
        private ExpandablePanel expandablePanelFieldbusDataMapping;
        private ExpandablePanel expandablePanelFieldbusCustomWords;
        private Panel panelContainerFieldbusCustomWords;
        private ParameterDialogLabel parameterDialogLabelPdoSelection;
        private ComboBox cbxSelectedPdo;
        private Panel panel1;
        private Label lblRunReverseCCW;
        private Label lblRunForwardCW;
        private Label lblStartReverseCCW;
        private Label lblStartForwardCW;
        private Label label1;
        private PictureBox pictureBoxWarning;
        private ParameterControl parameterControl_282B_1;
        private ParameterControl parameterControl_2631_37;
        private ParameterControl parameterControl0x2369Sub0;
        private ParameterControl parameterControl0x2368Sub0;
        private ParameterControl parameterControl0x2362Sub5;
        private ParameterControl parameterControl0x2362Sub3;
        private ParameterControl parameterControl0x2362Sub2;
        private ParameterControl parameterControl0x2362Sub1;
        private Panel panel2;
        private ParameterControl parameterControl0x2362Sub6;
        private PictureBox pictureBoxInfo0x2361Sub4;
        private ToolTip toolTip1;
        private ParameterControl parameterControl0x2362Sub7;
        private ParameterControl parameterControl0x2362Sub8;
        /// <summary>
        /// Created in InitializeComponent, then disposed and set to null in Dispose, so OnShow and
        /// OnHide check it for null.
        /// </summary>
        private FieldbusMappingTableControl fieldbusMappingTableControl;
        private ExpandablePanel expandablePanelAlarmSuppression;
        private AlarmSuppressionControl AlarmSuppressionControl;

        #region windows form designer generated code

        public EtherCatControl()
        {
            InitializeComponent();
        }

        public override void Initialize(Model.Device.IDevice device,
            IParameterDialogDescription description,
            IParameterDialogContainer container)
        {
            // Runs first, before the custom-words control is handed the inherited
            // ParameterDialogContainer.
            base.Initialize(device, description, container);

            pictureBoxInfo0x2361Sub4.Image = Icons_16x16.ic_info_16x16;

            // add control for FieldbusCustomWords into panel container
            fieldbusCustomWordsControl = new FieldbusCustomWordsControlEtherCAT();
            // The control is built here rather than in the designer because its Initialize needs
            // the device.
            fieldbusCustomWordsControl.Initialize(device, ParameterDialogContainer);
            panelContainerFieldbusCustomWords.Controls.Add(fieldbusCustomWordsControl);
            fieldbusCustomWordsControl.Dock = DockStyle.Top; // layout from top to bottom

            // set expand states
            expandablePanelFaultReaction.IsExpanded = false;
            expandablePanelFieldbusDataMapping.IsExpanded = false;
            expandablePanelFieldbusCustomWords.IsExpanded = false;

            // This raises SelectedIndexChanged, but the handler does nothing yet because
            // initialized is false. The table below starts on 0x24E0, the same mapping index the
            // handler uses for "RPDO1".
            cbxSelectedPdo.SelectedIndex = 0;

            // The four labels read as one list: each of the first three ends in ", ", giving for
            // example "A, B, C, D" for sub-indices 6 to 9 of 0x2631.
            lblStartForwardCW.Text = Defines.GetDisplayNameAfterColonOrComplete(device, new IndexId(0x2631, 6)) + ", ";
            lblStartReverseCCW.Text = Defines.GetDisplayNameAfterColonOrComplete(device, new IndexId(0x2631, 7)) + ", ";
            lblRunForwardCW.Text = Defines.GetDisplayNameAfterColonOrComplete(device, new IndexId(0x2631, 8)) + ", ";
            lblRunReverseCCW.Text = Defines.GetDisplayNameAfterColonOrComplete(device, new IndexId(0x2631, 9));

            // Mapping table
            fieldbusMappingTableControl.ShowOnlyMappedParameter = true;
            // ShowEdit is switched off after Initialize, and RefreshData then loads the rows for
            // the first mapping index.
            fieldbusMappingTableControl.Initialize(device, new IndexId(0x24E0, 0), 16, 0x100, true, "", default(PdoType));
            fieldbusMappingTableControl.ShowEdit = false;
            fieldbusMappingTableControl.RefreshData();

            InitializeAlarmSuppressionPanel(device);

            initialized = true; //must be at the end, otherwise selectedIndexChanged would refresh Data of the mapping table
        }

        private void InitializeAlarmSuppressionPanel(Model.Device.IDevice device)
        {
            // A null result means the device has no such parameter, and the panel is then hidden.
            IParameter parNamurIgnoreErrorcode = SystemManager.GetService<IParameterManager>()
                .GetParameter(device, new IndexId(0x285C, 1)); // NamurIgnoreErrorCode

            // show alarm suppression panel only if NamurIgnoreErrorCode supported and Lxd file found
            var retriever = new ErrorListRetriever(device);
            var errorList = retriever.GetErrorList();
            // A null list and an empty list are both treated as "no errors".
            bool errorListAny = errorList != null && errorList.Any();
            // Both conditions must hold for the panel to be collapsed and filled. Otherwise the
            // whole panel is hidden, not just collapsed.
            if (parNamurIgnoreErrorcode != null && errorListAny)
            {
                expandablePanelAlarmSuppression.IsExpanded = false;
                AlarmSuppressionControl.Initialize(device, errorList);
            }
            else
                expandablePanelAlarmSuppression.Hide();
        }

        public override void OnShow()
        {
            base.OnShow();

            if (fieldbusMappingTableControl != null)
            {
                // These handlers are added on every show and removed in OnHide. A second OnShow
                // without an OnHide in between would attach them twice.
                fieldbusMappingTableControl.ReloadDataStart += fieldbusMappingTableControl_ReloadDataStart;
                fieldbusMappingTableControl.ReloadDataFinished += fieldbusMappingTableControl_ReloadDataFinished;
                fieldbusMappingTableControl.OnShow();
            }

            // Same rule as expandablePanelFieldbusCustomWords_ExpandedChanged: the custom-words
            // monitor polls only while its panel is open.
            if (expandablePanelFieldbusCustomWords.IsExpanded)
                fieldbusCustomWordsControl.ParameterMonitorComponent.Start();
            else
                fieldbusCustomWordsControl.ParameterMonitorComponent.Stop();
        }

        public override void OnHide()
        {
            if (fieldbusMappingTableControl != null)
            {
                fieldbusMappingTableControl.ReloadDataStart -= fieldbusMappingTableControl_ReloadDataStart;
                fieldbusMappingTableControl.ReloadDataFinished -= fieldbusMappingTableControl_ReloadDataFinished;
                fieldbusMappingTableControl.OnHide();
            }

            // Stopped regardless of the panel state, so nothing polls while the page is hidden.
            fieldbusCustomWordsControl.ParameterMonitorComponent.Stop();

            base.OnHide();
        }

        private void fieldbusMappingTableControl_ReloadDataFinished(object sender, EventArgs eventArgs)
        {
            // Re-enables PDO selection once the table has finished reloading.
            cbxSelectedPdo.Enabled = true;
        }

        private void fieldbusMappingTableControl_ReloadDataStart(object sender, EventArgs eventArgs)
        {
            // Blocks switching PDO while the table is still reloading.
            cbxSelectedPdo.Enabled = false;
        }

        private void expandablePanelFieldbusCustomWords_ExpandedChanged(object sender, EventArgs e)
        {
            // Starts or stops the custom-words monitor as the panel opens or closes, so it only
            // runs while visible.
            if (expandablePanelFieldbusCustomWords.IsExpanded)
                fieldbusCustomWordsControl.ParameterMonitorComponent.Start();
            else
                fieldbusCustomWordsControl.ParameterMonitorComponent.Stop();
        }

        /// <summary>
        /// Selects the mapping by the item's display text. "RPDO1" uses 0x24E0 with Rpdo and
        /// "TPDO1" uses 0x24E1 with Tpdo. Any other text leaves the table as it is.
        /// </summary>
        private void cbxSelectedPdo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!initialized)
                return;

            if (cbxSelectedPdo.SelectedItem.ToString() == @"RPDO1")
            {
                fieldbusMappingTableControl.MappingParameter = new IndexId(0x24E0, 0);
                fieldbusMappingTableControl.AppliedPdoType = PdoType.Rpdo;
                fieldbusMappingTableControl.RefreshData();
            }
            else if (cbxSelectedPdo.SelectedItem.ToString() == @"TPDO1")
            {
                fieldbusMappingTableControl.MappingParameter = new IndexId(0x24E1, 0);
                fieldbusMappingTableControl.AppliedPdoType = PdoType.Tpdo;
                fieldbusMappingTableControl.RefreshData();
            }
        }

        /// <summary>
        /// The mapping table is disposed only inside this branch, which needs components to be
        /// non-null. InitializeComponent always creates components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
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
        /// Builds the control tree and applies layout and text from resources. Each
        /// ParameterControl is bound through a ParameterId of the form "Iindex:sub" to the
        /// inherited parameterMonitorComponent. parCtrl2363Sub0 and rotarySwitchControl2363Sub0
        /// share "I2363:0", so they show the same value. The combo box items come from resources,
        /// and the literals in the SelectedIndexChanged handler must match them.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(EtherCatControl));
            panelArea1 = new Panel();
            parameterControl0x2369Sub0 = new ParameterControl();
            parameterControl0x2368Sub0 = new ParameterControl();
            parameterControl0x2362Sub5 = new ParameterControl();
            parameterControl0x2362Sub3 = new ParameterControl();
            parameterControl0x2362Sub2 = new ParameterControl();
            parameterControl0x2362Sub1 = new ParameterControl();
            panel2 = new Panel();
            pictureBoxInfo0x2361Sub4 = new PictureBox();
            parCtrl2363Sub0 = new ParameterControl();
            rotarySwitchControl2363Sub0 = new RotarySwitchControl();
            parameterControl0x2362Sub6 = new ParameterControl();
            panel1 = new Panel();
            lblRunReverseCCW = new Label();
            lblRunForwardCW = new Label();
            lblStartReverseCCW = new Label();
            lblStartForwardCW = new Label();
            label1 = new Label();
            pictureBoxWarning = new PictureBox();
            parameterControl_282B_1 = new ParameterControl();
            parameterControl_2631_37 = new ParameterControl();
            parameterDialogLabel1 = new ParameterDialogLabel();
            parCtrl2361Sub4 = new ParameterControl();
            parCtrl2362Sub4 = new ParameterControl();
            parCtrl2360Sub0 = new ParameterControl();
            panelForExpandablePanels = new Panel();
            expandablePanelFieldbusCustomWords = new ExpandablePanel();
            panelContainerFieldbusCustomWords = new Panel();
            expandablePanelFieldbusDataMapping = new ExpandablePanel();
            fieldbusMappingTableControl = new FieldbusMappingTableControl();
            parameterControl0x2362Sub7 = new ParameterControl();
            parameterControl0x2362Sub8 = new ParameterControl();
            parameterDialogLabelPdoSelection = new ParameterDialogLabel();
            cbxSelectedPdo = new ComboBox();
            expandablePanelAlarmSuppression = new ExpandablePanel();
            AlarmSuppressionControl = new AlarmSuppressionControl();
            expandablePanelFaultReaction = new ExpandablePanel();
            parameterDialogLabel2 = new ParameterDialogLabel();
            parCtrl2859Sub5 = new ParameterControl();
            parCtrl2859Sub4 = new ParameterControl();
            parCtrl2859Sub3 = new ParameterControl();
            parCtrl2859Sub1 = new ParameterControl();
            toolTip1 = new ToolTip(components);
            panelArea1.SuspendLayout();
            panel2.SuspendLayout();
            ((ISupportInitialize)pictureBoxInfo0x2361Sub4).BeginInit();
            panel1.SuspendLayout();
            ((ISupportInitialize)pictureBoxWarning).BeginInit();
            panelForExpandablePanels.SuspendLayout();
            expandablePanelFieldbusCustomWords.SuspendLayout();
            expandablePanelFieldbusDataMapping.SuspendLayout();
            expandablePanelAlarmSuppression.SuspendLayout();
            expandablePanelFaultReaction.SuspendLayout();
            SuspendLayout();
            // 
            // panelArea1
            // 
            panelArea1.Controls.Add(parameterControl0x2369Sub0);
            panelArea1.Controls.Add(parameterControl0x2368Sub0);
            panelArea1.Controls.Add(parameterControl0x2362Sub5);
            panelArea1.Controls.Add(parameterControl0x2362Sub3);
            panelArea1.Controls.Add(parameterControl0x2362Sub2);
            panelArea1.Controls.Add(parameterControl0x2362Sub1);
            panelArea1.Controls.Add(panel2);
            panelArea1.Controls.Add(parameterControl0x2362Sub6);
            panelArea1.Controls.Add(panel1);
            panelArea1.Controls.Add(label1);
            panelArea1.Controls.Add(pictureBoxWarning);
            panelArea1.Controls.Add(parameterControl_282B_1);
            panelArea1.Controls.Add(parameterControl_2631_37);
            panelArea1.Controls.Add(parameterDialogLabel1);
            panelArea1.Controls.Add(parCtrl2361Sub4);
            panelArea1.Controls.Add(parCtrl2362Sub4);
            panelArea1.Controls.Add(parCtrl2360Sub0);
            resources.ApplyResources(panelArea1, "panelArea1");
            panelArea1.Name = "panelArea1";
            // 
            // parameterControl0x2369Sub0
            // 
            parameterControl0x2369Sub0.LanrovelLayout = 1;
            resources.ApplyResources(parameterControl0x2369Sub0, "parameterControl0x2369Sub0");
            parameterControl0x2369Sub0.Name = "parameterControl0x2369Sub0";
            parameterControl0x2369Sub0.ParameterId = "I2369:0";
            parameterControl0x2369Sub0.ParameterMonitor = parameterMonitorComponent;
            // 
            // parameterControl0x2368Sub0
            // 
            parameterControl0x2368Sub0.LanrovelLayout = 1;
            resources.ApplyResources(parameterControl0x2368Sub0, "parameterControl0x2368Sub0");
            parameterControl0x2368Sub0.Name = "parameterControl0x2368Sub0";
            parameterControl0x2368Sub0.ParameterId = "I2368:0";
            parameterControl0x2368Sub0.ParameterMonitor = parameterMonitorComponent;
            // 
            // parameterControl0x2362Sub5
            // 
            parameterControl0x2362Sub5.LanrovelLayout = 1;
            resources.ApplyResources(parameterControl0x2362Sub5, "parameterControl0x2362Sub5");
            parameterControl0x2362Sub5.Name = "parameterControl0x2362Sub5";
            parameterControl0x2362Sub5.ParameterId = "I2362:5";
            parameterControl0x2362Sub5.ParameterMonitor = parameterMonitorComponent;
            // 
            // parameterControl0x2362Sub3
            // 
            parameterControl0x2362Sub3.LanrovelLayout = 1;
            resources.ApplyResources(parameterControl0x2362Sub3, "parameterControl0x2362Sub3");
            parameterControl0x2362Sub3.Name = "parameterControl0x2362Sub3";
            parameterControl0x2362Sub3.ParameterId = "I2362:3";
            parameterControl0x2362Sub3.ParameterMonitor = parameterMonitorComponent;
            // 
            // parameterControl0x2362Sub2
            // 
            parameterControl0x2362Sub2.LanrovelLayout = 1;
            resources.ApplyResources(parameterControl0x2362Sub2, "parameterControl0x2362Sub2");
            parameterControl0x2362Sub2.Name = "parameterControl0x2362Sub2";
            parameterControl0x2362Sub2.ParameterId = "I2362:2";
            parameterControl0x2362Sub2.ParameterMonitor = parameterMonitorComponent;
            // 
            // parameterControl0x2362Sub1
            // 
            parameterControl0x2362Sub1.LanrovelLayout = 1;
            resources.ApplyResources(parameterControl0x2362Sub1, "parameterControl0x2362Sub1");
            parameterControl0x2362Sub1.Name = "parameterControl0x2362Sub1";
            parameterControl0x2362Sub1.ParameterId = "I2362:1";
            parameterControl0x2362Sub1.ParameterMonitor = parameterMonitorComponent;
            // 
            // panel2
            // 
            panel2.Controls.Add(pictureBoxInfo0x2361Sub4);
            panel2.Controls.Add(parCtrl2363Sub0);
            panel2.Controls.Add(rotarySwitchControl2363Sub0);
            resources.ApplyResources(panel2, "panel2");
            panel2.Name = "panel2";
            // 
            // pictureBoxInfo0x2361Sub4
            // 
            resources.ApplyResources(pictureBoxInfo0x2361Sub4, "pictureBoxInfo0x2361Sub4");
            pictureBoxInfo0x2361Sub4.Name = "pictureBoxInfo0x2361Sub4";
            pictureBoxInfo0x2361Sub4.TabStop = false;
            toolTip1.SetToolTip(pictureBoxInfo0x2361Sub4, resources.GetString("pictureBoxInfo0x2361Sub4.ToolTip"));
            // 
            // parCtrl2363Sub0
            // 
            parCtrl2363Sub0.LanrovelLayout = 5;
            resources.ApplyResources(parCtrl2363Sub0, "parCtrl2363Sub0");
            parCtrl2363Sub0.Name = "parCtrl2363Sub0";
            parCtrl2363Sub0.ParameterId = "I2363:0";
            parCtrl2363Sub0.ParameterMonitor = parameterMonitorComponent;
            // 
            // rotarySwitchControl2363Sub0
            // 
            resources.ApplyResources(rotarySwitchControl2363Sub0, "rotarySwitchControl2363Sub0");
            rotarySwitchControl2363Sub0.Name = "rotarySwitchControl2363Sub0";
            rotarySwitchControl2363Sub0.ParameterId = "I2363:0";
            rotarySwitchControl2363Sub0.ParameterMonitor = parameterMonitorComponent;
            // 
            // parameterControl0x2362Sub6
            // 
            parameterControl0x2362Sub6.LanrovelLayout = 1;
            resources.ApplyResources(parameterControl0x2362Sub6, "parameterControl0x2362Sub6");
            parameterControl0x2362Sub6.Name = "parameterControl0x2362Sub6";
            parameterControl0x2362Sub6.ParameterId = "I2362:6";
            parameterControl0x2362Sub6.ParameterMonitor = parameterMonitorComponent;
            // 
            // panel1
            // 
            panel1.Controls.Add(lblRunReverseCCW);
            panel1.Controls.Add(lblRunForwardCW);
            panel1.Controls.Add(lblStartReverseCCW);
            panel1.Controls.Add(lblStartForwardCW);
            resources.ApplyResources(panel1, "panel1");
            panel1.Name = "panel1";
            // 
            // lblRunReverseCCW
            // 
            resources.ApplyResources(lblRunReverseCCW, "lblRunReverseCCW");
            lblRunReverseCCW.Name = "lblRunReverseCCW";
            // 
            // lblRunForwardCW
            // 
            resources.ApplyResources(lblRunForwardCW, "lblRunForwardCW");
            lblRunForwardCW.Name = "lblRunForwardCW";
            // 
            // lblStartReverseCCW
            // 
            resources.ApplyResources(lblStartReverseCCW, "lblStartReverseCCW");
            lblStartReverseCCW.Name = "lblStartReverseCCW";
            // 
            // lblStartForwardCW
            // 
            resources.ApplyResources(lblStartForwardCW, "lblStartForwardCW");
            lblStartForwardCW.Name = "lblStartForwardCW";
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // pictureBoxWarning
            // 
            pictureBoxWarning.Image = Resource.message_warning_40x40;
            resources.ApplyResources(pictureBoxWarning, "pictureBoxWarning");
            pictureBoxWarning.Name = "pictureBoxWarning";
            pictureBoxWarning.TabStop = false;
            // 
            // parameterControl_282B_1
            // 
            parameterControl_282B_1.LanrovelLayout = 1;
            resources.ApplyResources(parameterControl_282B_1, "parameterControl_282B_1");
            parameterControl_282B_1.Name = "parameterControl_282B_1";
            parameterControl_282B_1.ParameterId = "I282B:1";
            parameterControl_282B_1.ParameterMonitor = parameterMonitorComponent;
            // 
            // parameterControl_2631_37
            // 
            parameterControl_2631_37.LanrovelLayout = 1;
            resources.ApplyResources(parameterControl_2631_37, "parameterControl_2631_37");
            parameterControl_2631_37.Name = "parameterControl_2631_37";
            parameterControl_2631_37.ParameterId = "I2631:37";
            parameterControl_2631_37.ParameterMonitor = parameterMonitorComponent;
            // 
            // parameterDialogLabel1
            // 
            resources.ApplyResources(parameterDialogLabel1, "parameterDialogLabel1");
            parameterDialogLabel1.Name = "parameterDialogLabel1";
            // 
            // parCtrl2361Sub4
            // 
            parCtrl2361Sub4.LanrovelLayout = 1;
            resources.ApplyResources(parCtrl2361Sub4, "parCtrl2361Sub4");
            parCtrl2361Sub4.Name = "parCtrl2361Sub4";
            parCtrl2361Sub4.ParameterId = "I2361:4";
            parCtrl2361Sub4.ParameterMonitor = parameterMonitorComponent;
            // 
            // parCtrl2362Sub4
            // 
            parCtrl2362Sub4.LanrovelLayout = 1;
            resources.ApplyResources(parCtrl2362Sub4, "parCtrl2362Sub4");
            parCtrl2362Sub4.Name = "parCtrl2362Sub4";
            parCtrl2362Sub4.ParameterId = "I2362:4";
            parCtrl2362Sub4.ParameterMonitor = parameterMonitorComponent;
            // 
            // parCtrl2360Sub0
            // 
            parCtrl2360Sub0.LanrovelLayout = 1;
            resources.ApplyResources(parCtrl2360Sub0, "parCtrl2360Sub0");
            parCtrl2360Sub0.Name = "parCtrl2360Sub0";
            parCtrl2360Sub0.ParameterId = "I2360:0";
            parCtrl2360Sub0.ParameterMonitor = parameterMonitorComponent;
            // 
            // panelForExpandablePanels
            // 
            panelForExpandablePanels.Controls.Add(expandablePanelFieldbusCustomWords);
            panelForExpandablePanels.Controls.Add(expandablePanelFieldbusDataMapping);
            panelForExpandablePanels.Controls.Add(expandablePanelAlarmSuppression);
            panelForExpandablePanels.Controls.Add(expandablePanelFaultReaction);
            resources.ApplyResources(panelForExpandablePanels, "panelForExpandablePanels");
            panelForExpandablePanels.Name = "panelForExpandablePanels";
            // 
            // expandablePanelFieldbusCustomWords
            // 
            expandablePanelFieldbusCustomWords.Controls.Add(panelContainerFieldbusCustomWords);
            resources.ApplyResources(expandablePanelFieldbusCustomWords, "expandablePanelFieldbusCustomWords");
            expandablePanelFieldbusCustomWords.ExpandedHeight = 815;
            expandablePanelFieldbusCustomWords.Name = "expandablePanelFieldbusCustomWords";
            expandablePanelFieldbusCustomWords.ExpandedChanged += expandablePanelFieldbusCustomWords_ExpandedChanged;
            // 
            // panelContainerFieldbusCustomWords
            // 
            resources.ApplyResources(panelContainerFieldbusCustomWords, "panelContainerFieldbusCustomWords");
            panelContainerFieldbusCustomWords.Name = "panelContainerFieldbusCustomWords";
            // 
            // expandablePanelFieldbusDataMapping
            // 
            expandablePanelFieldbusDataMapping.Controls.Add(fieldbusMappingTableControl);
            expandablePanelFieldbusDataMapping.Controls.Add(parameterControl0x2362Sub7);
            expandablePanelFieldbusDataMapping.Controls.Add(parameterControl0x2362Sub8);
            expandablePanelFieldbusDataMapping.Controls.Add(parameterDialogLabelPdoSelection);
            expandablePanelFieldbusDataMapping.Controls.Add(cbxSelectedPdo);
            resources.ApplyResources(expandablePanelFieldbusDataMapping, "expandablePanelFieldbusDataMapping");
            expandablePanelFieldbusDataMapping.ExpandedHeight = 580;
            expandablePanelFieldbusDataMapping.Name = "expandablePanelFieldbusDataMapping";
            // 
            // fieldbusMappingTableControl
            // 
            fieldbusMappingTableControl.AppliedPdoType = default(PdoType);
            resources.ApplyResources(fieldbusMappingTableControl, "fieldbusMappingTableControl");
            fieldbusMappingTableControl.MappingParameter = null;
            fieldbusMappingTableControl.Name = "fieldbusMappingTableControl";
            fieldbusMappingTableControl.ReadOnly = false;
            fieldbusMappingTableControl.ShowEdit = true;
            fieldbusMappingTableControl.ShowOnlyMappedParameter = false;
            fieldbusMappingTableControl.Title = null;
            // 
            // parameterControl0x2362Sub7
            // 
            resources.ApplyResources(parameterControl0x2362Sub7, "parameterControl0x2362Sub7");
            parameterControl0x2362Sub7.LanrovelLayout = 1;
            parameterControl0x2362Sub7.Name = "parameterControl0x2362Sub7";
            parameterControl0x2362Sub7.ParameterId = "I2362:7";
            parameterControl0x2362Sub7.ParameterMonitor = parameterMonitorComponent;
            // 
            // parameterControl0x2362Sub8
            // 
            resources.ApplyResources(parameterControl0x2362Sub8, "parameterControl0x2362Sub8");
            parameterControl0x2362Sub8.LanrovelLayout = 1;
            parameterControl0x2362Sub8.Name = "parameterControl0x2362Sub8";
            parameterControl0x2362Sub8.ParameterId = "I2362:8";
            parameterControl0x2362Sub8.ParameterMonitor = parameterMonitorComponent;
            // 
            // parameterDialogLabelPdoSelection
            // 
            resources.ApplyResources(parameterDialogLabelPdoSelection, "parameterDialogLabelPdoSelection");
            parameterDialogLabelPdoSelection.Name = "parameterDialogLabelPdoSelection";
            // 
            // cbxSelectedPdo
            // 
            cbxSelectedPdo.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(cbxSelectedPdo, "cbxSelectedPdo");
            cbxSelectedPdo.FormattingEnabled = true;
            cbxSelectedPdo.Items.AddRange(new object[]
            {
                resources.GetString("cbxSelectedPdo.Items"),
                resources.GetString("cbxSelectedPdo.Items1")
            });
            cbxSelectedPdo.Name = "cbxSelectedPdo";
            cbxSelectedPdo.SelectedIndexChanged += cbxSelectedPdo_SelectedIndexChanged;
            // 
            // expandablePanelAlarmSuppression
            // 
            expandablePanelAlarmSuppression.Controls.Add(AlarmSuppressionControl);
            resources.ApplyResources(expandablePanelAlarmSuppression, "expandablePanelAlarmSuppression");
            expandablePanelAlarmSuppression.ExpandedHeight = 411;
            expandablePanelAlarmSuppression.Name = "expandablePanelAlarmSuppression";
            // 
            // AlarmSuppressionControl
            // 
            resources.ApplyResources(AlarmSuppressionControl, "AlarmSuppressionControl");
            AlarmSuppressionControl.Name = "AlarmSuppressionControl";
            // 
            // expandablePanelFaultReaction
            // 
            expandablePanelFaultReaction.Controls.Add(parameterDialogLabel2);
            expandablePanelFaultReaction.Controls.Add(parCtrl2859Sub5);
            expandablePanelFaultReaction.Controls.Add(parCtrl2859Sub4);
            expandablePanelFaultReaction.Controls.Add(parCtrl2859Sub3);
            expandablePanelFaultReaction.Controls.Add(parCtrl2859Sub1);
            resources.ApplyResources(expandablePanelFaultReaction, "expandablePanelFaultReaction");
            expandablePanelFaultReaction.ExpandedHeight = 195;
            expandablePanelFaultReaction.Name = "expandablePanelFaultReaction";
            // 
            // parameterDialogLabel2
            // 
            resources.ApplyResources(parameterDialogLabel2, "parameterDialogLabel2");
            parameterDialogLabel2.Name = "parameterDialogLabel2";
            // 
            // parCtrl2859Sub5
            // 
            parCtrl2859Sub5.LanrovelLayout = 1;
            resources.ApplyResources(parCtrl2859Sub5, "parCtrl2859Sub5");
            parCtrl2859Sub5.Name = "parCtrl2859Sub5";
            parCtrl2859Sub5.ParameterId = "I2859:5";
            parCtrl2859Sub5.ParameterMonitor = parameterMonitorComponent;
            // 
            // parCtrl2859Sub4
            // 
            parCtrl2859Sub4.LanrovelLayout = 1;
            resources.ApplyResources(parCtrl2859Sub4, "parCtrl2859Sub4");
            parCtrl2859Sub4.Name = "parCtrl2859Sub4";
            parCtrl2859Sub4.ParameterId = "I2859:4";
            parCtrl2859Sub4.ParameterMonitor = parameterMonitorComponent;
            // 
            // parCtrl2859Sub3
            // 
            parCtrl2859Sub3.LanrovelLayout = 1;
            resources.ApplyResources(parCtrl2859Sub3, "parCtrl2859Sub3");
            parCtrl2859Sub3.Name = "parCtrl2859Sub3";
            parCtrl2859Sub3.ParameterId = "I2859:3";
            parCtrl2859Sub3.ParameterMonitor = parameterMonitorComponent;
            // 
            // parCtrl2859Sub1
            // 
            parCtrl2859Sub1.LanrovelLayout = 1;
            resources.ApplyResources(parCtrl2859Sub1, "parCtrl2859Sub1");
            parCtrl2859Sub1.Name = "parCtrl2859Sub1";
            parCtrl2859Sub1.ParameterId = "I2859:1";
            parCtrl2859Sub1.ParameterMonitor = parameterMonitorComponent;
            // 
            // EtherCatControl
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(panelForExpandablePanels);
            Controls.Add(panelArea1);
            Name = "EtherCatControl";
            Controls.SetChildIndex(panelArea1, 0);
            Controls.SetChildIndex(panelForExpandablePanels, 0);
            panelArea1.ResumeLayout(false);
            panel2.ResumeLayout(false);
            ((ISupportInitialize)pictureBoxInfo0x2361Sub4).EndInit();
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ((ISupportInitialize)pictureBoxWarning).EndInit();
            panelForExpandablePanels.ResumeLayout(false);
            expandablePanelFieldbusCustomWords.ResumeLayout(false);
            expandablePanelFieldbusDataMapping.ResumeLayout(false);
            expandablePanelAlarmSuppression.ResumeLayout(false);
            expandablePanelAlarmSuppression.PerformLayout();
            expandablePanelFaultReaction.ResumeLayout(false);
            ResumeLayout(false);
        }
        #endregion
    }
}
