/*
 * Offers a device application upload for one device family: a type check decides whether a device
 * qualifies, a transfer object reads the device's parameter set, and the write step turns that
 * transfer into a saved device application file. The write step combines the uploaded index and
 * subindex values with the identification from the device description, the device's connection and
 * channel, a loader configuration keyed by the described software type and version, and the host
 * application's name and version. The transfer must have run and filled its parameter values
 * before the write step is called, because the file is built from them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lanrovel.AddIn.Devicei500;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationController.Contracts.Model;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using Lanrovel.Engineering.FunctionExtensionLibrary;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.DataTransfer;
using Microsoft.Practices.Unity;

namespace Lanrovel.AddIn.Devicei400.FunctionExtensions.DeviceApplicationUpload
{
    public class DeviceApplicationUpload : IDeviceApplicationUpload, global::Engineering.ComponentModel.FunctionStrategies.IFunctionStrategy
    {
        public DeviceApplicationUpload()
        {
            // Called in the constructor because the methods below read the [Dependency] properties
            // without null checks.
            SystemManager.InjectServices(this);
        }


        [Dependency]
        public IIndexParameterManager ParameterManager { get; set; }

        [Dependency]
        public IDeviceApplicationBuilder DeviceApplicationBuilder { get; set; }

        [Dependency]
        public IApplicationController ApplicationController { get; set; }

        [Dependency]
        public IConnectionManager ConnectionManager { get; set; }

        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager { get; set; }

        /// <inheritdoc />
        [Dependency]
        public IDescriptionManager DescriptionManager { get; set; }

        /// <inheritdoc />
        [Dependency]
        public IDeviceModuleManager DeviceModuleManager { get; set; }


        public object Context { get; set; }

        public bool CanUploadDeviceApplication(Model.Device.IDevice device, out string specificInfo)
        {
            specificInfo = null;

            // Only the device type decides eligibility, and no extra information is produced, so
            // specificInfo is always null.
            return I400EncodedTypeEquator.Isi400(device);
        }

        public Engineering.DataTransferManager.Contracts.Model.ITransfer GetDeviceApplicationUploadTransfer(Model.Device.IDevice device)
        {
            // The returned transfer carries the device; its Execute has to run before
            // WriteDeviceApplicationFile can read the uploaded values from it.
            return new DeviceApplicationUploadTransfer(device);
        }

        public bool SetWriteOptions(Engineering.DataTransferManager.Contracts.Model.ITransfer transfer, IEnumerable<Engineering.DataTransferManager.Contracts.Model.ITransfer> transfers, System.Windows.Forms.IWin32Window owner)
        {
            // Always returns true and shows nothing, so every transfer goes on to the write step
            // with default options.
            return true;
        }

        public void WriteDeviceApplicationFile(Engineering.DataTransferManager.Contracts.Model.ITransfer transfer, System.IO.FileInfo file)
        {
            var device = transfer.Device;
            // The cast throws InvalidCastException for any transfer not created by
            // GetDeviceApplicationUploadTransfer.
            var transfer2 = (DeviceApplicationUploadTransfer)transfer;

            var deviceApplicationBuilder = this.DeviceApplicationBuilder;
            var deviceApplication = deviceApplicationBuilder.CreateDeviceApplication();

            // application parameters
            var parametersetBuilder = deviceApplicationBuilder.ParametersetBuilder;
            // The parameter set is addressed at device level and receives both the identification
            // from the device description and the uploaded values before it is added to the
            // application.
            var parameterset = parametersetBuilder.CreateParameterset(AddressType.Device);

            var lxdDevice = LxdDescriptionManager.GetLxd(device);
            parametersetBuilder.AddDeviceIdentification(parameterset, lxdDevice);
            // ParameterValues is null until the transfer's Execute has run the upload, and Select
            // throws ArgumentNullException on a null source, so writing before an upload fails
            // here.
            parametersetBuilder.SetParameterValues(parameterset, GetApplicationBuilderParameterValues(transfer2.ParameterValues));
            deviceApplicationBuilder.AddParametersetFile(deviceApplication, parameterset);
            // set connection
            var connection = ConnectionManager.GetConnection(device);
            // The connection manager's connection for this device supplies both ids, so the saved
            // file records the connection and its channel.
            deviceApplicationBuilder.SetConnection(deviceApplication, new ConnectionInformation(connection.Id, connection.Channel.Id));

            // set comm param exclude options
            var loaderConfigurationBuilder = deviceApplicationBuilder.LoaderConfigurationBuilder;
            LXDLanrovelSoftwareIdentification identity = lxdDevice.Identity.LanrovelSoftwareIdentification;
            // The loader configuration is keyed by the encoded type and version of the software
            // identity, taken from the same description used for the parameter set identification.
            var loaderConfiguration1 = loaderConfigurationBuilder.Create(identity.EncodedType, identity.Version);
            loaderConfigurationBuilder.ExcludeCommunicationParameter(loaderConfiguration1, false);
            loaderConfigurationBuilder.ExcludeMotorParameter(loaderConfiguration1, false);
            deviceApplicationBuilder.AddLoaderConfigurationFile(deviceApplication, loaderConfiguration1);

            // Records the host application's name, version and display name as the tool that
            // produced the file.
            var modificationToolData = new ModificationToolData(ApplicationController.ApplicationName, ApplicationController.ApplicationVersion)
            {
                ToolInformation = ApplicationController.ApplicationDisplayName
            };

            // Saving comes last so the file holds the complete application with parameter set,
            // connection and loader configuration.
            deviceApplicationBuilder.Save(deviceApplication, file, modificationToolData);
        }

        private static IEnumerable<Engineering.DeviceApplication.Contracts.Model.ParameterValue> GetApplicationBuilderParameterValues(IEnumerable<Engineering.Parameter.Contracts.Model.IParameterValue> parameterValues)
        {
            // The projection is lazy, so the casts and type lookups run when the builder
            // enumerates the values, not when this method returns.
            return parameterValues.Select(p =>
            {
                var index =  (IIndexParameter)p.Parameter;
                // Each value keeps its runtime type; for example index 0x2000, subindex 1 with an
                // Int32 value of 5 becomes ParameterValue(0x2000, 1, 5, typeof(int)). A parameter
                // that is not an IIndexParameter throws InvalidCastException at the cast, and a
                // null Value throws NullReferenceException at GetType.
                return new Engineering.DeviceApplication.Contracts.Model.ParameterValue(index.Index, index.SubIndex, p.Value, p.Value.GetType());
            });
        }
    }
}
