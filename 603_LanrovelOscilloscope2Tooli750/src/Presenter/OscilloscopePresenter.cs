/*
 * Presents a connected oscilloscope device in a view and keeps the view's state in step with the
 * device. Initialize wires this presenter to the view, the device adapter and a one-shot timer,
 * then reads the device status once so the surface can lock at once if a recording is running. The
 * view's periodic timer drives OscilloscopeStatusRead_TimerElapsed, which throttles status reads
 * and hands each changed status to OnOscilloscopeStatusChanged. That method updates status texts
 * and read-only flags, and once a recording finishes it loads the oscillogram or asks the user
 * first. Three shared flags keep that loading to once per recording cycle. Cleanup detaches
 * everything, and most members dereference OscilloscopeView without a null check, so Initialize
 * must run first.
 */
using System;
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;
using Lanrovel.Engineering.Oscilloscope.Contracts.Exceptions;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Device;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Engineering.Oscilloscope.Contracts.Presenter;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;

namespace Lanrovel.Oscilloscope2.Tool.i750.Presenter
{
    internal class OscilloscopePresenter : IOscilloscopePresenter
    {
        /// <summary>
        /// Starts true and is set false whenever a recording is seen or started; while true, a
        /// RecordingFinished status only resets the status texts and loads nothing. It is set true
        /// again after a finished recording is handled, unless an automatic restart begins a new
        /// cycle.
        /// </summary>
        private bool _oscillogramRecordingFinished = true;
        /// <summary>
        /// Becomes true on the first handling of a RecordingFinished status so a later status that
        /// still carries that flag does not load again. It is cleared by Recording,
        /// AwaitingTrigger, every start and StartActiveStatusRequest.
        /// </summary>
        private bool _oscillogramLoadToken = true;
        /// <summary>
        /// Holds the last status this presenter saw; it is the enum's default until first read, and
        /// it feeds both change detection and the read-only computation.
        /// </summary>
        private OscilloscopeStates _lastOscilloscopeStatus;
        /// <summary>
        /// Stays at ulong.MaxValue until the device or a written or loaded oscillogram supplies a
        /// time base; it is only read for the automatic-restart check after a load.
        /// </summary>
        private ulong _timeBaseInDevice = ulong.MaxValue;
        /// <summary>
        /// Ensures the load question or automatic load runs at most once per recording; it is
        /// cleared by Recording, AwaitingTrigger, a start, or a device checksum that differs from
        /// the local oscillogram.
        /// </summary>
        private bool _isNewOscillogramRequestDone;
        /// <summary>
        /// Set by StopOscilloscope and cleared by every start; while set, a completed load does not
        /// restart the recording automatically.
        /// </summary>
        private bool _isStopOperationCalledByUser;
        /// <summary>
        /// One-shot timer used only by CheckIfOscillogramIsAvailableAsync; it is separate from the
        /// view's periodic status timer.
        /// </summary>
        private ITimer _timer;
        private bool _isReadingOscilloscopeState;
        /// <summary>
        /// Minimum gap between status reads, set to four times the last read's duration and clamped
        /// to 1..10; it starts at 0, so the first tick reads immediately.
        /// </summary>
        private int pollingWaitSeconds;
        private DateTime lastTurnTime = DateTime.Now;


        /// <summary>
        /// Raised with true each time the status changes to a value carrying RecordingFinished
        /// while an online oscillogram exists, even when no load follows.
        /// </summary>
        public event EventHandler<bool> IsRecordingFinished;

        public void Initialize(IView view)
        {
            // Detaches handlers from any previous view, so calling Initialize again does not
            // double-subscribe.
            Cleanup();

            _timer = view.ToolBase.ViewFactory.CreateTimer();
            _timer.Tick += timer_Elapsed;
            // The timer stays disabled here; only CheckIfOscillogramIsAvailableAsync starts it,
            // and its tick stops it again.
            _timer.Interval = 250;
            _timer.Enabled = false;

            // The timer is already created and subscribed before this cast can throw for a view of
            // the wrong type.
            OscilloscopeView = view as IOscilloscopeView;
            if (OscilloscopeView == null)
            {
                throw new InvalidCastException("Presenter instance is of wrong type.");
            }

            OscilloscopeView.TimerElapsed += OscilloscopeStatusRead_TimerElapsed;
            OscilloscopeView.ToolBarView.Oscillograms.OscillogramSelected += Oscillograms_OscillogramSelected;

            AssignOscillogram(OscilloscopeView.ToolBarView.Oscillograms.SelectedOscillogram);

            // This first status read happens before the connection state is checked.
            var oscilloscopeState = OscilloscopeView.ToolBase.DeviceFacade.ReadOscilloscopeStatus();

            // Wenn Gerät noch am Aufzeichnen ist, dann muss die Oberfläche sofort gesperrt werden.
            // Wenn der Zustand des Geräts später gelesen wird, kann schon ein Fenster geöffnet sein.
            if (OscilloscopeView.ToolBase.DeviceFacade.CheckIfDeviceIsRecording(oscilloscopeState))
            {
                _oscillogramRecordingFinished = false;
                _oscillogramLoadToken = false;
            }

            OscilloscopeView.SettingsView.OscilloscopeState = oscilloscopeState;
            OscilloscopeView.ToolBarView.OscilloscopeState = oscilloscopeState;

            OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ConnectionStateChanged += DeviceAdapter_ConnectionStateChanged;

            // The non-short-circuit | evaluates both operands; the view is read-only when the
            // adapter is read-only or the frame is in view-only mode.
            Boolean isReadOnly = OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.IsReadOnly | OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().IsViewOnlyModeActive;
            Boolean isOffline = OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ConnectionState != ConnectionState.Connected;

            // Uses _lastOscilloscopeStatus, which at this point still holds its earlier value
            // rather than the status just read.
            this.UpdateReadOnlyMode();
            OscilloscopeView.ToolBarView.SetCommandEnabled("Load", !isReadOnly);

            if (!isOffline)
            {
                // A second read stores the baseline in _lastOscilloscopeStatus, so polling reports
                // only later changes.
                _lastOscilloscopeStatus = OscilloscopeView.ToolBase.DeviceFacade.ReadOscilloscopeStatus();

                OscilloscopeView.SettingsView.OscilloscopeState = this._lastOscilloscopeStatus;
                OscilloscopeView.ToolBarView.OscilloscopeState = this._lastOscilloscopeStatus;

                var isRecording = OscilloscopeView.ToolBase.DeviceFacade.CheckIfDeviceIsRecording(this._lastOscilloscopeStatus);
                OscilloscopeView.ChannelListView.IsReadOnly = isRecording;

                this.StartActiveStatusRequest();
                _timeBaseInDevice = this.ReadTimeBaseFromDevice();
            }

            // Uses equality, not HasFlag; this mirrors the AwaitingTrigger branch of
            // OnOscilloscopeStatusChanged so a device that is already waiting gets the same status
            // text and upload.
            if (oscilloscopeState == OscilloscopeStates.AwaitingTrigger)
            {
                OscilloscopeView.StatusView.Message = String.Empty;
                OscilloscopeView.StatusView.OscilloscopeStatus = Resources.AwaitingTrigger;
                var onlineOscillogram = OscilloscopeView.ToolBarView.Oscillograms.Find<IOnlineOscillogram>();
                if (onlineOscillogram == null)
                    return;

                if (onlineOscillogram.TimeBase >= 500000000UL)
                {
                    OscilloscopeView.StatusView.ShowRecordingTimePrediction();
                }

                OscilloscopeView.ToolBase.DeviceFacade.UploadConfiguration(onlineOscillogram);
                this.UpdateReadOnlyMode();
            }
        }

        /// <summary>
        /// Status polling runs only while the adapter reports Connected; every other state stops
        /// the view timer.
        /// </summary>
        private void DeviceAdapter_ConnectionStateChanged(object sender, ConnectionStateEventArgs e)
        {
            if (e.ConnectionState == ConnectionState.Connected)
            {
                this.StartActiveStatusRequest();
            }
            else
            {
                this.StopActiveStatusRequest();
            }
        }

        /// <summary>
        /// Reads two parameters and computes (exponent − 1) × base / 10, rounding to the nearest
        /// integer with ties to even. For example, base 50 and exponent 3 give 2 × 50 / 10 = 10;
        /// base 3 and exponent 2 give 0.3, which becomes 0.
        /// </summary>
        private UInt64 ReadTimeBaseFromDevice()
        {
            var valueBase = (UInt32)OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ReadParameterValue(OscilloscopeView.ToolBase.ModelFactory.CreateAddress<IIndexAddress>(9733, 0)).Value;
            var valueExponent = (UInt32)OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ReadParameterValue(OscilloscopeView.ToolBase.ModelFactory.CreateAddress<IIndexAddress>(9734, 0)).Value;
            return Convert.ToUInt64(Convert.ToDouble(valueExponent - 1u) * valueBase / 10d);
        }

        public void LoadOscillogramFromDevice()
        {
            // Does nothing when the toolbar list holds no online oscillogram.
            var onlineOscillogram = OscilloscopeView.ToolBarView.Oscillograms.Find<IOnlineOscillogram>();
            if (onlineOscillogram != null)
            {
                LoadOscillogramFromDevice(onlineOscillogram);
            }
        }

        /// <summary>
        /// Shows a loading message, fetches the data, clears the message, autoscales and records
        /// the time base, then may restart recording and finally switches zoom off. Every exception
        /// is shown to the user and none is rethrown, so callers carry on as if the load succeeded.
        /// </summary>
        private void LoadOscillogramFromDevice(IOnlineOscillogram onlineOscillogram)
        {
            try
            {
                OscilloscopeView.StatusView.SetMessage(Resources.Loading, true);
                OscilloscopeView.ToolBase.DeviceFacade.UploadOscillogramData(onlineOscillogram);
                OscilloscopeView.StatusView.Message = String.Empty;
                OscilloscopeView.ToolBase.AutoScale(onlineOscillogram);
                _timeBaseInDevice = onlineOscillogram.TimeBase;

                // Reads the mode from the presenter of ToolBase.OscilloscopeControl rather than
                // from this instance's explicit Mode property.
                var isSafetyModeSelected = (OscilloscopeView.ToolBase.OscilloscopeControl.Presenter as IOscilloscopePresenter).Mode == OscilloscopeMode.SafetyMode;

                // Restarts only when all four conditions hold: not in safety mode, auto-start
                // enabled, the time base at or above the threshold, and no stop requested by the
                // user.
                if (!isSafetyModeSelected && OscilloscopeView.ToolBase.IsAutoStartRecordingActive && _timeBaseInDevice >= 500000000UL && !_isStopOperationCalledByUser)
                {
                    this.RestartOscilloscope(onlineOscillogram);

                }

                // Zoom is reset only after a successful load; an exception skips these two lines.
                OscilloscopeView.GraphView.IsZoomingActive = false;
                OscilloscopeView.ToolBarView.SetCommandChecked("Zoom", false);
            }
            catch (CommunicationException ex)
            {
                // CommunicationException and FileLoadException append their message; any other
                // exception gets only the generic text.
                OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.ErrorUploadingOscillogram + "\n" + ex.Message);
            }
            catch (System.IO.FileLoadException ex)
            {
                OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.ErrorUploadingOscillogram + "\n" + ex.Message);
            }
            catch
            {
                OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.ErrorUploadingOscillogram);
            }
        }

        public void Cleanup()
        {
            // Does nothing when no view is assigned, such as before the first Initialize or after
            // a previous Cleanup.
            if (OscilloscopeView == null)
            {
                return;
            }

            if (_timer != null)
            {
                // Only the tick handler is detached; the timer object itself stays in _timer.
                _timer.Tick -= timer_Elapsed;
            }
            OscilloscopeView.TimerElapsed -= OscilloscopeStatusRead_TimerElapsed;
            OscilloscopeView.ToolBarView.Oscillograms.OscillogramSelected -= Oscillograms_OscillogramSelected;
            OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ConnectionStateChanged -= DeviceAdapter_ConnectionStateChanged;
            this.StopActiveStatusRequest();
            OscilloscopeView = null;
        }

        public void UpdateView()
        {
            this.OscilloscopeView.ToolBarView.Presenter.UpdateView();
        }

        public IOscilloscopeView OscilloscopeView { get; private set; }

        private void Oscillograms_OscillogramSelected(object sender, OscillogramEventArgs args)
        {
            // Read-only mode is recomputed from the last known status before the new selection is
            // passed to the child views.
            this.UpdateReadOnlyMode(_lastOscilloscopeStatus);
            this.AssignOscillogram(OscilloscopeView.ToolBarView.Oscillograms.SelectedOscillogram);
        }


        private void OscilloscopeStatusRead_TimerElapsed(object sender, EventArgs e)
        {
            // Guards against overlapping handling if the timer fires again while a read, or a load
            // or dialog started from it, is still running.
            if (this._isReadingOscilloscopeState)
            {
                return;
            }

            if (OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ConnectionState != ConnectionState.Connected)
            {
                return;
            }

            // Throttles reads. For example, with pollingWaitSeconds at 2, a tick 1.5 s after the
            // last read returns without reading.
            var spentTime = DateTime.Now - lastTurnTime;
            if (spentTime.TotalSeconds < pollingWaitSeconds)
            {
                return;
            }

            try
            {
                _isReadingOscilloscopeState = true;

                DateTime now = DateTime.Now;
                OscilloscopeStates oscilloscopeState = OscilloscopeView.ToolBase.DeviceFacade.ReadOscilloscopeStatus();
                this.OnOscilloscopeStatusChanged(oscilloscopeState);

                DateTime after = DateTime.Now;
                var communicationTime = after - now;
                // The measured time includes all status handling, including any load or dialog,
                // not only communication. For example, 0.6 s gives 2.4, which rounds to 2; 0.1 s
                // gives 0, clamped to 1; 3 s gives 12, clamped to 10.
                pollingWaitSeconds = Convert.ToInt32(communicationTime.TotalSeconds * 4);

                if(pollingWaitSeconds > 10)
                {
                    pollingWaitSeconds = 10;
                }

                if(pollingWaitSeconds < 1)
                {
                    pollingWaitSeconds = 1;
                }
            }
            finally
            {
                // Set in finally, so a failed read also waits a full interval before the next
                // attempt.
                lastTurnTime = DateTime.Now;
                _isReadingOscilloscopeState = false;
            }
        }

        private void OnOscilloscopeStatusChanged(OscilloscopeStates oscilloscopeState)
        {
            // Only changes are handled; repeating the same status does nothing.
            if (_lastOscilloscopeStatus == oscilloscopeState)
            {
                return;
            }

            // The new status is stored before the null checks, so a change seen without a view or
            // online oscillogram is consumed and not handled later.
            _lastOscilloscopeStatus = oscilloscopeState;

            // Weiterleitung des Gerätezustands. 
            // Aber wenn kein Oszillogram zum Gerätezustand existiert, ist die Verarbeitung hier zu Ende.
            // Im Normalbetrieb (ohne Fehler) müsste ein Oszillogram existieren.
            if (OscilloscopeView == null)
            {
                return;
            }

            var onlineOscillogram = OscilloscopeView.ToolBarView.Oscillograms.Find<IOnlineOscillogram>();
            if (onlineOscillogram == null)
            {
                return;
            }

            OscilloscopeView.SettingsView.OscilloscopeState = oscilloscopeState;
            OscilloscopeView.ToolBarView.OscilloscopeState = oscilloscopeState;

            // Ready is matched by equality; the others by flag in this order, so a value with both
            // Recording and AwaitingTrigger takes the Recording branch. Each of these first three
            // branches returns before the channel-list update at the end.
            if (oscilloscopeState == OscilloscopeStates.Ready)
            {
                OscilloscopeView.StatusView.ResetRecordingTimePrediction();
                OscilloscopeView.StatusView.Message = String.Empty;
                OscilloscopeView.StatusView.OscilloscopeStatus = Resources.Ready;
                UpdateReadOnlyMode();
                return;
            }
            else if (oscilloscopeState.HasFlag(OscilloscopeStates.Recording))
            {
                // Clears all three flags so the next RecordingFinished status is treated as a new
                // recording.
                _oscillogramLoadToken = false;
                _oscillogramRecordingFinished = false;
                _isNewOscillogramRequestDone = false;

                OscilloscopeView.StatusView.OscilloscopeStatus = Resources.Triggered;
                OscilloscopeView.StatusView.Message = String.Empty;
                this.UpdateReadOnlyMode();

                // The countdown runs only if an earlier AwaitingTrigger step made the prediction
                // visible.
                if (!OscilloscopeView.StatusView.IsRecordingTimePredictionVisible)
                    return;

                // Timebase [ns] in [ms], Aufzeichnungslänge 10 Div
                var recordingTimePredictionInMs = Convert.ToInt32(onlineOscillogram.TimeBase / 1000000) * 10;

                // mehr Zeit, + Delay [%]
                recordingTimePredictionInMs += recordingTimePredictionInMs / 100 * onlineOscillogram.Trigger.Delay;

                // Ten divisions of the time base plus the trigger delay in percent, using integer
                // division. For example, time base 2000000000 gives 2000 × 10 = 20000 ms; a delay
                // of 25 adds 20000 / 100 × 25 = 5000, so the countdown is 25000 ms.
                OscilloscopeView.StatusView.StartRecordingTimePrediction(recordingTimePredictionInMs);
                return;
            }
            else if (oscilloscopeState.HasFlag(OscilloscopeStates.AwaitingTrigger))
            {
                // Clears the flags like the Recording branch, then shows the prediction for long
                // time bases and calls UploadConfiguration with the online oscillogram.
                _oscillogramLoadToken = false;
                _oscillogramRecordingFinished = false;
                _isNewOscillogramRequestDone = false;
                OscilloscopeView.StatusView.Message = String.Empty;
                OscilloscopeView.StatusView.OscilloscopeStatus = Resources.AwaitingTrigger;

                if (onlineOscillogram.TimeBase >= 500000000UL)
                {
                    OscilloscopeView.StatusView.ShowRecordingTimePrediction();
                }

                OscilloscopeView.ToolBase.DeviceFacade.UploadConfiguration(onlineOscillogram);
                this.UpdateReadOnlyMode();
                return;
            }
            else if (oscilloscopeState.HasFlag(OscilloscopeStates.RecordingFinished))
            {
                // Raised before the token check, so subscribers hear of every change into a
                // finished state.
                IsRecordingFinished?.Invoke(this, true);

                // A finished recording is processed only once until a new cycle clears the token.
                if (_oscillogramLoadToken)
                {
                    return;
                }

                _oscillogramLoadToken = true;

                OscilloscopeView.StatusView.ResetRecordingTimePrediction();
                OscilloscopeView.StatusView.OscilloscopeStatus = Resources.Ready;
                OscilloscopeView.StatusView.Message = String.Empty;

                // When no recording was seen since the last handling, only the status texts are
                // reset. For example, at start-up the flag is true, so a recording that was
                // already finished is not loaded here.
                if (_oscillogramRecordingFinished)
                {
                    return;
                }

                this.UpdateReadOnlyMode();

                // When the device has no oscillogram, this returns before the channel-list update.
                if (!OscilloscopeView.ToolBase.DeviceFacade.CheckIfOscillogramIsAvailable())
                {
                    return;
                }

                try
                {
                    /// Aufzeichnung auch laden, wenn das Geräte im StandAlone Modus aufzeichnet. Zu diesem Zeitpunkt ist EtherCAT geschlossen,
                    /// wenn der Zyklus von EtherCAT gestopt wird.
                    if (OscilloscopeView.ToolBase.IsGuiActive)
                    {
                        // When IsGuiActive is false nothing is loaded, but the finished flag below
                        // may still be set.
                        var isSafetyModeSelected = (OscilloscopeView.ToolBase.OscilloscopeControl.Presenter as IOscilloscopePresenter).Mode == OscilloscopeMode.SafetyMode;

                        // In safety mode or with auto-load on, the data loads directly and the
                        // request counts as done. Otherwise the displays are refreshed and the
                        // user is asked.
                        if (isSafetyModeSelected || OscilloscopeView.ToolBase.IsOscillogramAutoLoadActive)
                        {
                            LoadOscillogramFromDevice(onlineOscillogram);
                            this._isNewOscillogramRequestDone = true;
                        }
                        else
                        {
                            // This read updates only the two views; it does not change
                            // _lastOscilloscopeStatus.
                            var currentOscilloscopeState = OscilloscopeView.ToolBase.DeviceFacade.ReadOscilloscopeStatus();

                            OscilloscopeView.SettingsView.OscilloscopeState = currentOscilloscopeState;
                            OscilloscopeView.ToolBarView.OscilloscopeState = currentOscilloscopeState;

                            AskUserForLoadingNewOscillogram(onlineOscillogram);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Load errors are reported quietly and do not skip the finished-flag step
                    // below.
                    OscilloscopeView.StatusView.Message = Resources.LoadingFailed;
                    OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(Resources.Oscillogram + " " + Resources.LoadingFailed, ex);
                }

                var isSafetyModeActive = (OscilloscopeView.ToolBase.OscilloscopeControl.Presenter as IOscilloscopePresenter).Mode == OscilloscopeMode.SafetyMode;

                // With auto-start active outside safety mode, the flag stays false because the
                // restart begins a new cycle.
                if (isSafetyModeActive || !OscilloscopeView.ToolBase.IsAutoStartRecordingActive)
                {
                    _oscillogramRecordingFinished = true;
                }
            }

            // Reached only by the RecordingFinished branch when it runs through, or by a status
            // matching none of the branches.
            OscilloscopeView.ChannelListView.IsReadOnly = OscilloscopeView.ToolBase.DeviceFacade.CheckIfDeviceIsRecording(oscilloscopeState);
            }

        private void StartActiveStatusRequest()
        {
            // Clears the token so the first finished recording seen after polling starts gets
            // handled.
            _oscillogramLoadToken = false;
            OscilloscopeView.StartTimer(1000);
        }

        private void StopActiveStatusRequest()
        {
            OscilloscopeView.StopTimer();
        }

        /// <summary>
        /// Exits without asking when the view is read-only, offline, or the device status lacks
        /// RecordingFinished.
        /// </summary>
        public void CheckIfOscillogramIsAvailable()
        {
            Boolean isReadOnly = OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.IsReadOnly | OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().IsViewOnlyModeActive;
            if (isReadOnly)
            {
                return;
            }

            Boolean isOffline = OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ConnectionState != ConnectionState.Connected;
            if (isOffline)
            {
                return;
            }

            OscilloscopeStates oscilloscopeState = OscilloscopeView.ToolBase.DeviceFacade.ReadOscilloscopeStatus();
            if (!oscilloscopeState.HasFlag(OscilloscopeStates.RecordingFinished))
            {
                return;
            }

            var onlineOscillogram = OscilloscopeView.ToolBarView.Oscillograms.Find<IOnlineOscillogram>();
            var parameter = OscilloscopeView.ToolBase.ModelFactory.CreateAddress<IIndexAddress>(9751, 1);
            
            // When the device exposes the checksum parameter, a match with the local oscillogram's
            // CheckSum means it is already loaded; a mismatch clears the request flag so the user
            // is asked again. Without the parameter, the user is asked only if not asked yet this
            // cycle.
            if (OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.HasParameter(parameter))
            {
                if (OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ReadParameterValue(parameter).IsEqualTo((long)onlineOscillogram.CheckSum))
                {
                    return;
                }
                else
                {
                    _isNewOscillogramRequestDone = false;
                }
            }

            AskUserForLoadingNewOscillogram(onlineOscillogram);
        }

        public void CheckIfOscillogramIsAvailableAsync()
        {
            // A check already pending is not queued twice; the view stays disabled until the tick
            // runs.
            if (_timer.Enabled)
            {
                return;
            }

            this.OscilloscopeView.IsEnabled = false;
            _timer.Start();
        }

        private void timer_Elapsed(object sender, EventArgs e)
        {
            try
            {
                // Stopping first makes the timer fire only once per
                // CheckIfOscillogramIsAvailableAsync call.
                _timer.Stop();
                _timer.Enabled = false;
                CheckIfOscillogramIsAvailable();
            }
            catch (Exception ex)
            {
                OscilloscopeView?.ToolBase?.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(Resources.ErrorCheckIfOscillogramIsAvailable, ex);
            }
            finally
            {
                // The view is re-enabled even after an error, unless Cleanup has cleared it
                // meanwhile.
                if(OscilloscopeView != null)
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

            // The flag is set before the dialog, so a cancelled dialog also counts as asked until
            // a new cycle or a checksum mismatch clears it.
            _isNewOscillogramRequestDone = true;

            // Benutzer fragen, ob Aufzeichnung im Gerät geöffnet werden soll?
            if (!OscilloscopeView.ToolBase.IsOscillogramAutoLoadActive)
            {
                var viewContainerPopupDialog = OscilloscopeView.ToolBase.ViewFactory.CreatePopupDialog<IViewContainerPopupDialog>(OscilloscopeView.ToolBase);
                var loadOscillogramRequestView = OscilloscopeView.ToolBase.ViewFactory.CreateView<ILoadOscillogramRequestView>(OscilloscopeView.ToolBase);
                // On this path auto-load is off, so the dialog's option starts unchecked; a
                // committed dialog stores the user's choice for later recordings.
                loadOscillogramRequestView.LoadAlwaysWithoutRequest = OscilloscopeView.ToolBase.IsOscillogramAutoLoadActive;
                viewContainerPopupDialog.View = loadOscillogramRequestView;
                viewContainerPopupDialog.ShowPopupDialog();

                if (!viewContainerPopupDialog.IsCommitted)
                {
                    return;
                }

                OscilloscopeView.ToolBase.IsOscillogramAutoLoadActive = loadOscillogramRequestView.LoadAlwaysWithoutRequest;
            }

            LoadOscillogramFromDevice(onlineOscillogram);
        }

        /// <summary>
        /// Explicit interface property; other code reads it through the control's presenter, and it
        /// holds the enum's default until set.
        /// </summary>
        OscilloscopeMode IOscilloscopePresenter.Mode { get; set; }

        public void StartOscilloscope(IOnlineOscillogram onlineOscillogram)
        {
            this.StartOscilloscope(onlineOscillogram, true);
        }

        /// <summary>
        /// Keeps _timeBaseInDevice unchanged, since no settings are written.
        /// </summary>
        private void RestartOscilloscope(IOnlineOscillogram onlineOscillogram)
        {
            // restart ohne schreiben der Einstellungen, da sonst der Trigger Typ geändert wird.
            // Schon erlebt, wenn Online Modus, wird Trigger von Forced (soll so) in Level/Winkel geschrieben und ist Forced mit Speicherung nicht möglich.
            this.StartOscilloscope(onlineOscillogram, false);
        }

        /// <summary>
        /// Runs on the caller's thread and blocks it for two 100 ms sleeps. On an exception the
        /// toolbar buttons are not switched, but the status message is still cleared in finally.
        /// </summary>
        private void StartOscilloscope(IOnlineOscillogram onlineOscillogram, bool writeSettings)
        {
            try
            {
                _isStopOperationCalledByUser = false;
                this.UpdateReadOnlyMode();
                OscilloscopeView.StatusView.SetMessage(Resources.StartingOscilloscope, true);

                if (writeSettings)
                {
                    OscilloscopeView.ToolBase.DeviceFacade.WriteOscillogramSettings(onlineOscillogram);
                    _timeBaseInDevice = onlineOscillogram.TimeBase;
                }

                _oscillogramLoadToken = false;
                _isNewOscillogramRequestDone = false;

                OscilloscopeView.ToolBase.DeviceFacade.StartRecording();

                OscilloscopeView.StatusView.OscilloscopeStatus = Resources.AwaitingTrigger;
                System.Threading.Thread.Sleep(100); // Geräte braucht Zeit, um von Bereit in Awaiting zu wechseln.

                _oscillogramRecordingFinished = false;

                if (onlineOscillogram.TimeBase >= 500000000UL)
                {
                    OscilloscopeView.StatusView.ShowRecordingTimePrediction();
                }

                System.Threading.Thread.Sleep(100); // Geräte braucht Zeit, um von Bereit in Awaiting zu wechseln.
                // Storing the fresh status here means the simulated Recording call below does
                // nothing when the device already reports exactly Recording.
                _lastOscilloscopeStatus = OscilloscopeView.ToolBase.DeviceFacade.ReadOscilloscopeStatus();
                this.UpdateReadOnlyMode(_lastOscilloscopeStatus);

                // Notwendig bei Serially getriggert-Modus, EtherCAT Datenstrom startet evtl. nicht
                // von selbst, daher simulieren.
                if (onlineOscillogram?.Trigger is IForcedTrigger)
                {
                    this.OnOscilloscopeStatusChanged(OscilloscopeStates.Recording);
                }

                OscilloscopeView.ToolBarView.SetCommandEnabled("StartRecording", false);
                OscilloscopeView.ToolBarView.SetCommandEnabled("StopRecording", true);
            }
            catch (Exception)
            {
                OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.ErrorStartRecording);
            }
            finally
            {
                OscilloscopeView.StatusView.Message = String.Empty;
            }
        }

        public void StopOscilloscope()
        {
            try
            {
                // Set before stopping, so the load that follows the stop does not restart
                // recording.
                _isStopOperationCalledByUser = true;
                OscilloscopeView.ToolBase.DeviceFacade.StopRecording();
                OscilloscopeView.StatusView.ResetRecordingTimePrediction();
                this.UpdateReadOnlyMode();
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

        /// <summary>
        /// The settings are read-only when an online oscillogram is selected while the device
        /// records, or the adapter is read-only, or the frame is in view-only mode. The channel
        /// list follows, except when a merged oscillogram is selected. The first check uses
        /// ToolBase.Oscillograms and the last uses ToolBarView.Oscillograms.
        /// </summary>
        private void UpdateReadOnlyMode(OscilloscopeStates oscilloscopeState)
        {
            var isReadOnlyMode = OscilloscopeView.ToolBase.Oscillograms.SelectedOscillogram is IOnlineOscillogram && OscilloscopeView.ToolBase.DeviceFacade.CheckIfDeviceIsRecording(oscilloscopeState);
            isReadOnlyMode |= OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.IsReadOnly;
            isReadOnlyMode |= OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().IsViewOnlyModeActive;
            OscilloscopeView.SettingsView.IsReadOnly = isReadOnlyMode;
            OscilloscopeView.ChannelListView.IsReadOnly = isReadOnlyMode && !(OscilloscopeView.ToolBarView.Oscillograms.SelectedOscillogram is IMergedOscillogram);
        }

        /// <summary>
        /// Passes the same oscillogram, null included, to the channel list, settings and status
        /// views.
        /// </summary>
        private void AssignOscillogram(IOscillogram oscillogram)
        {
            OscilloscopeView.ChannelListView.Oscillogram = oscillogram;
            OscilloscopeView.SettingsView.Oscillogram = oscillogram;
            OscilloscopeView.StatusView.Oscillogram = oscillogram;
        }
    }
}
