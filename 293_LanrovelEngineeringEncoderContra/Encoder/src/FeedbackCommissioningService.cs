/*
 * Answers feedback commissioning questions for a device by handing each call to a strategy chosen
 * per device. FeedbackSupported asks the function strategy manager for an
 * IFeedbackCommissioningExtension. The other methods reach the device's IEncoderCommissioning
 * strategy through GetStrategy. Without a strategy the answers are false, null, or a result
 * carrying MissingDeviceStrategy rather than an exception. GetSelectableEncoders first makes sure
 * the encoder description index is loaded, then passes every installed description to the strategy
 * to choose from.
 */
using System.Collections.Generic;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Encoder.Contracts.Model;
using Lanrovel.Engineering.Encoder.Contracts.Services;
using Lanrovel.Engineering.Encoder.Contracts.Strategies;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.Encoder
{
    /// <summary>
    /// Feedback commissioning of a device through the device's encoder commissioning strategy; the
    /// function strategy of the device tells whether it supports feedback commissioning at all.
    /// </summary>
    [Component]
    internal class FeedbackCommissioningService : IFeedbackCommissioningService
    {
        /// <summary>
        /// Error text of the results returned when a device has no encoder commissioning strategy.
        /// </summary>
        private const string MissingDeviceStrategy = "The device has no encoder commissioning strategy.";

        public bool FeedbackSupported(IDevice device)
        {
            var extension = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IFeedbackCommissioningExtension>(device);
            // False when the device has no such extension; otherwise the extension decides.
            return extension != null && extension.FeedbackSupported(device);
        }

        public bool LinearFeedbackSupported(IDevice device)
        {
            var strategy = GetStrategy(device);
            // Uses the encoder commissioning strategy, not the function strategy that
            // FeedbackSupported asks.
            return strategy != null && strategy.LinearFeedbackSupported(device);
        }

        public IFeedbackConfigurationData GetFeedbackConfigurationData(IDevice device, IMotorDescription motorDescription)
        {
            // Null when the device has no strategy.
            return GetStrategy(device)?.GetFeedbackConfigurationData(device, motorDescription);
        }

        /// <summary>
        /// The installed encoders that the device's strategy lets be selected; without a strategy an
        /// empty list with an error.
        /// </summary>
        public IResult<ReadOnlyCollection<IEncoderDescription>> GetSelectableEncoders(IDevice device, IFeedbackConfigurationData feedbackConfigurationData)
        {
            var strategy = GetStrategy(device);
            if (strategy == null)
            {
                // The collection is empty but not null, so callers can enumerate the value even
                // when the result carries the error.
                return new Result<ReadOnlyCollection<IEncoderDescription>>(new ReadOnlyCollection<IEncoderDescription>(new IEncoderDescription[0]), MissingDeviceStrategy);
            }
            var encoderDescriptionManager = SystemManager.GetService<IEncoderDescriptionManager>();
            // Loads the index on first use; later calls return at once, so calling it on every
            // request costs little.
            encoderDescriptionManager.LoadDescriptionIndex();
            // Every installed description is passed; the strategy decides which are selectable.
            return strategy.GetSelectableEncoders(device, feedbackConfigurationData, encoderDescriptionManager.EncoderDescriptions);
        }

        public IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> GetFeedbackParameterization(IDevice device, int parameterOffset, IMotorDescription motorDescription, IEncoderDescription encoderDescription, IFeedbackConfigurationData feedbackConfigurationData)
        {
            var strategy = GetStrategy(device);
            if (strategy == null)
            {
                // Unlike the encoder list, the value here is null, so callers must check the error
                // before using it.
                return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(null, MissingDeviceStrategy);
            }
            return strategy.GetFeedbackParameterization(device, parameterOffset, motorDescription, encoderDescription, feedbackConfigurationData);
        }

        private static IEncoderCommissioning GetStrategy(IDevice device)
        {
            // Null both when the service lookup returns null and when the manager has no
            // IEncoderCommissioning strategy for the device.
            return SystemManager.GetService<IDeviceStrategyManager>()?.GetStrategy<IEncoderCommissioning>(device);
        }
    }
}
