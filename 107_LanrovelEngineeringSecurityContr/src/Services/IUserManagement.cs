/*
 * Service contract for managing users on a device: reading users, groups and the password policy,
 * adding and deleting users, changing passwords and groups, and writing the policy. Device
 * operations return IResult values, so failures come back as results rather than a plain bool.
 */
using System.Collections.Generic;
using Engineering.ComponentModel;
using Lanrovel.Engineering.Security.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Security.Contracts.Services
{
    [Service]
    public interface IUserManagement
    {
        bool IsUserManagementEnabled(IDevice device);
        IResult<IEnumerable<User>> ReadUsers(IDevice device);
        IResult<IEnumerable<UserGroup>> ReadUserGroups(IDevice device);
        IResult AddUser(IDevice device, string userName, string userGroup, string password);
        IResult DeleteUser(IDevice device, string userName, string userGroup);
        bool CanChangePasswordCurrentUser(IDevice device);
        /// <summary>
        /// Takes the new password before the old one, so callers must keep that order.
        /// </summary>
        IResult ChangePassword(IDevice device, string userName, string newPassword, string oldPassword);
        IResult ChangeUserGroup(IDevice device, string userName, string currentUserGroup, string newUserGroup);
        IResult<PasswordPolicy> ReadPasswordPolicy(IDevice device);
        IResult WritePasswordPolicy(IDevice device, PasswordPolicy passwordPolicy);
        /// <summary>
        /// Checks only the name text, with no device involved.
        /// </summary>
        bool IsUserNameValid(string userName);
    }
}
