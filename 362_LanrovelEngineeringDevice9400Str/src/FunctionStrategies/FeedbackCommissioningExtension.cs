/*
 * Extension that always reports feedback commissioning as supported.
 */
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.Encoder.Contracts.Services;

namespace Lanrovel.Engineering.Device9400.Strategies.FunctionStrategies
{
    internal class FeedbackCommissioningExtension : IFeedbackCommissioningExtension
    {
        #region IFeedbackCommissioningExtention members

        public object Context
        {
            get;
            set;
        }

        /// <summary>
        /// Returns true without looking at the device argument or at Context.
        /// </summary>
        public bool FeedbackSupported(IDevice device) { return true; }

        #endregion
    }

}
