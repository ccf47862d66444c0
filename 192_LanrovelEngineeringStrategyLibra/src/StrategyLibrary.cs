/*
 * Device strategy components that keep controller state, protection state and application state in
 * step with device parameters. The observation classes list the parameter IDs they want through
 * ParametersToObserve and turn each reported value into a state notification on an injected
 * service. The IControllerState classes read the enable/inhibit state on demand, and set it by
 * sending a command or writing a value to the device. Services marked [Dependency] are filled in
 * by Unity property injection, while Device has no such attribute and must be assigned before any
 * method runs. The classes share no state beyond these properties.
 */
namespace Lanrovel.Engineering.StrategyLibrary
{
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using System;
    using System.Collections.Generic;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using Lanrovel.Model.Device;
    using Microsoft.Practices.Unity;
    using Lanrovel.Engineering.Device.Contracts.Strategies;
    using Lanrovel.Engineering.Parameter.Contracts.Services;
    using Lanrovel.Engineering.ErrorTexts.Contracts.Services;
    using System.Globalization;
    using Lanrovel.Engineering.Password.Contracts.Services;
    using Lanrovel.Engineering.Password.Contracts.Model;
    using System.Linq.Expressions;
    using IControllerState = Lanrovel.Engineering.Device.Contracts.Strategies.IControllerState;
    using IApplicationState = Lanrovel.Engineering.Device.Contracts.Services.IApplicationState;

    /// <summary>
    /// Observes codes 150 and 507 and forwards controller and protection state. Both notification
    /// services are dereferenced without a null check, so they must be injected before any value
    /// arrives.
    /// </summary>
    [StrategyComponent]
    public class CodeObservationC150C507Sub1 : IParameterObservation
    {
        [Dependency]
        public Lanrovel.Engineering.Device.Contracts.Services.IControllerState ControllerStateNotification { get; set; }

        [Dependency]
        public IPasswordManager ProtectionStateNotification { get; set; }

        /// <summary>
        /// Not marked [Dependency], so Unity leaves it unset; it is passed along with every
        /// notification and must be assigned by whoever creates the strategy.
        /// </summary>
        public IDevice Device { get; set; }

        public ICollection<ParameterId> ParametersToObserve
        {
            // A new list is built on every read, so a caller that changes the returned collection
            // does not alter what later reads return.
            get { return new List<ParameterId> { new CodeId(150, 0), new CodeId(507, 1) }; }
        }

        public void NotifyObservedValueChanged(ParameterId parameterId, IParameterValue parameterValue)
        {
            // Only CodeId keys are handled; any other ParameterId type, or null, makes the method
            // return without notifying.
            CodeId codeId = parameterId as CodeId;
            if (codeId == null)
            {
                return;
            }
            if (codeId.Code == 150)
            {
                // Bit 7 (mask 128) set means Inhibit and clear means Enabled: 130 (128 + 2) gives
                // Inhibit, 2 gives Enabled. Convert.ToUInt16 throws if the value is not numeric or
                // lies outside 0..65535, and that exception leaves this method.
                ControllerState controllerstate = (Convert.ToUInt16(parameterValue.DeviceValue, CultureSettings.RegionalSettings) & 128) == 128 ? ControllerState.Inhibit : ControllerState.Enabled;
                this.ControllerStateNotification.NotifyControllerStateChanged(this.Device, controllerstate);
            }
            else if (codeId.Code == 507)
            {
                ushort value = Convert.ToUInt16(parameterValue.DeviceValue, CultureSettings.RegionalSettings);
                // Any of the low three bits set counts as Protected, so this equals (value & 0x07)
                // != 0: 4 gives Protected, 8 gives NotProtected.
                ProtectionState protectionstate = (value & 0x01) != 0 || (value & 0x02) != 0 || (value & 0x04) != 0 ? ProtectionState.Protected : ProtectionState.NotProtected;
                this.ProtectionStateNotification.NotifyProtectionStateChanged(this.Device, protectionstate);
            }
        }
    }

    [StrategyComponent]
    public class Parameter200Observation : IParameterObservation
    {
        public IDevice Device { get; set; }

        public ICollection<ParameterId> ParametersToObserve
        {
            get { return new List<ParameterId> { new CodeId(200, 0) }; }
        }

        public void NotifyObservedValueChanged(ParameterId parameterId, IParameterValue parameterValue)
        {
           
        }
    }

    [StrategyComponent]
    public class CodeObservationC3 : IParameterObservation
    {
        public IDevice Device { get; set; }

        public ICollection<ParameterId> ParametersToObserve
        {
            get { return new List<ParameterId> { new CodeId(3, 0) }; }
        }

        public void NotifyObservedValueChanged(ParameterId parameterId, IParameterValue parameterValue)
        {
         }
    }

    /// <summary>
    /// Maps the text of code 620 to an ApplicationState and reports it through
    /// ApplicationStateNotification.
    /// </summary>
    [StrategyComponent]
    public class ApplicationStateObserver : IParameterObservation
    {
        [Dependency]
        public IApplicationState ApplicationStateNotification { get; set; }

        public IDevice Device { get; set; }

        public ICollection<ParameterId> ParametersToObserve
        {
            get { return new List<ParameterId> { new CodeId(620, 0) }; }
        }

        public void NotifyObservedValueChanged(ParameterId parameterId, IParameterValue parameterValue)
        {
            CodeId codeId = parameterId as CodeId;
            if (codeId == null)
            {
                return;
            }
            if (codeId.Code == 620)
            {
                ApplicationState applicationState = ApplicationState.Unknown;
                // The value is compared as an invariant-culture string with exact, case-sensitive
                // matches. Any other text keeps Unknown, and Unknown is still sent to the
                // notification service rather than being dropped.
                switch (Convert.ToString(parameterValue.DeviceValue, CultureInfo.InvariantCulture))
                {
                    case "PLC_STATE_RUNNING":
                        applicationState = ApplicationState.Running;
                        break;
                    case "PLC_STATE_STOP":
                        applicationState = ApplicationState.Stopped;
                        break;
                }
                this.ApplicationStateNotification.NotifyApplicationStateChanged(this.Device, applicationState);
            }
        }
    }

    /// <summary>
    /// Reads the state from bit 7 of code 150 and sets it by running a C2Command9400 with a numeric
    /// command.
    /// </summary>
    [StrategyComponent]
    public class ControllerStateC2 : IControllerState
    {
        [Dependency]
        public IParameterCommunication ParameterCommunication { get; set; }

        [Dependency]
        public IErrorTextManager ErrorTextManager { get; set; }

        public IDevice Device { get; set; }

        public bool HasControllerState
        {
            get { return true; }
        }

        public IControllerStateResult ReadControllerState()
        {
            // Stays Unknown when the read fails, and the read's error object travels back with it.
            ControllerState controllerstate = ControllerState.Unknown;

            IResult<ParameterId, ushort> result = this.ParameterCommunication.ReadUShort(this.Device, new CodeId(150, 0));
            // HasError is checked before ResultObject is used, so the bit test runs only on a
            // value that was read without error.
            if (result.HasError)
            {
                return new ControllerStateResult(controllerstate, result.ErrorObject);
            }

            controllerstate = (result.ResultObject & 128) == 128 ? ControllerState.Inhibit : ControllerState.Enabled;
            return new ControllerStateResult(controllerstate, null);
        }

        public IControllerStateResult SetControllerState(ControllerState controllerState)
        {
            uint command;
            // Enabled maps to command 42 and Inhibit to 41; these values go to
            // C2Command9400.Execute unchanged.
            if (controllerState == ControllerState.Enabled)
            {
                command = 42;
            }
            else if (controllerState == ControllerState.Inhibit)
            {
                command = 41;
            }
            else
            {
                // Any other requested state returns at once with that same state and no error, and
                // nothing is sent to the device.
                return new ControllerStateResult(controllerState, null);
            }
            // A new command object is made for each call, so no command state carries over between
            // calls.
            C2Command9400 c2Command = new C2Command9400(this.Device, this.ParameterCommunication);
            if (!c2Command.Execute(command, this.ErrorTextManager))
            {
                // On failure the result reports Unknown, not the requested state, together with
                // the command's ErrorObject.
                return new ControllerStateResult(ControllerState.Unknown, c2Command.ErrorObject);
            }

            return new ControllerStateResult(controllerState, null);
        }
    }

    /// <summary>
    /// Reads exactly like ControllerStateC2, but sets the state through C2Command8400, and no error
    /// text manager is involved.
    /// </summary>
    [StrategyComponent]
    public class ControllerStateC2Sub16 : IControllerState
    {
        [Dependency]
        public IParameterCommunication ParameterCommunication { get; set; }
        
        public IDevice Device { get; set; }

        public bool HasControllerState
        {
            get { return true; }
        }

        public IControllerStateResult ReadControllerState()
        {
            ControllerState controllerState = ControllerState.Unknown;

            IResult<ParameterId, ushort> result = this.ParameterCommunication.ReadUShort(this.Device, new CodeId(150, 0));
            if (result.HasError)
            {
                return new ControllerStateResult(controllerState, result.ErrorObject);
            }

            controllerState = (result.ResultObject & 128) == 128 ? ControllerState.Inhibit : ControllerState.Enabled;
            return new ControllerStateResult(controllerState, null);
        }

        public IControllerStateResult SetControllerState(ControllerState controllerState)
        {
            // The byte 1 enables and 0 inhibits; 16 is passed as the first argument of Execute on
            // every call.
            byte command;
            if (controllerState == ControllerState.Enabled)
            {
                command = 1;
            }
            else if (controllerState == ControllerState.Inhibit)
            {
                command = 0;
            }
            else
            {
                return new ControllerStateResult(controllerState, null);
            }
            C2Command8400 c2Command = new C2Command8400(this.Device, this.ParameterCommunication);
            if (!c2Command.Execute(16, command))
            {
                return new ControllerStateResult(ControllerState.Unknown, c2Command.ErrorObject);
            }

            return new ControllerStateResult(controllerState, null);
        }
    }

    /// <summary>
    /// Reads from code 150 like the C2 strategies, but sets the state by a plain uint write to code
    /// 40 with no command object.
    /// </summary>
    [StrategyComponent]
    public class ControllerStateByParameter40 : IControllerState
    {
        [Dependency]
        public IParameterCommunication ParameterCommunication { get; set; }

        public IDevice Device { get; set; }

        public bool HasControllerState
        {
            get { return true; }
        }

        public IControllerStateResult ReadControllerState()
        {
            ControllerState controllerState = ControllerState.Unknown;

            var result = this.ParameterCommunication.ReadUShort(this.Device, new CodeId(150, 0));
            if (result.HasError)
            {
                return new ControllerStateResult(controllerState, result.ErrorObject);
            }

            controllerState = (result.ResultObject & 128) == 128 ? ControllerState.Inhibit : ControllerState.Enabled;
            return new ControllerStateResult(controllerState, null);
        }

        public IControllerStateResult SetControllerState(ControllerState controllerState)
        {
            uint command;
            // Enabled writes 10000 and Inhibit writes 0; other states return early without a
            // write.
            if (controllerState == ControllerState.Enabled)
            {
                command = 10000;
            }
            else if (controllerState == ControllerState.Inhibit)
            {
                command = 0;
            }
            else
            {
                return new ControllerStateResult(controllerState, null);
            }

            var result = this.ParameterCommunication.WriteUInt(this.Device, new CodeId(40, 0), command);

            // A write error turns the result into Unknown carrying the write's ErrorObject.
            if (result.HasError)
            {
                return new ControllerStateResult(ControllerState.Unknown, result.ErrorObject);
            }

            return new ControllerStateResult(controllerState, null);
        }
    }

    /// <summary>
    /// Works through IParameterManager with IndexId values rather than raw reads. Here bit 2 (mask
    /// 4) set means Enabled, which is the reverse polarity of the code 150 check.
    /// </summary>
    [StrategyComponent]
    public class ControllerStateI2822Sub1 : IControllerState
    {
        [Dependency]
        public IParameterManager ParameterManager { get; set; }

        public IDevice Device { get; set; }

        public bool HasControllerState
        {
            get { return true; }
        }

        public IControllerStateResult ReadControllerState()
        {
            ControllerState controllerState = ControllerState.Unknown;

            // A missing parameter or a null read result yields Unknown, built with only the state
            // argument.
            IParameter parameter = this.ParameterManager.GetParameter(this.Device, new IndexId(24641, 0));
            if (parameter == null)
            {
                return new ControllerStateResult(controllerState);
            }

            IParameterResult readResult = this.ParameterManager.Read(parameter);
            if (readResult == null)
            {
                return new ControllerStateResult(controllerState);
            }

            if (readResult.HasError)
            {
                return new ControllerStateResult(controllerState, readResult.Error);
            }
            // Example: 5 (4 + 1) has bit 2 set and gives Enabled; 8 gives Inhibit. Conversion uses
            // the invariant culture, and a non-numeric value throws from Convert.ToUInt16.
            controllerState = (Convert.ToUInt16(readResult.ParameterValue.DeviceValue, CultureInfo.InvariantCulture) & 4) == 4 ? ControllerState.Enabled : ControllerState.Inhibit;
            return new ControllerStateResult(controllerState);
        }

        public IControllerStateResult SetControllerState(ControllerState controllerState)
        {
            // The new value is written as the text "1" or "0" and parsed against the parameter's
            // definition, so the write goes through the manager's own type conversion.
            string newValue;
            if (controllerState == ControllerState.Enabled)
            {
                newValue = "1";
            }
            else if (controllerState == ControllerState.Inhibit)
            {
                newValue = "0";
            }
            else
            {
                return new ControllerStateResult(controllerState);
            }
            // The write targets IndexId(10274, 1), a different index from the one read at 24641.
            IParameter parameter = this.ParameterManager.GetParameter(this.Device, new IndexId(10274, 1));
            if (parameter == null)
            {
                return new ControllerStateResult(ControllerState.Unknown, "Parameter not found");
            }

            IParseResult parseResult = this.ParameterManager.Parse(parameter, newValue, CultureInfo.InvariantCulture);
            // A null parse result and an unsuccessful one are treated alike; each failing step
            // returns Unknown with its own message text.
            if (parseResult == null || !parseResult.Successful)
            {
                return new ControllerStateResult(ControllerState.Unknown, "Parsing parameter value failed");
            }

            // The parsed Value, not the raw string, is handed to Write.
            IParameterResult writeResult = this.ParameterManager.Write(parseResult.Value);
            if (writeResult == null)
            {
                return new ControllerStateResult(ControllerState.Unknown, "Writing parameter value failed");
            }

            if (writeResult.HasError)
            {
                return new ControllerStateResult(ControllerState.Unknown, writeResult.Error);
            }
            return new ControllerStateResult(controllerState);
        }
    }

    /// <summary>
    /// Reads like ControllerStateI2822Sub1 through IParameterManager, but writes a numeric command
    /// to IndexId(10274, 0) through IParameterCommunication, so both services must be injected.
    /// </summary>
    [StrategyComponent]
    public class ControllerStateI900 : IControllerState
    {
        [Dependency]
        public IParameterCommunication ParameterCommunication { get; set; }

        [Dependency]
        public IParameterManager ParameterManager { get; set; }

        public IDevice Device { get; set; }

        public bool HasControllerState
        {
            get { return true; }
        }

        public IControllerStateResult ReadControllerState()
        {
            ControllerState controllerState = ControllerState.Unknown;

            IParameter parameter = this.ParameterManager.GetParameter(this.Device, new IndexId(24641, 0));
            if (parameter == null)
            {
                return new ControllerStateResult(controllerState);
            }

            IParameterResult readResult = this.ParameterManager.Read(parameter);
            if (readResult == null)
            {
                return new ControllerStateResult(controllerState);
            }

            if (readResult.HasError)
            {
                return new ControllerStateResult(controllerState, readResult.Error);
            }
            controllerState = (Convert.ToUInt16(readResult.ParameterValue.DeviceValue, CultureInfo.InvariantCulture) & 4) == 4 ? ControllerState.Enabled : ControllerState.Inhibit;
            return new ControllerStateResult(controllerState);
        }

        public IControllerStateResult SetControllerState(ControllerState controllerState)
        {
            uint command;
            // Enabled sends 52 and Inhibit sends 51.
            if (controllerState == ControllerState.Enabled)
            {
                command = 52;
            }
            else if (controllerState == ControllerState.Inhibit)
            {
                command = 51;
            }
            else
            {
                return new ControllerStateResult(controllerState);
            }

            // Unlike ControllerStateI2822Sub1, this write skips Parse and sends the uint directly.
            IResult<ParameterId, bool> result = this.ParameterCommunication.WriteUInt(this.Device, new IndexId(10274, 0), command);
            if (result.HasError)
            {
                return new ControllerStateResult(ControllerState.Unknown, result.ErrorObject);
            }
            return new ControllerStateResult(controllerState);
        }
    }

    /// <summary>
    /// Reads the state the same way as ControllerStateI900, from bit 2 of IndexId(24641, 0).
    /// </summary>
    [StrategyComponent]
    public class ControllerStateI900R08 : IControllerState
    {

        [Dependency]
        public IParameterManager ParameterManager { get; set; }

        public IDevice Device { get; set; }

        public bool HasControllerState
        {
            get { return true; }
        }

        public IControllerStateResult ReadControllerState()
        {
            ControllerState controllerState = ControllerState.Unknown;

            IParameter parameter = this.ParameterManager.GetParameter(Device, new IndexId(24641, 0));
            if (parameter == null)
            {
                return new ControllerStateResult(controllerState);
            }

            IParameterResult readResult = this.ParameterManager.Read(parameter);
            if (readResult == null)
            {
                return new ControllerStateResult(controllerState);
            }

            if (readResult.HasError)
            {
                return new ControllerStateResult(controllerState, readResult.Error);
            }
            controllerState = (Convert.ToUInt16(readResult.ParameterValue.DeviceValue, CultureInfo.InvariantCulture) & 4) == 4 ? ControllerState.Enabled : ControllerState.Inhibit;
            return new ControllerStateResult(controllerState);
        }

        public IControllerStateResult SetControllerState(ControllerState controllerState)
        {
            // Every request, whatever its argument, returns Unknown and makes no device call.
            return new ControllerStateResult(ControllerState.Unknown);
        }
    }
}
