using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Iodd.Abstractions;

namespace Iodd.Repository {

    /// <summary>
    /// Local store of device description files kept as
    /// VendorId\DeviceId\ProfileRevision\DocumentVersion directories below the repository
    /// directory, with an index file named Iodd.dictionary at its root. LeafletList only holds
    /// entries in memory; Install and Delete change it, but only UpdateDictionaryFile writes it
    /// back to disk.
    /// </summary>
    public class IoddRepository {

        /// <summary>
        /// Built with the default constructor, so this is an invariant format whose
        /// SortableDateTimePattern gives the Creation stamp, for example 2019-02-18T13:05:00.
        /// </summary>
        internal static readonly DateTimeFormatInfo DateTimeFormatInfo = new();
        public enum InstallationResult {

            Undefined,
            NewlyInstalled,
            Updated,
            SkippedBecauseNewerVersionsIsAlreadyInstalled,
            NotSupportedFormat,
            IntegrityCheckFailed,
            Invalid
        }



        private DirectoryInfo repoDirectory;
        private const string DictionaryFileName = "Iodd.dictionary";
        private readonly FileInfo dictionaryFile;

        // private variables for XML reader/writer
        private const string XmlIoddDictionary = "IoddDictionary";
        private const string XmlFormat = "Format";
        private const string XmlCreation = "Creation";

        public const string IoddRepositoryName = "Iodd";

        /// <summary>
        /// The directory must already exist. A missing or unreadable index file gives an empty
        /// LeafletList instead of an exception.
        /// </summary>
        public IoddRepository(DirectoryInfo directory) {
            if(directory == null) {
                throw new ArgumentNullException(nameof(directory));
            }

            if(!directory.Exists) {
                throw new ArgumentException("Directory not found: " + directory.FullName, nameof(directory));
            }

            repoDirectory = directory;

            LeafletList = new List<IoddLeaflet>();

            dictionaryFile = new FileInfo(Path.Combine(directory.FullName, DictionaryFileName));

            LoadFromDictionaryFile();
        }


        /// <summary>
        /// The installation dictionary does not contain all information about an installed Iodd.
        /// The dictionary abstracts the information.
        /// The information about device names for instance are taken from the english language file.
        /// Hence, this function can not be used to update an Iodd dictionary entry by calling Install again.
        ///
        /// InstallationResult.NewlyInstalled + InstallationResult.Updated: Welform
        /// InstallationResult.SkippedBecauseNewerVersionsIsAlreadyInstalled: No new/update Iodd has been imported because
        ///     an Iodd with a newer release date is already installed
        /// InstallationResult.NotSupportedFormat: No new/update Iodd has been imported because of the format is not supported.
        /// InstallationResult.IntegrityCheckFailed: No new/update Iodd has been imported because of an integrity check failed. Normally this means there is an XML error
        /// InstallationResult.Invalid: No new/update Iodd has been imported because of errors which are caused by the user (let's say he selected a file, which is no Iodd XML file, and called this Install() method.)
        /// </summary>
        /// <param name="mainFilePath"></param>
        /// <param name="xmlSchema"></param>
        /// <returns></returns>
        public InstallationResult Install(string mainFilePath, System.Xml.Schema.XmlSchema xmlSchema = null) {
            // Empty is rejected the same way as null, both with ArgumentNullException.
            if(string.IsNullOrEmpty(mainFilePath)) {
                throw new ArgumentNullException(nameof(mainFilePath));
            }

            if(!File.Exists(mainFilePath)) {
                throw new FileNotFoundException("File not found: " + mainFilePath);
            }

            // Read minimal core information of the Iodd wich will be installed.
            // Minimal core information are VendorId, DeviceId, profile revision, release date and related files.
            IoddReader ioddReader = new();
            // First pass reads only identifiers, release date and file references. Language files
            // are left out because they are searched and copied next to the target file later on.
            IoddReaderOptions options = new() {
                IoddSchema = xmlSchema,
                // do not work on abstractions
                ReadVariablesAbstractions = false,
                ReadProcessDataAbstractions = false,
                ReadEventAbstractions = false,

                // do not consider language files, they will be searched and copied in a later step.
                IgnoreLanguageFiles = true
            };
            // A null result means the file could not be read as a description at all.
            IoLinkDeviceDescription ioLinkDeviceDescription = ioddReader.Read(mainFilePath, options);

            // check if the Iodd can be installed, or maybe an update is needed
            if(ioLinkDeviceDescription == null) {
                // is an invalid Iodd - this is the case if the user selected an invalid file
                // possibly it is no Xml file.
                return InstallationResult.Invalid;
            }
            // check IoLinkDeviceDescription for accept flag and refuse reason
            if(!ioLinkDeviceDescription.IsAccepted) {
                // not an Iodd or has errors
                if(ioLinkDeviceDescription.ReasonForRefuse == IoLinkDescriptionBase.RefuseReason.NotSupportedFormat) {
                    // The refuse reason is mapped one to one where an InstallationResult exists;
                    // any other reason ends up as Invalid.
                    return InstallationResult.NotSupportedFormat;
                }

                if(ioLinkDeviceDescription.ReasonForRefuse == IoLinkDescriptionBase.RefuseReason.IntegrityCheckFailed) {
                    return InstallationResult.IntegrityCheckFailed;
                }

                return InstallationResult.Invalid;
            }

            // maybe a valid Iodd file
            // or a valid Iodd file which is refused because of failed validation against internal Iodd rules
            // still ok to install it - install it anyway

            // read the identifiers
            uint vendorId = ioLinkDeviceDescription.Identifier.VendorId;
            // The ids go into directory names in decimal form, for example vendor 310 and device
            // 1025 give 310\1025.
            uint deviceId = ioLinkDeviceDescription.Identifier.DeviceId;
            // This text comes from the file and becomes a directory name, so it is checked with
            // IsInsideDirectory before anything is created from it.
            string majorMinorVersionText = ioLinkDeviceDescription.Identifier.ProfileRevisionText;

            // assert a directory for VendorId exists
            string vendorDir = Path.Combine(repoDirectory.FullName, vendorId.ToString());
            // CreateDirectory does nothing when the directory exists, so this check only spares
            // the call.
            if(!Directory.Exists(vendorDir)) {
                Directory.CreateDirectory(vendorDir);
            }

            // assert the properr directories exist
            string deviceDir = Path.Combine(vendorDir, deviceId.ToString());
            if(!Directory.Exists(deviceDir)) {
                Directory.CreateDirectory(deviceDir);
            }

            // A revision text such as ".." or a rooted path would resolve outside deviceDir. It
            // must name a strict subdirectory, while the document version may equal its parent
            // because allowSame is true.
            string majorMinorVersionDir = Path.Combine(deviceDir, majorMinorVersionText);
            // This check runs after the vendor and device directories are created, so an Invalid
            // result can leave those two empty directories behind.
            if(!IsInsideDirectory(deviceDir, majorMinorVersionDir, false) ||
                !IsInsideDirectory(majorMinorVersionDir, Path.Combine(majorMinorVersionDir, ioLinkDeviceDescription.Identifier.DocumentVersion), true)) {
                // revision or document version do not denote a directory below the device directory
                return InstallationResult.Invalid;
            }

            if(!Directory.Exists(majorMinorVersionDir)) {
                Directory.CreateDirectory(majorMinorVersionDir);
            }

            // Stays Undefined only until the end of the method, where it becomes NewlyInstalled
            // unless an existing entry was replaced.
            InstallationResult installationResult = InstallationResult.Undefined;

            // Hint: Currently it is not possible to compare two ReleaseDates in a DateTime logic.
            // Iodd 1.0 and 1.1 has no format definition the ReleaseDate should be specified. One can compare some invalid DataTime definitions.
            IoddLeaflet oldLeaflet = GetAlreadyInstalledLeaflet(ioLinkDeviceDescription);
            // An entry matches by vendor, device and profile revision only. A different document
            // version of the same revision replaces the old one instead of sitting next to it.
            if(oldLeaflet != null) {
                // valid Iodd is already installed
                // check #1 core elements exist
                // check for newer version

                // check if core elements really exist
                // this function does more checks than which are done in 'Repository entity' - this function here is not in a Repository and is independend of it.
                bool? existing = CoreElementsOfInstallationExists(oldLeaflet, xmlSchema);
                // Release dates are compared as ordinal strings, not as dates. This only orders
                // correctly when both use the same zero padded year-month-day form; otherwise, for
                // example, "2019-2-1" sorts after "2019-10-01". A null result from the check
                // counts as incomplete, so the file is reinstalled.
                if(existing.HasValue && existing.Value == true && string.Compare(oldLeaflet.ReleaseDate, ioLinkDeviceDescription.ReleaseDate, StringComparison.Ordinal) >= 0) {
                    return InstallationResult.SkippedBecauseNewerVersionsIsAlreadyInstalled;
                }

                // exists but needs an update because newer or some core elements not exist
                installationResult = InstallationResult.Updated;

                // old version will be overwritten, but the leaflet need to be removed
                // otherwise duplicated entries are added to the iddd dictionary file.
                LeafletList.Remove(oldLeaflet);

                // clean up
                Directory.Delete(majorMinorVersionDir, true);
                // The whole revision directory is wiped, including every document version below
                // it, so only the new document version remains.
                Directory.CreateDirectory(majorMinorVersionDir);
            }

            // install the leaflet
            // install the main Iodd to the proper Iodd directory

            string documentVersionDir = Path.Combine(majorMinorVersionDir, ioLinkDeviceDescription.Identifier.DocumentVersion);
            if(!Directory.Exists(documentVersionDir)) {
                Directory.CreateDirectory(documentVersionDir);
            }

            // install main iodd file
            string targetMainFilePath = Path.Combine(documentVersionDir, ioLinkDeviceDescription.FileInfo.Name);
            // Overwrites an existing file. The attributes are reset so a read only source does not
            // make the copy read only, which would block a later delete or overwrite.
            File.Copy(mainFilePath, targetMainFilePath, true);
            File.SetAttributes(targetMainFilePath, FileAttributes.Normal);


            // copy some separate language files

            // search separate lanuagge files
            FileInfo[] languageFiles = IoddReader.SearchLanguageFiles(ioLinkDeviceDescription.FileInfo, IoddReader.StandardLanguageFileFileNameRegex, null);

            // copy them
            foreach(FileInfo languageFileInfo in languageFiles) {
                // Files are flattened into the document version directory under their plain names,
                // so two sources with the same name overwrite each other and the last one wins.
                string fileName = Path.GetFileName(languageFileInfo.FullName);
                string targetLanguageFilePath = Path.Combine(documentVersionDir, fileName);
                File.Copy(languageFileInfo.FullName, targetLanguageFilePath, true);
                File.SetAttributes(targetLanguageFilePath, FileAttributes.Normal);
            }

            // copy related and referenced image files
            foreach(string imageFile in ioLinkDeviceDescription.SearchRelatedImageFiles()) {
                string fileName = Path.GetFileName(imageFile);
                string tgImageFile = Path.Combine(documentVersionDir, fileName);
                File.Copy(imageFile, tgImageFile, true);
                File.SetAttributes(tgImageFile, FileAttributes.Normal);
            }

            // create new leaflet and install it

            options = new IoddReaderOptions {
                IoddSchema = xmlSchema,
                ReadVariablesAbstractions = false,
                ReadProcessDataAbstractions = false,
                ReadEventAbstractions = false,

                // do consider language files, release minimal set of core data
                IgnoreLanguageFiles = false
            };
            // Second read from the installed copy, this time with language files, so the stored
            // entry takes names and file paths from the repository location and not from the
            // source.
            ioLinkDeviceDescription = ioddReader.Read(targetMainFilePath, options);

            // install iodd leaflet
            AddLeaflet(ioLinkDeviceDescription);

            if(installationResult != InstallationResult.Updated) {
                installationResult = InstallationResult.NewlyInstalled;
            }

            return installationResult;
        }

        /// <summary>
        /// Both paths get exactly one trailing separator before the prefix test. Without it
        /// "C:\a\b10" would count as inside "C:\a\b1". The test ignores case. Example: base
        /// "C:\r\310", path "C:\r\310\1.1" gives true, and with allowSame false the base itself
        /// gives false.
        /// </summary>
        private static bool IsInsideDirectory(string baseDirectory, string path, bool allowSame) {
            string basePath = Path.GetFullPath(baseDirectory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if(!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase)) {
                return false;
            }

            return allowSame || fullPath.Length > basePath.Length;
        }

        /// <param name="leaflet"></param>
        /// <param name="ioddSchema">can be null if no schema need/should to be considered</param>
        /// <returns></returns>
        private static bool? CoreElementsOfInstallationExists(IoddLeaflet leaflet, System.Xml.Schema.XmlSchema ioddSchema) {
            // Returns null for "cannot tell" (no leaflet or no path), false when a required file
            // is missing, and true otherwise, including when reading fails.
            if(leaflet == null) {
                return null;
            }

            // get path to main Iodd file
            string mainFilePath = leaflet.MainFilePath;
            if(string.IsNullOrEmpty(mainFilePath)) {
                return null;
            }

            // Iodd flies - more than logo files - necessary for proper operation...
            if(!File.Exists(mainFilePath)) {
                return false;
            }

            // ensure 'leaflet' points to the Iodd in the expected location
            // read minimal core set

            try {
                IoddReader ioddReader = new();
                IoddReaderOptions options = new() {
                    IgnoreLanguageFiles = true,
                    IoddSchema = ioddSchema,
                    LanguageIdForAbstractionModel = IoLinkDescriptionBase.DefaultCulture.TwoLetterISOLanguageName,
                    LanguageIds = null,
                    ReadEventAbstractions = false,
                    ReadProcessDataAbstractions = false,
                    ReadUserInterface = false,
                    ReadVariablesAbstractions = false,
                    ReleaseIodd = false
                };
                // Reads the installed main file again to learn which image files it points to, as
                // resolved by the reader.
                IoLinkDeviceDescription ioLinkDeviceDescription = ioddReader.Read(leaflet.MainFilePath, options);

                // check vendor logo exists
                if(!string.IsNullOrEmpty(ioLinkDeviceDescription.VendorLogoFilePath)) {
                    if(!File.Exists(ioLinkDeviceDescription.VendorLogoFilePath)) {
                        return false;
                    }
                }

                // Each icon and symbol path is checked only once, even when several variants share
                // it.
                if(ioLinkDeviceDescription.DeviceVariants != null) {
                    List<string> imageFiles = new();
                    foreach(DeviceVariant deviceVariant in ioLinkDeviceDescription.DeviceVariants) {
                        if(!string.IsNullOrEmpty(deviceVariant.DeviceIconFilePath)) {
                            if(!imageFiles.Contains(deviceVariant.DeviceIconFilePath)) {
                                if(!File.Exists(deviceVariant.DeviceIconFilePath)) {
                                    return false;
                                }
                                imageFiles.Add(deviceVariant.DeviceIconFilePath);
                            }
                        }

                        if(!string.IsNullOrEmpty(deviceVariant.DeviceSymbolFilePath)) {
                            if(!imageFiles.Contains(deviceVariant.DeviceSymbolFilePath)) {
                                if(!File.Exists(deviceVariant.DeviceSymbolFilePath)) {
                                    return false;
                                }
                                imageFiles.Add(deviceVariant.DeviceSymbolFilePath);
                            }
                        }
                    }
                }


                // ok - no error found
                return true;
            } catch {
                // no Iodd which fits to leaflet at given location
                // however, other versions can still be fine, so it makes no sense to
                // interpreted as "is completly incomplete", it could be better be interpreted as
                // "can not say something about the leaflet."

                // continue with the following code
            }

            // can not tell whether leaflet definition is complete or not
            return true;
        }

        /// <summary>
        /// The installation dictionary does not contain all information about an installed Iodd.
        /// The dictionary abstracts the information.
        /// The information about device names for instance are taken from the english language file.
        /// Hence, this function can not be used to update an Iodd dictionary entry by calling Install again.
        /// </summary>
        /// <param name="leaflet"></param>
        /// <param name="targetDirectory"></param>
        public void Export(IoddLeaflet leaflet, DirectoryInfo targetDirectory) {
            // Copies only the top level files of the main file's directory into the target,
            // overwriting files with the same name. Subdirectories are not copied.
            if(leaflet == null) {
                throw new ArgumentNullException(nameof(leaflet));
            }

            if(string.IsNullOrEmpty(leaflet.DocumentVersion)) {
                throw new ArgumentOutOfRangeException(nameof(leaflet), "DocumentVersion is null or empty.");
            }

            if(targetDirectory == null) {
                throw new ArgumentNullException(nameof(targetDirectory));
            }

            if(!targetDirectory.Exists) {
                throw new DirectoryNotFoundException("Directory not found: " + targetDirectory.FullName);
            }


            // skip errors until a better approach is found
            // it is important the dictionary pointers can not get into conflict with the actual installation

            string iodddir = Path.GetDirectoryName(leaflet.MainFilePath);
            // A missing source directory ends the method silently rather than throwing, so the
            // caller gets no signal that nothing was copied.
            if(iodddir == null) {
                return;
            }

            DirectoryInfo directoryInfo = new(iodddir);
            if(!directoryInfo.Exists) {
                return;
            }

            FileInfo[] filesToCopy = directoryInfo.GetFiles();
            foreach(FileInfo fileInfo in filesToCopy) {
                fileInfo.CopyTo(Path.Combine(targetDirectory.FullName, fileInfo.Name), true);
            }
        }

        /// <summary>
        /// The entry is looked up by vendor, device and revision, so the given leaflet only needs
        /// those three values to match.
        /// </summary>
        public void Delete(IoddLeaflet leaflet) {
            // The installation dictionary does not contain all information about an installed Iodd.
            // The dictionary abstracts the information.
            // The information about device names for instance are taken from the english language file.
            // Hence, this function can not be used to update an Iodd dictionary entry by calling Install again.

            IoddLeaflet installedLeaflet = GetAlreadyInstalledLeaflet(leaflet);
            if(installedLeaflet == null) {
                // nothing in repository to delete
                return;
            }

            // the directory structure is
            // ..\[00000 VendorId]\[00000 DeviceId]\[0.0 MajorMinor]\[1.0.0 DocumentVersion]
            // while deleting a separate installation

            FileInfo fileInfo = new(installedLeaflet.MainFilePath);
            // Refresh drops any cached state, so Exists reflects the disk at this moment.
            fileInfo.Refresh();
            if(!fileInfo.Exists || fileInfo.Directory == null) {
                // OK, nothing to delete!
                return;
            }

            // other programs maybe bring readonly files into the installation directory
            // tag all as normal files
            SetFileAttributes(fileInfo.Directory);

            // delete the directories

            // the current one - the complete one which contains the installation
            DirectoryInfo deleteDirectory = fileInfo.Directory;
            // Files are removed first under a backup, so a locked file restores the others and
            // throws before any directory is removed recursively.
            DeleteMainDirectoryFiles(deleteDirectory);
            // Walks upward removing directories that became empty, and stops at the repository
            // root, at a parent holding files, or at one with other subdirectories. Equals here is
            // case sensitive and ignores trailing separators.
            while(deleteDirectory != null && !deleteDirectory.FullName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).Equals(repoDirectory.FullName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar))) {
                // delete all (leaflet inclusive) installed artifacts of the directory
                deleteDirectory.Delete(true);

                // refresh the parent
                DirectoryInfo parentDirectory = deleteDirectory.Parent;

                // at the end, there are the repo path, the iolink.dictionary and optional existing subrepos
                // don't delete everything

                if(parentDirectory == null) {
                    // nothing more to do, there is no more parent
                    break;
                }

                // refresh directories, there might exist more subfolders
                parentDirectory.Refresh();

                // other installation files can exist (older ones on same device, but another profile revision or other devices from same vendor, aso.)
                if(parentDirectory.GetFiles("*.*").Length > 0) {
                    // Any file in the parent, such as the index file at the root, keeps that
                    // parent and everything above it.
                    break;
                }

                // len'me guess there is at least one subdirectory then
                bool otherInstalledLeafletsExist = false;
                foreach(DirectoryInfo subDirInfo in parentDirectory.GetDirectories("*", SearchOption.TopDirectoryOnly)) {
                    if(subDirInfo.FullName.Equals(deleteDirectory.FullName)) {
                        // ignore same directory, because it is the directory which will be deleted to continue
                        continue;
                    }

                    otherInstalledLeafletsExist = true;
                    break;
                }

                if(otherInstalledLeafletsExist) {
                    break;
                }

                deleteDirectory = parentDirectory;
            }

            // The in-memory list changes only here. The index file still lists the entry until
            // UpdateDictionaryFile runs.
            LeafletList.Remove(installedLeaflet);
        }

        /// <summary>
        /// Recursive. To not fail due to subdirectories setting file attributes will continue.
        /// </summary>
        /// <param name="directory"></param>
        private static void SetFileAttributes(DirectoryInfo directory) {
            // Clears read only and other attributes on the whole tree, so the recursive Delete
            // below does not fail on read only files.
            if(directory == null) {
                return;
            }

            // other programs maybe bring readonly files into the installation directory
            // tag all as normal files
            directory.Refresh();
            if(!directory.Exists) {
                return;
            }

            FileInfo[] fileInfos = directory.GetFiles();
            foreach(FileInfo fileInfo in fileInfos) {
                File.SetAttributes(fileInfo.FullName, FileAttributes.Normal);
            }

            // continue with subdirectories
            DirectoryInfo[] subDirectories = directory.GetDirectories();
            foreach(DirectoryInfo subDirectory in subDirectories) {
                SetFileAttributes(subDirectory);
            }
        }

        /// <summary>
        /// Rewrites the whole index file from LeafletList, replacing any previous content. The
        /// writer is closed in finally even if saving fails.
        /// </summary>
        public void UpdateDictionaryFile() {
            System.Xml.XmlWriterSettings xmlWriterSettings = new() {
                Encoding = System.Text.Encoding.UTF8,
                Indent = true,
                IndentChars = "\t",
                NewLineChars = "\r\n"
            };
            System.Xml.XmlWriter xmlWriter = null;
            try {
                System.Xml.XmlDocument xmlDocument = new();
                System.Xml.XmlDeclaration xmlDeclaration = xmlDocument.CreateXmlDeclaration("1.0", "UTF-8", null);
                xmlDocument.AppendChild(xmlDeclaration);

                System.Xml.XmlElement xmlIoddDictionary = xmlDocument.CreateElement(XmlIoddDictionary);
                xmlDocument.AppendChild(xmlIoddDictionary);

                System.Xml.XmlAttribute xmlAttributeFormat = xmlDocument.CreateAttribute(XmlFormat);
                // Fixed format text of the index file.
                xmlAttributeFormat.Value = "1.0";
                xmlIoddDictionary.Attributes.Append(xmlAttributeFormat);

                System.Xml.XmlAttribute xmlAttributeCreation = xmlDocument.CreateAttribute(XmlCreation);
                xmlAttributeCreation.Value = DateTime.UtcNow.ToString(DateTimeFormatInfo.SortableDateTimePattern);
                xmlIoddDictionary.Attributes.Append(xmlAttributeCreation);

                foreach(IoddLeaflet leaflet in LeafletList) {
                    IoddLeaflet.Write(leaflet, xmlIoddDictionary, xmlDocument);
                }
                xmlWriter = System.Xml.XmlWriter.Create(dictionaryFile.FullName, xmlWriterSettings);
                xmlDocument.Save(xmlWriter);
            } finally {
                xmlWriter?.Close();
            }
        }

        /// <summary>
        /// Delete all files within the directoy at the time of call. The current file/directory will also be deleted.
        /// </summary>
        /// <param name="directoryInfo">May be null</param>
        /// <returns></returns>
        private static void DeleteMainDirectoryFiles(DirectoryInfo directoryInfo) {
            // Deletes only the top level files. On any failure every file is copied back from a
            // temporary backup and the error is thrown again. The backup directory is then removed
            // on a best effort basis.
            if(directoryInfo == null || !directoryInfo.Exists) {
                return;
            }

            // create backups before applying changes, in case file operations not complete during deletion, restore them afterwards
            // non storage extension devices maybe locks some files, if installed into the Iodd directory.
            DirectoryInfo fileBackups = CreateFileBackups(directoryInfo);
            try {
                foreach(FileInfo fileInfo in directoryInfo.GetFiles("*.*", SearchOption.TopDirectoryOnly)) {
                    fileInfo.Delete();
                }
            } catch {
                // restore backup and re-throw, otherwise state could end up in a non loadable, non repairable state.
                RestoreBackups(fileBackups, directoryInfo);
                throw;
            } finally {
                try {
                    // Errors while removing the backup are ignored so they do not hide the
                    // original exception or a successful delete.
                    fileBackups?.Delete(true);
                } catch {
                }
            }
        }

        /// <summary>
        /// Create a duplicate of all files of the given directory.
        /// </summary>
        /// <param name="directoryInfo"></param>
        /// <returns></returns>
        private static DirectoryInfo CreateFileBackups(DirectoryInfo directoryInfo) {
            // The backup is a subdirectory of the directory itself, named Tmp0, Tmp1 and so on,
            // using the first name that does not exist yet.
            if(directoryInfo == null || !directoryInfo.Exists) {
                return null;
            }

            // seek new directory name
            int i = 0;
            while(Directory.Exists(Path.Combine(directoryInfo.FullName, "Tmp" + i.ToString()))) {
                i++;
            }

            // create backup directory

            DirectoryInfo backupDirectory = directoryInfo.CreateSubdirectory("Tmp" + i.ToString());

            // backup
            foreach(FileInfo fileInfo in directoryInfo.GetFiles("*.*", SearchOption.TopDirectoryOnly)) {
                fileInfo.CopyTo(Path.Combine(backupDirectory.FullName, fileInfo.Name), true);
            }

            return backupDirectory;
        }

        /// <summary>
        /// Acts on best effort base. Some individual files may raise an error, ignore them and restore the other.
        /// </summary>
        /// <param name="backupFileDirectory"></param>
        /// <param name="targetDirectoryInfo"></param>
        private static void RestoreBackups(DirectoryInfo backupFileDirectory, DirectoryInfo targetDirectoryInfo) {
            if(backupFileDirectory == null ||
                !backupFileDirectory.Exists ||
                targetDirectoryInfo == null ||
                !targetDirectoryInfo.Exists) {
                return;
            }

            // Copies back with overwrite, so files that were already deleted come back and the
            // ones still present are replaced.
            foreach(FileInfo fileInfo in backupFileDirectory.GetFiles("*.*", SearchOption.TopDirectoryOnly)) {
                if(fileInfo != null && fileInfo.Exists) {
                    try {
                        fileInfo.CopyTo(Path.Combine(targetDirectoryInfo.FullName, fileInfo.Name), true);
                    } catch {
                        // ignore, return with upper scope handling
                    }
                }
            }
        }

        /// <summary>
        /// Matches on VendorId, DeviceId and Revision only, and returns the first match, so
        /// duplicates in the list are never seen.
        /// </summary>
        private IoddLeaflet GetAlreadyInstalledLeaflet(IoLinkDeviceDescription ioLinkDeviceDescription) {
            foreach(IoddLeaflet leaflet in LeafletList) {
                // although it is possible determine existance by DeviceId,MajorRevision,MinorRevision - the beloged to ProfileRevision exist as well
                // do not use fallbacks
                if(leaflet.VendorId == ioLinkDeviceDescription.Identifier.VendorId &&
                    leaflet.DeviceId == ioLinkDeviceDescription.Identifier.DeviceId &&
                    leaflet.Revision == ioLinkDeviceDescription.Identifier.Revision) {
                    return leaflet;
                }
            }

            return null;
        }

        private IoddLeaflet GetAlreadyInstalledLeaflet(IoddLeaflet leaflet) {
            foreach(IoddLeaflet installedLeaflet in LeafletList) {
                // not using fallbacks
                if(installedLeaflet.VendorId == leaflet.VendorId &&
                    installedLeaflet.DeviceId == leaflet.DeviceId &&
                    installedLeaflet.Revision == leaflet.Revision) {
                    return installedLeaflet;
                }
            }

            return null;
        }

        /// <summary>
        /// Any error while loading leaves the entries read so far and is swallowed, so a damaged
        /// index file gives a partial or empty list.
        /// </summary>
        private void LoadFromDictionaryFile() {
            System.Xml.XmlDocument dictionaryDocument = new();

            LeafletList = new List<IoddLeaflet>();

            try {
                string pathfile = Path.Combine(repoDirectory.FullName, DictionaryFileName);

                // load leaflets which are stored in dictionaryFile
                if(!File.Exists(pathfile)) {
                    // nothing to do, maybe nothing installed so far
                    return;
                }

                dictionaryDocument.Load(pathfile);
                // "//Iodd" matches Iodd elements at any depth, and entries that IoddLeaflet.Read
                // rejects with null are skipped.
                System.Xml.XmlNodeList ioddNodeList = dictionaryDocument.SelectNodes("//Iodd");
                if(ioddNodeList != null) {
                    foreach(object ioddNodeAsObject in ioddNodeList) {
                        if(ioddNodeAsObject is System.Xml.XmlElement ioddElement) {
                            // Read leaflet
                            IoddLeaflet leaflet = IoddLeaflet.Read(ioddElement, repoDirectory.FullName);

                            if(leaflet != null) {
                                LeafletList.Add(leaflet);
                            }
                        }
                    }
                }
            } catch {

            }
        }

        private void AddLeaflet(IoLinkDeviceDescription ioLinkDeviceDescription) {
            if(ioLinkDeviceDescription == null) {
                throw new ArgumentNullException(nameof(ioLinkDeviceDescription));
            }

            IoddLeaflet leaflet = IoddLeaflet.GetLeaflet(ioLinkDeviceDescription);

            LeafletList.Add(leaflet);
        }

        public List<IoddLeaflet> LeafletList { get; private set; }
    }
}
