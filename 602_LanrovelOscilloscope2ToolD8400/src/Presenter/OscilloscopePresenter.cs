/*
 * Drives an oscilloscope tool's views from the device's recording state. Initialize attaches view,
 * device-adapter, project and oscillogram-collection handlers, restores the last settings saved in
 * the project, and starts a status poll while the device is connected. Each poll tick reads the
 * device status and passes it to OnOscilloscopeStatusChanged. That method updates the status,
 * settings and toolbar views, switches read-only editing and, once data is stored after a trigger,
 * loads the oscillogram itself or after asking the user. Start and stop commands drive recording,
 * and a long recording can restart itself after loading. Several boolean fields shared by these
 * paths keep each stored oscillogram from being loaded or offered more than once.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;
using Lanrovel.Engineering.Oscilloscope.Contracts.Exceptions;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Device;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Engineering.Oscilloscope.Contracts.Presenter;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;

namespace Lanrovel.Oscilloscope2.Tool.D8400.Presenter
{
    internal class OscilloscopePresenter : IOscilloscopePresenter
    {
        /// <summary>
        /// Set false when a recording starts or is seen running. Set true again after a stored
        /// oscillogram has been handled without auto-start; while true, a DataStored+Triggered
        /// status only updates the status text.
        /// </summary>
        private bool _oscillogramRecordingFinished = true;
        /// <summary>
        /// Lets the DataStored+Triggered branch run once per recording. It is set on first entry
        /// and cleared by a Triggered or ReadyToTrigger status, a start, or the start of polling.
        /// </summary>
        private bool _oscillogramLoadToken = true;

        /// <summary>
        /// Last status passed through OnOscilloscopeStatusChanged; a status equal to it is ignored,
        /// so the views react only to changes.
        /// </summary>
        private OscilloscopeStates _lastOscilloscopeStatus;
        /// <summary>
        /// Set once the user has been asked, or the oscillogram auto-loaded, for the current
        /// recording, so AskUserForLoadingNewOscillogram does nothing on repeat calls. A new
        /// trigger or arm status, a start, or a disconnect clears it.
        /// </summary>
        private bool _isNewOscillogramRequestDone;
        /// <summary>
        /// Set by StopOscilloscope and cleared by StartOscilloscope; while set, a completed load
        /// does not restart recording.
        /// </summary>
        private bool _isStopOperationCalledByUser;

        /// <summary>
        /// Stays at UInt64.MaxValue until Initialize reads the time base from a connected device or
        /// a load copies it from the online oscillogram.
        /// </summary>
        private ulong _timeBaseInDevice = UInt64.MaxValue;

        /// <summary>
        /// Online oscillogram whose PropertyChanged handler marks the project dirty; the add and
        /// remove handlers swap it so only one instance is subscribed.
        /// </summary>
        private IOnlineOscillogram _onlineOscillogram;
        /// <summary>
        /// One-shot timer used by CheckIfOscillogramIsAvailableAsync to defer the availability
        /// check; separate from the view's status-poll timer.
        /// </summary>
        private ITimer _timer;
        private bool _isReadOnlyMode;
        /// <summary>
        /// Re-entrancy guard: a poll tick that arrives while a status read is still running is
        /// dropped.
        /// </summary>
        private bool _isReadingOscilloscopeState;
        /// <summary>
        /// Minimum gap in seconds between status reads, recomputed after each read; it starts at 0,
        /// so the first tick always reads.
        /// </summary>
        private int pollingWaitSeconds;
        /// <summary>
        /// End time of the last status read, compared with pollingWaitSeconds to throttle polling.
        /// </summary>
        private DateTime lastTurnTime = DateTime.Now;

        /// <summary>
        /// Raised with true each time a changed status containing DataStored is processed, before
        /// the load logic runs.
        /// </summary>
        public event EventHandler<bool> IsRecordingFinished;

        public void Initialize(IView view)
        {
            // Detaches handlers from any previously attached view; on the first call
            // OscilloscopeView is null and Cleanup returns at once.
            Cleanup();
            // The timer is created disabled and is only started by
            // CheckIfOscillogramIsAvailableAsync.
            _timer = view.ToolBase.ViewFactory.CreateTimer();
            _timer.Tick += timer_Elapsed;
            _timer.Interval = 250;        // Polling requests shouldn't be faster than every 250 ms
            _timer.Enabled = false;

            OscilloscopeView = view as IOscilloscopeView;
            if (OscilloscopeView == null)
            {
                throw new InvalidCastException("Presenter instance is of wrong type.");
            }

            OscilloscopeView.TimerElapsed += OscilloscopeStateRead_TimerElapsed;
            OscilloscopeView.ToolBarView.Oscillograms.OscillogramSelected += Oscillograms_OscillogramSelected;
            // Subviews show whatever oscillogram the toolbar has selected at start-up; later
            // selections go through Oscillograms_OscillogramSelected.
            AssignOscillogram(OscilloscopeView.ToolBarView.Oscillograms.SelectedOscillogram);

            // This status is read whether or not the device is connected. It sets the initial
            // pending-recording flags and decides the ReadyToTrigger handling further down.
            var oscilloscopeStatus = OscilloscopeView.ToolBase.DeviceFacade.ReadOscilloscopeStatus();
            // A device already recording at start-up gets both flags cleared, so its stored result
            // is handled when polling reports it.
            if (OscilloscopeView.ToolBase.DeviceFacade.CheckIfDeviceIsRecording(oscilloscopeStatus))
            {
                _oscillogramRecordingFinished = false;
                _oscillogramLoadToken = false;
            }

            OscilloscopeView.SettingsView.OscilloscopeState = oscilloscopeStatus;
            OscilloscopeView.ToolBarView.OscilloscopeState = oscilloscopeStatus;

            OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ConnectionStateChanged += DeviceAdapter_ConnectionStateChanged;

            // Settings restore: device defaults first, then the last settings saved in the
            // project. Failures here are only reported quietly and never stop initialization.
            try
            {
                var defaultSettingsAccess = OscilloscopeView.ToolBase.DeviceFacade as IDefaultSettingsAccess;
                if (defaultSettingsAccess != null)
                {
                    defaultSettingsAccess.LoadDefaultSettings();
                }

                // Records whether project settings were imported; if not, default channel settings
                // are loaded afterwards.
                bool defaultSignalSourcesLoaded = false;

                var projectAdapter = OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter() as IGroupedProjectFileStorageFrameAdapter;
                if (projectAdapter != null)
                {
                    // Saving the project writes the current online settings back under the same
                    // group and file name that are read below.
                    projectAdapter.SavingProject += projectAdapter_BeforeSavingProject;

                    // Looks up the last-settings file by exact name among the files of the
                    // oscillogram group; if it is absent, nothing is imported.
                    var lastSettingsInProject = projectAdapter.GetFileInfoFromProject(OscilloscopeView.ToolBase, OscilloscopeView.ToolBase.DeviceFacade.OscillogramGroupName).FirstOrDefault(x => x.FileName == OscilloscopeView.ToolBase.DeviceFacade.OscilloscopeLastSettingsFileName);
                    if (lastSettingsInProject != null)
                    {
                        byte[] data = projectAdapter.GetFileFromProject(OscilloscopeView.ToolBase, lastSettingsInProject);
                        // An empty file is treated like a missing one.
                        if (data.Length != 0)
                        {
                            MemoryStream stream = new MemoryStream(data);
                            try
                            {
                                // Readers are tried in order. The first that accepts the file name
                                // gets the stream, and the loop ends after it whether it
                                // succeeded, returned null or threw.
                                foreach (var reader in OscilloscopeView.ToolBase.ModelFactory.GetOscillogramFileReaders(OscilloscopeView.ToolBase))
                                {
                                    if (!string.IsNullOrWhiteSpace(lastSettingsInProject.FileName))
                                    {
                                        // Reader selection is by extension, so a name not ending
                                        // in .los (checked case-insensitively) gets ".los"
                                        // appended; e.g. "settings" is tested as "settings.los",
                                        // while "SETTINGS.LOS" is kept unchanged.
                                        var fileName = lastSettingsInProject.FileName.EndsWith(".LOS", StringComparison.OrdinalIgnoreCase) ? lastSettingsInProject.FileName : lastSettingsInProject.FileName + ".los";
                                        if (reader.CanRead(fileName))
                                        {
                                            try
                                            {
                                                var settings = reader.Read(stream);
                                                if (settings == null)
                                                {
                                                    // A null result leaves defaultSignalSourcesLoaded
                                                    // false, so default channel settings are applied
                                                    // below.
                                                    break;
                                                }

                                                OscilloscopeView.ToolBase.ImportOscillogramSettings(settings);
                                                defaultSignalSourcesLoaded = true;
                                            }
                                            catch (Exception exception)
                                            {
                                                // A read or import error is shown quietly and also
                                                // leaves the default channel settings to be applied.
                                                OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(Resources.ErrorLoadDefaultSignalSources, exception);
                                            }

                                            break;
                                        }
                                    }
                                }
                            }
                            finally      // make sure resource is disposed for sure!
                            {
                                stream.Close();
                            }
                        }
                    }
                }

                // Channel defaults apply only when no project settings were imported.
                if (defaultSettingsAccess != null && !defaultSignalSourcesLoaded)
                {
                    defaultSettingsAccess.LoadDefaultChannelSettings();
                }
            }
            catch (Exception exception)
            {
                // Reporting the error can itself fail; that failure is swallowed so initialization
                // continues.
                try
                {
                    OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(Resources.ErrorLoadDefaultSignalSources, exception);
                }
                catch (Exception)
                {
                    // Ignore ...
                }
            }

            // The add and remove handlers below keep this reference pointing at the current online
            // oscillogram.
            _onlineOscillogram = OscilloscopeView.ToolBase.Oscillograms.Find<IOnlineOscillogram>();
            if (_onlineOscillogram != null)
            {
                _onlineOscillogram.PropertyChanged += OnlineOscillogram_PropertyChanged;
            }

            OscilloscopeView.ToolBase.Oscillograms.OscillogramAdded += Oscillograms_OscillogramAdded;
            OscilloscopeView.ToolBase.Oscillograms.OscillogramRemoved += Oscillograms_OscillogramRemoved;

            // The non-short-circuit | evaluates both sources; the result combines device read-only
            // with the frame's view-only mode.
            bool isReadOnly = _isReadOnlyMode = OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.IsReadOnly | OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().IsViewOnlyModeActive;

            var isConnected = OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ConnectionState == ConnectionState.Connected;
            bool isRecording;
            // Only a connected device is queried further; polling starts here, and otherwise
            // DeviceAdapter_ConnectionStateChanged starts it on connect.
            if (isConnected)
            {
                _lastOscilloscopeStatus = OscilloscopeView.ToolBase.DeviceFacade.ReadOscilloscopeStatus();

                OscilloscopeView.SettingsView.OscilloscopeState = _lastOscilloscopeStatus;
                OscilloscopeView.ToolBarView.OscilloscopeState = _lastOscilloscopeStatus;

                isRecording = OscilloscopeView.ToolBase.DeviceFacade.CheckIfDeviceIsRecording(_lastOscilloscopeStatus);

                // Channels are locked while the device records; SetReadOnlyMode at the end sets
                // the final state.
                OscilloscopeView.ChannelListView.IsReadOnly = isRecording;

                _timeBaseInDevice = ReadTimeBaseFromDevice();

                // Also clears the load token and re-reads the status as the baseline for change
                // detection.
                StartActiveStatusRequest();
            }
            else
            {
                isRecording = false;
            }

            // Uses the status read at the start, even when disconnected. A device waiting for a
            // trigger gets the waiting text shown and the current online configuration uploaded.
            if (oscilloscopeStatus == OscilloscopeStates.ReadyToTrigger)
            {
                OscilloscopeView.StatusView.Message = String.Empty;
                OscilloscopeView.StatusView.OscilloscopeStatus = Resources.AwaitingTrigger;
                var onlineOscillogram = OscilloscopeView.ToolBarView.Oscillograms.Find<IOnlineOscillogram>();
                if (onlineOscillogram == null)
                {
                    // With no online oscillogram the method ends here, before SetReadOnlyMode
                    // runs.
                    return;
                }

                // The recording-time prediction is shown only for time bases of at least
                // 500000000, the same threshold used when starting and when restarting after a
                // load.
                if (onlineOscillogram.TimeBase >= 500000000)
                {
                    OscilloscopeView.StatusView.ShowRecordingTimePrediction();
                }

                OscilloscopeView.ToolBase.DeviceFacade.UploadConfiguration(onlineOscillogram);
            }

            // Editing is locked if the device or the frame is read-only or a recording is under
            // way.
            SetReadOnlyMode(isReadOnly || isRecording);
        }

        /// <summary>
        /// Maps a new device status to view updates and load actions. The branches are checked in
        /// order: Ready by equality, Triggered without DataStored, ReadyToTrigger, then DataStored.
        /// A status that matches none, or equals the last one, changes nothing.
        /// </summary>
        private void OnOscilloscopeStatusChanged(OscilloscopeStates oscilloscopeState)
        {
            if (_lastOscilloscopeStatus == oscilloscopeState)
            {
                return;
            }

            // The status is stored before the oscillogram check, so a change seen while no online
            // oscillogram exists is consumed and not replayed later.
            _lastOscilloscopeStatus = oscilloscopeState;

            var onlineOscillogram = OscilloscopeView.ToolBarView.Oscillograms.Find<IOnlineOscillogram>();
            if (onlineOscillogram == null)
            {
                return;
            }

            OscilloscopeView.SettingsView.OscilloscopeState = oscilloscopeState;
            OscilloscopeView.ToolBarView.OscilloscopeState = oscilloscopeState;

            // Ready is compared for equality rather than as a flag, so only that exact value takes
            // this branch.
            if (oscilloscopeState == OscilloscopeStates.Ready)
            {
                OscilloscopeView.StatusView.ResetRecordingTimePrediction();
                OscilloscopeView.StatusView.Message = String.Empty;
                OscilloscopeView.StatusView.OscilloscopeStatus = Resources.Ready;
                SetReadOnlyMode(false);
                return;
            }

            // Recording in progress: resetting the three flags makes the coming DataStored status
            // load or offer the result once.
            if (oscilloscopeState.HasFlag(OscilloscopeStates.Triggered) && !oscilloscopeState.HasFlag(OscilloscopeStates.DataStored))
            {
                _oscillogramLoadToken = false;
                _oscillogramRecordingFinished = false;
                _isNewOscillogramRequestDone = false;
                OscilloscopeView.StatusView.OscilloscopeStatus = Resources.Triggered;
                OscilloscopeView.StatusView.Message = string.Empty;
                if (OscilloscopeView.StatusView.IsRecordingTimePredictionVisible)
                {
                    // Countdown from the time base and trigger delay, using integer arithmetic.
                    // E.g. a TimeBase of 600000000 gives 600 * 10 = 6000; a delay of 20 then adds
                    // (6000 / 100) * 20 = 1200, so 7200 is passed.
                    int countDown = Convert.ToInt32(onlineOscillogram.TimeBase / 1000000) * 10;
                    countDown += (countDown / 100) * onlineOscillogram.Trigger.Delay;
                    OscilloscopeView.StatusView.StartRecordingTimePrediction(countDown);
                }

                return;
            }

            // Armed and waiting: the current configuration is uploaded again and editing stays
            // locked until a trigger or a stop.
            if (oscilloscopeState.HasFlag(OscilloscopeStates.ReadyToTrigger))
            {
                _oscillogramLoadToken = false;
                _oscillogramRecordingFinished = false;
                _isNewOscillogramRequestDone = false;
                OscilloscopeView.StatusView.Message = string.Empty;
                OscilloscopeView.StatusView.OscilloscopeStatus = Resources.AwaitingTrigger;
                if (onlineOscillogram.TimeBase >= 500000000)
                {
                    OscilloscopeView.StatusView.ShowRecordingTimePrediction();
                }

                OscilloscopeView.ToolBase.DeviceFacade.UploadConfiguration(onlineOscillogram);
                SetReadOnlyMode(true);
                return;
            }

            if (oscilloscopeState.HasFlag(OscilloscopeStates.DataStored))
            {
                // Raised for every DataStored change, whether or not a trigger occurred.
                IsRecordingFinished?.Invoke(this, true);
                if (oscilloscopeState.HasFlag(OscilloscopeStates.Triggered))
                {
                    // A second DataStored+Triggered status for the same recording returns here.
                    // The token stays set until a new trigger or arm status, a start, or a polling
                    // restart.
                    if (_oscillogramLoadToken)
                    {
                        return;
                    }

                    _oscillogramLoadToken = true;

                    OscilloscopeView.StatusView.ResetRecordingTimePrediction();
                    OscilloscopeView.StatusView.OscilloscopeStatus = Resources.DataValid;
                    OscilloscopeView.StatusView.Message = string.Empty;
                    // With no recording pending, only the status text is updated and nothing is
                    // loaded.
                    if (_oscillogramRecordingFinished)
                    {
                        return;
                    }

                    SetReadOnlyMode(false);

                    // Editing is unlocked before the availability check, so it stays unlocked even
                    // when no oscillogram can be read.
                    if (!OscilloscopeView.ToolBase.DeviceFacade.CheckIfOscillogramIsAvailable())
                    {
                        return;
                    }

                    try
                    {
                        // Loading happens only while the GUI is active. Auto-load loads directly
                        // and marks the request done; otherwise the user is asked once.
                        if (OscilloscopeView.ToolBase.IsGuiActive)
                        {
                            if (OscilloscopeView.ToolBase.IsOscillogramAutoLoadActive)
                            {
                                LoadOscillogramFromDevice(onlineOscillogram);
                                _isNewOscillogramRequestDone = true;
                            }
                            else
                            {
                                AskUserForLoadingNewOscillogram(onlineOscillogram);
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        // A failed load leaves the flags as they are and is only reported quietly.
                        OscilloscopeView.StatusView.Message = Resources.LoadingFailed;
                        OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(Resources.Oscillogram + " " + Resources.LoadingFailed, exception);
                    }

                    // Without auto-start the recording is marked finished. With auto-start the
                    // flag stays false, and LoadOscillogramFromDevice restarts recording for long
                    // time bases.
                    if (!OscilloscopeView.ToolBase.IsAutoStartRecordingActive)
                    {
                        _oscillogramRecordingFinished = true;
                        return;
                    }
                }
                else
                {
                    // Data stored without a trigger only resets the status display and unlocks
                    // editing.
                    SetReadOnlyMode(false);
                    OscilloscopeView.StatusView.Message = string.Empty;
                    OscilloscopeView.StatusView.OscilloscopeStatus = Resources.DataValid;
                    OscilloscopeView.StatusView.ResetRecordingTimePrediction();
                }
            }
        }

        /// <summary>
        /// Derives the time base from two device parameters: the first times 1000, multiplied by
        /// (second - 1) / 10.0 as rounded by Convert.ToUInt64. E.g. values 5 and 21 give 5000 * 2 =
        /// 10000; a second value of 16 gives 1.5, which rounds to even, 2.
        /// </summary>
        private ulong ReadTimeBaseFromDevice()
        {
            uint tDiv = (uint)OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ReadParameterValue(OscilloscopeView.ToolBase.ModelFactory.CreateAddress<ICodeAddress>(730, 1)).Value * 1000;
            return Convert.ToUInt64(
                ((uint)OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter
                     .ReadParameterValue(OscilloscopeView.ToolBase.ModelFactory.CreateAddress<ICodeAddress>(731, 1)).Value - 1) / 10.0) * tDiv;
        }

        /// <summary>
        /// Public entry that loads into the online oscillogram of the toolbar collection; it does
        /// nothing when none exists.
        /// </summary>
        public void LoadOscillogramFromDevice()
        {
            var onlineOscillogram = OscilloscopeView.ToolBarView.Oscillograms.Find<IOnlineOscillogram>();
            if (onlineOscillogram != null)
            {
                LoadOscillogramFromDevice(onlineOscillogram);
            }
        }

        /// <summary>
        /// Uploads the device's stored data into the given oscillogram, auto-scales it and switches
        /// zoom off. Errors are shown to the user and the loading message cleared, so they do not
        /// reach callers.
        /// </summary>
        private void LoadOscillogramFromDevice(IOnlineOscillogram onlineOscillogram)
        {
            try
            {
                OscilloscopeView.StatusView.SetMessage(Resources.Loading, true);
                OscilloscopeView.ToolBase.DeviceFacade.UploadOscillogramData(onlineOscillogram);
                OscilloscopeView.StatusView.Message = string.Empty;
                OscilloscopeView.ToolBase.AutoScale(onlineOscillogram);
                // Keeps the uploaded time base, so the restart check below uses the value just
                // loaded.
                _timeBaseInDevice = onlineOscillogram.TimeBase;
                // Auto-restart applies only to long time bases and never after a user stop;
                // RestartOscilloscope reuses the settings already in the device without writing
                // them again.
                if (OscilloscopeView.ToolBase.IsAutoStartRecordingActive && _timeBaseInDevice >= 500000000 && !_isStopOperationCalledByUser)
                {
                    RestartOscilloscope(onlineOscillogram);
                }

                // Zoom is switched off in the graph and the toolbar's Zoom command is unchecked,
                // so the two agree.
                OscilloscopeView.GraphView.IsZoomingActive = false;
                OscilloscopeView.ToolBarView.SetCommandChecked("Zoom", false);
            }
            catch (CommunicationException)
            {
                // this can happen when after canceling recording the oscilloscope has not enough time to fill the buffer
                OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.ErrorUploadingOscillogram);
                OscilloscopeView.StatusView.Message = string.Empty;
            }
            catch (Exception)
            {
                OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.ErrorUploadingOscillogram);
                OscilloscopeView.StatusView.Message = string.Empty;
            }
        }

        /// <summary>
        /// Detaches the handlers attached by Initialize, stops status polling and clears
        /// OscilloscopeView; a second call returns at once. The one-shot timer's Tick is detached,
        /// but the timer itself is not stopped.
        /// </summary>
        public void Cleanup()
        {
            if (OscilloscopeView == null)
            {
                return;
            }

            if (_timer != null)
            {
                _timer.Tick -= timer_Elapsed;
            }

            var projectAdapter = OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter() as IGroupedProjectFileStorageFrameAdapter;
            if (projectAdapter != null)
            {
                projectAdapter.SavingProject -= projectAdapter_BeforeSavingProject;
            }

            OscilloscopeView.TimerElapsed -= OscilloscopeStateRead_TimerElapsed;

            OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ConnectionStateChanged -= DeviceAdapter_ConnectionStateChanged;

            OscilloscopeView.ToolBarView.Oscillograms.OscillogramSelected -= Oscillograms_OscillogramSelected;

            OscilloscopeView.ToolBase.Oscillograms.OscillogramAdded -= Oscillograms_OscillogramAdded;
            OscilloscopeView.ToolBase.Oscillograms.OscillogramRemoved -= Oscillograms_OscillogramRemoved;
            StopActiveStatusRequest();

            // Once the view is cleared, later Cleanup calls return early and the one-shot tick's
            // finally block skips re-enabling it.
            OscilloscopeView = null;
        }

        public void UpdateView()
        {
            OscilloscopeView.ToolBarView.Presenter.UpdateView();
        }

        public IOscilloscopeView OscilloscopeView { get; private set; }

        OscilloscopeMode IOscilloscopePresenter.Mode { get; set; }

        /// <summary>
        /// Offers the stored oscillogram only when the device is writable, connected, and reports
        /// both DataStored and Triggered; the one-shot timer calls this.
        /// </summary>
        public void CheckIfOscillogramIsAvailable()
        {
            if (OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.IsReadOnly | OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().IsViewOnlyModeActive)
            {
                return;
            }

            if (OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ConnectionState != ConnectionState.Connected)
            {
                return;
            }

            var oscilloscopeStatus = OscilloscopeView.ToolBase.DeviceFacade.ReadOscilloscopeStatus();
            if (!oscilloscopeStatus.HasFlag(OscilloscopeStates.DataStored) || !oscilloscopeStatus.HasFlag(OscilloscopeStates.Triggered))
            {
                return;
            }

            var onlineOscillogram = OscilloscopeView.ToolBarView.Oscillograms.Find<IOnlineOscillogram>();
            // AskUserForLoadingNewOscillogram ignores a null oscillogram and a request already
            // made for this recording.
            AskUserForLoadingNewOscillogram(onlineOscillogram);
        }

        /// <summary>
        /// Defers the check to the next 250 ms tick and disables the view in the meantime. A call
        /// while the timer is running is ignored, so repeated calls lead to only one check.
        /// </summary>
        public void CheckIfOscillogramIsAvailableAsync()
        {
            if (_timer.Enabled)
            {
                return;
            }

            OscilloscopeView.IsEnabled = false;
            _timer.Start();
        }

        private void timer_Elapsed(object sender, EventArgs e)
        {
            try
            {
                // Stopping first makes the timer fire once per start.
                _timer.Stop();
                _timer.Enabled = false;

                CheckIfOscillogramIsAvailable();
            }
            finally
            {
                // The view is re-enabled even if the check throws, unless Cleanup has cleared it.
                if (OscilloscopeView != null)
                {
                    OscilloscopeView.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Starts a recording after writing the oscillogram's settings to the device.
        /// </summary>
        public void StartOscilloscope(IOnlineOscillogram onlineOscillogram)
        {
            StartOscilloscope(onlineOscillogram, true);
        }

        /// <summary>
        /// Restart path for auto-start: records again with the settings already in the device.
        /// </summary>
        private void RestartOscilloscope(IOnlineOscillogram onlineOscillogram)
        {
            StartOscilloscope(onlineOscillogram, false);
        }

        private void StartOscilloscope(IOnlineOscillogram onlineOscillogram, bool writeSettings)
        {
            try
            {
                // A start clears any earlier user stop, so automatic restarts are allowed again.
                _isStopOperationCalledByUser = false;
                SetReadOnlyMode(true);
                OscilloscopeView.StatusView.SetMessage(Resources.StartingOscilloscope, true);
                if (writeSettings)
                {
                    OscilloscopeView.ToolBase.DeviceFacade.WriteOscillogramSettings(onlineOscillogram);
                }

                // Clearing these makes the next DataStored+Triggered status load or offer the new
                // recording.
                _oscillogramLoadToken = false;
                _isNewOscillogramRequestDone = false;
                OscilloscopeView.ToolBase.DeviceFacade.StartRecording();
                OscilloscopeView.StatusView.OscilloscopeStatus = Resources.AwaitingTrigger;
                // The two sleeps block the calling thread for about 200 ms in total before the
                // status read that decides read-only mode.
                Thread.Sleep(100);
                _oscillogramRecordingFinished = false;
                if (onlineOscillogram.TimeBase >= 500000000)
                {
                    OscilloscopeView.StatusView.ShowRecordingTimePrediction();
                }

                Thread.Sleep(100);
                var oscilloscopeStatus = OscilloscopeView.ToolBase.DeviceFacade.ReadOscilloscopeStatus();

                UpdateReadOnlyMode(oscilloscopeStatus);

                // With a forced trigger the Triggered branch runs at once instead of on the next
                // poll; it is skipped if the last seen status already equals Triggered.
                if (onlineOscillogram?.Trigger is IForcedTrigger)
                {
                    OnOscilloscopeStatusChanged(OscilloscopeStates.Triggered);
                }

                OscilloscopeView.ToolBarView.SetCommandEnabled("StartRecording", false);
                OscilloscopeView.ToolBarView.SetCommandEnabled("StopRecording", true);
            }
            catch (CommunicationException)
            {
                // this can happen when after canceling recording the oscilloscope has not enough time to fill the buffer
                OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.ErrorStartRecording);
                // On a communication failure editing is unlocked again; other exceptions leave it
                // locked and propagate after the finally block clears the message.
                SetReadOnlyMode(false);
                OscilloscopeView.StatusView.Message = string.Empty;
            }
            finally
            {
                OscilloscopeView.StatusView.Message = String.Empty;
            }
        }

        /// <summary>
        /// Sets the user-stop flag before stopping, so a load that follows does not restart
        /// recording; any failure is shown as a stop error.
        /// </summary>
        public void StopOscilloscope()
        {
            try
            {
                _isStopOperationCalledByUser = true;
                OscilloscopeView.ToolBase.DeviceFacade.StopRecording();
                OscilloscopeView.StatusView.ResetRecordingTimePrediction();
                SetReadOnlyMode(false);
            }
            catch (Exception)
            {
                OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.ErrorStopRecording);
            }
        }

        private void Oscillograms_OscillogramSelected(object sender, OscillogramEventArgs args)
        {
            // Read-only state is recomputed from the last polled status because it depends on
            // which oscillogram is selected.
            UpdateReadOnlyMode(_lastOscilloscopeStatus);
            AssignOscillogram(OscilloscopeView.ToolBarView.Oscillograms.SelectedOscillogram);
        }

        private void Oscillograms_OscillogramRemoved(object sender, OscillogramEventArgs args)
        {
            if (!ReferenceEquals(args.Oscillogram, _onlineOscillogram))
            {
                return;
            }

            // ReferenceEquals is true when both are null, so this covers a removal while nothing
            // is tracked.
            if (_onlineOscillogram == null)
            {
                return;
            }

            _onlineOscillogram.PropertyChanged -= OnlineOscillogram_PropertyChanged;
            _onlineOscillogram = null;
        }

        private void Oscillograms_OscillogramAdded(object sender, OscillogramEventArgs args)
        {
            var onlineOscillogram = args.Oscillogram as IOnlineOscillogram;
            if (onlineOscillogram == null)
            {
                return;
            }

            // The previous instance is unsubscribed so that only the newest online oscillogram
            // marks the project dirty.
            if (_onlineOscillogram != null)
            {
                _onlineOscillogram.PropertyChanged -= OnlineOscillogram_PropertyChanged;
            }

            _onlineOscillogram = onlineOscillogram;
            _onlineOscillogram.PropertyChanged += OnlineOscillogram_PropertyChanged;
        }

        private void OnlineOscillogram_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            var oscillogram = sender as IOnlineOscillogram;
            if (oscillogram == null)
            {
                return;
            }

            // Null-conditional chain: after Cleanup the view is null and the handler returns
            // without marking anything.
            var projectAdapter = OscilloscopeView?.ToolBase?.FrameAdapterFactory?.CreateFrameEnvironmentAdapter() as IGroupedProjectFileStorageFrameAdapter;
            if (projectAdapter == null)
            {
                return;
            }

            // Only settings-related properties mark the project dirty: the three exact names, or
            // any name starting with Trigger or Channels (ordinal, case-sensitive).
            switch (e.PropertyName)
            {
                case "TimeBase":
                case "Position":
                case "SampleRate":
                    projectAdapter.SetProjectDirty(OscilloscopeView.ToolBase);
                    break;
                default:
                    if (!String.IsNullOrEmpty(e.PropertyName))
                    {
                        if (e.PropertyName.StartsWith("Trigger", StringComparison.Ordinal) || e.PropertyName.StartsWith("Channels", StringComparison.Ordinal))
                        {
                            projectAdapter.SetProjectDirty(OscilloscopeView.ToolBase);
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Poll tick handler: it skips when a read is running, when the device is disconnected, or
        /// when fewer than pollingWaitSeconds have passed since the last read ended.
        /// </summary>
        private void OscilloscopeStateRead_TimerElapsed(object sender, EventArgs e)
        {
            if (_isReadingOscilloscopeState)
            {
                return;
            }

            if (OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ConnectionState != ConnectionState.Connected)
            {
                return;
            }

            var difference = DateTime.Now - lastTurnTime;
            if (difference.TotalSeconds < pollingWaitSeconds)
            {
                return;
            }

            try
            {
                _isReadingOscilloscopeState = true;

                var turnStart = DateTime.Now;

                OscilloscopeStates oscilloscopeStatus = OscilloscopeView.ToolBase.DeviceFacade.ReadOscilloscopeStatus();
                OnOscilloscopeStatusChanged(oscilloscopeStatus);

                var turnTime = DateTime.Now - turnStart;
                // The wait is four times the last read duration, rounded and clamped to 1..10 s.
                // E.g. a 0.6 s read gives 2.4 → 2 s, a 3 s read gives 12 → 10 s, and a 0.1 s read
                // gives 0 → 1 s.
                pollingWaitSeconds = Convert.ToInt32(turnTime.TotalSeconds * 4);
                if (pollingWaitSeconds > 10)
                {
                    pollingWaitSeconds = 10;
                }

                if (pollingWaitSeconds < 1)
                {
                    pollingWaitSeconds = 1;
                }
            }
            finally
            {
                // Releases the guard and times the next read from now, even if this read threw.
                lastTurnTime = DateTime.Now;
                _isReadingOscilloscopeState = false;
            }
        }

        /// <summary>
        /// Before the project is saved, the online oscillogram's settings are written to memory and
        /// stored under the group and file name that Initialize reads back.
        /// </summary>
        private void projectAdapter_BeforeSavingProject(object sender, CancelEventArgs e)
        {
            var projectAdapter = OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter() as IGroupedProjectFileStorageFrameAdapter;
            if (projectAdapter == null)
            {
                return;
            }

            var fileWriter = OscilloscopeView.ToolBase.ModelFactory.GetOscillogramFileWriter(OscilloscopeView.ToolBase);

            using (MemoryStream stream = new MemoryStream())
            {
                fileWriter.Write(OscilloscopeView.ToolBarView.Oscillograms.Find<IOnlineOscillogram>(), stream, true);
                projectAdapter.SaveFileToProject(OscilloscopeView.ToolBase, OscilloscopeView.ToolBase.DeviceFacade.OscillogramGroupName, OscilloscopeView.ToolBase.DeviceFacade.OscilloscopeLastSettingsFileName, stream.ToArray());
            }
        }

        private void DeviceAdapter_ConnectionStateChanged(object sender, ConnectionStateEventArgs args)
        {
            // Polling restarts on every connect, which also clears the load token and refreshes
            // the last status.
            if (args.ConnectionState == ConnectionState.Connected)
            {
                StartActiveStatusRequest();

                if (!OscilloscopeView.ToolBase.IsGuiActive)
                {
                    return;
                }

                _lastOscilloscopeStatus = OscilloscopeView.ToolBase.DeviceFacade.ReadOscilloscopeStatus();

                // Offers loading only when stored data is present and the status is not exactly
                // Ready.
                if (!_lastOscilloscopeStatus.HasFlag(OscilloscopeStates.DataStored) || _lastOscilloscopeStatus == OscilloscopeStates.Ready)
                {
                    return;
                }

                var onlineOscillogram = OscilloscopeView.ToolBarView.Oscillograms.Find<IOnlineOscillogram>();
                AskUserForLoadingNewOscillogram(onlineOscillogram);
            }
            else
            {
                // On any other state polling stops and the request flag is cleared, so the next
                // connection may ask again.
                StopActiveStatusRequest();
                _isNewOscillogramRequestDone = false;
            }
        }

        /// <summary>
        /// Offers the stored oscillogram once per recording. With auto-load active it loads
        /// directly; otherwise a popup asks, and committing it loads and stores the user's
        /// always-load choice.
        /// </summary>
        private void AskUserForLoadingNewOscillogram(IOnlineOscillogram onlineOscillogram)
        {
            if (_isNewOscillogramRequestDone)
            {
                return;
            }

            if (onlineOscillogram == null)
            {
                return;
            }

            // The flag is set before the dialog, so a cancelled dialog also counts as answered
            // until a new recording or a disconnect clears it.
            _isNewOscillogramRequestDone = true;
            if (!OscilloscopeView.ToolBase.IsOscillogramAutoLoadActive)
            {
                var popupDialog = OscilloscopeView.ToolBase.ViewFactory.CreatePopupDialog<IViewContainerPopupDialog>(OscilloscopeView.ToolBase);
                var view = OscilloscopeView.ToolBase.ViewFactory.CreateView<ILoadOscillogramRequestView>(OscilloscopeView.ToolBase);
                // Auto-load is off in this branch, so the option starts as false.
                view.LoadAlwaysWithoutRequest = OscilloscopeView.ToolBase.IsOscillogramAutoLoadActive;
                popupDialog.View = view;
                popupDialog.ShowPopupDialog();
                if (!popupDialog.IsCommitted)
                {
                    return;
                }

                OscilloscopeView.ToolBase.IsOscillogramAutoLoadActive = view.LoadAlwaysWithoutRequest;
            }

            LoadOscillogramFromDevice(onlineOscillogram);
        }

        /// <summary>
        /// Starts the view's status poll. The load token is cleared and the current status becomes
        /// the baseline, so only later changes reach OnOscilloscopeStatusChanged.
        /// </summary>
        private void StartActiveStatusRequest()
        {
            _oscillogramLoadToken = false;
            _lastOscilloscopeStatus = OscilloscopeView.ToolBase.DeviceFacade.ReadOscilloscopeStatus();
            OscilloscopeView.StartTimer(1000);
        }

        private void StopActiveStatusRequest()
        {
            OscilloscopeView.StopTimer();
        }

        /// <summary>
        /// Combines the requested state with device read-only and frame view-only mode; the channel
        /// list stays editable while a merged oscillogram is selected.
        /// </summary>
        private void SetReadOnlyMode(bool isReadOnly)
        {
            isReadOnly |= OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.IsReadOnly;
            isReadOnly |= OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().IsViewOnlyModeActive;

            OscilloscopeView.SettingsView.IsReadOnly = isReadOnly;
            OscilloscopeView.ChannelListView.IsReadOnly = isReadOnly && !(OscilloscopeView.ToolBarView.Oscillograms.SelectedOscillogram is IMergedOscillogram);
        }

        private void AssignOscillogram(IOscillogram oscillogram)
        {
            OscilloscopeView.ChannelListView.Oscillogram = oscillogram;
            OscilloscopeView.SettingsView.Oscillogram = oscillogram;
            OscilloscopeView.StatusView.Oscillogram = oscillogram;
        }

        /// <summary>
        /// Like SetReadOnlyMode, but locks editing from the status only when the selected
        /// oscillogram is the online one and the status counts as recording, so other oscillograms
        /// stay editable during a recording.
        /// </summary>
        private void UpdateReadOnlyMode(OscilloscopeStates oscilloscopeState)
        {
            var isReadOnly = OscilloscopeView.ToolBase.Oscillograms.SelectedOscillogram is IOnlineOscillogram && OscilloscopeView.ToolBase.DeviceFacade.CheckIfDeviceIsRecording(oscilloscopeState);
            isReadOnly |= OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.IsReadOnly;
            isReadOnly |= OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().IsViewOnlyModeActive;

            OscilloscopeView.SettingsView.IsReadOnly = isReadOnly;
            OscilloscopeView.ChannelListView.IsReadOnly = isReadOnly && !(OscilloscopeView.ToolBarView.Oscillograms.SelectedOscillogram is IMergedOscillogram);
        }
    }
}
