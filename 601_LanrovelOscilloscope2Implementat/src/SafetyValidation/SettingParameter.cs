/*
 * Pairs a parameter address with a numeric value, both fixed at construction and read-only
 * afterwards; it implements the ISettingParameter items listed as a test's required oscilloscope
 * settings.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation
{
    public class SettingParameter : ISettingParameter
    {
        public SettingParameter(IAddress parameterAddress, INumber parameterValue)
        {
            this.ParameterAddress = parameterAddress;
            this.ParameterValue = parameterValue;
        }
        
        public IAddress ParameterAddress { get; }

        public INumber ParameterValue { get; }
    }
}
