using System;
using System.ComponentModel;
using System.Windows.Forms;
using Lanrovel.Engineering.Action.Contracts.Services;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.SliceIO.Contracts.Services;
using Lanrovel.Gui.Common;
using Lanrovel.Gui.DiagnosisControl;
using Lanrovel.Implementations.SliceIO.Controls.IO1000EtherCAT.DeviceIdentification;
using Lanrovel.Implementations.SliceIO.Controls.IO1000EtherCAT.ModuleIdentification;
using Lanrovel.Model.Device;
using IDevice = Lanrovel.Model.Device.IDevice;

namespace Lanrovel.Implementations.SliceIO.Controls.IO1000EtherCAT
{
	/// <summary>
	/// DiagnosticsControl - Implementation of the diagnostics control
	/// for the EtherCAT coupler.
	/// </summary>
	public partial class DiagnosticsControl : DiagnosisMainControl, ISliceIODiagnosisAddInControl
	{
		#region FIELDS

		private IDevice device;
		private ModuleType? diagnosticAlarmsSliceIoModuleType;
		private ConnectionState connectionState;
		private ModuleType? processAlarmsSliceIoModuleType;
		private uint parameterValue5000Sub1;
		private uint parameterValue5002Sub1;
		private bool offlineResetToolTipShow;
		private bool offlineDetailsToolTipShow;
		#endregion FIELDS

		#region PROPERTIES

		/// <summary>
		///   Gets or sets the Connection Manager Object.
		/// </summary>
		/// <value>The Connection Manager to use.</value>
		private IConnectionManager ConnectionManager { get; set; }

		/// <summary>
		///   Gets or sets the Parameter Manager to use.
		/// </summary>
		/// <value>The Parameter Manager to use.</value>
		private IParameterManager ParameterManager { get; set; }

		public string ModuleProductName { get; set; }

		/// <summary>
		///   Gets or sets the Description Manager to use.
		/// </summary>
		/// <value>The Description Manager to use.</value>
		private IDescriptionManager DescriptionManager { get; set; }

		#endregion PROPERTIES

		#region CONSTRUCTORS

		/// <summary>
		///   Initializes a new instance of the DiagnosticsControl class.
		///   This constuctor is created by the designer.
		/// </summary>
		public DiagnosticsControl()
		{
			this.InitializeComponent();
			this.tsDeviceIdentification.ToolTipText = CommonResources.DiagnosisInfo;
			this.tsFieldBus.Text = Resources.tsFieldBusText;
			this.tsFieldBus.ToolTipText = Resources.tsFieldBusToolTipText;
		}

		#endregion CONSTRUCTORS

		#region METHODS

		/// <summary>
		///   Initializes this instance.
		/// </summary>
		/// <param name="controlDescription">The addin control description.</param>
		/// <param name="device">The device.</param>
		public void Initialize(IAddInControlDescription controlDescription, IDevice device)
		{
			IHelpProviderFactory providerFactory = Engineering.SystemManager.GetService<IHelpProviderFactory>();
			HelpProvider = providerFactory.GetDeviceHelpProvider(device);

			this.device = device;
			AddInControlDescription = controlDescription;

			ParameterManager = Engineering.SystemManager.GetService<IParameterManager>();
			ConnectionManager = Engineering.SystemManager.GetService<IConnectionManager>();
			DescriptionManager = Engineering.SystemManager.GetService<IDescriptionManager>();

			// This subscription is removed in Dispose through the same service; if it stays, the
			// handler would run after the control is gone.
			ConnectionManager.ConnectionStateChanged += this.ConnectionManagerOnConnectionStateChanged;

			connectionState = ConnectionManager.GetConnectionState(device);
			// When offline, every action button is disabled, because each one reads or writes
			// device parameters. The details buttons are still re-evaluated below, since those
			// updates decide visibility as well.
			if (connectionState != ConnectionState.Online)
			{
				this.btnDiagnosticAlarmsReset.Enabled = false;
				this.btnProcessAlarmsReset.Enabled = false;
				this.btnDiagnosticAlarmsDetails.Enabled = false;
				this.btnProcessAlarmsDetails.Enabled = false;
			}
			else
			{
				this.UpdateResetButtons();
			}

			this.UpdateDiagnosticAlarmsDetailsButton();
			this.UpdateProcessAlarmsDetailsButton();
		}

		private void UpdateResetButtons()
		{
			IActionManager actionManager = Engineering.SystemManager.GetService<IActionManager>();
			// The reset buttons are only enabled at the ExpertWithDebugCommands level, because
			// resetting alarm counters changes device state.
			bool enableResetButtons = actionManager.ExecutionLevel.Equals(
				ActionManagerExecutionLevel.ExpertWithDebugCommands);

			if (enableResetButtons)
			{
				this.btnProcessAlarmsReset.Enabled = true;
				this.btnDiagnosticAlarmsReset.Enabled = true;
			}
			else
			{
				this.btnProcessAlarmsReset.Enabled = false;
				this.btnDiagnosticAlarmsReset.Enabled = false;
			}
		}

		private void DiagnosticsControl_Load(object sender, EventArgs e)
		{
			// The monitor is bound to the device at Load, so Initialize must have set the device
			// before the control is loaded. Polling starts only in OnShowAddInControl.
			this.parameterMonitor.Initialize(this.device);
		}

		/// <summary>
		///   Gets the add in control which shall be added in the control container.
		/// </summary>
		/// <value>The add in control.</value>
		public override Control AddInControl
		{
			get { return this; }
		}

		/// <summary>
		///   Called when the add in property control is shown.
		/// </summary>
		public override void OnShowAddInControl()
		{
			// The monitor polls only while the page is visible and is stopped when it is hidden.
			this.parameterMonitor.Start();
			base.OnShowAddInControl();
		}

		/// <summary>
		///   Called when the add in property control is hidden.
		/// </summary>
		public override void OnHideAddInControl()
		{
			this.parameterMonitor.Stop();
			base.OnHideAddInControl();
		}

		#endregion METHODS

		#region EVENT HANDLER

		/// <summary>
		/// Callback method for the Eventhandler ConnectionStateChanged.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="deviceEventArgs">The <see cref="DeviceEventArgs"/> instance containing the event data.</param>
		private void ConnectionManagerOnConnectionStateChanged(
			object sender,
			DeviceEventArgs deviceEventArgs)
		{
			if (this.device == null)
			{
				return;
			}

			// The state is cached here because the tooltip handlers use it to pick the "online
			// connection necessary" text.
			this.connectionState = ConnectionManager.GetConnectionState(this.device);
			if (this.connectionState == ConnectionState.Online)
			{
				// The details buttons are enabled here and then narrowed by the update calls,
				// which disable them again unless a supported module is found.
				this.btnDiagnosticAlarmsDetails.Enabled = true;
				this.btnProcessAlarmsDetails.Enabled = true;
				this.UpdateDiagnosticAlarmsDetailsButton();
				this.UpdateProcessAlarmsDetailsButton();
				this.UpdateResetButtons();
			}
			else
			{
				this.btnDiagnosticAlarmsReset.Enabled = false;
				this.btnProcessAlarmsReset.Enabled = false;

				this.btnDiagnosticAlarmsDetails.Enabled = false;
				this.btnProcessAlarmsDetails.Enabled = false;
			}
		}

		/// <summary>
		/// Callbackmethode for the Eventhandler MouseMove of the Reset DiagnosticAlarms panel.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
		private void PanelDiagnosticAlarmsReset_MouseMove(object sender, MouseEventArgs e)
		{
			this.ShowResetTooltip(e, this.panelDiagnosticAlarmsReset, Resources.OnlineConnectionNecessary);
		}

		/// <summary>
		/// Callbackmethode for the Eventhandler MouseLeave of the Reset DiagnosticAlarms panel.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void PanelDiagnosticAlarmsReset_MouseLeave(object sender, EventArgs e)
		{
			this.HideResetTooltip(this.panelDiagnosticAlarmsReset);
		}

		/// <summary>
		/// Callbackmethode for the Eventhandler MouseMove of the Reset ProcessAlarms panel.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
		private void PanelProcessAlarmsReset_MouseMove(object sender, MouseEventArgs e)
		{
			this.ShowResetTooltip(e, this.panelProcessAlarmsReset, Resources.OnlineConnectionNecessary);
		}

		/// <summary>
		/// Callbackmethode for the Eventhandler MouseLeave of the Reset ProcessAlarms panel.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void PanelProcessAlarmsReset_MouseLeave(object sender, EventArgs e)
		{
			this.HideResetTooltip(this.panelDiagnosticAlarmsReset);
		}

		/// <summary>
		/// Callbackmethode for the Eventhandler MouseLeave of the ProcessAlarms Details panel.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void panelProcessAlarmsDetails_MouseLeave(
			object sender,
			EventArgs e)
		{
			this.HideDetailsTooltip(this.panelProcessAlarmsDetails);
		}

		/// <summary>
		/// Callbackmethode for the Eventhandler MouseMove of the ProcessAlarms Details panel.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
		private void panelProcessAlarmsDetails_MouseMove(object sender, MouseEventArgs e)
		{
			// When online, the text shows whether a module type was found. A null type means no
			// detailed diagnosis is available.
			this.ShowDetailsTooltip(
				e,
				this.panelProcessAlarmsDetails,
				this.processAlarmsSliceIoModuleType == null
				? Resources.NoDetailDiagnosisAvailableToolTipText
				: Resources.OnlineConnectionNecessary);
		}

		/// <summary>
		/// Callbackmethode for the Eventhandler MouseLeave of the DiagnosticAlarms Details panel.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void panelDiagnosticAlarmsDetails_MouseLeave(
			object sender,
			EventArgs e)
		{
			this.HideDetailsTooltip(this.panelDiagnosticAlarmsDetails);
		}

		/// <summary>
		/// Callbackmethode for the Eventhandler MouseMove of the DiagnosticAlarms Details panel.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
		private void panelDiagnosticAlarmsDetails_MouseMove(object sender, MouseEventArgs e)
		{
			this.ShowDetailsTooltip(
				e,
				this.panelDiagnosticAlarmsDetails,
				this.diagnosticAlarmsSliceIoModuleType == null
				? Resources.NoDetailDiagnosisAvailableToolTipText
				: Resources.OnlineConnectionNecessary);
		}

		/// <summary>
		/// Hides the Tooltip for the Reset buttons.
		/// </summary>
		/// <param name="panel">Panel for which the tooltip was displayed.</param>
		private void HideResetTooltip(Panel panel)
		{
			// The flag stops RemoveAll and Hide from running on every MouseLeave when no tooltip
			// is shown.
			if (this.offlineResetToolTipShow)
			{
				this.toolTipReset.RemoveAll();
				this.toolTipReset.Hide(panel);
				this.offlineResetToolTipShow = false;
			}
		}

		/// <summary>
		/// Shows the Tooltip for the Reset buttons.
		/// </summary>
		/// <param name="e">The mouse event args.</param>
		/// <param name="panel">Panel for which the tooltip shall be displayed.</param>
		/// <param name="toolTipText">Text for ToolTip</param>
		private void ShowResetTooltip(MouseEventArgs e, Panel panel, string toolTipText)
		{
			// Once a tooltip is shown, later MouseMove events return here so it is not shown again
			// at every mouse position. The flag is cleared only in HideResetTooltip.
			if (this.offlineResetToolTipShow)
			{
				return;
			}

			string text = string.Empty;
			if (this.connectionState != ConnectionState.Online)
			{
				text = Resources.OnlineConnectionNecessary;
			}
			else
			{
				text = toolTipText;
			}

			if (!string.IsNullOrWhiteSpace(text))
			{
				// Show only applies over an actual child control. The location is offset by the
				// panel position plus 10 pixels, so the tip sits away from the cursor.
				Control childAtPoint = this.GetChildAtPoint(e.Location);
				if (childAtPoint != null)
				{
					this.toolTipReset.ShowAlways = true;
					this.toolTipReset.Show(
						text,
						childAtPoint,
						panel.Location.X + e.Location.X + 10,
						panel.Location.Y + e.Location.Y + 10);

					this.offlineResetToolTipShow = true;
				}
			}
		}

		/// <summary>
		/// Hides the Tooltip for the Details.
		/// </summary>
		/// <param name="panel">Panel for which the tooltip was displayed.</param>
		private void HideDetailsTooltip(Panel panel)
		{
			if (this.offlineDetailsToolTipShow)
			{
				this.toolTipDetails.RemoveAll();
				this.toolTipDetails.Hide(panel);
				this.offlineDetailsToolTipShow = false;
			}
		}

		/// <summary>
		/// Shows the Tooltip for the Details.
		/// </summary>
		/// <param name="e">The mouse event args.</param>
		/// <param name="panel">Panel for which the tooltip shall be displayed.</param>
		/// <param name="toolTipText">Text for ToolTip</param>
		private void ShowDetailsTooltip(MouseEventArgs e, Panel panel, string toolTipText)
		{
			// Same rule as ShowResetTooltip: show once per hover, clear on MouseLeave.
			if (this.offlineDetailsToolTipShow)
			{
				return;
			}

			string text = string.Empty;
			if (this.connectionState != ConnectionState.Online)
			{
				text = Resources.OnlineConnectionNecessary;
			}
			else
			{
				text = toolTipText;
			}

			if (!string.IsNullOrWhiteSpace(text))
			{
				Control childAtPoint = this.GetChildAtPoint(e.Location);
				if (childAtPoint != null)
				{
					this.toolTipDetails.ShowAlways = true;
					this.toolTipDetails.Show(
						text,
						childAtPoint,
						panel.Location.X + e.Location.X + 10,
						panel.Location.Y + e.Location.Y + 10);

					this.offlineDetailsToolTipShow = true;
				}
			}
		}

		/// <summary>
		///   Called when [diagnosis option button click].
		/// </summary>
		/// <param name="option">The option.</param>
		protected override void OnDiagnosisOptionButtonClick(DiagnosisOption option)
		{
			if (option == DiagnosisOption.FieldBus)
			{
				this.OnFieldBusClicked();
			}
			else if (option == DiagnosisOption.DeviceIdentification)
			{
				this.OnDeviceIdentificationClicked();
			}
		}

		/// <summary>
		/// Called when [device identification clicked].
		/// </summary>
		private void OnDeviceIdentificationClicked()
		{
			using (DeviceIdentificationForm deviceIdentification = new DeviceIdentificationForm(this.device))
			{
				deviceIdentification.ShowDialog(this);
			}
		}

		///<summary>
		/// Called when <see cref="FieldbusControl"/> is clicked.
		/// </summary>
		private void OnFieldBusClicked()
		{
			using (FieldbusControl fieldbus = new FieldbusControl(this.device))
			{
				fieldbus.ShowDialog(this);
			}
		}

		/// <summary>
		/// Eventhandler for Reset ProcessAlarm button.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void btnProcessAlarmsReset_Click(object sender, EventArgs e)
		{
			if (this.ParameterManager == null)
			{
				return;
			}

			IParameter reset0x5000Sub6 = ParameterManager.GetParameter(this.device,
				new IndexId(0x5000, 6));

			IParameterResult resetProcessAlarms0x5000Sub6 = ParameterManager.Read(reset0x5000Sub6);
			// The counter is bumped by one rather than set: each write of a new value is what
			// triggers the reset, so writing the same value again would do nothing. The write is
			// skipped once the value would pass the parameter's HighLimit, e.g. a read of 255 with
			// a HighLimit of 255 gives 256 and nothing is written.
			if (resetProcessAlarms0x5000Sub6 != null && resetProcessAlarms0x5000Sub6.ParameterValue != null)
			{
				int newValue = Convert.ToInt32(resetProcessAlarms0x5000Sub6.ParameterValue.Value);
				newValue++;
				ILinearValue linearValue = resetProcessAlarms0x5000Sub6.Parameter.Option as ILinearValue;
				if (newValue <= Convert.ToInt32(linearValue.HighLimit.Value))
				{
					IParameterValue parameterValue =
						this.ParameterManager.CreateParameterValue(reset0x5000Sub6, (byte)newValue);
					this.ParameterManager.Write(parameterValue);
				}
			}
		}

		/// <summary>
		///   Updates the state of the process alarms details button.
		/// </summary>
		private void UpdateProcessAlarmsDetailsButton()
		{
			// Clear the stored module type and disable the button first, so that every early
			// return below leaves the button disabled with no stale module type. Only a recognised
			// module on the slot named by the counter enables it.
			this.processAlarmsSliceIoModuleType = null;
			this.btnProcessAlarmsDetails.Enabled = false;
			IParameter diagnosisAlarmsCount = ParameterManager.GetParameter(this.device, new IndexId(0x5000, 1));
			IParameterResult diagnosisAlarmsCountResult = this.ParameterManager.Read(diagnosisAlarmsCount);

			if (diagnosisAlarmsCountResult != null && diagnosisAlarmsCountResult.ParameterValue != null)
			{
				this.parameterValue5000Sub1 = Convert.ToUInt32(diagnosisAlarmsCountResult.ParameterValue.Value);
				// Zero means there is nothing to show, so the button and the panel that catches
				// its tooltip are hidden, not just disabled.
				if (this.parameterValue5000Sub1 == 0)
				{
					this.btnProcessAlarmsDetails.Visible = false;
					this.panelProcessAlarmsDetails.Visible = false;
					return;
				}

				this.panelProcessAlarmsDetails.Visible = true;
				this.btnProcessAlarmsDetails.Visible = true;
				IDeviceModuleManager deviceModuleManager = Engineering.SystemManager.GetService<IDeviceModuleManager>();
				// The value read from 0x5000:1 is used as the slot index, e.g. a value of 3 looks
				// up "Slot_SliceModule[3]". Without a matching slot, module or type the button
				// stays disabled.
				ISlot comboBoxModuleSlot = deviceModuleManager?.GetSlot(this.device, 
					string.Format("Slot_SliceModule[{0}]", diagnosisAlarmsCountResult.ParameterValue.Value));

				if (comboBoxModuleSlot != null)
				{
					IDeviceModule deviceModule = deviceModuleManager.GetDeviceModule(comboBoxModuleSlot);
					if (deviceModule != null)
					{
						IDeviceModuleDescription deviceDescription =
							this.DescriptionManager.GetDescription(deviceModule);

						IModuleIdentification moduleIdentification = new EtherCATModuleIdentification();
						ModuleType? sliceIoModuleType = moduleIdentification?.GetModuleType(deviceDescription);

						if (sliceIoModuleType != null
							&& sliceIoModuleType.HasValue)
						{
							switch (sliceIoModuleType)
							{
								case ModuleType.EPMS210:
								case ModuleType.EPMS312:
								case ModuleType.EPMS409:
								case ModuleType.EPMS410:
								case ModuleType.EPMS411:
								case ModuleType.EPMS412:
								case ModuleType.EPMS413:
								case ModuleType.EPMS414:
								case ModuleType.EPMS415:
								case ModuleType.EPMS416:
								case ModuleType.EPMS504:
								case ModuleType.EPMS505:
									// On a coupler whose product code is 1300, these module types
									// get no details dialog; the button stays disabled.
									if (this.IsEPMS130Coupler(this.device))
									{
										return;
									}

									this.processAlarmsSliceIoModuleType = sliceIoModuleType;
									this.btnProcessAlarmsDetails.Enabled = true;
									break;
								case ModuleType.EPMS404:
								case ModuleType.EPMS405:
								case ModuleType.EPMS600:
								case ModuleType.EPMS601:
								case ModuleType.EPMS602:
									this.processAlarmsSliceIoModuleType = sliceIoModuleType;
									this.btnProcessAlarmsDetails.Enabled = true;
									break;
								default:
									return;
							}
						}
					}
				}
			}
		}

		/// <summary>
		///   Updates the state of the diagnostic alarms details button.
		/// </summary>
		private void UpdateDiagnosticAlarmsDetailsButton()
		{
			// Mirrors UpdateProcessAlarmsDetailsButton but reads 0x5002:1. The state is reset
			// first so every early return leaves the button disabled.
			this.diagnosticAlarmsSliceIoModuleType = null;
			this.btnDiagnosticAlarmsDetails.Enabled = false;
			IParameter diagnosisAlarmsCount = ParameterManager.GetParameter(this.device, new IndexId(0x5002, 1));
			IParameterResult diagnosisAlarmsCountResult = this.ParameterManager.Read(diagnosisAlarmsCount);

			if (diagnosisAlarmsCountResult != null && diagnosisAlarmsCountResult.ParameterValue != null)
			{
				this.parameterValue5002Sub1 = Convert.ToUInt32(diagnosisAlarmsCountResult.ParameterValue.Value);
				if (this.parameterValue5002Sub1 == 0)
				{
					this.btnDiagnosticAlarmsDetails.Visible = false;
					this.panelDiagnosticAlarmsDetails.Visible = false;
					return;
				}

				this.panelDiagnosticAlarmsDetails.Visible = true;
				this.btnDiagnosticAlarmsDetails.Visible = true;
				IDeviceModuleManager deviceModuleManager = Engineering.SystemManager.GetService<IDeviceModuleManager>();
				// The counter value doubles as the slot index, e.g. 2 gives "Slot_SliceModule[2]".
				ISlot comboBoxModuleSlot = deviceModuleManager?.GetSlot(this.device, 
					string.Format("Slot_SliceModule[{0}]", diagnosisAlarmsCountResult.ParameterValue.Value));

				if (comboBoxModuleSlot != null)
				{
					IDeviceModule deviceModule = deviceModuleManager.GetDeviceModule(comboBoxModuleSlot);
					if (deviceModule != null)
					{
						IDeviceModuleDescription deviceDescription =
							this.DescriptionManager.GetDescription(deviceModule);

						IModuleIdentification moduleIdentification = new EtherCATModuleIdentification();
						ModuleType? sliceIoModuleType = moduleIdentification?.GetModuleType(deviceDescription);

						if (sliceIoModuleType != null
							&& sliceIoModuleType.HasValue)
						{
							switch (sliceIoModuleType)
							{
								case ModuleType.EPMS210:
								case ModuleType.EPMS312:
								case ModuleType.EPMS409:
								case ModuleType.EPMS410:
								case ModuleType.EPMS411:
								case ModuleType.EPMS412:
								case ModuleType.EPMS413:
								case ModuleType.EPMS414:
								case ModuleType.EPMS415:
								case ModuleType.EPMS416:
								case ModuleType.EPMS504:
								case ModuleType.EPMS505:
									// These module types get no details dialog on a coupler with
									// product code 1300.
									if (this.IsEPMS130Coupler(this.device))
									{
										return;
									}

									this.diagnosticAlarmsSliceIoModuleType = sliceIoModuleType;
									this.btnDiagnosticAlarmsDetails.Enabled = true;
									break;
								case ModuleType.EPMS404:
								case ModuleType.EPMS405:
								case ModuleType.EPMS600:
								case ModuleType.EPMS601:
								case ModuleType.EPMS602:
									this.diagnosticAlarmsSliceIoModuleType = sliceIoModuleType;
									this.btnDiagnosticAlarmsDetails.Enabled = true;
									break;
								default:
									return;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Checks if Coupler is a EPMS130.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <returns>True if EPMS130.</returns>
		private bool IsEPMS130Coupler(IDevice device)
		{
			// Reads the identity product code, 0x1018 sub-index 2. A failed or empty read counts
			// as not the 1300 coupler.
			IParameter productCode0x1018Sub2 = this.ParameterManager.GetParameter(device, new IndexId(0x1018, 2));
			IParameterResult productCodeResult0x1018Sub2 = this.ParameterManager.Read(productCode0x1018Sub2);

			if (productCodeResult0x1018Sub2 != null && productCodeResult0x1018Sub2.ParameterValue != null)
			{
				uint productCode = Convert.ToUInt32(productCodeResult0x1018Sub2.ParameterValue.Value);
				if (productCode == 1300u)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Eventhandler for Reset DiagnosticAlarm button.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void btnDiagnosticAlarmsReset_Click(object sender, EventArgs e)
		{
			IParameter reset0x5002Sub6 = this.ParameterManager.GetParameter(this.device,
			new IndexId(0x5002, 6));

			IParameterResult resetProcessAlarms0x5002Sub6 = this.ParameterManager.Read(reset0x5002Sub6);
			// Same increment-and-write rule as the process alarm reset, but read as uint. A read
			// of 4 writes 5; at HighLimit nothing is written.
			if (resetProcessAlarms0x5002Sub6 != null && resetProcessAlarms0x5002Sub6.ParameterValue != null)
			{
				uint newValue = Convert.ToUInt32(resetProcessAlarms0x5002Sub6.ParameterValue.Value);
				newValue++;
				ILinearValue linearValue = resetProcessAlarms0x5002Sub6.Parameter.Option as ILinearValue;
				if (newValue <= Convert.ToUInt32(linearValue.HighLimit.Value))
				{
					IParameterValue parameterValue =
						ParameterManager.CreateParameterValue(reset0x5002Sub6, (byte)newValue);
					ParameterManager.Write(parameterValue);
				}
			}
		}

		/// <summary>
		/// Eventhandler for ProcessAlarmDetails button.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void btnProcessAlarmsDetails_Click(object sender, EventArgs e)
		{
			IParameter detailsProcessAlarms0x5005Sub1 = this.ParameterManager.GetParameter(this.device,
				new IndexId(0x5005, 1));
			IParameterValue parameterValue =
				this.ParameterManager.CreateParameterValue(detailsProcessAlarms0x5005Sub1, (byte)this.parameterValue5000Sub1);
			// Sub-index 1 of 0x5005 has to be written with the alarm count read from 0x5000:1
			// before the dialog opens, because the dialog shows details for whatever that entry
			// holds. The value is sent as a byte, so only its low 8 bits reach the device.
			this.ParameterManager.Write(parameterValue);

			using (DetailModuleDiagnosis detailModuleDiagnosis =
				new DetailModuleDiagnosis(this.device, this.processAlarmsSliceIoModuleType))
			{
				detailModuleDiagnosis.ShowDialog(this);
			}
		}

		/// <summary>
		/// Eventhandler for DiagnosticAlarmDetails button.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void btnDiagnosticAlarmsDetails_Click(object sender, EventArgs e)
		{
			IParameter detailsDiagnosicAlarms0x5005Sub1 = this.ParameterManager.GetParameter(this.device,
				new IndexId(0x5005, 1));
			IParameterValue parameterValue =
				ParameterManager.CreateParameterValue(detailsDiagnosicAlarms0x5005Sub1, (byte)this.parameterValue5002Sub1);
			// Same 0x5005:1 entry as the process alarm path, written here with the count from
			// 0x5002:1, so whichever details button was clicked last decides what the dialog
			// shows.
			ParameterManager.Write(parameterValue);

			using (DetailModuleDiagnosis detailModuleDiagnosis =
				new DetailModuleDiagnosis(this.device, this.diagnosticAlarmsSliceIoModuleType))
			{
				detailModuleDiagnosis.ShowDialog(this);
			}
		}

		private void parameterValueComponent0x3000Sub1_ParameterResultNotified(
			object sender,
			ParameterResultEventArgs e)
		{
			// Null, errored or unverified results are ignored, so the LED keeps its last state
			// instead of flickering on a bad read.
			if (e == null
				|| e.ParameterResult?.ParameterValue?.Value == null)
			{
				return;
			}

			if (e.ParameterResult.HasError)
			{
				return;
			}

			if (!e.ParameterResult.ParameterValue.IsVerified)
			{
				return;
			}

			// Any nonzero value turns the LED on.
			if (Convert.ToInt32(e.ParameterResult.ParameterValue.Value) == 0)
			{
				this.ledParameter0x3000_1.LedState = false;
			}
			else
			{
				this.ledParameter0x3000_1.LedState = true;
			}
		}

		/// <summary>
		///   Releases unmanaged and - optionally - managed resources
		/// </summary>
		/// <param name="disposing">
		///   <c>true</c> to release both managed and unmanaged resources;
		///   <c>false</c> to release only unmanaged resources.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The service is fetched again rather than the stored property used, so
				// unsubscribing does not depend on Initialize having run; it does still need the
				// service to be available.
				this.components?.Dispose();
				Engineering.SystemManager.GetService<IConnectionManager>()
					.ConnectionStateChanged -= this.ConnectionManagerOnConnectionStateChanged;
			}

			base.Dispose(disposing);
		}

		private void parameterValueComponent0x5002Sub1_ParameterResultNotified(
			object sender,
			ParameterResultEventArgs e)
		{
			// Only a verified, error-free value triggers the re-evaluation, which reads the device
			// again.
			if (e == null
				|| e.ParameterResult?.ParameterValue?.Value == null)
			{
				return;
			}

			if (e.ParameterResult.HasError)
			{
				return;
			}

			if (!e.ParameterResult.ParameterValue.IsVerified)
			{
				return;
			}

			this.UpdateDiagnosticAlarmsDetailsButton();
		}

		private void parameterValueComponent0x5000Sub1_ParameterResultNotified(
			object sender,
			ParameterResultEventArgs e)
		{
			if (e == null
				|| e.ParameterResult?.ParameterValue?.Value == null)
			{
				return;
			}

			if (e.ParameterResult.HasError)
			{
				return;
			}

			if (!e.ParameterResult.ParameterValue.IsVerified)
			{
				return;
			}

			this.UpdateProcessAlarmsDetailsButton();
		}

		#endregion EVENT HANDLER
	}
}
