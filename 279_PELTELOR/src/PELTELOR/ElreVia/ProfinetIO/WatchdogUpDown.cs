/*
 * Numeric spin box that shows a slave's watchdog as a time in milliseconds, while the model stores
 * it as an integer factor. Edits are converted back to a factor, clamped to the range from 3 to
 * MaxDataholdFactor and written to the model. Property changes in the model refresh the display.
 * The updateGui flag stops that write-back while DisplayModelValues pushes model values into the
 * control. The up and down buttons require SlaveModel to be set.
 */
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ProfinetIO
{
    public class WatchdogUpDown : NumericUpDown
    {      
        private SlaveParameterModel slaveModel;

        internal SlaveParameterModel SlaveModel
        {
            get { return slaveModel; }
            set                
            {
                slaveModel = value;

                if (slaveModel != null)
                {
                    slaveModel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(slaveModel_PropertyChanged);
                }
            }
        }

        /// <summary>
        /// True while DisplayModelValues writes Value, so the ValueChanged it raises does not write
        /// back to the model.
        /// </summary>
        private bool updateGui;

        public WatchdogUpDown()
        {
            this.ValueChanged += new EventHandler(WatchdogUpDown_ValueChanged);

            this.Minimum = (decimal)0.000;
            this.Maximum = (long)65535;
        }

        void WatchdogUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updateGui)
            {
                if (SlaveModel != null)
                {
                    // Writes only when the converted factor differs from the stored one. After
                    // clamping, UpdateValues snaps the display to the stored factor.
                    ushort tempFactor = GetCurrentWatchdog();
                    if (tempFactor != SlaveModel.WatchdogInterval)
                    {
                        SlaveModel.WatchdogInterval = AdjustWatchdog(tempFactor);
                        UpdateValues();
                    }
                }
            }
        }

        void slaveModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                // Runs on any property change in the model, but refreshes the display only when
                // the shown value no longer matches the stored factor. Any exception, for example
                // from a null SlaveModel, is swallowed.
                uint newWatchdog = GetCurrentWatchdog();
                if (SlaveModel.WatchdogInterval != newWatchdog)
                {
                    UpdateValues();
                }
            }
            catch { }
        }

        private void UpdateValues()
        {
            try
            {
                if (SlaveModel != null)
                {
                    this.Value = this.GetValue(SlaveModel.WatchdogInterval);
                }
            }
            catch (Exception) { }
        }

        private ushort AdjustWatchdog(ushort currentWatchdog)
        {
            ushort ret;
            // Example: with MaxDataholdFactor 100, a factor of 1 becomes 3 and a factor of 250
            // becomes 100.
            if (currentWatchdog < 3)
            {
                ret = 3;
            }
            else if (currentWatchdog > SlaveModel.MaxDataholdFactor)
            {
                ret = SlaveModel.MaxDataholdFactor;
            }
            else
            {
                ret = currentWatchdog;
            }
            return ret;
        }

        /// <summary>
        /// Get the Watchdog
        /// </summary>
        /// <param name="watchdogFactor"></param>
        /// <returns>Watchdog in ms</returns>
        private decimal GetValue(uint watchdogFactor)
        {
            if (SlaveModel != null)
            {
                // Each send clock unit is 31.25 µs. With send clock 32, ratio 2 and factor 3,
                // 32*2*3*31.25 = 6000 µs, which divided by 1000 gives 6 ms.
                double value = SlaveModel.SendClock * SlaveModel.ReductionRatio * watchdogFactor * 31.25;
                return (decimal)value / 1000;
            }
            return 0;
        }

        private ushort GetCurrentWatchdog()
        {
            if (SlaveModel != null)
            {
                // The value is kept as a double so fractional milliseconds survive the conversion.
                double factor = (double)this.Value;

                factor = factor * 1000;

                // Inverse of GetValue: 3 ms with send clock 32 and ratio 1 gives 3000 / 1000 =
                // factor 3. Convert.ToUInt16 rounds to the nearest integer; larger values are capped first.
                double value = factor / (SlaveModel.SendClock * SlaveModel.ReductionRatio * 31.25);
                value = Math.Min(value, ushort.MaxValue);

                ushort ret = Convert.ToUInt16(value);

                return ret;
            }
            return 0;
        }

        public override void UpButton()
        {
            // A value below 3 jumps straight to 3 instead of stepping by one, and every result is
            // capped at MaxDataholdFactor.
            if (SlaveModel.WatchdogInterval < 3)
            {
                SlaveModel.WatchdogInterval = 3;
            }
            else
            {
                SlaveModel.WatchdogInterval = (ushort)Math.Min(SlaveModel.MaxDataholdFactor, SlaveModel.WatchdogInterval + 1);
            }
            UpdateValues();
        }

        public override void DownButton()
        {
            // A value above the maximum drops to the maximum first. Otherwise it steps down by
            // one, but never below 3.
            if (SlaveModel.WatchdogInterval > SlaveModel.MaxDataholdFactor)
            {
                SlaveModel.WatchdogInterval = SlaveModel.MaxDataholdFactor;
            }
            else
            {
                SlaveModel.WatchdogInterval = (ushort)Math.Max(3, SlaveModel.WatchdogInterval - 1);
            }
            UpdateValues();
        }

        internal void DisplayModelValues()
        {
            this.updateGui = true;
            if (slaveModel != null)
            {
                UpdateValues();
            }
            this.updateGui = false;
        }
    }
}
