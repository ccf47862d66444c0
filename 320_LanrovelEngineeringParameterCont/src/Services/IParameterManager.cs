using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Parameter.Contracts.Services
{
    /// <summary>
    /// This interface provides functionality for managing of parameters.
    /// </summary>
    [Service]
    public interface IParameterManager
    {
        /// <summary>
        /// Retrieves all object dictionary entries for the specified device.
        /// </summary>
        /// <returns></returns>
        ReadOnlyCollection<IParameter> GetParameters(IDevice device);

        /// <summary>
        /// Enumerates parameters that are subscribed within the <see cref="Subscribe(IParameterSubscriber)">Subscribe</see> method.
        /// </summary>
        /// <param name="device">The device that parameters subscribed for.</param>
        /// <returns>An enumerable.</returns>
        IEnumerable<IParameter> GetSubscribedParameters(IDevice device);

        /// <summary>
        /// Enumerates parameters that that are subscribed for within the <see cref="Subscribe(IParameterSubscriber)">Subscribe</see> method.
        /// </summary>
        /// <param name="subscriber">The parameter subscriber.</param>
        /// <returns>An enumerable.</returns>
        IEnumerable<IParameter> GetSubscribedParameters(IParameterSubscriber subscriber);

        /// <summary>
        /// Returns the parameter with the specified id.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="id"></param>
        /// <returns>The requested <c>IParameter</c>.</returns>
        /// <exception cref="System.Collections.Generic.KeyNotFoundException"> If the specified parameter doesn't exist.</exception>
        IParameter GetParameter(IDevice device, ParameterId id);

        /// <summary>
        /// Gets the device of a parameter.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>The <see cref="IDevice"/> of the parameter.</returns>
        IDevice GetDevice(IParameter parameter);

        /// <summary>
        /// Gets the device module of a parameter.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>The <see cref="IDeviceModule"/> of the parameter.</returns>
        IDeviceModule GetDeviceModule(IParameter parameter);

        /// <summary>
        /// Reads the parameter directly with online value connection
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="dataSource"></param>
        /// <returns></returns>
        IParameterResult Read(IParameter parameter, ParameterValueDataSource? dataSource);

        /// <summary>
        /// This overload sets no explicit data source, which leaves the source to the manager; the
        /// nullable overload allows null as well.
        /// </summary>
        IParameterResult Read(IParameter parameter);

        /// <summary>
        /// The batch read returns one result per parameter. Errors are reported per result through
        /// HasError, not as an exception for the whole batch.
        /// </summary>
        ReadOnlyCollection<IParameterResult> Read(IEnumerable<IParameter> parameters, ParameterValueDataSource? dataSource);

        /// <summary>
        /// This is the batch read without a data source argument.
        /// </summary>
        ReadOnlyCollection<IParameterResult> Read(IEnumerable<IParameter> parameters);

        /// <summary>
        /// This returns at once. The outcome arrives later through
        /// resultNotification.NotifyFinished with a single result.
        /// </summary>
        void StartRead(IParameterResultNotification resultNotification, IParameter parameter, ParameterValueDataSource? dataSource);

        /// <summary>
        /// This is the asynchronous read without an explicit data source.
        /// </summary>
        void StartRead(IParameterResultNotification resultNotification, IParameter parameter);

        /// <summary>
        /// This writes the value of the parameter that the value carries, so the target parameter
        /// comes from parameterValue.Parameter.
        /// </summary>
        IParameterResult Write(IParameterValue parameterValue);

        /// <summary>
        /// The batch write yields one result for each value written.
        /// </summary>
        ReadOnlyCollection<IParameterResult> Write(IEnumerable<IParameterValue> parameterValues);

        /// <summary>
        /// This is an asynchronous write; completion is signalled through NotifyFinished.
        /// </summary>
        void StartWrite(IParameterResultNotification resultNotification, IParameterValue parameterValue);

        /// <summary>
        /// The data source selects whether the value goes to the device or to the offline value.
        /// </summary>
        IParameterResult Write(IParameterValue parameterValue, ParameterValueDataSource? dataSource);

        /// <summary>
        /// This is the batch write to the chosen data source.
        /// </summary>
        ReadOnlyCollection<IParameterResult> Write(IEnumerable<IParameterValue> parameterValues, ParameterValueDataSource? dataSource);

        /// <summary>
        /// This is an asynchronous write to the chosen data source.
        /// </summary>
        void StartWrite(IParameterResultNotification resultNotification, IParameterValue parameterValue, ParameterValueDataSource? dataSource);

        /// <summary>
        /// The subscriber receives periodic Notify calls for these parameters until it is
        /// unsubscribed.
        /// </summary>
        void Subscribe(IParameterSubscriber subscriber, params IParameter[] parameters);

        /// <summary>
        /// This is the same as the params overload but takes an enumerable of parameters.
        /// </summary>
        void Subscribe(IParameterSubscriber subscriber, IEnumerable<IParameter> parameters);

        /// <summary>
        /// This registers the subscriber without naming any parameters; the parameters can be added
        /// later with the other overloads.
        /// </summary>
        void Subscribe(IParameterSubscriber subscriber);

        /// <summary>
        /// This removes the subscriber entirely.
        /// </summary>
        void Unsubscribe(IParameterSubscriber subscriber);

        /// <summary>
        /// This removes only the listed parameters from the subscriber.
        /// </summary>
        void Unsubscribe(IParameterSubscriber subscriber, params IParameter[] parameters);

        /// <summary>
        /// This is the enumerable form of the partial unsubscribe.
        /// </summary>
        void Unsubscribe(IParameterSubscriber subscriber, IEnumerable<IParameter> parameters);

        /// <summary>
        /// The display value and the device value are passed separately, so both must be consistent
        /// with the parameter's ItemDataType.
        /// </summary>
        IParameterValue CreateParameterValue(IParameter parameter, object value, object deviceValue);

        /// <summary>
        /// Parse failures come back in IParseResult.Successful and Message rather than as
        /// exceptions.
        /// </summary>
        IParseResult Parse(IParameter parameter, string text);

        /// <summary>
        /// The format provider controls culture-dependent parsing of the text, such as the decimal
        /// separator.
        /// </summary>
        IParseResult Parse(IParameter parameter, string text, System.IFormatProvider formatProvider);

        /// <summary>
        /// Filters the parameter list of the <paramref name="device"/> by a given parameter group name.
        /// </summary>
        ReadOnlyCollection<IParameter> GetParameterGroup(IDevice device, string groupName);

        /// <summary>
        /// Returns true if communication parameters are defined for <paramref name="device" />.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        bool CommunicationParametersAreDefined(IDevice device);

        /// <summary>
        /// Returns true if motor parameters are defined for <paramref name="device" />.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        bool MotorParametersAreDefined(IDevice device);

        /// <summary>
        /// Indicates whether the Parameter Model Extension is supported for the <paramref name="device" />.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        /// <remark>If the Parameter Model Extension is
        /// supported the corresponding strategy is returned in <see cref="IDeviceModule.Strategies" />.</remark>
        bool ParameterModelExtensionSupported(IDevice device);

        /// <summary>
        /// Indicates whether the filtered allowed values list can be obtained from the model extension for the <paramref name="parameter" />.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        bool AllowedValueListFilterAvailable(IParameter parameter);

        /// <summary>
        /// Returns the filtered allowed values list.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        IDictionary<IParameterValue, string> GetFilteredAllowedValues(IParameter parameter);

        /// <summary>
        /// Indicates whether the value text can be obtained from the model extension.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        bool ValueTextReplacementAvailable(IParameter parameter);

        /// <summary>
        /// Returns the value text.
        /// </summary>
        /// <param name="parameterValue"></param>
        /// <returns></returns>
        string GetValueTextReplacement(IParameterValue parameterValue);

        /// <summary>
        /// Refresh parameter model extension for all parameters of the device module.
        /// Entire model extension for the device module will be deleted and newly recreated during the refresh.
        /// </summary>
        /// <param name="device">the device which to refresh the model extension for.</param>
        /// <remarks>The various <see cref="IParameterModelExtensionStrategy">IParameterModelExtensionStrategies</see> (one for each value representation system) are refreshed consecutively.</remarks>
        void RefreshParameterModelExtension(IDevice device);

        /// <summary>
        /// This raises StartingWriteSequence, so calls must be paired with
        /// NotifyWriteSequenceFinished for the same device.
        /// </summary>
        void NotifyStartingWriteSequence(IDevice device);

        /// <summary>
        /// This raises WriteSequenceFinished and closes the sequence opened by
        /// NotifyStartingWriteSequence.
        /// </summary>
        void NotifyWriteSequenceFinished(IDevice device);
    }
}
