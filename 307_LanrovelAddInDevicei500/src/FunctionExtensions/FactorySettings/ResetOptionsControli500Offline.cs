/*
 * Offline variant of the reset options panel, offering only a reset-parameter-set checkbox with
 * factory settings preselected. Toggling the checkbox enables or disables the factory settings
 * button and raises ResetOptionChanged, with start enabled only while the box is checked. OnLoad
 * raises the event once for the initial state.
 */
using System;
using System.Windows.Forms;
using Lanrovel.Engineering.FactorySettings.Contracts.FunctionExtensions;

namespace Lanrovel.AddIn.Devicei500.FunctionExtensions.FactorySettings
{
	public partial class ResetOptionsControli500Offline : UserControl, IResetOptions
	{
		public event EventHandler<ResetOptionsEventArgs> ResetOptionChanged;

		public ResetOptionsControli500Offline()
		{
			this.InitializeComponent();
			// This fires the wired handler, but nothing can be subscribed yet, so OnLoad repeats
			// the notification.
			this.checkBoxResetParameterSet.Checked = true;
			this.radioButtonLoadFactorySettings.Checked = true;
		}

		public ResetOptionSelectioni500 ResetOptionSelection
		{
			get
			{
				// Always reports factory settings only, tagged Offline, whatever the checkbox
				// state.
				return new ResetOptionSelectioni500
				{
					RemoveProtection = false,
					LoadSavedParameterSet = false,
					LoadOemParameterSet = false,
					LoadFactorySetting = true,
					LoadFactorySettingWithoutCommunication = false,
					SaveParameterSetAfterLoading = false,
					DeleteLogbook = false,
					DeletePLCApplication = false,
					Enable = false,
					AppliedOnlineState = OnlineState.Offline
				};
			}
		}

		private void checkBoxResetParameterSet_CheckedChanged(object sender, EventArgs e)
		{
			this.FireResetOptionChanged();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this.FireResetOptionChanged();
		}

		/// <summary>
		/// Also sets the radio button's enabled state, so OnLoad applies that for the initial state
		/// too.
		/// </summary>
		private void FireResetOptionChanged()
		{
			ResetOptionsEventArgs eventArgs;
			if (this.checkBoxResetParameterSet.Checked == true)
			{
				this.radioButtonLoadFactorySettings.Enabled = true;
				eventArgs = new ResetOptionsEventArgs
				{
					EnableStart = true,
					EnableClose = true
				};
			}
			else
			{
				this.radioButtonLoadFactorySettings.Enabled = false;
				eventArgs = new ResetOptionsEventArgs
				{
					EnableStart = false,
					EnableClose = true
				};
			}

			this.ResetOptionChanged?.Invoke(null, eventArgs);
		}
	}
}
