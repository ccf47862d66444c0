namespace Lanrovel.Engineering.ApplicationLogic.Contracts.Services
{
    using System.Collections.Generic;

    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Model.Device;

    /// <summary>
    /// Facade of the offline data for specific devices.
    /// </summary>
    [Service]
    public interface IOfflineDeviceFacade
    {
        /// <summary>
        /// Determines whether the device supports additional properties.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns><c>true</c> if supports additional properties, otherwise <c>false</c>.</returns>
        bool SupportsProperties(IDevice device);

        /// <summary>
        /// Gets the password of the device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>The device password.</returns>
        string GetDevicePassword(IDevice device);

        /// <summary>
        /// Sets the password of the device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="devicePassword">The device password.</param>
        void SetDevicePassword(IDevice device, string devicePassword);

        /// <summary>
        /// Gets the save all parameter.
        /// </summary>
        /// <param name="device">The device.</param>
        bool GetSaveAllParameter(IDevice device);

        /// <summary>
        /// Sets the save all parameter.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        void SetSaveAllParameter(IDevice device, bool value);

        /// <summary>
        /// Gets the excluded parameter groups.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>The <see cref="ParameterGroups"/>.</returns>
        ParameterGroups GetExcludedParameterGroups(IDevice device);

        /// <summary>
        /// Sets the excluded parameter groups.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="excludedParameterGroups">The excluded parameter groups.</param>
        void SetExcludedParameterGroups(IDevice device, ParameterGroups excludedParameterGroups);

        /// <summary>
        /// Gets the invalid parameter values.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>Invalid parameter values</returns>
        IList<IParameterValue> GetInvalidParameterValues(IDevice device);

        /// <summary>
        /// Sets the invalid parameter values to default.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>List of fixed parameters</returns>
        IList<IParameterValue> SetInvalidParameterValuesToDefault(IDevice device);
    }

    /// <summary>
    /// Represents the groups of additional properties  a device could have.
    /// </summary>
    [System.Flags]
    public enum ParameterGroups
    {
        /// <summary>
        /// Flags enum: values combine with bitwise OR, so each member must be a distinct power of
        /// two; None means no group is set.
        /// </summary>
        None = 0,

        /// <summary>
        /// Bit 0 has the value 1.
        /// </summary>
        CommunicationParameters = 1 << 0,
        /// <summary>
        /// Bit 1 has the value 2; for example, CommunicationParameters | MotorParameters has the
        /// value 3.
        /// </summary>
        MotorParameters = 1 << 1,
        /// <summary>
        /// Bit 2 has the value 4, so all three groups together have the value 7.
        /// </summary>
        SafeParameters = 1 << 2,

        // The 8400 extras view model's (005) names.
        PcCommunication = CommunicationParameters,
        Motor = MotorParameters
    }

}
