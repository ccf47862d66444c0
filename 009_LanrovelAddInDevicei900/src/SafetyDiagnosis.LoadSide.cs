/*
 * Converts drive parameter values into load-side units for the safety diagnosis view, and lets the
 * user edit the total transmission and feed constant that those conversions use. Parameter-result
 * handlers store each usable ParameterValue in a field and then refresh their own text box or
 * rerun PerformLoadSideCalculations. Edit boxes follow one cycle: TextChanged keeps a working
 * value, Leave or Return either commits it or restores the last committed value, and Escape
 * restores the committed text. The isSingleEncoder flag chooses between two position formulas:
 * transmission and feed constant, or the load encoder resolution. Every conversion is skipped or
 * left blank unless its inputs are usable.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;

namespace Lanrovel.AddIn.DeviceI900
{
    /// <summary>
    /// Class for Safety Diagnosis
    /// </summary>
    public partial class SafetyDiagnosis : UserControl, IAddInControl
    {
        /// <summary>
        /// Writes paramValue to textBox in load-side units, rounded to four decimals; the text box
        /// is left unchanged when the divisor it needs is not positive. With two encoders the value
        /// is divided by the load encoder resolution, so 500 with a resolution of 0.25 shows
        /// 2000.0000. With one encoder it is paramValue / transmission / 65536 * feed constant, so
        /// 131072 with transmission 2 and feed constant 10 shows 10.0000.
        /// </summary>
        private void CalculateCurrPositionAndDiagnosticPos(TextBox textBox, double paramValue)
        {
            // The branch depends on isSingleEncoder as it is when a value arrives, so a value
            // shown earlier is not converted again here when the mode changes.
            if (!isSingleEncoder)
            {
                double loadEncResolution = CalculateLoadEncoderResolution();
                // A resolution of zero or less leaves the previous text in place, which also
                // avoids dividing by zero.
                if (loadEncResolution > 0.0)
                {
                    textBox.Text = string.Format("{0:0.0000}", Math.Round(paramValue / loadEncResolution, 4));
                }
            }
            else
            {
                double totTransmission = CalculateTotalTransmission();
                double feedConstant = CalculateFeedConstant();
                // Both factors must be positive; if either is not, the box keeps its old text
                // instead of showing an infinite or negative result.
                if (totTransmission > 0 && feedConstant > 0)
                {
                    textBox.Text = string.Format("{0:0.0000}", System.Math.Round((paramValue / totTransmission / 65536) * feedConstant, 4));
                }
            }
        }

        /// <summary>
        /// Reruns every load-side conversion after one of its shared inputs changes, such as a
        /// transmission ratio, a feed constant or a gear parameter. The transmission and feed
        /// constant are computed once here and passed down, so all the helpers use the same pair.
        /// </summary>
        private void PerformLoadSideCalculations()
        {
            Double totTransmission = CalculateTotalTransmission();
            Double feedConstant = CalculateFeedConstant();
            // If either factor is not positive, no load-side box is updated and they all keep
            // their previous values.
            if (totTransmission > 0 && feedConstant > 0)
            {
                CalculateActualSpeed(totTransmission, feedConstant);
                CalculateMaxPosChange(totTransmission, feedConstant);
                CalculateRampAndMonitoredSpeed(totTransmission, feedConstant);
                // Speed, position-change and ramp values are updated in both modes; only the
                // position and diagnostic position values depend on the encoder count.
                if (isSingleEncoder)
                {
                    CalculateActPosOneEncoder(totTransmission, feedConstant);
                    CalculateDiagPosOneEncoder(totTransmission, feedConstant);
                }
                else
                {
                    CalculateActPosTwoEncoder();
                    CalculateDiagPosTwoEncoder();
                }
            }
        }

        /// <summary>
        /// Stores a verified 0x500A sub 32 value and reruns all load-side calculations. Results
        /// that are null, have an error or are unverified are ignored, so the last good value stays
        /// in use.
        /// </summary>
        private void parameterValueComponent0x500ASub32_ParameterResultNotified(object sender, Engineering.Parameter.Contracts.Model.ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
                return;

            if (e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
                return;

            _param0x500ASub32Value = e.ParameterResult.ParameterValue;

            PerformLoadSideCalculations();
        }

        /// <summary>
        /// Stores a verified 0x500B sub 32 value and shows 65536 divided by it as a resolution with
        /// five decimals: a value of 4096 shows 16.00000. The two-encoder position values are
        /// refreshed only when two encoders are in use.
        /// </summary>
        private void parameterValueComponent0x500BSub32_ParameterResultNotified(object sender, Engineering.Parameter.Contracts.Model.ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
                return;

            if (e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
                return;

            _param0x500BSub32Value = e.ParameterResult.ParameterValue;

            textBoxLoadEncResolOtherTA.Text = string.Format("{0:0.00000}", Math.Round(65536 / Convert.ToDouble(_param0x500BSub32Value.Value), 5));
            if (!isSingleEncoder)
            {
                CalculateActPosTwoEncoder();
                CalculateDiagPosTwoEncoder();
            }
        }

        /// <summary>
        /// Checks that the box text parses as a floating-point number in the regional culture and
        /// lies within lowLimit..highLimit, both ends included. Note that the high limit is the
        /// first of the two limit arguments. The box is switched to the italic edit font in every
        /// case, then coloured as invalid or as changed. The box's value is not stored here;
        /// callers do that when this returns true.
        /// </summary>
        private bool ValidateInput(TextBox textBox, double highLimit, double lowLimit)
        {
            bool isEditted = true;
            SetFont(textBox, isEditted);
            double value;
            if (!double.TryParse(textBox.Text, System.Globalization.NumberStyles.Float, CultureSettings.RegionalSettings, out value))
            {
                textBox.ForeColor = Lanrovel.Gui.Common.Colors.EditInvalid;
                return false;
            }
            if (value < lowLimit)
            {
                textBox.ForeColor = Lanrovel.Gui.Common.Colors.EditInvalid;
                return false;
            }
            if (value > highLimit)
            {
                textBox.ForeColor = Lanrovel.Gui.Common.Colors.EditInvalid;
                return false;
            }
            textBox.ForeColor = Lanrovel.Gui.Common.Colors.EditChanged;
            return true;
        }

        /// <summary>
        /// Chooses between the normal font and the italic edit font. Both are created lazily from
        /// the first text box passed in, and the same two Font objects are then reused for every
        /// box this method is given.
        /// </summary>
        private void SetFont(TextBox textBox, bool isFontEditted)
        {
            if (defaultFont == null)
            {
                defaultFont = textBox.Font;
            }
            if (editFont == null)
            {
                editFont = new Font(textBox.Font.FontFamily, textBox.Font.Size, FontStyle.Italic);
            }
            if (isFontEditted)
            {
                textBox.Font = editFont;
            }
            else
            {
                textBox.Font = defaultFont;
            }
        }

        /// <summary>
        /// Keeps the working value in step while the user types, but only while the text is valid.
        /// It neither commits the value nor recalculates; that waits for Leave or Return.
        /// </summary>
        private void textBoxTotalTransmissionForCiaAdv_TextChanged(object sender, EventArgs e)
        {
            bool isInputValid = ValidateInput(textBoxTotalTransmissionForCiaAdv, 21474.83647, 0.00001);

            if (isInputValid)
            {
                _txtboxTotalTransForCiaAdv = Convert.ToDouble(textBoxTotalTransmissionForCiaAdv.Text);
            }
        }

        /// <summary>
        /// Commits the box when focus leaves it. Valid text becomes both the working value and the
        /// last valid value and is reformatted to five decimals. Invalid text is replaced by the
        /// last valid value.
        /// </summary>
        private void textBoxTotalTransmissionForCiaAdv_Leave(object sender, EventArgs e)
        {
            bool isInputValid = ValidateInput(textBoxTotalTransmissionForCiaAdv, 21474.83647, 0.00001);

            if (isInputValid)
            {
                // Assigning Text raises TextChanged again, which validates and sets the italic
                // font, so the font and colour are reset only after this assignment.
                _lastValidTotalTransForCiaAdv = _txtboxTotalTransForCiaAdv = Convert.ToDouble(textBoxTotalTransmissionForCiaAdv.Text);
                textBoxTotalTransmissionForCiaAdv.Text = string.Format("{0:0.00000}", _txtboxTotalTransForCiaAdv);
            }
            else
            {
                textBoxTotalTransmissionForCiaAdv.Text = string.Format("{0:0.00000}", _lastValidTotalTransForCiaAdv);
                _txtboxTotalTransForCiaAdv = _lastValidTotalTransForCiaAdv;
            }

            // Color.Empty lets the box return to its default colour, which clears the invalid or
            // changed marking.
            textBoxTotalTransmissionForCiaAdv.ForeColor = Color.Empty;
            SetFont(textBoxTotalTransmissionForCiaAdv, false);

            // Recalculates even when the input was rejected, so the results match the restored
            // value.
            PerformLoadSideCalculations();
        }

        /// <summary>
        /// Escape only restores the committed text. The TextChanged that follows puts the edit
        /// marking back and resets the working value, and that marking remains until Leave or
        /// Return resets it. Return commits the text the same way Leave does.
        /// </summary>
        private void textBoxTotalTransmissionForCiaAdv_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                textBoxTotalTransmissionForCiaAdv.Text = string.Format("{0:0.00000}", _lastValidTotalTransForCiaAdv);
            }
            else if (e.KeyCode == Keys.Return)
            {
                bool isInputValid = ValidateInput(textBoxTotalTransmissionForCiaAdv, 21474.83647, 0.00001);

                if (isInputValid)
                {
                    _lastValidTotalTransForCiaAdv = _txtboxTotalTransForCiaAdv = Convert.ToDouble(textBoxTotalTransmissionForCiaAdv.Text);
                    textBoxTotalTransmissionForCiaAdv.Text = string.Format("{0:0.00000}", _txtboxTotalTransForCiaAdv);
                    // Unlike Leave, Return recalculates only when the new value was accepted; a
                    // rejected value leaves the earlier results in place.
                    PerformLoadSideCalculations();
                }
                else
                {
                    textBoxTotalTransmissionForCiaAdv.Text = string.Format("{0:0.00000}", _lastValidTotalTransForCiaAdv);
                    _txtboxTotalTransForCiaAdv = _lastValidTotalTransForCiaAdv;
                }

                // This comes after the Text assignment above so that the TextChanged it raises
                // does not leave the box italic.
                SetFont(textBoxTotalTransmissionForCiaAdv, false);
                textBoxTotalTransmissionForCiaAdv.ForeColor = Color.Empty;
            }
        }

        /// <summary>
        /// Same typing check as the advanced transmission box, using the same range of 0.00001 to
        /// 21474.83647, but it updates the non-advanced working value.
        /// </summary>
        private void textBoxTotalTransForCia_TextChanged(object sender, EventArgs e)
        {
            bool isInputValid = ValidateInput(textBoxTotalTransForCia, 21474.83647, 0.00001);

            if (isInputValid)
            {
                _txtboxTotalTransForCia = Convert.ToDouble(textBoxTotalTransForCia.Text);
            }
        }

        /// <summary>
        /// Commits or restores the non-advanced total transmission with five decimals, clears the
        /// edit marking and then recalculates whatever the outcome.
        /// </summary>
        private void textBoxTotalTransForCia_Leave(object sender, EventArgs e)
        {
            bool isInputValid = ValidateInput(textBoxTotalTransForCia, 21474.83647, 0.00001);

            if (isInputValid)
            {
                _lastValidTotalTransForCia = _txtboxTotalTransForCia = Convert.ToDouble(textBoxTotalTransForCia.Text);
                textBoxTotalTransForCia.Text = string.Format("{0:0.00000}", _txtboxTotalTransForCia);
            }
            else
            {
                textBoxTotalTransForCia.Text = string.Format("{0:0.00000}", _lastValidTotalTransForCia);
                _txtboxTotalTransForCia = _lastValidTotalTransForCia;
            }

            textBoxTotalTransForCia.ForeColor = Color.Empty;
            SetFont(textBoxTotalTransForCia, false);

            PerformLoadSideCalculations();
        }

        /// <summary>
        /// Escape restores the last committed transmission text. Return commits valid text and
        /// recalculates, or restores the committed value when the text is rejected.
        /// </summary>
        private void textBoxTotalTransForCia_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                textBoxTotalTransForCia.Text = string.Format("{0:0.00000}", _lastValidTotalTransForCia);
            }
            else if (e.KeyCode == Keys.Return)
            {
                bool isInputValid = ValidateInput(textBoxTotalTransForCia, 21474.83647, 0.00001);

                if (isInputValid)
                {
                    _lastValidTotalTransForCia = _txtboxTotalTransForCia = Convert.ToDouble(textBoxTotalTransForCia.Text);
                    textBoxTotalTransForCia.Text = string.Format("{0:0.00000}", _txtboxTotalTransForCia);
                    PerformLoadSideCalculations();
                }
                else
                {
                    textBoxTotalTransForCia.Text = string.Format("{0:0.00000}", _lastValidTotalTransForCia);
                    _txtboxTotalTransForCia = _lastValidTotalTransForCia;
                }

                SetFont(textBoxTotalTransForCia, false);
                textBoxTotalTransForCia.ForeColor = Color.Empty;
            }
        }

        /// <summary>
        /// The feed-constant boxes accept 0.0001 to 214748.3647 and are shown with four decimals
        /// instead of five.
        /// </summary>
        private void textBoxFeedConstForCia_TextChanged(object sender, EventArgs e)
        {
            bool isInputValid = ValidateInput(textBoxFeedConstForCia, 214748.3647, 0.0001);

            if (isInputValid)
            {
                _txtboxFeedConstForCia = Convert.ToDouble(textBoxFeedConstForCia.Text);
            }
        }

        /// <summary>
        /// Commits or restores the feed constant when focus leaves, using four decimals, then
        /// recalculates.
        /// </summary>
        private void textBoxFeedConstForCia_Leave(object sender, EventArgs e)
        {
            bool isInputValid = ValidateInput(textBoxFeedConstForCia, 214748.3647, 0.0001);

            if (isInputValid)
            {
                _lastValidFeedConstForCia = _txtboxFeedConstForCia = Convert.ToDouble(textBoxFeedConstForCia.Text);
                textBoxFeedConstForCia.Text = string.Format("{0:0.0000}", _txtboxFeedConstForCia);
            }
            else
            {
                textBoxFeedConstForCia.Text = string.Format("{0:0.0000}", _lastValidFeedConstForCia);
                _txtboxFeedConstForCia = _lastValidFeedConstForCia;
            }

            textBoxFeedConstForCia.ForeColor = Color.Empty;
            SetFont(textBoxFeedConstForCia, false);

            PerformLoadSideCalculations();
        }

        /// <summary>
        /// Escape restores the text; Return commits it and recalculates only if it is valid, then
        /// clears the edit font and colour after the text has been rewritten.
        /// </summary>
        private void textBoxFeedConstForCia_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                textBoxFeedConstForCia.Text = string.Format("{0:0.0000}", _lastValidFeedConstForCia);
            }
            else if (e.KeyCode == Keys.Return)
            {
                bool isInputValid = ValidateInput(textBoxFeedConstForCia, 214748.3647, 0.0001);

                if (isInputValid)
                {
                    _lastValidFeedConstForCia = _txtboxFeedConstForCia = Convert.ToDouble(textBoxFeedConstForCia.Text);
                    textBoxFeedConstForCia.Text = string.Format("{0:0.0000}", _txtboxFeedConstForCia);
                    PerformLoadSideCalculations();
                }
                else
                {
                    textBoxFeedConstForCia.Text = string.Format("{0:0.0000}", _lastValidFeedConstForCia);
                    _txtboxFeedConstForCia = _lastValidFeedConstForCia;
                }

                SetFont(textBoxFeedConstForCia, false);
                textBoxFeedConstForCia.ForeColor = Color.Empty;
            }
        }

        /// <summary>
        /// Keeps the advanced feed-constant working value in step while valid text is typed; the
        /// last valid value is not changed here.
        /// </summary>
        private void textBoxFeedConsForCiaAdv_TextChanged(object sender, EventArgs e)
        {
            bool isInputValid = ValidateInput(textBoxFeedConsForCiaAdv, 214748.3647, 0.0001);

            if (isInputValid)
            {
                _txtboxFeedConstForCiaAdv = Convert.ToDouble(textBoxFeedConsForCiaAdv.Text);
            }
        }

        /// <summary>
        /// Leave handling for the advanced feed constant: it commits or restores with four
        /// decimals, then recalculates.
        /// </summary>
        private void textBoxFeedConsForCiaAdv_Leave(object sender, EventArgs e)
        {
            bool isInputValid = ValidateInput(textBoxFeedConsForCiaAdv, 214748.3647, 0.0001);

            if (isInputValid)
            {
                _lastValidFeedConstForCiaAdv = _txtboxFeedConstForCiaAdv = Convert.ToDouble(textBoxFeedConsForCiaAdv.Text);
                textBoxFeedConsForCiaAdv.Text = string.Format("{0:0.0000}", _txtboxFeedConstForCiaAdv);
            }
            else
            {
                textBoxFeedConsForCiaAdv.Text = string.Format("{0:0.0000}", _lastValidFeedConstForCiaAdv);
                _txtboxFeedConstForCiaAdv = _lastValidFeedConstForCiaAdv;
            }

            textBoxFeedConsForCiaAdv.ForeColor = System.Drawing.Color.Empty;
            SetFont(textBoxFeedConsForCiaAdv, false);

            PerformLoadSideCalculations();
        }

        /// <summary>
        /// Escape and Return handling for the advanced feed constant, following the same
        /// commit-or-restore rules as the other edit boxes.
        /// </summary>
        private void textBoxFeedConsForCiaAdv_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                textBoxFeedConsForCiaAdv.Text = string.Format("{0:0.0000}", _lastValidFeedConstForCiaAdv);
            }
            else if (e.KeyCode == Keys.Return)
            {
                bool isInputValid = ValidateInput(textBoxFeedConsForCiaAdv, 214748.3647, 0.0001);

                if (isInputValid)
                {
                    _lastValidFeedConstForCiaAdv = _txtboxFeedConstForCiaAdv = Convert.ToDouble(textBoxFeedConsForCiaAdv.Text);
                    textBoxFeedConsForCiaAdv.Text = string.Format("{0:0.0000}", _txtboxFeedConstForCiaAdv);
                    PerformLoadSideCalculations();
                }
                else
                {
                    textBoxFeedConsForCiaAdv.Text = string.Format("{0:0.0000}", _lastValidFeedConstForCiaAdv);
                    _txtboxFeedConstForCiaAdv = _lastValidFeedConstForCiaAdv;
                }

                SetFont(textBoxFeedConsForCiaAdv, false);
                textBoxFeedConsForCiaAdv.ForeColor = Color.Empty;
            }
        }

        /// <summary>
        /// Converts a speed value to load-side units per second as raw / transmission * feed
        /// constant / 60: a raw value of 1200 with transmission 2 and feed constant 5 shows
        /// 50.0000. Results with an error are ignored, but an unverified value clears the box, so a
        /// stale number is not left on screen.
        /// </summary>
        private void parameterValueComponent0x287BSub6_ParameterResultNotified(object sender, Engineering.Parameter.Contracts.Model.ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
                return;

            if (e.ParameterResult.HasError)
                return;

            _param0x287BSub6Value = e.ParameterResult.ParameterValue;

            if (_param0x287BSub6Value.IsVerified)
            {
                // Convert.ToInt32 truncates nothing here because the division is by a double; the
                // raw value is first taken as an integer and the rest of the arithmetic is done in
                // floating point.
                textBoxActSpeedDiffLoadSide.Text = string.Format("{0:0.0000}", Convert.ToInt32(_param0x287BSub6Value.Value) / CalculateTotalTransmission() * CalculateFeedConstant() / 60);
            }
            else
            {
                textBoxActSpeedDiffLoadSide.Text = string.Empty;
            }
        }

        /// <summary>
        /// Same speed conversion and clearing rule as the handler above, writing to the Nbd speed
        /// box.
        /// </summary>
        private void parameterValueComponent0x287BSub5_ParameterResultNotified(object sender, Engineering.Parameter.Contracts.Model.ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
                return;

            if (e.ParameterResult.HasError)
                return;

            _param0x287BSub5Value = e.ParameterResult.ParameterValue;

            if (_param0x287BSub5Value.IsVerified)
            {
                textBoxActSpeedNbdLoadSide.Text = string.Format("{0:0.0000}", Convert.ToInt32(_param0x287BSub5Value.Value) / CalculateTotalTransmission() * CalculateFeedConstant() / 60);
            }
            else
            {
                textBoxActSpeedNbdLoadSide.Text = string.Empty;
            }
        }

        /// <summary>
        /// Same speed conversion and clearing rule, writing to the Nsd speed box.
        /// </summary>
        private void parameterValueComponent0x287BSub4_ParameterResultNotified(object sender, Engineering.Parameter.Contracts.Model.ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
                return;

            if (e.ParameterResult.HasError)
                return;

            _param0x287BSub4Value = e.ParameterResult.ParameterValue;

            if (_param0x287BSub4Value.IsVerified)
            {
                textBoxActSpeedNsdLoadSide.Text = string.Format("{0:0.0000}", Convert.ToInt32(_param0x287BSub4Value.Value) / CalculateTotalTransmission() * CalculateFeedConstant() / 60);
            }
            else
            {
                textBoxActSpeedNsdLoadSide.Text = string.Empty;
            }
        }

        /// <summary>
        /// Stores 0x500A sub 34 and, once sub 33, sub 25 and sub 26 are also cached and verified
        /// and 0x4000 sub 0 is greater than 1, shows sub33 / sub34 * (sub25 / sub26) as the total
        /// transmission. For example, values 10, 2, 3 and 1 give 15.00000. Whichever of the four
        /// values arrives last produces the result, so their arrival order does not matter.
        /// </summary>
        private void parameterValueComponent0x500ASub34_ParameterResultNotified(object sender, Engineering.Parameter.Contracts.Model.ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
                return;

            if (e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
                return;

            _param0x500ASub34Value = e.ParameterResult.ParameterValue;

            if ((_param0x4000Sub0Value > 1) && (_param0x500ASub33Value != null && _param0x500ASub33Value.IsVerified)
                && _param0x500ASub25Value != null && _param0x500ASub25Value.IsVerified && _param0x500ASub26Value != null && _param0x500ASub26Value.IsVerified)
            {
                textBoxTotalTransmissionOtherTA.Text = string.Format("{0:0.00000}", Convert.ToDouble(_param0x500ASub33Value.Value) / Convert.ToDouble(_param0x500ASub34Value.Value) *
                    (Convert.ToDouble(_param0x500ASub25Value.Value) / Convert.ToDouble(_param0x500ASub26Value.Value)));

                // Reruns the load-side calculations because the total transmission may have
                // changed.
                PerformLoadSideCalculations();
            }
        }

        /// <summary>
        /// Counterpart for sub 33; it needs sub 34, sub 25 and sub 26 to be cached and verified
        /// before it computes the same ratio.
        /// </summary>
        private void parameterValueComponent0x500ASub33_ParameterResultNotified(object sender, Engineering.Parameter.Contracts.Model.ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
                return;

            if (e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
                return;

            _param0x500ASub33Value = e.ParameterResult.ParameterValue;

            if ((_param0x4000Sub0Value > 1) && (_param0x500ASub34Value != null && _param0x500ASub34Value.IsVerified)
                && _param0x500ASub25Value != null && _param0x500ASub25Value.IsVerified && _param0x500ASub26Value != null && _param0x500ASub26Value.IsVerified)
            {
                textBoxTotalTransmissionOtherTA.Text = string.Format("{0:0.00000}", Convert.ToDouble(_param0x500ASub33Value.Value) / Convert.ToDouble(_param0x500ASub34Value.Value) *
                    (Convert.ToDouble(_param0x500ASub25Value.Value) / Convert.ToDouble(_param0x500ASub26Value.Value)));

                PerformLoadSideCalculations();
            }
        }

        /// <summary>
        /// Counterpart for sub 25, with the same condition on 0x4000 sub 0 and on the other three
        /// cached values.
        /// </summary>
        private void parameterValueComponent0x500ASub25_ParameterResultNotified(object sender, Engineering.Parameter.Contracts.Model.ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
                return;

            if (e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
                return;

            _param0x500ASub25Value = e.ParameterResult.ParameterValue;

            if ((_param0x4000Sub0Value > 1) && (_param0x500ASub33Value != null && _param0x500ASub33Value.IsVerified)
                && _param0x500ASub34Value != null && _param0x500ASub34Value.IsVerified && _param0x500ASub26Value != null && _param0x500ASub26Value.IsVerified)
            {
                textBoxTotalTransmissionOtherTA.Text = string.Format("{0:0.00000}", Convert.ToDouble(_param0x500ASub33Value.Value) / Convert.ToDouble(_param0x500ASub34Value.Value) *
                    (Convert.ToDouble(_param0x500ASub25Value.Value) / Convert.ToDouble(_param0x500ASub26Value.Value)));

                PerformLoadSideCalculations();
            }
        }

        /// <summary>
        /// Counterpart for sub 26; it is the divisor of the second ratio in the total transmission.
        /// </summary>
        private void parameterValueComponent0x500ASub26_ParameterResultNotified(object sender, Engineering.Parameter.Contracts.Model.ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
                return;

            if (e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
                return;

            _param0x500ASub26Value = e.ParameterResult.ParameterValue;

            if ((_param0x4000Sub0Value > 1) && (_param0x500ASub33Value != null && _param0x500ASub33Value.IsVerified)
                && _param0x500ASub25Value != null && _param0x500ASub25Value.IsVerified && _param0x500ASub34Value != null && _param0x500ASub34Value.IsVerified)
            {
                textBoxTotalTransmissionOtherTA.Text = string.Format("{0:0.00000}", Convert.ToDouble(_param0x500ASub33Value.Value) / Convert.ToDouble(_param0x500ASub34Value.Value) *
                    (Convert.ToDouble(_param0x500ASub25Value.Value) / Convert.ToDouble(_param0x500ASub26Value.Value)));

                PerformLoadSideCalculations();
            }
        }

        /// <summary>
        /// Converts a position change to load-side units as raw / transmission / 65536 * feed
        /// constant: 655360 with transmission 2 and feed constant 5 gives 25.0000. An unverified
        /// value clears the box.
        /// </summary>
        private void parameterValueComponent0x28BASub5_ParameterResultNotified(object sender, Engineering.Parameter.Contracts.Model.ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
                return;

            if (e.ParameterResult.HasError)
                return;

            _param0x28BASub5Value = e.ParameterResult.ParameterValue;


            if (_param0x28BASub5Value.IsVerified)
            {
                textBoxMaxPosChangeLoadSide.Text = string.Format("{0:0.0000}", Convert.ToDouble(_param0x28BASub5Value.Value) / CalculateTotalTransmission() / 65536 * CalculateFeedConstant());
            }
            else
            {
                textBoxMaxPosChangeLoadSide.Text = string.Empty;
            }
        }

        /// <summary>
        /// Same position-change conversion for the Sos box, with the same clearing rule.
        /// </summary>
        private void parameterValueComponent0x289FSub3_ParameterResultNotified(object sender, Engineering.Parameter.Contracts.Model.ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
                return;

            if (e.ParameterResult.HasError)
                return;

            _param0x289FSub3Value = e.ParameterResult.ParameterValue;

            if (_param0x289FSub3Value.IsVerified)
            {
                textBoxSosMaxPosChangeLoadSide.Text = string.Format("{0:0.0000}", Convert.ToDouble(_param0x289FSub3Value.Value) / CalculateTotalTransmission() / 65536 * CalculateFeedConstant());
            }
            else
            {
                textBoxSosMaxPosChangeLoadSide.Text = string.Empty;
            }
        }

        /// <summary>
        /// Same position-change conversion for the Sli box, with the same clearing rule.
        /// </summary>
        private void parameterValueComponent0x28CASub4_ParameterResultNotified(object sender, Engineering.Parameter.Contracts.Model.ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
                return;

            if (e.ParameterResult.HasError)
                return;

            _param0x28CASub4Value = e.ParameterResult.ParameterValue;


            if (_param0x28CASub4Value.IsVerified)
            {
                textBoxSliMaxPosChangeLoadSide.Text = string.Format("{0:0.0000}", Convert.ToDouble(_param0x28CASub4Value.Value) / CalculateTotalTransmission() / 65536 * CalculateFeedConstant());
            }
            else
            {
                textBoxSliMaxPosChangeLoadSide.Text = string.Empty;
            }
        }

        /// <summary>
        /// Like the 0x500B sub 32 handler, this shows 65536 divided by the verified value as a
        /// resolution with five decimals, writing to the advanced resolution box, and then
        /// refreshes the two-encoder positions when two encoders are in use.
        /// </summary>
        private void parameterValueComponent0x500ESub32_ParameterResultNotified(object sender, Engineering.Parameter.Contracts.Model.ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
                return;

            if (e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
                return;

            _param0x500ESub32Value = e.ParameterResult.ParameterValue;

            textBoxLoadEncResolutionForCiaAdv.Text = string.Format("{0:0.00000}", Math.Round(65536 / Convert.ToDouble(_param0x500ESub32Value.Value), 5));
            if (!isSingleEncoder)
            {
                CalculateActPosTwoEncoder();
                CalculateDiagPosTwoEncoder();
            }
        }

        /// <summary>
        /// Shows the Psd actual position in load-side units through the encoder-dependent
        /// conversion. Unlike the speed handlers, an unverified value leaves the box's existing
        /// text unchanged.
        /// </summary>
        private void parameterValueComponent0x287CSub3_ParameterResultNotified(object sender, Engineering.Parameter.Contracts.Model.ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
                return;

            if (e.ParameterResult.HasError)
                return;

            _param0x287CSub3Value = e.ParameterResult.ParameterValue;

            if (_param0x287CSub3Value.IsVerified)
            {
                CalculateCurrPositionAndDiagnosticPos(textBoxActPosPsdLoadSide, Convert.ToDouble(_param0x287CSub3Value.Value));
            }
        }

        /// <summary>
        /// Same position conversion for the Pbd actual position; an unverified value leaves the box
        /// unchanged.
        /// </summary>
        private void parameterValueComponent0x287CSub4_ParameterResultNotified(object sender, Engineering.Parameter.Contracts.Model.ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
                return;

            if (e.ParameterResult.HasError)
                return;

            _param0x287CSub4Value = e.ParameterResult.ParameterValue;

            if (_param0x287CSub4Value.IsVerified)
            {
                CalculateCurrPositionAndDiagnosticPos(textBoxActPosPbdLoadSide, Convert.ToDouble(_param0x287CSub4Value.Value));
            }
        }

        /// <summary>
        /// Same position conversion for the actual position difference.
        /// </summary>
        private void parameterValueComponent0x287CSub5_ParameterResultNotified(object sender, Engineering.Parameter.Contracts.Model.ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
                return;

            if (e.ParameterResult.HasError)
                return;

            _param0x287CSub5Value = e.ParameterResult.ParameterValue;

            if (_param0x287CSub5Value.IsVerified)
            {
                CalculateCurrPositionAndDiagnosticPos(textBoxActPosDiffLoadSide, Convert.ToDouble(_param0x287CSub5Value.Value));
            }
        }

        /// <summary>
        /// Converts the lower diagnostic position through the same single- or two-encoder formula.
        /// </summary>
        private void parameterValueComponent0x2884Sub2_ParameterResultNotified(object sender, Engineering.Parameter.Contracts.Model.ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
                return;

            if (e.ParameterResult.HasError)
                return;

            _param0x2884Sub2Value = e.ParameterResult.ParameterValue;

            if (_param0x2884Sub2Value.IsVerified)
            {
                CalculateCurrPositionAndDiagnosticPos(textBoxLowerDiagPos, Convert.ToDouble(_param0x2884Sub2Value.Value));
            }
        }

        /// <summary>
        /// Converts the upper diagnostic position through the same formula.
        /// </summary>
        private void parameterValueComponent0x2884Sub3_ParameterResultNotified(object sender, Engineering.Parameter.Contracts.Model.ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
                return;

            if (e.ParameterResult.HasError)
                return;

            _param0x2884Sub3Value = e.ParameterResult.ParameterValue;

            if (_param0x2884Sub3Value.IsVerified)
            {
                CalculateCurrPositionAndDiagnosticPos(textBoxUpperDiagPos, Convert.ToDouble(_param0x2884Sub3Value.Value));
            }
        }

        /// <summary>
        /// Converts the current difference diagnostic position through the same formula.
        /// </summary>
        private void parameterValueComponent0x2884Sub6_ParameterResultNotified(object sender, Engineering.Parameter.Contracts.Model.ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
                return;

            if (e.ParameterResult.HasError)
                return;

            _param0x2884Sub6Value = e.ParameterResult.ParameterValue;

            if (_param0x2884Sub6Value.IsVerified)
            {
                CalculateCurrPositionAndDiagnosticPos(textBoxCurrDiffDiagPos, Convert.ToDouble(_param0x2884Sub6Value.Value));
            }
        }

        /// <summary>
        /// Converts the ramp difference with the speed formula, raw / transmission * feed constant
        /// / 60, and clears the box when the value is unverified.
        /// </summary>
        private void parameterValueComponent0x2984Sub8_ParameterResultNotified(object sender, Engineering.Parameter.Contracts.Model.ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
                return;

            if (e.ParameterResult.HasError)
                return;

            _param0x2894Sub8Value = e.ParameterResult.ParameterValue;

            if (_param0x2894Sub8Value.IsVerified)
            {
                textBoxMinDiffRampLoadSide.Text = string.Format("{0:0.0000}", Convert.ToInt32(_param0x2894Sub8Value.Value) / CalculateTotalTransmission() * CalculateFeedConstant() / 60);
            }
            else
            {
                textBoxMinDiffRampLoadSide.Text = string.Empty;
            }
        }
    }
}
