using System.Collections.Generic;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.DeviceI500.Strategies.FunctionStrategies
{
    public class ParameterModelExtensionStrategy : IParameterModelExtensionStrategy
    {   
        public object Context { get; set; }

        public bool ParameterModelExtensionSupported(IDevice device)
        {
            // Returns false instead of throwing when the IO-Link configuration service is not
            // registered.
            return SystemManager.GetService<IIoLinkConfigurationManager>()?.IsIoLinkMaster(device) ?? false;
        }

        /// <summary>
        /// Checks if the allowed values of the parameter should be filtered
        /// </summary>
        /// <param name="parameter">parameter</param>
        /// <returns>true: allowed values should be filtered otherwise: false</returns>
        public bool AllowedValueListFilterAvailable(IParameter parameter)
        {
            // The analog signal selection display parameters are left out here. They take part
            // only in text replacement.
            return IsIoLinkRelatedParameter(parameter, considerAnalogSignalSelectionDisplayParameter: false);
        }

        /// <summary>
        /// Filters the values of the parameter
        /// </summary>
        /// <param name="parameter">parameter</param>
        /// <returns>allowedValues - filtered values</returns>
        public IDictionary<IParameterValue, string> GetFilteredAllowedValues(IParameter parameter)
        {
            // No null check on the service here. Callers are expected to ask
            // AllowedValueListFilterAvailable first, which checks that a device context and an
            // IO-Link master are present.
            return SystemManager.GetService<IIoLinkConfigurationManager>().GetFilteredAllowedValues(Context as IDevice, parameter);
        }

        /// <summary>
        /// Checks if the text of the parameter should be replaced
        /// </summary>
        /// <param name="parameter">parameter</param>
        /// <returns>true: text should be replaced otherwise: false</returns>
        public bool ValueTextReplacementAvailable(IParameter parameter)
        {
            // Unlike filtering, text replacement also applies to parameters that display the
            // analog signal selection.
            return IsIoLinkRelatedParameter(parameter, considerAnalogSignalSelectionDisplayParameter: true);
        }

        /// <summary>
        /// Returns the replaced value text 
        /// </summary>
        /// <param name="parameterValue">parameter value</param>
        /// <returns>the  replaced value text</returns>
        public string GetValueTextReplacement(IParameterValue parameterValue)
        {
            return SystemManager.GetService<IIoLinkConfigurationManager>().GetValueTextReplacement(Context as IDevice, parameterValue);
        }

        /// <summary>
        /// Decides if a parameter has an input signal that can switch
        /// other parameters temporarily.
        /// </summary>
        /// <param name="parameter">Parameter that will checked.</param>
        /// <param name="considerAnalogSignalSelectionDisplayParameter">Indicates if the parameter should be consider as AnalogSignalSelectionDisplay</param>
        /// <returns>True if the IO-Link master supports
        /// switching parameters temporarily by the parameter.
        /// False in any other case if.
        /// </returns>
        private bool IsIoLinkRelatedParameter(IParameter parameter, bool considerAnalogSignalSelectionDisplayParameter)
        {
            // Only parameters with an allowed-value list can be filtered or have their text
            // replaced. This also returns false for a null parameter.
            if (!(parameter?.Option is IAllowedValueList))
            {
                return false;
            }

            var parameterId = parameter.Id as IndexId;
            // The cast to ParameterId makes the comparison use the reference or ParameterId
            // equality, not an IndexId overload.
            if (((ParameterId)null) == parameterId)
            {
                return false;
            }

            // The device comes from Context, not from the parameter, so a strategy without a
            // device context never reports a match.
            if (!(Context is IDevice device))
            {
                return false;
            }

            var functionStrategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IIoLinkFunctionStrategy>(device);
            if (!(functionStrategy?.IsIoLinkMaster(device) ?? false))
            {
                return false;
            }

            var deviceCapabilities = functionStrategy.GetDeviceCapabilities(device);
            if (deviceCapabilities == null)
            {
                return false;
            }

            if (deviceCapabilities.IsBinarySignalConsumer(parameterId))
            {
                return true;
            }

            if (deviceCapabilities.IsAnalogSignalConsumer(parameterId))
            {
                return true;
            }

            // Analog selection display parameters count only when the caller asks for them.
            if (considerAnalogSignalSelectionDisplayParameter)
            {
                if (deviceCapabilities.DisplaysAnalogSignalSelection(parameterId))
                {
                    return true;
                }
            }
            
            return false;
        }

        /// <summary>
        /// Returns the parameters with model extension
        /// </summary>
        /// <param name="device">device</param>
        /// <returns>parameters</returns>
        public IEnumerable<IParameter> GetModelExtensionParameters(IDevice device)
        {
            var functionStrategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IIoLinkFunctionStrategy>(device);
            if (functionStrategy == null || !functionStrategy.IsIoLinkMaster(device))
            {
                // Returns null, not an empty list, for devices that are not IO-Link masters.
                // Callers must handle null.
                return null;
            }

            List<IParameter> parameters = new List<IParameter>();

            var binarySignalConsumers = functionStrategy.GetBinaryIoLinkSignalConsumer(device);
            if (binarySignalConsumers != null)
            {
                // Binary consumers come before analog ones. No duplicates are removed, so a
                // parameter listed by both appears twice.
                parameters.AddRange(binarySignalConsumers);
            }

            var analogSignalConsumers = functionStrategy.GetAnalogIoLinkSignalConsumer(device);
            if (analogSignalConsumers != null)
            {
                parameters.AddRange(analogSignalConsumers);
            }

            return parameters;
        }
    }
}
