using Lanrovel.Engineering.ApplicationData.Contracts.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Lanrovel.Engineering.Compression.FileSystem;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Compression.FileSystem.Folder;
using Lanrovel.Engineering;
using Lanrovel.Model.Device;
using DorsaVo;

namespace Lanrovel.Implementations.ApplicationData {
    /// <summary>
    /// Tools class for compiled binary program files of the PLC from project point of view
    /// </summary>
    internal class BinProgramData : IApplicationDataFileBin {
        #region Private members

        private const int NumberOfBinProgramData = 1;
        private readonly ApplicationDataType dataType = new ApplicationDataType();

        /// <summary>
        /// Stays empty when the file is missing or cannot be parsed, so every lookup then returns
        /// null.
        /// </summary>
        private IDictionary<ApplicationDataIndex, string> data;

        private BinProgramFileHandler binProgramFileHandler;

        private IDeviceDescription detectedDeviceDescription;

        #endregion Private members

        #region setter functions for IApplicationDataFile members

        /// <summary>
        /// Returns full data file names
        /// </summary>
        public Engineering.IReadOnlyCollection<string> ApplicationDataFiles {
            get {
                if (!string.IsNullOrEmpty(FullFileName)) {
                    return new ReadOnlyCollection<string>(new[] { FullFileName });
                }

                return null;
            }
        }

        /// <summary>
        /// Returns the data files as abstract files
        /// </summary>
        public Engineering.IReadOnlyCollection<AbstractFile> ApplicationDataAbstractFiles {
            get {
                if (!string.IsNullOrEmpty(FullFileName)) {
                    // A new DiskFile is created on each read; nothing is cached.
                    return new ReadOnlyCollection<AbstractFile>(new AbstractFile[]{new DiskFile(FullFileName)});
                }

                return null;
            }
        }
        /// <summary>
        /// Returns a associative array with safety data
        /// </summary>
        /// <remarks>There is no safety data for this instance: just return null in that case</remarks>
        public IDictionary<AbstractFile, string> SafetyDataAbstractFiles {
            get { return null; }
        }
        /// <summary>
        /// Returns the number of data files
        /// </summary>
        public int NumberOfAppearance {
            get { return NumberOfBinProgramData; }
        }

        /// <summary>
        /// Full file name of the file
        /// </summary>
        public string FullFileName { get; set; }
        #endregion setter functions for IApplicationDataFile members

        /// <summary>
        /// Returns data description about the used loader file (AData.xml)
        /// </summary>
        public ApplicationDataType DataType {
            get { return dataType; }
        }

        #region Operational functions

        /// <summary>
        /// Checks if file is addable for an AData set
        /// </summary>
        /// <param name="applicationDataFiles">Reference of AData set</param>
        /// <returns>Cause and information as string</returns>
        public IResult<int> Addable(IApplicationDataSet applicationDataFiles) {
            // File state?
            if (!FileState) {
                // Checked before the null set test, so a bad file is reported even when no set is
                // given.
                return new Result<int>((int)BasicApplicationDataErrors.GenericProblemInAnyFile,
                    new[] { DataType.Extension, FileStateErrorIndex.ToString(CultureInfo.InvariantCulture) });
            }

            if (applicationDataFiles == null) {
                // Null means no problem was found.
                return null;
            }

            foreach (var applicationDataFile in applicationDataFiles.Content) {
                // Only the first other file that matches one of these types decides the result; a
                // device description with a resolvable description does not stop the loop.
                if (!applicationDataFile.Equals(this)) {
                    var emptyMessage = new[] { applicationDataFile.DataType.Name, "" };
                    if (applicationDataFile.DataType.Index == ApplicationIndexes.LdaXml) {
                        return new Result<int>((int)BasicApplicationDataErrors.MissingParameterFile, emptyMessage);
                    }
                    if (applicationDataFile.DataType.Index == ApplicationIndexes.DeviceLxd) {
                        return new Result<int>((int)BasicApplicationDataErrors.MissingFileDescriptionLxd, emptyMessage);
                    }
                    if (applicationDataFile.DataType.Index == ApplicationIndexes.BinProgram) {
                        return new Result<int>((int)BasicApplicationDataErrors.MissingBinProgram, emptyMessage);
                    }
                    if (applicationDataFile.DataType.Index == ApplicationIndexes.DeviceDescription) {
                        // For a device description the message carries this program's project name
                        // instead of the other file's type name.
                        emptyMessage[0] = GetDataText(ApplicationDataIndex.BinProgramProjectName);
                        emptyMessage[1] = "";
                        if (DeviceDescription == null) {
                            // Device description missing! This is a workaround for the case if the
                            // device description was shipped but is not installed into the system
                            return new Result<int>((int)BasicApplicationDataErrors.MissingDeviceForPrj, emptyMessage);
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns whether addable for an AData set
        /// </summary>
        /// <param name="applicationDataFiles">Reference of AData set</param>
        /// <returns>True if addable</returns>
        public bool SomethingAddable(IApplicationDataSet applicationDataFiles) {
            // No stored files created AData? So everything can be added
            if (applicationDataFiles == null) {
                return true;
            }

            var xmlExists = false;
            var ldaExists = false;

            foreach (var applicationDataFile in applicationDataFiles.Content) {
                if (!applicationDataFile.Equals(this)) {
                    // Check extra devices for file if Xml file exists it is done already (is inside AOpen)
                    if (applicationDataFile.DataType.Index == ApplicationIndexes.DeviceDescription) {
                        xmlExists = true;
                    }
                    if (applicationDataFile.DataType.Index == ApplicationIndexes.LdaArchive) {
                        ldaExists = true;
                    }
                }
            }

            // Nothing more can be added only when the set already holds both a device description
            // and an LDA file besides this one.
            return !(xmlExists && ldaExists);
        }
        #endregion Operational functions

        /// <summary>
        /// Returns the stored files information as a IReadOnlyCollection
        /// </summary>
        public Engineering.IReadOnlyCollection<IApplicationFileDisplayData> FileInfo => GetFileInfoData();

        /// <summary>
        /// Returns the data text for an specific content index
        /// </summary>
        /// <param name="index">ID of the content</param>
        /// <returns>Content as string</returns>
        public string GetDataText(ApplicationDataIndex index) {
            // Returns null both for an unknown index and for a file whose data was never filled.
            if (data != null && data.TryGetValue(index, out var result)) {
                return result;
            }

            return null;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fileName">Full file name</param>
        public BinProgramData(string fileName) {
            FullFileName = fileName;
            DataType.Name = "BIN Program file";
            DataType.Index = ApplicationIndexes.BinProgram;
            DataType.InternalIndex = ApplicationIndexes.BinProgram;
            DataType.Extension = "bin";

            // Parsing happens in the constructor, so FileState and the data are fixed for this
            // instance unless set again.
            SetFileData(fileName);
        }

        private void SetFileData(string fileName) {
            // Starts pessimistic so an early return for a missing file leaves the "not exists"
            // state.
            FileState = false;
            FileStateErrorIndex = (int)TechnologyErrorcodes.NotExists;

            data = new Dictionary<ApplicationDataIndex, string>();

            var fileInfo = new FileInfo(fileName);

            // File exists?
            if (!fileInfo.Exists) {
                return;
            }

            binProgramFileHandler = new BinProgramFileHandler(fileName);
            // Only a successful parse fills data; on failure the dictionary stays empty and the
            // error is ParseError.
            if (binProgramFileHandler != null && binProgramFileHandler.ParseSuccess) {
                // OK!
                FileState = true;
                FileStateErrorIndex = (int)TechnologyErrorcodes.NoTechnologyError;

                // Short filename
                data.Add(ApplicationDataIndex.FileName, fileInfo.Name);

                // Complete filename with path
                data.Add(ApplicationDataIndex.FilePath, fileInfo.FullName);

                // Format the date with TheCultureInfo for consistency
                var localFileInfo = File.GetCreationTime(fileInfo.FullName);
                // Example: created 5 March 2024 at 09:07 gives "05.03.2024 09:07".
                var timeStr = string.Format(CultureSettings.RegionalSettings, "{0:D2}.{1:D2}.{2:D4} {3:D2}:{4:D2}",
                                                    localFileInfo.Day, localFileInfo.Month, localFileInfo.Year, localFileInfo.Hour, localFileInfo.Minute);
                data.Add(ApplicationDataIndex.FileCreationDate, timeStr);

                data.Add(ApplicationDataIndex.BinProgramProjectName, binProgramFileHandler.ProjectName);
                data.Add(ApplicationDataIndex.BinProgramCompileInfo, binProgramFileHandler.CompileTime);
                data.Add(ApplicationDataIndex.BinProgramTarget, binProgramFileHandler.TargetId.ToString(CultureInfo.InvariantCulture));
                data.Add(ApplicationDataIndex.BinProgramUnits, binProgramFileHandler.CountUnits.ToString(CultureInfo.InvariantCulture));
                // DLAddress must be stored before the Device entry, because TargetInfo reads it
                // back from data.
                data.Add(ApplicationDataIndex.BinProgramDownloadAddress, binProgramFileHandler.DlAddress.ToString(CultureInfo.InvariantCulture));
                // Null when the download address is not one of the known values; the display then
                // shows no device text.
                data.Add(ApplicationDataIndex.BinProgramTargetSystemName, TargetInfo?.DisplayInfo);
            } else {
                FileStateErrorIndex = (int)TechnologyErrorcodes.ParseError;
            }
        }

        /// <summary>
        /// Entries appear in this fixed order and missing ones are skipped, so DataIndex, not
        /// position, identifies each line.
        /// </summary>
        private ReadOnlyCollection<IApplicationFileDisplayData> GetFileInfoData() {
            var outputCollection = new List<IApplicationFileDisplayData>();
            if (data != null) {
                var temporaryApplicationFileDisplayData = SetDataText(ApplicationDataIndex.FileName);
                if (temporaryApplicationFileDisplayData != null) {
                    outputCollection.Add(temporaryApplicationFileDisplayData);
                }

                temporaryApplicationFileDisplayData = SetDataText(ApplicationDataIndex.FilePath);
                if (temporaryApplicationFileDisplayData != null) {
                    outputCollection.Add(temporaryApplicationFileDisplayData);
                }

                temporaryApplicationFileDisplayData = SetDataText(ApplicationDataIndex.FileCreationDate);
                if (temporaryApplicationFileDisplayData != null) {
                    outputCollection.Add(temporaryApplicationFileDisplayData);
                }

                temporaryApplicationFileDisplayData = SetDataText(ApplicationDataIndex.BinProgramProjectName);
                if (temporaryApplicationFileDisplayData != null) {
                    outputCollection.Add(temporaryApplicationFileDisplayData);
                }

                temporaryApplicationFileDisplayData = SetDataText(ApplicationDataIndex.BinProgramCompileInfo);
                if (temporaryApplicationFileDisplayData != null) {
                    outputCollection.Add(temporaryApplicationFileDisplayData);
                }

                temporaryApplicationFileDisplayData = SetDataText(ApplicationDataIndex.BinProgramTarget);
                if (temporaryApplicationFileDisplayData != null) {
                    outputCollection.Add(temporaryApplicationFileDisplayData);
                }

                temporaryApplicationFileDisplayData = SetDataText(ApplicationDataIndex.BinProgramUnits);
                if (temporaryApplicationFileDisplayData != null) {
                    outputCollection.Add(temporaryApplicationFileDisplayData);
                }

                temporaryApplicationFileDisplayData = SetDataText(ApplicationDataIndex.BinProgramDownloadAddress);
                if (temporaryApplicationFileDisplayData != null) {
                    outputCollection.Add(temporaryApplicationFileDisplayData);
                }

                temporaryApplicationFileDisplayData = SetDataText(ApplicationDataIndex.BinProgramTargetSystemName);
                if (temporaryApplicationFileDisplayData != null) {
                    outputCollection.Add(temporaryApplicationFileDisplayData);
                }
            }

            return new ReadOnlyCollection<IApplicationFileDisplayData>(outputCollection);
        }

        private ApplicationFileDisplayData SetDataText(ApplicationDataIndex index) {
            var applicationFileDisplayData = new ApplicationFileDisplayData();

            // Callers must ensure data is not null; GetFileInfoData checks it first.
            if (data.TryGetValue(index, out var result)) {
                applicationFileDisplayData.DataText = result;
                applicationFileDisplayData.DataIndex = (int)index;
                return applicationFileDisplayData;
            }

            return null;
        }

        /// <summary>
        /// Returns True if file state is OK
        /// </summary>
        public bool FileState { get; set; }

        /// <summary>
        /// Technology error index
        /// </summary>
        public int FileStateErrorIndex { get; set; }

        /// <summary>
        /// Returns whether protected by password
        /// </summary>
        public bool HasPassword { get; set; }

        /// <summary>
        /// Returns the stored valid password to unlock a passwort protected file (encrypted)
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Returns whether a loader password is required for this file
        /// </summary>
        public bool RequiresLoaderPassword { get; set; }

        /// <summary>
        /// Returns whether LDA has SoC safety data
        /// </summary>
        public bool LdaHasSocSafetyData => false;

        /// <summary>
        /// Returns whether this file is configured for safety file handling
        /// </summary>
        public bool SafetyFilesConfigured => false;

        /// <summary>
        /// Returns whether it has a loader password or not
        /// </summary>
        public bool HasLoaderPassword { get; set; }

        /// <summary>
        /// Returns the loader password if existing
        /// </summary>
        public byte[] LoaderPassword { get; set; }

        /// <summary>
        /// If the current version does NOT support this download it returns true
        /// </summary>
        public VersionInCompatibleReasons CurrentVersionDoesNotSupportThisDownload => 0;

        /// <summary>
        /// Returns the DiskFolder path of a specific temporary folder
        /// </summary>
        /// <example>The root [ofLoaderMemory.ldt][D:\Temp file name] gets [D:\Temp file name]</example>
        public DiskFolder TemporaryFolder { get; set; }

        #region IApplicationDataFileBin

        /// <summary>
        /// Adds application data to a temporary file and returns the complete filename
        /// </summary>
        /// <param name="applicationDataFileName">Application data file that should be added</param>
        /// <param name="resultFileName">Result binary file name</param>
        /// <returns>Full file name of the result file</returns>
        public string AddApplicationDataToBin(string applicationDataFileName, string resultFileName) {
            // Assumes a successfully parsed file; for a missing file the handler was never
            // created.
            binProgramFileHandler.InsertAppData(applicationDataFileName, resultFileName);

            return resultFileName;
        }

        public IDeviceDescription DeviceDescription {
            get {
                // The first match is cached; it is cleared only by SetBaseDeviceDescription.
                if (detectedDeviceDescription != null) {
                    return detectedDeviceDescription;
                }

                var lxdService = Engineering.SystemManager.GetService<Engineering.Device.Contracts.Services.ILxdDescriptionManager>();
                var deviceDescriptionManager = Engineering.SystemManager.GetService<Engineering.Device.Contracts.Services.IDescriptionManager>();

                var projectName = GetDataText(ApplicationDataIndex.BinProgramProjectName);

                foreach (var deviceCandidate in deviceDescriptionManager.DeviceDescriptions) {
                    var lxd = lxdService.GetLxd(deviceCandidate);
                    var targetInfo = TargetInfo;
                    // A candidate matches only if its encoded type equals the target type ignoring
                    // case and its ProjectName equals this program's project name exactly.
                    if ((targetInfo != null) && (string.Compare(lxd.Device.Identity.LanrovelSoftwareIdentification.EncodedType, targetInfo.TargetType, StringComparison.OrdinalIgnoreCase) == 0)) {
                        var lxdProjectName = lxd.Device.Identity.LanrovelSoftwareIdentification.GetPropertyValue("ProjectName");
                        // Descriptions without a ProjectName are never matched here; those are
                        // base descriptions handled by SetBaseDeviceDescription.
                        if (!string.IsNullOrEmpty(lxdProjectName) && (string.Compare(projectName, lxdProjectName, StringComparison.Ordinal) == 0)) {
                            detectedDeviceDescription = deviceCandidate;
                            return deviceCandidate;
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Sets the base device description
        /// </summary>
        public bool SetBaseDeviceDescription(IDevice device) {
            // Cleared first so a failed search leaves no earlier match cached.
            detectedDeviceDescription = null;

            var lxdService = Engineering.SystemManager.GetService<Engineering.Device.Contracts.Services.ILxdDescriptionManager>();
            var deviceDescriptionManager = Engineering.SystemManager.GetService<Engineering.Device.Contracts.Services.IDescriptionManager>();

            // get lxd for device
            var deviceLxd = lxdService.GetLxd(device);
            // A device without a project name needs no base description and is accepted as is.
            if (string.IsNullOrEmpty(deviceLxd.Identity.LanrovelSoftwareIdentification.GetPropertyValue("ProjectName"))) {
                return true;
            }

            // Picks the first project-less description whose encoded type, version and
            // DeviceVariant all equal the device's, ignoring case.
            foreach (var candidate in deviceDescriptionManager.DeviceDescriptions) {
                // get lxd for candidate
                var candidateLxd = lxdService.GetLxd(candidate);
                // check if the candidate is a base instance
                if (string.IsNullOrEmpty(candidateLxd.Device.Identity.LanrovelSoftwareIdentification.GetPropertyValue("ProjectName"))) {
                    // check if type, version and variant are equal
                    if ((string.Compare(deviceLxd.Identity.LanrovelSoftwareIdentification.EncodedType, candidateLxd.Device.Identity.LanrovelSoftwareIdentification.EncodedType, StringComparison.OrdinalIgnoreCase) == 0) &&
                        (string.Compare(deviceLxd.Identity.LanrovelSoftwareIdentification.Version, candidateLxd.Device.Identity.LanrovelSoftwareIdentification.Version, StringComparison.OrdinalIgnoreCase) == 0) &&
                        (string.Compare(deviceLxd.Identity.LanrovelSoftwareIdentification.GetPropertyValue("DeviceVariant"), candidateLxd.Device.Identity.LanrovelSoftwareIdentification.GetPropertyValue("DeviceVariant"), StringComparison.OrdinalIgnoreCase) == 0)) {
                        detectedDeviceDescription = candidate;
                        return true;
                    }
                }
            }

            // False only when the device has a project name and no matching base description
            // exists.
            return false;
        }

        /// <summary>
        /// Creates target info for a specific target ID
        /// </summary>
        /// <returns>TargetInfo instance</returns>
        /// <remarks>It is attention to give for the target version number</remarks>
        public ITargetInfo TargetInfo {
            get {
                // A new object is built on every read; the Version text is always "x.x" and is not
                // compared anywhere here.
                var target = new TargetInfo();
                // The download address picks the controller family; for example 0x60000 (393216)
                // gives the 9300 Servo PLC.
                switch (Convert.ToInt32(GetDataText(ApplicationDataIndex.BinProgramDownloadAddress), CultureInfo.InvariantCulture)) {
                    case 0x60000:
                        target.DisplayInfo = "9300 Servo PLC";
                        target.TargetType = "9300I_";
                        target.Version = "x.x";
                        break;
                    case 0x40000:
                        target.DisplayInfo = "Drive PLC / (FIF)";
                        target.TargetType = "9391I_";
                        target.Version = "x.x";
                        break;
                    case 0x70000:
                        target.DisplayInfo = "Servo Axis Module ECSxA";
                        target.TargetType = "93CAI_";
                        target.Version = "x.x";
                        break;
                    default:
                        // Target devices not known (or even supported)
                        return null;
                }

                return target;
            }
        }
        #endregion
        #region Dummy functions for IO-Link
        /// <summary>
        /// Returns full data file names
        /// </summary>
        public Engineering.IReadOnlyCollection<AbstractFile> IoLinkDataAbstractFiles {
            get { return null; }
        }
        public string LdaEncodedType {
            get { return null; }
        }
        public void ActivateFileCaching(bool readFilesNow = false) {
            //dummy function since no caching for this file needed
        }
        #endregion
    }
}
