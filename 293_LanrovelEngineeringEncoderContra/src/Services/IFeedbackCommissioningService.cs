/*
 * Service contract for the feedback commissioning of a device. It checks support, builds
 * configuration data from the device and motor description, lists the encoders that configuration
 * allows, and produces the parameter values.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lanrovel.Engineering.Encoder.Contracts.Model;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Encoder.Contracts.Services
{
    [Service]
    public interface IFeedbackCommissioningService
    {
        bool FeedbackSupported(IDevice device);

        bool LinearFeedbackSupported(IDevice device);

        IFeedbackConfigurationData GetFeedbackConfigurationData(IDevice device,
            IMotorDescription motorDescription);

        /// <summary>
        /// Unlike the strategy method of the same name, this method takes no list of installed
        /// descriptions, so the service must find them itself.
        /// </summary>
        IResult<ReadOnlyCollection<IEncoderDescription>> GetSelectableEncoders(IDevice device,
            IFeedbackConfigurationData feedbackConfigurationData);

        /// <summary>
        /// The outer result covers the whole call, while each ParameterId maps to its own inner
        /// result, so a single parameter can carry its own outcome.
        /// </summary>
        IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> GetFeedbackParameterization(
            IDevice device, int parameterOffset, IMotorDescription motorDescription, IEncoderDescription encoderDescription, IFeedbackConfigurationData feedbackConfigurationData);
    }
}
