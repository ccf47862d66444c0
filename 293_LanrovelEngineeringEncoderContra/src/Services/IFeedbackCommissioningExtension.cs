/*
 * Function strategy that adds a single check to IFunctionStrategy, which reports whether feedback
 * commissioning is supported for a given device.
 */
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Encoder.Contracts.Model;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Encoder.Contracts.Services
{
    public interface IFeedbackCommissioningExtension : IFunctionStrategy
    {
        bool FeedbackSupported(IDevice device);
    }
}
