/*
 * Wraps one device application archive file (extension "lda") for the application data framework.
 * The constructor reads display metadata and the safety and password settings from the archive
 * once. The file collections (load files, safety files, IO-Link files) are pulled from the archive
 * through the IDeviceApplicationBuilder service each time their getters run, and each is copied
 * into in-memory folders, with a pta.tar.gz entry repacked as PTA.zip when possible. Calling
 * ActivateFileCaching switches the getters to returning whatever was last read, so it must come
 * before the reads that should be kept. Addable checks whether this archive may join a data set
 * and reports refusals as numbered results.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;


using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationData.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using Lanrovel.Engineering.Strings;
using Xceed.GZip;
using Xceed.Tar;
using Lanrovel.Engineering.Compression.FileSystem;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Compression.FileSystem.Folder;
using Lanrovel.Engineering.Compression.Zip;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.ApplicationData
{
    internal class LDeviceApplicationData : IApplicationDataFile, IApplicationDataParameterChangeable
    {
        /// <summary>
        /// Single instance returned by DataType; the constructor fills its name, index, internal
        /// index and extension through both the field and the property, which refer to the same
        /// object.
        /// </summary>
        private readonly ApplicationDataType dataType = new ApplicationDataType();

        /// <summary>
        /// Returned by NumberOfAppearance; Addable likewise admits no file other than this one in a
        /// set.
        /// </summary>
        private const int NumberOfLdaArchive = 1;

        /// <summary>
        /// Display metadata keyed by index, rebuilt by SetFileData. A key is present only when the
        /// archive supplied that value, so GetDataText and GetFileInfoData treat a missing key as
        /// nothing to show.
        /// </summary>
        private IDictionary<ApplicationDataIndex, string> data;

        /// <summary>
        /// Application data files
        /// </summary>
        private bool applicationDataAbstractFilesAlreadyRead;

        /// <summary>
        /// Last result of ReadApplicationDataAbstractFiles; it is returned without re-reading only
        /// while fileCaching is on and the matching read flag is set.
        /// </summary>
        private Lanrovel.Engineering.IReadOnlyCollection<AbstractFile> applicationDataAbstractFiles;

        /// <summary>
        /// Soc safety data
        /// </summary>
        private bool safetyDataAbstractFilesAlreadyRead;

        /// <summary>
        /// Safety files mapped to the name under which each is transferred; null when the last read
        /// matched no file.
        /// </summary>
        private IDictionary<AbstractFile, string> safetyDataAbstractFiles;

        /// <summary>
        /// Set by ActivateFileCaching and never cleared here; until then every collection getter
        /// re-opens the archive.
        /// </summary>
        private bool fileCaching;

        /// <summary>
        /// File name to transfer name for the safety files listed in the archive. SetFileData
        /// creates it only when safe parameters are to be downloaded and the list is not empty;
        /// otherwise it stays null and ReadSafetyDataAbstractFiles selects nothing.
        /// </summary>
        private IDictionary<string, string> safetyFilesFromList;
        /// <summary>
        /// Set by ReadIoLinkFiles; together with fileCaching it makes IoLinkDataAbstractFiles
        /// return the stored collection.
        /// </summary>
        private bool ioLinkDataAbstractFilesAlreadyRead;

        private Lanrovel.Engineering.IReadOnlyCollection<AbstractFile> ioLinkDataAbstractFiles;

        /// <summary>
        /// FullFileName must be set before SetInternalApplicationIndex, because that call reads the
        /// load files through ApplicationDataAbstractFiles. The compatibility reason is reset to
        /// None before SetFileData, which may raise it. The boolean result of SetFileData is
        /// discarded, so failure shows up only through FileState.
        /// </summary>
        public LDeviceApplicationData(string fileName)
        {
            FullFileName = fileName;
            DataType.Name = "Device application";
            DataType.Index = ApplicationIndexes.LdaArchive;
            // This read happens while fileCaching is still off, but it still stores the collection
            // and sets its read flag. A later ActivateFileCaching(true) therefore keeps this
            // result instead of reading the load files again.
            dataType.InternalIndex = SetInternalApplicationIndex(ApplicationIndexes.LdaArchive);
            DataType.Extension = "lda";
            CurrentVersionDoesNotSupportThisDownload = VersionInCompatibleReasons.None;
            SetFileData(fileName);
        }

        /// <summary>
        /// An archive that opens but holds no load files apart from the two excluded XML names gets
        /// SafetyDataAndDeviceLogic as its internal index. If the archive cannot be opened (null
        /// collection), or the index is anything else, the index passes through unchanged.
        /// </summary>
        private ApplicationIndexes SetInternalApplicationIndex(ApplicationIndexes originApplicationIndex)
        {
            if (originApplicationIndex == ApplicationIndexes.LdaArchive)
            {
                var appDataFiles = ApplicationDataAbstractFiles;
                if (appDataFiles != null && appDataFiles.Count == 0)
                {
                    return ApplicationIndexes.SafetyDataAndDeviceLogic;
                }
            }
            return originApplicationIndex;
        }

        #region IApplicationDataFile

        public string FullFileName { get; set; }

        public ApplicationDataType DataType
        {
            get { return dataType; }
        }

        /// <summary>
        /// The list of files in the device application (for visualization)
        /// </summary>
        public Lanrovel.Engineering.IReadOnlyCollection<string> ApplicationDataFiles
        {
            // Opens the archive on every call and returns only the names of its load files,
            // skipping ProjectExportList.xml and UserPar.xml in any letter case; no file contents
            // are read. Returns null when no file name is set or the builder cannot open the file.
            get
            {
                if (string.IsNullOrEmpty(FullFileName))
                {
                    return null;
                }
                var applicationBuilder = SystemManager.GetService<IDeviceApplicationBuilder>();
                var ldaFile = applicationBuilder.Open(new FileInfo(FullFileName));
                if (ldaFile == null)
                {
                    return null;
                }
                var files = applicationBuilder.GetFiles(ldaFile, Lanrovel.Engineering.DeviceApplication.Contracts.Model.FileType.LoadFile);
                var filesReturn = new List<string>();
                foreach (var file in files)
                {
                    if ((string.Compare(file.FileName, "ProjectExportList.xml", StringComparison.OrdinalIgnoreCase) != 0)
                        && (string.Compare(file.FileName, "UserPar.xml", StringComparison.OrdinalIgnoreCase) != 0))
                    {
                        filesReturn.Add(file.FileName);
                    }
                }
                Lanrovel.Engineering.IReadOnlyCollection<string> ro = new ReadOnlyCollection<string>(filesReturn);
                return ro;
            }
        }

        /// <summary>
        /// Copies every load file except the two XML lists into a fresh MemoryFolder and returns
        /// what that folder holds. The name pta.tar.gz is compared case-sensitively, and for it the
        /// || short-circuit first tries RePackAndAddToMemFolder. Only when that returns false is
        /// the raw archive copied under its own name, so a successful repack leaves PTA.zip in
        /// place of pta.tar.gz.
        /// </summary>
        private Lanrovel.Engineering.IReadOnlyCollection<AbstractFile> ReadApplicationDataAbstractFiles(
            Lanrovel.Engineering.DeviceApplication.Contracts.Model.IDeviceApplication deviceApplication,
            IDeviceApplicationBuilder deviceApplicationBuilder)
        {
            var files = new List<AbstractFile>();
            IEnumerable<Lanrovel.Engineering.DeviceApplication.Contracts.Model.IFileInformation> filesRead = deviceApplicationBuilder.GetFiles(deviceApplication,
                Lanrovel.Engineering.DeviceApplication.Contracts.Model.FileType.LoadFile);
            // use memory file folder because there is a problem in FetchResult to read MemoryFile from current folder
            var memFolder = new MemoryFolder();
            foreach (var file in filesRead)
            {
                if ((string.Compare(file.FileName, "ProjectExportList.xml", StringComparison.OrdinalIgnoreCase) != 0)
                    && (string.Compare(file.FileName, "UserPar.xml", StringComparison.OrdinalIgnoreCase) != 0))
                {
                    if ((!file.FileName.Equals(@"pta.tar.gz")) ||
                        (!RePackAndAddToMemFolder(file, memFolder, deviceApplication, deviceApplicationBuilder)))
                    {
                        // Each entry is streamed from the builder into a memory file of the same
                        // name, and both streams are closed explicitly after the copy.
                        Stream osPta = memFolder.CreateFile(file.FileName, true).OpenWrite(true);
                        Stream isPta = deviceApplicationBuilder.OpenFile(deviceApplication, file);
                        isPta.CopyTo(osPta);
                        osPta.Close();
                        isPta.Close();
                    }
                }
            }
            files.AddRange(memFolder.GetFiles(true));
            // Marks the load files as read even when none were found, so with caching on an empty
            // collection is returned from then on.
            applicationDataAbstractFilesAlreadyRead = true;
            Lanrovel.Engineering.IReadOnlyCollection<AbstractFile> ro = new ReadOnlyCollection<AbstractFile>(files);
            return ro;
        }

        /// <summary>
        /// Application data files
        /// containing:
        /// 1. Ident
        /// 2. {Application}.lpb
        /// 3. {Application}.lpl
        /// 4. Description files
        /// etc..
        /// but not
        /// 1. UserPar.xml
        /// 2. ProjectExportList.xml
        /// </summary>
        public Lanrovel.Engineering.IReadOnlyCollection<AbstractFile> ApplicationDataAbstractFiles
        {
            get
            {
                // Both conditions are needed: without ActivateFileCaching the archive is opened
                // and all load files copied again on each access, even though the constructor has
                // already set the read flag.
                if (fileCaching && applicationDataAbstractFilesAlreadyRead)
                {
                    return applicationDataAbstractFiles;
                }
                if (string.IsNullOrEmpty(FullFileName))
                {
                    return null;
                }
                var applicationBuilder = SystemManager.GetService<IDeviceApplicationBuilder>();
                // The service lookup is null-conditional here, so a missing builder yields null
                // just like an unopenable file.
                var ldaFile = applicationBuilder?.Open(new FileInfo(FullFileName));
                if (ldaFile == null)
                {
                    return null;
                }
                applicationDataAbstractFiles = ReadApplicationDataAbstractFiles(ldaFile, applicationBuilder);
                return applicationDataAbstractFiles;
            }
        }

        /// <summary>
        /// Returns true once pta.tar.gz from the archive has been expanded and its contents written
        /// into PTA.zip inside memFolder. Any exception returns false instead, which sends the
        /// caller back to copying the raw file. All intermediate work happens in a separate memory
        /// folder.
        /// </summary>
        private static bool RePackAndAddToMemFolder(
            Lanrovel.Engineering.DeviceApplication.Contracts.Model.IFileInformation file,
            AbstractFolder memFolder, Lanrovel.Engineering.DeviceApplication.Contracts.Model.IDeviceApplication deviceApplicationFile,
            IDeviceApplicationBuilder deviceApplicationBuilder)
        {
            /*
             * xceed variables to read, re-pack and add zip
             */
            MemoryFolder ramDisk = null; 
            AbstractFolder newTempFolder = null;
            AbstractFile pta = null;
            AbstractFolder ptaFolder = null;
            try
            {
                // Both library licence keys are set before any tar, gzip or zip object is created.
                Xceed.Zip.Licenser.LicenseKey = Text.XceedZip70;
                Xceed.Tar.Licenser.LicenseKey = Text.XceedZip70;

                ramDisk = new MemoryFolder("MyRamDisk", "RePack");
                newTempFolder = ramDisk.CreateFolder("TempPtaTarGz");
                pta = newTempFolder.CreateFile("pta.tar.gz", true);
                // The gzip tar entry is first copied into its own memory file because the archive
                // readers below work on an AbstractFile rather than on the builder's stream.
                Stream ocPta = pta.OpenWrite(true);
                Stream icPta = deviceApplicationBuilder.OpenFile(deviceApplicationFile, file);
                icPta.CopyTo(ocPta);
                ocPta.Close();
                icPta.Close();
                // The tar reader is layered over the gzip wrapper, so one copy call both
                // decompresses and unpacks; the extracted tree goes into the Extraction folder.
                var ptaGz = new TarArchive(new GZippedFile(pta));
                ptaFolder = ramDisk.CreateFolder("Extraction");
                ptaGz.CopyFilesTo(ptaFolder, true, true);
                // write pta to zip and add to memfolder
                var ptaZip = memFolder.CreateFile("PTA.zip", true);
                // If a PTA.zip entry exists at this point it is deleted, so the ZipArchive is
                // built from nothing rather than on top of earlier content.
                if (ptaZip.Exists)
                {
                    ptaZip.Delete();
                }
                var newZip = new ZipArchive(ptaZip);
                // AutoBatchUpdate groups all additions into one update of the zip, which is
                // written when the using block disposes it.
                using (var autoBatchUpdate = new AutoBatchUpdate(newZip))
                {
                    ptaFolder.CopyFilesTo(newZip, true, true);
                }
                return true;
            }
            catch
            {
                return false;
            }
            finally 
            {
                // Temporary items are removed whether the repack succeeded or failed. The
                // null-conditional calls cover an exception raised before a variable was assigned.
                // PTA.zip lives in memFolder, not in ramDisk, so it survives this cleanup.
                ptaFolder?.Delete();
                pta?.Delete();
                newTempFolder?.Delete();
                ramDisk?.Delete();
            }
        }

        /// <summary>
        /// Takes only SafetyFile entries whose name is a key in safetyFilesFromList, always leaving
        /// out Loader.pwd in any letter case. Each match is copied into its own MemoryFile and
        /// keyed to its transfer name. The name lookup uses the default string comparer of that
        /// dictionary, so it is case-sensitive.
        /// </summary>
        private IDictionary<AbstractFile, string> ReadSafetyDataAbstractFiles(Lanrovel.Engineering.DeviceApplication.Contracts.Model.IDeviceApplication deviceApplication,
            IDeviceApplicationBuilder deviceApplicationBuilder)
        {
            var files = new Dictionary<AbstractFile, string>();
            foreach (Lanrovel.Engineering.DeviceApplication.Contracts.Model.IFileInformation file in
                deviceApplicationBuilder.GetFiles(deviceApplication, Lanrovel.Engineering.DeviceApplication.Contracts.Model.FileType.SafetyFile))
            {
                string transferName;
                if ((string.Compare(file.FileName, "Loader.pwd", StringComparison.OrdinalIgnoreCase) != 0) && 
                    safetyFilesFromList != null &&
                    safetyFilesFromList.TryGetValue(file.FileName, out transferName))
                {
                    MemoryFile memFile = new MemoryFile();
                    var memFileStream = memFile.CreateWrite();
                    Stream fileInput = deviceApplicationBuilder.OpenFile(deviceApplication, file);
                    fileInput.CopyTo(memFileStream);
                    memFileStream.Close();
                    fileInput.Close();
                    files.Add(memFile, transferName);
                }

            }
            // The read flag is set before the empty check, so with caching on, an archive without
            // matching safety files keeps returning null rather than an empty dictionary.
            safetyDataAbstractFilesAlreadyRead = true;
            if (files.Any() == false)
            {
                return null;
            }
            return files;
        }

        /// <summary>
        /// All files inside soc\infsdata.tar.gz (in this case .gz is not unzipped).
        /// These are *.dom files
        /// </summary>
        public IDictionary<AbstractFile, string> SafetyDataAbstractFiles
        {
            get
            {
                // Same caching rule as ApplicationDataAbstractFiles, but the constructor does not
                // read safety files, so the first access always reads.
                if (fileCaching && safetyDataAbstractFilesAlreadyRead)
                {
                    return safetyDataAbstractFiles;
                }
                if (string.IsNullOrEmpty(FullFileName))
                {
                    return null;
                }
                var applicationBuilder = SystemManager.GetService<IDeviceApplicationBuilder>();
                var ldaFile = applicationBuilder.Open(new FileInfo(FullFileName));
                if (ldaFile == null)
                {
                    return null;
                }
                safetyDataAbstractFiles = ReadSafetyDataAbstractFiles(ldaFile, applicationBuilder);
                return safetyDataAbstractFiles;
            }
        }

        public int NumberOfAppearance { get { return NumberOfLdaArchive; } }

        /// <summary>
        /// Returns null when the archive may be added, and otherwise a result whose number selects
        /// the message and whose two parameters fill it. The checks run in a fixed order. First
        /// comes this file's own state (7). Then each file's version compatibility is checked
        /// across the whole set: 14 for WithoutSafetyNotSupported, 15 for any other reason except
        /// None. Last comes uniqueness (1 when the set holds any file other than this one). An
        /// empty set passes every check.
        /// </summary>
        public IResult<int> Addable(IApplicationDataSet applicationDataFiles)
        {
            var replaceParam = new string[2];

            // FileState is false both for a missing file and for a failed archive read; the
            // message parameters are the extension and the error index as invariant-culture text.
            if (!FileState)
            {
                replaceParam[0] = DataType.Extension;
                replaceParam[1] = FileStateErrorIndex.ToString(System.Globalization.CultureInfo.InvariantCulture);
                return new Result<int>(7, replaceParam);
            }

            // The set may include this file, so a WithoutSafetyNotSupported reason set by its own
            // SetFileData is reported here as 14.
            foreach (IApplicationDataFile content in applicationDataFiles.Content)
            {
                switch (content.CurrentVersionDoesNotSupportThisDownload)
                {
                    case VersionInCompatibleReasons.None:
                        break;
                    case VersionInCompatibleReasons.WithoutSafetyNotSupported:
                        replaceParam[0] = content.FullFileName;
                        replaceParam[1] = string.Empty;
                        return new Result<int>(14, replaceParam);
                    default:
                        replaceParam[0] = content.FullFileName;
                        replaceParam[1] = string.Empty;
                        return new Result<int>(15, replaceParam);
                }
            }

            // check if a LDA exist and allow only one
            foreach (IApplicationDataFile file in applicationDataFiles.Content)
            {
                // Equals decides what counts as this file; the first other file met names the
                // conflict in the result.
                if (!(file.Equals(this)))
                {
                    replaceParam[0] = file.FullFileName;
                    replaceParam[1] = string.Empty;
                    return new Result<int>(1, replaceParam);
                }
            }

            return null;
        }

        /// <summary>
        /// Always reports false, whatever the set contains.
        /// </summary>
        public bool SomethingAddable(IApplicationDataSet applicationDataFiles)
        {
            return false;
        }

        /// <summary>
        /// Built anew on each access from the metadata collected at construction.
        /// </summary>
        public Lanrovel.Engineering.IReadOnlyCollection<IApplicationFileDisplayData> FileInfo
        {
            get { return GetFileInfoData(); }
        }

        /// <summary>
        /// Returns null both when the index was never stored and when the dictionary is missing. A
        /// stored empty string, as for ContainsLoaderPassword, comes back as an empty string, so
        /// callers can tell presence from absence.
        /// </summary>
        public string GetDataText(ApplicationDataIndex index)
        {
            string value;
            if ((data != null) && (data.TryGetValue(index, out value)))
            {
                return value;
            }
            return null;
        }

        /// <summary>
        /// Checks if the file state is valid
        /// </summary>
        public bool FileState { get; private set; }

        /// <summary>
        /// For the DocService.
        /// Is the index of the TranslatedDocServiceManager string vector.
        /// </summary>
        public int FileStateErrorIndex { get; private set; }

        /// <summary>
        /// true if the lda contains an Soc safety app
        /// </summary>
        public bool LdaHasSocSafetyData { get; set; }

        /// <summary>
        /// true if the lda requires a loader password
        /// </summary>
        public bool UseLoaderPwdConfig { get; set; }

        /// <summary>
        /// true if the lda has safety data
        /// </summary>
        public bool SafetyFilesConfigured { get; set; }

        /// <summary>
        /// Returns if the application data contains a password protected file
        /// </summary>
        public bool HasPassword { get; private set; }

        /// <summary>
        /// The password used to encript this file
        /// Null if it does not have any
        /// </summary>
        public string Password { get; private set; }

        /// <summary>
        /// the lda content requires a loader password
        /// </summary>
        public bool RequiresLoaderPassword { get; private set; }

        /// <summary>
        /// True if the security container contains files, e.g. Loader.pwd.
        /// </summary>
        public bool HasLoaderPassword { get; private set; }

        /// <summary>
        /// The password used to loader.pwd file
        /// Null if it does not have any.
        /// </summary>
        public byte[] LoaderPassword { get; private set; }

        /// <summary>
        /// checks if the current parameter version for memory card backup is supported
        /// needed by DocService
        /// </summary>
        public VersionInCompatibleReasons CurrentVersionDoesNotSupportThisDownload { get; private set; }

        /// <summary>
        /// Used by application data to store safety files
        /// </summary>
        public DiskFolder TemporaryFolder { get; private set; }

        /// <summary>
        /// Encoded type of the lda
        /// </summary>
        public string LdaEncodedType
        {
            // Copied from the archive handler in SetFileData only when the handler state is valid;
            // otherwise it stays null.
            get;
            private set;
        }

        /// <summary>
        /// Activates file caching for application and soc safety
        /// special use case for in DocService, because of the transfer.
        /// Read them now!
        /// </summary>
        public void ActivateFileCaching(bool readFilesNow = false)
        {
            // Caching is switched on even when nothing is read now. From this point every
            // collection getter returns its stored value once that collection has been read,
            // including null results.
            fileCaching = true;
            if (readFilesNow == false)
            {
                return;
            }
            if (string.IsNullOrEmpty(FullFileName))
            {
                return;
            }
            var applicationBuilder = SystemManager.GetService<IDeviceApplicationBuilder>();
            var ldaFile = applicationBuilder.Open(new FileInfo(FullFileName));
            if (ldaFile == null)
            {
                return;
            }
            // Each collection is read only if no earlier read happened. The constructor normally
            // reads the load files already, so in that case only the safety and IO-Link files are
            // fetched here.
            if (applicationDataAbstractFilesAlreadyRead == false)
            {
                applicationDataAbstractFiles = ReadApplicationDataAbstractFiles(ldaFile, applicationBuilder);
            }
            if (safetyDataAbstractFilesAlreadyRead == false)
            {
                safetyDataAbstractFiles = ReadSafetyDataAbstractFiles(ldaFile, applicationBuilder);
            }
            if (ioLinkDataAbstractFilesAlreadyRead == false)
            {
                ioLinkDataAbstractFiles = ReadIoLinkFiles(ldaFile, applicationBuilder);
            }
        }
        #endregion

        #region private
        /// <summary>
        /// Fills data and the safety and password properties from the archive. A missing file
        /// returns false before FileState or any property is set, so FileState keeps its default
        /// false; a handler failure sets FileState false explicitly. Otherwise the result is true
        /// only when the password handler finds a password or reports error index 0.
        /// </summary>
        private bool SetFileData(string fileName)
        {
            data = new Dictionary<ApplicationDataIndex, string>();
            FileInfo fi = new FileInfo(fileName);
            if (!fi.Exists)
            {
                return false;
            }

            // read lda further (for display data)
            var handler = new ApplicationArchiveHandler(fileName);
            if (!handler.HandlerState)
            {
                FileState = false;
                return false;
            }
            // memorize the lda type for later decision of safe data download
            LdaEncodedType = handler.LdaEncodedType;

            FileState = true;

            data.Add(ApplicationDataIndex.FileName, fi.Name);
            data.Add(ApplicationDataIndex.FilePath, fi.FullName);
            // The creation time is rendered as day.month.year hour:minute, with two-digit day,
            // month, hour and minute and a four-digit year, using the regional format provider.
            // Day 5 and month 3, for example, become "05.03".
            var d = File.GetCreationTime(fi.FullName);
            var datetime = string.Format(CultureSettings.RegionalSettings, "{0:D2}.{1:D2}.{2:D4} {3:D2}:{4:D2}", d.Day, d.Month, d.Year,
                d.Hour, d.Minute);
            data.Add(ApplicationDataIndex.FileCreationDate, datetime);
            bool is900App = false;
            if (handler.Ident != null)
            {
                data.Add(ApplicationDataIndex.LorlatixLoaderIdentFirmware, handler.Ident.IdentFirmware);
                data.Add(ApplicationDataIndex.LorlatixLoaderIdentModuleSlot1, handler.Ident.IdentModuleSlot1);
                data.Add(ApplicationDataIndex.LorlatixLoaderIdentModuleSlot2, handler.Ident.IdentModuleSlot2);
                data.Add(ApplicationDataIndex.LorlatixLoaderIdentMemoryModule, handler.Ident.IdentMemoryModule);
                data.Add(ApplicationDataIndex.LorlatixLoaderIdentSafetyModule, handler.Ident.IdentSafetyModule);
                // other descriptions
                if (handler.Ident.ApplicationCredit >= 0)
                {
                    // A negative credit counts as absent and is not stored.
                    data.Add(ApplicationDataIndex.LorlatixLoaderApplicationCredit,
                        handler.Ident.ApplicationCredit.ToString(CultureInfo.InvariantCulture));
                }
            }
            if (handler.FileListInfo != null)
            {
                data.Add(ApplicationDataIndex.LorlatixLoaderApplicationName, handler.FileListInfo.ApplicationName);
            }
            if (handler.Ident != null)
            {
                // version specification in Ident.xml can only contain the version itself (TI:116492)
                string versionString = handler.Ident.FirmwareVersion;
                // Only idents starting with "1900#" get the packed-version conversion, and only
                // they are flagged for the safety check further down; all others store the
                // firmware version text unchanged.
                if (handler.Ident.IdentFirmware.StartsWith("1900#"))
                {
                    is900App = true;
                    versionString = Geti900VersionString(handler.Ident.IdentFirmware, versionString);
                }
                data.Add(ApplicationDataIndex.LorlatixLoaderFirmwareVersion, versionString);
                if (!string.IsNullOrEmpty(handler.Ident.ModuleSlot1Version))
                {
                    data.Add(ApplicationDataIndex.LorlatixLoaderModuleSlot1Version, handler.Ident.ModuleSlot1Version);
                }
            }
            if (handler.ParamSet != null)
            {
                data.Add(ApplicationDataIndex.LorlatixLoaderParameterSetContainsCommunication,
                    handler.ParamSet.ParamsetContainsCommunication.ToString(CultureInfo.InvariantCulture));
                data.Add(ApplicationDataIndex.LorlatixLoaderParameterSetContainsMotor,
                    handler.ParamSet.ParamsetContainsMotor.ToString(CultureInfo.InvariantCulture));
            }
            if (handler.FileListInfo != null)
            {
                data.Add(ApplicationDataIndex.LorlatixLoaderNumberOfFiles,
                    handler.FileListInfo.NumberOfFiles.ToString(CultureInfo.InvariantCulture));
            }
            if (handler.CurveData != null)
            {
                if (handler.CurveData.ContainsCurveData)
                {
                    data.Add(ApplicationDataIndex.LorlatixLoaderCurvePasswordDependent,
                        handler.CurveData.CurvePasswordDependend.ToString(CultureInfo.InvariantCulture));
                    data.Add(ApplicationDataIndex.LorlatixLoaderCurveMemoryModuleDependent,
                        handler.CurveData.CurveMemoryModuleDependend.ToString(CultureInfo.InvariantCulture));
                    data.Add(ApplicationDataIndex.LorlatixLoaderCurveMemoryModuleSerialNumber,
                        handler.CurveData.CurveMemoryModuleSerialNumber);
                    data.Add(ApplicationDataIndex.LorlatixLoaderCurveFileGuid, handler.CurveData.CurveFileGuid);
                    data.Add(ApplicationDataIndex.LorlatixLoaderCurveMechanicalDataName,
                        handler.CurveData.CurveMechanicalDataName);
                    data.Add(ApplicationDataIndex.LorlatixLoaderCurveMechanicalDataNumber,
                        handler.CurveData.CurveMechanicalDataNumber.ToString(CultureInfo.InvariantCulture));
                    data.Add(ApplicationDataIndex.LorlatixLoaderCurveTimeStamp,
                        handler.CurveData.CurveTimeStamp.ToString(CultureInfo.InvariantCulture));
                    data.Add(ApplicationDataIndex.LorlatixLoaderCurveMinMemoryModuleLicence,
                        handler.CurveData.CurveMinMemoryModuleLicence.ToString(CultureInfo.InvariantCulture));
                }
            }

            LdaHasSocSafetyData = handler.LdaHasSocSafety;
            UseLoaderPwdConfig = handler.UseLoaderPwd;
            SafetyFilesConfigured = false;
            LoaderPassword = null;
            HasLoaderPassword = handler.ContainsLoaderPassword;

            // When safe parameters are excluded, only archives flagged by the "1900#" test get
            // WithoutSafetyNotSupported, which makes Addable answer with result 14; other archives
            // keep None.
            bool includeSafeParam = handler.SafeParam.DownloadSafeParam;
            if (!includeSafeParam)
            {
                if (is900App)
                {
                    // We allow not to write safe parameters only for 900 applications (FuSW 3.90)
                    CurrentVersionDoesNotSupportThisDownload = VersionInCompatibleReasons.WithoutSafetyNotSupported;
                }
            }
            // The safety file list is built only when safe parameters are included and the handler
            // lists at least one safety file. Otherwise safetyFilesFromList stays null and no
            // safety files are ever returned.
            if ((includeSafeParam) && (handler.SafetyFiles != null) && (handler.SafetyFiles.Count > 0))
            {
                safetyFilesFromList = new Dictionary<string, string>();
                foreach (LfLSafety file in handler.SafetyFiles)
                {
                    // An empty or null transfer name falls back to the file name.
                    string transferName = file.TransferName;
                    if (string.IsNullOrEmpty(transferName))
                    {
                        transferName = file.FileName;
                    }
                    safetyFilesFromList.Add(file.FileName, transferName);
                }
                SafetyFilesConfigured = true;
                // RequiresLoaderPassword follows the loader password setting only on this branch,
                // while HasLoaderPassword was taken above regardless. LoaderPassword is kept only
                // when safety files are configured as well.
                RequiresLoaderPassword = UseLoaderPwdConfig;
                if (handler.ContainsLoaderPassword)
                {
                    LoaderPassword = handler.LdaLoaderPwd;
                    // The key's presence is what counts; the stored text is empty, and
                    // GetFileInfoData still lists it as an entry.
                    data.Add(ApplicationDataIndex.ContainsLoaderPassword, string.Empty);
                }
            }
            else
            {
                RequiresLoaderPassword = false;
            }

            // A second handler reads the password state of the same file as a device dataset.
            // HasPassword and Password come from it, and Password stays null when no password is
            // found.
            PasswordFileHandler temporaryHandler = new PasswordFileHandler(fileName, ApplicationArchiveSubType.DeviceDataset);
            HasPassword = temporaryHandler.HandlerState;
            if (HasPassword == false)
            {
                return (temporaryHandler.HandlerErrorIndex == 0);
            }
            Password = temporaryHandler.Password;
            return true;
        }

        /// <summary>
        /// Normalises the firmware version before decoding it: missing build or revision parts,
        /// which Version reports as -1, become 0, so "3.517" turns into 3.517.0.0. A null ident
        /// returns the text unchanged.
        /// </summary>
        private static string Geti900VersionString(string identIdentFirmware, string versionString)
        {
            if (identIdentFirmware == null)
            {
                return versionString;
            }
            Version version = new Version(versionString);
            version = new Version(version.Major, version.Minor, Math.Max(version.Build, 0), Math.Max(version.Revision, 0));
            return GetVersionForInfoPanel(identIdentFirmware, version);
        }

        /// <summary>
        /// Produces the text for the info panel. It falls back to the complete four-part version
        /// whenever the ident does not split on '#' into exactly three parts, or its third part is
        /// neither "Neutral" nor an integer.
        /// </summary>
        private static string GetVersionForInfoPanel(string encodedType, Version version)
        {
            string retVal = version.ToString(4); // fallback, return complete version string
            if (encodedType == null)
            {
                return retVal;
            }
            var typeCodes = encodedType.Split(new[] { '#' });
            if (3 != typeCodes.Length)
            {
                return retVal;
            }
            // MainVersion
            int mainVersion = (version.Minor & 0xFF00) >> (8);
            var displayVersion = new Version(version.Major, mainVersion, version.Build, version.Revision);
            int testVersion = version.Minor & 0xFF;
            if (typeCodes[2].Equals("Neutral"))
            {
                if (0 < testVersion)
                {
                    return String.Format("{0}, {1} {2:D}", displayVersion, Strings.TAversion, testVersion);
                }
                return displayVersion.ToString();
            }
            int customerTest;
            // A third part that parses to 0..99 hides the test version. Any other integer, such as
            // 100 or -1, shows it as in the Neutral case, even when it is 0.
            if (Int32.TryParse(typeCodes[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out customerTest))
            {
                if ((0 <= customerTest) && (100 > customerTest))
                {
                    return displayVersion.ToString();
                }
                return String.Format("{0}, {1} {2:D}", displayVersion, Strings.TAversion, testVersion);
            }
            return retVal; // fallback, return complete version string
        }

        /// <summary>
        /// Lists the stored metadata in a fixed display order, skipping each index that SetFileData
        /// did not store; with data null the result is an empty collection.
        /// </summary>
        private ReadOnlyCollection<IApplicationFileDisplayData> GetFileInfoData()
        {
            var returnCollection = new List<IApplicationFileDisplayData>();
            if (data != null)
            {
                //File name
                var internalData = SetDataText(ApplicationDataIndex.FileName);
                if (internalData != null)
                {
                    returnCollection.Add(internalData);
                }
                //Full path
                internalData = SetDataText(ApplicationDataIndex.FilePath);
                if (internalData != null)
                {
                    returnCollection.Add(internalData);
                }
                //Date and Time
                internalData = SetDataText(ApplicationDataIndex.FileCreationDate);
                if (internalData != null)
                {
                    returnCollection.Add(internalData);
                }
                //Application credit
                internalData = SetDataText(ApplicationDataIndex.LorlatixLoaderApplicationCredit);
                if (internalData != null)
                {
                    returnCollection.Add(internalData);
                }
                //Application name
                internalData = SetDataText(ApplicationDataIndex.LorlatixLoaderApplicationName);
                if (internalData != null)
                {
                    returnCollection.Add(internalData);
                }
                //Software version
                internalData = SetDataText(ApplicationDataIndex.LorlatixLoaderFirmwareVersion);
                if (internalData != null)
                {
                    returnCollection.Add(internalData);
                }
                //include parameter
                internalData = SetDataText(ApplicationDataIndex.LorlatixLoaderParameterSetContainsCommunication);
                if (internalData != null)
                {
                    returnCollection.Add(internalData);
                }
                //Exclude motor data
                internalData = SetDataText(ApplicationDataIndex.LorlatixLoaderParameterSetContainsMotor);
                if (internalData != null)
                {
                    returnCollection.Add(internalData);
                }
                //Number of files
                internalData = SetDataText(ApplicationDataIndex.LorlatixLoaderNumberOfFiles);
                if (internalData != null)
                {
                    returnCollection.Add(internalData);
                }
                //Password dependend
                internalData = SetDataText(ApplicationDataIndex.LorlatixLoaderCurvePasswordDependent);
                if (internalData != null)
                {
                    returnCollection.Add(internalData);
                }
                //Memory modul dependend
                internalData = SetDataText(ApplicationDataIndex.LorlatixLoaderCurveMemoryModuleDependent);
                if (internalData != null)
                {
                    returnCollection.Add(internalData);
                }
                //Memory modul serial number
                internalData = SetDataText(ApplicationDataIndex.LorlatixLoaderCurveMemoryModuleSerialNumber);
                if (internalData != null)
                {
                    returnCollection.Add(internalData);
                }
                //GUID
                internalData = SetDataText(ApplicationDataIndex.LorlatixLoaderCurveFileGuid);
                if (internalData != null)
                {
                    returnCollection.Add(internalData);
                }
                //Mechanical Data name
                internalData = SetDataText(ApplicationDataIndex.LorlatixLoaderCurveMechanicalDataName);
                if (internalData != null)
                {
                    returnCollection.Add(internalData);
                }
                //Mechanical Data number
                internalData = SetDataText(ApplicationDataIndex.LorlatixLoaderCurveMechanicalDataNumber);
                if (internalData != null)
                {
                    returnCollection.Add(internalData);
                }
                //Time stamp
                internalData = SetDataText(ApplicationDataIndex.LorlatixLoaderCurveTimeStamp);
                if (internalData != null)
                {
                    returnCollection.Add(internalData);
                }
                //Min memory module licence
                internalData = SetDataText(ApplicationDataIndex.LorlatixLoaderCurveMinMemoryModuleLicence);
                if (internalData != null)
                {
                    returnCollection.Add(internalData);
                }
                //Safety data and device logic
                internalData = SetDataText(ApplicationDataIndex.LorlatixLoaderSafetyIncluded);
                if (internalData != null)
                {
                    returnCollection.Add(internalData);
                }
                //has loader.pwd
                internalData = SetDataText(ApplicationDataIndex.ContainsLoaderPassword);
                if (internalData != null)
                {
                    returnCollection.Add(internalData);
                }
            }
            return new ReadOnlyCollection<IApplicationFileDisplayData>(returnCollection);
        }

        /// <summary>
        /// Wraps one stored value together with its index as an int for display, or returns null
        /// when the key is absent. Its only caller checks data for null first.
        /// </summary>
        private ApplicationFileDisplayData SetDataText(ApplicationDataIndex index)
        {
            ApplicationFileDisplayData returnData = new ApplicationFileDisplayData();
            string text;
            if (data.TryGetValue(index, out text))
            {
                returnData.DataText = text;
                returnData.DataIndex = (int)index;
                return returnData;
            }
            return null;
        }

        /// <summary>
        /// Copies every IoLinkFile entry into a fresh memory folder without name filtering or
        /// repacking, then marks the IO-Link files as read so caching can return them.
        /// </summary>
        private Lanrovel.Engineering.IReadOnlyCollection<AbstractFile> ReadIoLinkFiles(Lanrovel.Engineering.DeviceApplication.Contracts.Model.IDeviceApplication deviceApplication,
            IDeviceApplicationBuilder deviceApplicationBuilder)
        {
            var files = new List<AbstractFile>();
            IEnumerable<Lanrovel.Engineering.DeviceApplication.Contracts.Model.IFileInformation> filesRead = deviceApplicationBuilder.GetFiles(deviceApplication,
                Lanrovel.Engineering.DeviceApplication.Contracts.Model.FileType.IoLinkFile);
            // use memory file folder because there is a problem in FetchResult to read MemoryFile from current folder
            MemoryFolder memFolder = new MemoryFolder();
            foreach (var file in filesRead)
            {
                    Stream osPta = memFolder.CreateFile(file.FileName, true).OpenWrite(true);
                    Stream isPta = deviceApplicationBuilder.OpenFile(deviceApplication, file);
                    isPta.CopyTo(osPta);
                    osPta.Close();
                    isPta.Close();
            }
            files.AddRange(memFolder.GetFiles(true));
            ioLinkDataAbstractFilesAlreadyRead = true;
            Lanrovel.Engineering.IReadOnlyCollection<AbstractFile> ro = new ReadOnlyCollection<AbstractFile>(files);
            return ro;
        }

        /// <summary>
        /// IO-Link File from ComDevice container
        /// </summary>
        public Lanrovel.Engineering.IReadOnlyCollection<AbstractFile> IoLinkDataAbstractFiles
        {
            get
            {
                // Same caching rule as the other collection getters; the constructor does not read
                // IO-Link files.
                if (fileCaching && ioLinkDataAbstractFilesAlreadyRead)
                {
                    return ioLinkDataAbstractFiles;
                }
                if (string.IsNullOrEmpty(FullFileName))
                {
                    return null;
                }
                var applicationBuilder = SystemManager.GetService<IDeviceApplicationBuilder>();
                var ldaFile = applicationBuilder.Open(new FileInfo(FullFileName));
                if (ldaFile == null)
                {
                    return null;
                }
                ioLinkDataAbstractFiles = ReadIoLinkFiles(ldaFile, applicationBuilder);
                return ioLinkDataAbstractFiles;
            }
        }

        #endregion

        /// <summary>
        /// Derived on each access from the firmware ident. An ident containing "E84"
        /// (case-sensitive) allows motor and communication parameter changes; any other ident, or
        /// none, allows none.
        /// </summary>
        public ParameterChangeTypes ParameterChangeable
        {
            get
            {
                //for F!s (UserManual TI:103281)
                var typeCode = GetDataText(ApplicationDataIndex.LorlatixLoaderIdentFirmware);
                if ((!string.IsNullOrEmpty(typeCode)) && typeCode.Contains("E84"))
                {
                    return ParameterChangeTypes.MotorCommunication;
                }
                return ParameterChangeTypes.None;
            }
        }

        #region IApplicationDataParameterChangeable

        /// <summary>
        /// Both Has flags follow ParameterChangeable, so they are always equal.
        /// </summary>
        public bool HasExcludeCommunicationParameter
        {
            get { return (ParameterChangeable == ParameterChangeTypes.MotorCommunication); }
        }

        public bool HasExcludeMotorParameter
        {
            get { return (ParameterChangeable == ParameterChangeTypes.MotorCommunication); }
        }

        /// <summary>
        /// Plain flags with no logic in this class; they do not affect SetFileData or the file
        /// collections.
        /// </summary>
        public bool ExcludeCommunicationParameter { get; set; }

        public bool ExcludeMotorParameter { get; set; }

        #endregion IApplicationDataParameterChangeable
    }
}
