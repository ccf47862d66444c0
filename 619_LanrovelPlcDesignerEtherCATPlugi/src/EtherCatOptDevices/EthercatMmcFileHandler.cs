/*
 * Handles the two fixed embedded CSV files that belong to a PLC application: marking the project
 * dirty when one changes, downloading them to the connected device, saving them to a folder and
 * checking them at compile time. Each file is found by name under the application's PLC device
 * through ExternalCsvFile, while PlcSettingsReader supplies the target directory and whether the
 * boot suffix is added to the file name. Downloads run synchronously, polling progress every 100
 * ms and updating a lengthy-operation progress dialog.
 */
using System;
using System.Linq;
using System.IO;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ExternalFileObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PlcDesigner.EtherCAT.Plugin.Properties;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.EtherCatOptDevices
{
    internal class EthercatMmcFileHandler
    {
        private const string CsvFileEnding = ".csv";
        private const string BootFileAppendix = "_boot";

        /// <summary>
        /// The two tree names searched for under the PLC device; each one maps to a single file on
        /// download or save.
        /// </summary>
        private readonly ExternalCsvFile[] csvFiles;
        private readonly PlcSettingsReader settingsReader;

        public EthercatMmcFileHandler()
        {
            csvFiles = new ExternalCsvFile[]
                       {
                           new ExternalCsvFile("mmc-0-conf"), new ExternalCsvFile("mmc-0-ident"),
                       };

            settingsReader = new PlcSettingsReader();
        }

        /// <summary>
        /// Falls back to -1 when no engine, project list or primary project is present.
        /// </summary>
        private int PrimaryProjectHandle => APEnvironment.Engine?.Projects?.PrimaryProject?.Handle ?? -1;

        /// <summary>
        /// Marks the primary project dirty when the changed object matches one of the two CSV
        /// files.
        /// </summary>
        public void CheckObjectModified(Guid objectGuid, int projectHandle)
        {
            if (csvFiles.Any(e => e.IsSameCsvFile(objectGuid, projectHandle)))
            {
                APEnvironment.Engine.Projects.PrimaryProject.SetDirty();
            }
        }

        /// <summary>
        /// A failure on either file stops the loop, so a later file is skipped, and the error is
        /// reported once with its full inner-exception chain.
        /// </summary>
        public void DownloadCsvFiles(Guid applicationGuid, bool isBootProject)
        {
            try
            {
                foreach (var externalCsvFile in csvFiles)
                {
                    DownloadSingleCsvFile(applicationGuid, isBootProject, externalCsvFile);
                }
            }
            catch (Exception e)
            {
                APEnvironment.Engine.MessageService.Error(e.GetFullErrorMessage(Resources.ETCCsvDownloadError));
            }
        }

        public void SaveCsvFiles(Guid applicationGuid, string targetFolder)
        {
            try
            {
                foreach (var externalCsvFile in csvFiles)
                {
                    SaveSingleCsvFile(applicationGuid, targetFolder, externalCsvFile);
                }
            }
            catch (Exception e)
            {
                APEnvironment.Engine.MessageService.Error(e.GetFullErrorMessage(string.Format(Resources.ETCCsvSaveFileError, targetFolder)));
            }
        }

        /// <summary>
        /// Has no catch, so exceptions from the lookup reach the caller.
        /// </summary>
        public void VerifyCsvFiles(Guid applicationGuid)
        {
            foreach (var csvFile in csvFiles)
            {
                VerifySingleCsvFile(applicationGuid, csvFile);
            }
        }

        /// <summary>
        /// Streams the bytes to the target path on the online device and blocks until the transfer
        /// ends or is cancelled.
        /// </summary>
        private void DownloadFile(IOnlineDevice3 onlineDevice, byte[] csvData, string fullTargetFileName, string fileName)
        {
            IProgressCallback2 progressCallback = APEnvironment.Engine.StartLengthyOperation() as IProgressCallback2;
            MemoryStream stream = new MemoryStream(csvData, 0, csvData.Length);

            progressCallback.NextTask(string.Format(Resources.ETCCsvStartDownload, fileName), csvData.Length, "bytes");

            // Returns early when there is no online device or the download object does not support
            // IFileDownload2.
            IFileDownload2 fileDownload = onlineDevice?.CreateFileDownload(stream, fullTargetFileName) as IFileDownload2;

            if (fileDownload == null)
            {
                return;
            }

            // The completion callback reports the full length and closes the progress dialog.
            IAsyncResult result = fileDownload.BeginDownload(true, delegate (IAsyncResult res)
            {
                progressCallback.TaskProgress(string.Format(Resources.ETCCsvEndDownload, fileName), csvData.Length);
                progressCallback.Finish();
            }, fileDownload);

            // Polls every 100 ms; for 51200 bytes sent of 102400 scanned, the message receives 50,
            // 100 and 50 (percent), and the percent is 0 while nothing has been scanned.
            while (!result.AsyncWaitHandle.WaitOne(100))
            {
                long sendLength, scanLength;

                fileDownload.GetProgress(result, out DownloadProgress dp, out sendLength, out scanLength);

                string text = string.Format(Resources.LoadMsg, sendLength / 1024, scanLength / 1024, scanLength > 0 ? (sendLength * 100L) / scanLength : 0);
                progressCallback.TaskProgress(text, Convert.ToInt32(sendLength));

                // Keeps waiting while the user has not aborted and the device stays connected;
                // otherwise the transfer is cancelled and the loop waits for the wait handle to
                // signal.
                if (!progressCallback.Aborting && onlineDevice.IsConnected)
                    continue;

                fileDownload.CancelDownload(result);
            }
        }

        /// <summary>
        /// Only a single embedded file is sent; if none is found or it is not embedded, the method
        /// does nothing.
        /// </summary>
        private void DownloadSingleCsvFile(Guid applicationGuid, bool isBootProject, ExternalCsvFile csvFile)
        {
            IExternalFileObject csvObj = csvFile.GetExternalsOfApplication(applicationGuid, PrimaryProjectHandle).SingleOrDefault();

            if (csvObj?.FileReference?.Embedded != true)
                return;

            var data = csvObj.FileReference.GetPhysicalData();

            string fileName = csvFile.NameInTree;

            // The boot suffix is added only for a boot project on a device that reports the boot
            // setting, so "mmc-0-conf" becomes "mmc-0-conf_boot.csv" in the target directory.
            if (isBootProject && settingsReader.GetDeviceSupportsBoot(applicationGuid))
            {
                fileName += BootFileAppendix;
            }

            string fullName = Path.Combine(settingsReader.GetTargetDirectory(applicationGuid), fileName + CsvFileEnding);

            IOnlineDevice3 onlineDevice = APEnvironment.LanrovelUtilities.Online.GetOnlineDeviceFromApplication(applicationGuid) as IOnlineDevice3;
            DownloadFile(onlineDevice, data, fullName, csvFile.NameInTree);
        }

        /// <summary>
        /// Unlike the download, the suffix here depends only on the device setting, not on a
        /// boot-project flag.
        /// </summary>
        private void SaveSingleCsvFile(Guid applicationGuid, string targetFolder, ExternalCsvFile csvFile)
        {
            IExternalFileObject csvObj = csvFile.GetExternalsOfApplication(applicationGuid, PrimaryProjectHandle).SingleOrDefault();

            if (csvObj?.FileReference?.Embedded != true)
                return;

            var data = csvObj.FileReference.GetPhysicalData();

            string fileName = csvFile.NameInTree;

            if (settingsReader.GetDeviceSupportsBoot(applicationGuid))
            {
                fileName += BootFileAppendix;
            }

            // Creates the target folder when missing, so the write does not fail on a new folder
            // path.
            if (!Directory.Exists(targetFolder))
            {
                Directory.CreateDirectory(targetFolder);
            }

            File.WriteAllBytes(Path.Combine(targetFolder, fileName + CsvFileEnding), data);
        }

        /// <summary>
        /// Adds compiler errors when more than one file carries the name or when the single file is
        /// linked rather than embedded; does nothing when the compiler message category is
        /// unavailable.
        /// </summary>
        private void VerifySingleCsvFile(Guid applicationGuid, ExternalCsvFile csvFile)
        {
            IMessageCategory category = APEnvironment.LanrovelUtilities.Messages.GetMessageCompilerCategory();

            if (category == null)
                return;

            var objects = csvFile.GetExternalsOfApplication(applicationGuid, PrimaryProjectHandle);

            if (objects.Count > 1)
            {
                APEnvironment.MessageStorage.AddMessage(category, APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(string.Format(Resources.ETCCsvMultipleFilesError, csvFile.NameInTree), Severity.Error, Guid.Empty));
                return;
            }

            IExternalFileObject csvObj = objects.SingleOrDefault();

            // A missing file or file reference raises no error; only a present but non-embedded
            // file does.
            if (csvObj?.FileReference == null || csvObj.FileReference.Embedded == true)
                return;

            string errorMessage = string.Format(Resources.ETCCsvNotEmbeddedError, csvFile.NameInTree);
            APEnvironment.MessageStorage.AddMessage(category, APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(errorMessage, Severity.Error, Guid.Empty));
        }
    }
}
