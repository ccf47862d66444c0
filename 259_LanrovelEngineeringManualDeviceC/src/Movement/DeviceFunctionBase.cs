using System;
using System.Linq;
using System.Timers;
using System.Threading;
using System.Collections.Generic;

using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Resources;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.EventArguments;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Exceptions;

using Timer = System.Timers.Timer;

namespace Lanrovel.Engineering.ManualDeviceControl.Main.Services.Movement
{
    /// <inheritdoc cref="IDeviceFunction"/>
    public abstract class DeviceFunctionBase<T> : IDeviceFunction, IDisposable where T : IManualMovementBase
    {
        #region Consts

        /// <summary>
        /// Upper bound for waiting on the busy semaphore; the default wait is the larger of this
        /// and four keep-alive intervals, e.g. interval 2000 ms gives max(8000, 5000) = 8000 ms.
        /// </summary>
        private const int EnterThreadMaxMilliseconds = 5000;
        /// <summary>
        /// Marks that no axis is selected; SetIsRunning then accepts running events for any axis.
        /// </summary>
        private const int InvalidAxisNumber = -1;
        /// <summary>
        /// The timer fires at half the device keep-alive interval, e.g. 1000 ms for a 2000 ms
        /// interval, and the watchdog timeout is interval / 0.5, here 2000 ms again.
        /// </summary>
        private const double KeepAliveFearFactor = 0.5;

        #endregion

        #region Fields

        /// <summary>
        /// Strategie für die Ausführung am Gerät.
        /// </summary>
        protected readonly T Strategy;

        /// <summary>
        /// Syncronisator für den Zugriff aus mehreren Threads.
        /// Mindestens ein Call muss fertig sein bevor ein neuer gestartet werden kann.
        /// </summary>
        private readonly SemaphoreSlim busySemaphore;

        /// <summary>
        /// Cancellationsource für IDisposable.
        /// </summary>
        private readonly CancellationTokenSource cancelSourceDispose;

        /// <summary>
        /// Cache für die Conditionsergebnisse, prüft bei Updates auf geänderte Ergebnisse.
        /// </summary>
        private readonly ConditionResultCache conditionResultCache;

        /// <summary>
        /// Timer in ms.
        /// </summary>
        private readonly Timer keepAliveTimer;

        /// <summary>
        /// RequestCallback. Wird von außen gestellt und beim Home-Klick aufgerufen.
        /// </summary>
        private readonly Action<RequestControlEventArguments> requestCallback;

        /// <summary>
        /// Alle lokalen Bedingungen erfüllt.
        /// </summary>
        private bool allRunningConditionsOk;

        /// <summary>
        /// Cancellationsource für Keepalives, kann auch .Cancel() haben während die Movement weiterverwendet wird.
        /// </summary>
        private CancellationTokenSource cancelKeepAlive;

        /// <summary>
        /// DeviceIO wird gerade verwendet.
        /// </summary>
        private bool isBusy;

        /// <summary>
        /// vom Strategen (über IsRunning geschaltet)
        /// </summary>
        private bool isRunningFlag;

        /// <summary>
        /// Changed only through SetOperationMode so every change raises OperationModeChanged.
        /// </summary>
        private DeviceOperationMode operationMode;

        /// <summary>
        /// Zeitpunkt des znetrenSwitchedToRuns.
        /// </summary>
        private DateTime timestampSwitchedToRun;

        #endregion

        #region Constructor
        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="strategy"></param>
        /// <param name="deviceInfo"></param>
        /// <param name="requestCallback">Home ruft diesen Callback auf.</param>
        protected DeviceFunctionBase(T strategy, IDeviceInformation deviceInfo, Action<RequestControlEventArguments> requestCallback)
        {
            // Must exist before the PreconditionChanged subscription, because the handler uses it
            // at once.
            this.conditionResultCache = new ConditionResultCache();
            this.Strategy = strategy;
            this.Strategy.PreconditionChanged += this.OnPreconditionChanged;
            this.SelectedAxisNumber = InvalidAxisNumber;
            this.cancelSourceDispose = new CancellationTokenSource();
            this.DeviceInfo = deviceInfo;
            this.requestCallback = requestCallback;
            // Calls an abstract member from the constructor, so derived overrides run before their
            // own constructor bodies and must not rely on their own fields.
            this.UiProvider = this.GetGuiProvider();

            // Capacity one: at most one device call runs at a time, and every queued action waits
            // here.
            this.busySemaphore = new SemaphoreSlim(1, 1);
            this.keepAliveTimer = new Timer();
            this.keepAliveTimer.Elapsed += this.OnKeepAliveElapsed;
            // Started only by StartKeepAlive once the mode turns Running.
            this.keepAliveTimer.Enabled = false;
        }
        #endregion

        #region Events

        /// <summary>
        /// BusyFlag oder RunningFlag geändert.
        /// </summary>
        public event EventHandler<OperationModeEventArgs> OperationModeChanged;

        /// <summary>
        /// PreconditionsChanged.
        /// </summary>
        public event EventHandler<PreconditionsChangedEventArguments> PreconditionsChanged;

        #endregion

        #region Public Props + abstracts
        /// <summary>
        /// Beschreibung.
        /// </summary>
        public abstract string Description { get; }

        /// <summary>
        /// Anzeigename.
        /// </summary>
        public abstract string DisplayName { get; }

        /// <summary>
        /// DeviceInformation.
        /// </summary>
        public IDeviceInformation DeviceInfo { get; }

        /// <summary>
        /// OperationMode.
        /// </summary>
        public DeviceOperationMode OperationMode => this.operationMode;

        /// <summary>
        /// UI-Provider.
        /// </summary>
        public IFunctionGuiProvider UiProvider { get; }

        /// <summary>
        /// Funktion verfügbar.
        /// </summary>
        public abstract bool GetIsAvailable();
        #endregion


        #region Props and Abstracts
        /// <summary>
        /// Wird mit Dispose aufgerufen, etwa wenn die Session geschlossen wird.
        /// Spiegel von DisposeCancelToken.IsCancellationRequested
        /// </summary>
        protected CancellationToken DisposeCancelToken => this.cancelSourceDispose.Token;

        /// <summary>
        /// Abgelegte Achsnummer, muss beim Initialisieren gesetzt werden.
        /// </summary>
        protected int SelectedAxisNumber { get; set; }

        /// <summary>
        /// UI-Provider erzeugen.
        /// </summary>
        protected abstract IFunctionGuiProvider GetGuiProvider();

        /// <summary>
        /// Keep-Alive-Aktion während Running.
        /// </summary>
        protected abstract void KeepAliveAction();

        /// <summary>
        /// Kontrolle übernehmen.
        /// </summary>
        protected abstract void TakeControlAction();
        #endregion

        #region IDisposable

        /// <summary>
        /// IDisposable - Release all.
        /// </summary>
        public virtual void Dispose()
        {
            // Unsubscribe first so no further condition events arrive while the resources are torn
            // down.
            this.Strategy.PreconditionChanged -= this.OnPreconditionChanged;
            // Cancels waits that are still queued on the semaphore, so they end with
            // OperationCanceledException and do not block the cleanup.
            this.cancelSourceDispose.Cancel();
            this.keepAliveTimer.Stop();
            this.keepAliveTimer.Elapsed -= this.OnKeepAliveElapsed;
            this.UiProvider.Dispose();

            // Alle Ressourcen löschen, ggf. falls noch laufend, als Queue im ThreadPool.
            // Die Wait-/Timeout-Zeiten führen über die RunInThread-Methode noch nicht zu einer Blockade.
            ThreadPool.QueueUserWorkItem(_ =>
            {
                // Runs on the pool so Dispose returns at once, even when a device call is still
                // holding the semaphore.
                try
                {
                    // Waits with no timeout until the current call has finished, so ShutDown never
                    // overlaps it.
                    this.busySemaphore.Wait();
                    try
                    {
                        this.ShutDown(isDisposing: true);
                    }
                    finally
                    {
                        // Release before Dispose; any later Wait or Release throws
                        // ObjectDisposedException, which the pool work items swallow.
                        this.busySemaphore.Release();
                        this.keepAliveTimer.Dispose();
                        this.busySemaphore.Dispose();
                        this.cancelKeepAlive?.Dispose();
                        this.cancelSourceDispose.Dispose();
                    }
                }
                // jetzt ist das busySemaphore nicht mehr verfügbar
                catch { }
            });
        }
        #endregion

        #region Common Methods
        /// <summary>
        /// Release()-Methode. Ruft die ShutdownAction auf, CheckPrerequisites per Precondition.
        /// </summary>
        /// <see cref="ShutDown"/>
        /// <param name="done">Action nach erfolgreicher Bearbeitung.</param>
        public void ReleaseAsync(Action done)
        {
            // The done callback runs through RunInThread's finally, so it is invoked on success,
            // on error and on timeout alike.
            this.RunInThread(RunOption.SignalBusy, () =>
            {
                this.keepAliveTimer.Stop();
                this.ShutDown();
                // Cleared only after ShutDown, because StopAction and ReleaseControl still need
                // the axis.
                this.SelectedAxisNumber = InvalidAxisNumber;
                // Passes a null axis so the home view shows no selection.
                this.requestCallback?.Invoke(new RequestControlEventArguments(null, this, ControlRequestState.ShowHome));
            }, error =>
            {
                done?.Invoke();
            });
        }

        /// <summary>
        /// Select-Methode: Achse auswählen.
        /// </summary>
        /// <param name="axis">Achsinfo (enthaelt Number).</param>
        public void SelectAsync(IAxisInformation axis)
        {
            // Set before queueing, so the value is already visible to callers; a null axis gives
            // InvalidAxisNumber.
            this.SelectedAxisNumber = axis?.Number ?? InvalidAxisNumber;
            this.UiProvider.PlugInControl.Axis = axis;

            this.RunInThread(RunOption.SignalBusy, () =>
            {
                this.keepAliveTimer.Stop();
                var state = ControlRequestState.ShowHome;
                // Starts from Off so the mode events below always report a transition.
                this.SetOperationMode(DeviceOperationMode.Off);

                // Empty by default so the finally block reports an empty list if GetPreconditions
                // throws.
                var lastConditions = Array.Empty<IConditionResult>();
                try
                {
                #region Initialisierung und Precondition prüfen
                    // Enter conditions are read before Initialize and checked only after it, so
                    // the strategy is initialised even when control is refused.
                    lastConditions = this.conditionResultCache.SetResults(PreconditionType.ForControl, this.Strategy.GetPreconditions(this.SelectedAxisNumber));
                    this.Strategy.Initialize(this.SelectedAxisNumber);
                    if (!lastConditions.All(c => c.IsOk))
                    {
                        // Control is not taken; the UI shows which enter conditions failed.
                        state = ControlRequestState.ShowConditions;
                        this.SetOperationMode(DeviceOperationMode.ControlConditionCheck);
                        return;
                    }
                #endregion

                    // Take control only after all enter conditions are ok.
                    this.TakeControlAction();
                    state = ControlRequestState.ShowMovementExecution;

                    // A stop gap until FireRunConditionsChanged sets ReadyToRun or leaves the
                    // check mode.
                    this.SetOperationMode(DeviceOperationMode.RunningConditionCheck);

                    // Running-Conditions prüfen, die ClientConditions wurden gerade geprüft und ok
                    this.FireRunConditionsChanged();
                }
                finally
                {
                    // Runs on every path, including the early return and exceptions, so the UI
                    // always receives a target state.
                    this.requestCallback?.Invoke(new RequestControlEventArguments(axis, this, state));
                    this.PreconditionsChanged?.Invoke(this, new PreconditionsChangedEventArguments(isRunCondition: false, lastConditions));
                }
            });
        }

        /// <summary>
        /// Run()-Actions hierfür einstellen.
        /// </summary>
        public void StopAsync()
        {
            // Stopped right away on the caller's thread so no keep-alive is sent while the stop
            // waits in the queue.
            this.keepAliveTimer.Stop();

            // Aborts keep-alive actions that are still waiting for the semaphore, so the stop is
            // not held behind them.
            this.cancelKeepAlive?.Cancel();

            this.RunInThread(RunOption.SignalBusy, () =>
            {
                // Throws InvalidOperationModeException outside Running and ReadyToRun; RunInThread
                // swallows it silently, and the run conditions are then not re-read.
                this.StopAction();
                this.FireRunConditionsChanged();
            });
        }
        #endregion

        #region Helper Messages

        /// <summary>
        /// Wrapper für RunInThread.
        /// Läuft im Background-ThreadPool, setzt danach aber IsBusy.
        /// Timeout, Fehler wird über Done() der internen Methode und am Ende OperationModeChanged/BusyChanged übergeben.
        /// </summary>
        /// <param name="option"></param>
        /// <param name="callback"></param>
        /// <param name="done"></param>
        protected void RunInThread(RunOption option, Action callback, Action<Exception> done = null)
        {
            // Bei STOP ist der Timeout länger, weil Strategy.Stop() selbst ihre eigenen Lock-Timeouts hat.
            // Damit unsere Semaphore-Logik länger wartet als die innere Strategie-Stop-Methode
            // Faktor 4 * User-Aktivität: Es kann (je nach Implementierung) eine Zeit bis zum Bestätigen "Bewegung gestartet" geben,
            // weil wir im selben Thread auf die Antwort warten.
            // Wird noch darauf geprüft: Mit Dispose kann die Wartezeit beendet werden.
            var longestTimeout = TimeSpan.FromMilliseconds(Math.Max(this.keepAliveTimer.Interval * 4, EnterThreadMaxMilliseconds));
            // No external token; only Dispose can end this wait early.
            this.RunInThread(option, callback, done, CancellationToken.None, longestTimeout);
        }

        /// <summary>
        /// Run-Aktion im Thread, Details s.o.
        /// </summary>
        protected void RunInThread(RunOption option, Action callback, Action<Exception> done, CancellationToken token, TimeSpan timeout)
        {
            // All work runs on the thread pool, so the caller never blocks and callbacks come from
            // pool threads.
            ThreadPool.QueueUserWorkItem(_ =>
            {
                // Remains null on success, cancellation and InvalidOperationModeException, so done
                // sees only other errors.
                Exception error = null;
                try
                {
                    // Either the caller's token or Dispose cancels the wait.
                    var linkedCancelToken = CancellationTokenSource.CreateLinkedTokenSource(token, this.cancelSourceDispose.Token);
                    // A false result means timeout; it is turned into TimeoutException and
                    // reported like a device error.
                    if (this.busySemaphore.Wait(timeout: timeout, cancellationToken: linkedCancelToken.Token))
                    {
                        try
                        {
                            // Busy is flagged without changing the mode, so the condition display
                            // stays as it is.
                            if (option.HasFlag(RunOption.SignalBusy))
                            {
                                // IsBusy signalisieren, nicht auf DeviceOperationMode.Busy gehen,
                                // dann fehlt bei Stop die Bedingungenanzeige.
                                SetOperationMode(isBusyValue: true);
                            }
                            // Runs while the semaphore is held, so device calls never interleave.
                            callback?.Invoke();
                        }
                        finally
                        {
                            // Busy is reset before the release, so the next action starts from
                            // not-busy.
                            if (option.HasFlag(RunOption.SignalBusy))
                            {
                                // IsBusy signalisieren
                                SetOperationMode(isBusyValue: false);
                            }
                            // Released only when the Wait succeeded; the else branch must never
                            // reach this.
                            this.busySemaphore.Release();
                        }
                    }
                    else
                    {
                        // Jetzt wird der Request abgebrochen:
                        throw new TimeoutException();
                    }
                }
                // Semaphore disposed wurde
                catch (OperationCanceledException) { }
                catch (InvalidOperationModeException) { }
                catch (Exception operationException)
                {
                    // With SuppressException the mode event is skipped, but the status message is
                    // still sent.
                    error = operationException;
                    if (!option.HasFlag(RunOption.SuppressException))
                    {
                        // Raises OperationModeChanged with the error even when neither mode nor
                        // busy changes.
                        this.SetOperationMode(value: null, isBusyValue: null, ex: error);
                    }
                    // Runs on the pool thread, so listeners must marshal to the UI themselves.
                    this.SendMessage(error.GetFullExceptionText(), StatusMessageType.DeviceError, error);
                }
                finally
                {
                    // Hier der Aufruf der Methode ohne Prüfung auf einen Timeout
                    done?.Invoke(error);
                }
            });
        }

        /// <summary>
        /// OpMode-Änderungen in MessageEvent weiterschicken, hier als Text.
        /// </summary>
        protected void SendMessage(string message, StatusMessageType messageType = StatusMessageType.Info, Exception error = null)
        {
            // Does nothing when DeviceInfo or Control is null.
            this.DeviceInfo?.Control?.FireStatus(new StatusMessageEventArguments(message, this.OperationMode, messageType, error));
        }
        #endregion

        /// <summary>
        /// RunningFlag setzen, aufgerufen vom Strategen-Event.
        /// </summary>
        /// <param name="isRunning"></param>
        /// <param name="axis"></param>
        /// <param name="keepAliveInterval"></param>
        protected void SetIsRunning(bool isRunning, int axis, TimeSpan keepAliveInterval)
        {
            // Events for other axes are ignored; with no axis selected every event is accepted.
            if (this.SelectedAxisNumber != InvalidAxisNumber && this.SelectedAxisNumber != axis)
            {
                return; // Event für andere Achse
            }
            var oldMode = this.OperationMode;
            this.isRunningFlag = isRunning;

            // Bad run conditions override the flag, so the mode may stay RunningConditionCheck.
            this.CalculateOperationMode();

            // Ggf. KeepAlive starten, nach Reset des Running-Flag
            if (oldMode != DeviceOperationMode.Running && this.OperationMode == DeviceOperationMode.Running && keepAliveInterval > TimeSpan.Zero)
            {
                // Starts only on the transition into Running, and only when the interval is
                // positive; otherwise no keep-alive runs.
                this.StartKeepAlive(keepAliveInterval);
            }
        }

        /// <summary>
        /// Stop()-Methode ist bei allen 2 fast gleich.
        /// </summary>
        protected virtual void StopAction()
        {
            // nur stoppen, wenn derzeit Running oder ReadyToRun ist
            this.Validate(DeviceOperationMode.Running, DeviceOperationMode.ReadyToRun);

            // Read before Strategy.Stop, which may change the mode through running events.
            var stopMovement = this.OperationMode == DeviceOperationMode.Running;
            // A null message when ReadyToRun still sends the current mode as a status update.
            this.DeviceInfo?.Control?.FireStatus(new StatusMessageEventArguments(stopMovement ? TextData.InfoStopping : null, this.OperationMode));

            this.Strategy.Stop(this.SelectedAxisNumber);

            if (stopMovement)
            {
                this.SendMessage(TextData.InfoStopped);
            }
        }

        /// <summary>
        /// OperationMode prüfen. Bei falschem OperationMode wird eine InvalidOperationModeException geworfen.
        /// </summary>
        /// <param name="modes"></param>
        protected void Validate(params DeviceOperationMode[] modes)
        {
            // alles erlaubt
            if (modes == null || modes.Length == 0 || modes.Contains(this.OperationMode))
            {
                return;
            }

            // Example message arguments: "Running, ReadyToRun" and the current mode.
            var exceptionMessage = string.Format(TextData.ErrorInvalidOperationMode, string.Join(", ", modes), this.OperationMode);
            // Callers inside RunInThread get this exception swallowed with no message and no error
            // mode.
            throw new InvalidOperationModeException(exceptionMessage, modes, this.OperationMode);
        }

        /// <summary>
        /// Maps run conditions and the running flag to a mode; Off and ControlConditionCheck stay
        /// unchanged while the conditions are ok.
        /// </summary>
        private void CalculateOperationMode()
        {
            // Koordinator gesamt
            // Wenn derzeit Running und Bedingungen nicht ok: RunningConditionCheck
            if (!this.allRunningConditionsOk && (this.OperationMode == DeviceOperationMode.Running || this.OperationMode == DeviceOperationMode.ReadyToRun))
            {
                // Failed conditions drop Running; the flag is also cleared so a later ok does not
                // resume Running without a new running event.
                this.SetOperationMode(DeviceOperationMode.RunningConditionCheck);
                this.isRunningFlag = false;
            }

            // Coming back from the check mode always gives ReadyToRun, even when the running flag
            // is set.
            if (this.allRunningConditionsOk && this.OperationMode == DeviceOperationMode.RunningConditionCheck)
            {
                this.SetOperationMode(DeviceOperationMode.ReadyToRun);
            }
            else if (this.allRunningConditionsOk && (this.OperationMode == DeviceOperationMode.Running || this.OperationMode == DeviceOperationMode.ReadyToRun))
            {
                this.SetOperationMode(this.isRunningFlag ? DeviceOperationMode.Running : DeviceOperationMode.ReadyToRun);
            }
        }

        /// <summary>
        /// Forwards every change, but only run-type changes update the mode.
        /// </summary>
        private void FirePreconditionsChanged(PreconditionType type, IConditionResult[] res)
        {
            // C2L-Gesamtevent weiterschicken
            var forwardingEvent = new PreconditionsChangedEventArguments(type == PreconditionType.ForRunning, res);
            this.PreconditionsChanged?.Invoke(this, forwardingEvent);
            if (type != PreconditionType.ForRunning)
            {
                return;
            }

            // An empty result list counts as all ok.
            this.allRunningConditionsOk = res.All(c => c.IsOk);
            this.CalculateOperationMode();
        }

        /// <summary>
        /// Re-reads the run conditions and forces ReadyToRun or RunningConditionCheck, replacing
        /// Running.
        /// </summary>
        private void FireRunConditionsChanged()
        {
            var lastConditions = this.conditionResultCache.SetResults(PreconditionType.ForRunning, this.Strategy.GetPreconditions(this.SelectedAxisNumber));
            this.allRunningConditionsOk = lastConditions.All(c => c.IsOk);
            this.SetOperationMode(this.allRunningConditionsOk ? DeviceOperationMode.ReadyToRun : DeviceOperationMode.RunningConditionCheck);
            this.PreconditionsChanged?.Invoke(this, new PreconditionsChangedEventArguments(isRunCondition: true, lastConditions));
        }

        /// <summary>
        /// Keep-Alive-Calls, die die lasttime im Device aktualisieren müssen, auch wenn das die CheckCab nicht macht.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnKeepAliveElapsed(object sender, ElapsedEventArgs e)
        {
            // Also runs synchronously from StartKeepAlive with null arguments.
            try
            {
                // Example: a 1000 ms timer gives a 2000 ms timeout for both the semaphore wait and
                // the expected start of Running.
                var keepAliveTimeout = TimeSpan.FromMilliseconds(this.keepAliveTimer.Interval / KeepAliveFearFactor);
                if (this.OperationMode != DeviceOperationMode.Running)
                {
                    // Disabled means StartKeepAlive is calling synchronously, before Running is
                    // confirmed, so nothing is done.
                    if (!this.keepAliveTimer.Enabled) // other thread, see StartKeepAlive()
                    {
                        return;
                    }

                    // beim Start oder kurz danach läuft es noch nicht
                    if (this.timestampSwitchedToRun == DateTime.MinValue || this.timestampSwitchedToRun.Add(keepAliveTimeout) > DateTime.Now)
                    {
                        // Within the grace period after the timer started, Running may not be
                        // reported yet.
                        return;
                    }

                    // müsste Running sein, blockiert aber, der Timer muss auf jeden Fall gestoppt werden,
                    // da kein Running angezeigt wird, es aber dazu kommt, dass die Stop-Taste den LockTimeout abwartet.
                    this.keepAliveTimer.Stop();
                    // Uses the keep-alive token, so StopAsync's cancel can drop this call while it
                    // is still waiting.
                    this.RunInThread(RunOption.SuppressException, () => { this.OnUnexpectedStop(); }, null, this.cancelKeepAlive.Token, keepAliveTimeout);
                    return;
                }
                // With SuppressException a failed keep-alive only raises a status message; the
                // mode is not set to error.
                this.RunInThread(RunOption.SuppressException, this.KeepAliveAction, null, this.cancelKeepAlive.Token, keepAliveTimeout);
            }
            // Timer-timeout und anderer Thread kann gedisposed haben
            catch (ObjectDisposedException) { }
        }

        /// <summary>
        /// Raised by the strategy, possibly on any thread.
        /// </summary>
        private void OnPreconditionChanged(object sender, PreconditionChangedEventArgs e)
        {
            // Fehler mit Guid.Empty kommt nur, wenn es nicht möglich war, ein Event an die LiveUpdate von Condition weiter zu feuern, etwa keinen Callback, das klemmt GUID.Empty ein
            if (e.Identifier == Guid.Empty && e.Error != null)
            {
                // The error goes only to the status channel; the cache is not touched.
                this.DeviceInfo?.Control?.FireStatus(new StatusMessageEventArguments(e.Error.GetFullExceptionText(), this.OperationMode, StatusMessageType.DeviceError, e.Error));
                return;
            }

            // Events that do not change the cached result are dropped, so listeners see only real
            // changes.
            if (this.conditionResultCache.UpdateResult(e, out var lastConditionResults))
            {
                this.FirePreconditionsChanged(e.Type, lastConditionResults);
            }
        }

        /// <summary>
        /// BusyFlag setzen - wird auch bei Error ausgelöst.
        /// Koordiniert auch einige Sequenzen.
        /// </summary>
        /// <param name="value">OperationMode, alter ist bei null, kein Wechsel.</param>
        /// <param name="isBusyValue">Der neue isBusyValue, bei null gibt's keinen Wechsel.</param>
        /// <param name="ex">Fehler.</param>
        private void SetOperationMode(DeviceOperationMode? value = default, bool? isBusyValue = default, Exception ex = null)
        {
            // A null value leaves the mode unchanged; only a different value counts as a change.
            var modeNotEquals = value != null && value.Value != this.operationMode;
            var busyNotEquals = isBusyValue.HasValue && isBusyValue.Value != this.isBusy;

            // An error always raises the event, even when nothing else changed.
            if (ex == null && !busyNotEquals && !modeNotEquals)
            {
                return;
            }

            if (modeNotEquals)
            {
                this.operationMode = value.Value;
            }

            if (busyNotEquals)
            {
                this.isBusy = isBusyValue.Value;
            }

            // Invoked on the caller's thread, and without a lock; callers rely on the semaphore
            // for ordering.
            this.OperationModeChanged?.Invoke(this, new OperationModeEventArgs(this.operationMode, this.isBusy, ex));
        }

        /// <summary>
        /// Releaseaktion. Stoppt, führt ggf. noch Dienst-Spezifische Aktionen aus und gibt die Achse frei. 
        /// Wird von ReleaseAsync und Dispose zur Aufräumung verwendet.
        /// </summary>
        private void ShutDown(bool isDisposing = false)
        {
            // The finally block sets Off even when the stop or the release throws.
            try
            {
                // Release stops only real motion; Dispose also stops ReadyToRun, since the
                // strategy is never used again.
                if (this.OperationMode == DeviceOperationMode.Running || (isDisposing && this.OperationMode == DeviceOperationMode.ReadyToRun))
                {
                    this.StopAction();
                    this.SetOperationMode(DeviceOperationMode.ReadyToRun);
                }

                // Control is held in these modes; Off means nothing was taken, so nothing is
                // released.
                if (this.OperationMode == DeviceOperationMode.ReadyToRun
                    || this.OperationMode == DeviceOperationMode.ControlConditionCheck
                    || this.OperationMode == DeviceOperationMode.RunningConditionCheck)
                {
                    this.Strategy.ReleaseControl();
                    this.SendMessage(string.Format(TextData.InfoReleaseControl, this.DeviceInfo?.DeviceDisplayName));
                }
            }
            finally
            {
                this.SetOperationMode(DeviceOperationMode.Off);
            }
        }

        /// <summary>
        /// Start-Method.
        /// </summary>
        private void StartKeepAlive(TimeSpan keepAliveInterval)
        {
            // Each Running phase gets a new token source, so an earlier StopAsync cancel does not
            // block the new keep-alives.
            this.cancelKeepAlive?.Dispose();
            this.cancelKeepAlive = new CancellationTokenSource();

            // Timer anhalten, falls das lange dauert wird auch vor dem ersten Interval schon gestartet.
            this.keepAliveTimer.Enabled = false;
            // An immediate synchronous call; with the timer disabled it returns at once.
            this.OnKeepAliveElapsed(null, null);

            // Großer Fear-Factor muss dazu führen, dass es (bei 50%) auch in den Grenzen bleibt.
            this.keepAliveTimer.Interval = keepAliveInterval.TotalMilliseconds * KeepAliveFearFactor;
            this.keepAliveTimer.Enabled = true;
            // Starts the grace period that OnKeepAliveElapsed uses before it treats missing
            // Running as an unexpected stop.
            this.timestampSwitchedToRun = DateTime.Now;
        }

        /// <summary>
        /// KeepAlive wurde abgebrochen und kam in den Fehlerzustand.
        /// </summary>
        private void OnUnexpectedStop()
        {
            // Called when the keep-alive saw no Running after the grace period.
            this.Strategy.OnUnexpectedStop(this.SelectedAxisNumber);
        }
    }
}
