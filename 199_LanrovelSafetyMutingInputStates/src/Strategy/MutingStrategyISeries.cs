using System;
using System.Globalization;
using System.Timers;
using Lanrovel.Safety.Events;
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.Services;
using Lanrovel.Safety.Strategies;
using Prism.Events;

namespace Lanrovel.Safety.MutingInputStates.Strategy
{
    /// <summary>
    /// Drives muting on iSeries devices through parameter reads and writes. One timer serves two
    /// polling phases in turn: every 5 s while prepare muting is pending, and every 3 s once muting
    /// runs. Elapsed handlers of System.Timers.Timer run on pool threads, so the events published
    /// here arrive off the caller's thread.
    /// </summary>
    public class MutingStrategyISeries : IMutingStrategy, IDeviceStrategy, IDisposable
    {
        /// <summary>
        /// Each read or write in the muting poll is attempted up to this many times, back to back
        /// with no delay, before the process is reported as concluded.
        /// </summary>
        private const int RetryCount = 3;
        private bool isDisposed = false;
        internal IEventAggregator EventAggregator;
        private readonly IPasswordParameter passwordParameter;
        // Default initialization of the password parameter in the device.
        private readonly ParameterId passwordParameterId = new ParameterId(8507, 1);
        // The timer used for polling the device.
        private Timer pollingTimer = new Timer();

        /// <summary>
        /// Initializes a new instance of the <see cref="MutingStrategyISeries"/> class.
        /// </summary>
        /// <param name="eventaggregator">The event aggregator instance.</param>
        /// <param name="devicecommunication">The device communication instance.</param>
        /// <param name="commonsettings">The common settings instance.</param>
        /// <param name="devicestrategymanager">The device strategy manager instance.</param>
        /// <param name="safetyparametermanager">The safety parameter manager instance.</param>
        /// <param name="parametercoder">The parameter coder instance.</param>
        /// <param name="passwordParameter">The password parameter service.</param>
        public MutingStrategyISeries(
                                        IEventAggregator eventaggregator,
                                        IDeviceCommunication devicecommunication,
                                        ICommonSettings commonsettings,
                                        IDeviceStrategyManager devicestrategymanager,
                                        ISafetyParameterManager safetyparametermanager,
                                        IParameterCoder parametercoder,
                                        IPasswordParameter passwordParameter)
        {
            EventAggregator = eventaggregator;
            this.passwordParameter = passwordParameter;
            DeviceCommunication = devicecommunication;
            CommonSettings = commonsettings;
            DeviceStrategyManager = devicestrategymanager;
            SafetyParameterManager = safetyparametermanager;
            ParameterCoder = parametercoder;
        }

        internal IDeviceCommunication DeviceCommunication { get; set; }
        internal ICommonSettings CommonSettings { get; set; }

        internal IDeviceStrategyManager DeviceStrategyManager { get; set; }

        internal ISafetyParameterManager SafetyParameterManager { get; set; }

        public IParameterCoder ParameterCoder { get; set; }

        /// <summary>
        /// Gets the name of this instance.
        /// </summary>
        public string Name => GetType().Name;

        /// <summary>
        /// Switches the iSeries safe module to prepare muting i.e. manual acknowledges are enabled instead of automatic re-activation.
        /// </summary>
        /// <returns>The operation result.</returns>
        public OperationResult PrepareMuting()
        {
            // Writing 1 to 8464/15 requests prepare muting. The same parameter is polled for
            // states 1 and 2, and StopPrepareMutingCommand and StopMuting reset it to 0.
            var res = DeviceCommunication.WriteParameter(8464, 15, 1, typeof(int));

            if (res.Success)
            {
                StartMonitoringPrepareMutingCommand();
            }

            return new OperationResult(res.Success);
        }

        /// <summary>
        /// Starts the process of polling continuously to monitor the device status.
        /// </summary>
        private void StartMonitoringPrepareMutingCommand()
        {
            // The Enabled check keeps a second call from adding the handler twice while polling is
            // already running.
            if (!pollingTimer.Enabled)
            {
                pollingTimer.Interval = 5000;
                pollingTimer.Elapsed += MonitorPrepareMutingCommand;
                pollingTimer.Start();
            }
        }

        /// <summary>
        /// Function which will continuously read the device state to check if the device is no longer in state 1,2.
        /// If it is not it stops the polling and raises the prepare muting command aborted event.
        /// </summary>
        private void MonitorPrepareMutingCommand(object sender, ElapsedEventArgs e)
        {
            var result = DeviceCommunication.ReadParameter(8464, 15);

            if (result.Success)
            {
                // Cast to byte. Only the values 1 and 2 keep polling going.
                var state = (byte)result.Data;

                // Check if the device is no longer in either prepare muting (1) or prepare muting command in execution (2).
                if (state != 1 && state != 2)
                {
                    OnPrepareMutingCommandAborted();
                }
            }
            // if 8464/15 returns false the device is no longer alive. 
            else
            {
                OnPrepareMutingCommandAborted();
            }
        }

        /// <summary>
        /// Invokes the prepare muting command aborted event with the required parameter.
        /// </summary>
        private void OnPrepareMutingCommandAborted()
        {
            // Polling is stopped before publishing so later ticks do not keep reporting the abort.
            pollingTimer.Stop();
            pollingTimer.Elapsed -= MonitorPrepareMutingCommand;
            EventAggregator.GetEvent<PrepareMutingCommandAbortedEvent>()?.Publish(EventArgs.Empty);
        }

        /// <summary>
        /// Stops the execution of the polling to monitor the device status.
        /// </summary>
        private void StopMonitoringPrepareMutingCommand()
        {
            pollingTimer.Stop();
            pollingTimer.Elapsed -= MonitorPrepareMutingCommand;
        }

        /// <summary>
        /// Stops prepare muting command.
        /// </summary>
        /// <returns>The operation result.</returns>
        public OperationResult StopPrepareMutingCommand()
        {
            // Polling is left running here. If the write succeeds, the next tick reads a state
            // other than 1 or 2 and publishes the aborted event.
            return new OperationResult(DeviceCommunication.WriteParameter(8464, 15, 0, typeof(int)).Success);
        }

        /// <summary>
        /// Starts the muting process.
        /// </summary>
        /// <returns>The operation result.</returns>
        public OperationResult StartMuting()
        {
            // Must run first. The timer is still enabled from prepare monitoring, and
            // StartMonitoringMutingProcess would otherwise skip switching it to the muting
            // handler.
            StopMonitoringPrepareMutingCommand();

            // Calculate confirmation code
            var resultConfirmationCode = GetConfirmationCode();

            if (!resultConfirmationCode.Success)
            {
                return new OperationResult(resultConfirmationCode.Success);
            }

            // Writing confirmation code to start muting
            var resultStartMuting = DeviceCommunication.WriteParameter(8465, 2, resultConfirmationCode.ResultObject, typeof(uint));

            // On failure no monitoring starts, and prepare monitoring was already stopped above,
            // so nothing polls the device.
            if (!resultStartMuting.Success)
            {
                return new OperationResult(resultStartMuting.Success);
            }

            StartMonitoringMutingProcess();

            return new OperationResult(resultStartMuting.Success);
        }

        /// <summary>
        /// Gets the confirmation code which is calculated using the unique alphanumeric serial number and the safety address.
        /// </summary>
        private OperationResult<uint> GetConfirmationCode()
        {
            // Identification uses the engineering device from the common settings, not one
            // supplied by the caller.
            var resultIdentifyParameter = GetIdentificationParameters(CommonSettings.DeviceInformation.EngineeringDevice);
            if (!resultIdentifyParameter.Success)
            {
                // Returns code 0 with a failed result. Callers must check Success before writing
                // the code.
                return new OperationResult<uint>(resultIdentifyParameter.Success, 0);
            }

            var serialNumber = resultIdentifyParameter.ResultObject.SerialNumber;
            var safetyAddress = resultIdentifyParameter.ResultObject.SafetyAddress;
            var axisType = resultIdentifyParameter.ResultObject.AxisType;

            var confirmationCode = CalculateConfirmationCode(serialNumber, safetyAddress, axisType);
            return new OperationResult<uint>(resultIdentifyParameter.Success, confirmationCode);
        }

        /// <summary>
        /// Algorithm for calculating a confirmation code from a serial number.
        /// </summary>
        private static uint CalculateConfirmationCode(string serialNumber, ushort safetyAddress, ushort axisType)
        {
            // calculating code from serial number
            string serial = serialNumber.Length > 22 ? serialNumber.Substring(0, 22) : serialNumber;
            // Up to 22 characters are packed in pairs into 11 slots, with the even-index character
            // in the low byte and the odd-index one in the next byte. Digits map to 0–9 and
            // letters of either case to 0–25, so '0', 'A' and 'a' all add 0. Other characters add
            // nothing but still take up their position.
            var numbers = new int[11];
            for (int i = 0; i < serial.Length; i++)
            {
                // A NUL character ends the serial early and leaves the remaining slots at 0.
                if (0 == serial[i])
                {
                    break;
                }
                else if (serial[i] >= 0x30 && serial[i] <= 0x39)
                {
                    numbers[i >> 1] += (ushort)(serial[i] - 0x30) << (i & 1) * 8;
                }
                else if (serial[i] >= 0x41 && serial[i] <= 0x5A)
                {
                    numbers[i >> 1] += (ushort)(serial[i] - 0x41) << (i & 1) * 8;
                }
                else if (serial[i] >= 0x61 && serial[i] <= 0x7A)
                {
                    numbers[i >> 1] += (ushort)(serial[i] - 0x61) << (i & 1) * 8;
                }
            }

            // Starting constant. The address and axis type are each added to both 16-bit halves.
            uint code = 0x000F000F;

            code += safetyAddress + ((uint)safetyAddress << 16);
            code += axisType + ((uint)axisType << 16);

            // Even slots add to the low half and odd slots to the high half. Example: serial "12",
            // safety address 1, axis type 0 gives slot 0 = 1 + (2 << 8) = 0x0201, so code =
            // 0x000F000F + 0x00010001 + 0x0201 = 0x00100211.
            for (int i = 0; i < 11; i++)
            {
                code += (uint)(numbers[i] << ((i & 1) * 16));
            }

            return code;
        }

        /// <summary>
        /// Initiates polling of the deice to monitor the health of the muting process.
        /// </summary>
        private void StartMonitoringMutingProcess()
        {
            // Takes effect only once prepare monitoring has stopped. While the timer is still
            // enabled, nothing changes here.
            if (!pollingTimer.Enabled)
            {
                pollingTimer.Interval = 3000;
                pollingTimer.Elapsed += MonitorMutingProcess;
                pollingTimer.Start();
            }
        }

        /// <summary>
        /// Actual function which will poll the device to monitor the muting process.
        /// </summary>
        private void MonitorMutingProcess(object sender, ElapsedEventArgs e)
        {
            MutingState currentMutingState;
            TimeSpan remainingTime;
            // Stays a failed Unknown result if every attempt fails.
            OperationResult<MutingState> resultMutingState = new OperationResult<MutingState>(false, MutingState.Unknown);

            // Try to get the muting state from the device retrying if muting state read was not successful
            for (int i = 1; i <= RetryCount; i++)
            {
                resultMutingState = GetMutingState();
                if (resultMutingState.Success)
                {
                    break;
                }
            }

            if (resultMutingState.Success)
            {
                currentMutingState = resultMutingState.ResultObject;
            }
            else
            {
                // A failed read ends polling and reports success false with state Unknown.
                OnMutingProcessConcluded(resultMutingState.Success, MutingState.Unknown, TimeSpan.Zero);
                return;
            }

            OperationResult<TimeSpan> resultRemainingTime = new OperationResult<TimeSpan>(false, TimeSpan.Zero);

            // Try to get the remaining time from the device retrying if remaining time read was not successful
            for (int i = 1; i <= RetryCount; i++)
            {
                resultRemainingTime = GetRemainingTime();
                if (resultRemainingTime.Success)
                {
                    break;
                }
            }

            if (resultRemainingTime.Success)
            {
                remainingTime = resultRemainingTime.ResultObject;
            }
            else
            {
                OnMutingProcessConcluded(resultRemainingTime.Success, MutingState.Unknown, TimeSpan.Zero);
                return;
            }

            // Inactive and Remaining Time is Zero implies that muting has concluded
            if (currentMutingState == MutingState.Inactive && remainingTime == TimeSpan.Zero)
            {
                // Inactive with zero seconds left means the device has ended muting. This is the
                // only place the poll stops itself with a successful result.
                OnMutingProcessConcluded(true, currentMutingState, remainingTime);
                return;
            }

            // While muting is Active, or Inactive with time still left, the state is published on
            // every tick and the remaining seconds are written back.
            OnMutingInProgress(true, currentMutingState, remainingTime);
            WriteRemainingTime(remainingTime);
        }

        /// <summary>
        /// Event raised when polling is required to stop.
        /// </summary>
        /// <param name="success">Boolean representing whether the connection is active or not</param>
        /// <param name="mutingState">Current muting state</param>
        /// <param name="remainingTime">Remaining time for muting process</param>
        private void OnMutingProcessConcluded(bool success, MutingState mutingState, TimeSpan remainingTime)
        {
            // Removing the handler lets the timer be reused for a later prepare or muting phase.
            pollingTimer.Stop();
            pollingTimer.Elapsed -= MonitorMutingProcess;
            RaiseMutingAliveEvent(success, mutingState, remainingTime);
        }

        /// <summary>
        /// Raises the muting alive event with provided parameters
        /// </summary>
        /// <param name="success">Indicates whether the operation was successful</param>
        /// <param name="mutingState">The mutingState to be published</param>
        /// <param name="remainingTime">The Time remaining for end of muting</param>
        private void RaiseMutingAliveEvent(bool success, MutingState mutingState, TimeSpan remainingTime)
        {
            EventAggregator.GetEvent<MutingAliveEvent>()?.Publish(new MutingAliveEventArgs(new OperationResult(success), mutingState, remainingTime));
        }

        /// <summary>
        /// Event raised when polling is continuing.
        /// </summary>
        /// <param name="success">Boolean which represents whether connection is successful or not</param>
        /// <param name="mutingState">Active state of muting</param>
        /// <param name="remainingTime">Remaining time for muting process</param>
        private void OnMutingInProgress(bool success, MutingState mutingState, TimeSpan remainingTime)
        {
            RaiseMutingAliveEvent(success, mutingState, remainingTime);
        }

        /// <summary>
        /// Writes to detect whether the device is alive or not
        /// </summary>
        /// <param name="remainingTime">The remaining time for muting process</param>
        private void WriteRemainingTime(TimeSpan remainingTime)
        {
            CommunicationResult resultWriteRemainingTime = new CommunicationResult(false, null, null);

            // Write remaining time to the device retrying if remaining time write was not successful
            for (int i = 1; i <= RetryCount; i++)
            {
                // Written as whole seconds, with fractions dropped by the cast, so 89.9 s becomes
                // 89. This is the same parameter that receives the confirmation code in
                // StartMuting.
                resultWriteRemainingTime = DeviceCommunication.WriteParameter(8465, 2, (uint)remainingTime.TotalSeconds, typeof(uint));

                if (resultWriteRemainingTime.Success)
                {
                    return;
                }
            }

            // All attempts failed, so polling ends with a failed result and state Unknown.
            OnMutingProcessConcluded(resultWriteRemainingTime.Success, MutingState.Unknown, TimeSpan.Zero);
        }

        /// <summary>
        /// Stops all polling and timer events
        /// </summary>
        private void StopMonitoringMutingProcess()
        {
            pollingTimer.Stop();
            pollingTimer.Elapsed -= MonitorMutingProcess;
        }

        /// <summary>
        /// Reset Error acknowledge.
        /// </summary>
        public void ResetErrorAcknowledge()
        {
            // no implementation needed for iSeries.
        }

        /// <summary>
        /// This method is to be used on the iSeries device to restart it after the settings have been written.
        /// When restarting, there should be no acknowledges to the device pending.
        /// </summary>
        public void RestartAcknowledge()
        {
            // no implementation needed for iSeries.
        }

        /// <summary>
        /// Stops the currently running muting process.
        /// </summary>
        /// <returns>The operation result.</returns>
        public OperationResult StopMuting()
        {
            // Polling stops before the write, so no further alive events follow even if the write
            // fails.
            StopMonitoringMutingProcess();
            return new OperationResult(DeviceCommunication.WriteParameter(8464, 15, 0, typeof(int)).Success);
        }

        /// <summary>
        /// Gets the muting password hash.
        /// </summary>
        /// <param name="isStoredOnDevice">
        /// If true the muting password hash is read from device. 
        /// If false muting password hash is read from description view.
        /// </param>
        /// <returns>The operation result.</returns>
        public OperationResult<uint> GetMutingPasswordHash(bool isStoredOnDevice)
        {
            // A lost connection fails both variants, including the read from the parameter set.
            if (DeviceCommunication.ConnectionState == ConnectionState.ConnectionLost)
            {
                return new OperationResult<uint>(false, 0);
            }

            // When the password hash is returned from the description, the result must not be false if there is no value.
            if (!isStoredOnDevice)
            {
                return passwordParameter.ReadPasswordHashFromParameterSet(passwordParameterId);
            }

            // When a value is returned from the device, the result must be always false, if there is no value.
            return passwordParameter.ReadPasswordHashFromDevice(passwordParameterId);
        }

        /// <summary>
        /// Sets the muting password in the device.
        /// </summary>
        /// <param name="password">The new muting password.</param>
        /// <returns>The operation result.</returns>
        public OperationResult SetMutingPassword(string password)
        {
            // The connection check comes first, so a lost connection returns false even for an
            // empty password.
            if (DeviceCommunication.ConnectionState == ConnectionState.ConnectionLost)
            {
                return new OperationResult(false);
            }
            else if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentNullException(nameof(password));
            }

            return passwordParameter.SetPassword(passwordParameterId, password);
        }

        /// <summary>
        /// Verify the stored Muting Password with the password that is passed from the "Verify password" method.
        /// </summary>
        /// <param name="password">The password that has to be verified.</param>
        /// <param name="isStoredOnDevice">True if the parameter value is read from device, False if read from parameter set.</param>
        /// <returns>The operation result.</returns>
        public OperationResult VerifyMutingPassword(string password, bool isStoredOnDevice)
        {
            // As in SetMutingPassword, a lost connection is reported before the password is
            // checked.
            if (DeviceCommunication.ConnectionState == ConnectionState.ConnectionLost)
            {
                return new OperationResult<string>(false, string.Empty);
            }
            else if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentNullException(nameof(password));
            }

            var result = isStoredOnDevice ?
                passwordParameter.PasswordEqualsDevicePassword(passwordParameterId, password) :
                passwordParameter.PasswordEqualsParameterSetPassword(passwordParameterId, password);

            // A failed read and a mismatch both give false, so callers cannot tell them apart.
            if (!result.Success || !result.ResultObject)
            {
                return new OperationResult(false);
            }

            return new OperationResult(true);
        }

        /// <summary>
        /// Gets the muting state from device.
        /// </summary>
        /// <returns>The operation result.</returns>
        public OperationResult<MutingState> GetMutingState()
        {
            return GetMutingState(DeviceCommunication.ReadParameter(10352, 1));
        }

        /// <summary>
        /// Reads the muting state from the device, without using global context objects.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device.</param>
        /// <returns>The operation result.</returns>
        public OperationResult<MutingState> ReadMutingState(object engineeringDevice)
        {
            return GetMutingState(DeviceCommunication.ReadParameter(engineeringDevice, 10352, 1));
        }

        private static OperationResult<MutingState> GetMutingState(CommunicationResult result)
        {
            // On a failed read the state is Inactive but Success is false. Callers must check
            // Success before trusting the state.
            MutingState mutingState = MutingState.Inactive;

            if (result.Success)
            {
                // Bit 16 of 10352/1 is the active flag: 0x00010000 gives Active and 0x0000FFFF
                // gives Inactive.
                mutingState = (Convert.ToUInt32(result.Data, CultureInfo.InvariantCulture) >> 16 & 1) == 1 ? MutingState.Active : MutingState.Inactive;
            }

            return new OperationResult<MutingState>(result.Success, mutingState);
        }

        /// <summary>
        /// Gets the remaining time for the current muting process.
        /// </summary>
        /// <returns>The operation result.</returns>
        public OperationResult<TimeSpan> GetRemainingTime()
        {
            var timeSpan = new TimeSpan();
            var resultalive = DeviceCommunication.ReadParameter(8507, 2);
            if (resultalive.Success)
            {
                // The value is in seconds, so 90 becomes 00:01:30. A failed read gives zero with
                // Success false.
                timeSpan = TimeSpan.FromSeconds(Convert.ToUInt32(resultalive.Data, CultureInfo.InvariantCulture));
            }

            return new OperationResult<TimeSpan>(resultalive.Success, timeSpan);
        }

        /// <summary>
        /// Gets the identification parameters of the engineering device.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device.</param>
        /// <returns>The operation result.</returns>
        public OperationResult<IIdentificationParameters> GetIdentificationParameters(object engineeringDevice)
        {
            // On a failed read the serial number stays null in the returned parameters.
            string serialNumber = null;
            var resultSerialNumber = DeviceCommunication.ReadParameter(engineeringDevice, 8192, 2);
            if (resultSerialNumber.Success)
            {
                serialNumber = (string)resultSerialNumber.Data;
            }

            ushort safetyAddress = 0;
            var resultSafetyAddress = DeviceCommunication.ReadParameter(engineeringDevice, 63872, 2);
            if (resultSafetyAddress.Success)
            {
                safetyAddress = Convert.ToUInt16(resultSafetyAddress.Data, CultureInfo.InvariantCulture);
            }

            // Success depends only on the serial number and safety address. A failed axis-type
            // read leaves it at 0 without failing the result.
            bool success = resultSerialNumber.Success && resultSafetyAddress.Success;

            ushort axisType = 0;
            var resultAxisType = DeviceCommunication.ReadParameter(engineeringDevice, 8196, 0);
            if (resultAxisType.Success)
            {
                axisType = Convert.ToUInt16(resultAxisType.Data, CultureInfo.InvariantCulture);
            }

            var parameters = new IdentificationParameters(serialNumber, safetyAddress, axisType);
            return new OperationResult<IIdentificationParameters>(success, parameters);
        }

        /// <summary>
        /// Closes this instance and frees up the resources.
        /// </summary>
        public void Close()
        {
            // Removing a handler that was never added has no effect, so both are removed whatever
            // phase is current.
            pollingTimer.Elapsed -= MonitorPrepareMutingCommand;
            pollingTimer.Elapsed -= MonitorMutingProcess;
            pollingTimer.Close();
        }

        /// <summary>
        /// Unmanaged release of the resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Unmanaged release of the resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls are ignored.
            if (isDisposed)
            {
                return;
            }

            if (disposing)
            {
                pollingTimer.Dispose();
            }

            isDisposed = true;
        }
    }
}
