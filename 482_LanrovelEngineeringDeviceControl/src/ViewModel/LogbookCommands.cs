/*
 * Builds the commands a logbook view binds to: export to file, delete on the device, error reset,
 * refresh, and help for one entry. The constructor decides once whether the device is view-only
 * and folds that into the CanExecute lambdas. Otherwise those lambdas read live state from the
 * shared LogbookViewModel: the reading flag, connection state, item presence and selection.
 * Because that state changes outside this class, the view model has to call
 * RaiseCanExecuteCommands so bound controls re-query the commands. Most services are fetched from
 * SystemManager only at the moment they are used.
 */
using System;
using System.Globalization;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Messaging;
using System.Text;
using System.Windows;
using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Services;
using Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.ViewModel.Filter;
using Lanrovel.Engineering.Device.Contracts.Services;
using DorsaVo;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model;
using Lanrovel.Engineering.HelpManager.Contracts.Services;
using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.Security.Contracts;
using Lanrovel.Engineering.Security.Contracts.Model;
using Lanrovel.Engineering.Security.Contracts.Services;
using Lanrovel.Engineering.WpfInfrastructure;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using Microsoft.Win32;
using Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.Properties;
using Lanrovel.Engineering.Infrastructure.DateAndTime;
using Lanrovel.Engineering.Infrastructure.ProgressNotification;
using ApplicationSwitches = Lanrovel.Engineering.ApplicationController.Contracts.Services.ApplicationSwitches;

namespace Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.ViewModel
{
    public class LogbookCommands
    {
        private readonly IDevice device;
        private readonly LogbookViewModel logbookViewModel;
        /// <summary>
        /// May be null; the constructor then builds Delete and Reset commands without a user-right
        /// check.
        /// </summary>
        private readonly ISecurityService securityService;

        public LogbookCommands(IDevice device, LogbookViewModel logbookViewModel)
        {
            this.device = device;
            this.logbookViewModel = logbookViewModel;
            this.securityService = SystemManager.GetService<ISecurityService>();

            var applicationSwitches = SystemManager.GetService<ApplicationController.Contracts.Services.IApplicationController>();
            bool viewOnly;
            // Viewer mode forces view-only without consulting write-access protection.
            if (applicationSwitches != null && applicationSwitches.Switches.HasFlag(ApplicationSwitches.Viewer))
            {
                viewOnly = true;
            }
            else
            {
                var watpService = SystemManager.GetService<IWriteAccessProtectionManager>();
                // A missing protection service counts as unprotected; otherwise any state other
                // than 0 makes the device view-only, e.g. 0 gives false and 1 gives true.
                viewOnly = watpService != null && watpService.GetWriteAccessProtectionState(device) != 0;
            }

            // no securityService?
            if (this.securityService == null)
            {
                // Without a security service, delete and reset only need: no read in progress,
                // connected, not view-only, and at least one item.
                DeleteCommand = new DelegateCommand(DeleteLogbookAtDevice, () => !this.logbookViewModel.ReadingLogbook && this.logbookViewModel.ConnectionState == ConnectionState.Connected && !viewOnly && this.logbookViewModel.LogbookHasItems);
                ResetErrorCommand = new DelegateCommand(ResetError, () => !this.logbookViewModel.ReadingLogbook && this.logbookViewModel.ConnectionState == ConnectionState.Connected && !viewOnly && this.logbookViewModel.LogbookHasItems);
            }
            else
            {
                // Delete requires ActivityParameterEditor, while reset requires
                // ActivityUserManagment; the rights are checked every time CanExecute is
                // evaluated, not once here.
                DeleteCommand = new DelegateCommand(DeleteLogbookAtDevice, () => !this.logbookViewModel.ReadingLogbook && this.logbookViewModel.ConnectionState == ConnectionState.Connected && securityService.IsUserRightActive(device, UserRight.ActivityParameterEditor) && !viewOnly && this.logbookViewModel.LogbookHasItems);
                ResetErrorCommand = new DelegateCommand(ResetError, () => !this.logbookViewModel.ReadingLogbook && this.logbookViewModel.ConnectionState == ConnectionState.Connected && securityService.IsUserRightActive(device, UserRight.ActivityUserManagment) && !viewOnly && this.logbookViewModel.LogbookHasItems);
            }
            // Export needs no connection because it writes the items already loaded; it only needs
            // no read in progress and at least one item.
            ExportCommand = new DelegateCommand(ExportLogbook, () => !this.logbookViewModel.ReadingLogbook && this.logbookViewModel.LogbookHasItems);
            // Exactly one selected item is required; a null selection gives null, which is not
            // equal to 1, so help is disabled.
            HelpCommand = new DelegateCommand(ShowHelp, () => (this.logbookViewModel.SelectedItems?.Count == 1));
            // Unlike Delete and Reset, refresh ignores view-only mode and the item count.
            RefreshCommand = new DelegateCommand(this.logbookViewModel.UpdateLogbook, () => !this.logbookViewModel.ReadingLogbook && this.logbookViewModel.ConnectionState == ConnectionState.Connected);

        }

        public DelegateCommand ExportCommand { get; }

        public DelegateCommand DeleteCommand { get; }

        public DelegateCommand HelpCommand { get; }

        public DelegateCommand RefreshCommand { get; }

        public DelegateCommand ResetErrorCommand { get; }

        /// <summary>
        /// Bound controls only re-evaluate the CanExecute lambdas when CanExecuteChanged is raised,
        /// so this must run after the view model's reading flag, connection, items or selection
        /// change.
        /// </summary>
        internal void RaiseCanExecuteCommands()
        {
            ExportCommand.RaiseCanExecuteChanged();
            DeleteCommand.RaiseCanExecuteChanged();
            HelpCommand.RaiseCanExecuteChanged();
            RefreshCommand.RaiseCanExecuteChanged();
            ResetErrorCommand.RaiseCanExecuteChanged();
        }

        private void ExportLogbook()
        {
            // The filter string holds description|pattern pairs for .log, .csv and all files.
            var saveFileDialog = new SaveFileDialog
            {
                Title = Resources.ExportLogbookFileDialog,
                Filter = "*.log|*.log|*.csv|*.csv|*.*|*.*",
                RestoreDirectory = true
            };

            // Cancelling returns false and leaves without creating a file.
            if (saveFileDialog.ShowDialog() == false)
                return;

            ExportLogbookFile(saveFileDialog.FileName);
        }

        /// <summary>
        /// Writes four header lines, a semicolon-separated caption line, and one line per
        /// IMergedLogbookItem. Other item types are skipped.
        /// </summary>
        private void ExportLogbookFile(string filename)
        {
            // The file is created inside the try block, so an exception from File.CreateText is
            // caught by the handler below.
            StreamWriter fileStreamWriter = null;

            try
            {
                fileStreamWriter = File.CreateText(filename);
                var logbookLine = new StringBuilder();

                //Prepare header
                var connectionManager = SystemManager.GetService<IConnectionManager>();
                // Any exception after the file is created, including one from a null service, ends
                // in the catch below and leaves the partly written file on disk.
                var parameterManager = SystemManager.GetService<IParameterManager>();

                // Keeps the "not read" text unless the device is connected, the time parameter
                // exists and reading it succeeds.
                var deviceTime = Resources.CurrentDeviceTimeNotRead;
                if (connectionManager.GetConnectionState(device) == ConnectionState.Connected)
                {
                    // Check if parameter exists.
                    IParameter timeParameter = parameterManager.GetParameter(device, new IndexId(0x245B, 0x02));
                    // A null result means the device has no such parameter, and the read is
                    // skipped.
                    if (timeParameter != null)
                    {
                        var result = parameterManager.Read(timeParameter);

                        if (result.HasError == false)
                        {
                            deviceTime = result.ParameterValue.ValueText;
                        }
                    }
                }

                // Each resource string is used as a composite format whose {0} receives the value.
                fileStreamWriter.WriteLine(Resources.DeviceName, device.DisplayName);
                fileStreamWriter.WriteLine(Resources.CurrentDeviceTime, deviceTime);
                fileStreamWriter.WriteLine(Resources.CurrentTime, DateTime.Now.ToString(DateTimeFormatInfo.CurrentInfo));
                fileStreamWriter.WriteLine(Resources.CurrentTimeZone, LocalizedTimeZoneName.GetLocalizedName(TimeZone.CurrentTimeZone, CultureSettings.Language));

                //Prepare header
                logbookLine.Append($"{Resources.EntryNumberCaption};");
                logbookLine.Append($"{Resources.TimeCaption};");
                logbookLine.Append($"{Resources.CounterCaption};");
                logbookLine.Append($"{Resources.SeverityCaption};");
                logbookLine.Append($"{Resources.EventIdCaption};");
                logbookLine.Append($"{Resources.EventTextCaption};");
                logbookLine.Append($"{Resources.ComponentNameCaption};");
                logbookLine.Append($"{Resources.ComponentTypeCaption};");
                logbookLine.Append($"{Resources.LayerCaption};");
                // The last caption has no trailing separator, giving ten columns joined by nine
                // semicolons.
                logbookLine.Append($"{Resources.TargetGroupCaption}");

                fileStreamWriter.WriteLine(logbookLine.ToString());

                // SourceCollection is the view's underlying collection, so items hidden by the
                // current filter are exported too.
                foreach (object item in this.logbookViewModel.Items.SourceCollection)
                {
                    if (item is IMergedLogbookItem logbookItem)
                    {
                        var logbookItemLine = new StringBuilder();
                        
                        logbookItemLine.Append($"{logbookItem.EntryNumber};");
                        logbookItemLine.Append(logbookItem.Time + ";");
                        logbookItemLine.Append(logbookItem.Counter + ";");
                        logbookItemLine.Append(logbookItem.Severity + ";");

                        logbookItemLine.Append(logbookItem.EventId + ";");
                        // Semicolons in the event text become spaces so the text cannot split into
                        // extra columns; a null text yields an empty field.
                        logbookItemLine.Append(logbookItem.EventText?.Replace(";", " ") + ";");
                        logbookItemLine.Append(logbookItem.ComponentName + ";");
                        logbookItemLine.Append(logbookItem.ComponentType + ";");
                        logbookItemLine.Append(logbookItem.Layer + ";");
                        // No trailing separator, matching the caption line.
                        logbookItemLine.Append(logbookItem.TargetGroupName + "");

                        fileStreamWriter.WriteLine(logbookItemLine.ToString());
                    }
                }
            }
            catch (Exception exception)
            {
                SystemManager.GetTracing(this).Exception("Export IPC logbook to file failed!", exception);
                MessageBox.Show(Resources.ExportLogBookToFileFailed, Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                // Runs on success and failure and flushes whatever was written; the writer is null
                // if CreateText threw.
                fileStreamWriter?.Close();
            }
        }

        private void DeleteLogbookAtDevice()
        {
            // Nothing is deleted unless the user answers Yes.
            if (MessageBox.Show(Resources.ClearLogbookText, Resources.ClearLogbookCaption, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                IResult<bool> result = SystemManager.GetService<IErrorManagement>().DeleteLogbookAtDevice(device);
                if (result.HasError)
                {
                    MessageBox.Show($"{result.ErrorObject}", Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                }
                // The local list is cleared even when the device reported an error, after that
                // error has been shown.
                logbookViewModel.ClearLogbookItems();
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Invalid coverage.")]
        private void ShowHelp()
        {
            IHelpChmFiles helpChmFiles = SystemManager.GetService<IHelpChmFiles>();
            IHelpProviderFactory helpProviderFactory = SystemManager.GetService<IHelpProviderFactory>();

            // Help is skipped silently without the CHM service or a device.
            if (helpChmFiles == null || device == null)
            {
                return;
            }

            // Repeats the HelpCommand CanExecute condition, because Execute can be invoked without
            // that check.
            if(logbookViewModel.SelectedItems?.Count != 1)
            {
                return;
            }

            // The underlying LogbookItem of the merged item drives the help lookup.
            if (logbookViewModel.SelectedItems[0] is IMergedLogbookItem logbookItem)
            {
                // Receives 0 when no matching help entry is found.
                int termStoreId = GetTermStoreId(device, logbookItem.Item);

                IHelpProvider helpProvider = helpProviderFactory.GetDeviceHelpProvider(device, termStoreId);
                helpChmFiles.ShowHelp(helpProvider);
            }
        }

        /// <summary>
        /// Only entry versions 1 and 2 are looked up in the device description; every other version
        /// yields 0.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1508:AvoidDeadConditionalCode", Justification = "False positive.")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Invalid coverage.")]
        private static int GetTermStoreId(IDevice device, LogbookItem logbookItem)
        {
            int termStoreId = 0;
            if (logbookItem.EntryVersion == 1 || logbookItem.EntryVersion == 2)
            {
                LXDDevice lxdDevice = SystemManager.GetService<ILxdDescriptionManager>().GetLxd(device);
                // Builds a key such as "Err_12.345" from TextListId 12 and EventId 345.
                string errorId = string.Format(CultureSettings.RegionalSettings, "Err_{0}.{1}", logbookItem.TextListId, logbookItem.EventId);
                // A null or empty TID, or a non-numeric one, fails TryParse, so the id stays 0.
                if (!int.TryParse(GetTermStoreId(lxdDevice, errorId), out termStoreId))
                {
                    termStoreId = 0;
                }

                return termStoreId;
            }
            return termStoreId;
        }

        /// <summary>
        /// Linear, case-sensitive search for the first error whose RID equals errorId. It returns
        /// null when there is no list or the list is empty, and an empty string when nothing
        /// matches; the caller turns both into 0.
        /// </summary>
        private static string GetTermStoreId(LXDDevice lxdDevice, string errorId)
        {
            if (lxdDevice?.ErrorList == null)
            {
                return null;
            }

            if (lxdDevice.ErrorList.Errors == null || lxdDevice.ErrorList.Errors.Count == 0)
            {
                return null;
            }

            foreach (var error in lxdDevice.ErrorList.Errors)
            {
                if (errorId == error.RID)
                {
                    return error.TID;
                }
            }

            return string.Empty;
        }

        private void ResetError()
        {
            // Resets errors on the device with 0 as the second argument; there is no confirmation
            // and no result check here.
            SystemManager.GetService<IResetError>().ResetError(device, 0);
        }
    }
}
