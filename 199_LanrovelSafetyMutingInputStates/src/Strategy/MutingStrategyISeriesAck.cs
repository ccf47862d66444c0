/*
 * Drives a device-side muting sequence through parameter reads and writes, and reports progress
 * through Prism events. PrepareMuting writes 1 to 0x2110/15 and polls that parameter every 5 s.
 * Once the value leaves {1, 2} or a read fails, it publishes an aborted event. StartMuting ends
 * that poll and writes a confirmation code, built from the device's serial number, safety address
 * and axis type, to 0x2111/2. It then polls muting state and remaining time every 3 s, publishing
 * MutingAliveEvent on each tick and writing the remaining seconds back. Both polls share one
 * timer, so the prepare poll must be stopped before the muting poll can attach.
 */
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
    /// Besides the muting sequence, it reads, sets and checks the password hash of parameter (8507,
    /// 1) and reads identification values; Close or Dispose release the shared timer.
    /// </summary>
    public class MutingStrategyISeriesAck : IMutingStrategy, IDeviceStrategy, IDisposable
    {
        /// <summary>
        /// Number of attempts for each state read, remaining-time read and remaining-time write
        /// within one muting poll tick.
        /// </summary>
        private const int RetryCount = 3;

        private bool isDisposed;
        /// <summary>
        /// Set by ResetErrorAcknowledge and used by the next remaining-time write, which then adds
        /// 0xEF100000 to the seconds value.
        /// </summary>
        private bool isResetErrorAcknowledgeInProgress;
        /// <summary>
        /// Set by RestartAcknowledge; WriteRemainingTime checks it before the reset-error flag, and
        /// both are cleared after a successful write.
        /// </summary>
        private bool isRestartAcknowledgeInProgress;

        private readonly ParameterId passwordParameterId = new ParameterId(8507, 1);
        private readonly IPasswordParameter passwordParameter;
        /// <summary>
        /// One timer serves both the prepare poll (5 s) and the muting poll (3 s); the attached
        /// handler decides what a tick does, and Elapsed handlers run on thread-pool threads.
        /// </summary>
        private System.Timers.Timer pollingTimer = new System.Timers.Timer();
        internal IEventAggregator EventAggregator;

        /// <summary>
        /// Only stores the collaborators; the timer exists from field initialisation but starts
        /// only through PrepareMuting or StartMuting.
        /// </summary>
        public MutingStrategyISeriesAck(
            IEventAggregator eventaggregator,
            IDeviceCommunication devicecommunication,
            ICommonSettings commonsettings,
            IDeviceStrategyManager devicestrategymanager,
            ISafetyParameterManager safetyparametermanager,
            IParameterCoder parametercoder,
            IPasswordParameter passwordParameter)
        {
            this.EventAggregator = eventaggregator;
            this.passwordParameter = passwordParameter;
            this.DeviceCommunication = devicecommunication;
            this.CommonSettings = commonsettings;
            this.DeviceStrategyManager = devicestrategymanager;
            this.SafetyParameterManager = safetyparametermanager;
            this.ParameterCoder = parametercoder;
        }

        internal IDeviceCommunication DeviceCommunication { get; set; }
        internal ICommonSettings CommonSettings { get; set; }
        internal IDeviceStrategyManager DeviceStrategyManager { get; set; }
        internal ISafetyParameterManager SafetyParameterManager { get; set; }
        public IParameterCoder ParameterCoder { get; set; }

        /// <summary>
        /// Uses the runtime type name, so a derived class reports its own name.
        /// </summary>
        public string Name => this.GetType().Name;

        public OperationResult PrepareMuting()
        {
            // Writes 1 to 0x2110 subindex 15; polling starts only if this write succeeds, and the
            // returned result mirrors the write's success.
            CommunicationResult result = this.DeviceCommunication.WriteParameter(0x2110, 15, 1, typeof(int));
            if (result.Success)
            {
                this.StartMonitoringPrepareMutingCommand();
            }
            return new OperationResult(result.Success);
        }

        private void StartMonitoringPrepareMutingCommand()
        {
            // While the timer is running, no second handler is attached, so one tick never runs
            // the same handler twice.
            if (!this.pollingTimer.Enabled)
            {
                this.pollingTimer.Interval = 5000;
                this.pollingTimer.Elapsed += this.MonitorPrepareMutingCommand;
                this.pollingTimer.Start();
            }
        }

        /// <summary>
        /// Runs on each 5 s tick while preparing and reads back the value PrepareMuting wrote.
        /// </summary>
        private void MonitorPrepareMutingCommand(object sender, ElapsedEventArgs e)
        {
            CommunicationResult result = this.DeviceCommunication.ReadParameter(0x2110, 15);
            if (result.Success)
            {
                // Values 1 and 2 count as still prepared; any other value, such as 0 after
                // StopPrepareMutingCommand, aborts.
                byte prepareMuting = (byte)result.Data;
                if (prepareMuting != 1 && prepareMuting != 2)
                {
                    this.OnPrepareMutingCommandAborted();
                }
            }
            else
            {
                // A failed read also aborts at once, with no retries, unlike the muting poll.
                this.OnPrepareMutingCommandAborted();
            }
        }

        private void OnPrepareMutingCommandAborted()
        {
            // Unhooks the poll before publishing, so later ticks do not raise the event again.
            this.pollingTimer.Stop();
            this.pollingTimer.Elapsed -= this.MonitorPrepareMutingCommand;
            this.EventAggregator.GetEvent<PrepareMutingCommandAbortedEvent>()?.Publish(EventArgs.Empty);
        }

        /// <summary>
        /// Same teardown as the abort path but without publishing; StartMuting uses it to free the
        /// shared timer for the muting poll.
        /// </summary>
        private void StopMonitoringPrepareMutingCommand()
        {
            this.pollingTimer.Stop();
            this.pollingTimer.Elapsed -= this.MonitorPrepareMutingCommand;
        }

        public OperationResult StopPrepareMutingCommand()
        {
            // Writes 0 to the parameter PrepareMuting set but leaves the timer running, so a
            // prepare poll that is still active reads 0 on its next tick and publishes the aborted
            // event.
            return new OperationResult(this.DeviceCommunication.WriteParameter(0x2110, 15, 0, typeof(int)).Success);
        }

        public OperationResult StartMuting()
        {
            // Must come first: StartMonitoringMutingProcess attaches its handler only while the
            // timer is stopped.
            this.StopMonitoringPrepareMutingCommand();

            // If the identification read fails, the method ends here with failure and nothing is
            // written to the device.
            OperationResult<uint> confirmationOperationResult = this.GetConfirmationCode();
            if (!confirmationOperationResult.Success)
            {
                return new OperationResult(confirmationOperationResult.Success);
            }

            // The confirmation code goes to 0x2111/2, the same parameter the muting poll later
            // writes remaining seconds to.
            CommunicationResult result = this.DeviceCommunication.WriteParameter(0x2111, 2, confirmationOperationResult.ResultObject, typeof(uint));
            if (!result.Success)
            {
                return new OperationResult(result.Success);
            }

            this.StartMonitoringMutingProcess();
            return new OperationResult(result.Success);
        }

        private OperationResult<uint> GetConfirmationCode()
        {
            // Reads from the engineering device held in CommonSettings, not from the default
            // communication target.
            OperationResult<IIdentificationParameters> identificationParameterResult = this.GetIdentificationParameters(this.CommonSettings.DeviceInformation.EngineeringDevice);
            if (!identificationParameterResult.Success)
            {
                // Returning here keeps a null serial number, which is left when its read fails,
                // out of CalculateConfirmationCode.
                return new OperationResult<uint>(identificationParameterResult.Success, 0);
            }

            string serialNumber = identificationParameterResult.ResultObject.SerialNumber;
            ushort safetyAddress = identificationParameterResult.ResultObject.SafetyAddress;
            ushort axisType = identificationParameterResult.ResultObject.AxisType;
            uint confirmationCode = CalculateConfirmationCode(serialNumber, safetyAddress, axisType);
            return new OperationResult<uint>(identificationParameterResult.Success, confirmationCode);
        }

        /// <summary>
        /// Packs the serial characters two per slot and sums the slots with the address and axis
        /// type. Example: serial "12", safetyAddress 1, axisType 2 gives slot 0 = 1 + (2 &lt;&lt;
        /// 8) = 0x201; 0xF000F + 0x10001 + 0x20002 = 0x120012, and adding 0x201 gives 0x120213.
        /// </summary>
        private static uint CalculateConfirmationCode(string serialNumber, ushort safetyAddress, ushort axisType)
        {
            // Only the first 22 characters count, which fills exactly the 11 slots of two
            // characters each.
            string serialNumberWorkingCopy = serialNumber.Length > 22 ? serialNumber.Substring(0, 22) : serialNumber;
            int[] serialNumberIntegerArray = new int[11];

            for (int index = 0; index < serialNumberWorkingCopy.Length; index++)
            {
                // A NUL character ends the serial early, as in a zero-terminated buffer.
                if (serialNumberWorkingCopy[index] == (char)0)
                {
                    break;
                }

                // Digits map to 0-9 and letters of either case to 0-25, so '0', 'A' and 'a' all
                // add 0; other characters add nothing but still use up their byte position.
                if (serialNumberWorkingCopy[index] >= '0' && serialNumberWorkingCopy[index] <= '9')
                {
                    // Even indexes go to the low byte of slot index/2 and odd indexes to bits
                    // 8-15, because (index & 1) << 3 is 0 or 8.
                    serialNumberIntegerArray[index >> 1] += (ushort)(serialNumberWorkingCopy[index] - '0') << ((index & 1) << 3);
                }
                else if (serialNumberWorkingCopy[index] >= 'A' && serialNumberWorkingCopy[index] <= 'Z')
                {
                    serialNumberIntegerArray[index >> 1] += (ushort)(serialNumberWorkingCopy[index] - 'A') << ((index & 1) << 3);
                }
                else if (serialNumberWorkingCopy[index] >= 'a' && serialNumberWorkingCopy[index] <= 'z')
                {
                    serialNumberIntegerArray[index >> 1] += (ushort)(serialNumberWorkingCopy[index] - 'a') << ((index & 1) << 3);
                }
            }

            uint returnValue = 0xF000F;
            // The safety address, and on the next line the axis type, are each added into both
            // 16-bit halves.
            returnValue += safetyAddress + ((uint)safetyAddress << 16);
            returnValue += axisType + ((uint)axisType << 16);

            for (int index = 0; index < 11; index++)
            {
                // Even slots add to the low half and odd slots are shifted 16 into the high half;
                // serial "A1B" puts 0x100 in slot 0 and 1 in slot 1, adding 0x100 + 0x10000.
                returnValue += (uint)(serialNumberIntegerArray[index] << ((index & 1) * 16));
            }

            return returnValue;
        }

        private void StartMonitoringMutingProcess()
        {
            // Skipped while the timer is still running, for example when a prepare poll was not
            // stopped first.
            if (!this.pollingTimer.Enabled)
            {
                this.pollingTimer.Interval = 3000;
                this.pollingTimer.Elapsed += this.MonitorMutingProcess;
                this.pollingTimer.Start();
            }
        }

        /// <summary>
        /// Runs every 3 s after StartMuting; if a read or write still fails after three tries, the
        /// process concludes.
        /// </summary>
        private void MonitorMutingProcess(object sender, ElapsedEventArgs e)
        {
            MutingState mutingState;
            TimeSpan remainingTime; 

            // Starts as a failure, so the check below is false if every try fails.
            OperationResult<MutingState> mutingStateResult = new OperationResult<MutingState>(false, MutingState.NotAvailable);
            // Up to three reads; the first success ends the loop.
            for (int tries = 1; tries <= RetryCount; tries++)
            {
                mutingStateResult = GetMutingState();
                if (mutingStateResult.Success)
                {
                    break;
                }
            }

            if (mutingStateResult.Success)
            {
                mutingState = mutingStateResult.ResultObject;
            }
            else
            {
                // After three failed reads, the poll stops and reports failure with NotAvailable.
                this.OnMutingProcessConcluded(mutingStateResult.Success, MutingState.NotAvailable, TimeSpan.Zero);
                return;
            }

            OperationResult<TimeSpan> remainingTimeResult = new OperationResult<TimeSpan>(false, TimeSpan.Zero);
            for (int tries = 1; tries <= RetryCount; tries++)
            {
                remainingTimeResult = this.GetRemainingTime();
                if (remainingTimeResult.Success)
                {
                    break;
                }
            }

            if (remainingTimeResult.Success)
            {
                remainingTime = remainingTimeResult.ResultObject;
            }
            else
            {
                this.OnMutingProcessConcluded(remainingTimeResult.Success, MutingState.NotAvailable, TimeSpan.Zero);
                return;
            }

            // Polling ends only for NotActive with zero remaining time; Active with zero time, or
            // NotActive with time left, keeps the poll going.
            if (mutingState == MutingState.NotActive && remainingTime == TimeSpan.Zero)
            {
                this.OnMutingProcessConcluded(true, mutingState, remainingTime);
            }
            else
            {
                // Each ongoing tick both publishes progress and writes the remaining seconds back
                // to the device.
                this.OnMutingInProgress(true, mutingState, remainingTime);
                this.WriteRemainingTime(remainingTime);
            }
        }

        private void OnMutingProcessConcluded(bool success, MutingState mutingState, TimeSpan remainingTime)
        {
            // Detaches MonitorMutingProcess before the final event is published, so this event
            // closes the sequence.
            this.pollingTimer.Stop();
            this.pollingTimer.Elapsed -= this.MonitorMutingProcess;
            this.RaiseMutingAliveEvent(success, mutingState, remainingTime);
        }

        private void RaiseMutingAliveEvent(bool success, MutingState mutingState, TimeSpan remainingTime)
        {
            var eventAggregator = this.EventAggregator.GetEvent<MutingAliveEvent>();
            var eventPayload = new MutingAliveEventArgs(new OperationResult(success), mutingState, remainingTime);
            // The null-conditional call skips publishing if GetEvent returns null.
            eventAggregator?.Publish(eventPayload);
        }

        private void OnMutingInProgress(bool success, MutingState mutingState, TimeSpan remainingTime)
        {
            this.RaiseMutingAliveEvent(success, mutingState, remainingTime);
        }

        private void WriteRemainingTime(TimeSpan remainingTime)
        {
            CommunicationResult result = new CommunicationResult(false, null, null);
            for (int tries = 1; tries <= RetryCount; tries++)
            {
                // Fractional seconds are truncated: 90.7 s becomes 90, and with a restart pending
                // the value is 0xEE110000 + 90 = 0xEE11005A.
                uint v_Uint32 = (uint)remainingTime.TotalSeconds;
                // When both flags are set, the restart acknowledgement wins and only one constant
                // is added.
                if (this.isRestartAcknowledgeInProgress)
                {
                    v_Uint32 += 0xEE110000;
                }
                else
                {
                    if (this.isResetErrorAcknowledgeInProgress)
                    {
                        v_Uint32 += 0xEF100000;
                    }
                }

                result = this.DeviceCommunication.WriteParameter(0x2111, 2, v_Uint32, typeof(uint));
                if (result != null && result.Success)
                {
                    // Both flags are cleared together after any successful write.
                    this.isRestartAcknowledgeInProgress = false;
                    this.isResetErrorAcknowledgeInProgress = false;
                    return;
                }
            }

            // All three writes failed, so the poll ends and NotAvailable is reported; a null
            // result counts as failure.
            this.OnMutingProcessConcluded(result?.Success ?? false, MutingState.NotAvailable, TimeSpan.Zero);
        }

        /// <summary>
        /// Used by StopMuting; unlike OnMutingProcessConcluded, it publishes no final event.
        /// </summary>
        private void StopMonitoringMutingProcess()
        {
            this.pollingTimer.Stop();
            this.pollingTimer.Elapsed -= this.MonitorMutingProcess;
        }

        /// <summary>
        /// The flag stays set until a muting poll tick writes the remaining time successfully.
        /// </summary>
        public void ResetErrorAcknowledge()
        {
            this.isResetErrorAcknowledgeInProgress = true;
        }

        /// <summary>
        /// Same lifetime as the reset flag; it takes precedence when both are set.
        /// </summary>
        public void RestartAcknowledge()
        {
            this.isRestartAcknowledgeInProgress = true;
        }

        public OperationResult StopMuting()
        {
            this.StopMonitoringMutingProcess();
            // Polling stops first, then 0 is written to the parameter that PrepareMuting set to 1.
            return new OperationResult(this.DeviceCommunication.WriteParameter(0x2110, 15, 0, typeof(int)).Success);
        }

        public OperationResult<uint> GetMutingPasswordHash(bool isStoredOnDevice)
        {
            // With a stopped connection, returns failure with hash 0 before touching the password
            // parameter.
            if (this.DeviceCommunication.ConnectionState == ConnectionState.Stopped)
            {
                return new OperationResult<uint>(false, 0);
            }

            // When isStoredOnDevice is false, the hash comes from the parameter set; otherwise it
            // is read from the device.
            if (!isStoredOnDevice)
            {
                return this.passwordParameter.ReadPasswordHashFromParameterSet(this.passwordParameterId);
            }

            return this.passwordParameter.ReadPasswordHashFromDevice(this.passwordParameterId);
        }

        public OperationResult SetMutingPassword(string password)
        {
            // The connection check comes before argument validation, so a null password with a
            // stopped connection returns failure instead of throwing.
            if (this.DeviceCommunication.ConnectionState == ConnectionState.Stopped)
            {
                return new OperationResult(false);
            }

            if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentNullException(nameof(password));
            }

            return this.passwordParameter.SetPassword(this.passwordParameterId, password);
        }

        public OperationResult VerifyMutingPassword(string password, bool isStoredOnDevice)
        {
            if (this.DeviceCommunication.ConnectionState == ConnectionState.Stopped)
            {
                // This failure carries an empty string result, which callers receive as a plain
                // OperationResult.
                return new OperationResult<string>(false, string.Empty);
            }

            if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentNullException(nameof(password));
            }

            OperationResult<bool> passwordResult =
                isStoredOnDevice
                    ? this.passwordParameter.PasswordEqualsDevicePassword(this.passwordParameterId, password)
                    : this.passwordParameter.PasswordEqualsParameterSetPassword(this.passwordParameterId, password);

            // Succeeds only when the comparison call itself succeeded and reported a match.
            if (!passwordResult.Success || !passwordResult.ResultObject)
            {
                return new OperationResult(false);
            }

            return new OperationResult(true);
        }

        public OperationResult<MutingState> GetMutingState()
        {
            // Reads 0x2870/1 from the default target; ReadMutingState reads the same parameter
            // from a given device.
            return GetMutingState(this.DeviceCommunication.ReadParameter(0x2870, 1));
        }

        public OperationResult<MutingState> ReadMutingState(object engineeringDevice)
        {
            return GetMutingState(this.DeviceCommunication.ReadParameter(engineeringDevice, 0x2870, 1));
        }

        private static OperationResult<MutingState> GetMutingState(CommunicationResult result)
        {
            // A failed read still returns NotActive, paired with Success false.
            MutingState mutingState = MutingState.NotActive;
            if (result.Success)
            {
                // Bit 16 decides: 0x00010000 yields Active, and 0x0000FFFF yields NotActive.
                mutingState = (Convert.ToUInt32(result.Data, CultureInfo.InvariantCulture) >> 16 & 0x01) == 1 ? MutingState.Active : MutingState.NotActive;
            }

            return new OperationResult<MutingState>(result.Success, mutingState);
        }

        public OperationResult<TimeSpan> GetRemainingTime()
        {
            TimeSpan timeSpan;
            timeSpan = default(TimeSpan);

            CommunicationResult result = this.DeviceCommunication.ReadParameter(0x213B, 2);
            if (result.Success)
            {
                // The value is whole seconds, so 90 becomes 00:01:30; on a failed read the result
                // stays TimeSpan.Zero.
                timeSpan = TimeSpan.FromSeconds(Convert.ToUInt32(result.Data, CultureInfo.InvariantCulture));
            }

            return new OperationResult<TimeSpan>(result.Success, timeSpan);
        }

        public OperationResult<IIdentificationParameters> GetIdentificationParameters(object engineeringDevice)
        {
            string serialNumber = null;
            CommunicationResult serialNumberResult = this.DeviceCommunication.ReadParameter(engineeringDevice, 0x2000, 2);
            if (serialNumberResult.Success)
            {
                serialNumber = (string)serialNumberResult.Data;
            }

            ushort axisType = 0;
            CommunicationResult axisTypeResult = this.DeviceCommunication.ReadParameter(engineeringDevice, 0xF980, 2);
            if (axisTypeResult.Success)
            {
                axisType = Convert.ToUInt16(axisTypeResult.Data, CultureInfo.InvariantCulture);
            }

            // Success depends only on the serial number and axis type; a failed safety address
            // read leaves it at 0 without failing the result.
            bool success = serialNumberResult.Success && axisTypeResult.Success;

            ushort safetyAddress = 0;
            CommunicationResult safetyAddressResult = this.DeviceCommunication.ReadParameter(engineeringDevice, 0x2004, 0);
            if (safetyAddressResult.Success)
            {
                safetyAddress = Convert.ToUInt16(safetyAddressResult.Data, CultureInfo.InvariantCulture);
            }

            // Built even on failure; fields whose read failed keep null or 0.
            IdentificationParameters identificationParameters = new IdentificationParameters(serialNumber, axisType, safetyAddress);

            return new OperationResult<IIdentificationParameters>(success, identificationParameters);
        }

        public void Close()
        {
            // Detaches both poll handlers whichever one is attached, since removing a handler that
            // is not attached does nothing; then closes the timer.
            this.pollingTimer.Elapsed -= this.MonitorPrepareMutingCommand;
            this.pollingTimer.Elapsed -= this.MonitorMutingProcess;
            this.pollingTimer.Close();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The isDisposed guard makes repeated calls dispose the timer only once; the timer is the
        /// only resource released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this.isDisposed)
            {
                return;
            }

            if (disposing)
            {
                this.pollingTimer.Dispose();
            }

            this.isDisposed = true;
        }
    }
}
