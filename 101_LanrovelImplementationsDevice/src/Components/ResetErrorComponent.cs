using System;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.Device.Components
{
    /// <summary>
    /// Resets the pending error of a device axis through the reset error function strategy of its
    /// device family.
    /// </summary>
    [Component]
    internal class ResetErrorComponent : IResetError
    {
        private readonly ITracing tracing;

        public ResetErrorComponent()
        {
            this.tracing = SystemManager.GetTracing(this);
        }

        public bool CanResetError(IDevice device)
        {
            return device != null && GetStrategy(device) != null;
        }

        /// <summary>
        /// A device without the strategy has no axis to reset: 0.
        /// </summary>
        public int GetAxis(IDevice device)
        {
            var strategy = GetStrategy(device);
            return strategy == null ? 0 : strategy.GetAxis(device);
        }

        public bool ResetError(IDevice device, int axis)
        {
            this.tracing.EnterService(device, axis);

            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            var strategy = GetStrategy(device);
            bool result = strategy != null && strategy.ResetError(device, axis);

            this.tracing.LeaveService(result);
            return result;
        }

        private static IResetErrorFunctionStrategy GetStrategy(IDevice device)
        {
            return SystemManager.FunctionStrategyManager.GetFunctionStrategy<IResetErrorFunctionStrategy>(device);
        }
    }
}
