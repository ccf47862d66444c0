/*
 * Uploads a connected 9400's application in one call to Execute: first the active parameter set
 * through the device's upload strategy, then the application files and, where present, the safety
 * files into a fresh temporary folder. The strategy reports progress and errors back through the
 * IParameterSetTransferNotification methods, which forward them to the message handler held only
 * while Execute runs and mark the upload as failed. Abort sets a flag checked after each stage and
 * stops the strategy while it runs. Every outcome ends in a State and one NotifyFinished call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Lanrovel.AddIn.Device9400.DeviceFiles;
using Lanrovel.Engineering;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;
using Lanrovel.Engineering.SafetyEditor.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.Device9400.ApplicationUpload
{
    /// <summary>
    /// Reads back the application of a connected 9400 (declared by no part; written from the device application
    /// upload that writes it into a file): the active parameter set through the device's upload strategy, the files
    /// of the device's application folder (Par000.psf, HWConfig.xml, IdInfo.dat, ...) into an upload folder through
    /// the device file browser, and the files of its safety folder into the subfolder Safety where the safety
    /// parameter file is there.
    /// </summary>
    public class DeviceApplicationUploadTransfer : ITransfer, IParameterSetTransferNotification
    {
        /// <summary>
        /// The application number passed to ReadProjectDirectory when listing the application
        /// folder.
        /// </summary>
        private const int ApplicationNumber = 1;

        public DeviceApplicationUploadTransfer(IDevice device)
        {
            Device = device;
        }

        public IDevice Device { get; }

        public TransferState State { get; private set; }

        public bool IsSequential => false;

        public IEnumerable<IParameterValue> ParameterValues { get; private set; }

        public WriteDeviceApplicationFileOptions ExportOptions { get; set; }

        public DirectoryInfo UploadFolder { get; private set; }

        public DirectoryInfo SafetyFolder { get; private set; }

        /// <summary>
        /// Whether the device's safety folder held a safety parameter file, read into <see cref="SafetyFolder"/>.
        /// </summary>
        public bool HasSafetyData { get; private set; }

        /// <summary>
        /// Whether the device has a parameterised safety option.
        /// </summary>
        public bool DeviceSupportsSafety { get; private set; }

        private ITransferMessageHandler MessageHandler { get; set; }

        private bool IsAborted { get; set; }

        /// <summary>
        /// Set by any NotifyError call; Execute turns it into a failure once the parameter set
        /// upload returns.
        /// </summary>
        private bool HasUploadErrors { get; set; }

        /// <summary>
        /// Held from the strategy lookup until the parameter set is uploaded, so that Abort can
        /// stop the strategy meanwhile.
        /// </summary>
        private IParameterSetUpload ParameterSetUploadStrategy { get; set; }

        public void Execute(ITransferMessageHandler messageHandler)
        {
            // Resets the run state so that one instance can be executed again.
            MessageHandler = messageHandler;
            State = TransferState.InProgress;
            IsAborted = false;
            HasUploadErrors = false;
            HasSafetyData = false;
            ParameterValues = null;
            try
            {
                ParameterSetUploadStrategy = SystemManager.GetService<IDeviceStrategyManager>().GetStrategy<IParameterSetUpload>(Device);
                if (ParameterSetUploadStrategy == null || !ParameterSetUploadStrategy.HasParameterSetUpload)
                {
                    throw new Exception("The device offers no parameter set upload.");
                }

                // Passing this makes the strategy report through NotifyProgress and NotifyError,
                // which set HasUploadErrors.
                ParameterValues = ParameterSetUploadStrategy.UploadParameterSet(this);
                // Cleared so that a later Abort, during the file copies, only sets the flag.
                ParameterSetUploadStrategy = null;
                if (HasUploadErrors)
                {
                    throw new Exception("Uploading the parameter set failed.");
                }

                if (IsAborted)
                {
                    throw new TransferAbortedException();
                }

                var browser = new DeviceFileBrowser();
                // A new GUID-named folder under the temporary directory, so each run writes apart
                // from earlier ones.
                UploadFolder = SystemManager.TemporaryDirectory.CreateSubdirectory(Guid.NewGuid().ToString());
                UploadFiles(browser, browser.ReadProjectDirectory(Device, ApplicationNumber), UploadFolder);
                DeviceSupportsSafety = SystemManager.GetService<ISafetyManager>().HasParameterisedSafetyOption(Device, Engineering.PackageManagement.Contracts.Model.HostApplication.EngSW);
                DeviceDirectory safetyDirectory = browser.ReadSafetyDirectory(Device);
                // Only a listing that contains SafePar.ssf is copied; otherwise HasSafetyData
                // stays false.
                if (safetyDirectory.Contains("SafePar.ssf"))
                {
                    SafetyFolder = UploadFolder.CreateSubdirectory("Safety");
                    UploadFiles(browser, safetyDirectory, SafetyFolder);
                    HasSafetyData = true;
                }

                // An Abort during the file copies does not interrupt them; it takes effect here,
                // after all files are read.
                if (IsAborted)
                {
                    throw new TransferAbortedException();
                }

                messageHandler.NotifyProgress(this, 100, 100, string.Empty);
                State = TransferState.Successful;
            }
            catch (TransferAbortedException)
            {
                // A cancel reports no error, unlike a failure, whose exception message goes to the
                // handler.
                State = TransferState.Cancelled;
            }
            catch (Exception exception)
            {
                State = TransferState.Failed;
                messageHandler.NotifyError(this, exception.Message);
            }

            // Reached on every outcome, since both catches handle the exception; the handler is
            // then dropped, so late notifications from the strategy go nowhere.
            messageHandler.NotifyFinished(this);
            MessageHandler = null;
        }

        /// <summary>
        /// Copies each file of the listing under its own name; the first file that fails stops the
        /// copy with an exception, leaving the files copied before it in the folder.
        /// </summary>
        private static void UploadFiles(DeviceFileBrowser browser, DeviceDirectory directory, DirectoryInfo folder)
        {
            foreach (DeviceFile deviceFile in directory.Files)
            {
                if (!browser.UploadFile(deviceFile, new FileInfo(Path.Combine(folder.FullName, deviceFile.Name))))
                {
                    throw new Exception(deviceFile.DeviceFilePath + ": the file could not be read.");
                }
            }
        }

        public void Abort()
        {
            IsAborted = true;
            ParameterSetUploadStrategy?.Abort();
        }

        public void NotifyProgress(int current, int max, string message)
        {
            MessageHandler?.NotifyProgress(this, current, max, message);
        }

        public void NotifyError(object transferError)
        {
            NotifyErrorPrivate(transferError);
        }

        /// <summary>
        /// Prefixes the parameter's id, e.g. id string P and error E give "P: E"; with no parameter
        /// only the error is sent, and a null result still counts as an upload error with an empty
        /// message.
        /// </summary>
        public void NotifyError(IParameterResult parameterResult)
        {
            object error = parameterResult?.Error;
            if (parameterResult?.Parameter != null)
            {
                error = parameterResult.Parameter.Id.IdString + ": " + parameterResult.Error;
            }

            NotifyErrorPrivate(error);
        }

        private void NotifyErrorPrivate(object transferError)
        {
            HasUploadErrors = true;
            MessageHandler?.NotifyError(this, transferError != null ? transferError.ToString() : string.Empty);
        }
    }
}
