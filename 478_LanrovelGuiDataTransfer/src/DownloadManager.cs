/*
 * Drives a user-guided download to one or more devices through a chain of dialogs. Download shows
 * the selection form and stores the chosen options in Selection and the owner window in Owner;
 * later steps read both, so Download must run first. ImprovedDownload picks a preparation form by
 * download kind, obtains the source (file or offline device), lets the form build a transfer
 * process, asks for an extra confirmation when the form requests it, and runs the process in a
 * progress form. After a successful device application download the first target device is either
 * re-identified (disconnect, delete, optional new login, wait, add again, restore its link) or its
 * transfers' device names are refreshed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using IWin32Window = System.Windows.Forms.IWin32Window;
using System.Windows.Threading;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Model.Abstract;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.Dto;
using Lanrovel.Engineering.Infrastructure.ProgressNotification;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Infrastructure;
using Lanrovel.Engineering.Navigator.Contracts.Services;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Services;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Model;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Engineering.Security.Contracts.Services;
using Lanrovel.Engineering.WpfInfrastructure;
using Lanrovel.Gui.Common.Dialogs;
using Lanrovel.Gui.DeviceToolbox.DeviceSelection;
using Lanrovel.Model.Device;
using Lanrovel.Model.Device.Identification;
using Lanrovel.Model.ProjectManager;
using Lanrovel.Wpf.CommonDialogs.ViewModel;
using Lanrovel.Wpf.CommonDialogs.View;

using Microsoft.Practices.Unity;

namespace Lanrovel.Gui.DataTransfer
{
    public class DownloadManager
    {
        #region Dependency Installed Services

        [Dependency]
        public IDeviceManager DeviceManager { get; set; }

        [Dependency]
        public IOfflineFrameFacade OfflineFrameFacade { get; set; }
	
        [Dependency]
        public IProjectManager ProjectManager { get; set; }

        [Dependency]
        public ISecurityService SecurityService { get; set; }

		[Dependency]
		public IDescriptionManager DescriptionManager { get; set; }

        [Dependency]
        public IConnectionManager ConnectionManager { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// InjectServices is what gives the [Dependency] properties their values; SecurityService,
        /// DescriptionManager and ConnectionManager are still null-checked in places, while the
        /// others are used directly.
        /// </summary>
        public DownloadManager()
        {
            SystemManager.InjectServices(this);
        }

        #endregion

        #region Properties

        private IWin32Window Owner { get; set; }

        private DownloadSelection Selection {get;set;}

        #endregion

        #region Methods

        /// <summary>
        /// Cancel on the selection form ends the download with nothing done beyond storing the
        /// owner. The selection is copied out before the form is disposed, and the device sequence
        /// is materialised once so the form and ImprovedDownload work on the same list.
        /// </summary>
        public void Download(IWin32Window owner, IEnumerable<IDevice> devices)
        {
            this.Owner = owner;
            List<IDevice> deviceList = devices.ToList();

            using (DownloadSelectionForm downloadSelectionForm = new DownloadSelectionForm())
            {
                downloadSelectionForm.Initialize(deviceList, true);
                if (downloadSelectionForm.ShowDialog(owner) == DialogResult.Cancel)
                {
                    return;
                }

                this.Selection = downloadSelectionForm.Selection;
            }

            ImprovedDownload(owner, deviceList);
        }

        /// <summary>
        /// Lets the user pick an offline source device, with offline devices that don't fit the
        /// online targets shown disabled. Returns null when the dialog is not confirmed, which
        /// ImprovedDownload treats as abort. Owner must already be set, because its handle becomes
        /// the WPF window's owner.
        /// </summary>
        private IDevice SelectSourceDevice(IEnumerable<IDevice> devices)
        {
            DeviceSelectionWindow deviceSelectionWindow =
                new DeviceSelectionWindow(null, null, OfflineFrameFacade.OfflineFolderRoot,
                    GetDisabledOfflineDevices(devices), false, false, true);
            new WindowInteropHelper(deviceSelectionWindow).Owner = Owner.Handle;

            if (!deviceSelectionWindow.ShowDialog().GetValueOrDefault())
            {
                return null;
            }

            return deviceSelectionWindow.SelectedDevice;
        }

        /// <summary>
        /// An offline device is disabled as soon as it is incompatible with any one online target;
        /// the break stops checking further targets, which also keeps Dictionary.Add from throwing
        /// on a second entry for the same device. Example: with targets A and B, an offline device
        /// compatible with A but not B is disabled with the type-mismatch text.
        /// </summary>
        private IDictionary<IProjectElement, string> GetDisabledOfflineDevices(IEnumerable<IDevice> onlineDevices)
        {
            Dictionary<IProjectElement, string> disabledOfflineDevices = new Dictionary<IProjectElement, string>();

            ReadOnlyCollection<IDevice> offlineDevices =
                ProjectManager.GetElementsByType<IDevice>(OfflineFrameFacade.OfflineFolderRoot, true);
            List<IDevice> onlineDeviceList = onlineDevices.ToList();

            foreach (var offlineDevice in offlineDevices)
            {
                foreach (var onlineDevice in onlineDeviceList)
                {
                    if (!IsDownloadCompatible(offlineDevice, onlineDevice))
                    {
                        disabledOfflineDevices.Add(offlineDevice, Resources.TypeDoesNotMatchTheSelectedOnlineDevice);
                        break;
                    }
                }
            }

            return disabledOfflineDevices;
        }

        /// <summary>
        /// Null on either side counts as incompatible, and any exception from the compatibility
        /// check is swallowed as incompatible, so callers get a plain yes or no.
        /// </summary>
        internal static bool IsDownloadCompatible(IDevice device1, IDevice device2)
        {
            if (null == device1 || null == device2)
            {
                return false;
            }

            try
            {
                return (SystemManager.GetService<IApplicationLogic>().AreDevicesCompatible(device1, device2));
            }
            catch (Exception)
            {
                // Device is not valid
                return false;
            }
        }

        /// <summary>
        /// Uses the first non-null id as reference and stops at the first differing one; an empty
        /// sequence or a single device yields true. Example: ids X, X, Y return false on the third
        /// device; if the first device yields null the reference stays unset and the next device's
        /// id becomes it.
        /// </summary>
        internal static bool HaveSamePdbId(IEnumerable<IDevice> devices)
        {
            IParameterFileManager parameterFileManager = SystemManager.GetService<IParameterFileManager>();

            string pdbId = null;
            foreach (var device in devices)
            {
                string curPdbId = parameterFileManager.GetPdbId(device);
                if (pdbId == null)
                {
                    pdbId = curPdbId;
                }
                else if (pdbId != curPdbId)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Replaces the device object after a download: the link partner is looked up while the
        /// device still exists, then the user is logged out, the device disconnected and deleted,
        /// credentials are asked for if required, and after a pause the device is added again over
        /// the same connection, re-linked and selected. A null sleep time means 3000 ms.
        /// </summary>
        private void RemoveAndReIdentifyDevice(IWin32Window owner, IConnection connection, IDevice device,
            int? sleepTimeBeforeIdentification, bool reAuthenticationRequest)
        {
            if (!sleepTimeBeforeIdentification.HasValue)
            {
                sleepTimeBeforeIdentification = 3000;
            }
            IDevice linkedDevice = null;
            IDeviceLinks deviceLinks = SystemManager.GetService<IDeviceLinks>();
            if (deviceLinks.HasLink(device))
            {
                linkedDevice = deviceLinks.GetLinkedDevice(device);
            }

            this.SecurityService?.LogOut(device);

            this.ConnectionManager.Disconnect(device);
            SystemManager.GetService<IDeviceManager>().DeleteDevice(device);

            if (reAuthenticationRequest)
            {
                AskForCredentials(owner, connection);
            }

            Cursor.Current = Cursors.WaitCursor;

            // Start own thread for the clock (or use a background worker) instead of Application.DoEvents
            Thread clockThread = null;
            ProgressBarDialog dialog = null;
            var dialogCreated = new ManualResetEvent(false);

            try
            {
                // Blocks the calling thread for the whole pause, before any progress dialog is
                // shown.
                Thread.Sleep(sleepTimeBeforeIdentification.Value);
                IApplicationLogic applicationLogic = SystemManager.GetService<IApplicationLogic>();
                IDevice newDevice;
                try
                {
                    // With a debugger attached no dialog thread is started, so identification runs
                    // without the progress window.
                    if (!Debugger.IsAttached)
                    {
                        // The dialog runs on its own STA thread with its own message loop, so it
                        // stays responsive while this thread blocks in AddDevice; as a background
                        // thread it cannot keep the process alive.
                        clockThread = new Thread(() =>
                        {
                            try
                            {
                                dialog = new ProgressBarDialog();
                            }
                            finally
                            {
                                // Signalled in finally so the wait below is released even if the
                                // dialog constructor throws.
                                dialogCreated.Set();
                            }
                            dialog.SetOwnerFromMainForm();
                            dialog?.ShowDialog();
                        });
                        clockThread.SetApartmentState(ApartmentState.STA);
                        clockThread.IsBackground = true;
                        clockThread.Start();
                    }
                    IDeviceDescription description = null;
                    // A linked device's description is reused only when the selection asks for the
                    // file device description; otherwise null is passed.
                    if (null != linkedDevice && Selection.UseFileDeviceDescriptionOption)
                    {
                        description = SystemManager.GetService<IDescriptionManager>().GetDescription(linkedDevice);
                    }

                    if (!connection.IsOpen)
                    {
                        SystemManager.GetService<ICommunication>().Open(connection);
                    }

                    newDevice = applicationLogic.AddDevice(connection, description, null, null);
                }
                finally
                {
                    // The dialog is closed through its own thread's dispatcher, because a WPF
                    // window can only be touched from the thread that created it; it is awaited
                    // first, so a fast identification cannot leave it open.
                    if (clockThread != null)
                    {
                        dialogCreated.WaitOne();
                    }
                    // Invoke runs Close on the dialog thread, which ends its ShowDialog and lets
                    // the thread finish; if the thread has already stopped there is nothing to
                    // close.
                    if (clockThread != null && clockThread.IsAlive && clockThread.ThreadState != System.Threading.ThreadState.Stopped)
                    {
                        Dispatcher.FromThread(clockThread)?.Invoke(() =>
                        {
                            dialog?.Close();
                            return;
                        });
                    }
                }

                // The link is restored only when both the old partner and the newly added device
                // exist.
                if (null != linkedDevice && null != newDevice)
                {
                    deviceLinks.AddDeviceLink(linkedDevice, newDevice, false);
                }

                SystemManager.GetService<INavigator>().SelectElement(newDevice);
            }
            finally
            {
                // The wait cursor is reset even when identification throws.
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Parameter download takes precedence over device application download; with neither
        /// selected there is no form and the download stops.
        /// </summary>
        private DownloadPreparationForm GetPreparationForm()
        {
            if (this.Selection.IsParameterDownload)
            {
                return new DownloadParameterSetPreparationForm();
            }

            return this.Selection.IsDeviceApplicationDownload ? new DownloadDeviceApplicationPreparationForm() : null;
        }

        /// <summary>
        /// Each early return disposes the preparation form, except the first, where no form was
        /// created.
        /// </summary>
        private void ImprovedDownload(IWin32Window owner, IList<IDevice> deviceList)
        {
            IDevice sourceDevice = null;
            FileInfo sourceFile = null;

            DownloadPreparationForm downloadPreparationForm = this.GetPreparationForm();
            if (downloadPreparationForm == null)
            {
                return;
            }

            if (this.Selection.IsSourceFileSelected)
            {
                sourceFile = downloadPreparationForm.ShowFileBrowserDialog(owner);
            }

            if (this.Selection.IsSourceOfflineDeviceSelected)
            {
                sourceDevice = SelectSourceDevice(deviceList);
                if (null == sourceDevice)
                {
                    downloadPreparationForm.Dispose();
                    return;
                }
            }

            // Continues only with a usable source: a chosen file, or an offline or linked device.
            // Example: file source selected but the browser cancelled gives a null file and, with
            // no device source selected, ends here.
            if (!(this.Selection.IsSourceFileSelected && null != sourceFile) &&
                !this.Selection.IsSourceOfflineDeviceSelected && !this.Selection.IsSourceLinkedDeviceSelected)
            {
                downloadPreparationForm.Dispose();
                return;
            }

            downloadPreparationForm.Initialize(deviceList, this.Selection, sourceFile, sourceDevice);
            downloadPreparationForm.ShowDialog(owner);

            // The extra confirmation appears only when the preparation form supplied text, and
            // only Yes lets the download continue.
            bool additionalConfirmationResult = true;
            if (!string.IsNullOrEmpty(downloadPreparationForm.TextForAdditionalConfirmation))
            {
                AdditionalConfirmationForm additionalConfirmation = new AdditionalConfirmationForm();
                additionalConfirmation.Initialize(downloadPreparationForm.TextForAdditionalConfirmation);
                additionalConfirmationResult = (DialogResult.Yes == additionalConfirmation.ShowDialog(owner));
            }

            if (!additionalConfirmationResult)
            {
                downloadPreparationForm.Dispose();
                return;
            }

            ITransferProcess transferProcess = downloadPreparationForm.TransferProcess;
            // A missing process or one without transfers ends the download without showing the
            // progress form.
            if (transferProcess?.Transfers == null || transferProcess.Transfers.Count <= 0)
            {
                downloadPreparationForm.Dispose();
                return;
            }

            DownloadProgressForm downloadProgressForm = new DownloadProgressForm();
            downloadProgressForm.Initialize(this.Selection, transferProcess, downloadPreparationForm.Title, true);
            downloadProgressForm.ShowDialog(owner);

            // Post-download handling covers only the first device in the list, and only for a
            // successful device application download with a known connection.
            if (this.Selection.IsDeviceApplicationDownload && downloadProgressForm.TransferSuccessful)
            {
                IDevice targetDeviceBeforeDownload = deviceList.First();
                IConnection connection = ConnectionManager?.GetConnection(targetDeviceBeforeDownload);
                if (null != connection)
                {
                    bool needToAuthenticate = DeviceSupportsSecurityAndDeviceAuthenticationIsRequired(connection,
                        targetDeviceBeforeDownload);
                    // Re-identification runs when the preparation form asked for it or the device
                    // now requires authentication; the latter also makes RemoveAndReIdentifyDevice
                    // ask for credentials. Otherwise each transferred device only gets its name
                    // refreshed.
                    if (downloadPreparationForm.ReIdentificationRequest || needToAuthenticate)
                    {
                        RemoveAndReIdentifyDevice(owner, connection, targetDeviceBeforeDownload,
                            downloadPreparationForm.SleepTimeBeforeReIdentification, needToAuthenticate);
                    }
                    else
                    {
                        foreach (var transfer in transferProcess.Transfers)
                        {
                            this.DeviceManager.RefreshDeviceName(transfer.Device);
                        }
                    }
                }
            }

            downloadProgressForm.Dispose();
            downloadPreparationForm.Dispose();
        }

        /// <summary>
        /// Returns false whenever something needed is missing: device, connection, description,
        /// security service or security support. Only an explicit Required result counts; the out
        /// firmware version is not used here.
        /// </summary>
        private bool DeviceSupportsSecurityAndDeviceAuthenticationIsRequired(IConnection connection,
            IDevice targetDeviceBeforeDownload)
        {
            if (targetDeviceBeforeDownload == null || connection == null)
            {
                return false;
            }

            IDeviceDescription targetDeviceDescriptionBeforeDownload = this.DescriptionManager?.GetDescription(
                targetDeviceBeforeDownload);
            if (targetDeviceDescriptionBeforeDownload == null)
            {
                return false;
            }

            if (this.SecurityService == null ||
                !SecurityService.ProvidesSecurityFunctions(targetDeviceBeforeDownload))
            {
                return false;
            }

            Version requiredSecurityFunctionFirmwareVersion;
            CheckIfDeviceAuthenticationIsRequiredResult? result = SecurityService?.DetermineWhetherDeviceAuthenticationIsRequired(connection,
                targetDeviceDescriptionBeforeDownload,
                targetDeviceDescriptionBeforeDownload.Identity.Version, out requiredSecurityFunctionFirmwareVersion);
            return result == CheckIfDeviceAuthenticationIsRequiredResult.Required;
        }

        /// <summary>
        /// Shows a login window without Cancel or Skip. The connection's identity changes only when
        /// the window closes with true and the device isn't skipped; anonymous login is offered
        /// only if the channel is an IChannel2 whose supported modes include AllUsersAllowed.
        /// </summary>
        private static void AskForCredentials(IWin32Window owner, IConnection connection)
        {
            IChannel2 channel2 = connection?.Channel as IChannel2;
            bool allowAnonymousCommunicationUser = channel2 != null &&
                                                   channel2.SupportedLoginModes.HasFlag(LoginMode.AllUsersAllowed);
            var loginViewModel = new LoginViewModel(Resources.PleaseEnterCredentials, allowAnonymousCommunicationUser)
            {
                HideCancel = true,
                HideSkip = true
            };
            var loginWindow = new LoginWindow { DataContext = loginViewModel };
            loginWindow.SetOwner(owner as Form);
            var result = loginWindow.ShowDialog();
            if (!(result.HasValue && result.Value))
            {
                return;
            }

            if (!loginViewModel.SkipDevice)
            {
                switch (loginViewModel.SelectedLoginMode)
                {
                    case SelectableLoginMode.ChangeLogin:
                        // Credentials set by the GUI
                        connection.UserIdentity = new UserIdentity(
                            loginViewModel.Username,
                            loginViewModel.Password);
                        break;
                    case SelectableLoginMode.SelectConnectionProfileLogin:
                        // Credentials set by the channel
                        connection.UserIdentity = null;
                        break;
                    case SelectableLoginMode.LoginAsAnonymousUser:
                        // Anonymous login
                        connection.UserIdentity = new UserIdentity();
                        break;
                }
            }
        }

        #endregion
    }
}
