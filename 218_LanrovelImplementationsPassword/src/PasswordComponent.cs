/*
 * Exposes per-device password and master-PIN operations by looking up the device's
 * IPasswordStrategy through the device strategy manager and passing each call on to it. When a
 * device has no strategy, queries return false and commands return an Error result instead of
 * throwing. Protection state is cached per device Id, but only NotifyProtectionStateChanged writes
 * it. That method then raises ProtectionStateChanged, and IsProtected reads only the cache, never
 * the strategy.
 */
namespace Lanrovel.Implementations.Password
{
    using System;
    using System.Collections.Generic;

    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using Lanrovel.Engineering.Password.Contracts.Model;
    using Lanrovel.Engineering.Password.Contracts.Services;
    using Lanrovel.Engineering.Password.Contracts.Strategies;
    using Lanrovel.Model.Device;
    using Lanrovel.Model.ProjectManager;

    using Microsoft.Practices.Unity;

    using Component = Lanrovel.Engineering.ComponentAttribute;

    /// <summary>
    /// Each instance keeps its own protection-state cache, so state reported to one instance is not
    /// visible through another.
    /// </summary>
    [ComponentAttribute]
    public class PasswordComponent : IPasswordManager
    {
        #region Fields

        private readonly ITracing tracing;
        /// <summary>
        /// Keyed by device.Id, and written only by NotifyProtectionStateChanged; a device never
        /// notified has no entry.
        /// </summary>
        private Dictionary<string, ProtectionState> ProtectionStates;
        private IDeviceStrategyManager deviceStrategyManager;

        #endregion

        #region Constructors

        public PasswordComponent()
        {
            this.tracing = SystemManager.GetTracing(this);
            this.ProtectionStates = new Dictionary<string, ProtectionState>();
        }

        #endregion

        #region Properties

        [Dependency]
        public IDeviceStrategyManager DeviceStrategyManager
        {
            // If no manager has been set yet, SystemManager.InjectServices is asked to populate
            // this instance before the field is returned; the result can still be null if
            // injection does not set it.
            get
            {
                if (this.deviceStrategyManager == null)
                {
                    SystemManager.InjectServices(this);
                }
                return this.deviceStrategyManager;
            }
            set => this.deviceStrategyManager = value;
        }

        #endregion

        #region Methods

        public bool HasPasswordFunctionality(IDevice device)
        {
            this.tracing.EnterService(device);
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            // A null strategy means the device offers no password support, so the answer is false
            // rather than an exception.
            var strategy = this.DeviceStrategyManager.GetStrategy<IPasswordStrategy>(device);
            if (strategy == null)
            {
                this.tracing.LeaveService(false);
                return false;
            }
            else
            {
                // The strategy alone decides support; nothing is cached here.
                var returnValue = strategy.HasPasswordFunctionality;
                this.tracing.LeaveService(device);
                return returnValue;
            }
        }

        public bool HasMasterPinFunctionality(IDevice device)
        {
            this.tracing.EnterService(device);
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            var strategy = this.DeviceStrategyManager.GetStrategy<IPasswordStrategy>(device);
            if (strategy == null)
            {
                this.tracing.LeaveService(false);
                return false;
            }
            else
            {
                var returnValue = strategy.HasMasterPinFunctionality;
                this.tracing.LeaveService(device);
                return returnValue;
            }
        }

        /// <summary>
        /// Answers from the cache only, so the result reflects the last notified state, not a live
        /// query of the device.
        /// </summary>
        public bool IsProtected(IDevice device)
        {
            this.tracing.EnterService(device);
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            bool isProtected;
            // Example: a device notified as Protected returns true, one notified with any other
            // state returns false, and one never notified also returns false.
            if (this.ProtectionStates.ContainsKey(device.Id))
            {
                if (this.ProtectionStates[device.Id] == ProtectionState.Protected)
                {
                    isProtected = true;
                }
                else
                {
                    isProtected = false;
                }
            }
            else
            {
                isProtected = false;
            }

            this.tracing.LeaveService(device);
            return isProtected;
        }

        public bool CheckPassword(IDevice device, string password)
        {
            this.tracing.EnterService(device);
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            var strategy = this.DeviceStrategyManager.GetStrategy<IPasswordStrategy>(device);
            if (strategy == null)
            {
                this.tracing.LeaveService(false);
                return false;
            }
            else
            {
                // The password is passed through as given, including null; any validation is left
                // to the strategy.
                var returnValue = strategy.CheckPassword(password);
                this.tracing.LeaveService(device);
                return returnValue;
            }
        }

        public IProtectionStateResult SetPassword(IDevice device, string password)
        {
            this.tracing.EnterService(device);
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            var strategy = this.DeviceStrategyManager.GetStrategy<IPasswordStrategy>(device);
            if (strategy == null)
            {
                this.tracing.LeaveService(false);
                // Reported as an Error result so callers can handle an unsupported device the same
                // way as a failed operation.
                return new ProtectionStateResult(ProtectionState.Error, "No password strategy available");
            }
            else
            {
                // The strategy's result is returned unchanged; this call does not update
                // ProtectionStates, which changes only when NotifyProtectionStateChanged is
                // called.
                var result = strategy.ActivateProtection(password);
                this.tracing.LeaveService(device);
                return result;
            }
        }

        public IProtectionStateResult RemovePassword(IDevice device, string password)
        {
            this.tracing.EnterService(device);
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            var strategy = this.DeviceStrategyManager.GetStrategy<IPasswordStrategy>(device);
            if (strategy == null)
            {
                this.tracing.LeaveService(false);
                return new ProtectionStateResult(ProtectionState.Error, "No password strategy available");
            }
            else
            {
                var result = strategy.DeactivateProtection(password);
                this.tracing.LeaveService(device);
                return result;
            }
        }
        

        public IProtectionStateResult RemovePasswordTemporary(IDevice device, string password)
        {
            this.tracing.EnterService(device);
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            var strategy = this.DeviceStrategyManager.GetStrategy<IPasswordStrategy>(device);
            if (strategy == null)
            {
                this.tracing.LeaveService(false);
                return new ProtectionStateResult(ProtectionState.Error, "No password strategy available");
            }
            else
            {
                // Same flow as RemovePassword, but the strategy's temporary deactivation is used
                // instead.
                var result = strategy.DeactivateProtectionTemporarily(password);
                this.tracing.LeaveService(device);
                return result;
            }
        }

        public IProtectionStateResult SetMasterPin(IDevice device)
        {
            this.tracing.EnterService(device);
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            var strategy = this.DeviceStrategyManager.GetStrategy<IPasswordStrategy>(device);
            if (strategy == null)
            {
                this.tracing.LeaveService(false);
                return new ProtectionStateResult(ProtectionState.Error, "No password strategy available");
            }
            else
            {
                // Unlike the password commands, no secret is supplied; the strategy handles the
                // whole master PIN operation.
                var result = strategy.SetMasterPin();
                this.tracing.LeaveService(device);
                return result;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised by NotifyProtectionStateChanged once the cache holds the new state.
        /// </summary>
        public event EventHandler<ProtectionStateEventArgs> ProtectionStateChanged;

        #endregion

        /// <summary>
        /// The device must not be null, since its Id is read directly without a check.
        /// </summary>
        public void NotifyProtectionStateChanged(IDevice device, ProtectionState newProtectionState)
        {
            this.tracing.EnterMethod(device);

            // Inserts or overwrites, so repeated notifications for one device keep only the latest
            // state; for example, Protected then Unprotected leaves Unprotected.
            if (this.ProtectionStates.ContainsKey(device.Id))
            {
                this.ProtectionStates[device.Id] = newProtectionState;
            }
            else
            {
                this.ProtectionStates.Add(device.Id, newProtectionState);
            }
            // Raised after the cache update, so handlers that call IsProtected already see the new
            // state; with no subscribers nothing is invoked.
            this.ProtectionStateChanged?.Invoke(this, new ProtectionStateEventArgs(device, newProtectionState));
            this.tracing.LeaveMethod();
        }
    }
}
