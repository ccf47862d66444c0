/*
 * Device strategy for the device-specific part of encoder commissioning. It mirrors the
 * commissioning service's methods except FeedbackSupported, and adds the list of installed encoder
 * descriptions as an input.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Encoder.Contracts.Model;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Encoder.Contracts.Strategies
{
    [Strategy]
    public interface IEncoderCommissioning : IDeviceStrategy
    {
        bool LinearFeedbackSupported(IDevice device);

        /// <summary>
        /// Returns the abstract IFeedbackConfigurationData. Its concrete type, such as the LorlaTix
        /// or I900 data, decides which settings the later calls see.
        /// </summary>
        IFeedbackConfigurationData GetFeedbackConfigurationData(IDevice device,
            IMotorDescription motorDescription);

        /// <summary>
        /// Takes every installed encoder description and returns a result holding those allowed for
        /// the given configuration, so the selection rules sit in the strategy rather than in the
        /// caller.
        /// </summary>
        IResult<ReadOnlyCollection<IEncoderDescription>> GetSelectableEncoders(IDevice device,
            IFeedbackConfigurationData feedbackConfigurationData, ReadOnlyCollection<IEncoderDescription> allInstalledEncoderDescriptions);

        IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> GetFeedbackParameterization(
            IDevice device, int parameterOffset, IMotorDescription motorDescription, IEncoderDescription encoderDescription, IFeedbackConfigurationData feedbackConfigurationData);
    }
}
