/*
 * Imports parameter data between two project devices of the same encoded type when exactly one of
 * the pair is connected. ImportAllData lets the user pick the partner from GetDeviceList and then
 * queues one transfer through the data transfer manager. When the context device is online, it
 * downloads from the selected device. Otherwise it uploads from the selected online device and
 * waits for Apply. ApplyUploadTransferData writes the uploaded values to the target, and
 * ApplySafetyData copies the safety parameter set, its CRC and the download password for either
 * transfer kind.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.DataTransferManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.SafetyEditor.Contracts.Services;
using Lanrovel.Gui.CommonDialogs;
using Lanrovel.Gui.DataTransfer;
using Lanrovel.Gui.FunctionExtensions;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.AddIn.Device8400.FunctionExtensions.Transfers;
using Lanrovel.Gui.Common;

namespace Lanrovel.AddIn.Device8400.FunctionExtensions
{
    public class ImportDataFunctionExtension : IImportDataFunctionExtension, IFunctionStrategy
    {
        /// <summary>
        ///     Gets or sets the context.
        /// </summary>
        public object Context { get; set; }

        #region IImportDataFunctionExtension Implementation

        /// <summary>
        /// Both capability checks return true for any device, including null, so callers never get
        /// a refusal from this extension.
        /// </summary>
        public bool SupportsImportParameterset(IDevice device)
        {
            return true;
        }

        public bool SupportsImportAllData(IDevice device)
        {
            return true;
        }

        public void ImportAllData(System.Windows.Forms.IWin32Window owner, IDevice device)
        {
            // Select a device
            IDevice selectedDevice;
            // The selection dialog is disposed before any transfer starts. Cancelling it, or
            // confirming without a selection, ends the import with nothing changed.
            using (var form = new DeviceSelectionForm())
            {
                form.Text = Strings.SelectAnotherDevice;
                form.Initialize(device, GetDeviceList(device));
                if (form.ShowDialog(owner) != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                selectedDevice = form.SelectedDevice;
            }

            if (selectedDevice == null)
            {
                return;
            }

            // The connection state of the context device sets the direction. If it is connected,
            // the selected offline device is the source and its values are written to the
            // hardware. If it is not connected, the selected device is online and is read from.
            bool deviceInRun = SystemManager.GetService<IConnectionManager>().GetConnection(device) != null;

            // Create a transfer process for the data transfer
            IDataTransferManager dtm = SystemManager.GetService<IDataTransferManager>();
            // A fresh process is created for each import, and the single transfer added below is
            // the only one queued into it here.
            ITransferProcess transferProcess = dtm.CreateTransferProcess();

            // Show transfer dialog
            using (var form = new GenericTransferForm())
            {
                if (deviceInRun)
                {
                    dtm.Add(transferProcess, new DownloadAllDataTransfer(selectedDevice, device));

                    form.Text = Strings.WriteParametersetToDevice;
                    // A download closes the dialog on its own when finished, because there is
                    // nothing left for the user to confirm.
                    form.AutoClose = true;
                }
                else
                {
                    dtm.Add(transferProcess, new UploadAllDataTransfer(selectedDevice, device));

                    form.Text = Strings.ReadDataFromDevice;
                    // An upload keeps the dialog open so the user can review the read data and
                    // confirm with Apply.
                    form.AutoClose = false;
                    form.ApplyButtonText = Strings.Apply;
                    form.ApplyButtonClicked += (sender, args) =>
                    {
                        // CloseDialog takes the result of applying, so a failed write leaves the
                        // dialog open and the user can retry or cancel.
                        args.CloseDialog = ApplyUploadTransferData(args.TransferProcess);
                    };
                }

                form.Initialize(transferProcess);
                form.ShowDialog(owner);

                // Safety data is handled here only after a successful download. The upload path
                // applies it inside ApplyUploadTransferData instead.
                if (deviceInRun && transferProcess.Successful)
                {
                    var safetyManager = SystemManager.GetService<ISafetyManager>();
                    bool hasParameterisedSafetyOption = safetyManager.HasParameterisedSafetyOption(selectedDevice, HostApplication.Engineering);
                    if (hasParameterisedSafetyOption)
                    {
                        // Holds true when the user answers Yes, and only then are safety
                        // parameters copied for each transfer in the process.
                        bool userDeclineTransferOfserSafetyParameters = System.Windows.Forms.MessageBox.Show(
                                owner,
                                Strings.SafetyParameterMessageText,
                                Strings.TransferSafetyParameters,
                                System.Windows.Forms.MessageBoxButtons.YesNo,
                                System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes;

                        if (userDeclineTransferOfserSafetyParameters)
                        {
                            foreach (var transfer in transferProcess.Transfers)
                            {
                                ApplySafetyData(transfer);
                            }
                        }
                    }
                }
            }
        }

        bool ApplyUploadTransferData(ITransferProcess transferProcess)
        {
            // A null process returns false, which leaves the transfer dialog open.
            if (transferProcess == null)
            {
                return false;
            }

            try
            {
                foreach (var transfer in transferProcess.Transfers)
                {
                    UploadAllDataTransfer uploadTransfer = transfer as UploadAllDataTransfer;
                    if (uploadTransfer != null)
                    {
                        //- Write target parameter values
                        var parametersToWrite = new List<Engineering.Parameter.Contracts.Model.IParameterValue>(
                            uploadTransfer.TargetParameterValues.Count);

                        var parameterManager = SystemManager.GetService<IParameterManager>();
                        foreach (var parameterValue in uploadTransfer.TargetParameterValues)
                        {
                            // Values are matched to the target device by parameter id, so each
                            // value read from the source is re-created against the target's own
                            // parameter definition.
                            var parameter = parameterManager.GetParameter(uploadTransfer.TargetDevice, parameterValue.Parameter.Id);
                            if (parameter != null)
                            {
                                var finalValue = parameterManager.CreateParameterValue(parameter, parameterValue.Value);

                                // only write valid parameters, e.g. parameter 6900
                                if (finalValue.IsValid)
                                {
                                    parametersToWrite.Add(finalValue);
                                }
                            }
                        }

                        // All kept values go out in one write call tagged as a change request,
                        // before the safety data of the same transfer is applied.
                        parameterManager.Write(parametersToWrite, ParameterValueDataSource.ChangeRequest);
                        
                        ApplySafetyData(transfer);
                    }
                }

                return true;
            }
            catch (System.Exception ex)
            {
                // Any exception from writing or from the safety calls is traced and shown to the
                // user. Returning false keeps the dialog open.
                SystemManager.GetTracing(this).Exception("ApplyTransferData", ex);
                System.Windows.Forms.MessageBox.Show(
                        Strings.ApplyUploadError,
                        CommonResources.Error,
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Hand);
                return false;
            }
        }

        void ApplySafetyData(ITransfer transfer)
        {
            ISafetyManager safetyManager = SystemManager.GetService<ISafetyManager>();

            UploadAllDataTransfer uploadTransfer = transfer as UploadAllDataTransfer;
            // Upload case: the safety set, CRC and password captured from the source are stored on
            // the target only when TargetSafetyData is present.
            if (uploadTransfer?.TargetSafetyData != null)
            {
                safetyManager.SetSafetyParameterset(uploadTransfer.TargetDevice, uploadTransfer.TargetSafetyData.ParameterSet, uploadTransfer.TargetSafetyData.ParameterSetCrc);
                safetyManager.SetDownloadPassword(uploadTransfer.TargetDevice, uploadTransfer.TargetSafetyData.DownloadPassword);
            }

            DownloadAllDataTransfer downloadTransfer = transfer as DownloadAllDataTransfer;
            // Download case: copies the set, CRC and password from SourceDevice to Device, only
            // when the destination has a parameterised safety option. A transfer of neither kind
            // changes nothing.
            if (downloadTransfer != null && safetyManager.HasParameterisedSafetyOption(downloadTransfer.Device, HostApplication.Engineering))
            {
                byte[] safetyParameterSet = safetyManager.GetSafetyParameterset(downloadTransfer.SourceDevice);
                ulong safetyParameterSetCrc = safetyManager.GetSafetyParametersetCrc(downloadTransfer.SourceDevice);
                safetyManager.SetSafetyParameterset(downloadTransfer.Device, safetyParameterSet, safetyParameterSetCrc);

                byte[] downloadPassword = safetyManager.GetDownloadPassword(downloadTransfer.SourceDevice);
                safetyManager.SetDownloadPassword(downloadTransfer.Device, downloadPassword);
            }
        }

        ICollection<IDevice> GetDeviceList(IDevice baseDevice)
        {
            var deviceList = new List<IDevice>();

            IDeviceManager deviceManager = SystemManager.GetService<IDeviceManager>();
            IDescriptionManager descriptionManager = SystemManager.GetService<IDescriptionManager>();
            IConnectionManager connectionManager = SystemManager.GetService<IConnectionManager>();

            // The encoded type of the base device is the filter key. The comparison below is
            // ordinal and case-sensitive, unlike the prefix tests in the strategy factory.
            IDeviceDescription description = descriptionManager.GetDescription(baseDevice);
            string deviceType = description.Identity.EncodedType;

            bool deviceInRun = connectionManager.GetConnection(baseDevice) != null;

            foreach (IDevice device in deviceManager.Devices)
            {
                description = descriptionManager.GetDescription(device);
                if (deviceType.Equals(description.Identity.EncodedType))
                {
                    bool otherDeviceInRun = connectionManager.GetConnection(device) != null;
                    // Keeps only devices whose connection state differs from the base device, so
                    // the base itself is never listed. Example: with the base offline, device A
                    // online and device B offline, all of the same type, the list holds only A.
                    if (deviceInRun != otherDeviceInRun)
                    {
                        deviceList.Add(device);
                    }
                }
            }

            return deviceList;
        }

        #endregion
    }
}
