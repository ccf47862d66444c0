/*
 * Reacts to edits, button clicks, mouse moves and device parameter notifications for a motor brake
 * grind-in panel. Entries in the tolerance and off/on ratio boxes are checked by CheckText and
 * committed on Return or Leave into a working value plus a last-valid fallback.
 * CalculateValueForOnOffTimeAndCycle then derives the ON time, OFF time and cycle texts, which
 * buttonRight_Click writes to subindices 145, 146 and 147. Notification handlers copy device
 * values into _ton, _toff, _cact, _mode and _motorSpeedParam only while
 * expandablePanelGrindInBrake is expanded, and each then reruns
 * CalculateMaxExpectedTravelDistance, which combines those fields with fresh reads through
 * ReadParameterValue. Start and Abort buttons write fixed values to single subindices, and the
 * MouseMove and MouseLeave pairs show and hide tooltips, each pair guarded by a bool flag so a tip
 * is shown once per hover.
 */
namespace Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake
{
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Timers;
    using System.Windows.Forms;

    using Lanrovel.Engineering;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
    using Lanrovel.Engineering.Navigator.Contracts.Services;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Engineering.Parameter.Contracts.Services;
    using Lanrovel.GuiToolbox;

    /// <summary>
    /// UI Content of the Control with Parameter members to show in UI
    /// </summary>
    public partial class MotorBrakeControl
    {
        #region Event handler
        /// <summary>
        /// Escape only restores the text from lastValidValueMinStaticBrakeTorq, and
        /// txtboxMinStaticBrakeTorqTolVal keeps whatever it held. Return validates the text with
        /// CheckText using the arguments 0 and -25, then either commits the entry or rolls it back.
        /// </summary>
        private void textBoxMinStaticBrakeTorqueTol_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape) /// / Undo the current change and set it to the last valid one
            {
                textBoxMinStaticBrakeTorqueTol.Text = lastValidValueMinStaticBrakeTorq.ToString(CultureSettings.RegionalSettings);
            }
            else if (e.KeyCode == Keys.Return)
            {
                // On valid input the parsed integer becomes both the working value and the new
                // fallback. It is rewritten in the regional format, and the ON and OFF times are
                // recomputed, which re-reads this box's text.
                if (this.CheckText(this.textBoxMinStaticBrakeTorqueTol, 0, -25))
                {
                    this.lastValidValueMinStaticBrakeTorq = this.txtboxMinStaticBrakeTorqTolVal = Convert.ToInt32(this.textBoxMinStaticBrakeTorqueTol.Text);
                    this.textBoxMinStaticBrakeTorqueTol.Text = this.txtboxMinStaticBrakeTorqTolVal.ToString(CultureSettings.RegionalSettings);
                    this.CalculateValueForOnOffTimeAndCycle();
                }
                else
                {
                    // Invalid input rolls back both the text and the working value to the last
                    // valid one. No recalculation runs, so the derived boxes keep their previous
                    // values.
                    this.textBoxMinStaticBrakeTorqueTol.Text = lastValidValueMinStaticBrakeTorq.ToString(CultureSettings.RegionalSettings);
                    this.txtboxMinStaticBrakeTorqTolVal = lastValidValueMinStaticBrakeTorq;
                }

                // Both outcomes reset the fore color to the default and call SetFont with false,
                // so any styling applied while typing is cleared.
                this.textBoxMinStaticBrakeTorqueTol.ForeColor = Color.Empty;
                this.SetFont(this.textBoxMinStaticBrakeTorqueTol, false);
            }
        }

        /// <summary>
        /// This runs on every text change. Only text that passes CheckText with the arguments 5 and
        /// 3 updates txtboxOffOnTimeVal, and lastValidValueOffOnTime is left alone, so Escape can
        /// still roll back to the committed value.
        /// </summary>
        private void textBoxOffOnTime_TextChanged(object sender, EventArgs e)
        {
            if (this.CheckText(this.textBoxOffOnTime, 5, 3))
            {
                this.txtboxOffOnTimeVal = Convert.ToInt32(this.textBoxOffOnTime.Text);
            }
        }

        /// <summary>
        /// Uses the same commit and rollback scheme as the tolerance box, with
        /// lastValidValueOffOnTime as the fallback.
        /// </summary>
        private void textBoxOffOnTime_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape) /// / Undo the current change and set it to the last valid one
            {
                this.textBoxOffOnTime.Text = lastValidValueOffOnTime.ToString(CultureSettings.RegionalSettings);
            }
            else if (e.KeyCode == Keys.Return)
            {
                if (this.CheckText(this.textBoxOffOnTime, 5, 3))
                {
                    this.lastValidValueOffOnTime = this.txtboxOffOnTimeVal = Convert.ToInt32(this.textBoxOffOnTime.Text);
                    this.textBoxOffOnTime.Text = this.txtboxOffOnTimeVal.ToString(CultureSettings.RegionalSettings);
                    this.CalculateValueForOnOffTimeAndCycle();
                }
                else
                {
                    this.textBoxOffOnTime.Text = lastValidValueOffOnTime.ToString(CultureSettings.RegionalSettings);
                    this.txtboxOffOnTimeVal = lastValidValueOffOnTime;
                }

                this.textBoxOffOnTime.ForeColor = Color.Empty;
                this.SetFont(this.textBoxOffOnTime, false);
            }
        }

        /// <summary>
        /// Leaving the box commits or rolls back like Return, and also hides the tooltip. It
        /// recalculates in both cases, so a rejected entry recomputes from the restored text.
        /// </summary>
        private void textBoxOffOnTime_Leave(object sender, EventArgs e)
        {
            if (this.CheckText(this.textBoxOffOnTime, 5, 3))
            {
                this.lastValidValueOffOnTime = this.txtboxOffOnTimeVal = Convert.ToInt32(this.textBoxOffOnTime.Text);
                this.textBoxOffOnTime.Text = this.txtboxOffOnTimeVal.ToString(CultureSettings.RegionalSettings);
            }
            else
            {
                this.textBoxOffOnTime.Text = lastValidValueOffOnTime.ToString(CultureSettings.RegionalSettings);
                this.txtboxOffOnTimeVal = lastValidValueOffOnTime;
            }

            this.textBoxOffOnTime.ForeColor = Color.Empty;
            this.SetFont(this.textBoxOffOnTime, false);
            this.toolTip1.Hide(this.textBoxOffOnTime);
            this.CalculateValueForOnOffTimeAndCycle();
        }

        /// <summary>
        /// Writes the value 1 to subindex 140 of parameterIndex. buttonAbort1_Click writes 16 to
        /// the same subindex.
        /// </summary>
        private void buttonStart1_Click(object? sender, EventArgs e)
        {
            var paramTonRefLoad = this.indexParameterManager.GetIndexParameter(this.Device, parameterIndex, 140);

            this.WriteParameterValue(paramTonRefLoad, 1.ToString());
        }

        private void buttonAbort1_Click(object? sender, EventArgs e)
        {
            var paramTonRefLoad = this.indexParameterManager.GetIndexParameter(this.Device, parameterIndex, 140);

            this.WriteParameterValue(paramTonRefLoad, (16).ToString());
        }

        /// <summary>
        /// Sub146, Sub147, Sub141 and Sub143 follow the same pattern: the event is null-guarded and
        /// errors are ignored. The fields update only while the grind-in panel is expanded, so
        /// values notified while it is collapsed are dropped and the older ones stay.
        /// </summary>
        private void parameterValueComponent0x500xSub145_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // added to prevent occasional crash when device was missing without reason
            if (e is null || e.ParameterResult is null || e.ParameterResult.ParameterValue is null || e.ParameterResult.ParameterValue.Value is null)
            {
                return;
            }

            if (e.ParameterResult.HasError)
            {
                return;
            }

            if (this.expandablePanelGrindInBrake.IsExpanded)
            {
                // _ton - Параметр «ON-таймер (времени удержания в сработавшем состоянии)»
                this._ton = Convert.ToInt32(e.ParameterResult.ParameterValue.Value);
                // The threshold is strict. For example, 499 shows the warning icon and 500 hides
                // it.
                this.pictureBoxWarning0x500xSub145.Visible = _ton < 500;

                this.CalculateMaxExpectedTravelDistance();
            }
        }

        private void parameterValueComponent0x500xSub147_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // added to prevent occasional crash when device was missing without reason
            if (e is null || e.ParameterResult is null || e.ParameterResult.ParameterValue is null || e.ParameterResult.ParameterValue.Value is null)
            {
                return;
            }

            if (e.ParameterResult.HasError)
            {
                return;
            }

            if (this.expandablePanelGrindInBrake.IsExpanded)
            {
                // _cact - Параметр «Счёт цикла».
                this._cact = Convert.ToInt32(e.ParameterResult.ParameterValue.Value);

                this.CalculateMaxExpectedTravelDistance();
            }
        }

        /// <summary>
        /// Derives the ON time, OFF time and cycle count from the brake energy, dynamic torque,
        /// tolerance and off/on ratio box texts plus _motorSpeedParam. The texts are parsed with
        /// Convert, so non-numeric text throws FormatException. Math.Max treats any speed below 1
        /// as 1.
        /// </summary>
        private void CalculateValueForOnOffTimeAndCycle()
        {
            // Eb - Работа торможения
            double Eb = Convert.ToDouble(this.textBoxBrakeEnergy.Text) * 20 / 100;

            // Twd - Требуемый крутящий момент
            double Twd = Convert.ToDouble(this.textBoxDynamicBrakeTorque.Text) * (1 + Convert.ToDouble(this.textBoxMinStaticBrakeTorqueTol.Text) / 100);

            // Ton - Время срабатывания ON-таймер (времени удержания в сработавшем состоянии)
            double Ton = Eb * 60 / (Twd * 2 * Math.PI * Math.Max(1, this._motorSpeedParam)) * 1000 * 1000;

            // если время удержания (ON-таймер) <500 мс, то рисуем иконку предупреждения и надпись рядом с ней
            this.pictureBoxOnTimeWarning.Visible = Math.Round(Ton) < 500;
            // Example: brake energy 1000 gives Eb 200, and dynamic torque 10 with tolerance -25
            // gives Twd 7.5. With speed 3000, Ton = 200*60/(7.5*2π*3000)*10^6 ≈ 84883, which is
            // capped, so the box shows 32767. The warning above compares the rounded value, so
            // 499.6 counts as 500 and hides the icon.
            this.textBoxOnTime.Text = Math.Min(Math.Round(Ton), 32767).ToString();

            // Toff - Время отпускания OFF-таймер (времени удержания после отпускания)
            double Toff = (Ton * Convert.ToInt32(this.textBoxOffOnTime.Text));

            // если время удержания (OFF-таймер) <500 мс, то рисуем иконку предупреждения и надпись рядом с ней
            this.pictureBoxOffTimeWarning.Visible = Toff < 500;

            // Toff uses the uncapped Ton times the off/on ratio read straight from the box text.
            // For example, Ton 400 and ratio 5 give 2000. Its warning compares the unrounded
            // value, unlike the ON warning.
            this.textBoxOffTime.Text = Math.Min(Math.Round(Toff), 32767).ToString();

            // Cy - Максимальное количество циклов удержания
            int Cy = 10;

            // The cycle count is fixed at 10 whatever the inputs are.
            this.textBoxCycle.Text = Cy.ToString();

            // UpdateButtonState is called last, after all three result boxes have been filled.
            this.UpdateButtonState();
        }

        /// <summary>
        /// Computes the maximum expected travel distance from the cached grind-in fields plus live
        /// reads. It first needs PHIv, a speed converted either by the unit-mode scale or by the
        /// gear ratio. If a required read yields no value, it returns before touching
        /// textBoxMaxTravelDistance. Every call issues several device reads.
        /// </summary>
        private void CalculateMaxExpectedTravelDistance()
        {
            // The four gear-ratio subindices 33, 34, 25 and 26 are read on every call, even when
            // unit mode later leaves them unused.
            var _peMax1PNrControlRatio6058 = ReadParameterValue(parameterIndex, 33);

            uint? _peMax1PNrControlRatio6058Val = default;
            if (_peMax1PNrControlRatio6058 is not null)
            {
                if (_peMax1PNrControlRatio6058.ParameterValue?.Value is not null)
                {
                    _peMax1PNrControlRatio6058Val = Convert.ToUInt32(_peMax1PNrControlRatio6058.ParameterValue.Value);
                }
            }

            var _perNoFeedRatio6058 = ReadParameterValue(parameterIndex, 34);

            uint? _perNoFeedRatio6058Val = default;
            if (_perNoFeedRatio6058 is not null)
            {
                if (_perNoFeedRatio6058.ParameterValue?.Value is not null)
                {
                    _perNoFeedRatio6058Val = Convert.ToUInt32(_perNoFeedRatio6058.ParameterValue.Value);
                }
            }

            var _pvMax5PSgControlRatio6059 = ReadParameterValue(parameterIndex, 25);

            uint? _pvMax5PSgControlRatio6059Val = default;
            if (_pvMax5PSgControlRatio6059 is not null)
            {
                if (_pvMax5PSgControlRatio6059.ParameterValue?.Value is not null)
                {
                    _pvMax5PSgControlRatio6059Val = Convert.ToUInt32(_pvMax5PSgControlRatio6059.ParameterValue.Value);
                }
            }

            var _pvsgNoFeedRatio6059 = ReadParameterValue(parameterIndex, 26);

            uint? _pvsgNoFeedRatio6059Val = default;
            if (_pvsgNoFeedRatio6059 is not null)
            {
                if (_pvsgNoFeedRatio6059.ParameterValue?.Value is not null)
                {
                    _pvsgNoFeedRatio6059Val = Convert.ToUInt32(_pvsgNoFeedRatio6059.ParameterValue.Value);
                }
            }

            uint? _speedScaleVal = default;
            double PHIv;

            // Unit mode comes from index 16384, subindex 0. Only the value 1 selects the scale
            // path; null or any other value selects the gear-ratio path.
            var _unitMode = ReadParameterValue(16384, 0);

            int? _unitModeVal = default;
            if (_unitMode is not null)
            {
                if (_unitMode.ParameterValue?.Value is not null)
                {
                    _unitModeVal = Convert.ToInt32(_unitMode.ParameterValue.Value);
                }
            }

            if (_unitModeVal == 1)
            {
                var _motorSpeedScale = ReadParameterValue(24719, 1);

                if (_motorSpeedScale is not null)
                {
                    if (_motorSpeedScale.ParameterValue?.Value is not null)
                    {
                        _speedScaleVal = Convert.ToUInt32(_motorSpeedScale.ParameterValue.Value);
                    }
                }

                // In unit mode, PHIv is the speed parameter times the scale over 60. For example,
                // speed 3000 and scale 10 give 500. It returns early, leaving the old text, if the
                // scale parameter could not be read.
                if (!_speedScaleVal.HasValue)
                {
                    return;
                }

                PHIv = _motorSpeedParam * (_speedScaleVal.Value / 60.0);
            }
            else
            {
                // The gear path needs all four ratio parts, and any missing one ends the method.
                // Example: 33=1, 34=2, 25=4 and 26=1 give gearRatio 0.5*4 = 2. With speed 3000 and
                // subindex 32 at 60, PHIv = 1500*1 = 1500.
                if (!(_peMax1PNrControlRatio6058Val.HasValue && _perNoFeedRatio6058Val.HasValue && _pvMax5PSgControlRatio6059Val.HasValue && _pvsgNoFeedRatio6059Val.HasValue))
                {
                    return;
                }

                // The ratios are floating-point divisions, so each quotient keeps its fraction
                // before multiplying.
                double gearRatio = ((double)_peMax1PNrControlRatio6058Val.Value / _perNoFeedRatio6058Val.Value) * ((double)_pvMax5PSgControlRatio6059Val.Value / _pvsgNoFeedRatio6059Val.Value);

                // _speedScaleVal is reused here for subindex 32, so it holds a different quantity
                // than in the unit-mode branch.
                var _motorSpeedParamMaximum = ReadParameterValue(parameterIndex, 32);

                if (_motorSpeedParamMaximum is not null)
                {
                    if (_motorSpeedParamMaximum.ParameterValue?.Value is not null)
                    {
                        _speedScaleVal = Convert.ToUInt32(_motorSpeedParamMaximum.ParameterValue.Value);
                    }
                }

                // This divides by gearRatio. The .Value here also throws when
                // parameter 32 could not be read.
                PHIv = (_motorSpeedParam / gearRatio) * (_speedScaleVal.Value / 60.0);
            }

            // Влияние - К полезному тормозному моменту MN применяется масштабный коэффициент 0,5.
            double M_N_scaleFactor = 1.0;

            // Modes 1 and 2 keep the full factor of 1.0. Every other _mode, including 0, halves
            // it.
            if (this._mode == 1 || this._mode == 2)
            {
                M_N_scaleFactor = 1.0;
            }
            else
            {
                M_N_scaleFactor = 0.5;
            }

            // скорость на входе в режиме закрытого контура управления
            var _motorSpeedThreshList201 = ReadParameterValue(10272, 3);
            // Both thresholds are converted with ToUInt16 and then stored as int?, so a device
            // value outside 0..65535 throws OverflowException.
            int? _motorSpeedThreshList201Val = default;

            if (_motorSpeedThreshList201 is not null)
            {
                if (_motorSpeedThreshList201.ParameterValue?.Value is not null)
                {
                    _motorSpeedThreshList201Val = Convert.ToUInt16(_motorSpeedThreshList201.ParameterValue.Value);
                }
            }

            // скорость на входе в режиме открытого контура управления (V/Hz или SLVC)
            var _motorSpeedThreshList200 = ReadParameterValue(10272, 2);
            int? _motorSpeedThreshList200Val = default;

            if (_motorSpeedThreshList200 is not null)
            {
                if (_motorSpeedThreshList200.ParameterValue?.Value is not null)
                {
                    _motorSpeedThreshList200Val = Convert.ToUInt16(_motorSpeedThreshList200.ParameterValue.Value);
                }
            }

            double T_H = PHIv * M_N_scaleFactor * this._cact;
            // This is a nullable sum. If either speed-threshold parameter is missing, T_Z and T_R
            // become null, and the method returns early, leaving the old text.
            double? T_Z = this._ton + this._toff + _motorSpeedThreshList201Val + _motorSpeedThreshList200Val;
            if (T_Z is null)
            {
                return;
            }
            double? T_R = T_H * (T_Z) * 0.001;
            double T_G = PHIv * this._tr * 0.001;
            // Example: PHIv 500, factor 0.5 and _cact 10 give T_H 2500. _ton 1000, _toff 500 and
            // thresholds 20 and 30 give T_Z 1550, so T_R = 2500*1550*0.001 = 3875. With _tr 100,
            // T_G = 500*100*0.001 = 50, and MED = 3925.
            double MED = (T_R + T_G).Value;

            // The gear path shows four decimals labelled "Unit", and unit mode shows a rounded
            // whole number labelled "Inc".
            if (_unitModeVal != 1)
            {
                this.textBoxMaxTravelDistance.Text = MED.ToString("0.0000");
                this.label13.Text = "Unit";
            }
            else if (_unitModeVal == 1)
            {
                // Math.Round rounds halves to the even neighbour, so 3925.5 shows as 3926 and
                // 3924.5 as 3924.
                this.textBoxMaxTravelDistance.Text = Math.Round(MED).ToString();
                this.label13.Text = "Inc";
            }
        }

        /// <summary>
        /// Looks up the index and subindex on this.device and reads the parameter. It returns null
        /// when the parameter isn't found, when the read returns null, or when the value is null,
        /// so any non-null result carries a value.
        /// </summary>
        protected IParameterResult? ReadParameterValue(int index, int subindex)
        {
            IParameterResult? result = null;
            var parameter = this.indexParameterManager.GetIndexParameter(this.device, index, subindex);
            if (parameter is not null)
            {
                result = this.indexParameterManager.Read(parameter);
            }

            if (result is null || result.ParameterValue?.Value is null)
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Writes 1 to subindex 121, and buttonAbort_Click writes 16 to the same subindex. These
        /// are the same two values the Start1 and Abort1 buttons write to subindex 140.
        /// </summary>
        private void buttonStart_Click(object? sender, EventArgs e)
        {
            var paramStartClick = this.indexParameterManager.GetIndexParameter(this.Device, parameterIndex, 121);

            this.WriteParameterValue(paramStartClick, 1.ToString());
        }

        private void buttonAbort_Click(object? sender, EventArgs e)
        {
            var paramStartClick = this.indexParameterManager.GetIndexParameter(this.Device, parameterIndex, 121);

            this.WriteParameterValue(paramStartClick, 16.ToString());
        }

        /// <summary>
        /// Handles a value of bit, value name
        /// </summary>
        private string GetToolTip()
        {
            // Builds the extra lines appended to the disabled Start buttons' tooltip, one line per
            // condition found on the device. Each line starts with a newline so it follows the
            // caller's prefix text.
            var text = string.Empty;

            var _control1 = ReadParameterValue(parameterIndex, 5);

            uint? control1DBinValue = default;

            if (_control1 is not null)
            {
                if (_control1.ParameterValue?.Value is not null)
                {
                    control1DBinValue = Convert.ToUInt32(_control1.ParameterValue.Value);
                }
            }

            if (control1DBinValue is null)
            {
                return string.Empty;
            }

            // The subindex 5 value is split into bits through the parameter's option, and the
            // explicit cast requires that option to implement IBitField.
            var control1BinArray = ((IBitField)_control1.Parameter.Option).GetBitArray(control1DBinValue);

            var _control2b0 = ReadParameterValue(parameterIndex, 0); // (UintVal)
            int? control2b0Val = default;
            if (_control2b0 is not null)
            {
                if (_control2b0.ParameterValue?.Value is not null)
                {
                    control2b0Val = Convert.ToInt16(_control2b0.ParameterValue.Value);
                }
            }

            var _control2b2 = ReadParameterValue(parameterIndex, 4); // (UintVal) ;
            int? control2b2Val = default;

            if (_control2b2 is not null)
            {
                if (_control2b2.ParameterValue?.Value is not null)
                {
                    control2b2Val = Convert.ToUInt16(_control2b2.ParameterValue.Value);
                }
            }

            // Returns empty only when both subindex 0 and subindex 4 are unreadable. One readable
            // value is enough to continue.
            if (control2b0Val is null && control2b2Val is null)
            {
                return string.Empty;
            }

            // Bit 1 is reported when it is cleared, and bits 11 and 13 when they are set. Each
            // line shows the parameter, bit number, display name, bit value name and 0 or 1. For
            // example, bit 1 clear and bit 11 set give two lines ending "= 0" and "= 1".
            if (!control1BinArray.Get(1))
            {
                text = text + "\n" + _control1.Parameter + " Bit 01 " + _control1.Parameter.DisplayName + " - " +
                       Defines.GetParameterBitValueName(this.device, new IndexId(parameterIndex, 5), 1) + " = " +
                       Convert.ToInt32(control1BinArray.Get(1));
            }

            if (control1BinArray.Get(11))
            {
                text = text + "\n" + _control1.Parameter + " Bit 11 " + _control1.Parameter.DisplayName + " - " +
                      Defines.GetParameterBitValueName(this.device, new IndexId(parameterIndex, 5), 11) + " = " +
                      Convert.ToInt32(control1BinArray.Get(11));
            }

            if (control1BinArray.Get(13))
            {
                text = text + "\n" + _control1.Parameter + " Bit 13 " + _control1.Parameter.DisplayName + " - " +
                      Defines.GetParameterBitValueName(this.device, new IndexId(parameterIndex, 5), 13) + " = " +
                      Convert.ToInt32(control1BinArray.Get(13));
            }

            // Either subindex may be null here. Lifted comparisons make control2b0Val == 0 false
            // for null, but control2b2Val != 2 is true for null, so that test also checks for
            // null.
            if (control2b0Val == 0)
            {
                // Example: subindex 0 reading 0 and subindex 4 reading 3 add two lines, while
                // subindex 4 reading 2 adds nothing.
                text = text + "\n" + _control2b0.Parameter.FullName + " = " + control2b0Val;
            }

            if (control2b2Val is not null && control2b2Val != 2)
            {
                text = text + "\n" + _control2b2.Parameter.FullName + " = " + control2b2Val;
            }

            // When no condition matched, the result is empty, and the callers then blank the
            // tooltip text.
            return text;
        }

        private void buttonRight_Click(object? sender, EventArgs e)
        {
            // Writes the ON time, OFF time and cycle box texts to subindices 145, 146 and 147, in
            // that order, passing the text exactly as it appears in each box.
            var paramOnTime = this.indexParameterManager.GetIndexParameter(this.Device, parameterIndex, 145);
            var paramOffTime = this.indexParameterManager.GetIndexParameter(this.Device, parameterIndex, 146);
            var paramCycles = this.indexParameterManager.GetIndexParameter(this.Device, parameterIndex, 147);

            this.WriteParameterValue(paramOnTime, this.textBoxOnTime.Text);
            this.WriteParameterValue(paramOffTime, this.textBoxOffTime.Text);
            this.WriteParameterValue(paramCycles, this.textBoxCycle.Text);
        }

        /// <summary>
        /// Handles panel_ButtonStart1_MouseLeave event
        /// </summary>
        private void panel_ButtonStart1_MouseLeave(object? sender, EventArgs e)
        {
            // Leaving the panel clears the flag, so the next move over a disabled button shows the
            // tooltip again.
            var p = sender as System.Windows.Forms.Panel;

            if (p is null) return;

            this.ToolTipStart1isShown = false;

            this.toolTip1.Hide(p);
        }

        /// <summary>
        /// Handles panel_ButtonStart1_MouseMove event
        /// </summary>
        private void panel_ButtonStart1_MouseMove(object? sender, MouseEventArgs e)
        {
            // The panel around the button handles the mouse, and GetChildAtPoint finds the button
            // under the cursor. The tip appears only over a visible but disabled button.
            // ToolTipStart1isShown keeps it from being re-shown on every move until the cursor
            // leaves the button.
            var p = sender as System.Windows.Forms.Panel;
            if (p is null) return;

            var tooltipText = Resource.DisabledBec;

            var btn = p.GetChildAtPoint(e.Location) as System.Windows.Forms.Button;

            if (btn is not null && btn.Visible && !btn.Enabled)
            {
                if (!this.ToolTipStart1isShown)
                {
                    this.ToolTipStart1isShown = true;

                    // Offline, only the connection message is shown. Online, the DisabledBec text
                    // is followed by the GetToolTip lines, or blanked when there are none.
                    // GetToolTip is called twice, so its device parameters are read twice.
                    if (this.connectionState != ConnectionState.Online)
                    {
                        tooltipText = Resource.OnlineConnectionNecessary;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(this.GetToolTip()))
                        {
                            tooltipText += this.GetToolTip();
                        }
                        else
                        {
                            tooltipText = string.Empty;
                        }
                    }

                    // The tip is placed 18 pixels below the cursor and hidden after 5000 ms.
                    this.toolTip1.Show(tooltipText, p, e.Location.X, e.Location.Y + 18, 5000);
                }
            }
            else
            {
                this.ToolTipStart1isShown = false;
                this.toolTip1.Hide(p);
            }
        }

        /// <summary>
        /// Handles panel_ButtonStart_MouseLeave event
        /// </summary>
        private void panel_ButtonStart_MouseLeave(object sender, EventArgs e)
        {
            var p = sender as Panel;

            if (p is null) return;

            this.ToolTipStartisShown = false;

            this.toolTip1.Hide(p);
        }

        /// <summary>
        /// Handles panel_ButtonStart_MouseMove event
        /// </summary>
        private void panel_ButtonStart_MouseMove(object sender, MouseEventArgs e)
        {
            var p = sender as Panel;

            if (p is null) return;

            // Same flow as the Start1 handler, with extra lines appended when online.
            var tooltipText = Resource.DisabledBec;
            var btn = p.GetChildAtPoint(e.Location) as Button;

            if (btn is not null && btn.Visible && !btn.Enabled)
            {
                if (!this.ToolTipStartisShown)
                {
                    this.ToolTipStartisShown = true;

                    if (this.connectionState != ConnectionState.Online)
                    {
                        tooltipText = Resource.OnlineConnectionNecessary;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(this.GetToolTip()))
                        {
                            tooltipText += this.GetToolTip();
                        }
                        else
                        {
                            tooltipText = string.Empty;
                        }

                        // Subindex 123 is added when it reads 0, and subindex 4 when it reads 0.
                        // These are appended even when tooltipText was blanked, in which case the
                        // text begins with a newline.
                        var _offsetGrinding = ReadParameterValue(parameterIndex, 123);

                        double? _offsetGrindingVal = default;
                        if (_offsetGrinding is not null)
                        {
                            if (_offsetGrinding.ParameterValue?.Value is not null)
                            {
                                _offsetGrindingVal = Convert.ToDouble(_offsetGrinding.ParameterValue.Value);
                            }
                        }

                        var _control1 = ReadParameterValue(parameterIndex, 4);

                        int? _control1Val = default;
                        if (_control1 is not null)
                        {
                            if (_control1.ParameterValue?.Value is not null)
                            {
                                _control1Val = Convert.ToInt16(_control1.ParameterValue.Value);
                            }
                        }

                        if (_offsetGrindingVal is not null)
                        {
                            if (_offsetGrindingVal == 0)
                            {
                                tooltipText = tooltipText + "\n" + _offsetGrinding.Parameter.FullName + " = " + _offsetGrindingVal;
                            }
                        }

                        if (_control1Val is not null)
                        {
                            if (_control1Val == 0)
                            {
                                tooltipText = tooltipText + "\n" + _control1.Parameter.FullName + " = " + _control1Val;
                            }
                        }
                    }

                    this.toolTip1.Show(tooltipText, p, e.Location.X, e.Location.Y + 18, 5000);
                }
            }
            else
            {
                this.ToolTipStartisShown = false;
                this.toolTip1.Hide(p);
            }
        }

        private void parameterValueComponent0x500xSub146_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // added to prevent occasional crash when device was missing without reason
            if (e is null || e.ParameterResult is null || e.ParameterResult.ParameterValue is null || e.ParameterResult.ParameterValue.Value is null)
            {
                return;
            }

            if (e.ParameterResult.HasError)
            {
                return;
            }

            if (this.expandablePanelGrindInBrake.IsExpanded)
            {
                // _toff - Параметр «OFF-таймер (времени удержания после отпускания)»
                this._toff = Convert.ToInt16(e.ParameterResult.ParameterValue.Value);

                this.pictureBoxWarning0x500xSub146.Visible = _toff < 500;

                this.CalculateMaxExpectedTravelDistance();
            }
        }

        private void panel_buttonAbort_MouseLeave(object sender, EventArgs e)
        {
            var p = sender as Panel;

            if (p is null) return;

            this.ToolTipAbortisShown = false;

            this.toolTip1.Hide(p);
        }

        private void panel_buttonAbort_MouseMove(object sender, MouseEventArgs e)
        {
            var p = sender as Panel;

            if (p is null) return;

            var btn = p.GetChildAtPoint(e.Location) as Button;

            if (btn is not null && btn.Visible && !btn.Enabled)
            {
                // A tip is shown only offline. Online, a disabled button shows nothing and the
                // flag stays false, so the check repeats on each move.
                if (!this.ToolTipAbortisShown && this.connectionState != ConnectionState.Online)
                {
                    this.ToolTipAbortisShown = true;

                    this.toolTip1.Show(Resource.OnlineConnectionNecessary, p, e.Location.X, e.Location.Y + 18, 5000);
                }
            }
            else
            {
                this.ToolTipAbortisShown = false;
                this.toolTip1.Hide(p);
            }
        }

        private void panel_buttonAbort1_MouseLeave(object? sender, EventArgs e)
        {
            var p = sender as Panel;

            if (p is null) return;

            this.ToolTipAbort1isShown = false;

            this.toolTip1.Hide(p);
        }

        private void panel_buttonAbort1_MouseMove(object? sender, MouseEventArgs e)
        {
            var p = sender as Panel;
            if (p is null) return;

            var btn = p.GetChildAtPoint(e.Location) as Button;

            if (btn is not null && btn.Visible && !btn.Enabled)
            {
                // Same rule as panel_buttonAbort_MouseMove, using ToolTipAbort1isShown.
                if (!this.ToolTipAbort1isShown && this.connectionState != ConnectionState.Online)
                {
                    this.ToolTipAbort1isShown = true;

                    this.toolTip1.Show(Resource.OnlineConnectionNecessary, p, e.Location.X, e.Location.Y + 18, 5000);
                }
            }
            else
            {
                this.ToolTipAbort1isShown = false;
                this.toolTip1.Hide(p);
            }
        }

        private void panelbitCheckboxControl0x2820Sub20Bit0_MouseMove(object sender, MouseEventArgs e)
        {
            // Acts only when the navigator has at least one offline device selected.
            // offlineToolTipShow makes the hint show once until MouseLeave clears it.
            if (SystemManager.GetService<INavigator>().SelectedOfflineDevices.Count() == 0)
            {
                return;
            }

            if (this.offlineToolTipShow)
            {
                return;
            }

            var parentPanel = this.bitCheckboxControl0x2820Sub20Bit0;

            if (parentPanel is not null)
            {
                this.toolTipbitCheckboxControl0x2820Sub20Bit0.ShowAlways = true;

                // ShowAlways lets the tip appear even when its parent control isn't active. It is
                // placed 10 pixels right of and below the cursor, with no timeout given.
                this.toolTipbitCheckboxControl0x2820Sub20Bit0.Show(Resource.OnlineOnly, parentPanel, e.Location.X + 10, e.Location.Y + 10);
                this.offlineToolTipShow = true;
            }
        }

        private void panelbitCheckboxControl0x2820Sub20Bit0_MouseLeave(object sender, EventArgs e)
        {
            if (SystemManager.GetService<INavigator>().SelectedOfflineDevices.Count() == 0)
            {
                return;
            }

            // Hides the hint only if it was shown, then clears the flag so the next move can show
            // it again.
            if (!this.offlineToolTipShow)
            {
                return;
            }

            this.toolTipbitCheckboxControl0x2820Sub20Bit0.Hide(this.panelbitCheckboxControl0x2820Sub20Bit0);
            this.offlineToolTipShow = false;
        }

        private void parameterValueComponent0x500xSub141_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // added to prevent occasional crash when device was missing without reason
            if (e is null || e.ParameterResult is null || e.ParameterResult.ParameterValue is null || e.ParameterResult.ParameterValue.Value is null)
            {
                return;
            }

            if (e.ParameterResult.HasError)
            {
                return;
            }

            if (this.expandablePanelGrindInBrake.IsExpanded)
            {
                // BrakeMode - Параметр «Mode» в Преобразователь->Информация 3->Переключатель.
                this._mode = Convert.ToUInt16(e.ParameterResult.ParameterValue.Value);
                this.CalculateMaxExpectedTravelDistance();
            }
        }

        private void parameterValueComponent0x500xSub143_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // added to prevent occasional crash when device was missing without reason
            if (e is null || e.ParameterResult is null || e.ParameterResult.ParameterValue is null || e.ParameterResult.ParameterValue.Value is null)
            {
                return;
            }

            if (e.ParameterResult.HasError)
            {
                return;
            }

            if (this.expandablePanelGrindInBrake.IsExpanded)
            {
                // _motorSpeedParam - Параметр «Исходное значение».
                this._motorSpeedParam = Convert.ToInt32(e.ParameterResult.ParameterValue.Value);
                // The speed feeds both calculations, so the ON and OFF boxes are recomputed here
                // too, which re-parses their source text boxes.
                this.CalculateValueForOnOffTimeAndCycle();
                this.CalculateMaxExpectedTravelDistance();
            }
        }
        #endregion
    }
}
