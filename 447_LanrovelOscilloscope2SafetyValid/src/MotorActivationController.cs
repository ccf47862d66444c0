/*
 * Drives a motor test movement through a strategy obtained from the service locator, and turns the
 * strategy's precondition, running and speed events into an operation mode that is published to
 * listeners. Control flows from Start, Stop, SelectAsync and those events into UpdateState,
 * SetIsRunning and CalculateOperationMode, which keep operationMode, isBusy, isRunningFlag and
 * allRunningConditionsOk in step and raise OperationModeChanged. Device work is queued on the
 * thread pool by RunInThread, where busySemaphore lets one action run at a time and each wait is
 * linked to the dispose token. While the mode is Running a timer sends keep-alive messages at half
 * the strategy's interval; if the mode leaves Running after a grace period, the strategy is asked
 * to handle an unexpected stop. Start only proceeds in ReadyToRun, which is reached once every run
 * precondition reports ok, as after SelectAsync has taken control.
 */
namespace Lanrovel.Oscilloscope2.SafetyValidation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Timers;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts;
    using Lanrovel.Engineering.ManualDeviceControl.Main.Services.EventArguments;
    using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Exceptions;
    using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Movement;
    using Lanrovel.Engineering.ManualDeviceControl.Functions.ReversingDrive.Process;
    using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts;
    using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.ReversingDrive;
    using Lanrovel.Engineering.Oscilloscope.Contracts;
    using Lanrovel.Model.Device;
    using Timer = System.Timers.Timer;

    /// <summary>
    /// Controller for Motor Activation (SafetyValidation)
    /// </summary>
    internal class MotorActivationController
    {
        /// <summary>
        /// Set by Start from the strategy and otherwise zero; SetIsRunning only starts keep-alive
        /// when it is above zero, so no keep-alive runs before the first Start.
        /// </summary>
        private TimeSpan                                                keepAliveInterval;
        /// <summary>
        /// Count of one, so a single queued action runs at a time; RunInThread waits on it with a
        /// timeout, and Dispose takes it before shutting down.
        /// </summary>
        private readonly SemaphoreSlim                                  busySemaphore;
        /// <summary>
        /// Every precondition query goes through this cache, keyed by PreconditionType.Connect or
        /// TestMovement, and the array it returns is what the checks evaluate.
        /// </summary>
        private readonly ConditionResultCache                           conditionResultCache;
        /// <summary>
        /// Its token is linked into every RunInThread wait and is checked by Start between its
        /// steps.
        /// </summary>
        private readonly CancellationTokenSource                        cancelSourceDispose;
        /// <summary>
        /// Lower bound for the semaphore wait of the short RunInThread overload; with a 1000 ms
        /// timer interval the wait is max(4000, 5000) = 5000 ms.
        /// </summary>
        private const    Int32                                          EnterThreadMaxMilliseconds   = 5000;
        private          DeviceOperationMode                            operationMode;
        private readonly ControllerState                                state;
        /// <summary>
        /// True while a SignalBusy action holds the semaphore; reported together with the mode in
        /// OperationModeChanged.
        /// </summary>
        private          Boolean                                        isBusy;
        /// <summary>
        /// Last running state passed to SetIsRunning; CalculateOperationMode maps it to Running or
        /// ReadyToRun when the run conditions are ok, and clears it when they are not.
        /// </summary>
        private          Boolean                                        isRunningFlag;
        /// <summary>
        /// Result of the latest TestMovement check; false by default, so ReadyToRun cannot be
        /// reached until a check reports every condition ok.
        /// </summary>
        private          Boolean                                        allRunningConditionsOk;
        /// <summary>
        /// Replaced on each keep-alive start; its token is passed to keep-alive and unexpected-stop
        /// actions, and Stop cancels it.
        /// </summary>
        private          CancellationTokenSource                        cancelKeepAlive;
        private readonly Timer                                          keepAliveTimer;
        /// <summary>
        /// Set when keep-alive starts; the elapsed handler waits one full strategy interval after
        /// it before treating a non-Running mode as an unexpected stop.
        /// </summary>
        private          DateTime                                       timestampSwitchedToRun;
        /// <summary>
        /// The timer interval is the strategy interval times this value, so 2000 ms gives a tick
        /// every 1000 ms; the elapsed handler divides by it to get 2000 ms back as its timeout.
        /// </summary>
        private const    Double                                         KeepAliveFearFactor          = 0.5;
        private readonly Action<RequestControlEventArguments>           requestCallback;
        private readonly ITestMovement                                  strategy;
        private readonly IDevice                                        Device;
        protected        CancellationToken                              DisposeCancelToken           => cancelSourceDispose.Token;

        public event EventHandler<OperationModeEventArgs> OperationModeChanged;
        public DeviceOperationMode                        OperationMode                              => this.operationMode;

        /// <summary>
        /// Raised if precondition is changed
        /// </summary>
        public event EventHandler<PreconditionsChangedEventArguments>  PreconditionsChanged;

        /// <summary>
        /// Actual direction of the movement
        /// </summary>
        public  MovementDirection                  CurrentDirection            => this.state.CurrentDirection;

        /// <summary>
        /// Raised from OnPreconditionChanged with the fresh TestMovement result, and from
        /// OnIsRunningChanged with the reported running state.
        /// </summary>
        internal event EventHandler<Boolean>       IsPreconditionsSatisfied;
        internal event EventHandler<Boolean>       IsMotorRunning;

        public  IToolBase                          ToolBase                    { get; }

        /// <summary>
        /// Raised by UpdateState after every update, even when the direction is unchanged.
        /// </summary>
        public event EventHandler<MovementDirectionEventArgs> DirectionChanged;

        /// <summary>
        /// Fixed at -1 and passed to every strategy call that takes an axis.
        /// </summary>
        private readonly Int32                     axisNumber                = -1;

        internal MotorActivationController (IToolBase toolBase)
        {
            this.ToolBase                  = toolBase;
            // The cast uses as, so Device is null when the context object is not an IDevice, and
            // the strategy lookup receives that null.
            this.Device                    = toolBase.ContextObject as  IDevice;

                IDeviceStrategyManager                strategyManager                     = SystemManager.GetService<IDeviceStrategyManager>();

                this.strategy = 
                    strategyManager.GetStrategy<ITestMovement> (this.Device)
                               ;

                // Handlers are attached only for a non-null strategy; Dispose detaches them again.
                if (this.strategy != null)
                {
                    this.strategy.PreconditionChanged                              += OnPreconditionChanged;
                    this.strategy.IsRunningChanged                                 += OnIsRunningChanged;
                    this.strategy.SpeedChanged                                     += OnSpeedChanged;
                }

                this.InitializeStrategy();
                this.cancelSourceDispose               = new CancellationTokenSource();                
                this.conditionResultCache              = new ConditionResultCache();                           
                this.busySemaphore                     = new SemaphoreSlim (1, 1);
            
                // Created disabled with the timer's default interval of 100 ms; StartKeepAlive
                // sets the real interval and enables it.
                this.keepAliveTimer                    = new Timer();
                this.keepAliveTimer.Elapsed           += OnKeepAliveElapsed;
                this.keepAliveTimer.Enabled            = false;
                this.state                             = new ControllerState();
        }

        public void InitializeStrategy()
        {  
            this.strategy?.Initialize(this.axisNumber);
        }

        private void OnSpeedChanged (Object sender, SpeedChangedEventArgs e)
        {
            // UpdateState turns the reported speed into a direction and returns flags for what
            // changed in the state.
            StateChangeFlags flags  = UpdateState(e.IsRunning, e.Speed);
            // Only a change of movement state that ends back home triggers the stop. Other speed
            // updates just refresh the state.
            Boolean          doStop = flags.HasFlag(StateChangeFlags.Movement) && this.state.StateOfMovement == MovementState.TurningPointHome;
            if (!doStop) return;

            // The stop runs on a pool thread instead of the thread that raised SpeedChanged; the
            // timer is stopped first so no keep-alive is sent while the motor stops.
            ThreadPool.QueueUserWorkItem(_ =>
            {
                if (doStop)
                {
                    keepAliveTimer.Stop();
                    strategy?.Stop(axisNumber);
                }
            });
        }

        /// <summary>
        /// Reads revolution and speed limits from the strategy and caches them in the state; a pair
        /// is read again only while one of its values is still null. Revolution borders arrive as
        /// Double and are stored as Single.
        /// </summary>
        private void CheckReadBorders()
        {
            if (state.MaxRevolutions == null || state.MinRevolutions == null)
            {
                strategy.GetRevolutionBorders(out Double min, out Double max);
                state.MaxRevolutions = Convert.ToSingle( max );
                state.MinRevolutions = Convert.ToSingle( min );
            }

            if (state.MaxSpeed == null || state.MinSpeed == null)
            {
                strategy.GetSpeedBorders(out Int32 min, out Int32 max);
                state.MaxSpeed = max;
                state.MinSpeed = min;
            }
        }

        private StateChangeFlags UpdateState(Boolean isRunning, Int32 speed)
        {
            // A stopped motor or a zero speed means None, and the sign of the speed gives the
            // direction. For example, running at -300 means CounterClockwise.
            MovementDirection direction = !isRunning || speed == 0 
                            ? MovementDirection.None 
                            : speed > 0 
                                ? MovementDirection.Clockwise 
                                : MovementDirection.CounterClockwise;
            // StateOfMovement is read after Update, so the turning-point check sees the movement
            // state that this update produced.
            StateChangeFlags flags      = this.state.Update (direction);
            Boolean          mustStop   = this.state.StateOfMovement == MovementState.TurningPoint;

            // At the turning point the motor is still treated as running, so the keep-alive
            // messages go on until the movement is back home.
            this.SetIsRunning(isRunning || mustStop, -1, keepAliveInterval);
            this.DirectionChanged?.Invoke(this, new MovementDirectionEventArgs(this.state.CurrentDirection));

            return flags;
        }

        private void SetOperationMode (DeviceOperationMode? value = null, Boolean? isBusyValue = null, Exception ex = null)
        {
            // Null arguments leave that part unchanged. The event is raised only when the mode or
            // busy flag actually changes or an exception is passed, so passing only ex republishes
            // the current mode together with the error.
            Boolean changed = value.HasValue && value.Value != this.operationMode;
            Boolean changedBusy = isBusyValue.HasValue && isBusyValue.Value != this.isBusy;
            if (ex == null && !changedBusy && !changed) return;
            if (changed)     this.operationMode = value.Value;
            if (changedBusy) this.isBusy        = isBusyValue.Value;
            this.OperationModeChanged?.Invoke(this, new OperationModeEventArgs(this.operationMode, this.isBusy, ex));
        }

        private void OnPreconditionChanged(Object sender, PreconditionChangedEventArgs e)
        {
            // Queries the TestMovement preconditions and stores them in the cache; this result,
            // not the event's, is what IsPreconditionsSatisfied reports.
            Boolean runConditionsOk = PreconditionsForRun();

            // Recalculated with allRunningConditionsOk as it was; for TestMovement events
            // FirePreconditionsChanged updates that flag and recalculates again.
            this.CalculateOperationMode();
            // PreconditionsChanged is raised only when UpdateResult returns true, with the results
            // it hands back.
            if (this.conditionResultCache.UpdateResult(e, out IConditionResult[] conditions))
                this.FirePreconditionsChanged(e.Type, conditions);

            this.IsPreconditionsSatisfied?.Invoke(sender, runConditionsOk);
        }

        private void FirePreconditionsChanged(PreconditionType type, IConditionResult[] res)
        {
            // The flag tells listeners whether these are run conditions (TestMovement) rather than
            // Connect conditions.
            var info = new PreconditionsChangedEventArguments (type == PreconditionType.TestMovement, res);
 
            this.PreconditionsChanged?.Invoke      (this, info);

            // Connect results are only forwarded; only TestMovement results change
            // allRunningConditionsOk and the mode.
            if (PreconditionType.TestMovement != type ) return;
            this.allRunningConditionsOk            = res.All(c => c.IsOk);
            this.CalculateOperationMode();
        } 

        private void FireRunConditionsChanged()
        {
            // Refreshes the TestMovement conditions and sets ReadyToRun or RunningConditionCheck
            // directly, without CalculateOperationMode, then raises PreconditionsChanged marked as
            // run conditions.
            IConditionResult[] items               = this.conditionResultCache.SetResults(PreconditionType.TestMovement, this.strategy?.GetPreconditions(this.axisNumber));
            this.allRunningConditionsOk            = items.All(c => c.IsOk);
            this.SetOperationMode  ( this.allRunningConditionsOk ? DeviceOperationMode.ReadyToRun : DeviceOperationMode.RunningConditionCheck);
            this.PreconditionsChanged?.Invoke (this, new PreconditionsChangedEventArguments(true, items));
        }

        private void OnIsRunningChanged (Object sender, IsRunningChangedEventArguments e)
        {
            // Uses the cached keepAliveInterval, so keep-alive can start here only after Start has
            // read it.
            this.SetIsRunning  (e.IsRunning, e.Axis.Number, keepAliveInterval);
            this.IsMotorRunning?.Invoke(sender, e.IsRunning);
        }

        /// <summary> Starts the test movement with the given revolutions and speed. </summary>
        internal void Start(Double parameterValue_0x2921Sub2, Double parameterValue_0x2921Sub3)
        {
            // Reads the limits first, then hands revolutions and speed to both the state and the
            // strategy; Convert.ToInt32 rounds half to even, so 2.5 becomes 2 and 3.5 becomes 4.
            this.CheckReadBorders();

            state              .SetGuiRevolutions (Convert.ToInt32(parameterValue_0x2921Sub2));

            state              .SetGuiSpeed       (Convert.ToInt32(parameterValue_0x2921Sub3));
            strategy?          .SetRevolutions      (Convert.ToInt32(parameterValue_0x2921Sub2));
            strategy?          .SetConfiguredSpeed  (Convert.ToInt32(parameterValue_0x2921Sub3));
            // Validate throws unless the mode is ReadyToRun, and RunInThread swallows that
            // exception without passing it to done, so a Start in another mode runs nothing on the
            // device, though done still reads the running state back.
            this.RunInThread   (RunOption.SignalBusy, () =>
            {
                if (this.DisposeCancelToken.IsCancellationRequested) 
                    return;
                this.Validate(DeviceOperationMode.ReadyToRun);
                Int32 axis         = this.axisNumber;
                // Read before Run, so UpdateState and OnIsRunningChanged can start keep-alive once
                // the motor reports running.
                this.keepAliveInterval =                strategy.GetKeepAliveInterval(axis);

                // Checked again after the interval query, so a disposal during it prevents Run.
                if (this.DisposeCancelToken.IsCancellationRequested) 
                    return;
                this.state.ResetState();
                this.strategy?.Run (axis, this.DisposeCancelToken);
            }, 
            (error) =>
            {
                // After a request that did not fail, the actual running state and speed are read
                // back and passed through UpdateState, which may switch the mode to Running and
                // start keep-alive.
                if (error == null)
                {
                    Boolean isRunning = this.strategy.GetIsRunning(out Int32 speed);
                    this.UpdateState (isRunning, speed);
                }
            });
        }

        /// <summary> Start the specified operation asynchronously in a seperate thread. </summary>
        protected void RunInThread(RunOption option, Action callback, Action<Exception> done = null)
        {
            // Waits four timer intervals but at least 5000 ms: with the 100 ms default that is
            // 5000 ms, with 2000 ms it is 8000 ms. No caller token is passed, so only disposal
            // cancels the wait.
            TimeSpan timeout = TimeSpan.FromMilliseconds(Math.Max(this.keepAliveTimer.Interval * 4, EnterThreadMaxMilliseconds));
            this.RunInThread(option, callback, done, CancellationToken.None, timeout);
        }

        internal void Stop()
        {
                     // A dedicated thread is used instead of RunInThread, so Stop does not wait
                     // for the busy semaphore and can run alongside a queued action.
                     Thread t = new Thread(() =>
            {
                try
                {
                    // Timer and keep-alive token are stopped before the strategy stop, so no
                    // further keep-alive reaches the motor while it stops.
                    this.keepAliveTimer.Stop();
                    this.cancelKeepAlive?.Cancel();
                    this.strategy?.Stop(this.axisNumber);
                    Boolean isRunning = this.strategy.GetIsRunning(out Int32 speed);
                    // Reset before the read-back, so UpdateState starts from a fresh movement
                    // state.
                    this.state.ResetState();
                    this.UpdateState(isRunning, speed);
                    // Sets ReadyToRun or RunningConditionCheck from the run conditions, but the
                    // finally block then sets Off in every case, raising a second mode change.
                    this.FireRunConditionsChanged();
                } 
                catch (Exception ex) { this.ShowErrorMessage(ex.Message); }
                finally              { this.SetOperationMode(DeviceOperationMode.Off); }
            });

            t.Start();
        }

        internal Boolean IsRunning() { Boolean? isRunning = this.strategy?.GetIsRunning(out Int32 speed); return isRunning.Value; } 

        internal void RestorControl()
        {
            // Any exception from releasing control is discarded.
            try   { strategy?.ReleaseControl(); }
            catch { }
        }

        public void Unsubscribe()
        {
            // As with RestorControl, any exception is discarded.
            try   { this.strategy?.Unsubscribe(); }
            catch { }
        }

        /// <returns>
        /// returns "Everything ok?" 
        /// </returns>
        internal Boolean IsControlAvailable()
        {
          // Failing Connect conditions switch the mode to ControlConditionCheck; when they pass,
          // the mode is left as it is.
          IConditionResult[] res    = this.conditionResultCache.SetResults (PreconditionType.Connect, this.strategy?.GetPreconditions(this.axisNumber));
            if (!res.All      (c => c.IsOk)) SetOperationMode (DeviceOperationMode.ControlConditionCheck );

            return res.All    (c => c.IsOk);
        }


        internal List <String> GetPreconditionsForTakeControl()
        {
            // Returns each failing Connect condition title once; an empty list means every
            // condition is ok.
            IConditionResult[] items = this.conditionResultCache.SetResults(PreconditionType.Connect, this.strategy?.GetPreconditions(this.axisNumber));
            return items
                .Where  (condition => !condition.IsOk)
                .Select (condition => condition.DisplayTitle)
                .Distinct()
                .ToList();
        }

        internal Boolean PreconditionsForRun()
        {
            // All returns true for an empty array, so no conditions count as ok.
            IConditionResult[] items = this.conditionResultCache.SetResults(PreconditionType.TestMovement, this.strategy?.GetPreconditions(this.axisNumber));
            return
            items.All     (c => c.IsOk);
        }

        internal List <String> GetPreconditionsForRun()
        {
            // Same query as the take-control list, but for TestMovement conditions.
            IConditionResult[] items = this.conditionResultCache.SetResults(PreconditionType.TestMovement, this.strategy?.GetPreconditions(this.axisNumber ));
            return items
                .Where(condition => !condition.IsOk)
                .Select(condition => condition.DisplayTitle)
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// Select device / axis in a seperate thread.
        /// </summary>
        internal void SelectAsync() => this.RunInThread
        (   RunOption.SignalBusy, 
            () =>
            {
                // Stops keep-alive and sets Off first, which TakeControlAction requires along with
                // ControlConditionCheck.
                this.keepAliveTimer.Stop();
                var                     result = ControlRequestState.ShowHome;
                this.SetOperationMode (DeviceOperationMode.Off);
                // Starts empty so the finally block has something to publish if the condition
                // query throws.
                IConditionResult[]       items = Array.Empty<IConditionResult>();
                try
                {
                    items = this.conditionResultCache.SetResults(PreconditionType.Connect, this.strategy?.GetPreconditions(this.axisNumber));
                    // Failing Connect conditions end the selection with ShowConditions; the
                    // finally block still publishes that result and the conditions.
                    if (!items.All(c => c.IsOk))
                    {
                        result = ControlRequestState.ShowConditions;
                        this.SetOperationMode(DeviceOperationMode.ControlConditionCheck);
                        return;
                    }

                    // On success control is taken, the mode goes to RunningConditionCheck, and
                    // FireRunConditionsChanged moves it to ReadyToRun if every run condition is
                    // ok.
                    this.TakeControlAction();
                    result   = ControlRequestState.ShowMovementExecution;
                    this.SetOperationMode(DeviceOperationMode.RunningConditionCheck);
                    this.FireRunConditionsChanged();
                }
                finally
                {
                    this.requestCallback?.Invoke (new RequestControlEventArguments(null, (IDeviceFunction)this, result));
                    // Raised on every exit path with false, marking these as Connect conditions.
                    this.PreconditionsChanged    ?.Invoke (this, new PreconditionsChangedEventArguments (false, items));
                }
            }, null
        );

        protected void TakeControlAction()
        {
            // Allowed only from Off or ControlConditionCheck; any other mode throws
            // InvalidOperationModeException.
            this.Validate         (DeviceOperationMode.Off ,
                                   DeviceOperationMode.ControlConditionCheck);
            // The running state is applied before TakeControl, so a motor that is already moving
            // is reflected in the state and mode first.
            Boolean isRunning =   this.strategy.GetIsRunning (out Int32 speed);
            this.state.ResetState ();
            this.UpdateState          (isRunning, speed);
            this.strategy?.TakeControl(axisNumber, DisposeCancelToken);
        }

        /// <summary>
        /// Creates a new safety validation view for each message and shows the text in it.
        /// </summary>
        private void ShowErrorMessage(string message) => this.ToolBase.FrameSafetyValidationFactory.CreateSafetyValidation().ShowError(message);

        /// Disposing
        /// The call to keepAliveTimer.Stop() is necessary because if timer elapses just before disposing the model
        /// the timer will be stopped after disposing and throws an ObjectDisposedException because the timer is diposed.
        internal void Dispose(Boolean isManualSelected)
        {
            // stop timer to avoid keep alive messages during close
            this.keepAliveTimer.Stop();
            // Detaching the elapsed and speed handlers before disposal keeps new ticks and speed
            // updates from being routed here.
            this.keepAliveTimer.Elapsed -= this.OnKeepAliveElapsed;

            this.strategy.SpeedChanged  -= this.OnSpeedChanged;
            this.keepAliveTimer.Dispose();
            this.cancelKeepAlive?.Dispose();

            cancelSourceDispose.Dispose();

            if (strategy != null)
            {
                strategy.IsRunningChanged  -= OnIsRunningChanged;
                strategy.PreconditionChanged -= OnPreconditionChanged;
            }

            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    // Waits without a timeout for any running action to finish, then shuts down
                    // with isDisposing set, so a ReadyToRun motor is stopped as well.
                    busySemaphore.Wait();
                    try { this.ShutDown (isManualSelected, true); }
                    finally
                    {
                        busySemaphore.Dispose();
                        busySemaphore.Release();
                    }
                }
                catch { }
            });
        }

        private void ShutDown(Boolean isManualSelected, Boolean isDisposing = false)
        {
            try
            {
                // A Running motor is stopped in every case; during disposal a ReadyToRun one is
                // stopped too.
                if (this.OperationMode == DeviceOperationMode.Running || (isDisposing && this.OperationMode == DeviceOperationMode.ReadyToRun))
                {
                    this.strategy?.Stop(this.axisNumber);
                    this.SetOperationMode(DeviceOperationMode.Off);
                }

                // Release happens only for a manual selection while the mode still shows held
                // control; after the stop above the mode is Off, so ReleaseControl is not called
                // then. The finally block sets Off even if a strategy call throws, and the
                // exception still propagates.
                if ((this.OperationMode == DeviceOperationMode.ReadyToRun
                  || this.OperationMode == DeviceOperationMode.RunningConditionCheck 
                  || this.OperationMode == DeviceOperationMode.ControlConditionCheck) && isManualSelected)
                        this.strategy?.ReleaseControl();
            }
            finally { this.SetOperationMode(DeviceOperationMode.Off); }
        }
        
        /// <summary>
        /// Sets wether motor is running or not to controller and then choosens wheter keep alive messages must be sendet.
        /// if isRunning is true and before the device isnt running -> send one keep alive message immediately.
        /// </summary>
        /// <param name="isRunning">True if motor is still moving or stopped.</param>
        /// <param name="axis">Axis to get the keep alive interval of.</param>
        /// <param name="keepAliveInterval">If isRunning is true -> keep alive interval is used to send keep alive messages while motor is moving.</param>
        protected void SetIsRunning (Boolean isRunning, Int32 axis, TimeSpan keepAliveInterval)
        {
            // Keep-alive starts only on the transition into Running and only with a positive
            // interval; a running report while already Running does not restart it.
            DeviceOperationMode preMode = this.OperationMode;
            this.isRunningFlag          = isRunning;
            this.CalculateOperationMode();

            if (preMode != DeviceOperationMode.Running && this.OperationMode == DeviceOperationMode.Running && keepAliveInterval > TimeSpan.Zero)
                this.StartKeepAlive(keepAliveInterval);
        }

        private void StartKeepAlive (TimeSpan keepAliveInterval)
        {
            // create new break source for new RunInThread command and send first message
            cancelKeepAlive?.Dispose();
            this.cancelKeepAlive = new CancellationTokenSource();
            this.keepAliveTimer.Enabled = false;
            // Sends the first keep-alive at once, because the timer's first tick comes only after
            // a full interval.
            this.OnKeepAliveElapsed(null, null);

            // start timer so keep alive data is send while motor is running
            this.keepAliveTimer.Interval = keepAliveInterval.TotalMilliseconds * MotorActivationController.KeepAliveFearFactor;
            this.keepAliveTimer.Enabled  = true;
            // Recorded after enabling; the elapsed handler measures the grace period from here.
            this.timestampSwitchedToRun  = DateTime.Now;
        }

        /// <summary>
        /// Elapsed action of keep alive timer.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ElapsedEventArgs" /> instance containing the event data.</param>
        private void OnKeepAliveElapsed (Object sender, ElapsedEventArgs e)
        {
            // An ObjectDisposedException from a tick that races with Dispose is ignored by the
            // final catch.
            try
            {   // for timeout of motor action take into account the extra keep alive factor
                // Dividing by the factor restores the strategy interval, e.g. 1000 ms / 0.5 = 2000
                // ms, which serves both as grace period and as semaphore wait.
                TimeSpan timeout = TimeSpan.FromMilliseconds (this.keepAliveTimer.Interval / MotorActivationController.KeepAliveFearFactor);
                if (this.OperationMode != DeviceOperationMode.Running)
                {   // after the motor was started there may be a short state == stopped
                    // => wait a bit longer before declaring the motor as unexpected stopped
                    if (!this.keepAliveTimer.Enabled || this.timestampSwitchedToRun == DateTime.MinValue || this.timestampSwitchedToRun + timeout > DateTime.Now)
                        return;

                    // this is a self healing feature for an unexpected stop of the motor
                    this.keepAliveTimer.Stop();
                    // The timer is stopped before the unexpected-stop request, so this happens at
                    // most once per keep-alive start; SuppressException keeps failures out of
                    // OperationModeChanged.
                    this.RunInThread (RunOption.SuppressException, () =>
                    {
                        this.strategy?.OnUnexpectedStop (this.axisNumber);
                    }, null, this.cancelKeepAlive.Token, timeout);
                }
                else
                {   // motor is moveing, so send regular keep alive messages
                    // Each tick queues one KeepAliveAction; if the semaphore is not free within
                    // the timeout, the TimeoutException is swallowed and that message is skipped.
                    this.RunInThread (RunOption.SuppressException, this.KeepAliveAction, null, this.cancelKeepAlive.Token, timeout);
                }
            }
            catch (ObjectDisposedException) { }
        }

        /// <summary>
        /// Action that holds the devices movement.
        /// </summary>
        protected void KeepAliveAction()
        {
            // Throws if the mode left Running between the tick and taking the semaphore;
            // RunInThread ignores that, so no message is sent for a stopped motor.
            this.Validate (DeviceOperationMode.Running);
            this.strategy?.KeepAlive( this.axisNumber);
        }

        /// <summary>
        /// Validate Operation modes
        /// </summary>
        /// <param name="modes">Operation modes to check</param>
        /// <exception cref="InvalidOperationModeException">OperationMode <paramref name="modes" /> no valid. <see cref="InvalidOperationModeException" /></exception>
        protected void Validate(params DeviceOperationMode[] modes)
        {
            // A null or empty list accepts any mode; otherwise the current mode must be one of
            // those given.
            if (modes == null || modes.Length == 0 || modes.Contains(this.OperationMode))
                return;

            throw new InvalidOperationModeException(
                String.Format("Error", String.Join(", ", modes), this.OperationMode),
                modes,
                this.OperationMode);
        }

        /// <summary> Start the specified operation asynchronously in a seperate thread. </summary>
        protected void RunInThread (RunOption option, Action callback, Action<Exception> done, CancellationToken token, TimeSpan timeout)
        {
            // Queues the work and returns at once; callers learn the outcome only through done,
            // which runs on every path.
            ThreadPool.QueueUserWorkItem(_ =>
            {
                Exception ex = null;
                try
                {
                    // Linking lets both the caller's token and disposal cancel the semaphore wait.
                    CancellationTokenSource cts = CancellationTokenSource.CreateLinkedTokenSource (token, this.cancelSourceDispose.Token);
                    // A timeout makes Wait return false, which becomes a TimeoutException for the
                    // catch blocks below; a cancelled wait throws OperationCanceledException,
                    // which is ignored.
                    if (this.busySemaphore.Wait (timeout, cts.Token))
                        try
                        {
                            // isBusy is set only after the semaphore is taken and cleared before
                            // it is released.
                            if (option.HasFlag(RunOption.SignalBusy)) SetOperationMode(isBusyValue: true);
                            callback?.Invoke();
                        }
                        finally
                        {
                            if (option.HasFlag(RunOption.SignalBusy)) SetOperationMode(isBusyValue: false);
                            this.busySemaphore.Release();
                        }   else throw new TimeoutException();
                }
                catch (OperationCanceledException) { /* ignore  break, cancel, abort */ }
                catch (InvalidOperationModeException) { /* ignore since should be shown before */ }
                catch (Exception ex2)
                {
                    // Other errors reach done, and unless SuppressException is set they are also
                    // published through OperationModeChanged with the mode unchanged.
                    ex = ex2;
                    if (!option.HasFlag(RunOption.SuppressException))
                    {
                        SetOperationMode(ex: ex);
                    }
                }
                finally { done?.Invoke(ex); }
            });
        }

        /// <summary>
        /// Calculates the operation mode and reset the isRunningFlag
        /// </summary>
        private void CalculateOperationMode()
        {
            // precondition is not ok => stop motor if running
            if (!this.allRunningConditionsOk && (this.OperationMode == DeviceOperationMode.Running || this.OperationMode == DeviceOperationMode.ReadyToRun))
            {
                // Failing run conditions push Running or ReadyToRun back to RunningConditionCheck
                // and clear isRunningFlag, so a later good check yields ReadyToRun, not Running.
                this.SetOperationMode(DeviceOperationMode.RunningConditionCheck);
                this.isRunningFlag             = false;
                return;
            }

            // Leaving RunningConditionCheck always lands on ReadyToRun, even with isRunningFlag
            // set; a later call can then move it to Running.
            if (this.allRunningConditionsOk && this.OperationMode == DeviceOperationMode.RunningConditionCheck)
            {
                this.SetOperationMode(DeviceOperationMode.ReadyToRun);
                return;
            }

            // Otherwise with good conditions the running flag decides, e.g. Off with isRunningFlag
            // true becomes Running. With failing conditions in other modes, such as Off or
            // ControlConditionCheck, the mode is left unchanged.
            if (this.allRunningConditionsOk)
            {
                this.SetOperationMode(this.isRunningFlag ? DeviceOperationMode.Running : DeviceOperationMode.ReadyToRun);
                return;
            }
        }
    }
}
