/*
 * Turns the outcome of a device upload into a saved device application archive.
 * CanUploadDeviceApplication decides whether a device qualifies, and
 * GetDeviceApplicationUploadTransfer picks either the extended or the standard transfer. After
 * that transfer has run, WriteDeviceApplicationFile picks a writer from the transfer's concrete
 * type. Both writers follow the same sequence: build a parameter set from index parameter values,
 * record the connection, create a loader configuration and save. The extended writer also overlays
 * values saved in the user data file model and adds uploaded blobs, IODD archives, per-port
 * IO-Link parameter files with a CRC info file, and PLC and safety files. The builder and manager
 * services come from the [Dependency] properties, which the constructor fills.
 */
namespace Lanrovel.AddIn.Devicei500.FunctionExtensions.DeviceApplicationUpload
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.ApplicationController.Contracts.Services;
    using Lanrovel.Engineering.Communication.Contracts.Model;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
    using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
    using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
    using Lanrovel.Engineering.DeviceI500.Strategies;
    using Lanrovel.Engineering.IoLink.Contracts.Model.ResultsAndErrors;
    using Lanrovel.Engineering.IoLink.Contracts.Services;
    using DorsaVo;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Engineering.Parameter.Contracts.Services;
    using Lanrovel.AddIn.DeviceI900.FunctionExtensions;
    using Lanrovel.Gui.DataTransfer;
    using Lanrovel.Model.Device;
    using Microsoft.Practices.Unity;

    public class DeviceApplicationUpload : IDeviceApplicationUpload, global::Engineering.ComponentModel.FunctionStrategies.IFunctionStrategy
    {
        /// <summary>
        /// Prefix of the per-port IO-Link parameter file names; port 2, for example, gives "Port2"
        /// followed by the parameter value set file extension.
        /// </summary>
        internal const string PortFilePrefix = "Port";

        public DeviceApplicationUpload()
        {
            // Fills the [Dependency] properties; the writer methods use them without null checks,
            // so they must be set before any file is written.
            SystemManager.InjectServices(this);
        }

        [Dependency]
        public IIndexParameterManager ParameterManager { get; set; }

        #region IDeviceApplicationUpload

        /// <summary>
        /// Devices that are neither i500 nor i500 Protec by I500EncodedTypeEquator are rejected.
        /// When Isi500Motec holds, the result and the explanation in specificInfo come from the
        /// extended upload support check. Every other qualifying device returns true with
        /// specificInfo still null.
        /// </summary>
        public bool CanUploadDeviceApplication(IDevice device, out string specificInfo)
        {
            specificInfo = null;
            if (!I500EncodedTypeEquator.Isi500(device) && !I500EncodedTypeEquator.Isi500Protec(device))
            {
                return false;
            }
            return I500EncodedTypeEquator.Isi500Motec(device) ? ExtendedUploadTransfer.ExtendedUploadIsSupported(device, out specificInfo) : true;
        }

        [Dependency]
        public IDeviceApplicationBuilder DeviceApplicationBuilder { get; set; }

        [Dependency]
        public IApplicationController ApplicationController { get; set; }

        [Dependency]
        public IConnectionManager ConnectionManager { get; set; }

        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager { get; set; }

        [Dependency]
        public IDescriptionManager DescriptionManager { get; set; }

        [Dependency]
        public IDeviceModuleManager DeviceModuleManager { get; set; }

        public object Context { get; set; }

        /// <summary>
        /// This checks extended support for every device, not only Isi500Motec ones, and
        /// WriteDeviceApplicationFile later relies on the concrete class returned here to choose
        /// how to write.
        /// </summary>
        public ITransfer GetDeviceApplicationUploadTransfer(IDevice device)
        {
            if (ExtendedUploadTransfer.ExtendedUploadIsSupported(device, out string _))
            {
                return new ExtendedUploadTransfer(device);
            }
            return new DeviceApplicationUploadTransfer(device);
        }

        /// <summary>
        /// There are no write options to ask for, so this reports success without showing a dialog.
        /// </summary>
        public bool SetWriteOptions(ITransfer transfer, IEnumerable<ITransfer> transfers, IWin32Window owner)
        {
            return true;
        }

        /// <summary>
        /// Dispatches on the concrete transfer class; a transfer of any other type writes and saves
        /// nothing.
        /// </summary>
        public void WriteDeviceApplicationFile(ITransfer transfer, FileInfo file)
        {
            if (transfer is DeviceApplicationUploadTransfer)
                WriteLdaFileForStandardUploadTransfer(transfer, file);

            if (transfer is ExtendedUploadTransfer extendedTransfer)
                WriteLdaFileForExtendedUploadTransfer(extendedTransfer, file);
        }
        #endregion

        /// <summary>
        /// Builds the archive from uploaded parameter values only. ParameterValues must be
        /// non-null, which means the transfer must have executed, because the helper enumerates it.
        /// The LXD fetched below is used both for the device identification and for the loader
        /// configuration.
        /// </summary>
        private void WriteLdaFileForStandardUploadTransfer(ITransfer transfer, FileInfo file)
        {
            var device = transfer.Device;
            var transferInstance = (DeviceApplicationUploadTransfer)transfer;

            var deviceApplication = DeviceApplicationBuilder.CreateDeviceApplication();

            //Set Parameters
            var parametersetBuilder = DeviceApplicationBuilder.ParametersetBuilder;
            var parameterset = parametersetBuilder.CreateParameterset(AddressType.Io);
            var lxd = LxdDescriptionManager.GetLxd(device);
            parametersetBuilder.AddDeviceIdentification(parameterset, lxd);
            var parameterValues = GetDeviceApplicationParameterValues(transferInstance.ParameterValues);
            // Only values of index parameters make it this far (see
            // GetDeviceApplicationParameterValues).
            parametersetBuilder.SetParameterValues(parameterset, parameterValues.Values);
            DeviceApplicationBuilder.AddParametersetFile(deviceApplication, parameterset);

            //Set Connection
            var connection = ConnectionManager.GetConnection(device);
            // Stores the ids of the device's connection and of its channel; GetConnection must
            // return a connection for this device.
            DeviceApplicationBuilder.SetConnection(deviceApplication, new ConnectionInformation(connection.Id, connection.Channel.Id));

            //Set Loader Configuration
            var loaderConfigurationBuilder = DeviceApplicationBuilder.LoaderConfigurationBuilder;
            var lanrovelSoftwareIdentification = lxd.Identity.LanrovelSoftwareIdentification;
            var loaderConfiguration = loaderConfigurationBuilder.Create(lanrovelSoftwareIdentification.EncodedType,
                lanrovelSoftwareIdentification.Version);
            // Both exclusion flags are passed as false before the configuration is added to the
            // archive.
            loaderConfigurationBuilder.ExcludeCommunicationParameter(loaderConfiguration, false);
            loaderConfigurationBuilder.ExcludeMotorParameter(loaderConfiguration, false);
            DeviceApplicationBuilder.AddLoaderConfigurationFile(deviceApplication, loaderConfiguration);

            //Save Device Application
            var modificationToolData = new ModificationToolData(ApplicationController.ApplicationName, ApplicationController.ApplicationVersion)
            {
                ToolInformation = ApplicationController.ApplicationDisplayName
            };
            // The archive is stamped with the running application's name, version and display
            // name.
            DeviceApplicationBuilder.Save(deviceApplication, file, modificationToolData);
        }

        /// <summary>
        /// Same sequence as the standard writer, with two extra steps: values saved in the uploaded
        /// user data replace or extend the uploaded parameter values, and the extended data files
        /// are added before the loader configuration file.
        /// </summary>
        private void WriteLdaFileForExtendedUploadTransfer(ExtendedUploadTransfer extendedTransfer, FileInfo file)
        {
            var device = extendedTransfer.Device;

            var deviceApplication = DeviceApplicationBuilder.CreateDeviceApplication();

            //Set Parameters
            var parametersetBuilder = DeviceApplicationBuilder.ParametersetBuilder;
            var parameterset = parametersetBuilder.CreateParameterset(AddressType.Io);
            var lxd = LxdDescriptionManager.GetLxd(device);
            parametersetBuilder.AddDeviceIdentification(parameterset, lxd);
            var parameterValues = GetDeviceApplicationParameterValues(extendedTransfer.ParameterValues);
            // Must run before SetParameterValues, which receives the dictionary's values; later
            // changes to the dictionary would not be in the parameter set.
            AddOrOverwriteWithSavedParameterValues(extendedTransfer, parameterValues);
            parametersetBuilder.SetParameterValues(parameterset, parameterValues.Values);
            DeviceApplicationBuilder.AddParametersetFile(deviceApplication, parameterset);

            //Set Connection
            var connection = ConnectionManager.GetConnection(device);
            DeviceApplicationBuilder.SetConnection(deviceApplication, new ConnectionInformation(connection.Id, connection.Channel.Id));

            //Set Loader Configuration
            var loaderConfigurationBuilder = DeviceApplicationBuilder.LoaderConfigurationBuilder;
            var lanrovelSoftwareIdentification = lxd.Identity.LanrovelSoftwareIdentification;
            var loaderConfiguration = loaderConfigurationBuilder.Create(lanrovelSoftwareIdentification.EncodedType,
                lanrovelSoftwareIdentification.Version);
            loaderConfigurationBuilder.ExcludeCommunicationParameter(loaderConfiguration, false);
            loaderConfigurationBuilder.ExcludeMotorParameter(loaderConfiguration, false);

            // Runs before AddLoaderConfigurationFile because it can add a safety file entry and
            // clear the loader password flag on loaderConfiguration, and those changes belong in
            // the added configuration.
            WriteExtendedUploadData(device, deviceApplication, extendedTransfer, loaderConfiguration);

            DeviceApplicationBuilder.AddLoaderConfigurationFile(deviceApplication, loaderConfiguration);

            //Save Device Application
            var modificationToolData = new ModificationToolData(ApplicationController.ApplicationName, ApplicationController.ApplicationVersion)
            {
                ToolInformation = ApplicationController.ApplicationDisplayName
            };
            DeviceApplicationBuilder.Save(deviceApplication, file, modificationToolData);
        }

        #region helper

        /// <summary>
        /// Converts values into archive entries keyed by their Id. Null entries, entries without a
        /// Parameter, and parameters that are not IIndexParameter are dropped. Dictionary.Add
        /// throws ArgumentException when two values produce the same Id, which aborts writing.
        /// </summary>
        private static IDictionary<string, ParameterValue> GetDeviceApplicationParameterValues(IEnumerable<IParameterValue> parameterValues)
        {
            var result = new Dictionary<string, ParameterValue>();
            foreach (var parameterValue in parameterValues)
            {
                if (parameterValue?.Parameter != null)
                {
                    if (parameterValue.Parameter is IIndexParameter indexParameter)
                    {
                        var dapValue = new ParameterValue(indexParameter.Index, indexParameter.SubIndex, parameterValue.Value, parameterValue.Parameter.ValueDataType);
                        result.Add(dapValue.Id, dapValue);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Unwraps an upload result. A null result, a null ResultObject or HasError yields null,
        /// and no file is added.
        /// </summary>
        private IFileInformation WriteFile(IDeviceApplication deviceApplication, IResult<byte[]> fileUploadResult,
            FileType fileType, string fileName)
        {
            if (fileUploadResult?.ResultObject == null || fileUploadResult.HasError)
            {
                return null;
            }
            return WriteFile(deviceApplication, fileUploadResult.ResultObject, fileType, fileName);
        }

        /// <summary>
        /// Callers read a null return as "nothing written": null or empty arrays are never added,
        /// and a non-null IFileInformation is needed to attach supplements or record a CRC.
        /// </summary>
        private IFileInformation WriteFile(IDeviceApplication deviceApplication, byte[] byteArray,
            FileType fileType, string fileName)
        {
            if (byteArray == null || byteArray.Length == 0)
            {
                return null;
            }
            return DeviceApplicationBuilder.AddFile(deviceApplication, byteArray, fileType, fileName);
        }

        /// <summary>
        /// Adds the optional extended data in a fixed order, skipping each block whose data is
        /// null. The IODD and parameter file blocks are also skipped without notice when their
        /// services cannot be resolved.
        /// </summary>
        private void WriteExtendedUploadData(IDevice device,
            IDeviceApplication deviceApplication, ExtendedUploadTransfer extendedTransfer,
            ILoaderConfiguration loaderConfiguration)
        {
            // UserData
            if (extendedTransfer.UserDataFile != null)
            {
                // The user data, default settings and IO-Link data blobs become Loader entries
                // under fixed names; an empty array adds nothing.
                WriteFile(deviceApplication, extendedTransfer.UserDataFile, FileType.Loader, "USER_DATA");
            }

            // UserDefaultSettings
            if (extendedTransfer.UserDefaultSettingsFile != null)
            {
                WriteFile(deviceApplication, extendedTransfer.UserDefaultSettingsFile, FileType.Loader, "USER_DEFAULT_SETTINGS");
            }

            // IoLink Data
            if (extendedTransfer.IoLinkDataFile != null)
            {
                WriteFile(deviceApplication, extendedTransfer.IoLinkDataFile, FileType.Loader, "IO_LINK_DATA");
            }

            // IoLink Descriptions
            if (extendedTransfer.AssignedIoLinkDeviceDescriptions != null && 0 < extendedTransfer.AssignedIoLinkDeviceDescriptions.Count)
            {
                var ioLinkDeviceDescriptionManager = SystemManager.GetService<IIoLinkDeviceDescriptionManager>();
                if (ioLinkDeviceDescriptionManager != null)
                {
                    // Keeps an IODD that is assigned to several ports from being archived more
                    // than once. An identifier is recorded only after a non-empty export, so a
                    // failed export is tried again for a later port with the same identifier.
                    var alreadyRespectedIoddIdentifiers = new List<Iodd.Abstractions.IoddIdentifier>();
                    foreach (var ioLinkPortNumber in extendedTransfer.AssignedIoLinkDeviceDescriptions.Keys)
                    {
                        var ioLinkDeviceDescription = extendedTransfer.AssignedIoLinkDeviceDescriptions[ioLinkPortNumber];
                        if (null != ioLinkDeviceDescription?.Identifier && !alreadyRespectedIoddIdentifiers.Contains(ioLinkDeviceDescription.Identifier))
                        {
                            var archiveFileData = ioLinkDeviceDescriptionManager.ExportToArchive(ioLinkDeviceDescription);
                            if (archiveFileData != null && 0 < archiveFileData.Length)
                            {
                                // For example, an identifier whose unique string is U gives the
                                // entry name "IODD_U.zip".
                                string archiveFileName = GetArchiveFileNameForSavingInLda(ioLinkDeviceDescription);
                                WriteFile(deviceApplication, archiveFileData, FileType.Custom, archiveFileName);
                                alreadyRespectedIoddIdentifiers.Add(ioLinkDeviceDescription.Identifier);
                            }
                        }
                    }
                }
            }

            // IoLink Parameter Files & info file containing crc per parameter file
            if (extendedTransfer.IoLinkParameterReadBlockResults != null)
            {
                var parameterFileManager = SystemManager.GetService<IIoLinkParameterFileManager>();
                var parameterFileService = SystemManager.GetService<IISeriesMotecDeviceApplicationDataService>();
                if (parameterFileManager != null && parameterFileService != null)
                {
                    // Keyed by port number and sorted, so the info file service enumerates the
                    // ports in ascending order whatever the key order of the source dictionary.
                    var crcPerparameterFile = new SortedDictionary<int, uint>();
                    foreach (var ioLinkPortNumber in extendedTransfer.IoLinkParameterReadBlockResults.Keys)
                    {
                        var ioLinkParameterReadBlockResult = extendedTransfer.IoLinkParameterReadBlockResults[ioLinkPortNumber];
                        if (ioLinkParameterReadBlockResult?.ReadResultList != null && 0 < ioLinkParameterReadBlockResult.ReadResultList.Count)
                        {
                            var ioLinkParameterValues = new List<Engineering.IoLink.Contracts.Model.IoLinkParameterValue>();
                            // Only reads that have no error and do have a value go into the port's
                            // parameter file; failed reads are left out.
                            foreach (var ioLinkParameterReadResult in ioLinkParameterReadBlockResult.ReadResultList)
                            {
                                if (ioLinkParameterReadResult.ParameterReadError == null
                                    && ioLinkParameterReadResult.ParameterValue != null)
                                {
                                    ioLinkParameterValues.Add(ioLinkParameterReadResult.ParameterValue);
                                }
                            }

                            // A parameter file needs the port's IODD, so a port with no assigned
                            // description gets neither a file nor a CRC entry.
                            if (extendedTransfer.AssignedIoLinkDeviceDescriptions != null
                                && extendedTransfer.AssignedIoLinkDeviceDescriptions.ContainsKey(ioLinkPortNumber)
                                && extendedTransfer.AssignedIoLinkDeviceDescriptions.TryGetValue(ioLinkPortNumber, out Iodd.Abstractions.IoLinkDeviceDescription ioLinkDeviceDescription)
                                && ioLinkDeviceDescription != null)
                            {
                                var parameterFileData = parameterFileManager.GetParameterFile(device,
                                        ioLinkPortNumber, ioLinkDeviceDescription, ioLinkParameterValues);

                                // For example, port 3 gives "Port3" plus
                                // IoLinkParameterValueSetFileExtension.
                                var parameterFileName = string.Format("{0}{1}{2}", PortFilePrefix, ioLinkPortNumber, Engineering.IoLink.Contracts.Model.IoLinkParameterFileData.IoLinkParameterValueSetFileExtension);
                                var isWritten = WriteFile(deviceApplication, parameterFileData, FileType.Custom, parameterFileName);
                                // A CRC is recorded only for ports whose full parameter file was
                                // actually added, that is, when the data was non-empty.
                                if (isWritten != null)
                                {
                                    // writable data also needs to be written to unit ...
                                    var writableIoLinkParameterValues = FilterWritable(ioLinkParameterValues);
                                    var writableParameterFileData = parameterFileManager.GetParameterFile(device,
                                            ioLinkPortNumber, ioLinkDeviceDescription, writableIoLinkParameterValues);
                                    var crc = parameterFileService.CalculateCrc(writableParameterFileData);
                                    crcPerparameterFile.Add(ioLinkPortNumber, crc);
                                }
                            }
                        }
                    }

                    // The info file is written only when at least one port's parameter file was
                    // added.
                    if (0 < crcPerparameterFile.Count)
                    {
                        using (var stream = new MemoryStream())
                        {
                            // Any exception from writing or adding the info file is caught and
                            // ignored, so the archive is then saved without IoLink.info.
                            try
                            {
                                parameterFileService.WriteIoLinkInfoFile(stream, crcPerparameterFile);
                                DeviceApplicationBuilder.AddFile(deviceApplication, stream.ToArray(), FileType.Custom, "IoLink.info");
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }

            if (extendedTransfer.PlcBootApp != null)
            {
                WriteFile(deviceApplication, extendedTransfer.PlcBootApp, FileType.Loader, "PLC_BOOT_APP");
            }

            if (extendedTransfer.PlcParamConfig != null)
            {
                WriteFile(deviceApplication, extendedTransfer.PlcParamConfig, FileType.Loader, "PLC_PARAM_CONFIG");
            }
            if (extendedTransfer.ParSafetyI7psf != null)
            {
                // The safety parameter blob becomes a System entry; both supplements are attached
                // only when it was added.
                var fileInformation = WriteFile(deviceApplication, extendedTransfer.ParSafetyI7psf, FileType.System, "SafetyParameters.bin");
                if (fileInformation != null)
                {
                    // add version taken from parameter set
                    var version = ApplicationSafetyData.GetParameterSetVersion(extendedTransfer.ParameterValues);
                    if (version != null)
                    {
                        DeviceApplicationBuilder.SetSupplement(fileInformation, "ParametersetVersion",
                            version.ToString());
                    }

                    // add crc taken from parameter set
                    var crcValue = ApplicationSafetyData.GetParameterSetCrc(extendedTransfer.ParameterValues);
                    // The CRC is written as eight uppercase hex digits in the invariant culture;
                    // for example, 0x1A2B becomes "00001A2B".
                    DeviceApplicationBuilder.SetSupplement(fileInformation, "SafetyParameterCrc",
                        "" + crcValue.ToString("X8", CultureSettings.InvariantSettings));
                }
            }

            if (extendedTransfer.SafePwdPwd != null)
            {
                var fileInformation = WriteFile(deviceApplication, extendedTransfer.SafePwdPwd, FileType.System, "SafePWD.pwd");
                if (fileInformation != null)
                {
                    // The password file is registered as a safety file in the loader configuration
                    // only when it was actually added.
                    DeviceApplicationBuilder.LoaderConfigurationBuilder.AddSafetyFile(loaderConfiguration, "SafePWD.pwd");
                }
                // Loader password use is disabled whenever password data is present, even an empty
                // array that added no file.
                DeviceApplicationBuilder.LoaderConfigurationBuilder.SetUseLoaderPassword(loaderConfiguration, false);
            }
        }
        /// <summary>
        /// Falls back to "IODD.zip" when there is no identifier; the caller in this class only
        /// calls it with a non-null identifier.
        /// </summary>
        private static string GetArchiveFileNameForSavingInLda(Iodd.Abstractions.IoLinkDeviceDescription ioLinkDeviceDescription)
        {
            if (ioLinkDeviceDescription?.Identifier != null)
            {
                // IODD_<IoddIdentifier.UniqueString>.zip
                return "IODD_" + ioLinkDeviceDescription.Identifier.GetUniqueString() + ".zip";
            }
            else
            {
                return "IODD.zip";
            }
        }
        /// <summary>
        /// Keeps only values whose parameter has Read_and_Write access rights; null entries and
        /// entries without a parameter are dropped.
        /// </summary>
        private static IList<Engineering.IoLink.Contracts.Model.IoLinkParameterValue> FilterWritable(IList<Engineering.IoLink.Contracts.Model.IoLinkParameterValue> parameterValues)
        {
            return parameterValues.Where(parameterValue => parameterValue?.Parameter != null && parameterValue.Parameter.AccessRights == Iodd.Abstractions.VariableDescription.AccessRights.Read_and_Write).ToList();
        }
        #endregion helper

        #region extended upload data re-using

        /// <summary>
        /// For each entry in the uploaded user data file model, this looks up the index parameter,
        /// reads its raw bytes, converts them to a value object and creates a parameter value. Any
        /// step that yields null skips only that entry. When there are no entries, no dictionary,
        /// or a service is missing, the dictionary is left unchanged.
        /// </summary>
        private static void AddOrOverwriteWithSavedParameterValues(ExtendedUploadTransfer extendedUploadTransfer,
            IDictionary<string, ParameterValue> deviceApplicationParameterValues)
        {
            if (extendedUploadTransfer?.UserDataFileModel?.ParamDataEntries == null
                || extendedUploadTransfer.UserDataFileModel.ParamDataEntries.Count == 0
                || deviceApplicationParameterValues == null)
            {
                return;
            }

            var uploadDataService = SystemManager.GetService<IISeriesMotecDeviceApplicationDataService>();
            if (uploadDataService == null)
            {
                return;
            }

            var parameterManager = SystemManager.GetService<IIndexParameterManager>();
            if (parameterManager == null)
            {
                return;
            }

            foreach (Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism.ParameterSetFile.IParamDataEntry paramDataEntry in extendedUploadTransfer.UserDataFileModel.ParamDataEntries)
            {
                if (paramDataEntry == null)
                {
                    continue;
                }

                // The entry's Index and SubIndex are cast to int both for the lookup and for
                // reading the bytes below.
                var parameter = parameterManager.GetIndexParameter(extendedUploadTransfer.Device, (int)paramDataEntry.Index, (int)paramDataEntry.SubIndex);
                if (parameter == null)
                {
                    continue;
                }

                var data = extendedUploadTransfer.UserDataFileModel.GetParameterDataBytes((int)paramDataEntry.Index, (int)paramDataEntry.SubIndex);
                if (null == data)
                {
                    continue;
                }

                var formattedValue = uploadDataService.GetValueObject(parameter, data);
                if (null == formattedValue)
                {
                    continue;
                }

                // The service-built value is used instead of the raw bytes, so the value and its
                // data type come from the parameter definition.
                var newValue = parameterManager.CreateParameterValue(parameter, null, formattedValue);
                if (null == newValue?.Value)
                {
                    continue;
                }

                // Built the same way as in GetDeviceApplicationParameterValues. The indexer
                // assignment replaces an entry with the same Id and adds one otherwise, so a saved
                // value wins over the uploaded one.
                var dapValue = new ParameterValue(parameter.Index, parameter.SubIndex, newValue.Value, newValue.Parameter.ValueDataType);

                deviceApplicationParameterValues[dapValue.Id] = dapValue;
            }
        }

        #endregion extended upload data re-using
    }
}
