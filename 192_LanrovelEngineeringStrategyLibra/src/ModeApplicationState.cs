/*
 * Reads and switches the running state of a controller's application through code 2108 alone.
 * Reading maps the value 10000 to Running and 20000 to Stopped. Switching writes the same two
 * values to that code in one step, without polling for completion. Device must be set before
 * either method is called.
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
    /// Implementation of ApplicationState for C2108
    /// </summary>
    [StrategyComponent]
    public class ModeApplicationState :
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
            // Stays Unknown on a read error and for any value other than the two below, e.g.
            // 15000.
            ApplicationState applicationState = ApplicationState.Unknown;

            IResult<ParameterId, uint> command = ParameterCommunication.ReadUInt(Device, new CodeId(2108, 0));
            if (command.HasError)
            {
                return new ApplicationStateResult(applicationState, command.ErrorObject);
            }

            // The whole 32-bit value is compared exactly; no bits are masked.
            switch (command.ResultObject)
            {
                case 10000:
                    applicationState = ApplicationState.Running;
                    break;

                case 20000:
                    applicationState = ApplicationState.Stopped;
                    break;
            }

            return new ApplicationStateResult(applicationState, null);
        }

        /// <summary>
        /// <see cref="Lanrovel.Engineering.Device.Contracts.Strategies.IApplicationState.SetApplicationState"/>
        /// </summary>
        public IApplicationStateResult SetApplicationState(ApplicationState applicationState)
        {
            uint command;

            // The values written are the same ones ReadApplicationState maps back: 10000 for
            // Running and 20000 for Stopped.
            if (applicationState == ApplicationState.Running)
            {
                command = 10000;
            }
            else if (applicationState == ApplicationState.Stopped)
            {
                command = 20000;
            }
            else
            {
                // Other requested states are echoed back without writing to the device and without
                // an error.
                return new ApplicationStateResult(applicationState, null);
            }

            // A single write with no follow-up read, so success only means the write was accepted,
            // not that the state has been confirmed.
            IResult<ParameterId, bool> commandResult = this.ParameterCommunication.WriteUInt(this.Device, new CodeId(2108, 0), command);
            if (commandResult.HasError)
            {
                // On a write error the requested state is still returned, together with the
                // communication error.
                return new ApplicationStateResult(applicationState, commandResult.ErrorObject);
            }

            return new ApplicationStateResult(applicationState, null);
        }
        #endregion
    }
}
