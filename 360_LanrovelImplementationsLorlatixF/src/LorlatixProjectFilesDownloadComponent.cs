using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationData.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.Model;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.Services;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.Strategies;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using Microsoft.Practices.Unity;
using System;

namespace Lanrovel.Implementations.LorlatixFilesTransfer
{
    /// <summary>
    /// Download Lanrovel project files to Lorlatix.
    /// </summary>
    [ComponentAttribute]
    public class LorlatixProjectFilesDownloadComponent : ILorlatixProjectFilesDownload
    {
        private readonly ITracing tracing;
        private IDeviceStrategyManager deviceStrategyManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="LorlatixProjectFilesDownloadComponent"/> class.
        /// </summary>
        public LorlatixProjectFilesDownloadComponent()
        {
            // Tracing is bound to this instance at construction and wraps every public service
            // call with enter and leave entries.
            this.tracing = SystemManager.GetTracing(this);
        }

        /// <summary>
        /// Gets or sets the <see cref="IDeviceStrategyManager"/> used in this component.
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

            set
            {
                this.deviceStrategyManager = value;
            }
        }

        /// <summary>
        /// Checks if a device has the possibility to download Lorlatix project files.
        /// </summary>
        /// <param name="device">The device to check.</param>
        /// <returns>A value indicating whether the device supports the switch actions or not.</returns>
        public bool HasLorlatixProjectFilesDownload(IDevice device)
        {
            this.tracing.EnterService(device);

            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            bool value = false;

            // A device without a download strategy reports no support instead of failing.
            ILorlatixFilesDownload strategy = this.DeviceStrategyManager.GetStrategy<ILorlatixFilesDownload>(device);
            if (strategy != null)
            {
                value = strategy.HasLorlatixProjectFilesDownload;
            }

            this.tracing.LeaveService(value);
            return value;
        }

        /// <summary>
        /// Gets the communication to the device to be used for transfer execution.
        /// </summary>
        /// <param name="device">The device the transfer is done with.</param>
        /// <returns>The type of communication the user need to setup before the transfer.</returns>
        public NonBusServerCommunication NonBusServerCommunicationType(IDevice device)
        {
            this.tracing.EnterService(device);

            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            // Automatic is the answer when the device has no download strategy.
            NonBusServerCommunication type = NonBusServerCommunication.Automatic;

            ILorlatixFilesDownload strategy = this.DeviceStrategyManager.GetStrategy<ILorlatixFilesDownload>(device);
            if (strategy != null)
            {
                type = strategy.TypeOfDownloadCommunication;
            }

            this.tracing.LeaveService(type);
            return type;
        }

        /// <summary>
        /// Gets the transfer for downloading Lorlatix ProjectFiles.
        /// </summary>
        /// <param name="device">The device the transfer is done with.</param>
        /// <returns>The new transfer.</returns>
        public ILorlatixProjectsFilesDownloadTransfer GetLorlatixProjectFilesDownloadTransfer(IDevice device)
        {
            this.tracing.EnterService(device);
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            // Each call returns a new transfer with no files, options off and state Idle; the
            // caller must set values before Execute.
            LorlatixProjectFilesDownloadTransfer transfer = new LorlatixProjectFilesDownloadTransfer(device);
            this.tracing.LeaveService(transfer);
            return transfer;
        }

        /// <summary>
        /// Sets some values before the executed.
        /// </summary>
        /// <param name="transfer">The transfer to set the values to.</param>
        /// <param name="inhibitController">A value indicating whether the device controller should be inhibited when activating online communication.</param>
        /// <param name="stopApplication">A value indicating whether the application should be stopped during the transfer.</param>
        /// <param name="startApplication">A value indicating whether the application should be started after the transfer.</param>
        /// <param name="enableController">A value indicating whether the device controller should be enabled after the transfer.</param>
        public void SetStartStopOptions(ILorlatixProjectsFilesDownloadTransfer transfer, bool inhibitController, bool stopApplication, bool startApplication, bool enableController)
        {
            this.tracing.EnterService(transfer, inhibitController, stopApplication, startApplication, enableController);
            if (transfer == null)
            {
                throw new ArgumentNullException(nameof(transfer));
            }

            // The cast throws InvalidCastException for any other implementation of the interface,
            // so only transfers created by this component are accepted.
            LorlatixProjectFilesDownloadTransfer downloadTransfer = (LorlatixProjectFilesDownloadTransfer)transfer;
            downloadTransfer.InhibitController = inhibitController;
            downloadTransfer.StopApplication = stopApplication;
            downloadTransfer.StartApplication = startApplication;
            downloadTransfer.EnableController = enableController;

            this.tracing.LeaveService();
        }

        /// <summary>
        /// Stores parameters to be used when executing the transfer.
        /// </summary>
        /// <param name="transfer">The transfer to set the values to.</param>
        /// <param name="applicationDataFile">The project files to transfer to the device.</param>
        /// <param name="parameter">Contains context specific data for the download.</param>
        public void SetValuesToDownload(ILorlatixProjectsFilesDownloadTransfer transfer, IApplicationDataFile applicationDataFile, ILorlatixProjectsFilesDownloadParameter parameter)
        {
            this.tracing.EnterService(transfer, applicationDataFile);
            if (transfer == null)
            {
                throw new ArgumentNullException(nameof(transfer));
            }

            LorlatixProjectFilesDownloadTransfer downloadTransfer = (LorlatixProjectFilesDownloadTransfer)transfer;
            // Throws InvalidOperationException once the transfer has started, so files must be set
            // before Execute.
            downloadTransfer.StoreValues(applicationDataFile, parameter);
            this.tracing.LeaveService();
        }

        /// <summary>
        /// Stores a flag indicating whether project files of Lorlatix should be saved in the device or not.
        /// </summary>
        /// <param name="transfer">The transfer to set the values to.</param>
        /// <param name="saveInDevice">The flag to save Lorlatix project files in the device.</param>
        public void SetSaveOption(ILorlatixProjectsFilesDownloadTransfer transfer, bool saveInDevice)
        {
            this.tracing.EnterService(transfer, saveInDevice);
            if (transfer == null)
            {
                throw new ArgumentNullException(nameof(transfer));
            }

            LorlatixProjectFilesDownloadTransfer downloadTransfer = (LorlatixProjectFilesDownloadTransfer)transfer;
            // Has effect only if set before Execute, which reads it after the download completes.
            downloadTransfer.SaveInDevice = saveInDevice;
            this.tracing.LeaveService();
        }

        /// <summary>
        /// Checks if a device has the possibility to download Device-Application to Easy Starter.
        /// </summary>
        /// <param name="device">The device to check.</param>
        /// <returns>A value indicating whether the device supports the Device-Application to Easy Starter or not.</returns>
        public bool SupportsDeviceApplicationDownloadInEasyStarter(IDevice device)
        {
            this.tracing.EnterService(device);

            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            bool value = false;

            ILorlatixFilesDownload strategy = this.DeviceStrategyManager.GetStrategy<ILorlatixFilesDownload>(device);
            if (strategy != null)
            {
                value = strategy.SupportsDeviceApplicationDownloadInEasyStarter;
            }

            this.tracing.LeaveService(value);
            return value;
        }

        /// <summary>
        /// Check if its possible to store the parameter set in the device.
        /// </summary>
        /// <param name="device">The device that should store the parameter set.</param>
        /// <returns>true if its possible to store the parameter set in the device, false if its not possible.</returns>
        /// <exception cref="ArgumentNullException">Thrown if the device is null.</exception>
        public bool SaveParameterSetAvailable(IDevice device)
        {
            this.tracing.EnterService(device);

            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            bool value = false;

            ILorlatixFilesDownload strategy = this.DeviceStrategyManager.GetStrategy<ILorlatixFilesDownload>(device);
            if (strategy != null)
            {
                value = strategy.SaveParameterSetAvailable(device);
            }

            this.tracing.LeaveService(value);
            return value;
        }

        /// <summary>
        /// Checks if a device has the possibility to enable the device controller after the transfer.
        /// </summary>
        /// <param name="device">The device to check.</param>
        /// <returns>A value indicating whether the device supports the switch actions or not.</returns>
        public bool OfferToEnableController(IDevice device)
        {
            this.tracing.EnterService(device);

            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            bool value = false;

            ILorlatixFilesDownload strategy = this.DeviceStrategyManager.GetStrategy<ILorlatixFilesDownload>(device);
            if (strategy != null)
            {
                value = strategy.OfferToEnableController(device);
            }

            this.tracing.LeaveService(value);
            return value;
        }
    }
}
