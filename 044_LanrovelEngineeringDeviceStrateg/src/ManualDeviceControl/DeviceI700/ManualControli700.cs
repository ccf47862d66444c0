using System.Linq;

namespace Lanrovel.Engineering.DeviceStrategies.Strategies.ManualDeviceControl.DeviceI700
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using Device.Contracts.Strategies;
    using Engineering.Parameter.Contracts.Model;
    using Engineering.Parameter.Contracts.Services;
    using Engineering.ManualDeviceControl.Strategies.Contracts;

    /// <summary>
    /// Manual Device Control Strategy for i700 device.
    /// </summary>
    /// <seealso cref="ManualControlBaseStrategy" />
    public class ManualControli700 : ManualControlBaseStrategy
    {
        /// <summary>
        /// The axis A.
        /// </summary>
        protected const int AxisA = 1;

#pragma warning disable CSE0003
        /// <summary>
        /// Preset jog speeds in SpeedUnit, symmetric around zero and well inside the MinSpeed and
        /// MaxSpeed range.
        /// </summary>
        public override double[] SpeedValues { get; } =
            {
                -20, -10, -5, -2, -1, 0, +1, +2, +5, 10, 20
            };

        /// <summary>
        /// device state info to be restored.
        /// </summary>
        protected readonly DeviceStateInfo DeviceStateInfo;

        /// <summary>
        /// The axis b.
        /// </summary>
        private const int AxisB = 2;

        /// <summary>
        /// Error code of undervoltage.
        /// </summary>
        private const ushort UnderVoltage = 0x3220;

        /// <summary>
        /// The disable check inhibit controller.
        /// </summary>
        private bool disableCheckInhibitController;

        /// <summary>
        /// The speed.
        /// </summary>
        private double speed;

        /// <summary>
        /// Initializes a new instance of the <see cref="ManualControli700"/> class.
        /// </summary>
        public ManualControli700()
            : this(new AxisDetectori700())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ManualControli700"/> class.
        /// </summary>
        /// <param name="axisDetector">The axis detector.</param>
        protected ManualControli700(IAxisDetector axisDetector)
            : base(
                  SystemManager.GetService<IParameterManager>(),
                  axisDetector)
        {
            // One state object lives for the whole strategy, and each take-control cycle reuses it
            // after Clear.
            this.DeviceStateInfo = new DeviceStateInfo();
        }

        /// <summary>
        /// Gets the electrical unit.
        /// </summary>
        /// <value>
        /// The electrical unit.
        /// </value>
        public override string ElectricalUnit
        {
            get
            {
                return "A";
            }
        }

        /// <summary>
        /// Gets the maximum speed.
        /// </summary>
        /// <value>
        /// The maximum speed.
        /// </value>
        public override double MaxSpeed
        {
            get
            {
                return 10000;
            }
        }

        /// <summary>
        /// Gets the minimum speed.
        /// </summary>
        /// <value>
        /// The minimum speed.
        /// </value>
        public override double MinSpeed
        {
            get
            {
                return -10000;
            }
        }

        /// <summary>
        /// Gets the speed unit.
        /// </summary>
        /// <value>
        /// The speed unit.
        /// </value>
        public override string SpeedUnit
        {
            get
            {
                return "Hz";
            }
        }

        /// <summary>
        /// Gets a value indicating whether [supports electrical current].
        /// </summary>
        /// <value>
        /// <c>true</c> if [supports electrical current]; otherwise, <c>false</c>.
        /// </value>
        public override bool SupportsElectricalCurrent
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the electrical current.
        /// </summary>
        /// <param name="axis">The axis.</param>
        /// <returns>The electrical current.</returns>
        public override double GetElectricalCurrent(int axis)
        {
            double current = this.GetElectricalMaxCurrent(axis);
            ushort percent = this.ReadWithCache<ushort>(Parameters.GetIndexManualControlMode(axis, 1)) ?? 0;

            // Sub-index 1 holds a percentage of the rated current. For example, 4 A at 50 % gives
            // 2 A. The result is capped at 100. If the read fails, the percentage is 0, which
            // gives 0.
            return Math.Min(100, (current * percent) / 100);
        }

        /// <summary>
        /// Gets the maximum electrical current.
        /// </summary>
        /// <param name="axis">The axis.</param>
        /// <returns>The maximum electrical current.</returns>
        public override double GetElectricalMaxCurrent(int axis)
        {
            // Returns 0 when the read fails. SetCurrentAction divides by this value.
            return this.ReadWithCache<double>(Parameters.GetIndexRatedCurrentSub1(axis)) ?? 0;
        }

        /// <summary>
        /// Gets the keep alive interval for the specified axis.
        /// </summary>
        /// <param name="axisNumber">The axis number.</param>
        /// <returns>The keep alive interval.</returns>
        public override TimeSpan GetKeepAliveInterval(int axisNumber)
        {
            // The device's value is taken as milliseconds. If the read fails, the interval falls
            // back to 1000 ms.
            return TimeSpan.FromMilliseconds(this.ReadWithCache<uint>(Parameters.GetIndexManualControlMode(axisNumber, 5)) ?? 1000);
        }

        /// <summary>
        /// Creates the preconditions.
        /// </summary>
        /// <returns>
        /// A collection of <see cref="IPrecondition" />.
        /// </returns>
        protected override IEnumerable<IPrecondition> CreatePreconditions()
        {
            // Both axes are always checked, even on a single-axis device.
            return this.CreatePreconditions(AxisA).Concat(this.CreatePreconditions(AxisB));
        }

        /// <summary>
        /// Creates the preconditions.
        /// </summary>
        /// <param name="axisNumber">The axis number.</param>
        /// <returns>
        /// A collection of <see cref="IPrecondition" />.
        /// </returns>
        protected IEnumerable<IPrecondition> CreatePreconditions(int axisNumber)
        {
            // These are bit masks for the status word. Bits 0 to 2 together form the running state
            // that is checked here and in GetIsRunning.
            const int ErrorActiveBit = 1 << 3;
            const int Idlestate = 32768;
            const int InverterStatusBit0 = 1 << 0;
            const int InverterStatusBit1 = 1 << 1;
            const int InverterStatusBit2 = 1 << 2;

            // Each precondition has a fixed identifier per axis, so axis 1 and axis 2 results can
            // be told apart.
            Guid preconditionControllerInhibited = axisNumber == AxisA
            ? Guid.Parse("{AC79BB96-48F9-4E4D-BCC4-C994091D1794}")
            : Guid.Parse("{8632E6B5-E07D-4FC5-9FA7-192E3EE49B58}");

            Guid preconditionNoUndervoltage = axisNumber == AxisA
            ? Guid.Parse("{C9087647-7EEA-4763-8699-1B0BC871A2D2}")
            : Guid.Parse("{13483B06-F2AE-4BCF-BC04-620A990C40F6}");

            Guid preconditionNoSTO = axisNumber == AxisA
                ? Guid.Parse("{74D3B41B-D779-4F7E-A1EB-DA518C1C5F4A}")
                : Guid.Parse("{68847019-46E1-424F-AA77-4DBA1C220AC6}");

            Guid preconditionNoError = axisNumber == AxisA
            ? Guid.Parse("{1FE1D6E5-5DAF-46C8-A561-24BE402320CB}")
            : Guid.Parse("{763FC694-2442-4A6F-BFA6-E752DEA80AED}");

            Guid preconditionSwitchOnDisabled = axisNumber == AxisA
            ? Guid.Parse("{9AE5559B-AE2A-4A55-B097-020DA59D002B}")
            : Guid.Parse("{959DE16A-C061-41FE-9E87-3CC6427F7B65}");

            IndexId statusParameter = Parameters.GetIndexStatusWord(axisNumber);

            // Ignorable. It fails only while bits 0, 1 and 2 are all set, for example status 7 or
            // 15.
            yield return new ParameterPrecondition(
            preconditionControllerInhibited,
            PreconditionType.Ignorable,
            p =>
            {
                return this.RunSingleParameterCondition<ushort>(
                p.Single(),
                val => ((val & (InverterStatusBit0 | InverterStatusBit1 | InverterStatusBit2)) != (InverterStatusBit0 | InverterStatusBit1 | InverterStatusBit2)));
            },
            TextData.PreconditionControllerInhibited,
            axisNumber,
            statusParameter);

            // It is evaluated through OnSwitchOnDisabled, so it can be skipped while a run is in
            // progress.
            yield return new ParameterPrecondition(
                preconditionSwitchOnDisabled,
                PreconditionType.BlockingForRunningState,
                this.OnSwitchOnDisabled,
                TextData.PreconditionSwitchOnDisabled,
                axisNumber,
                statusParameter);

            // This check reads the error code parameter instead of the status word, and fails only
            // on the exact code UnderVoltage.
            yield return new ParameterPrecondition(
                preconditionNoUndervoltage,
                PreconditionType.BlockingForRunningState,
                p => this.RunSingleParameterCondition<ushort>(p.Single(), val => val != UnderVoltage),
                TextData.PreconditionNoUndervoltage,
                axisNumber,
                Parameters.GetIndexErrorCode(axisNumber));

            // Passes only while bit 15 of the status word is set.
            yield return new ParameterPrecondition(
            preconditionNoSTO,
            PreconditionType.BlockingForRunningState,
            p => this.RunSingleParameterCondition<ushort>(p.Single(), val => (val & Idlestate) != 0),
            TextData.PreconditionNoSto,
            axisNumber,
            statusParameter);

            // Fails while bit 3 of the status word is set.
            yield return new ParameterPrecondition(
            preconditionNoError,
            PreconditionType.BlockingForRunningState,
            p =>
         {
             return this.RunSingleParameterCondition<ushort>(
             p.Single(),
             val => (val & ErrorActiveBit) != ErrorActiveBit);
         },
         TextData.PreconditionForRunningNoActiveError,
         axisNumber,
         statusParameter);
        }

        /// <summary>
        /// Gets all available parameters.
        /// </summary>
        /// <param name="axis">The axis.</param>
        /// <returns>
        /// Collection of available parameters.
        /// </returns>
        protected override IEnumerable<ParameterId> GetAllParameters(int axis)
        {
            // These are the parameters the base class may read or cache for the axis.
            // ReadWithCache lookups need to be listed here.
            return new[]
            {
            Parameters.GetIndexControlWord(axis),
                       Parameters.GetIndexCyclicControlActivation(axis),
                       Parameters.GetIndexDriveMode(axis),

                       Parameters.GetIndexManualControlMode(axis, 1),
                       Parameters.GetIndexManualControlMode(axis, 2),
                       Parameters.GetIndexManualControlMode(axis, 3),
                       Parameters.GetIndexManualControlMode(axis, 4),
                       Parameters.GetIndexManualControlMode(axis, 5),

                       Parameters.GetIndexModeOfOperation(axis),
                       Parameters.GetIndexRatedCurrentSub1(axis),

                       Parameters.GetIndexStatusWord(axis),
                       Parameters.GetIndexErrorCode(axis)
                    };
        }

        /// <summary>
        /// Gets a value which tells whether <paramref name="axis" /> is current running.
        /// </summary>
        /// <param name="axis">Axis number.</param>
        /// <returns>
        /// A value indicating whether the device is running.
        /// </returns>
        protected override bool GetIsRunning(int axis)
        {
            // Drive mode must equal exactly 4, not merely have bit 2 set. This is the same value
            // that RunAction writes.
            const byte DriveModeBit2 = 1 << 2;
            const ushort InverterStatusBits = 7;

            // Running means status bits 0 to 2 are all set and the drive mode is 4. Either
            // condition alone is not enough.
            bool isBaseFunctionStateMachineInDriveMode = this.RunSingleParameterCondition<ushort>(
                Parameters.GetIndexStatusWord(axis),
                v => (v & InverterStatusBits) == InverterStatusBits);

            bool isVfModeActive = this.RunSingleParameterCondition<byte>(
                Parameters.GetIndexDriveMode(axis),
                v => v == DriveModeBit2);

            return isBaseFunctionStateMachineInDriveMode && isVfModeActive;
        }

        /// <summary>
        /// Keep alive strategy action.
        /// </summary>
        /// <param name="axisNumber">Number of axis.</param>
        protected override void KeepAliveAction(int axisNumber)
        {
            // The speed is written again only while the status is not exactly 15. An enabled axis
            // is left alone.
            const ushort OperationEnabledState = 15;

            IParameter statusWord = this.ParameterManager.GetParameter(
                this.Device,
                Parameters.GetIndexStatusWord(axisNumber));

            if (this.Read<ushort>(statusWord) == OperationEnabledState)
            {
                return;
            }

            IndexId indexManualControlMode = Parameters.GetIndexManualControlMode(axisNumber, 2);

            // It re-sends the last requested speed, which RunAction or SetSpeedAction stored.
            this.Write(
                this.ParameterManager.GetParameter(this.Device, indexManualControlMode),
                this.speed);
        }

        /// <summary>
        /// Restores the device state.
        /// </summary>
        protected override void RestoreDeviceState()
        {
            // This re-enables the switch-on-disabled precondition before the state is dropped.
            this.disableCheckInhibitController = false;

            // Cyclic control is written back only if TakeControlAction read it. The axis comes
            // from that same saved state.
            if (this.DeviceStateInfo.IsCyclicControlActivationSet)
            {
                this.Write(
                    this.ParameterManager.GetParameter(
                        this.Device,
                        Parameters.GetIndexCyclicControlActivation(this.DeviceStateInfo.Axis)),
                    this.DeviceStateInfo.CyclicControlActivation);
            }

            // Clear must come after the restore writes, because it removes the values and the
            // saved axis they use.
            this.DeviceStateInfo.Clear();
        }

        /// <summary>
        /// Run strategy action.
        /// </summary>
        /// <param name="axisNumber">Number of axis.</param>
        /// <param name="requestedSpeed">Speed to set.</param>
        /// <param name="token">The token.</param>
        protected override void RunAction(int axisNumber, double requestedSpeed, CancellationToken token)
        {
            // Cancellation is checked between stages, so a cancelled run stops before the next
            // device write.
            if (token.IsCancellationRequested)
            {
                return;
            }

            // The switch-on-disabled check is suppressed from here on. If the run is cancelled
            // early, the flag stays set until StopAction or RestoreDeviceState runs.
            this.disableCheckInhibitController = true;
            IndexId indexStatusWord = Parameters.GetIndexStatusWord(axisNumber);
            IParameter controlWord = this.ParameterManager.GetParameter(this.Device, Parameters.GetIndexControlWord(axisNumber));
            IndexId indexManualControlMode = Parameters.GetIndexManualControlMode(axisNumber, 2);
            IParameter driveMode = this.ParameterManager.GetParameter(this.Device, Parameters.GetIndexDriveMode(axisNumber));

            if (token.IsCancellationRequested)
            {
                return;
            }

            // The original drive mode and speed are saved before they are overwritten, so
            // StopAction can restore them.
            this.DeviceStateInfo.DriveMode = this.Read<byte>(driveMode);
            this.DeviceStateInfo.Speed = this.Read<double>(this.ParameterManager.GetParameter(this.Device, indexManualControlMode));

            // Stored first, so keep-alive re-sends the requested speed.
            this.speed = requestedSpeed;

            if (token.IsCancellationRequested)
            {
                return;
            }

            // The control word is cleared before the drive mode and speed are set, so the state
            // sequence below starts from 0.
            this.Write(controlWord, (ushort)0);
            this.Write(driveMode, (byte)4);
            this.Write(this.ParameterManager.GetParameter(this.Device, indexManualControlMode), requestedSpeed);

            if (token.IsCancellationRequested)
            {
                return;
            }

            const ushort StateBit0 = 1 << 0;
            const ushort StateBit1 = 1 << 1;
            const ushort StateBit2 = 1 << 2;
            const ushort StateBit5 = 1 << 5;

            // For example, ReadyToSwitchOn = 0x21, SwitchedOn = 0x23 and OperationEnabled = 0x27.
            const ushort ReadyToSwitchOn = StateBit0 | StateBit5;
            const ushort SwitchedOn = ReadyToSwitchOn | StateBit1;
            const ushort OperationEnabled = SwitchedOn | StateBit2;

            // The control words 6, 7 and 15 must be sent in this order, each waiting for its
            // matching status bits before the next step.
            this.WaitForValue<ushort, ushort>(controlWord, indexStatusWord, 6, v => (v & ReadyToSwitchOn) == ReadyToSwitchOn, token);
            this.WaitForValue<ushort, ushort>(controlWord, indexStatusWord, 7, v => (v & SwitchedOn) == SwitchedOn, token);

            this.WaitForValue<ushort, ushort>(controlWord, indexStatusWord, 15, v => (v & OperationEnabled) == OperationEnabled, token);
        }

        /// <summary>
        /// Sets the electrical current.
        /// </summary>
        /// <param name="axisNumber">The axis number.</param>
        /// <param name="current">The current.</param>
        /// <param name="token">Cancellation token signaling cancellation.</param>
        protected override void SetCurrentAction(int axisNumber, double current, CancellationToken token)
        {
            double maxCurrent = this.GetElectricalMaxCurrent(axisNumber);
            // Converts the current back to a percentage of the rated current. For example, 2 A of
            // 4 A gives 50. The result is rounded, and Convert throws when it falls outside the
            // ushort range.
            ushort percent = Convert.ToUInt16((current / maxCurrent) * 100);
            IParameter p = this.ParameterManager.GetParameter(this.Device, Parameters.GetIndexManualControlMode(axisNumber, 1));
            this.Write(p, percent);
        }

        /// <summary>
        /// Sets the speed action.
        /// </summary>
        /// <param name="axisNumber">The axis number.</param>
        /// <param name="requestedSpeed">The requested speed.</param>
        /// <param name="token">Cancellation token signaling cancellation.</param>
        protected override void SetSpeedAction(int axisNumber, double requestedSpeed, CancellationToken token)
        {
            // Stored so keep-alive re-sends the new speed.
            this.speed = requestedSpeed;
            IParameter p = this.ParameterManager.GetParameter(this.Device, Parameters.GetIndexManualControlMode(axisNumber, 2));
            this.Write(p, requestedSpeed);
        }

        /// <summary>
        /// Stop axis.
        /// </summary>
        /// <param name="axisNumber">Number of axis.</param>
        protected override void StopAction(int axisNumber)
        {
            // Sub-index 4 gives the wait in milliseconds, defaulting to 1000. The speed is set to
            // zero, then the thread blocks for this time.
            ushort waitTime = this.ReadWithCache<ushort>(Parameters.GetIndexManualControlMode(axisNumber, 4)) ?? 1000;
            IParameter pManualControlMode = this.ParameterManager.GetParameter(this.Device, Parameters.GetIndexManualControlMode(axisNumber, 2));
            this.Write(pManualControlMode, 0);
            Thread.Sleep(waitTime);
            // This waits until status bit 2 clears. It uses control word 0 and cannot be
            // cancelled.
            this.WaitForValue<ushort, ushort>(
                 this.ParameterManager.GetParameter(this.Device, Parameters.GetIndexControlWord(axisNumber)),
                 Parameters.GetIndexStatusWord(axisNumber),
                 0,
                 state => ((state & (1 << 2)) == 0),
                 CancellationToken.None);
            // The original speed and drive mode are restored only after the axis has left
            // operation enabled. The control word is written for the saved axis.
            this.Write(pManualControlMode, this.DeviceStateInfo.Speed);
            this.Write(this.ParameterManager.GetParameter(this.Device, Parameters.GetIndexControlWord(this.DeviceStateInfo.Axis)), (ushort)0);

            if (this.DeviceStateInfo.IsDriveModeSet)
            {
                this.Write(
                    this.ParameterManager.GetParameter(this.Device, Parameters.GetIndexDriveMode(this.DeviceStateInfo.Axis)),
                    this.DeviceStateInfo.DriveMode);
            }

            // Re-enables the switch-on-disabled check after stopping.
            this.disableCheckInhibitController = false;
        }

        /// <summary>
        /// Take manual control action.
        /// </summary>
        /// <param name="axisNumber">Number of axis.</param>
        /// <param name="token">Cancellation token.</param>
        protected override void TakeControlAction(int axisNumber, CancellationToken token)
        {
            // The state is cleared, then the axis is recorded first, because restore writes use
            // DeviceStateInfo.Axis.
            this.DeviceStateInfo.Clear();
            this.DeviceStateInfo.Axis = axisNumber;
            IParameter cyclicControlActivation = this.ParameterManager.GetParameter(
                this.Device,
                Parameters.GetIndexCyclicControlActivation(axisNumber));
            this.DeviceStateInfo.CyclicControlActivation = this.Read<byte>(cyclicControlActivation);

            // Cyclic control is turned off only when it is active. The read value is saved either
            // way, so restore writes it back.
            if (this.DeviceStateInfo.CyclicControlActivation != 0)
            {
                this.Write(cyclicControlActivation, (byte)0);
            }
        }

        /// <summary>
        /// Called on switch on disabled.
        /// </summary>
        /// <param name="parameters">All parameters.</param>
        /// <returns>
        /// A value indicating whether controller inhibited is set.
        /// </returns>
        private bool OnSwitchOnDisabled(ParameterId[] parameters)
        {
            // While running, this precondition always passes, because the run sequence leaves the
            // switch-on-disabled state.
            if (this.disableCheckInhibitController)
            {
                return true;
            }

            // Bit 6 of the status word.
            const ushort swictOnDisabledBit = 0b000_00000_01_0_00000;

            return this.RunSingleParameterCondition<ushort>(parameters.Single(), val => (val & swictOnDisabledBit) == swictOnDisabledBit);
        }
    }
}
