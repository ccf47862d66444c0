/*
 * Builds a parameter dialog page with fixed parameter controls at the top and three expandable
 * panels below them: fieldbus custom words, a PDO mapping table, and alarm suppression. Initialize
 * must run after construction. It creates the custom words control, fills four labels from device
 * parameter names and loads the mapping table, then sets the initialized flag that gates the PDO
 * combo box handler. OnShow and OnHide attach and detach the mapping table's reload events. The
 * custom words monitor runs only while its panel is expanded and the page is shown.
 */
namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.IoLink
{
	using Lanrovel.Engineering;
	using Lanrovel.Gui.CommonDialogs;
	using Lanrovel.Gui.Deviceixxx.ParameterDialogs.AlarmSuppression;
	using Lanrovel.Gui.Deviceixxx.ParameterDialogs.FieldbusCustomWords;
	using Lanrovel.Gui.ParameterDialogs;
	using Lanrovel.Gui.ParameterToolbox;
	using Lanrovel.GuiToolbox;
	using Lanrovel.Model.Device;
	using Lanrovel.Model.ProjectManager;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows.Forms;

	/// <summary>
	/// IO-Link parameter dialog control
	/// </summary>
	public class IoLinkControl : ParameterDialogBase
	{
		#region members
		/// <summary>
		/// The field bus custom words control
		/// </summary>
		private FieldbusCustomWordsControl fieldbusCustomWordsControl;

		/// <summary>
		/// A flag which indicate that the initialization is finished
		/// </summary>
		private Boolean initialized;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="IoLinkControl"/> class.
		/// </summary>
		public IoLinkControl()
		{
			// Only the designer-built controls exist after this call; fieldbusCustomWordsControl
			// stays null until Initialize, and OnShow, OnHide and the expand handler use it
			// without a null check.
			this.InitializeComponent();
		}

		/// <summary>
		/// Initializes the ParameterDialog
		/// </summary>
		/// <param name="device">The device.</param>
		/// <param name="description">The description.</param>
		/// <param name="container">The container.</param>
		public override void Initialize(IDevice device, IParameterDialogDescription description, IParameterDialogContainer container)
		{
			base.Initialize(device, description, container);

			// The custom words control is created here rather than in InitializeComponent because
			// it needs the device and the dialog container, and it is docked at the top of its
			// host panel.
			this.fieldbusCustomWordsControl = new FieldbusCustomWordsControl();
			this.fieldbusCustomWordsControl.Initialize(device, this.ParameterDialogContainer);
			this.panelContainerFieldbusCustomWords.Controls.Add(this.fieldbusCustomWordsControl);
			this.fieldbusCustomWordsControl.Dock = DockStyle.Top;

			// Both panels start collapsed, so the first OnShow stops the custom words monitor
			// instead of starting it.
			this.expandablePanelFieldbusDataMapping.IsExpanded = false;
			this.expandablePanelFieldbusCustomWords.IsExpanded = false;

			// This raises SelectedIndexChanged, but initialized is still false, so the handler
			// returns; the table is set up explicitly below instead.
			this.cbxSelectedPdo.SelectedIndex = 0;

			// The labels take the display names of sub-indices 6 to 9 of index 0x2631, each but
			// the last followed by ", ", so together they read as one comma-separated list.
			this.lblStartForwardCW.Text = Defines.GetDisplayNameAfterColonOrComplete(device, new Engineering.Parameter.Contracts.Model.IndexId(0x2631, 6)) + ", ";
			this.lblStartReverseCCW.Text = Defines.GetDisplayNameAfterColonOrComplete(device, new Engineering.Parameter.Contracts.Model.IndexId(0x2631, 7)) + ", ";
			this.lblRunForwardCW.Text = Defines.GetDisplayNameAfterColonOrComplete(device, new Engineering.Parameter.Contracts.Model.IndexId(0x2631, 8)) + ", ";
			this.lblRunReverseCCW.Text = Defines.GetDisplayNameAfterColonOrComplete(device, new Engineering.Parameter.Contracts.Model.IndexId(0x2631, 9));

			this.fieldbusMappingTableControl.ShowOnlyMappedParameter = true;
			// The table starts on mapping parameter 0x24E0 sub 0, the same one the RPDO branch
			// uses, but with PdoType.UNKNOWN until a selection change applies a concrete type.
			this.fieldbusMappingTableControl.Initialize(device, new Engineering.Parameter.Contracts.Model.IndexId(0x24E0, 0), 12, 96, true, "", PdoType.UNKNOWN);
			this.fieldbusMappingTableControl.RefreshData();

			this.InitializeAlarmSuppressionPanel(device);

			// Set last so that selection changes raised during setup do not refresh the table.
			this.initialized = true;
		}


		private void InitializeAlarmSuppressionPanel(IDevice device)
		{
			// The panel is shown only when parameter 0x285C sub 1 exists and the error list has at
			// least one entry; a null list counts as empty.
			var parameterManager = SystemManager.GetService<Lanrovel.Engineering.Parameter.Contracts.Services.IParameterManager>();
			var parameter = parameterManager.GetParameter(device,
				new Engineering.Parameter.Contracts.Model.IndexId(0x285C, 1)
			);

			var effectivesErrors = new ErrorListRetriever(device).GetErrorList();
			bool hasErrorsToShow = effectivesErrors != null && effectivesErrors.Any();

			if (parameter != null && hasErrorsToShow)
			{
				this.expandablePanelAlarmSuppression.IsExpanded = false;

				this.AlarmSuppressionControl.Initialize(device, effectivesErrors);
			}
			else
			{
				// Without the parameter or errors, the panel is hidden rather than shown empty,
				// and AlarmSuppressionControl is never initialized.
				this.expandablePanelAlarmSuppression.Hide();
			}
		}

		/// <summary>
		/// Called when [show].
		/// </summary>
		public override void OnShow()
		{
			base.OnShow();

			// The null check covers the state after Dispose, which sets the table field to null.
			if (this.fieldbusMappingTableControl != null)
			{
				this.fieldbusMappingTableControl.ReloadDataStart += this.fieldbusMappingTableControl_ReloadDataStart;
				this.fieldbusMappingTableControl.ReloadDataFinished += this.fieldbusMappingTableControl_ReloadDataFinished;
				this.fieldbusMappingTableControl.OnShow();
			}

			// Same rule as the expand handler: monitoring runs only while the custom words panel
			// is expanded.
			if (this.expandablePanelFieldbusCustomWords.IsExpanded == true)
			{
				this.fieldbusCustomWordsControl.ParameterMonitorComponent.Start();
			}
			else
			{
				this.fieldbusCustomWordsControl.ParameterMonitorComponent.Stop();
			}
		}

		/// <summary>
		/// Called when [hide].
		/// </summary>
		public override void OnHide()
		{
			// Monitoring stops before the table's events are detached and before the base hide
			// runs.
			this.fieldbusCustomWordsControl.ParameterMonitorComponent.Stop();

			if (this.fieldbusMappingTableControl != null)
			{
				this.fieldbusMappingTableControl.ReloadDataStart -= this.fieldbusMappingTableControl_ReloadDataStart;
				this.fieldbusMappingTableControl.ReloadDataFinished -= this.fieldbusMappingTableControl_ReloadDataFinished;
				this.fieldbusMappingTableControl.OnHide();
			}

			base.OnHide();
		}

		/// <summary>
		/// Called when the reload data finished.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="eventArgs">The event arguments.</param>
		private void fieldbusMappingTableControl_ReloadDataFinished(object sender, EventArgs eventArgs)
		{
			// Selection is allowed again once the table has finished reloading.
			this.cbxSelectedPdo.Enabled = true;
		}

		/// <summary>
		/// Called when the reload data started.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="eventArgs">The event arguments.</param>
		private void fieldbusMappingTableControl_ReloadDataStart(object sender, EventArgs eventArgs)
		{
			// While the table reloads, the combo box is disabled, so the PDO type cannot change
			// mid-reload.
			this.cbxSelectedPdo.Enabled = false;
		}

		/// <summary>
		/// Expanded field bus custom words changed
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">Event parameters</param>
		private void expandablePanelFieldbusCustomWords_ExpandedChanged(object sender, EventArgs e)
		{
			if (this.expandablePanelFieldbusCustomWords.IsExpanded == true)
			{
				this.fieldbusCustomWordsControl.ParameterMonitorComponent.Start();
			}
			else
			{
				this.fieldbusCustomWordsControl.ParameterMonitorComponent.Stop();
			}
		}

		/// <summary>
		/// Called when the selection of the pdo in combo box has changed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void cbxSelectedPdo_SelectedIndexChanged(object sender, EventArgs e)
		{
			//# Do nothing if not initialized completey

			if (!this.initialized)
			{
				// Returns during Initialize, when setting the first index would otherwise refresh
				// a table that is not yet configured.
				return;
			}

			//# Show selected Pdo in table content

			if (this.cbxSelectedPdo.SelectedItem.ToString() == "RPDO")
			{
				// Reached only when the item text is exactly "RPDO"; items come from resource
				// strings, so text matching neither branch leaves the table unchanged.
				this.fieldbusMappingTableControl.MappingParameter = new Engineering.Parameter.Contracts.Model.IndexId(0x24E0, 0);
				this.fieldbusMappingTableControl.AppliedPdoType = PdoType.RPDO;
				this.fieldbusMappingTableControl.RefreshData();
			}
			else if (this.cbxSelectedPdo.SelectedItem.ToString() == "TPDO")
			{
				// TPDO maps through index 0x24E1 sub 0, while RPDO uses 0x24E0.
				this.fieldbusMappingTableControl.MappingParameter = new Engineering.Parameter.Contracts.Model.IndexId(0x24E1, 0);
				this.fieldbusMappingTableControl.AppliedPdoType = PdoType.TPDO;
				this.fieldbusMappingTableControl.RefreshData();
			}
		}

		#region IDisposable Support

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		/// <param name="disposing">
		/// <see langword="true" /> to release both managed and unmanaged resources; <see langword="false" /> to release only unmanaged resources.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			// The mapping table is disposed and nulled only when disposing and components is
			// non-null; after that, OnShow and OnHide skip it.
			if (disposing && (this.components != null))
			{
				if (this.fieldbusMappingTableControl != null)
				{
					this.fieldbusMappingTableControl.Dispose();
					this.fieldbusMappingTableControl = null;
				}

				this.components.Dispose();
			}
			// The base dispose runs in every case, including finalizer-driven calls where
			// disposing is false.
			base.Dispose(disposing);
		}
		#endregion

		/// <summary>
		/// Initializes the components.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IoLinkControl));
			this.panelTop = new Panel();
			this.panel1 = new Panel();
			this.lblRunReverseCCW = new Label();
			this.lblRunForwardCW = new Label();
			this.lblStartReverseCCW = new Label();
			this.lblStartForwardCW = new Label();
			this.label1 = new Label();
			this.pictureBoxWarning = new PictureBox();
			this.parameterControl_282B_1 = new ParameterControl();
			this.parameterControl_2631_37 = new ParameterControl();

			this.panelForExpandablePanels = new Panel();
			this.expandablePanelFieldbusCustomWords = new ExpandablePanel();
			this.panelContainerFieldbusCustomWords = new Panel();

			this.expandablePanelFieldbusDataMapping = new ExpandablePanel();
			this.parameterControl0X231DSub0 = new ParameterControl();
			this.fieldbusMappingTableControl = new FieldbusMappingTableControl();
			this.parameterDialogLabelAssemblySelection = new ParameterDialogLabel();
			this.cbxSelectedPdo = new ComboBox();
			this.expandablePanelAlarmSuppression = new ExpandablePanel();
			this.AlarmSuppressionControl = new AlarmSuppressionControl();

			this.panelTop.SuspendLayout();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).BeginInit();
			this.panelForExpandablePanels.SuspendLayout();
			this.expandablePanelFieldbusCustomWords.SuspendLayout();
			this.expandablePanelFieldbusDataMapping.SuspendLayout();
			this.expandablePanelAlarmSuppression.SuspendLayout();
			this.SuspendLayout();

			//
			// panelTop
			//
			this.panelTop.Controls.Add(this.panel1);
			this.panelTop.Controls.Add(this.label1);
			this.panelTop.Controls.Add(this.pictureBoxWarning);
			this.panelTop.Controls.Add(this.parameterControl_282B_1);
			this.panelTop.Controls.Add(this.parameterControl_2631_37);
			resources.ApplyResources(this.panelTop, "panelTop");
			this.panelTop.Name = "panelTop";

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
			this.pictureBoxWarning.Image = global::Lanrovel.Gui.Deviceixxx.ParameterDialogs.Resource.message_warning_40x40;
			resources.ApplyResources(this.pictureBoxWarning, "pictureBoxWarning");
			this.pictureBoxWarning.Name = "pictureBoxWarning";
			this.pictureBoxWarning.TabStop = false;

			//
			// parameterControl_282B_1
			//
			this.parameterControl_282B_1.LanrovelLayout = 1;
			resources.ApplyResources(this.parameterControl_282B_1, "parameterControl_282B_1");
			this.parameterControl_282B_1.Name = "parameterControl_282B_1";
			this.parameterControl_282B_1.ParameterId = "I282B:1";
			this.parameterControl_282B_1.ParameterMonitor = this.parameterMonitorComponent;
			//
			// parameterControl_2631_37
			//
			this.parameterControl_2631_37.LanrovelLayout = 1;
			resources.ApplyResources(this.parameterControl_2631_37, "parameterControl_2631_37");
			this.parameterControl_2631_37.Name = "parameterControl_2631_37";
			this.parameterControl_2631_37.ParameterId = "I2631:37";
			this.parameterControl_2631_37.ParameterMonitor = this.parameterMonitorComponent;

			//
			// panel for expandable panels
			//
			this.panelForExpandablePanels.Controls.Add(this.expandablePanelFieldbusCustomWords);
			this.panelForExpandablePanels.Controls.Add(this.expandablePanelFieldbusDataMapping);
			this.panelForExpandablePanels.Controls.Add(this.expandablePanelAlarmSuppression);
			resources.ApplyResources(this.panelForExpandablePanels, "panelForExpandablePanels");
			this.panelForExpandablePanels.Name = "panelForExpandablePanels";

			//
			// expandablePanelFieldbusCustomWords
			//
			this.expandablePanelFieldbusCustomWords.Controls.Add(this.panelContainerFieldbusCustomWords);
			resources.ApplyResources(this.expandablePanelFieldbusCustomWords, "expandablePanelFieldbusCustomWords");
			this.expandablePanelFieldbusCustomWords.ExpandedHeight = 815;
			this.expandablePanelFieldbusCustomWords.Name = "expandablePanelFieldbusCustomWords";
			this.expandablePanelFieldbusCustomWords.ExpandedChanged += new EventHandler(this.expandablePanelFieldbusCustomWords_ExpandedChanged);

			//
			// panelContainerFieldbusCustomWords
			//
			resources.ApplyResources(this.panelContainerFieldbusCustomWords, "panelContainerFieldbusCustomWords");
			this.panelContainerFieldbusCustomWords.Name = "panelContainerFieldbusCustomWords";

			//
			// expandablePanelFieldbusDataMapping
			//
			this.expandablePanelFieldbusDataMapping.Controls.Add(this.parameterControl0X231DSub0);
			this.expandablePanelFieldbusDataMapping.Controls.Add(this.fieldbusMappingTableControl);
			this.expandablePanelFieldbusDataMapping.Controls.Add(this.parameterDialogLabelAssemblySelection);
			this.expandablePanelFieldbusDataMapping.Controls.Add(this.cbxSelectedPdo);
			resources.ApplyResources(this.expandablePanelFieldbusDataMapping, "expandablePanelFieldbusDataMapping");
			this.expandablePanelFieldbusDataMapping.ExpandedHeight = 480;
			this.expandablePanelFieldbusDataMapping.Name = "expandablePanelFieldbusDataMapping";

			//
			// parameterControl0X231DSub0
			//
			this.parameterControl0X231DSub0.LanrovelLayout = 1;
			resources.ApplyResources(this.parameterControl0X231DSub0, "parameterControl0X231DSub0");
			this.parameterControl0X231DSub0.Name = "parameterControl0X231DSub0";
			this.parameterControl0X231DSub0.ParameterId = "I231D:0";
			this.parameterControl0X231DSub0.ParameterMonitor = this.parameterMonitorComponent;

			// 
			// fieldbusMappingTableControl
			// 
			resources.ApplyResources(this.fieldbusMappingTableControl, "fieldbusMappingTableControl");
			this.fieldbusMappingTableControl.AppliedPdoType = Lanrovel.Gui.CommonDialogs.PdoType.UNKNOWN;
			this.fieldbusMappingTableControl.MappingParameter = null;
			this.fieldbusMappingTableControl.Name = "fieldbusMappingTableControl";
			this.fieldbusMappingTableControl.ReadOnly = false;
			this.fieldbusMappingTableControl.ShowEdit = true;
			this.fieldbusMappingTableControl.ShowOnlyMappedParameter = false;
			this.fieldbusMappingTableControl.Title = null;

			//
			// parameterDialogLabelAssemblySelection
			//
			resources.ApplyResources(this.parameterDialogLabelAssemblySelection, "parameterDialogLabelAssemblySelection");
			this.parameterDialogLabelAssemblySelection.Name = "parameterDialogLabelAssemblySelection";

			//
			// cbxSelectedPdo
			//
			this.cbxSelectedPdo.DropDownStyle = ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cbxSelectedPdo, "cbxSelectedPdo");
			this.cbxSelectedPdo.FormattingEnabled = true;
			this.cbxSelectedPdo.Items.AddRange(new object[] {
			resources.GetString("cbxSelectedPdo.Items"),
			resources.GetString("cbxSelectedPdo.Items1")});
			this.cbxSelectedPdo.Name = "cbxSelectedPdo";
			this.cbxSelectedPdo.SelectedIndexChanged += new EventHandler(this.cbxSelectedPdo_SelectedIndexChanged);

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
			// IoLinkControl
			//
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.panelForExpandablePanels);
			this.Controls.Add(this.panelTop);
			this.Name = "IoLinkControl";
			this.Controls.SetChildIndex(this.panelTop, 0);
			this.Controls.SetChildIndex(this.panelForExpandablePanels, 0);

			this.panelTop.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).EndInit();
			this.panelForExpandablePanels.ResumeLayout(false);
			this.expandablePanelFieldbusCustomWords.ResumeLayout(false);
			this.expandablePanelFieldbusDataMapping.ResumeLayout(false);
			this.expandablePanelAlarmSuppression.ResumeLayout(false);
			this.expandablePanelAlarmSuppression.PerformLayout();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The container components.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private Panel panelTop;
		private Panel panelForExpandablePanels;
		private ExpandablePanel expandablePanelFieldbusDataMapping;
		private ParameterDialogLabel parameterDialogLabelAssemblySelection;
		/// <summary>
		/// Holds the two resource items; the handler matches them against the texts "RPDO" and
		/// "TPDO".
		/// </summary>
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
		/// <summary>
		/// Set to null in Dispose, which is why its users check for null.
		/// </summary>
		private FieldbusMappingTableControl fieldbusMappingTableControl;
		private ParameterControl parameterControl0X231DSub0;
		private ExpandablePanel expandablePanelAlarmSuppression;
		/// <summary>
		/// Initialized only when the alarm suppression panel is kept visible.
		/// </summary>
		private AlarmSuppressionControl AlarmSuppressionControl;
	}
}
