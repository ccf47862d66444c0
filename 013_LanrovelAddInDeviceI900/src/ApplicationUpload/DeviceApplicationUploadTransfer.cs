/*
 * Runs a full application upload synchronously within Execute. The device's upload strategy first
 * reads the parameter set and reports back through this object's notification methods. After that,
 * named files are copied into a new GUID-named folder under the temporary directory: Load always,
 * Safety only for extended-safety devices. Any error report marks the upload as failed. Abort sets
 * a flag that Execute checks only after the parameter upload and after the file reads, and it also
 * forwards to the strategy while one is held. Every run ends in Successful, Cancelled or Failed
 * and then calls NotifyFinished. The message handler is held only while Execute runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Lanrovel.AddIn.DeviceI900.FunctionExtensions.DeviceApplicationFile;
using Lanrovel.AddIn.DeviceI900Base;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.DeviceI900.ApplicationUpload
{
    /// <summary>
    /// Reads back the application of a connected i900 (declared by no part; written from the device application
    /// upload that writes it into a file): the active parameter set through the device's upload strategy, and the
    /// device's files into an upload folder: the parameter set file, its configuration and the PLC archive into
    /// Load, and, where the device has extended safety, the safety parameter and password files into Safety.
    /// </summary>
    public class DeviceApplicationUploadTransfer : ITransfer, IParameterSetTransferNotification
    {
        /// <summary>
        /// Read in this order; names the device does not hold are skipped.
        /// </summary>
        private static readonly string[] LoadFiles = { "PLC_0_0.pprm", "ParSetConfig.cprm", "pta.tar.gz" };
        /// <summary>
        /// Read only when DeviceSupportsSafety is true.
        /// </summary>
        private static readonly string[] SafetyFiles = { "parSafety.i7psf", "SafePWD.pwd" };

        public DeviceApplicationUploadTransfer(IDevice device)
        {
            Device = device;
        }

        public IDevice Device { get; }

        public TransferState State { get; private set; }

        public bool IsSequential => false;

        public IEnumerable<IParameterValue> ParameterValues { get; private set; }

        public bool DeviceSupportsSafety => I900EncodedTypeEquator.IsI900ExtendedSafety(Device);

        /// <summary>
        /// The folder the device's files were read into, with the subfolders Load and Safety.
        /// </summary>
        public DirectoryInfo UploadFolder { get; private set; }

        public WriteDeviceApplicationFileOptions ExportOptions { get; set; }

        private ITransferMessageHandler MessageHandler { get; set; }

        private bool IsAborted { get; set; }

        private bool HasUploadErrors { get; set; }

        private IParameterSetUpload ParameterSetUploadStrategy { get; set; }

        public void Execute(ITransferMessageHandler messageHandler)
        {
            MessageHandler = messageHandler;
            State = TransferState.InProgress;
            // These resets let the same transfer object be executed again.
            IsAborted = false;
            HasUploadErrors = false;
            ParameterValues = null;
            try
            {
                ParameterSetUploadStrategy = SystemManager.GetService<IDeviceStrategyManager>().GetStrategy<IParameterSetUpload>(Device);
                if (ParameterSetUploadStrategy == null || !ParameterSetUploadStrategy.HasParameterSetUpload)
                {
                    throw new Exception(EASYStarter.DeviceI900.Strings.UploadErrorNoStrategy);
                }

                // While this call runs, the strategy calls NotifyProgress and NotifyError on this
                // object, and Abort reaches the strategy through the field.
                ParameterValues = ParameterSetUploadStrategy.UploadParameterSet(this);
                // Once the upload is done, a later Abort only sets the flag.
                ParameterSetUploadStrategy = null;
                // Errors are checked before the abort flag, so an upload that both reported an
                // error and was aborted ends Failed, not Cancelled.
                if (HasUploadErrors)
                {
                    throw new Exception(EASYStarter.DeviceI900.Strings.ParameterSetUploadFailed);
                }

                if (IsAborted)
                {
                    throw new TransferAbortedException();
                }

                // UploadFolder has to be set before ReadFiles, which creates its subfolders inside
                // it.
                UploadFolder = SystemManager.TemporaryDirectory.CreateSubdirectory(Guid.NewGuid().ToString());
                var connection = SystemManager.GetService<IConnectionManager>().GetConnection(Device);
                var deviceFileServices = SystemManager.GetService<IDeviceFileServices>();
                ReadFiles(deviceFileServices, connection, "Load", LoadFiles);
                if (DeviceSupportsSafety)
                {
                    ReadFiles(deviceFileServices, connection, "Safety", SafetyFiles);
                }

                // An abort during the file reads takes effect only after all files have been read.
                if (IsAborted)
                {
                    throw new TransferAbortedException();
                }

                messageHandler.NotifyProgress(this, 100, 100, string.Empty);
                State = TransferState.Successful;
            }
            catch (TransferAbortedException)
            {
                // A cancelled transfer reports no error message.
                State = TransferState.Cancelled;
            }
            catch (Exception exception)
            {
                State = TransferState.Failed;
                // A failed file read arrives here as a message such as the file name, a colon and
                // the device's error.
                messageHandler.NotifyError(this, exception.Message);
            }

            // Both catch blocks handle their exception, so the finish notice goes out in every
            // outcome.
            messageHandler.NotifyFinished(this);
            // Callbacks that arrive after Execute returns find no handler and are dropped.
            MessageHandler = null;
        }

        /// <summary>
        /// Reads the named files of the device into the subfolder; a file the device does not hold is left out.
        /// </summary>
        private void ReadFiles(IDeviceFileServices deviceFileServices, Engineering.Communication.Contracts.Model.IConnection connection, string folderName, IEnumerable<string> fileNames)
        {
            DirectoryInfo folder = UploadFolder.CreateSubdirectory(folderName);
            foreach (string fileName in fileNames)
            {
                var exists = deviceFileServices.FileExists(connection, fileName);
                // A missing file, a null result or a failed existence check all skip the file
                // silently instead of failing the upload.
                if (exists == null || exists.HasError || !exists.ResultObject)
                {
                    continue;
                }

                var content = deviceFileServices.ReadFile(connection, fileName, null);
                if (content.HasError)
                {
                    // Stops the remaining reads; files already written stay in the folder.
                    throw new Exception(fileName + ": " + content.ErrorObject);
                }

                File.WriteAllBytes(Path.Combine(folder.FullName, fileName), content.ResultObject);
            }
        }

        public void Abort()
        {
            IsAborted = true;
            // Outside the parameter upload the field is null, so only the flag is set.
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

        public void NotifyError(IParameterResult parameterResult)
        {
            // A null result gives a null error, which NotifyErrorPrivate sends on as an empty
            // string.
            object error = parameterResult?.Error;
            if (parameterResult?.Parameter != null)
            {
                // Example: a parameter's IdString followed by ": " and the error text.
                error = parameterResult.Parameter.Id.IdString + ": " + parameterResult.Error;
            }

            NotifyErrorPrivate(error);
        }

        private void NotifyErrorPrivate(object transferError)
        {
            // Any report, even one with an empty message, makes Execute fail after the upload.
            HasUploadErrors = true;
            MessageHandler?.NotifyError(this, transferError != null ? transferError.ToString() : string.Empty);
        }
    }
}
