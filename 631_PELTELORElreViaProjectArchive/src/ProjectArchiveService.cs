/*
 * Writes and reads project archives as zip files and drives the dialogs that choose what goes into
 * or comes out of them. On save, CreateArchiveFile writes the serialized project, then one entry
 * per archive item named "{category guid}\escaped id", then the extra files under "Additional
 * Files\", then a UTF-32 "COMMENT" entry. Each step reports to a lengthy-operation callback and
 * checks it for abort. The compact variant saves the project to memory, loads that copy under a
 * temporary directory, strips the listed objects and most auxiliary data, and archives the copy.
 * On load, LoadArchiveFile sorts entries by name pattern without extracting anything.
 * ExtractArchiveFile then routes each entry through ExtractEntry, asks before overwriting, and
 * finally hands every category the ids it extracted.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectArchive.Properties;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProjectArchive
{
    [TypeGuid("{F23B52AD-F5EC-4785-BC13-F1FB7F998DB5}")]
    public class ProjectArchiveService : IProjectArchiveService5
    {
        /// <summary>
        /// Size threshold of 1,048,576 bytes for CopyEntryToTempStream: an entry whose uncompressed
        /// length is at or above it is buffered in a temporary file, and a smaller one is buffered
        /// in memory.
        /// </summary>
        private const int MAX_SIZE = 1024 * 1024;

        /// <summary>
        /// Read once from this assembly's plug-in guid attribute; IsUnicodeAllowed uses it to find
        /// the version constraint that the project profile places on this plug-in.
        /// </summary>
        private static readonly Guid PluginGuid;
        /// <summary>
        /// When the profile pins this plug-in to an exact version below this value,
        /// IsUnicodeAllowed returns false and entry names are reduced to ASCII.
        /// </summary>
        private static readonly Version UnicodeMinVersion;
        private static readonly char[] s_escapeChars;

        static ProjectArchiveService()
        {
            PluginGuid = PlugInGuidAttribute.FromAssembly(typeof(ProjectArchiveService).Assembly).Guid;
            UnicodeMinVersion = new Version(3, 5, 5, 0);

            // One slot larger than the invalid file name character set, so '%' can sit in front of
            // those characters.
            s_escapeChars = new char[Path.GetInvalidFileNameChars().Length + 1];
            // '%' must come first because EscapeZipEntryName replaces in array order. A literal
            // '%' then becomes "%25" before other characters add their own '%' sequences. With '%'
            // placed later, "a?b" would turn into "a%3Fb" and then into "a%253Fb".
            s_escapeChars[0] = '%';
            Path.GetInvalidFileNameChars().CopyTo(s_escapeChars, 1);
        }

        #region IProjectArchiveService Members

        /// <summary>
        /// Shows the save dialog modally and copies every selection to the out parameters whatever
        /// the result. Callers must check the returned DialogResult before using those values.
        /// </summary>
        public DialogResult SelectArchiveContentsToSave(IWin32Window owner, int nProjectHandle, Guid persistenceGuid, out bool bIncludeProjectFile, out IEnumerable<IProjectArchiveItem> items, out IEnumerable<string> additionalFiles, out string stComment, out string stArchiveFileName, out bool bSendMail)
        {
            SaveProjectArchiveDialog dlg = new SaveProjectArchiveDialog();
            dlg.Initialize(nProjectHandle, persistenceGuid);
            // Fixed key under which DialogHelper keeps this dialog's state. The state is restored
            // before the dialog is shown and stored after it closes, so the settings survive
            // between calls.
            Guid guidInitialStateId = new Guid(0x92B7557F, 0xC774, 0x4215, 0x8D, 0x55, 0xED, 0xF4, 0xDC, 0x2E, 0x69, 0x67);
            DialogHelper.RestoreState(dlg, guidInitialStateId);
            DialogResult result = dlg.ShowDialog(owner);
            DialogHelper.StoreState(dlg, guidInitialStateId);
            bIncludeProjectFile = dlg.IncludeProjectFile;
            items = dlg.Items;
            additionalFiles = dlg.AdditionalFiles;
            stComment = dlg.Comment;
            stArchiveFileName = dlg.ArchiveFileName;
            bSendMail = dlg.SendMail;
            return result;
        }

        /// <summary>
        /// Writes an archive with a reduced project copy that keeps guidPlcToArchive and drops the
        /// objects listed in objectsToRemove. The item entries and the comment are written as in
        /// CreateArchiveFile, but no additional files are written.
        /// </summary>
        public bool CreateCompactPlcArchiveFile(int nProjectHandle, Guid guidPlcToArchive, List<Guid> objectsToRemove, bool bIncludeProjectFile, IEnumerable<IProjectArchiveItem> items, string stComment, Stream archiveStream)
        {
            IMetaObjectStub mos = null;
            ICollection<IProjectArchiveItem> itemCollection = null;
            // An existing collection is used as is. Any other sequence is copied into a list, so
            // that the count used for progress and the loop that writes entries see the same
            // items.
            if (items is ICollection<IProjectArchiveItem>)
            {
                itemCollection = (ICollection<IProjectArchiveItem>)items;
            }
            else if (items != null)
            {
                itemCollection = new LList<IProjectArchiveItem>(items);
            }
            // Progress total is one unit each for the project file, every item and a non-empty
            // comment. For example, a project with three items and a comment gives 1 + 3 + 1 = 5.
            int nCount = 0;
            nCount += bIncludeProjectFile ? 1 : 0;
            nCount += itemCollection.Count;
            nCount += String.IsNullOrEmpty(stComment) ? 0 : 1;
            // The callback is finished in the finally block, so the lengthy operation ends on
            // every exit, including the early returns for abort.
            IProgressCallback callback = APEnvironment.Engine.StartLengthyOperation();
            callback.Abortable = true;

            try
            {
                callback.NextTask(Resources.CreateArchiveFileTask, nCount, Resources.CreateArchiveFileUnit);

                // The archive is opened with leaveOpen set to true. Disposing it writes the zip
                // directory into archiveStream but leaves the stream open for the caller.
                using (ZipArchive zipArchive = new ZipArchive(archiveStream, System.IO.Compression.ZipArchiveMode.Create, true))
                {
                    if (bIncludeProjectFile)
                    {
                        if (callback.Aborting)
                        {
                            return false;
                        }

                        try
                        {
                            // The project copy is written only when the handle belongs to the
                            // primary project. For any other handle no project entry is written,
                            // but items and comment still follow. Any exception while preparing
                            // the copy makes the whole call return false.
                            if ((APEnvironment.Engine.Projects.PrimaryProject != null) && (APEnvironment.Engine.Projects.PrimaryProject.Handle == nProjectHandle))
                            { // Project is loaded. 
                                IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle);
                                mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidPlcToArchive);
                                PrepareCompactArchive(project, mos, callback, nProjectHandle, guidPlcToArchive, objectsToRemove, zipArchive);
                            }
                        }
                        catch
                        {
                            return false;
                        }
                    }
                    // The result is false if the user aborted while items or the comment were
                    // being written. Entries written before that remain in the archive.
                    return CreateCompactArchiveEntries(itemCollection, callback, zipArchive, nProjectHandle, stComment);
                }
            }
            finally
            {
                callback.Finish();
            }
        }

        /// <summary>
        /// Takes the same steps as CreateArchiveFileEntries, minus additional files. The unicode
        /// decision is made once per call and reused for every entry name.
        /// </summary>
        private bool CreateCompactArchiveEntries(ICollection<IProjectArchiveItem> itemList, IProgressCallback callback, ZipArchive zipArchive, int nProjectHandle, string stComment)
        {
            bool bAllowUnicode = IsUnicodeAllowed(nProjectHandle);

            foreach (IProjectArchiveItem item in itemList)
            {
                if (callback.Aborting)
                {
                    return false;
                }
                callback.TaskProgress(item.Id);
                // The "B" format puts the category guid in braces. The id is escaped so it holds
                // no backslash, which makes the first backslash the separator LoadArchiveFile and
                // ExtractOtherFiles split on. For example, id "Lib:1" is stored after "\" as
                // "Lib%3A1".
                string stEntryName = string.Format("{0:B}\\{1}", TypeGuidAttribute.FromObject(item.Category).Guid, EscapeZipEntryName(item.Id));
                using (Stream stream = MakeZipEntry(zipArchive, stEntryName, bAllowUnicode).Open())
                {
                    item.Category.SaveArchiveItem(nProjectHandle, item.Id, stream);
                }
            }

            if (!String.IsNullOrEmpty(stComment))
            {
                if (callback.Aborting)
                {
                    return false;
                }
                callback.TaskProgress("COMMENT");
                // The comment is stored as UTF-32 bytes without a byte order mark. LoadArchiveFile
                // reads it back with Encoding.UTF32, so the two encodings must stay the same.
                using (Stream stream = MakeZipEntry(zipArchive, "COMMENT", bAllowUnicode).Open())
                {
                    byte[] commentBlock = Encoding.UTF32.GetBytes(stComment);
                    stream.Write(commentBlock, 0, commentBlock.Length);
                }
            }
            return true;
        }

        /// <summary>
        /// Works only on a clone, so removing objects and auxiliary data never touches the open
        /// project. mos is used only for the null check. If the project, the stub or the temporary
        /// directory is missing, the method returns without writing a project entry.
        /// </summary>
        private void PrepareCompactArchive(IProject project, IMetaObjectStub mos, IProgressCallback callback, int nProjectHandle, Guid guidPlcToArchive, List<Guid> objectsToRemove, ZipArchive zipArchive)
        {
            bool bAllowUnicode = IsUnicodeAllowed(nProjectHandle);
            string tempPath = GetTempDirectory();
            if (project == null || mos == null || tempPath == null)
            {
                return;
            }

            // The entry name is the project file name with a ".project" extension at the archive
            // root. For example, "C:\x\Plant.project" gives "Plant.project", which LoadArchiveFile
            // and ExtractEntry recognize as the project entry.
            string projectEntry = string.Format("{0}.project", Path.GetFileNameWithoutExtension(project.Path));
            callback.TaskProgress(projectEntry);

            //clone the project to not break the original one
            ChunkedMemoryStream project1 = new ChunkedMemoryStream();
            // First half of the clone: the open project is serialized into memory.
            APEnvironment.ObjectMgr.SaveProject(nProjectHandle, project1, "temp");
            project1.Flush();
            ChunkedMemoryStream project2 = new ChunkedMemoryStream();
            // The saved bytes are copied into a second stream, which is rewound so that
            // LoadProject reads the data from its start. The clone is loaded under the per-call
            // temporary directory.
            byte[] project1Bytes = project1.ToArray();
            project2.Write(project1Bytes, 0, project1Bytes.Length);
            project2.Position = 0;
            // The clone gets its own handle. Every removal and the final save below use
            // clonedProjectHandle, never nProjectHandle.
            int clonedProjectHandle = APEnvironment.ObjectMgr.LoadProject(project2, "temp", tempPath);
            project1.Close();
            project2.Close();

            //remove PLCs other than the exported
            Guid[] objects = APEnvironment.ObjectMgr.GetAllObjects(clonedProjectHandle);
            // An object is removed only if it is listed in objectsToRemove and is not the PLC
            // being archived, so the archived PLC survives even when it is listed. Each object is
            // handled inside its own try, so a failing lookup or removal skips that object and the
            // loop goes on.
            foreach (Guid id in objects)
            {
                try
                {
                    IMetaObjectStub checkPlc = APEnvironment.ObjectMgr.GetMetaObjectStub(clonedProjectHandle, id);
                    if (id != guidPlcToArchive && objectsToRemove.Contains(id))
                    {
                        APEnvironment.ObjectMgr.RemoveObject(clonedProjectHandle, id);
                    }
                }
                catch
                {
                }
            }

            //remove other useless auxiliary files
            string[] auxiliaryFileNames = APEnvironment.ObjectMgr.GetAuxiliaryFileEntries(clonedProjectHandle);
            if (auxiliaryFileNames != null)
            {
                // Only auxiliary entries whose names contain "__shared_data_storage_" are kept.
                // Every other entry is overwritten with null content. The loop walks the array
                // returned before any change.
                for (int i = auxiliaryFileNames.Length - 1; i >= 0; i--)
                {
                    if (!auxiliaryFileNames[i].Contains("__shared_data_storage_"))
                    {
                        APEnvironment.ObjectMgr.PutAuxiliaryFileEntry(clonedProjectHandle, auxiliaryFileNames[i], null);
                    }
                }
            }
            
            // The reduced clone is serialized to memory and then copied into the project entry in
            // one write.
            using (ChunkedMemoryStream inputStream = new ChunkedMemoryStream())
            {
                APEnvironment.ObjectMgr.SaveProject(clonedProjectHandle, inputStream, "temp");
                using (Stream stream = MakeZipEntry(zipArchive, projectEntry, bAllowUnicode).Open())
                {
                    byte[] buffer = inputStream.ToArray();
                    stream.Write(buffer, 0, buffer.Length);
                }
            }

            try
            {
                // Removing the temporary directory is best effort, and failures are ignored.
                Directory.Delete(tempPath, true);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds "&lt;temp path&gt;\&lt;product path component&gt;\&lt;new guid&gt;", so every
        /// call gets a fresh directory. If a step throws, the value built so far is returned: null
        /// if the temp path could not be read, otherwise a path that may not exist.
        /// </summary>
        private string GetTempDirectory()
        {
            string tempDirectory = null;

            try
            {
                tempDirectory = Path.GetTempPath();
                tempDirectory = Path.Combine(tempDirectory, APEnvironment.Engine.OEMCustomization.ProductPathComponent);
                tempDirectory = Path.Combine(tempDirectory, Guid.NewGuid().ToString());

                if (!Directory.Exists(tempDirectory))
                {
                    Directory.CreateDirectory(tempDirectory);
                }
            }
            catch
            {
            }

            return tempDirectory;
        }

        private static IDictionary<string, string> ExpandAdditionalFiles(IEnumerable<string> additionalFiles)
        {
            var dict = new Dictionary<string, string>();
            if (additionalFiles != null)
                foreach (var additionalFile in additionalFiles)
                    if (AuthFile.Exists(additionalFile))
                    {
                        var relPath = string.Format("Additional Files\\{0}", Path.GetFileName(additionalFile));
                        dict[relPath] = additionalFile;
                    }
                    else if (Directory.Exists(additionalFile))
                        foreach (var childPath in Directory.GetFiles(additionalFile, "*", SearchOption.AllDirectories))
                        {
                            var childFileName = childPath.Substring(additionalFile.Length + 1);
                            var relPath = string.Format("Additional Files\\{0}", childFileName);
                            dict[relPath] = childPath;
                        }

            return dict;
        }

        /// <summary>
        /// Writes entries in a fixed order: project file, archive items, additional files, comment.
        /// Every stage checks the callback for abort and returns false as soon as it sees one.
        /// </summary>
        public bool CreateArchiveFile(int nProjectHandle, bool bIncludeProjectFile, IEnumerable<IProjectArchiveItem> items, IEnumerable<string> additionalFiles, string stComment, Stream archiveStream) {
            bool bAllowUnicode = IsUnicodeAllowed(nProjectHandle);
            var additionalFilesDict = ExpandAdditionalFiles(additionalFiles);

            int nCount = 0;
            nCount += bIncludeProjectFile ? 1 : 0;
            // Additional files are counted after expansion, so a directory counts once for each
            // file inside it.
            nCount += Common.EnumerableCount(items);
            nCount += Common.EnumerableCount(additionalFilesDict);
            nCount += string.IsNullOrEmpty(stComment) ? 0 : 1;

            IProgressCallback callback = APEnvironment.Engine.StartLengthyOperation();
            callback.Abortable = true;

            try {
                using (var zipArchive = new ZipArchive(archiveStream, ZipArchiveMode.Create, true)) {
                    callback.NextTask(Resources.CreateArchiveFileTask, nCount, Resources.CreateArchiveFileUnit);

                    if (bIncludeProjectFile) {
                        if (callback.Aborting)
                            return false;
                        // If the project entry cannot be written, for example when the handle is
                        // not the primary project or no profile is set, the whole archive is
                        // abandoned with false.
                        if (!CreateArchiveProjectFile(nProjectHandle, callback, zipArchive))
                            return false;

                    }
                    if (!CreateArchiveFileEntries(items, callback, zipArchive, nProjectHandle, additionalFilesDict))
                        return false;
                    // Without a comment the archive is complete here, and disposing zipArchive
                    // finalizes it.
                    if (string.IsNullOrEmpty(stComment))
                        return true;

                    if (callback.Aborting)
                        return false;
                    callback.TaskProgress("COMMENT");

                    using (var stream = MakeZipEntry(zipArchive, "COMMENT", bAllowUnicode).Open()) {
                        var commentBlock = Encoding.UTF32.GetBytes(stComment);
                        stream.Write(commentBlock, 0, commentBlock.Length);
                    }

                    return true;
                }
            }
            finally {
                callback.Finish();
            }
        }

        /// <summary>
        /// Item entries come first, each filled by its category's SaveArchiveItem. Additional files
        /// follow and are streamed from disk into their entries. A null items sequence or a null
        /// dictionary is skipped.
        /// </summary>
        private static bool CreateArchiveFileEntries(IEnumerable<IProjectArchiveItem> items, IProgressCallback callback, ZipArchive zipArchive, int nProjectHandle, IDictionary<string, string> additionalFilesDict) {
            var bAllowUnicode = IsUnicodeAllowed(nProjectHandle);
            if (items != null)
                foreach (var item in items) {
                    if (callback.Aborting)
                        return false;
                    callback.TaskProgress(item.Id);
                    string stEntryName = string.Format("{0:B}\\{1}", TypeGuidAttribute.FromObject(item.Category).Guid, EscapeZipEntryName(item.Id));
                    using (var stream = MakeZipEntry(zipArchive, stEntryName, bAllowUnicode).Open())
                        item.Category.SaveArchiveItem(nProjectHandle, item.Id, stream);
                }

            if (additionalFilesDict != null)
                foreach (var add in additionalFilesDict) {
                    if (callback.Aborting)
                        return false;
                    callback.TaskProgress(add.Key);
                    using (var entry = MakeZipEntry(zipArchive, add.Key, bAllowUnicode).Open())
                    using (var adds = AuthFile.OpenRead(add.Value))
                        adds.CopyTo(entry);
                }

            return true;
        }

        /// <summary>
        /// Saves the open project, then writes the entry "&lt;name&gt;.project" serialized with the
        /// project's profile. If the real file extension differs, an empty marker entry named after
        /// that extension is added. For example, "C:\p\Plant.foo" gives "Plant.project" and an
        /// empty ".foo", and LoadArchiveFile turns these back into "Plant.foo".
        /// </summary>
        private static bool CreateArchiveProjectFile(int nProjectHandle, IProgressCallback callback, ZipArchive zipArchive) {
            bool bAllowUnicode = IsUnicodeAllowed(nProjectHandle);

            bool bCreateSignatureEntry = false;
            string signatureFileName = null;
            IProject project = null;
            try {
                // Only the primary project is handled. For any other handle project stays null,
                // and the method returns false once progress has been reported.
                if (APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Projects.PrimaryProject.Handle == nProjectHandle) {
                    project = APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle);
                    project.Save();
                    signatureFileName = AuthFile.GetSignatureFileName(project.Path);
                    if (AuthFile.Exists(signatureFileName))
                        bCreateSignatureEntry = true;
                }
            }
            catch {
                /* ignore exceptions if loading the signature file fails */
            }

            // The entry name is built from the handle's project path before the null check, so it
            // is reported to the progress callback even when the method then fails.
            var entryName = string.Format("{0}.project", Path.GetFileNameWithoutExtension(APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle).Path));
            callback.TaskProgress(entryName);
            if(project == null) {
                return false;
            }

            Profile profile;
            String stNamedProfile;
            // At least a profile object or a named profile is required. With neither, the project
            // entry is not written and archiving fails.
            project.GetProfile(out profile, out stNamedProfile);
            if (profile == null && String.IsNullOrEmpty(stNamedProfile)) {
                return false;
            }

            using (var inputStream = new ChunkedMemoryStream()) {
                // The project is serialized in memory and written into the entry with a single
                // write.
                APEnvironment.ObjectMgr.SaveProject(nProjectHandle, inputStream, "zip", profile, stNamedProfile, null);
                using (var stream = MakeZipEntry(zipArchive, entryName, bAllowUnicode).Open()) {
                    var buffer = inputStream.ToArray();
                    stream.Write(buffer, 0, buffer.Length);
                }
            }

            string extension = Path.GetExtension(APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle).Path).ToLowerInvariant();
            // The marker entry holds no data; its name alone carries the original extension.
            if (extension != ".project") {
                using (Stream stream = MakeZipEntry(zipArchive, extension, bAllowUnicode).Open()) {
                    byte[] nullbuffer = { };
                    stream.Write(nullbuffer, 0, 0);
                }
                // When the extension itself is ".p7s", the marker entry already has that name, so
                // no separate signature entry is written.
                if (extension.ToLowerInvariant() == ".p7s")
                    bCreateSignatureEntry = false;
            }

            // The signature file is stored at the archive root under its own file name.
            // ExtractEntry treats root entries ending in ".p7s" as the signature.
            if (bCreateSignatureEntry)
                using (var stream = MakeZipEntry(zipArchive, Path.GetFileName(signatureFileName), bAllowUnicode).Open()) {
                    var buffer = AuthFile.ReadAllBytes(signatureFileName);
                    stream.Write(buffer, 0, buffer.Length);
                }
            return true;
        }

        private static bool IsUnicodeAllowed(int nProjectHandle) {
            return !(APEnvironment.ObjectMgr.GetProfile(nProjectHandle, out var profile, out _) 
                     && profile?.GetVersionConstraint(PluginGuid) is ExactVersionConstraint constraint
                     && constraint.Version < UnicodeMinVersion);
        }

        private static ZipArchiveEntry MakeZipEntry(ZipArchive zipArchive, string stEntryName, bool allowUnicode) {
            // Runs of invalid path characters are replaced by one underscore, because empty pieces
            // are dropped, and trailing dots are removed. For example, "a||b." becomes "a_b". The
            // stored name can therefore differ from the name passed in.
            stEntryName = string.Join("_", stEntryName.Split(Path.GetInvalidPathChars(), StringSplitOptions.RemoveEmptyEntries)).TrimEnd('.');
            // An all-ASCII name is kept even when unicode is not allowed. Only non-ASCII names in
            // that case go through MakeValidEntryName.
            return IsAscii(stEntryName) || allowUnicode
                           ? zipArchive.CreateEntry(stEntryName, CompressionLevel.Optimal)
                           : zipArchive.CreateEntry(MakeValidEntryName(stEntryName), CompressionLevel.Optimal);
        }

        // .NET creates corrupt archive files when trying to save non-ASCII filenames. 
        // Avoid problems by changing filenames (only the non-ASCII chars) to underscore characters.
        private static string MakeValidEntryName(string stEntryName) {
            Debug.Assert(stEntryName != null, "stEntryName != null");
            // Works per UTF-16 code unit. "Motor_ü" becomes "Motor__", and a character outside the
            // basic plane, stored as a surrogate pair, becomes two underscores.
            var builder = new StringBuilder(stEntryName.Length);
            foreach (var character in stEntryName) {
                if (character > 127)
                    builder.Append('_');
                else
                    builder.Append(character);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Returns true for an empty string. Any code unit above 127 makes it false.
        /// </summary>
        private static bool IsAscii(string text) {
            foreach (var character in text)
                if (character > 127)
                    return false;
            return true;
        }


        /// <summary>
        /// Lists the archive contents without extracting them. Entries are classified in this
        /// order: root ".project" entry, root names starting with '.', "COMMENT", "Additional
        /// Files\", and everything else as a category item. Item entries whose prefix is not a guid
        /// or whose category cannot be created are skipped without notice.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Multiple if statements necessary to read archive content")]
        [SuppressMessage("Major Code Smell", "S3011:Reflection should not be used to increase accessibility of classes, methods, or fields", Justification = "Accessing a private field in a .Net assembly that was previously unsuccessfully accessed via a faulty public property")]
        public void LoadArchiveFile(Stream archiveStream, out string stProjectName, out IEnumerable<IProjectArchiveItem> items, out IEnumerable<string> additionalFiles, out string stComment)
        {
            stProjectName = null;
            stComment = null;
            LList<IProjectArchiveItem> itemList = new LList<IProjectArchiveItem>();
            LList<string> additionalFileList = new LList<string>();
            // Default extension for the returned project name. A root marker entry such as ".foo"
            // replaces it.
            string stProjectExtension = ".project";

            using (ZipArchive zipArchive = new ZipArchive(archiveStream, System.IO.Compression.ZipArchiveMode.Read, true))
            {
                // Starts as an empty collection, so the loop in the finally block has something to
                // walk if reading Entries throws.
                ReadOnlyCollection<ZipArchiveEntry> entries = new ReadOnlyCollection<ZipArchiveEntry>(new LList<ZipArchiveEntry>());
                try
                {
                    entries = zipArchive.Entries;
                }
                catch (Exception e)
                {
                    //.NET 4.5.1 Workaround because entries are sometimes not loadable ignoring max_path setting
                    MemberInfo[] members = zipArchive.GetType().GetMember("_entriesCollection", BindingFlags.NonPublic | BindingFlags.Instance);
                    // If the reflection path recovers the entries, the exception is still thrown.
                    // The finally block classifies the recovered entries and assigns the out
                    // parameters before the exception leaves the method.
                    if (members.Length == 1 && members[0].MemberType == MemberTypes.Field)
                    {
                        entries = ((FieldInfo)members[0]).GetValue(zipArchive) as ReadOnlyCollection<ZipArchiveEntry>;
                    }
                    throw new ArchiveExtractionException(string.Format(Resources.ExtractArchiveError, e.Message), e);
                }
                finally
                {
                    foreach (ZipArchiveEntry entry in entries)
                    {
                        // Zip names use '/'. Turning them into '\' makes every match below use the
                        // same separator the writer used.
                        string stEntryName = entry.FullName.Replace('/', '\\');

                        // Only a root-level name matches. "Plant.project" does, but
                        // "{guid}\x.project" goes on to the item branch.
                        if (stEntryName.EndsWith(".project", StringComparison.OrdinalIgnoreCase)
                            && stEntryName.IndexOf('\\') < 0)
                        {
                            stProjectName = stEntryName;
                        }
                        else if (stEntryName.StartsWith(".")  // other secondary files
                            && stEntryName.IndexOf('\\') < 0)
                        {
                            // Marker entry written by CreateArchiveProjectFile. If there are
                            // several, the last one seen wins.
                            stProjectExtension = stEntryName;
                        }
                        else if (stEntryName.Equals("COMMENT", StringComparison.OrdinalIgnoreCase))
                        {
                            using (var stream = entry.Open())
                            using (var reader = new StreamReader(stream, Encoding.UTF32))
                            {
                                // Must use the same UTF-32 encoding the writers use for the
                                // COMMENT entry.
                                stComment = reader.ReadToEnd();
                            }
                        }
                        else if (stEntryName.StartsWith("Additional Files\\", StringComparison.OrdinalIgnoreCase))
                        {
                            // Only the relative part is kept. For example, "Additional
                            // Files\a\b.txt" becomes "a\b.txt", which is the key
                            // ExtractAdditionalFiles later looks up in its dictionary.
                            additionalFileList.Add(stEntryName.Substring("Additional Files\\".Length));
                        }
                        else
                        {
                            try
                            {
                                // A name with no backslash gives -1. Substring(0, -1) then throws,
                                // and the catch drops the entry.
                                int nOffset = stEntryName.IndexOf('\\');
                                Guid guidArchiveCategory = new Guid(stEntryName.Substring(0, nOffset));
                                IProjectArchiveCategory category = APEnvironment.CreateProjectArchiveCategory(guidArchiveCategory);
                                // Reverses EscapeZipEntryName, so the item carries its original
                                // id, for example "Lib:1" for "Lib%3A1".
                                string stName = UnescapeZipEntryName(stEntryName.Substring(nOffset + 1));
                                ProjectArchiveItem archiveItem = new ProjectArchiveItem(category, stName);
                                itemList.Add(archiveItem);
                            }
                            catch
                            {
                            }
                        }
                    }
                    items = itemList;
                    additionalFiles = additionalFileList;
                    if (stProjectName != null)
                    {
                        // For example, "Plant.project" with a ".foo" marker gives "Plant.foo".
                        // Without a marker the name stays "Plant.project".
                        stProjectName = Path.ChangeExtension(stProjectName, stProjectExtension);
                    }
                }
            }
        }

        public DialogResult SelectArchiveContentsToExtract(IWin32Window owner, string stProjectName, IEnumerable<IProjectArchiveItem> items, IEnumerable<string> additionalFiles, string stComment, out string stProjectFilePathToExtract, out IEnumerable<IProjectArchiveItem> itemsToExtract, out IDictionary<string, string> additionalFilesToExtract)
        {
            // Public overload without advanced settings. The repository paths picked in the dialog
            // are discarded.
            return SelectArchiveContentsToExtract(owner, null, stProjectName, items, additionalFiles, stComment, out stProjectFilePathToExtract, out string _, out string _, out itemsToExtract, out additionalFilesToExtract, false);
        }

        public DialogResult SelectArchiveContentsToExtract(IWin32Window owner, string stProjectName, IEnumerable<IProjectArchiveItem> items, IEnumerable<string> additionalFiles, string stComment, out string stProjectFilePathToExtract, out string stDeviceRepositoryPath, out string stLibraryRepositoryPath, out IEnumerable<IProjectArchiveItem> itemsToExtract, out IDictionary<string, string> additionalFilesToExtract)
        {
            return SelectArchiveContentsToExtract(owner, null, stProjectName, items, additionalFiles, stComment, out stProjectFilePathToExtract, out stDeviceRepositoryPath, out stLibraryRepositoryPath, out itemsToExtract, out additionalFilesToExtract, true);
        }

        /// <summary>
        /// Same as the overload above, but also passes the archive file path to the dialog.
        /// </summary>
        public DialogResult SelectArchiveContentsToExtract(IWin32Window owner, string archiveFile, string stProjectName, IEnumerable<IProjectArchiveItem> items, IEnumerable<string> additionalFiles, string stComment, out string stProjectFilePathToExtract, out string stDeviceRepositoryPath, out string stLibraryRepositoryPath, out IEnumerable<IProjectArchiveItem> itemsToExtract, out IDictionary<string, string> additionalFilesToExtract)
        {
            return SelectArchiveContentsToExtract(owner, archiveFile, stProjectName, items, additionalFiles, stComment, out stProjectFilePathToExtract, out stDeviceRepositoryPath, out stLibraryRepositoryPath, out itemsToExtract, out additionalFilesToExtract, true);
        }

        /// <summary>
        /// All public overloads end here. The dialog state is restored from a fixed key before it
        /// is shown and stored afterwards, and every selection is copied out regardless of the
        /// result.
        /// </summary>
        private DialogResult SelectArchiveContentsToExtract(IWin32Window owner, string archiveFile, string stProjectName, IEnumerable<IProjectArchiveItem> items, IEnumerable<string> additionalFiles, string stComment, out string stProjectFilePathToExtract, out string stDeviceRepositoryPath, out string stLibraryRepositoryPath, out IEnumerable<IProjectArchiveItem> itemsToExtract, out IDictionary<string, string> additionalFilesToExtract, bool bShowAdvancedSettings)
        {
            ExtractProjectArchiveDialog2 dlg = new ExtractProjectArchiveDialog2();
            dlg.Initialize(archiveFile, stProjectName, items, additionalFiles, stComment, bShowAdvancedSettings);
            Guid guidInitialStateId = new Guid(0x065b629b, 0x9852, 0x4c70, 0xb6, 0x1a, 0x2a, 0x4a, 0xd1, 0x94, 0x6a, 0x79);
            DialogHelper.RestoreStateWithPosition(dlg, guidInitialStateId);
            DialogResult result = dlg.ShowDialog(owner);
            DialogHelper.StoreState(dlg, guidInitialStateId);
            stProjectFilePathToExtract = dlg.ProjectFilePathToExtract;
            itemsToExtract = dlg.ItemsToExtract;
            additionalFilesToExtract = dlg.AdditionalFilesToExtract;
            stDeviceRepositoryPath = dlg.DeviceRepositoryPath;
            stLibraryRepositoryPath = dlg.LibraryRepositoryPath;
            return result;
        }

        // strange project engineering dependencies: we need this method
        // since the project engineering wants to gather all missing tool-dlls of package.export BEFORE
        // the real library manager is loaded
        // and the real library manager wants to gather all missing tool - dlls of package.library 
        // BEFORE extraction of the projectfile
        internal IEnumerable<Guid> ExtractMissingArchiveCategoryTypes(Stream archiveStream) {
            // Collects each category guid with no type information, one per entry, so the same
            // guid can appear more than once. Root entries, where no backslash follows at least
            // one character, are skipped. A prefix that is not a guid throws and ends the whole
            // scan, and the guids found so far are returned.
            IList<Guid> missing = new List<Guid>();
            try
            {
                using (var archive = new ZipArchive(archiveStream, ZipArchiveMode.Read, true))
                {
                    foreach (var entry in archive.Entries)
                    {
                        string entryName = entry.FullName.Replace('/', '\\');
                        int nCategoryGuidSeparationIndex = entryName.IndexOf('\\');
                        if (nCategoryGuidSeparationIndex > 0)
                        {
                            var guidArchiveCategory = new Guid(entryName.Substring(0, nCategoryGuidSeparationIndex));
                            var typeInfo = APEnvironment.TryGetTypeInformation(guidArchiveCategory);
                            if (typeInfo == null)
                            {
                                missing.Add(guidArchiveCategory);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Rewinds the stream for the extraction that follows. This requires a seekable
                // stream.
                archiveStream.Position = 0;
                // nothing to do, corrupt archives are handled in the extraction code.
            }
            return missing;
        }

        /// <summary>
        /// Return contract shared with the other extract helpers: true means written, false with
        /// continueLoop means skipped so the next entry can go on, and false alone aborts the
        /// extraction. If the signature entry came earlier it is written now. Otherwise
        /// bExtractSignatureFile tells ExtractEntry to write a later one at once.
        /// </summary>
        private bool ExtractProjectFile(ExtractParameters param, out bool bExtractSignatureFile, out bool continueLoop) {
            continueLoop = false;
            bExtractSignatureFile = false;

            if (param.Callback.Aborting)
                return false;
            param.Callback.TaskProgress(param.EntryName);

            bool bExtract;
            // A cancel at the overwrite prompt aborts, while answering no only skips this entry.
            if (!AskOverwrite(param.Paths["stProjectFilePath"], param.NotifyHandler, out bExtract))
                return false;
            if (!bExtract) {
                continueLoop = true;
                return false;
            }

            using (var stream = param.Entry.Open())
            using (var fileStream = AuthFile.Create(param.Paths["stProjectFilePath"]))
                stream.CopyTo(fileStream);

            if (param.EntrySignatureFile != null)
                ExtractSignatureFile(param.EntrySignatureFile, param.Paths["stProjectFilePath"]);
            else
                bExtractSignatureFile = true;

            // The entry's last write time is copied to the creation, write and access times of the
            // extracted project file.
            DateTime lastWriteTime = param.Entry.LastWriteTime.DateTime;
            AuthFile.SetCreationTime(param.Paths["stProjectFilePath"], lastWriteTime);
            AuthFile.SetLastWriteTime(param.Paths["stProjectFilePath"], lastWriteTime);
            AuthFile.SetLastAccessTime(param.Paths["stProjectFilePath"], lastWriteTime);
            return true;
        }

        /// <summary>
        /// Extracts one additional file to the target path chosen in the dialog. An entry whose
        /// relative path is not a key in additionalFiles is not selected and passes with true. A
        /// path containing "..\" is skipped, so no file is written outside the chosen target.
        /// </summary>
        private bool ExtractAdditionalFiles(string entryName, IDictionary<String, string> additionalFiles, IProgressCallback callback, IExtractProjectArchiveNotifyHandler notifyHandler, ZipArchiveEntry entry, out bool continueLoop) {
            continueLoop = false;
            var additionalFilesPath = entryName.Substring("Additional Files\\".Length);
            if (additionalFilesPath.Contains("..\\")) {
                continueLoop = true;
                return false;
            }

            string targetFileName;
            additionalFiles.TryGetValue(additionalFilesPath, out targetFileName);
            if (targetFileName != null) {
                if (callback.Aborting)
                    return false;
                callback.TaskProgress(entryName);

                bool bExtract;
                if (!AskOverwrite(targetFileName, notifyHandler, out bExtract))
                    return false;
                if (!bExtract) {
                    continueLoop = true;
                    return false;
                }

                using (var stream = entry.Open()) {
                    // Creates the target's parent directories, which may not exist yet for files
                    // from nested folders.
                    Directory.CreateDirectory(Path.GetDirectoryName(targetFileName));
                    using (var fileStream = AuthFile.Create(targetFileName))
                        stream.CopyTo(fileStream);
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false only to abort. If the target does not exist, bExtract stays true. If it
        /// does exist: yes overwrites, no skips, and cancel or any other answer aborts. Without a
        /// handler the answer counts as no, so existing files are kept.
        /// </summary>
        private bool AskOverwrite(string stTargetFile, IExtractProjectArchiveNotifyHandler notifyHandler, out bool bExtract)
        {
            bExtract = true;

            if (AuthFile.Exists(stTargetFile))
            {
                using (new NotifyHandlerSetAdditionalFilesAsCurrentCategory(notifyHandler))
                {
                    switch (notifyHandler?.PromptOverwrite(stTargetFile, null) ?? PromptOverwriteResult.No)
                    {
                        case PromptOverwriteResult.Yes:
                            bExtract = true;
                            break;
                        case PromptOverwriteResult.No:
                            bExtract = false;
                            break;
                        case PromptOverwriteResult.Cancel:
                        default:
                            return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Handles category item entries. Stateful categories are created once and reused, so one
        /// instance sees all its entries and later receives FinishArchiveItems. An unparsable name,
        /// an id containing "..\" or an item not selected is skipped with continueLoop.
        /// </summary>
        private bool ExtractOtherFiles(ExtractParameters param, out bool continueLoop) {
            continueLoop = false;
            Guid guidArchiveCategory;
            IProjectArchiveCategory category;
            string stId;
            try {
                int nCategoryGuidSeparationIndex = param.EntryName.IndexOf('\\');
                guidArchiveCategory = new Guid(param.EntryName.Substring(0, nCategoryGuidSeparationIndex));
                if (!param.StatefulArchiveCategories.TryGet(guidArchiveCategory, out category))
                {
                    category = APEnvironment.CreateProjectArchiveCategory(guidArchiveCategory);
                    if (category is IProjectArchiveCategoryStateful)
                        param.StatefulArchiveCategories.Add(guidArchiveCategory, category);
                }
                stId = UnescapeZipEntryName(param.EntryName.Substring(nCategoryGuidSeparationIndex + 1));
                if (stId.Contains("..\\")) {
                    continueLoop = true;
                    return false;
                }
            }
            catch {
                continueLoop = true;
                return false;
            }

            Debug.Assert(category != null);
            Debug.Assert(stId != null);

            bool bSelected = false;
            foreach (var item in param.Items) {
                // Matches by the category's runtime type and the exact, case-sensitive id.
                if (item.Category.GetType() == category.GetType() && item.Id == stId) {
                    bSelected = true;
                    break;
                }
            }
            if (!bSelected) {
                continueLoop = true;
                return false;
            }

            if (param.Callback.Aborting)
                return false;
            param.Callback.TaskProgress(param.EntryName);

            if (!ExtractItem(param.Entry, category, param.NotifyHandler, param.Paths, stId))
                return false;
            // Records each extracted id per category guid. For example, two items of one category
            // give one list with two ids and a single FinishArchiveItems call.
            LList<string> ids;
            param.FinishProtocol.TryGetValue(guidArchiveCategory, out ids);
            if (ids == null) {
                ids = new LList<string>();
                param.FinishProtocol[guidArchiveCategory] = ids;
            }
            ids.Add(stId);
            return true;
        }

        /// <summary>
        /// Buffers the entry first and then calls the richer IProjectArchiveCategory2 API, which
        /// also takes the repository paths, when the category offers it. A temporary file is
        /// deleted in finally even if extraction fails or throws.
        /// </summary>
        private bool ExtractItem(ZipArchiveEntry entry, IProjectArchiveCategory category, IExtractProjectArchiveNotifyHandler notifyHandler, Dictionary<string, string> paths, string stId) {
            string tempPath = null;
            try {
                using (var stream = CopyEntryToTempStream(entry, out tempPath))
                using (new NotifyHandlerSetCurrentCategory(notifyHandler, category)) {
                    if (category is IProjectArchiveCategory2 cat2) {
                        if (!cat2.ExtractArchiveItem(paths["stProjectFilePath"], paths["stDeviceRepositoryPath"], paths["stLibraryRepositoryPath"], stId, stream, notifyHandler))
                            return false;
                    } else {
                        if (!category.ExtractArchiveItem(paths["stProjectFilePath"], stId, stream, notifyHandler))
                            return false;
                    }
                }
            }
            finally {
                if (!String.IsNullOrEmpty(tempPath))
                    LongPathFile.SafeDeleteFile(tempPath);
            }

            return true;
        }

        /// <summary>
        /// Entry.Length is the uncompressed size. For example, a 2 MB entry goes to a temporary
        /// file and a 10 KB one to a memory stream sized to its length. In both cases the stream is
        /// rewound before it is returned, so the category reads from the start.
        /// </summary>
        private static Stream CopyEntryToTempStream(ZipArchiveEntry entry, out string path) {
            Stream stream;
            if (entry.Length >= MAX_SIZE) {
                path = APEnvironment.Engine.TemporaryFileService.GetTempFile("ProjectArchive");
                stream = LongPathFile.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None, 1024, FileOptions.None);
            }
            else {
                path = null;
                stream = new ChunkedMemoryStream((int)entry.Length);
            }
            using (var streamEntry = entry.Open()) {
                streamEntry.CopyTo(stream);
                stream.Position = 0;
            }
            return stream;
        }

        public bool ExtractArchiveFile(Stream archiveStream, string stProjectFilePath, IEnumerable<IProjectArchiveItem> items, IDictionary<string, string> additionalFiles, IExtractProjectArchiveNotifyHandler notifyHandler) {
            // Overload without repository paths, which passes null for both.
            return ExtractArchiveFile(archiveStream, stProjectFilePath, null, null, items, additionalFiles, notifyHandler);
        }

        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Multiple if statements necessary to read archive content")]
        [SuppressMessage("Major Code Smell", "S3011:Reflection should not be used to increase accessibility of classes, methods, or fields",
            Justification = "Accessing a private field in a .Net assembly that was previously unsuccessfully accessed via a faulty public property")]
        [SuppressMessage("Critical Code Smell", "S1163:Exceptions should not be thrown in finally blocks", Justification = "Throw in finally used to create appropriate control flow without changing the method signature (released interface)")]
        public bool ExtractArchiveFile(Stream archiveStream, string stProjectFilePath, string stDeviceRepositoryPath, string stLibraryRepositoryPath, IEnumerable<IProjectArchiveItem> items, IDictionary<string, string> additionalFiles, IExtractProjectArchiveNotifyHandler notifyHandler)
        {
            // Progress total is the project file plus the selected items and selected additional
            // files. Comment and signature entries are not counted.
            int nCount = 0;
            nCount += stProjectFilePath != null ? 1 : 0;
            nCount += Common.EnumerableCount(items);
            nCount += Common.EnumerableCount(additionalFiles);

            IProgressCallback callback = APEnvironment.Engine.StartLengthyOperation();
            callback.Abortable = true;
            // Both collections live for the whole extraction: finishProtocol gathers the extracted
            // ids per category, and the manager keeps the stateful category instances.
            LDictionary<Guid, LList<string>> finishProtocol = new LDictionary<Guid, LList<string>>();
            StatefulCategoryManager statefulArchiveCategories = new StatefulCategoryManager();
            // The helpers look paths up by these exact keys, so renaming a key here breaks every
            // lookup.
            var paths = new Dictionary<string, string>
                            {
                                {"stProjectFilePath", stProjectFilePath},
                                {"stDeviceRepositoryPath", stDeviceRepositoryPath},
                                {"stLibraryRepositoryPath", stLibraryRepositoryPath}
                            };

            // Set when the entry list could only be recovered or replaced by an empty list. The
            // recovered entries are still extracted, and then the finally block throws.
            Exception lastError = null;
            try {
                callback.NextTask(Resources.ExtractArchiveFileTask, nCount, Resources.ExtractArchiveFileUnit);

                // Carried from one entry to the next through ExtractEntry's out parameters, so the
                // ".project" and ".p7s" entries can appear in either order.
                var extractSignatureFile = false;
                ZipArchiveEntry entrySignatureFile = null;
                using (ZipArchive zipArchive = new ZipArchive(archiveStream, ZipArchiveMode.Read, true))
                {
                    ReadOnlyCollection<ZipArchiveEntry> entries;
                    try
                    {
                        entries = zipArchive.Entries;
                    }
                    catch (Exception e)
                    {
                        //.NET 4.5.1 Workaround because entries are sometimes not loadable ignoring max_path setting
                        MemberInfo[] members = zipArchive.GetType().GetMember("_entriesCollection", BindingFlags.NonPublic | BindingFlags.Instance);
                        if (members.Length == 1 && members[0].MemberType == MemberTypes.Field)
                        {
                            entries = ((FieldInfo)members[0]).GetValue(zipArchive) as ReadOnlyCollection<ZipArchiveEntry>;
                        }
                        else
                        {
                            // really create a collection without any elements if all other attempts to create collection failed.
                            entries = new ReadOnlyCollection<ZipArchiveEntry>(new List<ZipArchiveEntry>());
                        }
                        lastError = e;
                    }

                    foreach (var entry in entries)
                    {
                        try
                        {
                            string entryName = entry.FullName.Replace('/', '\\');

                            var param = new ExtractParameters {
                                                                  Callback = callback,
                                                                  EntryName = entryName,
                                                                  Paths = paths,
                                                                  NotifyHandler = notifyHandler,
                                                                  Entry = entry,
                                                                  EntrySignatureFile = entrySignatureFile,
                                                                  Items = items,
                                                                  FinishProtocol = finishProtocol,
                                                                  StatefulArchiveCategories = statefulArchiveCategories,
                                                                  ExtractSignatureFile = extractSignatureFile,
                                                                  AdditionalFiles = additionalFiles
                                                              };
                            var extractResult = false;
                            var continueLoop = false;
                            // ExtractEntry returns the updated signature state, which the next
                            // iteration passes back in.
                            ExtractEntry(param, out extractResult, out continueLoop, out extractSignatureFile, out entrySignatureFile);
                            // A helper that failed without asking to continue stops the whole
                            // extraction. The finish calls below are then skipped.
                            if (!extractResult && !continueLoop)
                                return false;
                        }
                        catch (Exception e)
                        {
                            // On an exception the handler chooses whether to go on. Without a
                            // handler the answer counts as cancel and extraction stops with false.
                            if ((notifyHandler?.PromptError(entry.FullName, e.Message) ?? PromptErrorResult.Cancel) == PromptErrorResult.Cancel)
                            {
                                return false;
                            }
                        }
                    }
                }
                // Runs only when every entry has been processed. Each category gets
                // FinishArchiveItems once with its ids, through the stateful instance if one
                // exists.
                foreach (var pair in finishProtocol) {
                    IProjectArchiveCategory category;
                    if (!statefulArchiveCategories.TryGet(pair.Key, out category))
                        category = APEnvironment.CreateProjectArchiveCategory(pair.Key);
                    Debug.Assert(category != null);
                    category.FinishArchiveItems(stProjectFilePath, pair.Value.ToArray());
                }

                // The extracted event is raised only when the archive came from a FileStream,
                // because its file name is passed along.
                if (archiveStream is FileStream fileStream) {
                    APEnvironment.ProjectArchiveEventProvider.RaiseProjectArchiveExtracted(fileStream.Name, stProjectFilePath);
                }
                return true;
            }
            finally
            {
                // The notify handler and the callback are finished on every exit, before any
                // exception is thrown below.
                if (notifyHandler is IExtractProjectArchiveNotifyHandler2 notifyHandler2)
                {
                    notifyHandler2.Finish();
                }
                callback.Finish();
                if(lastError != null)
                {
                    // Because this throw sits in finally, it replaces the method's return value,
                    // including true after a full extraction.
                    throw new ArchiveExtractionException(string.Format(Resources.ExtractArchiveError, lastError.Message), lastError);
                }
            }
        }

        /// <summary>
        /// Routes one entry by name, and by default passes the signature state through unchanged. A
        /// root ".project" or ".p7s" entry is special only when a project path is given. Otherwise
        /// it falls through to ExtractOtherFiles, where the missing backslash makes it skip.
        /// </summary>
        private void ExtractEntry(ExtractParameters param, out bool extractResult, out bool continueLoop, out bool extractSignatureFile, out ZipArchiveEntry entrySignatureFile) {
            extractSignatureFile = param.ExtractSignatureFile;
            continueLoop = false;
            entrySignatureFile = param.EntrySignatureFile;
            extractResult = true;
            if (param.EntryName.EndsWith(".project", StringComparison.OrdinalIgnoreCase)
                && param.EntryName.IndexOf('\\') < 0 && param.Paths["stProjectFilePath"] != null) {
                extractResult = ExtractProjectFile(param, out extractSignatureFile, out continueLoop);
            }
            else if (param.EntryName.EndsWith(".p7s", StringComparison.OrdinalIgnoreCase)
                     && param.EntryName.IndexOf('\\') < 0 && param.Paths["stProjectFilePath"] != null) {
                // If the project file has already been written, the signature is written next to
                // it now. Otherwise the entry is kept for ExtractProjectFile.
                if (param.ExtractSignatureFile)
                    ExtractSignatureFile(param.Entry, param.Paths["stProjectFilePath"]);
                else
                    entrySignatureFile = param.Entry;
            }
            else if (param.EntryName.StartsWith("Additional Files\\", StringComparison.OrdinalIgnoreCase)) {
                extractResult = ExtractAdditionalFiles(param.EntryName, param.AdditionalFiles, param.Callback, param.NotifyHandler, param.Entry, out continueLoop);
            }
            else {
                extractResult = ExtractOtherFiles(param, out continueLoop);
            }
        }

        private static void ExtractSignatureFile(ZipArchiveEntry entry, string stProjectFilePath) {
            // The signature goes next to the project with ".p7s" appended. For example,
            // "C:\p\Plant.project" gives "C:\p\Plant.project.p7s".
            var stTargetFile = Path.Combine(Path.GetDirectoryName(stProjectFilePath) ?? "", Path.GetFileName(stProjectFilePath) + ".p7s");
            using (var stream = entry.Open())
            using (var fileStream = AuthFile.Create(stTargetFile))
                stream.CopyTo(fileStream);
        }

        /// <summary>
        /// Percent-encodes '%' and every invalid file name character with Uri.EscapeDataString, one
        /// character at a time. For example, "Lib:1%" becomes "Lib:1%25" and then "Lib%3A1%25".
        /// </summary>
        private static string EscapeZipEntryName(string stName)
        {
            Debug.Assert(stName != null);
            foreach (var escapeChar in s_escapeChars)
            {
                string s = new string(escapeChar, 1);
                string escape = Uri.EscapeDataString(s);
                stName = stName.Replace(s, escape);
            }
            return stName;
        }

        private static string UnescapeZipEntryName(string stName)
        {
            // Decodes every %XX sequence. This round-trips only because the writer escaped '%'
            // first.
            return Uri.UnescapeDataString(stName);
        }

        /// <summary>
        /// Returns a memory copy of the first entry whose unescaped id part equals item.Id ignoring
        /// case. The category is not compared. A name without a backslash is compared whole,
        /// because IndexOf returns -1. If nothing matches, dataStream stays null.
        /// </summary>
        public void GetArchiveItemContent(IProjectArchiveItem item, Stream archiveStream, out Stream dataStream)
        {
            dataStream = null;
            using (ZipArchive zipArchive = new ZipArchive(archiveStream, System.IO.Compression.ZipArchiveMode.Read, true))
            {
                foreach (var stream in zipArchive.Entries)
                {
                    int nIdOffset = stream.FullName.IndexOf('\\');
                    if (UnescapeZipEntryName(stream.FullName.Substring(nIdOffset + 1))
                        .Equals(item.Id, StringComparison.OrdinalIgnoreCase))
                    {
                        // The entry is copied into memory and rewound, so the data stays readable
                        // after the archive is disposed.
                        dataStream = new ChunkedMemoryStream();
                        using (Stream entryStream = stream.Open())
                        {
                            entryStream.CopyTo(dataStream);
                        }
                        dataStream.Position = 0;
                        break;
                    }
                }
            }
        }

        #endregion
    }
}
