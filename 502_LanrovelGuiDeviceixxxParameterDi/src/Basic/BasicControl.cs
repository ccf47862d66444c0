/*
 * Drives the basic parameter page of a device. Initialize labels the navigation links and hides
 * sections for parameters the device lacks. Parameter value components then push live results into
 * handlers, which switch the visible sub-panels, links and switch images. The I2824 result picks
 * one of two control-source panels, and each I2860 subindex picks one setpoint-source link or
 * control by its mode value. Bits of I2DB8:1 and I2DB8:2, together with I2602:3, set the keypad
 * and network switch images. Warning icons follow an indicator that Initialize creates, OnShow
 * subscribes and OnHide releases, and every link shares one click handler that navigates to the
 * dialog id in its Tag.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Model.Device;
using Lanrovel.Engineering;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.Basic
{
	public partial class BasicControl : ParameterDialogBase
	{
		/// <summary>
		/// Created in Initialize and disposed by the designer's Dispose override. OnShow and OnHide
		/// call it without a null check, so Initialize must run before the page is shown.
		/// </summary>
		MultipleDigitalInputWarningIndicator warningIndicator = null;
		/// <summary>
		/// Last flag reported by the indicator event and read by UpdateWarningPictureBoxVisibility.
		/// It stays false until the first event, so all three warning icons start hidden.
		/// </summary>
		bool canIndicateWarning = false;
		/// <summary>
		/// Bit 11 of the latest I2DB8:1 value. It is kept so that SetKeypadStatus can combine it
		/// with keypadFullControl, whichever result arrives last.
		/// </summary>
		bool keypadStatus = false;
		/// <summary>
		/// True only while the latest I2602:3 device value equals 1.
		/// </summary>
		bool keypadFullControl = false;

		public BasicControl()
		{
			InitializeComponent();
		}

		public override void Initialize(IDevice device, IParameterDialogDescription description, IParameterDialogContainer container)
		{
			base.Initialize(device, description, container);

			// Each Tag holds the dialog id that linkLabel_LinkClicked passes to NavigateTo, and
			// the same id supplies the link's display text. A link left without a Tag does nothing
			// when clicked.
			linkLabelLineVoltageSetup.Tag = "PdIdLineVoltageSetup";
			linkLabelLineVoltageSetup.Text = Defines.GetDisplayName("PdIdLineVoltageSetup");

			linkLabelStartingStoppingBehaviorSetup.Tag = "PdIdStartingStoppingBehaviorSetup";
			linkLabelStartingStoppingBehaviorSetup.Text = Defines.GetDisplayName("PdIdStartingStoppingBehaviorSetup");

			linkLabelAcceleration.Tag = "PdIdAccelerationDecelerationAndFrequencyLimits";
			linkLabelAcceleration.Text = Defines.GetDisplayName("PdIdAccelerationDecelerationAndFrequencyLimits");

			linkLabelFunctionIOSetup0.Tag = "PdIdFunctionAndIoSetup";
			linkLabelFunctionIOSetup0.Text = Defines.GetDisplayName("PdIdFunctionAndIoSetup");

			linkLabelFunctionIOSetup1.Tag = "PdIdFunctionAndIoSetup";
			linkLabelFunctionIOSetup1.Text = Defines.GetDisplayName("PdIdFunctionAndIoSetup");

			linkLabelFunctionIOSetupNotExist.Tag = "PdIdFunctionAndIoSetup";
			linkLabelFunctionIOSetupNotExist.Text = Defines.GetDisplayName("PdIdFunctionAndIoSetup");

			linkLabelSetpointSelection.Tag = "PdIdSetpointSelection";
			linkLabelSetpointSelection.Text = Defines.GetDisplayName("PdIdSetpointSelection");

			linkLabelQuickStop.Tag = "PdIdQuickStopSetup";
			linkLabelQuickStop.Text = Defines.GetDisplayName("PdIdQuickStopSetup");

			linkLabelSShapedRamps.Tag = "PdIdSShapedRamps";
			linkLabelSShapedRamps.Text = Defines.GetDisplayName("PdIdSShapedRamps");

			linkLabelMonitoringFunctions.Tag = "PdIdMonitoringFunctions";
			linkLabelMonitoringFunctions.Text = Defines.GetDisplayName("PdIdMonitoringFunctions");

			linkLabelDualRating.Tag = "PdIdDualRating";
			linkLabelDualRating.Text = Defines.GetDisplayName("PdIdDualRating");
			// The dual rating and S-ramp entries, each a link with its picture, are hidden when
			// the device lacks the parameter they depend on.
			if (!Defines.ExistsParameter(device, new IndexId(11587, 1)))
			{
				linkLabelDualRating.Visible = false;
				pictureBoxDualRatingSetup.Visible = false;
			}
			if (!Defines.ExistsParameter(device, new IndexId(10526, 1)))
			{
				linkLabelSShapedRamps.Visible = false;
				pictureBoxSRampSetup.Visible = false;
			}

			// 10283 is 0x282B, the index of I282B:1. Its value names 0, 1 and 2 label the
			// flexible, network and keypad positions.
			labelDefCtrlSrcSelFlexible0.Text = Defines.GetParameterValueName(device, new IndexId(10283, 1), 0);
			labelDefCtrlSrcSelNetwork0.Text = Defines.GetParameterValueName(device, new IndexId(10283, 1), 1);
			labelDefCtrlSrcSelKeypad0.Text = Defines.GetParameterValueName(device, new IndexId(10283, 1), 2);

			// Both control-source panels show the same three positions, so the second panel copies
			// the texts the first one just received.
			labelDefCtrlSrcSelFlexible1.Text = labelDefCtrlSrcSelFlexible0.Text;
			labelDefCtrlSrcSelNetwork1.Text = labelDefCtrlSrcSelNetwork0.Text;
			labelDefCtrlSrcSelKeypad1.Text = labelDefCtrlSrcSelKeypad0.Text;

			// Both variants stay hidden until the first I2824 result arrives and its handler
			// chooses one.
			panelDefCtrlSrcSel_2824Equals0.Visible = false;
			panelDefCtrlSrcSel_2824Equals1.Visible = false;

			// 9730 is 0x2602, the index behind I2602:3. Without it, the keypad full-control parts
			// in both expandable panels are hidden.
			if (!Defines.ExistsParameter(device, new IndexId(9730, 3)))
			{
				panelKeypadFullControl.Visible = false;
				panelMessageKeypadFullControl.Visible = false;
			}

			// The three section captions come from the names of 10336 (0x2860) subindices 1, 2 and
			// 3, the same parameters that the I2860 handlers watch.
			labelFrequencyControl.Text = Defines.GetParameterDisplayNameInFrontOfColon(device, new IndexId(10336, 1));

			linkLabelFreqCtrl_2_3.Tag = "PdIdAnalogInputSetup";
			linkLabelFreqCtrl_2_3.Text = Defines.GetDisplayName("PdIdAnalogInputSetup");

			linkLabelFreqCtrl_4.Tag = "PdIdDigitalInputConfiguration";
			linkLabelFreqCtrl_4.Text = Defines.GetDisplayName("PdIdDigitalInputConfiguration");

			linkLabelFreqCtrl_5.Tag = "PdIdFieldbusSetup";
			linkLabelFreqCtrl_5.Text = Defines.GetDisplayName("PdIdFieldbusSetup");

			linkLabelFreqCtrl_11_25.Tag = "PdIdSetpointSelection";
			linkLabelFreqCtrl_11_25.Text = Defines.GetDisplayName("PdIdSetpointSelection");

			linkLabelFreqCtrl_31_38.Tag = "PdIdSequencer";
			linkLabelFreqCtrl_31_38.Text = Defines.GetDisplayName("PdIdSequencer");

			linkLabelFreqCtrl_50.Tag = "PdIdSetpointSelection";
			linkLabelFreqCtrl_50.Text = Defines.GetDisplayName("PdIdSetpointSelection");

			labelPidControl.Text = Defines.GetParameterDisplayNameInFrontOfColon(device, new IndexId(10336, 2));

			linkLabelPidCtrl_2_3.Tag = "PdIdAnalogInputSetup";
			linkLabelPidCtrl_2_3.Text = Defines.GetDisplayName("PdIdAnalogInputSetup");

			linkLabelPidCtrl_4.Tag = "PdIdDigitalInputConfiguration";
			linkLabelPidCtrl_4.Text = Defines.GetDisplayName("PdIdDigitalInputConfiguration");

			linkLabelPidCtrl_5.Tag = "PdIdFieldbusSetup";
			linkLabelPidCtrl_5.Text = Defines.GetDisplayName("PdIdFieldbusSetup");

			linkLabelPidCtrl_11_25.Tag = "PdIdSetpointSelection";
			linkLabelPidCtrl_11_25.Text = Defines.GetDisplayName("PdIdSetpointSelection");

			linkLabelPidCtrl_31_38.Tag = "PdIdSequencer";
			linkLabelPidCtrl_31_38.Text = Defines.GetDisplayName("PdIdSequencer");

			linkLabelPidCtrl_50.Tag = "PdIdSetpointSelection";
			linkLabelPidCtrl_50.Text = Defines.GetDisplayName("PdIdSetpointSelection");

			labelTorqueControl.Text = Defines.GetParameterDisplayNameInFrontOfColon(device, new IndexId(10336, 3));

			linkLabelTorqueCtrl_2_3.Tag = "PdIdAnalogInputSetup";
			linkLabelTorqueCtrl_2_3.Text = Defines.GetDisplayName("PdIdAnalogInputSetup");

			linkLabelTorqueCtrl_4.Tag = "PdIdDigitalInputConfiguration";
			linkLabelTorqueCtrl_4.Text = Defines.GetDisplayName("PdIdDigitalInputConfiguration");

			linkLabelTorqueCtrl_5.Tag = "PdIdFieldbusSetup";
			linkLabelTorqueCtrl_5.Text = Defines.GetDisplayName("PdIdFieldbusSetup");

			linkLabelTorqueCtrl_11_25.Tag = "PdIdSetpointSelection";
			linkLabelTorqueCtrl_11_25.Text = Defines.GetDisplayName("PdIdSetpointSelection");

			linkLabelTorqueCtrl_31_38.Tag = "PdIdSequencer";
			linkLabelTorqueCtrl_31_38.Text = Defines.GetDisplayName("PdIdSequencer");

			linkLabelTorqueCtrl_50.Tag = "PdIdSetpointSelection";
			linkLabelTorqueCtrl_50.Text = Defines.GetDisplayName("PdIdSetpointSelection");

			// Created before the service lookup below, so it exists even when Initialize returns
			// early.
			warningIndicator = new MultipleDigitalInputWarningIndicator(device);

			IIndexParameterManager indexParameterManager = SystemManager.GetService<IIndexParameterManager>();

			// With no manager service, the torque panel, the panel for a missing 2824 and the PID
			// label keep their designer visibility.
			if (indexParameterManager == null)
			{
				return;
			}

			IIndexParameter parS10336Idx3 = indexParameterManager.GetIndexParameter(device, 10336, 3);
			
			if (parS10336Idx3 == null)
			{
				panelDefSetpSrcSelTorqueControl.Visible = false;
			}

			// 10276 is 0x2824. The panel for a missing 2824 is shown only when the device has no
			// such parameter. The I2824 handler governs the other two panels.
			IIndexParameter parS10276Idx0 = indexParameterManager.GetIndexParameter(device, 10276, 0);

			if (parS10276Idx0 == null)
			{
				panelDefCtrlSel_2824NotExist.Visible = true;
			}
			else
			{
				panelDefCtrlSel_2824NotExist.Visible = false;
			}

			IIndexParameter parS10336Idx2 = indexParameterManager.GetIndexParameter(device, 10336, 2);

			if (parS10336Idx2 == null)
			{
				labelPidControl.Visible = false;
			}
			else
			{
				labelPidControl.Visible = true;
			}
		}

		public override void OnShow()
		{
			// Subscribe before Activate so that an event raised during activation is not lost.
			// Then sync the icons to the current flag.
			warningIndicator.IndicateWarning += WarningIndicator_OnIndicateWarning;
			warningIndicator.Activate();
			UpdateWarningPictureBoxVisibility(pictureBoxWarning1);
			UpdateWarningPictureBoxVisibility(pictureBoxWarning2);
			UpdateWarningPictureBoxVisibility(pictureBoxWarning);

			base.OnShow();
		}

        /// <summary>
        /// The indicator may raise this off the UI thread. Each icon is updated through a
        /// synchronous Invoke when its handle requires it, and directly otherwise.
        /// </summary>
        private void WarningIndicator_OnIndicateWarning(object sender, IndicateWarningEventArgs e)
        {
            canIndicateWarning = e.CanIndicateWarning;
            if (pictureBoxWarning1.InvokeRequired)
            {
                pictureBoxWarning1.Invoke((new System.Action(() => this.UpdateWarningPictureBoxVisibility(this.pictureBoxWarning1))));
            }
            else
            {
                this.UpdateWarningPictureBoxVisibility(this.pictureBoxWarning1);
            }

            if (pictureBoxWarning2.InvokeRequired)
            {
                pictureBoxWarning2.Invoke((new System.Action(() => this.UpdateWarningPictureBoxVisibility(this.pictureBoxWarning2))));
            }
            else
            {
                this.UpdateWarningPictureBoxVisibility(this.pictureBoxWarning2);
            }

            if (pictureBoxWarning.InvokeRequired)
            {
                pictureBoxWarning.Invoke((new System.Action(() => this.UpdateWarningPictureBoxVisibility(this.pictureBoxWarning))));
            }
            else
            {
                this.UpdateWarningPictureBoxVisibility(this.pictureBoxWarning);
            }
        }

        /// <summary>
        /// The parameter name hides the field pictureBoxWarning, so this sets whichever control is
        /// passed in.
        /// </summary>
        private void UpdateWarningPictureBoxVisibility(Control pictureBoxWarning)
        {
            pictureBoxWarning.Visible = canIndicateWarning;
        }

        public override void OnHide()
		{
			// Deactivate first, then unsubscribe, mirroring OnShow. Keeping the subscription
			// paired with OnShow avoids double handlers on repeated show and hide.
			warningIndicator.Deactivate();
			warningIndicator.IndicateWarning -= WarningIndicator_OnIndicateWarning;

			base.OnHide();
		}

		void linkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// The shared handler for every wired link. A sender that is not a LinkLabel, or one
			// whose Tag is not a string, is ignored.
			string tag = (sender as LinkLabel)?.Tag as string;
			if (tag == null)
			{
				return;
			}
			ParameterDialogContainer.NavigateTo(tag);
		}

		private void parameterValueComponentI2824_ParameterResultNotified(object sender, ParameterResultEventArgs e)
		{
			if (e?.ParameterResult == null)
			{
				return;
			}
			if (e.ParameterResult.HasError)
			{
				return;
			}
			// A value that cannot be converted leaves the current panel visibility unchanged.
			int choice;
			try
			{
				choice = Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
			}
			catch
			{
				return;
			}
			// Only 1 shows the second panel. Any other value, such as 0 or 7, shows the first
			// panel, so exactly one of the two is visible after a valid result.
			if (1 == choice)
			{
				panelDefCtrlSrcSel_2824Equals0.Visible = false;
				panelDefCtrlSrcSel_2824Equals1.Visible = true;
			}
			else
			{
				panelDefCtrlSrcSel_2824Equals0.Visible = true;
				panelDefCtrlSrcSel_2824Equals1.Visible = false;
			}
		}

		private void parameterValueComponentI2860_1_ParameterResultNotified(object sender, ParameterResultEventArgs e)
		{

			if ((e?.ParameterResult == null) || (e.ParameterResult.HasError))
			{
				return;
			}

			// Everything is hidden first so that at most one item stays visible for the new mode.
			this.parameterControl_2601_1.Visible = false;
			this.linkLabelFreqCtrl_2_3.Visible = false;
			this.linkLabelFreqCtrl_4.Visible = false;
			this.linkLabelFreqCtrl_5.Visible = false;
			this.linkLabelFreqCtrl_11_25.Visible = false;
			this.linkLabelFreqCtrl_31_38.Visible = false;
			this.linkLabelFreqCtrl_50.Visible = false;

			int actControlMode;
			try
			{
				actControlMode = Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
				// An unconvertible value becomes 0, which matches no case below, so all items stay
				// hidden.
				actControlMode = 0;
			}
			// The ranges map mode values to items: 1 shows the 2601 control, 2 or 3 and 4 and 5
			// each show their own link, 11 to 25 and 31 to 38 are ranges, and 50 stands alone. For
			// example 17 shows the 11_25 link. Values such as 6, 30 or 60 show nothing.
			if (actControlMode == 1)
			{
				this.parameterControl_2601_1.Visible = true;
				return;
			}
			if ((actControlMode == 2) || (actControlMode == 3))
			{
				this.linkLabelFreqCtrl_2_3.Visible = true;
				return;
			}
			if (actControlMode == 4)
			{
				this.linkLabelFreqCtrl_4.Visible = true;
				return;
			}
			if (actControlMode == 5)
			{
				this.linkLabelFreqCtrl_5.Visible = true;
				return;
			}
			if ((actControlMode >= 11) && (actControlMode <= 25))
			{
				this.linkLabelFreqCtrl_11_25.Visible = true;
				return;
			}
			if ((actControlMode >= 31) && (actControlMode <= 38))
			{
				this.linkLabelFreqCtrl_31_38.Visible = true;
				return;
			}
			if (actControlMode == 50)
			{
				this.linkLabelFreqCtrl_50.Visible = true;
				return;
			}
		}

		private void parameterValueComponentI2860_2_ParameterResultNotified(object sender, ParameterResultEventArgs e)
		{
			if ((e?.ParameterResult == null) || (e.ParameterResult.HasError))
			{
				return;
			}

			// Same mapping as the I2860:1 handler, applied to the PID section and I2601:2.
			this.parameterControl_2601_2.Visible = false;
			this.linkLabelPidCtrl_2_3.Visible = false;
			this.linkLabelPidCtrl_4.Visible = false;
			this.linkLabelPidCtrl_5.Visible = false;
			this.linkLabelPidCtrl_11_25.Visible = false;
			this.linkLabelPidCtrl_31_38.Visible = false;
			this.linkLabelPidCtrl_50.Visible = false;

			int actControlMode;
			try
			{
				actControlMode = Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
				actControlMode = 0;
			}
			
			if (actControlMode == 1)
			{
				this.parameterControl_2601_2.Visible = true;
				return;
			}
			if ((actControlMode == 2) || (actControlMode == 3))
			{
				this.linkLabelPidCtrl_2_3.Visible = true;
				return;
			}
			if (actControlMode == 4)
			{
				this.linkLabelPidCtrl_4.Visible = true;
				return;
			}
			if (actControlMode == 5)
			{
				this.linkLabelPidCtrl_5.Visible = true;
				return;
			}
			if ((actControlMode >= 11) && (actControlMode <= 25))
			{
				this.linkLabelPidCtrl_11_25.Visible = true;
				return;
			}
			if ((actControlMode >= 31) && (actControlMode <= 38))
			{
				this.linkLabelPidCtrl_31_38.Visible = true;
				return;
			}
			if (actControlMode == 50)
			{
				this.linkLabelPidCtrl_50.Visible = true;
				return;
			}
		}

		private void parameterValueComponentI2860_3_ParameterResultNotified(object sender, ParameterResultEventArgs e)
		{
			if ((e?.ParameterResult == null) || (e.ParameterResult.HasError))
			{
				return;
			}

			// Same mapping again, applied to the torque section and I2601:3.
			this.parameterControl_2601_3.Visible = false;
			this.linkLabelTorqueCtrl_2_3.Visible = false;
			this.linkLabelTorqueCtrl_4.Visible = false;
			this.linkLabelTorqueCtrl_5.Visible = false;
			this.linkLabelTorqueCtrl_11_25.Visible = false;
			this.linkLabelTorqueCtrl_31_38.Visible = false;
			this.linkLabelTorqueCtrl_50.Visible = false;

			int actControlMode;
			try
			{
				actControlMode = Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
				actControlMode = 0;
			}

			if (actControlMode == 1)
			{
				this.parameterControl_2601_3.Visible = true;
				return;
			}
			if ((actControlMode == 2) || (actControlMode == 3))
			{
				this.linkLabelTorqueCtrl_2_3.Visible = true;
				return;
			}
			if (actControlMode == 4)
			{
				this.linkLabelTorqueCtrl_4.Visible = true;
				return;
			}
			if (actControlMode == 5)
			{
				this.linkLabelTorqueCtrl_5.Visible = true;
				return;
			}
			if ((actControlMode >= 11) && (actControlMode <= 25))
			{
				this.linkLabelTorqueCtrl_11_25.Visible = true;
				return;
			}
			if ((actControlMode >= 31) && (actControlMode <= 38))
			{
				this.linkLabelTorqueCtrl_31_38.Visible = true;
				return;
			}
			if (actControlMode == 50)
			{
				this.linkLabelTorqueCtrl_50.Visible = true;
				return;
			}
		}

		private void parameterValueComponentI2DB8_1_ParameterResultNotified(object sender, ParameterResultEventArgs e)
		{
			if (e?.ParameterResult?.ParameterValue?.Value == null)
			{
				return;
			}

			if (e.ParameterResult.HasError)
			{
				return;
			}

			// A UInt32 yields 4 bytes, so the BitArray holds 32 bits, with bit 0 as the lowest bit
			// of the first byte. On a little-endian machine a value of 2048 (0x800) sets bit 11.
			BitArray bitarray = new BitArray(BitConverter.GetBytes(Convert.ToUInt32(e.ParameterResult.ParameterValue.DeviceValue)));

			// The flag is reset before the bit is read, so a value without bit 11 turns the keypad
			// switch off unless full control holds it on.
			this.keypadStatus = false;
			if (bitarray.Count >= 11)
			{
				this.keypadStatus = bitarray[11];
			}
			this.SetKeypadStatus();
		}
		

		private void parameterValueComponentI2602_003_ParameterResultNotified(object sender, ParameterResultEventArgs e)
		{
			if (e?.ParameterResult?.ParameterValue?.Value == null)
			{
				return;
			}

			if (e.ParameterResult.HasError)
			{
				return;
			}

			// 2602:3
			// 0: no full control via keypad
			// 1: full control via keypad

			this.keypadFullControl = false;
			// Besides setting the flag, the full-control message panel is shown only while the
			// value is 1.
			if (Convert.ToInt32(e.ParameterResult.ParameterValue.DeviceValue) == 1)
			{
				this.keypadFullControl = true;

				this.panelMessageKeypadFullControl.Visible = true;
			}
			else
			{
				this.panelMessageKeypadFullControl.Visible = false;
			}
			this.SetKeypadStatus();
		}

		/// <summary>
		/// Shows the keypad switch as on when either the I2DB8:1 bit or the I2602:3 full control is
		/// set. Both result handlers call this, so the image always reflects both stored flags. For
		/// example, a cleared bit with full control set still shows on.
		/// </summary>
		private void SetKeypadStatus()    
		{
			if (this.keypadStatus || this.keypadFullControl)
			{
				this.pictureBoxSwitchKeypad.Image = Resource.Switch_2_on_50x75;
			}
			else
			{
				this.pictureBoxSwitchKeypad.Image = Resource.Switch_2_off_50x75;
			}
		}

		private void parameterValueComponentI2DB8_2_ParameterResultNotified(object sender, ParameterResultEventArgs e)
		{
			if (e?.ParameterResult?.ParameterValue?.Value == null)
			{
				return;
			}

			if (e.ParameterResult.HasError)
			{
				return;
			}

			// Built the same way as in the I2DB8:1 handler. Here bit 4, which is value 16 on a
			// little-endian machine, is read.
			BitArray bitarray = new BitArray(BitConverter.GetBytes(Convert.ToUInt32(e.ParameterResult.ParameterValue.DeviceValue)));

			if (bitarray.Count < 4)
			{
				return;
			}

			// The same bit drives the network switch and the switch in the panel for a missing
			// 2824, so both images always agree.
			this.pictureBoxSwitchNetwork.Image = bitarray[4] ? Resource.Switch_2_on_50x75 : Resource.Switch_2_off_50x75;
			this.pictureBox0x2DB8Sub2Bit4.Image = bitarray[4] ? Resource.Switch_2_on_50x75 : Resource.Switch_2_off_50x75;
		}
	}
}
