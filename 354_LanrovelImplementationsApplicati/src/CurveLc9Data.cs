using System;
using System.Collections.Generic;
using System.Globalization;

namespace Lanrovel.Implementations.ApplicationData
{
    using System.IO;
    using System.Linq;

    using Lanrovel.Engineering.Compression.FileSystem;
    using Lanrovel.Engineering.Compression.FileSystem.File;
    using Lanrovel.Engineering.Compression.FileSystem.Folder;
    using Engineering;
    using Engineering.ApplicationData.Contracts.Model;

	/// <summary>
	/// Represents a CurveLC9 - file.
	/// </summary>
	internal class CurveLc9Data : IApplicationDataFile
    {
        #region Constants

        /// <summary>
		/// The number of lc9 curve data.
		/// </summary>
		private const int NumberOfLc9CurveData = 1;

        #endregion

        #region Fields
        
        /// <summary>
        /// The data type.
        /// </summary>
        private readonly ApplicationDataType dataType = new ApplicationDataType();

        /// <summary>
        /// The file data.
        /// </summary>
        private IDictionary<ApplicationDataIndex, string> data;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the file name.
        /// </summary>
        /// <value>
        /// The file name.
        /// </value>
        public IReadOnlyCollection<string> ApplicationDataFiles
        {
            // Null instead of an empty collection when no file name is set, so callers must check
            // for null.
            get
            {
                if (!string.IsNullOrEmpty(this.FullFileName))
                {
                    return new ReadOnlyCollection<string>(new[] { this.FullFileName });
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the file name.
        /// </summary>
        /// <value>
        /// The file name.
        /// </value>
        public IReadOnlyCollection<AbstractFile> ApplicationDataAbstractFiles
        {
            get
            {
                // A new DiskFile is built on every read, so each access returns a fresh wrapper
                // around the same path.
                if (!string.IsNullOrEmpty(this.FullFileName))
                {
                    return new ReadOnlyCollection<AbstractFile>(new AbstractFile[] { new DiskFile(this.FullFileName) });
                }

                return null;
            }
        }

	    /// <summary>
        /// Gets safety data files.
        /// </summary>
        /// <value>
        /// The safety data files.
        /// </value>
        public IDictionary<AbstractFile, string> SafetyDataAbstractFiles
        {
            get
            {
                /* No safety data available */
                return null;
            }
        }

        /// <summary>
		/// Gets the number of appearance.
		/// </summary>
		/// <value>
		/// The number of appearance.
		/// </value>
		public int NumberOfAppearance
        {
            get
            {
                // The constant is 1, so this file type is counted once per package.
                return NumberOfLc9CurveData;
            }
        }

        /// <summary>
        /// Gets or sets the file name.
        /// </summary>
        /// <value>
        /// The file name.
        /// </value>
        public string FullFileName { get; set; }

        /// <summary>
        /// Gets the type of the data.
        /// </summary>
        /// <value>
        /// The type of the data.
        /// </value>
        public ApplicationDataType DataType
        {
            get
            {
                return this.dataType;
            }
        }

        /// <summary>
        /// Tests if this instance is addable.
        /// </summary>
        /// <param name="applicationDataFiles">The application data files.</param>
        /// <returns>
        /// Returns an cResult.
        /// </returns>
        public IResult<int> Addable(IApplicationDataSet applicationDataFiles)
        {
            if (null == applicationDataFiles)
            {
                return null;
            }

            // Only a non-null result blocks the add: the caller gets a reason code, and this
            // object is passed along with it.
            var reason = new object();
            bool motionFound = false;
            foreach (IApplicationDataFile appFile in applicationDataFiles.Content)
            {
                // Skipping itself lets a set that already holds this file be checked again without
                // the file conflicting with itself.
                if (appFile.Equals(this))
                {
                    continue; /* your own file is not a conflict */
                }

                // A parameter file, a replace-module file or a parameter-generation file without
                // motion ends the scan at once, so the first one found decides the reason.
                if (ApplicationIndexes.LdaLanrovelParameter == appFile.DataType.Index)
                {
                    return new Result<int>((int)DataContainerAddingReasons.IncompatibleParameterFile, reason);
                }

                if (ApplicationIndexes.LdaReplaceModule == appFile.DataType.Index)
                {
                    return new Result<int>((int)DataContainerAddingReasons.IncompatibleReplaceModuleFile, reason);
                }

                // A motion file does not end the loop, because a later file may still be
                // incompatible, which takes priority over the missing-motion check.
                if (ApplicationIndexes.LdaMotionFile == appFile.DataType.Index)
                {
                    motionFound = true;
                }

                if (ApplicationIndexes.LdaParameterGenerationNoMotion == appFile.DataType.Index)
                {
                    return new Result<int>((int)DataContainerAddingReasons.IncompatibleParamGenerationFileMonton, reason);
                }
            }

            // A curve file is accepted only next to a motion file; an empty set or a set with only
            // this file fails here.
            if (!motionFound)
            {
                return new Result<int>((int)DataContainerAddingReasons.MotionFileMissing, reason);
            }

            // Null means the file may be added, as with a null set at the top, so callers cannot
            // tell a missing set from an accepted one.
            return null; /* do not return reason, if file is OK! */
        }

        /// <summary>
        /// Returns true, if something can be added
        /// </summary>
        /// <param name="applicationDataFiles">The application data files.</param>
        /// <returns>
        /// Returns true/false.
        /// </returns>
        public bool SomethingAddable(IApplicationDataSet applicationDataFiles)
        {
            if (null == applicationDataFiles)
            {
                return false;
            }

            // The list is copied so this file can be removed without changing the set's own
            // content; Remove uses Equals, and only the first match is removed.
            var files = new List<IApplicationDataFile>(applicationDataFiles.Content);
            files.Remove(this);
            bool hasPara = false;
            bool hasMotion = false;
            foreach (IApplicationDataFile appFile in files)
            {
                if (appFile.DataType.Index == ApplicationIndexes.LdaParameterGeneration)
                {
                    hasPara = true;
                }

                if (ApplicationIndexes.LdaMotionFile == appFile.DataType.Index)
                {
                    hasMotion = true;
                }
            }

            // Something can still be added while either a parameter-generation file or a motion
            // file is missing; only when both are present is the result false.
            return !hasPara || !hasMotion;
        }

        /// <summary>
        /// Gets the file information.
        /// </summary>
        /// <returns>Returns the file information.</returns>
        public IReadOnlyCollection<IApplicationFileDisplayData> FileInfo
        {
            get
            {
                return this.GetFileInfoData();
            }
        }
        
        /// <summary>
        /// Gets the data text.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>the data text.</returns>
        public string GetDataText(ApplicationDataIndex index)
        {
            string data;

            if (null != this.data && this.data.TryGetValue(index, out data))
            {
                return data;
            }

            return null;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [file state].
        /// </summary>
        /// <value>
        /// <c>true</c> if [file state]; otherwise, <c>false</c>.
        /// </value>
        public bool FileState { get; set; }

        /// <summary>
        /// Gets or sets the file state error index.
        /// </summary>
        /// <value>
        /// The file state error index.
        /// </value>
        public int FileStateErrorIndex { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has password.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has password; otherwise, <c>false</c>.
        /// </value>
        public bool HasPassword { get; set; }

	    /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>
        /// The password.
        /// </value>
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance requires loader password.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance requires loader password; otherwise, <c>false</c>.
        /// </value>
        public bool RequiresLoaderPassword { get; set; }

        /// <summary>
        /// Gets a value indicating whether lda include SOC safety data or not.
        /// </summary>
        /// <value>
        /// <c>true</c> if it has SOC safety data; otherwise, <c>false</c>.
        /// </value>
        public bool LdaHasSocSafetyData => false;

        /// <summary>
        /// Gets a value indicating whether this instance has safety files configured.
        /// </summary>
        /// <value>
        /// <c>true</c> if safety files are configured; otherwise, <c>false</c>.
        /// </value>
        public bool SafetyFilesConfigured => false;

        /// <summary>
        /// Gets or sets a value indicating whether this instance has a loader password.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has a loader password; otherwise, <c>false</c>.
        /// </value>
        public bool HasLoaderPassword { get; set; }

        /// <summary>
        /// Gets or sets the password for the loader.
        /// </summary>
        /// <value>
        /// The loader password.
        /// </value>
        public byte[] LoaderPassword { get; set; }

        /// <summary>
		/// Gets a value indicating whether this instance is version in compatible.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is version in compatible; otherwise, <c>false</c>.
		/// </value>
		public VersionInCompatibleReasons CurrentVersionDoesNotSupportThisDownload
        {
            get
            {
                return VersionInCompatibleReasons.Unknown;
            }
        }

        /// <summary>
        /// Gets or sets the temporary folder.
        /// </summary>
        /// <value>
        /// The temporary folder.
        /// </value>
        public DiskFolder TemporaryFolder { get; set; }

        /// <summary>
        /// Gets the io link data abstract files.
        /// </summary>
        /// <value>
        /// The io link data data abstract files.
        /// </value>
        public IReadOnlyCollection<AbstractFile> IoLinkDataAbstractFiles => null;

        /// <summary>
        /// Data content for generation LDA (Lanrovel Device Archive) files
        /// </summary>
        public string LdaEncodedType => null;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CurveLc9Data"/> class.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        public CurveLc9Data(string fileName)
        {
            // The file name and type settings come before SetFileData, which reads the file; a
            // missing file leaves an empty data dictionary, not null.
            this.FullFileName = fileName;
            this.DataType.Name = "LC9 curve file";
            this.DataType.Index = ApplicationIndexes.LC9Curve;
            this.DataType.InternalIndex = ApplicationIndexes.LC9Curve;
            this.DataType.Extension = "lc97";
            // The bool result is discarded, so a missing file only shows up as empty file info and
            // null data texts.
            this.SetFileData(fileName);

        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets the lc9 curve file data.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>
        /// Return true, if successful.
        /// </returns>
        /// 
        private bool SetFileData(string fileName)
        {
            // The dictionary is created before the existence check, so GetDataText and
            // GetFileInfoData always have a dictionary to look in after construction.
            this.data = new Dictionary<ApplicationDataIndex, string>();

            var diskFileInfo = new FileInfo(fileName);
            if (!diskFileInfo.Exists)
            {
                return false;
            }

            // The handler reads the header now; if the header is short or invalid, its fields keep
            // their defaults (0 and a null name).
            var sc19 = new CurveLcFileHandler(fileName);

            /* load curve file data into the data dictionary */
            this.data.Add(ApplicationDataIndex.FileName, diskFileInfo.Name);
            this.data.Add(ApplicationDataIndex.FilePath, diskFileInfo.FullName);
            // This uses the creation time from the file system, not the header Timestamp; both are
            // stored under different keys.
            DateTime fileTimestamp = System.IO.File.GetCreationTime(diskFileInfo.FullName);
            // Day first, then month, year, hour and minute, all zero-padded: for example 5 March
            // 2021 at 09:07 gives "05.03.2021 09:07".
            string timestamp = string.Format(CultureSettings.RegionalSettings, "{0:D2}.{1:D2}.{2:D4} {3:D2}:{4:D2}", fileTimestamp.Day, fileTimestamp.Month, fileTimestamp.Year, fileTimestamp.Hour, fileTimestamp.Minute);
            this.data.Add(ApplicationDataIndex.FileCreationDate, timestamp);
            // Header numbers use invariant culture, so the stored text does not depend on the
            // regional settings used for the date.
            this.data.Add(ApplicationDataIndex.LCCurveFileType, sc19.DataType.ToString(CultureInfo.InvariantCulture));
            this.data.Add(ApplicationDataIndex.LCCurveDataFormatVersion, sc19.Version.ToString(CultureInfo.InvariantCulture));
            this.data.Add(ApplicationDataIndex.LCCurveDataRealSize, sc19.RealSize.ToString(CultureInfo.InvariantCulture));
            this.data.Add(ApplicationDataIndex.LCCurveTimeStamp, sc19.Timestamp.ToString(CultureInfo.InvariantCulture));
            this.data.Add(ApplicationDataIndex.LCCurveLicenseInfo, sc19.LicenseInfo.ToString(CultureInfo.InvariantCulture));
            // SymbolicName can be null when the header ended early; a null value is still added,
            // and a lookup then returns it.
            this.data.Add(ApplicationDataIndex.LCCurveSymbolicName, sc19.SymbolicName);

            return true;
        }

        /// <summary>
        /// Gets the file information data.
        /// </summary>
        /// <returns>ReadOnlyCollection of FileDisplayData.</returns>
        private ReadOnlyCollection<IApplicationFileDisplayData> GetFileInfoData()
        {
            List<IApplicationFileDisplayData> fileInfoData = new List<IApplicationFileDisplayData>();

            // The entries are added in a fixed order, which becomes the display order; any key
            // that is missing is left out and leaves no gap.
            if (this.data != null)
            {
                ApplicationFileDisplayData data = this.SetDataText(ApplicationDataIndex.FileName);
                if (data != null)
                {
                    fileInfoData.Add(data);
                }

                data = this.SetDataText(ApplicationDataIndex.FilePath);
                if (data != null)
                {
                    fileInfoData.Add(data);
                }

                data = this.SetDataText(ApplicationDataIndex.FileCreationDate);
                if (data != null)
                {
                    fileInfoData.Add(data);
                }

                data = this.SetDataText(ApplicationDataIndex.LCCurveFileType);
                if (data != null)
                {
                    fileInfoData.Add(data);
                }

                data = this.SetDataText(ApplicationDataIndex.LCCurveDataFormatVersion);
                if (data != null)
                {
                    fileInfoData.Add(data);
                }

                data = this.SetDataText(ApplicationDataIndex.LCCurveDataRealSize);
                if (data != null)
                {
                    fileInfoData.Add(data);
                }

                data = this.SetDataText(ApplicationDataIndex.LCCurveTimeStamp);
                if (data != null)
                {
                    fileInfoData.Add(data);
                }

                data = this.SetDataText(ApplicationDataIndex.LCCurveLicenseInfo);
                if (data != null)
                {
                    fileInfoData.Add(data);
                }

                data = this.SetDataText(ApplicationDataIndex.LCCurveSymbolicName);
                if (data != null)
                {
                    fileInfoData.Add(data);
                }
            }

            return new ReadOnlyCollection<IApplicationFileDisplayData>(fileInfoData);
        }

        private ApplicationFileDisplayData SetDataText(ApplicationDataIndex index)
        {
            ApplicationFileDisplayData data = new ApplicationFileDisplayData();
            string dataText;
            // Returns null for a missing key, so callers skip it; DataIndex holds the enum value
            // as an int.
            if (this.data.TryGetValue(index, out dataText))
            {
                data.DataText = dataText;
                data.DataIndex = (int)index;
                return data;
            }

            return null;
        }

        /// <summary>
        /// Can be used to activate the file caching. Caching is a time consuming process but will avoid reaccess issues later.
        /// However, when caching is activated, all file names will be replaced by a temporary files. (SC19/DiskFiles, PKG/ZipFiles)
        /// Some objects/molecules need to know if the caching is in progress or not, therefore a compliant call from outside must
        /// be performed. On the other hand, some file can be peeked faster when using temporary files.
        /// This allows to cache when the UI is idle, and only in the main thread.
        /// </summary>
        /// <param name="readFilesNow">if set to <c>true</c> won't defer read all files and stores the dissected data.</param>
        public void ActivateFileCaching(bool readFilesNow = false)
        {

        }

        #endregion
    }
}
