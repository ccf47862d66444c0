/*
 * Passes optical tracking requests for a device to the strategy that the strategy manager gives
 * for it. HasOpticalTracking reports whether such a strategy exists and supports the function. The
 * start and stop calls go through GetSupportedStrategy, which throws when support is lacking, and
 * they return the strategy's result unchanged.
 */
using System;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using IOpticalTrackingStrategy = Lanrovel.Engineering.Device.Contracts.Strategies.IOpticalTracking;

namespace Lanrovel.Implementations.Device.Components
{
    /// <summary>
    /// Starts and stops the optical tracking of a device through its optical tracking strategy.
    /// </summary>
    [Component]
    internal class OpticalTrackingComponent : IOpticalTracking
    {
        private readonly ITracing tracing;

        private IDeviceStrategyManager deviceStrategyManager;

        public OpticalTrackingComponent()
        {
            this.tracing = SystemManager.GetTracing(this);
        }

        [Dependency]
        public IDeviceStrategyManager DeviceStrategyManager
        {
            get
            {
                if (this.deviceStrategyManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.deviceStrategyManager;
            }

            set { this.deviceStrategyManager = value; }
        }

        public bool HasOpticalTracking(IDevice device)
        {
            var strategy = this.GetStrategy(device);
            // A null device throws ArgumentNullException from GetStrategy rather than returning
            // false.
            return strategy != null && strategy.HasOpticalTracking;
        }

        public object StartOpticalTracking(IDevice device, ushort trackTime)
        {
            this.tracing.EnterService(device, trackTime);
            // trackTime is handed to the strategy unchanged.
            object result = this.GetSupportedStrategy(device).StartOpticalTracking(trackTime);
            this.tracing.LeaveService(result);
            return result;
        }

        public object StopOpticalTracking(IDevice device)
        {
            this.tracing.EnterService(device);
            object result = this.GetSupportedStrategy(device).StopOpticalTracking();
            this.tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// The strategy type is used under its alias, which keeps it apart from the
        /// IOpticalTracking service interface this class implements. The result is null when the
        /// device has no such strategy.
        /// </summary>
        private IOpticalTrackingStrategy GetStrategy(IDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            return this.DeviceStrategyManager.GetStrategy<IOpticalTrackingStrategy>(device);
        }

        /// <summary>
        /// Callers ask <see cref="HasOpticalTracking"/> first; a device without the function throws.
        /// </summary>
        private IOpticalTrackingStrategy GetSupportedStrategy(IDevice device)
        {
            var strategy = this.GetStrategy(device);
            // Missing and unsupported strategies are treated alike, so Start and Stop never call
            // into a strategy that reports no support.
            if (strategy == null || !strategy.HasOpticalTracking)
            {
                throw new InvalidOperationException("Optical tracking not supported.");
            }

            return strategy;
        }
    }
}
