/*
 * Stores visualization styles in a folder tree where each style gets a Root/Company/Name/Version
 * folder holding "styledef.xml" and copies of its images. The root also holds a "formatinfo" file
 * with the text "major.minor". RepositorySource installs, finds, uninstalls and lists styles under
 * its RootFolder, and can keep a temporary cache of parsed styles while caching is enabled.
 * RepositoryConsistencyChecker walks the same layout without changing anything and collects error
 * messages instead of throwing. To resolve base styles it uses a temporary RepositorySource with
 * caching on. FormatInfo reads and writes the version file that both classes check against
 * MajorRepositoryVersion.
 */
namespace PELTELOR.ElreVia.VisualStyles {
	using System;
	using System.Collections.Generic;
	using System.Linq;
    using System.Xml.Linq;
    using System.IO;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.VisualStyles.Resources;

    #region RepositorySource


    [TypeGuid("{A35ACFFF-2116-466f-9B53-BBF165148271}")]
    [StorageVersion("3.4.4.0")]
    public class RepositorySource : GenericObject2, IRepositorySource {

        #region Constructor

        /// <summary>
        /// The name is validated before it is stored. The root folder stays null until RootFolder
        /// is assigned, so the path-based methods need it set first.
        /// </summary>
        public RepositorySource(string stName) {
            CheckNameAndThrow(stName);
            _stName = stName;
        }
        
        /// <summary>
        /// Leaves both name and root folder null and skips name validation.
        /// </summary>
        public RepositorySource() : base() { }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// The name is validated before the Internal check, so an invalid name raises the name
        /// error even on an internal repository. A valid new name is refused once Internal is true.
        /// </summary>
        public string Name {
            get {
                return _stName;
            }
            set {
                CheckNameAndThrow(value);
                if (this.Internal) {
                    throw new VisualStylesRepositoryNoEditInternalException();
                }
                _stName = value;
            }
        }

        /// <summary>
        /// Null is rejected, but the folder is not checked for existence here; it is created later
        /// by Install or by the caller. Once Internal is true the value is locked, so callers must
        /// assign it before setting Internal.
        /// </summary>
        public string RootFolder {
            get {
                return _stRootFolder;
            }
            set {
                if (value == null) {
                    throw new ArgumentNullException("RootFolder");
                }
                if (this.Internal) {
                    throw new VisualStylesRepositoryNoEditInternalException();
                }

                _stRootFolder = value;
            }
        }

        /// <summary>
        /// No guard here: setting it to true afterwards makes Name and RootFolder read-only through
        /// their setters.
        /// </summary>
        public bool Internal {
            get {
                return _bInternal;
            }
            set {
                _bInternal = value;
            }
        }

        #endregion Properties


        #region Methods

        /// <summary>
        /// Returns the styledef.xml path only when FindStyleByIdentUnchecked yields a style. A file
        /// that exists but fails to parse therefore gives null. While caching is on, a cached hit
        /// returns the path without touching the disk.
        /// </summary>
        public string GetFilePath(IVisualizationStyleIdentification ident) {
            if (ident == null) {
                throw new ArgumentNullException("ident");
            }
            if (FindStyleByIdentUnchecked(ident) == null) {
                return null;
            }
            return StylePathFromIdent(ident);
        }
        

        public override string ToString() {
            return Name;
        }

        #endregion Methods


        #region Temporary Caching (for recursion checker)


        /// <summary>
        /// Keys by display name, ignoring case, so "A" and "a" map to the same entry. Add uses
        /// Dictionary.Add and throws ArgumentException if that display name is already present.
        /// </summary>
        class StylesCache {

            internal void Add(VisualizationStyle style) {
                this._cache.Add(style.Identification.DisplayName, style);
            }

            internal bool TryGetValue(IVisualizationStyleIdentification ident, out VisualizationStyle style) {
                return this._cache.TryGetValue(ident.DisplayName, out style);
            }

            private Dictionary<string, VisualizationStyle> _cache = new Dictionary<string, VisualizationStyle>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Replaces any existing cache with an empty one. Until DisableCaching, parsed styles are
        /// reused and later changes on disk are not seen.
        /// </summary>
        internal void EnableCaching() {
            this._optTemporaryCache = new StylesCache();
        }

        internal void DisableCaching() {
            this._optTemporaryCache = null;
        }
        #endregion Temporary Caching (for recursion checker) 
        

        #region Styles manipulation


        /// <summary>
        /// The whole Version folder is replaced: the old folder is deleted, a new one is created,
        /// and the images are copied before the rewritten definition is written. Any failure inside
        /// the try removes the partly written folder and is rethrown wrapped with the style's
        /// display name.
        /// </summary>
        internal void Install(VisualizationStyle style, Stream stream, string stLocation) {
            var ident = style.Identification;
            string stRecursionInfo;
            // Runs before anything touches the disk and lies outside the try, so a recursion
            // refusal leaves any existing installation of this style in place.
            if (CausesRecursions(style, out stRecursionInfo)) {
                throw new VisualStylesRepositoryException(
                    string.Format(PELTELOR.ElreVia.VisualStyles.Resources.Strings.InstallationFailed, 
                    DisplayNameHelper.BuildDisplayName(ident),
                    PELTELOR.ElreVia.VisualStyles.Resources.Strings.Recursion + "\n" + stRecursionInfo));
            }

            try {
                // Creates the root and its formatinfo file if they are missing; otherwise it
                // rejects a repository whose major version differs.
                AssureRepository();
                
                //construct new Folder
                var stFolder = FolderPathFromIdent(ident);
                //delete if already contains style
                if (System.IO.Directory.Exists(stFolder)) {
                    // Deleted recursively. This is why CopyImages clears the read-only flag, since
                    // a recursive delete fails on read-only files.
                    System.IO.Directory.Delete(stFolder, true);
                }
                //wait for deletion to complete
                System.Threading.Thread.Sleep(50);

                //create folder
                if (!System.IO.Directory.Exists(stFolder)) {
                    System.IO.Directory.CreateDirectory(stFolder);
                }

                //copy xml file (change image path names to filenames)
                stream.Seek(0, SeekOrigin.Begin);
                // The caller's stream may already have been read, hence the rewind just before.
                // The parser returns a separate stream whose image paths are replaced, and this
                // stream is what ends up on disk.
                var strRedirect = StylesParser.ReplaceImagePaths(stream);

                //copy images references in the style               
                CopyImages(style, stFolder);
               
                // The redirected stream is rewound before copying so that the full content is
                // written. FileMode.Create overwrites an existing file.
                strRedirect.Seek(0, SeekOrigin.Begin);
                using (var f = new PELTELOR.ElreVia.Utilities.AuthFileStream(System.IO.Path.Combine(stFolder, RepositorySource.StyleFileName),
                    System.IO.FileMode.Create, System.IO.FileAccess.Write)) {
                        Utilities.CopyStream(strRedirect, f);
                }                
            }
            catch (Exception e) {
                // Recomputed from ident because stFolder is scoped to the try block.
                var stFailedFolder = FolderPathFromIdent(ident);
                if (System.IO.Directory.Exists(stFailedFolder)) {
                    System.IO.Directory.Delete(stFailedFolder, true);
                }
                throw new VisualStylesRepositoryException(
                    string.Format(PELTELOR.ElreVia.VisualStyles.Resources.Strings.InstallationFailed, DisplayNameHelper.BuildDisplayName(ident), e.Message), e);
            }
        }

        /// <summary>
        /// A style that does not implement IVisualizationStyle2 is treated as free of recursion and
        /// reports an empty info string. Otherwise the checker looks up related styles in this
        /// repository through the adapter.
        /// </summary>
        private bool CausesRecursions(IVisualizationStyle style1, out string recursionInfo) {
            var style2 = style1 as IVisualizationStyle2;
            if (style2 == null) {
                recursionInfo = string.Empty;
                return false;
            }

            StylesRecursionChecker<IVisualizationStyle2> c = new StylesRecursionChecker<IVisualizationStyle2>(new StylesRecursionStyleReposAdapter(this));
            return c.CausesRecursions(style2, out recursionInfo);
        }

        /// <summary>
        /// Only the style's own entries are handled, not those inherited from base styles. Each
        /// image is copied with overwrite under a name built from the entry key and the source
        /// file's path. The read-only attribute is then cleared so that later recursive deletes of
        /// the folder can succeed.
        /// </summary>
        private void CopyImages(VisualizationStyle style, string stDestDir) {
            
            //all images contained in the style dictionary
            foreach (IVisualizationStyleEntry entry in style.StyleEntriesWithoutBase) {
                if (entry.Type == VisualizationStyleEntryType.Image) {
                    var im = (IVisualizationStyleImage) entry.Value;                    

                    //use entry key as name (file extension is removed)
                    string strFilename = PELTELOR.ElreVia.VisualStyles.Utilities.NormalizeImageFileName(entry.Key, im.ImageFilePath);
                    strFilename = System.IO.Path.Combine(stDestDir, strFilename);

                    //copy to destination path and remove read only attribute
                    PELTELOR.ElreVia.Utilities.AuthFile.Copy(im.ImageFilePath, strFilename, true);
                    PELTELOR.ElreVia.Utilities.AuthFile.SetAttributes(strFilename, PELTELOR.ElreVia.Utilities.AuthFile.GetAttributes(strFilename) & ~System.IO.FileAttributes.ReadOnly);
                }
            }            
        }

        /// <summary>
        /// AssertValidFormatInfo(null) reads formatinfo from disk and throws before anything is
        /// deleted if it is missing, unparseable or has the wrong major version. A missing style
        /// folder makes Directory.Delete throw, and that error is wrapped like the others.
        /// </summary>
        internal void Uninstall(IVisualizationStyleIdentification ident) {
            try {
                //precondition check
                AssertValidFormatInfo(null);

                //delete Folder with style
                var stPath = FolderPathFromIdent(ident);
                System.IO.Directory.Delete(stPath, true);

                //clean up all left over directories
                RecursivelyDeleteEmptyDirectories(System.IO.Path.GetDirectoryName(stPath));
                
            }
            catch (Exception e) {
                throw new VisualStylesRepositoryException(
                    string.Format(PELTELOR.ElreVia.VisualStyles.Resources.Strings.UninstallFailed,
                        DisplayNameHelper.BuildDisplayName(ident), e.Message),
                    e);
           }
        }

        /// <summary>
        /// Checks the cache first, then whether styledef.xml exists on disk. Parse errors are
        /// swallowed and give null. Only parsed styles are cached, so a broken file is parsed again
        /// on every call.
        /// </summary>
        internal VisualizationStyle FindStyleByIdentUnchecked(IVisualizationStyleIdentification ident) {
            VisualizationStyle styleInCache;
            //is style in cache?
            if (this._optTemporaryCache != null && this._optTemporaryCache.TryGetValue(ident, out styleInCache)) {
                return styleInCache;
            }
            if (PELTELOR.ElreVia.Utilities.AuthFile.Exists(StylePathFromIdent(ident))) {
                try {
                    var styleToOpen = StylesParser.ParseFile(StylePathFromIdent(ident), false);
                    if (this._optTemporaryCache != null) {
                        this._optTemporaryCache.Add(styleToOpen);
                    }
                    return styleToOpen;
                }
                catch {
                }      
            }
            return null;
        }

        /// <summary>
        /// Removes the entire root, including formatinfo and every style. It throws if the folder
        /// does not exist.
        /// </summary>
        internal void Destroy() {
            System.IO.Directory.Delete(_stRootFolder, true);
        }

        #endregion Styles manipulation



        #region Helpers

        internal static string FolderPathFromIdent(string stRootFolder, IVisualizationStyleIdentification ident) {
            return System.IO.Path.Combine(
                System.IO.Path.Combine(
                    System.IO.Path.Combine(stRootFolder, ident.Company),
                    ident.Name
                )
                , ident.Version.ToString(4));
        }

        /// <summary>
        /// A missing or unparseable formatinfo file is written fresh as "1.0" without checking what
        /// else the folder contains. An existing valid file is only checked for its major version.
        /// </summary>
        private void AssureRepository() {            
            if (!System.IO.Directory.Exists(_stRootFolder)) {
                System.IO.Directory.CreateDirectory(_stRootFolder);
            }


            FormatInfo formatInfo = PELTELOR.ElreVia.VisualStyles.FormatInfo.FromFolder(_stRootFolder);
            if (formatInfo == null) {
                formatInfo = new FormatInfo(RepositorySource.MajorRepositoryVersion, RepositorySource.MinorRepositoryVersion);
                formatInfo.ToFolder(_stRootFolder);
                return;
            }
            AssertValidFormatInfo(formatInfo);
        }

        /// <summary>
        /// Pass null to re-read formatinfo from the root. Only the major version is compared, so
        /// "1.7" is accepted and "2.0" is rejected.
        /// </summary>
        private void AssertValidFormatInfo(FormatInfo optFormatInfo) {
            if (optFormatInfo == null) {
                optFormatInfo = PELTELOR.ElreVia.VisualStyles.FormatInfo.FromFolder(_stRootFolder);
            }

            if (optFormatInfo == null) {
                throw new VisualStylesRepositoryException(String.Format(Strings.InvalidLocation, _stRootFolder));
            }
            
            //only Check major Version
            if (optFormatInfo.MajorVersion != RepositorySource.MajorRepositoryVersion) {
                throw new VisualStylesRepositoryException(String.Format(Strings.InvalidRepositoryVersion, _stRootFolder));
            }
        }

        private void RecursivelyDeleteEmptyDirectories(string stPath) {
            // Both sides go through NormalizePath with the same flag, so differences in format
            // such as a trailing separator do not stop the loop from ending at the root.
            stPath = PELTELOR.ElreVia.VisualStyles.Utilities.NormalizePath(stPath, true);
            while (stPath != PELTELOR.ElreVia.VisualStyles.Utilities.NormalizePath(_stRootFolder, true)) {
                if (System.IO.Directory.GetFileSystemEntries(stPath).Length == 0) {
                    // This is a non-recursive delete, and it is reached only after the folder was
                    // found to be empty.
                    System.IO.Directory.Delete(stPath);
                    stPath = PELTELOR.ElreVia.VisualStyles.Utilities.NormalizePath(System.IO.Path.GetDirectoryName(stPath), true);
                }
                else {
                    break;
                }
            }
        }

        private string FolderPathFromIdent(IVisualizationStyleIdentification ident) {
            return FolderPathFromIdent(_stRootFolder, ident);
        }

        private string StylePathFromIdent(IVisualizationStyleIdentification ident) {
            return System.IO.Path.Combine(this.FolderPathFromIdent(ident), StyleFileName);
        }

        /// <summary>
        /// Null gives ArgumentNullException. Any other value must pass IsValidIdentifier, or a
        /// VisualStylesRepositoryException carrying the name is thrown.
        /// </summary>
        private void CheckNameAndThrow(string stName) {
            if (stName == null) {
                throw new ArgumentNullException("RepositoryName");
            }

            if (!PELTELOR.ElreVia.VisualStyles.Utilities.IsValidIdentifier(stName)) {
                throw new VisualStylesRepositoryException(string.Format(PELTELOR.ElreVia.VisualStyles.Resources.Strings.InvalidName_IECIdentRequired, stName));
            }
        }

        #endregion Helpers



        #region Check consistency for the repository manager's "Repair" button



        /// <summary>Returns a list of all style definitions in the repository not including
        /// the referenced style. Styles are not fully parsed.
        /// </summary>
        /// <returns>A list of all style definitions in the repository</returns>
        internal IEnumerable<IVisualizationStyleIdentification> GetAllStyles() {
            return GetAllStylesHelp(StylesParser.ParseFileIdentOnly);
        }


        /// <summary>Returns a list of all style definitions in the repository including
        /// extra information such as category and referenced style but without doing
        /// in-depth checking of the style.
        /// </summary>
        /// <returns>A list of all style definitions in the repository</returns>
        internal IEnumerable<IVisualizationStyleMetaInformation> GetAllStylesUncheckedMeta() {
            return GetAllStylesHelp(StylesParser.ParseFileToMetaInfo);
        }

        private delegate T ParseHelpDelegate<T>(string st);

        /// <summary>
        /// A missing root gives an empty list. Every *.xml file in any subfolder is handed to the
        /// parser, not only styledef.xml, and any parse exception drops that file silently. The
        /// results are collected into a list before returning.
        /// </summary>
        private IEnumerable<T> GetAllStylesHelp<T>(ParseHelpDelegate<T> parseCall) {
            var lstStyles = new List<T>();

            if (System.IO.Directory.Exists(this._stRootFolder)) {
                //each style comes with its snapshot picture and the styledefinition
                foreach (var stStylePath in System.IO.Directory.GetFiles(_stRootFolder, "*.xml", System.IO.SearchOption.AllDirectories)) {
                    try {
                        lstStyles.Add(parseCall(stStylePath));                        
                    }
                    catch (Exception) {
                        //corrupt style -- don't add to repository... 
                        continue;
                    }
                }                
            }
            return lstStyles;
        }
        #endregion Check consistency for the repository manager's "Repair" button



        #region data members

        /// <summary>
        /// The name is stored under the value name "Name".
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Reference)]
        [DefaultSerialization("Name")]
        [StorageVersion("3.4.4.0")]

        private string _stName;


        /// <summary>
        /// The root folder is stored under "Location".
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Reference)]
        [DefaultSerialization("Location")]
        [StorageVersion("3.4.4.0")]

        private string _stRootFolder;


        [DefaultDuplication(DuplicationMethod.Reference)]
        [DefaultSerialization("Internal")]
        [StorageVersion("3.4.4.0")]
        private bool _bInternal = false;     //is this the system repository?

        /// <summary>
        /// Null means caching is off. EnableCaching and DisableCaching switch it.
        /// </summary>
        private StylesCache _optTemporaryCache;
        #endregion data members


        #region constants

        internal const string StyleFileName = "styledef.xml";
        
        /// <summary>
        /// Only the major version is compared when a repository is opened or uninstalled. The minor
        /// version is written to new repositories, and the checker reads it to decide whether extra
        /// files are allowed.
        /// </summary>
        internal const int MajorRepositoryVersion = 1;
        internal const int MinorRepositoryVersion = 0;
        #endregion constants
    }
    #endregion RepositorySource



    #region RepositoryConsistencyChecker

    /// <summary>
    /// Reports problems in a repository folder as text messages. Check runs the file-system checks
    /// first and then the content checks.
    /// </summary>
    internal class RepositoryConsistencyChecker {
        private string _stRootFolder;
        private string _stReposName;

        internal RepositoryConsistencyChecker(string stRootFolder, string stReposName) {
            if (stRootFolder == null) {
                throw new ArgumentNullException("stRootFolder");
            }
            if (stReposName == null) {
                throw new ArgumentNullException("stReposName");
            }

            _stRootFolder = stRootFolder;
            _stReposName = stReposName;
        }

        /// <summary>
        /// The name is checked first. If either phase throws, the remaining checks are skipped and
        /// the exception message is added. The method returns true only when no message was
        /// collected, and messages is a snapshot array.
        /// </summary>
        internal bool Check(out IEnumerable<string> messages) {            
            
            Errors errors = new Errors();            
            
            if (!PELTELOR.ElreVia.VisualStyles.Utilities.IsValidIdentifier(_stReposName)) {
                errors.Add(Strings.InvalidRepositoryName, _stReposName);
            }

            try {
                var sw1 = System.Diagnostics.Stopwatch.StartNew();
                DoChecksFileSystem(errors);
                sw1.Stop();

                var sw2 = System.Diagnostics.Stopwatch.StartNew();
                DoChecksContent(errors);
                sw2.Stop();
            }
            catch (Exception e) {
                errors.Add(e.Message);
            }

            messages = errors.ErrorMessages;
            return errors.ErrorMessages.Count == 0;
        }

        /// <summary>
        /// Add fills the pattern with string.Format. ErrorMessages returns a new array on each
        /// call, so callers cannot change the internal list.
        /// </summary>
        private class Errors {
            public void Add(string stPattern, params object[] args) {
                _lstErrors.Add(string.Format(stPattern, args));
            }

            public ICollection<string> ErrorMessages {
                get {
                    return _lstErrors.ToArray();
                }
            }

            private List<string> _lstErrors = new List<string>();
        }

        
        /// <summary>
        /// A throwaway source with a fixed identifier-style name points at the checked folder.
        /// Caching lets each style be parsed once even when several styles resolve it as a base.
        /// Styles that do not parse are skipped here; their file problems are reported by
        /// CheckSubDir.
        /// </summary>
        private void DoChecksContent(Errors errors) {
            //create source
            var source = new RepositorySource("TEMPORARYFORCHECKINGONLY");
            source.RootFolder = _stRootFolder;

            //activate caching
            source.EnableCaching();
            
            foreach (IVisualizationStyleIdentification ident in source.GetAllStyles()) {                
                var style = source.FindStyleByIdentUnchecked(ident);
                if (style == null) {
                    continue;
                }
                style.ResolveBaseStyles(source);

                // Any state other than StylesResolved gives exactly one message: the cyclic
                // message for CyclicBaseStyles, and the general one otherwise.
                if (style.BaseStyleInfo.State != BaseStyleResolutionInfo.StylesResolved) {
                    if (style.BaseStyleInfo.State == BaseStyleResolutionInfo.CyclicBaseStyles) {
                        errors.Add(VisualStyles.Resources.Strings.BaseStylesNotResolvedCyclicDependency, ident.LocalizedDisplayName);
                    }
                    else {
                        errors.Add(VisualStyles.Resources.Strings.BaseStylesNotResolved, ident.LocalizedDisplayName);
                    }
                }
            }
        }



        /// <summary>
        /// A missing root, or a root with no entries at all, counts as valid. With content but no
        /// readable formatinfo, or with a different major version, one error is added and the scan
        /// stops. Minor version 0 is strict: only formatinfo may sit at the top level, and style
        /// folders may hold no extra files. Higher minor versions allow them.
        /// </summary>
        private void DoChecksFileSystem(Errors errors) {
            if (!System.IO.Directory.Exists(_stRootFolder)) {
                return;
            }

            var formatinfo = FormatInfo.FromFolder(_stRootFolder);
            if (formatinfo == null) {
                //check if empty directory, if so ok!
                if (System.IO.Directory.GetFileSystemEntries(_stRootFolder).Length == 0) {
                    return;
                }
                errors.Add(Strings.FormatInfoFileMissingOrInvalid, _stRootFolder);
                return;
            }
            else {
                //check if right version                
                if (formatinfo.MajorVersion != RepositorySource.MajorRepositoryVersion) {
                    errors.Add(Strings.InvalidRepositoryVersion, _stRootFolder);
                    return;
                }

                var hasMinorVersion = formatinfo.MinorVersion > 0;                
                if (!hasMinorVersion) {
                    //only formatinfo file is allowed in top level directory
                    foreach (var stFile in System.IO.Directory.GetFiles(this._stRootFolder)) {
                        if (!System.IO.Path.GetFileName(stFile).Equals(FormatInfo.FormatInfoFile, StringComparison.OrdinalIgnoreCase)) {
                            errors.Add(Strings.UnexpectedFile, System.IO.Path.GetFileName(stFile), System.IO.Path.GetDirectoryName(stFile));
                        }
                    }
                }
                // Every subfolder at any depth is checked, including the Company and Name levels,
                // which CheckSubDir skips when they hold no files.
                foreach (var dir in System.IO.Directory.GetDirectories(this._stRootFolder, "*", System.IO.SearchOption.AllDirectories)) {
                    CheckSubDir(dir, hasMinorVersion, errors);
                }
            }
        }

        /// <summary>
        /// Folders without files are ignored. A folder with files but no styledef.xml (matched
        /// ignoring case) has every one of its files reported. Otherwise the definition must parse,
        /// and its computed folder path must equal this folder. Its image files and "stylepreview"
        /// are expected, and any other file is reported only when extra files are not allowed. Any
        /// parse exception becomes an InvalidStylesDefinitionFile message.
        /// </summary>
        private void CheckSubDir(string stDir, bool bAllowAdditionalFiles, Errors errors) {
            //style directory?
            var files = System.IO.Directory.GetFiles(stDir);

            if (files.Length == 0) {
                return; 
            }
            var dictNames = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);            
            foreach (var file in files) {
                dictNames[System.IO.Path.GetFileName(file)] = null;
            }            

            if (!dictNames.ContainsKey(RepositorySource.StyleFileName)) {
                //all files should be reported but not as Unexpected File
                foreach (var file in files) {                    
                    errors.Add(Strings.UnexpectedFile, System.IO.Path.GetFileName(file), System.IO.Path.GetDirectoryName(file));
                }
                return;
            }

            //StyleDefinition Found

            dictNames.Remove(RepositorySource.StyleFileName);
            // The match is on the exact name "stylepreview" with no extension, ignoring case.
            dictNames.Remove("stylepreview");

            try {
                var styleToTest = StylesParser.ParseFile(System.IO.Path.Combine(stDir, RepositorySource.StyleFileName), true);

                if (PELTELOR.ElreVia.VisualStyles.Utilities.NormalizePath(RepositorySource.FolderPathFromIdent(_stRootFolder, styleToTest.Identification), true) != PELTELOR.ElreVia.VisualStyles.Utilities.NormalizePath(stDir, true)) {
                    errors.Add(Strings.UnxpectedStyleDefinition, styleToTest.Identification.DisplayName, stDir);
                }
                else {
                    //Check every image if it exists (to ensure complete content)
                    foreach (var entry in styleToTest.StyleEntriesWithoutBase) {
                        if (entry.Type == VisualizationStyleEntryType.Image) {
                            // Only the file name part of the image path is compared, against the
                            // names in this folder.
                            dictNames.Remove(System.IO.Path.GetFileName(((IVisualizationStyleImage) entry.Value).ImageFilePath));
                        }
                    }

                    if (!bAllowAdditionalFiles) {
                        //no more files allowed
                        foreach (var extraFile in dictNames.Keys) {
                            // ignore files which may be added automatically by Windows
                            if (extraFile.Equals("thumbs.db", StringComparison.OrdinalIgnoreCase)) {
                                continue;
                            }
                            errors.Add(Strings.UnexpectedFile, extraFile, stDir);
                        }
                    }
                }
            }
            catch (Exception e) {
                errors.Add(Strings.InvalidStylesDefinitionFile, System.IO.Path.Combine(stDir, RepositorySource.StyleFileName), e.Message);
            }
        }        
    }
    #endregion RepositoryConsistencyChecker

    #region FormatInfo

    /// <summary>
    /// Holds the two numbers stored in the root's formatinfo file.
    /// </summary>
    internal class FormatInfo {
        private int _iMajorVersion;
        public int MajorVersion { get { return _iMajorVersion; } }

        private int _iMinorVersion;
        public int MinorVersion { get { return _iMinorVersion; } }

        public FormatInfo(int iMajor, int iMinor) {
            _iMajorVersion = iMajor;
            _iMinorVersion = iMinor;
        }

        /// <summary>
        /// Returns null when the file is missing or its text is not exactly two integers separated
        /// by a dot. "1.0" gives (1, 0); "1" and "1.0.0" give null. int.TryParse accepts
        /// surrounding whitespace, so a trailing line break such as "1.0\r\n" still parses.
        /// </summary>
        public static FormatInfo FromFolder(string stRootFolder) {
            var stPath = System.IO.Path.Combine(stRootFolder, FormatInfoFile);

            if (!PELTELOR.ElreVia.Utilities.AuthFile.Exists(stPath)) {
                return null;
            }

            using (var fs = PELTELOR.ElreVia.Utilities.AuthFile.OpenRead(stPath)) {
                using (var rd = new System.IO.StreamReader(fs)) {
                    var arstrVersions = rd.ReadToEnd().Split('.');

                    if (arstrVersions.Length != 2) {
                        return null;
                    }
                    int iMaj;
                    if (!int.TryParse(arstrVersions[0], out iMaj)) {
                        return null;
                    }
                    int iMin;
                    if (!int.TryParse(arstrVersions[1], out iMin)) {
                        return null;
                    }

                    return new FormatInfo(iMaj, iMin);
                }
            }
        }

        /// <summary>
        /// Overwrites the file with text such as "1.0".
        /// </summary>
        public void ToFolder(string stRootFolder) {
            PELTELOR.ElreVia.Utilities.AuthFile.WriteAllText(System.IO.Path.Combine(stRootFolder, FormatInfoFile), string.Format("{0}.{1}", _iMajorVersion, _iMinorVersion));
        }

        internal const string FormatInfoFile = "formatinfo";
    }
    #endregion FormatInfo
}
