/*
 * Reads safety parameter values by address, as whole numbers or single bits.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation
{
    public interface ISafetyParameterValueStorage
    {
        INumber GetNumericValue(IAddress parameterAddress);
        INumber ReadParameterNumericValue(IAddress parameterAddress);
        INumber ReadBitValue(IAddress parameterAddress, int bitIndex);
        INumber ReadBitValueFromDevice(IAddress parameterAddress, int bitIndex);
        INumber ReadParameterNumericValueFromDevice(IAddress parameterAddress);
        /// <summary>
        /// GetParameterValueAsObject returns a raw result object. The two FromParameterResult
        /// methods then turn that object into a number or a bit, so one read can feed several
        /// conversions.
        /// </summary>
        object GetParameterValueAsObject(IAddress parameterAddress);
        INumber ReadBitValueFromParameterResult(object parameterResult, int bitIndex);
        INumber ReadParameterNumericValueFromParameterResult(object parameterResult);
    }
}
