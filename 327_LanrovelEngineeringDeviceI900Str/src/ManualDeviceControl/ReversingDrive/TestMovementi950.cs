/*
 * Runs a reversing-drive test movement by reading and writing device parameters. TakeControlAction
 * saves the control selection, the quick-stop bit and the drive mode, switches the mode and stops
 * the drive. Run writes the requested revolutions and speed, sets the direction, steps the control
 * word through three states and then writes the start flag. StopAction zeroes speed and start and
 * waits for the drive to stop; RestoreDeviceState then writes the saved values back.
 * resetEventStopped is shared state: running-status checks set or reset it, and StopAction waits
 * on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.DeviceStrategies.Strategies.ManualDeviceControl;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.ReversingDrive;
using Lanrovel.Engineering.Parameter;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;

namespace Lanrovel.Engineering.DeviceI900.Strategies.ManualDeviceControl.ReversingDrive
{
    public class TestMovementi950 : RemoteBaseStrategy, ITestMovement
    {
        /// <summary>
        /// Starts signaled, so StopAction does not wait when nothing was ever seen running. It is
        /// reset only when GetIsRunning(axis) sees the drive running, and set again when the drive
        /// is seen stopped, on an unexpected stop, or in TakeControlAction.
        /// </summary>
        private readonly ManualResetEventSlim resetEventStopped;

        /// <summary>
        /// Holds the values captured by TakeControlAction, which RestoreDeviceState writes back. It
        /// also holds the requested speed and revolutions from the setters, which Run and
        /// KeepAliveAction write to the device again.
        /// </summary>
        private readonly DeviceStateInfo savedValues;

        public TestMovementi950()
            : this(SystemManager.GetService<IParameterManager>(), new AxisDetectori950())
        { }

        protected TestMovementi950(IParameterManager pm, IAxisDetector axes)
            : base(pm, axes)
        {
            this.savedValues = new DeviceStateInfo();
            this.resetEventStopped = new ManualResetEventSlim(true);
        }

        public event EventHandler<SpeedChangedEventArgs> SpeedChanged;

        public int GetConfiguredSpeed()
        {
            lock (this.ActionLock)
            {
                // A parameter with no value reads as 0 instead of null.
                return this.ReadWithCache<int>(Parameters.P2921Sub3Speed) ?? 0;
            }
        }

        /// <summary>
        /// Takes no lock, unlike the other getters. The speed comes from P2DD3Sub1Speed, not from
        /// the configured P2921Sub3Speed, and the running flag uses the private check, so
        /// resetEventStopped is not touched.
        /// </summary>
        public bool GetIsRunning(out int speed)
        {
            speed = this.ReadWithCache<int>(Parameters.P2DD3Sub1Speed) ?? 0;
            return this.GetIsRunning();
        }

        public override TimeSpan GetKeepAliveInterval(int axisNumber)
        {
            // Every 3 seconds KeepAliveAction writes the requested speed again.
            return TimeSpan.FromSeconds(3);
        }

        public void GetRevolutionBorders(out double min, out double max)
        {
            min = 1;
            max = 1;

            // If the revolution parameter has no linear-value option, both borders stay at 1.
            if (!(this.ParameterManager.GetParameter(this.Device, Parameters.P2921Sub2Rev).Option is ILinearValue lv))
            {
                return;
            }

            // Only a limit whose boxed value is a double is taken. For example, HighLimit 10.0
            // with no LowLimit gives min 1 and max 10.
            if (lv.HighLimit?.Value is double high)
            {
                max = high;
            }

            if (lv.LowLimit?.Value is double low)
            {
                min = low;
            }
        }

        public float GetRevolutions()
        {
            lock (this.ActionLock)
            {
                return this.ReadWithCache<float>(Parameters.P2921Sub2Rev) ?? 0;
            }
        }

        public void GetSpeedBorders(out int min, out int max)
        {
            // These defaults stay in place unless the option is a linear value. Only limits whose
            // boxed value is an int replace them, so a double limit leaves -60 or 60 unchanged.
            min = -60;
            max = 60;
            if (!(this.ParameterManager.GetParameter(this.Device, Parameters.P2DD3Sub1Speed).Option is ILinearValue lv))
            {
                return;
            }

            if (lv.HighLimit?.Value is int high)
            {
                max = high;
            }

            if (lv.LowLimit?.Value is int low)
            {
                min = low;
            }
        }

        public bool IsSupported()
        {
            lock (this.ActionLock)
            {
                // The feature counts as supported when the device defines the start parameter at
                // all.
                return this.ParameterManager.GetParameter(this.Device, Parameters.P2921Sub1Start) != null;
            }
        }

        public override void OnUnexpectedStop(int axisNumber)
        {
            this.Write(this.ParameterManager.GetParameter(this.Device, Parameters.P2921Sub1Start), (byte)0);
            // Setting the event lets a StopAction that is waiting return at once instead of
            // running out its 30 seconds.
            this.resetEventStopped.Set();
        }

        public void Run(int axisNumber, CancellationToken cancelToken)
        {
            // Links a fresh run cancellation source with the caller's token. Cancelling either one
            // stops the sequence at the next check, before the start flag is written.
            CancellationToken rcToken = CancellationTokenSource.CreateLinkedTokenSource(this.RecreateRunCancelSource(), cancelToken).Token;
            if (rcToken.IsCancellationRequested)
            {
                return;
            }

            lock (this.ActionLock)
            {
                // Writes the stored revolutions and speed before starting, so the movement uses
                // the last values set through the setters rather than whatever the device
                // currently holds.
                this.Write(this.ParameterManager.GetParameter(this.Device, Parameters.P2921Sub2Rev), this.savedValues.RequestedRevolutions);
                this.Write(this.ParameterManager.GetParameter(this.Device, Parameters.P2921Sub3Speed), this.savedValues.RequestedSpeed);
                if (rcToken.IsCancellationRequested)
                {
                    return;
                }

                // Write Direction first, before the actual start command
                this.Write(this.ParameterManager.GetParameter(this.Device, Parameters.P2822Sub1), (byte)1);
                if (rcToken.IsCancellationRequested)
                {
                    return;
                }

                // Wait for Operation_enabled and no Quickstop and no PositionMode
                IParameter p = this.ParameterManager.GetParameter(this.Device, Parameters.P6040ControlWord);
                // Writes control word 6, then 7, then 15, waiting after each until the low five
                // status bits (mask 0x1F) equal 0x11, 0x13 and 0x17 in turn. For example, status
                // 0x0237 masked gives 0x17 and satisfies the last step.
                this.WaitForValue(p, Parameters.P6041Status, (ushort)6, v => (v & 0b011111) == 0x11, rcToken);
                this.WaitForValue(p, Parameters.P6041Status, (ushort)7, v => (v & 0b011111) == 0x13, rcToken);
                this.WaitForValue(p, Parameters.P6041Status, (ushort)15, v => (v & 0b011111) == 0x17, rcToken);

                // Start is written only after all three waits, while ActionLock is still held.
                this.Write(this.ParameterManager.GetParameter(this.Device, Parameters.P2921Sub1Start), (byte)1);
            }
        }

        public void SetConfiguredSpeed(int value)
        {
            lock (this.ActionLock)
            {
                // The value is stored before it is written, so Run and KeepAliveAction write the
                // same speed again later.
                this.savedValues.RequestedSpeed = value;
                this.Write(this.ParameterManager.GetParameter(this.Device, Parameters.P2921Sub3Speed), value);
            }
        }

        public void SetRevolutions(float value)
        {
            lock (this.ActionLock)
            {
                // The value is stored so that Run writes it again before each start.
                this.savedValues.RequestedRevolutions = value;
                this.Write(this.ParameterManager.GetParameter(this.Device, Parameters.P2921Sub2Rev), value);
            }
        }

        public void TriggerNextMovement()
        {
            lock (this.ActionLock)
            {
                // Unlike Run, this only writes the start flag. It does not write revolutions,
                // speed or direction again and does not step the control word.
                this.Write(this.ParameterManager.GetParameter(this.Device, Parameters.P2921Sub1Start), (byte)1);
            }
        }

        void ITestMovement.Unsubscribe()
        {
            this.Unsubscribe();
        }

        protected override IEnumerable<IPrecondition> CreatePreconditions()
        {
            // Each status condition reads the single id in ids; Single throws if there is not
            // exactly one. This first check returns false when the low three status bits are all
            // set. For example, 0x0007 & 0x07 equals 7, so it yields false.
            yield return new ParameterPrecondition(
             clientId: Guid.Parse("3E398D2E-EE1E-4CF0-972E-5A7247895013"),
             type: PreconditionType.Error,
             condition: ids => this.RunSingleParameterCondition<ushort>(ids.Single(), val => (val & 0x07) != 0x07),
             textId: TextData.PreconditionControllerInhibited,
             axisNumber: 0,
             parameters: Parameters.P6041Status);

            yield return new ParameterPrecondition(
                clientId: Guid.Parse("8D9FA35A-088B-45CD-BDF1-F786AAC9256C"),
                type: PreconditionType.Error,
                condition: ids => this.RunSingleParameterCondition<ushort>(ids.Single(), val => (val & 0x10) != 0),
                textId: TextData.PreconditionNoUndervoltage,
                axisNumber: 0,
                parameters: Parameters.P6041Status);

            yield return new ParameterPrecondition(
                clientId: Guid.Parse("DAFABB38-83FC-49D1-AAE9-708AAB8FC7AE"),
                type: PreconditionType.Error,
                condition: ids => this.RunSingleParameterCondition<ushort>(ids.Single(), val => (val & 0x8000) != 0),
                textId: TextData.PreconditionNoSto,
                axisNumber: 0,
                parameters: Parameters.P6041Status);

            yield return new ParameterPrecondition(
                clientId: Guid.Parse("F42E345F-3E7F-44AC-A995-A8615D4381E3"),
                type: PreconditionType.Error,
                condition: ids => this.RunSingleParameterCondition<ushort>(ids.Single(), val => (val & 0x8) == 0),
                textId: TextData.PreconditionForRunningNoActiveError,
                axisNumber: 0,
                parameters: Parameters.P6041Status);

            // The undervoltage, STO and active-error checks are repeated here with Warning type,
            // using the same masks as the Error entries above.
            yield return new ParameterPrecondition(
                clientId: Guid.Parse("C5A2CA47-2262-485B-942D-963E9B5195CA"),
                type: PreconditionType.Warning,
                condition: ids => this.RunSingleParameterCondition<ushort>(ids.Single(), val => (val & 0x10) != 0),
                textId: TextData.PreconditionNoUndervoltage,
                axisNumber: 0,
                parameters: Parameters.P6041Status);

            yield return new ParameterPrecondition(
                clientId: Guid.Parse("D77B1CFE-D9C4-428C-8576-4E6A4DDF956A"),
                type: PreconditionType.Warning,
                condition: ids => this.RunSingleParameterCondition<ushort>(ids.Single(), val => (val & 0x8000) != 0),
                textId: TextData.PreconditionNoSto,
                axisNumber: 0,
                parameters: Parameters.P6041Status);

            yield return new ParameterPrecondition(
               clientId: Guid.Parse("E4F2B50A-93B6-4494-9D46-1862694EB627"),
               type: PreconditionType.Warning,
               condition: ids => this.RunSingleParameterCondition<ushort>(ids.Single(), val => (val & 0x8) == 0),
               textId: TextData.PreconditionForRunningNoActiveError,
               axisNumber: 0,
               parameters: Parameters.P6041Status);

            // Passes the three torque-limit ids to ConditionTorqueLimits, which needs all three.
            yield return new ParameterPrecondition(
                            clientId: Guid.Parse("735BD5D2-B7DE-4989-9BF4-E7FDDB8D2F56"),
                            type: PreconditionType.Warning,
                            condition: this.ConditionTorqueLimits,
                            textId: TextData.PreconditionTorqueSet,
                            axisNumber: 0,
                            Parameters.P60E0TorqueLimit,
                            Parameters.P60E1TorqueLimit,
                            Parameters.P6072TorqueLimit);
        }

        /// <summary>
        /// The axis argument is ignored, so every axis reports the same twelve parameters.
        /// </summary>
        protected override IEnumerable<ParameterId> GetAllParameters(int axis)
        {
            yield return Parameters.P6041Status;
            yield return Parameters.P2824Pdo;
            yield return Parameters.P6040ControlWord;
            yield return Parameters.P2822Sub1;
            yield return Parameters.P2825Mode;
            yield return Parameters.P2921Sub1Start;
            yield return Parameters.P2921Sub2Rev;
            yield return Parameters.P2921Sub3Speed;
            yield return Parameters.P2DD3Sub1Speed;
            yield return Parameters.P60E0TorqueLimit;
            yield return Parameters.P60E1TorqueLimit;
            yield return Parameters.P6072TorqueLimit;
        }

        /// <summary>
        /// Keeps resetEventStopped in step with each status check. StopAction's wait ends once a
        /// check like this sees the drive stopped, or when OnUnexpectedStop or TakeControlAction
        /// sets the event.
        /// </summary>
        protected override bool GetIsRunning(int axis)
        {
            bool result = this.GetIsRunning();
            if (!result)
            {
                this.resetEventStopped.Set();
            }
            else
            {
                this.resetEventStopped.Reset();
            }

            return result;
        }

        protected override void KeepAliveAction(int axisNumber)
        {
            // Sends the requested speed again each keep-alive interval; StopAction writes 0 to the
            // same parameter when stopping.
            this.Write(this.ParameterManager.GetParameter(this.Device, Parameters.P2921Sub3Speed), this.savedValues.RequestedSpeed);
        }

        protected override void OnNotification(IParameterResult parameterResult)
        {
            ParameterId id = parameterResult?.Parameter?.Id;

            // A null result or parameter gives a null id, which matches none of the three ids, so
            // the notification is ignored.
            if (id != Parameters.P2DD3Sub1Speed && id != Parameters.P6041Status && id != Parameters.P2921Sub1Start)
            {
                return;
            }

            int speed = this.ReadWithCache<int>(Parameters.P2DD3Sub1Speed) ?? 0;
            // Uses the private check, so notifications report the running state without touching
            // resetEventStopped.
            bool running = this.GetIsRunning();

            this.SpeedChanged?.Invoke(this, new SpeedChangedEventArgs(running, speed));
        }

        /// <summary>
        /// Steps run in this order: stop, restore the quick-stop bit, restore the drive mode,
        /// restore the control selection, then set direction 1.
        /// </summary>
        protected override void RestoreDeviceState()
        {
            // Stop device
            this.Write(this.ParameterManager.GetParameter(this.Device, Parameters.P2921Sub1Start), (byte)0);

            // Restore QuickStop
            int oldControlWord = this.ReadWithCache<ushort>(Parameters.P6040ControlWord) ?? default(ushort);
            // Only bit 2 (0x4) of the current control word changes. For example, 0x000F with a
            // saved false becomes 0x000B and is written; if the bit already matches, nothing is
            // written.
            int newControlWord = oldControlWord;
            if (this.savedValues.ControlWordP6040QuickStop)
            {
                // restore QuickStop
                newControlWord |= 0b00100;
            }
            else
            {
                // remove QuickStop
                newControlWord &= ~0b00100;
            }

            if (newControlWord != oldControlWord)
            {
                IParameter controlParameter = this.ParameterManager.GetParameter(this.Device, Parameters.P6040ControlWord);
                this.Write(controlParameter, newControlWord);
            }

            // Writes the mode saved in TakeControlAction, undoing the switch to 0x11.
            this.Write(this.ParameterManager.GetParameter(this.Device, Parameters.P2825Mode), this.savedValues.DriveModeSelectionValue);
            this.Write(this.ParameterManager.GetParameter(this.Device, Parameters.P2824Pdo), this.savedValues.ControlSelectionValueP2824);

            // set init Direction
            this.Write(this.ParameterManager.GetParameter(this.Device, Parameters.P2822Sub1), (byte)1);
        }

        protected override void StopAction(int axisNumber)
        {
            // Stop motor
            this.Write(this.ParameterManager.GetParameter(this.Device, Parameters.P2921Sub3Speed), 0);
            // Speed is zeroed before start is cleared.
            this.Write(this.ParameterManager.GetParameter(this.Device, Parameters.P2921Sub1Start), (byte)0);

            // Wait until device is really stopped and has quit QuickStop
            this.resetEventStopped.Wait(TimeSpan.FromSeconds(30));
            IParameter controlParameter = this.ParameterManager.GetParameter(this.Device, Parameters.P6040ControlWord);
            // Writes control word 0 and waits with no cancellation until the low three status bits
            // are not all set. For example, 0x0027 & 7 = 7 keeps it waiting, while 0x0021 & 7 = 1
            // ends the wait.
            this.WaitForValue(controlParameter, Parameters.P6041Status, (ushort)0, v => (v & 0b111) != 0x7, CancellationToken.None);
        }

        protected override void TakeControlAction(int axisNumber, CancellationToken cancelToken)
        {
            if (cancelToken.IsCancellationRequested)
            {
                // When already cancelled, nothing is saved or written.
                return;
            }

            this.resetEventStopped.Set();
            IndexId statusId = Parameters.P6041Status;

            // wait for no predefined sequence is running
            this.savedValues.ControlSelectionValueP2824 = this.ReadWithCache<byte>(Parameters.P2824Pdo) ?? default(byte);
            // With value 0 for P2824Pdo, this waits until status bit 0x100 is set, or until
            // cancelToken is cancelled.
            this.WaitForValue(this.ParameterManager.GetParameter(this.Device, Parameters.P2824Pdo), statusId, (byte)0, v => (v & 0x100) > 0, cancelToken);

            // save old parameters
            int oldp6040 = this.ReadWithCache<ushort>(Parameters.P6040ControlWord) ?? default(ushort);
            // Only the quick-stop bit (0x4) of the control word is kept; RestoreDeviceState
            // rebuilds just that bit.
            this.savedValues.ControlWordP6040QuickStop = (oldp6040 & 0x4) > 0;
            this.savedValues.DriveModeSelectionValue = this.ReadWithCache<byte>(Parameters.P2825Mode) ?? default(byte);

            // switch to "MTDirect - Manual commands"
            this.Write(this.ParameterManager.GetParameter(this.Device, Parameters.P2825Mode), (byte)0x11);

            // stop device
            this.Write(this.ParameterManager.GetParameter(this.Device, Parameters.P2921Sub1Start), (byte)0);

            // init Direction
            this.Write(this.ParameterManager.GetParameter(this.Device, Parameters.P2822Sub1), (byte)0);
        }

        /// <summary>
        /// Drops ids the device does not define, then reads the rest, treating a missing value as
        /// 0. Only three defined parameters that are all nonzero give true. For example, two
        /// defined parameters give false, and values 50, 0 and 80 give false.
        /// </summary>
        private bool ConditionTorqueLimits(ParameterId[] parameters)
        {
            double[] values = parameters.Where(p => this.ParameterManager.GetParameter(this.Device, p) != null).ToArray().Select(p => this.ReadWithCache<double>(p) ?? 0).ToArray();
            if (values.Length == 3)
            {
                return values.All(p => p != 0);
            }

            return false;
        }

        private bool GetIsRunning()
        {
            // The mask 0x1007 requires status bits 0–2 set and bit 12 clear, and start must read
            // 1. For example, 0x0027 counts as running and 0x1027 does not. A null status or start
            // compares unequal, so it counts as not running.
            return (this.ReadWithCache<ushort>(Parameters.P6041Status) & 0b1000000000111) == 0b111
                   && this.ReadWithCache<byte>(Parameters.P2921Sub1Start) == 1;
        }
    }
}
