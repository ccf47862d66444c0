/*
 * Answers application-state questions for a device by handing them to an application-state
 * strategy that the injected device strategy manager finds for that device, and keeps the last
 * reported state on the device's DeviceDataElement. HasApplicationState reports the access type,
 * GetApplicationState either returns that cached value or reads through the strategy, and
 * SetApplicationState writes through it. Missing strategies, unsupported devices and failed reads
 * become InvalidState results with a resource message instead of exceptions. The cached value is
 * written only by NotifyApplicationStateChanged, which also raises ApplicationStateChanged.
 */
using System;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using IApplicationStateStrategy = Lanrovel.Engineering.Device.Contracts.Strategies.IApplicationState;

namespace Lanrovel.Implementations.Device.Components
{
    /// <summary>
    /// Offers the ability to determine the application state.
    /// </summary>
    [Component]
    public class ApplicationStateComponent : IApplicationState
    {
        #region Fields
        /// <summary>
        /// Obtained once in the constructor and used to trace entry and exit of every service
        /// method.
        /// </summary>
        private readonly ITracing tracing;

        /// <summary>
        /// Backing field for the injected strategy manager; null until the container calls the
        /// setter or the getter triggers injection.
        /// </summary>
        private IDeviceStrategyManager deviceStrategyManager;
        #endregion

        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationStateComponent"/> class.
        /// </summary>
        public ApplicationStateComponent()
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
                if (this.deviceStrategyManager == null)
                {
                    // Lazy injection: on first access without a value, SystemManager is asked to
                    // inject this instance's dependencies, which fills the field through the
                    // setter below.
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

        #region IApplicationState
        /// <summary>
        /// Determines the <see cref="Device"/>s application state configuration.
        /// </summary>
        /// <param name="device">The indicated device.</param>
        /// <returns>The application access type.</returns>
        public ApplicationStateAccess HasApplicationState(IDevice device)
        {
            this.tracing.EnterService(device);

            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            var strategy = this.DeviceStrategyManager.GetStrategy<IApplicationStateStrategy>(device);
            // A device without a strategy is reported as having no application state (None), not
            // as an error.
            if (strategy == null)
            {
                this.tracing.LeaveService(false);
                return ApplicationStateAccess.None;
            }
            else
            {
                var result = strategy.HasApplicationState;
                this.tracing.LeaveService(result);
                return result;
            }
        }

        /// <summary>
        /// Gets the <see cref="Device"/>s current application state.
        /// </summary>
        /// <param name="device">The indicated device.</param>
        /// <param name="useCache">Indicates weather the valued determined from cache.</param>
        /// <returns>The application state.</returns>
        public IApplicationStateResult GetApplicationState(IDevice device, bool useCache)
        {
            this.tracing.EnterService(device, useCache);

            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            IApplicationStateResult result;
            // The cache path skips the strategy lookup, so it answers even for devices without a
            // strategy; it returns whatever NotifyApplicationStateChanged last stored, and the
            // null message marks the result as a success.
            if (useCache)
            {
                ApplicationState cache = DeviceDataElement.GetInstance(device).LastKnownApplicationState;

                this.tracing.Debug("Cached application state = {0}", cache);

                result = new ApplicationStateResult(cache, null);

                this.tracing.LeaveService(result);
                return result;
            }

            var strategy = this.DeviceStrategyManager.GetStrategy<IApplicationStateStrategy>(device);
            if (strategy == null)
            {
                this.tracing.Warn("ApplicationState strategy not available!");
                // Each failure path returns InvalidState with its own resource message, so callers
                // can tell a missing strategy, an unsupported device and a strategy error apart
                // without catching exceptions.
                result = new ApplicationStateResult(ApplicationState.InvalidState, Resources.NoApplicationStateStrategy);

                this.tracing.LeaveService(result);
                return result;
            }
            else if (strategy.HasApplicationState == ApplicationStateAccess.None)
            {
                this.tracing.Warn("ApplicationState not supported!");
                result = new ApplicationStateResult(ApplicationState.InvalidState, Resources.ApplicationStateNotSupported);

                this.tracing.LeaveService(result);
                return result;
            }

            // A null result from the strategy is treated as an error inside the strategy. A live
            // read does not update the cached state.
            result = strategy.ReadApplicationState();
            if (result == null)
            {
                this.tracing.Error("Error in ApplicationState strategy!");
                result = new ApplicationStateResult(ApplicationState.InvalidState, Resources.ErrorInApplicationStateStrategy);

                this.tracing.LeaveService(result);
                return result;
            }

            this.tracing.Debug("Dertermined application state = {0}", result);
            this.tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Sets the application state of the <see cref="Device"/>.
        /// </summary>
        /// <param name="device">The indicated device.</param>
        /// <param name="applicationState">The new application state.</param>
        /// <returns>The old application state.</returns>
        public IApplicationStateResult SetApplicationState(IDevice device, ApplicationState applicationState)
        {
            this.tracing.EnterService(device, applicationState);

            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            var strategy = this.DeviceStrategyManager.GetStrategy<IApplicationStateStrategy>(device);
            if (strategy == null)
            {
                this.tracing.Warn("ApplicationState strategy not available!");
                var failResult = new ApplicationStateResult(ApplicationState.InvalidState, Resources.NoApplicationStateStrategy);

                this.tracing.LeaveService(failResult);
                return failResult;
            }
            else
            {
                // The support checks run before the argument check, so a request for InvalidState
                // on a device with no strategy or with access None returns a failure result. Only
                // a supported device throws InvalidOperationException for it.
                if (strategy.HasApplicationState == ApplicationStateAccess.None)
                {
                    this.tracing.Warn("ApplicationState not supported!");

                    var failResult = new ApplicationStateResult(ApplicationState.InvalidState, Resources.ApplicationStateNotSupported);

                    this.tracing.LeaveService(failResult);
                    return failResult;
                }

                if (applicationState == ApplicationState.InvalidState)
                {
                    throw new InvalidOperationException("Invalid application state.");
                }

                // The strategy's result is returned as is. The cached state is not changed here;
                // it changes only when NotifyApplicationStateChanged is called.
                var result = strategy.SetApplicationState(applicationState);

                this.tracing.LeaveService(result);
                return result;
            }
        }

        /// <summary>
        /// Is called by every sender which has retrieved a new application state from a device.
        /// </summary>
        public event EventHandler<ApplicationStateEventArgs> ApplicationStateChanged;

        /// <summary>
        /// Records a state reported by a sender and broadcasts it to subscribers.
        /// </summary>
        public void NotifyApplicationStateChanged(IDevice device, ApplicationState newApplicationState)
        {
            this.tracing.EnterMethod(device, newApplicationState);

            // The cache is written before handlers run, so a handler that calls
            // GetApplicationState with useCache true already sees the new value.
            DeviceDataElement.GetInstance(device).LastKnownApplicationState = newApplicationState;

            // Raising the event only when a handler is attached avoids invoking a null delegate
            // when nobody has subscribed.
            if (this.ApplicationStateChanged != null)
            {
                this.ApplicationStateChanged(this, new ApplicationStateEventArgs(device, newApplicationState));
            }

            this.tracing.LeaveMethod();
        }
        #endregion
    }
}
