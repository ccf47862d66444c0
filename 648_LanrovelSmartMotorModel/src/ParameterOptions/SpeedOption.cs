/*
 * A speed option whose raw values are tenths, shown with one decimal. When the parameter set has a
 * gear ratio, input limits are scaled by 1000 divided by that ratio. Validation always accepts
 * zero. It then accepts either two signed windows between the low and high limits when the inner
 * check applies, or else the single span from the negative low limit to the positive high limit.
 * The inner check applies only when the constructor requests it and a gear ratio exists.
 */
using System;
using System.Globalization;
using Lanrovel.Engineering;

namespace Lanrovel.SmartMotor.Model.ParameterOptions {

    public class SpeedOption : ParameterOption {
        private const int Digits = 1;
        private const double DisplayFactor = 10;

        private bool checkInnerLimit;

        /// <summary>
        /// These are raw limits in tenths before gear scaling. The inner pair is fixed, and only
        /// the outer pair can be set by a constructor.
        /// </summary>
        private readonly short limitNegLow = -26000;
        private readonly short limitNegHigh = -5000;
        private readonly short limitPosLow = 5000;
        private readonly short limitPosHigh = 26000;

        public SpeedOption(bool plusValues) {
            // Keeps the default outer limits of -26000 and 26000.
            this.CheckInnerLimit = plusValues;
        }

        public SpeedOption(bool checkInnerLimit, short limitNegLow, short limitPosHigh) {
            // Replaces only the outer limits; the inner -5000 and 5000 stay at their defaults.
            this.CheckInnerLimit = checkInnerLimit;
            this.limitNegLow = limitNegLow;
            this.limitPosHigh = limitPosHigh;
        }

        public bool CheckInnerLimit {
            // Without a gear ratio the inner check is off, whatever the constructor flag says.
            get { return this.checkInnerLimit && HasGearRatio; }
            private set { this.checkInnerLimit = value; }
        }

        public bool HasGearRatio {
            get { return Parameter.ParameterSet.GearRatio.HasValue; }
        }

        public uint GearRatio {
            // Reading this without a gear ratio throws, so the limit getters check HasGearRatio
            // first.
            get { return (uint)Parameter.ParameterSet.GearRatio.Value; }
        }

        public short LimitNegLow {
            get {
                if(!HasGearRatio) {
                    return this.limitNegLow;
                }
                // Ceiling on the low ends and floor on the high ends keep each scaled window
                // inside its bounds; e.g. ratio 3000 turns -26000 into -8666.67, which becomes
                // -8666. A small ratio such as 500 gives 52000, beyond the short range, and
                // Convert.ToInt16 throws OverflowException.
                return Convert.ToInt16(Math.Ceiling(this.limitNegLow * 1000d / this.GearRatio));
            }
        }

        public short LimitNegHigh {
            get {
                // Without a gear ratio the inner limits are zero, but CheckInnerLimit is then
                // false, so they are not used.
                if(!HasGearRatio) {
                    return 0;
                }
                return Convert.ToInt16(Math.Floor(this.limitNegHigh * 1000d / this.GearRatio));
            }
        }

        public short LimitPosLow {
            get {
                if(!HasGearRatio) {
                    return 0;
                }
                return Convert.ToInt16(Math.Ceiling(this.limitPosLow * 1000d / this.GearRatio));
            }
        }

        public short LimitPosHigh {
            get {
                if(!HasGearRatio) {
                    return this.limitPosHigh;
                }
                return Convert.ToInt16(Math.Floor(this.limitPosHigh * 1000d / this.GearRatio));
            }
        }


        public override string GetValueText(IFormatProvider provider, object value) {
            // Raw 1234 displays as 123.4.
            var convertedValue = Convert.ToDouble(value, provider) / DisplayFactor;
            convertedValue = Math.Round(convertedValue, Digits);

            return string.Format(provider, "{0:0.0}", convertedValue);
        }

        public override object ParseValueText(string text, CultureInfo culture) {
            // Typed "123.45" becomes 1234.5, which rounds to even as 1234.
            var scaledValue = Math.Round(double.Parse(text, culture) * DisplayFactor, 0);
            return Convert.ChangeType(scaledValue, this.DataType, culture);
        }

        public override bool ValidateInput(string text, CultureInfo culture) {
            try {
                // The unboxing cast needs an Int16 data type; any other type throws
                // InvalidCastException, and the input is rejected.
                var value = (short)this.ParseValueText(text, culture);

                // Zero is accepted even though it lies between the two inner windows.
                if(value == 0) {
                    return true;
                }

                // With ratio 2000 the windows are -13000 to -2500 and 2500 to 13000, so a raw 1000
                // is rejected.
                if(this.CheckInnerLimit) {

                    if(value >= this.LimitNegLow && value <= this.LimitNegHigh) {
                        return true;
                    }
                    if(value >= this.LimitPosLow && value <= this.LimitPosHigh) {
                        return true;
                    }

                    return false;
                }

                // Without the inner check only the outer span counts; with no gear ratio and the
                // default limits this is -26000 to 26000.
                if(value >= this.LimitNegLow && value <= this.LimitPosHigh) {
                    return true;
                }

                return false;
            } catch(Exception e) {
                // Parse, cast and overflow failures are traced and reported as invalid.
                SystemManager.GetTracing(this).Exception("Error validating speed input.", e);
                return false;
            }
        }
    }
}
