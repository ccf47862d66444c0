/*
 * Serves the complete parameter set download, which can also carry safety data. Capability queries
 * go to the device's ICompleteParameterSetDownload strategy. Transfers are
 * CompleteParameterSetDownloadTransfer objects that this component creates, sets options on and
 * fills with values, casting each transfer back to that type. The caller then runs the transfer
 * itself. When the device has no strategy, the queries return neutral answers instead of failing.
 * The strategy manager is filled in by service injection the first time it is read, if it was not
 * set before.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Model;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;

namespace Lanrovel.Implementations.ParameterSetTransfer
{
    /// <summary>
    /// Provides access to the parameter set download if supported by the communication e.g. AIF.
    /// In addition to the parameter values, safety data can be downloaded.
    /// </summary>
    [Component]
    public class CompleteParameterSetDownloadComponent : Engineering.ParameterSetTransfer.Contracts.Services.ICompleteParameterSetDownload
    {
        /// <summary>
        /// Created once in the constructor; every service method brackets its work with
        /// EnterService and LeaveService on it.
        /// </summary>
        private readonly ITracing tracing;

        private IDeviceStrategyManager deviceStrategyManager;

        private IParameterManager parameterManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="CompleteParameterSetDownloadComponent"/> class.
        /// </summary>
        public CompleteParameterSetDownloadComponent()
        {
            tracing = SystemManager.GetTracing(this);
        }

        /// <summary>
        /// Read by each strategy lookup. While the field is still null, the getter asks
        /// SystemManager to inject this object's dependencies and then returns whatever the
        /// injection set. This lets a component built outside the container still get its services
        /// on first use.
        /// </summary>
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

        [Dependency]
        public IParameterManager ParameterManager
        {
            get
            {
                if (this.parameterManager == null)
                {
                    SystemManager.InjectServices(this);
                }
                return this.parameterManager;
            }
            set { this.parameterManager = value; }
        }

        /// <inheritdoc/>
        public bool HasParameterSetDownload(IDevice device)
        {
            // Entry is traced before the null check, so a null device is still logged, but the
            // throw skips the matching LeaveService.
            tracing.EnterService(device);
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }
            bool result = false;
            // If no strategy is registered for this device, the answer stays false.
            ICompleteParameterSetDownload strategy = (ICompleteParameterSetDownload)DeviceStrategyManager.GetStrategy<ICompleteParameterSetDownload>(device);
            if (strategy != null)
            {
                result = strategy.HasParameterSetDownload;
            }
            tracing.LeaveService(result);
            return result;
        }

        /// <inheritdoc/>
        public int NumberOfParameterSets(IDevice device)
        {
            tracing.EnterService(device);
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }
            // Defaults to one set, so a device without a strategy still reports a single parameter
            // set.
            int numberOfParameterSets = 1;
            ICompleteParameterSetDownload strategy = (ICompleteParameterSetDownload)DeviceStrategyManager.GetStrategy<ICompleteParameterSetDownload>(device);
            if (strategy != null)
            {
                numberOfParameterSets = strategy.NumberOfParameterSets;
            }
            tracing.LeaveService(numberOfParameterSets);
            return numberOfParameterSets;
        }

        /// <inheritdoc/>
        public IParameterSetDownloadTransfer GetParameterSetDownloadTransfer(IDevice device)
        {
            tracing.EnterService(device);
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }
            // Each call builds a new transfer in Initialized state. The transfer looks up its
            // strategy only when executed, so nothing is checked against the device here.
            IParameterSetDownloadTransfer transfer = new CompleteParameterSetDownloadTransfer(device);
            tracing.LeaveService(transfer);
            return transfer;
        }

        /// <inheritdoc/>
        public void SetStartStopOptions(IParameterSetDownloadTransfer transfer, bool inhibitController, bool stopApplication, bool startApplication, bool enableController)
        {
            tracing.EnterService(transfer, inhibitController, stopApplication, startApplication, enableController);

            if (transfer == null)
            {
                throw new ArgumentNullException("transfer");
            }
            
            // The cast needs a transfer made by GetParameterSetDownloadTransfer; any other
            // implementation throws InvalidCastException. LoadLanrovelDefaultSetting and
            // SaveUserSetting are not set here and keep their default false. Execute inhibits and
            // stops before the download and starts and enables after it, whatever the download
            // result.
            CompleteParameterSetDownloadTransfer completeTransfer = (CompleteParameterSetDownloadTransfer)transfer;
            completeTransfer.InhibitController = inhibitController;
            completeTransfer.StopApplication = stopApplication;
            completeTransfer.StartApplication = startApplication;
            completeTransfer.EnableController = enableController;
            tracing.LeaveService();
        }

        /// <inheritdoc/>
        public void SetValuesToDownload(IParameterSetDownloadTransfer transfer, int parameterSet, Dictionary<int, IEnumerable<IParameterValue>> values, IDictionary<AbstractFile, string> safetyData)
        {
            tracing.EnterService(transfer, values);
            if (transfer == null)
            {
                throw new ArgumentNullException("transfer");
            }
            // Only transfer and values are checked; safetyData is passed on as given. StoreValues
            // throws InvalidOperationException once the transfer's Execute has obtained a
            // strategy, so values must be stored before the transfer runs. StoreValues wraps each
            // entry in a read-only collection under the same key.
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }
            

            // store values in transfer
            ((CompleteParameterSetDownloadTransfer)transfer).StoreValues(parameterSet, values, safetyData);

            tracing.LeaveService();
        }

        /// <inheritdoc />
        public bool LoadSafetyData(IDevice device, IDictionary<AbstractFile, string> safetyData)
        {
            tracing.EnterService(device);
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            bool result = false;
            ICompleteParameterSetDownload strategy = (ICompleteParameterSetDownload)DeviceStrategyManager.GetStrategy<ICompleteParameterSetDownload>(device);
            if (strategy != null)
            {
                // Safety data goes straight to the device strategy, with no transfer object. False
                // means either there is no strategy or the strategy itself returned false.
                result = strategy.LoadSafetyData(safetyData);
            }
            tracing.LeaveService(result);
            return result;
        }
    }
}
