/*
 * Drives manual open-loop movement of the drive through control word 0x6040, watched through
 * status word 0x6041 and error code 0x603F. TakeControlAction saves the PDO selection 0x2824, the
 * control-word bits and the operation mode into savedValues, switches to the open-loop mode and
 * steps the drive through enabling. RunAction then sets the direction and profile bits and raises
 * bit 4 to start, StopAction clears bit 4, and RestoreDeviceState writes the saved values back.
 * Run and the public setters hold ActionLock while they touch the device, and savedValues carries
 * the state between these calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Lanrovel.Engineering.DeviceStrategies.Strategies.ManualDeviceControl;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.OpenLoop;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;

namespace Lanrovel.Engineering.DeviceI900.Strategies.ManualDeviceControl.ManualOpenLoop
{
    /// <summary>
    /// Manual Movement strategy implementation for Open Loop motion with I900
    /// </summary>
    public class ManualMOLProfilei950 : RemoteBaseStrategy, IManualMOLProfile
    {
        /// <summary>
        /// Shared between takeover, run and restore: it holds what the device had before takeover
        /// plus the chosen direction and profile. A value in ControlWordP6040QuickStop is what the
        /// getters treat as takeover having happened.
        /// </summary>
        private readonly DeviceStateInfo savedValues;

        /// <summary>
        /// Instantiates new ManualMOLProfilei950 class
        /// </summary>
        public ManualMOLProfilei950() : this(SystemManager.GetService<IParameterManager>(), new AxisDetectori950())
        {
        }

        /// <summary>
        /// Lets the parameter manager and axis detector be passed in; the public constructor uses
        /// the registered IParameterManager service and a new AxisDetectori950.
        /// </summary>
        protected ManualMOLProfilei950(IParameterManager pm, IAxisDetector axes) : base(pm, axes)
        {
            savedValues = new DeviceStateInfo();
        }

        /// <summary>
        /// Reads the set drivematrix
        /// </summary>
        /// <returns>the current driving matrix as Enum</returns>
        public MoveDirection GetDirection()
        {
            // Bit 5 of the control word holds the direction: set means Left and clear means Right.
            // After takeover the enable sequence has cleared the bit, so the saved direction is
            // returned. Otherwise the value read is also stored in savedValues so the next Run uses it.
            if (savedValues.ControlWordP6040QuickStop.HasValue)
            {
                return savedValues.Direction;
            }
            // ReadWithCache returns a nullable value; if the control word cannot be read, the
            // masked test is false, so Right is stored and returned.
            var value = ReadWithCache<ushort>(Parameters.P6040ControlWord);
            var matrixBit = (value & Parameters.MaskBit5) > 0;
            savedValues.Direction = matrixBit ? MoveDirection.Left : MoveDirection.Right;
            return savedValues.Direction;
        }

        /// <summary>
        /// Keep alive interval (TimeSpan)  (none for I900)
        /// </summary>
        public override TimeSpan GetKeepAliveInterval(int axisnumber)
        {
            // KeepAliveAction below is empty as well.
            return TimeSpan.Zero;
        }

        /// <summary>
        /// Reads the profile
        /// </summary>
        /// <returns>the profile</returns>
        public OpenLoopProfile GetProfile()
        {
            // Bit 6 of the control word holds the profile: set means Triangular and clear means
            // Trapezoidal. After takeover the enable sequence has cleared the bit, so the saved
            // profile is returned.
            if (savedValues.ControlWordP6040QuickStop.HasValue)
            {
                return savedValues.Profile;
            }
            // As in GetDirection, a control word that cannot be read gives false here, so
            // Trapezoidal is stored and returned.
            var value = ReadWithCache<ushort>(Parameters.P6040ControlWord);
            var profileBit = (value & Parameters.MaskBit6) > 0;
            savedValues.Profile = profileBit ? OpenLoopProfile.TriangularProfile : OpenLoopProfile.TrapezoidalProfile;
            return savedValues.Profile;
        }

        /// <summary>
        /// Indicates if Open Loop is supported
        /// </summary>
        public bool IsSupported()
        {
            lock (ActionLock)
            {
                // Support is decided only by whether the device has a parameter at 0x2C67; its
                // value is never read.
                var param = ParameterManager.GetParameter(Device, Parameters.P2C67IfExistsThenAvailable);
                return param != null;
            }
        }

        /// <summary>
        /// move in the Direction
        /// </summary>
        /// <param name="axisNumber">axis number (ignored for i950)</param>
        /// <param name="cancelToken">cancellation Token</param>
        public void Run(int axisNumber, CancellationToken cancelToken)
        {
            // The linked token is cancelled when either the caller's token or the source from
            // RecreateRunCancelSource is cancelled. It is built before the lock is taken, so it
            // may already be cancelled when RunAction starts, and RunAction checks for that.
            var token = CancellationTokenSource.CreateLinkedTokenSource(RecreateRunCancelSource(), cancelToken).Token;

            lock (ActionLock)
            {
                RunAction(token);
            }
        }

        /// <summary>
        /// sets the Direction to Left or Right
        /// </summary>
        public void SetDirection(MoveDirection dir)
        {
            lock (ActionLock)
            {
                // The choice is stored before the bit is written, so RunAction uses it after
                // takeover; if the control word cannot be read, SetWordBit throws but the stored
                // choice stays.
                savedValues.Direction = dir;
                SetWordBit(Parameters.P6040ControlWord, dir == MoveDirection.Left, Parameters.MaskBit5);
            }
        }

        /// <summary>
        /// sets the profile between Triangular and Trapezoidal
        /// </summary>
        public void SetProfile(OpenLoopProfile profile)
        {
            lock (ActionLock)
            {
                // Stored first for the same reason as in SetDirection; a set bit 6 selects
                // Triangular.
                savedValues.Profile = profile;
                SetWordBit(Parameters.P6040ControlWord, profile == OpenLoopProfile.TriangularProfile,
                           Parameters.MaskBit6);
            }
        }

        /// <summary>
        /// Yields ten checks, five of type ForStarting and five of type ForRunning, each testing a
        /// single parameter: the status word or, for undervoltage, the error code. The starting set
        /// expects the controller inhibited with switch-on disabled, and the running set expects it
        /// enabled with switch-on enabled. Both sets require no undervoltage, no STO and no active
        /// error, and the fixed GUIDs identify each check.
        /// </summary>
        protected override IEnumerable<IPrecondition> CreatePreconditions()
        {
            yield return new ParameterPrecondition(
                Guid.Parse("6E1DA61D-68C9-4FBD-8406-E7F4AC8FF40B"),
                PreconditionType.ForStarting,
                IsControllerInhibited,
                TextData.PreconditionControllerInhibited,
                0,
                Parameters.P6041Status);
            yield return new ParameterPrecondition(
                Guid.Parse("B65C55E2-11D9-4F2D-92E2-6E23F0DBC04A"),
                PreconditionType.ForStarting,
                IsSwitchOnDisabled,
                TextData.PreconditionSwitchOnDisabled,
                0,
                Parameters.P6041Status);
            yield return new ParameterPrecondition(
                Guid.Parse("3F23E49B-E83B-4FC9-A327-24B0CC5BB3FC"),
                PreconditionType.ForStarting,
                IsNoUndervoltageForStarting,
                TextData.PreconditionNoUndervoltage,
                0,
                Parameters.P603fErrorCode);
            yield return new ParameterPrecondition(
                Guid.Parse("A04CFAB5-D8BD-4BEE-94C6-6AA0A273724A"),
                PreconditionType.ForStarting,
                IsNoStoForStarting,
                TextData.PreconditionNoSto,
                0,
                Parameters.P6041Status);
            yield return new ParameterPrecondition(
                Guid.Parse("FA7DB383-E627-4C2A-915E-21FC2263BBA1"),
                PreconditionType.ForStarting,
                IsNoActiveErrorForStarting,
                TextData.PreconditionForRunningNoActiveError,
                0,
                Parameters.P6041Status);
            yield return new ParameterPrecondition(
                Guid.Parse("3A246569-0627-4B29-A397-E9274646BD05"),
                PreconditionType.ForRunning,
                IsControllerEnabled,
                TextData.PreconditionControllerEnabled,
                0,
                Parameters.P6041Status);
            yield return new ParameterPrecondition(
                Guid.Parse("79789F76-9E36-408C-AE61-A0F6B70277A8"),
                PreconditionType.ForRunning,
                IsSwitchOnEnabled,
                TextData.PreconditionSwitchOnEnabled,
                0,
                Parameters.P6041Status);
            yield return new ParameterPrecondition(
                Guid.Parse("0A6AF2FC-2C21-4B1E-A128-A102E0EE3EB0"),
                PreconditionType.ForRunning,
                IsNoUndervoltageForRunning,
                TextData.PreconditionNoUndervoltage,
                0,
                Parameters.P603fErrorCode);
            yield return new ParameterPrecondition(
                Guid.Parse("1E41B04C-42AD-4BCD-8C1D-8BF07EE6436A"),
                PreconditionType.ForRunning,
                IsNoStoForRunning,
                TextData.PreconditionNoSto,
                0,
                Parameters.P6041Status);
            yield return new ParameterPrecondition(
                Guid.Parse("5CBFF437-7067-45E3-8C8F-8339F38E4F33"),
                PreconditionType.ForRunning,
                IsNoActiveErrorForRunning,
                TextData.PreconditionForRunningNoActiveError,
                0,
                Parameters.P6041Status);
        }

        protected override IEnumerable<ParameterId> GetAllParameters(int axis)
        {
            yield return Parameters.P6041Status;
            yield return Parameters.P603fErrorCode;
            yield return Parameters.P2824Pdo;
            yield return Parameters.P6040ControlWord;
        }

        /// <summary>
        /// Running means status bits 0 to 2 are all set and bit 12 is clear. For example, 0x0027
        /// counts as running, while 0x1027 and 0x0023 do not, and an unreadable status counts as
        /// not running.
        /// </summary>
        protected override bool GetIsRunning(int axis)
        {
            var status6041 = ReadWithCache<ushort>(Parameters.P6041Status);

            //check controller is enabled
            var controllerEnabled = (status6041 & Parameters.MaskBits012) == Parameters.MaskBits012;
            //check Hardwareenable is ON
            var hwEnableOn = (status6041 & Parameters.MaskBit12) == 0;
            return hwEnableOn && controllerEnabled;
        }

        protected override void KeepAliveAction(int axisNumber)
        {
        }

        protected override void RestoreDeviceState()
        {
            var param6040 = ParameterManager.GetParameter(Device, Parameters.P6040ControlWord);
            // Waits, with 0 as the value for the control word, until status bits 0 to 2 are no
            // longer all set; it uses CancellationToken.None, so this wait cannot be cancelled.
            WaitForValue<ushort, ushort>(param6040, Parameters.P6041Status, 0, v => !((v & Parameters.MaskBits012) == Parameters.MaskBits012), CancellationToken.None);
            // The quick-stop bit is written back only when takeover captured it.
            if (savedValues.ControlWordP6040QuickStop.HasValue)
            {
                SetWordBit(Parameters.P6040ControlWord, savedValues.ControlWordP6040QuickStop.GetValueOrDefault(), Parameters.MaskBit2);
            }
            // A saved mode equal to the open-loop mode becomes null, so 0 is written; any other
            // saved mode is written back. For example, a saved 1 writes 1 and a saved -13 writes
            // 0.
            var operationMode = savedValues.OperationModeP6060 == Parameters.V6060CiAOperationModeForOpenLoop ? new sbyte?() : savedValues.OperationModeP6060;
            Write(ParameterManager.GetParameter(Device, Parameters.P6060OperationMode), operationMode.GetValueOrDefault(), false);
            // The PDO selection is written back only when takeover got a value for it.
            if (savedValues.ControlSelectionValueP2824.HasValue)
            {
                var param2824 = ParameterManager.GetParameter(Device, Parameters.P2824Pdo);
                Write(param2824, savedValues.ControlSelectionValueP2824.GetValueOrDefault(), false);
            }
            // Cleared only after every saved value has been used above.
            savedValues.Clear();
        }

        protected override void StopAction(int axisNumber)
        {
            // Clears bit 4, the bit that RunAction raises to start.
            SetWordBit(Parameters.P6040ControlWord, false, Parameters.MaskBit4);
        }

        protected override void TakeControlAction(int axisNumber, CancellationToken cancelToken)
        {
            // Returning here leaves the device and savedValues untouched.
            if (cancelToken.IsCancellationRequested)
            {
                return;
            }
            var indexId6041 = Parameters.P6041Status;
            var param6040 = ParameterManager.GetParameter(Device, Parameters.P6040ControlWord);
            // The current PDO selection is saved before the next call changes it.
            savedValues.ControlSelectionValueP2824 = ReadWithCache<byte>(Parameters.P2824Pdo);
            // Passes 0 for 0x2824 and waits until status bit 8 is set, honouring cancelToken.
            WaitForValue<ushort, byte>(ParameterManager.GetParameter(Device, Parameters.P2824Pdo), indexId6041, 0, v => (v & Parameters.MaskBit8) > 0, cancelToken);
            int word6040 = ReadWithCache<ushort>(Parameters.P6040ControlWord).GetValueOrDefault();
            // These reads capture the state before the word is changed below. Setting
            // ControlWordP6040QuickStop is what makes GetDirection and GetProfile return the saved
            // values from now on.
            savedValues.ControlWordP6040QuickStop = (word6040 & Parameters.MaskBit2) > 0;
            savedValues.Direction = (word6040 & Parameters.MaskBit5) > 0 ? MoveDirection.Left : MoveDirection.Right;
            savedValues.Profile = (word6040 & Parameters.MaskBit6) > 0 ? OpenLoopProfile.TriangularProfile : OpenLoopProfile.TrapezoidalProfile;
            // Sets bit 2 and clears bit 4, so no start edge is pending; for example, 0x0016
            // becomes 0x0006 and 0x0000 becomes 0x0004.
            word6040 |= Parameters.MaskBit2;
            word6040 &= ~Parameters.MaskBit4;
            Write(param6040, (ushort)word6040, false);
            // A mode that cannot be read is saved as 0.
            savedValues.OperationModeP6060 = ReadWithCache<sbyte>(Parameters.P6060OperationMode).GetValueOrDefault();
            Write(ParameterManager.GetParameter(Device, Parameters.P6060OperationMode), Parameters.V6060CiAOperationModeForOpenLoop, false);
            // A cancel here leaves the new mode and control word in place, with savedValues
            // already filled for RestoreDeviceState.
            if (cancelToken.IsCancellationRequested)
            {
                return;
            }
            // Writes 1 to 0x2822 subindex 1 before the enabling steps.
            Write(ParameterManager.GetParameter(Device, Parameters.P2822Sub1), Parameters.V2822Sub1EnableInverter, false);
            // Passes 6, 7 and then 15 for the control word (the CiA 402 shutdown, switch-on and
            // enable-operation commands). After each, it waits for status bits 0 and 5, then 0, 1
            // and 5, then 0, 1, 2 and 5 to be set.
            WaitForValue<ushort, ushort>(param6040, indexId6041, 6, v => (v & 0b10_0001) == 0b10_0001, cancelToken);
            WaitForValue<ushort, ushort>(param6040, indexId6041, 7, v => (v & 0b10_0011) == 0b10_0011, 
                                         cancelToken);
            WaitForValue<ushort, ushort>(param6040, indexId6041, 15, v => (v & 0b10_0111) ==
                                                                 0b10_0111, cancelToken);
        }

        private void RunAction(CancellationToken cancelToken)
        {
            if (cancelToken.IsCancellationRequested)
            {
                return;
            }
            // Builds the word from the current control word (0 if unreadable), with the direction
            // in bit 5 and the profile in bit 6, both taken from savedValues.
            int word = ReadWithCache<ushort>(Parameters.P6040ControlWord).GetValueOrDefault();
            if (savedValues.Direction == MoveDirection.Left) {
                word |= Parameters.MaskBit5;
            }
            else
            {
                word &= ~Parameters.MaskBit5;
            }
            if (savedValues.Profile == OpenLoopProfile.TriangularProfile)
            {
                word |= Parameters.MaskBit6;
            }
            else
            {
                word &= ~Parameters.MaskBit6;
            }
            if (cancelToken.IsCancellationRequested)
            {
                return;
            }
            var param6040 = ParameterManager.GetParameter(Device, Parameters.P6040ControlWord);
            // Bit 4 is written low and then high, so it always goes from low to high, even if it
            // was already set. For example, 0x000F with Left and Trapezoidal is written as 0x002F
            // and then 0x003F.
            word &= ~Parameters.MaskBit4;
            Write(param6040, (ushort)word, false);
            // A cancel between the two writes leaves bit 4 low.
            if (cancelToken.IsCancellationRequested)
            {
                return;
            }
            word |= Parameters.MaskBit4;
            Write(param6040, (ushort)word, false);
        }

        /// <summary>
        /// Does a read-modify-write of one bit at the given address and throws
        /// InvalidOperationException when the current value cannot be read. For example, 0x000F
        /// with MaskBit5 and true writes 0x002F.
        /// </summary>
        private void SetWordBit(IndexId address, bool value, int mask)
        {
            var param6040Read = ReadWithCache<ushort>(address);
            if (!param6040Read.HasValue)
            {
                throw new InvalidOperationException();
            }
            var word = (int?)param6040Read;
            if (value)
            {
                word |= mask;
            }
            else
            {
                word &= ~mask;
            }
            var param6040Write = ParameterManager.GetParameter(Device, address);
            Write(param6040Write, (ushort)word, false);
        }

        #region Condition Methods

        private bool IsControllerInhibited(ParameterId[] p)
        {
            // Each condition expects exactly one parameter, and Single throws if the array holds
            // none or several. This one passes while status bits 0 to 2 are not all set.
            return RunSingleParameterCondition<ushort>(p.Single(), val => !((val & Parameters.MaskBits012) == Parameters.MaskBits012));
        }

        private bool IsSwitchOnDisabled(ParameterId[] p)
        {
            return RunSingleParameterCondition<ushort>(p.Single(), val => (val & Parameters.MaskBit6) != 0);
        }

        private bool IsNoUndervoltageForStarting(ParameterId[] p)
        {
            // Passes unless the error code equals ValueUndervoltage exactly.
            return RunSingleParameterCondition<ushort>(p.Single(), val => !(val == Parameters.ValueUndervoltage));
        }

        private bool IsNoStoForStarting(ParameterId[] p)
        {
            // Status bit 15 must be set for this check to pass.
            return RunSingleParameterCondition<ushort>(p.Single(), val => (val & Parameters.MaskBit15) != 0);
        }

        private bool IsNoActiveErrorForStarting(ParameterId[] p)
        {
            return RunSingleParameterCondition<ushort>(p.Single(), val => (val & Parameters.MaskBit3) == 0);
        }

        private bool IsControllerEnabled(ParameterId[] p)
        {
            return RunSingleParameterCondition<ushort>(p.Single(), val => (val & Parameters.MaskBits012) == Parameters.MaskBits012);
        }

        private bool IsSwitchOnEnabled(ParameterId[] p)
        {
            return RunSingleParameterCondition<ushort>(p.Single(), val => (val & Parameters.MaskBit6) == 0);
        }

        /// <summary>
        /// The running checks use the same tests as their starting counterparts; only the
        /// precondition type differs.
        /// </summary>
        private bool IsNoUndervoltageForRunning(ParameterId[] p)
        {
            return RunSingleParameterCondition<ushort>(p.Single(), val => !(val == Parameters.ValueUndervoltage));
        }

        private bool IsNoStoForRunning(ParameterId[] p)
        {
            return RunSingleParameterCondition<ushort>(p.Single(), val => (val & Parameters.MaskBit15) != 0);
        }

        private bool IsNoActiveErrorForRunning(ParameterId[] p)
        {
            return RunSingleParameterCondition<ushort>(p.Single(), val => (val & Parameters.MaskBit3) == 0);
        }

        #endregion
    }
}
