using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Microsoft.Practices.Unity;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Services;

namespace Lanrovel.Engineering.DeviceC5x0.Strategies.DeviceStrategies
{
    /// <summary>
    /// read write application state of all device -i5810  I2022 
    /// </summary>
    internal class ApplicationStateI5810I2022 : IApplicationState
    {

        #region Dependencies

        [Dependency]
        public IParameterManager ParameterManager { get; set; }

        [Dependency]
        public IParameterCommunication ParameterCommunication { get; set; }

        [Dependency]
        public IDeviceCommands DeviceCommands { get; set; }

        #endregion
        #region IDeviceStat Members
        /// <summary>
        /// Sets or gets the device
        /// </summary>
        public IDevice Device { get; set; }
        #endregion

        /// <summary>
        /// Gets whether the device has the Application State or not.
        /// </summary>
        public ApplicationStateAccess HasApplicationState
        {
            get
            {
                // Without the state parameter 22544/1 there is no state access. Write access needs
                // both stop commands, 8226/44 and 8226/45.
                if (ParameterManager.GetParameter(Device, new IndexId(22544, 1)) == null)
                {
                    return ApplicationStateAccess.None;
                }
                IParameter appStopCommand = ParameterManager.GetParameter(Device, new IndexId(8226, 44));
                IParameter forceAppStopCmd = ParameterManager.GetParameter(Device, new IndexId(8226, 45));
                if (appStopCommand != null && forceAppStopCmd != null)
                {
                    return ApplicationStateAccess.ReadWrite;
                }
                return ApplicationStateAccess.Read;
            }
        }

        /// <summary>
        /// Read application state from the device
        /// </summary>
        /// <returns> Returns an object of type IApplicationStateResult with information about application state</returns>
        public IApplicationStateResult ReadApplicationState()
        {
            ApplicationState applicationState = ApplicationState.Unknown;
            var readResult = ParameterCommunication.ReadByte(Device, new IndexId(22544, 1));
            if (readResult.HasError)
            {
                return new ApplicationStateResult(applicationState, readResult.ErrorObject);
            }
            // Only byte value 1 means started; any other value, including unknown codes, is
            // reported as stopped.
            applicationState = (readResult.ResultObject == 1) ? ApplicationState.Running : ApplicationState.Stopped;
            return new ApplicationStateResult(applicationState);
        }

        /// <summary>
        /// Sets the application state of of the device
        /// </summary>
        /// <returns> Returns an object of type IApplicationStateResult with information about application state</returns>
        public IApplicationStateResult SetApplicationState(ApplicationState applicationState)
        {
            IDeviceCommand command = null;
            // Starting is done as an application restart. Any other requested state sends no
            // command and is reported as successful.
            if (applicationState == ApplicationState.Running)
            {
                command = DeviceCommands.CreateDeviceCommand(Device, DeviceCommand.StartApplicationCommand);
            }
            else if (applicationState == ApplicationState.Stopped)
            {
                command = DeviceCommands.CreateDeviceCommand(Device, DeviceCommand.StopApplicationCommand);
            }

            if (command != null)
            {
                if (command.Execute())
                {
                    return new ApplicationStateResult(applicationState);
                }
                return new ApplicationStateResult(applicationState, command.ErrorObject);
            }

            return new ApplicationStateResult(applicationState);
        }
    }
}
