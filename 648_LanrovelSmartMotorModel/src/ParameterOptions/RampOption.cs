/*
 * A range option for ramp parameters. Its long text appends the speed span the ramp covers, taken
 * from the limits of the Speed1 parameter's SpeedOption. The span runs from the positive high
 * speed limit down to zero, and the ends are swapped when RampUp is set.
 */
using System;
using Lanrovel.Engineering;

namespace Lanrovel.SmartMotor.Model.ParameterOptions {
    public class RampOption : RangeOption {

        public RampOption(TypeCode dataType, object min, object max, double displayFactor, int digits, bool rampUp)
            : base(dataType, min, max, displayFactor, digits) {
            this.RampUp = rampUp;
        }

        public bool RampUp { get; private set; }

        public override string GetLongValueText(IFormatProvider provider, object value, string unit) {

            // Speed1's option must be a SpeedOption, otherwise this cast throws
            // InvalidCastException.
            var speedParameter = this.Parameter.ParameterSet.Speed1;
            var speedOption = (SpeedOption)speedParameter.Option;

            var limitPosHigh = speedOption.LimitPosHigh;
            short limitNegHigh = 0;

            // With LimitPosHigh 26000, ramp down reads from 2600.0 to 0.0 and ramp up reads from
            // 0.0 to 2600.0, because the two locals swap roles.
            if(RampUp) {
                limitNegHigh = speedOption.LimitPosHigh;
                limitPosHigh = 0;
            }

            // The outer string uses regional settings, while the speed values are formatted with
            // the caller's provider.
            return base.GetLongValueText(provider, value, unit)
                   + string.Format(CultureSettings.RegionalSettings, " {0} {1} {2} {3} {4}",
                                   Properties.Resources.From,
                                   speedOption.GetValueText(provider, limitPosHigh),
                                   Properties.Resources.To,
                                   speedOption.GetValueText(provider, limitNegHigh),
                                   speedParameter.Unit);
        }
    }

}
