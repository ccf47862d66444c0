/*
 * Builds the online reset options panel for one device and turns its checkboxes and radio buttons
 * into a ResetOptionSelectioni500. The constructor reads the write-protection state and several
 * device parameters, locks or presets controls from them, and then overlays the user's stored
 * choices from IConfiguration. Checkbox handlers keep dependent controls enabled in step and raise
 * ResetOptionChanged so the host can enable its start button. Reading ResetOptionSelection writes
 * the current choices back to user configuration, so the next panel opens with them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Configuration.Contracts.Model;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.FactorySettings.Contracts.FunctionExtensions;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.Devicei500.FunctionExtensions.FactorySettings
{
	public partial class ResetOptionsControli500 : UserControl, IResetOptions
	{
		/// <summary>
		/// Set only in the constructor, when the protection level readings show a temporary login;
		/// after that it ties the reset-pin checkbox to the save checkbox.
		/// </summary>
		private readonly bool temporaryLoggedIn;

		private IDevice Device { get; }

		private IConfiguration Configuration { get; set; }

		public event EventHandler<ResetOptionsEventArgs> ResetOptionChanged;

		/// <summary>
		/// context must be an IDevice, or the cast throws InvalidCastException. Any service lookup
		/// may return null, and a missing service only skips its step, leaving the designer
		/// defaults.
		/// </summary>
		public ResetOptionsControli500(object context)
		{
			 // Must run first because the steps below touch the controls. The designer also wires
			 // the CheckedChanged handlers, so later assignments here raise them.
			 this.InitializeComponent();
			this.Device = (IDevice) context;

			var deviceWriteProtected = false;

			// The device counts as write protected only if the manager exists and reports a
			// protection state for this device.
			var writeAccessProtectionManager = SystemManager.GetService<IWriteAccessProtectionManager>();
			if (writeAccessProtectionManager != null &&
			    writeAccessProtectionManager.HasWriteAccessProtectionState(this.Device))
			{
				deviceWriteProtected = writeAccessProtectionManager.IsWriteProtected(this.Device);
			}

			var signedParameters = false;
			var withoutCommunicationAvailable = true;

			var parameterManager = SystemManager.GetService<IParameterManager>();
			if (parameterManager != null)
			{
				// Parameter 8228 subindex 1 decides whether the without-communication option is
				// shown at all and, through bit 0 of its read value, whether it is forced on
				// later.
				var p = parameterManager.GetParameter(this.Device,
					new IndexId(8228, 1));
				if (p == null)
				{
					//device no longer contains this parameter
					withoutCommunicationAvailable = false;
					this.radioButtonLoadFactorySettingWithoutCommunition.Checked = false;
					this.radioButtonLoadFactorySettingWithoutCommunition.Visible = false;
					// Moves the save checkbox into the hidden radio button's place so that no gap
					// is left.
					this.checkBoxSaveParameterSet.Location = this.radioButtonLoadFactorySettingWithoutCommunition.Location;
				}
				else
				{
					var pr = parameterManager.Read(p);
					if (pr != null && !pr.HasError)
					{
						// Example: a value of 5 has bit 0 set, so signedParameters becomes true,
						// while 4 leaves it false. A null or failed read also leaves it false.
						if (((Convert.ToInt32(pr.ParameterValue.Value) & 0x1) == 0x1))
						{
							signedParameters = true;
						}
					}
				}
			}


			// If there is no parameter manager or no parameter 8226 subindex 49, the PLC
			// application option is disabled here and forced unchecked further down.
			var parameter = parameterManager?.GetParameter(this.Device,new IndexId(8226
				, 49));

			if (parameter == null)
			{
				this.checkBoxDeletePLCApplication.Enabled = false;
			}


			// On a write-protected device, protection removal is forced on and the parameter set
			// choice is pinned to factory settings with saving. The stored user settings below are
			// not applied to these controls.
			if (deviceWriteProtected)
			{
				this.checkBoxResetPin.Checked = true;

				this.checkBoxResetPin.Enabled = false;
				this.checkBoxResetParameterSet.Enabled = false;
				this.radioButtonLoadSavedParameterSet.Enabled = false;
				this.radioButtonLoadOemParameterSet.Enabled = false;
				this.radioButtonLoadFactorySetting.Enabled = false;

				this.radioButtonLoadFactorySetting.Checked = true;

				this.checkBoxSaveParameterSet.Enabled = false;
				this.checkBoxSaveParameterSet.Checked = true;
			}
			else if (parameterManager != null)
			{
				// When not write protected, the reset-pin option starts unchecked and locked, and
				// only a temporary login detected below changes that.
				this.checkBoxResetPin.Checked = false;
				this.checkBoxResetPin.Enabled = false;
				var protectionParameter = new List<IParameter>();
				var parameter1 =parameterManager.GetParameter(this.Device, new IndexId(8253,0));
				if (parameter1!=null)
				{
					protectionParameter.Add(parameter1);
				}

				var parameter2 = parameterManager.GetParameter(this.Device,
					new IndexId(8254, 0));
				if (parameter2 != null)
				{
					protectionParameter.Add(parameter2);
				}

				var parameter3 = parameterManager.GetParameter(this.Device,
					new IndexId(8255, 0));
				if (parameter3 != null)
				{
					protectionParameter.Add(parameter3);
				}

				// The three levels are read together only when all three parameters exist;
				// otherwise the reset-pin option stays off.
				if (parameter1 != null && parameter2!=null &&parameter3!=null)
				{
					var protectionParameterResults = parameterManager.Read(protectionParameter);
					if (protectionParameterResults.Count == 3)
					{
						if (protectionParameterResults[0] == null || protectionParameterResults[0].HasError || protectionParameterResults[0].ParameterValue == null ||
							protectionParameterResults[1] == null || protectionParameterResults[1].HasError || protectionParameterResults[1].ParameterValue == null ||
							protectionParameterResults[2] == null || protectionParameterResults[2].HasError || protectionParameterResults[2].ParameterValue == null)
						{
							// Any null, failed or empty reading returns from the constructor here,
							// so the stored user settings at the end are not applied either.
							return;
						}

						var temporaryLevel = 0;
						var parameterLevel = 0;
						var protectionLevel = 0;

						// Results are matched by parameter index rather than by position, so their
						// order in the list does not matter.
						foreach (var parameterResult in protectionParameterResults)
						{
							var dataValue = Convert.ToInt32(parameterResult.ParameterValue.Value);
							var protectionParameterIndex = ((IndexId) parameterResult.ParameterValue.Parameter.Id).Index;
							switch (protectionParameterIndex)
							{
								case 8253:
									temporaryLevel = dataValue;
									break;
								case 8254:
									parameterLevel = dataValue;
									break;
								case 8255:
									protectionLevel = dataValue;
									break;
							}
						}

						// Example: temporary -1, parameter 5, protection -1 takes this branch,
						// while temporary 2, parameter 3, protection -1 takes neither branch. Both
						// branches do the same thing.
						if ((temporaryLevel == -1 || parameterLevel == -1) && protectionLevel == -1)
						{
							this.temporaryLoggedIn = true;
							this.checkBoxResetPin.Checked = true;
							// With the save checkbox checked, which is the designer default, the
							// reset pin stays locked on; checkBoxSaveParameterSet_CheckedChanged
							// keeps this link afterwards.
							this.checkBoxResetPin.Enabled = !this.checkBoxSaveParameterSet.Checked;
						}
						else if ((temporaryLevel == -1 || parameterLevel == -1) && protectionLevel == 0)
						{
							this.temporaryLoggedIn = true;
							this.checkBoxResetPin.Checked = true;
							this.checkBoxResetPin.Enabled = !this.checkBoxSaveParameterSet.Checked;
						}
					}
				}
			}


			this.Configuration =
				SystemManager.GetService<IConfiguration>();
			if (this.Configuration != null)
			{
				if (!deviceWriteProtected) //lade Benutzereinstellungen
				{
					// When a value changes, its handler runs: this checkbox enables or disables
					// the load choices, and the save checkbox below reapplies the temporary-login
					// rule.
					this.checkBoxResetParameterSet.Checked = this.Configuration.GetValue("ResetDeviceResetParameterSetI500", true);
					// The radio buttons share one container, so checking one unchecks the others,
					// and the last true assignment in this order wins. Example: if the stored
					// saved-set and default-settings values are both true, factory settings ends
					// up checked.
					this.radioButtonLoadSavedParameterSet.Checked = this.Configuration.GetValue("ResetDeviceLoadSavedParameterSetI500", false);
					this.radioButtonLoadOemParameterSet.Checked = this.Configuration.GetValue("ResetDeviceLoadOemParameterSetI500", false);
					this.radioButtonLoadFactorySetting.Checked = this.Configuration.GetValue("ResetDeviceLoadDefaultSettingsI500", true);
					// Stays unchecked when the option was hidden above, whatever value was stored.
					this.radioButtonLoadFactorySettingWithoutCommunition.Checked = withoutCommunicationAvailable && this.Configuration.GetValue("ResetDeviceLoadFactorySettingWithoutCommunitionI500", false);
					this.checkBoxSaveParameterSet.Checked = this.Configuration.GetValue("ResetDeviceSaveParameterSetI500", true);

					// A set bit 0 in parameter 8228 subindex 1 overrides the stored choice and
					// selects loading without communication.
					if (signedParameters)
					{
						this.radioButtonLoadFactorySettingWithoutCommunition.Checked = true;
					}
				}
				// These three are restored even on a write-protected device.
				this.checkBoxDeleteLogbook.Checked = this.Configuration.GetValue("ResetDeviceDeleteLogbookI500",
					false);
				// Forced false when the PLC parameter is missing, which matches the disabled
				// checkbox.
				this.checkBoxDeletePLCApplication.Checked = parameter != null && this.Configuration.GetValue("ResetDeviceDeletePLCApplicationI500",
					false);
				this.checkBoxEnable.Checked = this.Configuration.GetValue("ResetDeviceEnableI500",
					true);

				// Ensures a load choice is selected, for example when every stored radio value was
				// false.
				if (!this.radioButtonLoadSavedParameterSet.Checked && !this.radioButtonLoadOemParameterSet.Checked &&
				    !this.radioButtonLoadFactorySetting.Checked && !this.radioButtonLoadFactorySettingWithoutCommunition.Checked)
				{
					this.radioButtonLoadFactorySetting.Checked = true;
				}
			}
		}

		/// <summary>
		/// Handles checkBoxResetParameterSet. Its state gates all load choices and the save option,
		/// just as ResetOptionSelection ignores them when it is unchecked.
		/// </summary>
		private void checkBoxDefaultSettings_CheckedChanged(object sender, EventArgs e)
		{
			var checkBox = sender as CheckBox;
			if (checkBox != null)
			{
				if (checkBox.Checked)
				{
					this.radioButtonLoadSavedParameterSet.Enabled = true;
					this.radioButtonLoadOemParameterSet.Enabled = true;
					this.radioButtonLoadFactorySetting.Enabled = true;
					this.radioButtonLoadFactorySettingWithoutCommunition.Enabled = true;
					this.checkBoxSaveParameterSet.Enabled = true;
				}
				else
				{
					this.radioButtonLoadSavedParameterSet.Enabled = false;
					this.radioButtonLoadOemParameterSet.Enabled = false;
					this.radioButtonLoadFactorySetting.Enabled = false;
					this.radioButtonLoadFactorySettingWithoutCommunition.Enabled = false;
					this.checkBoxSaveParameterSet.Enabled = false;
				}
			}

			this.FireResetOptionChanged();
		}

		/// <summary>
		/// Writes every choice to user-scope configuration under the keys the constructor reads,
		/// and also stores the reset-pin state.
		/// </summary>
		private void SaveSettings()
		{
			if (this.Configuration != null)
			{
				this.Configuration.SetValue(StorageOption.User, "ResetDeviceResetPinI500",
					this.checkBoxResetPin.Checked);
				this.Configuration.SetValue(StorageOption.User, "ResetDeviceResetParameterSetI500",
					this.checkBoxResetParameterSet.Checked);
				this.Configuration.SetValue(StorageOption.User, "ResetDeviceLoadSavedParameterSetI500",
					this.radioButtonLoadSavedParameterSet.Checked);
				this.Configuration.SetValue(StorageOption.User, "ResetDeviceLoadOemParameterSetI500",
					this.radioButtonLoadOemParameterSet.Checked);
				this.Configuration.SetValue(StorageOption.User, "ResetDeviceLoadDefaultSettingsI500",
					this.radioButtonLoadFactorySetting.Checked);
				this.Configuration.SetValue(StorageOption.User, "ResetDeviceLoadFactorySettingWithoutCommunitionI500",
					this.radioButtonLoadFactorySettingWithoutCommunition.Checked);
				this.Configuration.SetValue(StorageOption.User, "ResetDeviceSaveParameterSetI500",
					this.checkBoxSaveParameterSet.Checked);
				this.Configuration.SetValue(StorageOption.User, "ResetDeviceDeleteLogbookI500",
					this.checkBoxDeleteLogbook.Checked);
				this.Configuration.SetValue(StorageOption.User, "ResetDeviceDeletePLCApplicationI500",
					this.checkBoxDeletePLCApplication.Checked);
				this.Configuration.SetValue(StorageOption.User, "ResetDeviceEnableI500",
					this.checkBoxEnable.Checked);
			}
		}

		public ResetOptionSelectioni500 ResetOptionSelection
		{
			get
			{
				// Reading this property also persists the choices.
				this.SaveSettings();

				// The load and save flags require checkBoxResetParameterSet. For example, with it
				// unchecked and factory settings selected, LoadFactorySetting is false. The other
				// flags copy their checkboxes directly.
				return new ResetOptionSelectioni500
				{
					RemoveProtection = this.checkBoxResetPin.Checked,
					LoadSavedParameterSet = this.checkBoxResetParameterSet.Checked && this.radioButtonLoadSavedParameterSet.Checked,
					LoadOemParameterSet = this.checkBoxResetParameterSet.Checked && this.radioButtonLoadOemParameterSet.Checked,
					LoadFactorySetting = this.checkBoxResetParameterSet.Checked && this.radioButtonLoadFactorySetting.Checked,
					LoadFactorySettingWithoutCommunication = this.checkBoxResetParameterSet.Checked && this.radioButtonLoadFactorySettingWithoutCommunition.Checked,
					SaveParameterSetAfterLoading = this.checkBoxResetParameterSet.Checked && this.checkBoxSaveParameterSet.Checked,

					DeleteLogbook = this.checkBoxDeleteLogbook.Checked,
					DeletePLCApplication = this.checkBoxDeletePLCApplication.Checked,
					Enable = this.checkBoxEnable.Checked,
					AppliedOnlineState = OnlineState.Online
				};
			}
		}

		/// <summary>
		/// Acts only after a temporary login. Checking save forces protection removal on and locks
		/// it; unchecking save unlocks it and keeps its current state.
		/// </summary>
		private void checkBoxSaveParameterSet_CheckedChanged(object sender, EventArgs e)
		{
			if (this.temporaryLoggedIn && this.checkBoxSaveParameterSet.Checked)
			{
				this.checkBoxResetPin.Checked = true;
				this.checkBoxResetPin.Enabled = false;
			}
			else if (this.temporaryLoggedIn && !this.checkBoxSaveParameterSet.Checked)
			{
				this.checkBoxResetPin.Enabled = true;
			}
		}

		/// <summary>
		/// Start is enabled when any of the five top-level checkboxes is checked; the save checkbox
		/// does not count. Example: all five unchecked gives EnableStart false. Close is always
		/// enabled, and the event is raised with a null sender.
		/// </summary>
		private void FireResetOptionChanged()
		{
			var eventArgs = new ResetOptionsEventArgs();
			if (this.checkBoxResetParameterSet.Checked == true || this.checkBoxResetPin.Checked == true
				|| this.checkBoxDeleteLogbook.Checked == true || this.checkBoxDeletePLCApplication.Checked == true
				|| this.checkBoxEnable.Checked == true
				)
			{
				eventArgs.EnableStart = true;
			}
			else
			{
				eventArgs.EnableStart = false;
			}

			eventArgs.EnableClose = true;

			this.ResetOptionChanged?.Invoke(null, eventArgs);
		}

		private void checkBoxResetPin_CheckedChanged(object sender, EventArgs e)
		{
			this.FireResetOptionChanged();
		}

		private void checkBoxDeleteLogbook_CheckedChanged(object sender, EventArgs e)
		{
			this.FireResetOptionChanged();
		}

		private void checkBoxDeletePLCApplication_CheckedChanged(object sender, EventArgs e)
		{
			this.FireResetOptionChanged();
		}

		private void checkBoxEnable_CheckedChanged(object sender, EventArgs e)
		{
			this.FireResetOptionChanged();
		}

		/// <summary>
		/// Raises the event once on load so the host gets the initial start state, because no
		/// handler can be subscribed while the constructor runs.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this.FireResetOptionChanged();
		}
	}
}
