/*
 * Handles device applications (LDA) for one device family. It recognises IO-Link masters by
 * encoded type, reads terminal function selections from the LDA's binary object values to find the
 * terminals that use IO-Link, and assigns IO-Link device descriptions to those terminals. On save
 * it writes a USER_DATA parameter set file, sets the loader exclusions and safety password file,
 * and then rebuilds the IO-Link files: IODD zip archives and per-port parameter value files. On
 * device insertion it reads the per-port files back into the IO-Link master. Services are resolved
 * lazily through SystemManager and cached in static fields shared by all instances.
 */
namespace Lanrovel.Implementations.DeviceApplication.DeviceStrategies
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Iodd.Abstractions;

    using Lanrovel.Engineering;
    using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
    using Lanrovel.Engineering.Configuration.Contracts.Services;
    using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
    using Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism.ParameterSetFile;
    using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using Lanrovel.Engineering.IoLink.Contracts.Model;
    using Lanrovel.Engineering.IoLink.Contracts.Services;
    using DorsaVo;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Engineering.Parameter.Contracts.Services;
    using Lanrovel.Engineering.PackageManagement.Contracts.Model;
    using Lanrovel.Engineering.ProjectManager.Contracts.Services;
    using Lanrovel.Engineering.SafetyEditor.Contracts.Services;
    using Lanrovel.Model.Device;
    using Lanrovel.Model.ProjectManager;

    using ElviLia.Model;

    using ParameterValue = Lanrovel.Engineering.DeviceApplication.Contracts.Model.ParameterValue;

    internal class LdaDeviceStrategyi500 : LdaDeviceStrategyBase
    {
        /// <summary>
        /// Prefix of the per-port parameter value file names. SaveIoLinkData writes names as
        /// Port{terminal}{extension}, and EvaluateIoLinkParameterValueFileAfterInsertingDevice
        /// parses them back, so both sides must agree on this prefix.
        /// </summary>
        internal const string PortFilePrefix = "Port";

        /// <summary>
        /// An encoded type matching either pattern counts as an IO-Link master with four terminals.
        /// Each dot accepts any single character, so only the fixed characters are compared.
        /// </summary>
        internal static readonly Regex Ism550ApplicationIoEncodedTypeRegex = new Regex("^IOFW67..6");
        internal static readonly Regex Ism650ApplicationIoEncodedTypeRegex = new Regex("^IOFW68..6");
        /// <summary>
        /// Recognises per-port file names such as Port3 followed by the parameter value set
        /// extension. The digits between the prefix and the extension are the 1-based terminal
        /// number.
        /// </summary>
        internal static readonly Regex PortIolParValSetRegex = new Regex(
            $"{PortFilePrefix}(\\d)+{IoLinkParameterFileData.IoLinkParameterValueSetFileExtension}");

        /// <summary>
        /// Name of the LXD parameter group whose objects and ranges are left out of USER_DATA when
        /// communication parameters are excluded.
        /// </summary>
        private const string CommunicationParameterGroup = "PCCommunicationParameters";

        /// <summary>
        /// Service caches filled lazily by the matching static properties at the end of the class.
        /// Being static, they are shared by all instances.
        /// </summary>
        private static IDeviceApplicationBuilder deviceApplicationBuilder;

        private static IProjectManager projectManager;

        private static IConfiguration configuration;

        private static IIoLinkDeviceDescriptionManager ioLinkDeviceDescriptionManager;

        private static IParameterManager parameterManager;

        private static IOfflineDeviceFacade offlineDeviceFacade;

        private static IDeviceApplicationData deviceApplicationData;

        private static ISafetyManager safetyManager;

        private static IISeriesMotecDeviceApplicationDataService iSeriesMotecDeviceApplicationDataService;

        private static ITerminalFunctionIdentification terminalFunctionIdentification;

        private static IIoLinkParameterFileManager ioLinkParameterFileManager;

        /// <summary>
        /// Called to get information whether the specified device application applies to an IO-Link master.
        /// </summary>
        /// <param name="deviceApplicationPreview">The preview of a device application.</param>
        /// <returns>True if the specified device application applies to an IO-Link master.</returns>
        public override bool IsIoLinkMaster(IDeviceApplicationPreview deviceApplicationPreview)
        {
            // A match with either encoded type pattern returns true; every other encoded type
            // returns false.
            if (Ism550ApplicationIoEncodedTypeRegex.IsMatch(deviceApplicationPreview.EncodedType))
            {
                return true;
            }

            if (Ism650ApplicationIoEncodedTypeRegex.IsMatch(deviceApplicationPreview.EncodedType))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Identifies the terminals in a device application preview for which IO-Link is configured as the terminal function.
        /// </summary>
        /// <param name="deviceApplicationPreview">Device application preview</param>
        /// <returns>A list of port numbers (1-based) of terminals using IO-Link.</returns>
        public override IList<int> IdentifyTerminalsWithActivatedIoLink(DeviceApplicationPreview deviceApplicationPreview)
        {
            // Object index that holds the terminal functions. Terminal i is stored at subindex 10
            // + i - 1, so terminals 1 to 4 use subindexes 10 to 13.
            const int iobaseObjectIndex = 0x2650; // 9776 decimal
            const int terminalFunctionSubIndex = 10;

            // Null is returned, not an empty list, when there are no object values, no device
            // description, or an unknown encoded type. An empty list means the data was read and
            // no terminal uses IO-Link.
            var objectValueCollection = deviceApplicationPreview?.ldaXml?.ParameterValues?.ObjectValues;
            if (objectValueCollection is null || objectValueCollection.Count == 0)
            {
                return null;
            }

            if (deviceApplicationPreview.DeviceDescription is null)
            {
                return null;
            }

            var countOfTerminals = GetTerminalCount(deviceApplicationPreview.DeviceDescription);
            if (countOfTerminals == 0)
            {
                return null;
            }

            var terminalsUsingIoLink = new List<int>();
            try
            {
                // Example: terminal 3 reads subindex 12. A value of 18 there marks it as IO-Link,
                // while the same 18 on terminal 1 does not.
                for (var i = 1; i <= countOfTerminals; i++)
                {
                    var terminalFunctionValue = GetLdaParameterValue(objectValueCollection, iobaseObjectIndex, terminalFunctionSubIndex + i - 1);
                    // Terminals whose subindex is absent from the LDA are skipped.
                    if (terminalFunctionValue is null)
                    {
                        continue;
                    }
                    
                    // Convert.ToByte throws for values above 255 or for non-numeric values. The
                    // catch below then ends the loop but keeps the terminals already found.
                    var functionSelection = Convert.ToByte(terminalFunctionValue);
                    if (FunctionSelectionUsesIoLink(functionSelection, i))
                    {
                        terminalsUsingIoLink.Add(i);
                    }
                }
            }
            catch
            {
                // Intentionally ignore problems while inspecting the value of index 0x2650
            }

            // The list holds 1-based terminal numbers in ascending order.
            return terminalsUsingIoLink;
        }

        /// <summary>
        /// Assigns IOLINK device descriptions to the specified device. More than one device description can be assigned if more than one terminal uses IOLINK.
        /// </summary>
        /// <param name="device">IOLINK master device</param>
        /// <param name="deviceApplicationPreview">Device application preview</param>
        public override void AssignIoLinkDeviceDescriptions(IDevice device, DeviceApplicationPreview deviceApplicationPreview)
        {
            // Each guard returns without assigning anything when the device, description, terminal
            // list or object values are missing.
            if (device is null)
            {
                return;
            }

            if (deviceApplicationPreview?.DeviceDescription is null)
            {
                return;
            }

            if (deviceApplicationPreview.TerminalsWithActivatedIoLink is null ||
                deviceApplicationPreview.TerminalsWithActivatedIoLink.Count == 0)
            {
                return;
            }

            var objectValueCollection = deviceApplicationPreview.ldaXml?.ParameterValues?.ObjectValues;
            if (objectValueCollection is null || objectValueCollection.Count == 0)
            {
                return;
            }

            // Get all IODD ZIP archives in the LDA file
            var ioddZipArchives = IsmDeviceApplicationDataService?.ExtractIoddZipArchives(deviceApplicationPreview);

            // For each terminal using IO-Link identify the device description
            foreach (var terminalNumber in deviceApplicationPreview.TerminalsWithActivatedIoLink)
            {
                // The archive dictionary may be null when the data service is unavailable; it is
                // passed into identification as it is.
                var ioLinkDeviceDescription = IdentifyIoLinkDevice(device, terminalNumber, ioddZipArchives);
                if (ioLinkDeviceDescription is null)
                {
                    continue;
                }

                // Terminals whose IODD cannot be identified are skipped. Each of the others gets
                // its description assigned under its terminal number.
                IoLinkDeviceDescriptionManager?.AssignIodd(device, terminalNumber, ioLinkDeviceDescription);
            }
        }

        /// <summary>
        /// Method that determines whether the device application file may be updated when a device parameter set is saved.
        /// </summary>
        /// <param name="device">The device for whose parameter set should be saved.</param>
        /// <returns>TRUE to update the device application file - FALSE, otherwise.</returns>
        public override bool CanUpdateDeviceApplicationFile(IDevice device)
        {
            // Always false for this strategy, whatever the device.
            return false;
        }

        public override void SavingDeviceApplication(IDevice device, IDeviceApplication deviceApplication)
        {
            // The base implementation runs first. The steps below then add USER_DATA, loader
            // exclusions, the password file and the IO-Link files to the same device application.
            base.SavingDeviceApplication(device, deviceApplication);

            // Save parameter values of actual parameter download state in a user parameter file
            var excludedParameterGroups = (ParameterGroups)0;
            // When all parameters are to be saved, the exclusion set stays at value 0. Every
            // HasFlag check below is then false and nothing is excluded.
            if (!OfflineDeviceFacade.GetSaveAllParameter(device))
            {
                excludedParameterGroups = OfflineDeviceFacade.GetExcludedParameterGroups(device);
            }

            // USER_DATA is written with the same exclusions that are then passed to the loader
            // configuration.
            SaveFileUserData(deviceApplication, device, excludedParameterGroups);

            // Evaluate for which parameter groups parameters should be excluded in the LDA
            var excludeCommunicationParameters = excludedParameterGroups.HasFlag(ParameterGroups.CommunicationParameters);
            var excludeMotorParameters = excludedParameterGroups.HasFlag(ParameterGroups.MotorParameters);
            var excludeSafetyParameters = excludedParameterGroups.HasFlag(ParameterGroups.SafeParameters);

            // Each call receives an explicit true or false for its parameter group.
            DeviceApplicationBuilder.LoaderConfigurationBuilder.ExcludeCommunicationParameter(deviceApplication.LoaderConfiguration, excludeCommunicationParameters);
            DeviceApplicationBuilder.LoaderConfigurationBuilder.ExcludeMotorParameter(deviceApplication.LoaderConfiguration, excludeMotorParameters);
            DeviceApplicationBuilder.LoaderConfigurationBuilder.ExcludeSafetyParameter(deviceApplication.LoaderConfiguration, excludeSafetyParameters);

            // The password file name is registered only when the safety manager returns a download
            // password for the device.
            if (SafetyManager.GetDownloadPassword(device) != null)
            {
                DeviceApplicationBuilder.LoaderConfigurationBuilder.AddSafetyFile(deviceApplication.LoaderConfiguration, "SafePWD.pwd");
            }

            // Enable h.Loader to properly configure actions on Setup/Swap
            DeviceApplicationBuilder.LoaderConfigurationBuilder.SetUseLoaderPassword(deviceApplication.LoaderConfiguration, false);

            // IO-Link files are rebuilt last, after the loader configuration is complete.
            SaveIoLinkData(device, deviceApplication);
        }

        public override void DeviceInserted(IDevice device, IDeviceApplication deviceApplication)
        {
            // Unlike SavingDeviceApplication, no base implementation is called here; only the
            // IO-Link files are evaluated.
            EvaluateIoLinkFilesAfterInsertingDevice(device, deviceApplication);
        }

        // Identifies the IO-Link device using its capability data and returns the corresponding Device Description
        //
        // Returns null if IO-Link is not active or the device description cannot be identified.
        private static IoLinkDeviceDescription IdentifyIoLinkDevice(IDevice device, int terminalNumber, IDictionary<IoddIdentifier, FileInfo> ioddZipArchivesFromLda)
        {
            // We will use the IODD ZIP archives included in the settings file of the device application as one
            // source for the IODD identification. Therefore we need to turn off the identification by VID and DID
            // because I-Series devices will include always all archives of device families supporting the exact
            // device. This implies a identification by VID/DID will find always many IODDs and this is not suitable
            // for the LDA.
            var options = new TerminalFunctionIdentificationOptions(
                false,
                false,
                false,
                false,
                true,
                ioddZipArchivesFromLda);

            // A description is returned only when identification yields one and the terminal
            // actually uses IO-Link. A missing service or result gives null.
            var terminalFunction = TerminalFunctionIdentification?.IdentifyTerminalFunction(device, terminalNumber, options);
            if (terminalFunction?.IoLinkDeviceDescription != null && terminalFunction.UsesIoLink)
            {
                return terminalFunction.IoLinkDeviceDescription;
            }

            return null;
        }

        // Saves all IODD zip archives corresponding to the configured IO-Link terminals
        // - the IODD files are saved in the device application to make them available for other devices
        // - if the corresponding parameter value files are found in the SDI assignment they are added to the device application as they need to be imported to the device
        //   objects.
        private static void SaveIoLinkData(IDevice device, IDeviceApplication deviceApplication)
        {
            // The null-conditional chain turns a missing strategy manager, function strategy or
            // capabilities into null.
            var deviceCapabilities = SystemManager.FunctionStrategyManager?.GetFunctionStrategy<IIoLinkFunctionStrategy>(device)?.GetDeviceCapabilities(device);
            if (deviceCapabilities is null)
            {
                // IO-Link is (probably) inactive
                return;
            }

            // Filled on the first port whose IODD was not identified, so the LDA's zip archives
            // are copied and read at most once per save. tempDirectory receives the folder the
            // archives were copied into.
            IList<IoLinkDeviceDescription> ioddsFromIndexedSdi = null;
            DirectoryInfo tempDirectory = null;
            // Data is gathered per port first because GetIoddsFromLda reads the zip archives that
            // the delete step below removes. The files are written again only after that delete.
            var ioLinkParameterFileDataByPort = new SortedList<int, byte[]>();
            var ioLinkDeviceDescriptionByPort = new SortedList<int, IoLinkDeviceDescription>();
            for (var terminalNumber = 1; terminalNumber <= deviceCapabilities.CountOfTerminals; terminalNumber++)
            {
                // No zip archives are passed here, unlike in IdentifyIoLinkDevice. When this
                // identification yields no description, the LDA's archives are searched by VID/DID
                // below.
                var terminalFunction = TerminalFunctionIdentification
                    .IdentifyTerminalFunction(
                    device,
                    terminalNumber,
                    new TerminalFunctionIdentificationOptions(false, false, false, false, true));

                if (terminalFunction is null || !terminalFunction.UsesIoLink)
                {
                    continue;
                }

                var ioLinkDeviceDescription = terminalFunction.IoLinkDeviceDescription;
                if (ioLinkDeviceDescription is null)
                {
                    // Try finding the IODD by its VID/DID in one of all ZIP archives
                    if (ioddsFromIndexedSdi == null)
                    {
                        ioddsFromIndexedSdi = GetIoddsFromLda(deviceApplication, out tempDirectory);
                    }

                    foreach (var ioddFromIndexedSdi in ioddsFromIndexedSdi)
                    {
                        if (ioddFromIndexedSdi?.Identifier is null)
                        {
                            continue;
                        }

                        // The first archive whose vendor ID and device ID both match the terminal
                        // is chosen; the revision is not compared here.
                        if (ioddFromIndexedSdi.Identifier.VendorId == terminalFunction.VendorId &&
                            ioddFromIndexedSdi.Identifier.DeviceId == terminalFunction.DeviceId)
                        {
                            ioLinkDeviceDescription = ioddFromIndexedSdi;
                            break;
                        }
                    }
                }

                // Ports without an identified IODD get neither a parameter value file nor an
                // archive.
                if (ioLinkDeviceDescription?.Identifier is null)
                {
                    continue;
                }

                // Parameter value data is kept only when the associated data element returns
                // non-empty bytes for this terminal.
                var ioLinkDataElement = IsmDeviceApplicationDataService.CheckAssociatedIoLinkDataElement(device, terminalFunction);
                if (ioLinkDataElement != null)
                {
                    var ioLinkParameterFileData = ioLinkDataElement.GetIoLinkParameterFileData(terminalNumber);
                    if (ioLinkParameterFileData != null && ioLinkParameterFileData.Length > 0)
                    {
                        ioLinkParameterFileDataByPort.Add(terminalNumber, ioLinkParameterFileData);
                    }
                }

                // Each terminal number is visited once, so SortedList.Add never meets a duplicate
                // key.
                ioLinkDeviceDescriptionByPort.Add(terminalNumber, ioLinkDeviceDescription);
            }

            // Delete all IODD zip archives which has been included in the LDA to support i-Series
            DeviceApplicationBuilder?.DeleteFiles(deviceApplication, FileType.IoLinkFile, new List<string>()
            {
                ".zip",
                IoLinkParameterFileData.IoLinkParameterValueSetFileExtension,
            });

            // Now save all files again using backup file names to make them available during a swap/setup
            var winnerIodds = new List<IoddIdentifier>();
            // Ports are written in ascending order, so when several ports share an IODD, the
            // lowest port's export is the one saved.
            for (var terminalNumber = 1; terminalNumber <= deviceCapabilities.CountOfTerminals; terminalNumber++)
            {
                if (ioLinkParameterFileDataByPort.TryGetValue(terminalNumber, out var ioLinkParameterFileData))
                {
                    if (ioLinkParameterFileData != null && ioLinkParameterFileData.Length > 0)
                    {
                        // Example: terminal 2 produces Port2 followed by the parameter value set
                        // extension, which PortIolParValSetRegex matches when the device is
                        // inserted.
                        DeviceApplicationBuilder?.AddFile(deviceApplication, ioLinkParameterFileData, FileType.IoLinkFile, $"{PortFilePrefix}{terminalNumber}{IoLinkParameterFileData.IoLinkParameterValueSetFileExtension}");
                    }
                }

                if (ioLinkDeviceDescriptionByPort.TryGetValue(terminalNumber, out var ioLinkDeviceDescription))
                {
                    if (ioLinkDeviceDescription?.Identifier is null || winnerIodds.Contains(ioLinkDeviceDescription.Identifier))
                    {
                        // No IODD or no zip archive or IODD has already been saved
                        continue;
                    }

                    // Example: if ports 1 and 3 share an identifier, port 1 exports the archive
                    // and port 3 is skipped by the check above. A null or empty export is not
                    // recorded in winnerIodds, so a later port with the same IODD tries again.
                    var ioLinkDeviceDescriptionData = IoLinkDeviceDescriptionManager?.ExportToArchive(ioLinkDeviceDescription);
                    if (ioLinkDeviceDescriptionData != null && ioLinkDeviceDescriptionData.Length > 0)
                    {
                        DeviceApplicationBuilder?.AddFile(deviceApplication, ioLinkDeviceDescriptionData, FileType.IoLinkFile, GetArchiveFileNameForSavingInLda(ioLinkDeviceDescription));
                        winnerIodds.Add(ioLinkDeviceDescription.Identifier);
                    }
                }
            }

            // The folder exists only if GetIoddsFromLda found a valid archive name. It is removed
            // recursively together with the copies.
            if (tempDirectory != null)
            {
                tempDirectory.Delete(true);
            }
        }

        // Gets all IODDs from the LDA
        // Older versions of an IO-Link master wrote all ZIP archives in the device object of indexed SDI files into the LDA. 
        // Hence, the ZIP archives included in an LDA might also correspond to sensor/actuator devices attached to other ports than the configure IO-Link port(s).
        // Therefore all ZIP archives are evaluated to search for the device description of the configured IO-Link device.
        private static IList<IoLinkDeviceDescription> GetIoddsFromLda(IDeviceApplication deviceApplication, out DirectoryInfo tempDirectory)
        {
            // Stays null until the first valid archive name is found, so no folder is created for
            // an LDA without IODD archives.
            tempDirectory = null;

            var result = new List<IoLinkDeviceDescription>();
            try
            {
                var fileInformationCollection = DeviceApplicationBuilder?.GetFiles(deviceApplication, FileType.IoLinkFile);
                if (fileInformationCollection is null)
                {
                    return result;
                }

                foreach (var fileInformation in fileInformationCollection)
                {
                    // Only names the data service accepts as IODD zip archives are copied; other
                    // IO-Link files, such as parameter value files, are ignored.
                    if (fileInformation is null || string.IsNullOrEmpty(fileInformation.FileName) || !ISeriesMotecDeviceApplicationDataService.IsValidFileNameOfIoddZipArchive(fileInformation.FileName))
                    {
                        continue;
                    }

                    if (tempDirectory is null)
                    {
                        // One GUID-named subfolder per call keeps the copies of different calls
                        // apart.
                        tempDirectory = SystemManager.TemporaryDirectory.CreateSubdirectory(Guid.NewGuid().ToString());
                    }

                    Stream sourceStream = null;
                    Stream targetStream = null;
                    string targetPath = null;
                    try
                    {
                        // Copy zip archive to temp directory
                        targetPath = Path.Combine(tempDirectory.FullName, fileInformation.FileName);
                        // The archive is copied to disk because ReadFromZipArchive takes a
                        // FileInfo rather than a stream.
                        targetStream = File.Create(targetPath);
                        sourceStream = DeviceApplicationBuilder.OpenFile(deviceApplication, fileInformation);

                        sourceStream.CopyTo(targetStream);
                        targetStream.Flush();
                    }
                    catch
                    {
                        // Intentionally ignore errors while opening a single file - try to work with the files that can be accessed
                    }
                    finally
                    {
                        // Both streams are closed before the copy is read, so the file is not held
                        // open while it is read.
                        targetStream?.Close();
                        sourceStream?.Close();
                    }

                    if (targetPath != null && File.Exists(targetPath))
                    {
                        // Descriptions without an identifier are dropped, because the VID/DID
                        // search in SaveIoLinkData needs one.
                        var ioLinkDeviceDescription = IoLinkDeviceDescriptionManager.ReadFromZipArchive(new FileInfo(targetPath));
                        if (ioLinkDeviceDescription?.Identifier != null)
                        {
                            result.Add(ioLinkDeviceDescription);
                        }
                    }
                }
            }
            catch
            {
                // Intentionally swallow errors and return all device descriptions that could be read
            }

            return result;
        }

        // If a device application with .ParameterSet files of IO-Link masters has been imported, a device is inserted with a different winner IODD than the one, for which the
        // .ParameterSet file is written.
        private static void EvaluateIoLinkFilesAfterInsertingDevice(IDevice device, IDeviceApplication deviceApplication)
        {
            try
            {
                // Every IO-Link file is handed on. Names that are not per-port parameter value
                // files are rejected in the per-file method.
                var fileInformationCollection = DeviceApplicationBuilder?.GetFiles(deviceApplication, FileType.IoLinkFile);
                if (fileInformationCollection is null)
                {
                    return;
                }

                // Without an IO-Link data element on the device there is nowhere to store the
                // data, so nothing is imported.
                var ioLinkDataElement = ProjectManager?.GetDataElement<IoLinkDataElement>(device);
                if (ioLinkDataElement is null)
                {
                    return;
                }

                foreach (var fileInformation in fileInformationCollection)
                {
                    // An exception escaping one file ends the loop, and the remaining files are
                    // not evaluated.
                    EvaluateIoLinkParameterValueFileAfterInsertingDevice(device, deviceApplication, fileInformation, ioLinkDataElement);
                }
            }
            catch
            {
                // Silently swallow problems while importing to the IO-Link master device objects
            }
        }

        private static void EvaluateIoLinkParameterValueFileAfterInsertingDevice(IDevice device, IDeviceApplication deviceApplication, IFileInformation fileInformation, IoLinkDataElement ioLinkDataElement)
        {
            if (device is null || deviceApplication is null || fileInformation is null || ioLinkDataElement is null)
            {
                return;
            }

            if (string.IsNullOrEmpty(fileInformation.FileName) || !PortIolParValSetRegex.IsMatch(fileInformation.FileName))
            {
                return;
            }

            // Example: for a name Port12 followed by a dot, the first dot is at index 6. The
            // Substring below then reads 6 - 4 = 2 characters from index 4 and parses 12.
            var indexCloseCurlyBracket = fileInformation.FileName.IndexOf(".", StringComparison.InvariantCulture);
            // A dot at or before the end of the prefix leaves no room for digits, so the file is
            // ignored.
            if (PortFilePrefix.Length >= indexCloseCurlyBracket)
            {
                return;
            }

            if (!int.TryParse(fileInformation.FileName.Substring(PortFilePrefix.Length, indexCloseCurlyBracket - PortFilePrefix.Length), out var terminalNumber))
            {
                return;
            }

            Stream sourceStream = null;
            MemoryStream targetStream = null;

            try
            {
                // Parse file as IO-Link parameter value file
                sourceStream = DeviceApplicationBuilder.OpenFile(deviceApplication, fileInformation);

                targetStream = new MemoryStream();
                // The whole file is buffered in memory so it can be read twice: once for
                // identification data and, if an IODD matches, once in full.
                sourceStream.CopyTo(targetStream);

                var ioLinkParameterData = IoLinkParameterFileManager?.ReadParameterFileIdentificationData(targetStream);
                if (ioLinkParameterData is null)
                {
                    return;
                }

                var ioLinkDeviceDescriptionFileExists = false;
                // The IODD assigned to this terminal decides the path. With one, the file is
                // checked and written through the parameter file manager; without one, the raw
                // bytes are stored on the data element.
                var ioLinkDeviceDescription = IoLinkDeviceDescriptionManager?.GetAssignedIodd(device, terminalNumber);
                if (ioLinkDeviceDescription?.Identifier != null)
                {
                    ioLinkDeviceDescriptionFileExists = true;

                    // An IODD has been identified...
                    if (ioLinkParameterData.VendorId != ioLinkDeviceDescription.Identifier.VendorId ||
                        ioLinkParameterData.DeviceId != ioLinkDeviceDescription.Identifier.DeviceId ||
                        ioLinkParameterData.ProfileRevision != ioLinkDeviceDescription.Identifier.Revision)
                    {
                        // The IODD does not match the parameter value file - skip the parameter import
                        return;
                    }

                    // The full read uses the matching IODD to interpret the parameter values, and
                    // its result replaces the identification-only data.
                    ioLinkParameterData = IoLinkParameterFileManager?.ReadParameterFile(targetStream, ioLinkDeviceDescription);
                    if (ioLinkParameterData is null)
                    {
                        return;
                    }
                }

                if (ioLinkDeviceDescriptionFileExists)
                {
                    IoLinkParameterFileManager.WriteParameterFile(device, terminalNumber, ioLinkDeviceDescription, ioLinkParameterData.ParameterValues.ToList());
                }
                else
                {
                    // The file bytes are stored for this terminal exactly as they were read from
                    // the device application.
                    ioLinkDataElement.SetIoLinkParameterFileData(terminalNumber, targetStream.ToArray());
                }
            }
            catch (Exception)
            {
                // A read or write failure abandons this file only; the finally block still closes
                // both streams.
                return;
            }
            finally
            {
                targetStream?.Close();
                sourceStream?.Close();
            }
        }

        private void SaveFileUserData(IDeviceApplication deviceApplication, IDevice device, ParameterGroups excludedParameterGroups)
        {
            // Parameters are selected first, then reduced to the values stored in the device
            // application for them.
            var parameters = this.GetParameters(device, excludedParameterGroups);

            var parameterValues = DeviceApplicationData.GetFilteredParameterValues(deviceApplication, parameters);

            // The safety CRC and parameter set stay null when the device has no parameterised
            // safety option, and are passed on as null.
            GetSafetyData(device, out var safetyParameterSetCrc, out var safetyParameterSetFile);

            // The service is fetched directly here rather than through the cached
            // IsmDeviceApplicationDataService property. A missing service means no USER_DATA is
            // written.
            var deviceApplicationDataService = SystemManager.GetService<IISeriesMotecDeviceApplicationDataService>();
            if (deviceApplicationDataService is null)
            {
                return;
            }

            using (var parameterSetFileStream = new MemoryStream())
            {
                try
                {
                    // Any failure while writing or adding is swallowed, leaving the device
                    // application without a USER_DATA load file.
                    deviceApplicationDataService.WriteParameterSetFile(device, parameterSetFileStream, parameterValues, safetyParameterSetCrc, safetyParameterSetFile);

                    // User Data
                    DeviceApplicationBuilder.AddFile(deviceApplication, parameterSetFileStream.ToArray(), FileType.LoadFile, "USER_DATA");
                }
                catch
                {
                }
            }

            return;
        }

        protected IEnumerable<IParameter> GetParameters(IDevice device, ParameterGroups excludedParameterGroups)
        {
            // A parameter is kept when it is downloadable, is identified by an IndexId, is not
            // listed in excludedParameters, and lies outside every excluded index range.
            List<IParameter> parameters = new List<IParameter>();
            var excludedParameters = new List<IndexId>();
            var excludeRanges = new List<CodeRange>();

            // Only the communication group is looked up here. Motor and safety exclusions go to
            // the loader configuration in SavingDeviceApplication.
            var lxdDevice = SystemManager.GetService<ILxdDescriptionManager>().GetLxd(device);
            if (lxdDevice.ParameterGroupList != null)
            {
                // Communication parameters
                if ((excludedParameterGroups & ParameterGroups.CommunicationParameters) != 0)
                {
                    var parameterGroup = lxdDevice.ParameterGroupList.GetParameterGroup(CommunicationParameterGroup);
                    if (parameterGroup != null)
                    {
                        // Offset 0 keeps the LXD indexes unchanged.
                        GetExclusionsFromParameterGroup(parameterGroup, excludedParameters, excludeRanges, 0);
                    }
                }
            }

            foreach (var parameter in ParameterManager.GetParameters(device))
            {
                if (!parameter.Attributes.IsDownloadable())
                {
                    continue;
                }

                // Parameters identified by anything other than an IndexId are left out of
                // USER_DATA.
                var indexId = parameter.Id as IndexId;

                if (indexId == null)
                {
                    continue;
                }

                if (excludedParameters.Contains(indexId))
                {
                    continue;
                }

                bool inExcludedRange = false;
                // Ranges compare the index only and include both ends. Example: a range
                // 0x2000..0x20FF excludes index 0x2005 with every subindex.
                foreach (var excludedRange in excludeRanges)
                {
                    if (indexId.Index >= excludedRange.MinCodeNumber && indexId.Index <= excludedRange.MaxCodeNumber)
                    {
                        inExcludedRange = true;
                        break;
                    }
                }
                if (inExcludedRange)
                {
                    continue;
                }

                parameters.Add(parameter);
            }

            return parameters;
        }

        /// <summary>
        /// Adds the group's single objects to excludedParameters and its ranges to excludeRanges,
        /// shifting every index by offset. Example: object index 0x1000 with offset 0x100 becomes
        /// 0x1100.
        /// </summary>
        private static void GetExclusionsFromParameterGroup(LXDParameterGroup lxdParameterGroup, List<IndexId> excludedParameters, List<CodeRange> excludeRanges, int offset)
        {
            // Should never happen, but why not...
            if (lxdParameterGroup == null)
            {
                return;
            }

            foreach (var @object in lxdParameterGroup.Objects)
            {
                var indexId = new Engineering.Parameter.Contracts.Model.IndexId(@object.Index + offset, @object.SubIndex);

                if (excludedParameters.Contains(indexId))
                {
                    // Multiple group membership
                    continue;
                }

                excludedParameters.Add(indexId);
            }

            // Range bounds get the same offset as single objects, so both kinds of exclusion stay
            // aligned.
            foreach (var objectRange in lxdParameterGroup.ObjectRanges)
            {
                excludeRanges.Add(
                    new CodeRange
                    {
                        MinCodeNumber = objectRange.MinIndex + offset,
                        MaxCodeNumber = objectRange.MaxIndex + offset,
                    });
            }
        }

        private static void GetSafetyData(IDevice device, out uint? safetyParameterSetCrc, out IParameterSetFile safetyParameterSetFile)
        {
            safetyParameterSetCrc = default;
            safetyParameterSetFile = null;

            // Devices without a parameterised safety option yield a null CRC and a null file.
            if (!SafetyManager.HasParameterisedSafetyOption(device, HostApplication.DeviceApplication))
            {
                return;
            }

            // The CRC is set before the bytes are checked, so it can be non-null while the file
            // stays null.
            safetyParameterSetCrc = Convert.ToUInt32(SafetyManager.GetSafetyParametersetCrc(device));
            // When no safety parameter set is stored, a default one is initialised and used
            // instead.
            var safetyBytes = SafetyManager.GetSafetyParameterset(device) ?? SafetyManager.InitializeDefaultSafetyParameterset(device);
            if (safetyBytes == null || safetyBytes.Length == 0)
            {
                return;
            }

            using (var safetyStream = new MemoryStream())
            {
                safetyStream.Write(safetyBytes, 0, safetyBytes.Length);
                // Writing leaves the position at the end; rewinding lets ReadParameterSetFile read
                // from the first byte.
                safetyStream.Seek(0, SeekOrigin.Begin);

                safetyParameterSetFile = IsmDeviceApplicationDataService.ReadParameterSetFile(safetyStream);
            }
        }

        // Dependent on the function selection in the encoded data for index 9776, subindex 10...13 the function selection indicates that the terminal uses IO-Link:
        // - 3 for any terminal
        // - 18 for i500 terminal 2 or 3
        // - 34 for i500 terminal 1
        private static bool FunctionSelectionUsesIoLink(byte functionSelection, int terminalNumber)
        {
            // Example: terminal 1 with 18 returns false, terminal 2 with 18 returns true, and
            // terminal 4 returns true only with 3.
            if (3 == functionSelection)
            {
                return true;
            }
            else if ((2 == terminalNumber || 3 == terminalNumber) && 18 == functionSelection)
            {
                return true;
            }
            else if (1 == terminalNumber && 34 == functionSelection)
            {
                return true;
            }

            return false;
        }

        private static int GetTerminalCount(IDeviceDescription deviceDescription)
        {
            // Both families report four terminals. Any other encoded type gives 0, which makes
            // IdentifyTerminalsWithActivatedIoLink return null.
            if (Ism550ApplicationIoEncodedTypeRegex.IsMatch(deviceDescription.Identity.EncodedType))
            {
                return 4;
            }

            if (Ism650ApplicationIoEncodedTypeRegex.IsMatch(deviceDescription.Identity.EncodedType))
            {
                return 4;
            }

            return 0;
        }

        private static object GetLdaParameterValue(IEnumerable<LDAObjectValue> objectValueCollection, int index, int subIndex)
        {
            ParameterValue parameterValue = null;
            // A linear search: the first object value with the exact index and subindex is
            // decoded, and later duplicates are ignored. No match returns null.
            foreach (var objectValue in objectValueCollection)
            {
                if (objectValue.Index != index || objectValue.SubIndex != subIndex)
                {
                    continue;
                }

                parameterValue = BinaryLdaParameterValue.Read(objectValue, LDAParameterValueBase.ParameterValueType.ImportDataMode);
                break;
            }

            return parameterValue?.Value;
        }

        private static string GetArchiveFileNameForSavingInLda(IoLinkDeviceDescription ioLinkDeviceDescription)
        {
            if (ioLinkDeviceDescription?.Identifier is null)
            {
                // Fallback name when no identifier is available. With an identifier, its unique
                // string keeps the archives of different IODDs from sharing a name.
                return "IODD.zip";
            }

            return "IODD_" + ioLinkDeviceDescription.Identifier.GetUniqueString() + ".zip";
        }

        /// <summary>
        /// Each of these properties resolves its service on first access and caches it in the
        /// static field. A null result is not cached, so the lookup repeats on the next access.
        /// </summary>
        private static IParameterManager ParameterManager
        {
            get
            {
                return parameterManager ?? (parameterManager = SystemManager.GetService<IParameterManager>());
            }
        }

        private static IOfflineDeviceFacade OfflineDeviceFacade
        {
            get
            {
                return offlineDeviceFacade ?? (offlineDeviceFacade = SystemManager.GetService<IOfflineDeviceFacade>());
            }
        }

        private static IDeviceApplicationData DeviceApplicationData
        {
            get
            {
                return deviceApplicationData ?? (deviceApplicationData = SystemManager.GetService<IDeviceApplicationData>());
            }
        }

        private static IDeviceApplicationBuilder DeviceApplicationBuilder
        {
            get
            {
                return deviceApplicationBuilder ?? (deviceApplicationBuilder = SystemManager.GetService<IDeviceApplicationBuilder>());
            }
        }

        private static IProjectManager ProjectManager
        {
            get
            {
                return projectManager ?? (projectManager = SystemManager.GetService<IProjectManager>());
            }
        }

        private static IConfiguration Configuration
        {
            get
            {
                return configuration ?? (configuration = SystemManager.GetService<IConfiguration>());
            }
        }

        private static IIoLinkDeviceDescriptionManager IoLinkDeviceDescriptionManager
        {
            get
            {
                return ioLinkDeviceDescriptionManager ?? (ioLinkDeviceDescriptionManager = SystemManager.GetService<IIoLinkDeviceDescriptionManager>());
            }
        }

        private static ISafetyManager SafetyManager
        {
            get
            {
                return safetyManager ?? (safetyManager = SystemManager.GetService<ISafetyManager>());
            }
        }

        private static IISeriesMotecDeviceApplicationDataService IsmDeviceApplicationDataService
        {
            get
            {
                return iSeriesMotecDeviceApplicationDataService ?? (iSeriesMotecDeviceApplicationDataService = SystemManager.GetService<IISeriesMotecDeviceApplicationDataService>());
            }
        }

        private static ITerminalFunctionIdentification TerminalFunctionIdentification
        {
            get
            {
                return terminalFunctionIdentification ?? (terminalFunctionIdentification = SystemManager.GetService<ITerminalFunctionIdentification>());
            }
        }

        private static IIoLinkParameterFileManager IoLinkParameterFileManager
        {
            get
            {
                return ioLinkParameterFileManager ?? (ioLinkParameterFileManager = SystemManager.GetService<IIoLinkParameterFileManager>());
            }
        }
    }
}
