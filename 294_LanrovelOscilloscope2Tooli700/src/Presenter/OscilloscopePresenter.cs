/*
 * Drives an oscilloscope tool's view from the connected device. It polls the device status on the
 * view's timer and turns status transitions into status texts, read-only locks, and loading or
 * offering of recorded data. It also runs start, stop and delayed availability checks. Initialize
 * wires the view, the device adapter and a separate 250 ms timer, and must run before the other
 * members, most of which dereference OscilloscopeView or _timer without a check. Cleanup undoes
 * that wiring and nulls the view. The flags _oscillogramLoadToken, _oscillogramRecordingFinished
 * and _isNewOscillogramRequestDone are shared by the polling, start and availability paths so that
 * each finished recording is handled only once.
 */
using System;
using System.IO;
using System.Threading;
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;
using Lanrovel.Engineering.Oscilloscope.Contracts.Exceptions;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Device;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Engineering.Oscilloscope.Contracts.Presenter;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;

namespace Lanrovel.Oscilloscope2.Tool.i700.Presenter
{
    internal class OscilloscopePresenter : IOscilloscopePresenter
    {
        /// <summary>
        /// Last status seen by polling or by a start. OnOscilloscopeStatusChanged compares against
        /// it to ignore repeats, and the parameterless UpdateReadOnlyMode uses it.
        /// </summary>
        private OscilloscopeStates _lastOscilloscopeStatus;
        /// <summary>
        /// True once a finished recording has been consumed. It is cleared when a recording starts
        /// or is seen as triggered or awaiting a trigger, and set again only when auto-start
        /// recording is off.
        /// </summary>
        private bool _oscillogramRecordingFinished = true;
        /// <summary>
        /// True when the RecordingFinished transition has already been processed, so later finished
        /// states return early. Starting status polling or a recording clears it.
        /// </summary>
        private bool _oscillogramLoadToken = true;
        /// <summary>
        /// Makes AskUserForLoadingNewOscillogram ask or load at most once per recording. It is
        /// reset when a new recording starts or the device reports a different oscillogram.
        /// </summary>
        private bool _isNewOscillogramRequestDone;
        /// <summary>
        /// Set by StopOscilloscope and cleared by every start. While set, a completed load does not
        /// restart recording automatically.
        /// </summary>
        private bool _isStopOperationCalledByUser;
        /// <summary>
        /// Read-only state of the device adapter combined with the frame's view-only mode, captured
        /// once in Initialize.
        /// </summary>
        private bool _isReadOnlyMode;
        /// <summary>
        /// Holds UInt64.MaxValue until it is read from the device or taken from an oscillogram's
        /// TimeBase.
        /// </summary>
        private ulong _timeBaseInDevice = UInt64.MaxValue;
        /// <summary>
        /// Stops a slow status read from being overlapped by the next tick.
        /// </summary>
        private bool _isReadingOscilloscopeState;
        /// <summary>
        /// Time the previous status read ended, used with pollingWaitSeconds to throttle reads.
        /// </summary>
        private DateTime lastTurnTime = DateTime.Now;
        /// <summary>
        /// One-shot timer used only by CheckIfOscillogramIsAvailableAsync. It is distinct from the
        /// view's polling timer started by StartActiveStatusRequest.
        /// </summary>
        private ITimer _timer;
        /// <summary>
        /// Starts at 0, so the first connected tick reads at once.
        /// </summary>
        private int pollingWaitSeconds = 0;
        /// <summary>
        /// Raised whenever a status change carrying RecordingFinished is handled with an online
        /// oscillogram present. It fires before the duplicate check on _oscillogramLoadToken.
        /// </summary>
        public event EventHandler<bool> IsRecordingFinished;
        public void Initialize(IView view)
        {
            // Unhooks any previously initialised view first. On the first call Cleanup returns at
            // once because OscilloscopeView is still null.
            Cleanup();

            // Created disabled with a 250 ms interval and started only on demand.
            _timer = view.ToolBase.ViewFactory.CreateTimer();
            _timer.Tick += timer_Elapsed;
            _timer.Interval = 250;
            _timer.Enabled = false;

            // If the view does not implement IOscilloscopeView, the timer has already been created
            // but nothing else is wired.
            OscilloscopeView = view as IOscilloscopeView;
            if (OscilloscopeView == null)
            {
                throw new InvalidCastException("Presenter instance is of wrong type.");
            }

            OscilloscopeView.TimerElapsed += OscilloscopeStatusRead_TimerElapsed;
            OscilloscopeView.ToolBarView.Oscillograms.OscillogramSelected += Oscillograms_OscillogramSelected;

            AssignOscillogram(OscilloscopeView.ToolBarView.Oscillograms.SelectedOscillogram);

            // This first read happens even when the device is not connected. It sets the initial
            // recording flags and drives the awaiting-trigger handling below.
            OscilloscopeStates oscilloscopeState = OscilloscopeView.ToolBase.DeviceFacade.ReadOscilloscopeStatus();

            // A recording already running means its result has not been handled, so both flags are
            // cleared to let the later RecordingFinished transition load it.
            if (OscilloscopeView.ToolBase.DeviceFacade.CheckIfDeviceIsRecording(oscilloscopeState))
            {
                _oscillogramRecordingFinished = false;
                _oscillogramLoadToken = false;
            }

            OscilloscopeView.SettingsView.OscilloscopeState = oscilloscopeState;
            OscilloscopeView.ToolBarView.OscilloscopeState = oscilloscopeState;

            OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ConnectionStateChanged += DeviceAdapter_ConnectionStateChanged;

            // The non-short-circuit | always queries both sources.
            _isReadOnlyMode = OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.IsReadOnly |
                              OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().IsViewOnlyModeActive;

            bool isDeviceConnected = OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ConnectionState == ConnectionState.Connected;

            UpdateReadOnlyMode();

            if (isDeviceConnected)
            {
                // Stored as the baseline, so the first poll reacts only if the device state
                // differs from this read.
                _lastOscilloscopeStatus = OscilloscopeView.ToolBase.DeviceFacade.ReadOscilloscopeStatus();

                OscilloscopeView.SettingsView.OscilloscopeState = _lastOscilloscopeStatus;
                OscilloscopeView.ToolBarView.OscilloscopeState = _lastOscilloscopeStatus;
                OscilloscopeView.ChannelListView.IsReadOnly = OscilloscopeView.ToolBase.DeviceFacade.CheckIfDeviceIsRecording(_lastOscilloscopeStatus);

                bool isOscilloscopeReadOnly = OscilloscopeView.ToolBase.DeviceFacade.CheckIfDeviceIsRecording(_lastOscilloscopeStatus);

                OscilloscopeView.ChannelListView.IsReadOnly = isOscilloscopeReadOnly;

                // Starting polling also clears _oscillogramLoadToken.
                StartActiveStatusRequest();
                _timeBaseInDevice = ReadTimeBaseFromDevice();
            }

            // Mirrors the AwaitingTrigger branch of OnOscilloscopeStatusChanged for a device
            // already waiting when the tool opens. Returning early for a missing online
            // oscillogram also skips the final UpdateReadOnlyMode.
            if (oscilloscopeState == OscilloscopeStates.AwaitingTrigger)
            {
                OscilloscopeView.StatusView.Message = string.Empty;
                OscilloscopeView.StatusView.OscilloscopeStatus = Resources.AwaitingTrigger;

                IOnlineOscillogram onlineOscillogram = OscilloscopeView.ToolBarView.Oscillograms.Find<IOnlineOscillogram>();

                if (onlineOscillogram == null)
                {
                    return;
                }

                // Only time bases of 500000000 or more show the recording-time prediction; the
                // same threshold is used in the polling and start paths.
                if (onlineOscillogram.TimeBase >= 500000000UL)
                {
                    OscilloscopeView.StatusView.ShowRecordingTimePrediction();
                }

                OscilloscopeView.ToolBase.DeviceFacade.UploadConfiguration(onlineOscillogram);
            }

            UpdateReadOnlyMode();
        }

        private void DeviceAdapter_ConnectionStateChanged(object sender, ConnectionStateEventArgs e)
        {
            // Polling runs only while the adapter reports Connected.
            if (e.ConnectionState == ConnectionState.Connected)
            {
                StartActiveStatusRequest();
            }
            else
            {
                StopActiveStatusRequest();
            }
        }

        private ulong ReadTimeBaseFromDevice()
        {
            uint devSampleTime = (uint)OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ReadParameterValue(
                                    OscilloscopeView.ToolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2605, 0)).Value;
            
            uint devAquireTime = (uint)OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ReadParameterValue(
                                    OscilloscopeView.ToolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2606, 0)).Value;

            // The multiplication is done in double before conversion. Example: a sample value of
            // 1000 and an acquire value of 1001 give (1001 - 1) * 1000 / 10 = 100000.
            return Convert.ToUInt64(Convert.ToDouble(devAquireTime - 1) * devSampleTime / 10);
        }

        public void LoadOscillogramFromDevice()
        {
            // Does nothing when the list holds no online oscillogram.
            IOnlineOscillogram onlineOscillogram = OscilloscopeView.ToolBarView.Oscillograms.Find<IOnlineOscillogram>();

            if (onlineOscillogram != null)
            {
                LoadOscillogramFromDevice(onlineOscillogram);
            }
        }

        private void LoadOscillogramFromDevice(IOnlineOscillogram onlineOscillogram)
        {
            try
            {
                // Only the success path clears this message, so it stays visible after a failed
                // upload.
                OscilloscopeView.StatusView.SetMessage(Resources.Loading, true);

                OscilloscopeView.ToolBase.DeviceFacade.UploadOscillogramData(onlineOscillogram);
                OscilloscopeView.StatusView.Message = string.Empty;

                OscilloscopeView.ToolBase.AutoScale(onlineOscillogram);

                // After a load, the device time base is taken from the loaded data rather than
                // from a parameter read.
                _timeBaseInDevice = onlineOscillogram.TimeBase;

                // An automatic restart needs auto-start on, a time base of at least 500000000, and
                // no user stop since the last start. The restart reuses the settings already on
                // the device.
                if (OscilloscopeView.ToolBase.IsAutoStartRecordingActive &&
                    _timeBaseInDevice >= 500000000UL &&
                    !_isStopOperationCalledByUser)
                {
                    RestartOscilloscope(onlineOscillogram);
                }

                // Zoom is switched off in both the graph and the toolbar command so the two stay
                // in step.
                OscilloscopeView.GraphView.IsZoomingActive = false;
                OscilloscopeView.ToolBarView.SetCommandChecked("Zoom", false);
            }
            catch (CommunicationException)
            {
                // Every exception type ends in the same error message, whichever catch takes it.
                OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.ErrorUploadingOscillogram);
            }
            catch (FileLoadException)
            {
                OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.ErrorUploadingOscillogram);
            }
            catch (Exception)
            {
                OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.ErrorUploadingOscillogram);
            }
        }

        public void Cleanup()
        {
            // Safe to call repeatedly: after the first call the view is null and it returns
            // immediately.
            if (OscilloscopeView == null) { return; }

            if (_timer != null)
            {
                 _timer.Tick -= timer_Elapsed;
            }

            OscilloscopeView.TimerElapsed -= OscilloscopeStatusRead_TimerElapsed;
            OscilloscopeView.ToolBarView.Oscillograms.OscillogramSelected -= Oscillograms_OscillogramSelected;
            OscilloscopeView.ToolBarView.ToolBase.DeviceFacade.DeviceAdapter.ConnectionStateChanged -= DeviceAdapter_ConnectionStateChanged;

            // Must run before the view is nulled, because stopping the polling timer goes through
            // the view.
            StopActiveStatusRequest();
            OscilloscopeView = null;
        }

        public void UpdateView()
        {
            OscilloscopeView.ToolBarView.Presenter.UpdateView();
        }

        OscilloscopeMode IOscilloscopePresenter.Mode { get; set; }

        public IOscilloscopeView OscilloscopeView { get; private set; }

        private void Oscillograms_OscillogramSelected(object sender, OscillogramEventArgs args)
        {
            // Read-only state is refreshed against the last known status before the new selection
            // reaches the views, since an online oscillogram locks only while recording.
            UpdateReadOnlyMode(_lastOscilloscopeStatus);
            AssignOscillogram(OscilloscopeView.ToolBarView.Oscillograms.SelectedOscillogram);
        }

        private void OscilloscopeStatusRead_TimerElapsed(object sender, EventArgs e)
        {
            if (_isReadingOscilloscopeState)
            {
                return;
            }

            if (OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ConnectionState != ConnectionState.Connected)
            {
                return;
            }

            // Ticks arrive every second from StartTimer(1000), but a read is skipped until
            // pollingWaitSeconds have passed since the previous read ended.
            var span = DateTime.Now - lastTurnTime;

            if (span.TotalSeconds < pollingWaitSeconds)
            {
                return;
            }

            try
            {
                _isReadingOscilloscopeState = true;

                var asyncLastTurnTime = DateTime.Now;

                OscilloscopeStates oscilloscopeState = OscilloscopeView.ToolBase.DeviceFacade.ReadOscilloscopeStatus();
                OnOscilloscopeStatusChanged(oscilloscopeState);

                var elapsedMilliseconds = DateTime.Now - asyncLastTurnTime;
                // The wait is four times the duration of the read plus its handling, clamped to
                // 1–10 seconds. Example: 0.6 s gives 2.4, which rounds to 2 s; 3 s gives 12, which
                // is capped at 10.
                pollingWaitSeconds = Convert.ToInt32(elapsedMilliseconds.TotalSeconds * 4);
                if (pollingWaitSeconds > 10) pollingWaitSeconds = 10;
                if (pollingWaitSeconds < 1) pollingWaitSeconds = 1;
            }
            finally
            {
                // Runs even when the read throws, so a failure keeps the previous wait before the
                // next attempt. The exception itself is not caught here.
                lastTurnTime = DateTime.Now;
                _isReadingOscilloscopeState = false;
            }
        }

        private void OnOscilloscopeStatusChanged(OscilloscopeStates oscilloscopeState)
        {
            // Only transitions are handled. The stored status is updated before the
            // online-oscillogram lookup, so a change seen without one is consumed without touching
            // the views.
            if (_lastOscilloscopeStatus == oscilloscopeState)
            {
                return;
            }

            _lastOscilloscopeStatus = oscilloscopeState;

            IOnlineOscillogram onlineOscillogram = OscilloscopeView.ToolBarView.Oscillograms.Find<IOnlineOscillogram>();

            if (onlineOscillogram == null)
            {
                return;
            }

            OscilloscopeView.SettingsView.OscilloscopeState = oscilloscopeState;
            OscilloscopeView.ToolBarView.OscilloscopeState = oscilloscopeState;

            // Free is matched exactly. Other states are tested as flags in the order Triggered,
            // AwaitingTrigger, RecordingFinished, so a value carrying several flags takes the
            // first matching branch.
            if (oscilloscopeState == OscilloscopeStates.Free)
            {
                OscilloscopeView.StatusView.ResetRecordingTimePrediction();
                OscilloscopeView.StatusView.Message = string.Empty;
                OscilloscopeView.StatusView.OscilloscopeStatus = Resources.Ready;

                UpdateReadOnlyMode();
            }
            else if (oscilloscopeState.HasFlag(OscilloscopeStates.Triggered))
            {
                // Clearing all three flags lets the coming RecordingFinished transition load or
                // offer the new data.
                _oscillogramLoadToken = false;
                _oscillogramRecordingFinished = false;
                _isNewOscillogramRequestDone = false;
                OscilloscopeView.StatusView.OscilloscopeStatus = Resources.Triggered;
                OscilloscopeView.StatusView.Message = string.Empty;

                if (OscilloscopeView.StatusView.IsRecordingTimePredictionVisible)
                {
                    // Uses integer arithmetic. Example: a TimeBase of 600000000 gives 600 * 10 =
                    // 6000, and a trigger Delay of 20 adds 6000 / 100 * 20 = 1200, for 7200.
                    var recordingSeconds = Convert.ToInt32(onlineOscillogram.TimeBase / 1000000UL) * 10;
                    recordingSeconds += (recordingSeconds / 100) * onlineOscillogram.Trigger.Delay;

                    OscilloscopeView.StatusView.StartRecordingTimePrediction(recordingSeconds);
                }
            }
            else if (oscilloscopeState.HasFlag(OscilloscopeStates.AwaitingTrigger))
            {
                _oscillogramLoadToken = false;
                _oscillogramRecordingFinished = false;
                _isNewOscillogramRequestDone = false;
                OscilloscopeView.StatusView.Message = string.Empty;
                OscilloscopeView.StatusView.OscilloscopeStatus = Resources.AwaitingTrigger;

                if (onlineOscillogram.TimeBase >= 500000000UL)
                {
                    OscilloscopeView.StatusView.ShowRecordingTimePrediction();
                }

                OscilloscopeView.ToolBase.DeviceFacade.UploadConfiguration(onlineOscillogram);

                UpdateReadOnlyMode();
            }
            else if (oscilloscopeState.HasFlag(OscilloscopeStates.RecordingFinished))
            {
                IsRecordingFinished?.Invoke(this, true);

                // _oscillogramLoadToken stops a second handling of the same transition.
                // _oscillogramRecordingFinished, checked after the status texts are reset, stops
                // loading a recording already consumed.
                if (_oscillogramLoadToken)
                {
                    return;
                }
                _oscillogramLoadToken = true;

                OscilloscopeView.StatusView.ResetRecordingTimePrediction();
                OscilloscopeView.StatusView.OscilloscopeStatus = Resources.Ready;
                OscilloscopeView.StatusView.Message = string.Empty;

                if (_oscillogramRecordingFinished)
                {
                    return;
                }

                UpdateReadOnlyMode();

                // Nothing is loaded or offered when the device reports no oscillogram available.
                if (!OscilloscopeView.ToolBase.DeviceFacade.CheckIfOscillogramIsAvailable())
                {
                    return;
                }

                try
                {
                    // Without an active GUI nothing is loaded or offered, yet the flag below is
                    // still updated.
                    if (OscilloscopeView.ToolBase.IsGuiActive)
                    {
                        if (OscilloscopeView.ToolBase.IsOscillogramAutoLoadActive)
                        {
                            LoadOscillogramFromDevice(onlineOscillogram);
                            // Set after loading so a later availability check does not offer the
                            // same data again.
                            _isNewOscillogramRequestDone = true;
                        }
                        else
                        {
                            OscilloscopeStates oscState = OscilloscopeView.ToolBase.DeviceFacade.ReadOscilloscopeStatus();
                            OscilloscopeView.SettingsView.OscilloscopeState = oscState;
                            OscilloscopeView.ToolBarView.OscilloscopeState = oscState;

                            AskUserForLoadingNewOscillogram(onlineOscillogram);
                        }
                    }
                }
                catch (Exception exception)
                {
                    OscilloscopeView.StatusView.Message = Resources.LoadingFailed;
                    OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(Resources.Oscillogram + " " + Resources.LoadingFailed, exception);
                }

                // With auto-start recording on, the recording is not marked as consumed here.
                if (!OscilloscopeView.ToolBase.IsAutoStartRecordingActive)
                {
                    _oscillogramRecordingFinished = true;
                }
            }

            // Last write of the channel-list lock for each handled transition. It combines the
            // startup read-only mode with the recording state, without the merged-oscillogram case
            // used in UpdateReadOnlyMode.
            OscilloscopeView.ChannelListView.IsReadOnly = _isReadOnlyMode || OscilloscopeView.ToolBase.DeviceFacade.CheckIfDeviceIsRecording(oscilloscopeState);
        }



        private void StartActiveStatusRequest()
        {
            // Clearing the token lets the first RecordingFinished transition seen by polling be
            // handled.
            _oscillogramLoadToken = false;
            // Polls every 1000 ms; actual reads are further throttled by pollingWaitSeconds.
            OscilloscopeView.StartTimer(1000);
        }

        private void StopActiveStatusRequest()
        {
            OscilloscopeView.StopTimer();
        }

        public void CheckIfOscillogramIsAvailable()
        {
            try
            {
                // Each precondition returns quietly: a missing view or adapter, read-only or
                // view-only mode, no connection, or a status without RecordingFinished.
                if (OscilloscopeView?.ToolBase?.DeviceFacade?.DeviceAdapter == null)
                {
                    return;
                }

                if (OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.IsReadOnly |
                    OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().IsViewOnlyModeActive)
                {
                    return;
                }

                if (OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ConnectionState != ConnectionState.Connected)
                {
                    return;
                }

                OscilloscopeStates oscilloscopeState = OscilloscopeView.ToolBase.DeviceFacade.ReadOscilloscopeStatus();

                if (!oscilloscopeState.HasFlag(OscilloscopeStates.RecordingFinished))
                {
                    return;
                }

                IOnlineOscillogram onlineOscillogram = OscilloscopeView.ToolBarView.Oscillograms.Find<IOnlineOscillogram>();

                // The identifier stored on the device at 0x2617 subindex 1 is compared with the
                // online oscillogram's CheckSum; equal values end the check.
                IIndexAddress oscillogramIdAddress = OscilloscopeView.ToolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2617, 1);

                if (OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.HasParameter(oscillogramIdAddress))
                {
                    var oscillogramId = OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ReadParameterValue(oscillogramIdAddress);

                    if (oscillogramId.IsEqualTo((long)onlineOscillogram.CheckSum))
                    {
                        return;
                    }

                    // A differing value resets the request flag, so the user is asked again. When
                    // the parameter does not exist, the existing flag decides.
                    _isNewOscillogramRequestDone = false;
                }

                AskUserForLoadingNewOscillogram(onlineOscillogram);
            }
            catch (Exception exception)
            {
                // Errors go through ShowQuietError with the exception attached.
                OscilloscopeView?.ToolBase?.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(Resources.ErrorCheckIfOscillogramIsAvailable, exception);
            }
        }

        public void CheckIfOscillogramIsAvailableAsync()
        {
            // An enabled timer means a check is already pending, so repeated calls schedule only
            // one.
            if (_timer.Enabled)
            {
                return;
            }

            // The view stays disabled until timer_Elapsed re-enables it.
            OscilloscopeView.IsEnabled = false;

            _timer.Start();
        }

        private void timer_Elapsed(object sender, EventArgs e)
        {
            try
            {
                // Stopping first makes the timer one-shot, so the check runs once per
                // CheckIfOscillogramIsAvailableAsync call.
                _timer.Stop();
                _timer.Enabled = false;

                CheckIfOscillogramIsAvailable();
            }
            catch (Exception exception)
            {
                OscilloscopeView?.ToolBase?.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(Resources.ErrorCheckIfOscillogramIsAvailable, exception);
            }
            finally
            {
                // The view may have been cleaned up meanwhile, hence the null check before
                // re-enabling it.
                if (OscilloscopeView != null)
                {
                    OscilloscopeView.IsEnabled = true;
                }
            }
        }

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

            // Marked before the dialog opens, so a cancelled dialog also counts as the one request
            // for this recording.
            _isNewOscillogramRequestDone = true;

            if (!OscilloscopeView.ToolBase.IsOscillogramAutoLoadActive)
            {
                var popupDialog = OscilloscopeView.ToolBase.ViewFactory.CreatePopupDialog<IViewContainerPopupDialog>(OscilloscopeView.ToolBase);
                var dialogView = OscilloscopeView.ToolBase.ViewFactory.CreateView<ILoadOscillogramRequestView>(OscilloscopeView.ToolBase);

                // Auto-load is off inside this branch, so the option starts unchecked. On commit
                // its choice is stored, and if set, later recordings load without asking.
                dialogView.LoadAlwaysWithoutRequest = OscilloscopeView.ToolBase.IsOscillogramAutoLoadActive;
                popupDialog.View = dialogView;

                popupDialog.ShowPopupDialog();

                // Cancelling leaves the data on the device unloaded.
                if (!popupDialog.IsCommitted)
                {
                    return;
                }

                OscilloscopeView.ToolBase.IsOscillogramAutoLoadActive = dialogView.LoadAlwaysWithoutRequest;
            }

            LoadOscillogramFromDevice(onlineOscillogram);
        }

        public void StartOscilloscope(IOnlineOscillogram onlineOscillogram)
        {
            // The public start always writes the oscillogram's settings to the device first.
            StartOscilloscope(onlineOscillogram, true);
        }

        private void RestartOscilloscope(IOnlineOscillogram onlineOscillogram)
        {
            // Used after an automatic load; it keeps the settings already on the device.
            StartOscilloscope(onlineOscillogram, false);
        }

        private void StartOscilloscope(IOnlineOscillogram onlineOscillogram, bool writeSettings)
        {
            try
            {
                _isStopOperationCalledByUser = false;

                UpdateReadOnlyMode();

                OscilloscopeView.StatusView.SetMessage(Resources.StartingOscilloscope, true);

                if (writeSettings)
                {
                    OscilloscopeView.ToolBase.DeviceFacade.WriteOscillogramSettings(onlineOscillogram);
                    // _timeBaseInDevice follows the settings just written.
                    _timeBaseInDevice = onlineOscillogram.TimeBase;
                }

                _oscillogramLoadToken = false;
                _isNewOscillogramRequestDone = false;
                OscilloscopeView.ToolBase.DeviceFacade.StartRecording();
                OscilloscopeView.StatusView.OscilloscopeStatus = Resources.AwaitingTrigger;

                // Pauses the calling thread for 100 ms before each of the two status reads.
                Thread.Sleep(100);

                // Stored as the baseline so polling reacts only to later changes.
                _lastOscilloscopeStatus = OscilloscopeView.ToolBase.DeviceFacade.ReadOscilloscopeStatus();
                _oscillogramRecordingFinished = false;

                if (onlineOscillogram.TimeBase >= 500000000UL)
                {
                    OscilloscopeView.StatusView.ShowRecordingTimePrediction();
                }

                Thread.Sleep(100);

                OscilloscopeStates oscState = OscilloscopeView.ToolBase.DeviceFacade.ReadOscilloscopeStatus();

                UpdateReadOnlyMode(oscState);

                // A forced trigger is handled at once as a Triggered transition, without waiting
                // for polling.
                if (onlineOscillogram?.Trigger is IForcedTrigger)
                {
                    OnOscilloscopeStatusChanged(OscilloscopeStates.Triggered);
                }

                // The toolbar commands change only when the whole start succeeds; on any exception
                // they keep their state.
                OscilloscopeView.ToolBarView.SetCommandEnabled("StartRecording", false);
                OscilloscopeView.ToolBarView.SetCommandEnabled("StopRecording", true);
            }
            catch (Exception)
            {
                OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.ErrorStartRecording);
            }
            finally
            {
                // Clears the starting message on both success and failure.
                OscilloscopeView.StatusView.Message = string.Empty;
            }
        }

        public void StopOscilloscope()
        {
            try
            {
                _isStopOperationCalledByUser = true;
                
                OscilloscopeView.ToolBase.DeviceFacade.StopRecording();
                OscilloscopeView.StatusView.ResetRecordingTimePrediction();

                UpdateReadOnlyMode();
            }
            catch (Exception)
            {
                OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.ErrorStopRecording);
            }
        }

        private void UpdateReadOnlyMode()
        {
            UpdateReadOnlyMode(_lastOscilloscopeStatus);
        }

        private void UpdateReadOnlyMode(OscilloscopeStates oscilloscopeState)
        {
            // Settings lock when an online oscillogram is selected and the device is recording, or
            // when the adapter is read-only or the frame is in view-only mode.
            bool isReadOnly = OscilloscopeView.ToolBase.Oscillograms.SelectedOscillogram is IOnlineOscillogram && OscilloscopeView.ToolBase.DeviceFacade.CheckIfDeviceIsRecording(oscilloscopeState);

            isReadOnly |= OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.IsReadOnly;
            isReadOnly |= OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().IsViewOnlyModeActive;

            OscilloscopeView.SettingsView.IsReadOnly = isReadOnly;
            // A merged oscillogram keeps its channel list editable under any lock.
            OscilloscopeView.ChannelListView.IsReadOnly = isReadOnly && !(OscilloscopeView.ToolBarView.Oscillograms.SelectedOscillogram is IMergedOscillogram);
        }

        private void AssignOscillogram(IOscillogram oscillogram)
        {
            // The same oscillogram goes to the channel list, settings and status views.
            OscilloscopeView.ChannelListView.Oscillogram = oscillogram;
            OscilloscopeView.SettingsView.Oscillogram = oscillogram;
            OscilloscopeView.StatusView.Oscillogram = oscillogram;
        }
    }
}
