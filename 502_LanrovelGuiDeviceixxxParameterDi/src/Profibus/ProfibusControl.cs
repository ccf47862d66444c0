/*
 * Builds a parameter page for a device's fieldbus settings. It has a top block of parameter
 * controls and four collapsible sections: fault reaction, data mapping, custom words and alarm
 * suppression. Initialize must run after construction: it binds the child controls to the device
 * and hides parts the device lacks. Only at its very end does it set the flag that lets the PDO
 * combo box retarget the mapping table. OnShow and OnHide work as a pair: the first subscribes to
 * the mapping table's reload events and starts the monitors of expanded sections, and the second
 * unsubscribes and stops every monitor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Lanrovel.Gui.CommonDialogs;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.AlarmSuppression;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.FieldbusCustomWords;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using DorsaVo;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.Profibus
{
	public class ProfibusControl : ParameterDialogBase
	{
		/// <summary>
		/// Identifier looked up in Initialize; whether the device returns a parameter for it
		/// decides if panelDependent_2343_000 is shown.
		/// </summary>
		private static readonly IndexId ParameterId2343Sub0 = new IndexId(9027, 0);
		private FieldbusCustomWordsControl fieldbusCustomWordsControl = null;
		/// <summary>
		/// Stays false until Initialize has fully configured the mapping table, so selection
		/// changes raised during setup are ignored.
		/// </summary>
		private bool initialized = false;
		private IContainer components;
		private Panel panelForExpandablePanels;
		private Label labelText1;
		private Gui.ParameterToolbox.ParameterControl parameterControl_2341_001;
		private Gui.ParameterToolbox.ParameterControl parameterControl_2342_001;
		private Panel panelDependent_2343_000;
		private Gui.ParameterToolbox.ParameterControl parameterControl_2343_000;
		private ProfibusDipSwitchControl profibusDipSwitchControl1;
		private Label labelText3;
		private Gui.ParameterToolbox.ParameterControl parameterControl_2342_002;
		private Gui.ParameterToolbox.ExpandablePanel expandablePanelFaultReaction;
		private Gui.ParameterToolbox.ParameterMonitorComponent parameterMonitorComponentFaultReaction;
		private Gui.ParameterToolbox.ParameterControl parameterControl_2342_003;
		private Gui.ParameterToolbox.ParameterControl parameterControl_2859_004;
		private Gui.ParameterToolbox.ParameterControl parameterControl_2344_001;
		private Label labelText16;
		private Gui.ParameterToolbox.ParameterControl parameterControl_2859_003;
		private Gui.ParameterToolbox.ParameterControl parameterControl_2859_002;
		private Gui.ParameterToolbox.ParameterControl parameterControl_2859_001;
		private Label labelText14;
		private Panel panel1;
		private Label lblRunReverseCCW;
		private Label lblRunForwardCW;
		private Label lblStartReverseCCW;
		private Label lblStartForwardCW;
		private Label label1;
		private PictureBox pictureBoxWarning;
		private Gui.ParameterToolbox.ParameterControl parameterControl_282B_1;
		private Gui.ParameterToolbox.ParameterControl parameterControl_2631_37;
		private Gui.ParameterToolbox.ExpandablePanel expandablePanelFieldbusDataMapping;
		private GuiToolbox.ParameterDialogLabel parameterDialogLabelPdoSelection;
		private ComboBox cbxSelectedPdo;
		private Gui.ParameterToolbox.ExpandablePanel expandablePanelFieldbusCustomWords;
		private Panel panelContainerFieldbusCustomWords;
		private Panel panelTop;
		private GuiToolbox.ParameterDialogLabel parameterDialogLabel1;
		private FieldbusMappingTableControl fieldbusMappingTableControl;
		private PictureBox pictureBoxInfo0x2341Sub1;
		private ToolTip toolTip1;
		private Gui.ParameterToolbox.ExpandablePanel expandablePanelAlarmSuppression;
		private AlarmSuppressionControl AlarmSuppressionControl;

		public ProfibusControl()
		{
			this.InitializeComponent();
		}

		public override void Initialize(
			IDevice device,
			IParameterDialogDescription description,
			IParameterDialogContainer container)
		{
			// Base initialization runs first, because the child controls and the monitor below
			// rely on the device being attached.
			base.Initialize(device, description, container);
			this.parameterMonitorComponentFaultReaction.Initialize(device);

			// The custom words control is created here rather than in the designer code, because
			// it needs the device and container to initialize. Top docking stacks it inside its
			// container panel.
			this.fieldbusCustomWordsControl = new FieldbusCustomWords.FieldbusCustomWordsControl();
			this.fieldbusCustomWordsControl.Initialize(device, ParameterDialogContainer);
			this.panelContainerFieldbusCustomWords.Controls.Add(this.fieldbusCustomWordsControl);
			this.fieldbusCustomWordsControl.Dock = DockStyle.Top;

			this.expandablePanelFaultReaction.IsExpanded = false;
			this.expandablePanelFieldbusDataMapping.IsExpanded = false;
			this.expandablePanelFieldbusCustomWords.IsExpanded = false;

			this.pictureBoxInfo0x2341Sub1.Image = Lanrovel.Common.Resources.Icons_16x16.ic_info_16x16;

			IParameterManager parameterManager = SystemManager.GetService<IParameterManager>();
			// Without the parameter manager the method stops here: the mapping table and alarm
			// suppression are left unconfigured and initialized stays false, so the PDO combo box
			// never acts.
			if (parameterManager == null)
				return;

			IParameter parameter = parameterManager.GetParameter(device, ParameterId2343Sub0);
			this.panelDependent_2343_000.Visible = parameter != null;

			// Setting index 0 raises SelectedIndexChanged, but initialized is still false, so the
			// handler returns. The table is configured explicitly a few lines below instead, with
			// mapping parameter (9440, 0) and PdoType.None.
			this.cbxSelectedPdo.SelectedIndex = 0;

			// The first three labels get a trailing ", " so the four names read as one
			// comma-separated list inside panel1.
			this.lblStartForwardCW.Text = Defines.GetDisplayNameAfterColonOrComplete(device, new IndexId(9777, 6)) + ", ";
			this.lblStartReverseCCW.Text = Defines.GetDisplayNameAfterColonOrComplete(device, new IndexId(9777, 7)) + ", ";
			this.lblRunForwardCW.Text = Defines.GetDisplayNameAfterColonOrComplete(device, new IndexId(9777, 8)) + ", ";
			this.lblRunReverseCCW.Text = Defines.GetDisplayNameAfterColonOrComplete(device, new IndexId(9777, 9));

			this.fieldbusMappingTableControl.ShowOnlyMappedParameter = true;
			this.fieldbusMappingTableControl.Initialize(device, new IndexId(9440, 0), 16, 256, true, "", PdoType.None);
			this.fieldbusMappingTableControl.ShowEdit = false;

			this.fieldbusMappingTableControl.RefreshData();

			this.InitializeAlarmSuppressionPanel(device);

			// Set last, so later combo box selections only act on a table that has already been
			// initialized.
			this.initialized = true;
		}

		/// <summary>
		/// Shows the alarm suppression section only when the device has parameter (10332, 1) and
		/// the error list is non-null with at least one entry; otherwise the whole section is
		/// hidden. The parameter manager is not null-checked here, because Initialize returns
		/// before this call when it is null.
		/// </summary>
		private void InitializeAlarmSuppressionPanel(IDevice device)
		{
			IParameterManager parameterManager = SystemManager.GetService<IParameterManager>();
			IParameter allOrSuppressError = parameterManager.GetParameter(device, new IndexId(10332, 1));

			ErrorListRetriever errorListRetriever = new ErrorListRetriever(device);
			IEnumerable<LXDError> errorList = errorListRetriever.GetErrorList();
			bool hasErrors = errorList != null && errorList.Any();
			
			if (allOrSuppressError != null && hasErrors)
			{
				this.expandablePanelAlarmSuppression.IsExpanded = false;
				this.AlarmSuppressionControl.Initialize(device, errorList);
			}
			else
			{
				this.expandablePanelAlarmSuppression.Hide();
			}

		}

		/// <summary>
		/// Re-enables PDO selection once the table finishes reloading, pairing with the start
		/// handler below.
		/// </summary>
		private void FieldbusMappingTableControlOnReloadDataFinished(object sender, EventArgs eventArgs)
		{
			this.cbxSelectedPdo.Enabled = true;
		}

		/// <summary>
		/// Blocks switching the PDO while the table reloads, so a second RefreshData cannot start
		/// mid-reload.
		/// </summary>
		private void FieldbusMappingTableControlOnReloadDataStart(object sender, EventArgs eventArgs)
		{
			this.cbxSelectedPdo.Enabled = false;
		}

		/// <summary>
		/// Subscribes to the reload events on every show; OnHide removes the same handlers, so
		/// repeated show/hide cycles do not stack duplicate handlers. Monitors start only for
		/// sections that are currently expanded.
		/// </summary>
		public override void OnShow()
		{
			base.OnShow();

			if (this.fieldbusMappingTableControl != null)
			{
				this.fieldbusMappingTableControl.ReloadDataStart += this.FieldbusMappingTableControlOnReloadDataStart;
				this.fieldbusMappingTableControl.ReloadDataFinished += this.FieldbusMappingTableControlOnReloadDataFinished;
				this.fieldbusMappingTableControl.OnShow();
			}

			if (this.expandablePanelFaultReaction.IsExpanded)
			{
				this.parameterMonitorComponentFaultReaction.Start();
			}
			else
			{
				this.parameterMonitorComponentFaultReaction.Stop();
			}

			if (this.expandablePanelFieldbusCustomWords.IsExpanded)
			{
				this.fieldbusCustomWordsControl.ParameterMonitorComponent.Start();
			}
			else
			{
				this.fieldbusCustomWordsControl.ParameterMonitorComponent.Stop();
			}
		}

		/// <summary>
		/// Stops both monitors whether or not their sections are expanded, so nothing keeps polling
		/// while the page is hidden.
		/// </summary>
		public override void OnHide()
		{
			base.OnHide();

			if (this.fieldbusMappingTableControl != null)
			{
				this.fieldbusMappingTableControl.ReloadDataStart -= this.FieldbusMappingTableControlOnReloadDataStart;
				this.fieldbusMappingTableControl.ReloadDataFinished -= this.FieldbusMappingTableControlOnReloadDataFinished;
				this.fieldbusMappingTableControl.OnHide();
			}

			this.parameterMonitorComponentFaultReaction.Stop();
			this.fieldbusCustomWordsControl.ParameterMonitorComponent.Stop();
		}

		/// <summary>
		/// Keeps the fault reaction monitor running only while its section is open.
		/// </summary>
		private void expandablePanelFaultReaction_ExpandedChanged(
			object sender,
			EventArgs e)
		{
			if (this.expandablePanelFaultReaction.IsExpanded)
			{
				this.parameterMonitorComponentFaultReaction.Start();
			}
			else
			{
				this.parameterMonitorComponentFaultReaction.Stop();
			}
		}

		private void expandablePanelFieldbusCustomWords_ExpandedChanged(
			object sender,
			EventArgs e)
		{
			if (this.expandablePanelFieldbusCustomWords.IsExpanded)
			{
				this.fieldbusCustomWordsControl.ParameterMonitorComponent.Start();
			}
			else
			{
				this.fieldbusCustomWordsControl.ParameterMonitorComponent.Stop();
			}
		}

		/// <summary>
		/// Matches the selected item's text against "RPDO1" and "TPDO1". The items come from
		/// resources, so they must read exactly these strings; any other text changes nothing. Each
		/// branch points the table at its mapping parameter, (9440, 0) or (9441, 0), and reloads
		/// it.
		/// </summary>
		private void cbxSelectedPdo_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!this.initialized)
			{
				return;
			}

			if (this.cbxSelectedPdo.SelectedItem.ToString() == "RPDO1")
			{
				this.fieldbusMappingTableControl.MappingParameter = new IndexId(9440, 0);
				this.fieldbusMappingTableControl.AppliedPdoType = PdoType.RPdo;
				this.fieldbusMappingTableControl.RefreshData();
			}
			else if (this.cbxSelectedPdo.SelectedItem.ToString() == "TPDO1")
			{
				this.fieldbusMappingTableControl.MappingParameter = new IndexId(9441, 0);
				this.fieldbusMappingTableControl.AppliedPdoType = PdoType.TPdo;
				this.fieldbusMappingTableControl.RefreshData();
			}
		}

		/// <summary>
		/// Disposes the mapping table explicitly and sets the field to null, so later null checks
		/// in OnShow and OnHide skip it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				if (this.fieldbusMappingTableControl != null)
				{
					this.fieldbusMappingTableControl.Dispose();
					this.fieldbusMappingTableControl = null;
				}
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. The fault reaction controls share
		/// parameterMonitorComponentFaultReaction, while the top-panel controls use the base
		/// parameterMonitorComponent, so the two groups are monitored independently. The final
		/// SetChildIndex calls fix the child order that docking uses to place the top panel and the
		/// panel of expandable sections.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProfibusControl));
			this.panelForExpandablePanels = new System.Windows.Forms.Panel();
			this.expandablePanelFieldbusCustomWords = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
			this.panelContainerFieldbusCustomWords = new System.Windows.Forms.Panel();
			this.expandablePanelFieldbusDataMapping = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
			this.fieldbusMappingTableControl = new Lanrovel.Gui.CommonDialogs.FieldbusMappingTableControl();
			this.parameterDialogLabelPdoSelection = new Lanrovel.GuiToolbox.ParameterDialogLabel();
			this.cbxSelectedPdo = new System.Windows.Forms.ComboBox();
			this.expandablePanelAlarmSuppression = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
			this.AlarmSuppressionControl = new Lanrovel.Gui.Deviceixxx.ParameterDialogs.AlarmSuppression.AlarmSuppressionControl();
			this.expandablePanelFaultReaction = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
			this.parameterControl_2342_003 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterMonitorComponentFaultReaction = new Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent(this.components);
			this.parameterControl_2859_004 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl_2344_001 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.labelText16 = new System.Windows.Forms.Label();
			this.parameterControl_2859_003 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl_2859_002 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl_2859_001 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.labelText14 = new System.Windows.Forms.Label();
			this.labelText1 = new System.Windows.Forms.Label();
			this.parameterControl_2341_001 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl_2342_001 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.panelDependent_2343_000 = new System.Windows.Forms.Panel();
			this.pictureBoxInfo0x2341Sub1 = new System.Windows.Forms.PictureBox();
			this.profibusDipSwitchControl1 = new Lanrovel.Gui.Deviceixxx.ParameterDialogs.Profibus.ProfibusDipSwitchControl();
			this.parameterControl_2343_000 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.labelText3 = new System.Windows.Forms.Label();
			this.parameterControl_2342_002 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.panel1 = new System.Windows.Forms.Panel();
			this.lblRunReverseCCW = new System.Windows.Forms.Label();
			this.lblRunForwardCW = new System.Windows.Forms.Label();
			this.lblStartReverseCCW = new System.Windows.Forms.Label();
			this.lblStartForwardCW = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.pictureBoxWarning = new System.Windows.Forms.PictureBox();
			this.parameterControl_282B_1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl_2631_37 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.panelTop = new System.Windows.Forms.Panel();
			this.parameterDialogLabel1 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.panelForExpandablePanels.SuspendLayout();
			this.expandablePanelFieldbusCustomWords.SuspendLayout();
			this.expandablePanelFieldbusDataMapping.SuspendLayout();
			this.expandablePanelAlarmSuppression.SuspendLayout();
			this.expandablePanelFaultReaction.SuspendLayout();
			this.panelDependent_2343_000.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxInfo0x2341Sub1)).BeginInit();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).BeginInit();
			this.panelTop.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelForExpandablePanels
			// 
			this.panelForExpandablePanels.Controls.Add(this.expandablePanelFieldbusCustomWords);
			this.panelForExpandablePanels.Controls.Add(this.expandablePanelFieldbusDataMapping);
			this.panelForExpandablePanels.Controls.Add(this.expandablePanelAlarmSuppression);
			this.panelForExpandablePanels.Controls.Add(this.expandablePanelFaultReaction);
			resources.ApplyResources(this.panelForExpandablePanels, "panelForExpandablePanels");
			this.panelForExpandablePanels.Name = "panelForExpandablePanels";
			// 
			// expandablePanelFieldbusCustomWords
			// 
			this.expandablePanelFieldbusCustomWords.Controls.Add(this.panelContainerFieldbusCustomWords);
			resources.ApplyResources(this.expandablePanelFieldbusCustomWords, "expandablePanelFieldbusCustomWords");
			this.expandablePanelFieldbusCustomWords.ExpandedHeight = 815;
			this.expandablePanelFieldbusCustomWords.Name = "expandablePanelFieldbusCustomWords";
			this.expandablePanelFieldbusCustomWords.ExpandedChanged += new System.EventHandler(this.expandablePanelFieldbusCustomWords_ExpandedChanged);
			// 
			// panelContainerFieldbusCustomWords
			// 
			resources.ApplyResources(this.panelContainerFieldbusCustomWords, "panelContainerFieldbusCustomWords");
			this.panelContainerFieldbusCustomWords.Name = "panelContainerFieldbusCustomWords";
			// 
			// expandablePanelFieldbusDataMapping
			// 
			this.expandablePanelFieldbusDataMapping.Controls.Add(this.fieldbusMappingTableControl);
			this.expandablePanelFieldbusDataMapping.Controls.Add(this.parameterDialogLabelPdoSelection);
			this.expandablePanelFieldbusDataMapping.Controls.Add(this.cbxSelectedPdo);
			resources.ApplyResources(this.expandablePanelFieldbusDataMapping, "expandablePanelFieldbusDataMapping");
			this.expandablePanelFieldbusDataMapping.ExpandedHeight = 525;
			this.expandablePanelFieldbusDataMapping.Name = "expandablePanelFieldbusDataMapping";
			// 
			// fieldbusMappingTableControl
			// 
			this.fieldbusMappingTableControl.AppliedPdoType = Lanrovel.Gui.CommonDialogs.PdoType.None;
			resources.ApplyResources(this.fieldbusMappingTableControl, "fieldbusMappingTableControl");
			this.fieldbusMappingTableControl.MappingParameter = null;
			this.fieldbusMappingTableControl.Name = "fieldbusMappingTableControl";
			this.fieldbusMappingTableControl.ReadOnly = false;
			this.fieldbusMappingTableControl.ShowEdit = true;
			this.fieldbusMappingTableControl.ShowOnlyMappedParameter = false;
			this.fieldbusMappingTableControl.Title = null;
			// 
			// parameterDialogLabelPdoSelection
			// 
			resources.ApplyResources(this.parameterDialogLabelPdoSelection, "parameterDialogLabelPdoSelection");
			this.parameterDialogLabelPdoSelection.Name = "parameterDialogLabelPdoSelection";
			// 
			// cbxSelectedPdo
			// 
			this.cbxSelectedPdo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cbxSelectedPdo, "cbxSelectedPdo");
			this.cbxSelectedPdo.FormattingEnabled = true;
			this.cbxSelectedPdo.Items.AddRange(new object[] {
            resources.GetString("cbxSelectedPdo.Items"),
            resources.GetString("cbxSelectedPdo.Items1")});
			this.cbxSelectedPdo.Name = "cbxSelectedPdo";
			this.cbxSelectedPdo.SelectedIndexChanged += new System.EventHandler(this.cbxSelectedPdo_SelectedIndexChanged);
			// 
			// expandablePanelAlarmSuppression
			// 
			this.expandablePanelAlarmSuppression.Controls.Add(this.AlarmSuppressionControl);
			resources.ApplyResources(this.expandablePanelAlarmSuppression, "expandablePanelAlarmSuppression");
			this.expandablePanelAlarmSuppression.ExpandedHeight = 411;
			this.expandablePanelAlarmSuppression.Name = "expandablePanelAlarmSuppression";
			// 
			// AlarmSuppressionControl
			// 
			resources.ApplyResources(this.AlarmSuppressionControl, "AlarmSuppressionControl");
			this.AlarmSuppressionControl.Name = "AlarmSuppressionControl";
			// 
			// expandablePanelFaultReaction
			// 
			this.expandablePanelFaultReaction.Controls.Add(this.parameterControl_2342_003);
			this.expandablePanelFaultReaction.Controls.Add(this.parameterControl_2859_004);
			this.expandablePanelFaultReaction.Controls.Add(this.parameterControl_2344_001);
			this.expandablePanelFaultReaction.Controls.Add(this.labelText16);
			this.expandablePanelFaultReaction.Controls.Add(this.parameterControl_2859_003);
			this.expandablePanelFaultReaction.Controls.Add(this.parameterControl_2859_002);
			this.expandablePanelFaultReaction.Controls.Add(this.parameterControl_2859_001);
			this.expandablePanelFaultReaction.Controls.Add(this.labelText14);
			resources.ApplyResources(this.expandablePanelFaultReaction, "expandablePanelFaultReaction");
			this.expandablePanelFaultReaction.ExpandedHeight = 235;
			this.expandablePanelFaultReaction.Name = "expandablePanelFaultReaction";
			this.expandablePanelFaultReaction.ExpandedChanged += new System.EventHandler(this.expandablePanelFaultReaction_ExpandedChanged);
			// 
			// parameterControl_2342_003
			// 
			resources.ApplyResources(this.parameterControl_2342_003, "parameterControl_2342_003");
			this.parameterControl_2342_003.Name = "parameterControl_2342_003";
			this.parameterControl_2342_003.ParameterId = "I2342:3";
			this.parameterControl_2342_003.ParameterMonitor = this.parameterMonitorComponentFaultReaction;
			// 
			// parameterControl_2859_004
			// 
			this.parameterControl_2859_004.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.ControlLayout.DropdownControlStandardLayout;
			resources.ApplyResources(this.parameterControl_2859_004, "parameterControl_2859_004");
			this.parameterControl_2859_004.Name = "parameterControl_2859_004";
			this.parameterControl_2859_004.ParameterId = "I2859:4";
			this.parameterControl_2859_004.ParameterMonitor = this.parameterMonitorComponentFaultReaction;
			// 
			// parameterControl_2344_001
			// 
			this.parameterControl_2344_001.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.ControlLayout.DropdownControlStandardLayout;
			resources.ApplyResources(this.parameterControl_2344_001, "parameterControl_2344_001");
			this.parameterControl_2344_001.Name = "parameterControl_2344_001";
			this.parameterControl_2344_001.ParameterId = "I2344:1";
			this.parameterControl_2344_001.ParameterMonitor = this.parameterMonitorComponentFaultReaction;
			// 
			// labelText16
			// 
			resources.ApplyResources(this.labelText16, "labelText16");
			this.labelText16.Name = "labelText16";
			// 
			// parameterControl_2859_003
			// 
			this.parameterControl_2859_003.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.ControlLayout.DropdownControlStandardLayout;
			resources.ApplyResources(this.parameterControl_2859_003, "parameterControl_2859_003");
			this.parameterControl_2859_003.Name = "parameterControl_2859_003";
			this.parameterControl_2859_003.ParameterId = "I2859:3";
			this.parameterControl_2859_003.ParameterMonitor = this.parameterMonitorComponentFaultReaction;
			// 
			// parameterControl_2859_002
			// 
			this.parameterControl_2859_002.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.ControlLayout.DropdownControlStandardLayout;
			resources.ApplyResources(this.parameterControl_2859_002, "parameterControl_2859_002");
			this.parameterControl_2859_002.Name = "parameterControl_2859_002";
			this.parameterControl_2859_002.ParameterId = "I2859:2";
			this.parameterControl_2859_002.ParameterMonitor = this.parameterMonitorComponentFaultReaction;
			// 
			// parameterControl_2859_001
			// 
			this.parameterControl_2859_001.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.ControlLayout.DropdownControlStandardLayout;
			resources.ApplyResources(this.parameterControl_2859_001, "parameterControl_2859_001");
			this.parameterControl_2859_001.Name = "parameterControl_2859_001";
			this.parameterControl_2859_001.ParameterId = "I2859:1";
			this.parameterControl_2859_001.ParameterMonitor = this.parameterMonitorComponentFaultReaction;
			// 
			// labelText14
			// 
			resources.ApplyResources(this.labelText14, "labelText14");
			this.labelText14.Name = "labelText14";
			// 
			// labelText1
			// 
			resources.ApplyResources(this.labelText1, "labelText1");
			this.labelText1.Name = "labelText1";
			// 
			// parameterControl_2341_001
			// 
			this.parameterControl_2341_001.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.ControlLayout.DropdownControlStandardLayout;
			resources.ApplyResources(this.parameterControl_2341_001, "parameterControl_2341_001");
			this.parameterControl_2341_001.Name = "parameterControl_2341_001";
			this.parameterControl_2341_001.ParameterId = "I2341:1";
			this.parameterControl_2341_001.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_2342_001
			// 
			this.parameterControl_2342_001.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.ControlLayout.DropdownControlStandardLayout;
			resources.ApplyResources(this.parameterControl_2342_001, "parameterControl_2342_001");
			this.parameterControl_2342_001.Name = "parameterControl_2342_001";
			this.parameterControl_2342_001.ParameterId = "I2342:1";
			this.parameterControl_2342_001.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// panelDependent_2343_000
			// 
			this.panelDependent_2343_000.Controls.Add(this.pictureBoxInfo0x2341Sub1);
			this.panelDependent_2343_000.Controls.Add(this.profibusDipSwitchControl1);
			this.panelDependent_2343_000.Controls.Add(this.parameterControl_2343_000);
			resources.ApplyResources(this.panelDependent_2343_000, "panelDependent_2343_000");
			this.panelDependent_2343_000.Name = "panelDependent_2343_000";
			// 
			// pictureBoxInfo0x2341Sub1
			// 
			resources.ApplyResources(this.pictureBoxInfo0x2341Sub1, "pictureBoxInfo0x2341Sub1");
			this.pictureBoxInfo0x2341Sub1.Name = "pictureBoxInfo0x2341Sub1";
			this.pictureBoxInfo0x2341Sub1.TabStop = false;
			this.toolTip1.SetToolTip(this.pictureBoxInfo0x2341Sub1, resources.GetString("pictureBoxInfo0x2341Sub1.ToolTip"));
			// 
			// profibusDipSwitchControl1
			// 
			resources.ApplyResources(this.profibusDipSwitchControl1, "profibusDipSwitchControl1");
			this.profibusDipSwitchControl1.Name = "profibusDipSwitchControl1";
			this.profibusDipSwitchControl1.ParameterId = "I2343:0";
			this.profibusDipSwitchControl1.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_2343_000
			// 
			this.parameterControl_2343_000.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.ControlLayout.RadioButtonStandardLayout;
			resources.ApplyResources(this.parameterControl_2343_000, "parameterControl_2343_000");
			this.parameterControl_2343_000.Name = "parameterControl_2343_000";
			this.parameterControl_2343_000.ParameterId = "I2343:0";
			this.parameterControl_2343_000.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// labelText3
			// 
			resources.ApplyResources(this.labelText3, "labelText3");
			this.labelText3.Name = "labelText3";
			// 
			// parameterControl_2342_002
			// 
			this.parameterControl_2342_002.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.ControlLayout.DropdownControlStandardLayout;
			resources.ApplyResources(this.parameterControl_2342_002, "parameterControl_2342_002");
			this.parameterControl_2342_002.Name = "parameterControl_2342_002";
			this.parameterControl_2342_002.ParameterId = "I2342:2";
			this.parameterControl_2342_002.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.lblRunReverseCCW);
			this.panel1.Controls.Add(this.lblRunForwardCW);
			this.panel1.Controls.Add(this.lblStartReverseCCW);
			this.panel1.Controls.Add(this.lblStartForwardCW);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// lblRunReverseCCW
			// 
			resources.ApplyResources(this.lblRunReverseCCW, "lblRunReverseCCW");
			this.lblRunReverseCCW.Name = "lblRunReverseCCW";
			// 
			// lblRunForwardCW
			// 
			resources.ApplyResources(this.lblRunForwardCW, "lblRunForwardCW");
			this.lblRunForwardCW.Name = "lblRunForwardCW";
			// 
			// lblStartReverseCCW
			// 
			resources.ApplyResources(this.lblStartReverseCCW, "lblStartReverseCCW");
			this.lblStartReverseCCW.Name = "lblStartReverseCCW";
			// 
			// lblStartForwardCW
			// 
			resources.ApplyResources(this.lblStartForwardCW, "lblStartForwardCW");
			this.lblStartForwardCW.Name = "lblStartForwardCW";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// pictureBoxWarning
			// 
			this.pictureBoxWarning.Image = Resource.message_warning_40x40;
			resources.ApplyResources(this.pictureBoxWarning, "pictureBoxWarning");
			this.pictureBoxWarning.Name = "pictureBoxWarning";
			this.pictureBoxWarning.TabStop = false;
			// 
			// parameterControl_282B_1
			// 
			this.parameterControl_282B_1.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.ControlLayout.DropdownControlStandardLayout;
			resources.ApplyResources(this.parameterControl_282B_1, "parameterControl_282B_1");
			this.parameterControl_282B_1.Name = "parameterControl_282B_1";
			this.parameterControl_282B_1.ParameterId = "I282B:1";
			this.parameterControl_282B_1.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_2631_37
			// 
			this.parameterControl_2631_37.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.ControlLayout.DropdownControlStandardLayout;
			resources.ApplyResources(this.parameterControl_2631_37, "parameterControl_2631_37");
			this.parameterControl_2631_37.Name = "parameterControl_2631_37";
			this.parameterControl_2631_37.ParameterId = "I2631:37";
			this.parameterControl_2631_37.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// panelTop
			// 
			this.panelTop.Controls.Add(this.parameterDialogLabel1);
			this.panelTop.Controls.Add(this.parameterControl_2631_37);
			this.panelTop.Controls.Add(this.panel1);
			this.panelTop.Controls.Add(this.labelText1);
			this.panelTop.Controls.Add(this.label1);
			this.panelTop.Controls.Add(this.parameterControl_2341_001);
			this.panelTop.Controls.Add(this.pictureBoxWarning);
			this.panelTop.Controls.Add(this.parameterControl_2342_001);
			this.panelTop.Controls.Add(this.parameterControl_282B_1);
			this.panelTop.Controls.Add(this.panelDependent_2343_000);
			this.panelTop.Controls.Add(this.parameterControl_2342_002);
			this.panelTop.Controls.Add(this.labelText3);
			resources.ApplyResources(this.panelTop, "panelTop");
			this.panelTop.Name = "panelTop";
			// 
			// parameterDialogLabel1
			// 
			resources.ApplyResources(this.parameterDialogLabel1, "parameterDialogLabel1");
			this.parameterDialogLabel1.Name = "parameterDialogLabel1";
			// 
			// ProfibusControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panelForExpandablePanels);
			this.Controls.Add(this.panelTop);
			this.Name = "ProfibusControl";
			this.Controls.SetChildIndex(this.panelTop, 0);
			this.Controls.SetChildIndex(this.panelForExpandablePanels, 0);
			this.panelForExpandablePanels.ResumeLayout(false);
			this.expandablePanelFieldbusCustomWords.ResumeLayout(false);
			this.expandablePanelFieldbusDataMapping.ResumeLayout(false);
			this.expandablePanelAlarmSuppression.ResumeLayout(false);
			this.expandablePanelAlarmSuppression.PerformLayout();
			this.expandablePanelFaultReaction.ResumeLayout(false);
			this.panelDependent_2343_000.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxInfo0x2341Sub1)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).EndInit();
			this.panelTop.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
