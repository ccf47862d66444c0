/*
 * Answers STO state queries for a device either from a per-device cache held in DeviceDataElement
 * or from the ISTOState strategy that the device strategy manager hands out for it. In this class
 * the cache is filled only by NotifySTOStateChanged, one axis at a time. Until a state is stored
 * for a device, GetSTOState with useCache falls through to the strategy. The strategy manager
 * comes from the Dependency property, which injects services on first read when nothing was set.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using ISTOStateStrategy = Lanrovel.Engineering.Device.Contracts.Strategies.ISTOState;

namespace Lanrovel.Implementations.Device.Components
{
    /// <summary>
    /// Offers the safe torque off state of the axes of a device: read through the device's STO state
    /// strategy, or the last state the observation strategies reported.
    /// </summary>
    [Component]
    internal class STOStateComponent : ISTOState
    {
        private readonly ITracing tracing;

        private IDeviceStrategyManager deviceStrategyManager;

        public STOStateComponent()
        {
            this.tracing = SystemManager.GetTracing(this);
        }

        [Dependency]
        public IDeviceStrategyManager DeviceStrategyManager
        {
            get
            {
                // When no manager was set, SystemManager.InjectServices runs on first read, so
                // HasSTOState and GetSTOState never need a separate injection step.
                if (this.deviceStrategyManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.deviceStrategyManager;
            }

            set { this.deviceStrategyManager = value; }
        }

        public event EventHandler<STOStateEventArgs> STOStateChanged;

        public bool HasSTOState(IDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            // A missing strategy and one that reports no STO support both give false, so a true
            // result means GetSTOState will go on to call ReadSTOState.
            var strategy = this.DeviceStrategyManager.GetStrategy<ISTOStateStrategy>(device);
            return strategy != null && strategy.HasSTOState;
        }

        /// <summary>
        /// With <paramref name="useCache"/> the reported states are returned when there are any;
        /// failures return an error result, never null.
        /// </summary>
        public ISTOStateResult GetSTOState(IDevice device, bool useCache)
        {
            this.tracing.EnterService(device, useCache);

            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            ISTOStateResult result;
            if (useCache)
            {
                var cached = DeviceDataElement.GetInstance(device).LastKnownSTOStates;
                if (cached != null)
                {
                    // Copies the cached dictionary so the returned result does not change when
                    // later notifications update LastKnownSTOStates; no message is passed, unlike
                    // the failure results below.
                    result = new STOStateResult(new Dictionary<AxisSpecifier, STOState>(cached), null);
                    this.tracing.LeaveService(result);
                    return result;
                }
            }

            // Each failure case yields an empty dictionary plus a resource message rather than
            // null; for example, a device with no strategy gets zero axes and
            // Resources.NoSTOStateStrategy.
            var strategy = this.DeviceStrategyManager.GetStrategy<ISTOStateStrategy>(device);
            if (strategy == null)
            {
                this.tracing.Warn("STOState strategy not available!");
                result = new STOStateResult(new Dictionary<AxisSpecifier, STOState>(), Resources.NoSTOStateStrategy);
            }
            else if (strategy.HasSTOState == false)
            {
                this.tracing.Warn("STOState not supported!");
                result = new STOStateResult(new Dictionary<AxisSpecifier, STOState>(), Resources.STOStateNotSupported);
            }
            else
            {
                result = strategy.ReadSTOState();
                if (result == null)
                {
                    this.tracing.Error("Error in STOState strategy!");
                    result = new STOStateResult(new Dictionary<AxisSpecifier, STOState>(), Resources.ErrorInSTOStateStrategy);
                }
            }

            this.tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Records the state of the axis as its last known state before raising the event.
        /// </summary>
        public void NotifySTOStateChanged(IDevice device, AxisSTOState newSTOState)
        {
            this.tracing.EnterMethod(device);

            var dataElement = DeviceDataElement.GetInstance(device);
            // The first notification for a device creates the cache; later ones overwrite the
            // entry keyed by AxisSpecifier, so two notifications for the same axis leave one entry
            // holding the newer state.
            if (dataElement.LastKnownSTOStates == null)
            {
                dataElement.LastKnownSTOStates = new Dictionary<AxisSpecifier, STOState>();
            }

            dataElement.LastKnownSTOStates[newSTOState.AxisSpecifier] = newSTOState.State;

            // With no subscriber the event is skipped, but the cache above has still been updated.
            this.STOStateChanged?.Invoke(this, new STOStateEventArgs(device, newSTOState));

            this.tracing.LeaveMethod();
        }
    }
}
