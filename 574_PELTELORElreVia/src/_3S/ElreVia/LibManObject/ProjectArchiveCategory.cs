/*
 * Archive categories that add the project's libraries and library profile entries to a project
 * archive and restore them from it. Library items are keyed as "DisplayName   FileName", using a
 * three-space separator. Saving copies the library file. Extracting writes the file to a temp file
 * while computing its CRC32, and installs it only if the checksum differs from the installed
 * library's file. The first install opens a compound operation on the target repository, which
 * FinishArchiveItems ends, so extractions must come before that call. Profile items are
 * placeholder names; saving exports their profile entry, and extracting imports it and asks before
 * overwriting an existing entry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using _3S.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
    [TypeGuid("{E179EBB1-79B1-40b1-8583-9F7105500317}")]
    public class ProjectArchiveCategory:
        IProjectArchiveCategory4
    {
        /** \name IProjectArchiveCategory interface
        *@{*/

        public string Name => Strings.ProjectArchiveCategoryName;

        public string Description => Strings.ProjectArchiveCategoryDescription;

        public bool SelectByDefault => true;

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Implementing interface")]
        public IEnumerable<string> GetArchiveItemIds(int nProjectHandle)
        {
            // Only the primary project yields library items; any other handle gets an empty list.
            IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
            if (primaryProject == null || primaryProject.Handle != nProjectHandle)
                return Array.Empty<string>();

            // A set, so two loaded library projects with the same display name and file name give
            // a single item.
            HashSet<string> result = new HashSet<string>();
            foreach (IProject project in APEnvironment.Engine.Projects.Projects)
            {
                if (project.HasAttribute(ProjectAttributes.Library) || project.HasAttribute(ProjectAttributes.CompiledLibrary))
                {
                    IManagedLibrary lib = APEnvironment.ManagedLibraryMgr.FindLibrary(project.Id, out IManagedLibraryRepository _);
                    if (lib != null)
                    {
                        string itemId = lib.DisplayName + "   " + Path.GetFileName(project.Path);
                        result.Add(itemId);
                    }
                }
            }
            return result;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Implementing interface")]
        public string GetArchiveItemDisplayName(string stArchiveItemId)
        {
            return GetLibNameFromItemId(stArchiveItemId);
        }

        public void FinishArchiveItems(string stProjectFilePath, string[] stArchiveItemIds)
        {
            // The null repository path makes FindLibraryRepository fall back to repository 0.
            FinishArchiveItems(stProjectFilePath, null, null, stArchiveItemIds);
        }

        public void FinishArchiveItems(string stProjectFilePath, string stDeviceRepositoryPath, string stLibraryRepositoryPath, string[] stArchiveItemIds)
        {
            IManagedLibraryRepository lr = FindLibraryRepository(stLibraryRepositoryPath);
            // A compound operation is open only if ExtractArchiveItem installed at least one
            // library into this repository.
            if (((IManagedLibraryManager8)APEnvironment.ManagedLibraryMgr).IsInCompoundOperation(lr))
                ((IManagedLibraryManager8)APEnvironment.ManagedLibraryMgr).EndCompoundOperation(lr);
        }

        private static string GetLibNameFromItemId(string stArchiveItemId)
        {
            int index = stArchiveItemId.IndexOf("   ");
            if (index >= 0)
                return stArchiveItemId.Substring(0, index);

            return stArchiveItemId;
        }

        private static string GetLibFilenameFromItemId(string stArchiveItemId)
        {
            int index = stArchiveItemId.IndexOf("   ");
            // Adding 3 skips the three-space separator, leaving only the file name.
            if (index >= 0)
                return stArchiveItemId.Substring(index + 3);

            // An id without the separator gives an empty file name, and ExtractArchiveItem then
            // rejects it with an ArgumentException.
            return string.Empty;
        }

        public void SaveArchiveItem(int nProjectHandle, string stArchiveItemId, Stream stream)
        {
            // find the library
            IManagedLibrary lib = APEnvironment.ManagedLibraryMgr.FindLibrary(GetLibNameFromItemId(stArchiveItemId), out _);
            // The library is located by the name part of the id; the project handle is not used.
            // The file is copied unchanged into the archive stream.
            using (AuthFileStream libStream = LongPathFile.Open(APEnvironment.ManagedLibraryMgr.GetFilePath(lib), FileMode.Open, FileAccess.Read, FileShare.None))
            {
                libStream.CopyTo(stream);
            }
        }

        /// <summary>
        /// A 64 KiB (65536-byte) buffer that both GetFileChecksum and ExtractArchiveItem reuse for
        /// every read.
        /// </summary>
        private static readonly byte[] s_buffer = new byte[64 * 1024];

        /// <summary>
        /// Computes the CRC32 of the whole file in buffer-sized chunks. ExtractArchiveItem compares
        /// this value with the archive copy to decide whether an install is needed.
        /// </summary>
        private static long GetFileChecksum(string stPath)
        {
            CRC32 crc32gen = new CRC32();
            using (Stream stream = LongPathFile.Open(stPath, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                int iByteCount;
                while ((iByteCount = stream.Read(s_buffer, 0, s_buffer.Length)) > 0)
                {
                    crc32gen.Update(s_buffer, iByteCount);
                }
            }
            return crc32gen.Finish();
        }

        public bool ExtractArchiveItem(string stProjectFilePath, string stArchiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
        {
            // Passes null repository paths, so the library is installed into the fallback
            // repository 0.
            return ExtractArchiveItem(stProjectFilePath, null, null, stArchiveItemId, stream, notifyHandler);
        }

        public bool ExtractArchiveItem(string stProjectFilePath, string stDeviceRepositoryPath, string stLibraryRepositoryPath, string stArchiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
        {
            string libName = GetLibNameFromItemId(stArchiveItemId);
            string libFilename = GetLibFilenameFromItemId(stArchiveItemId);

            string tempFile = null;
            try
            {
                // Keeping only the file name part means the temp file is always created directly
                // in the temp folder. An empty name, ".", or ".." is rejected before any file is
                // written.
                string tempFileName = Path.GetFileName(libFilename);
                if (string.IsNullOrEmpty(tempFileName) || tempFileName == "." || tempFileName == "..")
                    throw new ArgumentException("Invalid library file name: " + libFilename, nameof(stArchiveItemId));
                // The temp file takes the library's own file name, presumably so the install sees
                // that name. FileMode.Create overwrites any leftover temp file with the same name.
                tempFile = Path.Combine(Path.GetTempPath(), tempFileName);
                CRC32 crc32gen = new CRC32();
                using (Stream outStream = LongPathFile.Open(tempFile, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                {
                    int iByteCount;
                    // The file is copied and checksummed in a single pass over the archive stream.
                    while ((iByteCount = stream.Read(s_buffer, 0, s_buffer.Length)) > 0)
                    {
                        outStream.Write(s_buffer, 0, iByteCount);
                        crc32gen.Update(s_buffer, iByteCount);
                    }
                }

                IManagedLibraryRepository lr = FindLibraryRepository(stLibraryRepositoryPath);
                // check if the current library with the same name does not have the same crc32 -
                // library checksum is crc32 of its file
                IManagedLibrary currLib = APEnvironment.ManagedLibraryMgr.GetLibrary(lr, libName);
                string currLibFilePath = currLib != null ? APEnvironment.ManagedLibraryMgr.GetFilePath(currLib) : null;
                // When no library of that name is installed, or its file is missing, -1 is used as
                // the current checksum.
                long currLibChecksum = currLibFilePath != null && LongPathFile.Exists(currLibFilePath) ? GetFileChecksum(currLibFilePath) : -1;
                // If the checksums match, the installed file is identical, so nothing is installed
                // and the method returns true below.
                if ((long)crc32gen.Finish() != currLibChecksum)
                {
                    // The compound operation is opened only once and stays open across items until
                    // FinishArchiveItems ends it.
                    if (!((IManagedLibraryManager8)APEnvironment.ManagedLibraryMgr).IsInCompoundOperation(lr))
                        ((IManagedLibraryManager8)APEnvironment.ManagedLibraryMgr).BeginCompoundOperation(lr);

                    PromptOverwriteHandler overwriteHandler = new PromptOverwriteHandler(notifyHandler, libName);
                    QueryOverwriteDelegate qoDelegate = new QueryOverwriteDelegate(overwriteHandler.QueryOverwriteCallback);
                    APEnvironment.ManagedLibraryMgr.InstallLibrary(lr, tempFile, qoDelegate);
                    // InstallLibrary may call the overwrite callback. Continue becomes false only
                    // when the user answered Cancel, and that is what this method then returns.
                    return overwriteHandler.Continue;
                }
            }
            finally
            {
                // Runs on success and on exception. tempFile is still null if the name check threw
                // before the file was created.
                if (tempFile != null)
                    SafeDelete(tempFile);
            }
            return true;
        }

        /// <summary>
        /// Tries the delete up to 10 times, waiting 250 ms after each try that leaves the file in
        /// place, so it waits at most 2.5 s. After that it gives up without reporting the failure.
        /// </summary>
        private static void SafeDelete(string path)
        {
            const int MaxTries = 10;
            for (int i = 0; i < MaxTries; i++)
            {
                if (LongPathFile.Exists(path))
                    LongPathFile.Delete(path, false, false);

                if (!LongPathFile.Exists(path))
                    break;

                Thread.Sleep(250);
            }
        }

        /// <summary>
        /// Finds the library repository for the given path (root path or name)
        /// </summary>
        /// <param name="stRootPathOrName"></param>
        /// <returns></returns>
        private static IManagedLibraryRepository FindLibraryRepository(string stRootPathOrName)
        {
            foreach (IManagedLibraryRepository lr in APEnvironment.ManagedLibraryMgr.GetAllRepositories())
            {
                // Matches either the repository name or its root folder, ignoring case. A null
                // argument matches nothing and goes straight to the fallback.
                if (stRootPathOrName != null && string.Compare(lr.Name, stRootPathOrName, StringComparison.OrdinalIgnoreCase) == 0)
                    return lr;
                if (stRootPathOrName != null && string.Compare(lr.RootFolder, stRootPathOrName, StringComparison.OrdinalIgnoreCase) == 0)
                    return lr;
            }

            // fallback: Install all libraries of the archive into the primary repository.
            return APEnvironment.ManagedLibraryMgr.GetRepository(0);
        }

        public bool IsArchiveItemSelectedByDefault(string archiveItemId, bool saveArchive)
        {
            // Every library item starts out selected, and every selection change is accepted.
            return true;
        }

        public bool HandleArchiveItemSelectionChanging(string archiveItemId, bool selecting, bool saveArchive)
        {
            return true;
        }

        public void HandleArchiveItemSelectionChanged(string archiveItemId, bool selected, bool saveArchive)
        {
            // No additional handling needed
        }

        public string GetRequiredUserAttention(string archiveItemId, bool selected, bool saveArchive)
        {
            string libName = GetLibNameFromItemId(archiveItemId);
            string libFilename = GetLibFilenameFromItemId(archiveItemId);
            ProjectArchiveItemRequiredUserAttentionCallback attentionCb = null;
            // An OEM callback stored under "LibManObject" can decide the message first. When it
            // reports a determined answer, its string is returned as it is, even if null.
            if (APEnvironment.Engine.OEMCustomization.HasValue("LibManObject", "ProjectArchiveCategory_GetRequiredUserAttention"))
                attentionCb = APEnvironment.Engine.OEMCustomization.GetValue("LibManObject", "ProjectArchiveCategory_GetRequiredUserAttention") as ProjectArchiveItemRequiredUserAttentionCallback;

            if (attentionCb != null)
            {
                string callbackCustomString = attentionCb.Invoke(libName, libFilename, selected, saveArchive, out bool callbackAnswerWasDetermined);
                if (callbackAnswerWasDetermined)
                    return callbackCustomString;
            }

            // The user should be warned when saving source libraries in the project archive.
            // That would be not consistent if he can save source libraries or compiled libraries without warnings
            if (saveArchive && selected)
            {
                // The item counts as a compiled library when its lowercased file extension
                // contains the compiled-library extension. Any other file gets the source-library
                // warning, formatted with the library name.
                bool compiledLibrary = libFilename != null && Path.GetExtension(libFilename).ToLowerInvariant().Contains(CompiledLibraryFormat.CompiledLibrary.FileExtension);
                if (!compiledLibrary)
                    return string.Format(Strings.SourceLibraryInProjectArchiveAttention, libName);
                else
                    return null;
            }
            else
                return null;
        }
    }
    /// <summary>
    /// provide the project archive information for the selected library profiles
    /// </summary>
    [TypeGuid("{AC6D1E35-07F7-433f-83E9-CC687D41A74D}")]
    public class ProfileProjectArchiveCategory : IProjectArchiveCategory
    {
        /** \name IProjectArchiveCategory interface
        *@{*/

        public string Name => Strings.ProfileProjectArchiveCategoryName;

        public string Description => Strings.ProfileProjectArchiveCategoryDescription;

        /// <summary>
        /// Unlike library items, profile items are not preselected.
        /// </summary>
        public bool SelectByDefault => false;

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Implementing interface")]
        public IEnumerable<string> GetArchiveItemIds(int nProjectHandle)
        {
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 18, 0))
                return Array.Empty<string>();

            // Lowercased ids of every loaded library project, so the membership test in
            // CollectPlaceholders ignores case.
            LHashSet<string> loadedLibraries = new LHashSet<string>();
            foreach (IProject project in APEnvironment.Engine.Projects.Projects)
            {
                if (project.HasAttribute(ProjectAttributes.Library) || project.HasAttribute(ProjectAttributes.CompiledLibrary))
                    loadedLibraries.Add(project.Id.ToLowerInvariant());
            }

            ISet<string> usedPlaceholders = new LHashSet<string>();
            // Each device object adds the placeholders of its own target settings. The final call
            // with null adds the placeholders resolved without any target settings.
            foreach (Guid objGuid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
            {
                if (typeof(IDeviceObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objGuid).ObjectType))
                    CollectPlaceholders((IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objGuid).Object, loadedLibraries, usedPlaceholders);
            }
            CollectPlaceholders(null, loadedLibraries, usedPlaceholders);

            return usedPlaceholders;
        }

        /// <summary>
        /// Resolves each placeholder name through the library profile and normalizes the resolution
        /// to "name, version (company)" when it parses. The placeholder is kept only if that text,
        /// lowercased, matches a loaded library id. usedPlaceholders is a set, so a placeholder
        /// found through several devices is added once.
        /// </summary>
        private void CollectPlaceholders(IDeviceObject deviceObject, ISet<string> loadedLibraries, ISet<string> usedPlaceholders)
        {
            PlaceholderResolution placeholderResolution = new PlaceholderResolution();
            _3S.ElreVia.Core.TargetSettings.ITargetSettings targetSettings = deviceObject != null ? APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObject.DeviceIdentification) : null;
            var placeholderNames = placeholderResolution.GetPlaceholderNames(targetSettings);
            foreach (string placeholderName in placeholderNames)
            {
                ILibraryProfileEntry entry = APEnvironment.ManagedLibraryMgr.LibraryProfileMgr.Resolve(placeholderName);
                if (entry != null)
                {
                    string stBody = entry.Resolution;
                    if (InternalDisplayNameParser.ParseDisplayName(entry.Resolution, out string libName, out ILibraryVersion version, out string libCompany))
                        stBody = $"{libName}, {version} ({libCompany})";
                    if (loadedLibraries.Contains(stBody.ToLowerInvariant()))
                        usedPlaceholders.Add(placeholderName);
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Implementing interface")]
        public string GetArchiveItemDisplayName(string stArchiveItemId)
        {
            // The item id is the placeholder name itself.
            return stArchiveItemId;
        }

        public void SaveArchiveItem(int nProjectHandle, string stArchiveItemId, Stream stream)
        {
            ILibraryProfileManager profileMgr = APEnvironment.ManagedLibraryMgr.LibraryProfileMgr;
            ILibraryProfileEntry profileEntry = profileMgr.Resolve(stArchiveItemId);
            // Exports just the profile entry of this placeholder; the project handle is not used.
            profileMgr.Export(stream, new[] { profileEntry });
        }

        public bool ExtractArchiveItem(string stProjectFilePath, string stArchiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
        {
            bool bResult = true;
            // The callback runs when an imported entry conflicts with an existing one. Overwrite
            // and DontOverwrite keep the result true, while Cancel or any other answer makes it
            // false. With no conflict, the result stays true.
            APEnvironment.ManagedLibraryMgr.LibraryProfileMgr.Import(stream, (existingEntry, importEntry) =>
            {
                var nr = notifyHandler.PromptOverwrite(stArchiveItemId);
                switch (nr)
                {
                case PromptOverwriteResult.Overwrite:
                    bResult = true;
                    return true;
                case PromptOverwriteResult.DontOverwrite:
                    bResult = true;
                    return false;
                case PromptOverwriteResult.Cancel:
                default:
                    bResult = false;
                    return false;
                }
            });
            return bResult;
        }

        public void FinishArchiveItems(string stProjectFilePath, string[] stArchiveItemIds)
        {
            // not used for profiles
        }
    }

    /// <summary>
    /// Turns the user's overwrite answer into the bool that QueryOverwriteDelegate expects, and
    /// records whether the user cancelled. A null notify handler counts as DontOverwrite. Once
    /// Cancel is answered, Continue stays false for the rest of this handler's life.
    /// </summary>
    class PromptOverwriteHandler
    {
        private readonly IExtractProjectArchiveNotifyHandler _notifyHandler;
        private readonly string _libName;

        public bool Continue { get; private set; }

        public PromptOverwriteHandler(IExtractProjectArchiveNotifyHandler notifyHandler, string libName)
        {
            Continue = true;
            _notifyHandler = notifyHandler;
            _libName = libName;
        }

        public bool QueryOverwriteCallback()
        {
            PromptOverwriteResult result = PromptOverwriteResult.DontOverwrite;
            if (_notifyHandler != null)
                result = _notifyHandler.PromptOverwrite(_libName);
            switch (result)
            {
            case PromptOverwriteResult.Overwrite:
                return true;
            case PromptOverwriteResult.Cancel:
                Continue = false;
                return false;
            case PromptOverwriteResult.DontOverwrite:
            default:
                return false;
            }
        }
    }
}
