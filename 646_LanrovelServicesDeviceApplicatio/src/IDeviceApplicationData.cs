using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Model.Device;
using Lanrovel.Model.DeviceApplication;
using Lanrovel.Model.Parameter;
using Lanrovel.Model.Safety;

namespace Lanrovel.Services.DeviceApplication
{
    /// <summary>
    /// Project/Decription: Interface of the DeviceApplicationData service
    /// </summary>
    [ServiceAttribute]
    public interface IDeviceApplicationData : IComponent
    {
        /// <summary>
        /// Returns the application description
        /// </summary>
        /// <param name="deviceApplicationPreview"></param>
        /// <param name="device">IDevice from the underlying project.</param>
        /// <returns>The application description.</returns>
        IApplicationDescription GetApplicationDescription([NotNull] IDeviceApplicationPreview deviceApplicationPreview, [NotNull] IDevice device);

        /// <summary>
        /// Returns the application information
        /// </summary>
        /// <param name="deviceApplicationPreview"></param>
        /// <param name="device">IDevice from the underlying project.</param>
        /// <returns>The application information.</returns>
        string GetApplicationInformation([NotNull] IDeviceApplicationPreview deviceApplicationPreview, [NotNull] IDevice device);

        /// <summary>
        /// Gets all <see cref="IParameterValue"/>s from a <see cref="IDeviceApplication"/>.
        /// </summary>
        /// <param name="deviceApplication">The <see cref="IDeviceApplication"/> the <see cref="IParameterValue"/>s should be read from.</param>
        /// <param name="device">The <see cref="IDevice"/> the <see cref="IDeviceApplication"/> will be stored into.</param>
        /// <returns>All <see cref="IParameterValue"/>s contained in the <paramref name="deviceApplication"/>.</returns>
        IEnumerable<IParameterValue> GetParameterValues([NotNull] IDeviceApplication deviceApplication, [NotNull] IDevice device);

        /// <summary>
        /// Gets the filtered Parameter Values.
        /// Gets the parameter values based on the properties of the device(Safety ON) and property of the parameter(Write or Read or System).        
        /// </summary>
        /// <param name="deviceApplication">The <see cref="IDeviceApplication"/> the <see cref="Lanrovel.Model.Parameter.IParameterValue"/>s are read from.</param>
        /// <param name="parameters">The <see cref="Lanrovel.Model.Parameter.IParameter"/> of respective device.</param>
        /// <returns>Filtered parameter values</returns>
        IEnumerable<IParameterValue> GetFilteredParameterValues(IDeviceApplication deviceApplication, IEnumerable<IParameter> parameters);

        /// <summary>
        /// Sets all <see cref="IParameterValue"/>s in a <see cref="IDeviceApplication"/>.
        /// <remarks>This method does change the given parameter values. This means: the state of the parameter value will be changed! Additionally, if the given parameter value isn't safety related, it also changes the value of the according safety parameter value. If this shouldn't be happening, one can use <see cref="SetSafetyParameterValues"/>.</remarks>
        /// </summary>
        /// <param name="deviceApplication">The <see cref="IDeviceApplication"/> the <see cref="IParameterValue"/>s are set to</param>
        /// <param name="parameterValues">The <see cref="IParameterValue"/>s that should be set.</param>
        void SetParameterValues([NotNull] IDeviceApplication deviceApplication, [NotNull] IEnumerable<IParameterValue> parameterValues);

        /// <summary>
        /// Sets the <see cref="ISafetyData"/> in a <see cref="IDeviceApplication"/> and build/change all safety parameter values.
        /// </summary>
        /// <param name="deviceApplicationFile">The <see cref="IDeviceApplication"/> the  <paramref name="safetyData"/> is set to</param>
        /// <param name="safetyData">The <see cref="ISafetyData"/> that should be set.</param>
        void SetSafetyParameterValues([NotNull] IDeviceApplication deviceApplicationFile, [NotNull] ISafetyData safetyData);

        /// <summary>
        /// Gets the parameter values as download preview.
        /// </summary>
        /// <param name="deviceApplication">The device application.</param>
        /// <param name="device">The <see cref="IDevice"/> the <paramref name="deviceApplication"/> will be stored into.</param>
        /// <returns>The parameter values which can be transferred into a device.</returns>
        IEnumerable<IParameterValue> GetParameterValuesAsDownloadPreview(IDeviceApplication deviceApplication, IDevice device);

        /// <summary>
        /// Checks which kind of parameter values the device application contains.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameterValues">The parameter values comming from the device application.</param>
        /// <param name="valuesForCommunicationParametersContained">The values for communication parameters contained by <paramref name="parameterValues"/>.</param>
        /// <param name="valuesForMotorParametersContained">The values for communication parameters contained by <paramref name="parameterValues"/>.</param>
        void ClassifyParameterValues(IDevice device, IEnumerable<IParameterValue> parameterValues, out bool valuesForCommunicationParametersContained, out bool valuesForMotorParametersContained);

        /// <summary>
        /// Classifies the parameter values.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameterValues">The parameter values comming from the device application.</param>
        /// <param name="excludeCommunicationParameters">Indicates whether communication parameters should be excluded or not</param>
        /// <param name="excludeMotorParameters">Indicates whether motor parameters should be excluded or not</param>
        /// <returns>Classified parameter values.</returns>
        IEnumerable<IParameterValue> ClassifyParameterValues(IDevice device, IEnumerable<IParameterValue> parameterValues, bool excludeCommunicationParameters, bool excludeMotorParameters);
    }
}
