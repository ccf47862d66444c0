/*
 * Moves an application's cam and tappet track files between the project and a controller, and
 * works out which of them differ. GetTracks collects the track objects from the motion folders
 * under the application. CreateCamConfigurationFile writes a binary configuration file next to the
 * project, and its name holds the application guid and the newest track change time.
 * GetFileNamesForDownloading compares that file with the controller's configuration file and marks
 * each file as new, changed, unchanged or only on the controller. Upload reads controller bytes
 * back into track objects, and the compare-dialog methods turn each marked file into one
 * difference row.
 */
using System;
using PELTELOR.ElreVia.Core;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using Lanrovel.PlcDesigner.CamEditor.Contracts;
using TrackType = Lanrovel.Motion.Contracts.EditorFacade.TrackType;
using Lanrovel.PlcDesigner.Common;
using Lanrovel.PlcDesigner.Essential.Contracts.Loader;
using Lanrovel.PlcDesigner.Utilities.Contracts;

namespace Lanrovel.PlcDesigner.CamEditor.Plugin.FileHandler
{
    internal partial class CamFileHandler : IFilesHandler, IFilesHandlerProjectControllerDifferences
    {
        #region Constants

        /// <summary>
        /// Subfolder that holds the track files on the target and in a boot directory;
        /// GetFullTargetFileName writes the same folder name as a literal.
        /// </summary>
        private const string CamSubdirectory = "ProfileData";

        #region Config cam file

        /// <summary>
        /// Extension that makes GetFullTargetFileName treat a name as the configuration file, forms
        /// the pattern DeleteConfigFile uses to find old files, and selects the files
        /// DeleteAllFilesInProject removes.
        /// </summary>
        private static readonly string ConfigFileExtension = "ccam";
        /// <summary>
        /// Ends with ConfigFileExtension, so GetFullTargetFileName maps it to the fixed name under
        /// ProfileData.
        /// </summary>
        private static readonly string ConfigFileName = "ProfileDataConfig.ccam";
        /// <summary>
        /// Written as the first four bytes of every configuration file.
        /// </summary>
        private static readonly uint ConfigCamFileVersion = 1;

        /// <summary>
        /// Byte count of the date block in each entry: hour, minute, day and month take one byte
        /// each and the year takes two, so 1+1+1+1+2 = 6.
        /// </summary>
        private static readonly UInt16 SizeConfigFileEntrySetDate = 6;

        #endregion Config cam file

        #endregion Constants

        #region IFilesHandler implementation.

        /// <summary>
        /// Whether this handler applies depends only on the device description flag.
        /// </summary>
        public bool IsSupportedByDevice(IDevDescCustomItemsPlc devDescCustomItemsPlc)
        {
            return devDescCustomItemsPlc.SupportsLanrovelMotionCamFiles;
        }

        /// <summary>
        /// Rebuilds the project-side configuration file from the current tracks. It reports true
        /// even when writing fails, because CreateCamConfigurationFile catches and reports its own
        /// errors.
        /// </summary>
        public bool CreateFiles(Guid guidApplication, CallContextDef.CallContexts callContext,
            IOnlineTargetSupportedFunctions onlineTargetSupportedFunctions)
        {
            List<ITrackFile> tracks = GetTracks(guidApplication);
            CreateCamConfigurationFile(guidApplication, tracks);
            return true;
        }

        /// <summary>
        /// Copies the project configuration file into the boot directory and writes the bytes of
        /// each track into its ProfileData subdirectory.
        /// </summary>
        public bool CreateFilesForBootProject(Guid guidApplication,
            IOnlineTargetSupportedFunctions onlineTargetSupportedFunctions,
            string directoryName)
        {
            try
            {
                // Config
                string fullPlcProjectConfigurationFileName = GetPlcProjectConfigurationFileName(guidApplication);

                // The configuration file name includes the newest track timestamp, so a track
                // changed after the last CreateFiles leads here to false with nothing written.
                if (fullPlcProjectConfigurationFileName == null ||
                    !File.Exists(fullPlcProjectConfigurationFileName))
                    return false;

                string resultDirectoryName = Path.Combine(directoryName, CamSubdirectory);

                if (!Directory.Exists(resultDirectoryName))
                    Directory.CreateDirectory(resultDirectoryName);

                // The name ends with the configuration extension, so the target resolves to
                // directoryName/ProfileData/ProfileDataConfig.ccam, inside the folder created
                // above; an existing copy is overwritten.
                string targetFileName = GetFullTargetFileName(directoryName, ConfigFileName, guidApplication);
                File.Copy(fullPlcProjectConfigurationFileName, targetFileName, true);

                List<ITrackFile> tracks = GetTracks(guidApplication);
                // The names come from GetAllFileNamesFromApplication, which builds them from the
                // same tracks, so the inner search normally finds the track; with duplicate names
                // the first track wins.
                foreach (FileInformation fileInformation in GetAllFileNamesFromApplication(guidApplication))
                {
                    try
                    {
                        GetFullTargetFileName(resultDirectoryName, fileInformation.FileName, guidApplication);
                        MemoryStream ms = null;
                        foreach (ITrackFile track in tracks)
                        {
                            if (fileInformation.FileName == track.FileName)
                            {
                                ms = track.GetFileData;
                                break;
                            }
                        }
                        // A name with no matching track, or a track with no data stream, is
                        // skipped without a message.
                        if (ms != null)
                            File.WriteAllBytes(Path.Combine(resultDirectoryName, fileInformation.FileName), ms.ToArray());
                    }
                    catch (Exception ex)
                    {
                        // A failure for one file is reported and the loop goes on with the next
                        // file.
                        PELTELOR.ElreVia.Core.SystemInstances.Engine.MessageService.Error(
                            "An error occurs in methode CamFileHandler.CreateFilesForBootProject\n\n" +
                            "Error Message:\n" + ex.Message);
                    }
                }
            }
            catch
            {
                // Failures outside the per-file loop, such as creating the directory or copying
                // the configuration file, stop the whole boot export and return false.
                PELTELOR.ElreVia.Core.SystemInstances.Engine.MessageService.Error(Resources.OfflineWriteBootApplicationError);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads files from the controller into the project's track objects. Only files marked
        /// changed or controller-only are fetched; new and unchanged entries are skipped.
        /// </summary>
        public void Upload(IOnlineDevice onlineDevice, Guid guidApplication,
            FilesDownloadInformation uploadFilesInformations)
        {
            try
            {
                List<ITrackFile> tracks = GetTracks(guidApplication);

                foreach (FileInformation fileInformation in uploadFilesInformations.FileNamesForDownload)
                {
                    if (fileInformation.ChangedType != FileInformation.FileChangedType.NewFile &&
                        fileInformation.ChangedType != FileInformation.FileChangedType.NoChange)
                    {
                        string sourceFileName = GetFullTargetFileName(uploadFilesInformations.TargetDirectory, fileInformation.FileName, Guid.Empty);
                        MemoryStream ms = APEnvironment.LanrovelEssential.DownUploadManager.UploadFile(
                            (IOnlineDevice3)onlineDevice,
                            sourceFileName,
                            Resources.UploadCamFile);

                        // A null stream from the upload leaves this file untouched, with no
                        // warning.
                        if (ms != null)
                        {
                            bool success = false;

                            // Files that exist only on the controller are not matched against the
                            // loaded tracks and go straight to the lookup by name below.
                            if (fileInformation.ChangedType != FileInformation.FileChangedType.NewControllerFile)
                            {
                                foreach (ITrackFile track in tracks)
                                {
                                    if (fileInformation.FileName != track.FileName)
                                        continue;

                                    // The track is opened for modification before its content is
                                    // replaced; afterwards it is passed back to SetObject with
                                    // true after a successful update, or false after an exception.
                                    IMetaObject iMetaObject = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToModify(track.MetaObject);
                                    // If the object cannot be opened, success stays false, so the
                                    // lookup by name below runs instead.
                                    if (iMetaObject == null)
                                        break;
                                    try
                                    {
                                        ITrackFile trackFile = iMetaObject.Object as ITrackFile;

                                        // success is set before the content is loaded, so a
                                        // non-track object or a failure while loading still skips
                                        // the lookup by name.
                                        success = true;
                                        if (trackFile != null)
                                        {
                                            trackFile.FileContent = ms.ToArray();
                                            trackFile.InitializeFromFileContent();
                                        }
                                        PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.SetObject(iMetaObject, true);
                                        break;

                                    }
                                    catch (Exception)
                                    {
                                        // The exception is not rethrown here, so the remaining
                                        // files of the upload are still processed.
                                        PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.SetObject(iMetaObject, false);
                                        break;
                                    }
                                }
                            }

                            // Fallback lookup by track name: for example, the file "Cam1.lcp"
                            // gives the name "Cam1", which is searched in the first motion objects
                            // folder of the application.
                            if (!success)
                                // "Track file is not available offline in the loaded project"
                            {
                                IMotionObjectsFolder2 motionObjectsFolder = GetMotionObjectsFolder(guidApplication);
                                LanrovelMotionMessageCategory lanrovelMotionCategory = new LanrovelMotionMessageCategory();
                                // Without a motion objects folder the warning carries an empty
                                // track name.
                                if (motionObjectsFolder == null)
                                {
                                    APEnvironment.MessageStorage.AddMessage(lanrovelMotionCategory, new LanrovelCompilerMessage(string.Format(Resources.TrackFileNotFound, string.Empty), PELTELOR.ElreVia.Core.Messages.Severity.Warning));
                                }
                                else
                                {
                                    string trackName = Path.GetFileNameWithoutExtension(fileInformation.FileName ?? string.Empty);
                                    // A null file name skips the search and is treated as not
                                    // found.
                                    Guid guid = fileInformation.FileName != null ? motionObjectsFolder.FindCamTrackObject(trackName) : Guid.Empty;
                                    if (guid == Guid.Empty)
                                    {
                                        APEnvironment.MessageStorage.AddMessage(lanrovelMotionCategory, new LanrovelCompilerMessage(string.Format(Resources.TrackFileNotFound, trackName), PELTELOR.ElreVia.Core.Messages.Severity.Warning));
                                    }
                                    else
                                    {
                                        // The track is opened by guid in the primary project, not
                                        // through the tracks list read earlier.
                                        IMetaObject iMetaObject = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToModify(PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle, guid);
                                        ITrackFile trackFile = iMetaObject?.Object as ITrackFile;
                                        if (trackFile == null)
                                        {
                                            APEnvironment.MessageStorage.AddMessage(lanrovelMotionCategory, new LanrovelCompilerMessage(string.Format(Resources.TrackFileNotFound, trackName), PELTELOR.ElreVia.Core.Messages.Severity.Warning));
                                        }
                                        else
                                        {
                                            try
                                            {
                                                trackFile.FileContent = ms.ToArray();
                                                trackFile.InitializeFromFileContent();
                                                PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.SetObject(iMetaObject, true);
                                            }
                                            catch (Exception)
                                            {
                                                PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.SetObject(iMetaObject, false);
                                                // Unlike the first path, this exception is rethrown.
                                                // The outer handler reports it and stops processing
                                                // the remaining files.
                                                throw;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any error that reaches here ends the whole upload with a single error message.
                PELTELOR.ElreVia.Core.SystemInstances.Engine.MessageService.Error(
                    "An error occured in method Upload\n\n" +
                    "Error Message:\n" +
                    ex.Message);
            }
        }

        /// <summary>
        /// Reports dirty when no configuration file exists under the current name. Changing any
        /// track alters the newest timestamp in that name, so the application stays dirty until
        /// CreateFiles writes the new file. A null name also counts as dirty, because File.Exists
        /// returns false for null.
        /// </summary>
        public bool IsDirty(Guid guidApplication, CallContextDef.CallContexts callContext)
        {
            string fullSWConfigurationFileName = GetPlcProjectConfigurationFileName(guidApplication);
            if (!File.Exists(fullSWConfigurationFileName))
                return true;
            return false;
        }

        /// <summary>
        /// The download/upload manager receives this handler and calls back into it, for example
        /// GetFileNamesForDownloading and GetAllFileNamesFromApplication.
        /// </summary>
        public FilesDownloadInformation GetFilesForDownloading(IOnlineDevice onlineDevice, Guid guidApplication, bool downloadBootproject)
        {
            return APEnvironment.LanrovelEssential.DownUploadManager.GetFilesForDownloading(
                this,
                onlineDevice,
                guidApplication,
                downloadBootproject);
        }

        /// <summary>
        /// The public overload reads the current tracks itself, so the name follows the project
        /// state at the time of the call.
        /// </summary>
        public string GetPlcProjectConfigurationFileName(Guid guidApplication)
        {
            GetTracks(guidApplication);
            return GetPlcProjectConfigurationFileName(guidApplication, GetTracks(guidApplication));
        }

        private string GetPlcProjectConfigurationFileName(Guid guidApplication, List<ITrackFile> tracks)
        {
            try
            {
                // Uses the last dot of the full project path; a result below 1 (no dot, or a dot
                // at the start) gives null.
                var indexOfPoint = PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Path.LastIndexOf('.');
                if (indexOfPoint < 1)
                    return null;

                // Example: for project path "D:\p\Machine.project", application guid G and newest
                // ticks 5, the name is "D:\p\Machine.G.5.ProfileDataConfig.ccam"; with no tracks
                // the timestamp part is -1.
                long timestamp = GetNewestTimeStamp(tracks);
                return string.Format("{0}.{1}.{2}.{3}",
                    PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Path.Substring(0, indexOfPoint),
                    guidApplication,
                    timestamp,
                    ConfigFileName);
            }
            catch (Exception ex)
            {
                PELTELOR.ElreVia.Core.SystemInstances.Engine.MessageService.Error(ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Maps a file name to its path under ProfileData using forward slashes. A name without a
        /// dot gives null, and any name ending in the configuration extension maps to the fixed
        /// configuration file name.
        /// </summary>
        public string GetFullTargetFileName(string pathProjectDir, string sourceFileName, Guid guidApplication)
        {
            if (sourceFileName.LastIndexOf('.') < 0)
                return null;

            if (sourceFileName.EndsWith(ConfigFileExtension))
                return pathProjectDir + "/ProfileData/" + ConfigFileName;

            return pathProjectDir + "/ProfileData/" + sourceFileName;
        }

        /// <summary>
        /// Compares the project configuration file with the controller's (msConfigurationFile, may
        /// be null). It adds FileInformation objects marked New, Changed or NewControllerFile to
        /// newFilesInformationsForDownload, and puts the indices of controller entries to remove
        /// into filesToDeleteInTarget.
        /// </summary>
        public void GetFileNamesForDownloading(MemoryStream msConfigurationFile, string configFileName,
                                                List<FileInformation> fileNameInfosFromProject,
                                                FilesDownloadInformation newFilesInformationsForDownload,
                                                List<UInt16> filesToDeleteInTarget)
        {
            // With duplicate names the first FileInformation is kept. These same objects are
            // changed below and added to the output list.
            Dictionary<string, FileInformation> fileNameDictionary = new Dictionary<string, FileInformation>(fileNameInfosFromProject.Count);
            foreach (FileInformation fileNameInfoFromProject in fileNameInfosFromProject)
            {
                string name = fileNameInfoFromProject.FileName;
                if (!fileNameDictionary.ContainsKey(name))
                    fileNameDictionary.Add(name,
                                           fileNameInfoFromProject);
            }

            Dictionary<string, ConfigurationFileEntry> configurationFileContentFromTarget = new Dictionary<string, ConfigurationFileEntry>();
            List<String> handledFilesFromTarget = new List<string>();

            if (msConfigurationFile != null)
            {
                // The stream is rewound before reading, whatever position the caller left it at.
                msConfigurationFile.Seek(0, SeekOrigin.Begin);
                APEnvironment.LanrovelEssential.DownUploadManager.ReadContentOfConfigurationFile(msConfigurationFile, configurationFileContentFromTarget);
            }

            Dictionary<string, ConfigurationFileEntry> configurationFileFromProject = new Dictionary<string, ConfigurationFileEntry>();
            // If the project configuration file is missing, no file is marked. The deletion pass
            // below then finds an empty project set and lists every controller entry for deletion.
            if (File.Exists(configFileName))
            {
                using (FileStream fs = new FileStream(configFileName, FileMode.Open))
                    APEnvironment.LanrovelEssential.DownUploadManager.ReadContentOfConfigurationFile(fs, configurationFileFromProject);

                foreach (KeyValuePair<string, ConfigurationFileEntry> entry in configurationFileFromProject)
                {
                    ConfigurationFileEntry configurationFileEntryController = null;
                    if (configurationFileContentFromTarget.TryGetValue(entry.Key, out configurationFileEntryController))
                    {
                        // Equal checksums mean the file is unchanged, and nothing is added for it
                        // in this pass.
                        if (configurationFileEntryController.Checksum != entry.Value.Checksum)
                        {
                            FileInformation fileNameInfo = null;
                            // Configuration entries with no matching track file name in the
                            // application are ignored.
                            if (fileNameDictionary.TryGetValue(entry.Key,
                                                                out fileNameInfo))
                            {
                                // file in project and controller; controller content not equal project content
                                fileNameInfo.ChangedType = FileInformation.FileChangedType.ChangedFile;
                                fileNameInfo.ConfigFileEntryProject = entry.Value;
                                fileNameInfo.ConfigFileEntryControllerOnlyWhenChangedFile = configurationFileEntryController;
                                fileNameInfo.DisplayNameForCompareDialog = fileNameInfo.FileName;
                                newFilesInformationsForDownload.FileNamesForDownload.Add(fileNameInfo);
                            }
                        }
                    }
                    else
                    {
                        FileInformation fileNameInfo = null;
                        if (fileNameDictionary.TryGetValue(entry.Key,
                                                            out fileNameInfo))
                        {
                            // The file is in the project configuration but not in the
                            // controller's, so it has to be sent as a new file.
                            fileNameInfo.ChangedType = FileInformation.FileChangedType.NewFile;
                            fileNameInfo.ConfigFileEntryProject = entry.Value;
                            fileNameInfo.ConfigFileEntryControllerOnlyWhenChangedFile = null;
                            fileNameInfo.DisplayNameForCompareDialog = fileNameInfo.FileName;
                            newFilesInformationsForDownload.FileNamesForDownload.Add(fileNameInfo);
                        }
                    }
                }

                // Second pass over the controller entries: those not already listed become
                // controller-only files, unless the project configuration holds the same checksum.
                foreach (KeyValuePair<string, ConfigurationFileEntry> entry in configurationFileContentFromTarget)
                {
                    bool isAlreadyInList = false;
                    foreach (FileInformation fileInformation in newFilesInformationsForDownload.FileNamesForDownload)
                    {
                        if (fileInformation.FileName.Equals(entry.Value.Name))
                        {
                            isAlreadyInList = true;
                            break;
                        }
                    }
                    if (isAlreadyInList)
                        continue;

                    // file in controller, but not in project
                    FileInformation fileInformationNew = new FileInformation(Guid.Empty, entry.Key) { ChangedType = FileInformation.FileChangedType.NewControllerFile, ConfigFileEntryProject = null, ConfigFileEntryControllerOnlyWhenChangedFile = new ConfigurationFileEntry { Name = entry.Key, Checksum = entry.Value.Checksum, Date = entry.Value.Date } };

                    fileInformationNew.DisplayNameForCompareDialog = fileInformationNew.FileName;

                    ConfigurationFileEntry configurationFileEntryProject = null;
                    if (configurationFileFromProject.TryGetValue(fileInformationNew.FileName, out configurationFileEntryProject))
                    {
                        // This is where unchanged files land. For example, checksum 0x1234 in both
                        // configurations marks the file NoChange, and it is neither listed nor
                        // deleted.
                        if (configurationFileEntryProject.Checksum == entry.Value.Checksum)
                        {
                            fileInformationNew.ConfigFileEntryProject = new ConfigurationFileEntry
                            {
                                Checksum = configurationFileEntryProject.Checksum,
                                Date = configurationFileEntryProject.Date,
                                Name = configurationFileEntryProject.Name
                            };
                            fileInformationNew.ChangedType = FileInformation.FileChangedType.NoChange;
                        }
                    }

                    // Recording the name in the handled list keeps a listed controller-only file
                    // out of the deletion pass below.
                    if (fileInformationNew.ChangedType != FileInformation.FileChangedType.NoChange)
                    {
                        handledFilesFromTarget.Add(fileInformationNew.FileName);
                        newFilesInformationsForDownload.FileNamesForDownload.Add(fileInformationNew);
                    }
                }
            }

            // A controller entry is deleted only when the project configuration lacks its name and
            // it was not listed as a controller-only file; the entry is identified by its index,
            // not its name.
            foreach (ConfigurationFileEntry config in configurationFileContentFromTarget.Values)
            {
                if (!configurationFileFromProject.ContainsKey(config.Name)
                    && !handledFilesFromTarget.Contains(config.Name))
                    filesToDeleteInTarget.Add(config.Index);
            }
        }

        /// <summary>
        /// Builds one FileInformation per cam or tappet track with an empty guid, so duplicate
        /// track file names give duplicate entries.
        /// </summary>
        public List<FileInformation> GetAllFileNamesFromApplication(Guid guidApplication)
        {
            List<ITrackFile> tracks = GetTracks(guidApplication);

            List<FileInformation> fileNameInfos = new List<FileInformation>(tracks.Count);
            foreach (ITrackFile track in tracks)
            {
                FileInformation fileInformation = new FileInformation(Guid.Empty, track.FileName);
                fileNameInfos.Add(fileInformation);
            }

            // The returned list is a new list holding the same FileInformation objects.
            List<FileInformation> fileNameInfosCopy = new List<FileInformation>(fileNameInfos.Count);
            foreach (FileInformation fileNameInfo in fileNameInfos)
                fileNameInfosCopy.Add(fileNameInfo);
            return fileNameInfosCopy;
        }

        /// <summary>
        /// The name is returned unchanged and the flag is always false.
        /// </summary>
        public string GetNewSafetyFileName(string originalFileName, out bool safetyFileExist)
        {
            safetyFileExist = false;
            return originalFileName;
        }

        /// <summary>
        /// Removes the files in the project that carry the configuration extension, through the
        /// utilities service.
        /// </summary>
        public void DeleteAllFilesInProject()
        {
            APEnvironment.LanrovelUtilities.Files.DeleteAllFilesInProjectWithExtensions(new string[] { ConfigFileExtension });
        }

        public int ConfigurationFileTypeOnTarget
        {
            get { return 3; }
        }

        public bool NonSupportSimulationDeviceOnlineChecksum
        {
            get { return true; }
        }

        public bool IsSoftPlcParameterDescriptionFileHandler
        {
            get { return false; }
        }
        #endregion IFilesHandler implementation

        /// <summary>
        /// True when the application has at least one cam or tappet track.
        /// </summary>
        public bool ExistsCamFiles(Guid guidApplication)
        {
            List<ITrackFile> camTracks = GetTracks(guidApplication);

            return camTracks.Count > 0;
        }

        /// <summary>
        /// Scans every direct sub-object of the application that is a motion objects folder and
        /// collects its cam tracks, then its tappet tracks, folder by folder. Guids that do not
        /// resolve to an ITrackFile are skipped. If the application object is not an
        /// IApplicationObject, the list is empty.
        /// </summary>
        private List<ITrackFile> GetTracks(Guid guidApplication)
        {
            List<ITrackFile> tracks = new List<ITrackFile>();

            int projectHandle = PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle;

            IMetaObject applicationObject = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(projectHandle,
                                                                                                    guidApplication);

            IApplicationObject appObj = applicationObject.Object as IApplicationObject;
            if (appObj == null)
                return tracks;

            foreach (Guid subObjGuid in appObj.MetaObject.SubObjectGuids)
            {
                IMotionObjectsFolder motionObjectsFolder = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(
                        projectHandle, subObjGuid).Object as IMotionObjectsFolder;

                if (motionObjectsFolder == null)
                    continue;

                // A null guid array means the folder has no tracks of that type.
                Guid[] camTracks = motionObjectsFolder.GetTrackGuids(TrackType.Cam);
                if (camTracks != null)
                {
                    foreach (Guid guid in camTracks)
                    {
                        ITrackFile trackFile = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(
                                    projectHandle,
                                    guid).Object as ITrackFile;
                        if (trackFile != null)
                        {
                            tracks.Add(trackFile);
                        }
                    }
                }

                Guid[] tappetTracks = motionObjectsFolder.GetTrackGuids(TrackType.Tappet);
                if (tappetTracks != null)
                {
                    foreach (Guid guid in tappetTracks)
                    {
                        ITrackFile trackFile = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(
                                    projectHandle,
                                    guid).Object as ITrackFile;
                        if (trackFile != null)
                        {
                            tracks.Add(trackFile);
                        }
                    }
                }
            }

            return tracks;
        }

        /// <summary>
        /// Returns the first sub-object that implements IMotionObjectsFolder2, or null if there is
        /// none. GetTracks, by contrast, reads every folder.
        /// </summary>
        private IMotionObjectsFolder2 GetMotionObjectsFolder(Guid guidApplication)
        {
            var projectHandle = PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle;
            IApplicationObject appObj = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(projectHandle,
                guidApplication)?.Object as IApplicationObject;

            if (appObj == null)
                return null;

            foreach (Guid subObjGuid in appObj.MetaObject.SubObjectGuids)
            {
                var candidate = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(
                        projectHandle, subObjGuid).Object as IMotionObjectsFolder2;
                if (candidate != null)
                {
                    return candidate;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the largest UTC tick count among the tracks' change times, or -1 when the list
        /// is empty. For example, tracks changed at ticks 100 and 250 give 250.
        /// </summary>
        private long GetNewestTimeStamp(List<ITrackFile> trackFiles)
        {
            long timeStamp = -1;

            foreach (ITrackFile trackFile in trackFiles)
            {
                if (trackFile.DataLastChanged.ToUniversalTime().Ticks > timeStamp)
                    timeStamp = trackFile.DataLastChanged.ToUniversalTime().Ticks;
            }

            return timeStamp;
        }

        /// <summary>
        /// Layout: version (4 bytes), a checksum slot first filled with zero (4 bytes), entry count
        /// (4 bytes), then one entry per track, all in BitConverter's machine byte order. Any
        /// exception is reported, and no file is written.
        /// </summary>
        private void CreateCamConfigurationFile(Guid guidApplication, List<ITrackFile> tracks)
        {
            try
            {
                List<byte> baConfigCamFile = new List<byte>();
                baConfigCamFile.AddRange(BitConverter.GetBytes(ConfigCamFileVersion));
                baConfigCamFile.AddRange(BitConverter.GetBytes(Convert.ToUInt32(0)));
                baConfigCamFile.AddRange(BitConverter.GetBytes(Convert.ToUInt32(tracks.Count)));

                foreach (ITrackFile configurationFileTrackFile in tracks)
                {
                    string fileName = configurationFileTrackFile.FileName;
                    // Characters outside ASCII become '?' in the stored name.
                    byte[] baFileName = new System.Text.ASCIIEncoding().GetBytes(fileName);

                    // The entry size covers checksum, name, terminating zero and date, but not the
                    // two-byte size field itself. For example, "Cam1.lcp" gives 8+4+1+6 = 19; a
                    // size above 65535 makes Convert.ToUInt16 throw, which the catch below
                    // reports.
                    UInt16 sizeConfigCamFileEntry = Convert.ToUInt16(baFileName.Length + sizeof(UInt32) + sizeof(byte)); //FileName + Checksum + terminating zero
                    sizeConfigCamFileEntry += SizeConfigFileEntrySetDate;

                    // Order within an entry: size, checksum, name bytes, zero terminator, then the
                    // date block.
                    baConfigCamFile.AddRange(BitConverter.GetBytes(sizeConfigCamFileEntry));
                    baConfigCamFile.AddRange(BitConverter.GetBytes(configurationFileTrackFile.Checksum));
                    baConfigCamFile.AddRange(baFileName);
                    baConfigCamFile.Add(0x00);

                    // The date is stored in UTC to the minute; seconds are dropped.
                    DateTime dateTime = configurationFileTrackFile.DataLastChanged.ToUniversalTime();
                    baConfigCamFile.Add(Convert.ToByte(dateTime.Hour));
                    baConfigCamFile.Add(Convert.ToByte(dateTime.Minute));
                    baConfigCamFile.Add(Convert.ToByte(dateTime.Day));
                    baConfigCamFile.Add(Convert.ToByte(dateTime.Month));
                    baConfigCamFile.AddRange(BitConverter.GetBytes(Convert.ToUInt16(dateTime.Year)));
                }

                // Checksum
                byte[] baResult = baConfigCamFile.ToArray();
                // The checksum is taken over the whole buffer while bytes 4 to 7 are still zero,
                // then copied into those bytes. The stored value is thus the checksum of the file
                // with that slot cleared.
                byte[] baSize = BitConverter.GetBytes(APEnvironment.LanrovelUtilities.Checksum32Bit(baResult));
                for (int i = 0; i < sizeof(UInt32); i++)
                    baResult[i + sizeof(UInt32)] = baSize[i];


                // Files for this application with any earlier timestamp are removed first, so the
                // new name does not pile up beside older ones.
                DeleteConfigFile(guidApplication);
                // A null name from GetPlcProjectConfigurationFileName makes the FileStream
                // constructor throw, and the catch below reports it.
                FileStream fileStream = new FileStream(
                    GetPlcProjectConfigurationFileName(guidApplication, tracks),
                    FileMode.Create);
                BinaryWriter bw = new BinaryWriter(fileStream);
                bw.Write(baResult);
                bw.Close();
                fileStream.Close();
                fileStream.Dispose();
            }
            catch (Exception ex)
            {
                PELTELOR.ElreVia.Core.SystemInstances.Engine.MessageService.Error(ex.Message);
            }
        }

        /// <summary>
        /// Deletes files in the project directory that match "&lt;project
        /// name&gt;.&lt;guid&gt;*.ccam". For example, "Machine.project" gives the pattern
        /// "Machine.&lt;guid&gt;*.ccam", because the substring keeps the dot.
        /// </summary>
        private void DeleteConfigFile(Guid guidApplication)
        {
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Path);

            int indexOfPoint = fileInfo.Name.LastIndexOf('.');
            if (indexOfPoint < 1)
                return;

            string projectWithoutExtension = fileInfo.Name.Substring(0, indexOfPoint + 1);
            string tmp = string.Format("{0}{1}*.{2}", projectWithoutExtension,
                                                      guidApplication,
                                                      ConfigFileExtension);
            List<string> fileNames = new List<string>(Directory.GetFiles(fileInfo.DirectoryName, tmp));
            foreach (string fileName in fileNames)
            {
                if (!File.Exists(fileName)) continue;
                try
                {
                    System.IO.File.Delete(fileName);
                }
                catch
                {
                    // The compiler message category is used when there is one; otherwise the LES
                    // adapter's category is used.
                    IMessageCategory localDeployLogCategory =
                        APEnvironment.LanrovelUtilities.Messages.GetMessageCompilerCategory() ??
                        APEnvironment.LanrovelLesAdapter.LesMessageCategory;

                    PELTELOR.ElreVia.Core.SystemInstances.MessageStorage.AddMessage(localDeployLogCategory,
                        APEnvironment.LanrovelLesAdapter.CreateLesMessage(
                            string.Format(Resources.FileDeleteError, fileName), PELTELOR.ElreVia.Core.Messages.Severity.Error,
                            guidApplication));
                }
            }
        }

        public bool DoDownloadBeforeApplication
        {
            get { return false; }
        }

        /// <summary>
        /// Makes one difference row for each file the manager reports. Each row holds the
        /// configuration file name and target directory that Download and Upload later use to
        /// rebuild the transfer information. The list is empty when there is nothing to transfer.
        /// </summary>
        public List<IProjectControllerDifference> GetDifferenceBetweenProjectAndController(IOnlineDevice onlineDevice, Guid guidApplication, bool downloadBootProject,
            CallContextDef.CallContexts callContext)
        {
            List<IProjectControllerDifference> projectControllerDifferences = new List<IProjectControllerDifference>();

            FilesDownloadInformation fileInformations = GetFilesForDownloading(onlineDevice, guidApplication, downloadBootProject);
            if (fileInformations == null ||
                fileInformations.FileNamesForDownload == null ||
                fileInformations.FileNamesForDownload.Count <= 0)
                return projectControllerDifferences;

            foreach (FileInformation fileInformation in fileInformations.FileNamesForDownload)
            {
                ProjectControllerDifference projectControllerDifference =
                    new ProjectControllerDifference
                    {
                        FileHandler = this,
                        ConfigFileName = fileInformations.ConfigFileName,
                        TargetDirectory = fileInformations.TargetDirectory,
                        ProjectControllerDifferenceInformation = new ProjectControllerDifferenceInformation(fileInformation),
                    };

                projectControllerDifferences.Add(projectControllerDifference);
            }

            return projectControllerDifferences;
        }

        /// <summary>
        /// Fills the compare-dialog texts. The type comes from the display name: a name ending in
        /// ".LCP" (any case) is a cam track, other names are tappet tracks, and a missing name
        /// gives the generic motion track text.
        /// </summary>
        public void GetRowInformation(IProjectControllerDifference projectControllerDifference, out string typeDescription, out string name, out string projectContent, out string controllerContent)
        {
            name = "";
            projectContent = "";
            controllerContent = "";

            if (((ProjectControllerDifferenceInformation)projectControllerDifference.ProjectControllerDifferenceInformation).FileInformation.DisplayNameForCompareDialog != null)
            {
                typeDescription = ((ProjectControllerDifferenceInformation)projectControllerDifference.ProjectControllerDifferenceInformation).FileInformation.DisplayNameForCompareDialog.ToUpper().EndsWith(".LCP")
                        ? Resources.DownloadUploadFileTypeCamTrack
                        : Resources.DownloadUploadFileTypeTappetTrack;

                name = ((ProjectControllerDifferenceInformation)projectControllerDifference.ProjectControllerDifferenceInformation).FileInformation.DisplayNameForCompareDialog;
            }
            else
                typeDescription = Resources.MotionTrack;

            FileInformation fileInformation = ((ProjectControllerDifferenceInformation)projectControllerDifference.ProjectControllerDifferenceInformation).FileInformation;
            if (fileInformation.ConfigFileEntryProject != null)
            {
                // Zero ticks means no date was recorded, and the unknown-date text is shown.
                if (fileInformation.ConfigFileEntryProject.Date.Ticks != 0)
                {
                    CultureInfo ci = System.Globalization.CultureInfo.CurrentUICulture;
                    // Uses the first of the culture's general 'g' date-time formats, after
                    // converting the date to local time.
                    string[] dateString = fileInformation.ConfigFileEntryProject.Date.ToLocalTime().GetDateTimeFormats('g', ci);
                    projectContent = Resources.DownloadUploadCreate + ": " + dateString[0];
                }
                else
                    projectContent = Resources.DownloadUploadDateIsUnknown;
            }

            // The controller column is filled only for changed or controller-only files that carry
            // a date; otherwise it stays empty.
            if (fileInformation.ChangedType == FileInformation.FileChangedType.ChangedFile &&
                fileInformation.ConfigFileEntryControllerOnlyWhenChangedFile != null)
            {
                if (fileInformation.ConfigFileEntryControllerOnlyWhenChangedFile.Date.Ticks != 0)
                {
                    IFormatProvider ci = System.Globalization.CultureInfo.CurrentUICulture;
                    string[] dateString =
                        fileInformation.ConfigFileEntryControllerOnlyWhenChangedFile.Date.ToLocalTime()
                            .GetDateTimeFormats('g', ci);
                    controllerContent = Resources.DownloadUploadCreate + ": " + dateString[0];
                    return;
                }
            }

            if (fileInformation.ChangedType == FileInformation.FileChangedType.NewControllerFile &&
                fileInformation.ConfigFileEntryControllerOnlyWhenChangedFile != null)
            {
                if (fileInformation.ConfigFileEntryControllerOnlyWhenChangedFile.Date.Ticks != 0)
                {
                    IFormatProvider ci = System.Globalization.CultureInfo.CurrentUICulture;
                    string[] dateString =
                        fileInformation.ConfigFileEntryControllerOnlyWhenChangedFile.Date.ToLocalTime()
                            .GetDateTimeFormats('g', ci);
                    controllerContent = Resources.DownloadUploadCreate + ": " + dateString[0];
                    return;
                }
            }
        }

        /// <summary>
        /// No detail dialog is offered for these rows, and ShowDetailDialog does nothing.
        /// </summary>
        public bool GetDetailEnableState(IProjectControllerDifference projectControllerDifference)
        {
            return false;
        }

        public void ShowDetailDialog(IOnlineDevice onlineDevice, IProjectControllerDifference projectControllerDifference)
        {
        }

        /// <summary>
        /// Collects the rows owned by this handler, takes the configuration name and target
        /// directory from the first row that has them, and passes the files to the five-argument
        /// Download overload.
        /// </summary>
        public void Download(IOnlineDevice onlineDevice, Guid guidApplication, IOnlineTargetSupportedFunctions onlineTargetSupportedFunctions, List<IProjectControllerDifference> projectControllerDifferences)
        {
            List<FileInformation> fileInformations = new List<FileInformation>();
            string configFileName = null;
            string targetDirectory = null;

            foreach (IProjectControllerDifference projectControllerDifference in projectControllerDifferences)
            {
                if (projectControllerDifference.FileHandler == this)
                {
                    if (configFileName == null)
                        configFileName = projectControllerDifference.ConfigFileName;

                    if (targetDirectory == null)
                        targetDirectory = projectControllerDifference.TargetDirectory;

                    fileInformations.Add(((ProjectControllerDifferenceInformation)projectControllerDifference.ProjectControllerDifferenceInformation).FileInformation);
                }
            }

            // When no row belongs to this handler, nothing is downloaded.
            if (fileInformations.Count <= 0)
                return;

            FilesDownloadInformation fileInformation = new FilesDownloadInformation
            {
                FileHandler = this,
                ConfigFileName = configFileName,
                TargetDirectory = targetDirectory,
                FileNamesForDownload = fileInformations,
            };

            Download(onlineDevice, guidApplication, false, true, fileInformation);
        }

        /// <summary>
        /// Mirrors the row collection of Download, then runs the file-based Upload above on the
        /// selected files.
        /// </summary>
        public void Upload(IOnlineDevice onlineDevice, Guid guidApplication, IOnlineTargetSupportedFunctions onlineTargetSupportedFunctions, List<IProjectControllerDifference> projectControllerDifferences)
        {
            List<FileInformation> fileInformations = new List<FileInformation>();
            string configFileName = null;
            string targetDirectory = null;

            foreach (IProjectControllerDifference projectControllerDifference in projectControllerDifferences)
            {
                if (projectControllerDifference.FileHandler == this)
                {
                    if (configFileName == null)
                        configFileName = projectControllerDifference.ConfigFileName;

                    if (targetDirectory == null)
                        targetDirectory = projectControllerDifference.TargetDirectory;

                    fileInformations.Add(((ProjectControllerDifferenceInformation)projectControllerDifference.ProjectControllerDifferenceInformation).FileInformation);
                }
            }

            if (fileInformations.Count <= 0)
                return;

            FilesDownloadInformation fileInformation = new FilesDownloadInformation
            {
                FileHandler = this,
                ConfigFileName = configFileName,
                TargetDirectory = targetDirectory,
                FileNamesForDownload = fileInformations,
            };

            Upload(onlineDevice, guidApplication, fileInformation);
        }
    }
}
