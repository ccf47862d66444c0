/*
 * Reads and switches the running state of a controller's application through class-2 codes.
 * Reading fetches code 155 once and maps one bit to Running or Stopped. Switching maps the
 * requested state to a command number and hands it to C2Command9400, which writes it and polls
 * until the device reports completion, a device error or a timeout. Both methods use the injected
 * ParameterCommunication and the Device set by the caller, so Device must be assigned before
 * either is called.
 */
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ErrorTexts.Contracts.Services;
using Microsoft.Practices.Unity;

// ReSharper disable once CheckNamespace
namespace Lanrovel.Engineering.StrategyLibrary
{
    /// <summary>
    /// Implementation of ApplicationState for C2
    /// </summary>
    [StrategyComponent]
    public class ApplicationStateC2 :
        IApplicationState
    {
        #region Properties

        /// <summary>
        /// <see cref="Lanrovel.Engineering.Parameter.Contracts.Services.IParameterCommunication"/>
        /// </summary>
        [Dependency]
        public IParameterCommunication ParameterCommunication { get; set; }

        /// <summary>
        /// <see cref="Lanrovel.Engineering.ErrorTexts.Contracts.Services.IErrorTextManager"/>
        /// </summary>
        [Dependency]
        public IErrorTextManager ErrorTextManager { get; set; }

        /// <summary>
        /// <see cref="Lanrovel.Model.Device.IDevice"/>
        /// </summary>
        public IDevice Device { get; set; }

        #endregion

        #region ApplicationState implementation

        /// <summary>
        /// <see cref="Lanrovel.Engineering.Device.Contracts.Strategies.IApplicationState.HasApplicationState"/>
        /// </summary>
        public ApplicationStateAccess HasApplicationState
        {
            get { return ApplicationStateAccess.ReadWrite; }
        }

        /// <summary>
        /// <see cref="Lanrovel.Engineering.Device.Contracts.Strategies.IApplicationState.ReadApplicationState()"/>
        /// </summary>
        public IApplicationStateResult ReadApplicationState()
        {
            // Stays Unknown when the read fails, so callers get no guessed state alongside the
            // error.
            ApplicationState applicationState = ApplicationState.Unknown;

            IResult<ParameterId, ushort> command = this.ParameterCommunication.ReadUShort(this.Device, new CodeId(155, 0));
            if (command.HasError)
            {
                return new ApplicationStateResult(applicationState, command.ErrorObject);
            }

            // Only the bit with mask 2048 (0x0800) is tested; e.g. a reading of 0x0A05 has it set
            // and gives Running, while 0x0205 gives Stopped, whatever the other bits hold.
            if ((command.ResultObject & 2048) == 2048)
            {
                applicationState = ApplicationState.Running;
            }
            else
            {
                applicationState = ApplicationState.Stopped;
            }

            return new ApplicationStateResult(applicationState, null);
        }

        /// <summary>
        /// <see cref="Lanrovel.Engineering.Device.Contracts.Strategies.IApplicationState.SetApplicationState"/>
        /// </summary>
        public IApplicationStateResult SetApplicationState(ApplicationState applicationState)
        {
            uint command;

            // Only Running and Stopped map to a command; the comments name 31 and 32 as PLC start
            // and stop.
            if (applicationState == ApplicationState.Running)
            {
                command = 31; // START PLC 
            }
            else if (applicationState == ApplicationState.Stopped)
            {
                command = 32; // STOP PLC 
            }
            else
            {
                // Any other requested state, such as Unknown, is echoed back without contacting
                // the device and without an error.
                return new ApplicationStateResult(applicationState, null);
            }

            // Built with the two-argument constructor, so the executor polls code 3 rather than
            // code 8 for completion, and this call blocks while it polls.
            C2Command9400 commandExecutor = new C2Command9400(this.Device, this.ParameterCommunication);
            if (commandExecutor.Execute(command, this.ErrorTextManager) == false)
            {
                // On failure the reported state is Unknown, and the error object is the
                // communication error, a text such as Abort or Timeout, or what ErrorTextManager
                // returns for the device code.
                return new ApplicationStateResult(ApplicationState.Unknown, commandExecutor.ErrorObject);
            }

            return new ApplicationStateResult(applicationState, null);
        }
        #endregion
    }
}
