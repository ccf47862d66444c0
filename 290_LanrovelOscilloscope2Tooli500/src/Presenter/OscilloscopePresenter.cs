/*
 * Drives an oscilloscope tool's view from the device's recording state. Initialize wires view,
 * connection and selection events, then reads the current state and starts a one-second view timer
 * while connected. Each timer tick polls a raw status value, translates it and passes it to
 * OnOscilloscopeStatusChanged. That method moves the status bar through awaiting-trigger,
 * triggered and ready, and loads the finished oscillogram automatically or after asking the user.
 * Several boolean fields shared across these handlers ensure each finished recording is loaded or
 * offered only once. Start and stop commands reset those flags so the next cycle begins clean.
 */
using System;
using System.IO;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;
using Lanrovel.Engineering.Oscilloscope.Contracts.Exceptions;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Device;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Engineering.Oscilloscope.Contracts.Presenter;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;

namespace Lanrovel.Oscilloscope2.Tool.i500.Presenter
{
    internal class OscilloscopePresenter : IOscilloscopePresenter
    {
        /// <summary>
        /// Time-base threshold that gates two things: showing the recording time prediction, and
        /// auto-restarting a recording after a load. 500000000 is the lowest value that qualifies.
        /// </summary>
        private const ulong MinSelectableGraphTimeBaseInNs = 500000000;

        /// <summary>
        /// Last state passed through OnOscilloscopeStatusChanged; a repeat of this value is
        /// ignored, so only real transitions update the views.
        /// </summary>
        private OscilloscopeStates lastOscilloscopeStatus;
        /// <summary>
        /// True while no recording started by this presenter is pending; a RecordBusy transition
        /// with this set only resets the status bar and loads nothing.
        /// </summary>
        private bool oscillogramRecordingFinished = true;
        /// <summary>
        /// Cleared whenever a recording is seen or started; the first RecordBusy transition
        /// afterwards sets it again, so the status reset and load run once per recording.
        /// </summary>
        private bool oscillogramLoadToken = true;
        /// <summary>
        /// Set once the user has been asked about, or auto-loaded, the current recording;
        /// AskUserForLoadingNewOscillogram returns early while it is true.
        /// </summary>
        private bool isNewOscillogramRequestDone;
        /// <summary>
        /// Set by StopOscilloscope and cleared by StartOscilloscope; while true, a load does not
        /// restart recording even with auto-start active.
        /// </summary>
        private bool isStopOperationCalledByUser;
        /// <summary>
        /// Guard against re-entering the status read if a tick arrives while a previous read is
        /// still running.
        /// </summary>
        private bool isReadingOscilloscopeState;
        /// <summary>
        /// Computed once in Initialize from the adapter's read-only flag and the frame's view-only
        /// mode; only the channel list update in OnOscilloscopeStatusChanged uses it.
        /// </summary>
        private bool isReadOnlyMode;
        /// <summary>
        /// Stays ulong.MaxValue until the first device read; later updated on settings write and on
        /// load, where it feeds the auto-restart check.
        /// </summary>
        private ulong timeBaseInDevice = ulong.MaxValue;
        /// <summary>
        /// Time the last poll finished; compared with pollingWaitSeconds to space out status reads.
        /// </summary>
        private DateTime lastTurnTime = DateTime.Now;
        /// <summary>
        /// Private timer that defers CheckIfOscillogramIsAvailable by one tick; created in
        /// Initialize, so the async check needs Initialize first.
        /// </summary>
        private ITimer timer;
        /// <summary>
        /// Adaptive gap between status reads, recomputed after each read; starts at 0 so the first
        /// tick reads at once.
        /// </summary>
        private int pollingWaitSeconds;
        #region Implementation of IOscilloscopePresenter

        public event EventHandler<bool> IsRecordingFinished;

        public void Initialize(IView view)
        {
            // Unhooks the previous view's handlers before rewiring; on the first call
            // OscilloscopeView is still null and Cleanup does nothing.
            Cleanup();
            timer = view.ToolBase.ViewFactory.CreateTimer();
            timer.Tick += timer_Elapsed;
            // Created disabled with a 250 interval; only CheckIfOscillogramIsAvailableAsync starts
            // it.
            timer.Interval = 250;
            timer.Enabled = false;
            OscilloscopeView = view as IOscilloscopeView;
            if (OscilloscopeView == null)
            {
                throw new InvalidCastException("Presenter instance is of wrong type.");
            }

            OscilloscopeView.TimerElapsed += OscilloscopeStatusRead_TimerElapsed;
            OscilloscopeView.ToolBarView.Oscillograms.OscillogramSelected += Oscillograms_OscillogramSelected;
            OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ConnectionStateChanged += DeviceAdapter_ConnectionStateChanged;

            var oscillogram = OscilloscopeView.ToolBarView.Oscillograms.SelectedOscillogram;
            AssignOscillogram(oscillogram);

            var oscilloscopeStates = OscilloscopeView.ToolBase.DeviceFacade.ReadOscilloscopeStatus();

            // A device already recording when the tool opens is treated as a recording in
            // progress, so its end will be handled as a new result.
            if (OscilloscopeView.ToolBase.DeviceFacade.CheckIfDeviceIsRecording(oscilloscopeStates))
            {
                oscillogramRecordingFinished = false;
                oscillogramLoadToken = false;
            }

            OscilloscopeView.SettingsView.OscilloscopeState = oscilloscopeStates;
            OscilloscopeView.ToolBarView.OscilloscopeState = oscilloscopeStates;

            // Cached for the channel list logic in OnOscilloscopeStatusChanged; UpdateReadOnlyMode
            // re-evaluates both sources each time instead.
            isReadOnlyMode = OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.IsReadOnly
                             | OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().IsViewOnlyModeActive;

            var isDeviceConnected = OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ConnectionState == ConnectionState.Connected;

            // Runs before lastOscilloscopeStatus is read; it is called again at the end, once the
            // refreshed state is known.
            UpdateReadOnlyMode();

            if (isDeviceConnected)
            {
                if (oscillogram is IOnlineOscillogram onlineOscillogram)
                {
                    // Seeds the online oscillogram's ValueCountMax from a device parameter; unlike
                    // InitializeValueCountMax, this path uses no fallback for 0.
                    onlineOscillogram.ValueCountMax = (uint)OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ReadParameterValue(OscilloscopeView.ToolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, 29)).ToInt32();
                }

                lastOscilloscopeStatus = OscilloscopeView.ToolBase.DeviceFacade.ReadOscilloscopeStatus();
                OscilloscopeView.SettingsView.OscilloscopeState = lastOscilloscopeStatus;
                OscilloscopeView.ToolBarView.OscilloscopeState = lastOscilloscopeStatus;
                OscilloscopeView.ChannelListView.IsReadOnly = OscilloscopeView.ToolBase.DeviceFacade.CheckIfDeviceIsRecording(lastOscilloscopeStatus);

                timeBaseInDevice = ReadTimeBaseFromDevice();

                // Status polling runs only while connected; ConnectionStateChanged starts and
                // stops it afterwards.
                StartActiveStatusRequest();
            }

            // Uses the state read at the top, not the refreshed lastOscilloscopeStatus.
            if (oscilloscopeStates == OscilloscopeStates.Recording)
            {
                OscilloscopeView.StatusView.Message = string.Empty;
                OscilloscopeView.StatusView.OscilloscopeStatus = Resources.AwaitingTrigger;

                var onlineOscillogram = OscilloscopeView.ToolBarView.Oscillograms.Find<IOnlineOscillogram>();
                if (onlineOscillogram == null)
                {
                    // Without an online oscillogram, this returns before the final
                    // UpdateReadOnlyMode.
                    return;
                }

                if (onlineOscillogram.TimeBase >= MinSelectableGraphTimeBaseInNs)
                {
                    OscilloscopeView.StatusView.ShowRecordingTimePrediction();
                }

                OscilloscopeView.ToolBase.DeviceFacade.UploadConfiguration(onlineOscillogram);
            }

            UpdateReadOnlyMode();
        }

        private void DeviceAdapter_ConnectionStateChanged(object sender, ConnectionStateEventArgs e)
        {
            // On reconnect, polling restarts and the clearing of oscillogramLoadToken lets the
            // next RecordBusy transition be processed; every other state stops polling.
            if (e.ConnectionState == ConnectionState.Connected)
            {
                StartActiveStatusRequest();
                InitializeValueCountMax();
            }
            else
            {
                StopActiveStatusRequest();
            }
        }

        private void InitializeValueCountMax()
        {
            // Acts only when the selected oscillogram is online and its ValueCountMax is still 0.
            // Its uint type makes "<= 0" mean exactly 0.
            if (OscilloscopeView.ToolBarView.Oscillograms.SelectedOscillogram is IOnlineOscillogram onlineOscillogram && onlineOscillogram.ValueCountMax <= 0)
            {
                var valueCountMax = (uint)OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ReadParameterValue(OscilloscopeView.ToolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, 29)).ToInt32();
                // A device value of 0 falls back to 12800, so the oscillogram never keeps a zero
                // limit.
                onlineOscillogram.ValueCountMax = valueCountMax > 0U ? valueCountMax : 12800U;
            }
        }

        private void OnOscilloscopeStatusChanged(OscilloscopeStates oscilloscopeState)
        {
            if (oscilloscopeState == lastOscilloscopeStatus)
            {
                return;
            }

            // Recorded before the lookup below, so a missing online oscillogram still counts this
            // state as seen and leaves the views unchanged.
            lastOscilloscopeStatus = oscilloscopeState;
            var oscillogram = OscilloscopeView.ToolBarView.Oscillograms.Find<IOnlineOscillogram>();
            if (oscillogram == null)
            {
                return;
            }

            OscilloscopeView.SettingsView.OscilloscopeState = oscilloscopeState;
            OscilloscopeView.ToolBarView.OscilloscopeState = oscilloscopeState;

            // The branches test RecordBusy, then OscTriggered, then Recording; a state with
            // several flags is handled only by the first match.
            if (oscilloscopeState.HasFlag(OscilloscopeStates.RecordBusy))
            {
                // Raised on every transition into RecordBusy, even when the load token below stops
                // further handling.
                IsRecordingFinished?.Invoke(this, true);

                if (oscillogramLoadToken)
                {
                    return;
                }

                oscillogramLoadToken = true;

                OscilloscopeView.StatusView.ResetRecordingTimePrediction();
                OscilloscopeView.StatusView.OscilloscopeStatus = Resources.Ready;
                OscilloscopeView.StatusView.Message = string.Empty;

                // Reached when a recording ends that this presenter never saw start, e.g. one
                // stopped before a trigger was observed. The status shows Ready, but nothing is
                // loaded.
                if (oscillogramRecordingFinished)
                {
                    return;
                }

                UpdateReadOnlyMode();

                // The device facade is asked whether data is available before any load or prompt.
                if (!OscilloscopeView.ToolBase.DeviceFacade.CheckIfOscillogramIsAvailable())
                {
                    return;
                }

                try
                {
                    // Loading or prompting happens only while the GUI is active; otherwise the
                    // result is left for a later CheckIfOscillogramIsAvailable call.
                    if (OscilloscopeView.ToolBase.IsGuiActive)
                    {
                        if (OscilloscopeView.ToolBase.IsOscillogramAutoLoadActive)
                        {
                            LoadOscillogramFromDevice(oscillogram);
                            // Marks the recording as handled so a later availability check does
                            // not prompt for the same data.
                            isNewOscillogramRequestDone = true;
                        }
                        else
                        {
                            AskUserForLoadingNewOscillogram(oscillogram);
                        }
                    }
                }
                catch (Exception ex)
                {
                    OscilloscopeView.StatusView.Message = Resources.LoadingFailed;
                    OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter()
                        .ShowQuietError(Resources.Oscillogram + " " + Resources.LoadingFailed, ex);
                }

                // With auto-start active, LoadOscillogramFromDevice may already have started a new
                // recording, so the flag is left false for that cycle.
                if (OscilloscopeView.ToolBase.IsAutoStartRecordingActive == false)
                {
                    oscillogramRecordingFinished = true;
                }
            }

            else if (oscilloscopeState.HasFlag(OscilloscopeStates.OscTriggered))
            {
                oscillogramLoadToken = false;
                oscillogramRecordingFinished = false;
                isNewOscillogramRequestDone = false;

                OscilloscopeView.StatusView.OscilloscopeStatus = Resources.Triggered;
                OscilloscopeView.StatusView.Message = string.Empty;

                if (OscilloscopeView.StatusView.IsRecordingTimePredictionVisible)
                {
                    // Worked example: TimeBase 500000000 gives 500000000 / 1000000 = 500, times 10
                    // = 5000; with Trigger.Delay 20, 5000 / 100 = 50, times 20 = 1000 is added,
                    // giving 6000.
                    var predictedRemainingRecordingDuration = Convert.ToInt32(oscillogram.TimeBase / 1000000) * 10;
                    predictedRemainingRecordingDuration += predictedRemainingRecordingDuration / 100 * oscillogram.Trigger.Delay;
                    OscilloscopeView.StatusView.StartRecordingTimePrediction(predictedRemainingRecordingDuration);
                }
            }
            else if (oscilloscopeState.HasFlag(OscilloscopeStates.Recording))
            {
                oscillogramLoadToken = false;
                oscillogramRecordingFinished = false;
                isNewOscillogramRequestDone = false;
                OscilloscopeView.StatusView.Message = string.Empty;
                OscilloscopeView.StatusView.OscilloscopeStatus = Resources.AwaitingTrigger;

                if (oscillogram.TimeBase >= MinSelectableGraphTimeBaseInNs)
                {
                    OscilloscopeView.StatusView.ShowRecordingTimePrediction();
                }

                // Entering Recording also pushes the online oscillogram to UploadConfiguration, as
                // Initialize does for a device found recording.
                OscilloscopeView.ToolBase.DeviceFacade.UploadConfiguration(oscillogram);
                UpdateReadOnlyMode();
            }

            // Overwrites the channel list flag that UpdateReadOnlyMode may have set just above,
            // combining the cached read-only flag with the recording state.
            OscilloscopeView.ChannelListView.IsReadOnly = isReadOnlyMode || OscilloscopeView.ToolBase.DeviceFacade.CheckIfDeviceIsRecording(oscilloscopeState);
        }

        private ulong ReadTimeBaseFromDevice()
        {
            // Reads one device parameter as the sample time and two more whose sum minus one is
            // scaled by it.
            var sampleTime = (uint) OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter
                .ReadParameterValue(
                    OscilloscopeView.ToolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, 21)).Value;
            // Worked example: parameters 100 and 900 with sample time 5 give (100 + 900 - 1) * 5 /
            // 10 = 499.5, which Convert.ToUInt64 rounds to even, returning 500.
            double configurationTimeBase =
                Convert.ToDouble(
                    (uint) OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ReadParameterValue(
                        OscilloscopeView.ToolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, 6)).Value +
                    (uint) OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ReadParameterValue(
                        OscilloscopeView.ToolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, 7)).Value - 1)
                * sampleTime / 10d;
            if (configurationTimeBase < 0)
            {
                configurationTimeBase = 0;
            }

            return Convert.ToUInt64(configurationTimeBase);
        }

        /// <summary>
        /// Public entry point; does nothing when the toolbar has no online oscillogram.
        /// </summary>
        public void LoadOscillogramFromDevice()
        {
            var onlineOscillogram = OscilloscopeView.ToolBarView.Oscillograms.Find<IOnlineOscillogram>();
            if (onlineOscillogram != null)
            {
                LoadOscillogramFromDevice(onlineOscillogram);
            }
        }

        private void LoadOscillogramFromDevice(IOnlineOscillogram onlineOscillogram)
        {
            try
            {
                OscilloscopeView.StatusView.SetMessage(Resources.Loading, true);
                // Fills the oscillogram with the device's data; on failure the catch blocks below
                // show the error.
                OscilloscopeView.ToolBase.DeviceFacade.UploadOscillogramData(onlineOscillogram);
                OscilloscopeView.StatusView.Message = string.Empty;
                OscilloscopeView.ToolBase.AutoScale(onlineOscillogram);
                // The loaded time base becomes the device time base and feeds the restart check.
                timeBaseInDevice = onlineOscillogram.TimeBase;
                if (OscilloscopeView.ToolBase.IsAutoStartRecordingActive &&
                    timeBaseInDevice >= MinSelectableGraphTimeBaseInNs && isStopOperationCalledByUser==false)
                {
                    // Restarts without rewriting settings, because the device still holds the
                    // configuration just loaded.
                    RestartOscilloscope(onlineOscillogram);
                }
                // A freshly loaded oscillogram starts unzoomed; the toolbar's Zoom command is
                // unchecked to match the graph.
                OscilloscopeView.GraphView.IsZoomingActive = false;
                OscilloscopeView.ToolBarView.SetCommandChecked("Zoom", false);
            }
            catch (CommunicationException)
            {
                // All three catch blocks show the same upload error, so a communication, file-load
                // or other failure looks the same to the user.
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
            // After a first Cleanup the view is null, so repeated calls return early.
            if (OscilloscopeView == null)
            {
                return;
            }
            if (timer != null)
            {
                timer.Tick -= timer_Elapsed;
            }
            OscilloscopeView.TimerElapsed -= OscilloscopeStatusRead_TimerElapsed;
            OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ConnectionStateChanged -= DeviceAdapter_ConnectionStateChanged;
            OscilloscopeView.ToolBarView.Oscillograms.OscillogramSelected -= Oscillograms_OscillogramSelected;

            // Clearing the view marks the presenter as detached; the private timer itself is kept
            // and rehooked on the next Initialize.
            OscilloscopeView = null;
        }

        public IOscilloscopeView OscilloscopeView { get; private set; }

        public void UpdateView()
        {
            // Delegates to the toolbar presenter; this class redraws nothing itself.
            OscilloscopeView.ToolBarView.Presenter.UpdateView();
        }

        #endregion

        #region Oscillograms_OscillogramSelected

        private void Oscillograms_OscillogramSelected(object sender, OscillogramEventArgs args)
        {
            // Read-only mode is recomputed for the new selection using the last known device
            // state, then every sub-view gets the new oscillogram.
            UpdateReadOnlyMode(lastOscilloscopeStatus);
            AssignOscillogram(OscilloscopeView.ToolBarView.Oscillograms.SelectedOscillogram);
        }

        #endregion

        #region OscilloscopeStatusRead_TimerElapsed

        /// <summary>
        /// Read oscilloscope status.
        /// </summary>
        private void OscilloscopeStatusRead_TimerElapsed(object sender, EventArgs e)
        {
            // Skips the tick while a read is in progress, so slow device reads never overlap.
            if (isReadingOscilloscopeState)
            {
                return;
            }
            if (OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ConnectionState != ConnectionState.Connected)
            {
                return;
            }

            // Ticks come from the view timer every 1000; reads happen only once pollingWaitSeconds
            // have passed since the last one ended.
            var timeSinceLastRead = DateTime.Now - lastTurnTime;
            if (timeSinceLastRead.TotalSeconds < pollingWaitSeconds)
            {
                return;
            }

            try
            {
                var timeStamp = DateTime.Now;
                isReadingOscilloscopeState = true;

                var value = OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter
                    .ReadParameterValue(
                        OscilloscopeView.ToolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, 1));
                // A raw value of 3 resets both flags before translation, so the following
                // RecordBusy state is handled as the end of a new recording.
                if (value.IsEqualTo(3))
                {
                    oscillogramLoadToken = false;
                    oscillogramRecordingFinished = false;
                }

                var oscilloscopeState = OscilloscopeView.ToolBase.DeviceFacade.TranslateDeviceValue(value);

                OnOscilloscopeStatusChanged(oscilloscopeState);

                var t = DateTime.Now - timeStamp;
                // The wait is four times the read's duration, clamped to 1..10 seconds. A 0.6 s
                // read gives 2.4, rounded to 2; a 3 s read gives 12, capped at 10; a 0.05 s read
                // gives 0, raised to 1.
                pollingWaitSeconds = Convert.ToInt32(t.TotalSeconds * 4);
                if (pollingWaitSeconds > 10)
                {
                    pollingWaitSeconds = 10;
                }

                if (pollingWaitSeconds < 1)
                {
                    pollingWaitSeconds = 1;
                }
            }
            catch (CommunicationException communicationException)
            {
                OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(Resources.ErrorReadingOscilloscopeState, communicationException);
            }
            finally
            {
                // Set even after a failed read, so a failing device is retried no sooner than the
                // current wait allows.
                lastTurnTime = DateTime.Now;
                isReadingOscilloscopeState = false;
            }
        }
        #endregion

        #region CheckIfOscillogramIsAvailable

        public void CheckIfOscillogramIsAvailable()
        {
            try
            {
                // Each member along the chain is null-checked, so the check is a no-op when called
                // after Cleanup.
                if (OscilloscopeView?.ToolBase?.DeviceFacade?.DeviceAdapter == null)
                {
                    return;
                }
                if (OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.IsReadOnly
                    | OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().IsViewOnlyModeActive)
                {
                    return;
                }

                if (OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ConnectionState != ConnectionState.Connected)
                {
                    return;
                }

                var oscilloscopeState = OscilloscopeView.ToolBase.DeviceFacade.ReadOscilloscopeStatus();

                // Only a device holding a finished recording needs a check.
                if (!oscilloscopeState.HasFlag(OscilloscopeStates.RecordBusy))
                {
                    return;
                }

                var onlineOscillogram = OscilloscopeView.ToolBarView.Oscillograms.Find<IOnlineOscillogram>();

                var addressCheckSum = OscilloscopeView.ToolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, 81);
                // When the device exposes the checksum parameter and it equals the loaded
                // oscillogram's CheckSum, the data is already present. A different checksum clears
                // the request flag so the user is asked again.
                if (OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.HasParameter(addressCheckSum))
                {
                    if (OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ReadParameterValue(addressCheckSum)
                        .IsEqualTo(onlineOscillogram.CheckSum))
                    {
                        return;
                    }

                    isNewOscillogramRequestDone = false;
                }

                // Devices without the checksum parameter go straight to the prompt, which still
                // returns early if the request was already made for this recording.
                AskUserForLoadingNewOscillogram(onlineOscillogram);
            }
            catch (Exception ex)
            {
                OscilloscopeView?.ToolBase?
                    .FrameAdapterFactory.CreateFrameEnvironmentAdapter()
                    .ShowQuietError(Resources.ErrorCheckIfOscillogramIsAvailable, ex);
            }
        }

        public void CheckIfOscillogramIsAvailableAsync()
        {
            // An already-running deferred check is not queued twice.
            if (timer.Enabled)
            {
                return;
            }
            // The view stays disabled until timer_Elapsed has run the check; its finally block
            // re-enables it.
            OscilloscopeView.IsEnabled = false;
            timer.Start();
        }

        private void timer_Elapsed(object sender, EventArgs e)
        {
            try
            {
                // Stopped first, so the check runs once per Async call and not once per tick.
                timer.Stop();
                timer.Enabled = false;
                CheckIfOscillogramIsAvailable();
            }
            catch (Exception ex)
            {
                OscilloscopeView?.ToolBase?
                    .FrameAdapterFactory.CreateFrameEnvironmentAdapter()
                    .ShowQuietError(Resources.ErrorCheckIfOscillogramIsAvailable, ex);
            }
            finally
            {
                if (OscilloscopeView != null)
                {
                    OscilloscopeView.IsEnabled = true;
                }
            }
        }

        private void AskUserForLoadingNewOscillogram(IOnlineOscillogram onlineOscillogram)
        {
            if (isNewOscillogramRequestDone)
            {
                return;
            }

            if (onlineOscillogram == null)
            {
                return;
            }

            // Set before the dialog opens, so a cancelled dialog still counts as asked and the
            // prompt is not repeated for this recording.
            isNewOscillogramRequestDone = true;

            if (!OscilloscopeView.ToolBase.IsOscillogramAutoLoadActive)
            {
                var dialog = OscilloscopeView.ToolBase.ViewFactory.CreatePopupDialog<IViewContainerPopupDialog>(OscilloscopeView.ToolBase);
                var loadOscillogramRequest = OscilloscopeView.ToolBase.ViewFactory.CreateView<ILoadOscillogramRequestView>(OscilloscopeView.ToolBase);

                // Inside this branch auto-load is off, so the checkbox always starts unchecked.
                loadOscillogramRequest.LoadAlwaysWithoutRequest = OscilloscopeView.ToolBase.IsOscillogramAutoLoadActive;
                dialog.View = loadOscillogramRequest;
                dialog.ShowPopupDialog();
                
                if (!dialog.IsCommitted)
                {
                    return;
                }

                // A committed dialog stores the user's "load always" choice, letting later
                // recordings skip the prompt.
                OscilloscopeView.ToolBase.IsOscillogramAutoLoadActive = loadOscillogramRequest.LoadAlwaysWithoutRequest;
            }

            LoadOscillogramFromDevice(onlineOscillogram);
        }
        #endregion

        #region StartOscilloscope

        public void StartOscilloscope(IOnlineOscillogram onlineOscillogram)
        {
            // User-started recordings write the oscillogram settings to the device first.
            StartOscilloscope(onlineOscillogram, true);
        }

        private void RestartOscilloscope(IOnlineOscillogram onlineOscillogram)
        {
            // Restarts after an auto-load skip the settings write.
            StartOscilloscope(onlineOscillogram, false);
        }

        private void StartOscilloscope(IOnlineOscillogram onlineOscillogram, bool writeSettings)
        {
            try
            {
                // A new start cancels any earlier user stop, so auto-restart after the next load
                // is allowed again.
                isStopOperationCalledByUser = false;
                UpdateReadOnlyMode();
                OscilloscopeView.StatusView.SetMessage(Resources.StartingOscilloscope, true);

                if (writeSettings)
                {
                    OscilloscopeView.ToolBase.DeviceFacade.WriteOscillogramSettings(onlineOscillogram);
                    timeBaseInDevice = onlineOscillogram.TimeBase;
                }

                OscilloscopeView.StatusView.Message = string.Empty;
                // Both request flags are reset before StartRecording so this recording's end is
                // treated as new.
                oscillogramLoadToken = false;
                isNewOscillogramRequestDone = false;
                OscilloscopeView.ToolBase.DeviceFacade.StartRecording();
                OscilloscopeView.StatusView.OscilloscopeStatus = Resources.AwaitingTrigger;
                oscillogramRecordingFinished = false;

                if (onlineOscillogram.TimeBase >= MinSelectableGraphTimeBaseInNs)
                {
                    OscilloscopeView.StatusView.ShowRecordingTimePrediction();
                }

                // Runs the Recording branch only if the last state differed; it uploads the
                // configuration and refreshes the status and read-only state. If already in
                // Recording it returns at once.
                OnOscilloscopeStatusChanged(OscilloscopeStates.Recording);
                lastOscilloscopeStatus = OscilloscopeStates.Recording;
                UpdateReadOnlyMode(lastOscilloscopeStatus);

                // Swaps the toolbar commands so only stopping is possible while recording.
                OscilloscopeView.ToolBarView.SetCommandEnabled("StartRecording", false);
                OscilloscopeView.ToolBarView.SetCommandEnabled("StopRecording", true);
            }
            catch (Exception)
            {
                // Any failure, including in settings write or StartRecording, shows the start
                // error and clears the "starting" message.
                OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.ErrorStartRecording);
                OscilloscopeView.StatusView.Message = string.Empty;
            }
        }

        #endregion

        #region StopOscilloscope

        public void StopOscilloscope()
        {
            try
            {
                // Set before stopping so the load that follows the stop does not auto-restart
                // recording.
                isStopOperationCalledByUser = true;
                OscilloscopeView.ToolBase.DeviceFacade.StopRecording();
                OscilloscopeView.StatusView.ResetRecordingTimePrediction();
                UpdateReadOnlyMode();
            }
            catch (Exception)
            {
                OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.ErrorStopRecording);
            }
        }
        #endregion

        private void StartActiveStatusRequest()
        {
            // Cleared so the first RecordBusy state seen by the new polling run is processed.
            oscillogramLoadToken = false;
            OscilloscopeView.StartTimer(1000);
        }

        private void StopActiveStatusRequest()
        {
            OscilloscopeView.StopTimer();
        }

        private void UpdateReadOnlyMode()
        {
            UpdateReadOnlyMode(lastOscilloscopeStatus);
        }

        private void UpdateReadOnlyMode(OscilloscopeStates oscilloscopeState)
        {
            // The settings are read-only while an online oscillogram is selected and the device
            // records, or whenever the adapter is read-only or view-only mode is active.
            var isReadOnly = OscilloscopeView.ToolBase.Oscillograms.SelectedOscillogram is IOnlineOscillogram
                                   && OscilloscopeView.ToolBase.DeviceFacade.CheckIfDeviceIsRecording(oscilloscopeState);
            isReadOnly |= OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.IsReadOnly;
            isReadOnly |= OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().IsViewOnlyModeActive;

            OscilloscopeView.SettingsView.IsReadOnly = isReadOnly;
            // Merged oscillograms keep an editable channel list even when the settings are
            // read-only.
            OscilloscopeView.ChannelListView.IsReadOnly = isReadOnly && !(OscilloscopeView.ToolBarView.Oscillograms.SelectedOscillogram is IMergedOscillogram);
        }

        private void AssignOscillogram(IOscillogram oscillogram)
        {
            OscilloscopeView.ChannelListView.Oscillogram = oscillogram;
            OscilloscopeView.SettingsView.Oscillogram = oscillogram;
            OscilloscopeView.StatusView.Oscillogram = oscillogram;
        }

        /// <summary>
        /// Explicit interface property; nothing in this class reads or writes it.
        /// </summary>
        OscilloscopeMode IOscilloscopePresenter.Mode { get; set; }
    }
}
