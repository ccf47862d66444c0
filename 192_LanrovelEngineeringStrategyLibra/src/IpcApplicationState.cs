/*
 * Reads and switches the running state of a controller's application through code 620 and the C18
 * command channel. Reading fetches code 620 as text and maps two exact strings to Running or
 * Stopped. Switching maps the requested state to a command and hands it to C18CommandIPC, which
 * writes it to code 18 and polls code 19 until done, error or timeout. Device must be set before
 * either method is called, and SetApplicationState blocks while the command is polled.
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
    /// Implementation of ApplicationState for C18
    /// </summary>
    [StrategyComponent]
    public class IpcApplicationState :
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
            // Left as Unknown on a read error and for texts that match neither state.
            ApplicationState applicationState = ApplicationState.Unknown;

            IResult<ParameterId, string> command = this.ParameterCommunication.ReadString(this.Device, new CodeId(620, 0));
            if (command.HasError)
            {
                return new ApplicationStateResult(applicationState, command.ErrorObject);
            }

            string result = command.ResultObject;
            // A null or empty reply gives Unknown, with the reply itself handed back in the error
            // slot.
            if (string.IsNullOrEmpty(result))
            {
                return new ApplicationStateResult(applicationState, command.ResultObject);
            }
            // Matching is exact and case-sensitive; any other text gives Unknown with no error.
            switch (result)
            {
                case "PLC_STATE_RUNNING":
                    applicationState = ApplicationState.Running;
                    break;

                case "PLC_STATE_STOP":
                    applicationState = ApplicationState.Stopped;
                    break;
            }

            return new ApplicationStateResult(applicationState, null);
        }

        /// <summary>
        /// <see cref="Lanrovel.Engineering.Device.Contracts.Strategies.IApplicationState.SetApplicationState(ApplicationState)"/>
        /// </summary>
        public IApplicationStateResult SetApplicationState(ApplicationState applicationState)
        {
            ushort command;

            // Only Running and Stopped map to a command; the comments name 512 and 513 as PLC run
            // and stop.
            if (applicationState == ApplicationState.Running)
            {
                command = 512; // PLC_CMD_RUN
            }
            else if (applicationState == ApplicationState.Stopped)
            {
                command = 513; // PLC_CMD_STOP
            }
            else
            {
                // Other requested states are echoed back without a device write and without an
                // error.
                return new ApplicationStateResult(applicationState, null);
            }

            C18CommandIPC commandExecutor = new C18CommandIPC(this.Device, this.ParameterCommunication);
            if (commandExecutor.Execute(command) == false)
            {
                // On failure the state becomes Unknown and the executor's error object is passed
                // on, such as a communication error or the text Failed or Timeout.
                return new ApplicationStateResult(ApplicationState.Unknown, commandExecutor.ErrorObject);
            }

            return new ApplicationStateResult(applicationState, null);
        }
        #endregion
    }
}
