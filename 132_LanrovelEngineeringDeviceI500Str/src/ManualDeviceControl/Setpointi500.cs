/*
 * Base manual-setpoint strategy for this device, driving one setpoint entirely through device
 * parameters. TakeControlAction clears the movement control word, writes 2 to keypad control and
 * waits until the active control source reports 9. RunAction writes the clamped target and
 * restarts the keep-alive counter. It then starts movement through the movement control word and
 * waits for device status 6. StopAction clears the movement control word again, and
 * RestoreDeviceState clears keypad control unless it already reads 1. Reads go through
 * ReadWithCache and writes through Write.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Lanrovel.Engineering.Configuration.Contracts;
using Lanrovel.Engineering.Parameter.Contracts;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts;
using Lanrovel.Engineering.DeviceStrategies.Strategies.ManualDeviceControl;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts;
using Lanrovel.Engineering.ManualDeviceControl.StrategyLibrary.DeviceI500;
using Lanrovel.Model.Device;
using DeviceParameter = Lanrovel.Engineering.Parameter.Contracts.Model.IParameter;

using System.Linq;

namespace Lanrovel.Engineering.DeviceI500.Strategies.ManualDeviceControl
{
  public abstract class Setpointi500 : SetpointBaseStrategy
    {
      /// <summary>
      /// Value written to the device by KeepAliveAction; RunAction sets it to 0 so the first
      /// keep-alive after a start writes 1.
      /// </summary>
      private int keepAliveCounter;
      protected Setpointi500(IParameterManager pm, IAxisDetector axes) : base(pm, axes)
        {
        }

        /// <summary>
        /// Takes the parameter manager from SystemManager and uses this device's own axis detector.
        /// </summary>
        protected Setpointi500() : this(SystemManager.GetService<IParameterManager>(), new AxisDetectori500())
        {
        }

        #region Properties

        public override double MaxRampValue
        {
            // Ramp values are offered in the range 0 to 3600, in RampUnit.
            get { return 3600; }
        }

        public override double MinRampValue
        {
            get { return 0; }
        }

        public override string RampUnit
        {
            get { return TextData.RampUnit; }
        }

        protected override IndexId StopMethodParameter
        {
            get { return Parameters.P2838_StopMethod; }
        }

        #endregion

        #region Public Methods

        public override TimeSpan GetKeepAliveInterval(int axisnumber)
        {
            // The timeout parameter is read as seconds; if it cannot be read, the interval falls
            // back to 1 second.
            var val = this.ReadWithCache<double>(Parameters.P2602_Timeout);
            var res = val ?? 1.0;
            return TimeSpan.FromSeconds(res);
        }

        public override double GetRampValue(int axisNumber)
        {
            // An unreadable ramp time is reported as 0.
            var val = this.ReadWithCache<double>(Parameters.P2602_RampTime);
            return val ?? 0;
        }

        public override string GetStopMethodDescription()
        {
            // Returns an empty string when the manager or the parameter is missing, but null when
            // the read gives no result or no value text.
            var param = ParameterManager?.GetParameter(Device, StopMethodParameter);
            if (param == null)
                return "";
            var res = ParameterManager.Read(param);
            return res?.ParameterValue?.ValueText;
        }

        public override double GetTargetSetpoint(int axisNumber)
        {
            var val = this.ReadWithCache<double>(SetpointTargetParameter);

            return val ?? 0;
        }

        public override bool IsSupported()
        {
            var bufP2602MovementControlWord = ParameterManager.GetParameter(Device, Parameters.P2602_MovementControlWord);
            // Supported only when the device exposes the movement control word and the cached
            // movement operation mode equals SetpointModeValue.
            if (bufP2602MovementControlWord != null)
            {
                var movementOperationMode = this.ReadWithCache<byte>(Parameters.P282B_MovementOperationMode);
                var isMovementOperationModeAsExpected = movementOperationMode == SetpointModeValue;
                return isMovementOperationModeAsExpected;
            }

            return false;
        }

        public override void OnUnexpectedStop(int axisNumber)
        {
          var keypadControl = ParameterManager.GetParameter(Device, Parameters.P2602_KeypadControl);
          // Writes 0 to keypad control, the same write RestoreDeviceState makes.
          Write(keypadControl, (byte)0, false);
        }

        public override void SetRampValue(int axisNumber, double value, CancellationToken cancelToken)
        {
            var ramptime = ParameterManager.GetParameter(Device, Parameters.P2602_RampTime);
            // The value is written as given; this method does not check it against MinRampValue or
            // MaxRampValue.
            Write(ramptime, value, false);
        }

        public override void SetTargetSetpoint(int axisNumber, double setpoint, CancellationToken cancelToken)

        {
            var parameter = ParameterManager.GetParameter(Device, SetpointTargetParameter);
            // Unlike RunAction, this write does not clamp the setpoint to the borders.
            Write(parameter, setpoint, false);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Yields two Optional and five Required preconditions, each testing one cached parameter
        /// value with a predicate. The device status word must lie between 3 and 9 inclusive, and
        /// the active control source must equal 9. In the CiA status word, bit 0x8 must be clear,
        /// while bits 0x10, 0x20 and 0x8000 (32768) must be set.
        /// </summary>
        protected override IEnumerable<IPrecondition> CreatePreconditions()
        {
            // Passes while the active control source reads anything other than 8.
            yield return new ParameterPrecondition(Guid.Parse("{A2605815-7DE0-45CB-897E-1CB3444A2949}"),
                                                   PreconditionType.Optional,
                                                   ids => RunSingleParameterCondition<byte>(ids.Single(), val => val != 8),
                                                   TextData.PreconditionKeypad, 0,
                                                   Parameters.P282B_ActiveControlSource);

            // Passes unless all three low bits are set. For example, CiA word 0x8037 fails this
            // optional check but meets every required bit test below, since 0x8 is clear and 0x10,
            // 0x20 and 0x8000 are set.
            yield return new ParameterPrecondition(Guid.Parse("{36B41F5A-5757-4E3D-8208-5DF604D0F193}"),
                                                   PreconditionType.Optional,
                                                   ids => RunSingleParameterCondition<ushort>(ids.Single(),
                                                                                    val =>
                                                                                    (val & 0x7) != 0x7),
                                                   TextData.PreconditionControllerInhibited, 0,
                                                   Parameters.P6041_DeviceStatusWordCia);

            //Controller is in a state in which it can be run.
            yield return
                new ParameterPrecondition(Guid.Parse("{702D7587-D2EB-4556-AF52-2C4D642AD29A}"),
                                          PreconditionType.Required,
                                          ids => RunSingleParameterCondition<byte>(ids.Single(), val => val >= 3 && val <= 9),
                                          TextData.PreconditionRunReadySwitchOn, 0,
                                          Parameters.P282A_DeviceStatusWord);

            //Operation mode is manual setpoint.
            yield return new ParameterPrecondition(Guid.Parse("{BFF7623D-14ED-4E0D-958A-7794EDC9D58F}"),
                                                   PreconditionType.Required,
                                                   ids => RunSingleParameterCondition<byte>(ids.Single(), val => val == 9),
                                                   TextData.PreconditionRunManualMode, 0,
                                                   Parameters.P282B_ActiveControlSource);

            //Device does not report bit 3 in CiA status word.
            yield return new ParameterPrecondition(Guid.Parse("{66F96229-5130-47D6-B376-41379E69DC93}"),
                                                   PreconditionType.Required,
                                                   ids => RunSingleParameterCondition<ushort>(ids.Single(), val => (val & 0x8) == 0),
                                                   TextData.PreconditionRunFault, 0,
                                                   Parameters.P6041_DeviceStatusWordCia);

            //Device reports bits 4 in CiA status word, so voltage is applied and pulses are not disabled.
            yield return new ParameterPrecondition(Guid.Parse("{646799C7-0AED-469B-941A-508DBB2AB905}"),
                                                   PreconditionType.Required,
                                                   ids => RunSingleParameterCondition<ushort>(ids.Single(), val => (val & 0x10) == 0x10),
                                                   TextData.PreconditionRunVoltage, 0,
                                                   Parameters.P6041_DeviceStatusWordCia);

            //Device reports bits 5 in CiA status word, so quick stop ramp is completeted.
            yield return new ParameterPrecondition(Guid.Parse("{7528C96A-CCC2-4D9D-9084-F01EE88C78BF}"),
                                                   PreconditionType.Required,
                                                   ids => RunSingleParameterCondition<ushort>(ids.Single(), val => (val & 0x20) == 0x20),
                                                   TextData.PreconditionRunQuickStop, 0,
                                                   Parameters.P6041_DeviceStatusWordCia);

            //Device reports bit 15 in CiA status word.
            yield return new ParameterPrecondition(Guid.Parse("{D02EAE59-0BF7-4654-B20D-177F37B75EC6}"),
                                                   PreconditionType.Required,
                                                   ids => RunSingleParameterCondition<ushort>(ids.Single(), val => (val & 32768) == 32768),
                                                   TextData.PreconditionRunSto, 0,
                                                   Parameters.P6041_DeviceStatusWordCia);
        }
        /// <summary>
        /// Returns the same fixed set of parameter ids for any axis, including the target, current
        /// and stop-method parameters.
        /// </summary>
        protected override IEnumerable<ParameterId> GetAllParameters(int axis)
        {
            return new IndexId[]
                {
                    Parameters.P2602_KeypadControl,
                    Parameters.P282B_MovementOperationMode,
                    Parameters.P282B_ActiveControlSource,
                    Parameters.P2602_RampTime,
                    Parameters.P6041_DeviceStatusWordCia,
                    Parameters.P282A_DeviceStatusWord,
                    SetpointTargetParameter,
                    SetpointCurrentParameter,
                    StopMethodParameter
                };
        }

        protected override bool GetIsRunning(int axis)
        {
            // Running means the status word reads exactly 6, the value RunAction waits for; a
            // value that cannot be read counts as not running.
            var val = this.ReadWithCache<byte>(Parameters.P282A_DeviceStatusWord);
            return val == 6;
        }

        protected override void KeepAliveAction(int axisNumber)
        {
          var keepaliveCounter = ParameterManager.GetParameter(Device, Parameters.P2602_KeepAliveCounter);
          // The counter steps 1, 2, …, 10000 and then wraps: 10000 becomes 10001, which resets to
          // 1, so 0 is never written here.
          keepAliveCounter++;
          if (keepAliveCounter > 10000)
          {
            keepAliveCounter = 1;
          }

          Write(keepaliveCounter, keepAliveCounter, false);
        }

        protected override void RestoreDeviceState()
        {
            // If keypad control already reads 1 the device is left unchanged; otherwise 0 is
            // written, also when the read gives no value.
            var bufP2602_KeypadControl = this.ReadWithCache<byte>(Parameters.P2602_KeypadControl);
            if (bufP2602_KeypadControl == 1)
            {
                return;
            }
            var keypadControl = ParameterManager.GetParameter(Device, Parameters.P2602_KeypadControl);
            Write(keypadControl, (byte)0, false);
        }

        protected override void RunAction(int axisNumber, double setpoint, CancellationToken token)
        {
            double high;
            double low;
            GetSetpointBorders(out low, out high);
            // Clamps the setpoint into the borders from GetSetpointBorders; with borders -50 to
            // 50, a request of 80 is written as 50 and -70 as -50.
            var newVal = Math.Min(Math.Max(setpoint, low), high);
            var setpointTarget = ParameterManager.GetParameter(Device, SetpointTargetParameter);
            Write(setpointTarget, newVal, false);

            // Resetting before the first keep-alive makes that call write 1.
            keepAliveCounter = 0;
            KeepAliveAction(axisNumber);
            var startup = ParameterManager.GetParameter(Device, Parameters.P2602_MovementControlWord);
            // Hands WaitForValue the movement control word, the value 1 and a condition that the
            // status word reads 6, the same test GetIsRunning uses.
            WaitForValue<byte, byte>(startup, Parameters.P282A_DeviceStatusWord, (byte) 1, val => val == 6, token);
        }

        protected override void StopAction(int axisNumber)
        {
            var startup = ParameterManager.GetParameter(Device, Parameters.P2602_MovementControlWord);
            // Writes 0 converted to the parameter's own value type when that type is known;
            // otherwise a plain int 0 is written.
            if (startup?.ValueDataType != null)
                Write(startup, Convert.ChangeType(0, startup.ValueDataType), false);
            else
                Write(startup, 0, false);
        }

        protected override void TakeControlAction(int axisNumber, CancellationToken cancelToken)
        {
            // The movement control word is cleared first, in the same way StopAction clears it,
            // before control is requested through the keypad parameter.
            var bufP2602MovementControlWord = ParameterManager.GetParameter(Device, Parameters.P2602_MovementControlWord);
            if (bufP2602MovementControlWord?.ValueDataType != null)
            {
                Write(
                    bufP2602MovementControlWord,
                    Convert.ChangeType(0, bufP2602MovementControlWord.ValueDataType), false);
            }
            else
            {
                Write(bufP2602MovementControlWord, 0, false);
            }

            var keypadControl = ParameterManager.GetParameter(Device, Parameters.P2602_KeypadControl);
            // Hands WaitForValue the keypad control parameter and the value 2, and waits until the
            // active control source reads 9. Cancelling the token ends the wait.
            WaitForValue<byte, byte>(keypadControl, Parameters.P282B_ActiveControlSource, (byte)2, val => val == 9,
                         cancelToken);
        }
        #endregion
    }
}
