using Lanrovel.PlcDesigner.Essential.Contracts.Loader;
using Lanrovel.PlcDesigner.Firmware.Plugin.Properties;
using Lanrovel.PlcDesigner.LESAdapter.Contracts.DevDescCustomItems;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Online;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Compression.GZip;
using Lanrovel.Engineering.Compression.Tar;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Compression.FileSystem.Folder;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Engineering.PackageDictionaries.Dictionary;
using Lanrovel.Engineering.Lpk.Manifest;


namespace Lanrovel.PlcDesigner.Firmware.Plugin.FileHandler
{
    partial class FirmwareFiles : IFilesHandler, IFilesHandlerProjectControllerDifferences
    {
        /// <summary>
        /// Suffix of the configuration file kept beside the project.
        /// GetPlcProjectConfigurationFileName puts the project path in front of it (and, with the
        /// newer naming, the device GUID and a change time stamp), and CreateFiles finds older
        /// files to delete by this suffix.
        /// </summary>
        private static readonly string CONFIG_FIRMWARE_FILE_NAME = "FirmwareConfigFile.cfrm";
        /// <summary>
        /// Extension by which DeleteAllFilesInProject removes configuration files from the project,
        /// and by which GetFullTargetFileName recognises the configuration file among the names it
        /// maps.
        /// </summary>
        private static readonly string FIRMWARE_CONFIG_FILE_EXTENSION = "cfrm";
        /// <summary>
        /// Fixed name the configuration file takes inside the Firmware subdirectory of a boot
        /// project, whatever its project-side name is.
        /// </summary>
        private static readonly string CONFIG_FIRMWARE_FILE_NAME_ON_TARGET = "FwDlConfig.cfrm";
        /// <summary>
        /// Subdirectory of the boot-project directory that receives both the configuration file and
        /// the firmware files.
        /// </summary>
        private const string FIRMWARE_SUBDIRECTORY = "Firmware";
        /// <summary>
        /// Connector parameter id read by CheckIfIgnore; a string value there that parses to the
        /// byte 4 makes the device's firmware be skipped.
        /// </summary>
        public static readonly long ParIdModeFirmwareSelection = 0x81000002;
        /// <summary>
        /// Header version written when the target does not support firmware-loader updates; records
        /// then end right after the zero-terminated file name.
        /// </summary>
        private static readonly uint CONFIG_FIRMWARE_FILE_VERSION_3_3 = 1;
        /// <summary>
        /// Header version written when the target supports firmware-loader updates; records then
        /// also carry the device identification string and the standard firmware version.
        /// </summary>
        private static readonly uint CONFIG_FIRMWARE_FILE_VERSION_3_4 = 2;
        /// <summary>
        /// Record-relative offset of the four 16-bit firmware version words, which follow bus type
        /// (2 bytes), net id (2 bytes) and node id (4 bytes).
        /// </summary>
        private const int LENGTH_CONFIG_FILE_ENTRY_VERSION_OFFSET = 8;
        /// <summary>
        /// Record-relative offset of the zero-terminated ASCII file name: 2 + 2 + 4 bytes of
        /// addressing plus 8 bytes of version gives 16. Writers compute record lengths from it and
        /// readers start scanning the name here.
        /// </summary>
        private const int LENGTH_CONFIG_FILE_ENTRY_FILENAME_OFFSET = 16;
        private static readonly long PAR_ID_NETID_ETC_MASTER = 0x80000000;
        private static readonly long PAR_ID_NETID_CAN_MASTER = 0x00000002;
        /// <summary>
        /// Host parameter id that SetNewVersionFromUpload reads as a 16-bit number and increments
        /// when the older storing behaviour is active.
        /// </summary>
        private const long PAR_ID_FIRMWARE_CHANGED = 0x80000000;
        /// <summary>
        /// Content value a package manifest must carry to be considered by
        /// GetMatchingFirmwarePackageManifest.
        /// </summary>
        private const string CONTENT_FIRMWARE = "Firmware";
        /// <summary>
        /// Placeholder stored as file name for devices set to be ignored; no repository lookup and
        /// no copy is made for it, but the record is still written.
        /// </summary>
        private static readonly string FILENAME_FOR_IGNORDED_FIRMWARE_FILE = "ignore";

        /// <summary>
        /// Every device is accepted; the custom items passed in are not examined.
        /// </summary>
        public bool IsSupportedByDevice(IDevDescCustomItemsPlc devDescCustomItemsPlc)
        {
            return true;
        }

        /// <summary>
        /// Reports dirty when the project-side configuration file does not exist or when any field
        /// device has its firmware flagged dirty. If the file name can't be built, it is null, and
        /// File.Exists(null) returns false, so the method also reports dirty.
        /// </summary>
        public bool IsDirty(Guid guidApplication, CallContextDef.CallContexts callContext)
        {
            if (!File.Exists(GetPlcProjectConfigurationFileName(guidApplication))) return true;

            foreach (var lesDevice in APEnvironment.LanrovelLesAdapter.GetAllLesDevices())
            {
                if (lesDevice is ILesFieldDevice)
                {
                    if (((ILesFieldDevice)lesDevice).IsDirtyFirmware) return true;
                }
            }

            return false;
        }

        public bool CreateFiles(Guid guidApplication, CallContextDef.CallContexts callContext, IOnlineTargetSupportedFunctions onlineTargetSupportedFunctions)
        {
            // The old files can only be found once the application object gives the device GUID;
            // if it doesn't resolve, no deletion happens, but a new file is still attempted below.
            IApplicationObject4 appObj = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, guidApplication).Object as IApplicationObject4;
            if (appObj != null)
            {

                // delete config files from project
                FileInfo fi = new FileInfo(SystemInstances.Engine.Projects.PrimaryProject.Path);
                // Only the project's file name is searched for its last dot, so the directory part
                // can't supply it.
                int pos = fi.Name.LastIndexOf(".");
                // pos > 1 requires a dot after at least the second character. fileNameBase then
                // keeps the dot, e.g. "Demo.project" gives "Demo.".
                if (pos > 1)
                {
                    string fileNameBase = fi.Name.Substring(0, pos + 1);

                    // The pattern "<base><DeviceGuid>*.FirmwareConfigFile.cfrm" matches the newer
                    // time-stamped names such as "Demo.<guid>.<stamp>.FirmwareConfigFile.cfrm", so
                    // every earlier stamp for this device is removed before a fresh one is
                    // written.
                    List<string> fileNames = new List<string>(Directory.GetFiles(fi.DirectoryName, String.Format("{0}{1}*.{2}", fileNameBase, appObj.DeviceGuid, CONFIG_FIRMWARE_FILE_NAME)));
                    foreach (string oldFile in fileNames)
                    {
                        try
                        {
                            // A file that can't be deleted is reported as an error for this
                            // device, but neither the loop nor the creation of the new file stops.
                            File.Delete(oldFile);
                        }
                        catch { SystemInstances.MessageStorage.AddMessage(APEnvironment.LanrovelUtilities.Messages.GetMessageCompilerCategory() ?? APEnvironment.LanrovelLesAdapter.LesMessageCategory, APEnvironment.LanrovelLesAdapter.CreateLesMessage(string.Format(Resources.FileDeleteError, oldFile), Severity.Error, appObj.DeviceGuid)); }
                    }
                }
            }

            // create new configuration file
            if (FirmwareConfigFileResult.FAILED == CreateFirmwareConfigurationFile(guidApplication, onlineTargetSupportedFunctions))
            {
                // Only FAILED aborts. NO_FIRMWARE_FILES counts as success, because in that case
                // all configuration files were removed and there is nothing to download.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Upload with download information has no effect in this handler.
        /// </summary>
        public void Upload(IOnlineDevice onlineDevice, Guid guidApplication, FilesDownloadInformation downloadFilesInformations)
        {
        }

        public FilesDownloadInformation GetFilesForDownloading(IOnlineDevice onlineDevice, Guid guidApplication, bool downloadBootproject)
        {
            // The shared download/upload manager works out the file set and is given this handler
            // so it can call back into its methods.
            return APEnvironment.LanrovelEssential.DownUploadManager.GetFilesForDownloading(this, onlineDevice, guidApplication, downloadBootproject);
        }

        /// <summary>
        /// Builds the whole file in memory and writes it to disk only after every entry has passed
        /// its checks. The file is a 12-byte header (version, checksum placeholder, entry count)
        /// followed by one length-prefixed record per entry; any failure returns FAILED before
        /// anything is written.
        /// </summary>
        public FirmwareConfigFileResult CreateFirmwareConfigurationFile(Guid guidApplication, IOnlineTargetSupportedFunctions onlineTargetSupportedFunctions)
        {
            // Records appear in the file in the order the device descriptions are enumerated,
            // including records for ignored devices.
            List<FirmwareConfigurationFileEntry> firmwareConfigurationFileEntries = CreateConfigurationFileEntries(guidApplication);

            try
            {
                if (firmwareConfigurationFileEntries.Count == 0)
                {
                    // With no slave needing firmware, every .cfrm file in the project is deleted
                    // so that no earlier configuration is left behind.
                    DeleteAllFilesInProject();
                    return FirmwareConfigFileResult.NO_FIRMWARE_FILES;
                }

                // Missing-file and path-length errors are added to the message storage only when a
                // compiler category exists; without one, FAILED is returned without a message.
                var msgCategory = APEnvironment.LanrovelUtilities.Messages.GetMessageCompilerCategory();

                List<byte> byteData = new List<byte>();
                // The header version tells the target which record layout follows; it must match
                // the branch used for each record below.
                if (onlineTargetSupportedFunctions.SupportsFieldDeviceFirmwareUpdateByFirmwareLoader)
                {
                    byteData.AddRange(BitConverter.GetBytes(CONFIG_FIRMWARE_FILE_VERSION_3_4));
                }
                else
                {
                    byteData.AddRange(BitConverter.GetBytes(CONFIG_FIRMWARE_FILE_VERSION_3_3));
                }
                // The zero placeholder is replaced by the real checksum only after the whole
                // buffer is built, so the checksum is computed with these four bytes set to zero.
                byteData.AddRange(BitConverter.GetBytes(Convert.ToUInt32(0)));     // Dummy Checksumme 32 Bit
                // The count includes ignored entries, because they are written as records too.
                byteData.AddRange(BitConverter.GetBytes(Convert.ToUInt32(firmwareConfigurationFileEntries.Count)));

                foreach (FirmwareConfigurationFileEntry firmwareConfigurationFileEntry in firmwareConfigurationFileEntries)
                {
                    // A null file name comes from a slave whose device description names no
                    // firmware file (already reported by GetFirmwareFileName), or from a .pkg path
                    // without a folder part; the whole file is then rejected.
                    if (firmwareConfigurationFileEntry.FileName == null)
                    {
                        return FirmwareConfigFileResult.FAILED;
                    }

                    // Ignored entries skip the repository check, since the placeholder name refers
                    // to no real file.
                    if (firmwareConfigurationFileEntry.FileName != FILENAME_FOR_IGNORDED_FIRMWARE_FILE)
                    {
                        try
                        {
                            // GetFirmwareFile may throw PathTooLongException for very long names;
                            // that case is reported with its own message below rather than by the
                            // generic handler.
                            if (GetFirmwareFile(firmwareConfigurationFileEntry.FileName) == null)
                            {
                                var message = APEnvironment.LanrovelLesAdapter.CreateLesMessage(string.Format(Resources.NoFirmwareFileExist, firmwareConfigurationFileEntry.FileName, firmwareConfigurationFileEntry.DeviceName), Severity.Error, firmwareConfigurationFileEntry.DeviceObjectGuid);
                                if (msgCategory != null) SystemInstances.MessageStorage.AddMessage(msgCategory, message);
                                return FirmwareConfigFileResult.FAILED;
                            }
                        }
                        catch (PathTooLongException)
                        {
                            var message = APEnvironment.LanrovelLesAdapter.CreateLesMessage(string.Format(Resources.FirmwareFilePathToLong, firmwareConfigurationFileEntry.DeviceName, firmwareConfigurationFileEntry.FileName), Severity.Error, firmwareConfigurationFileEntry.DeviceObjectGuid);
                            if (msgCategory != null) SystemInstances.MessageStorage.AddMessage(msgCategory, message);
                            return FirmwareConfigFileResult.FAILED;
                        }
                    }

                    // ASCII encoding turns non-ASCII characters into '?', so a name read back from
                    // the file only equals the project's name when the name is plain ASCII.
                    ASCIIEncoding asciiEncoding = new ASCIIEncoding();
                    byte[] fileNameBytes = asciiEncoding.GetBytes(firmwareConfigurationFileEntry.FileName);
                    byte[] deviceIdBytes = asciiEncoding.GetBytes(firmwareConfigurationFileEntry.DeviceIdentificationId);

                    if (onlineTargetSupportedFunctions.SupportsFieldDeviceFirmwareUpdateByFirmwareLoader)
                    {
                        // The record length excludes its own 2-byte field. Example: a 6-character
                        // file name and a 4-character device id give 16 + 6 + 4 + 2 terminators +
                        // 8 standard-version bytes = 36.
                        byteData.AddRange(BitConverter.GetBytes(Convert.ToUInt16(LENGTH_CONFIG_FILE_ENTRY_FILENAME_OFFSET + fileNameBytes.Length + deviceIdBytes.Length + 2 + 8)));
                    }
                    else
                    {
                        // In the older layout, a 6-character file name gives 6 + 16 + 1 terminator
                        // = 23 bytes.
                        byteData.AddRange(BitConverter.GetBytes(Convert.ToUInt16(fileNameBytes.Length + LENGTH_CONFIG_FILE_ENTRY_FILENAME_OFFSET + 1)));
                    }
                    // BitConverter uses the machine byte order. BusType and NetId take 2 bytes
                    // each and NodeId takes 4, which gives the offsets 0, 2 and 4 that
                    // ReadContentOfConfigurationFile expects.
                    byteData.AddRange(BitConverter.GetBytes(firmwareConfigurationFileEntry.BusType));
                    byteData.AddRange(BitConverter.GetBytes(firmwareConfigurationFileEntry.NetId));
                    byteData.AddRange(BitConverter.GetBytes(firmwareConfigurationFileEntry.NodeId));
                    // Both versions are required even by the older layout, which writes only the
                    // first. They are null when the device's version texts failed to parse in
                    // CreateConfigurationFileEntries.
                    if (firmwareConfigurationFileEntry.FirmwareVersion == null || firmwareConfigurationFileEntry.FirmwareVersionStandard == null)
                    {
                        SystemInstances.Engine.MessageService.Error(String.Format("Slave {0} has no parameter in devDesc for the firmware version!\n\nPlease contact Lanrovel", firmwareConfigurationFileEntry.DeviceName));
                        return FirmwareConfigFileResult.FAILED;
                    }
                    // Convert.ToUInt16 throws on negative parts. A two-part version such as "1.2"
                    // has Build -1 and MinorRevision -1, so it ends in the outer catch and returns
                    // FAILED.
                    byteData.AddRange(BitConverter.GetBytes(Convert.ToUInt16(firmwareConfigurationFileEntry.FirmwareVersion.Major)));
                    byteData.AddRange(BitConverter.GetBytes(Convert.ToUInt16(firmwareConfigurationFileEntry.FirmwareVersion.Minor)));
                    byteData.AddRange(BitConverter.GetBytes(Convert.ToUInt16(firmwareConfigurationFileEntry.FirmwareVersion.Build)));
                    byteData.AddRange(BitConverter.GetBytes(Convert.ToUInt16(firmwareConfigurationFileEntry.FirmwareVersion.MinorRevision)));
                    // The name lands exactly at record offset 16, right after the eight version
                    // bytes, which is where both readers look for it.
                    byteData.AddRange(fileNameBytes);
                    byteData.Add((byte)0);

                    if (onlineTargetSupportedFunctions.SupportsFieldDeviceFirmwareUpdateByFirmwareLoader)
                    {
                        // The extended layout appends the device id, its terminator and the
                        // standard version after the file name; readers that stop at the first
                        // zero after offset 16 are unaffected.
                        byteData.AddRange(deviceIdBytes);
                        byteData.Add((byte)0);

                        byteData.AddRange(BitConverter.GetBytes(Convert.ToUInt16(firmwareConfigurationFileEntry.FirmwareVersionStandard.Major)));
                        byteData.AddRange(BitConverter.GetBytes(Convert.ToUInt16(firmwareConfigurationFileEntry.FirmwareVersionStandard.Minor)));
                        byteData.AddRange(BitConverter.GetBytes(Convert.ToUInt16(firmwareConfigurationFileEntry.FirmwareVersionStandard.Build)));
                        byteData.AddRange(BitConverter.GetBytes(Convert.ToUInt16(firmwareConfigurationFileEntry.FirmwareVersionStandard.MinorRevision)));
                    }
                }

                byte[] byteDataArray = byteData.ToArray();
                // The checksum covers the header (with the zero placeholder) and all records; the
                // first four bytes of its BitConverter form then overwrite bytes 4 to 7.
                byte[] checkSum = BitConverter.GetBytes(APEnvironment.LanrovelUtilities.Checksum32Bit(byteDataArray));
                for (int i = 0; i < 4; i++)
                {
                    byteDataArray[i + 4] = checkSum[i];
                }

                // FileMode.Create truncates an existing file. With the older naming the name never
                // changes, so each run simply replaces the previous file.
                FileStream fileStream = new FileStream(GetPlcProjectConfigurationFileName(guidApplication), FileMode.Create);
                BinaryWriter binaryWriter = new BinaryWriter(fileStream);
                binaryWriter.Write(byteDataArray);
                binaryWriter.Close();
                fileStream.Close();
                fileStream.Dispose();
            }
            catch (Exception ex)
            {
                // Any exception, such as a version overflow or an IO error, is passed to the
                // message service and turned into FAILED.
                SystemInstances.Engine.MessageService.Error(ex.Message);
                return FirmwareConfigFileResult.FAILED;
            }

            return FirmwareConfigFileResult.OK;
        }

        /// <summary>
        /// Collects one entry for each slave whose description enables firmware download and whose
        /// device is an ILesFieldDevice. If an exception occurs, collecting stops, the error is
        /// reported, and the entries built so far are returned.
        /// </summary>
        private List<FirmwareConfigurationFileEntry> CreateConfigurationFileEntries(Guid guidApplication)
        {
            List<FirmwareConfigurationFileEntry> firmwareConfigurationFileEntries = new List<FirmwareConfigurationFileEntry>();

            try
            {
                List<IDevDescCustomItemsSlaveInfos> allSlavesWithFirmwareDownload = new List<IDevDescCustomItemsSlaveInfos>();
                foreach (var slaveInfo in APEnvironment.LanrovelLesAdapter.ReadAllDevDescCustomItems(guidApplication))
                {
                    if (slaveInfo.DescCustomItems.HasFirmwareDownload)
                    {
                        allSlavesWithFirmwareDownload.Add(slaveInfo);
                    }
                }

                foreach (IDevDescCustomItemsSlaveInfos slaveWithFirmwareDownload in allSlavesWithFirmwareDownload)
                {
                    if (slaveWithFirmwareDownload.LesDevice is ILesFieldDevice)
                    {
                        FirmwareConfigurationFileEntry firmwareConfigurationFileEntry = new FirmwareConfigurationFileEntry();
                        // The entry joins the list before its fields are set. A slave without a
                        // firmware file name therefore still adds an entry with a null FileName,
                        // and CreateFirmwareConfigurationFile then returns FAILED.
                        firmwareConfigurationFileEntries.Add(firmwareConfigurationFileEntry);

                        firmwareConfigurationFileEntry.DeviceObjectGuid = slaveWithFirmwareDownload.ConSlave.GetDeviceObject().MetaObject.ObjectGuid;
                        firmwareConfigurationFileEntry.DeviceName = slaveWithFirmwareDownload.ConSlave.GetDeviceObject().MetaObject.Name;
                        firmwareConfigurationFileEntry.Connector = slaveWithFirmwareDownload.ConSlave;

                        string firmwareFileName = GetFirmwareFileName(slaveWithFirmwareDownload);
                        if (firmwareFileName != null)
                        {
                            // Devices set to be ignored get the placeholder name instead of their
                            // real file.
                            if (CheckIfIgnore(firmwareConfigurationFileEntry.DeviceObjectGuid))
                            {
                                firmwareConfigurationFileEntry.FileName = FILENAME_FOR_IGNORDED_FIRMWARE_FILE;
                            }
                            else
                            {
                                // A .pkg description name such as "fw.tar.gz\fw.pkg" becomes
                                // "fw.tar.gz.pkg". Other names keep only their file part, so
                                // "sub\drive.bin" becomes "drive.bin".
                                firmwareConfigurationFileEntry.FileName = IsFirmwarePkgZipFile(firmwareFileName) ? CreateTargetFileNameForPkgFile(firmwareFileName) : Path.GetFileName(firmwareFileName);
                            }

                            firmwareConfigurationFileEntry.DeviceIdentificationId = slaveWithFirmwareDownload.ConSlave.GetDeviceObject().DeviceIdentification.Id;

                            // The bus type is the master's module type. Only the EtherCatMaster
                            // and CanMaster types fill NetId and NodeId here; for other masters
                            // this method leaves them untouched.
                            firmwareConfigurationFileEntry.BusType = Convert.ToUInt16(slaveWithFirmwareDownload.ConMaster.ModuleType);
                            if (slaveWithFirmwareDownload.ConMaster.ModuleType == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatMaster)
                            {
                                firmwareConfigurationFileEntry.NetId = Convert.ToUInt16(APEnvironment.LanrovelUtilities.FieldBus.GetEtcInterfaceNetworkNumber(slaveWithFirmwareDownload.ConMaster));
                                firmwareConfigurationFileEntry.NodeId = Convert.ToUInt32(APEnvironment.LanrovelUtilities.FieldBus.GetNodeAddressFromEtcSlave(slaveWithFirmwareDownload.ConMaster.GetDeviceObject(), slaveWithFirmwareDownload.ConSlave.GetDeviceObject()));
                            }
                            else if (slaveWithFirmwareDownload.ConMaster.ModuleType == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.CanMaster)
                            {
                                firmwareConfigurationFileEntry.NetId = Convert.ToUInt16(APEnvironment.LanrovelUtilities.FieldBus.GetCanInterfaceNetworkNumber(slaveWithFirmwareDownload.ConMaster));
                                firmwareConfigurationFileEntry.NodeId = Convert.ToUInt32(APEnvironment.LanrovelUtilities.FieldBus.GetNodeAddressFromCanSlave(slaveWithFirmwareDownload.ConSlave));
                            }

                            // Both versions are reset first so that a parse failure leaves them
                            // null, which CreateFirmwareConfigurationFile reports as a missing
                            // version parameter.
                            firmwareConfigurationFileEntry.FirmwareVersion = null;
                            firmwareConfigurationFileEntry.FirmwareVersionStandard = null;
                            try
                            {
                                // Version(string) throws on empty or malformed text. The current
                                // version comes from the field device, and the standard version
                                // comes from its description custom items.
                                firmwareConfigurationFileEntry.FirmwareVersion = new Version(((ILesFieldDevice)slaveWithFirmwareDownload.LesDevice).GetFirmwareVersion());
                                firmwareConfigurationFileEntry.FirmwareVersionStandard = new Version(slaveWithFirmwareDownload.LesDevice.DevDescCustomItems.FirmwareVersion);
                            }
                            catch
                            {
                                firmwareConfigurationFileEntry.FirmwareVersion = null;
                                firmwareConfigurationFileEntry.FirmwareVersionStandard = null;
                            }
                        }
                    }
                }
            }
            catch (Exception excep)
            {
                SystemInstances.Engine.MessageService.Error(string.Format("An error occurs in methode FirmwareFiles.CreateConfigurationFileEntries\n\nError Message:\n{0}", excep.Message));
            }
            return firmwareConfigurationFileEntries;
        }

        /// <summary>
        /// Returns the firmware file name from the field device's description. It returns null when
        /// the slave is not a field device, and also when the name is null or empty, which is
        /// additionally reported as an error.
        /// </summary>
        private static string GetFirmwareFileName(IDevDescCustomItemsSlaveInfos slaveWithFirmwareDownload)
        {
            if (!(slaveWithFirmwareDownload.LesDevice is ILesFieldDevice)) return null;

            string firmwareFileName = ((ILesFieldDevice)slaveWithFirmwareDownload.LesDevice).GetFirmwareFileName();
            if (firmwareFileName == null || firmwareFileName == "")
            {
                SystemInstances.Engine.MessageService.Error(String.Format("Slave {0} has no parameter in devDesc for the firmware download file!\n\nPlease contact Lanrovel", slaveWithFirmwareDownload.ConSlave.GetDeviceObject().MetaObject.Name));
                return null;
            }

            return firmwareFileName;
        }

        /// <summary>
        /// Builds the project-side configuration path from the primary project path without its
        /// extension. Example with the newer naming: "C:\P\Demo.project" gives
        /// "C:\P\Demo.&lt;DeviceGuid&gt;.&lt;stamp&gt;.FirmwareConfigFile.cfrm"; with the older
        /// naming it gives "C:\P\Demo.FirmwareConfigFile.cfrm". Returns null when there is no dot
        /// after the first character, when the application isn't found, or on an exception.
        /// </summary>
        public string GetPlcProjectConfigurationFileName(Guid guidApplication)
        {
            try
            {
                int posDot = SystemInstances.Engine.Projects.PrimaryProject.Path.LastIndexOf('.');
                if (posDot < 1) return null;

                IApplicationObject4 applicationObject = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, guidApplication).Object as IApplicationObject4;
                if (applicationObject == null)
                    return null;


                // The stamp is read from the adapter's FirmwareConfigurationFileChangeTimeStamp. A
                // new stamp gives a new name, and until that file is created IsDirty finds it
                // missing.
                if (HasNewBahaviourOfStoringFirmwareVersion())
                    return String.Format("{0}.{1}.{2}.{3}", SystemInstances.Engine.Projects.PrimaryProject.Path.Substring(0, posDot), applicationObject.DeviceGuid, APEnvironment.LanrovelLesAdapter.FirmwareConfigurationFileChangeTimeStamp, CONFIG_FIRMWARE_FILE_NAME);
                return String.Format("{0}.{1}", SystemInstances.Engine.Projects.PrimaryProject.Path.Substring(0, posDot), CONFIG_FIRMWARE_FILE_NAME);
            }
            catch (Exception excep)
            {
                SystemInstances.Engine.MessageService.Error(excep.Message);
            }
            return null;
        }

        public string GetNewSafetyFileName(string originalFileName, out bool safetyFileExist)
        {
            // es existiert keine zugehörige Safety-Datei
            safetyFileExist = false;
            return originalFileName;
        }

        /// <summary>
        /// No application is passed, so the selection rests on the "cfrm" extension alone.
        /// </summary>
        public void DeleteAllFilesInProject()
        {
            APEnvironment.LanrovelUtilities.Files.DeleteAllFilesInProjectWithExtensions(new string[] { FIRMWARE_CONFIG_FILE_EXTENSION });
        }

        /// <summary>
        /// Fixed type code reported for this handler's configuration file on the target.
        /// </summary>
        public int ConfigurationFileTypeOnTarget
        {
            get { return 1; }
        }

        public bool IsSoftPlcParameterDescriptionFileHandler
        {
            get { return false; }
        }

        /// <summary>
        /// Fills a boot project's firmware folder. It clears or creates
        /// "&lt;directoryName&gt;\Firmware", copies the configuration file as FwDlConfig.cfrm, then
        /// copies each distinct firmware file of the devices that are not ignored. Returns true
        /// when no project configuration file exists, and false on a missing firmware file or any
        /// exception.
        /// </summary>
        public bool CreateFilesForBootProject(Guid guidApplication, IOnlineTargetSupportedFunctions onlineTargetSupportedFunctions, string directoryName)
        {
            string fullSourceFileName = GetPlcProjectConfigurationFileName(guidApplication);

            // default ist hier true, falls es keine Firmware-Datei gibt
            if (!File.Exists(fullSourceFileName)) return true;

            try
            {
                // Keyed by file name, so several devices sharing one firmware file copy it only
                // once; the first device's GUID is kept. A null file name throws here and ends in
                // the generic error below.
                Dictionary<string, FileInformation> firmwarefileNameInfos = new Dictionary<string, FileInformation>();
                foreach (FirmwareConfigurationFileEntry entry in CreateConfigurationFileEntries(guidApplication))
                {
                    if (!CheckIfIgnore(entry.DeviceObjectGuid) && !firmwarefileNameInfos.ContainsKey(entry.FileName))
                    {
                        firmwarefileNameInfos.Add(entry.FileName, new FileInformation(entry.DeviceObjectGuid, entry.FileName));
                    }
                }

                // delete old firmware-files from the target-directory
                string targetFirmwareSubdir = Path.Combine(directoryName, FIRMWARE_SUBDIRECTORY);
                if (Directory.Exists(targetFirmwareSubdir))
                {
                    // Deletion failures are swallowed so that one leftover file doesn't stop the
                    // boot project from being written.
                    foreach (string filename in Directory.GetFiles(targetFirmwareSubdir))
                    {
                        try { File.Delete(filename); }
                        catch { }
                    }
                }
                else
                {
                    Directory.CreateDirectory(targetFirmwareSubdir);
                }

                // copy the firmware-config-file to the bootproject-directory
                string targetFileName = GetFullTargetFileName(directoryName, CONFIG_FIRMWARE_FILE_NAME_ON_TARGET, guidApplication);
                // GetFullTargetFileName turns the ".cfrm" name into
                // "<directoryName>/Firmware/FwDlConfig.cfrm", inside the subfolder just prepared;
                // true allows overwriting.
                File.Copy(fullSourceFileName, targetFileName, true);

                // copy the firmware-files to the bootproject-directory
                foreach (FileInformation firmwareFileInfo in firmwarefileNameInfos.Values)
                {
                    // For a name such as "fw.tar.gz.pkg", GetFirmwareFile searches the repository
                    // for "fw.tar.gz".
                    FileInfo firmwareFile = GetFirmwareFile(firmwareFileInfo.FileName);
                    if (firmwareFile == null)
                    {
                        SystemInstances.Engine.MessageService.Error(String.Format(Resources.NoFirmwareFileExist2, firmwareFileInfo.FileName));
                        return false;
                    }

                    if (IsFirmwarePkgZipFile(firmwareFileInfo.FileName))
                    {
                        // The first .pkg inside the gzip tar archive is written under the entry's
                        // name. When extraction yields nothing, no file is written and no error is
                        // raised.
                        byte[] pkgContent = GetFirmwarePkgFromZipFile(firmwareFile.FullName);
                        if (pkgContent != null)
                        {
                            string dstFileName = Path.Combine(targetFirmwareSubdir, firmwareFileInfo.FileName);
                            File.WriteAllBytes(dstFileName, pkgContent);
                        }
                    }
                    else
                    {
                        // Other firmware files are copied as they are, under their short name,
                        // overwriting any file of the same name.
                        File.Copy(firmwareFile.FullName, Path.Combine(targetFirmwareSubdir, firmwareFileInfo.FileName), true);
                    }
                }
            }
            catch
            {
                SystemInstances.Engine.MessageService.Error(Resources.OfflineWriteBootApplicationError);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares the project's firmware files with the target's configuration file, which
        /// arrives as msConfigurationFile (null when the target has none). Each project file the
        /// target doesn't list is marked NewFile and appended to newFilesInformationsForDownload;
        /// files the target already lists are not added.
        /// </summary>
        public void GetFileNamesForDownloading(MemoryStream msConfigurationFile, string configFileName, List<FileInformation> fileNameInfosFromProject, FilesDownloadInformation newFilesInformationsForDownload, List<ushort> filesForDeletingOnTarget)
        {
            if (msConfigurationFile == null)
            {
                foreach (FileInformation fileInfo in fileNameInfosFromProject)
                {
                    // gibt es die Datei nicht auf dem Target wird sie überschrieben
                    fileInfo.ChangedType = FileInformation.FileChangedType.NewFile;
                    newFilesInformationsForDownload.FileNamesForDownload.Add(fileInfo);
                }
            }
            else
            {
                // The stream is rewound because its filler may leave it at the end. The parser
                // closes it, so it can't be read again afterwards.
                msConfigurationFile.Seek(0, SeekOrigin.Begin);

                Dictionary<string, FirmwareFileNameInfo> firmwareFileNameList = GetFirmwareFileNamesFromConfigFile(msConfigurationFile);

                foreach (FileInformation fileInfo in fileNameInfosFromProject)
                {
                    if (!firmwareFileNameList.ContainsKey(fileInfo.FileName))
                    {
                        // gibt es die Datei nicht auf dem Target wird sie überschrieben
                        fileInfo.ChangedType = FileInformation.FileChangedType.NewFile;
                        newFilesInformationsForDownload.FileNamesForDownload.Add(fileInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Gives the files to download without the devices set to be ignored. With no download
        /// information, the list is built from fresh configuration entries; otherwise the given
        /// list is filtered.
        /// </summary>
        private List<FileInformation> ReduceFileNamesDownloadingWitchEnablingCheck(Guid guidApplication, FilesDownloadInformation filesDownloadInformation)
        {
            List<FileInformation> firmwareFileNames = new List<FileInformation>();

            if (filesDownloadInformation == null)
            {
                foreach (FirmwareConfigurationFileEntry entry in CreateConfigurationFileEntries(guidApplication))
                    if (!CheckIfIgnore(entry.DeviceObjectGuid)) firmwareFileNames.Add(new FileInformation(entry.DeviceObjectGuid, entry.FileName));
            }
            else
            {
                foreach (FileInformation fileInformation in filesDownloadInformation.FileNamesForDownload)
                    if (!CheckIfIgnore(fileInformation.DeviceObjectGuid)) firmwareFileNames.Add(fileInformation);
            }

            return firmwareFileNames;
        }


        private bool CheckIfIgnore(Guid deviceObjectGuid)
        {
            if (!((ICompilerVersionManager6)((Plugin)APEnvironment.LanrovelFirmware).CompilerVersionManager).CompilerVersionGreaterEq(3, 5, 21, 0))
            {
                return false;
            }

            try
            {
                IDeviceObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, deviceObjectGuid)?.Object as IDeviceObject;
                if (deviceObject == null) return false;

                foreach (IConnector conn in deviceObject.Connectors)
                {
                    // The first connector with a string value decides alone; later connectors are
                    // not examined.
                    if (conn.HostParameterSet?.GetParameter(ParIdModeFirmwareSelection)?.Value is string firmwareMode)
                    {
                        if (byte.TryParse(firmwareMode, out var mode) && mode == 4)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }

                return false;
            }
            catch { return false; }
        }

        /// <summary>
        /// When the target has no configuration file, the given list itself is returned unchanged.
        /// Otherwise a new list holds only the files whose names the target's file lacks.
        /// </summary>
        private List<FileInformation> GetFileNamesDownloadingInDifferenceToExistingOnDevice(List<FileInformation> filesDownloadInformation, MemoryStream msConfigurationFile)
        {
            List<FileInformation> newFirmwareFileNames = new List<FileInformation>();

            if (msConfigurationFile == null) return filesDownloadInformation;

            msConfigurationFile.Seek(0, SeekOrigin.Begin);
            Dictionary<string, FirmwareFileNameInfo> firmwareFileNameList = GetFirmwareFileNamesFromConfigFile(msConfigurationFile);

            foreach (FileInformation firmwareFileName in filesDownloadInformation)
            {
                if (!firmwareFileNameList.ContainsKey(firmwareFileName.FileName))
                {
                    newFirmwareFileNames.Add(firmwareFileName);
                }
            }

            return newFirmwareFileNames;
        }

        /// <summary>
        /// Parses a configuration stream into a map from file name to file info with its firmware
        /// version. Both header versions can be read, since only the leading record fields are used
        /// and each record's length skips the rest. The version and checksum are read but not
        /// checked, a duplicate name keeps its first entry, and an exception is reported and
        /// returns the entries read so far.
        /// </summary>
        private static Dictionary<string, FirmwareFileNameInfo> GetFirmwareFileNamesFromConfigFile(Stream stream)
        {
            ASCIIEncoding asciiEncoding = new ASCIIEncoding();
            BinaryReader binaryReader = new BinaryReader(stream);
            Dictionary<string, FirmwareFileNameInfo> fileNames = new Dictionary<string, FirmwareFileNameInfo>();

            try
            {
                uint tmp = binaryReader.ReadUInt32();                       // Version
                tmp = binaryReader.ReadUInt32();                    // Checksumme
                uint entryCount = binaryReader.ReadUInt32();

                for (int entryIndex = 0; entryIndex < entryCount; entryIndex++)
                {
                    FirmwareFileNameInfo fwFileInfo = new FirmwareFileNameInfo();

                    // The record length lets the loop step over trailing fields it doesn't parse,
                    // such as the device id and the standard version.
                    ushort length = binaryReader.ReadUInt16();
                    byte[] data = binaryReader.ReadBytes(length);

                    // Achtung: Byte 8-9, 10-11, 12-13, 14-15 = Firmwareversion egal !!
                    try
                    {
                        int major = Convert.ToInt32(BitConverter.ToUInt16(data, 8));
                        int minor = Convert.ToInt32(BitConverter.ToUInt16(data, 10));
                        int build = Convert.ToInt32(BitConverter.ToUInt16(data, 12));
                        int revision = Convert.ToInt32(BitConverter.ToUInt16(data, 14));

                        fwFileInfo.FirmwareVersion = new Version(major, minor, build, revision);
                    }
                    catch
                    {
                        fwFileInfo.FirmwareVersion = new Version(0, 0, 0, 0);
                    }

                    // The name runs from offset 16 to the first zero byte; "fw.bin\0" at offsets
                    // 16 to 22 gives endOfFwFileName 22 and a 6-character name. Without a zero
                    // byte the count becomes negative, GetString throws, and parsing ends in the
                    // catch below.
                    int endOfFwFileName = 0;
                    for (int i = LENGTH_CONFIG_FILE_ENTRY_FILENAME_OFFSET; i < data.Length; i++)
                    {
                        if (data[i] == 0)
                        {
                            endOfFwFileName = i;
                            break;
                        }
                    }

                    fwFileInfo.FileName = asciiEncoding.GetString(data, LENGTH_CONFIG_FILE_ENTRY_FILENAME_OFFSET, endOfFwFileName - LENGTH_CONFIG_FILE_ENTRY_FILENAME_OFFSET);

                    if (!fileNames.ContainsKey(fwFileInfo.FileName))
                    {
                        fileNames.Add(fwFileInfo.FileName, fwFileInfo);
                    }
                }
            }
            catch (Exception excep)
            {
                SystemInstances.Engine.MessageService.Error(excep.Message);
            }
            // Closing the BinaryReader also closes the stream it wraps.
            binaryReader.Close();

            return fileNames;
        }

        /// <summary>
        /// Parses the same layout as GetFirmwareFileNamesFromConfigFile, but also keeps bus type,
        /// net id and node id. Entries are keyed by that address, so a duplicate address keeps its
        /// first entry. Exceptions are reported and the entries read so far are returned.
        /// </summary>
        private Dictionary<string, FirmwareConfigurationFileEntry> ReadContentOfConfigurationFile(Stream stream)
        {
            ASCIIEncoding asciiEncoding = new ASCIIEncoding();
            BinaryReader binaryReader = new BinaryReader(stream);

            Dictionary<string, FirmwareConfigurationFileEntry> fileNames = new Dictionary<string, FirmwareConfigurationFileEntry>();
            try
            {
                uint tmp = binaryReader.ReadUInt32();                       // Version
                tmp = binaryReader.ReadUInt32();                    // Checksumme
                uint entryCount = binaryReader.ReadUInt32();

                for (int entryIndex = 0; entryIndex < entryCount; entryIndex++)
                {
                    FirmwareConfigurationFileEntry fwFileEntry = new FirmwareConfigurationFileEntry();

                    ushort length = binaryReader.ReadUInt16();
                    byte[] data = binaryReader.ReadBytes(length);

                    // These offsets 0, 2 and 4 mirror the write order of BusType, NetId and NodeId
                    // in CreateFirmwareConfigurationFile.
                    fwFileEntry.BusType = BitConverter.ToUInt16(data, 0);
                    fwFileEntry.NetId = BitConverter.ToUInt16(data, 2);
                    fwFileEntry.NodeId = BitConverter.ToUInt32(data, 4);

                    try
                    {
                        int major = Convert.ToInt32(BitConverter.ToUInt16(data, 8));
                        int minor = Convert.ToInt32(BitConverter.ToUInt16(data, 10));
                        int build = Convert.ToInt32(BitConverter.ToUInt16(data, 12));
                        int revision = Convert.ToInt32(BitConverter.ToUInt16(data, 14));

                        fwFileEntry.FirmwareVersion = new Version(major, minor, build, revision);
                    }
                    catch
                    {
                        fwFileEntry.FirmwareVersion = new Version(0, 0, 0, 0);
                    }

                    int endOfFwFileName = 0;
                    for (int i = LENGTH_CONFIG_FILE_ENTRY_FILENAME_OFFSET; i < data.Length; i++)
                    {
                        if (data[i] == 0)
                        {
                            endOfFwFileName = i;
                            break;
                        }
                    }

                    fwFileEntry.FileName = asciiEncoding.GetString(data, LENGTH_CONFIG_FILE_ENTRY_FILENAME_OFFSET, endOfFwFileName - LENGTH_CONFIG_FILE_ENTRY_FILENAME_OFFSET);
                    // For bus type 64, net id 1 and node id 1001 the key is "64_1_1001".
                    string key = CreateKeyForConfigFileContentEntry(fwFileEntry.BusType, fwFileEntry.NetId, fwFileEntry.NodeId);
                    if (!fileNames.ContainsKey(key))
                    {
                        fileNames.Add(key, fwFileEntry);
                    }
                }
            }
            catch (Exception excep)
            {
                SystemInstances.Engine.MessageService.Error(excep.Message);
            }
            binaryReader.Close();

            return fileNames;
        }

        /// <summary>
        /// Joins three decimal numbers with underscores; digits never contain '_', so different
        /// address triples always give different keys.
        /// </summary>
        private string CreateKeyForConfigFileContentEntry(ushort busType, ushort netId, uint nodeId)
        {
            return string.Format("{0}_{1}_{2}", busType, netId, nodeId);
        }

        /// <summary>
        /// Maps a source name to a forward-slash path under "&lt;pathProjectDir&gt;/Firmware". A
        /// name without a dot gives null. Any name ending in "cfrm" maps to the fixed target name,
        /// e.g. "Demo.FirmwareConfigFile.cfrm" gives "&lt;dir&gt;/Firmware/FwDlConfig.cfrm", while
        /// "drive.bin" gives "&lt;dir&gt;/Firmware/drive.bin".
        /// </summary>
        public string GetFullTargetFileName(string pathProjectDir, string sourceFileName, Guid guidApplication)
        {
            if (sourceFileName.LastIndexOf(".") < 0) return null;

            if (sourceFileName.EndsWith(FIRMWARE_CONFIG_FILE_EXTENSION))
            {
                return String.Format("{0}/{1}/{2}", pathProjectDir, FIRMWARE_SUBDIRECTORY, CONFIG_FIRMWARE_FILE_NAME_ON_TARGET);
            }
            return String.Format("{0}/{1}/{2}", pathProjectDir, FIRMWARE_SUBDIRECTORY, sourceFileName);
        }

        /// <summary>
        /// The handler does not ask for its files to be downloaded ahead of the application.
        /// </summary>
        public bool DoDownloadBeforeApplication
        {
            get { return false; }
        }

        public bool NonSupportSimulationDeviceOnlineChecksum
        {
            get { return false; }
        }

        /// <summary>
        /// Applies a controller's firmware version to the project. It picks the installed firmware
        /// package whose version equals the controller's, stores version and file name on the field
        /// device, marks its firmware dirty, and then raises the change counter (older behaviour)
        /// or simply reports a change. It returns false when there is no field device, no matching
        /// package, or an exception; Upload then lists the device in the missing-firmware dialog.
        /// </summary>
        public bool SetNewVersionFromUpload(ProjectControllerDifferenceInformation versionDifference)
        {
            bool didChange = false;

            if (versionDifference == null) return false;

            int apHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;

            try
            {

                ILesFieldDevice device = APEnvironment.LanrovelLesAdapter.GetLesDevice(versionDifference.DeviceObjectGuid) as ILesFieldDevice;
                if (device == null) return false;

                FirmWarePackageManifest firmware = null;

                // Null comes back when the description's file name has no dot or its version
                // doesn't parse; in that case no package can match.
                List<FirmWarePackageManifest> firmWarePackageManifests = GetMatchingFirmwarePackageManifest(device);
                if (firmWarePackageManifests != null)
                {
                    foreach (FirmWarePackageManifest fWPackageManifest in firmWarePackageManifests)
                    {
                        if (fWPackageManifest.Version == versionDifference.ControllerConfigEntry.FirmwareVersion)
                        {
                            firmware = fWPackageManifest;
                            break;
                        }
                    }
                }
                // Version von Controller 
                string firmwareFileName = firmware?.FileName;
                if (firmware != null)
                {
                    // FirmwareVersion setzen im dev-Descr.
                    device.SetFirmwareVersion(firmware.Version.ToString());
                    if (device != null)
                    {
                        ILesFieldDevice fieldDevice = (ILesFieldDevice)device;
                        // For a .pkg description file, the stored name becomes the inner path
                        // GetPkgPath returns for the first repository module found by the manifest
                        // file name without its extension. If no module is found, the manifest's
                        // module name stays.
                        if (IsFirmwarePkgZipFile(fieldDevice.DevDescCustomItems.FirmwareFile))
                        {
                            ReadOnlyCollection<FileInfo> resultquery = APEnvironment.EngineeringSystemProvider.ModuleRepositoryAccess.GetModules(Path.GetFileNameWithoutExtension(firmware.FileName));
                            if (resultquery != null && resultquery.Count > 0)
                            {
                                firmwareFileName = GetPkgPath(resultquery[0].FullName);
                            }
                        }
                    }

                    // Setze Dirty firmware
                    device.SetFirmwareFileName(firmwareFileName);
                    // Marking the firmware dirty makes IsDirty report true, so the configuration
                    // file is rebuilt before the next download.
                    device.SetDirtyFirmware();
                    APEnvironment.LanrovelLesAdapter.SetFirmwareConfigFileHasChanged();

                    // When the device asks for it, version and file name are also copied into its
                    // device parameters.
                    if (device.CheckIfFirmwareVersionMustStoredInElreviaParameter())
                    {
                        device.TransferFirmwareInformationsToElreViaParameter(firmware.Version.ToString(), firmwareFileName);
                    }

                    // Only with the older storing behaviour is a counter parameter raised; the
                    // newer behaviour counts as changed right away.
                    if (!HasNewBahaviourOfStoringFirmwareVersion())
                    {
                        // erhöhe den Parameter 0x80000000
                        bool didLocalChange = false;
                        IMetaObject dev = null;
                        try
                        {
                            // The object is opened for modification. The finally block hands it
                            // back through SetObject in every case, committing only when
                            // didLocalChange is true.
                            dev = SystemInstances.ObjectMgr.GetObjectToModify(apHandle, versionDifference.DeviceObjectGuid);
                            if (dev != null && dev.Object is IDeviceObject)
                            {
                                foreach (IConnector conn in ((IDeviceObject)dev.Object).Connectors)
                                {
                                    if (conn.ModuleType == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave ||
                                       conn.ModuleType == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.CanSlave)
                                    {
                                        // Only the first EtherCatSlave or CanSlave connector that
                                        // has the parameter is used. Its value is parsed as a
                                        // 16-bit number and raised by one, so "3" becomes "4"; a
                                        // null or non-numeric value ends the search without a
                                        // change.
                                        if (conn.HostParameterSet.GetParameter(PAR_ID_FIRMWARE_CHANGED) != null)
                                        {
                                            IParameter parChanged = conn.HostParameterSet.GetParameter(PAR_ID_FIRMWARE_CHANGED);
                                            if (parChanged.Value == null) break;
                                            short value = 0;
                                            if (!Int16.TryParse(parChanged.Value, out value)) break;
                                            value++;
                                            parChanged.Value = value.ToString();
                                            didLocalChange = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        finally
                        {
                            if (dev != null && dev.IsToModify)
                            {
                                SystemInstances.ObjectMgr.SetObject(dev, didLocalChange, null);
                            }
                        }

                        // Only a raised counter counts as a change in the older behaviour;
                        // otherwise the method returns false even though the device was already
                        // updated above.
                        if (didLocalChange)
                        {
                            didChange = true;
                        }
                    }
                    else
                    {
                        didChange = true;
                    }
                }
            }
            catch (Exception excep)
            {

                SystemInstances.Engine.MessageService.Error(string.Format("An error occurs in methode FirmwareFiles.SetNewVersionFromUpload\n\nError Message:\n{0}", excep.Message));
                didChange = false;
            }

            return didChange;
        }

        public static bool HasNewBahaviourOfStoringFirmwareVersion()
        {
            Version version = ((ICompilerVersionManager4)ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(ICompilerVersionManager).FullName)).CompilerVersionToUse(SystemInstances.Engine.Projects.PrimaryProject.Handle);
            if (version == null) return false;
            if (version.Minor < 5) return false;           // Miner-Version ist kleiner 3.5.x.x          alte Logik
            if (version.Minor > 5) return true;            // Miner-Version ist größer 3.5.x.x           neue Logik
            if (version.Build < 3) return false;           // Miner-Version ist gleich 3.5.0.x ist die Chanceflag entscheidend 0=Versionsnummer wird gemerkt 1=alte Verhalten (kann nur im Build-Argument gesetzt werden)
            return true;                                   // Build-Nummer ist größer gleich 3 neu
        }

        /// <summary>
        /// Lists one FirmwareFileNameInfo per slave with firmware download. Each holds the device
        /// GUID, the full description name, its short file name and the current version. Any
        /// exception, such as a version text that doesn't parse, discards everything collected and
        /// returns an empty list.
        /// </summary>
        public List<FileInformation> GetAllFileNamesFromApplication(Guid guidApplication)
        {
            List<FileInformation> firmwareFileNames = new List<FileInformation>();

            try
            {
                foreach (IDevDescCustomItemsSlaveInfos slaveWithFirmwareDownload in APEnvironment.LanrovelLesAdapter.ReadAllDevDescCustomItems(guidApplication))
                {
                    if (slaveWithFirmwareDownload.DescCustomItems.HasFirmwareDownload && slaveWithFirmwareDownload.LesDevice is ILesFieldDevice)
                    {
                        string firmwareFileName = GetFirmwareFileName(slaveWithFirmwareDownload);
                        if (firmwareFileName != null)
                        {
                            FirmwareFileNameInfo info = new FirmwareFileNameInfo(slaveWithFirmwareDownload.LesDevice.DeviceObjectGuid, firmwareFileName, Path.GetFileName(firmwareFileName));
                            info.FirmwareVersion = new Version(((ILesFieldDevice)slaveWithFirmwareDownload.LesDevice).GetFirmwareVersion());
                            firmwareFileNames.Add(info);
                        }
                    }
                }
            }
            catch { return new List<FileInformation>(); }

            return firmwareFileNames;
        }

        public static bool IsFirmwarePkgZipFile(string firmwareFileName)
        {
            // The extension is compared after lowercasing, so "FW.PKG" counts; a null name throws
            // on ToLower.
            return Path.GetExtension(firmwareFileName.ToLower()) == ".pkg";
        }

        /// <summary>
        /// Builds the download name of a package firmware from the first segment of its description
        /// path: "fw.tar.gz\fw.pkg" gives "fw.tar.gz.pkg". A path with no separator gives null.
        /// </summary>
        private static string CreateTargetFileNameForPkgFile(string firmwareFileNameFromDevDesc)
        {
            string[] splittedPath = firmwareFileNameFromDevDesc.Split(new char[] { '\\', '/' });
            if (splittedPath.Length >= 2)
            {
                return splittedPath[0] + ".pkg";
            }
            return null;
        }

        /// <summary>
        /// Returns the bytes of the first .pkg entry inside a gzip-compressed tar archive. It
        /// returns null when the name doesn't end with ".tar.gz" (case-sensitive), when no .pkg
        /// entry exists, or on any error. The entry is read fully into memory, with its length cast
        /// to int.
        /// </summary>
        private static byte[] GetFirmwarePkgFromZipFile(string fullFirmwareFileName)
        {
            if (!fullFirmwareFileName.EndsWith(".tar.gz")) return null;


            byte[] result = null;
            try
            {
                AbstractFile gzipFile = new GZippedFile(new DiskFile(fullFirmwareFileName));
                TarArchive tarArchive = new TarArchive(gzipFile);

                foreach (AbstractFile abstractFile in tarArchive.GetFiles(true))
                {
                    if (Path.GetExtension(abstractFile.Name).ToLower() == ".pkg")
                    {
                        BinaryReader binaryReader = new BinaryReader(abstractFile.OpenRead());
                        result = binaryReader.ReadBytes((int)binaryReader.BaseStream.Length);
                        binaryReader.Close();
                        return result;
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }

            return null;
        }
        /// <summary>
        /// outputs a string like this "xxxx.tar.gz\xxxx.pkg"
        /// </summary>
        /// <param name="fullFirmwareFileName"></param>
        /// <returns></returns>
        public static string GetPkgPath(string fullFirmwareFileName)
        {
            // The returned path joins the archive's file name, the gzip file's Name and the name
            // of the first .pkg in the tar. It returns null for input not ending in ".tar.gz",
            // when there is no .pkg, or on any error.
            string firmwareFileName = Path.GetFileName(fullFirmwareFileName);
            if (!fullFirmwareFileName.EndsWith(".tar.gz")) return null;
            try
            {
                GZippedFile gZFileName = new GZippedFile(new DiskFile(fullFirmwareFileName));
                firmwareFileName = Path.Combine(firmwareFileName, gZFileName.Name);
                TarArchive tarArchive = new TarArchive(gZFileName);

                foreach (AbstractFile abstractFile in tarArchive.GetFiles(true))
                {
                    if (Path.GetExtension(abstractFile.Name).ToLower() == ".pkg")
                    {
                        return Path.Combine(firmwareFileName, abstractFile.Name);
                    }
                }
            }
            catch
            {
                return null;
            }

            return null;
        }

        /// <summary>
        /// Looks a firmware name up in the module repository. A ".pkg" name is searched without its
        /// extension, any other name as given; the first hit is returned, or null when there is
        /// none.
        /// </summary>
        public FileInfo GetFirmwareFile(string firmwareFileName)
        {
            IModuleRepositoryAccess moduleRepositoryAccess = APEnvironment.EngineeringSystemProvider.ModuleRepositoryAccess;

            ReadOnlyCollection<FileInfo> resultquery;
            if (Path.GetExtension(firmwareFileName).ToLower() == ".pkg")
            {
                resultquery = moduleRepositoryAccess.GetModules(Path.GetFileNameWithoutExtension(firmwareFileName));
            }
            else
            {
                resultquery = moduleRepositoryAccess.GetModules(firmwareFileName);
            }

            if (resultquery.Count != 0)
            {
                return new FileInfo(resultquery[0].FullName);
            }

            return null;
        }

        /// <summary>
        /// Download file information extended with the firmware version and the full file name from
        /// the device description. The parameterless constructor starts with an empty GUID and a
        /// null name, which the parsers fill in afterwards.
        /// </summary>
        public class FirmwareFileNameInfo : FileInformation
        {
            public Version FirmwareVersion;
            public string FullFileNameInDevDesc;

            public FirmwareFileNameInfo()
                : base(Guid.Empty, null)
            { }

            public FirmwareFileNameInfo(Guid deviceObjectGuid, string fullFileNameInDevDesc, string fileName)
                : base(deviceObjectGuid, fileName)
            {
                FullFileNameInDevDesc = fullFileNameInDevDesc;
            }

            public FirmwareFileNameInfo(string fileName)
                : base(Guid.Empty, fileName)
            { }
        }

        /// <summary>
        /// FileNamesForDownload starts as null and must be assigned a list before anything is
        /// added.
        /// </summary>
        public class DownloadFilesInformations
        {
            public string ConfigFileName;                                            // Name der Config-Datei, die heruntergeladen werden muss
            public string TargetDirectory;                                           // Zielverzeichnis, in das die angegebenen Dateien heruntergeladen werden müssen
            public List<FirmwareFileNameInfo> FileNamesForDownload = null;
        }

        /// <summary>
        /// CreateFiles treats only FAILED as an error. NO_FIRMWARE_FILES means every configuration
        /// file was deleted because no slave needs firmware.
        /// </summary>
        public enum FirmwareConfigFileResult
        {
            OK,
            FAILED,
            NO_FIRMWARE_FILES
        }

        /// <summary>
        /// Finds installed firmware packages for a field device. A manifest qualifies when its
        /// content is "Firmware", its package name starts with the device's identification prefix,
        /// the version after the first 'V' parses and IsFirmwareMatching accepts it; the first
        /// module with the right ending is taken. Returns null for a description file name without
        /// a dot or a version that doesn't parse, otherwise a possibly empty list.
        /// </summary>
        public static List<FirmWarePackageManifest> GetMatchingFirmwarePackageManifest(ILesFieldDevice lesFieldDevice)
        {
            List<FirmWarePackageManifest> firmWarePackageManifests = new List<FirmWarePackageManifest>();

            Lanrovel.Engineering.PackageManagement.Contracts.Services.IModuleRepositoryAccess moduleRepositoryAccess = APEnvironment.EngineeringSystemProvider.ModuleRepositoryAccess;
            Lanrovel.Engineering.PackageManagement.Contracts.Services.IModuleRepository moduleRepository = APEnvironment.EngineeringSystemProvider.ModuleRepository;
            Lanrovel.Engineering.PackageDictionaries.Dictionary.PackageDictionary availablePackageDicionary = moduleRepositoryAccess.InstalledPackagesDictionary;

            int posDot = lesFieldDevice.DevDescCustomItems.FirmwareFile.LastIndexOf('.');
            if (posDot < 0) return null;
            string fileExtension = lesFieldDevice.DevDescCustomItems.FirmwareFile.Substring(posDot);
            // For a .pkg description file the module to pick must end in "tar.gz"; otherwise it
            // must end with the description file's own extension, such as ".bin".
            if (fileExtension.ToLower() == ".pkg") fileExtension = "tar.gz";
            Version deviceDefaultFirmwareVersion;
            try
            {
                // A description version that doesn't parse makes the method return null.
                deviceDefaultFirmwareVersion = new Version(lesFieldDevice.DevDescCustomItems.FirmwareVersion);
            }
            catch
            { return null; }

            foreach (PackageManifest manifest in availablePackageDicionary.PackageManifests)
            {
                // The prefix must match at position 0 using ordinal comparison; an empty or
                // missing prefix excludes every manifest.
                if (manifest.Content == CONTENT_FIRMWARE && !string.IsNullOrEmpty(lesFieldDevice.DevDescCustomItems.FirmwarePackageIdentificationPrefix) && manifest.PackageName.Text.IndexOf(lesFieldDevice.DevDescCustomItems.FirmwarePackageIdentificationPrefix, StringComparison.Ordinal) == 0)
                {
                    string versionText = manifest.PackageName.Text.Substring(lesFieldDevice.DevDescCustomItems.FirmwarePackageIdentificationPrefix.Length);
                    int posV = versionText.IndexOf('V');
                    if (posV != -1)
                    {
                        try
                        {
                            Version firmwareVersion = new Version(versionText.Substring(posV + 1));
                            if (lesFieldDevice.IsFirmwareMatching(firmwareVersion))
                            {
                                // Only the first module of a manifest whose name ends with the
                                // wanted extension is recorded for that version.
                                foreach (PackageModule module in manifest.Modules)
                                {
                                    if (module.Name.EndsWith(fileExtension))
                                    {
                                        firmWarePackageManifests.Add(new FirmWarePackageManifest(firmwareVersion, module.Name));
                                        break;
                                    }
                                }
                            }
                        }
                        catch { }
                    }
                }
            }

            return firmWarePackageManifests;
        }


        /// <summary>
        /// Pairs a package firmware version with the module file name it ships in;
        /// SetNewVersionFromUpload selects one of these by version.
        /// </summary>
        public class FirmWarePackageManifest
        {
            public Version Version;
            public string FileName;


            public FirmWarePackageManifest(Version version, string fileName)
            {
                Version = version;
                FileName = fileName;
            }

            public override string ToString()
            {
                return this.VersionAsString();
            }

            public string VersionAsString()
            {
                return String.Format("{0:00}.{1:00}.{2:00}.{3:00}", this.Version.Major, this.Version.Minor, this.Version.Build, this.Version.Revision);
            }

            /// <summary>
            /// Same format for any given version, without needing a manifest instance.
            /// </summary>
            public static string VersionAsString(Version version)
            {
                return String.Format("{0:00}.{1:00}.{2:00}.{3:00}", version.Major, version.Minor, version.Build, version.Revision);
            }
        }

        public void GetRowInformation(IProjectControllerDifference projectControllerDifference, out string typeDescription, out string name, out string projectContent, out string controllerContent)
        {
            typeDescription = Resources.DownloadUploadFileTypeFirmware;
            name = "";
            projectContent = "";
            controllerContent = "";

            ProjectControllerDifferenceInformation projectFileHandlerDifferenceInformation = projectControllerDifference.ProjectControllerDifferenceInformation as ProjectControllerDifferenceInformation;

            if (projectFileHandlerDifferenceInformation != null)
            {
                name = String.Format(Resources.DownloadUploadDlgFieldDeviceName, projectFileHandlerDifferenceInformation.DeviceName);

                if (projectFileHandlerDifferenceInformation.PlcProjectConfigEntry?.FirmwareVersion != null)
                {
                    projectContent = "V" + projectFileHandlerDifferenceInformation.PlcProjectConfigEntry?.FirmwareVersion.ToString();
                }

                if (projectFileHandlerDifferenceInformation.ControllerConfigEntry.FirmwareVersion != null)
                {
                    controllerContent = "V" + projectFileHandlerDifferenceInformation.ControllerConfigEntry.FirmwareVersion.ToString();
                }
            }
        }

        /// <summary>
        /// Details are never enabled for firmware rows, which matches the empty ShowDetailDialog
        /// below.
        /// </summary>
        public bool GetDetailEnableState(IProjectControllerDifference projectControllerDifference)
        {
            return false;
        }


        public void ShowDetailDialog(IOnlineDevice onlineDevice, IProjectControllerDifference projectControllerDifference)
        {
        }

        public void Download(IOnlineDevice onlineDevice, Guid guidApplication, IOnlineTargetSupportedFunctions onlineTargetSupportedFunctions, List<IProjectControllerDifference> projectControllerDifferences)
        {
            // The differences and supported functions are not used; the call goes to the
            // five-argument Download overload with false, false and null.
            Download(onlineDevice, guidApplication, false, false, null);
        }

        /// <summary>
        /// Applies each controller version to the project. A success fires the plugin's
        /// firmware-changed event for that device, and a false result is collected. An exception is
        /// reported, but that difference is not collected.
        /// </summary>
        public void Upload(IOnlineDevice onlineDevice, Guid guidApplication, IOnlineTargetSupportedFunctions onlineTargetSupportedFunctions, List<IProjectControllerDifference> projectControllerDifferences)
        {
            List<ProjectControllerDifferenceInformation> notHandledVersionDifferences = new List<ProjectControllerDifferenceInformation>();

            foreach (IProjectControllerDifference projectControllerDifference in projectControllerDifferences)
            {
                ProjectControllerDifferenceInformation versionDifference = projectControllerDifference.ProjectControllerDifferenceInformation as ProjectControllerDifferenceInformation;
                if (versionDifference != null)
                {
                    try
                    {
                        if (SetNewVersionFromUpload(versionDifference))
                        {
                            ((Plugin)APEnvironment.LanrovelFirmware).FireEventOnFirmwareWasChangedByUploadFromController(versionDifference.DeviceObjectGuid);
                        }
                        else
                        {
                            notHandledVersionDifferences.Add(versionDifference);
                        }
                    }
                    catch (Exception excep)
                    {
                        SystemInstances.Engine.MessageService.Error("Internal error in FirmwareFiles.SetNewVersionFromUpload\n\nError Message:\n" + excep.Message);
                    }
                }
            }

            if (notHandledVersionDifferences.Count > 0)
            {
                // The collected differences, whose controller version has no installed package,
                // are shown in a modal dialog owned by the main frame form.
                MissingFirmwareInPackageManager missingFirmwareInPackageManager = new MissingFirmwareInPackageManager();
                missingFirmwareInPackageManager.Init(notHandledVersionDifferences);
                missingFirmwareInPackageManager.ShowDialog(SystemInstances.FrameForm);
            }
        }
    }
}
