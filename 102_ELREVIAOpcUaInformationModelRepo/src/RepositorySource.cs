using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using ELREVIA.OpcUaInformationModelRepository.Resources;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using UtilitiesAuthFile = PELTELOR.ElreVia.Utilities.AuthFile;
using PELTELOR.ElreVia.Utilities;

namespace ELREVIA.OpcUaInformationModelRepository
{
    /// <summary>
    /// Describes a repository source, i.e. a location containing OPC UA Information Models
    /// </summary>
    [TypeGuid("{713A2C33-6DC8-4A78-AA55-876D0C32B6B0}")]
    [StorageVersion("4.0.0.0")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Major Code Smell",
        "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)",
        Justification = "Class cannot be divided into subclasses because of released interfaces")]
    public class RepositorySource : GenericObject2, IRepositorySource
    {
        #region File Names

        internal const string OpcUaModelFileName = "nodeset.xml";
        internal const string DocFileName = "doc.pdf";
        internal const string AliasFileName = "alias";

        #endregion

        #region Repository Version

        internal const int MajorRepositoryVersion = 1;
        internal const int MinorRepositoryVersion = 0;

        #endregion

        #region Ctor

        /// <summary>
        ///     Initializes a new instance of the RepositorySource class.
        /// </summary>
        /// <param name="stName">Name of the system which is also used as description.</param>
        public RepositorySource(string stName)
        {
            CheckNameAndThrow(stName);
            _stName = stName;
        }

        /// <summary>
        ///     Initializes a new instance of the RepositorySource class.
        /// </summary>
        public RepositorySource()
        {
        }

        #endregion

        #region Public IPackageSource implementation

        /// <summary>
        ///     Renames the repository source.
        /// </summary>
        /// <value>
        ///     The name of the repository source.
        /// </value>
        /// <exception cref="OpcUaInformationModelRepositoryNoEditInternalException">
        ///     is thrown if editing is not supported
        /// </exception>
        /// <exception cref="OpcUaInformationModelRepositoryException">if the new name is invalid (e.g. not a valid IEC identifier)</exception>
        public string Name
        {
            get
            {
                return _stName;
            }
            set
            {
                CheckNameAndThrow(value);
                if (Internal)
                    throw new OpcUaInformationModelRepositoryNoEditInternalException();
                _stName = value;
            }
        }

        /// <summary>
        ///     Gets or sets the location (i.e. folder path).
        /// </summary>
        /// <value>The location.</value>
        /// <exception cref="ArgumentNullException">if the value is null</exception>
        /// <exception cref="OpcUaInformationModelRepositoryNoEditInternalException">
        ///     if the package source is of internal type and editing is not
        ///     allowed
        /// </exception>
        public string RootFolder
        {
            get
            {
                return _stRootFolder;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("RootFolder");
                if (Internal)
                    throw new OpcUaInformationModelRepositoryNoEditInternalException();
                _stRootFolder = value;
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this package source is internal. Internal package
        ///     sources cannot be edited by the user.
        /// </summary>
        /// <value>
        ///     <c>true</c> if the package source is internal; otherwise, <c>false</c>.
        /// </value>
        public bool Internal
        {
            get
            {
                return _bInternal;
            }
            set
            {
                _bInternal = value;
            }
        }

        /// <summary>
        /// The path of the file containing the specified information model.
        /// </summary>
        /// <param name="ident">The identification of the information model</param>
        /// <returns>The file path. Null if the information model is not present in the repository</returns>
        /// <exception cref="ArgumentNullException">if ident is null</exception>
        public string GetFilePath(IOpcUaInformationModelIdentification ident)
        {
            if (ident == null)
                throw new ArgumentNullException("ident");

            OpcUaInformationModel informationModelMeta = FindInformationModelByIdentUnchecked(ident);
            if (informationModelMeta == null)
                return null;

            return InformationModelPathFromIdent(informationModelMeta.Identification);
        }

        /// <summary>
        /// Update the toc file entry for an information model to match the informaiton model in the file system.
        /// </summary>
        /// <param name="ident"> Identification of the information model where the toc entry is updated. </param>
        public void UpdateTOCFileEntry(IOpcUaInformationModelIdentification ident)
        {
            var toc = new TableOfContentsFile(_stRootFolder);
            toc.UpdateTOCFileEntry(ident);
        }

        /// <summary>
        /// Update the toc file entry documemntation file path for an information model based on whether the 
        /// documentation for an information model exists in the file system.
        /// </summary>
        /// <param name="ident"> Identification of the information model where the toc entry is updated. </param>
        /// <param name="bDocumentationExists"> True, if documentation exists for the information model. </param>
        internal void UpdateTOCFileEntryDocumentationFilePath(IOpcUaInformationModelIdentification ident, bool bDocumentationExists)
        {
            string stDocFilePath = null;

            if (bDocumentationExists)
            {
                stDocFilePath = this.FolderPathFromIdent(ident) + "\\" + DocFileName;
            }

            var toc = new TableOfContentsFile(_stRootFolder);
            toc.UpdateTOCFileEntryDocumentationFilePath(ident, stDocFilePath);
        }

        /// <summary>
        ///     Returns a String that represents the current Object.
        /// </summary>
        /// <returns>
        ///     A String that represents the current Object.
        /// </returns>
        public override string ToString()
        {
            return Name;
        }
        #endregion

        #region Internal API
        internal void EnableCaching()
        {
            _optTemporaryCache = new InformationModelCache();
        }

        internal void DisableCaching()
        {
            _optTemporaryCache = null;
        }

        /// <summary>
        /// Chooses the folder a file is installed into. The model file always goes into the
        /// hash-based folder. Any other file goes into the folder the table of contents already
        /// records for the model, or into the readable publisher/URI folder when none is recorded.
        /// </summary>
        private static string GetFolderNameForInstall(string stRootFolder, IOpcUaInformationModelIdentification ident, string stTargetFileName)
        {
            if (OpcUaModelFileName.Equals(stTargetFileName))
                return FolderPathFromIdentSafe(stRootFolder, ident);

            string stInstallationFolder;
            if (!ExistsFolder(stRootFolder, ident, out stInstallationFolder))
                return FolderPathFromIdent(stRootFolder, ident);

            return stInstallationFolder;
        }

        internal void Install(OpcUaInformationModel informationModel, Stream stream)
        {
            var toc = new TableOfContentsFile(RootFolder);
            try
            {
                // The model file is written before its metadata is added to the table of contents,
                // so the contents never list a model whose file failed to install.
                var stInstallationFolder = Install(informationModel.Identification, stream, OpcUaModelFileName);
                toc.AddModelMetadata(informationModel, stInstallationFolder);
            }
            catch (Exception)
            {
                // On any failure the table of contents file is deleted rather than left
                // half-updated. The next AssureRepository call rebuilds it by scanning the folder
                // tree.
                toc.DeleteFile();
                throw;
            }
        }

        /// <summary>
        /// Writes the stream into the model's folder under the given file name, replacing any
        /// existing file. Returns the folder used. The stream must be seekable, because it is
        /// rewound to the start before copying.
        /// </summary>
        internal string Install(IOpcUaInformationModelIdentification ident, Stream stream, string stTargetFileName)
        {
            var stInstallationFolder = string.Empty;
            try
            {
                // Make sure the repository root can be used
                AssureRepository();
                // Install package
                stInstallationFolder = GetFolderNameForInstall(_stRootFolder, ident, stTargetFileName);
                // Temporary workaround:
                // Seems like we need some waiting time after deleting a folder, before we can use its name again
                Thread.Sleep(50);
                if (!Directory.Exists(stInstallationFolder))
                    Directory.CreateDirectory(stInstallationFolder);
                stream.Seek(0, SeekOrigin.Begin);
                using (var targetStream = new AuthFileStream(Path.Combine(stInstallationFolder, stTargetFileName), FileMode.Create, FileAccess.Write))
                {
                    Utilities.CopyStream(stream, targetStream);
                }
            }
            catch (Exception ex)
            {
                // Cleanup always deletes the readable path from FolderPathFromIdent, even when the
                // file was being written into a hash-based folder. Everything under that folder
                // goes, including other files of the same model.
                Directory.Delete(FolderPathFromIdent(ident), true);
                throw new
                    OpcUaInformationModelRepositoryException(string.Format(
                        Strings.InstallationFailed, DisplayNameHelper.BuildDisplayName(ident, false), ex.Message), ex);
            }
            return stInstallationFolder;
        }

        /// <summary>
        /// Removes the whole installation folder of a model, then any parent folders left empty up
        /// to the root, then its table of contents entry. Any failure deletes the table of contents
        /// file so it gets rebuilt later.
        /// </summary>
        internal void Uninstall(IOpcUaInformationModelIdentification ident)
        {
            var toc = new TableOfContentsFile(RootFolder);
            try
            {
                // Check if the format of the repository source is valid
                AssertValidFormatInfo(null);
                // Determine folder we installed stuff in
                var stInstallationFolder = FolderPathFromIdent(ident);
                // Remove it
                Directory.Delete(stInstallationFolder, true);
                // Recursively delete empty parent directories
                RecursivelyDeleteEmptyDirectories(Path.GetDirectoryName(stInstallationFolder));
                // Clean up TOC file
                toc.RemoveModelMetadata(ident);
            }
            catch (Exception ex)
            {
                toc.DeleteFile();
                throw new
                    OpcUaInformationModelRepositoryException(string.Format(
                        Strings.UninstallFailed, DisplayNameHelper.BuildDisplayName(ident, false), ex.Message), ex);
            }
        }

        /// <summary>
        /// Deletes a single file of a model, found in the same folder GetFolderNameForInstall would
        /// pick for installing it. Folders and table of contents entries are left unchanged.
        /// </summary>
        internal void Uninstall(IOpcUaInformationModelIdentification ident, string stTargetFileName)
        {
            try
            {
                AssureRepository();
                UtilitiesAuthFile.Delete(Path.Combine(GetFolderNameForInstall(_stRootFolder, ident, stTargetFileName),
                    stTargetFileName));
            }
            catch (Exception ex)
            {
                throw new
                    OpcUaInformationModelRepositoryException(string.Format(
                        Strings.UninstallFailed, DisplayNameHelper.BuildDisplayName(ident, false), ex.Message), ex);
            }
        }

        /// <summary>
        /// Returns a new identification with the alias read from the model's folder, or null when
        /// the model file is absent. Any error while reading the alias also yields null.
        /// </summary>
        internal IOpcUaInformationModelIdentification ModelIdentificationWithMetaInfo(
            IOpcUaInformationModelIdentification ident)
        {
            var stFileName = InformationModelPathFromIdent(ident);
            if (!UtilitiesAuthFile.Exists(stFileName))
                return null;
            try
            {
                var identWithMetaInfo = new OpcUaInformationModelIdentification(ident.ModelUri, ident.Publisher, ident.PublicationDate);
                AssignAlias(identWithMetaInfo, stFileName);
                return identWithMetaInfo;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Looks a model up by identification. The cache is checked first, then the table of
        /// contents. If neither has it, the first listed version of the same model URI that is not
        /// older is used. A found model is cached under its own display name, which can differ from
        /// the requested one when a newer version was returned.
        /// </summary>
        internal OpcUaInformationModel FindInformationModelByIdentUnchecked(IOpcUaInformationModelIdentification ident)
        {
            OpcUaInformationModel optInformationModel;

            if (_optTemporaryCache != null && _optTemporaryCache.TryGetValue(ident, out optInformationModel))
                return optInformationModel;

            var toc = new TableOfContentsFile(RootFolder);
            optInformationModel = toc.FindMetadataFor(ident);

            if(optInformationModel == null)
                optInformationModel = FindNewerVersion(ident);

            if (optInformationModel != null)
                _optTemporaryCache?.Add(optInformationModel);
            return optInformationModel;
        }

        internal void Destroy()
        {
            Directory.Delete(_stRootFolder, true);
        }

        /// <summary>
        /// True when the table of contents already records an installation folder for the model.
        /// The folder is then returned through the out parameter.
        /// </summary>
        internal static bool ExistsFolder(string stRootFolder, IOpcUaInformationModelIdentification ident, out string stInstallationFolder)
        {
            var toc = new TableOfContentsFile(stRootFolder);
            return toc.FindInstallationFolderFor(ident, out stInstallationFolder);
        }

        internal static string FolderPathFromIdent(string stRootFolder, IOpcUaInformationModelIdentification ident)
        {
            string stInstallationFolder;
            if (ExistsFolder(stRootFolder, ident, out stInstallationFolder))
                return stInstallationFolder;
            // string.GetHashCode is not guaranteed stable across runtimes or processes. The folder
            // name built from it is only reliably found again through the table of contents.
            var stVendorNamespace = string.IsNullOrEmpty(ident.Publisher) ? ident.ModelUri.GetHashCode().ToString() : ident.Publisher;
            var resultPath = Path.Combine(stRootFolder, stVendorNamespace);
            var uriBuilder = new UriBuilder(ident.ModelUri);
            foreach (var stPath in uriBuilder.Uri.LocalPath.Split('/').Where(s => !string.IsNullOrEmpty(s)).ToArray())
            {
                resultPath = Path.Combine(resultPath, stPath);
            }
            resultPath = Path.Combine(resultPath, ident.PublicationDate.Ticks.ToString());
            return resultPath;
        }

        /// <summary>
        /// Builds a path that is a valid folder name for any URI: root, then the SHA-256 of the
        /// UTF-8 model URI as 64 uppercase hex characters, then the publication date ticks.
        /// </summary>
        internal static string FolderPathFromIdentSafe(string stRootFolder, IOpcUaInformationModelIdentification ident)
        {
            string stDirHash;
            using (var sha = System.Security.Cryptography.SHA256.Create())
            {
                stDirHash = BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(ident.ModelUri))).Replace("-", string.Empty);
            }
            return Path.Combine(Path.Combine(stRootFolder, stDirHash), ident.PublicationDate.Ticks.ToString());
        }

        /// <summary>
        /// Prepares the root for writing. It creates the folder if needed, writes format info for
        /// an empty root or rejects an incompatible major version, and builds the table of contents
        /// if it is missing.
        /// </summary>
        internal void AssureRepository()
        {
            // If the root directory does not exist, create it
            if (!Directory.Exists(_stRootFolder))
                Directory.CreateDirectory(_stRootFolder);
            // Now try reading format info
            var optFormatInfo = FormatInfo.FromFolder(_stRootFolder);

            // Create the format info and create TOC if it does not exist
            if (optFormatInfo == null)
            {
                optFormatInfo = new FormatInfo(MajorRepositoryVersion, MinorRepositoryVersion);
                optFormatInfo.ToFolder(_stRootFolder);
            }
            else
            {
                AssertValidFormatInfo(optFormatInfo);
            }
            AssertTocExists();
        }
        #endregion

        #region Display local members

        /// <summary>
        ///     The name of the repository source
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Never)]
        [DefaultSerialization("Name")]
        [StorageVersion("4.0.0.0")]
        private string _stName;

        /// <summary>
        ///     Gets or sets the location (i.e. folder path).
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Never)]
        [DefaultSerialization("Location")]
        [StorageVersion("4.0.0.0")]
        private string _stRootFolder;

        /// <summary>
        ///     Indicates whether this packagesource is internal (i.e. no edit permissions by the user)
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Never)]
        [DefaultSerialization("Internal")]
        [StorageVersion("4.0.0.0")]
        private bool _bInternal;

        private InformationModelCache _optTemporaryCache;

        #endregion

        #region Private members

        /// <summary>
        /// Only the major version must match. A repository with a different minor version is still
        /// accepted.
        /// </summary>
        private void AssertValidFormatInfo(FormatInfo optFormatInfo)
        {
            if (optFormatInfo == null)
                optFormatInfo = FormatInfo.FromFolder(_stRootFolder);
            // Determine if things went well
            if (optFormatInfo == null)
            {
                throw new OpcUaInformationModelRepositoryException(string.Format(Strings.InvalidLocation, _stRootFolder));
            }

            if (optFormatInfo.MajorVersion != MajorRepositoryVersion)
            {
                throw new OpcUaInformationModelRepositoryException(string.Format(Strings.InvalidRepositoryVersion, _stRootFolder));
            }
        }

        /// <summary>
        /// Rebuilds the table of contents by parsing every xml file under the root. Files that fail
        /// to parse are skipped, so a broken file never stops the rebuild.
        /// </summary>
        private void AssertTocExists()
        {
            if (UtilitiesAuthFile.Exists(Path.Combine(RootFolder, "toc")))
                return;

            // Create toc
            var toc = new TableOfContentsFile(_stRootFolder);
            var allInformationModels = new List<OpcUaInformationModelWithLocationInfo>();

            // Iterate over all directories and examine all xml files
            foreach (var stFile in Directory.GetFiles(_stRootFolder, "*.xml", SearchOption.AllDirectories))
            {
                try
                {
                    var informationModel = OpcUaInformationModelParser.ParseFile(stFile, this);
                    var stFullPathToDirectory = Path.GetDirectoryName(stFile);
                    allInformationModels.Add(new OpcUaInformationModelWithLocationInfo { OpcUaInformationModel = informationModel, AbsoluteFilePath = stFullPathToDirectory });

                    // Documentation and alias are attached before WriteToFile, so the rebuilt
                    // entries include them.
                    AssignDocumentation(informationModel, stFile);
                    AssignAlias(informationModel.Identification, stFile);
                }
                catch (Exception)
                {
                    // Just skip the file
                }
            }

            toc.WriteToFile(allInformationModels);
        }

        /// <summary>
        /// Walks upward, deleting empty folders. It stops at the first non-empty folder or at the
        /// root itself, which is never deleted. Both paths are normalised the same way so the root
        /// comparison is reliable.
        /// </summary>
        private void RecursivelyDeleteEmptyDirectories(string stPath)
        {
            // The paths are compared case-insensitively; the folders are reached through their own
            // spelling, which a case-sensitive file system needs.
            var stRootPath = Utilities.NormalizePath(_stRootFolder, true);
            while (stRootPath != Utilities.NormalizePath(stPath, true) && Directory.GetFileSystemEntries(stPath).Length == 0)
            {
                Directory.Delete(stPath);
                stPath = Path.GetDirectoryName(stPath);
            }
        }

        private string FolderPathFromIdent(IOpcUaInformationModelIdentification ident)
        {
            return FolderPathFromIdent(_stRootFolder, ident);
        }

        private string InformationModelPathFromIdent(IOpcUaInformationModelIdentification ident)
        {
            return Path.Combine(FolderPathFromIdent(ident), OpcUaModelFileName);
        }

        private void CheckNameAndThrow(string stName)
        {
            if (stName == null)
                throw new ArgumentNullException("stName");
            if (!Utilities.IsValidIdentifier(stName))
                throw new OpcUaInformationModelRepositoryException(
                    string.Format(Strings.InvalidName_IECIdentRequired, stName));
        }

        private void AssignDocumentation(OpcUaInformationModel model, string stInformationModelFilePath)
        {
            var directory = new FileInfo(stInformationModelFilePath).Directory;

            var stDocumentationFilePath = directory.FullName + Path.DirectorySeparatorChar + DocFileName;
            if (UtilitiesAuthFile.Exists(stDocumentationFilePath))
            {
                model.DocumentationFilePath = stDocumentationFilePath;
            }
        }

        private void AssignAlias(IOpcUaInformationModelIdentification model, string stInformationModelFilePath)
        {
            var directory = new FileInfo(stInformationModelFilePath).Directory;

            var stAliasPath = directory.FullName + Path.DirectorySeparatorChar + AliasFileName;
            if (UtilitiesAuthFile.Exists(stAliasPath))
            {
                model.Alias = UtilitiesAuthFile.ReadAllText(stAliasPath);
            }
        }

        #endregion

        internal IEnumerable<IOpcUaInformationModelIdentification> GetAllInformationModels()
        {
            var toc = new TableOfContentsFile(_stRootFolder);
            return toc.ReadAllIds();
        }

        /// <summary>
        /// Returns an open stream the caller must dispose, or null when the root folder or the
        /// model is missing. When no exact match exists, the content of a newer version is
        /// returned.
        /// </summary>
        internal Stream GetInformationModelContent(IOpcUaInformationModelIdentification modelIdent)
        {
            Stream optStream = null;

            if (!Directory.Exists(RootFolder))
                return optStream;

            optStream = FindModelExact(modelIdent);

            // Exact model not found -> search newer versions of the model
            if (optStream == null)
            {
                var optModel = FindNewerVersion(modelIdent);
                if (optModel != null && optModel.Identification.PublicationDate > modelIdent.PublicationDate)
                    optStream = GetInformationModelContent(optModel.Identification);
            }

            return optStream;
        }

        /// <summary>
        /// Returns the first entry in table of contents order with the same model URI and a
        /// publication date equal or later. It is not necessarily the newest one.
        /// </summary>
        private OpcUaInformationModel FindNewerVersion(IOpcUaInformationModelIdentification ident)
        {
            var toc = new TableOfContentsFile(RootFolder);
            var optModels = toc.ReadAllMetadata();

            foreach (var opcUaInformationModel in optModels.Where(md => md.Identification.ModelUri == ident.ModelUri))
            {
                // Equal dates also match, so a model the table of contents lists under this exact
                // identification is returned here too.
                if (ident.PublicationDate <= opcUaInformationModel.Identification.PublicationDate)
                    return opcUaInformationModel;
            }

            return null; // no model found
        }

        /// <summary>
        /// Any error opening the file is swallowed and reported as not found, which lets the caller
        /// fall back to a newer version.
        /// </summary>
        private Stream FindModelExact(IOpcUaInformationModelIdentification modelIdent)
        {

            Stream optStream = null;
            var stPath = InformationModelPathFromIdent(modelIdent);
            try
            {
                if (UtilitiesAuthFile.Exists(stPath))
                    optStream = UtilitiesAuthFile.OpenRead(stPath);
            }
            catch (Exception) { }


            return optStream;
        }

        /// <summary>
        /// Keyed by display name, compared case-insensitively. Add replaces any entry with the
        /// same key.
        /// </summary>
        private class InformationModelCache
        {
            private readonly Dictionary<string, OpcUaInformationModel> _cache =
                new Dictionary<string, OpcUaInformationModel>(StringComparer.OrdinalIgnoreCase);

            internal void Add(OpcUaInformationModel informationModel)
            {
                _cache[informationModel.Identification.DisplayName] = informationModel;
            }

            internal bool TryGetValue(IOpcUaInformationModelIdentification ident, out OpcUaInformationModel informationModel)
            {
                return _cache.TryGetValue(ident.DisplayName, out informationModel);
            }
        }
    }
}
