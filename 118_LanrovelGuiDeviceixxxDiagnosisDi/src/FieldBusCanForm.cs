/*
 * Shows a device's CAN fieldbus diagnostics in a Windows Forms view. Live parameter values, status
 * LEDs, heartbeat node addresses and a PDO mapping table are all fed through one shared monitor
 * component. Initialize must be called after construction. It binds and starts the monitor, then
 * compares two subindices of 0x231F to choose between the CAN panel and a warning panel, and then
 * sets up the mapping table. The value-component handlers react to results as the monitor delivers
 * them. Closing the form stops the monitor.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.CommonDialogs;
using Lanrovel.Gui.Common;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.CanOpen;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.GuiToolbox;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.Deviceixxx.DiagnosisDialogs.DiagnosticDialogs
{
	public class FieldBusCanForm : Form
	{
		#region fields

		/// <summary>
		/// Both subindices of 0x231F are read once in Initialize; if their integer values differ,
		/// the warning panel replaces the CAN panel.
		/// </summary>
		private static readonly IndexId ParameterId231FSub1 = new IndexId(0x231F, 1);
		private static readonly IndexId ParameterId231FSub2 = new IndexId(0x231F, 2);

		/// <summary>
		/// Set only at the end of Initialize, so the combo box handler ignores selection changes
		/// made while the form is still being set up, including SelectedIndex = 0.
		/// </summary>
		private bool initialized;

		private IContainer components;
		/// <summary>
		/// Every parameter control, LED and value component is bound to this monitor in
		/// InitializeComponent, so nothing updates until Initialize starts it.
		/// </summary>
		private ParameterMonitorComponent parameterMonitorComponent;
		private ParameterControl parameterControl_2302_001;
		private ParameterControl parameterControl_2302_002;
		private CanOpenDipSwitchControl canOpenDipSwitchControl1;
		private ParameterControl parameterControl_2303_000;
		private ParameterControl parameterControl_2309_000;
		private ParameterControl parameterControl_2308_000;
		private System.Windows.Forms.Panel panelCan;
		private LedControl ledControl_2308_000;
		private ParameterValueComponent parameterValueComponent_2308_000;
		private LedControl ledControl_2309_000;
		private ParameterValueComponent parameterValueComponent_2309_000;
		private ParameterDialogLabel parameterDialogLabelCanOpen;
		private LedControl ledControl_2307_000_2;
		private LedControl ledControl_2307_000_1;
		private ParameterDialogLabel parameterDialogLabelTimeoutStatus;
		private LedControl ledControl_2307_000_0;
		private ParameterControl parameterControl_230B_000;
		private ParameterControl parameterControl_230A_010;
		private ParameterControl parameterControl_230A_009;
		private ParameterControl parameterControl_230A_007;
		private ParameterControl parameterControl_230A_006;
		private ParameterControl parameterControl_230A_005;
		private ParameterControl parameterControl_230A_003;
		private ParameterControl parameterControl_230A_002;
		private ParameterControl parameterControl_230A_001;
		private ParameterDialogLabel parameterDialogLabelTelegramCounter;
		private System.Windows.Forms.Panel panelWarning;
		private System.Windows.Forms.PictureBox pictureBoxWarning;
		private System.Windows.Forms.Label labelWorkaroundi510;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label labelWorkaroundi550;
		private System.Windows.Forms.TextBox textBoxNodeAddress4;
		private System.Windows.Forms.TextBox textBoxNodeAddress3;
		private System.Windows.Forms.TextBox textBoxNodeAddress2;
		private System.Windows.Forms.TextBox textBoxNodeAddress1;
		private LedControl ledControlHeartbeatTimeout4;
		private LedControl ledControlHeartbeatTimeout3;
		private LedControl ledControlHeartbeatTimeout2;
		private ParameterDialogLabel parameterDialogLabel1;
		private LedControl ledControlHeartbeatTimeout1;
		private ParameterValueComponent parameterValueComponent_1016_001;
		private ParameterValueComponent parameterValueComponent_1016_002;
		private ParameterValueComponent parameterValueComponent_1016_003;
		private ParameterValueComponent parameterValueComponent_1016_004;
		private FieldbusMappingTableControl fieldbusMappingTableControl;
		private ParameterDialogLabel parameterDialogLabelPdoSelection;
		private System.Windows.Forms.ComboBox cbxSelectedPdo;

		#endregion fields

		#region properties

		private IDevice Device { get; set; }

		#endregion properties

		#region constructors

		public FieldBusCanForm()
		{
			this.InitializeComponent();
		}

		#endregion constructors

		#region methods

		/// <summary>
		/// The CAN panel is made visible first, so it stays the default whenever the 0x231F check
		/// is skipped. If IParameterManager is unavailable the method returns early, leaving the
		/// mapping table unset and initialized false, so the combo box handler does nothing.
		/// </summary>
		public void Initialize(IDevice device)
		{
			Device = device;

			// show can version
			this.panelCan.Visible = true;
			this.panelWarning.Visible = false;

			this.parameterMonitorComponent.Initialize(device);
			this.parameterMonitorComponent.Start();

			var indexParameterManager = SystemManager.GetService<IIndexParameterManager>();
			var parameterManager = SystemManager.GetService<IParameterManager>();
			if (parameterManager == null) return;
			var parameter231FSub1 = parameterManager.GetParameter(device, ParameterId231FSub1);
			var parameter231FSub2 = parameterManager.GetParameter(device, ParameterId231FSub2);
			// Both values are read directly rather than through the monitor. A null or failed read
			// skips the comparison and keeps the CAN panel.
			var parameter231F1 = indexParameterManager.Read(parameter231FSub1);
			var parameter231F2 = indexParameterManager.Read(parameter231FSub2);
			if (parameter231F1 != null && parameter231F2 != null && !parameter231F1.HasError && !parameter231F2.HasError)
			{
				// Example: subindex values 1 and 1 keep the CAN panel; 1 and 2 hide it and show
				// the warning panel.
				if (Convert.ToInt32(parameter231F1.ParameterValue.Value,CultureInfo.InvariantCulture) != Convert.ToInt32(parameter231F2.ParameterValue.Value, CultureInfo.InvariantCulture))
				{
					this.panelCan.Visible = false;
					this.panelWarning.Visible = true;

					// Exactly one of the two workaround labels is shown, chosen by Defines.Isi510
					// for this device.
					if (Defines.Isi510(device))
					{
						this.labelWorkaroundi510.Visible = true;
						this.labelWorkaroundi550.Visible = false;
					}
					else
					{
						this.labelWorkaroundi510.Visible = false;
						this.labelWorkaroundi550.Visible = true;
					}
				}
			}

			//GUI Changes
			cbxSelectedPdo.SelectedIndex = 0;
			// The combo box stays disabled until the mapping table raises ReloadDataFinished. The
			// handlers are attached before RefreshData so the first reload is also covered.
			cbxSelectedPdo.Enabled = false;
			fieldbusMappingTableControl.ReloadDataStart += this.FieldbusMappingTableControlOnReloadDataStart;
			fieldbusMappingTableControl.ReloadDataFinished += this.FieldbusMappingTableControlOnReloadDataFinished;
			// The table starts on 0x1600 sub 0, which is the same parameter the combo box handler
			// uses for "RPDO1".
			fieldbusMappingTableControl.Initialize(device, new IndexId(0x1600, 0), 8, 64
				, true, "RPDO 1 - Mapping", PdoType.CanOpen);
			// Overrides the ShowEdit = true set in InitializeComponent.
			fieldbusMappingTableControl.ShowEdit = false;
			fieldbusMappingTableControl.RefreshData();

			initialized = true;
		}

		/// <summary>
		/// Together with the start handler, this keeps the PDO selection locked while a reload is
		/// running, so the mapping parameter cannot be switched mid-reload.
		/// </summary>
		private void FieldbusMappingTableControlOnReloadDataFinished(object sender, EventArgs eventArgs)
		{
			cbxSelectedPdo.Enabled = true;
		}

		private void FieldbusMappingTableControlOnReloadDataStart(object sender, EventArgs eventArgs)
		{
			cbxSelectedPdo.Enabled = false;
		}

		/// <summary>
		/// Stops the monitor started in Initialize.
		/// </summary>
		private void FieldBusCanForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			this.parameterMonitorComponent.Stop();
		}

		#endregion methods

		/// <summary>
		/// Null or failed results leave the LED as it was. A value of 5 lights it green; any other
		/// value lights it red. LedState is set false and then true after the colour change, so the
		/// LED always ends lit.
		/// </summary>
		private void parameterValueComponent_2308_000_ParameterResultNotified(object sender, ParameterResultEventArgs e)
		{
			if (e.ParameterResult == null)
				return;

			if (e.ParameterResult.HasError)
			{
				return;
			}

			if (Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture) == 5)
			{
				ledControl_2308_000.LedColor = LedColorStyle.Green;
				ledControl_2308_000.LedState = false;
				ledControl_2308_000.LedState = true;
			}
			else
			{
				ledControl_2308_000.LedColor = LedColorStyle.Red;
				ledControl_2308_000.LedState = false;
				ledControl_2308_000.LedState = true;
			}
		}

		/// <summary>
		/// Results whose source is the manager rather than the device switch the LED off. Otherwise
		/// 1 gives green, 2 or 3 give orange, and any other value (for example 0) switches it off.
		/// Failed results change nothing.
		/// </summary>
		private void parameterValueComponent_2309_000_ParameterResultNotified(object sender, ParameterResultEventArgs e)
		{
			if (e.ParameterResult == null)
				return;

			if (e.ParameterResult.HasError)
			{
				return;
			}

			if (e.ParameterResult.DataSource == ParameterValueDataSource.Manager)
			{
				ledControl_2309_000.LedState = false;
				return;
			}

			var state = Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
			if (state == 1)
			{
				ledControl_2309_000.LedColor = LedColorStyle.Green;
				ledControl_2309_000.LedState = false;
				ledControl_2309_000.LedState = true;
			}
			else if (state == 2 || state == 3)
			{
				ledControl_2309_000.LedColor = LedColorStyle.Orange;
				ledControl_2309_000.LedState = false;
				ledControl_2309_000.LedState = true;
			}
			else
			{
				ledControl_2309_000.LedState = false;
			}
		}

		/// <summary>
		/// The background colour shows where the value came from: ReadError on failure (the text
		/// keeps its previous value), the offline colour for manager data, and the device colour
		/// otherwise. The 1016 handlers for subindices 2 to 4 follow the same steps for their own
		/// text boxes.
		/// </summary>
		private void parameterValueComponent_1016_001_ParameterResultNotified(object sender, ParameterResultEventArgs e)
		{
			if (e.ParameterResult == null)
				return;

			if (e.ParameterResult.HasError)
			{
				textBoxNodeAddress1.BackColor = Colors.ReadError;
				return;
			}
			if (e.ParameterResult.DataSource == ParameterValueDataSource.Manager)
			{
				textBoxNodeAddress1.BackColor = Colors.OfflineReadOnlyValue;
			}
			else
			{
				textBoxNodeAddress1.BackColor = Colors.DeviceReadOnlyValue;
			}

			int nodeAddress = GetNodeAddress(e.ParameterResult.ParameterValue.Value);
			this.textBoxNodeAddress1.Text = string.Format(CultureInfo.InvariantCulture, "{0}", nodeAddress);

		}

		/// <summary>
		/// Keeps bits 16 to 23 and shifts them down, so the result is always between 0 and 255.
		/// Example: 0x000A03E8 masks to 0x000A0000 and shifts to 10.
		/// </summary>
		private static int GetNodeAddress(object value)
		{
			int intVal = Convert.ToInt32(value, CultureInfo.InvariantCulture);
			int hexNumber = Convert.ToInt32(0x00FF0000);
			return Convert.ToInt32((intVal & hexNumber) >> 16);
		}

		/// <summary>
		/// Same handling as subindex 1, writing to textBoxNodeAddress2.
		/// </summary>
		private void parameterValueComponent_1016_002_ParameterResultNotified(object sender, ParameterResultEventArgs e)
		{
			if (e.ParameterResult == null)
				return;

			if (e.ParameterResult.HasError)
			{
				textBoxNodeAddress2.BackColor = Colors.ReadError;
				return;
			}
			if (e.ParameterResult.DataSource == ParameterValueDataSource.Manager)
			{
				textBoxNodeAddress2.BackColor = Colors.OfflineReadOnlyValue;
			}
			else
			{
				textBoxNodeAddress2.BackColor = Colors.DeviceReadOnlyValue;
			}

			int nodeAddress = GetNodeAddress(e.ParameterResult.ParameterValue.Value);
			this.textBoxNodeAddress2.Text = string.Format(CultureInfo.InvariantCulture, "{0}", nodeAddress);

		}

		/// <summary>
		/// Same handling as subindex 1, writing to textBoxNodeAddress3.
		/// </summary>
		private void parameterValueComponent_1016_003_ParameterResultNotified(object sender, ParameterResultEventArgs e)
		{
			if (e.ParameterResult == null)
				return;

			if (e.ParameterResult.HasError)
			{
				textBoxNodeAddress3.BackColor = Colors.ReadError;
				return;
			}
			if (e.ParameterResult.DataSource == ParameterValueDataSource.Manager)
			{
				textBoxNodeAddress3.BackColor = Colors.OfflineReadOnlyValue;
			}
			else
			{
				textBoxNodeAddress3.BackColor = Colors.DeviceReadOnlyValue;
			}

			int nodeAddress = GetNodeAddress(e.ParameterResult.ParameterValue.Value);
			this.textBoxNodeAddress3.Text = string.Format(CultureInfo.InvariantCulture, "{0}", nodeAddress);

		}

		/// <summary>
		/// Same handling as subindex 1, writing to textBoxNodeAddress4.
		/// </summary>
		private void parameterValueComponent_1016_004_ParameterResultNotified(object sender, ParameterResultEventArgs e)
		{
			if (e.ParameterResult == null)
				return;

			if (e.ParameterResult.HasError)
			{
				textBoxNodeAddress4.BackColor = Colors.ReadError;
				return;
			}
			if (e.ParameterResult.DataSource == ParameterValueDataSource.Manager)
			{
				textBoxNodeAddress4.BackColor = Colors.OfflineReadOnlyValue;
			}
			else
			{
				textBoxNodeAddress4.BackColor = Colors.DeviceReadOnlyValue;
			}

			int nodeAddress = GetNodeAddress(e.ParameterResult.ParameterValue.Value);
			this.textBoxNodeAddress4.Text = string.Format(CultureInfo.InvariantCulture, "{0}", nodeAddress);
		}

		/// <summary>
		/// Matches the selected item's text exactly. RPDO1 to RPDO3 map to 0x1600 to 0x1602, and
		/// TPDO1 to TPDO3 map to 0x1A00 to 0x1A02, each at sub 0, followed by a refresh. Text
		/// matching none of these leaves the table unchanged.
		/// </summary>
		private void cbxSelectedPdo_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!initialized) return;

			if (cbxSelectedPdo.SelectedItem.ToString() == "RPDO1")
			{
				fieldbusMappingTableControl.MappingParameter = new IndexId(0x1600, 0); //RPDO1
				fieldbusMappingTableControl.RefreshData();
				return;
			}
			if (cbxSelectedPdo.SelectedItem.ToString() == "RPDO2")
			{
				fieldbusMappingTableControl.MappingParameter = new IndexId(0x1601, 0); //RPDO2
				fieldbusMappingTableControl.RefreshData();
				return;
			}
			if (cbxSelectedPdo.SelectedItem.ToString() == "RPDO3")
			{
				fieldbusMappingTableControl.MappingParameter = new IndexId(0x1602, 0); //RPDO3
				fieldbusMappingTableControl.RefreshData();
				return;
			}
			if (cbxSelectedPdo.SelectedItem.ToString() == "TPDO1")
			{
				fieldbusMappingTableControl.MappingParameter = new IndexId(0x1A00, 0); //TPDO1
				fieldbusMappingTableControl.RefreshData();
				return;
			}
			if (cbxSelectedPdo.SelectedItem.ToString() == "TPDO2")
			{
				fieldbusMappingTableControl.MappingParameter = new IndexId(0x1A01, 0); //TPDO2
				fieldbusMappingTableControl.RefreshData();
				return;
			}
			if (cbxSelectedPdo.SelectedItem.ToString() == "TPDO3")
			{
				fieldbusMappingTableControl.MappingParameter = new IndexId(0x1A02, 0); //TPDO3
				fieldbusMappingTableControl.RefreshData();
			}
		}

		/// <summary>
		/// The mapping table is disposed only when components is non-null. It is then set to null,
		/// so a repeated Dispose does not dispose it again here.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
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
		/// Binds each display control to parameterMonitorComponent through an ID string such as
		/// "I2302:1". The heartbeat LEDs read bits 8 to 11 of I2307:0; the timeout LEDs read bits 1
		/// and 2, with one left at the control's default bit. The two status LEDs have no
		/// ParameterId and are driven only by the value-component handlers. The combo box items
		/// come from resources, and their texts must match the strings tested in
		/// cbxSelectedPdo_SelectedIndexChanged.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FieldBusCanForm));
			this.parameterMonitorComponent = new ParameterMonitorComponent(this.components);
			this.parameterControl_2302_001 = new ParameterControl();
			this.parameterControl_2302_002 = new ParameterControl();
			this.parameterControl_2303_000 = new ParameterControl();
			this.parameterControl_2309_000 = new ParameterControl();
			this.parameterControl_2308_000 = new ParameterControl();
			this.panelCan = new System.Windows.Forms.Panel();
			this.textBoxNodeAddress4 = new System.Windows.Forms.TextBox();
			this.textBoxNodeAddress3 = new System.Windows.Forms.TextBox();
			this.textBoxNodeAddress2 = new System.Windows.Forms.TextBox();
			this.textBoxNodeAddress1 = new System.Windows.Forms.TextBox();
			this.ledControlHeartbeatTimeout4 = new LedControl();
			this.ledControlHeartbeatTimeout3 = new LedControl();
			this.ledControlHeartbeatTimeout2 = new LedControl();
			this.parameterDialogLabel1 = new ParameterDialogLabel();
			this.ledControlHeartbeatTimeout1 = new LedControl();
			this.parameterControl_230B_000 = new ParameterControl();
			this.parameterControl_230A_010 = new ParameterControl();
			this.parameterControl_230A_009 = new ParameterControl();
			this.parameterControl_230A_007 = new ParameterControl();
			this.parameterControl_230A_006 = new ParameterControl();
			this.parameterControl_230A_005 = new ParameterControl();
			this.parameterControl_230A_003 = new ParameterControl();
			this.parameterControl_230A_002 = new ParameterControl();
			this.parameterControl_230A_001 = new ParameterControl();
			this.parameterDialogLabelTelegramCounter = new ParameterDialogLabel();
			this.ledControl_2307_000_2 = new LedControl();
			this.ledControl_2307_000_1 = new LedControl();
			this.parameterDialogLabelTimeoutStatus = new ParameterDialogLabel();
			this.ledControl_2307_000_0 = new LedControl();
			this.parameterDialogLabelCanOpen = new ParameterDialogLabel();
			this.ledControl_2309_000 = new LedControl();
			this.ledControl_2308_000 = new LedControl();
			this.canOpenDipSwitchControl1 = new CanOpenDipSwitchControl();
			this.parameterValueComponent_2308_000 = new ParameterValueComponent(this.components);
			this.parameterValueComponent_2309_000 = new ParameterValueComponent(this.components);
			this.panelWarning = new System.Windows.Forms.Panel();
			this.labelWorkaroundi510 = new System.Windows.Forms.Label();
			this.labelWorkaroundi550 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.pictureBoxWarning = new System.Windows.Forms.PictureBox();
			this.parameterValueComponent_1016_001 = new ParameterValueComponent(this.components);
			this.parameterValueComponent_1016_002 = new ParameterValueComponent(this.components);
			this.parameterValueComponent_1016_003 = new ParameterValueComponent(this.components);
			this.parameterValueComponent_1016_004 = new ParameterValueComponent(this.components);
			this.parameterDialogLabelPdoSelection = new ParameterDialogLabel();
			this.cbxSelectedPdo = new System.Windows.Forms.ComboBox();
			this.fieldbusMappingTableControl = new FieldbusMappingTableControl();
			this.panelCan.SuspendLayout();
			this.panelWarning.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).BeginInit();
			this.SuspendLayout();
			// 
			// parameterControl_2302_001
			// 
			this.parameterControl_2302_001.AllowEdit = false;
			this.parameterControl_2302_001.LanrovelLayout = 5;
			resources.ApplyResources(this.parameterControl_2302_001, "parameterControl_2302_001");
			this.parameterControl_2302_001.Name = "parameterControl_2302_001";
			this.parameterControl_2302_001.ParameterId = "I2302:1";
			this.parameterControl_2302_001.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_2302_002
			// 
			this.parameterControl_2302_002.AllowEdit = false;
			this.parameterControl_2302_002.LanrovelLayout = 1;
			resources.ApplyResources(this.parameterControl_2302_002, "parameterControl_2302_002");
			this.parameterControl_2302_002.Name = "parameterControl_2302_002";
			this.parameterControl_2302_002.ParameterId = "I2302:2";
			this.parameterControl_2302_002.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_2303_000
			// 
			this.parameterControl_2303_000.LanrovelLayout = 1;
			resources.ApplyResources(this.parameterControl_2303_000, "parameterControl_2303_000");
			this.parameterControl_2303_000.Name = "parameterControl_2303_000";
			this.parameterControl_2303_000.ParameterId = "I2303:0";
			this.parameterControl_2303_000.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_2309_000
			// 
			this.parameterControl_2309_000.AllowEdit = false;
			this.parameterControl_2309_000.LanrovelLayout = 1;
			resources.ApplyResources(this.parameterControl_2309_000, "parameterControl_2309_000");
			this.parameterControl_2309_000.Name = "parameterControl_2309_000";
			this.parameterControl_2309_000.ParameterId = "I2309:0";
			this.parameterControl_2309_000.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_2308_000
			// 
			this.parameterControl_2308_000.AllowEdit = false;
			this.parameterControl_2308_000.LanrovelLayout = 1;
			resources.ApplyResources(this.parameterControl_2308_000, "parameterControl_2308_000");
			this.parameterControl_2308_000.Name = "parameterControl_2308_000";
			this.parameterControl_2308_000.ParameterId = "I2308:0";
			this.parameterControl_2308_000.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// panelCan
			// 
			resources.ApplyResources(this.panelCan, "panelCan");
			this.panelCan.Controls.Add(this.textBoxNodeAddress4);
			this.panelCan.Controls.Add(this.textBoxNodeAddress3);
			this.panelCan.Controls.Add(this.textBoxNodeAddress2);
			this.panelCan.Controls.Add(this.textBoxNodeAddress1);
			this.panelCan.Controls.Add(this.ledControlHeartbeatTimeout4);
			this.panelCan.Controls.Add(this.ledControlHeartbeatTimeout3);
			this.panelCan.Controls.Add(this.ledControlHeartbeatTimeout2);
			this.panelCan.Controls.Add(this.parameterDialogLabel1);
			this.panelCan.Controls.Add(this.ledControlHeartbeatTimeout1);
			this.panelCan.Controls.Add(this.parameterControl_230B_000);
			this.panelCan.Controls.Add(this.parameterControl_230A_010);
			this.panelCan.Controls.Add(this.parameterControl_230A_009);
			this.panelCan.Controls.Add(this.parameterControl_230A_007);
			this.panelCan.Controls.Add(this.parameterControl_230A_006);
			this.panelCan.Controls.Add(this.parameterControl_230A_005);
			this.panelCan.Controls.Add(this.parameterControl_230A_003);
			this.panelCan.Controls.Add(this.parameterControl_230A_002);
			this.panelCan.Controls.Add(this.parameterControl_230A_001);
			this.panelCan.Controls.Add(this.parameterDialogLabelTelegramCounter);
			this.panelCan.Controls.Add(this.ledControl_2307_000_2);
			this.panelCan.Controls.Add(this.ledControl_2307_000_1);
			this.panelCan.Controls.Add(this.parameterDialogLabelTimeoutStatus);
			this.panelCan.Controls.Add(this.ledControl_2307_000_0);
			this.panelCan.Controls.Add(this.parameterDialogLabelCanOpen);
			this.panelCan.Controls.Add(this.ledControl_2309_000);
			this.panelCan.Controls.Add(this.ledControl_2308_000);
			this.panelCan.Controls.Add(this.parameterControl_2303_000);
			this.panelCan.Controls.Add(this.parameterControl_2302_001);
			this.panelCan.Controls.Add(this.parameterControl_2309_000);
			this.panelCan.Controls.Add(this.parameterControl_2302_002);
			this.panelCan.Controls.Add(this.parameterControl_2308_000);
			this.panelCan.Controls.Add(this.canOpenDipSwitchControl1);
			this.panelCan.Name = "panelCan";
			// 
			// textBoxNodeAddress4
			// 
			resources.ApplyResources(this.textBoxNodeAddress4, "textBoxNodeAddress4");
			this.textBoxNodeAddress4.Name = "textBoxNodeAddress4";
			this.textBoxNodeAddress4.ReadOnly = true;
			// 
			// textBoxNodeAddress3
			// 
			resources.ApplyResources(this.textBoxNodeAddress3, "textBoxNodeAddress3");
			this.textBoxNodeAddress3.Name = "textBoxNodeAddress3";
			this.textBoxNodeAddress3.ReadOnly = true;
			// 
			// textBoxNodeAddress2
			// 
			resources.ApplyResources(this.textBoxNodeAddress2, "textBoxNodeAddress2");
			this.textBoxNodeAddress2.Name = "textBoxNodeAddress2";
			this.textBoxNodeAddress2.ReadOnly = true;
			// 
			// textBoxNodeAddress1
			// 
			resources.ApplyResources(this.textBoxNodeAddress1, "textBoxNodeAddress1");
			this.textBoxNodeAddress1.Name = "textBoxNodeAddress1";
			this.textBoxNodeAddress1.ReadOnly = true;
			// 
			// ledControlHeartbeatTimeout4
			// 
			this.ledControlHeartbeatTimeout4.BitExpression = null;
			this.ledControlHeartbeatTimeout4.BitIndex = 11;
			this.ledControlHeartbeatTimeout4.LedColor = LedColorStyle.Orange;
			resources.ApplyResources(this.ledControlHeartbeatTimeout4, "ledControlHeartbeatTimeout4");
			this.ledControlHeartbeatTimeout4.Name = "ledControlHeartbeatTimeout4";
			this.ledControlHeartbeatTimeout4.ParameterId = "I2307:0";
			this.ledControlHeartbeatTimeout4.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// ledControlHeartbeatTimeout3
			// 
			this.ledControlHeartbeatTimeout3.BitExpression = null;
			this.ledControlHeartbeatTimeout3.BitIndex = 10;
			this.ledControlHeartbeatTimeout3.LedColor = LedColorStyle.Orange;
			resources.ApplyResources(this.ledControlHeartbeatTimeout3, "ledControlHeartbeatTimeout3");
			this.ledControlHeartbeatTimeout3.Name = "ledControlHeartbeatTimeout3";
			this.ledControlHeartbeatTimeout3.ParameterId = "I2307:0";
			this.ledControlHeartbeatTimeout3.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// ledControlHeartbeatTimeout2
			// 
			this.ledControlHeartbeatTimeout2.BitExpression = null;
			this.ledControlHeartbeatTimeout2.BitIndex = 9;
			this.ledControlHeartbeatTimeout2.LedColor = LedColorStyle.Orange;
			resources.ApplyResources(this.ledControlHeartbeatTimeout2, "ledControlHeartbeatTimeout2");
			this.ledControlHeartbeatTimeout2.Name = "ledControlHeartbeatTimeout2";
			this.ledControlHeartbeatTimeout2.ParameterId = "I2307:0";
			this.ledControlHeartbeatTimeout2.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterDialogLabel1
			// 
			resources.ApplyResources(this.parameterDialogLabel1, "parameterDialogLabel1");
			this.parameterDialogLabel1.Name = "parameterDialogLabel1";
			// 
			// ledControlHeartbeatTimeout1
			// 
			this.ledControlHeartbeatTimeout1.BitExpression = null;
			this.ledControlHeartbeatTimeout1.BitIndex = 8;
			this.ledControlHeartbeatTimeout1.LedColor = LedColorStyle.Orange;
			resources.ApplyResources(this.ledControlHeartbeatTimeout1, "ledControlHeartbeatTimeout1");
			this.ledControlHeartbeatTimeout1.Name = "ledControlHeartbeatTimeout1";
			this.ledControlHeartbeatTimeout1.ParameterId = "I2307:0";
			this.ledControlHeartbeatTimeout1.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_230B_000
			// 
			this.parameterControl_230B_000.AllowEdit = false;
			this.parameterControl_230B_000.LanrovelLayout = 5;
			resources.ApplyResources(this.parameterControl_230B_000, "parameterControl_230B_000");
			this.parameterControl_230B_000.Name = "parameterControl_230B_000";
			this.parameterControl_230B_000.ParameterId = "I230B:0";
			this.parameterControl_230B_000.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_230A_010
			// 
			this.parameterControl_230A_010.AllowEdit = false;
			this.parameterControl_230A_010.LanrovelLayout = 5;
			resources.ApplyResources(this.parameterControl_230A_010, "parameterControl_230A_010");
			this.parameterControl_230A_010.Name = "parameterControl_230A_010";
			this.parameterControl_230A_010.ParameterId = "I230A:10";
			this.parameterControl_230A_010.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_230A_009
			// 
			this.parameterControl_230A_009.AllowEdit = false;
			this.parameterControl_230A_009.LanrovelLayout = 5;
			resources.ApplyResources(this.parameterControl_230A_009, "parameterControl_230A_009");
			this.parameterControl_230A_009.Name = "parameterControl_230A_009";
			this.parameterControl_230A_009.ParameterId = "I230A:9";
			this.parameterControl_230A_009.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_230A_007
			// 
			this.parameterControl_230A_007.AllowEdit = false;
			this.parameterControl_230A_007.LanrovelLayout = 5;
			resources.ApplyResources(this.parameterControl_230A_007, "parameterControl_230A_007");
			this.parameterControl_230A_007.Name = "parameterControl_230A_007";
			this.parameterControl_230A_007.ParameterId = "I230A:7";
			this.parameterControl_230A_007.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_230A_006
			// 
			this.parameterControl_230A_006.AllowEdit = false;
			this.parameterControl_230A_006.LanrovelLayout = 5;
			resources.ApplyResources(this.parameterControl_230A_006, "parameterControl_230A_006");
			this.parameterControl_230A_006.Name = "parameterControl_230A_006";
			this.parameterControl_230A_006.ParameterId = "I230A:6";
			this.parameterControl_230A_006.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_230A_005
			// 
			this.parameterControl_230A_005.AllowEdit = false;
			this.parameterControl_230A_005.LanrovelLayout = 5;
			resources.ApplyResources(this.parameterControl_230A_005, "parameterControl_230A_005");
			this.parameterControl_230A_005.Name = "parameterControl_230A_005";
			this.parameterControl_230A_005.ParameterId = "I230A:5";
			this.parameterControl_230A_005.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_230A_003
			// 
			this.parameterControl_230A_003.AllowEdit = false;
			this.parameterControl_230A_003.LanrovelLayout = 5;
			resources.ApplyResources(this.parameterControl_230A_003, "parameterControl_230A_003");
			this.parameterControl_230A_003.Name = "parameterControl_230A_003";
			this.parameterControl_230A_003.ParameterId = "I230A:3";
			this.parameterControl_230A_003.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_230A_002
			// 
			this.parameterControl_230A_002.AllowEdit = false;
			this.parameterControl_230A_002.LanrovelLayout = 5;
			resources.ApplyResources(this.parameterControl_230A_002, "parameterControl_230A_002");
			this.parameterControl_230A_002.Name = "parameterControl_230A_002";
			this.parameterControl_230A_002.ParameterId = "I230A:2";
			this.parameterControl_230A_002.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_230A_001
			// 
			this.parameterControl_230A_001.AllowEdit = false;
			this.parameterControl_230A_001.LanrovelLayout = 5;
			resources.ApplyResources(this.parameterControl_230A_001, "parameterControl_230A_001");
			this.parameterControl_230A_001.Name = "parameterControl_230A_001";
			this.parameterControl_230A_001.ParameterId = "I230A:1";
			this.parameterControl_230A_001.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterDialogLabelTelegramCounter
			// 
			resources.ApplyResources(this.parameterDialogLabelTelegramCounter, "parameterDialogLabelTelegramCounter");
			this.parameterDialogLabelTelegramCounter.Name = "parameterDialogLabelTelegramCounter";
			// 
			// ledControl_2307_000_2
			// 
			this.ledControl_2307_000_2.BitExpression = null;
			this.ledControl_2307_000_2.BitIndex = 2;
			this.ledControl_2307_000_2.LedColor = LedColorStyle.Orange;
			resources.ApplyResources(this.ledControl_2307_000_2, "ledControl_2307_000_2");
			this.ledControl_2307_000_2.Name = "ledControl_2307_000_2";
			this.ledControl_2307_000_2.ParameterId = "I2307:0";
			this.ledControl_2307_000_2.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// ledControl_2307_000_1
			// 
			this.ledControl_2307_000_1.BitExpression = null;
			this.ledControl_2307_000_1.BitIndex = 1;
			this.ledControl_2307_000_1.LedColor = LedColorStyle.Orange;
			resources.ApplyResources(this.ledControl_2307_000_1, "ledControl_2307_000_1");
			this.ledControl_2307_000_1.Name = "ledControl_2307_000_1";
			this.ledControl_2307_000_1.ParameterId = "I2307:0";
			this.ledControl_2307_000_1.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterDialogLabelTimeoutStatus
			// 
			resources.ApplyResources(this.parameterDialogLabelTimeoutStatus, "parameterDialogLabelTimeoutStatus");
			this.parameterDialogLabelTimeoutStatus.Name = "parameterDialogLabelTimeoutStatus";
			// 
			// ledControl_2307_000_0
			// 
			this.ledControl_2307_000_0.BitExpression = null;
			this.ledControl_2307_000_0.LedColor = LedColorStyle.Orange;
			resources.ApplyResources(this.ledControl_2307_000_0, "ledControl_2307_000_0");
			this.ledControl_2307_000_0.Name = "ledControl_2307_000_0";
			this.ledControl_2307_000_0.ParameterId = "I2307:0";
			this.ledControl_2307_000_0.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterDialogLabelCanOpen
			// 
			resources.ApplyResources(this.parameterDialogLabelCanOpen, "parameterDialogLabelCanOpen");
			this.parameterDialogLabelCanOpen.Name = "parameterDialogLabelCanOpen";
			// 
			// ledControl_2309_000
			// 
			this.ledControl_2309_000.BitExpression = null;
			resources.ApplyResources(this.ledControl_2309_000, "ledControl_2309_000");
			this.ledControl_2309_000.Name = "ledControl_2309_000";
			this.ledControl_2309_000.ParameterId = null;
			this.ledControl_2309_000.TextRequired = false;
			// 
			// ledControl_2308_000
			// 
			this.ledControl_2308_000.BitExpression = null;
			resources.ApplyResources(this.ledControl_2308_000, "ledControl_2308_000");
			this.ledControl_2308_000.Name = "ledControl_2308_000";
			this.ledControl_2308_000.ParameterId = null;
			this.ledControl_2308_000.TextRequired = false;
			// 
			// canOpenDipSwitchControl1
			// 
			resources.ApplyResources(this.canOpenDipSwitchControl1, "canOpenDipSwitchControl1");
			this.canOpenDipSwitchControl1.Name = "canOpenDipSwitchControl1";
			this.canOpenDipSwitchControl1.ParameterId = "I2303:0";
			this.canOpenDipSwitchControl1.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterValueComponent_2308_000
			// 
			this.parameterValueComponent_2308_000.ParameterId = "I2308:0";
			this.parameterValueComponent_2308_000.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponent_2308_000.ParameterResultNotified += new System.EventHandler<ParameterResultEventArgs>(this.parameterValueComponent_2308_000_ParameterResultNotified);
			// 
			// parameterValueComponent_2309_000
			// 
			this.parameterValueComponent_2309_000.ParameterId = "I2309:0";
			this.parameterValueComponent_2309_000.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponent_2309_000.ParameterResultNotified += new System.EventHandler<ParameterResultEventArgs>(this.parameterValueComponent_2309_000_ParameterResultNotified);
			// 
			// panelWarning
			// 
			this.panelWarning.Controls.Add(this.labelWorkaroundi510);
			this.panelWarning.Controls.Add(this.labelWorkaroundi550);
			this.panelWarning.Controls.Add(this.label1);
			this.panelWarning.Controls.Add(this.pictureBoxWarning);
			resources.ApplyResources(this.panelWarning, "panelWarning");
			this.panelWarning.Name = "panelWarning";
			// 
			// labelWorkaroundi510
			// 
			resources.ApplyResources(this.labelWorkaroundi510, "labelWorkaroundi510");
			this.labelWorkaroundi510.Name = "labelWorkaroundi510";
			// 
			// labelWorkaroundi550
			// 
			resources.ApplyResources(this.labelWorkaroundi550, "labelWorkaroundi550");
			this.labelWorkaroundi550.Name = "labelWorkaroundi550";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// pictureBoxWarning
			// 
			this.pictureBoxWarning.Image = Pictures.message_warning_40x40;
			resources.ApplyResources(this.pictureBoxWarning, "pictureBoxWarning");
			this.pictureBoxWarning.Name = "pictureBoxWarning";
			this.pictureBoxWarning.TabStop = false;
			// 
			// parameterValueComponent_1016_001
			// 
			this.parameterValueComponent_1016_001.ParameterId = "I1016:1";
			this.parameterValueComponent_1016_001.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponent_1016_001.ParameterResultNotified += new System.EventHandler<ParameterResultEventArgs>(this.parameterValueComponent_1016_001_ParameterResultNotified);
			// 
			// parameterValueComponent_1016_002
			// 
			this.parameterValueComponent_1016_002.ParameterId = "I1016:2";
			this.parameterValueComponent_1016_002.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponent_1016_002.ParameterResultNotified += new System.EventHandler<ParameterResultEventArgs>(this.parameterValueComponent_1016_002_ParameterResultNotified);
			// 
			// parameterValueComponent_1016_003
			// 
			this.parameterValueComponent_1016_003.ParameterId = "I1016:3";
			this.parameterValueComponent_1016_003.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponent_1016_003.ParameterResultNotified += new System.EventHandler<ParameterResultEventArgs>(this.parameterValueComponent_1016_003_ParameterResultNotified);
			// 
			// parameterValueComponent_1016_004
			// 
			this.parameterValueComponent_1016_004.ParameterId = "I1016:4";
			this.parameterValueComponent_1016_004.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponent_1016_004.ParameterResultNotified += new System.EventHandler<ParameterResultEventArgs>(this.parameterValueComponent_1016_004_ParameterResultNotified);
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
			resources.GetString("cbxSelectedPdo.Items1"),
			resources.GetString("cbxSelectedPdo.Items2"),
			resources.GetString("cbxSelectedPdo.Items3"),
			resources.GetString("cbxSelectedPdo.Items4"),
			resources.GetString("cbxSelectedPdo.Items5")});
			this.cbxSelectedPdo.Name = "cbxSelectedPdo";
			this.cbxSelectedPdo.SelectedIndexChanged += new System.EventHandler(this.cbxSelectedPdo_SelectedIndexChanged);
			// 
			// fieldbusMappingTableControl
			// 
			resources.ApplyResources(this.fieldbusMappingTableControl, "fieldbusMappingTableControl");
			this.fieldbusMappingTableControl.AppliedPdoType = PdoType.CanOpen;
			this.fieldbusMappingTableControl.MappingParameter = null;
			this.fieldbusMappingTableControl.Name = "fieldbusMappingTableControl";
			this.fieldbusMappingTableControl.ReadOnly = false;
			this.fieldbusMappingTableControl.ShowEdit = true;
			this.fieldbusMappingTableControl.ShowOnlyMappedParameter = false;
			this.fieldbusMappingTableControl.Title = null;
			// 
			// FieldBusCanForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.panelCan);
			this.Controls.Add(this.fieldbusMappingTableControl);
			this.Controls.Add(this.panelWarning);
			this.Controls.Add(this.parameterDialogLabelPdoSelection);
			this.Controls.Add(this.cbxSelectedPdo);
			this.Name = "FieldBusCanForm";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FieldBusCanForm_FormClosed);
			this.panelCan.ResumeLayout(false);
			this.panelCan.PerformLayout();
			this.panelWarning.ResumeLayout(false);
			this.panelWarning.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
