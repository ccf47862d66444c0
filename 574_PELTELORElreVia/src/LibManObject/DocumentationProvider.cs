/*
 * Locates, builds and indexes HTML documentation for managed libraries and reports the generator's
 * diagnostics. A lookup (TryGetLibraryDocumentation or GetLibraryDocumentation) resolves the
 * library's root folder under RepositoryLocation. It picks a version subfolder and reads that
 * folder's culture manifest through Index, which fills the static caches that map project handle
 * plus node path to an HTML file. When nothing is cached, CreateDocumentation exports the library
 * project to JSON and runs the external doc executable with "make". It then unzips the resulting
 * .lmd container into the Default culture folder. ShowResults turns the tool's warning and error
 * lines into messages tied to project nodes. All caches are static and shared by every instance,
 * so a forced rebuild clears them for every library.
 */
#define DEBUG
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO.Compression;
using System.Threading;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DocExport;
using System.Diagnostics;
using System.IO;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.IniFiles;
using Newtonsoft.Json;
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// Implements both provider interfaces; the public TryGetLibraryDocumentation overloads,
    /// GetLibraryDocumentation and GetExtensions are the entry points, and the rest supports them.
    /// </summary>
    public class DocumentationProvider : ILibraryDocumentationProvider2, ILibraryDocumentationProvider
    {
        /// <summary>
        /// Name of the culture subfolder that generation always writes into, and the fallback
        /// folder when the current culture has no manifest.
        /// </summary>
        public static readonly string DEFAULT_CULTURE = "Default";
        /// <summary>
        /// File inside a culture folder whose inventory lists every documented node and its HTML
        /// location; its presence is what Index treats as "documentation exists".
        /// </summary>
        public static readonly string MANIFEST_FILENAME = "manifest.json";
        /// <summary>
        /// Marker file used by ShowResults to find the root of the generated documentation tree
        /// when walking up from a reported file path.
        /// </summary>
        public static readonly string FRAME_FILENAME = "frame.json";
        /// <summary>
        /// Allocated once in the static constructor; Extract allocates its own buffer instead of
        /// using this one.
        /// </summary>
        private static byte[] s_buffer;
        /// <summary>
        /// Cache from GetObjectKey (display name + object GUID + culture path) to the resolved URI,
        /// so repeated lookups skip the file system.
        /// </summary>
        private static Dictionary<string, Uri> s_ShownUris;
        /// <summary>
        /// Map from project handle text concatenated with a manifest inventory key to the absolute
        /// HTML file path, filled by Index; for example handle 42 and key ".fld-lib.timer" give
        /// "42.fld-lib.timer".
        /// </summary>
        private static Dictionary<string, string> s_CollectedUris;
        /// <summary>
        /// Project handles whose documentation was generated during this session; a handle listed
        /// here makes TryGetLibraryDocumentation report a manifest without re-reading it.
        /// </summary>
        private static LList<int> s_docCreated;
        /// <summary>
        /// Library display name to the library version recorded in the most recently indexed
        /// manifest for that name.
        /// </summary>
        private static Dictionary<string, Version> s_LibVersions;
        /// <summary>
        /// Lazily resolved repository root; null until RepositoryLocation first computes it, and
        /// can be set beforehand so the getter returns it unchanged.
        /// </summary>
        private static string s_stRepositoryLocation;
        /// <summary>
        /// Shared category under which ShowResults clears and adds the generator's diagnostics, so
        /// one run's messages replace the previous run's.
        /// </summary>
        internal readonly static IMessageCategory s_libDocMessageCategory;
        /// <summary>
        /// Runs once per process before first use, so every instance shares the same empty caches.
        /// </summary>
        static DocumentationProvider()
        {
            s_buffer = new byte[1024 * 4];
            s_ShownUris = new Dictionary<string, Uri>();
            s_CollectedUris = new Dictionary<string, string>();
            s_docCreated = new LList<int>();
            s_LibVersions = new Dictionary<string, Version>();
            s_libDocMessageCategory = new LibDocMessageCategory();
            s_stRepositoryLocation = null;
        }
        public event EventHandler<LibraryDocumentationEventArgs> DocumentationCreated;
        /// <summary>
        /// Raised from GetLibraryDocumentation_Generate after a generation attempt that did not
        /// throw, with status Created or Failed.
        /// </summary>
        internal virtual void OnDocumentationCreated(LibraryDocumentationEventArgs e)
        {
            if (DocumentationCreated != null)
                DocumentationCreated(this, e);
        }
        /// <summary>
        /// Signature used to marshal progress updates onto the engine's primary thread via
        /// Engine.InvokeInPrimaryThread.
        /// </summary>
        private delegate void ProgressCallbackNextTaskDelegate(IProgressCallback callback, String stTask, int nItemsTotal, String stItemsUnit);
        /// <summary>
        /// Signature used to marshal ShowResults onto the primary thread when the UI is active.
        /// </summary>
        private delegate void ShowLibDocResultsDelegate(String stResult, int nProjectHandle, String stLibDocPath, bool bNoUI);
        /// <summary>
        /// Example: "MyLib" with GUID g and culture path "de" give "MyLib" + g + "de"; the culture
        /// is part of the key so a culture switch misses the cache and re-resolves.
        /// </summary>
        private string GetObjectKey(string stDisplayName, Guid objectGuid, string stCulturePath)
        {
            return stDisplayName + objectGuid.ToString() + stCulturePath;
        }
        /// <summary>
        /// Resolves a cached or indexed URI without generating anything; bManifestFound reports
        /// whether any documentation information exists for the library even when this object has
        /// no page, and versionNewestAvailable is the version recorded from the manifest.
        /// </summary>
        private Uri TryGetLibraryDocumentation(string stDisplayName, Guid objectGuid, bool bSpecificVersion, out bool bManifestFound, out Version versionNewestAvailable)
        {
            string stLibraryRootPath = String.Empty, stLibTitle, stLibTempPath, stLibCompany;
            int nProjectHandle;
            Version verLibVersion;
            Uri uri = null;
            bManifestFound = false;
            versionNewestAvailable = null;
            // find the documentation in the cache
            string stCulturePath = Common.CulturePath;
            string objectKey = GetObjectKey(stDisplayName, objectGuid, stCulturePath);
            // A cache hit returns immediately, still filling the version out-parameter from
            // whatever the last Index stored for this display name.
            if (s_ShownUris.TryGetValue(objectKey, out uri))
            {
                bManifestFound = true;
                s_LibVersions.TryGetValue(stDisplayName, out versionNewestAvailable);
                return uri;
            }
            // Returns an empty path when the library is unknown, in which case only the version
            // cache below can set bManifestFound.
            stLibraryRootPath = LibraryRootPath(stDisplayName, out nProjectHandle, out stLibTempPath, out stLibCompany, out verLibVersion);
            if (!string.IsNullOrEmpty(stLibraryRootPath))
            {
                Version version = null;
                // When the root folder is missing, version stays null, no version is appended and
                // no indexing happens here, but a previous session's s_CollectedUris entry can
                // still be found below.
                if (LongPathDirectory.Exists(stLibraryRootPath))
                {
                    if (bSpecificVersion)
                    {
                        // just return the specific version persisted in the profile - but none documentation may be available
                        version = this.GetSpecificVersion(stLibraryRootPath, verLibVersion);
                    }
                    else
                    {
                        // get the current version from the installed library
                        version = this.GetNewestVersion(stLibraryRootPath);
                    }
                    if (version != null)
                        stLibraryRootPath = Path.Combine(stLibraryRootPath, version.ToString());
                }
                // A handle generated this session is already indexed in Default, so re-indexing is
                // skipped; otherwise the current culture is tried first and Default only if that
                // culture's manifest is missing or unreadable.
                if (s_docCreated.Contains(nProjectHandle))
                    bManifestFound = true;
                else if (version != null && !Index(stLibraryRootPath, stCulturePath, stDisplayName, nProjectHandle))
                    // the documentation in the new culture is not yet created - index the documentation in the default culture
                    Index(stLibraryRootPath, DEFAULT_CULTURE, stDisplayName, nProjectHandle);
                // create the uri from cache
                string sPath = GetNodePath(nProjectHandle, objectGuid);
                // Same key shape Index writes: handle text followed by the dotted node path, or
                // "index" for Guid.Empty.
                string locPath = nProjectHandle.ToString() + sPath;
                string stNodeUriPath;
                // A found path is cached under the current culture's key, so the next call for
                // this object returns at the top.
                if (s_CollectedUris.TryGetValue(locPath, out stNodeUriPath))
                {
                    uri = new Uri(stNodeUriPath);
                    s_ShownUris[objectKey] = uri;
                    bManifestFound = true;
                }
            }
            // Whenever Index has recorded a version for this library, the manifest is reported as
            // found even if no URI matched.
            if(s_LibVersions.TryGetValue(stDisplayName, out versionNewestAvailable))
                bManifestFound = true;
            return uri;
        }
        /// <summary>
        /// Returns the URI for a library object, generating the documentation synchronously when it
        /// isn't indexed yet or when bForceCreate is set; generation and indexing always target the
        /// Default culture of the installed library version.
        /// </summary>
        public Uri GetLibraryDocumentation(string stDisplayName, Guid objectGuid, bool bForceCreate, IProgressCallback progressCallback)
        {
            // get the base information
            string stNodeUriPath, stLibraryRootPath = String.Empty;
            int nProjectHandle;
            string stLibTitle, stLibCompany;
            Version verLibVersion;
            // get the library root path
            stLibraryRootPath = LibraryRootPath(stDisplayName, out nProjectHandle, out stLibTitle, out stLibCompany, out verLibVersion);
            // Get the specific library document
            bool bManifestFound;
            Version verAvailable;
            // Goes through the public four-argument overload, so the newest version folder is used
            // for the lookup.
            Uri uri = this.TryGetLibraryDocumentation(stDisplayName, objectGuid, out bManifestFound, out verAvailable);
            // Create the library document if not found and requested
            if ((uri == null || bForceCreate) && verLibVersion != null)
            {
                // verLibVersion is null when the library is not found. That case skips this block
                // and returns the uri found so far.
                stLibraryRootPath = Path.Combine(stLibraryRootPath, verLibVersion.ToString());
                // The documentation in the current culture won't be created so we index the docs in the default culture
                if (bForceCreate)
                {
                    // first remove the default manifest file ==> this forces a regeneration of the documents
                    string stDefaultPath = Path.Combine(stLibraryRootPath, DEFAULT_CULTURE, MANIFEST_FILENAME);
                    // Without the Default manifest the Index call below returns false, which is
                    // what forces regeneration; culture folders other than Default keep their
                    // manifests.
                    if (LongPathFile.Exists(stDefaultPath)) LongPathFile.Delete(stDefaultPath, false, false);
                    // clear the cached urls
                    s_ShownUris.Clear();
                    // The three caches are cleared for all libraries, not just this one, because
                    // they are static and keyed across libraries.
                    s_docCreated.Clear();
                    s_CollectedUris.Clear();
                }
                // index the docs in the default culture if the documentation is not in cache
                if (!Index(stLibraryRootPath, DEFAULT_CULTURE, stDisplayName, nProjectHandle))
                {
                    // Create a new CommandLineParameter structure
                    DocCreationArguments dca = new DocCreationArguments(stLibraryRootPath, stDisplayName, stLibCompany, stLibTitle, verLibVersion,
                        nProjectHandle, progressCallback, DocumentationCreationStatus.Creating);
                    // generate synchron the documentation
                    this.GetLibraryDocumentation_Generate(dca);
                }
                // create the key and try to get the uri from files index
                string stDefObjKey = GetObjectKey(stDisplayName, objectGuid, DEFAULT_CULTURE);
                // The node path is recomputed after generation; s_CollectedUris now holds the
                // Default culture paths written by Index.
                string stDefPath = GetNodePath(nProjectHandle, objectGuid);
                string locDefPath = nProjectHandle.ToString() + stDefPath;
                // The URI is cached under the Default culture key, not the current culture's key,
                // so a lookup in another culture still resolves through
                // TryGetLibraryDocumentation's own path.
                if (s_CollectedUris.TryGetValue(locDefPath, out stNodeUriPath))
                {
                    uri = new Uri(stNodeUriPath);
                    s_ShownUris[stDefObjKey] = uri;
                }
            }
            // return the uri of the specific document
            return uri;
        }
        /// <summary>
        /// Runs CreateDocumentation, records the outcome on dca.Status, indexes a successful result
        /// and raises DocumentationCreated; any exception is reported to the progress callback and
        /// rethrown, and in that case no event is raised.
        /// </summary>
        private void GetLibraryDocumentation_Generate(DocCreationArguments dca)
        {
            try
            {
                if (this.CreateDocumentation(dca))
                    dca.Status = DocumentationCreationStatus.Created;
                else
                    dca.Status = DocumentationCreationStatus.Failed;
                // index the documentation
                if (dca.Status == DocumentationCreationStatus.Created)
                {
                    // Marking the handle first lets later TryGetLibraryDocumentation calls skip
                    // indexing for this project.
                    s_docCreated.Add(dca.ProjectHandle);
                    Index(dca.LibraryRootPath, DEFAULT_CULTURE, dca.DisplayName, dca.ProjectHandle);
                }
                // create event args
                LibraryDocumentationEventArgs args = new LibraryDocumentationEventArgs(dca.Status, "Documentation result");
                // call the event
                OnDocumentationCreated(args);
            }
            catch
            {
                // show the error
                if (dca.ProgressCallback != null)
                    dca.ProgressCallback.NextTask(Strings.ProgressDocFailed, -1, string.Empty);
                // bubble..bubble
                throw;
            }
        }
        /// <summary>
        /// Reads &lt;root&gt;\&lt;culture&gt;\manifest.json and loads its version and label
        /// locations into the static caches; returns true only when the file exists and
        /// deserializes, even if it lists no labels, and false for a missing or malformed file.
        /// </summary>
        private bool Index(string stLibraryRootPath, string stCulture, string stDisplayName, int nProjectHandle)
        {
            // get the manifest file
            string stPathToCulturePath = Path.Combine(stLibraryRootPath, stCulture);
            string stPathManifest = Path.Combine(stPathToCulturePath, MANIFEST_FILENAME);
            if (LongPathFile.Exists(stPathManifest))
            {
                // read the manifest
                LibDocManifest jsonDocManifest = null;
                // Read outside the try, so an I/O failure propagates while a JSON parse failure is
                // swallowed and yields false.
                string stManifest = LongPathFile.ReadAllText(stPathManifest, Encoding.UTF8);
                try
                {
                    jsonDocManifest = JsonConvert.DeserializeObject<LibDocManifest>(stManifest);
                }
                catch { }
                if (jsonDocManifest != null)
                {
                    // Store compatible library version
                    string stLibraryVersion;

                    // Only a parseable version string updates s_LibVersions; an unparseable one
                    // leaves the previous entry for this display name in place.
                    if (jsonDocManifest.Library.TryGetValue("version", out stLibraryVersion))
                    {
                        Version v;
                        if (Version.TryParse(stLibraryVersion, out v))
                        {
                            s_LibVersions[stDisplayName] = v;
                        }
                    }

                    // Store Library Documentation URIs
                    foreach (var ObjPath in jsonDocManifest.Inventory.Label)
                    {
                        string LabelPath;

                        // Inventory entries without a "location" are skipped, so their objects
                        // have no page to resolve.
                        if (ObjPath.Value.TryGetValue("location", out LabelPath))
                        {
                            // get the string with the html file path
                            LabelPath = LabelPath.Replace("/", "\\");
                            string stHtmlFilePath = Path.Combine(stPathToCulturePath, LabelPath);
                            // Later manifests overwrite earlier entries with the same handle and
                            // key, so the last indexed culture wins.
                            s_CollectedUris[nProjectHandle.ToString() + ObjPath.Key] = stHtmlFilePath;
                        }
                    }
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Looks the library up by display name and returns
        /// "&lt;RepositoryLocation&gt;\&lt;company&gt;\&lt;title&gt;" without a version; returns an
        /// empty string and handle -1 when the library isn't found, and keeps handle -1 when no
        /// open project matches the library's file path.
        /// </summary>
        public string LibraryRootPath(string stDisplayName, out int nProjectHandle, out string stLibTitle, out string stLibCompany, out Version verLibVersion)
        {
            string stLibraryRootPath = string.Empty;
            stLibCompany = string.Empty;
            stLibTitle = string.Empty;
            verLibVersion = null;
            nProjectHandle = -1;
            // get the specified library
            IManagedLibraryRepository fileBasedManagedLibraryRepo;
            IManagedLibrary managedLibrary = APEnvironment.ManagedLibraryMgr.FindLibrary(stDisplayName, out fileBasedManagedLibraryRepo);
            if (managedLibrary != null)
            {
                string stPath = APEnvironment.ManagedLibraryMgr.GetFilePath(managedLibrary);
                IProject project = APEnvironment.Engine.Projects.GetProjectByPath(stPath);
                stLibCompany = managedLibrary.Company;
                stLibTitle = managedLibrary.Title;
                verLibVersion = managedLibrary.Version;
                if (project != null)
                    nProjectHandle = project.Handle;
                // Passing null leaves the version out, because the caller appends the chosen
                // version folder itself.
                string stLibFolder = GetLibFolder(stLibCompany, stLibTitle, null);
                if (!String.IsNullOrEmpty(stLibFolder))
                    stLibraryRootPath = Path.Combine(RepositoryLocation, stLibFolder);
            }
            return stLibraryRootPath;
        }
        /// <summary>
        /// Builds the node part of an s_CollectedUris key; Guid.Empty maps to "index", the key for
        /// the library's start page.
        /// </summary>
        private string GetNodePath(int nProjectHandle, Guid objectGuid)
        {
            if (objectGuid == Guid.Empty)
                return "index";
            IProjectStructure psProject = APEnvironment.ObjectMgr.GetProjectStructure(nProjectHandle);
            IPSNode psNode = psProject.FindNode(objectGuid, true);
            // A node that isn't found gives an empty path, so the key is the handle alone and
            // lookups normally miss.
            return GetPSNodePath(psNode);
        }
        /// <summary>
        /// Example: a folder named "Utils" gives ".fld-utils"; an object named "Foo:Bar" gives
        /// ".foo.bar", because colons become dots and names are lower-cased invariantly.
        /// </summary>
        private string GetNodeName(IPSNode psNode)
        {
            String nodeName = psNode.GetName(false).ToLowerInvariant();
            if (psNode.IsFolder)
                nodeName = "fld-" + nodeName;
            return ("." + nodeName).Replace(':', '.');
        }
        /// <summary>
        /// Climbs from the node to the top of the tree, prefixing each ancestor's segment; example:
        /// object "Timer" inside folder "Lib" gives ".fld-lib.timer". A folder node starts the
        /// climb at itself and so gets no separate leaf segment.
        /// </summary>
        private string GetPSNodePath(IPSNode psNode)
        {
            String stPath = String.Empty;
            if (psNode != null)
            {
                IPSNode psNodePath;
                if (psNode.IsFolder)
                    psNodePath = psNode;
                else
                {
                    psNodePath = psNode.ParentNode;
                    stPath = GetNodeName(psNode);
                }
                while (psNodePath != null)
                {
                    stPath = GetNodeName(psNodePath) + stPath;
                    psNodePath = psNodePath.ParentNode;
                }
            }
            return stPath;
        }
        /// <summary>
        /// Opens the archive file and hands it to the stream overload; the stream is closed in this
        /// method's finally as well as in the overload's.
        /// </summary>
        internal static void Unzip(string sourceFile, string targetDir)
        {
            AuthFileStream stream = null;
            try
            {
                stream = LongPathFile.Open(sourceFile, FileMode.Open);
                Unzip(stream, targetDir);
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
        }
        /// <summary>
        /// Deletes targetDir entirely before extracting, so files left from a previous extraction
        /// never mix with the new content.
        /// </summary>
        internal static void Unzip(Stream stream, string targetDir)
        {
            if (stream == null)  throw new ArgumentNullException("AuthFileStream");
            if (targetDir == null)  throw new ArgumentNullException("targetDir");
            try
            {
                AbstractFileBasedManagedLibraryRepository.DeleteDirectory(targetDir);
                Extract(stream, targetDir);
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
        }
        /// <summary>
        /// Writes each zip entry below targetDir, creating folders as needed and copying the
        /// entry's last-write time to creation, write and access times.
        /// </summary>
        private static void Extract(Stream stream, string targetDir)
        {
            // One buffer is reused for copying every entry in the archive.
            var bytes = new byte[1024768];
            var ArchiveStream = new ZipArchive(stream);
            // The trailing separator makes the prefix test below match only real children, so a
            // sibling such as "C:\docs2" doesn't pass for target "C:\docs".
            string stFullTargetDir = Path.GetFullPath(targetDir).TrimEnd('\\') + "\\";
            foreach (var zipArchiveEntry in ArchiveStream.Entries)
            {
                if (!String.IsNullOrEmpty(zipArchiveEntry.FullName))
                {
                    string newName;
                    bool nameWasChanged = ChangeCorruptedName(zipArchiveEntry.FullName, out newName);
                    string extractedFilePath = newName.Replace('/', '\\');
                    extractedFilePath = extractedFilePath.TrimStart('\\');
                    // Example: entry "/pou/a.html" becomes "pou\a.html" after the slash conversion
                    // and leading-separator trim, then "<target>\pou\a.html"; the trim keeps
                    // Path.Combine from treating the entry as rooted.
                    extractedFilePath = Path.Combine(targetDir, extractedFilePath);
                    // workaround that fixes corrupted zip files, stopping them from unzipping themselves out of the target directory.
                    if (!Path.GetFullPath(extractedFilePath).StartsWith(stFullTargetDir))
                    {
                        continue;
                    }
                    // An entry with an empty Name and a trailing slash is a directory record; an
                    // empty Name without a trailing slash falls through and is written as a file.
                    if (String.IsNullOrEmpty(zipArchiveEntry.Name))
                    {
                        if (zipArchiveEntry.FullName.EndsWith(@"\") || zipArchiveEntry.FullName.EndsWith("/"))
                        {
                            LongPathDirectory.CreateDirectory(extractedFilePath, true, false);
                            // Timestamp setting is retried because the freshly created folder may
                            // still be briefly locked by other processes.
                            ExecuteHaveMercy(() =>
                            {
                                LongPathDirectory.SetCreationTime(extractedFilePath, zipArchiveEntry.LastWriteTime.DateTime);
                                LongPathDirectory.SetLastWriteTime(extractedFilePath, zipArchiveEntry.LastWriteTime.DateTime);
                                LongPathDirectory.SetLastAccessTime(extractedFilePath, zipArchiveEntry.LastWriteTime.DateTime);
                            });
                            continue;
                        }
                    }
                    LongPathDirectory.CreateDirectory(Path.GetDirectoryName(extractedFilePath), true, false);
                    // FileMode.Create truncates an existing file of the same name.
                    using (var destinationStream = LongPathFile.Open(extractedFilePath, FileMode.Create))
                    {
                        using (var sourceStream = zipArchiveEntry.Open())
                        {
                            int bytesRead;
                            while ((bytesRead = sourceStream.Read(bytes, 0, bytes.Length)) > 0)
                            {
                                destinationStream.Write(bytes, 0, bytesRead);
                            }
                        }
                    }
                    // Runs only after the streams are disposed, so the file handle is closed
                    // before its times are set.
                    ExecuteHaveMercy(() =>
                    {
                        LongPathFile.SetCreationTime(extractedFilePath, zipArchiveEntry.LastWriteTime.DateTime);
                        LongPathFile.SetLastWriteTime(extractedFilePath, zipArchiveEntry.LastWriteTime.DateTime);
                        LongPathFile.SetLastAccessTime(extractedFilePath, zipArchiveEntry.LastWriteTime.DateTime);
                    });
                    // Entries renamed by ChangeCorruptedName are moved to
                    // targetDir\CodeMDecrypt.html after writing; for every other entry this call
                    // does nothing.
                    RestoreOldName(nameWasChanged, extractedFilePath, Path.Combine(targetDir, "CodeMDecrypt.html"));
                }
            }
        }

        /// <summary>
        /// Only an entry whose full name equals "CodeMDecrypt.html", ignoring case, is given a
        /// random file name for extraction; the returned flag tells Extract to move it back
        /// afterwards.
        /// </summary>
        private static bool ChangeCorruptedName(string realName, out string newName)
        {
            if (String.Equals(realName, "CodeMDecrypt.html", StringComparison.InvariantCultureIgnoreCase))
            {
                newName = Path.GetRandomFileName();
                return true;
            }

            newName = realName;
            return false;
        }

        /// <summary>
        /// Moves the file only when the name was changed; the destination is always directly under
        /// the target directory.
        /// </summary>
        private static void RestoreOldName(bool nameChanged, string newPath, string realPath)
        {
            if (nameChanged)
            {
                LongPathFile.Move(newPath, realPath);
            }
        }

        /// <summary>
        /// Makes up to 10 attempts with a 200 ms sleep after each failed attempt except the last,
        /// so the worst case waits about 1.8 s before the tenth failure is rethrown.
        /// </summary>
        private static void ExecuteHaveMercy(Action action)
        {
            for (int i = 0; i < 10; ++i)
            {
                try
                {
                    action();
                    break;
                }
                catch
                {
                    if (i == 9)
                        throw;
                    Thread.Sleep(200);
                }
            }
        }
        /// <summary>
        /// Exports the library project to JSON, runs the doc executable to build an .lmd container,
        /// and unzips it into &lt;root&gt;\&lt;version&gt;\Default; returns true only when the
        /// container was produced and extracted, and throws when the tool is missing, export fails
        /// or the tool exits non-zero.
        /// </summary>
        internal bool CreateDocumentation(DocCreationArguments dca)
        {
            bool bResult = false;
            // get the repository locations
            string stDefaultCultureTempPath = Path.Combine(dca.LibraryRootPath, DEFAULT_CULTURE);
            // The Default folder is created up front, before any check that might return or throw.
            LongPathDirectory.CreateDirectory(stDefaultCultureTempPath, true, false);
            // generate the set of parameters for the library documentation call
            string stLibDoc = GetLibFolder(dca.LibraryCompany, dca.LibraryTitle, dca.LibraryVersion);
            if (String.IsNullOrEmpty(stLibDoc))
                return false; // unknown library
            stLibDoc = stLibDoc.Replace('\\', '_');
            stLibDoc = stLibDoc.Replace('/', '_');
            stLibDoc = stLibDoc.Replace('.', '_');
            string stLibraryTitle = dca.LibraryTitle;
            foreach (char ic in Path.GetInvalidPathChars())
                stLibraryTitle = stLibraryTitle.Replace(ic, '_');
            // Info to the user that the docs generation starts
            this.NextTask(dca.ProgressCallback, Strings.ProgressDocExporting, -1, string.Empty);
            // get the executable of the doc scripting
            string stScQXmlDocExe = GetLibDocExecutablePath();
            // Checked before exporting, so a missing tool fails fast without doing the export
            // work.
            if (!LongPathFile.Exists(stScQXmlDocExe))
            {
                throw new DocumentationScriptingNotAvailableException(stScQXmlDocExe);
            }
            IJSONDocExport docExporter = APEnvironment.JSONDocExporterOrNull;
            if (docExporter == null)
                throw new DocumentationExportNotAvailableException();
            // create the export as json
            string tempPath = APEnvironment.Engine.TemporaryFileService.GetTempFolder(stLibDoc);
            String jsonPath = Path.Combine(tempPath, stLibraryTitle + ".json");
            Object stDocJSON = String.Empty;
            try
            {
                stDocJSON = docExporter.Export(dca.ProjectHandle, tempPath, PELTELOR.ElreVia.DocExport.Formatting.Indented);
            }
            catch
            {
                throw new DocumentationExportFailedException(String.Format(Strings.DocExportFailed));
            }
            // The exporter's result is cast to string; an empty or null export skips generation
            // and the method returns false.
            if (!String.IsNullOrEmpty((String)stDocJSON))
            {
                using (AuthFileStream fs = LongPathFile.Open(jsonPath, FileMode.Create, FileAccess.Write, FileShare.None, 1024, FileOptions.None))
                using (StreamWriter sw = new StreamWriter(fs))
                    sw.Write(stDocJSON);
                this.NextTask(dca.ProgressCallback, Strings.ProgressDocCreating, -1, string.Empty);
                // create command line arguments
                string stLmdPath = Path.Combine(tempPath, stLibraryTitle + ".lmd");
                // The tool gets the JSON input and the .lmd output path, each quoted so paths with
                // spaces survive.
                string stCmdLinePara = String.Format("make \"{0}\" \"{1}\"", jsonPath, stLmdPath);
                // create a new process
                ProcessStartInfo startParams = new ProcessStartInfo();
                startParams.Arguments = stCmdLinePara;
                startParams.FileName = stScQXmlDocExe;
                startParams.WindowStyle = ProcessWindowStyle.Hidden;
                startParams.CreateNoWindow = true;
                startParams.UseShellExecute = false;
                startParams.RedirectStandardError = true;
                // start the application
                int nExitCode;
                string stResult = String.Empty;
                // Standard error is read to the end before WaitForExit, so a full error pipe
                // cannot stall the child process while this waits.
                using (Process p = Process.Start(startParams))
                {
                    // get the output -> errors
                    stResult = p.StandardError.ReadToEnd();
                    p.WaitForExit();
                    // get the exit code
                    nExitCode = p.ExitCode;
                }
                // A non-zero exit throws before any extraction, leaving the Default folder created
                // but without a manifest.
                if (nExitCode != 0)
                    throw new DocumentationExportFailedException(String.Format(Strings.DocScriptingErrorCode, nExitCode));
                if (LongPathFile.Exists(stLmdPath))
                {
                    this.NextTask(dca.ProgressCallback, Strings.ProgressDocExtracting, -1, string.Empty);
                    // extract the documentation container to the repo location
                    DocumentationProvider.Unzip(stLmdPath, stDefaultCultureTempPath);
                    bResult = true;
                }
                // Called even when no container was produced, so the tool's diagnostics still
                // reach the message store or console.
                this.ShowLibDocResults(stResult, dca.ProjectHandle, stDefaultCultureTempPath);
            }
            return bResult;
        }
        /// <summary>
        /// Builds documentation for an arbitrary project into unique temp folders and returns the
        /// .lmd path, or null when the export is empty or no container appears; nothing is indexed
        /// and no event is raised.
        /// </summary>
        internal string CreateDocumentation(int nProjectHandle, IProgressCallback callback)
        {
            this.NextTask(callback, Strings.ProgressDocExporting, -1, string.Empty);

            IJSONDocExport docExporter = APEnvironment.JSONDocExporterOrNull;
            if (docExporter == null)
                throw new DocumentationExportNotAvailableException();
           
            // A fresh GUID names both the export folder and the unzip folder, so concurrent or
            // repeated runs don't share files.
            Guid stTempToken = Guid.NewGuid();
            String docTempPath = String.Format("{0}_{1}", "doc", stTempToken.ToString());
            String tempFolderPath = APEnvironment.Engine.TemporaryFileService.GetTempFolder(docTempPath);
            Object stDocXML = String.Empty;

            try
            {
                stDocXML = docExporter.Export(nProjectHandle, tempFolderPath, PELTELOR.ElreVia.DocExport.Formatting.Indented);
            }
            catch
            {
                throw new DocumentationExportFailedException(String.Format(Strings.DocExportFailed));
            }


            if (!String.IsNullOrEmpty((String)stDocXML))
            {
                String docJsonPath = Path.Combine(tempFolderPath, "doc.json");
                using (AuthFileStream fs = LongPathFile.Open(docJsonPath, FileMode.Create, FileAccess.Write, FileShare.None, 1024, FileOptions.None))
                using (StreamWriter sw = new StreamWriter(fs))
                    sw.Write(stDocXML);

                this.NextTask(callback, Strings.ProgressDocCreating, -1, string.Empty);

                // get the executable of the doc scripting
                string stScQXmlDocExe = GetLibDocExecutablePath();
                // In this overload the executable is checked only after the export has been
                // written.
                if (!LongPathFile.Exists(stScQXmlDocExe))
                {
                    throw new DocumentationScriptingNotAvailableException(stScQXmlDocExe);
                }

                // create command line arguments
                string stLmdPath = Path.Combine(tempFolderPath, "doc.lmd");

                string stCmdLinePara = String.Format("make \"{0}\" \"{1}\"", docJsonPath, stLmdPath);
                // Removing an old container ensures the existence check after the run reflects
                // this run's output.
                if (LongPathFile.Exists(stLmdPath))
                    LongPathFile.Delete(stLmdPath, false, false);
                // create a new process
                ProcessStartInfo startParams = new ProcessStartInfo();
                startParams.Arguments = stCmdLinePara;
                startParams.FileName = stScQXmlDocExe;
                startParams.WindowStyle = ProcessWindowStyle.Hidden;
                startParams.CreateNoWindow = true;
                startParams.UseShellExecute = false;
                startParams.RedirectStandardError = true;
                // start the application
                int nExitCode;
                string stResult = String.Empty;
                using (Process p = Process.Start(startParams))
                {
                    // get the output -> errors
                    stResult = p.StandardError.ReadToEnd();
                    p.WaitForExit();
                    // get the exit code
                    nExitCode = p.ExitCode;
                }
                if (nExitCode != 0)
                    throw new DocumentationExportFailedException(String.Format(Strings.DocScriptingErrorCode, nExitCode));
                if (LongPathFile.Exists(stLmdPath))
                {
                    // Extraction happens only so ShowResults can map diagnostics back to project
                    // nodes; with no diagnostic output the container is returned without
                    // unzipping.
                    if (!String.IsNullOrEmpty(stResult))
                    {
                        this.NextTask(callback, Strings.ProgressDocExtracting, -1, string.Empty);
                        // extract the documentation container to a temporary location
                        String stDocAssemblyUnzipPath = String.Format("{0}_unzip_{1}", "doc", stTempToken.ToString());
                        string stDocAssemblyUnzipFolder = APEnvironment.Engine.TemporaryFileService.GetTempFolder(stDocAssemblyUnzipPath);
                        DocumentationProvider.Unzip(stLmdPath, stDocAssemblyUnzipFolder);
                        this.ShowLibDocResults(stResult, nProjectHandle, stDocAssemblyUnzipFolder);
                    }
                    return stLmdPath;
                }
            }
            return null;
        }
        /// <summary>
        /// Does nothing for a null callback; otherwise forwards the update to the callback on the
        /// engine's primary thread.
        /// </summary>
        private void NextTask(IProgressCallback callback, string stTask, int nItemsTotal, string stItemsUnit)
        {
            if (callback != null)
                APEnvironment.Engine.InvokeInPrimaryThread(new ProgressCallbackNextTaskDelegate(ProgressCallbackNextTask), new object[] { callback, stTask, nItemsTotal, stItemsUnit }, true);
        }
        private void ProgressCallbackNextTask(IProgressCallback callback, string stTask, int nItemsTotal, string stItemsUnit)
        {
            callback.NextTask(stTask, nItemsTotal, stItemsUnit);
        }
        /// <summary>
        /// With the "noUI" command-line switch, results are printed on the current thread;
        /// otherwise ShowResults is marshalled to the primary thread.
        /// </summary>
        private void ShowLibDocResults(String stResult, int nProjectHandle, String stLibDocPath)
        {
            CommandLine cmdLine = new CommandLine();
            if (cmdLine.ContainsSwitch("noUI"))
            {
                this.ShowResults(stResult, nProjectHandle, stLibDocPath, true);
            }
            else
            {
                APEnvironment.Engine.InvokeInPrimaryThread(
                    new ShowLibDocResultsDelegate(this.ShowResults),
                        new object[] { stResult, nProjectHandle, stLibDocPath, false }, true);
            }
        }

        /// <summary>
        /// Clears earlier diagnostics, then either reports success (empty tool output) or parses
        /// each "...: WARNING: ..." or "...: ERROR: ..." line into a message attached to the
        /// matching project node, or prints it in no-UI mode.
        /// </summary>
        private void ShowResults(String stResult, int nProjectHandle, String stLibDocPath, bool bNoUI)
        {
            APEnvironment.MessageStorage.ClearMessages(DocumentationProvider.s_libDocMessageCategory);
            if (String.IsNullOrEmpty(stResult))
            {
                if (bNoUI)
                    Console.WriteLine(Strings.DocScriptingMessageCreatedOK);
                else
                    APEnvironment.MessageStorage.AddMessage(
                        DocumentationProvider.s_libDocMessageCategory,
                        new LibDocMessage(nProjectHandle, Guid.Empty,
                                          Strings.DocScriptingMessageCreatedOK, Severity.Information));
                return;
            }
            string warning = ": WARNING: ";
            string error = ": ERROR: ";

           // The manifest is optional here; without it mapping and versionDocScripting stay null
           // and lines are matched by file name alone.
           string stPathManifest = Path.Combine(stLibDocPath, MANIFEST_FILENAME);
           Dictionary<string, string> mapping = null;
           Version versionDocScripting = null;
           if (LongPathFile.Exists(stPathManifest))
           {
              // read the manifest
              LibDocManifest jsonDocManifest = null;
              string stManifest = LongPathFile.ReadAllText(stPathManifest, Encoding.UTF8);
              try
              {
                 jsonDocManifest = JsonConvert.DeserializeObject<LibDocManifest>(stManifest);
              }
              catch { }
              if (jsonDocManifest != null)
              {
                  mapping = jsonDocManifest.Mapping;

                  // Store DocScripting
                  string stLibVersion;
                  // This "version" comes from the manifest Header and describes the doc tool
                  // output format, not the library version that Index reads from Library.
                  if (jsonDocManifest.Header.TryGetValue("version", out stLibVersion))
                  {
                      Version.TryParse(stLibVersion, out versionDocScripting);
                  }
              }
           }
           // Builds a lookup from each node's path of names (root first, joined with the directory
           // separator) to its GUID; example: object "My Pou" in folder "Lib" gives key
           // "Lib\My-Pou".
           IPSNode[] psNodes = APEnvironment.ObjectMgr.GetProjectStructure(nProjectHandle).GetAllNodes();
           Dictionary<string, Guid> nodes = new Dictionary<string, Guid>();
           // ensures that every node referenced from some documentation comment is in nodes
           foreach (IPSNode psNode1 in psNodes)
           {
              List<string> stPSPathNodes = new List<string>();
              for (IPSNode psNode2 = psNode1; psNode2 != null; psNode2 = psNode2.ParentNode)
              {
                  string title = psNode2.GetName(false);
                  //Title might contains empty spaces which will not work
                  title = title.Replace(' ', '-');
                  stPSPathNodes.Add(title);
              }
              stPSPathNodes.Reverse();
              char objectPathSeparator = System.IO.Path.DirectorySeparatorChar;
              string path = String.Join(objectPathSeparator.ToString(), stPSPathNodes.ToArray());
              // Nodes whose paths collide overwrite one another, so the last node wins.
              nodes[path] = psNode1.ObjectGuid;
           }
            // Messages reported against "index" attach to the project information object.
            nodes["index"] = Common.GUID_PROJECTINFOOBJECT;

            string stLibDocPathFound = null;
            bool bSearchLibDocPath = true;

            // Blank lines are dropped by the split; a line without either marker is skipped.
            string[] msgs = stResult.Split(new string[] { Environment.NewLine }, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (var msg in msgs)
            {
                int index = -1;
                int len = warning.Length;
                // The error marker is searched only when no warning marker exists, so index stays
                // -1 whenever i >= 0.
                int i = msg.IndexOf(warning);
                if (i < 0)
                {
                    len = error.Length;
                    index = msg.IndexOf(error);
                }
                String text;
                String stMessage;
                Severity severity;
                // Both tests need a marker after position 0, so there must be a non-empty file
                // part before it; example "C:\d\pou\Timer.x:12: ERROR: bad" gives text
                // "C:\d\pou\Timer.x:12" and message "bad".
                if (index > 0)
                {
                    severity = Severity.Error;
                    text = msg.Substring(0, index);
                    stMessage = msg.Substring(index + len);
                }
                else if (i > 0)
                {
                    severity = Severity.Warning;
                    text = msg.Substring(0, i);
                    stMessage = msg.Substring(i + len);
                }
                else
                    continue;
                // search lib doc path
                if(bSearchLibDocPath)
                {
                    bSearchLibDocPath = false;
                    string stDir = null;
                    try 
                    { 
                        // The text may carry a ":line" suffix or invalid characters, so failures
                        // here are ignored and leave stDir null.
                        stDir = System.IO.Path.GetDirectoryName(text); 
                    }
                    catch { }
                    if(!string.IsNullOrEmpty(stDir))
                    if (LongPathDirectory.Exists(stDir))
                    {
                        // Walks up parent directories until a folder containing frame.json is
                        // found; at the drive root GetDirectoryName returns null and the walk
                        // stops with no root found.
                        while (stDir != null)
                        {
                            if (LongPathFile.Exists(Path.Combine(stDir, FRAME_FILENAME)))
                            {
                                stLibDocPathFound = stDir;
                                break;
                            }
                            stDir = Path.GetDirectoryName(stDir);
                        }
                    }
                }
                // Lines whose file lies outside the found root are dropped silently.
                if (!String.IsNullOrEmpty(stLibDocPathFound) && text.StartsWith(stLibDocPathFound))
                {
                    String objectpath = text.Substring(stLibDocPathFound.Length + 1);
                    string[] open = objectpath.Split(new char[] { ':' }, System.StringSplitOptions.RemoveEmptyEntries);
                    int line = -1;
                    if (open.Length > 1) int.TryParse(open[1], out line);
                    objectpath = open[0];
                    string pOUstring = String.Empty;
                    String nodename = System.IO.Path.GetFileNameWithoutExtension(objectpath);

                    // The relative path must contain a separator after its first character before
                    // the folder mapping is consulted; a bare file name keeps pOUstring empty and
                    // is looked up by file name only.
                    if (objectpath.IndexOf(System.IO.Path.DirectorySeparatorChar) >= 1 ||
                        objectpath.IndexOf('/') >= 1)
                    {
                        if (mapping != null)
                        {
                            string stObjFolder = System.IO.Path.GetDirectoryName(objectpath);
                            if (versionDocScripting != null && versionDocScripting >= new Version("0.0.0.6"))
                            {
                                string stFullObjectPath = System.IO.Path.Combine(stObjFolder, nodename);

                                nodename = (from entry in mapping where entry.Value == stFullObjectPath select entry.Key).FirstOrDefault();
                                // A path absent from the mapping sets pOUstring to null, which
                                // suppresses the message entirely.
                                if (nodename == null)
                                    pOUstring = null;
                                else
                                {
                                    pOUstring = "";
                                    nodename = nodename.Replace("pou-", "");
                                }
                            }
                            else if (mapping.TryGetValue(stObjFolder, out pOUstring))
                                pOUstring = pOUstring.Replace("pou-", "");
                        }
                    }
                    if (pOUstring != null)
                    {
                        string path = System.IO.Path.Combine(pOUstring, nodename);
                        Guid ob;
                        // An unmatched path leaves ob as Guid.Empty, so the message is still shown
                        // but not tied to a node.
                        nodes.TryGetValue(path, out ob);      // ob == Guid.Empty if error

                        if (bNoUI)
                            Console.WriteLine(severity.ToString() + ": " + stMessage + " " + path);
                        else
                            APEnvironment.MessageStorage.AddMessage(
                                    DocumentationProvider.s_libDocMessageCategory,
                                    new LibDocMessage(nProjectHandle, ob,
                                                        stMessage, severity));
                    }
                }
            }
        }
        public static string GetLibFolder(String stCompany, String stTitle, Version version)
        {
            Debug.Assert(stTitle != null);
            if (stCompany == null || stCompany.Trim().Length == 0)
                stCompany = "(General)";
            stCompany = stCompany.Trim();
            stTitle = stTitle.Trim();
            foreach (char ic in Path.GetInvalidFileNameChars().Concat(Path.GetInvalidPathChars()))
            {
                stTitle = stTitle.Replace(ic, '_');
                stCompany = stCompany.Replace(ic, '_');
            }
            if (version != null)
                return Path.Combine(stCompany, stTitle, version.ToString());
            else
                return Path.Combine(stCompany, stTitle);
        }
        /// <summary>
        /// Combines RepositoryLocation with GetLibFolder, including the version when one is given.
        /// </summary>
        public static string GetLibraryDocumentationRoot(string stLibTitle, string stLibCompany, Version libVersion)
        {
            // create the location for the library in the cache
            string stLibFolder = GetLibFolder(stLibCompany, stLibTitle, libVersion);
            return Path.Combine(DocumentationProvider.RepositoryLocation, stLibFolder);
        }
        public System.Version GetNewestVersion(string stLibraryRootPath)
        {
            Debug.Assert(stLibraryRootPath != null);
            // get the newest Version
            Version lastVersion = null;
            if (LongPathDirectory.Exists(stLibraryRootPath))
            {
                var dirs = LongPathDirectory.GetDirectories(stLibraryRootPath, "*", SearchOption.TopDirectoryOnly);
                foreach (string stDir in dirs)
                {
                    string stTemp = Path.GetFileName(stDir);
                    Version version = null;
                    if (Version.TryParse(stTemp, out version))
                    {
                        if (lastVersion == null || version > lastVersion)
                            lastVersion = version;
                    }
                }
            }
            return lastVersion;
        }
        /// <summary>
        /// Returns the given version only when its folder exists under the root, otherwise null;
        /// the folder may still lack any culture manifest.
        /// </summary>
        public System.Version GetSpecificVersion(string stLibraryRootPath, System.Version version)
        {
            Debug.Assert(stLibraryRootPath != null);
            Debug.Assert(version != null);
            // get the specified Version
            string stPath = version.ToString();
            if (LongPathDirectory.Exists(Path.Combine(stLibraryRootPath, stPath)))
                return version;
            return null;
        }
        /// <summary>
        /// Resolved once and then cached: first from the "Library Documentation" entry of
        /// Settings\RepositoryLocations.ini (profile section, else "Default"), made absolute
        /// against the Settings folder, otherwise &lt;CommonAppDataPath&gt;\AP\LibDoc.
        /// </summary>
        public static string RepositoryLocation
        {
            get
            {
                if (s_stRepositoryLocation != null)      // Can be set before for simulation in command line
                    return s_stRepositoryLocation;
                // Is there some other repository Section?
                try
                {
                    string stFolder = Path.Combine(ComponentManager.Singleton.RootFolder, "Settings");
                    string fileName = Path.Combine(stFolder, "RepositoryLocations.ini");
                    if (LongPathFile.Exists(fileName))
                    {
                        IniFile fileConfig = new IniFile();
                        fileConfig.Load(fileName);
                        IniSection library = fileConfig.ReadSection(APEnvironment.ProfileName);
                        if (library == null)
                            library = fileConfig.ReadSection("Default");
                        if (library != null)
                        {
                            IniSectionEntry entry = library.GetSectionEntry("Library Documentation");
                            if (entry != null)
                                s_stRepositoryLocation = Common.EnsureAbsolutePath(stFolder, entry.GetValue());
                        }
                    }
                }
                catch
                { }
                if (s_stRepositoryLocation == null)
                    s_stRepositoryLocation = Path.Combine(APEnvironment.SandboxService.CommonAppDataPath, "AP", "LibDoc");
                return s_stRepositoryLocation;
            }
        }
        /// <summary>
        /// Uses the newest version folder found on disk.
        /// </summary>
        public Uri TryGetLibraryDocumentation(string stDisplayName, Guid objectGuid, out bool bManifestFound, out Version version)
        {
            return TryGetLibraryDocumentation(stDisplayName, objectGuid, false, out bManifestFound, out version);
        }
        /// <summary>
        /// Uses the library's own installed version folder instead of the newest one and discards
        /// the recorded version.
        /// </summary>
        public Uri TryGetLibraryDocumentationSpecificVersion(string stDisplayName, Guid objectGuid, out bool bManifestFound)
        {
            Version version;
            return TryGetLibraryDocumentation(stDisplayName, objectGuid, true, out bManifestFound, out version);
        }
        /// <summary>
        /// Throws DocumentationScriptingNotInstalledException when no provider is registered; the
        /// returned path itself may not exist, which callers check.
        /// </summary>
        public string GetLibDocExecutablePath()
        {
            ILibDocProvider libDocProv = APEnvironment.LibDocProviderOrNull;
            if (libDocProv == null)
                throw new DocumentationScriptingNotInstalledException();
            return libDocProv.ExecutablePath;
        }
        /// <summary>
        /// Reads the extension table from the manifest under GetBasePath; returns null when no
        /// documentation folder exists or the manifest has no extensions, and turns a JSON parse
        /// failure into an exception instead of ignoring it as Index does.
        /// </summary>
        public IDictionary<string, ILibDocExtension> GetExtensions(String stDisplayName)
        {
            string stBasePath = GetBasePath(stDisplayName);
            if (stBasePath != null)
            {
                // get the manifest file
                string stManifestFilePath = Path.Combine(stBasePath, MANIFEST_FILENAME);
                LibDocManifest jsonDocManifest = null;
                // GetBasePath only checks that the folder exists, so a folder without
                // manifest.json makes this read throw.
                string stManifest = LongPathFile.ReadAllText(stManifestFilePath, Encoding.UTF8);
                try
                {
                    jsonDocManifest = JsonConvert.DeserializeObject<LibDocManifest>(stManifest);
                }
                catch
                {
                    throw new Exception("Error during reading documentation manifest");
                }
                if (jsonDocManifest != null && jsonDocManifest.Extensions != null)
                {
                    return jsonDocManifest.Extensions.ToDictionary(kvp => kvp.Key, kvp => (ILibDocExtension)kvp.Value);
                }
            }
            return null;
        }
        /// <summary>
        /// Returns &lt;root&gt;\&lt;version&gt;\&lt;current culture&gt; when that folder exists,
        /// else the Default folder, else null; the library's installed version is used, not the
        /// newest folder on disk.
        /// </summary>
        public string GetBasePath(String stDisplayName)
        {
            if (stDisplayName == null)
                throw new ArgumentNullException("stDisplayName");
            string stLibraryRootPath;
            // get the library root path
            int nProjectHandle;
            string stLibTempPath;
            string stLibCompany;
            Version verLibVersion;
            stLibraryRootPath = LibraryRootPath(stDisplayName, out nProjectHandle, out stLibTempPath, out stLibCompany, out verLibVersion);
            if (!String.IsNullOrEmpty(stLibraryRootPath))
            {
                stLibraryRootPath = System.IO.Path.Combine(stLibraryRootPath, verLibVersion.ToString());
                //check Culture
                string stCulturePath = Common.CulturePath;
                string stLibraryPath = System.IO.Path.Combine(stLibraryRootPath, stCulturePath);
                //exists lib with culture?
                if (LongPathDirectory.Exists(stLibraryPath))
                    return stLibraryPath;
                stLibraryPath = System.IO.Path.Combine(stLibraryRootPath, DEFAULT_CULTURE);
                if (LongPathDirectory.Exists(stLibraryPath))
                    return stLibraryPath;
            }
            return null;
        }
    }
}
