/*
 * Returns the numeric value for a parameter address, as used by safety functions through their
 * binParameterValueStorage.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation
{
    public interface ISafetyBinParameterValueStorage
    {
        INumber GetNumericValue(IAddress parameterAddress);
    }
}
