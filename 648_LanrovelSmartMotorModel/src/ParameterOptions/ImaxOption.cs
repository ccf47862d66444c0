/*
 * A range option whose upper bound is read live from the parameter set's maximum Imax in motor
 * mode. When that read fails it falls back to the maximum given to the constructor. Because Max is
 * virtual, RangeOption.ValidateInput checks input against this live bound.
 */
using System;

namespace Lanrovel.SmartMotor.Model.ParameterOptions {

    public class ImaxOption : RangeOption {

        public ImaxOption(TypeCode dataType, object min, object max, double displayFactor, int digits)
            : base(dataType, min, max, displayFactor, digits) {
        }

        public override object Max {
            get {
                // Any exception, such as an unassigned Parameter or an unset limit, is traced and
                // the fixed constructor maximum is used instead.
                try {
                    return this.Parameter.ParameterSet.MaxForImaxInMotorMode.Value;
                } catch (Exception e) {
                    Engineering.SystemManager.GetTracing(this).Exception("Error getting max for Imax!", e);
                    return base.Max;
                }
            }
        }
    }
}
