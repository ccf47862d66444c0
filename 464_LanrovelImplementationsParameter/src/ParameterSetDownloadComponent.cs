/*
 * Serves the plain parameter set download, without safety data, in the same way as the complete
 * download component. Capability queries go to the device's IParameterSetDownload strategy, and
 * transfers are ParameterSetDownloadTransfer objects that this component creates, sets options on
 * and fills with values. Besides the controller and application flags, the options here also cover
 * loading the default setting before the download and saving the user setting after it. Values
 * must be stored before the transfer runs: Execute fails when there are no values, and StoreValues
 * refuses once a strategy was obtained.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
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
    /// </summary>
    [Component]
    public class ParameterSetDownloadComponent : Engineering.ParameterSetTransfer.Contracts.Services.IParameterSetDownload
    {
        private readonly ITracing tracing;

        private IDeviceStrategyManager deviceStrategyManager;

        private IParameterManager parameterManager;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterSetDownloadComponent"/> class.
        /// </summary>
        public ParameterSetDownloadComponent()
        {
            tracing = SystemManager.GetTracing(this);
        }

        /// <summary>
        /// Lazily filled: a null field triggers SystemManager.InjectServices on this object, and
        /// the getter then returns whatever the injection set.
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
            // Returns false when the device has no IParameterSetDownload strategy. A null device
            // throws after entry has been traced.
            tracing.EnterService(device);
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }
            bool result = false;
            IParameterSetDownload strategy = (IParameterSetDownload)DeviceStrategyManager.GetStrategy<IParameterSetDownload>(device);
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
            // The default of 1 covers devices without a strategy.
            int numberOfParameterSets = 1;
            IParameterSetDownload strategy = (IParameterSetDownload)DeviceStrategyManager.GetStrategy<IParameterSetDownload>(device);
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
            // Each call returns a fresh transfer. Its IsSequential is fixed at construction from
            // the name of the device connection's channel.
            IParameterSetDownloadTransfer transfer = new ParameterSetDownloadTransfer(device);
            tracing.LeaveService(transfer);
            return transfer;
        }

        /// <inheritdoc/>
        public void SetStartStopOptions(IParameterSetDownloadTransfer transfer, bool inhibitController, bool stopApplication, bool startApplication, bool enableController, bool loadLanrovelDefaultSetting, bool saveUserSetting)
        {
            // The trace records only the first four flags; the default-setting and save flags are
            // not traced.
            tracing.EnterService(transfer, inhibitController, stopApplication, startApplication, enableController);

            if (transfer == null)
            {
                throw new ArgumentNullException("transfer");
            }

            // The cast fails for transfers not made by this component. With
            // LoadLanrovelDefaultSetting set, Execute skips the download when the device cannot
            // load the default setting or the load returns false. StartApplication and
            // EnableController take effect only when the download is reached.
            ParameterSetDownloadTransfer completeTransfer = (ParameterSetDownloadTransfer)transfer;
            completeTransfer.InhibitController = inhibitController;
            completeTransfer.StopApplication = stopApplication;
            completeTransfer.StartApplication = startApplication;
            completeTransfer.EnableController = enableController;
            completeTransfer.LoadLanrovelDefaultSetting = loadLanrovelDefaultSetting;
            completeTransfer.SaveUserSetting = saveUserSetting;
            tracing.LeaveService();
        }

        /// <inheritdoc/>
        public void SetValuesToDownload(IParameterSetDownloadTransfer transfer, int parameterSet, Dictionary<int, IEnumerable<IParameterValue>> values)
        {
            tracing.EnterService(transfer, values);
            if (transfer == null)
            {
                throw new ArgumentNullException("transfer");
            }
            // values is checked here because StoreValues iterates it. A dictionary whose sequences
            // are all empty, for example one key mapped to an empty sequence, passes this check.
            // Execute then counts zero values and fails with the NoParameterValues error.
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }

            // store values in transfer
            ((ParameterSetDownloadTransfer)transfer).StoreValues(parameterSet, values);

            tracing.LeaveService();
        }
    }
}
