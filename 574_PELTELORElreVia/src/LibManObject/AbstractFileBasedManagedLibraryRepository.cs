using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
    #region Class AbstractFileBasedManagedLibraryRepository

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Should be resolved with FENVAVEL-78428")]
    public abstract class AbstractFileBasedManagedLibraryRepository : AbstractManagedLibraryRepository
    {
        #region Constructor

        protected AbstractFileBasedManagedLibraryRepository()
        {
            // Starts a background thread that runs for the life of the process and drops the
            // in-memory cache once a second if the cache file vanished or was written after the
            // time this instance last read or wrote it. Being a background thread, it does not
            // keep the process alive.
            new Thread(this.UpdateCacheFileTimestampThreadFunc) { IsBackground = true }.Start();
        }

        #endregion

        #region Plugin-Methods

        #region Installation & Management

        public override bool CheckAvailability(bool bThrowOnFailure)
        {
            if (LongPathDirectory.Exists(RootFolder) && Enabled)
            {
                return true;
            }
            if (bThrowOnFailure)
            {
                throw new ManagedLibraryRepositoryNotAvailableException(Name, RootFolder);
            }
            return false;
        }

        internal override void DeleteCache()
        {
            string path = Path.Combine(RootFolder, CACHE_FILE);
            if (LongPathFile.Exists(path))
            {
                LongPathFile.Delete(path);
            }
        }

        /// <summary>
        /// Convenience overload that flattens the message providers into plain strings.
        /// </summary>
        public EConsistencyResult CheckConsistency(out string[] messages)
        {
            ConsistencyCheckResult lr = this.CheckConsistency();
            messages = lr.Messages.Select(mp => mp.Message).ToArray();
            return lr.Result;
        }

        /// <summary>
        /// Checks if the repository is consistent on-disk. If it isn't (e.g. because someone manipulated the
        /// repository folder without using the API) we'll sync the cache to the folder consistency again.
        /// Also checks if the repository itself is available and might throw an exception when it isn't.
        /// </summary>
        /// <returns><see cref="EConsistencyResult.Consistent"/> when the repository is consistent.</returns>
        /// <exception cref="ManagedLibraryRepositoryNotAvailableException">When repository is not available</exception>
        /// <exception cref="System.Xml.XmlException">when XML cache file is malformed.</exception>
        /// <exception cref="AggregateException">various IO exceptions</exception>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1031:Do not catch general exception types", Justification = "Must be resolved ASAP, see FENVAVEL-78502")]
        public override ConsistencyCheckResult CheckConsistency()
        {
            // Order of checks: a readable cache wins, then a rebuild from the folders, then an
            // empty folder counts as a new repository; anything else is reported with the last
            // read result.
            try
            {
                LList<MessageProvider> messages = new();
                EConsistencyResult consistency = EConsistencyResult.Inconsistent;

                string stLibCacheFile = Path.Combine(RootFolder, CACHE_FILE);

                if (LongPathFile.Exists(stLibCacheFile))
                {
                    consistency = ReadCache(this.RootFolder, out _, out _);
                    if (EConsistencyResult.Consistent == consistency)
                    {
                        return new ConsistencyCheckResult(EConsistencyResult.Consistent, messages);
                    }
                }

                // Only a missing or outdated cache is rebuilt here; an invalid or inconsistent
                // cache file is left as it is and reported.
                if (!LongPathFile.Exists(stLibCacheFile) || consistency == EConsistencyResult.OutdatedCache)
                {
                    if (!LongPathDirectory.Exists(this.RootFolder))
                    {
                        LongPathDirectory.CreateDirectory(this.RootFolder);
                    }
                    messages.AddRange(CollectCache(this.RootFolder, out var cachedLibraries, out _));

                    // An empty result counts as failure because CollectCache clears both
                    // dictionaries whenever it collected error messages.
                    if (cachedLibraries != null && cachedLibraries.Count > 0)
                    {
                        return new ConsistencyCheckResult(EConsistencyResult.Consistent, messages);
                    }
                }

                // An empty root folder is a valid repository that simply has no libraries yet.
                if (LongPathDirectory.GetFileSystemEntries(this.RootFolder, "*", SearchOption.TopDirectoryOnly).Length == 0)
                {
                    return new ConsistencyCheckResult(EConsistencyResult.Consistent, messages);
                }

                // Adds a generic message only if the rebuild gave none, so callers always get at
                // least one reason for a non-consistent result.
                if (!messages.Any())
                {
                    messages.Add(new MessageProvider(string.Format(Strings.FolderDoesNotAppearToBeARepository, this.RootFolder)));
                }
                return new ConsistencyCheckResult(consistency, messages);
            }
            catch
            {
                // When the repository itself is unavailable any failure is reported as consistent
                // with no messages; if it is available the exception is passed on unchanged.
                if (!this.CheckAvailability(false))
                {
                    return new ConsistencyCheckResult(EConsistencyResult.Consistent, System.Array.Empty<MessageProvider>());
                }
                throw;
            }
        }


        private void UpdateCacheFileTimestampThreadFunc()
        {
            while (true)
            {
                lock (_cacheLock)
                {
                    if (_cachedLibrariesRequiresLock != null)
                    {
                        string path = System.IO.Path.Combine(RootFolder, CACHE_FILE);
                        // A newer write time means another process (or something outside this API)
                        // changed the cache file; setting the dictionary to null makes the next
                        // access re-read it. Writes from this instance set the timestamp to
                        // DateTime.Now first, so they do not trigger a reload unless the file's
                        // write time lands later than that.
                        if (!LongPathFile.Exists(path) || LongPathFile.GetLastWriteTime(path) > _cacheFileTimestampRequiresLock)
                        {
                            _cachedLibrariesRequiresLock = null;
                        }
                    }
                }
                Thread.Sleep(1000);
            }
        }

        #endregion

        #region Cache

        /// <summary>
        /// Gets a dictionary of <see cref="IManagedLibrary"/> objects indexed by their <see cref="IManagedLibrary.DisplayName"/>. Accessing this
        /// property it is ensured that the dictionary is up to date (if necessary it is recreated/updated).
        /// </summary>
        /// <exception cref="ManagedLibraryPathNotFoundException">Local cache is broken or library-replository cannot be accessed.</exception>
        /// <exception cref="ArgumentException">Something is wrong with a library file.</exception>
        /// <exception cref="FileFormatException">Local cache is broken or library file is broken.</exception>
        /// <exception cref="AmbiguousException">Multiple libraries with the same <see cref="IManagedLibrary.DisplayName"/> found.</exception>
        /// <exception cref="XmlException">When the cache file is malformed.</exception>
        /// <exception cref="AggregateException">Collecting the cache triggered a file system exception.</exception>
        private IDictionary<string, IManagedLibrary> CachedLibraries
        {
            get
            {
                lock (_cacheLock)
                {
                    AssertUpToDateCache();
                    return _cachedLibrariesRequiresLock;
                }
            }
        }

        /// <summary>
        /// Gets a dictionary of <see cref="ILibraryCategory"/> objects indexed by their <see cref="ILibraryCategory.Id"/>. Accessing this
        /// property it is ensured that the dictionary is up to date (if necessary it is recreated/updated).
        /// </summary>
        /// <exception cref="ManagedLibraryPathNotFoundException">Local cache is broken or library-replository cannot be accessed.</exception>
        /// <exception cref="ArgumentException">Something is wrong with a library file.</exception>
        /// <exception cref="FileFormatException">Local cache is broken or library file is broken.</exception>
        /// <exception cref="AmbiguousException">Multiple libraries with the same <see cref="IManagedLibrary.DisplayName"/> found.</exception>
        /// <exception cref="XmlException">When the cache file is malformed.</exception>
        /// <exception cref="AggregateException">Collecting the cache triggered a file system exception.</exception>
        private IDictionary<Guid, ILibraryCategory> CachedLibraryCategories
        {
            get
            {
                lock (_cacheLock)
                {
                    this.AssertUpToDateCache();
                    return _cachedLibraryCategoriesRequiresLock;
                }
            }
        }

        /// <summary>
        /// Updates <see cref="_cachedLibrariesRequiresLock"/> and <see cref="_cachedLibraryCategoriesRequiresLock"/> is necessary.
        /// Sets <see cref="_cachedLibrariesRequiresLock"/> to <c>null</c> when the cache can't be configured or restored.
        /// </summary>
        private void AssertUpToDateCache()
        {
            // A null dictionary is the only signal that the cache must be reloaded; the watcher
            // thread, InvalidateCache and failed reads all reset it to null.
            EConsistencyResult res = (_cachedLibrariesRequiresLock != null) ? EConsistencyResult.Consistent : EConsistencyResult.Inconsistent;

            if (res != EConsistencyResult.Consistent)
            {
                string path = System.IO.Path.Combine(RootFolder, CACHE_FILE);
                // Reads the file first and records its write time, so the watcher thread only
                // reacts to changes made after this read.
                res = ReadCache(this.RootFolder, out _cachedLibrariesRequiresLock, out _cachedLibraryCategoriesRequiresLock);
                _cacheFileTimestampRequiresLock = LongPathFile.GetLastWriteTime(path);
            }

            // If reading fails for any reason (missing file, corrupted marker, stale legacy
            // timestamp, parse error), the cache is rebuilt by scanning the folders and written
            // back without deleting other cache files.
            if (res != EConsistencyResult.Consistent)
            {
                CollectCache(this.RootFolder, out _cachedLibrariesRequiresLock, out _cachedLibraryCategoriesRequiresLock);
                WriteCache(this.RootFolder, _cachedLibrariesRequiresLock, _cachedLibraryCategoriesRequiresLock, false);
            }
        }

        /// <summary>
        /// Must be called with the cache lock held, since it writes the dictionaries through the
        /// properties, which may reload them.
        /// </summary>
        private void AddLibraryToCache(IManagedLibrary managedLibrary, string path)
        {
            Debug.Assert(managedLibrary != null);
            this.CachedLibraries[managedLibrary.DisplayName] = managedLibrary;

            var categories = managedLibrary.ProjectInfo.GetValue("LibraryCategories") as ILibraryCategory[];
            if (categories != null)
            {
                foreach (var category in categories)
                {
                    // A category shared by several libraries keeps the highest version seen; on
                    // equal versions the later one replaces the earlier.
                    if (this.CachedLibraryCategories.ContainsKey(category.Id))
                    {
                        var storedVersion = this.CachedLibraryCategories[category.Id].Version.ToVersion();
                        if (category.Version.ToVersion() >= storedVersion) this.CachedLibraryCategories[category.Id] = category;
                    }
                    else
                    {
                        this.CachedLibraryCategories[category.Id] = category;
                    }
                }
            }

            // The file path cache is separate from the library dictionary and is updated outside
            // the cache lock.
            _cachedFilePaths[managedLibrary.DisplayName] = path;
        }

        private void RemoveLibraryFromCache(IManagedLibrary managedLibrary)
        {
            Debug.Assert(managedLibrary != null);
            lock (_cacheLock)
            {
                // When the cache is not loaded there is nothing to remove; the next load reads the
                // state from disk.
                if (_cachedLibrariesRequiresLock != null)
                {
                    // Signature info of the removed instance is invalidated because a reinstall
                    // may put a different file under the same display name.
                    _cachedLibrariesRequiresLock.TryGetValue(managedLibrary.DisplayName, out var libraryToRemove);
                    if (libraryToRemove is ManagedLibrary libraryToRemove2)
                    {
                        libraryToRemove2.InvalidateSignatureInfo();
                    }
                    _cachedLibrariesRequiresLock.Remove(managedLibrary.DisplayName);
                }
            }
            _cachedFilePaths.Remove(managedLibrary.DisplayName);
        }

        /// <summary>
        /// Deletes the documentation folder for this version, then the title folder if no version
        /// remains, then the vendor folder if it has no subfolders left.
        /// </summary>
        internal static void RemoveLibraryDocumentation(IManagedLibrary managedLibrary)
        {
            Debug.Assert(managedLibrary != null);
#pragma warning disable IDE0059 // Unnecessary assignment of a value. Ignore prefilled out-parameters
            Version newVersion = null;
#pragma warning restore IDE0059
            var provider = APEnvironment.ManagedLibraryMgr.DocumentationProvider as DocumentationProvider;
            // The version returned here is not used; only the documentation root path is needed.
            var path = provider.LibraryRootPath(managedLibrary.DisplayName, out _, out _, out _, out newVersion);
            if (!string.IsNullOrEmpty(path) && LongPathDirectory.Exists(path))
            {
                var docVersion = managedLibrary.Version.ToString();
                DeleteDirectory(Path.Combine(path, docVersion));
                // The title folder is only removed once no documentation version is left in it.
                if (provider.GetNewestVersion(path) == null) DeleteDirectory(path);
                var companyLibDir = Path.GetDirectoryName(path);
                if (LongPathDirectory.GetDirectories(companyLibDir, "*", SearchOption.TopDirectoryOnly).Length == 0)
                {
                    DeleteDirectory(companyLibDir);
                }
            }
        }

        // NOTE on ReadCache: Attention, when the format is changed there must be changes too on CollectCache
        // -> rebuilding of the local cache
        private static EConsistencyResult ReadCache(string stRootFolder, out LDictionary<string, IManagedLibrary> cachedLibraries, out LDictionary<Guid, ILibraryCategory> cachedLibraryCategories)
        {
            // The "corrupted" marker is left behind when a cache write failed; its presence forces
            // a rebuild by reporting the file as outdated, whatever the cache file holds.
            if (LongPathFile.Exists(Path.Combine(stRootFolder, CORRUPTED_FILE)))
            {
                cachedLibraries = null;
                cachedLibraryCategories = null;
                return EConsistencyResult.OutdatedCache;
            }

            string stLibCacheFile = Path.Combine(stRootFolder, CACHE_FILE);
            try
            {
                cachedLibraries = new LDictionary<string, IManagedLibrary>(DisplayNameComparer.Singleton);
                cachedLibraryCategories = new LDictionary<Guid, ILibraryCategory>();

                string stLibraryRepoRootDir = Path.GetDirectoryName(stLibCacheFile);

                XmlDocument doc = new XmlDocument();
                using (AuthFileStream xmlReader = LongPathFile.Open(stLibCacheFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1024, FileOptions.None))
                {
                    doc.Load(xmlReader);
                }
                if (doc.DocumentElement.Name != "LibraryRepository")
                {
                    return EConsistencyResult.InvalidCache;
                }

                // The cache stores the write time of the older "cache" file in ticks. When that
                // file was written later than recorded (for example by an older tool on the same
                // folder), this cache is reported outdated so it gets rebuilt. A missing legacy
                // file gives -1, so a recorded -1 still matches.
                var timestampLegacyCacheFileNow = GetTimestampLegacyCacheTimestamp(stRootFolder);
                var cachedTimestmapLegacyCacheFile = doc.DocumentElement.GetAttribute(TIMESTAMP_LEGACY_CACHE_ATTRIBUTE_NAME);
                long timestampLegacyCacheFileCached = -1L;
                // A missing or non-numeric timestamp attribute makes the whole file invalid rather
                // than outdated.
                if (long.TryParse(cachedTimestmapLegacyCacheFile, out timestampLegacyCacheFileCached))
                {
                    if (timestampLegacyCacheFileCached < timestampLegacyCacheFileNow)
                    {
                        return EConsistencyResult.OutdatedCache;
                    }
                }
                else
                {
                    return EConsistencyResult.InvalidCache;
                }

                foreach (XmlNode node in doc.DocumentElement.ChildNodes)
                {
                    if ((node is XmlElement) && node.Name == "Library")
                    {
                        string stPath = MakeAbsolute(stLibraryRepoRootDir, ((XmlElement)node).GetAttribute("Path"));
                        string stTitle = ((XmlElement)node).GetAttribute("Title");
                        string stVersion = ((XmlElement)node).GetAttribute("Version");
                        string stCompany = ((XmlElement)node).GetAttribute("Company");
                        string stNamespace = ((XmlElement)node).GetAttribute("DefaultNamespace");
                        string stCategoryIds = ((XmlElement)node).GetAttribute("CategoryIds");
                        string stFirmCode = ((XmlElement)node).GetAttribute("FirmCode");
                        string stProductCode = ((XmlElement)node).GetAttribute("ProductCode");
                        string stActivationUrl = ((XmlElement)node).GetAttribute("ActivationUrl");
                        string stActivationMail = ((XmlElement)node).GetAttribute("ActivationMail");
                        string stAlternativeFirmCodes = ((XmlElement)node).GetAttribute("AlternativeFirmCodes");

                        // Throws on a malformed version string; the catch-all below then reports
                        // the whole cache as inconsistent, so one bad entry discards every entry
                        // read so far.
                        Version version = new Version(stVersion);

                        Guid[] libraryCategoryIds;
                        // The IDs are stored semicolon-separated in "B" format, e.g.
                        // "{...};{...}"; an empty or blank attribute means no categories. Any
                        // unparsable ID throws and falls to the catch-all below.
                        if (stCategoryIds.Trim().Length > 0)
                        {
                            string[] entries = stCategoryIds.Split(';');
                            libraryCategoryIds = new Guid[entries.Length];
                            for (int i = 0; i < entries.Length; i++)
                            {
                                libraryCategoryIds[i] = new Guid(entries[i]);
                            }
                        }
                        else
                        {
                            libraryCategoryIds = new Guid[0];
                        }

                        ILibraryLicenseInfo requiredLicenseInfo = null;
                        // Licence info is only built when both the firm code and the product code
                        // are present; parse failures are swallowed and leave the library without
                        // licence info instead of failing the cache.
                        if (!String.IsNullOrEmpty(stFirmCode) && !String.IsNullOrEmpty(stProductCode))
                            try
                            {
                                uint firmCode = uint.Parse(stFirmCode);
                                uint productCode = uint.Parse(stProductCode);
                                // The licensee string uses the same "Title, Version (Company)"
                                // form as display names.
                                string laicenceeString = String.Format("{0}, {1} ({2})", stTitle, stVersion, stCompany);
                                IEnumerable<uint> alternativefirmCodes = Common.ParseFirmCodes(stAlternativeFirmCodes);
                                requiredLicenseInfo = new CodeMeterLibraryLicenseInfo(laicenceeString, firmCode, productCode, stActivationUrl, stActivationMail, alternativefirmCodes);
                            }
                            catch { }

                        // The stored path is only used to locate the folder; the actual file is
                        // the first one found with the first matching extension in
                        // ALL_LIB_EXTENSIONS order, so that list's order decides which file wins
                        // when several exist.
                        string dir = Path.GetDirectoryName(stPath);
                        string[] arrFilepath = null;
                        foreach (var libExt in ManagedLibraryManager.ALL_LIB_EXTENSIONS)
                        {
                            arrFilepath = LongPathDirectory.GetFiles(dir, "*." + libExt, SearchOption.TopDirectoryOnly);
                            if (arrFilepath.Length != 0) break;
                        }
                        if (arrFilepath == null || arrFilepath.Length == 0) continue;
                        stPath = arrFilepath[0];
                        var library = new ManagedLibrary(stPath,
                                                    stTitle,
                                                    version,
                                                    stCompany,
                                                    stNamespace,
                                                    libraryCategoryIds,
                                                    requiredLicenseInfo);
                        // Keys use DisplayNameComparer, so two entries with equal display names
                        // under that comparer leave only the last one.
                        cachedLibraries[library.DisplayName] = library;

                    }
                    else if ((node is XmlElement) && node.Name == "LibraryCategory")
                    {
                        CachedLibraryCategory category = new CachedLibraryCategory((XmlElement)node);
                        cachedLibraryCategories[category.Id] = category;
                    }
                }

                return EConsistencyResult.Consistent;
            }
            catch (DirectoryNotFoundException)
            {
                cachedLibraries = null;
                cachedLibraryCategories = null;
                return EConsistencyResult.ExpectedFolderMissing;
            }
            catch
            {
                cachedLibraries = null;
                cachedLibraryCategories = null;
                return EConsistencyResult.Inconsistent;
            }
        }

        /// <summary>
        /// Missing folders and outdated caches are conditions that a rebuild recovers from, so
        /// callers are not meant to report them.
        /// </summary>
        internal static bool IsConsistencyResultToIgnoreSilently(EConsistencyResult eConsistencyResultToCheck)
        {
            return EConsistencyResult.ExpectedFolderMissing == eConsistencyResultToCheck ||
                   EConsistencyResult.OutdatedCache == eConsistencyResultToCheck;
        }

        /// <summary>
        /// Returns the last write time in ticks of the pre-SP15 "cache" file, or -1 when it does
        /// not exist. ReadCache and _WriteCache both use it, so a freshly written cache always
        /// matches the current legacy file.
        /// </summary>
        private static long GetTimestampLegacyCacheTimestamp(string stRootFolder)
        {
            long timestampLegacyCacheFile = -1L;
            string stLegacyCacheFile = System.IO.Path.Combine(stRootFolder, CACHE_FILE_BEFORE_SP15);
            if (LongPathFile.Exists(stLegacyCacheFile))
            {
                timestampLegacyCacheFile = LongPathFile.GetLastWriteTime(stLegacyCacheFile).Ticks;
            }
            return timestampLegacyCacheFile;
        }

        // NOTE on WriteCache: Attention, when the format is changed there must be changes too on CollectCache
        // -> rebuilding of the local cache
        private static bool _WriteCache(string stRootFolder, IDictionary<string, IManagedLibrary> cachedLibraries, IDictionary<Guid, ILibraryCategory> cachedLibraryCategories, bool bDeleteOtherCacheFiles)
        {
            // A null dictionary means there is nothing loaded to persist; this counts as success
            // so no corrupted marker is written.
            if (cachedLibraries == null || cachedLibraryCategories == null)
            {
                return true;
            }

            string stLibCacheFile = Path.Combine(stRootFolder, CACHE_FILE);

            string stLibraryRepoRootDir = Path.GetDirectoryName(stLibCacheFile);

            // The XML is built in memory and written to disk in one call, so a failure while
            // building never leaves a half-written cache file on disk.
            MemoryStream memStream = new MemoryStream();
            // Encoding.Unicode writes UTF-16 with a byte-order mark; XmlDocument.Load in ReadCache
            // detects it.
            XmlTextWriter docWriter = new XmlTextWriter(memStream, Encoding.Unicode);
            docWriter.Formatting = Formatting.Indented;
            docWriter.WriteStartElement("LibraryRepository");
            var timestampLegacyCacheFile = GetTimestampLegacyCacheTimestamp(stRootFolder);
            docWriter.WriteAttributeString(TIMESTAMP_LEGACY_CACHE_ATTRIBUTE_NAME, XmlConvert.ToString(timestampLegacyCacheFile));

            foreach (ManagedLibrary library in cachedLibraries.Values.Cast<ManagedLibrary>())
            {
                Guid[] ids = library.CategoryIds;
                string[] arrIds;
                if (ids == null || ids.Length == 0)
                {
                    arrIds = System.Array.Empty<string>();
                }
                else
                {
                    arrIds = new string[ids.Length];
                    for (int i = 0; i < arrIds.Length; i++)
                    {
                        arrIds[i] = ids[i].ToString("B");
                    }
                }

                // Any non-.library file is recorded with the .compiled-library extension, so
                // variants such as .compiled-library-ge33 are stored under that name. ReadCache
                // does not depend on the file name, since it searches the folder by extension.
                string libraryFilePath = library.Path;
                if (!string.Equals(Path.GetExtension(libraryFilePath), ".library", StringComparison.OrdinalIgnoreCase))
                {
                    libraryFilePath = Path.ChangeExtension(libraryFilePath, ".compiled-library");
                }

                docWriter.WriteStartElement("Library"); // <Library>

                // Paths are stored relative to the repository root so the folder can be moved
                // without invalidating the cache; ReadCache turns them back into absolute paths
                // with MakeAbsolute.
                docWriter.WriteAttributeString("Path", MakeRelative(stLibraryRepoRootDir, libraryFilePath));
                docWriter.WriteAttributeString("Title", library.Title);
                docWriter.WriteAttributeString("Version", library.Version.ToString());
                docWriter.WriteAttributeString("Company", library.Company);
                docWriter.WriteAttributeString("DefaultNamespace", library.DefaultNamespace);
                docWriter.WriteAttributeString("CategoryIds", string.Join(";", arrIds));

                // Licence attributes are written only for licence info of the CodeMeter kind; for
                // other libraries they are left out and ReadCache treats the missing attributes as
                // no licence.
                if (library is IManagedLibrary5 library5 &&
                    library5.RequiredLicenseInfo is ICodeMeterLibraryLicenseInfo licenceInfo)
                {
                    docWriter.WriteAttributeString("FirmCode", licenceInfo.FirmCode.ToString(CultureInfo.InvariantCulture));
                    docWriter.WriteAttributeString("ProductCode", licenceInfo.ProductCode.ToString(CultureInfo.InvariantCulture));
                    docWriter.WriteAttributeString("ActivationUrl", licenceInfo.ActivationUrl ?? string.Empty);
                    docWriter.WriteAttributeString("ActivationMail", licenceInfo.ActivationMail ?? string.Empty);
                }

                // Alternative firm codes are joined with commas, unlike category IDs, which use
                // semicolons; ParseFirmCodes in ReadCache reads this form.
                if (library is IManagedLibrary5 library5_2 &&
                    library5_2.RequiredLicenseInfo is ICodeMeterLibraryLicenseInfo2 licenceInfo2 &&
                    licenceInfo2.AlternativeFirmCodes is { } && licenceInfo2.AlternativeFirmCodes.Any())
                {
                    docWriter.WriteAttributeString("AlternativeFirmCodes", string.Join(",", licenceInfo2.AlternativeFirmCodes));
                }

                docWriter.WriteEndElement();    // </Library>
            }

            foreach (ILibraryCategory category in cachedLibraryCategories.Values)
            {
                CachedLibraryCategory.Save(docWriter, category);
            }

            docWriter.WriteEndElement();    // </LibraryRepository>
            // Closing the writer flushes it into memStream; ToArray below must come after this or
            // the bytes would be incomplete.
            docWriter.Close();

            // A write failure (e.g. the file locked by another process) is reported as false
            // instead of thrown, so WriteCache can leave the corrupted marker.
            try
            {
                LongPathFile.WriteAllBytes(stLibCacheFile, memStream.ToArray());
            }
            catch
            {
                return false;
            }

            if (bDeleteOtherCacheFiles)
            {
                // Removes cache files of other format versions whose name begins with "cache."
                // (and the bare "cache" file), keeping only the current one. E.g. with CACHE_FILE
                // "cache.3-5-15-0", a "cache.3-5-14-0" splits to "cache" and is deleted.
                foreach (string db in LongPathDirectory.EnumerateFiles(stRootFolder, null, SearchOption.TopDirectoryOnly))
                {
                    string fileName = MakeRelative(stRootFolder, db);
                    string[] splittedName = fileName.Split('.');
                    if (splittedName.Length > 0 && CACHE_FILE_BEFORE_SP15.Equals(splittedName[0]) && !CACHE_FILE.Equals(fileName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        try { LongPathFile.Delete(db); }
                        catch { } // fails, if other version still runs -> but we don't have any database information anymore
                    }
                }
            }

            return true;
        }

        private void WriteCache(string stRootFolder, IDictionary<string, IManagedLibrary> cachedLibraries, IDictionary<Guid, ILibraryCategory> cachedLibraryCategories, bool bDeleteOtherCacheFiles)
        {
            // Writes happen under the cache lock so the watcher thread cannot compare the file
            // time against a half-updated timestamp.
            lock (_cacheLock)
            {
                string stDamagedFile = Path.Combine(stRootFolder, CORRUPTED_FILE);
                if (_WriteCache(stRootFolder, cachedLibraries, cachedLibraryCategories, bDeleteOtherCacheFiles))
                {
                    // On success the marker is removed and the timestamp is set after the write,
                    // so the watcher thread does not treat this instance's own write as an
                    // external change.
                    LongPathFile.SafeDeleteFile(stDamagedFile);
                    _cacheFileTimestampRequiresLock = DateTime.Now;
                }
                else
                {
                    // On failure an empty marker file is created; its presence makes every later
                    // ReadCache report an outdated cache until a write succeeds.
                    if (!LongPathFile.Exists(stDamagedFile))
                    {
                        LongPathFile.WriteAllBytes(stDamagedFile, System.Array.Empty<byte>());
                    }
                }
            }
        }

        /// <summary>
        /// Expects stPath to begin with stBaseDir when it is rooted; the prefix is cut off by
        /// length and leading or trailing separators are trimmed, e.g. base "C:\Repo" and path
        /// "C:\Repo\A\B\x.library" give "A\B\x.library".
        /// </summary>
        private static string MakeRelative(string stBaseDir, string stPath)
        {
            if (stBaseDir == null)
            {
                throw new ArgumentNullException("stBaseDir");
            }
            if (stPath == null)
            {
                throw new ArgumentNullException("stPath");
            }

            if (Path.IsPathRooted(stPath))
            {
                string stRel = stPath.Substring(stBaseDir.Length);
                stRel = stRel.Trim(new char[] { '\\', '/' });
                return stRel;
            }
            return stPath; // relative path passed
        }

        // does the opposite of MakeRelative(). (if stPath is already absolute, it's returned)
        private static string MakeAbsolute(string stBaseDir, string stPath)
        {
            if (stBaseDir == null)
            {
                throw new ArgumentNullException("stBaseDir");
            }
            if (stPath == null)
            {
                throw new ArgumentNullException("stPath");
            }
            return Path.IsPathRooted(stPath) ? stPath : Path.Combine(stBaseDir, stPath);
        }
        #endregion

        #region Library Management

        // Implements IManagedLibraryRepository

        /// <summary>Returns the number of total libraries in the repository.</summary>
        /// <returns>The number of total libraries in the repository.</returns>
        /// <exception cref="ManagedLibraryPathNotFoundException">Local cache is broken or library-replository cannot be accessed.</exception>
        /// <exception cref="ArgumentException">Something is wrong with a library file.</exception>
        /// <exception cref="FileFormatException">Local cache is broken or library file is broken.</exception>
        public override int GetLibraryCount()
        {
            // On failure the availability check throws a more specific exception when the
            // repository is gone; otherwise the original exception is rethrown.
            try { return this.CachedLibraries.Count; }
            catch
            {
                CheckAvailability(true);
                throw;
            }
        }

        /// <summary>Returns the library corresponding to the given string.</summary>
        /// <param name="stDisplayName">String in the form 'Title, Version (Company)'</param>
        /// <returns>Returns the library corresponding to the given string.</returns> 
        /// <exception cref="ArgumentNullException"><c>stDisplayName</c> is <c>null</c>.</exception>
        /// <exception cref="FormatException"><c>stDisplayName</c> could not be parsed.</exception>
        /// <exception cref="ManagedLibraryPathNotFoundException">Local cache is broken or library-replository cannot be accessed.</exception>
        /// <exception cref="ArgumentException">Something is wrong with a library file.</exception>
        /// <exception cref="FileFormatException">Local cache is broken or library file is broken.</exception>
        /// <exception cref="AmbiguousException">Multiple libraries with the same <see cref="IManagedLibrary.DisplayName"/> found.</exception>
        public override IManagedLibrary GetLibrary(string stDisplayName)
        {
            if (stDisplayName == null)
            {
                throw new ArgumentNullException("stDisplayName");
            }
            string stTitle;
            ILibraryVersion version;
            string stCompany;
            // The display name may carry a version constraint instead of an exact version, e.g. a
            // newest-version marker; it is resolved below.
            if (!InternalDisplayNameParser.ParseDisplayName(stDisplayName, out stTitle, out version, out stCompany))
            {
                throw new FormatException("stDisplayName");
            }

            try
            {
                // First asks with the newest-version cache allowed; a null result is retried
                // without the cache in case the cached answer is stale.
                Version versionValue = this.EvaluateVersion(stTitle, version, stCompany, true);
                if (versionValue == null)
                {
                    versionValue = this.EvaluateVersion(stTitle, version, stCompany, false);
                    if (versionValue == null) return null;
                }

                if (stCompany == null)
                {
                    stDisplayName = string.Format("{0}, {1}", stTitle, versionValue);
                }
                else
                {
                    stDisplayName = string.Format("{0}, {1} ({2})", stTitle, versionValue, stCompany);
                }
                this.CachedLibraries.TryGetValue(stDisplayName, out var library);
                return library;
            }
            catch
            {
                CheckAvailability(true);
                throw;
            }
        }

        /// <summary>
        /// Resolves a version constraint to a concrete version. Exact versions are returned as they
        /// are; newest-version constraints pick from installed versions with the same title and
        /// company, ignoring case.
        /// </summary>
        private Version EvaluateVersion(string stTitle, ILibraryVersion version, string stCompany, bool bAllowCacheLookup)
        {
            Debug.Assert(stTitle != null);
            Debug.Assert(version != null);
            Debug.Assert(stCompany != null);

            if (version is ExactVersion)
            {
                return ((ExactVersion)version).ToVersion();
            }
            if (version is SameAsContainerVersion)
            {
                throw new NotImplementedException("The '=' version constraint for libraries has not been implemented yet.");
            }
            if (version is NewestVersion)
            {
                // The key includes the constraint text, so different constraints on the same
                // library are cached separately. InvalidateCache clears this cache on every
                // install or uninstall event.
                string stLookupString = string.Format("{0}, {1}, {2}", stTitle, stCompany, version);
                Version cachedVersion;
                if (bAllowCacheLookup && this._cachedNewestVersions.TryGetValue(stLookupString, out cachedVersion))
                {
                    return cachedVersion;
                }

                LList<Version> versions = new();
                IList<IManagedLibrary> libraries = this.GetAllLibraries(stTitle, stCompany);
                Debug.Assert(libraries != null);
                foreach (IManagedLibrary library in libraries)
                {
                    if (string.Compare(stTitle, library.Title, StringComparison.OrdinalIgnoreCase) == 0 &&
                       string.Compare(stCompany, library.Company, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        versions.Add(library.Version);
                    }
                }

                // Evaluate may return null when no installed version fits; the null is also stored
                // in the cache.
                Version value = ((NewestVersion)version).Evaluate(versions);
                this._cachedNewestVersions[stLookupString] = value;
                return value;
            }

            throw new InvalidOperationException("Unknown version contraint.");
        }

        /// <summary>Return all libs in the repository.</summary>
        /// <returns>All libs in the repository.</returns>
        /// <exception cref="ManagedLibraryPathNotFoundException">Local cache is broken or library-replository cannot be accessed.</exception>
        /// <exception cref="ArgumentException">Something is wrong with a library file.</exception>
        /// <exception cref="FileFormatException">Local cache is broken or library file is broken.</exception>
        public override IManagedLibrary[] GetAllLibraries()
        {
            try
            {
                IManagedLibrary[] result = new IManagedLibrary[this.CachedLibraries.Count];
                this.CachedLibraries.Values.CopyTo(result, 0);
                return result;
            }
            catch
            {
                CheckAvailability(true);
                throw;
            }
        }

        /// <exception cref="ArgumentNullException"><c>stTitle</c> is <c>null</c>.</exception>
        /// <exception cref="ManagedLibraryPathNotFoundException">Local cache is broken or lib-file has wrong format.</exception>
        /// <exception cref="FileFormatException">Local cache is broken or lib-file has wrong format.</exception>
        /// <exception cref="ArgumentException">Something is wrong with a lib-file.</exception>
        private IList<IManagedLibrary> GetAllLibraries(string stTitle, string stCompany)
        {
            Debug.Assert(stTitle != null);
            // An empty or missing vendor is treated as "(General)", matching the folder naming in
            // GetLibFolder.
            if (stCompany == null || stCompany.Trim().Length == 0) stCompany = "(General)";
            stCompany = stCompany.Trim();
            stTitle = stTitle.Trim();

            LList<IManagedLibrary> libraries = new();
            foreach (IManagedLibrary library in this.CachedLibraries.Values)
            {
                if (string.Equals(stTitle, library.Title, StringComparison.OrdinalIgnoreCase)
                   && string.Equals(stCompany, library.Company, StringComparison.OrdinalIgnoreCase))
                {
                    libraries.Add(library);
                }
            }
            return libraries;
        }

        /// <summary>
        /// Used after an uninstall to decide whether the title folder can be removed.
        /// </summary>
        private bool ContainsLibraries(string stTitle, string stCompany)
        {
            Debug.Assert(stTitle != null);
            if (stCompany == null || stCompany.Trim().Length == 0) stCompany = "(General)";
            stCompany = stCompany.Trim();
            stTitle = stTitle.Trim();
            foreach (IManagedLibrary library in this.CachedLibraries.Values)
            {
                if (string.Equals(stTitle, library.Title, StringComparison.OrdinalIgnoreCase)
                   && string.Equals(stCompany, library.Company, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Used after an uninstall to decide whether the vendor folder can be removed.
        /// </summary>
        private bool ContainsLibraries(string stCompany)
        {
            if (stCompany == null || stCompany.Trim().Length == 0) stCompany = "(General)";
            stCompany = stCompany.Trim();
            foreach (IManagedLibrary library in this.CachedLibraries.Values)
            {
                if (string.Equals(stCompany, library.Company, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <exception cref="ArgumentNullException"><c>path</c> is <c>null</c>.</exception>
        /// <exception cref="ManagedLibraryLoadException">Project could not be loaded.</exception>
        /// <exception cref="ManagedLibraryNoProjectInfoException">Project does not have project info.</exception>
        /// <exception cref="ManagedLibraryNoTitleException">Project doesn't specify any title.</exception>
        /// <exception cref="ManagedLibraryNoVersionException">Project doesn't specify any version.</exception>
        /// <exception cref="ManagedLibraryNoCompanyException">Project doesn't specify any company.</exception>
        /// <exception cref="ManagedLibraryNotVerifiedException">Project could not be verified as a library</exception>
        private void GetInterfaceLibraryInfo(string path, out string title, out Version version, out string company, out bool isInterfaceLibrary, out int? projectHandle)
        {
            Debug.Assert(path != null);

            projectHandle = null;
            IProject project = null;
            try
            {
                project = APEnvironment.Engine.Projects.OpenProject(path);
                projectHandle = project.Handle;
            }
            catch (SilentOperationCancelledException ex)
            {
                // A certificate usage failure is turned into a not-verified error; any other
                // silent cancellation is ignored and leaves project null, so the next step fails
                // with a missing project info error.
                if (ex.InnerException is X509UsageException) throw new ManagedLibraryNotVerifiedException(path);
                // else: Do nothing, user has been warned by OpenProject. Just proceed as before
            }
            catch (Exception ex)
            {
                throw new ManagedLibraryLoadException(ex);
            }

            IProjectInfoObject projectInfo = null;
            try
            {
                IMetaObject projectInfoObject = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, Common.GUID_PROJECTINFOOBJECT);
                Debug.Assert(projectInfoObject != null);
                projectInfo = (IProjectInfoObject)projectInfoObject.Object;
                Debug.Assert(projectInfo != null);
            }
            catch
            {
                throw new ManagedLibraryNoProjectInfoException();
            }

            title = projectInfo.GetValue("Title") as string;
            version = projectInfo.GetValue("Version") is IVersion ? ((IVersion)projectInfo.GetValue("Version")).ToVersion() : null;
            company = projectInfo.GetValue("Company") as string;

            if (String.IsNullOrWhiteSpace(title))
            {
                throw new ManagedLibraryNoTitleException();
            }
            if (version == null)
            {
                throw new ManagedLibraryNoVersionException();
            }
            if (String.IsNullOrWhiteSpace(company))
            {
                throw new ManagedLibraryNoCompanyException();
            }
            // A missing or non-boolean value counts as not an interface library.
            isInterfaceLibrary = projectInfo != null && projectInfo.GetValue("IsInterfaceLibrary") is bool && (bool)projectInfo.GetValue("IsInterfaceLibrary");
        }

        /// <param name="project">Should already contain a valid description.</param>
        /// <exception cref="ArgumentNullException"><c>path</c> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException"><c>path</c> has wrong extension or doesn't contain any typed objects.</exception>
        /// <exception cref="ManagedLibraryNoProjectInfoException">Project does not have project info.</exception>
        /// <exception cref="ManagedLibraryNoTitleException">Project doesn't specify any title.</exception>
        /// <exception cref="ManagedLibraryNoVersionException">Project doesn't specify any version.</exception>
        /// <exception cref="ManagedLibraryNoCompanyException">Project doesn't specify any company.</exception>
        /// <exception cref="ManagedLibraryWrongExtensionException">File has wrong extension.</exception>
        /// <exception cref="ManagedLibraryNotFileSystemBasedException">Cannot install non-file system based libraries.</exception>
        /// <exception cref="ManagedLibraryNotVerifiedException">Compiled library is not verified.</exception>
        private IManagedLibrary DoInstallLibrary(string path, QueryOverwriteDelegate queryOverwriteDelegate, bool sandbox, int? projectHandle = null)
        {
            Debug.Assert(path != null);
            CheckAvailability(true);

            // attempt to open the project
            IProject project = null;
            bool bOpenedByUs = false;
            try
            {
                try
                {
                    if (projectHandle.HasValue)
                    {
                        project = APEnvironment.Engine.Projects.GetProjectByHandle(projectHandle.Value);
                    }

                    if (project == null)
                    {
                        project = APEnvironment.Engine.Projects.OpenProject(path);
                        bOpenedByUs = true;
                    }
                    Debug.Assert(project != null);
                }
                catch (Exception ex)
                {
                    throw new ManagedLibraryLoadException(ex);
                }
                return this.DoInstallLibrary(project, queryOverwriteDelegate, sandbox);
            }
            finally
            {
                // A project passed in by handle is left open for the caller to close.
                if (project != null && bOpenedByUs) project.Close();
            }
        }

        private IManagedLibrary DoInstallLibrary(IProject project, QueryOverwriteDelegate queryOverwriteDelegate, bool sandbox)
        {
            bool? askedUserToOverwrite = null;
            // Asks the caller's overwrite question at most once per install, even though both the
            // folder check and the file copy may need an answer; the first reply is stored in the
            // captured nullable and reused.
            QueryOverwriteDelegate delOverwriteAndAskOnce = () => askedUserToOverwrite ?? (askedUserToOverwrite = queryOverwriteDelegate()).Value;

            // project actually should be a library
            string stProjectPath = project.Path;

            // retrieve project info
            LibRepoProjectInfo libRepoProjectInfo = LoadProjectInfo(project, sandbox);

            // if the blacklist forbids installation of this library, spit errors
            ILibraryProfileManager2 libraryProfileMgr = APEnvironment.ManagedLibraryMgr.LibraryProfileMgr as ILibraryProfileManager2;
            if (libraryProfileMgr != null)
            {
                // Blacklisting is checked against the original display name, without the sandbox
                // prefix.
                if (libraryProfileMgr.Blacklist.Contains(libRepoProjectInfo.DisplayName))
                    throw new ManagedLibraryIsInBlacklistException(libRepoProjectInfo.DisplayName);
            }

            // Uses the title and vendor returned by LoadProjectInfo, which carry the "SANDBOX_"
            // prefix in sandbox mode, so sandbox installs go into separate folders.
            string stDestFolder = GetLibFolder(libRepoProjectInfo.Title, libRepoProjectInfo.Version.ToVersion(), libRepoProjectInfo.Company);

            // create necessarry folders
            LongPathDirectory.CreateDirectory(stDestFolder);

            // copy library
            // compiled library is already in the required form
            string stLibDestPath = Path.Combine(stDestFolder, Path.GetFileName(stProjectPath));

            bool isCompiledLibraryProject = IsCompiledLibraryProject(project);
            // Validation runs before anything is deleted or copied, so a rejected library leaves
            // the existing install untouched.
            ValidateLibrary(stProjectPath, libRepoProjectInfo, isCompiledLibraryProject);

            // query whether it is ok to overwrite existing files...
            if (ManagedLibraryManager.ALL_LIB_EXTENSIONS.Any(libExt => LongPathDirectory.GetFiles(stDestFolder, "*." + libExt, SearchOption.TopDirectoryOnly).Length != 0)
                   && !delOverwriteAndAskOnce())
            {
                return null;
            }

            // Unload to avoid write locks:
            APEnvironment.LibraryLoader.UnloadLibrary(stProjectPath);

            // always cleanup first
            if (isCompiledLibraryProject)
            {
                // A compiled install removes every source and compiled library file; a source
                // install removes compiled files and source files with a different name, keeping
                // one with the same name for the copy to replace.
                DeleteLibrary(stDestFolder);
                DeleteDifferentlyNamedCompiledLibrary(stDestFolder);
            }
            else
            {
                DeleteCompiledLibrary(stDestFolder);
                DeleteDifferentlyNamedLibrary(stDestFolder, Path.GetFileNameWithoutExtension(stProjectPath));
            }

            // Compiled libraries that hold the shared data storage schema entry are stored under a
            // separate extension. The extension test here is case-sensitive.
            if (isCompiledLibraryProject && string.Equals(Path.GetExtension(stProjectPath), ".compiled-library")
                && APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(project.Handle, "__shared_data_storage_schema_table__"))
            {
                stLibDestPath = Path.ChangeExtension(stLibDestPath, ".compiled-library-ge33");
            }

            // extra housekeeping
            RemoveReadOnlyFlag(stLibDestPath);

            // Asks again only if the target file exists; thanks to the once-only wrapper the user
            // is not asked twice.
            if (!CopyFileWithOverwriteQuery(stProjectPath, stLibDestPath, delOverwriteAndAskOnce)) return null;

            // restore copy timestamps to match original timestamps
            RestoreOriginalTimestamps(stProjectPath, stLibDestPath);
            // Cleared again because the copy may have brought the read-only flag over from the
            // source.
            RemoveReadOnlyFlag(stLibDestPath);

            // store additional infos: ProjectInfo and Dependencies
            StoreProjectInformation(libRepoProjectInfo.Object, stDestFolder);
            StoreDependecyInformation(project, stDestFolder);

            ManagedLibrary result = new ManagedLibrary(stLibDestPath);
            // When the library is already in the cache the existing instance is updated and
            // returned, so references held elsewhere stay valid.
            result = this.UpdateLibraryOrAddToCache(result, stLibDestPath);

            // Documentation is unpacked only for compiled libraries; source libraries get nothing
            // here.
            ExtractOrCreateLibraryDocumentation(project, libRepoProjectInfo, isCompiledLibraryProject);

            this.FinishAddLibrary(result);
            return result;
        }

        private static bool CopyFileWithOverwriteQuery(string srcPath, string dstPath, QueryOverwriteDelegate queryOverwriteDelegate)
        {
            // query whether it is ok to overwrite existing files...
            if (LongPathFile.Exists(dstPath) && !queryOverwriteDelegate())
            {
                return false;
            }

            LongPathFile.Copy(srcPath, dstPath, true);
            return true;
        }

        private static bool IsCompiledLibraryProject(IProject project)
        {
            return APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(project.Handle, "__languagemodel") ||
                APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(project.Handle, "__languagemodel2");
        }

        /// <summary>
        /// Inside a compound operation, cache writing, browser update and events are postponed
        /// until EndCompoundOperation.
        /// </summary>
        private void FinishAddLibrary(ManagedLibrary result)
        {
            if (IsInCompoundOperation)
            {
                _compoundOperationItems.Add(new CompoundOperationItem(true, result));
            }
            else
            {
                this.WriteCache(RootFolder, this._cachedLibrariesRequiresLock, this._cachedLibraryCategoriesRequiresLock, true);

                if (!OmitUpdateLibraryBrowserCache)
                {
                    GetLibraryBrowserInternal(null, false, false).AddLibrary(result, true);
                }

                OnInstalled(new ManagedLibraryEventArgs(result, this));
            }
        }

        private static void RemoveReadOnlyFlag(string stLibDestPath)
        {
            if (LongPathFile.Exists(stLibDestPath))
            {
                LongPathFile.SetAttributes(stLibDestPath, LongPathFile.GetAttributes(stLibDestPath) & ~FileAttributes.ReadOnly);
            }
        }

        private static void ExtractOrCreateLibraryDocumentation(IProject project, LibRepoProjectInfo projectInfo, bool bCompiledLibrary)
        {
            if (bCompiledLibrary)
            {
                string provide_path = DocumentationProvider.GetLibraryDocumentationRoot(projectInfo.Title, projectInfo.Company, projectInfo.Version.ToVersion());

                var auxfileentries = APEnvironment.ObjectMgr.GetAuxiliaryFileEntries(project.Handle);
                foreach (var auxfileentry in auxfileentries)
                {
                    // Entries named "__lmd__" plus a culture hold zipped documentation, e.g.
                    // "__lmd__de" unpacks into the "de" folder; a bare "__lmd__" uses the default
                    // culture.
                    if (auxfileentry.Trim().ToLowerInvariant().IndexOf("__lmd__") == 0)
                    {
                        string lang = auxfileentry.Trim().ToLowerInvariant().Substring("__lmd__".Length);
                        if (lang == string.Empty) lang = DocumentationProvider.DEFAULT_CULTURE;
                        ChunkedMemoryStream stream = new ChunkedMemoryStream();
                        APEnvironment.ObjectMgr.GetAuxiliaryFileEntry(project.Handle, auxfileentry, stream);
                        // Rewinds the stream because reading the entry left the position at the
                        // end.
                        stream.Seek(0, SeekOrigin.Begin);
                        DocumentationProvider.Unzip(stream, Path.Combine(provide_path, lang));
                    }
                }
            }
        }

        private static void StoreDependecyInformation(IProject project, string stDestFolder)
        {
            string stDepDestPath = Path.Combine(stDestFolder, ManagedLibrary.DEPENDENCIES_FILENAME);
            LList<string> dependencyList = new();
            Guid[] allObjects = APEnvironment.ObjectMgr.GetAllObjects(project.Handle);
            Debug.Assert(allObjects != null);
            foreach (var objectGuid in allObjects)
            {
                IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, objectGuid);
                Debug.Assert(metaObjectStub != null);
                // Only top-level library manager objects are read, so nested ones are not counted
                // twice.
                if (typeof(ILibManObject).IsAssignableFrom(metaObjectStub.ObjectType) && (metaObjectStub.ParentObjectGuid == Guid.Empty))
                {
                    ILibManItem[] libraries = GetAllReferencedLibraries(project.Handle, objectGuid);

                    foreach (var lib in libraries)
                    {
                        // Every reference must be managed or a placeholder; one unmanaged
                        // reference stops the install.
                        if (!(lib is IManagedLibManItem) && !(lib is IPlaceholderLibManItem))
                        {
                            throw new ManagedLibraryReferencesUnmanagedLibraryException();
                        }

                        string name = lib.Name;
                        // Placeholders with a non-default resolver get "#" and the resolver GUID
                        // appended, so the same name with different resolvers stays distinct.
                        if (lib is IPlaceholderLibManItem2 && ((IPlaceholderLibManItem2)lib).ResolverGuid != PlaceholderResolution.TypeGuid)
                        {
                            name = name + "#" + ((IPlaceholderLibManItem2)lib).ResolverGuid.ToString();
                        }
                        dependencyList.Add(name);
                    }
                }
            }

            // One dependency per line; FileMode.Create replaces any earlier list.
            WriteAllLines(stDepDestPath, dependencyList);
        }

        private static void WriteAllLines(string stDepDestPath, LList<string> dependencyList)
        {
            using (AuthFileStream fileStream = LongPathFile.Open(stDepDestPath, FileMode.Create, FileAccess.Write, FileShare.None, 1024, FileOptions.None))
            using (StreamWriter writer = new StreamWriter(fileStream))
            {
                foreach (var dependency in dependencyList)
                {
                    writer.WriteLine(dependency);
                }
            }
        }

        private static ILibManItem[] GetAllReferencedLibraries(int iProjectHandle, Guid objectGuid)
        {
            IMetaObject projInfo = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, objectGuid);
            Debug.Assert(projInfo != null);
            if (projInfo.Object is IUnknownObject)
            {
                throw new UnknownObjectException();
            }
            ILibManObject libmanObject = projInfo.Object as ILibManObject;
            Debug.Assert(libmanObject != null);
            ILibManItem[] libraries = libmanObject.GetAllLibraries(false);
            Debug.Assert(libraries != null);
            return libraries;
        }

        private static void StoreProjectInformation(IProjectInfoObject projectInfo, string stDestFolder)
        {

            string stPinfoDestPath = Path.Combine(stDestFolder, ManagedLibrary.PROJECTINFO_FILENAME);
            IArchiveWriter bw = APEnvironment.CreateBinaryArchiveWriter();
            Debug.Assert(bw != null);
            using (AuthFileStream fileStream = LongPathFile.Open(stPinfoDestPath, FileMode.Create, FileAccess.Write, FileShare.None, 1024, FileOptions.None))
            {
                bw.Initialize(fileStream, Encoding.Unicode);
                bw.Save((IArchivable)projectInfo);
            }
        }

        /// <param name="path"></param>
        /// <param name="bCompiledLibrary"></param>
        /// <exception cref="ManagedLibraryWrongExtensionException">File has wrong extension.</exception>
        /// <exception cref="ManagedLibraryNotVerifiedException">Compiled library is not verified.</exception>
        private static void ValidateLibrary(string path, LibRepoProjectInfo projectInfo, bool bCompiledLibrary)
        {
            // Signature checks apply only to compiled libraries with signing turned on in their
            // project info.
            if (bCompiledLibrary
                    && ((IProjectInfoServices2)APEnvironment.ProjectInfoServices).GetActivateSigning(projectInfo.Object, out string _)
                    && !SignatureVerificationInfo.CreateFromPath(path).IsVerified)
            {
                throw new ManagedLibraryNotVerifiedException(projectInfo.DisplayName);
            }

            if (bCompiledLibrary)
            {
                var pathExt = Path.GetExtension(path);
                // Any extension that the manager accepts as compiled passes, not only
                // ".compiled-library".
                if (!ManagedLibraryManager.StaticIsCompiledLibraryPath(path))
                {
                    // accept extensions to set config flags in design without installing library again
                    throw new ManagedLibraryWrongExtensionException("." + pathExt);
                }
            }
            else if (!string.Equals(Path.GetExtension(path), ".library", StringComparison.OrdinalIgnoreCase))
            {
                throw new ManagedLibraryWrongExtensionException(".library");
            }
        }

        /// <summary>
        /// Copies creation, access and write times from the source; any failure is ignored.
        /// </summary>
        private static void RestoreOriginalTimestamps(string srcPath, string dstPath)
        {
            try
            {
                DateTime modificationTime = AuthFile.GetCreationTimeUtc(srcPath);
                AuthFile.SetCreationTimeUtc(dstPath, modificationTime);
                modificationTime = AuthFile.GetLastAccessTimeUtc(srcPath);
                AuthFile.SetLastAccessTimeUtc(dstPath, modificationTime);
                modificationTime = AuthFile.GetLastWriteTimeUtc(srcPath);
                AuthFile.SetLastWriteTimeUtc(dstPath, modificationTime);
            }
            catch { }
        }

        /// <summary>
        /// Invokes the project loader to load the project information object. Handles the standard conversion
        /// from general to addressbook project info object.
        /// </summary>
        /// <see cref="IProjectInfoObject2.ToAddressbook"/>
        /// <param name="project">The project to access the project info object on.</param>
        /// <param name="projectInfo">The project info data object (represents the meta-view).</param>
        /// <param name="sandbox">When set to <c>true</c>, will prepend "SANDBOX_" on Title and Company.</param>
        /// <returns><see cref="ILibraryInfo"/> data of the project</returns>
        /// <exception cref="ManagedLibraryNoProjectInfoException"><paramref name="project"/> doesn't contain a valid project info object.</exception>
        /// <exception cref="ManagedLibraryNoTitleException">The project info object doesn't specify any title.</exception>
        /// <exception cref="ManagedLibraryNoVersionException">The project info object doesn't specify any version.</exception>
        /// <exception cref="ManagedLibraryNoCompanyException">The project info object doesn't specify any company.</exception>
        private static LibRepoProjectInfo LoadProjectInfo(IProject project, bool sandbox)
        {
            IProjectInfoObject projectInfo; 
            try
            {
                var projectInfoObject = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, Common.GUID_PROJECTINFOOBJECT);
                Debug.Assert(projectInfoObject != null);
                projectInfo = (IProjectInfoObject)projectInfoObject.Object;
                Debug.Assert(projectInfo != null);
            }
            catch
            {
                throw new ManagedLibraryNoProjectInfoException();
            }
            string stTitle = projectInfo.GetValue("Title") as string;
            var version = projectInfo.GetValue("Version") as IVersion;
            string stCompany = projectInfo.GetValue("Company") as string;

            if (stTitle == null || stTitle.Trim().Length == 0)
            {
                throw new ManagedLibraryNoTitleException();
            }
            if (version == null)
            {
                throw new ManagedLibraryNoVersionException();
            }
            if (stCompany == null || stCompany.Trim().Length == 0) throw new ManagedLibraryNoCompanyException();
            // The display name is built before the sandbox prefix is added, so blacklist checks
            // and errors use the real name.
            var displayname = string.Format("{0}, {1} ({2})", stTitle, version, stCompany);
            if (sandbox)
            {
                stTitle = "SANDBOX_" + stTitle;
                stCompany = "SANDBOX_" + stCompany;
                // In sandbox mode the prefixed values are written into the project info object,
                // which is later stored next to the library.
                projectInfo.PutValue("Title", stTitle);
                projectInfo.PutValue("Company", stCompany);
            }

            // Since SP14 IProjectInfoObject has all value current project info project infos in the project info object.
            // So we have no situation where the 'IsExternallyImplemented' value is missing
            if (!projectInfo.ContainsValue("IsExternallyImplemented"))
            {
                projectInfo.PutValue("IsExternallyImplemented", IsExternallyImplementedLibrary(project));
            }
            return new LibRepoProjectInfo(projectInfo, stTitle, version, stCompany, displayname);
        }

        private static bool IsExternallyImplementedLibrary(IProject project)
        {
            var objectIds = APEnvironment.ObjectMgr.GetAllObjects(project.Handle);
            foreach (var objectId in objectIds)
            {
                // not using the moObjectToRead the pous got compiled
                var objectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, objectId);
                if (objectStub.GetProperty(GUID_BUILDPROPERTY) is IBuildProperty buildProperty && buildProperty.External)
                    return true;
            }
            return false;
        }

        private ManagedLibrary UpdateLibraryOrAddToCache(ManagedLibrary newLibrary, string stLibDestPath)
        {
            ManagedLibrary result = newLibrary;

            IManagedLibrary matchingLibrary = null;
            lock (_cacheLock)
            {
                // Must hold the cache lock: the dictionary may be reset to null by the watcher
                // thread at any time.
                if (this._cachedLibrariesRequiresLock != null && this._cachedLibrariesRequiresLock.TryGetValue(newLibrary.DisplayName, out matchingLibrary))
                {
                    // touch existing library if not removed
                    if (!(matchingLibrary is ManagedLibrary libraryToTouch))
                    {
                        // update cache
                        this.RemoveLibraryFromCache(newLibrary);
                        this.AddLibraryToCache(newLibrary, stLibDestPath);
                    }
                    else
                    {
                        libraryToTouch.Update(newLibrary);
                        result = libraryToTouch;
                    }
                }
                else
                {
                    this.AddLibraryToCache(newLibrary, stLibDestPath);
                }
            }
            return result;
        }

        /// <summary>Installs library and returns the installed library</summary>
        /// <param name="stPath"></param>
        /// <param name="bOverwrite"></param>
        /// <exception cref="ArgumentNullException"><c>path</c> is <c>null</c>.</exception>
        /// <exception cref="IOException">Library already exists and <c>bOverwrite</c> is <c>false</c>.</exception>
        /// <exception cref="ManagedLibraryLoadException">Project could not be loaded.</exception>
        /// <exception cref="ManagedLibraryNoTitleException">Project doesn't specify any title.</exception>
        /// <exception cref="ManagedLibraryNoVersionException">Project doesn't specify any version.</exception>
        /// <exception cref="ManagedLibraryWrongExtensionException">File has wrong extension.</exception>
        /// <exception cref="ManagedLibraryNotFileSystemBasedException">Cannot install non-file system based libraries.</exception>
        public virtual IManagedLibrary InstallLibrary(string stPath, bool bOverwrite)
        {
            // With bOverwrite false an existing install raises an IOException instead of returning
            // null.
            return InstallLibrary(stPath, () =>
            {
                if (bOverwrite) return true;
                throw new IOException(PELTELOR.ElreVia.LibManObject.Strings.LibraryAlreadyExists);
            });
        }

        public virtual IManagedLibrary InstallLibrary(string stPath, QueryOverwriteDelegate queryOverwriteCallback)
        {
            if (stPath == null) throw new ArgumentNullException(nameof(stPath));

            // Keeps the password context for the whole install so the project can be opened more
            // than once without asking again.
            using (new PasswordContext(stPath))
            {
                // The project that GetInterfaceLibraryInfo opens is closed in the finally below,
                // also when one of its checks throws.
                int? projHandle = null;
                try
                {
                GetInterfaceLibraryInfo(stPath, out var title, out var version, out var company, out var isInterfaceLibrary, out projHandle);

                // An interface library is first installed as a sandbox copy and checked against
                // its nearest older and newer versions. The sandbox copy is always uninstalled
                // afterwards, even when a check throws, so incompatibility leaves no files behind.
                if (isInterfaceLibrary)
                {

                    IManagedLibrary libBeingInstalled = null;
                    try
                    {
                        //check if the repository is sandbox compatible 
                        libBeingInstalled = this.DoInstallLibrary(stPath, queryOverwriteCallback, true);

                        // Everything's fine up to now. Now checking for potentially neighboring libraries

                        this.GetNeighborVersions(title, company, version, out var olderLibrary, out var newerLibrary);

                        // compare sandbox infolib at libBeingInstalled to libOlder and libNewer to see if
                        // installation is really compatible
                        // throw exception if not. Then all files for the version will be automatically removed

                        if (libBeingInstalled != null)
                        {
                            if (olderLibrary != null)
                            {
                                // The new library must be compatible with the next older version
                                // as its master.
                                this.CheckInterfaceCompatibility(stPath, olderLibrary, libBeingInstalled, true);
                            }

                            if (newerLibrary != null)
                            {
                                // The next newer version must remain compatible with the new
                                // library as its master.
                                this.CheckInterfaceCompatibility(stPath, libBeingInstalled, newerLibrary, false);
                            }
                        }
                    }
                    finally
                    {
                        // saves us from complicated explicit library removal paths
                        if (libBeingInstalled != null)
                        {
                            this.UninstallLibrary(libBeingInstalled);
                        }
                    }
                }
                else
                {
                    // libraries without interface are only allowed to be installed as lowest version
                    this.GetNeighborVersions(title, company, version, out var prevVersion, out _);
                    // A non-interface library is refused when the next lower version is an
                    // interface library.
                    if (prevVersion != null && prevVersion.ProjectInfo != null
                        && prevVersion.ProjectInfo.ContainsValue("IsInterfaceLibrary")
                        && (bool)prevVersion.ProjectInfo.GetValue("IsInterfaceLibrary"))
                    {
                        throw new ManagedLibraryIncompatibleException(stPath, prevVersion.DisplayName, PELTELOR.ElreVia.LibManObject.Strings.LibraryIsNotAnInterfaceLibraryAnyMore);
                    }
                }

                // The real install reuses the project opened by GetInterfaceLibraryInfo, then
                // closes it in the finally below.
                IManagedLibrary result = this.DoInstallLibrary(stPath, queryOverwriteCallback, false, projHandle);
                return result;
                }
                finally
                {
                    if (projHandle.HasValue) APEnvironment.Engine.Projects.GetProjectByHandle(projHandle.Value)?.Close();
                }
            }
        }

        /// <summary>
        /// Picks the closest installed version below and above the given one among libraries with
        /// the same title and vendor; e.g. with 1.0, 1.2 and 2.0 installed and 1.5 given, the
        /// result is 1.2 and 2.0. An equal version is neither.
        /// </summary>
        private void GetNeighborVersions(string title, string company, Version version, out IManagedLibrary olderLibrary, out IManagedLibrary newerLibrary)
        {
            // there may be a previous/following version with the same title and company
            IManagedLibrary libOlder = null;
            IManagedLibrary libNewer = null;
            foreach (IManagedLibrary lib in this.GetAllLibraries(title, company))
            {
                if (lib.Version < version)
                {
                    if (libOlder == null || lib.Version > libOlder.Version)
                    {
                        libOlder = lib;
                    }
                }

                if (lib.Version > version)
                {
                    if (libNewer == null || lib.Version < libNewer.Version)
                    {
                        libNewer = lib;
                    }
                }
            }

            olderLibrary = libOlder;
            newerLibrary = libNewer;
        }

        private void CheckInterfaceCompatibility(string checkeeLibraryPath, IManagedLibrary olderLibrary, IManagedLibrary newerLibrary, bool checkAgainstOlderVersion)
        {
            Debug.Assert(olderLibrary != null);
            Debug.Assert(newerLibrary != null);

            // load libraries as tempoerary projects, so we can use them for language model merge test
            IFileReference fileReference;

            string libraryProject1Id = null;
            string libraryProject2Id = null;
            try
            {
                // Both libraries are loaded as temporary projects so their language models can be
                // compared; both are always unloaded in the finally block.
                libraryProject1Id = APEnvironment.LibraryLoader.LoadTemporaryLibrary(olderLibrary, GetFilePath(olderLibrary), out fileReference);
                libraryProject2Id = APEnvironment.LibraryLoader.LoadTemporaryLibrary(newerLibrary, GetFilePath(newerLibrary), out fileReference);

                IProject libraryProject1 = libraryProject1Id != null ? FindProjectById(libraryProject1Id) : null;
                IProject libraryProject2 = libraryProject2Id != null ? FindProjectById(libraryProject2Id) : null;

                // Set this project to loaded, so they will be put into load queue latest in the loop below.
                if (libraryProject1 != null)
                {
                    // Marking the projects as loaded lets them enter the language model load
                    // queue, which is processed next.
                    APEnvironment.ObjectMgr.FinishLoadProject(libraryProject1.Handle);
                }
                if (libraryProject2 != null)
                {
                    APEnvironment.ObjectMgr.FinishLoadProject(libraryProject2.Handle);
                }

                // Compile and put it into queue
                if (APEnvironment.LanguageModelMgr.PendingLibrariesInLoadQueue > 0)
                {
                    // process all primitive pending library contexts
                    APEnvironment.LanguageModelMgr.ProcessQueuedLibraryPreCompileContexts(true);
                }
                IPreCompileContext preCompileContextMaster = libraryProject1Id != null ? GetPreCompileContext(libraryProject1Id) : null;
                IPreCompileContext preCompileContextClient = libraryProject2Id != null ? GetPreCompileContext(libraryProject2Id) : null;

                // If either context is missing no comparison runs and no error is reported.
                IPreCompileContext mergedPreCompileContext = preCompileContextMaster != null && preCompileContextClient != null ? APEnvironment.LanguageModelMgr.CheckInterfaceLibraryCompatibility(preCompileContextMaster, preCompileContextClient) : null;
                // Only the first error or fatal error is reported.
                if (ContainsErrorMessage(mergedPreCompileContext != null ? mergedPreCompileContext.Messages : null, out var affectingMsg))
                {
                    // The message names the version that the new library was checked against.
                    if (checkAgainstOlderVersion)
                    {
                        throw new ManagedLibraryIncompatibleException(checkeeLibraryPath, olderLibrary.DisplayName, affectingMsg.Text);
                    }
                    throw new ManagedLibraryIncompatibleException(checkeeLibraryPath, newerLibrary.DisplayName, affectingMsg.Text);
                }
            }
            finally
            {
                // remove temp libraries afterwards
                if (libraryProject1Id != null)
                {
                    APEnvironment.LibraryLoader.UnloadTemporaryLibrary(libraryProject1Id);
                }
                if (libraryProject2Id != null)
                {
                    APEnvironment.LibraryLoader.UnloadTemporaryLibrary(libraryProject2Id);
                }
            }
        }

        private static bool ContainsErrorMessage(IMessage[] messages, out IMessage errorMessage)
        {
            if (messages != null)
            {
                foreach (var message in messages)
                {
                    if (message.Severity == Severity.Error || message.Severity == Severity.FatalError)
                    {
                        errorMessage = message;
                        return true;
                    }
                }
            }
            errorMessage = null;
            return false;
        }

        private static IProject FindProjectById(string id)
        {
            foreach (IProject aProject in APEnvironment.Engine.Projects.Projects)
            {
                if (string.Equals(aProject.Id, id, StringComparison.OrdinalIgnoreCase))
                {
                    return aProject;
                }
            }
            return null;
        }

        private static IPreCompileContext GetPreCompileContext(string libraryId)
        {
            foreach (IPreCompileContext preCompileContext in APEnvironment.LanguageModelMgr.LibraryContexts)
            {
                if (string.Equals(preCompileContext.LibraryPath, libraryId, StringComparison.OrdinalIgnoreCase))
                {
                    return preCompileContext;
                }
            }
            return null;
        }

        /// <summary>
        /// Deletes top-level files with the given extension; every failure, including listing, is
        /// swallowed.
        /// </summary>
        private static void DeleteAllFilesInDirect(string stDirectory, string ext)
        {
            try
            {
                foreach (string stFile in LongPathDirectory.GetFiles(stDirectory, "*." + ext, SearchOption.TopDirectoryOnly))
                {
                    try
                    {
                        LongPathFile.Delete(stFile);
                    }
                    catch { }
                }
            }
            catch { }
        }

        /// <exception cref="ArgumentNullException">Path is <c>null</c>.</exception>
        /// <exception cref="ArgumentException">Path cannot be null, contain only white spaces, is an empty string, is too long, or contains invalid characters.</exception>
        /// <exception cref="PathTooLongException">A path is too long.</exception>
        /// <exception cref="ObjectDisposedException">The object referenced by the path has already been reclaimed.</exception>
        private static void DeleteLibrary(string stDirectory)
        {
            DeleteAllFilesInDirect(stDirectory, "library");
        }

        /// <exception cref="ArgumentNullException">Path is <c>null</c>.</exception>
        /// <exception cref="ArgumentException">Path cannot be null, contain only white spaces, is an empty string, is too long, or contains invalid characters.</exception>
        /// <exception cref="PathTooLongException">A path is too long.</exception>
        /// <exception cref="ObjectDisposedException">The object referenced by the path has already been reclaimed.</exception>
        private static void DeleteCompiledLibrary(string stDirectory)
        {
            try
            {
                Debug.Assert(stDirectory != null);
                string[] compiledLibraryExtensions = ManagedLibraryManager.COMPILED_LIB_EXTENSIONS;
                foreach (string compiledLibraryExtension in compiledLibraryExtensions)
                {
                    DeleteAllFilesInDirect(stDirectory, compiledLibraryExtension);
                }
            }
            catch { }
        }

        /// <param name="stName">without extension</param>
        /// <exception cref="ArgumentNullException"><c>stDirectory</c> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException">Path cannot be null, contain only white spaces, is an empty string, is too long, or contains invalid characters.</exception>
        /// <exception cref="PathTooLongException">A path is too long.</exception>
        /// <exception cref="ObjectDisposedException">The object referenced by the path has already been recursively deleted.</exception>
        private static void DeleteDifferentlyNamedLibrary(string stDirectory, string stName)
        {
            try
            {
                Debug.Assert(stDirectory != null);
                foreach (string stFile in LongPathDirectory.GetFiles(stDirectory, "*.library", SearchOption.TopDirectoryOnly))
                {
                    if (!string.Equals(Path.GetFileNameWithoutExtension(stFile), stName, StringComparison.OrdinalIgnoreCase))
                    {
                        try
                        {
                            LongPathFile.Delete(stFile);
                        }
                        catch { }
                    }
                }
            }
            catch { }
        }

        /// <exception cref="ArgumentNullException"><c>stDirectory</c> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException">Path cannot be null, contain only white spaces, is an empty string, is too long, or contains invalid characters.</exception>
        /// <exception cref="PathTooLongException">A path is too long.</exception>
        /// <exception cref="ObjectDisposedException">The object referenced by the path has already been recursively deleted.</exception>
        private static void DeleteDifferentlyNamedCompiledLibrary(string stDirectory)
        {
            try
            {
                Debug.Assert(stDirectory != null);
                string[] compiledLibraryExtensions = ManagedLibraryManager.COMPILED_LIB_EXTENSIONS;
                foreach (string compiledLibraryExtension in compiledLibraryExtensions)
                {
                    DeleteAllFilesInDirect(stDirectory, compiledLibraryExtension);
                }
            }
            catch { }
        }

        /// <exception cref="ArgumentNullException"><c>library</c> is <c>null</c>.</exception>
        /// <exception cref="ManagedLibraryNotFoundException"><c>library</c> is not managed by this repository.</exception>
        /// <exception cref="ManagedLibraryPathNotFoundException"><c>library</c> is in this repository, but access to it's path failed.</exception>
        public override void UninstallLibrary(IManagedLibrary library)
        {
            if (library == null) throw new ArgumentNullException("library");
            CheckAvailability(true);
            // Read-only flags are cleared first because the delete below removes files with
            // retries and fails on read-only ones.
            string stFolder = GetLibFolder(library.Title, library.Version, library.Company);
            // Quick fix: Remove 'read-only' flag from files in the local lib repo. This is a well-known bug, which was solved long before (see issue FENVAVEL-43126).
            // Since the lib was installed from this folder, this fix shouldn't cause any problems.
            var allFiles = LongPathDirectory.GetFiles(stFolder, "*", SearchOption.TopDirectoryOnly);
            Debug.Assert(allFiles != null);
            foreach (var file in allFiles)
            {
                try { LongPathFile.SetAttributes(file, LongPathFile.GetAttributes(file) & ~FileAttributes.ReadOnly); }
                catch { }
            }
            // The folder is deleted before the cache update; if deleting throws, the cache still
            // lists the library.
            DeleteDirectory(stFolder);
            RemoveLibraryDocumentation(library);
            RemoveLibraryFromCache(library);

            if (IsInCompoundOperation)
            {
                _compoundOperationItems.Add(new CompoundOperationItem(false, library));
            }
            else
            {
                WriteCache(RootFolder, _cachedLibrariesRequiresLock, _cachedLibraryCategoriesRequiresLock, true);
                GetLibraryBrowserInternal(null, false, false).RemoveLibrary(library, true);
                OnUninstalled(new ManagedLibraryEventArgs(library, this));
            }

            // The empty title and vendor folders are removed only when no library of that title or
            // vendor remains in the cache; failures are ignored.
            if (!ContainsLibraries(library.Title, library.Company))
            {
                try { DeleteDirectory(GetLibTitleFolder(library.Title, library.Company)); }
                catch { }
            }
            if (!ContainsLibraries(library.Company))
            {
                try { DeleteDirectory(GetLibCompanyFolder(library.Company)); }
                catch { }
            }
        }

        public override void Destroy()
        {
            CheckAvailability(true);
            DeleteDirectory(RootFolder);
        }

        /// <summary>
        /// Deletes depth first: subfolders, then files, then the folder itself. Each delete is
        /// tried up to 25 times with 200 ms pauses (about 5 s) to wait out short-lived locks, then
        /// the last error is thrown.
        /// </summary>
        internal static void DeleteDirectory(string targetDir)
        {
            if (!LongPathDirectory.Exists(targetDir))
            {
                return;
            }
            string[] files = LongPathDirectory.GetDirectories(targetDir, "*", SearchOption.TopDirectoryOnly);
            foreach (string file in files)
            {
                DeleteDirectory(file);
            }
            string[] fileSet = LongPathDirectory.GetFiles(targetDir, "*", SearchOption.TopDirectoryOnly);
            foreach (string file in fileSet)
            {
                DeleteFile(file);
            }
            Exception exception = null;
            for (int i = 0; i < 25; i++)
            {
                try
                {
                    LongPathFile.SetAttributes(targetDir, LongPathFile.GetAttributes(targetDir) & ~FileAttributes.ReadOnly);
                    LongPathDirectory.Delete(targetDir, false, false, false, false);
                    return;
                }
                catch (Exception ex)
                {
                    Thread.Sleep(200);
                    exception = ex;
                }
            }
            if (exception != null)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Same retry rule as DeleteDirectory: up to 25 tries, 200 ms apart, and read-only is
        /// cleared on each try.
        /// </summary>
        private static void DeleteFile(string file)
        {
            if (!LongPathFile.Exists(file))
            {
                return;
            }
            Exception exception = null;
            for (int i = 0; i < 25; i++)
            {
                try
                {
                    LongPathFile.SetAttributes(file, LongPathFile.GetAttributes(file) & ~FileAttributes.ReadOnly);
                    LongPathFile.Delete(file);
                    return;
                }
                catch (Exception ex)
                {
                    Thread.Sleep(200);
                    exception = ex;
                }
            }
            if (exception != null)
            {
                throw exception;
            }
        }

        /// <exception cref="ArgumentNullException"><c>managedLibrary</c> is <c>null</c>.</exception>
        /// <exception cref="ManagedLibraryNotFoundException">Library doesn't belong to this library-repository.</exception>
        /// <exception cref="ManagedLibraryPathNotFoundException">Library doesn't have any valid path.</exception>
        /// <exception cref="ArgumentException">Something is wrong with the library file.</exception>
        /// <exception cref="FileFormatException">Library file is broken.</exception>
        public override string GetFilePath(IManagedLibrary managedLibrary)
        {
            if (managedLibrary == null) throw new ArgumentNullException("managedLibrary");

            // Cached paths are checked for existence, so a file deleted from disk falls back to a
            // folder search.
            this._cachedFilePaths.TryGetValue(managedLibrary.DisplayName, out var cachedPath);
            if (cachedPath != null)
            {
                if (LongPathFile.Exists(cachedPath))
                {
                    return cachedPath;
                }
                this._cachedFilePaths.Remove(managedLibrary.DisplayName);
            }

            string stFolder = GetLibFolder(managedLibrary.Title, managedLibrary.Version, managedLibrary.Company);
            // A missing folder returns null, but first throws if the whole repository is
            // unavailable.
            if (!LongPathDirectory.Exists(stFolder))
            {
                CheckAvailability(true);
                return null;
            }
            try
            {
                // The first extension in ALL_LIB_EXTENSIONS order that has a file wins, the same
                // rule ReadCache uses.
                foreach (var libExt in ManagedLibraryManager.ALL_LIB_EXTENSIONS)
                {
                    var files = LongPathDirectory.GetFiles(stFolder, "*." + libExt, SearchOption.TopDirectoryOnly);
                    if (files.Length != 0)
                    {
                        this._cachedFilePaths[managedLibrary.DisplayName] = files[0];
                        return files[0];
                    }
                }
                return null;
            }
            catch { }
            return null;
        }

        /// <exception cref="ArgumentNullException">stRoot is <c>null</c>.</exception>
        /// <exception cref="ArgumentException">Path cannot be null, contain only white spaces, is an empty string, is too long, or contains invalid characters.</exception>
        /// <exception cref="PathTooLongException">A path is too long.</exception>
        /// <exception cref="ObjectDisposedException">The object referenced by the path has already been recursively deleted.</exception>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Should be resolved with FENVAVEL-78428")]
        private static IEnumerable<MessageProvider> CollectCache(string stRoot, out LDictionary<string, IManagedLibrary> cachedLibraries, out LDictionary<Guid, ILibraryCategory> cachedLibraryCategories)
        {
            LList<MessageProvider> result = new();

            cachedLibraries = new LDictionary<string, IManagedLibrary>(DisplayNameComparer.Singleton);
            cachedLibraryCategories = new LDictionary<Guid, ILibraryCategory>();

            try
            {
#pragma warning disable S3267
                foreach (string stTitleDir in LongPathDirectory.GetDirectories(stRoot, "*", SearchOption.TopDirectoryOnly))
                {
                    try
                    {
                        // GetLibFolder puts the vendor first, so the first folder level named
                        // stTitle here holds the vendor and the second the title; they are passed
                        // in that order below.
                        string stTitle = Path.GetFileName(stTitleDir);
                        string[] arrCompanyDirs = LongPathDirectory.GetDirectories(stTitleDir, "*", SearchOption.TopDirectoryOnly);
                        foreach (string stCompanyDir in arrCompanyDirs)
                        {
                            try
                            {
                                string stCompany = Path.GetFileName(stCompanyDir);
                                string[] arrVersionDirs = LongPathDirectory.GetDirectories(stCompanyDir, "*", SearchOption.TopDirectoryOnly);
                                foreach (string stVersionDirPath in arrVersionDirs)
                                {
                                    string stVersionDir = string.Empty;
                                    try
                                    {
                                        stVersionDir = Path.GetFileName(stVersionDirPath);
                                        Version version;
                                        if (!Version.TryParse(stVersionDir, out version))
                                        {
                                            // no library version folder
                                            continue;
                                        }
                                        foreach (string libExt in ManagedLibraryManager.ALL_LIB_EXTENSIONS)
                                        {
                                            var arrDlls = LongPathDirectory.GetFiles(stVersionDirPath, "*." + libExt, SearchOption.TopDirectoryOnly);
                                            if (arrDlls.Length != 0)
                                            {
                                                AddLibraryToCache(cachedLibraries, cachedLibraryCategories, arrDlls, stCompany, version, stTitle);
                                                break;
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Only a missing project info is reported; any other
                                        // failure for a version folder is skipped without a
                                        // message.
                                        if (ex is ManagedLibraryNoProjectInfoException)
                                        {
                                            string stVersionString = stCompany + ", " + stVersionDir + " (" + stTitle + ")";
                                            result.Add(new MessageProvider(string.Format(Strings.MissingProjectInfo_Error, stVersionString), stVersionDirPath));
                                        }
                                    }
                                }
                            }
                            catch { }
                        }
                    }
                    catch { }
                }
#pragma warning restore S3267
            }
            catch { }

            if (result.Any())
            {
                cachedLibraries.Clear();
                cachedLibraryCategories.Clear();
            }

            return result;
        }

        /// <exception cref="ArgumentNullException">stTitle is <c>null</c>.</exception>
        /// <exception cref="ArgumentException">Path cannot be null, contain only white spaces, is an empty string, is too long, or contains invalid characters.</exception>
        /// <exception cref="PathTooLongException">A path is too long.</exception>
        /// <exception cref="ObjectDisposedException">The object referenced by the path has already been recursively deleted.</exception>
        /// <exception cref="OverflowException">One of the guids cannot be parsed.</exception>
        private static void AddLibraryToCache(IDictionary<string, IManagedLibrary> cachedLibraries, IDictionary<Guid, ILibraryCategory> cachedLibraryCategories, IReadOnlyList<string> libraryFiles, string stTitle, Version version, string stCompany)
        {
            ManagedLibrary library = new ManagedLibrary(libraryFiles[0], stTitle, version, stCompany, null, null, null);
            // Checks that the install is complete; a missing project info throws here and is
            // turned into a message by the caller.
            library.AssertValidInstallation();
            cachedLibraries[library.DisplayName] = library;

            var categories = library.ProjectInfo.GetValue("LibraryCategories") as ILibraryCategory[];
            if (categories == null) { return; }

            foreach (var category in categories)
            {
                if (cachedLibraryCategories.ContainsKey(category.Id))
                {
                    var storedVersion = cachedLibraryCategories[category.Id].Version.ToVersion();
                    if (category.Version.ToVersion() >= storedVersion) cachedLibraryCategories[category.Id] = category;
                }
                else
                {
                    cachedLibraryCategories[category.Id] = category;
                }
            }
        }

        /// <exception cref="ArgumentNullException"><c>stFile</c> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException">Path cannot be null, contain only white spaces, is an empty string, is too long, or contains invalid characters.</exception>
        /// <exception cref="PathTooLongException">A path is too long.</exception>
        /// <exception cref="ObjectDisposedException">The object referenced by the path has already been recursively deleted.</exception>
        private string GetLibFolder(string stTitle, Version version, string stCompany)
        {
            Debug.Assert(stTitle != null);
            if (stCompany == null || stCompany.Trim().Length == 0) stCompany = "(General)";
            stCompany = stCompany.Trim();
            stTitle = stTitle.Trim();



            string stResult;
            // Invalid file-name and path characters become "_", so a title such as "A/B" is stored
            // in a folder named "A_B".
            foreach (char ch in Path.GetInvalidFileNameChars().Concat(Path.GetInvalidPathChars()))
            {
                stTitle = stTitle.Replace(ch, '_');
                stCompany = stCompany.Replace(ch, '_');
            }

            // Layout is root, vendor, title, version, e.g. root\(General)\MyLib\1.0.0.0.
            stResult = Path.Combine(RootFolder, stCompany);
            stResult = Path.Combine(stResult, stTitle);
            stResult = Path.Combine(stResult, version.ToString());
            try
            {
                // Going through Uri normalises the path, e.g. collapsing "." and ".." parts; if it
                // cannot be parsed the combined path is returned as it is.
                var uri = new Uri(stResult);
                stResult = uri.LocalPath;
            }
            catch { }
            return stResult;
        }

        /// <exception cref="ArgumentNullException"><c>stFile</c> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException">Path cannot be null, contain only white spaces, is an empty string, is too long, or contains invalid characters.</exception>
        /// <exception cref="PathTooLongException">A path is too long.</exception>
        /// <exception cref="ObjectDisposedException">The object referenced by the path has already been recursively deleted.</exception>
        private string GetLibTitleFolder(string stTitle, string stCompany)
        {
            Debug.Assert(stTitle != null);
            if (stCompany == null || stCompany.Trim().Length == 0) stCompany = "(General)";
            stCompany = stCompany.Trim();
            stTitle = stTitle.Trim();

            string stResult;
            // Invalid file-name and path characters become "_", as in GetLibFolder.
            foreach (char ch in Path.GetInvalidFileNameChars().Concat(Path.GetInvalidPathChars()))
            {
                stTitle = stTitle.Replace(ch, '_');
                stCompany = stCompany.Replace(ch, '_');
            }

            stResult = Path.Combine(RootFolder, stCompany);
            stResult = Path.Combine(stResult, stTitle);
            try
            {
                Uri uri = new Uri(stResult);
                stResult = uri.LocalPath;
            }
            catch { }
            return stResult;
        }

        /// <exception cref="ArgumentNullException"><c>stFile</c> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException">Path cannot be null, contain only white spaces, is an empty string, is too long, or contains invalid characters.</exception>
        /// <exception cref="PathTooLongException">A path is too long.</exception>
        /// <exception cref="ObjectDisposedException">The object referenced by the path has already been recursively deleted.</exception>
        private string GetLibCompanyFolder(string stCompany)
        {
            if (stCompany == null || stCompany.Trim().Length == 0) stCompany = "(General)";
            stCompany = stCompany.Trim();

            string stResult;
            foreach (char ch in Path.GetInvalidFileNameChars().Concat(Path.GetInvalidPathChars()))
            {
                stCompany = stCompany.Replace(ch, '_');
            }

            stResult = Path.Combine(RootFolder, stCompany);
            try
            {
                Uri uri = new Uri(stResult);
                stResult = uri.LocalPath;
            }
            catch { }
            return stResult;
        }

        public override void HandleInstalled(ReliableRepositoryEventArgs e)
        {
            InvalidateCache(e);
        }
        public override void HandleUninstalled(ReliableRepositoryEventArgs e)
        {
            InvalidateCache(e);
        }

        /// <summary>
        /// Always drops the newest-version cache. The library cache is only dropped for events from
        /// other processes; local changes have already updated it.
        /// </summary>
        private void InvalidateCache(ReliableRepositoryEventArgs e)
        {
            _cachedNewestVersions.Clear();

            // No event args -> Internal
            // if we ever dare to make the log4net interprojects reliable, we could let the next lines out.
            // But as long as we can't guarantee the msmq to be reliable, let it be.
            if (e is InterprocessReliableRepositoryEventArgs)
            {
                lock (_cacheLock)
                {
                    this._cachedLibrariesRequiresLock = null;
                }
            }
        }

        /// <summary> Returns a dictionary of all library categories. </summary>
        /// <returns> A dictionary of all library categories. </returns> 
        /// <exception cref="ManagedLibraryPathNotFoundException">Local cache is broken or library-replository cannot be accessed.</exception>
        /// <exception cref="ArgumentException">Something is wrong with a library file.</exception>
        /// <exception cref="FileFormatException">Local cache is broken or library file is broken.</exception>
        /// <exception cref="AmbiguousException">Multiple libraries with the same <see cref="IManagedLibrary.DisplayName"/> found.</exception>
        internal ILibraryCategory[] GetLibraryCategories()
        {
            ILibraryCategory[] result = new ILibraryCategory[this.CachedLibraryCategories.Count];
            this.CachedLibraryCategories.Values.CopyTo(result, 0);
            return result;
        }

        #endregion

        #region Profile

        /// <summary>
        /// FileMode.Create truncates an existing profile.
        /// </summary>
        public override Stream CreateLibraryProfileStream()
        {
            return LongPathFile.Open(Path.Combine(RootFolder, PROFILE_FILE), FileMode.Create);
        }

        public override Stream OpenLibraryProfileStream()
        {
            // Opens read-only with no sharing, and creates an empty profile when none exists.
            return LongPathFile.Open(Path.Combine(RootFolder, PROFILE_FILE), FileMode.OpenOrCreate, FileAccess.Read, FileShare.None, 1024, FileOptions.None);
        }

        #endregion


        /** <exception cref="ManagedLibraryPathNotFoundException">Local cache is broken. i.e. library-repository could not be accessed.</exception>
         * @exception ManagedLibraryFormatException Local cache is broken.
         * @exception NotSupportedException Repository has unknown type.
         * @exception ManagedLibraryPathNotFoundException Repository type is not supported.
         * @exception FileNotFoundException Library is in local cache but no longer fond on HD.
         * @exception ArgumentException Library is corrupted.
         * @exception AmbiguousMatchException More than one library matches, i.e. another version has the same version/name/company 
         */
        internal ILibraryBrowser GetLibraryBrowser(IProgressCallback callback, bool newestVersionsOnly, bool completeIfNecessary)
        {
            return GetLibraryBrowserInternal(callback, newestVersionsOnly, completeIfNecessary);
        }

        private LocalLibraryBrowser GetLibraryBrowserInternal(IProgressCallback callback, bool newestVersionsOnly, bool completeIfNecessary)
        {
            lock (_libraryBrowserLock)
            {
                if (_libraryBrowser == null)
                {
                    _libraryBrowser = new LocalLibraryBrowser(this, callback, newestVersionsOnly, completeIfNecessary);
                }

                // A browser built without completion may have no library list; it is replaced by a
                // completed one when the caller asks for it.
                if (completeIfNecessary && _libraryBrowser.Libraries == null)
                {
                    _libraryBrowser = new LocalLibraryBrowser(this, callback, newestVersionsOnly, true);
                }
            }
            // Returned outside the lock, so a caller may get the browser that another thread is
            // just replacing.
            return _libraryBrowser;
        }

        #endregion

        /// <inheritdoc />
        public override void MoveLibraryIntoQuarantine(IManagedLibrary managedLibrary)
        {
            if (managedLibrary == null)
                throw new ArgumentNullException(nameof(managedLibrary));

            try
            {
                if (!CheckAvailability(false))
                    return;
                // Nothing to quarantine when the library's folder is gone.
                if (!LongPathDirectory.Exists(GetLibFolder(managedLibrary.Title, managedLibrary.Version, managedLibrary.Company)))
                    return;
                string filePath = GetFilePath(managedLibrary);
                // The file is copied into a folder named after the display name under
                // "__QUARANTINE__", then the library is uninstalled; any failure is swallowed.
                string quarantineFolder = Path.Combine(RootFolder, "__QUARANTINE__", managedLibrary.DisplayName);
                string quarantinedLibraryPath = Path.Combine(quarantineFolder, Path.GetFileName(filePath));
                LongPathDirectory.CreateDirectory(quarantineFolder);
                LongPathFile.Copy(filePath, quarantinedLibraryPath, true);
                UninstallLibrary(managedLibrary);
            }
            catch
            {
                // try to quarantine, but failure is widely acceptable
            }
        }

        /// <inheritdoc />
        public override void BeginCompoundOperation()
        {
            ++_compoundOperationDepth;
        }

        /// <inheritdoc />
        public override void EndCompoundOperation()
        {
            // Never drops below zero, so an unmatched End does not leave a negative depth.
            _compoundOperationDepth = Math.Max(_compoundOperationDepth - 1, 0);

            if (_compoundOperationDepth == 0)
            {
                // Takes a copy and clears the list before running the handlers, so handlers that
                // start new operations do not change the list being processed.
                var compoundOperations = _compoundOperationItems.ToArray();
                _compoundOperationItems.Clear();

                // finalize cache
                WriteCache(RootFolder, this._cachedLibrariesRequiresLock, this._cachedLibraryCategoriesRequiresLock, true);

                // update library browser
                var libraryBrowser = GetLibraryBrowserInternal(null, false, false);
                if (!OmitUpdateLibraryBrowserCache)
                {
                    libraryBrowser.FinishInstallation(compoundOperations);
                }

                // write LibraryBrowser.cache
                libraryBrowser.WriteCache();

                // notify for each library
                foreach (var compoundOp in compoundOperations)
                {
                    if (compoundOp.Installation)
                    {
                        OnInstalled(new ManagedLibraryEventArgs(compoundOp.ManagedLibrary, this));
                    }
                    else
                    {
                        OnUninstalled(new ManagedLibraryEventArgs(compoundOp.ManagedLibrary, this));
                    }
                }
            }
        }

        /// <inheritdoc />
        public override bool IsInCompoundOperation => this._compoundOperationDepth > 0;

        /// <inheritdoc />
        public override bool OmitUpdateLibraryBrowserCache { get; set; }

        #region Members

        /// <summary>File contains the serialized <see cref="IManagedLibrary"/> cache.</summary>
        // When the cache file format is changed conditional on the ToolsetVersion, increment the first number of this constant!
        // See also PackgeManagerAddin.GetAvailablePackageInfos() and search potential other places... (e.g. plugin GlobalLibraryManager, ...)
        const string CACHE_FILE_VERSION = "3-5-15-0";
        /// <summary>
        /// The format version is part of the file name, so tools using other formats keep their own
        /// cache files in the same folder.
        /// </summary>
        private const string CACHE_FILE = "cache." + CACHE_FILE_VERSION;
        private const string TIMESTAMP_LEGACY_CACHE_ATTRIBUTE_NAME = "TimestampLegacyCache";
        /// <summary>File contains the serialized language profile.</summary>
        private const string PROFILE_FILE = "profile";
        /// <summary>File contains the serialized <see cref="IManagedLibrary"/> cache.</summary>
        private const string CACHE_FILE_BEFORE_SP15 = "cache";
        /// <summary>
        /// Marker file written when a cache write fails; see WriteCache and ReadCache.
        /// </summary>
        private const string CORRUPTED_FILE = "corrupted";

        /// <summary>
        /// Fields with the RequiresLock suffix must only be touched while holding _cacheLock.
        /// </summary>
        private LDictionary<string, IManagedLibrary> _cachedLibrariesRequiresLock;
        private DateTime _cacheFileTimestampRequiresLock = DateTime.MinValue;
        private LDictionary<Guid, ILibraryCategory> _cachedLibraryCategoriesRequiresLock;
        private readonly object _cacheLock = new();

        private readonly LDictionary<string, Version> _cachedNewestVersions = new();
        private readonly LDictionary<string, string> _cachedFilePaths = new();

        private int _compoundOperationDepth;
        private readonly LList<CompoundOperationItem> _compoundOperationItems = new();
        private LocalLibraryBrowser _libraryBrowser;
        private readonly object _libraryBrowserLock = new();

        private static readonly Guid GUID_BUILDPROPERTY = new Guid("{24568A24-C491-472c-A21F-EE5D33859FAB}"); // ProjectSettingsObject::CLSID_IBuildProperty

        /// <summary>
        /// Project info with title and vendor as they will be stored (sandbox prefix included) and
        /// the display name from before the prefix.
        /// </summary>
        private sealed class LibRepoProjectInfo
        {
            public readonly IProjectInfoObject Object;
            public readonly string Title;
            public readonly IVersion Version;
            public readonly string Company;
            public readonly string DisplayName;

            public LibRepoProjectInfo(IProjectInfoObject @object, string title, IVersion version, string company, string displayName)
            {
                Object = @object;
                Title = title;
                Version = version;
                Company = company;
                DisplayName = displayName;
            }
        }
        #endregion
    }

    #endregion
}
