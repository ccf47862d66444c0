/*
 * Checks whether a device's ISaveParameterSet strategy can save its parameter set, and creates one
 * SaveParameterSetTransfer per request, passing itself in. The transfer runs the strategy and then
 * calls back OnSaveParameterSetFinished, which turns the outcome into the SaveParameterSetFinished
 * event. So every save started through one component reports on that component's event.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Model;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Services;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using System;

namespace Lanrovel.Implementations.ParameterSetTransfer
{
    /// <summary>
    /// Provides saving the parameter set in the device through its ISaveParameterSet strategy and
    /// tells subscribers when a save has finished.
    /// </summary>
    [Component]
    public class SaveParameterSetComponent : ISaveParameterSet
    {
        private readonly ITracing tracing;

        /// <summary>
        /// Filled by the container through the Dependency setter or, when still null on first read,
        /// by SystemManager.InjectServices.
        /// </summary>
        private IDeviceStrategyManager deviceStrategyManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="SaveParameterSetComponent"/> class.
        /// </summary>
        public SaveParameterSetComponent()
        {
            tracing = SystemManager.GetTracing(this);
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

        /// <inheritdoc/>
        public event EventHandler<SaveParameterSetFinishedEventArgs> SaveParameterSetFinished;

        /// <inheritdoc/>
        public bool IsDataToBeSavedInOEMUser { get; set; }

        /// <inheritdoc/>
        public bool CanSaveParameterSet(IDevice device)
        {
            tracing.EnterService(device);
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }
            // The full name selects the strategy interface, not the service interface of the same
            // name that this class implements.
            var strategy = DeviceStrategyManager.GetStrategy<Engineering.ParameterSetTransfer.Contracts.Strategies.ISaveParameterSet>(device);
            // A device without a strategy gives null and so false, without throwing.
            bool result = strategy != null && strategy.CanSaveParameterSet;
            tracing.LeaveService(result);
            return result;
        }

        /// <inheritdoc/>
        public ISaveParameterSetTransfer GetSaveParameterSetTransfer(IDevice device)
        {
            tracing.EnterService(device);
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }
            // The transfer keeps this component so it can raise the finished event after its
            // strategy has run.
            ISaveParameterSetTransfer transfer = new SaveParameterSetTransfer(device, this);
            tracing.LeaveService(transfer);
            return transfer;
        }

        /// <inheritdoc/>
        public void OnSaveParameterSetFinished(IDevice device, bool success)
        {
            // Without subscribers nothing is raised; success carries whatever result the caller
            // passes in.
            SaveParameterSetFinished?.Invoke(this, new SaveParameterSetFinishedEventArgs(device, success));
        }
    }
}
