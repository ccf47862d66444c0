using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Encoder.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using Lanrovel.Engineering;
using global::Engineering.ComponentModel.FunctionStrategies;

namespace Lanrovel.AddIn.Device8400.FunctionExtensions
{
    /// <summary>
    /// Implementation of Feedback Commissioning Function Extension
    /// </summary>
    public class FeedbackCommissioningExtension : IFeedbackCommissioningExtension, IFunctionStrategy
    {
        /// <summary>
        /// Getter / Setter for the context object of the function extensions
        /// </summary>
        public object Context { get; set; }

        /// <summary>
        /// Check whether Feedback holds good for the given device
        /// </summary>
        /// <param name="device">The device of context.</param>
        /// <returns>true, if the device type (and for MoTec its version) supports feedback commissioning</returns>
        public bool FeedbackSupported(IDevice device)
        {
            // These device types support feedback commissioning for every firmware version, so no
            // version check is needed before returning.
            if (Utility.Is8400SL(device) ||
                Utility.Is8400HL(device) ||
                Utility.Is8400TL(device) ||
                Utility.Is8400ProtecSL(device) ||
                Utility.Is8400ProtecHL(device) ||
                Utility.Is8400ProtecEms(device))
            {
                return true;
            }

            return Utility.Is8400Motec(device) && SystemManager.GetService<IDescriptionManager>().GetDescription(device).Identity.Version >= MotecVersion;
        }

        /// <summary>
        /// MoTec version, from which 8400 supports Feedback Commissioning
        /// </summary>
        private static readonly System.Version MotecVersion = new System.Version(2, 0, 0, 0);
    }
}
