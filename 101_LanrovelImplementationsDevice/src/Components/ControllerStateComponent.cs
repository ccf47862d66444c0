using System;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using IControllerStateStrategy = Lanrovel.Engineering.Device.Contracts.Strategies.IControllerState;

namespace Lanrovel.Implementations.Device.Components
{
    /// <summary>
    /// Offers the ability to request the device state.
    /// </summary>
    /// <remarks>
    /// The devices state information is the internal state of the device and has nothing to do with
    /// the online state of the device object. To get the online state, use the
    /// <see cref="IDeviceCommunication.Online">IDeviceCommunication.Online</see> property.
    /// </remarks>
    [Component]
    internal class ControllerStateComponent : IControllerState
    {
        #region Fields
        /// <summary>
        /// Tracing is fixed at construction; the strategy manager is injected or fetched lazily.
        /// </summary>
        private readonly ITracing tracing;

        private IDeviceStrategyManager deviceStrategyManager;
        #endregion

        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="ControllerStateComponent"/> class.
        /// </summary>
        public ControllerStateComponent()
        {
            this.tracing = SystemManager.GetTracing(this);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the <see cref="IDeviceStrategyManager"/> service (is injected).
        /// </summary>
        [Dependency]
        public IDeviceStrategyManager DeviceStrategyManager
        {
            get
            {
                // Lazy injection: if Unity has not set the property yet, InjectServices fills it
                // on first read.
                if (this.deviceStrategyManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.deviceStrategyManager;
            }

            set
            {
                this.deviceStrategyManager = value;
            }
        }
        #endregion

        #region IControllerState
        /// <summary>
        /// Determines weather the specified <see cref="Device"/> supports an controller state.
        /// </summary>
        /// <param name="device">The indicated device.</param>
        /// <returns>An indication if the device has an controller state.</returns>
        public bool HasControllerState(IDevice device)
        {
            this.tracing.EnterService(device);

            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            // A device without a controller state strategy reports false rather than failing.
            var strategy = this.DeviceStrategyManager.GetStrategy<IControllerStateStrategy>(device);
            if (strategy == null)
            {
                this.tracing.LeaveService(false);
                return false;
            }
            else
            {
                var result = strategy.HasControllerState;
                this.tracing.LeaveService(result);
                return result;
            }
        }

        /// <summary>
        /// Gets the <see cref="Device"/>s current controller state.
        /// </summary>
        /// <param name="device">The indicated device.</param>
        /// <param name="useCache">Indicates weather the valued determined from cache.</param>
        /// <returns>The controller state.</returns>
        public IControllerStateResult GetControllerState(IDevice device, bool useCache)
        {
            this.tracing.EnterService(device, useCache);

            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            IControllerStateResult result;
            if (useCache)
            {
                // Unlike the application state cache, a cached InvalidState is not returned; the
                // method falls through and reads the device.
                var controllerStateChached = DeviceDataElement.GetInstance(device).LastKnownControllerState;

                // Only a valid cached state short-circuits the read; an InvalidState cache makes
                // useCache behave like false.
                if (controllerStateChached != ControllerState.InvalidState)
                {
                    this.tracing.Debug("Cached controller state = {0}", controllerStateChached);

                    result = new ControllerStateResult(controllerStateChached, null);

                    this.tracing.LeaveService(result);
                    return result;
                }
            }

            // Failures below never throw; they return InvalidState together with a resource
            // message that tells the cases apart.
            var strategy = this.DeviceStrategyManager.GetStrategy<IControllerStateStrategy>(device);
            if (strategy == null)
            {
                this.tracing.Warn("ControllerState strategy not available!");
                result = new ControllerStateResult(ControllerState.InvalidState, Resources.NoControllerStateStrategy);

                this.tracing.LeaveService(result);
                return result;
            }
            else if (strategy.HasControllerState == false)
            {
                this.tracing.Warn("ControllerState not supported!");
                result = new ControllerStateResult(ControllerState.InvalidState, Resources.ControllerStateNotSupported);

                this.tracing.LeaveService(result);
                return result;
            }
            else
            {
                result = strategy.ReadControllerState();
                // A null result from the strategy becomes an error result, so callers never
                // receive null.
                if (result == null)
                {
                    this.tracing.Error("Error in ControllerState strategy!");
                    result = new ControllerStateResult(ControllerState.InvalidState, Resources.ErrorInControllerStateStrategy);

                    this.tracing.LeaveService(result);
                    return result;
                }

                this.tracing.Debug("Dertermined controller state = {0}", result);
                this.tracing.LeaveService(result);
                return result;
            }
        }

        /// <summary>
        /// Sets the specified state on the <see cref="Device"/> and returns the current state.
        /// </summary>
        /// <param name="device">The indicated device.</param>
        /// <param name="controllerState">The desired controller newsState.</param>
        /// <returns>The actual newsState on the device.</returns>
        public IControllerStateResult SetControllerState(IDevice device, ControllerState controllerState)
        {
            this.tracing.EnterService(device, controllerState);

            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            // The strategy and support checks come before the argument check, so an unsupported
            // device returns a failure result even for InvalidState.
            var strategy = this.DeviceStrategyManager.GetStrategy<IControllerStateStrategy>(device);
            if (strategy == null)
            {
                this.tracing.Warn("ControllerState strategy not available!");
                var failResult = new ControllerStateResult(ControllerState.InvalidState, Resources.NoControllerStateStrategy);

                this.tracing.LeaveService(failResult);
                return failResult;
            }
            else
            {
                if (strategy.HasControllerState == false)
                {
                    this.tracing.Warn("ControllerState not supported!");

                    var failResult = new ControllerStateResult(ControllerState.InvalidState, Resources.ControllerStateNotSupported);

                    this.tracing.LeaveService(failResult);
                    return failResult;
                }

                // InvalidState serves only as a failure marker and can never be requested from the
                // device.
                if (controllerState == ControllerState.InvalidState)
                {
                    throw new InvalidOperationException("Invalid controller state.");
                }

                // The result is the state the strategy reports after the request, which may differ
                // from the requested one; the cache is not updated here.
                var result = strategy.SetControllerState(controllerState);

                this.tracing.LeaveService(result);
                return result;
            }
        }

        /// <summary>
        /// Is called by every sender which has retrieved a new controller state from a device.
        /// </summary>
        public event EventHandler<ControllerStateEventArgs> ControllerStateChanged;

        /// <summary>
        /// Records the new controller state as the last known state before raising the event, so
        /// handlers and later cached reads agree.
        /// </summary>
        public void NotifyControllerStateChanged(IDevice device, ControllerState newControllerState)
        {
            this.tracing.EnterMethod(device);

            // Once this stores a valid state, GetControllerState with useCache returns it without
            // a device read.
            DeviceDataElement.GetInstance(device).LastKnownControllerState = newControllerState;

            // Handlers run synchronously on the caller's thread; with no subscribers, only the
            // cache is updated.
            if (this.ControllerStateChanged != null)
            {
                this.ControllerStateChanged(this, new ControllerStateEventArgs(device, newControllerState));
            }

            this.tracing.LeaveMethod();
        }
        #endregion
    }
}
