namespace Lanrovel.Engineering.DeviceStrategies.Strategies.ManualDeviceControl
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Threading;
    using Engineering.ManualDeviceControl.Strategies.Contracts;
    using Engineering.Parameter.Contracts.Model;
    using Engineering.Parameter.Contracts.Services;
    using Exceptions;
    using Model.Device;

    /// <summary>
    /// Base of the manual device control strategies: it takes and releases control of an axis,
    /// checks the preconditions before a command, reads and writes the device's parameters
    /// through the parameter manager and reports precondition and running changes from the
    /// parameter notifications. The derived strategy supplies the device's steps.
    /// </summary>
    public abstract class RemoteBaseStrategy : IManualMovementBase, IParameterSubscriber
    {
        /// <summary>
        /// How long WaitForValue waits for the device to reach the expected value.
        /// </summary>
        private static readonly TimeSpan WaitTimeout = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Device values read, written or notified since the last command began.
        /// </summary>
        private readonly Dictionary<ParameterId, object> cache = new Dictionary<ParameterId, object>();

        private IDevice device;

        private List<IPrecondition> preconditions;

        private CancellationTokenSource runCancelSource = new CancellationTokenSource();

        private int? controlledAxis;

        private bool? lastIsRunning;

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoteBaseStrategy"/> class.
        /// </summary>
        /// <param name="parameterManager">The parameter access of the devices.</param>
        /// <param name="axes">The axis detector of the device.</param>
        protected RemoteBaseStrategy(IParameterManager parameterManager, IAxisDetector axes)
        {
            this.ParameterManager = parameterManager;
            this.Axes = axes;
        }

        /// <inheritdoc />
        public event EventHandler<IsRunningChangedEventArguments> IsRunningChanged;

        /// <inheritdoc />
        public event EventHandler<PreconditionChangedEventArgs> PreconditionChanged;

        /// <inheritdoc />
        public IAxisDetector Axes { get; }

        /// <summary>
        /// Gets or sets the device the strategy works on; its axis detector works on it too.
        /// </summary>
        public IDevice Device
        {
            get
            {
                return this.device;
            }

            set
            {
                this.device = value;
                var deviceProperty = this.Axes?.GetType().GetProperty("Device", typeof(IDevice));
                if (deviceProperty != null && deviceProperty.CanWrite)
                {
                    deviceProperty.SetValue(this.Axes, value, null);
                }
            }
        }

        /// <summary>
        /// Gets the lock that keeps the commands of the strategy from interleaving.
        /// </summary>
        protected object ActionLock { get; } = new object();

        /// <summary>
        /// Gets the parameter access of the devices.
        /// </summary>
        protected IParameterManager ParameterManager { get; }

        /// <inheritdoc />
        public abstract TimeSpan GetKeepAliveInterval(int axisnumber);

        /// <summary>
        /// The preconditions of the axis, and those of the whole device (axis 0).
        /// </summary>
        public IEnumerable<IPrecondition> GetPreconditions(int axis)
        {
            this.ClearCache();
            return this.Preconditions.Where(p => p.AxisNumber == axis || p.AxisNumber == 0).ToArray();
        }

        /// <inheritdoc />
        public void Initialize(int axis)
        {
            lock (this.ActionLock)
            {
                this.Unsubscribe();
                this.ClearCache();
                this.controlledAxis = axis;
                this.lastIsRunning = null;
                var parameters = this.GetAllParameters(axis)
                    .Select(id => this.ParameterManager.GetParameter(this.Device, id))
                    .Where(p => p != null)
                    .ToArray();
                if (parameters.Length > 0)
                {
                    this.ParameterManager.Subscribe(this, parameters);
                }
            }
        }

        /// <inheritdoc />
        public void KeepAlive(int axisNumber)
        {
            lock (this.ActionLock)
            {
                this.KeepAliveAction(axisNumber);
            }
        }

        /// <inheritdoc />
        public virtual void OnUnexpectedStop(int axisNumber)
        {
            this.runCancelSource.Cancel();
        }

        /// <inheritdoc />
        public void ReleaseControl()
        {
            this.runCancelSource.Cancel();
            lock (this.ActionLock)
            {
                this.ClearCache();
                try
                {
                    this.RestoreDeviceState();
                }
                finally
                {
                    this.Unsubscribe();
                    this.controlledAxis = null;
                }
            }
        }

        /// <inheritdoc />
        public void Stop(int axisNumber)
        {
            this.runCancelSource.Cancel();
            lock (this.ActionLock)
            {
                this.ClearCache();
                this.StopAction(axisNumber);
                this.UpdateIsRunning(axisNumber);
            }
        }

        /// <summary>
        /// Takes control of the axis once its preconditions for control hold.
        /// </summary>
        public void TakeControl(int axis, CancellationToken cancelToken)
        {
            lock (this.ActionLock)
            {
                this.ClearCache();
                this.CheckPreconditions(PreconditionType.ForControl, axis);
                this.controlledAxis = axis;
                this.TakeControlAction(axis, cancelToken);
            }
        }

        /// <summary>
        /// Takes the notified value into the cache and reports the preconditions and the running
        /// state that it changes.
        /// </summary>
        void IParameterSubscriber.Notify(IParameterResult parameterResult)
        {
            ParameterId id = parameterResult?.Parameter?.Id;
            if (id == null)
            {
                return;
            }

            lock (this.cache)
            {
                if (parameterResult.HasError || parameterResult.ParameterValue == null)
                {
                    this.cache.Remove(id);
                }
                else
                {
                    this.cache[id] = parameterResult.ParameterValue.DeviceValue;
                }
            }

            this.OnNotification(parameterResult);

            foreach (var precondition in this.Preconditions.OfType<ParameterPrecondition>().Where(p => p.Parameters.Contains(id)))
            {
                bool result;
                Exception error = null;
                try
                {
                    result = precondition.GetResult();
                }
                catch (Exception exception)
                {
                    result = false;
                    error = exception;
                }

                this.PreconditionChanged?.Invoke(this, new PreconditionChangedEventArgs(precondition.Id, precondition.Type, precondition, result, error));
            }

            int? axis = this.controlledAxis;
            if (axis.HasValue)
            {
                this.UpdateIsRunning(axis.Value);
            }
        }

        /// <summary>
        /// Creates the preconditions of the device.
        /// </summary>
        protected abstract IEnumerable<IPrecondition> CreatePreconditions();

        /// <summary>
        /// Gets the parameters the strategy reads and writes on the axis.
        /// </summary>
        protected abstract IEnumerable<ParameterId> GetAllParameters(int axis);

        /// <summary>
        /// Gets whether the axis is running.
        /// </summary>
        protected abstract bool GetIsRunning(int axis);

        /// <summary>
        /// Tells the device that the tool still controls the axis.
        /// </summary>
        protected abstract void KeepAliveAction(int axisNumber);

        /// <summary>
        /// Puts back the device state that taking control changed.
        /// </summary>
        protected abstract void RestoreDeviceState();

        /// <summary>
        /// Stops the axis.
        /// </summary>
        protected abstract void StopAction(int axisNumber);

        /// <summary>
        /// Takes control of the axis.
        /// </summary>
        protected abstract void TakeControlAction(int axisNumber, CancellationToken cancelToken);

        /// <summary>
        /// Called with each notification of a parameter of <see cref="GetAllParameters"/>.
        /// </summary>
        protected virtual void OnNotification(IParameterResult parameterResult)
        {
        }

        /// <summary>
        /// Refuses the command when a precondition of the type on the axis does not hold.
        /// </summary>
        protected void CheckPreconditions(PreconditionType type, int axis)
        {
            var failed = this.Preconditions
                .Where(p => p.Type == type && (p.AxisNumber == axis || p.AxisNumber == 0))
                .Where(p => !p.GetResult())
                .Select(p => p.DisplayTitle)
                .ToArray();
            if (failed.Length > 0)
            {
                throw new InvalidOperationException(string.Join(Environment.NewLine, failed));
            }
        }

        /// <summary>
        /// Begins a run: the token is cancelled by the next run, a stop or the release.
        /// </summary>
        protected CancellationToken RecreateRunCancelSource()
        {
            var source = new CancellationTokenSource();
            Interlocked.Exchange(ref this.runCancelSource, source).Cancel();
            return source.Token;
        }

        /// <summary>
        /// Reads the parameter from the device.
        /// </summary>
        /// <exception cref="ParameterAccessException{T}">The device did not give the value.</exception>
        protected T Read<T>(IParameter parameter)
        {
            if (parameter == null)
            {
                throw new ParameterAccessException<T>(AccessType.Reading, null);
            }

            var result = this.ParameterManager.Read(parameter);
            if (result == null || result.HasError || result.ParameterValue == null)
            {
                lock (this.cache)
                {
                    this.cache.Remove(parameter.Id);
                }

                throw new ParameterAccessException<T>(AccessType.Reading, new Result<ParameterId, T>(parameter.Id, default(T), result?.Error ?? parameter.Id.IdString));
            }

            object deviceValue = result.ParameterValue.DeviceValue;
            lock (this.cache)
            {
                this.cache[parameter.Id] = deviceValue;
            }

            return (T)ConvertValue(deviceValue, typeof(T));
        }

        /// <summary>
        /// Gets the value of the parameter, from the values read since the command began where it
        /// is there, else from the device; null when the device has no such parameter or does not
        /// give its value.
        /// </summary>
        protected T? ReadWithCache<T>(ParameterId id)
            where T : struct
        {
            object deviceValue;
            bool cached;
            lock (this.cache)
            {
                cached = this.cache.TryGetValue(id, out deviceValue);
            }

            if (!cached)
            {
                var parameter = this.ParameterManager.GetParameter(this.Device, id);
                if (parameter == null)
                {
                    return null;
                }

                try
                {
                    deviceValue = this.Read<object>(parameter);
                }
                catch (ParameterAccessException<object>)
                {
                    return null;
                }
            }

            try
            {
                return (T?)ConvertValue(deviceValue, typeof(T));
            }
            catch (Exception exception) when (exception is InvalidCastException || exception is FormatException || exception is OverflowException)
            {
                return null;
            }
        }

        /// <summary>
        /// Whether the value of the parameter holds the condition; false when it cannot be read.
        /// </summary>
        protected bool RunSingleParameterCondition<T>(ParameterId id, Func<T, bool> condition)
            where T : struct
        {
            T? value = this.ReadWithCache<T>(id);
            return value.HasValue && condition(value.Value);
        }

        /// <summary>
        /// Removes the parameter notifications of the strategy.
        /// </summary>
        protected void Unsubscribe()
        {
            this.ParameterManager?.Unsubscribe(this);
        }

        /// <summary>
        /// Writes the value to the device's parameter, in the parameter's data type.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="value">The value.</param>
        /// <param name="throwOnError">Whether a failed write throws; otherwise it is left at that.</param>
        /// <exception cref="ParameterAccessException{T}">The device did not take the value.</exception>
        protected void Write(IParameter parameter, object value, bool throwOnError = true)
        {
            if (parameter == null)
            {
                if (throwOnError)
                {
                    throw new ParameterAccessException<object>(AccessType.Writing, null);
                }

                return;
            }

            object deviceValue = value;
            if (parameter.ValueDataType != null && value != null && value.GetType() != parameter.ValueDataType)
            {
                try
                {
                    deviceValue = ConvertValue(value, parameter.ValueDataType);
                }
                catch (Exception exception) when (exception is InvalidCastException || exception is FormatException || exception is OverflowException)
                {
                    deviceValue = value;
                }
            }

            var result = this.ParameterManager.Write(this.ParameterManager.CreateParameterValue(parameter, null, deviceValue));
            lock (this.cache)
            {
                if (result == null || result.HasError)
                {
                    this.cache.Remove(parameter.Id);
                }
                else
                {
                    this.cache[parameter.Id] = deviceValue;
                }
            }

            if (throwOnError && (result == null || result.HasError))
            {
                throw new ParameterAccessException<object>(AccessType.Writing, new Result<ParameterId, object>(parameter.Id, value, result?.Error ?? parameter.Id.IdString));
            }
        }

        /// <summary>
        /// Writes the value and waits until the parameter read back holds the condition.
        /// </summary>
        protected void WaitForValue<T>(IParameter writeParameter, IndexId readId, T value, Func<T, bool> condition, CancellationToken token)
            where T : struct
        {
            this.WaitForValue<T, T>(writeParameter, readId, value, condition, token);
        }

        /// <summary>
        /// Writes the value and waits until the parameter read back holds the condition.
        /// </summary>
        /// <exception cref="OperationCanceledException">The token was cancelled while waiting.</exception>
        /// <exception cref="TimeoutException">The device did not reach the value in time.</exception>
        protected void WaitForValue<TRead, TWrite>(IParameter writeParameter, IndexId readId, TWrite value, Func<TRead, bool> condition, CancellationToken token)
            where TRead : struct
        {
            this.Write(writeParameter, value);
            var deadline = DateTime.UtcNow + WaitTimeout;
            while (true)
            {
                token.ThrowIfCancellationRequested();
                lock (this.cache)
                {
                    this.cache.Remove(readId);
                }

                TRead? read = this.ReadWithCache<TRead>(readId);
                if (read.HasValue && condition(read.Value))
                {
                    return;
                }

                if (DateTime.UtcNow > deadline)
                {
                    throw new TimeoutException(string.Format(CultureInfo.InvariantCulture, "{0} did not reach the expected value.", readId.IdString));
                }

                token.WaitHandle.WaitOne(50);
            }
        }

        /// <summary>
        /// Reports a change of the running state of the axis.
        /// </summary>
        protected void UpdateIsRunning(int axis)
        {
            bool isRunning = this.GetIsRunning(axis);
            if (this.lastIsRunning == isRunning)
            {
                return;
            }

            this.lastIsRunning = isRunning;
            var axisInfo = this.Axes?.Axes?.FirstOrDefault(a => a.Number == axis) ?? new AxisInfo(string.Empty, axis);
            this.IsRunningChanged?.Invoke(this, new IsRunningChangedEventArguments(axisInfo, isRunning));
        }

        /// <summary>
        /// Forgets the values read, so the command reads the device anew.
        /// </summary>
        protected void ClearCache()
        {
            lock (this.cache)
            {
                this.cache.Clear();
            }
        }

        private List<IPrecondition> Preconditions
        {
            get
            {
                return LazyInitializer.EnsureInitialized(ref this.preconditions, () => this.CreatePreconditions().ToList());
            }
        }

        private static object ConvertValue(object value, Type type)
        {
            if (value == null || type == typeof(object) || type.IsInstanceOfType(value))
            {
                return value;
            }

            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
