/*
 * Answers drive fault questions for a device through the drive fault strategy of its family, and
 * keeps a per-axis store of reported states. GetStrategy binds the strategy to the device on each
 * call. NotifyDriveFaultStateChanged writes into the device's DeviceDataElement, and
 * GetDriveFaultState with useCache reads that store before asking the strategy.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.Device.Components
{
    /// <summary>
    /// Offers the drive fault state of the axes of a device: read through the drive fault function
    /// strategy of its device family, or the last state the observation strategies reported.
    /// </summary>
    [Component]
    internal class DriveFaultComponent : IDriveFaultState
    {
        private readonly ITracing tracing;

        public DriveFaultComponent()
        {
            this.tracing = SystemManager.GetTracing(this);
        }

        public event EventHandler<DriveFaultEventArgs> DriveFaultStateChanged;

        public bool HasDriveFaultState(IDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            var strategy = GetStrategy(device);
            // False both when no strategy exists and when the strategy reports no support.
            return strategy != null && strategy.HasDriveFaultState;
        }

        /// <summary>
        /// With <paramref name="useCache"/> the reported states are returned when there are any;
        /// failures return an error result, never null.
        /// </summary>
        public IDriveFaultResult GetDriveFaultState(IDevice device, bool useCache)
        {
            this.tracing.EnterService(device, useCache);

            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            IDriveFaultResult result;
            if (useCache)
            {
                var cached = DeviceDataElement.GetInstance(device).LastKnownDriveFaultState;
                if (cached != null)
                {
                    // A copy is handed out, so a caller that changes the result does not change
                    // the stored states. Any non-null store skips the strategy entirely.
                    result = new DriveFaultStateResult(new Dictionary<AxisSpecifier, DriveFaultState>(cached), null);
                    this.tracing.LeaveService(result);
                    return result;
                }
            }

            // Reached when useCache is false or no state has been stored yet, so the strategy is
            // read.
            var strategy = GetStrategy(device);
            if (strategy == null)
            {
                this.tracing.Warn("DriveFault strategy not available!");
                // Each failure yields a result with an empty axis map and a message from
                // Resources, so callers never receive null.
                result = new DriveFaultStateResult(new Dictionary<AxisSpecifier, DriveFaultState>(), Resources.NoDriveFaultStateStrategy);
            }
            else if (strategy.HasDriveFaultState == false)
            {
                this.tracing.Warn("DriveFaultState not supported!");
                result = new DriveFaultStateResult(new Dictionary<AxisSpecifier, DriveFaultState>(), Resources.DriveFaultStateNotSupported);
            }
            else
            {
                result = strategy.ReadDriveFaultState();
                if (result == null)
                {
                    this.tracing.Error("Error in DriveFault strategy!");
                    result = new DriveFaultStateResult(new Dictionary<AxisSpecifier, DriveFaultState>(), Resources.ErrorInDriveFaultStrategy);
                }
            }

            this.tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Records the state of the axis as its last known state before raising the event.
        /// </summary>
        public void NotifyDriveFaultStateChanged(IDevice device, AxisDriveFaultState newDriveFaultState)
        {
            this.tracing.EnterMethod(device);

            var dataElement = DeviceDataElement.GetInstance(device);
            if (dataElement.LastKnownDriveFaultState == null)
            {
                // The store is created on the first report. Until an axis has reported, it stays
                // null and GetDriveFaultState falls through to the strategy.
                dataElement.LastKnownDriveFaultState = new Dictionary<AxisSpecifier, DriveFaultState>();
            }

            // Keyed by axis: a new report for the same axis replaces its state, and other axes
            // keep theirs. For example, reports for X, then Y, then X again leave two entries,
            // with X holding its latest state.
            dataElement.LastKnownDriveFaultState[newDriveFaultState.AxisSpecifier] = newDriveFaultState.State;

            // Raised after the store is updated, so a handler calling GetDriveFaultState with
            // useCache sees the new state.
            this.DriveFaultStateChanged?.Invoke(this, new DriveFaultEventArgs(device, newDriveFaultState));

            this.tracing.LeaveMethod();
        }

        private static IDriveFaultStrategy GetStrategy(IDevice device)
        {
            var strategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IDriveFaultStrategy>(device);
            if (strategy != null)
            {
                // The strategy is tied to the device before any of its members is read, so
                // HasDriveFaultState and ReadDriveFaultState refer to this device.
                strategy.Device = device;
            }

            return strategy;
        }
    }
}
