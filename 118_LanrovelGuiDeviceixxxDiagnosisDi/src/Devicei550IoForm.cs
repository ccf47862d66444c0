/*
 * Shows a live diagnostic view of a device's digital inputs and outputs, analog inputs, relay and
 * encoder setup, driven by parameter notifications. Initialize must run first. It picks the
 * standard or application terminal picture, builds a connection list and summary label for each
 * output and analog input, starts the shared parameter monitor and creates the warning indicator.
 * After that, each ParameterValueComponent wired in InitializeComponent raises
 * ParameterResultNotified, and the matching handler turns the value into LED states, inversion
 * markers, pictures and control visibility. Shown activates the warning indicator and the monitor,
 * FormClosing stops them, and Dispose releases the indicator and the component container.
 */
namespace Lanrovel.Gui.Deviceixxx.DiagnosisDialogs.DiagnosticDialogs
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Globalization;
	using System.Windows.Forms;

	using Lanrovel.Engineering;
	using Lanrovel.Engineering.Parameter.Contracts.Model;
	using Lanrovel.Gui.Deviceixxx.ParameterDialogs;
	using Lanrovel.Gui.Deviceixxx.ParameterDialogs.DigitalInput;
	using Lanrovel.Gui.Deviceixxx.ParameterDialogs.Psco;
	using Lanrovel.Model.Device;

	public partial class Devicei550IoForm : Form
	{
		/// <summary>
		/// Connection lists for the digital outputs, filled in Initialize from GetConnectionsI2631
		/// with arguments 11 to 17; each stays null until then. The click handlers pass them to
		/// ConnectionListForm, and the I2630:2 handler reads the DO3 and DO4 counts.
		/// </summary>
		private IList<string> connectionListDO1;
		private IList<string> connectionListDO2;
		private IList<string> connectionListDO3;
		private IList<string> connectionListDO4;
		private IList<string> connectionListDO5;
		private IList<string> connectionListDO6;
		private IList<string> connectionListDO7;

		/// <summary>
		/// Connection lists for the two analog inputs, filled in Initialize from
		/// GetConnectionsI2860 with arguments 2 and 3.
		/// </summary>
		private IList<string> connectionListAI1;
		private IList<string> connectionListAI2;

		/// <summary>
		/// Last inversion flag read from I2635:2; together with hasInvertDO1 it decides whether the
		/// DO1 inversion marker is shown.
		/// </summary>
		private bool invertDO1 = false;
		/// <summary>
		/// Cleared by the I2644:3 handler when that value is nonzero, which keeps the DO1 inversion
		/// marker hidden whatever invertDO1 holds. Because both flags are stored, either handler
		/// can recompute the marker, whichever notification arrives first.
		/// </summary>
		private bool hasInvertDO1 = true;

		/// <summary>
		/// Created in Initialize; its IndicateWarning flag is cached in canIndicateWarning so Shown
		/// can apply it later. It is null when Initialize was never called, which Dispose checks.
		/// </summary>
		private MultipleDigitalInputWarningIndicator warningIndicator;
		private bool canIndicateWarning;

		public Devicei550IoForm()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Must run before the form is shown, because Shown and FormClosing use warningIndicator
		/// and the I2630:2 handler reads the DO3 and DO4 lists. isApplication chooses between the
		/// two terminal pictures and turns the application-only controls on or off.
		/// </summary>
		public void Initialize(IDevice device, bool isApplication)
		{
			this.pictureBoxTerminalsApplication.Visible = isApplication;
			this.pictureBoxTerminalsStandard.Visible = !isApplication;
			this.pictureBoxNotDO2.Visible = isApplication;
			this.pictureBoxNotDI6.Visible = isApplication;
			this.pictureBoxNotDI7.Visible = isApplication;

			//PictureBox für Encoderauswahl aktualisieren
			this.pictureBoxEncoderOneTrack.Image = Pictures.encoder_1_50x25;
			// Both encoder pictures start hidden; the I2630:2 handler decides which one, if
			// either, becomes visible.
			this.pictureBoxEncoderOneTrack.Visible = false;

			this.pictureBoxEncoderTwoTrack.Image = Pictures.encoder_2_50x50;
			this.pictureBoxEncoderTwoTrack.Visible = false;

			//Zuweisungen in den DigitalOutput -> Destinations nachsehen
			var connectionHelper = new ConnectionHelper(device);

			// Each connection block follows one rule. With no entries the label is emptied and the
			// list button hidden. With one entry the label shows its sort text. With two or more
			// it shows the first entry followed by ", ..." and reveals the button that opens the
			// full list; for example, three entries give "<first>, ..." with the button visible.
			this.connectionListDO1 = connectionHelper.GetConnectionsI2631(11);
			if (this.connectionListDO1.Count > 0)
			{
				if (this.connectionListDO1.Count > 1)
				{
					this.buttonDO1Connections.Visible = true;
					this.parameterDialogLabelDO1.Text =
						$"{ConnectionHelper.GetSortText(this.connectionListDO1[0])}, ...";
				}
				else
				{
					this.buttonDO1Connections.Visible = false;
					this.parameterDialogLabelDO1.Text = ConnectionHelper.GetSortText(this.connectionListDO1[0]);
				}
			}
			else
			{
				this.parameterDialogLabelDO1.Text = string.Empty;
				this.buttonDO1Connections.Visible = false;
			}

			// Same summary rule for DO2, using argument 12.
			this.connectionListDO2 = connectionHelper.GetConnectionsI2631(12);
			if (this.connectionListDO2.Count > 0)
			{
				if (this.connectionListDO2.Count > 1)
				{
					this.buttonDO2Connections.Visible = true;
					this.parameterDialogLabelDO2.Text =
						$"{ConnectionHelper.GetSortText(this.connectionListDO2[0])}, ...";
				}
				else
				{
					this.buttonDO2Connections.Visible = false;
					this.parameterDialogLabelDO2.Text = ConnectionHelper.GetSortText(this.connectionListDO2[0]);
				}
			}
			else
			{
				this.parameterDialogLabelDO2.Text = string.Empty;
				this.buttonDO2Connections.Visible = false;
			}

			// The DO3 and DO4 button visibility set here can later be replaced by the I2630:2
			// handler, depending on the encoder mode.
			this.connectionListDO3 = connectionHelper.GetConnectionsI2631(13);
			if (this.connectionListDO3.Count > 0)
			{
				if (this.connectionListDO3.Count > 1)
				{
					this.buttonDO3Connections.Visible = true;
					this.parameterDialogLabelDO3.Text =
						$"{ConnectionHelper.GetSortText(this.connectionListDO3[0])}, ...";
				}
				else
				{
					this.buttonDO3Connections.Visible = false;
					this.parameterDialogLabelDO3.Text = ConnectionHelper.GetSortText(this.connectionListDO3[0]);
				}
			}
			else
			{
				this.parameterDialogLabelDO3.Text = string.Empty;
				this.buttonDO3Connections.Visible = false;
			}

			this.connectionListDO4 = connectionHelper.GetConnectionsI2631(14);
			if (this.connectionListDO4.Count > 0)
			{
				if (this.connectionListDO4.Count > 1)
				{
					this.buttonDO4Connections.Visible = true;
					this.parameterDialogLabelDO4.Text =
						$"{ConnectionHelper.GetSortText(this.connectionListDO4[0])}, ...";
				}
				else
				{
					this.buttonDO4Connections.Visible = false;
					this.parameterDialogLabelDO4.Text = ConnectionHelper.GetSortText(this.connectionListDO4[0]);
				}
			}
			else
			{
				this.parameterDialogLabelDO4.Text = string.Empty;
				this.buttonDO4Connections.Visible = false;
			}

			this.connectionListDO5 = connectionHelper.GetConnectionsI2631(15);
			if (this.connectionListDO5.Count > 0)
			{
				if (this.connectionListDO5.Count > 1)
				{
					this.buttonDO5Connections.Visible = true;
					this.parameterDialogLabelDO5.Text =
						$"{ConnectionHelper.GetSortText(this.connectionListDO5[0])}, ...";
				}
				else
				{
					this.buttonDO5Connections.Visible = false;
					this.parameterDialogLabelDO5.Text = ConnectionHelper.GetSortText(this.connectionListDO5[0]);
				}
			}
			else
			{
				this.parameterDialogLabelDO5.Text = string.Empty;
				this.buttonDO5Connections.Visible = false;
			}

			this.connectionListDO6 = connectionHelper.GetConnectionsI2631(16);
			if (this.connectionListDO6.Count > 0)
			{
				if (this.connectionListDO6.Count > 1)
				{
					this.buttonDO6Connections.Visible = true;
					this.parameterDialogLabelDO6.Text =
						$"{ConnectionHelper.GetSortText(this.connectionListDO6[0])}, ...";
				}
				else
				{
					this.buttonDO6Connections.Visible = false;
					this.parameterDialogLabelDO6.Text = ConnectionHelper.GetSortText(this.connectionListDO6[0]);
				}
			}
			else
			{
				this.parameterDialogLabelDO6.Text = string.Empty;
				this.buttonDO6Connections.Visible = false;
			}

			this.connectionListDO7 = connectionHelper.GetConnectionsI2631(17);
			if (this.connectionListDO7.Count > 0)
			{
				if (this.connectionListDO7.Count > 1)
				{
					this.buttonDO7Connections.Visible = true;
					this.parameterDialogLabelDO7.Text =
						$"{ConnectionHelper.GetSortText(this.connectionListDO7[0])}, ...";
				}
				else
				{
					this.buttonDO7Connections.Visible = false;
					this.parameterDialogLabelDO7.Text = ConnectionHelper.GetSortText(this.connectionListDO7[0]);
				}
			}
			else
			{
				this.parameterDialogLabelDO7.Text = string.Empty;
				this.buttonDO7Connections.Visible = false;
			}

			// The analog inputs use GetConnectionsI2860 with the same summary rule as the outputs.
			this.connectionListAI1 = connectionHelper.GetConnectionsI2860(2);
			if (this.connectionListAI1.Count > 0)
			{
				if (this.connectionListAI1.Count > 1)
				{
					this.buttonAI1Connections.Visible = true;
					this.parameterDialogLabelAI1.Text =
						$"{ConnectionHelper.GetSortText(this.connectionListAI1[0])}, ...";
				}
				else
				{
					this.buttonAI1Connections.Visible = false;
					this.parameterDialogLabelAI1.Text = ConnectionHelper.GetSortText(this.connectionListAI1[0]);
				}
			}
			else
			{
				this.parameterDialogLabelAI1.Text = string.Empty;
				this.buttonAI1Connections.Visible = false;
			}

			this.connectionListAI2 = connectionHelper.GetConnectionsI2860(3);
			if (this.connectionListAI2.Count > 0)
			{
				if (this.connectionListAI2.Count > 1)
				{
					this.buttonAI2Connections.Visible = true;
					this.parameterDialogLabelAI2.Text =
						$"{ConnectionHelper.GetSortText(this.connectionListAI2[0])}, ...";
				}
				else
				{
					this.buttonAI2Connections.Visible = false;
					this.parameterDialogLabelAI2.Text = ConnectionHelper.GetSortText(this.connectionListAI2[0]);
				}
			}
			else
			{
				this.parameterDialogLabelAI2.Text = string.Empty;
				this.buttonAI2Connections.Visible = false;
			}

			// The monitor starts only after every connection list exists, since notifications
			// reach the I2630:2 handler, which reads the connectionListDO3 and connectionListDO4
			// counts.
			this.parameterMonitorComponent.Initialize(device);
			this.parameterMonitorComponent.Start();

			// These controls belong to the application terminal layout and follow isApplication.
			this.parameterDialogLabel13.Visible = isApplication;
			this.parameterDialogLabel14.Visible = isApplication;
			this.parameterDialogLabelDO6.Visible = isApplication;
			this.parameterDialogLabelDO7.Visible = isApplication;
			this.parameterDialogLabel19.Visible = isApplication;
			this.ledControlDO2.Visible = isApplication;
			this.parameterControlI2DAB_1.Visible = isApplication;
			this.parameterControlI2DAB_2.Visible = isApplication;
			this.parameterControl8.Visible = isApplication;
			this.parameterControl9.Visible = isApplication;
			this.ledControlDI6.Visible = isApplication;
			this.ledControlDI7.Visible = isApplication;

			// The indicator is created and subscribed here, but it is activated only in Shown.
			this.warningIndicator = new MultipleDigitalInputWarningIndicator(device);
			this.warningIndicator.IndicateWarning += this.WarningIndicator_OnIndicateWarning;
		}

		/// <summary>
		/// May be raised off the UI thread. The flag is stored before the update so that the
		/// visibility change, whether direct or marshalled, reads the latest value.
		/// </summary>
		private void WarningIndicator_OnIndicateWarning(object sender, IndicateWarningEventArgs e)
		{
			this.canIndicateWarning = e.CanIndicateWarning;

			if (this.pictureBoxWarning.InvokeRequired)
			{
				// Off the UI thread the control is updated through Invoke, so the change runs on
				// the thread that owns the picture box.
				this.pictureBoxWarning.Invoke(new Action(this.UpdateWarningPictureBoxVisibility));
			}
			else
			{
				this.UpdateWarningPictureBoxVisibility();
			}
		}

		/// <summary>
		/// Also called from Shown to apply a flag that arrived before the form was visible.
		/// canIndicateWarning defaults to false, so the warning stays hidden until the indicator
		/// reports otherwise.
		/// </summary>
		private void UpdateWarningPictureBoxVisibility()
		{
			this.pictureBoxWarning.Visible = this.canIndicateWarning;
		}

		//------------------------------------------------------------------------------
		//General Functions
		//------------------------------------------------------------------------------

		private void parameterValueComponentI2DA4_16_ParameterResultNotified(
			object sender,
			ParameterResultEventArgs e)
		{
			// On an error result the previous LED state and button Tag stay as they were.
			if (e.ParameterResult.HasError)
			{
				return;
			}

			// The Tag keeps the parameter value so buttonAI_Click can open its bit list. Until a
			// first good result arrives the Tag is null and the click does nothing.
			this.buttonAI1.Tag = e.ParameterResult.ParameterValue;
			// Mask 0xF00 tests bits 8 to 11, matching the tooltip set in the Initialized handler.
			// For example, 0x200 leaves 0x200 and lights the LED, while 0x0FF leaves 0 and turns
			// it off.
			this.ledControlAI1.LedState =
				((Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture)
					& 0xF00) != 0);
		}

		private void parameterValueComponentI2DA5_16_ParameterResultNotified(
			object sender,
			ParameterResultEventArgs e)
		{
			if (e.ParameterResult.HasError)
			{
				return;
			}

			// Same handling as AI1, for the second analog input button and LED.
			this.buttonAI2.Tag = e.ParameterResult.ParameterValue;
			this.ledControlAI2.LedState =
				((Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture)
					& 0xF00) != 0);
		}

		private void parameterValueComponentI2635_3_ParameterResultNotified(
			object sender,
			ParameterResultEventArgs e)
		{
			if (e.ParameterResult.HasError)
			{
				return;
			}

			// Only the value 1 shows the marker; 0 or any other value hides it.
			this.pictureBoxNotDO2.Visible =
				(Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture) == 1);
		}

		private void parameterValueComponentI2635_2_ParameterResultNotified(
			object sender,
			ParameterResultEventArgs e)
		{
			if (e.ParameterResult.HasError)
			{
				return;
			}

			// The flag is kept so the I2644:3 handler can restore the marker when it switches DO1
			// back to the LED display.
			this.invertDO1 = (Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture) == 1);
			// Example: value 1 with hasInvertDO1 true shows the marker; if I2644:3 has cleared
			// hasInvertDO1, the marker stays hidden.
			this.pictureBoxNotDO1.Visible = this.invertDO1 && this.hasInvertDO1;
		}

		private void parameterValueComponentI2635_1_ParameterResultNotified(
			object sender,
			ParameterResultEventArgs e)
		{
			if (e.ParameterResult.HasError)
			{
				return;
			}

			// The X9 marker follows I2635:1 with the same rule, shown only for value 1.
			this.pictureBoxNotX9.Visible =
				(Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture) == 1);
		}

		//------------------------------------------------------------------------------
		//Input Signals
		//------------------------------------------------------------------------------

		private void parameterValueComponentI2632_1_ParameterResultNotified(
			object sender,
			ParameterResultEventArgs e)
		{
			if (e.ParameterResult.HasError)
			{
				return;
			}

			// Each digital input's inversion marker follows its own I2632 subindex, 1 to 7, and is
			// shown only for value 1.
			this.pictureBoxNotDI1.Visible =
				(Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture) == 1);
		}

		private void parameterValueComponentI2632_2_ParameterResultNotified(
			object sender,
			ParameterResultEventArgs e)
		{
			if (e.ParameterResult.HasError)
			{
				return;
			}

			this.pictureBoxNotDI2.Visible =
				(Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture) == 1);
		}

		private void parameterValueComponentI2632_3_ParameterResultNotified(
			object sender,
			ParameterResultEventArgs e)
		{
			if (e.ParameterResult.HasError)
			{
				return;
			}

			this.pictureBoxNotDI3.Visible =
				(Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture) == 1);
		}

		private void parameterValueComponentI2632_4_ParameterResultNotified(
			object sender,
			ParameterResultEventArgs e)
		{
			if (e.ParameterResult.HasError)
			{
				return;
			}

			this.pictureBoxNotDI4.Visible =
				(Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture) == 1);
		}

		private void parameterValueComponentI2632_5_ParameterResultNotified(
			object sender,
			ParameterResultEventArgs e)
		{
			if (e.ParameterResult.HasError)
			{
				return;
			}

			this.pictureBoxNotDI5.Visible =
				(Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture) == 1);
		}

		private void parameterValueComponentI2632_6_ParameterResultNotified(
			object sender,
			ParameterResultEventArgs e)
		{
			if (e.ParameterResult.HasError)
			{
				return;
			}

			this.pictureBoxNotDI6.Visible =
				(Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture) == 1);
		}

		private void parameterValueComponentI2632_7_ParameterResultNotified(
			object sender,
			ParameterResultEventArgs e)
		{
			if (e.ParameterResult.HasError)
			{
				return;
			}

			this.pictureBoxNotDI7.Visible =
				(Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture) == 1);
		}

		//------------------------------------------------------------------------------
		//Output Signals
		//------------------------------------------------------------------------------

		private void parameterValueComponentI4016_5_ParameterResultNotified(
			object sender,
			ParameterResultEventArgs e)
		{
			if (e.ParameterResult.HasError)
			{
				return;
			}

			// LED on only for value 1; any other value turns it off.
			this.ledControlDO1.LedState =
				(Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture) == 1);
		}

		private void parameterValueComponentI4017_5_ParameterResultNotified(
			object sender,
			ParameterResultEventArgs e)
		{
			if (e.ParameterResult.HasError)
			{
				return;
			}

			this.ledControlDO2.LedState =
				(Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture) == 1);
		}

		//------------------------------------------------------------------------------
		//Analog Input
		//------------------------------------------------------------------------------

		private void parameterValueComponentI2639_1_ParameterResultNotified(
			object sender,
			ParameterResultEventArgs e)
		{
			if (e.ParameterResult.HasError)
			{
				return;
			}

			// Value 1 to 3 shows I2DAA_1, 4 or 5 shows I2DAA_2, and anything else hides both. For
			// example, 2 selects the first, 5 the second, and 0 or 6 neither.
			var value = Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
			if (value >= 1 && value <= 3)
			{
				this.parameterControlI2DAA_1.Visible = true;
				this.parameterControlI2DAA_2.Visible = false;
			}
			else
			{
				if (value >= 4 && value <= 5)
				{
					this.parameterControlI2DAA_1.Visible = false;
					this.parameterControlI2DAA_2.Visible = true;
				}
				else
				{
					this.parameterControlI2DAA_1.Visible = false;
					this.parameterControlI2DAA_2.Visible = false;
				}
			}
		}

		private void parameterValueComponentI263A_1_ParameterResultNotified(
			object sender,
			ParameterResultEventArgs e)
		{
			if (e.ParameterResult.HasError)
			{
				return;
			}

			// Same ranges as the I2639:1 handler, applied to the I2DAB controls.
			var value = Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
			if (value >= 1 && value <= 3)
			{
				this.parameterControlI2DAB_1.Visible = true;
				this.parameterControlI2DAB_2.Visible = false;
			}
			else
			{
				if (value >= 4 && value <= 5)
				{
					this.parameterControlI2DAB_1.Visible = false;
					this.parameterControlI2DAB_2.Visible = true;
				}
				else
				{
					this.parameterControlI2DAB_1.Visible = false;
					this.parameterControlI2DAB_2.Visible = false;
				}
			}
		}

		//------------------------------------------------------------------------------
		//Digital relays
		//------------------------------------------------------------------------------

		private void parameterValueComponentI4018_5_ParameterResultNotified(
			object sender,
			ParameterResultEventArgs e)
		{
			if (e.ParameterResult.HasError)
			{
				return;
			}

			// 0 shows the off picture; any nonzero value shows the on picture.
			if (Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture) == 0)
			{
				this.pictureBoxRelay.Image = Pictures.X9_off_150x100;
			}
			else
			{
				this.pictureBoxRelay.Image = Pictures.X9_on_150x100;
			}
		}

		//------------------------------------------------------------------------------
		//Bits von AI1/AI2
		//------------------------------------------------------------------------------

		private void buttonAI_Click(object sender, EventArgs e)
		{
			// The Tag is filled by the I2DA4:16 or I2DA5:16 handler. The "as" cast yields null
			// until a good value has arrived, and then the click is ignored.
			var parameterValue = ((Button)sender).Tag as IParameterValue;
			if (parameterValue == null)
			{
				return;
			}

			// The using block disposes the bit list dialog once the modal call returns.
			using (var form = new BitListForm())
			{
				form.Initialize(parameterValue.Parameter, parameterValue.Parameter, parameterValue);
				form.ShowDialog(this);
			}
		}

		private void parameterValueComponentI2DA4_16_Initialized(
			object sender,
			ParameterEventArgs e)
		{
			// The tooltip names the parameter and bits 8 to 11, the bits tested by the 0xF00 mask
			// in the matching result handler.
			this.ledControlAI1.SetToolTipText(
				string.Format(CultureSettings.RegionalSettings, "{0} {1}", e.Parameter.FullName, Strings.Bit_8_9_10_11));
		}

		private void parameterValueComponentI2DA5_16_Initialized(
			object sender,
			ParameterEventArgs e)
		{
			this.ledControlAI2.SetToolTipText(
				string.Format(CultureSettings.RegionalSettings, "{0} {1}", e.Parameter.FullName, Strings.Bit_8_9_10_11));
		}

		//------------------------------------------------------------------------------
		//Application
		//------------------------------------------------------------------------------

		private void parameterValueComponentI2630_2_ParameterResultNotified(
			object sender,
			ParameterResultEventArgs e)
		{
			if (e.ParameterResult.HasError)
			{
				return;
			}

			// Chooses one of four layouts. Values 1 and 4 show the two-track picture and the
			// encoder panel and hide the DO3/DO4 labels, buttons and the DI3/DI4 LEDs. Value 2
			// shows the one-track picture and the pulse-train panel and keeps only the DO3 side.
			// Value 3 shows the two-track picture with the direction panel. Any other value
			// restores DO3 and DO4.
			switch (Convert.ToInt32(e.ParameterResult.ParameterValue.Value))
			{
				case 1: //A/B-Encoder
				case 4:
					this.pictureBoxEncoderTwoTrack.Visible = true;
					this.pictureBoxEncoderOneTrack.Visible = false;
					this.parameterDialogLabelDO3.Visible = false;
					this.parameterDialogLabelDO4.Visible = false;
					this.panelEncoder.Visible = true;
					this.panelPulseTrain.Visible = false;
					this.panelPulseTrainDirection.Visible = false;
					this.buttonDO3Connections.Visible = false;
					this.ledControlDI3.Visible = false;
					this.buttonDO4Connections.Visible = false;
					this.ledControlDI4.Visible = false;
					break;
				case 2: //Puls/Richtung
					this.pictureBoxEncoderTwoTrack.Visible = false;
					this.pictureBoxEncoderOneTrack.Visible = true;
					this.parameterDialogLabelDO3.Visible = true;
					this.parameterDialogLabelDO4.Visible = false;
					this.panelEncoder.Visible = false;
					this.panelPulseTrain.Visible = true;
					this.panelPulseTrainDirection.Visible = false;
					// Shown only when the list has more than one entry, the same rule Initialize
					// uses; this reads connectionListDO3, so Initialize must have filled it.
					this.buttonDO3Connections.Visible = this.connectionListDO3.Count > 1;
					this.ledControlDI3.Visible = true;
					this.buttonDO4Connections.Visible = false;
					this.ledControlDI4.Visible = false;
					break;
				case 3: //Richtung/Puls
					this.pictureBoxEncoderTwoTrack.Visible = true;
					this.pictureBoxEncoderOneTrack.Visible = false;
					this.parameterDialogLabelDO3.Visible = false;
					this.parameterDialogLabelDO4.Visible = false;
					this.panelEncoder.Visible = false;
					this.panelPulseTrain.Visible = false;
					this.panelPulseTrainDirection.Visible = true;
					this.buttonDO3Connections.Visible = false;
					this.ledControlDI3.Visible = false;
					this.buttonDO4Connections.Visible = false;
					this.ledControlDI4.Visible = false;
					break;
				default:
					this.pictureBoxEncoderTwoTrack.Visible = false;
					this.pictureBoxEncoderOneTrack.Visible = false;
					this.parameterDialogLabelDO3.Visible = true;
					this.parameterDialogLabelDO4.Visible = true;
					this.panelEncoder.Visible = false;
					this.panelPulseTrainDirection.Visible = false;
					this.panelPulseTrain.Visible = false;
					// Both buttons get back the visibility rule from Initialize, since an earlier
					// encoder mode may have hidden them.
					this.buttonDO3Connections.Visible = this.connectionListDO3.Count > 1;
					this.ledControlDI3.Visible = true;
					this.buttonDO4Connections.Visible = this.connectionListDO4.Count > 1;
					this.ledControlDI4.Visible = true;
					break;
			}
		}

		private void buttonAI1Connections_Click(object sender, EventArgs e)
		{
			// The analog input lists open ConnectionListForm with the AnalogInput type; the output
			// buttons use the one-argument constructor.
			var form = new ConnectionListForm(
				this.connectionListAI1,
				ConnectionListForm.InputType.AnalogInput);
			// Modal: the call blocks until the list dialog is closed.
			form.ShowDialog(this);
		}

		private void buttonAI2Connections_Click(object sender, EventArgs e)
		{
			var form = new ConnectionListForm(
				this.connectionListAI2,
				ConnectionListForm.InputType.AnalogInput);
			form.ShowDialog(this);
		}

		private void buttonDO1Connections_Click(object sender, EventArgs e)
		{
			// The DO list buttons are only visible when their list holds more than one entry, so
			// the dialog always gets at least two items.
			var form = new ConnectionListForm(this.connectionListDO1);
			form.ShowDialog(this);
		}

		private void buttonDO2Connections_Click(object sender, EventArgs e)
		{
			var form = new ConnectionListForm(this.connectionListDO2);
			form.ShowDialog(this);
		}

		private void buttonDO3Connections_Click(object sender, EventArgs e)
		{
			var form = new ConnectionListForm(this.connectionListDO3);
			form.ShowDialog(this);
		}

		private void buttonDO4Connections_Click(object sender, EventArgs e)
		{
			var form = new ConnectionListForm(this.connectionListDO4);
			form.ShowDialog(this);
		}

		private void buttonDO5Connections_Click(object sender, EventArgs e)
		{
			var form = new ConnectionListForm(this.connectionListDO5);
			form.ShowDialog(this);
		}

		private void buttonDO6Connections_Click(object sender, EventArgs e)
		{
			var form = new ConnectionListForm(this.connectionListDO6);
			form.ShowDialog(this);
		}

		private void buttonDO7Connections_Click(object sender, EventArgs e)
		{
			var form = new ConnectionListForm(this.connectionListDO7);
			form.ShowDialog(this);
		}

		/// <summary>
		/// Guards only against a null result or value. A nonzero value switches DO1 from the LED
		/// and inversion marker with the I2634:2 control to the I2644:3 control; zero switches
		/// back.
		/// </summary>
		private void parameterValueComponentI2644_3_ParameterResultNotified(object sender, ParameterResultEventArgs e)
		{
			if (e.ParameterResult == null)
			{
				return;
			}

			if (e.ParameterResult.ParameterValue == null)
			{
				return;
			}

			if (Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture) != 0)
			{
				// Clearing hasInvertDO1 stops later I2635:2 notifications from showing the marker
				// again while this mode is active.
				this.hasInvertDO1 = false;
				this.ledControlDO1.Visible = false;
				this.pictureBoxNotDO1.Visible = false;
				this.parameterControl_2644_003.Visible = true;
				this.parameterControl_2634_002.Visible = false;
			}
			else
			{
				this.hasInvertDO1 = true;
				this.ledControlDO1.Visible = true;
				// Recomputed from the stored invertDO1, so an inversion value that arrived earlier
				// takes effect now; for example, invertDO1 true shows the marker at once.
				this.pictureBoxNotDO1.Visible = this.invertDO1 && this.hasInvertDO1;
				this.parameterControl_2644_003.Visible = false;
				this.parameterControl_2634_002.Visible = true;
			}
		}

		/// <summary>
		/// Stops the monitor and the indicator and detaches the warning handler, the counterpart of
		/// Shown.
		/// </summary>
		private void Devicei550IoForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			this.parameterMonitorComponent.Stop();
			this.warningIndicator.Deactivate();
			this.warningIndicator.IndicateWarning -= this.WarningIndicator_OnIndicateWarning;
		}

		/// <summary>
		/// Activates the indicator and starts the monitor, then applies the warning flag cached so
		/// far.
		/// </summary>
		private void Devicei550IoForm_Shown(object sender, EventArgs e)
		{
			this.warningIndicator.IndicateWarning += this.WarningIndicator_OnIndicateWarning;
			this.warningIndicator.Activate();
			this.parameterMonitorComponent.Start();
			this.UpdateWarningPictureBoxVisibility();
		}

		/// <summary>
		/// warningIndicator is null when Initialize was never called, hence the check. components
		/// holds the monitor, the value components and the tooltip created in InitializeComponent.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.warningIndicator != null)
				{
					this.warningIndicator.Dispose();
				}

				if (this.components != null)
				{
					this.components.Dispose();
				}
			}

			base.Dispose(disposing);
		}
	}
}
