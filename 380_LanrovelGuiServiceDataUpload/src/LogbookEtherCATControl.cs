/*
 * Embeds a logbook grid for one device and keeps its toolbar buttons in step with the read state,
 * the connection state, the action manager's execution level and the user's rights. Reading starts
 * only while the device is online: from Refresh, when the control is shown, or when the device
 * comes online with no logbook loaded yet. The grid reports back through OnStateChanged, which
 * runs on the UI thread and clears the two flags that UpdateButtons reads. The connection handler
 * is attached in Load and removed in Dispose. The device-time parameter is subscribed while the
 * control is shown and unsubscribed when it is hidden.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Action.Contracts.Model;
using Lanrovel.Engineering.Action.Contracts.Services;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
using Lanrovel.Engineering.Security.Contracts.Model;
using Lanrovel.Engineering.Security.Contracts.Services;
using Lanrovel.GuiToolbox;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.ServiceDataUpload
{
    public partial class LogbookEtherCATControl : UserControl, ILogbookReaderObserver, IParameterSubscriber, IAddInControl
    {
        /// <summary>
        /// These three stay null until the matching property below first resolves them from
        /// SystemManager, and that service is then reused.
        /// </summary>
        private IActionManager           actionManager;
        private IConnectionManager       connectionManager;
        private IParameterManager        parameterManager;

        /// <summary>
        /// Set by StartReading and cleared by OnStateChanged on Ready, Aborted or Error; while it
        /// is true, UpdateButtons disables every button.
        /// </summary>
        private bool                     readingLogbook;

        /// <summary>
        /// Becomes true only on the Ready state and goes back to false at each StartReading, so an
        /// aborted or failed read counts as not loaded.
        /// </summary>
        private bool                     isLogbookLoaded;
        private IDevice                  device;
        /// <summary>
        /// Resolved once in the constructor; when it is null, UpdateButtons enables Delete and
        /// Reset Error with no rights check.
        /// </summary>
        private readonly ISecurityService securityService;

        public LogbookEtherCATControl()
        {
            InitializeComponent();
            securityService = SystemManager.GetService<ISecurityService>();
        }

        public IDevice Device
        {
            get => device;
            // The grid gets the same device, so both read, reset and check rights against one
            // target.
            set
            {
                device                   = value;
                logbookGridControl.Device = device;
            }
        }

        public ICurrentTimeInfo CurrentTimeInfo { get; set; }

        private IActionManager ActionManager => actionManager ?? (actionManager = SystemManager.GetService<IActionManager>());

        private IConnectionManager ConnectionManager =>
            connectionManager ?? (connectionManager = SystemManager.GetService<IConnectionManager>());

        private IParameterManager ParameterManager =>
            parameterManager ?? (parameterManager = SystemManager.GetService<IParameterManager>());

        public void AbortReading()
        {
            logbookGridControl.AbortReading();
        }

        public void CallErrorDetailHelp()
        {
            logbookGridControl.CallErrorDetailHelp();
        }

        /// <summary>
        /// When the device is not online this does nothing and leaves both flags as they were; the
        /// flags are set before UpdateButtons so all buttons are disabled for the whole read.
        /// </summary>
        public void StartReading()
        {
            if (ConnectionState == ConnectionState.Online)
            {
                isLogbookLoaded = false;
                readingLogbook  = true;

                UpdateButtons();

                logbookGridControl.StartReading(this);
            }
        }

        /// <summary>
        /// Cached copy of the device's state, refreshed in Load and in the connection handler;
        /// UpdateButtons reads only this value.
        /// </summary>
        private ConnectionState ConnectionState { get; set; }

        protected override void
            Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();

                // Detaches the handler attached in Load, so later connection events no longer
                // reach a disposed control.
                ConnectionManager.ConnectionStateChanged -= ConnectionManagerOnConnectionStateChanged;
            }

            base.Dispose(disposing);
        }

        public void OnItemRead(ILogbookItem logbookItem)
        {
        }

        public void OnProgressChanged(int maximum, int progressValue)
        {
        }

        public void OnStateChanged(LogbookReaderState state, string text, Image stateImage)
        {
            // Without a window handle the notification is dropped and the flags keep their values.
            if (IsHandleCreated)
            {
                BeginInvoke(new MethodInvoker(() =>
                                              {
                                                  if (state == LogbookReaderState.Ready)
                                                  {
                                                      readingLogbook  = false;
                                                      isLogbookLoaded = true;

                                                      UpdateButtons();
                                                  }

                                                  // The loaded flag is left false here, so the next
                                                  // online event or OnShowAddInControl starts a new
                                                  // read.
                                                  if (state == LogbookReaderState.Aborted || state == LogbookReaderState.Error)
                                                  {
                                                      readingLogbook = false;

                                                      UpdateButtons();
                                                  }
                                              }));
            }
        }

        private void axisAToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The menu items pass 1 and 2, and the main button passes 0.
            ResetError(1);
        }

        private void axisBToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ResetError(2);
        }

        private void ResetError(int axis)
        {
            SystemManager.GetService<IResetError>().ResetError(Device, axis);
        }

        private void btnHelpErrorDetails_Click(object sender, EventArgs e)
        {
            logbookGridControl.CallErrorDetailHelp();
        }

        private void buttonDeleteLogbook_Click(object sender, EventArgs e)
        {
            logbookGridControl.DeleteLogbook();
        }

        private void buttonExport_Click(object sender, EventArgs e)
        {
            // Export runs only when the dialog returns OK; the designer sets the dialog's default
            // extension to "log".
            if (saveFileDialogExport.ShowDialog(this) == DialogResult.OK)
            {
                logbookGridControl.ExportLogbook(new FileInfo(saveFileDialogExport.FileName));
            }
        }

        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            StartReading();
        }

        private void ConnectionManagerOnConnectionStateChanged(object sender, DeviceEventArgs deviceEventArgs)
        {
            // Events for other devices are ignored.
            if (deviceEventArgs.Device == Device)
            {
                ConnectionState = ConnectionManager.GetConnectionState(Device);

                UpdateButtons();

                logbookGridControl.Update(ConnectionState);

                // For example, if the device goes offline mid-read, the read is aborted, and the
                // later Aborted state clears readingLogbook; when the device is online again,
                // isLogbookLoaded is still false, so the next check restarts the read.
                if (readingLogbook && ConnectionState != ConnectionState.Online)
                {
                    logbookGridControl.AbortReading();
                }

                if (!isLogbookLoaded && ConnectionState == ConnectionState.Online)
                {
                    StartReading();
                }
            }
        }

        private void UpdateButtons()
        {
            // Everything is disabled first and then re-enabled case by case: during a read all
            // four stay off; loaded but offline enables only Export; online in Editing with
            // ModifyDevice but not ControlDevice enables Refresh, Delete and, if loaded, Export.
            buttonRefresh.Enabled     = false;
            buttonExport.Enabled      = false;
            buttonDeleteLogbook.Enabled = false;
            sbtnResetError.Enabled    = false;

            if (!readingLogbook)
            {
                if (isLogbookLoaded)
                {
                    buttonExport.Enabled = true;
                }

                if (ConnectionState == ConnectionState.Online)
                {
                    buttonRefresh.Enabled = true;

                    if (ActionManager.ExecutionLevel == ActionManagerExecutionLevel.Editing)
                    {
                        if (securityService == null)
                        {
                            buttonDeleteLogbook.Enabled = true;
                            sbtnResetError.Enabled      = true;
                        }
                        else
                        {
                            if (securityService.IsUserRightActive(device, UserRight.ModifyDevice))
                            {
                                buttonDeleteLogbook.Enabled = true;
                            }

                            if (securityService.IsUserRightActive(device, UserRight.ControlDevice))
                            {
                                sbtnResetError.Enabled = true;
                            }
                        }
                    }
                }
            }
        }

        private void LogbookEtherCATControl_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // With a modifier key held, the event is not marked handled, so default help
            // processing goes on.
            if (ModifierKeys != 0)
            {
                return;
            }

            hlpevent.Handled = true;

            logbookGridControl.CallErrorDetailHelp();
        }

        private void LogbookEtherCATControl_Load(object sender, EventArgs e)
        {
            // In the designer no services are touched and nothing is subscribed.
            if (DesignMode == false)
            {
                buttonRefresh.Text        = string.Empty;
                // The handler is attached before the first state query, so a change that happens
                // between the two still reaches the handler.
                ConnectionManager.ConnectionStateChanged += ConnectionManagerOnConnectionStateChanged;
                ConnectionState                          =  ConnectionManager.GetConnectionState(Device);
                UpdateButtons();

                var resetErrorService = SystemManager.GetService<IResetError>();
                // The split part, with the Axis A and Axis B menu, is shown only when the service
                // reports exactly two axes.
                var dualAxe = resetErrorService.GetAxis(Device) == 2;
                sbtnResetError.ShowSplit = dualAxe;

                logbookGridControl.Update(ConnectionState);

                if (CurrentTimeInfo != null)
                {
                    // Labels the grid's device-time column with the parameter's display name; when
                    // the parameter is not found, the label is left unchanged.
                    var parameter = ParameterManager.GetParameter(Device, CurrentTimeInfo.ParameterId);

                    if (parameter != null)
                    {
                        logbookGridControl.CurrentTimeName = parameter.DisplayName;
                    }
                }
            }
        }

        private void sbtnResetError_Click(object sender, EventArgs e)
        {
            ResetError(0);
        }

        public void Notify(IParameterResult parameterResult)
        {
            // Results with an error or a null value leave the displayed device time unchanged; the
            // subscription is made only when CurrentTimeInfo is set.
            if (parameterResult.HasError == false && parameterResult.ParameterValue != null)
            {
                logbookGridControl.CurrentDeviceTime = CurrentTimeInfo.GetValueText(parameterResult.ParameterValue);
            }
        }

        public Control AddInControl => this;

        public IAddInControlDescription AddInControlDescription { get; set; }

        public void OnShowAddInControl()
        {
            // Subscribes this control to the device-time parameter so that Notify receives its
            // values while the control is shown.
            if (CurrentTimeInfo?.ParameterId != null)
            {
                var parameter = ParameterManager.GetParameter(Device, CurrentTimeInfo.ParameterId);

                if (parameter != null)
                {
                    ParameterManager.Subscribe(this, new[] { parameter });
                }
            }

            // A read starts only if no logbook is loaded and none is running, so showing the
            // control again after a successful read does not read it again.
            if (!isLogbookLoaded && !readingLogbook)
            {
                StartReading();
            }
        }

        public void OnHideAddInControl()
        {
            // A running read is aborted when the control is hidden; because isLogbookLoaded then
            // stays false, the read restarts the next time the control is shown.
            if (readingLogbook)
            {
                logbookGridControl.AbortReading();
            }

            if (CurrentTimeInfo != null)
            {
                ParameterManager.Unsubscribe(this);
            }
        }
    }
}
