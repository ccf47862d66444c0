/*
 * Service contract for a device's security functions. It checks whether a device or its
 * description supports security, authenticates over a connection, changes the security level,
 * resets the device to delivery status, validates passwords, and queries the logged-in user's
 * name, rights and group. Most members take the device they act on, while the support and
 * authentication checks work from a connection or a device description.
 */
using System;
using System.Collections.Generic;
using Engineering.ComponentModel;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Security.Contracts.Model;
using Lanrovel.Model.Device;
using Lanrovel.Model.Device.Identification;
using Lanrovel.Model.ProjectManager;


namespace Lanrovel.Engineering.Security.Contracts.Services
{
    [Service]
    public interface ISecurityService
    {
        Version GetSecurityVersion(IDevice device);
        SecurityLevel? GetCurrentSecurityLevel(IDevice device);
        bool ProvidesSecurityFunctions(IDevice device);
        bool ProvidesSecurityFunctions(IDeviceDescription deviceDescription);
        bool UserRightsSettingSupported(IConnection connection);
        /// <summary>
        /// Besides the returned result, hands back the online security version through the out
        /// parameter.
        /// </summary>
        CheckIfDeviceAuthenticationIsRequiredResult DetermineWhetherDeviceAuthenticationIsRequired(IConnection connection,
            IDeviceDescription deviceDescription, Version onlineSoftwareVersion, out Version onlineSecurityVersion);

        DeviceAuthenticationResult AuthenticateOnTheDevice(IConnection connection);

        bool CanChangeSecurityLevel(IDevice device);
        IResult ChangeSecurityLevel(IDevice device, SecurityLevel securityLevel);
        /// <summary>
        /// Returns nothing; the outcome arrives through ResetDeviceToDeliveryStatusCompleted, whose
        /// event data carries any error message.
        /// </summary>
        void ResetDeviceToDeliveryStatusAsync(IDevice device);
        event EventHandler<ResetDeviceEventArgs> ResetDeviceToDeliveryStatusCompleted;
        /// <summary>
        /// Returns false and gives the reason in errorMessage when the password is rejected.
        /// </summary>
        bool IsValidPassword(string password, string username, out string errorMessage);
        string GetCurrentUsername(IDevice device);
        bool CurrentlyUsedCommunicationChannelPermitsSecurityReset(IConnectableElement connectableElement);
        bool IsUserRightActive(IDevice device, UserRight userRight);
        string GetUserRightText(IDevice device, UserRight userRight);
        string GetMessageUserRightRequired(IDevice device, UserRight userRight);
        void LogOut(IDevice device);
        IEnumerable<UserRightUseCases> GetUserRightUseCases(IDevice device);
        string GetActiveUserGroup(IDevice device);
    }

    /// <summary>
    /// Byte-sized levels, from factory default up to default security, that ChangeSecurityLevel
    /// accepts.
    /// </summary>
    public enum SecurityLevel : byte
    {
        FactoryDefault = 0,
        MinimumSecurity = 1,
        DefaultSecurity = 2
    }
}
