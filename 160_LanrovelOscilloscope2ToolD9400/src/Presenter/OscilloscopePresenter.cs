/*
 * Drives an oscilloscope view against a device: it mirrors the device's recording state into the
 * settings, toolbar and status views, freezes editing while a recording runs, and loads finished
 * oscillograms. After Initialize binds a view, the view's timer calls
 * OscilloscopeStatusRead_TimerElapsed. That handler reads the device status and passes it to
 * OnOscilloscopeStatusChanged, and connection changes start or stop this polling. User commands
 * charge, start and stop the device through the view's device facade. Private flags shared by
 * these paths make sure each recording's finish is handled once, and they decide whether to ask
 * the user, load the data or restart. Initialize must run before any other member, since all of
 * them go through OscilloscopeView.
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
using Lanrovel.Oscilloscope2.Tool.D9400;

namespace Lanrovel.Oscilloscope2.Tool.D9400.Presenter
{
    /// <summary>
    /// Holds one view at a time; Cleanup detaches it and leaves OscilloscopeView null, after which
    /// only Initialize may be called again.
    /// </summary>
    internal class OscilloscopePresenter : IChargeableOscilloscopePresenter
    {
        #region --- Private Members ---

        /// <summary>
        /// Last device status seen. OnOscilloscopeStatusChanged compares against it to skip
        /// repeats, and startOscilloscope sets it to Recording before the device reports it, so a
        /// polled Recording is not handled twice.
        /// </summary>
        private OscilloscopeStates _lastOscilloscopeStatus;
        
        private int _activeStatusCountdown;

        private bool _isTriggered;

        /// <summary>
        /// Set by StopOscilloscope and cleared only by startOscilloscope; while it is set,
        /// LoadOscillogramFromDevice does not auto-restart after a load.
        /// </summary>
        private bool _isStopOperationCalledByUser;

        /// <summary>
        /// Guards AskUserForLoadingNewOscillogram so one finished recording is offered or loaded at
        /// most once. It is cleared by starting, by Triggered or Recording states and by going
        /// offline.
        /// </summary>
        private bool _isNewOscillogramRequestDone;

        /// <summary>
        /// Set by ChargeAndStartOscilloscope. The next Canceled state reaching
        /// OnOscilloscopeStatusChanged then only resets the status text, skips the prediction reset
        /// and StartCharging, and clears this flag.
        /// </summary>
        private bool _suppressNextCancel;

        /// <summary>
        /// True when no recording is waiting for a result; while it is true, the Canceled and
        /// RecordingFinished branches return early. It is cleared when a recording is started or
        /// seen running, and set after a finished recording is handled without auto-start.
        /// </summary>
        private bool _oscillogramRecordingFinished = true;

        /// <summary>
        /// True once the current RecordingFinished state has been handled, so repeated polls of
        /// that state do nothing. It starts true, so OnOscilloscopeStatusChanged ignores a finish
        /// that arrives without a known running recording.
        /// </summary>
        private bool _oscillogramLoadToken = true;

        /// <summary>
        /// One-shot timer behind CheckIfOscillogramIsAvailableAsync; Initialize creates it with an
        /// interval of 250 and leaves it disabled until that method starts it.
        /// </summary>
        private ITimer _timer;

        /// <summary>
        /// Time base last read from, written to or loaded from the device; it stays UInt64.MaxValue
        /// until one of those happens. LoadOscillogramFromDevice compares it against the 0.5 s
        /// threshold for auto-restart.
        /// </summary>
        private ulong _timeBaseInDevice = UInt64.MaxValue;

        private bool _isReadOnlyMode;

        /// <summary>
        /// Re-entrancy guard, so a tick that arrives while a status read is still running returns
        /// at once.
        /// </summary>
        private bool _isReadingOscilloscopeState;

        /// <summary>
        /// Minimum number of seconds between status reads, recomputed after each read. It is 0
        /// until the first read, so the first tick is not throttled.
        /// </summary>
        private int pollingWaitSeconds;
        #endregion

        #region --- IOscilloscopePresenter Members ---

        OscilloscopeMode IOscilloscopePresenter.Mode
        {
            get; set;
        }
        #endregion

        #region --- IPresenter Members ---

        /// <summary>
        /// Calling Cleanup first detaches any view bound earlier, so repeated Initialize calls
        /// don't stack event handlers. On the first call it returns at once because no view is set
        /// yet.
        /// </summary>
        public void Initialize(IView view)
        {
            Cleanup();

            _timer = view.ToolBase.ViewFactory.CreateTimer();
            _timer.Tick += timer_Elapsed;
            _timer.Interval = 250;
            _timer.Enabled = false;

            // The view must implement IOscilloscopeView. Otherwise an InvalidCastException ends
            // initialization after the timer is created but before any subscription is made.
            OscilloscopeView = view as IOscilloscopeView;
            if (OscilloscopeView == null)
            {
                throw new InvalidCastException("Presenter instance is of wrong type.");
            }
            OscilloscopeView.TimerElapsed += OscilloscopeStatusRead_TimerElapsed;
            OscilloscopeView.ToolBarView.Oscillograms.OscillogramSelected += Oscillograms_OscillogramSelected;
            AssignOscillogram(OscilloscopeView.ToolBarView.Oscillograms.SelectedOscillogram);
            
            OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ConnectionStateChanged += DeviceAdapter_ConnectionStateChanged;
            bool isOnline = (OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ConnectionState == ConnectionState.Connected);
            // The single | evaluates both sides, so the frame environment adapter is always
            // created here. The combined flag covers both a read-only device connection and the
            // frame's view-only mode.
            bool isReadOnly = _isReadOnlyMode = OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.IsReadOnly | OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().IsViewOnlyModeActive;
            bool mergedOscillogramSelected = OscilloscopeView.ToolBarView.Oscillograms.SelectedOscillogram is IMergedOscillogram;
            // Settings are frozen when read-only or offline, while the channel list is frozen only
            // when read-only, and a selected merged oscillogram keeps both editable. Example:
            // offline, not read-only, online oscillogram selected gives frozen settings and an
            // editable channel list.
            OscilloscopeView.SettingsView.IsReadOnly = ((isReadOnly || (!isOnline)) && (!mergedOscillogramSelected));
            OscilloscopeView.ChannelListView.IsReadOnly = isReadOnly && (!mergedOscillogramSelected);
            if (isOnline)
            {
                // The status read once at startup is pushed into both the settings and the toolbar
                // views before polling begins.
                _lastOscilloscopeStatus = OscilloscopeView.ToolBase.DeviceFacade.ReadOscilloscopeStatus();
                OscilloscopeView.SettingsView.OscilloscopeState = _lastOscilloscopeStatus;
                OscilloscopeView.ToolBarView.OscilloscopeState = _lastOscilloscopeStatus;
                StartActiveStatusRequest();
                // A device that is already recording still owes its result, so both flags are
                // cleared to let the coming RecordingFinished state be processed.
                if (OscilloscopeView.ToolBase.DeviceFacade.CheckIfDeviceIsRecording(_lastOscilloscopeStatus))
                {
                    _oscillogramRecordingFinished = false;
                    _oscillogramLoadToken = false;
                    if (_lastOscilloscopeStatus.HasFlag(OscilloscopeStates.Triggered))
                    {
                        _isTriggered = true;
                    }
                }
                // TimeBase aus Gerät holen
                 _timeBaseInDevice = ReadTimeBaseFromDevice();
            }

            // This is an exact equality test, so a status carrying other flags besides Recording
            // skips the block. When offline, _lastOscilloscopeStatus keeps its earlier value.
            // Without an online oscillogram in the list, Initialize returns here and skips
            // UpdateReadOnlyMode.
            if (_lastOscilloscopeStatus == OscilloscopeStates.Recording)
            {
                OscilloscopeView.StatusView.Message = String.Empty;
                OscilloscopeView.StatusView.OscilloscopeStatus = Resources.AwaitingTrigger;
                var onlineOscillogram = OscilloscopeView.ToolBarView.Oscillograms.Find<IOnlineOscillogram>();
                if (onlineOscillogram == null)
                {
                    return;
                }
                if (onlineOscillogram.TimeBase >= 500000000) // 0.5s
                {
                    OscilloscopeView.StatusView.ShowRecordingTimePrediction();
                }
                // Reads the configuration the device is recording with into the online
                // oscillogram.
                OscilloscopeView.ToolBase.DeviceFacade.UploadConfiguration(onlineOscillogram);
            }
            UpdateReadOnlyMode(_lastOscilloscopeStatus);
        }

        /// <summary>
        /// Unsubscribes every handler that Initialize attached and stops status polling. The
        /// one-shot timer object is kept, but it no longer calls timer_Elapsed.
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
            OscilloscopeView.TimerElapsed -= OscilloscopeStatusRead_TimerElapsed;
            OscilloscopeView.ToolBarView.Oscillograms.OscillogramSelected -= Oscillograms_OscillogramSelected;
            OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ConnectionStateChanged -= DeviceAdapter_ConnectionStateChanged;
            StopActiveStatusRequest();
            OscilloscopeView = null;
        }

        public void UpdateView()
        {
            OscilloscopeView.ToolBarView.Presenter.UpdateView();
        }

        /// <summary>
        /// Synchronous check for a finished recording. It does nothing for read-only or view-only
        /// sessions, when offline, or when the RecordingFinished flag is absent. The status is read
        /// directly and not passed to OnOscilloscopeStatusChanged, so the state fields stay
        /// unchanged.
        /// </summary>
        public void CheckIfOscillogramIsAvailable()
        {
            if (OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.IsReadOnly | (OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().IsViewOnlyModeActive))
            {
                return;
            }
            if (OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ConnectionState != ConnectionState.Connected)
            {
                return;
            }

            OscilloscopeStates state = OscilloscopeView.ToolBase.DeviceFacade.ReadOscilloscopeStatus();

            if (!state.HasFlag(OscilloscopeStates.RecordingFinished))
            {
                return;
            }
            var onlineOscillogram = OscilloscopeView.ToolBarView.Oscillograms.Find<IOnlineOscillogram>();
            if(onlineOscillogram != null)
            {
                // Goes through the request guard, so a recording that was already offered or
                // loaded is not offered again.
                AskUserForLoadingNewOscillogram(onlineOscillogram);
            }
        }

        /// <summary>
        /// Defers the check to the timer tick and disables the view in the meantime; a second call
        /// while the timer is running is ignored.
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

        /// <summary>
        /// Stops the timer first, so each Async call produces exactly one check. The finally block
        /// re-enables the view even if the check throws, unless Cleanup has detached it.
        /// </summary>
        private void timer_Elapsed(Object sender, EventArgs e)
        {
            try
            {
                _timer.Stop();
                _timer.Enabled = false;
                CheckIfOscillogramIsAvailable();
            }
            finally
            {
                if (OscilloscopeView != null)
                {
                    OscilloscopeView.IsEnabled = true;
                }
            }

        }

        #endregion

        #region --- IChargeableOscilloscopePresenter Members ---

        public IOscilloscopeView OscilloscopeView
        {
            get;
            private set;
        }
        #endregion

        #region --- OscilloscopePresenter Methods ---

        /// <summary>
        /// Stop and start recording, adapt to new timebase
        /// </summary>
        /// <param name="onlineOscillogram"></param>
        private void RestartOscilloscope(IOnlineOscillogram onlineOscillogram)
        {
            // Delegates to StartOscilloscope, so start errors are shown to the user instead of
            // being thrown into LoadOscillogramFromDevice.
            StartOscilloscope(onlineOscillogram);
        }

        /// <summary>
        /// Public entry point: null is ignored, and any exception from the start sequence is
        /// reported with ErrorStartRecording, with the status message cleared and nothing rethrown.
        /// </summary>
        public void StartOscilloscope(IOnlineOscillogram onlineOscillogram)
        {
            if (onlineOscillogram == null)
            {
                return;
            }
            try
            {
                startOscilloscope(onlineOscillogram);
            }
            catch (Exception)
            {
                OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.ErrorStartRecording);
                OscilloscopeView.StatusView.Message = String.Empty;

            }
        }

        private void startOscilloscope(IOnlineOscillogram onlineOscillogram)
        {
            // A user-modified oscillogram needs confirmation, and declining returns before the
            // device is touched. Because chargeOscilloscope clears IsChangedByUser,
            // ChargeAndStartOscilloscope reaches the start without this dialog.
            if (onlineOscillogram.IsChangedByUser)
            {
                var dialog = OscilloscopeView.ToolBase.ViewFactory.CreatePopupDialog<IViewContainerPopupDialog>(OscilloscopeView.ToolBase);
                var confirmationView = OscilloscopeView.ToolBase.ViewFactory.CreateView<ISimpleRequestView>(OscilloscopeView.ToolBase);
                confirmationView.RequestText = Resources.TriggerActivationQuery;
                dialog.View = confirmationView;
                dialog.ShowPopupDialog();
                if (!dialog.IsCommitted)
                {
                    return;
                }
            }
     
            // Resets the per-recording flags before StartRecording, so the next finish can be
            // handled and may auto-restart again.
            _isStopOperationCalledByUser = false;
            _isTriggered = false;
            OscilloscopeView.StatusView.SetMessage(Resources.StartingOscilloscope, true);
            _oscillogramLoadToken = false;
            _isNewOscillogramRequestDone = false;

            OscilloscopeView.ToolBase.DeviceFacade.StartRecording();
            OscilloscopeView.StatusView.OscilloscopeStatus = Resources.AwaitingTrigger;
            // Set before the device reports it, so the first polled Recording status compares
            // equal and is not handled again, which also avoids a second configuration upload.
            _lastOscilloscopeStatus = OscilloscopeStates.Recording;

            Thread.Sleep(100); // slow down amok-running-pooling in thread


            // einfrieren
            UpdateReadOnlyMode(OscilloscopeStates.Recording);

            _oscillogramRecordingFinished = false;
            if (onlineOscillogram.TimeBase >= 500000000) // 0.5s
            {
               OscilloscopeView.StatusView.ShowRecordingTimePrediction();
            }

            Thread.Sleep(100); // slow down amok-running-pooling in thread

            // if forced trigger is selected, but there is no activation - simulate triggered state
            if (onlineOscillogram?.Trigger is IForcedTrigger)
            {
                OnOscilloscopeStatusChanged(OscilloscopeStates.Triggered);
            }

            // While recording, the toolbar offers only the stop command.
            OscilloscopeView.ToolBarView.SetCommandEnabled("StartConfiguredRecording", false);
            OscilloscopeView.ToolBarView.SetCommandEnabled("StopRecording", true);
            OscilloscopeView.StatusView.Message = String.Empty;
        }
        
        public void StopOscilloscope()
        {
            try
            {
                // The flag is set before StopRecording, so it holds even if the stop call throws.
                // It suppresses auto-restart in LoadOscillogramFromDevice until the next start.
                _isStopOperationCalledByUser = true;
                OscilloscopeView.ToolBase.DeviceFacade.StopRecording();
				OscilloscopeView.StatusView.ResetRecordingTimePrediction();
                // The views are unfrozen at once with Ready, without waiting for the polled
                // status.
                UpdateReadOnlyMode(OscilloscopeStates.Ready);
            }
            catch (Exception)
            {
                OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.ErrorStopRecording);
            }
        }

        /// <summary>
        /// Null is ignored; errors, including a device facade that is not chargeable, are shown as
        /// ErrorCharging.
        /// </summary>
        public void ChargeOscilloscope(IOnlineOscillogram onlineOscillogram)
        {
            if (onlineOscillogram == null)
            {
                return;
            }
            try
            {
                chargeOscilloscope(onlineOscillogram);
            }
            catch (Exception)
            {
                OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.ErrorCharging);
                OscilloscopeView.StatusView.Message = String.Empty;
            }
        }

        /// <summary>
        /// Writes the oscillogram's settings, records its time base as the device's, then starts
        /// charging. Clearing IsChangedByUser afterwards marks the settings as matching the device,
        /// so a later start asks for no confirmation.
        /// </summary>
        private void chargeOscilloscope(IOnlineOscillogram onlineOscillogram)
        {
            if (onlineOscillogram == null)
            {
                return;
            }
            OscilloscopeView.StatusView.SetMessage(Resources.InitializingOscilloscope, true);
            OscilloscopeView.ToolBase.DeviceFacade.WriteOscillogramSettings(onlineOscillogram);
            _timeBaseInDevice = onlineOscillogram.TimeBase;
            ((IChargeableDeviceFacade)OscilloscopeView.ToolBase.DeviceFacade).StartCharging();
            onlineOscillogram.IsChangedByUser = false;
            OscilloscopeView.StatusView.Message = String.Empty;
        }

        /// <summary>
        /// Charging and starting share one try block, so a failure in either step shows
        /// ErrorCharging, and a charge failure prevents the start. _suppressNextCancel is set first
        /// and stays set even if both steps fail.
        /// </summary>
        public void ChargeAndStartOscilloscope(IOnlineOscillogram onlineOscillogram)
        {
            _suppressNextCancel = true;
            try
            {
                chargeOscilloscope(onlineOscillogram);
                startOscilloscope(onlineOscillogram);
            }
            catch (Exception)
            {
                OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.ErrorCharging);
                OscilloscopeView.StatusView.Message = String.Empty;
            }
        }


        #endregion

        #region --- Event Members ---


        /// <summary>
        /// The freeze state is recomputed for the new selection before the sub-views receive it,
        /// because merged and online oscillograms are frozen differently.
        /// </summary>
        private void Oscillograms_OscillogramSelected(object sender, OscillogramEventArgs args)
        {
            UpdateReadOnlyMode(_lastOscilloscopeStatus);
            AssignOscillogram(OscilloscopeView.ToolBarView.Oscillograms.SelectedOscillogram);
        }

        public event EventHandler<bool> IsRecordingFinished;


        #endregion

        #region --- Timer Defenitions and Methods ---

        /// <summary>
        /// Poll handler for the view's timer. It skips ticks while a read is running, while
        /// offline, and until pollingWaitSeconds have passed since the previous read ended.
        /// </summary>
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
            var _lastTurnToolSpan = DateTime.Now - lastTurnTime;
            if (_lastTurnToolSpan.TotalSeconds < pollingWaitSeconds)
            {
                return;
            }
            try
            {
                DateTime beginReadOperation = DateTime.Now;
                _isReadingOscilloscopeState = true;
                OscilloscopeStates oscilloscopeState = OscilloscopeView.ToolBase.DeviceFacade.ReadOscilloscopeStatus();
                OnOscilloscopeStatusChanged(oscilloscopeState);
                TimeSpan readDuration = DateTime.Now - beginReadOperation;
                // The wait becomes four times the last read's duration, rounded by Convert.ToInt32
                // and clamped to 1–10 s. Example: a 0.6 s read gives 2.4, so 2 s; a 3 s read gives
                // 12, clamped to 10.
                pollingWaitSeconds = System.Convert.ToInt32(readDuration.TotalSeconds * 4);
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
                // This runs in finally, so a failed read still updates the timestamp and releases
                // the guard; the exception itself still propagates to the timer's caller.
                lastTurnTime = DateTime.Now;
                _isReadingOscilloscopeState = false;
            }
        }

        /// <summary>
        /// Time the previous read ended; it is set at construction, so the first throttle check
        /// measures from then.
        /// </summary>
        private DateTime lastTurnTime = DateTime.Now;

        /// <summary>
        /// When the device comes online, this repeats Initialize's status handling. When it goes
        /// offline, it stops polling and freezes both views, except for a merged oscillogram.
        /// </summary>
        private void DeviceAdapter_ConnectionStateChanged(Object sender, ConnectionStateEventArgs args)
        {
            if (args.ConnectionState == ConnectionState.Connected)
            {
                StartActiveStatusRequest();
                // Coming online unfreezes the views unless read-only or view-only mode applies; the
                // status read and the load prompt only run while the GUI is active.
                UpdateReadOnlyMode(_lastOscilloscopeStatus);
                if (!OscilloscopeView.ToolBase.IsGuiActive)
                {
                    return;
                }
                _lastOscilloscopeStatus = OscilloscopeView.ToolBase.DeviceFacade.ReadOscilloscopeStatus();
                OscilloscopeView.SettingsView.OscilloscopeState = _lastOscilloscopeStatus;
                OscilloscopeView.ToolBarView.OscilloscopeState = _lastOscilloscopeStatus;
                if (OscilloscopeView.ToolBase.DeviceFacade.CheckIfDeviceIsRecording(_lastOscilloscopeStatus))
                {
                    _oscillogramRecordingFinished = false;
                    _oscillogramLoadToken = false;
                    if (_lastOscilloscopeStatus.HasFlag(OscilloscopeStates.Triggered))
                    {
                        _isTriggered = true;
                    }
                }
                if (!_lastOscilloscopeStatus.HasFlag(OscilloscopeStates.RecordingFinished))
                {
                    return;
                }
                var onlineOscillogram = OscilloscopeView.ToolBarView.Oscillograms.Find<IOnlineOscillogram>();
                // Unlike CheckIfOscillogramIsAvailable, this path does not check read-only mode; a
                // null oscillogram is handled by the callee.
                AskUserForLoadingNewOscillogram(onlineOscillogram);
            }
            else
            {
                StopActiveStatusRequest();
                if (OscilloscopeView.ToolBarView.Oscillograms.SelectedOscillogram is IMergedOscillogram)
                {
                    OscilloscopeView.SettingsView.IsReadOnly = false;
                    OscilloscopeView.ChannelListView.IsReadOnly = false;
                }
                else
                {
                    OscilloscopeView.SettingsView.IsReadOnly = true;
                    OscilloscopeView.ChannelListView.IsReadOnly = true;
                }
                // Cleared so that a recording found finished after reconnecting can be offered
                // again.
                _isNewOscillogramRequestDone = false;
            }
        }

        /// <summary>
        /// Central state dispatcher, which ignores repeats of the last status. The status is stored
        /// before the online-oscillogram check, so with no online oscillogram the change is
        /// recorded but nothing else happens.
        /// </summary>
        private void OnOscilloscopeStatusChanged(OscilloscopeStates oscilloscopeState)
        {
            if (_lastOscilloscopeStatus == oscilloscopeState)
            {
                return;
            }
            _lastOscilloscopeStatus = oscilloscopeState;
            var onlineOscillogram = OscilloscopeView.ToolBarView.Oscillograms.Find<IOnlineOscillogram>();
            if (onlineOscillogram == null)
            {
                return;
            }

            OscilloscopeView.SettingsView.OscilloscopeState = oscilloscopeState;
            OscilloscopeView.ToolBarView.OscilloscopeState = oscilloscopeState;

            // Branch order matters. Ready is an exact match, and the rest are flag tests in the
            // order Triggered, Recording, Canceled, RecordingFinished, so a status with several
            // flags takes the first match: Triggered wins over Recording, and Canceled over
            // RecordingFinished.
            if (oscilloscopeState == OscilloscopeStates.Ready)
            {
                OscilloscopeView.StatusView.ResetRecordingTimePrediction();
                OscilloscopeView.StatusView.Message = String.Empty;
                OscilloscopeView.StatusView.OscilloscopeStatus = Resources.Ready;
                UpdateReadOnlyMode(oscilloscopeState);
            }
            else if (oscilloscopeState.HasFlag(OscilloscopeStates.Triggered))
            {
                _oscillogramLoadToken = false;
                _oscillogramRecordingFinished = false;
                _isNewOscillogramRequestDone = false;
                OscilloscopeView.StatusView.OscilloscopeStatus = Resources.Triggered;
                OscilloscopeView.StatusView.Message = String.Empty;
                _isTriggered = true;
                if (OscilloscopeView.StatusView.IsRecordingTimePredictionVisible)
                {
                    // Predicted duration is the time base divided by 1,000,000, times 10, plus
                    // Delay percent of that, using integer division. Example: TimeBase 500,000,000
                    // gives 500 × 10 = 5000; Delay 20 adds 5000/100 × 20 = 1000, so 6000 is passed
                    // on.
                    int recordingDuration = System.Convert.ToInt32(onlineOscillogram.TimeBase / (ulong)1000000) * 10;
                    recordingDuration += (recordingDuration / 100) * onlineOscillogram.Trigger.Delay;

                    OscilloscopeView.StatusView.StartRecordingTimePrediction(recordingDuration);
                }
            }
            else if (oscilloscopeState.HasFlag(OscilloscopeStates.Recording))
            {
                _oscillogramLoadToken = false;
                _oscillogramRecordingFinished = false;
                _isNewOscillogramRequestDone = false;
                OscilloscopeView.StatusView.Message = String.Empty;
                OscilloscopeView.StatusView.OscilloscopeStatus = Resources.AwaitingTrigger;
                if (onlineOscillogram.TimeBase >= 500000000) // 0.5s
                {
                    OscilloscopeView.StatusView.ShowRecordingTimePrediction();
                }

                // read new Configuration
                OscilloscopeView.ToolBase.DeviceFacade.UploadConfiguration(onlineOscillogram);
                UpdateReadOnlyMode(oscilloscopeState);
            }
            else if (oscilloscopeState.HasFlag(OscilloscopeStates.Canceled))
            {
                OscilloscopeView.StatusView.Message = String.Empty;
                OscilloscopeView.StatusView.OscilloscopeStatus = Resources.Ready;
                
                // Consumes the one Canceled state flagged by ChargeAndStartOscilloscope; only the
                // status text is reset.
                if(_suppressNextCancel)
                {
                    _suppressNextCancel = false;
                    return;
                }
                OscilloscopeView.StatusView.ResetRecordingTimePrediction();

                // analysis has finished - we must charge
                if (_oscillogramRecordingFinished)
                {
                    return; // should never happen...
                }
                // A canceled recording that was still pending freezes the views according to the
                // Canceled state and recharges the device.
                UpdateReadOnlyMode(oscilloscopeState);
                ((IChargeableDeviceFacade)OscilloscopeView.ToolBase.DeviceFacade).StartCharging();
            }
            else if (oscilloscopeState.HasFlag(OscilloscopeStates.RecordingFinished))
            {
                // The load token makes repeated RecordingFinished polls a no-op after the first.
                if (_oscillogramLoadToken)
                {
                    return; // processed already
                }
                _oscillogramLoadToken = true;
                OscilloscopeView.StatusView.ResetRecordingTimePrediction();
                OscilloscopeView.StatusView.OscilloscopeStatus = Resources.Ready;
                OscilloscopeView.StatusView.Message = String.Empty;

                if (_oscillogramRecordingFinished)
                {
                    return; // should never happen
                }

                UpdateReadOnlyMode(oscilloscopeState);

                if (oscilloscopeState.HasFlag(OscilloscopeStates.Canceled))
                {
                    OscilloscopeView.StatusView.Message = Resources.RecordingCancelled;
                    ((IChargeableDeviceFacade)OscilloscopeView.ToolBase.DeviceFacade).StartCharging();
                    return;
                }
                // The facade decides whether data can be fetched. If not, nothing is loaded and
                // _oscillogramRecordingFinished stays false.
                if(!OscilloscopeView.ToolBase.DeviceFacade.CheckIfOscillogramIsAvailable())
                {
                    return;
                }
                // load record from device
                try
                {
                    // Loading happens only with an active GUI. With auto-load on, the data is
                    // loaded directly and the request is marked done; otherwise the user is asked.
                    // Errors here show a quiet error and LoadingFailed in the status.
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
                    OscilloscopeView.StatusView.Message = Resources.LoadingFailed;
                    OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(exception.Message, exception);
                }

                // With auto-start on, the flag stays false, because LoadOscillogramFromDevice may
                // already have restarted recording.
                if (!OscilloscopeView.ToolBase.IsAutoStartRecordingActive)
                {
                    _oscillogramRecordingFinished = true; // block starting new recording. Indicates that recording was startet by user.
                }
            }

        }

        /// <summary>
        /// Public load of the online oscillogram that bypasses both the prompt and the request
        /// guard; it does nothing when no online oscillogram exists.
        /// </summary>
        public void LoadOscillogramFromDevice()
        {
            var onlineOscillogram = OscilloscopeView.ToolBarView.Oscillograms.Find<IOnlineOscillogram>();
            if(onlineOscillogram != null)
            {
                LoadOscillogramFromDevice(onlineOscillogram);
            }
        }
        /// <summary>
        /// Combines three device parameters: the low 24 bits of one and the low 8 bits of another
        /// form a 32-bit prescaler, multiplied by (timePeriod − 1) / 10. Example: timePeriod 101,
        /// tbase1 1000, tbase2 0 gives 10 × 1000 = 10000; a timePeriod from 1 to 10 yields 0.
        /// </summary>
        private ulong ReadTimeBaseFromDevice()
        {
            int timePeriod = OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ReadParameterValue(OscilloscopeView.ToolBase.ModelFactory.CreateAddress<ICodeAddress>(730, 24)).ToInt32();
           
            int tbase1 = OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ReadParameterValue(OscilloscopeView.ToolBase.ModelFactory.CreateAddress<ICodeAddress>(730, 13)).ToInt32() & 0xFFFFFF;
            int tbase2 = OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ReadParameterValue(OscilloscopeView.ToolBase.ModelFactory.CreateAddress<ICodeAddress>(730, 14)).ToInt32() & 0xFF;
            // Shifting tbase2 left by 24 places its 8 bits above tbase1's 24. Casting to uint
            // means a set top bit gives a large value rather than a negative one.
            uint prescaler = (uint)(((tbase1 | (tbase2 << 24))));
            return ((ulong)((timePeriod - 1) / 10))*prescaler;
        }

        /// <summary>
        /// Loads the device data into the oscillogram, autoscales it, records its time base and
        /// clears the settings-changed hint. Every exception type ends in the same
        /// ErrorUploadingOscillogram message.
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
                OscilloscopeView.ToolBarView.SettingsChangedHintActive = false;
                // Auto-restart happens only when auto-start is on, the time base is at or above
                // the 0.5 s threshold, and the user has not stopped recording.
                if (OscilloscopeView.ToolBase.IsAutoStartRecordingActive && (_timeBaseInDevice >= 500000000) && !_isStopOperationCalledByUser)
                {
                    RestartOscilloscope(onlineOscillogram);
                }
                // The zoom reset runs after a possible restart, and it is skipped if loading
                // threw.
                OscilloscopeView.GraphView.IsZoomingActive = false;
                OscilloscopeView.ToolBarView.SetCommandChecked("Zoom", false);
            }
            catch(CommunicationException)
            {
                OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.ErrorUploadingOscillogram);
            }
            catch(FileLoadException)
            {
                OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.ErrorUploadingOscillogram);
            }
            catch(Exception)
            {
                OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.ErrorUploadingOscillogram);
            }
        }


        /// <summary>
        /// Stores a fresh status read and starts the view's polling timer with 1000.
        /// </summary>
        private void StartActiveStatusRequest()
        {
            _lastOscilloscopeStatus = OscilloscopeView.ToolBase.DeviceFacade.ReadOscilloscopeStatus();
            OnOscilloscopeStatusChanged(_lastOscilloscopeStatus);
            OscilloscopeView.StartTimer(1000);
        }

        private void StopActiveStatusRequest()
        {
            OscilloscopeView.StopTimer();
        }


        /// <summary>
        /// The guard is set before the dialog, so declining still counts as this recording's offer.
        /// With auto-load active, the dialog is skipped and loading starts directly.
        /// </summary>
        private void AskUserForLoadingNewOscillogram(IOnlineOscillogram onlineOscillogram)
        {
            if (_isNewOscillogramRequestDone)
            {
                return; // double actions are not wanted
            }
            if (onlineOscillogram == null)
            {
                return;
            }
            _isNewOscillogramRequestDone = true;
            if (!OscilloscopeView.ToolBase.IsOscillogramAutoLoadActive)
            {
                var dialog = OscilloscopeView.ToolBase.ViewFactory.CreatePopupDialog<IViewContainerPopupDialog>(OscilloscopeView.ToolBase);
                var loadOscillogramView = OscilloscopeView.ToolBase.ViewFactory.CreateView<ILoadOscillogramRequestView>(OscilloscopeView.ToolBase);
                // Inside this branch auto-load is off, so the checkbox starts unchecked;
                // committing with it checked turns auto-load on for later recordings.
                loadOscillogramView.LoadAlwaysWithoutRequest = OscilloscopeView.ToolBase.IsOscillogramAutoLoadActive;
                dialog.View = loadOscillogramView;
                dialog.ShowPopupDialog();
                if (!dialog.IsCommitted)
                {
                    return;
                }
                OscilloscopeView.ToolBase.IsOscillogramAutoLoadActive = loadOscillogramView.LoadAlwaysWithoutRequest;
            }
            LoadOscillogramFromDevice(onlineOscillogram);
        }

        /// <summary>
        /// The views count as frozen when an online oscillogram is selected and the given state
        /// counts as recording, or when the device is read-only, or in view-only mode. Settings are
        /// also frozen offline, and a selected merged oscillogram is exempt in both views.
        /// </summary>
        private void UpdateReadOnlyMode(OscilloscopeStates oscilloscopeState)
        {
            bool isReadOnly = ((OscilloscopeView.ToolBase.Oscillograms.SelectedOscillogram is IOnlineOscillogram) && OscilloscopeView.ToolBase.DeviceFacade.CheckIfDeviceIsRecording(oscilloscopeState));
            isReadOnly |= OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.IsReadOnly;
            isReadOnly |= OscilloscopeView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().IsViewOnlyModeActive;

            OscilloscopeView.SettingsView.OscilloscopeState = oscilloscopeState;
            // Offline also freezes the settings, except for a merged oscillogram.
            bool isOffline = OscilloscopeView.ToolBase.DeviceFacade.DeviceAdapter.ConnectionState != ConnectionState.Connected;
            OscilloscopeView.SettingsView.IsReadOnly = isReadOnly || (isOffline && !(OscilloscopeView.ToolBarView.Oscillograms.SelectedOscillogram is IMergedOscillogram));
            OscilloscopeView.ChannelListView.IsReadOnly = isReadOnly && (!(OscilloscopeView.ToolBarView.Oscillograms.SelectedOscillogram is IMergedOscillogram));
        }

        /// <summary>
        /// All three sub-views receive the same oscillogram instance; this runs at initialization
        /// and on every selection change.
        /// </summary>
        private void AssignOscillogram(IOscillogram oscillogram)
        {
            OscilloscopeView.ChannelListView.Oscillogram = oscillogram;
            OscilloscopeView.SettingsView.Oscillogram = oscillogram;
            OscilloscopeView.StatusView.Oscillogram = oscillogram;
        }
        #endregion



    }
}
