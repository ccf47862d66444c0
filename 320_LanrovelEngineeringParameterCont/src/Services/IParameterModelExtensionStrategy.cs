using System.Collections.Generic;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Parameter.Contracts.Services
{
    /// <summary>
    /// This strategy provides model extension functionality for <see cref="Lanrovel.Engineering.Parameter.Contracts.Services.IParameterManager"/> service.
    /// </summary>
    public interface IParameterModelExtensionStrategy : IFunctionStrategy
    {
        /// <summary>
        /// Determines whether the Parameter Model Extension is supported and available at the device.
        /// </summary>
        /// <param name="device">The reference to the device.</param>
        /// <returns> Returns the state <c>true</c>, if it is available, if not the return value is <c>false</c>.</returns>
        bool ParameterModelExtensionSupported(IDevice device);

        /// <summary>
        /// Indicates whether the filtered allowed values list can be obtained for the parameter.
        /// </summary>
        /// <param name="parameter">The reference to the parameter.</param>
        /// <returns>Returns the state <c>true</c>, if it is available, if not the return value is <c>false</c>.</returns>
        bool AllowedValueListFilterAvailable(IParameter parameter);

        /// <summary>
        /// Returns the filtered allowed values list for the parameter.
        /// </summary>
        /// <param name="parameter">The reference to the parameter.</param>
        /// <returns>Returns the filtered allowed values list.</returns>
        IDictionary<IParameterValue, string> GetFilteredAllowedValues(IParameter parameter);

        /// <summary>
        /// Indicates whether the value text can be obtained for the parameter.
        /// </summary>
        /// <param name="parameter">The reference to the parameter.</param>
        /// <returns>Returns the state <c>true</c>, if it is available, if not the return value is <c>false</c>.</returns>
        bool ValueTextReplacementAvailable(IParameter parameter);

        /// <summary>
        /// Returns the value text for the parameter value.
        /// </summary>
        /// <param name="parameterValue">The reference to the parameter value.</param>
        /// <returns>The parameter value text.</returns>
        string GetValueTextReplacement(IParameterValue parameterValue);

        /// <summary>
        /// Returns the parameters defined by the model extension for the device.
        /// </summary>
        /// <param name="device">The device to get the model extension parameters for.</param>
        /// <returns> Returns an enumeration of all extension parameters defined by the model extension.</returns>
        IEnumerable<IParameter> GetModelExtensionParameters(IDevice device);
    }
}
