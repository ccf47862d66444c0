/*
 * Answers, for one device, whether its IParameterSetUpload strategy supports uploading, and hands
 * out a new ParameterSetUploadTransfer for each request. The component runs no upload itself. Each
 * transfer looks up the strategy again when it executes, so a transfer can be created even for a
 * device without upload support and only fails at Execute.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Model;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using System;

namespace Lanrovel.Implementations.ParameterSetTransfer
{
    /// <summary>
    /// Provides access to the parameter set upload of a device through its IParameterSetUpload strategy.
    /// </summary>
    [Component]
    public class ParameterSetUploadComponent : Engineering.ParameterSetTransfer.Contracts.Services.IParameterSetUpload
    {
        private readonly ITracing tracing;

        /// <summary>
        /// Set by the container through the Dependency setter. When it is still null on first read,
        /// the getter calls SystemManager.InjectServices and returns whatever the field then holds.
        /// </summary>
        private IDeviceStrategyManager deviceStrategyManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterSetUploadComponent"/> class.
        /// </summary>
        public ParameterSetUploadComponent()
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
        public bool HasParameterSetUpload(IDevice device)
        {
            // The device is traced before the null check, so a null argument throws without a
            // matching LeaveService call.
            tracing.EnterService(device);
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }
            bool result = false;
            // A device without a registered upload strategy gives null here, and the answer stays
            // false.
            IParameterSetUpload strategy = DeviceStrategyManager.GetStrategy<IParameterSetUpload>(device);
            if (strategy != null)
            {
                result = strategy.HasParameterSetUpload;
            }
            tracing.LeaveService(result);
            return result;
        }

        /// <inheritdoc/>
        public IParameterSetUploadTransfer GetParameterSetUploadTransfer(IDevice device)
        {
            tracing.EnterService(device);
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }
            // No strategy check is made here; each call returns a new, independent transfer in the
            // Initialized state.
            IParameterSetUploadTransfer transfer = new ParameterSetUploadTransfer(device);
            tracing.LeaveService(transfer);
            return transfer;
        }
    }
}
