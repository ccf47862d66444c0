/*
 * Sends an application's changed track files to a controller and then its configuration file. It
 * first requires the local configuration file to exist. It then takes the caller's download
 * information or computes it, and matches each listed file to a track by file name. A failed
 * transfer ends the call with false at once; otherwise the result is that of the configuration
 * file's transfer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Lanrovel.PlcDesigner.CamEditor.Contracts;
using Lanrovel.PlcDesigner.Essential.Contracts.Loader;
using PELTELOR.ElreVia.Core.Online;

namespace Lanrovel.PlcDesigner.CamEditor.Plugin.FileHandler
{
    /// <summary>
    /// The download half of the cam file handler (in no part, written from Upload and the boot
    /// project's copy): the track files the project has and the controller lacks or holds changed,
    /// then the configuration file.
    /// </summary>
    internal partial class CamFileHandler
    {
        public bool Download(IOnlineDevice onlineDevice, Guid guidApplication, bool downloadBootproject, bool onlineChange, FilesDownloadInformation downloadFilesInformations)
        {
            string configFileName = GetPlcProjectConfigurationFileName(guidApplication);
            // Without a local configuration file nothing is sent, not even the tracks.
            if (configFileName == null || !File.Exists(configFileName))
                return false;

            // Passing null makes the handler compute the list itself for this device, application
            // and boot-project flag.
            FilesDownloadInformation information = downloadFilesInformations ?? GetFilesForDownloading(onlineDevice, guidApplication, downloadBootproject);
            List<ITrackFile> tracks = GetTracks(guidApplication);
            foreach (FileInformation fileInformation in information.FileNamesForDownload)
            {
                // Files with no change, or present only on the controller, are skipped; every
                // other change type is sent.
                if (fileInformation.ChangedType == FileInformation.FileChangedType.NoChange ||
                    fileInformation.ChangedType == FileInformation.FileChangedType.NewControllerFile)
                    continue;

                ITrackFile track = tracks.Find(t => t.FileName == fileInformation.FileName);
                // A listed file with no track of that file name is skipped without error.
                if (track == null)
                    continue;

                using (MemoryStream ms = track.GetFileData)
                {
                    // On failure the method returns at once: files already sent stay sent, and the
                    // configuration file is not transferred.
                    if (!APEnvironment.LanrovelEssential.DownUploadManager.DownloadFile((IOnlineDevice3)onlineDevice, null, ms,
                        GetFullTargetFileName(information.TargetDirectory, fileInformation.FileName, guidApplication), ms.Length))
                        return false;
                }
            }

            // The configuration file goes last, after every track file has been sent.
            using (FileStream configStream = new FileStream(configFileName, FileMode.Open, FileAccess.Read))
            {
                return APEnvironment.LanrovelEssential.DownUploadManager.DownloadFile((IOnlineDevice3)onlineDevice, null, configStream,
                    GetFullTargetFileName(information.TargetDirectory, ConfigFileName, guidApplication), configStream.Length);
            }
        }
    }
}
