using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Engineering.Parameter.Contracts.Services
{
    /// <summary>
    /// The short form of IParameterManager.CreateParameterValue that callers use for a display value.
    /// </summary>
    public static class ParameterManagerExtensions
    {
        /// <summary>Creates a parameter value from the display value, without a device value.</summary>
        public static IParameterValue CreateParameterValue(this IParameterManager parameterManager, IParameter parameter, object value)
        {
            return parameterManager.CreateParameterValue(parameter, value, null);
        }
    }
}
