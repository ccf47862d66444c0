/*
 * Backs a parameter dialog page for feedback and encoder setup. It points the bound parameter
 * controls at index 0x500B or 0x500E, depending on a motor-type read. It then reacts to parameter
 * value notifications by caching values in fields and toggling panels, and it computes a suggested
 * value into a text box. Handlers write shared fields such as connectionState,
 * supportedFeedbackType, isControllerInhibited, parametervalue0x2C50sub0 and
 * parametervalue0x2C52sub16, which RefreshControls, DisplayParameter, DisplayPanel and
 * CalculateSuggestedValues read back. OnShow subscribes to connection changes and OnHide
 * unsubscribes, and the encoder buttons open a selection wizard only after online status checks
 * pass.
 */
#region Using directives
using Lanrovel.Engineering;
using Lanrovel.Engineering.Action.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.Device.ControllerPlatform.Gui;
using Lanrovel.Engineering.Encoder.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Gui.Common;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Model.Device;
using Lanrovel.ParameterDialogs.Devicei900.Basic.Motor;
using Lanrovel.ParameterDialogs.Devicei900.Basic.MotorFeedback;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
#endregion

namespace Lanrovel.ParameterDialogs.Devicei900.Basic.ApplicationFeedback
{
	public partial class ApplicationFeedbackControl : ParameterDialogBase
	{
		/// <summary>
		/// Reads index 0x4000 subindex 0 synchronously to choose parameterIndex. It then rewrites
		/// the ParameterId of every bound control as "I" plus the index in hex, a colon and the
		/// subindex text, and records whether subindex 60 exists for DisplayPanel.
		/// </summary>
		private void Parameter500BOr500E(IDevice device)
		{
			#region DriveCommissioningData
			// The manager is kept in the field because ButtonEncoderClicked also reads through it.
			indexParameterManager = SystemManager.GetService<IIndexParameterManager>();

			var paramMasMotType = indexParameterManager.GetIndexParameter(device, 0x4000, 0);
			IParameterResult paramMasMotTypeResult = null;
			if (paramMasMotType != null)
			{
				paramMasMotTypeResult = indexParameterManager.Read(paramMasMotType);
			}

			// Stays null when the parameter is missing, the read returns null or the value is
			// null. Because null != 0 is true for int?, a null result selects 0x500B. Only an
			// exact 0 leaves parameterIndex at its previous value.
			int? resultValue = null;
			if (paramMasMotTypeResult != null)
			{
				if (paramMasMotTypeResult.ParameterValue?.Value != null)
				{
					// Convert.ToInt32 is not guarded here, so a value that cannot be converted
					// throws out of this method.
					resultValue = Convert.ToInt32(paramMasMotTypeResult.ParameterValue.Value);
				}
			}

			// Example: a value of 1 gives 0x500E, and a value of 2, or no value, gives 0x500B.
			if (resultValue == 1)
			{
				parameterIndex = 0x500E; //I500E
			}
			else if (resultValue != 0)
			{
				parameterIndex = 0x500B; //I500B
			}

			// CiA 700-3 subindices for I500x
			parameterControl0x500Bsub60.ParameterId = string.Format("I{0:X}:60", parameterIndex); //0x500B or 0x500E = I-Komponent 0x60
			parameterControl0x500Bsub61.ParameterId = string.Format("I{0:X}:61", parameterIndex); //0x500B or 0x500E = I-Komponent 0x61
			parameterControl0x500Bsub62.ParameterId = string.Format("I{0:X}:62", parameterIndex); //0x500B or 0x500E = I-Komponent 0x62
			parameterControl0x500Bsub63.ParameterId = string.Format("I{0:X}:63", parameterIndex); //0x500B or 0x500E = I-Komponent 0x63
			parameterControl0x500Bsub64.ParameterId = string.Format("I{0:X}:64", parameterIndex); //0x500B or 0x500E = I-Komponent 0x64
			parameterControl0x500Bsub65.ParameterId = string.Format("I{0:X}:65", parameterIndex); //0x500B or 0x500E = I-Komponent 0x65
			parameterControl0x500Bsub66.ParameterId = string.Format("I{0:X}:66", parameterIndex); //0x500B or 0x500E = I-Komponent 0x66
			parameterControl0x500Bsub67.ParameterId = string.Format("I{0:X}:67", parameterIndex); //0x500B or 0x500E = I-Komponent 0x67
			parameterControl0x500Bsub68.ParameterId = string.Format("I{0:X}:68", parameterIndex); //0x500B or 0x500E = I-Komponent 0x68
			parameterControl0x500Bsub10.ParameterId = string.Format("I{0:X}:10", parameterIndex); //0x500B or 0x500E = I-Komponent 0x10
			parameterControl0x500Bsub11.ParameterId = string.Format("I{0:X}:11", parameterIndex); //0x500B or 0x500E = I-Komponent 0x11
			#endregion CiA 700-3 subindices for I500x

			#region DriveSupport.Psco
			// CiA 700-3 subindices for I500x
			parameterControl20x500Bsub60.ParameterId = string.Format("I{0:X}:60", parameterIndex); //0x500B or 0x500E = I-Komponent 0x60
			parameterControl0x500Bsub63.ParameterId = string.Format("I{0:X}:63", parameterIndex); //0x500B or 0x500E = I-Komponent 0x63
			parameterControl20x500Bsub64.ParameterId = string.Format("I{0:X}:64", parameterIndex); //0x500B or 0x500E = I-Komponent 0x64
			parameterControl20x500Bsub63.ParameterId = string.Format("I{0:X}:63", parameterIndex); //0x500B or 0x500E = I-Komponent 0x63
			parameterControl20x500Bsub61.ParameterId = string.Format("I{0:X}:61", parameterIndex); //0x500B or 0x500E = I-Komponent 0x61
			parameterControl20x500Bsub67.ParameterId = string.Format("I{0:X}:67", parameterIndex); //0x500B or 0x500E = I-Komponent 0x67
			parameterControl20x500Bsub68.ParameterId = string.Format("I{0:X}:68", parameterIndex); //0x500B or 0x500E = I-Komponent 0x68
			parameterControl20x500Bsub10.ParameterId = string.Format("I{0:X}:10", parameterIndex); //0x500B or 0x500E = I-Komponent 0x10
			parameterControl20x500Bsub11.ParameterId = string.Format("I{0:X}:11", parameterIndex); //0x500B or 0x500E = I-Komponent 0x11

			// CiA 700-3 subindices for I500x
			parameterControl30x500Bsub64.ParameterId = string.Format("I{0:X}:64", parameterIndex); //0x500B or 0x500E = I-Komponent 0x64
			parameterControl30x500Bsub60.ParameterId = string.Format("I{0:X}:60", parameterIndex); //0x500B or 0x500E = I-Komponent 0x60
			parameterControl30x500Bsub61.ParameterId = string.Format("I{0:X}:61", parameterIndex); //0x500B or 0x500E = I-Komponent 0x61
			parameterControl30x500Bsub67.ParameterId = string.Format("I{0:X}:67", parameterIndex); //0x500B or 0x500E = I-Komponent 0x67
			parameterControl30x500Bsub68.ParameterId = string.Format("I{0:X}:68", parameterIndex); //0x500B or 0x500E = I-Komponent 0x68
			parameterControl30x500Bsub10.ParameterId = string.Format("I{0:X}:10", parameterIndex); //0x500B or 0x500E = I-Komponent 0x10
			parameterControl30x500Bsub11.ParameterId = string.Format("I{0:X}:11", parameterIndex); //0x500B or 0x500E = I-Komponent 0x11

			// CiA 700-3 subindices for I500x
			parameterControl40x500Bsub66.ParameterId = string.Format("I{0:X}:66", parameterIndex); //0x500B or 0x500E = I-Komponent 0x66
			parameterControl40x500Bsub65.ParameterId = string.Format("I{0:X}:65", parameterIndex); //0x500B or 0x500E = I-Komponent 0x65

			parameterValueComponent0x500xSub60.ParameterId = string.Format("I{0:X}:60", parameterIndex); //0x500B or 0x500E = I-Komponent 0x60
			parameterValueComponent0x500xSub61.ParameterId = string.Format("I{0:X}:61", parameterIndex); //0x500B or 0x500E = I-Komponent 0x61
			parameterValueComponent0x500xSub63.ParameterId = string.Format("I{0:X}:63", parameterIndex); //0x500B or 0x500E = I-Komponent 0x63
			#endregion

			// DisplayPanel shows panel1 to panel3 only when this flag is true, so it must be
			// computed after parameterIndex is settled.
			isParamSub60Exists = Defines.ExistsParameter(device, new IndexId(parameterIndex, 60));
		}

		/// <summary>
		/// Reads the current state right away so that RefreshControls and DisplayParameter have a
		/// value before the first change event arrives.
		/// </summary>
		public override void OnShow()
		{
			base.OnShow();
			connectionManager.ConnectionStateChanged += ConnectionManager_ConnectionStateChanged;
			connectionState = connectionManager.GetConnectionState(Device);
		}

		/// <summary>
		/// Each OnShow subscription is removed here. Without this a hidden page would keep
		/// reacting, and showing it again would attach the handler twice.
		/// </summary>
		public override void OnHide()
		{
			base.OnHide();
			connectionManager.ConnectionStateChanged -= ConnectionManager_ConnectionStateChanged;
		}

		/// <summary>
		/// Button enablement depends on write protection, so a protection change re-evaluates the
		/// buttons.
		/// </summary>
		public override void OnUpdateWriteProtectionState()
		{
			base.OnUpdateWriteProtectionState();
			RefreshControls();
		}

		/// <summary>
		/// Resolved on first use and cached in actionManager for later calls.
		/// </summary>
		private IActionManager ActionManager => actionManager ?? (actionManager = SystemManager.GetService<IActionManager>());

		/// <summary>
		/// Both flags start false and become true only when a feedback service exists and supports
		/// the Device, the execution level is Normal and the connection is Online or Offline. Any
		/// other connection state leaves both buttons disabled.
		/// </summary>
		private void RefreshControls()
		{
			var isButtonSelectEncoderEnabled = false;
			var isButtonSelectHtlEncoderEnabled = false;

			// Protection overrides everything else: the final assignments AND every flag with this
			// value.
			var isWriteAccessProtectionPermitted = ParameterDialogContainer.WriteProtectionState == WriteProtectionState.NoWriteProtection;

			if (feedbackCommissioningService != null && feedbackCommissioningService.FeedbackSupported(Device))
			{
				if (ActionManager.ExecutionLevel.Equals(ActionManagerExecutionLevel.Normal))
				{
					// Online, the select button needs a feedback type outside 0 to 2 and an
					// inhibited controller. The HTL button needs type 7 and an inhibited
					// controller. Example: type 7 with an inhibited controller enables both
					// buttons, and type 2 enables only HTL if inhibited... no, type 2 disables
					// both, since 2 is not 7.
					if (connectionState == ConnectionState.Online)
					{
						isButtonSelectEncoderEnabled = true;
						if (supportedFeedbackType == 0 ||
							supportedFeedbackType == 1 ||
							supportedFeedbackType == 2)
						{
							isButtonSelectEncoderEnabled = false;
						}
						else if (!isControllerInhibited)
						{
							isButtonSelectEncoderEnabled = false;
						}

						isButtonSelectHtlEncoderEnabled = true;
						if (supportedFeedbackType != 7)
						{
							isButtonSelectHtlEncoderEnabled = false;
						}
						else if (!isControllerInhibited)
						{
							isButtonSelectHtlEncoderEnabled = false; ;
						}
					}
					else if (connectionState == ConnectionState.Offline)
					{
						isButtonSelectEncoderEnabled = true;
						isButtonSelectHtlEncoderEnabled = true;
					}
				}
			}
			buttonSelectEncoder.Enabled = isButtonSelectEncoderEnabled && isWriteAccessProtectionPermitted;
			buttonSelectHtlEncoder.Enabled = isButtonSelectHtlEncoderEnabled && isWriteAccessProtectionPermitted;
		}

		/// <summary>
		/// Re-queries the state for this dialog's Device instead of reading it from the event args,
		/// then re-applies the button rules.
		/// </summary>
		private void ConnectionManager_ConnectionStateChanged(object sender, DeviceEventArgs e)
		{
			connectionState = connectionManager.GetConnectionState(Device);
			RefreshControls();
		}

		/// <summary>
		/// Rounds up to the given number of decimals. Example: RoundUp(1.234, 2) = ceiling(123.4) /
		/// 100 = 1.24, and RoundUp(2.001, 0) = 3. Negative values move toward zero: RoundUp(-1.5,
		/// 0) = -1.
		/// </summary>
		private double RoundUp(double value, int digits)
		{
			var scale = Math.Pow(10, digits);
			return Math.Ceiling(value * scale) / scale;
		}

		/// <summary>
		/// Online, the cached subindex 12 value is shown unchanged. In every other connection state
		/// the value is derived from the mode cached from 0x2C50 subindex 0.
		/// </summary>
		private void CalculateSuggestedValues()
		{

			double result = 0.0d;
			if (connectionState == ConnectionState.Online)
			{
				result = parameterValue2C52Sub12;
			}
			else //Offline
			{
				switch (parametervalue0x2C50sub0)
				{
					case 1:
					case 2:
					case 3:
					case 4:
					case 6:
						// Scales subindex 14 by 10^6 / 2^32 and rounds up to a whole number.
						// Example: 10000 * 1000000 / 4294967296 ≈ 2.33 gives 3, and 4294967296
						// gives exactly 1000000.
						result = RoundUp(parameterValue2C52Sub14 * Math.Pow(10, 6) / Math.Pow(2, 32), 0);
						break;

					case 5:
					case 7:
						// Modes outside 1 to 7, including the -1 stored for an unverified mode,
						// fall through the switch and leave result at 0.
						result = parameterValue2C52Sub15;
						break;
				}
			}
			// Formatted with the current culture, so the decimal separator follows the user's
			// settings.
			textBox2C52Sub12.Text = result.ToString();

		}

		/// <summary>
		/// The three 2C52 handlers each cache one input of CalculateSuggestedValues. Null, failed
		/// or unverified results are ignored, so the last verified value stays cached.
		/// </summary>
		private void parameterValueComponent0x2C52Sub15_ParameterResultNotified(object sender, ParameterResultEventArgs e)
		{
			if (e is null || (e.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified))
			{
				return;
			}
			parameterValue2C52Sub15 = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
			CalculateSuggestedValues();
		}

		private void parameterValueComponent0x2C52Sub12_ParameterResultNotified(object sender, ParameterResultEventArgs e)
		{
			if (e is null || (e.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified))
			{
				return;
			}
			parameterValue2C52Sub12 = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
			CalculateSuggestedValues();
		}

		private void parameterValueComponent0x2C52Sub14_ParameterResultNotified(object sender, ParameterResultEventArgs e)
		{
			if (e is null || (e.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified))
			{
				return;
			}
			parameterValue2C52Sub14 = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
			CalculateSuggestedValues();
		}

		/// <summary>
		/// The LED is on only when the verified device value is 1. An unverified value becomes -1
		/// and turns the LED off. This handler reads DeviceValue, not Value.
		/// </summary>
		private void ParameterValueComponent0x2C51Sub8_ParameterResultNotified(object sender, ParameterResultEventArgs e)
		{
			if (e is null || e.ParameterResult?.ParameterValue?.Value == null) { return; }
			if (e.ParameterResult.HasError) { return; }

			int resultValue = -1;
			if (e.ParameterResult.ParameterValue.IsVerified)
			{
				resultValue = Convert.ToInt32(e.ParameterResult.ParameterValue.DeviceValue);
			}
			ledControl0x2C51Sub8.LedState = resultValue == 1;
		}


		/// <summary>
		/// An unverified mode is stored as -1, which hides all seven mode panels through the
		/// default case and makes the suggested value 0. The field is written before
		/// CalculateSuggestedValues and DisplayParameter run because both read it.
		/// </summary>
		private void ParameterValueComponent0x2C50Sub0_ParameterResultNotified(object sender, ParameterResultEventArgs e)
		{
			if (e is null || e.ParameterResult?.ParameterValue?.Value == null) { return; }
			if (e.ParameterResult.HasError) { return; }

			int resultValue = -1;
			if (e.ParameterResult.ParameterValue.IsVerified)
			{
				resultValue = Convert.ToInt32(e.ParameterResult.ParameterValue.DeviceValue);
			}
			parametervalue0x2C50sub0 = resultValue;

			switch (resultValue)
			{
				case 1:
					panel0x2C50Sub0Eq1.Visible = true;
					panel0x2C50Sub0Eq2.Visible = false;
					panel0x2C50Sub0Eq3.Visible = false;
					panel0x2C50Sub0Eq4.Visible = false;
					panel0x2C50Sub0Eq5.Visible = false;
					panel0x2C50Sub0Eq6.Visible = false;
					panel0x2C50Sub0Eq7.Visible = false;
					break;
				case 2:
					panel0x2C50Sub0Eq1.Visible = false;
					panel0x2C50Sub0Eq2.Visible = true;
					panel0x2C50Sub0Eq3.Visible = false;
					panel0x2C50Sub0Eq4.Visible = false;
					panel0x2C50Sub0Eq5.Visible = false;
					panel0x2C50Sub0Eq6.Visible = false;
					panel0x2C50Sub0Eq7.Visible = false;
					break;
				case 3:
					panel0x2C50Sub0Eq1.Visible = false;
					panel0x2C50Sub0Eq2.Visible = false;
					panel0x2C50Sub0Eq3.Visible = true;
					panel0x2C50Sub0Eq4.Visible = false;
					panel0x2C50Sub0Eq5.Visible = false;
					panel0x2C50Sub0Eq6.Visible = false;
					panel0x2C50Sub0Eq7.Visible = false;
					break;
				case 4:
					panel0x2C50Sub0Eq1.Visible = false;
					panel0x2C50Sub0Eq2.Visible = false;
					panel0x2C50Sub0Eq3.Visible = false;
					panel0x2C50Sub0Eq4.Visible = true;
					panel0x2C50Sub0Eq5.Visible = false;
					panel0x2C50Sub0Eq6.Visible = false;
					panel0x2C50Sub0Eq7.Visible = false;
					break;
				// Only mode 5 also changes the subindex 1 control, the 0x2C56 control, panel7 and
				// the 0x2C5A panel. The other cases leave those to DisplayParameter, which runs
				// after this switch.
				case 5:
					panel0x2C50Sub0Eq1.Visible = false;
					panel0x2C50Sub0Eq2.Visible = false;
					panel0x2C50Sub0Eq3.Visible = false;
					panel0x2C50Sub0Eq4.Visible = false;
					panel0x2C50Sub0Eq5.Visible = true;
					panel0x2C50Sub0Eq6.Visible = false;
					panel0x2C50Sub0Eq7.Visible = false;
					parameterControl0x2C52Sub1.Visible = false;
					parameterControl0x2C56Sub0a.Visible = false;
					panel7.Visible = false;
					panel0x2C5ASub20Eq5.Visible = true;
					break;
				case 6:
					panel0x2C50Sub0Eq1.Visible = false;
					panel0x2C50Sub0Eq2.Visible = false;
					panel0x2C50Sub0Eq3.Visible = false;
					panel0x2C50Sub0Eq4.Visible = false;
					panel0x2C50Sub0Eq5.Visible = false;
					panel0x2C50Sub0Eq6.Visible = true;
					panel0x2C50Sub0Eq7.Visible = false;
					break;
				case 7:
					panel0x2C50Sub0Eq1.Visible = false;
					panel0x2C50Sub0Eq2.Visible = false;
					panel0x2C50Sub0Eq3.Visible = false;
					panel0x2C50Sub0Eq4.Visible = false;
					panel0x2C50Sub0Eq5.Visible = false;
					panel0x2C50Sub0Eq6.Visible = false;
					panel0x2C50Sub0Eq7.Visible = true;
					break;
				default:
					panel0x2C50Sub0Eq1.Visible = false;
					panel0x2C50Sub0Eq2.Visible = false;
					panel0x2C50Sub0Eq3.Visible = false;
					panel0x2C50Sub0Eq4.Visible = false;
					panel0x2C50Sub0Eq5.Visible = false;
					panel0x2C50Sub0Eq6.Visible = false;
					panel0x2C50Sub0Eq7.Visible = false;
					break;
			}

			//2C52
			CalculateSuggestedValues();

			DisplayParameter();
		}

		/// <summary>
		/// Stores -1 when the value is unverified. DisplayParameter treats -1 like any non-zero
		/// value and may override the visibility set here.
		/// </summary>
		private void parameterValueComponent0x2C52Sub16_ParameterResultNotified(object sender, ParameterResultEventArgs e)
		{
			if (e is null ||
				e.ParameterResult == null ||
				e.ParameterResult.ParameterValue == null ||
				e.ParameterResult.ParameterValue.Value == null)
			{ return; }
			if (e.ParameterResult.HasError) { return; }

			int resultValue = -1;
			if (e.ParameterResult.ParameterValue.IsVerified)
			{
				resultValue = Convert.ToInt32(e.ParameterResult.ParameterValue.DeviceValue);
			}
			parametervalue0x2C52sub16 = resultValue;

			if (resultValue == 1)
			{
				parameterControl0x2C51sub10.Visible = true;
			}
			else
			{
				parameterControl0x2C51sub10.Visible = false;
			}
			DisplayParameter();
		}

		/// <summary>
		/// Combines the cached 2C52 subindex 16 value with the 0x2C50 mode. Zero versus non-zero
		/// subindex 16 chooses between the direct controls and panel7, mode 5 has its own layout,
		/// and mode 7 is applied last.
		/// </summary>
		private void DisplayParameter()
		{
			if (parametervalue0x2C52sub16 == 0)
			{
				if (parametervalue0x2C50sub0 == 5)
				{
					panel0x2C5ASub20Eq5.Visible = true;
					parameterControl0x2C5ASub3.Visible = true;
					parameterControl0x2C52Sub15Eq5.Visible = false;
					parameterControl0x2C56Sub0Eq5.Visible = true;
				}
				else
				{
					parameterControl0x2C52Sub1.Visible = true;
					parameterControl0x2C56Sub0a.Visible = true;
					panel7.Visible = false;
					panel0x2C5ASub20Eq5.Visible = false;
					parameterControl0x2C51sub10.Visible = false;
				}
			}
			else
			{
				if (parametervalue0x2C50sub0 == 5)
				{
					panel0x2C5ASub20Eq5.Visible = true;
					parameterControl0x2C5ASub3.Visible = false;
					parameterControl0x2C52Sub15Eq5.Visible = true;
					parameterControl0x2C56Sub0Eq5.Visible = false;
				}
				else
				{
					// The offline rows are set only on this path. With subindex 16 at 0, or in
					// mode 5, they keep whatever visibility they had before. The label row appears
					// offline only in mode 6.
					if (connectionState == ConnectionState.Offline)
					{
						if (parametervalue0x2C50sub0 == 6)
						{
							panelOffline2C52Sub12Label.Visible = true; // offline-only row
						}
						else
						{
							panelOffline2C52Sub12Label.Visible = false;
						}
						panelOffline2C52Sub12Value.Visible = true; // offline-only row
					}
					else
					{
						panelOffline2C52Sub12Value.Visible = false; // offline-only row
						panelOffline2C52Sub12Label.Visible = false;
					}
					panel7.Visible = true;
					panel0x2C5ASub20Eq5.Visible = false;
					parameterControl0x2C52Sub1.Visible = false;
					parameterControl0x2C56Sub0a.Visible = false;
					parameterControl0x2C51sub10.Visible = true;
				}
			}

			// Independent of the mode: the _a label and its panel, or the _b label with panel_Eq7,
			// follow subindex 16 alone.
			if (parametervalue0x2C52sub16 == 0)
			{
				label0x2C48Sub10Eq4_a.Visible = panel0x2C58Sub10_Eq4.Visible = true;
				label0x2C48Sub10Eq4_b.Visible = false;
				panel_Eq7.Visible = false;
			}
			else
			{
				label0x2C48Sub10Eq4_a.Visible = panel0x2C58Sub10_Eq4.Visible = false;
				label0x2C48Sub10Eq4_b.Visible = true;
				panel_Eq7.Visible = true;
			}

			// Runs last so that mode 7 hides panel7 even when the block above showed it.
			if (parametervalue0x2C50sub0 == 7)
			{
				panel7.Visible = false;
				if (parametervalue0x2C52sub16 == 1)
				{
					parameterControl0x2C56Sub0Eq5.Visible = false;
				}
				else
				{
					parameterControl0x2C56Sub0Eq5.Visible = true;
				}
			}
		}

		/// <summary>
		/// The sub60 and sub61 handlers store -1 for unverified values and then re-evaluate which
		/// of panel1 to panel4 is shown.
		/// </summary>
		private void ParameterValueComponent0x500xSub60_ParameterResultNotified(object sender, ParameterResultEventArgs e)
		{
			if (e is null || e.ParameterResult?.ParameterValue?.Value == null) { return; }
			if (e.ParameterResult.HasError) { return; }

			int resultValue = -1;
			if (e.ParameterResult.ParameterValue.IsVerified)
			{
				resultValue = Convert.ToInt32(e.ParameterResult.ParameterValue.DeviceValue);
			}

			parameterValue0x500BSub60 = resultValue;
			DisplayPanel();
		}

		private void ParameterValueComponent0x500xSub61_ParameterResultNotified(object sender, ParameterResultEventArgs e)
		{
			if (e is null || e.ParameterResult?.ParameterValue?.Value == null) { return; }
			if (e.ParameterResult.HasError) { return; }

			int resultValue = -1;
			if (e.ParameterResult.ParameterValue.IsVerified)
			{
				resultValue = Convert.ToInt32(e.ParameterResult.ParameterValue.DeviceValue);
			}

			parameterValue0x500BSub61 = resultValue;
			DisplayPanel();
		}

		/// <summary>
		/// Shows 1000 / (2 * 3.14 * value) to at most two decimals. Example: a value of 10 gives
		/// 1000 / 62.8 ≈ 15.923, shown as "15.92". An unverified value leaves resultValue at 0,
		/// which the "#.##" format renders with no digits.
		/// </summary>
		private void ParameterValueComponent0x500xSub63_ParameterResultNotified(object sender, ParameterResultEventArgs e)
		{
			double resultValue = 0;
			if (e is null || e.ParameterResult?.ParameterValue?.Value == null) { return; }
			if (e.ParameterResult.HasError) { return; }
			if (e.ParameterResult.ParameterValue.IsVerified)
			{
				double myo = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
				resultValue = 1000 / (2 * 3.14 * myo);
			}
			textBox1.Text = resultValue.ToString("#.##");
		}

		/// <summary>
		/// Exactly one of the four panels is visible. A sub61 value of 100 selects panel3 whatever
		/// sub60 is. Otherwise sub60 0 selects panel1 and 1 selects panel2. A missing subindex 60,
		/// or a sub60 of -1, selects panel4. Example: exists, sub60 = 1, sub61 = 50 gives panel2.
		/// </summary>
		private void DisplayPanel()
		{
			if ((isParamSub60Exists && (parameterValue0x500BSub60 == 0) && parameterValue0x500BSub61 != 100))
			{
				panel1.Visible = true;
				panel2.Visible = false;
				panel3.Visible = false;
				panel4.Visible = false;
			}
			else if ((isParamSub60Exists && (parameterValue0x500BSub60 == 1) && parameterValue0x500BSub61 != 100))
			{
				panel1.Visible = false;
				panel2.Visible = true;
				panel3.Visible = false;
				panel4.Visible = false;
			}
			else if (isParamSub60Exists && (parameterValue0x500BSub61 == 100))
			{
				panel1.Visible = false;
				panel2.Visible = false;
				panel3.Visible = true;
				panel4.Visible = false;
			}
			else
			{
				panel1.Visible = false;
				panel2.Visible = false;
				panel3.Visible = false;
				panel4.Visible = true;
			}
		}

		/// <summary>
		/// Both status word getters parse with the invariant culture. When a result is null, failed
		/// or not convertible, they keep the previous field value without logging.
		/// </summary>
		private void GetIdentificationStatusWord(IParameterResult parameterResult)
		{
			if (parameterResult == null || (parameterResult.ParameterValue?.Value == null || parameterResult.HasError))
			{
				return;
			}
			try
			{
				identificationStatusWord = Convert.ToUInt16(parameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
			}
			catch
			{ }
		}

		private void GetDriveStatusWord(IParameterResult parameterResult)
		{
			if (parameterResult == null || (parameterResult.ParameterValue?.Value == null || parameterResult.HasError))
			{
				return;
			}
			try
			{
				driveStatusWord = Convert.ToUInt16(parameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
			}
			catch
			{ }
		}

		/// <summary>
		/// The normal button offers linear systems and blocks the HTL interfaces. The HTL button
		/// offers only the HTL interfaces and no linear systems.
		/// </summary>
		private void ButtonSelectEncoder_Click(object sender, EventArgs e)
		{
			ButtonEncoderClicked(true, null, encoderInterfaceHtl);
		}
		private void ButtonSelectHtlEncoder_Click(object sender, EventArgs e)
		{
			ButtonEncoderClicked(false, encoderInterfaceHtl, null);
		}

		/// <summary>
		/// Checks the context and opens the encoder selection dialog if encoder changes are allowed.
		/// </summary>
		/// <param name="showLinearFeedbackSystems"></param>
		/// <param name="encoderInterfaceWhiteList">Which encoder interfaces can be selected</param>
		/// <param name="encoderInterfaceBlackList">Which encoder interfaces can not be selected</param>
		private void ButtonEncoderClicked(bool showLinearFeedbackSystems, IList<string> encoderInterfaceWhiteList, IList<string> encoderInterfaceBlackList)
		{
			// The button stays disabled through the checks and the modal wizard, and every return
			// path re-enables it.
			buttonSelectEncoder.Enabled = false;

			// The status checks run only when online. Offline, and in any other state, the method
			// goes straight to the wizard.
			if (ConnectionState.Online == connectionState)
			{
				tracing.Info($"Connection state Ok.");

				string abortDialogMessage = null;

				// Three synchronous device reads. If any one reports an error, the wizard is not
				// opened.
				var parameterResultMotControlMode = indexParameterManager.Read(driveStatusWordParameter);
				var parameterResultIdentificationStatusWord = indexParameterManager.Read(identificationStatusWordParameter);
				var parameterResultDriveModeSelection = indexParameterManager.Read(driveModeSelectionParameter);
				if (parameterResultMotControlMode.HasError || parameterResultIdentificationStatusWord.HasError || parameterResultDriveModeSelection.HasError)
				{
					tracing.Error("Error while reading drive status word, identification status word or drive mode selection.");
					buttonSelectEncoder.Enabled = true;
					tracing.LeaveMethod();
					return;
				}
				try
				{
					driveStatusWord = Convert.ToUInt16(parameterResultMotControlMode.ParameterValue.Value, CultureInfo.InvariantCulture);
					identificationStatusWord = Convert.ToUInt16(parameterResultIdentificationStatusWord.ParameterValue.Value, CultureInfo.InvariantCulture);
					driveModeSelection = Convert.ToByte(parameterResultDriveModeSelection.ParameterValue.Value, CultureInfo.InvariantCulture);
				}
				catch (Exception ex)
				{
					tracing.Exception("Exception while interpreting drive status word, identification status word or drive mode selection.", ex);
					buttonSelectEncoder.Enabled = true;
					tracing.LeaveMethod();
					return;
				}

				// The first matching reason wins. Reasons are checked in this order: all of status
				// bits 0 to 2 set (0x0027 & 7 = 7 aborts, 0x0006 does not), identification bit 1
				// set, then drive mode 5 to 10.
				if ((driveStatusWord & 7) == 7)
				{
					abortDialogMessage = Resource.AbortReasonDriveStatus;
				}
				else if ((identificationStatusWord & 2) == 2)
				{
					abortDialogMessage = Resource.AbortReasonIdentificationRunning;
				}
				else if (driveModeSelection == 5 || driveModeSelection == 6 || driveModeSelection == 7 || driveModeSelection == 8 || driveModeSelection == 9 || driveModeSelection == 10)
				{
					const int parameterAddress = 0x281D;
					// Formats the address as "0x281D" and inserts it into the resource message.
					abortDialogMessage = string.Format(CultureInfo.InvariantCulture, Resource.PdIdWinderDancerInertia, "0x" + parameterAddress.ToString("X4", CultureInfo.InvariantCulture));
				}

				if (abortDialogMessage != null)
				{
					// The modal form is disposed right after it closes, and the method returns
					// without opening the wizard.
					var abortMessageForm = new AbortMessageForm();
					abortMessageForm.SetMessage($"{Resource.CurrentlyParameterizationCanNotBeDone}\n\n{abortDialogMessage}");
					abortMessageForm.ShowDialog(this);
					abortMessageForm.Dispose();
					tracing.Info("Abort with reason: {0}", abortDialogMessage);

					buttonSelectEncoder.Enabled = true;
					tracing.LeaveMethod();
					return;
				}
			}

			// Opened modally without an owner, for the motor feedback role, using the interface
			// lists passed in by the click handler.
			var wizard = new SelectEncoderWizardForm2();
			wizard.Initialize(Device, FeedbackConfigurationDataI900.FeedbackRole.Motor, showLinearFeedbackSystems, encoderInterfaceWhiteList, encoderInterfaceBlackList);
			wizard.ShowDialog();
			wizard.Dispose();
			buttonSelectEncoder.Enabled = true;
		}

		/// <summary>
		/// Any exception, including one from a missing value, is logged at debug level and the
		/// previous supportedFeedbackType is kept.
		/// </summary>
		private void GetSupportedFeedbackType(IParameterResult parameterResult)
		{
			try
			{
				supportedFeedbackType = Convert.ToByte(parameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
			}
			catch
			{
				tracing.Debug("Value conversion error related to: {0}", nameof(supportedFeedbackType));
			}
		}

		/// <summary>
		/// Feeds RefreshControls and the tooltips. The full name is captured once, from the first
		/// non-blank name, while the value text is refreshed on every notification.
		/// </summary>
		private void ParValComp_2DDF_6_ParameterResultNotified(object sender, ParameterResultEventArgs e)
		{
			if (e?.ParameterResult == null || e.ParameterResult.HasError || e.ParameterResult.ParameterValue?.Value == null)
			{
				return;
			}

			if (string.IsNullOrWhiteSpace(parameter0x2DDFSub006FullName))
			{
				parameter0x2DDFSub006FullName = e.ParameterResult.Parameter.FullName;
			}
			parameter0x2DDFSub006ValueText = e.ParameterResult.ParameterValue.ValueText;

			GetSupportedFeedbackType(e.ParameterResult);
			// Not guarded by the try in GetSupportedFeedbackType, so an unconvertible value throws
			// here.
			parameter2DDFSub6Value = Convert.ToInt32(e.ParameterResult.ParameterValue.Value);

			// The HTL warning shows only for feedback type 7 together with a
			// parameter2630Sub3Value of 0, as cached in that field.
			if (parameter2DDFSub6Value == 7 && parameter2630Sub3Value == 0)
			{
				warningHTLpanel1.Visible = true;
			}
			else
			{
				warningHTLpanel1.Visible = false;
			}

			RefreshControls();
		}

		//6041 Statuswort
		private void ParameterValueComponent0x6041Sub0_ParameterResultNotified(object sender, ParameterResultEventArgs e)
		{
			if (e is null || e.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
			{
				return;
			}

			// Bit 2 of the status word clear means the controller is inhibited. Example: 0x0233
			// has bit 2 clear, so it is inhibited, and 0x0237 has it set, so it is not. The
			// encoder buttons need the inhibited state when online.
			uint statusword = Convert.ToUInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
			uint bit02 = (statusword >> 2) & 1;
			isControllerInhibited = bit02 == 0;
			RefreshControls();
		}

		/// <summary>
		/// Tracks mouse movement on the containing panel and finds the button under the pointer
		/// with GetChildAtPoint. This lets a tooltip explain a disabled button. isShown keeps it
		/// from being re-shown on every move, and the tooltip hides once the pointer is off a
		/// visible button.
		/// </summary>
		private void HandleMouseMoveForDisabledButtonsToolTip(object sender, MouseEventArgs e)
		{
			if (!(sender is Panel panel))
			{
				return;
			}
			var child = panel.GetChildAtPoint(e.Location);
			if (child is Button button && button.Visible)
			{
				if (!isShown)
				{
					string toolTipMessage = null;
					if (button == buttonSelectEncoder)
					{
						toolTipMessage = Resource.ToolTipBtnSelectEncoder;
						// Mirrors the online rules in RefreshControls. Other causes, such as write
						// protection or a non-Normal execution level, fall back to the generic
						// tooltip text.
						if (connectionState == ConnectionState.Online)
						{
							if (supportedFeedbackType == 0 ||
							supportedFeedbackType == 1 ||
							supportedFeedbackType == 2)
							{
								toolTipMessage = Resource.DisabledBecause + parameter0x2DDFSub006FullName + " = " + parameter0x2DDFSub006ValueText;
							}
							else if (!isControllerInhibited)
							{
								toolTipMessage = Resource.ControllerMustBeInhibited;
							}
						}
					}
					else if (button == buttonSelectHtlEncoder)
					{
						toolTipMessage = Resource.ToolTipBtnSelectEncoder;
						if (connectionState == ConnectionState.Online)
						{
							if (supportedFeedbackType != 7)
							{
								toolTipMessage = Resource.DisabledBecause + parameter0x2DDFSub006FullName + " <> " + parameter0x2DDFSub006ValueTextOfValue7;
							}
							else if (!isControllerInhibited)
							{
								toolTipMessage = Resource.ControllerMustBeInhibited;
							}
						}
					}

					if (toolTipMessage != null)
					{
						// Shown 18 pixels below the pointer, relative to the panel.
						toolTipForDisabledButtons.Show(toolTipMessage, panel, e.Location.X, e.Location.Y + 18);
						isShown = true;
					}
				}
			}
			else
			{
				toolTipForDisabledButtons.Hide(panel);
				isShown = false;
			}
		}

		/// <summary>
		/// Wired to the expandable panel so that moving over its child buttons reaches the tooltip
		/// logic.
		/// </summary>
		private void ExpandablePanel_MouseMove(object sender, MouseEventArgs e)
		{
			HandleMouseMoveForDisabledButtonsToolTip(sender, e);
		}
	}
}
