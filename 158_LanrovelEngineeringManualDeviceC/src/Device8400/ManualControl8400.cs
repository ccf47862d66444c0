using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.DeviceStrategies.Strategies.ManualDeviceControl;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.RotationIndication;
using Lanrovel.Engineering.Parameter.Contracts.Services;

namespace Lanrovel.Engineering.ManualDeviceControl.StrategyLibrary.Device8400
{
    /// <summary>
    /// Implementation of <see cref="IManualControl" /> for the device 8400.
    /// </summary>
    [StrategyComponent]
    public class ManualControl8400 : ManualControlBaseStrategy
    {
        /// <summary>
        /// The fallback keep alive time.
        /// The timeout parameter is not found.
        /// [ms]
        /// </summary>
        private const ushort FallbackKeepAliveMilliseconds = 500;

        /// <summary>
        /// The fallback ramp.
        /// The ramp parameter is not found or not readable.
        /// [s]
        /// </summary>
        private const double FallbackRampSeconds = 2;

        /// <summary>
        /// The keep alive fear factor.
        /// </summary>
        private const double KeepAliveFearFactor = 0.7;

        /// <summary>
        /// The minimum keep alive time.
        /// [ms]
        /// </summary>
        private const ushort MinKeepAliveMilliseconds = 50;

        /// <summary>
        /// Some operations require to ignore the ControllerInhibited state before they are started.
        /// </summary>
        private bool disableCheckInhibitController;

        /// <summary>
        /// The keep alive value.
        /// </summary>
        private ushort keepAliveValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="ManualControl8400" /> class.
        /// </summary>
        public ManualControl8400()
            : base(SystemManager.GetService<IParameterManager>(), new AxisDetector8400())
        {
        }

        /// <summary>
        /// Gets the <see cref="ElectricalUnit" />.
        /// </summary>
        public override string ElectricalUnit => "A";

        /// <summary>
        /// Gets the <see cref="MaxSpeed" />.
        /// </summary>
        public override double MaxSpeed => 100.0;

        /// <summary>
        /// Gets the <see cref="MinSpeed" />.
        /// </summary>
        public override double MinSpeed => -100.0;

        /// <summary>
        /// Gets the <see cref="SpeedUnit" />.
        /// </summary>
        public override string SpeedUnit => "%";

        /// <summary>
        /// Gets a value indicating whether [supports electrical current].
        /// </summary>
        public override bool SupportsElectricalCurrent => false;

        /// <summary>
        /// Gets the preset <see cref="SpeedValues" />.
        /// </summary>
        public override double[] SpeedValues { get; } = { -20.0, -10.0, -5.0, -2.0, -1.0, 0.0, 1.0, 2.0, 5.0, 10.0, 20.0 };

        /// <summary>
        /// Gets the electrical current. Not supported by this device, always 0.
        /// </summary>
        /// <param name="axis">The axis number.</param>
        /// <returns>The current.</returns>
        public override double GetElectricalCurrent(int axis)
        {
            return 0;
        }

        /// <summary>
        /// Gets the maximum electrical current. Not supported by this device, always 0.
        /// </summary>
        /// <param name="axis">The axis number.</param>
        /// <returns>The maximum current.</returns>
        public override double GetElectricalMaxCurrent(int axis)
        {
            return 0;
        }

        /// <summary>
        /// <para>Common method to abstract the Keep Alive mechanism from the user.</para>
        /// <para>Every Run action is required to implement that method to return that specific time.</para>
        /// </summary>
        /// <param name="axisnumber">The axis number.</param>
        /// <returns>
        ///     The maximum allowed time to call the Keep Alive function.
        ///     If the strategy is not in Runing mode, the result is not defined.
        /// </returns>
        public override TimeSpan GetKeepAliveInterval(int axisnumber)
        {
            // Scales the device timeout by 0.7 so a keep alive lands before the device timeout
            // expires; with the 500 ms fallback the interval is 350 ms, and with the 50 ms floor
            // it is 35 ms.
            return TimeSpan.FromMilliseconds(this.GetKeepAliveMilliseconds() * KeepAliveFearFactor);
        }

        /// <summary>
        /// <para>
        ///     Handles an unexpected stop: sends a keep alive, switches the manual control off
        ///     and enables the controller inhibit check again.
        /// </para>
        /// </summary>
        /// <param name="axisNumber">The axis number.</param>
        public override void OnUnexpectedStop(int axisNumber)
        {
            // The keep alive goes out first, so the device still sees a live link while the mode
            // is switched off.
            this.KeepAliveAction(axisNumber);
            this.Write(this.ParameterManager.GetParameter(this.Device, Parameters.ManualControlOnOff), (ushort)Value_ManualControlOnOff.Off, false);
            // Cleared after the write so the runtime inhibit warning applies again on the next
            // start.
            this.disableCheckInhibitController = false;
        }

        /// <summary>
        /// <para>Creates the preconditions of the manual control.</para>
        /// </summary>
        /// <returns>Returns all conditions.</returns>
        protected override IEnumerable<IPrecondition> CreatePreconditions()
        {
            // The errors block a start, while the warnings only inform. Each condition reads
            // exactly one parameter, because its handler calls Single() on the list it receives.
            yield return new ParameterPrecondition(new Guid("D170C834-38F7-4891-8891-9465585A719D"), PreconditionType.Error, this.OnConditionIsControllerInhibited, TextData.PreconditionControllerInhibited, 0, Parameters.ParameterC150);
            yield return new ParameterPrecondition(new Guid("1FD7D017-B25B-4B76-86FD-9C1BA629B2B0"), PreconditionType.Error, this.OnConditionRemoteControlIsNotActive, TextData.PreconditionNoRemoteControl, 0, Parameters.ManualControlOnOff);
            // While a run is being set up this check is forced to true by
            // disableCheckInhibitController, so the inhibit the run writes itself does not count
            // against it.
            yield return new ParameterPrecondition(new Guid("13C06DB6-BB0D-4ED6-916E-98FBD7B1C9CF"), PreconditionType.Warning, this.OnConditionRuntimeIsControllerInhibited, TextData.PreconditionControllerInhibitedSoftware, 0, Parameters.ControllerInhibitStatus);
            yield return new ParameterPrecondition(new Guid("1025787D-7237-4371-82E4-D27B41061979"), PreconditionType.Warning, this.OnConditionNoError, TextData.PreconditionNoError, 0, Parameters.ErrorState);
            yield return new ParameterPrecondition(new Guid("8163A1CA-D392-4C63-ADD6-73C35784FB0C"), PreconditionType.Warning, this.OnConditionIsFirstBitNotSet, TextData.PreconditionHardware, 0, Parameters.ControllerInhibitStatus);
        }

        /// <summary>
        /// <para>Gets all parameters.</para>
        /// </summary>
        /// <param name="axis">The axis number.</param>
        /// <returns>The <see cref="IEnumerable{ParameterId}"/>.</returns>
        protected override IEnumerable<ParameterId> GetAllParameters(int axis)
        {
            // Lists every parameter read or written during manual control. RampSeconds is not
            // included, although StopAction reads it.
            return new[] { Parameters.ControllerInhibit, Parameters.ErrorState, Parameters.ManualControlActive, Parameters.ManualControlOnOff, Parameters.ControllerInhibitStatus, Parameters.ParameterC150, Parameters.Speed, Parameters.Timeout };
        }

        /// <summary>
        /// <para>Action for IsRunning mode.</para>
        /// </summary>
        /// <param name="axis">The axis number.</param>
        /// <returns>Indication for the mode set into the device at runtime.</returns>
        protected override bool GetIsRunning(int axis)
        {
            // Running requires bit 0x80 of C150 to be clear and the manual mode to be set to
            // Controller.
            return ((this.ReadWithCache<ushort>(Parameters.ParameterC150) & 0x80) == 0)
                    && (this.ReadWithCache<ushort>(Parameters.ManualControlOnOff) == (ushort)Value_ManualControlOnOff.Controller);
        }

        /// <summary>
        /// <para>Optional action to implement the KeepAlive functionality. Called by the base class.</para>
        /// <para>The call is background aware.</para>
        /// </summary>
        /// <param name="axisNumber">The axis number.</param>
        protected override void KeepAliveAction(int axisNumber)
        {
            // The counter stays within 1..10000 and wraps from 10000 back to 1. It is set to 0
            // only by RunAction, so the first value written is 1.
            this.keepAliveValue++;
            if (this.keepAliveValue > 10000)
            {
                this.keepAliveValue = 1;
            }

            var parameter = this.ParameterManager.GetParameter(this.Device, Parameters.ManualControlActive);
            // A changing value is written on every call, so each keep alive differs from the one
            // before it.
            this.Write(parameter, this.keepAliveValue, false);
        }

        /// <summary>
        /// <para>Restore snapshot.</para>
        /// </summary>
        protected override void RestoreDeviceState()
        {
            this.disableCheckInhibitController = false;
        }

        /// <summary>
        /// <para>Movement action. Called by the base class.</para>
        /// </summary>
        /// <param name="axisNumber">The axis number.</param>
        /// <param name="speed">The speed value.</param>
        /// <param name="token">The cancellation token.</param>
        protected override void RunAction(int axisNumber, double speed, CancellationToken token)
        {
            // Cancellation is checked between device writes, so a cancelled run leaves off after
            // the last completed write.
            if (token.IsCancellationRequested)
            {
                return;
            }

            // Set before any write, so the runtime inhibit precondition does not trip on the
            // states this sequence produces.
            this.disableCheckInhibitController = true;

            // Manual mode must be on before the keep alive and the speed are written, because
            // GetIsRunning tests for this value.
            this.Write(this.ParameterManager.GetParameter(this.Device, Parameters.ManualControlOnOff), (ushort)Value_ManualControlOnOff.Controller, false);
            if (token.IsCancellationRequested)
            {
                return;
            }

            // Resets the counter so every run starts its keep alive sequence at 1.
            this.keepAliveValue = 0;
            this.KeepAliveAction(axisNumber);
            if (token.IsCancellationRequested)
            {
                return;
            }

            this.SetSpeedAction(axisNumber, speed, token);
            if (token.IsCancellationRequested)
            {
                return;
            }

            // Written last, after mode, keep alive and speed are in place.
            this.Write(this.ParameterManager.GetParameter(this.Device, Parameters.ControllerInhibit), (byte)Value_ControllerInhibit.NoInhibit, false);
        }

        /// <summary>
        /// Set Current not supported by this device
        /// </summary>
        /// <param name="axisNumber">The axis number.</param>
        /// <param name="current">The electrical current value.</param>
        /// <param name="token">The cancellation token.</param>
#pragma warning disable S1172 // Unused method parameters should be removed
#pragma warning disable RCS1163
        protected override void SetCurrentAction(int axisNumber, double current, CancellationToken token)
#pragma warning restore RCS1163
#pragma warning restore S1172 // Unused method parameters should be removed
        {
        }

        /// <summary>
        /// <para>Optional action to implement the SetSpeed functionality. Called by the base class.</para>
        /// </summary>
        /// <param name="axisNumber">The axis number.</param>
        /// <param name="current">The speed value in percent.</param>
        /// <param name="token">The cancellation token.</param>
        protected override void SetSpeedAction(int axisNumber, double current, CancellationToken token)
        {
            if (token.IsCancellationRequested)
            {
                return;
            }

            var parameter_speed = this.ParameterManager.GetParameter(this.Device, Parameters.Speed);
            // Percent is scaled by 100 before the cast, so 12.34 % becomes 1234. A negative speed
            // is kept as its signed 16-bit two's complement pattern.
            ushort speed = unchecked((ushort)(short)Math.Round(current * 100));
            // Unlike the other writes in this class, this one passes true.
            this.Write(parameter_speed, speed, true);
        }

        /// <summary>
        /// <para>Stop action. Called by the base class.</para>
        /// </summary>
        /// <param name="axisNumber">The axis number.</param>
        protected override void StopAction(int axisNumber)
        {
            double rampseconds;
            try
            {
                // The ramp read can return null or throw; either way 2 s is used.
                rampseconds = this.ReadWithCache<double>(Parameters.RampSeconds) ?? FallbackRampSeconds;
            }
            catch
            {
                rampseconds = FallbackRampSeconds;
            }

            // The inhibit is released before speed 0 is written. This is the same value
            // TakeControlAction writes.
            this.Write(this.ParameterManager.GetParameter(this.Device, Parameters.ControllerInhibit), (byte)Value_ControllerInhibit.NoInhibit, false);

            // Slow down to stop
            this.SetSpeedAction(axisNumber, 0, CancellationToken.None);

            // Wait the ramp time + keep alive...
            TimeSpan keepAlive = this.GetKeepAliveInterval(axisNumber);
            // Keep alives cover the whole ramp; for a 2 s ramp and a 350 ms interval,
            // Ceiling(5.71) gives 6 steps, about 2.1 s in total.
            int steps = Convert.ToInt32(Math.Ceiling(rampseconds / keepAlive.TotalSeconds));
            for (int i = 0; i < steps; i++)
            {
                this.KeepAliveAction(axisNumber);
                // Blocks the calling thread for the full ramp duration.
                System.Threading.Thread.Sleep(keepAlive);
            }

            // One more keep alive after the last sleep, so the link is still alive when the mode
            // is switched off.
            this.KeepAliveAction(axisNumber);

            // Clear modes - Quick stop should disable the mode..
            this.Write(this.ParameterManager.GetParameter(this.Device, Parameters.ManualControlOnOff), (ushort)Value_ManualControlOnOff.Off, false);
            // Cleared only after the mode is off, the same as in OnUnexpectedStop.
            this.disableCheckInhibitController = false;
        }

        /// <summary>
        /// <para>Take control. Called by the base class.</para>
        /// </summary>
        /// <param name="axisNumber">The axis number.</param>
        /// <param name="token">The cancellation token.</param>
#pragma warning disable S1172 // Unused method parameters should be removed
#pragma warning disable RCS1163
        protected override void TakeControlAction(int axisNumber, CancellationToken token)
#pragma warning restore RCS1163
#pragma warning restore S1172 // Unused method parameters should be removed
        {
            // Writes only the inhibit release; the axis and the token are not used.
            this.Write(this.ParameterManager.GetParameter(this.Device, Parameters.ControllerInhibit), (byte)Value_ControllerInhibit.NoInhibit, false);
        }

        /// <summary>
        /// Gets the keep alive time in milliseconds from the device.
        /// </summary>
        /// <returns>The keep alive time.</returns>
        private double GetKeepAliveMilliseconds()
        {
            try
            {
                ushort? timeout = this.ReadWithCache<ushort>(Parameters.Timeout);
                // A timeout that is read is raised to at least 50 ms; a null read falls back to
                // 500 ms.
                return Math.Max(MinKeepAliveMilliseconds, timeout ?? FallbackKeepAliveMilliseconds);
            }
            catch
            {
                // A failed read also yields 500 ms, so the keep alive interval always has a value.
                return FallbackKeepAliveMilliseconds;
            }
        }

        /// <summary>
        /// Check if the controller is inhibited.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns><see langword="true" /> if the controller is inhibited; otherwise, <see langword="false" />.</returns>
        private bool OnConditionIsControllerInhibited(ParameterId[] parameters)
        {
            ushort? state = this.ReadWithCache<ushort>(parameters.Single());
            // A null read makes the comparison false, so an unreadable C150 does not count as
            // inhibited.
            return (state & 0x0080) == 0x0080;
        }

        /// <summary>
        /// Check if the first bit is not set.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns>Indication if device has the first bit.</returns>
        private bool OnConditionIsFirstBitNotSet(ParameterId[] parameters)
        {
            ushort? state = this.ReadWithCache<ushort>(parameters.Single());
            // A null read makes the comparison false, so the hardware warning is not raised when
            // the value is unreadable.
            return (state & 0x01) == 0;
        }

        /// <summary>
        /// Check if no error.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns>Indication if device has an error.</returns>
        private bool OnConditionNoError(ParameterId[] parameters)
        {
            ushort? errorState = this.ReadWithCache<ushort>(parameters.Single());
            // Bits 0x01 and 0x40 both count as an error. A null read yields false, the same result
            // as an error.
            return (errorState & (0x01 | 0x40)) == 0;
        }

        /// <summary>
        /// Check if Remote Control is not active.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns>Indication if remote control is active.</returns>
        private bool OnConditionRemoteControlIsNotActive(ParameterId[] parameters)
        {
            ushort? c150 = this.ReadWithCache<ushort>(parameters.Single());
            // A null read counts as not equal, so an unreadable C150 is treated as remote control
            // not active.
            return c150 != (ushort)Value_ParameterC150.Controller;
        }

        /// <summary>
        /// Check if the controller is inhibited.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns><see langword="true" /> if the controller is inhibited; otherwise, <see langword="false" />.</returns>
        private bool OnConditionRuntimeIsControllerInhibited(ParameterId[] parameters)
        {
            // Short-circuits to true while a run sequence is in progress, without reading the
            // device.
            if (this.disableCheckInhibitController)
            {
                return true;
            }

            ushort? state = this.ReadWithCache<ushort>(parameters.Single());
            // Bit 0x20 of the inhibit status marks the software inhibit; a null read yields false.
            return (state & 0x20) == 0x20;
        }
    }
}
