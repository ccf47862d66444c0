/*
 * Reads an lfl loader archive from disk, records its metadata in a keyed text table, and supplies
 * the files needed for application and safety downloads. The constructor first runs SetFileData.
 * That fills the table, the safety-file map, the password state and the compatibility pairs from
 * ApplicationArchiveHandler and the password handlers. Only afterwards does the constructor
 * classify the data type, because that classification reads the filtered file list, and the filter
 * depends on the safety map. The three file-list properties each reopen the zip, decrypt with
 * OldPassword and, only on a wrong-password error, retry with NewPassword, then filter the entries
 * by bare file name. Display, text lookup and the parameter-change queries all read the table
 * built once at construction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Lanrovel.Engineering.Compression.FileSystem;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Compression.FileSystem.Folder;
using Lanrovel.Engineering.Compression.Zip;
using Lanrovel.Engineering.Compression.Zip.Exceptions;
// ReSharper disable RedundantNameQualifier

namespace Lanrovel.Implementations.ApplicationData
{
    #region public class LorlatixLoaderApplicationData

    /// <summary>
    /// Application data of an Lorlatix Loader file (lfl).
    /// </summary>
    public class LorlatixLoaderApplicationData : Lanrovel.Engineering.ApplicationData.Contracts.Model.IApplicationDataFile, Lanrovel.Engineering.ApplicationData.Contracts.Model.IApplicationDataParameterChangeable
    {

        #region Public Constants
        /// <summary>
        /// Folder for PLC Designer Export data
        /// </summary>
        public const string PlcDesignerExportFolder = "PlcDesignerExport";
        /// <summary>
        /// Folder for RaldeRen Export data
        /// </summary>
        public const string RaldeRenExportFolder = "RaldeRenNetExport";
        /// <summary>
        /// Folder for custom Export data
        /// </summary>
        public const string CustomDataExportFolder = "CustomDataExport";
        /// <summary>
        /// Folder for Safety data
        /// </summary>
        public const string SafetyFolder = "Safety";
        #endregion

        /// <summary>
        /// Old Default FirmwarePassword
        /// </summary>
        public static string OldPassword = Lanrovel.Engineering.Strings.Text.LoaderFileOld;
        /// <summary>
        /// New Default FirmwarePassword
        /// </summary>
        public static string NewPassword = Lanrovel.Engineering.Strings.Text.LoaderFileNew;

        #region Private Members

        /// <summary>
        /// Returned by NumberOfAppearance: one lfl file per download step. Addable enforces this by
        /// blocking whenever the set holds any file other than this one.
        /// </summary>
        private const int NumberOfLflApplicationData = 1;
        /// <summary>
        /// Metadata text keyed by ApplicationDataIndex, replaced with an empty table at the start
        /// of SetFileData. Only entries whose source parts exist in the archive are present, so
        /// readers use TryGetValue and treat a missing key as "not shown". Numbers and booleans are
        /// stored as invariant-culture strings.
        /// </summary>
        private IDictionary<Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex, string> data;
        /// <summary>
        /// Ident/license pairs from the PLC Designer export folder ident. This stays null unless
        /// that folder lists at least one pair, and GetCompatibleDevices and GetLicenses return
        /// null in that case.
        /// </summary>
        private IList<Engineering.ApplicationData.Contracts.Model.CompatibleDataPair> compatibleInfo;
        /// <summary>
        /// Name, index, internal index and extension are filled by the constructor. The object
        /// itself is never replaced, because the field is readonly and DataType hands out this same
        /// instance.
        /// </summary>
        private readonly Engineering.ApplicationData.Contracts.Model.ApplicationDataType dataType = new Engineering.ApplicationData.Contracts.Model.ApplicationDataType();
        /// <summary>
        /// Maps a safety file name (no path) to the name it is transferred under on the device. It
        /// is built in SetFileData only when the archive lists safety files, otherwise it stays
        /// null. The two application file lists use it to leave these files out;
        /// SafetyDataAbstractFiles uses it to select them and their target names.
        /// </summary>
        private IDictionary<string, string> safetyFilesFromList;
        #endregion

        #region IApplicationDataFile implementation
        /// <summary>
        /// returns  the subset of the knowns file names (file without path) required to carry out an application data download
        /// </summary>
        public Lanrovel.Engineering.IReadOnlyCollection<string> ApplicationDataFiles
        {
            // Each read unpacks the whole archive again and writes the kept files into a fresh
            // temporary folder. Repeated reads therefore cost disk I/O and return paths in a new
            // folder every time.
            get
            {
                // Null is this getter's only failure value: it covers a missing file name as well
                // as the open and decrypt errors below.
                if (string.IsNullOrEmpty(this.FullFileName))
                {
                    return null;
                }

                List<string> appFiles = new List<string>();
                // Declared outside the try so the opened archive is still reachable for the
                // password attempts that follow.
                ZipArchive zip;
                // try to open the file
                try
                {
                    // Any exception while opening, such as a missing or unreadable file, turns
                    // into a null result.
                    zip = new ZipArchive(new DiskFile(FullFileName));
                }
                catch (System.Exception)
                {
                    return null;
                }

                // copy the content
                MemoryFolder copiedContent = new MemoryFolder();
                try
                {
                    // The first attempt uses the old default password. Only a wrong-password error
                    // leads to the second attempt with the new one.
                    zip.DefaultDecryptionPassword = LorlatixLoaderApplicationData.OldPassword;
                    zip.CopyFilesTo(copiedContent, true, true);
                }
                catch (ZipException e)
                {
                    // InvalidDecryptionPasswordException is a ZipException subtype. Any other zip
                    // error ends the read with null instead of trying the second password.
                    if (!(e is InvalidDecryptionPasswordException))
                    {
                        return null;
                    }
                    try
                    {
                        // The copy runs again with overwrite enabled, so the retry writes over
                        // whatever the first attempt placed in copiedContent.
                        zip.DefaultDecryptionPassword = LorlatixLoaderApplicationData.NewPassword;
                        zip.CopyFilesTo(copiedContent, true, true);
                    }
                    catch (ZipException)
                    {
                        // If the new password fails too, or any other zip error occurs, the result
                        // is null.
                        return null;
                    }
                }
                catch (System.Exception)
                {
                    // Non-zip exceptions from the first attempt also end in null, without a retry.
                    return null;
                }

                // Clear old tempfolder, if exist
                if (this.TemporaryFolder != null && this.TemporaryFolder.Exists)
                {
                    // The previous read's temporary folder is deleted first. Paths returned by an
                    // earlier call therefore disappear as soon as this property is read again.
                    this.TemporaryFolder.Delete();
                }

                // create temporary output folder and copy the files
                this.TemporaryFolder = new DiskFolder(GetTempDirectory());
                // GetFiles with true and "*.*" walks the copied tree recursively, so files in
                // subfolders are returned too. Only their bare names are used below, which
                // flattens the folder structure.
                AbstractFile[] files = copiedContent.GetFiles(true, new object[] { "*.*" });
                foreach (AbstractFile oneFile in files)
                {
                    // A file is kept unless it is a listed safety file or one of the three fixed
                    // bookkeeping files. The fixed names are compared ignoring case, while the
                    // safety lookup uses the dictionary's default case-sensitive ordinal comparer.
                    bool addFile = true;
                    // ignore files from SafetyFolder
                    if (safetyFilesFromList != null && safetyFilesFromList.ContainsKey(oneFile.Name))
                    {
                        addFile = false;
                    }
                    // exclude some files
                    if (string.Compare(oneFile.Name, "ProjectExportList.xml", StringComparison.OrdinalIgnoreCase) == 0 ||
                        string.Compare(oneFile.Name, "UserPar.xml", StringComparison.OrdinalIgnoreCase) == 0 ||
                        string.Compare(oneFile.Name, "Loader.pwd", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        addFile = false;
                    }
                    if (addFile)
                    {
                        // Overwrite is on, so two kept files with the same name from different
                        // subfolders land on one path and the later copy replaces the earlier.
                        oneFile.CopyTo(new DiskFile(Path.Combine(this.TemporaryFolder.FullName, oneFile.Name)), true);
                        // The list holds full paths inside the temporary folder, not
                        // archive-relative names.
                        appFiles.Add(Path.Combine(this.TemporaryFolder.FullName, oneFile.Name));
                    }
                }
                // Example: entries "App.bin", "UserPar.xml" and a listed safety file give a
                // one-element list containing the temporary path of App.bin.
                return new Lanrovel.Engineering.ReadOnlyCollection<string>(appFiles);
            }
        }

        /// <summary>
        /// returns  the subset of the knowns file names (as AbstractFiles) required to carry out an application data download
        /// </summary>
        public Lanrovel.Engineering.IReadOnlyCollection<AbstractFile> ApplicationDataAbstractFiles
        {
            // Uses the same opening, password fallback and name filter as ApplicationDataFiles.
            // The difference is that the kept files stay in the in-memory copy and are returned as
            // AbstractFile objects. Nothing is written to disk and TemporaryFolder is left
            // untouched. SetInternalApplicationIndex reads this property during construction.
            get
            {
                if (string.IsNullOrEmpty(this.FullFileName))
                {
                    return null;
                }

                List<AbstractFile> appFiles = new List<AbstractFile>();
                ZipArchive zip;
                // try to open the file
                try
                {
                    zip = new ZipArchive(new DiskFile(FullFileName));
                }
                catch (System.Exception)
                {
                    return null;
                }

                // copy the content
                MemoryFolder copiedContent = new MemoryFolder();
                try
                {
                    zip.DefaultDecryptionPassword = LorlatixLoaderApplicationData.OldPassword;
                    zip.CopyFilesTo(copiedContent, true, true);
                }
                catch (ZipException e)
                {
                    if (!(e is InvalidDecryptionPasswordException))
                    {
                        return null;
                    }
                    try
                    {
                        zip.DefaultDecryptionPassword = LorlatixLoaderApplicationData.NewPassword;
                        zip.CopyFilesTo(copiedContent, true, true);
                    }
                    catch (ZipException)
                    {
                        return null;
                    }
                }
                catch (System.Exception)
                {
                    return null;
                }

                // Recursive listing of the decrypted in-memory tree; entries from all subfolders
                // are filtered by bare name below.
                AbstractFile[] files = copiedContent.GetFiles(true, new object[] { "*.*" });
                foreach (AbstractFile oneFile in files)
                {
                    bool addFile = true;
                    // ignore files from SafetyFolder
                    if (safetyFilesFromList != null && safetyFilesFromList.ContainsKey(oneFile.Name))
                    {
                        addFile = false;
                    }
                    // exclude some files
                    if (string.Compare(oneFile.Name, "ProjectExportList.xml", StringComparison.OrdinalIgnoreCase) == 0 ||
                        string.Compare(oneFile.Name, "UserPar.xml", StringComparison.OrdinalIgnoreCase) == 0 ||
                        string.Compare(oneFile.Name, "Loader.pwd", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        addFile = false;
                    }
                    if (addFile)
                    {
                        // The in-memory file objects are returned directly, so their content lives
                        // in copiedContent, which these references keep alive.
                        appFiles.Add(oneFile);
                    }
                }
                return new Lanrovel.Engineering.ReadOnlyCollection<AbstractFile>(appFiles);
            }
        }

        /// <summary>
        /// returns  the subset of the knowns file names (as AbstractFiles) required to carry out an Safety Data Download, with the Assignments of the files on the device
        /// </summary>
        public IDictionary<AbstractFile, string> SafetyDataAbstractFiles
        {
            // Only the archive's Safety folder is decrypted and copied. The result maps each
            // listed safety file to its transfer name on the device.
            get
            {
                if (string.IsNullOrEmpty(this.FullFileName))
                {
                    return null;
                }

                IDictionary<AbstractFile, string> appFiles = new Dictionary<AbstractFile, string>();
                ZipArchive zip;
                AbstractFolder folder;
                // try to open the file
                try
                {
                    zip = new ZipArchive(new DiskFile(FullFileName));
                    // copy Safetyfolder
                    folder = zip.GetFolder(LorlatixLoaderApplicationData.SafetyFolder);
                    // A missing Safety folder yields null rather than an empty dictionary. Callers
                    // can thus tell "no safety folder" apart from "folder without listed files".
                    if (folder == null || !folder.Exists)
                    {
                        return null;
                    }
                }
                catch (System.Exception)
                {
                    return null;
                }

                MemoryFolder copiedContent = new MemoryFolder();
                try
                {
                    // The password is set on the archive object, but the copy runs on the folder
                    // taken from it. The same old-then-new fallback applies as in the other lists.
                    zip.DefaultDecryptionPassword = LorlatixLoaderApplicationData.OldPassword;
                    folder.CopyFilesTo(copiedContent, true, true);
                }
                catch (ZipException e)
                {
                    if (!(e is InvalidDecryptionPasswordException))
                    {
                        return null;
                    }
                    try
                    {
                        zip.DefaultDecryptionPassword = LorlatixLoaderApplicationData.NewPassword;
                        folder.CopyFilesTo(copiedContent, true, true);
                    }
                    catch (ZipException)
                    {
                        return null;
                    }
                }
                catch (System.Exception)
                {
                    return null;
                }

                // now add all files with the safety assignments
                AbstractFile[] files = copiedContent.GetFiles(true, new object[] { "*.*" });
                foreach (AbstractFile oneFile in files)
                {
                    // The filter is inverted here: only files named in safetyFilesFromList are
                    // kept, so an unlisted file inside the Safety folder is dropped. When no list
                    // exists, the result is an empty dictionary.
                    bool addFile = false;
                    // only files from SafetyFolder
                    if (safetyFilesFromList != null && safetyFilesFromList.ContainsKey(oneFile.Name))
                    {
                        addFile = true;
                    }
                    if (addFile)
                    {
                        // The value is the transfer name, which SetFileData already replaced with
                        // the file name when the list gave none. Example: "A.sd" listed with an
                        // empty transfer name maps to "A.sd".
                        appFiles.Add(oneFile, safetyFilesFromList[oneFile.Name]);
                    }
                }
                return appFiles;
            }
        }

        /// <summary>
        /// returns the number of ApplicationData files that can be downloaded to a device in one single step
        /// </summary>
        public int NumberOfAppearance { get { return NumberOfLflApplicationData; } }

        /// <summary>
        /// Gets or set the application data filename
        /// </summary>
        public string FullFileName { get; set; }
        /// <summary>
        /// Gets the type of this application data file
        /// </summary>
        public Engineering.ApplicationData.Contracts.Model.ApplicationDataType DataType { get { return this.dataType; } }

        /// <summary>
        /// returns if data file can be added (with the same offline content as a already added file)
        /// </summary>
        /// <returns>null if the file can be added, otherwise the error</returns>
        public Engineering.IResult<int> Addable(Engineering.ApplicationData.Contracts.Model.IApplicationDataSet applicationDataFiles)
        {
            // Two message arguments for the error result. A null return means the file may be
            // added.
            string[] param = new string[2];

            // does fileState exist
            if (!this.FileState)
            {
                // When the archive handler could not read the file, the error carries this type's
                // extension and the handler's error index. FileState is false by default, so a
                // file that was missing at construction also stops here.
                param[0] = this.DataType.Extension;
                param[1] = this.FileStateErrorIndex.ToString(CultureInfo.InvariantCulture);
                return new Lanrovel.Engineering.Result<int>((int)Lanrovel.Engineering.ApplicationData.Contracts.Model.ApplicationDataErrors.AddBlockedByOpenFileError, param);
            }

            // The set must hold nothing but this instance; the first other file found produces an
            // error naming it. Example: set {this} returns null, while {this, other.lfl} returns
            // AddBlockedByOtherMandantError with param[0] set to other.lfl's full name.
            foreach (Engineering.ApplicationData.Contracts.Model.IApplicationDataFile dataFile in applicationDataFiles.Content)
            {
                if (dataFile.Equals(this))
                {
                    continue;
                }
                param[0] = dataFile.FullFileName;
                param[1] = "";
                return new Lanrovel.Engineering.Result<int>((int)Lanrovel.Engineering.ApplicationData.Contracts.Model.ApplicationDataErrors.AddBlockedByOtherMandantError, param);
            }
            return null;
        }
        /// <summary>
        /// returns if something data file can be added (with the same offline content as a already added files)
        /// </summary>
        public bool SomethingAddable(Engineering.ApplicationData.Contracts.Model.IApplicationDataSet applicationDataFiles)
        {
            // For lfl data the answer is false whatever the set contains.
            return false;
        }

        /// <summary>
        /// returns the list of file infos to show
        /// </summary>
        public Lanrovel.Engineering.IReadOnlyCollection<Engineering.ApplicationData.Contracts.Model.IApplicationFileDisplayData> FileInfo { get { return GetFileInfoData(); } }

        /// <summary>
        /// Gets the Text from Index
        /// </summary>
        public string GetDataText(Lanrovel.Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex index)
        {
            // Returns null both when no table exists and when the index was not recorded. The else
            // branch assigns readData because C# definite assignment requires a value on every
            // path.
            string readData;

            bool dataIsThere = false;
            if (this.data != null)
            {
                dataIsThere = this.data.TryGetValue(index, out readData);
            }
            else
            {
                readData = null;
            }

            if (dataIsThere)
            {
                return readData;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// is false, if the file could not be read (e.g. it is open in another application)
        /// </summary>
        public bool FileState { get; set; }
        /// <summary>
        /// is the ErrorIndex, if fileState is false
        /// </summary>
        public int FileStateErrorIndex { get; set; }

        /// <summary>
        /// is true, if a password operation was done needed, maybe failed or was sucessful
        /// </summary>
        public bool HasPassword { get; set; }
        /// <summary>
        /// if hasPassword set, the password of a file
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// set version and min version to actual version of file
        /// </summary>
        public Lanrovel.Engineering.ApplicationData.Contracts.Model.VersionInCompatibleReasons CurrentVersionDoesNotSupportThisDownload { get { return 0; } }

        /// <summary>
        /// If files are exported from zip aFile, the folder must not be deleted, because the zipPackager is used with long operation download
        /// </summary>
        public DiskFolder TemporaryFolder { get; set; }
        /// <summary>
        /// Gets or sets if this file requires a LoaderPassword to read the file
        /// </summary>
        public bool RequiresLoaderPassword { get; set; }
        /// <summary>
        /// Returns if this device has SOC Safety Data, not supported for lfl files
        /// </summary>
        public bool LdaHasSocSafetyData { get { return false; } }
        /// <summary>
        /// Gets or sets if this file contains Safety Files configured to a list
        /// </summary>
        public bool SafetyFilesConfigured { get; set; }

        /// <summary>
        /// Gets or sets if this file has a Loader Password
        /// </summary>
        public bool HasLoaderPassword { get; set; }

        /// <summary>
        /// Gets or sets the Loader Password
        /// </summary>
        public byte[] LoaderPassword { get; set; }

        /// <summary>
        /// gets if the parameter can be changed before a file is imported
        /// true: yes, false: no or not supported
        /// </summary>
        public Lanrovel.Engineering.ApplicationData.Contracts.Model.ParameterChangeTypes ParameterChangeable
        {
            get
            {
                // The firmware ident text comes from the archive's Ident section. Without that
                // section, the lookup is null and the result is None.
                string text = this.GetDataText(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.LorlatixLoaderIdentFirmware);
                // Contains is an ordinal, case-sensitive substring test, so "E84" anywhere in the
                // text counts, while a lowercase spelling does not.
                if (!string.IsNullOrEmpty(text) && text.Contains("E84"))
                {
                    // HasExcludeCommunicationParameter and HasExcludeMotorParameter both derive
                    // from this one value, so the two always agree.
                    return Lanrovel.Engineering.ApplicationData.Contracts.Model.ParameterChangeTypes.MotorCommunication;
                }
                else
                {
                    return Lanrovel.Engineering.ApplicationData.Contracts.Model.ParameterChangeTypes.None;
                }
            }
        }

        /// <summary>
        /// gets if the communication parameter are included in the application data and can be removed
        /// </summary>
        public bool HasExcludeCommunicationParameter
        { 
            get 
            {
                // True exactly when ParameterChangeable reports MotorCommunication. The ParamSet
                // flags stored in the table are not consulted.
                if (this.ParameterChangeable == Lanrovel.Engineering.ApplicationData.Contracts.Model.ParameterChangeTypes.MotorCommunication)
                {
                    return true;
                }
                return false;
            } 
        }

        /// <summary>
        /// gets if the motor parameters are included in the application data and can be removed
        /// </summary>
        public bool HasExcludeMotorParameter
        { 
            get 
            {
                // Same test as HasExcludeCommunicationParameter, so the motor and communication
                // answers never differ.
                if (this.ParameterChangeable == Lanrovel.Engineering.ApplicationData.Contracts.Model.ParameterChangeTypes.MotorCommunication)
                {
                    return true;
                }
                return false;
            } 
        }

        /// <summary>
        /// gets or sets if the communication parameter are taken to the download or removed before
        /// </summary>
        public bool ExcludeCommunicationParameter { get; set; }

        /// <summary>
        /// gets or sets if the motor parameters are takent to the download or removed before
        /// </summary>
        public bool ExcludeMotorParameter { get; set; }

        #endregion


        #region Constructors, Destructors

        /// <summary>
        /// Gets a new instance of the LorlatixLoaderApplicationData class.
        /// </summary>
		public LorlatixLoaderApplicationData(string fileName)
        {
            // Must be set before the internal index is derived, because
            // ApplicationDataAbstractFiles opens the archive through this property.
            this.FullFileName = fileName;
            // Runs before the type fields are set so that safetyFilesFromList exists when
            // SetInternalApplicationIndex filters the file list. An early exit inside it leaves
            // the table only partly filled rather than throwing.
            SetFileData(fileName);
            this.dataType.Name = "Lorlatix Loader application data";
            this.dataType.Index = Lanrovel.Engineering.ApplicationData.Contracts.Model.ApplicationIndexes.LflApplication;
            // This call opens and decrypts the archive once more, through
            // ApplicationDataAbstractFiles.
            this.dataType.InternalIndex = SetInternalApplicationIndex(Lanrovel.Engineering.ApplicationData.Contracts.Model.ApplicationIndexes.LflApplication);
            this.dataType.Extension = "lfl";
        }

        #endregion

        #region private functions
        /// <summary>
        /// Returns DeviceParameter when the lfl carries exactly one downloadable file and that file
        /// has the device parameter extension; otherwise it returns the given index. Example: an
        /// archive holding a parameter file plus the excluded bookkeeping files gives
        /// DeviceParameter, while two kept files give LflApplication. Any other origin index passes
        /// through unchanged.
        /// </summary>
        private Lanrovel.Engineering.ApplicationData.Contracts.Model.ApplicationIndexes SetInternalApplicationIndex(Lanrovel.Engineering.ApplicationData.Contracts.Model.ApplicationIndexes originApplicationIndex)
        {
            if (originApplicationIndex == Lanrovel.Engineering.ApplicationData.Contracts.Model.ApplicationIndexes.LflApplication)
            {
                var appFiles = ApplicationDataAbstractFiles;
                // The count is taken after bookkeeping and safety files are removed, so those do
                // not stop a single parameter file from qualifying. The extension test ignores
                // case, and a null list keeps the origin index.
                if (appFiles != null && appFiles.Count == 1 && appFiles[0].Exists &&
                    appFiles[0].Name.EndsWith(Engineering.ApplicationData.Contracts.Model.ApplicationDataType.GetExtensionForIndex(Lanrovel.Engineering.ApplicationData.Contracts.Model.ApplicationIndexes.DeviceParameter), StringComparison.OrdinalIgnoreCase))
                {
                    return Lanrovel.Engineering.ApplicationData.Contracts.Model.ApplicationIndexes.DeviceParameter;
                }
            }
            return originApplicationIndex;
        }


        /// <summary>
        /// Fills the table, the safety map, the password flags and the compatibility info from the
        /// archive. It returns false on a missing file or a failed password read. Work after such
        /// an exit is skipped, so fields assigned later keep their current values.
        /// </summary>
        private bool SetFileData(string fileName)
        {
            // The table is replaced even when the file turns out to be missing, so GetDataText
            // then returns null rather than older values.
            this.data = new Dictionary<Lanrovel.Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex, string>();

            FileInfo fInfo = new FileInfo(fileName);
            string readData;
            if (!fInfo.Exists)
            {
                // This exit comes before FileState is assigned, so it keeps its current value
                // (false on a new instance).
                return false;
            }

            // check first if the file is valid and the archive handler can used, then it is available to read the data
            ApplicationArchiveHandler mainArchive = new ApplicationArchiveHandler(fileName);
            // The handler's state and error index are what Addable reports when it blocks an
            // unreadable file.
            this.FileState = mainArchive.HandlerState;
            this.FileStateErrorIndex = mainArchive.HandlerErrorIndex;

            readData = Lanrovel.Engineering.ApplicationData.Contracts.Model.ApplicationDataType.GetApplicationDataIndexStringFromLflSubType(mainArchive.ArchiveSubType);
            this.data.Add(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.LorlatixLoaderSubType, readData);

            this.data.Add(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.FileName, fInfo.Name);
            this.data.Add(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.FilePath, fInfo.FullName);
            DateTime creationTime = File.GetCreationTime(fInfo.FullName);
            // Zero-padded day.month.year hour:minute, with a four-digit year. Example: day 5,
            // month 3, hour 9, minute 7 give "05.03.<year> 09:07". The field order is fixed by the
            // pattern, not by the culture.
            readData = string.Format(Lanrovel.Engineering.CultureSettings.RegionalSettings, "{0:D2}.{1:D2}.{2:D4} {3:D2}:{4:D2}", creationTime.Day, creationTime.Month, creationTime.Year, creationTime.Hour, creationTime.Minute);
            this.data.Add(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.FileCreationDate, readData);

            if (mainArchive.FilesInProjectExportList != null)
            {
                List<string> filenames = new List<string>();
                foreach (LfLFile file in mainArchive.FilesInProjectExportList)
                {
                    filenames.Add(file.Name);
                }
            }

            // Ident values are written with Add, so each index appears at most once per
            // SetFileData call. The table is fresh each time, so that holds.
            if (mainArchive.Ident != null)
            {
                this.data.Add(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.LorlatixLoaderIdentFirmware, mainArchive.Ident.IdentFirmware);
                this.data.Add(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.LorlatixLoaderIdentModuleSlot1, mainArchive.Ident.IdentModuleSlot1);
                this.data.Add(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.LorlatixLoaderIdentModuleSlot2, mainArchive.Ident.IdentModuleSlot2);
                this.data.Add(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.LorlatixLoaderIdentMemoryModule, mainArchive.Ident.IdentMemoryModule);
                this.data.Add(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.LorlatixLoaderIdentSafetyModule, mainArchive.Ident.IdentSafetyModule);
            }

            if (mainArchive.FileListInfo != null)
            {
                this.data.Add(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.LorlatixLoaderApplicationName, mainArchive.FileListInfo.ApplicationName);
            }

            if (mainArchive.Ident != null)
            {
                this.data.Add(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.LorlatixLoaderFirmwareVersion, mainArchive.Ident.FirmwareVersion);
                // Module slot 1 version is recorded only when non-empty. If it is absent from the
                // display, the archive gave none.
                if (!string.IsNullOrEmpty(mainArchive.Ident.ModuleSlot1Version))
                {
                    this.data.Add(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.LorlatixLoaderModuleSlot1Version, mainArchive.Ident.ModuleSlot1Version);
                }
            }

            if (mainArchive.ParamSet != null)
            {
                // Booleans become invariant "True"/"False" text for display.
                this.data.Add(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.LorlatixLoaderParameterSetContainsCommunication, mainArchive.ParamSet.ParamsetContainsCommunication.ToString(CultureInfo.InvariantCulture));
                this.data.Add(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.LorlatixLoaderParameterSetContainsMotor, mainArchive.ParamSet.ParamsetContainsMotor.ToString(CultureInfo.InvariantCulture));
            }

            if (mainArchive.FileListInfo != null)
            {
                this.data.Add(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.LorlatixLoaderNumberOfFiles, mainArchive.FileListInfo.NumberOfFiles.ToString(CultureInfo.InvariantCulture));
            }

            // Curve entries are written only when curve data exists and reports that it contains
            // curves. The eight values are then added together.
            if (mainArchive.CurveData != null && mainArchive.CurveData.ContainsCurveData)
            {
                this.data.Add(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.LorlatixLoaderCurvePasswordDependent, mainArchive.CurveData.CurvePasswordDependend.ToString(CultureInfo.InvariantCulture));
                this.data.Add(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.LorlatixLoaderCurveMemoryModuleDependent, mainArchive.CurveData.CurveMemoryModuleDependend.ToString(CultureInfo.InvariantCulture));
                this.data.Add(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.LorlatixLoaderCurveMemoryModuleSerialNumber, mainArchive.CurveData.CurveMemoryModuleSerialNumber);
                this.data.Add(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.LorlatixLoaderCurveFileGuid, mainArchive.CurveData.CurveFileGuid);
                this.data.Add(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.LorlatixLoaderCurveMechanicalDataName, mainArchive.CurveData.CurveMechanicalDataName);
                this.data.Add(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.LorlatixLoaderCurveMechanicalDataNumber, mainArchive.CurveData.CurveMechanicalDataNumber.ToString(CultureInfo.InvariantCulture));
                this.data.Add(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.LorlatixLoaderCurveTimeStamp, mainArchive.CurveData.CurveTimeStamp.ToString(CultureInfo.InvariantCulture));
                this.data.Add(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.LorlatixLoaderCurveMinMemoryModuleLicence, mainArchive.CurveData.CurveMinMemoryModuleLicence.ToString(CultureInfo.InvariantCulture));
            }

            // Export folders are matched by their Source string against the public folder-name
            // constants; a folder with any other source is skipped. PLC Designer folders also
            // record ident type, version, license and compatible pairs, while RaldeRen folders
            // record only type and version.
            if (mainArchive.ExportFolders != null)
            {
                foreach (LfLExportFolder folder in mainArchive.ExportFolders)
                {
                    switch (folder.Source)
                    {
                        case PlcDesignerExportFolder:
                            this.data.Add(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.PlcDesignerExportFolderStorePath, folder.StorePath);
                            this.data.Add(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.PlcDesignerExportFolderNumberOfFiles, folder.NumberOfFiles.ToString(CultureInfo.InvariantCulture));
                            this.data.Add(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.PlcDesignerExportFolderDataSize, folder.SizeOfFiles.ToString(CultureInfo.InvariantCulture));
                            if (folder.Ident != null)
                            {
                                if (!string.IsNullOrEmpty(folder.Ident.IdentFirmware))
                                {
                                    this.data.Add(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.PlcDesignerExportFolderIdentType, folder.Ident.IdentFirmware.ToString(CultureInfo.InvariantCulture));
                                }
                                if (!string.IsNullOrEmpty(folder.Ident.FirmwareVersion))
                                {
                                    this.data.Add(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.PlcDesignerExportFolderIdentVersion, folder.Ident.FirmwareVersion.ToString(CultureInfo.InvariantCulture));
                                }
                                if (!string.IsNullOrEmpty(folder.Ident.IdentLicense))
                                {
                                    this.data.Add(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.PlcDesignerExportFolderIdentLicense, folder.Ident.IdentLicense.ToString(CultureInfo.InvariantCulture));
                                }
                                if (folder.Ident.CompatibleIdent != null && folder.Ident.CompatibleIdent.Count > 0)
                                {
                                    // Keeps the pair list itself for GetCompatibleDevices and
                                    // GetLicenses. The joined text built below serves only for
                                    // display.
                                    this.compatibleInfo = folder.Ident.CompatibleIdent;

                                    string identField = string.Empty;
                                    foreach (Engineering.ApplicationData.Contracts.Model.CompatibleDataPair dataPair in folder.Ident.CompatibleIdent)
                                    {
                                        // Example: pairs (X, L1) and (Y, L2) yield "X ('L1'); Y
                                        // ('L2'); ", trailing separator included.
                                        string oneField = string.Format(CultureInfo.InvariantCulture, "{0} ('{1}'); ", dataPair.IdentKey, dataPair.License);
                                        identField += oneField;
                                    }
                                    this.data.Add(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.PlcDesignerExportFolderIdentCompatible, identField);
                                }
                            }
                            break;
                        case RaldeRenExportFolder:
                            this.data.Add(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.RaldeRenExportFolderStorePath, folder.StorePath);
                            this.data.Add(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.RaldeRenExportFolderNumberOfFiles, folder.NumberOfFiles.ToString(CultureInfo.InvariantCulture));
                            this.data.Add(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.RaldeRenExportFolderDataSize, folder.SizeOfFiles.ToString(CultureInfo.InvariantCulture));
                            if (folder.Ident != null)
                            {
                                if (!string.IsNullOrEmpty(folder.Ident.IdentFirmware))
                                {
                                    this.data.Add(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.RaldeRenExportFolderIdentType, folder.Ident.IdentFirmware.ToString(CultureInfo.InvariantCulture));
                                }
                                if (!string.IsNullOrEmpty(folder.Ident.FirmwareVersion))
                                {
                                    this.data.Add(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.RaldeRenExportFolderIdentVersion, folder.Ident.FirmwareVersion.ToString(CultureInfo.InvariantCulture));
                                }
                            }
                            break;
                    }
                }
            }
            // Reset before the safety check, so an archive without safety files or without a
            // password entry leaves it null.
            this.LoaderPassword = null;
            // check for LoaderPassword File
            // only when Safety Files are there or otherwise, a Download with right Loader Password is not possible
            this.HasLoaderPassword = mainArchive.ContainsLoaderPassword;
            this.SafetyFilesConfigured = false;
            if (mainArchive.SafetyFiles != null && mainArchive.SafetyFiles.Count > 0)
            {
                this.safetyFilesFromList = new Dictionary<string, string>();
                foreach (LfLSafety safetyFile in mainArchive.SafetyFiles)
                {
                    // An empty transfer name falls back to the file name, so such a file is
                    // transferred under its own name.
                    string transferName = safetyFile.TransferName;
                    if (string.IsNullOrEmpty(transferName))
                    {
                        transferName = safetyFile.FileName;
                    }
                    this.safetyFilesFromList.Add(safetyFile.FileName, transferName);
                }
                // Set only once the map is built, so SafetyFilesConfigured true implies
                // safetyFilesFromList is non-null with at least one entry.
                this.SafetyFilesConfigured = true;

                // safety files require a loader password
                this.RequiresLoaderPassword = true;

                if (mainArchive.ContainsLoaderPassword)
                {
                    LoaderPasswordFileHandler lPasswordFile = new LoaderPasswordFileHandler(fileName);
                    // A failed password file read ends SetFileData with false and skips the
                    // firmware password check below, so HasPassword and Password keep their
                    // current values.
                    if (!lPasswordFile.HandlerState)
                    {
                        return false;
                    }
                    else
                    {
                        if (lPasswordFile.Password != null)
                        {
                            this.LoaderPassword = lPasswordFile.Password;
                            // Stored with an empty value: the entry only marks presence, so the
                            // display lists this index without text.
                            this.data.Add(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.ContainsLoaderPassword, string.Empty);
                        }
                    }
                }
            }
            else
            {
                // Without safety files, no loader password is required and SafetyFilesConfigured
                // stays false.
                this.RequiresLoaderPassword = false;
            }

            // The firmware password file is checked as LflClassic, whatever subtype the archive
            // handler reported above.
            PasswordFileHandler passwordFile = new PasswordFileHandler(fileName, Engineering.ApplicationData.Contracts.Model.ApplicationArchiveSubType.LflClassic);
            this.HasPassword = passwordFile.HandlerState;
            if (!this.HasPassword)
            {
                // A false state with error index 0 means no password and still counts as success.
                // A non-zero index returns false.
                if (passwordFile.HandlerErrorIndex != 0)
                {
                    return false;
                }
            }
            else
            {
                // Set only when a password was found; otherwise Password keeps its current value,
                // which is null on a new instance.
                this.Password = passwordFile.Password;
            }

            return true;
        }


        /// <summary>
        /// Builds the display list in a fixed order: file facts, loader metadata, curve data,
        /// subtype, the loader password marker, then export-folder data. Each index without an
        /// entry is skipped, so the list shows only what SetFileData recorded.
        /// </summary>
        private Lanrovel.Engineering.ReadOnlyCollection<Lanrovel.Engineering.ApplicationData.Contracts.Model.IApplicationFileDisplayData> GetFileInfoData()
        {
            List<Lanrovel.Engineering.ApplicationData.Contracts.Model.IApplicationFileDisplayData> displayData = new List<Engineering.ApplicationData.Contracts.Model.IApplicationFileDisplayData>();

            // SetDataText reads the table without a null check; this guard returns an empty list
            // instead.
            if (this.data != null)
            {
                ApplicationFileDisplayData oneData = this.SetDataText(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.FileName);
                if (oneData != null)
                {
                    displayData.Add(oneData);
                }
                oneData = this.SetDataText(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.FilePath);
                if (oneData != null)
                {
                    displayData.Add(oneData);
                }
                oneData = this.SetDataText(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.FileCreationDate);
                if (oneData != null)
                {
                    displayData.Add(oneData);
                }

                oneData = this.SetDataText(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.LorlatixLoaderApplicationName);
                if (oneData != null)
                {
                    displayData.Add(oneData);
                }
                oneData = this.SetDataText(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.LorlatixLoaderFirmwareVersion);
                if (oneData != null)
                {
                    displayData.Add(oneData);
                }
                oneData = this.SetDataText(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.LorlatixLoaderParameterSetContainsCommunication);
                if (oneData != null)
                {
                    displayData.Add(oneData);
                }
                oneData = this.SetDataText(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.LorlatixLoaderParameterSetContainsMotor);
                if (oneData != null)
                {
                    displayData.Add(oneData);
                }
                oneData = this.SetDataText(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.LorlatixLoaderNumberOfFiles);
                if (oneData != null)
                {
                    displayData.Add(oneData);
                }
                oneData = this.SetDataText(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.LorlatixLoaderCurvePasswordDependent);
                if (oneData != null)
                {
                    displayData.Add(oneData);
                }
                oneData = this.SetDataText(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.LorlatixLoaderCurveMemoryModuleDependent);
                if (oneData != null)
                {
                    displayData.Add(oneData);
                }
                oneData = this.SetDataText(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.LorlatixLoaderCurveMemoryModuleSerialNumber);
                if (oneData != null)
                {
                    displayData.Add(oneData);
                }
                oneData = this.SetDataText(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.LorlatixLoaderCurveFileGuid);
                if (oneData != null)
                {
                    displayData.Add(oneData);
                }
                oneData = this.SetDataText(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.LorlatixLoaderCurveMechanicalDataName);
                if (oneData != null)
                {
                    displayData.Add(oneData);
                }
                oneData = this.SetDataText(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.LorlatixLoaderCurveMechanicalDataNumber);
                if (oneData != null)
                {
                    displayData.Add(oneData);
                }
                oneData = this.SetDataText(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.LorlatixLoaderCurveTimeStamp);
                if (oneData != null)
                {
                    displayData.Add(oneData);
                }
                oneData = this.SetDataText(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.LorlatixLoaderCurveMinMemoryModuleLicence);
                if (oneData != null)
                {
                    displayData.Add(oneData);
                }
                oneData = this.SetDataText(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.LorlatixLoaderSubType);
                if (oneData != null)
                {
                    displayData.Add(oneData);
                }
                oneData = this.SetDataText(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.ContainsLoaderPassword);
                if (oneData != null)
                {
                    displayData.Add(oneData);
                }
                oneData = this.SetDataText(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.PlcDesignerExportFolderStorePath);
                if (oneData != null)
                {
                    displayData.Add(oneData);
                }
                oneData = this.SetDataText(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.PlcDesignerExportFolderIdentType);
                if (oneData != null)
                {
                    displayData.Add(oneData);
                }
                oneData = this.SetDataText(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.PlcDesignerExportFolderIdentVersion);
                if (oneData != null)
                {
                    displayData.Add(oneData);
                }
                oneData = this.SetDataText(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.PlcDesignerExportFolderIdentLicense);
                if (oneData != null)
                {
                    displayData.Add(oneData);
                }
                oneData = this.SetDataText(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.PlcDesignerExportFolderIdentCompatible);
                if (oneData != null)
                {
                    displayData.Add(oneData);
                }
                oneData = this.SetDataText(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.RaldeRenExportFolderStorePath);
                if (oneData != null)
                {
                    displayData.Add(oneData);
                }
                oneData = this.SetDataText(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.RaldeRenExportFolderIdentType);
                if (oneData != null)
                {
                    displayData.Add(oneData);
                }
                oneData = this.SetDataText(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.RaldeRenExportFolderIdentVersion);
                if (oneData != null)
                {
                    displayData.Add(oneData);
                }
                // Export-folder file counts and sizes come last, after the RaldeRen ident rows,
                // not next to their store paths.
                oneData = this.SetDataText(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.PlcDesignerExportFolderNumberOfFiles);
                if (oneData != null)
                {
                    displayData.Add(oneData);
                }
                oneData = this.SetDataText(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.PlcDesignerExportFolderDataSize);
                if (oneData != null)
                {
                    displayData.Add(oneData);
                }
                oneData = this.SetDataText(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.RaldeRenExportFolderNumberOfFiles);
                if (oneData != null)
                {
                    displayData.Add(oneData);
                }
                oneData = this.SetDataText(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex.RaldeRenExportFolderDataSize);
                if (oneData != null)
                {
                    displayData.Add(oneData);
                }
            }

            return new Lanrovel.Engineering.ReadOnlyCollection<Engineering.ApplicationData.Contracts.Model.IApplicationFileDisplayData>(displayData);
        }

        /// <summary>
        /// Wraps one table entry as display data, storing the index as an int. It returns null for
        /// a missing index so the caller can skip it. The table must be non-null when this is
        /// called.
        /// </summary>
        private ApplicationFileDisplayData SetDataText(Engineering.ApplicationData.Contracts.Model.ApplicationDataIndex index)
        {
            string readData;
            ApplicationFileDisplayData oneData = new ApplicationFileDisplayData();
            bool dataIsThere;

            dataIsThere = this.data.TryGetValue(index, out readData);

            if (dataIsThere == true)
            {
                oneData.DataText = readData;
                oneData.DataIndex = (int)index;
                return oneData;
            }
            else
            {
                return null;
            }
        }



        /// <summary>
        /// Gets or creates the directory in the Windows temp folder to unpac data to
        /// </summary>
        private static string GetTempDirectory()
        {
            // GetRandomFileName supplies a random name; CreateDirectory makes that folder under
            // the user temp path and returns its full path. Each call creates a new directory, and
            // old ones are removed only through the TemporaryFolder deletion in
            // ApplicationDataFiles.
            string workspace = System.IO.Path.GetRandomFileName();
            return System.IO.Directory.CreateDirectory(System.IO.Path.Combine(System.IO.Path.GetTempPath(), workspace)).FullName;
        }

        /// <summary>
        /// get list of compatible devices
        /// </summary>
        public Lanrovel.Engineering.ReadOnlyCollection<string> GetCompatibleDevices
        {
            get
            {
                // Returns null when no pairs exist, rather than an empty collection.
                if (this.compatibleInfo == null || this.compatibleInfo.Count == 0)
                {
                    return null;
                }
                List<string> idents = new List<string>();
                // Keys are listed in stored order, with repeats when a key has several licenses.
                // Example: (X, L1), (X, L2), (Y, L3) give X, X, Y.
                foreach (Engineering.ApplicationData.Contracts.Model.CompatibleDataPair dataPair in this.compatibleInfo)
                {
                    idents.Add(dataPair.IdentKey);
                }
                return new Lanrovel.Engineering.ReadOnlyCollection<string>(idents);
            }
        }

        /// <summary>
        /// get list of licenses for the device with ident
        /// </summary>
        public Lanrovel.Engineering.ReadOnlyCollection<string> GetLicenses(string ident)
        {
            // Returns null when no pairs exist at all, but an empty collection when pairs exist
            // and none match ident.
            if (this.compatibleInfo == null || this.compatibleInfo.Count == 0)
            {
                return null;
            }
            List<string> licenses = new List<string>();
            foreach (Engineering.ApplicationData.Contracts.Model.CompatibleDataPair dataPair in this.compatibleInfo)
            {
                // Ident matching ignores case. Example: with pairs (X, L1), (x, L2), (Y, L3),
                // GetLicenses("X") returns L1 and L2.
                if (string.Compare(ident, dataPair.IdentKey, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    licenses.Add(dataPair.License);
                }
            }
            return new Lanrovel.Engineering.ReadOnlyCollection<string>(licenses);
        }

        /// <summary>
        /// returns  the subset of the knowns file names (as AbstractFiles) required to carry out an io-Link Data Download
        /// </summary>
        public Lanrovel.Engineering.IReadOnlyCollection<AbstractFile> IoLinkDataAbstractFiles { get { return null; } }

        /// <summary>
        /// Gets the IoLink encoded type
        /// </summary>
        public string LdaEncodedType { get { return null; } }

        /// <summary>
        /// File caching is not supported for lfl files, nothing is done.
        /// </summary>
        /// <param name="readFilesNow">true, if the file should read all files now</param>
        public void ActivateFileCaching(bool readFilesNow = false)
        {
        }
        #endregion
    }
    #endregion
}
