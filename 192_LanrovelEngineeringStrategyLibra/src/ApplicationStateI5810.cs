#region Using directives

using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.ErrorTexts.Contracts.Services;
using Lanrovel.Engineering.Lxd.Common;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.SystemFacade;
using Lanrovel.Engineering.Strings;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

#endregion

namespace Lanrovel.Engineering.StrategyLibrary
{
    /// <summary>
    /// I5810 specific implementation of IApplicationState
    /// </summary>
    [StrategyComponent]
    public class ApplicationStateI5810: IApplicationState, IDeviceStrategy
    {
        #region Dependency injection

        /// <summary>
        /// Parameter communication
        /// </summary>
        [Dependency]
        public IParameterCommunication ParameterCommunication { get; set; }

        /// <summary>
        /// Parameter manager
        /// </summary>
        [Dependency]
        public IParameterManager ParameterManager { get; set; }

        /// <summary>
        /// Error text manager
        /// </summary>
        [Dependency]
        public IErrorTextManager ErrorTextManager { get; set; }

        #endregion

        #region Fields

        /// <summary>
        /// The index of the application parameter of the device
        /// </summary>
        private static readonly ParameterId _appParameterId = new IndexId(0x5810, 1); 

        #endregion

        #region IApplicationState Members

        /// <summary>
        /// Device
        /// </summary>
        public IDevice Device { get; set; }

        /// <summary>
        /// Object, which gives access to information about parameterization support
        /// </summary>
        public ApplicationStateAccess HasApplicationState
        {
            get
            {
                // The parameter is only looked up in the device description here; a missing entry
                // yields Unknown rather than NotAvailable, and nothing is read from the device.
                if (ParameterManager.GetParameter(Device, _appParameterId) == null)
                {
                    return ApplicationStateAccess.Unknown;
                }
                return ApplicationStateAccess.Available;
            }
        }

        /// <summary>
        /// Returns the current application state
        /// </summary>
        /// <returns>Result object containing the application state</returns>
        public IApplicationStateResult ReadApplicationState()
        {
            // Stays Unknown on every early return caused by a communication error, so callers can
            // tell a failed read from a real state.
            ApplicationState application = ApplicationState.Unknown;

            // Check, if TA number can be determined 
            var taCommand = ParameterCommunication.ReadUInt(Device, new IndexId(0x1018, 2));
            // The error object of the failed read is passed on unchanged with state Unknown.
            if (taCommand.HasError)
            {
                // Return, if no TA details can be read -> Indicates no TA details available
                return new ApplicationStateResult(application, taCommand.ErrorObject);
            }

            // A TA number of zero derived from the product code marks a basic device; the
            // application parameter is then never read.
            if (0 == SystemManager.GetService<IProductCode>().GetTANumberFromProductCode(taCommand.ResultObject))
            {
                return new ApplicationStateResult(ApplicationState.BasicDevice, null);
            }

            // Read parameter and check value
            var appCommand = ParameterCommunication.ReadUInt(Device, _appParameterId);
            if (appCommand.HasError)
            {
                return new ApplicationStateResult(application, appCommand.ErrorObject);
            }

            // Only the value 1 means Application; every other value, including 0, is reported as
            // Recipe.
            if (1 == appCommand.ResultObject)
            {
                application = ApplicationState.Application;
            }
            else
            {
                application = ApplicationState.Recipe;
            }
            return new ApplicationStateResult(application, null);
        }

        /// <summary>
        /// Sets the application state
        /// </summary>
        /// <param name="applicationState">Application state</param>
        /// <returns>Application state</returns>
        public IApplicationStateResult SetApplicationState(ApplicationState applicationState)
        {
            // The requested state is ignored and nothing is written; the call only returns the
            // state as read from the device.
            return ReadApplicationState();
        }
        #endregion
    }
}
