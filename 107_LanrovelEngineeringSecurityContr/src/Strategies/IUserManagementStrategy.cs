/*
 * Strategy counterpart of IUserManagement: its user and group calls take no device argument, the
 * password policy calls still do, and IsEnabled decides availability from a security version
 * alone.
 */
using System.Collections.Generic;
using Engineering.ComponentModel;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Security.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Security.Contracts.Strategies
{
    [Strategy]
    public interface IUserManagementStrategy : IFunctionStrategy
    {
        IResult<IEnumerable<User>> ReadUsers();
        IResult<IEnumerable<UserGroup>> ReadUserGroups();
        IResult AddUser(string userName, string userGroup, string password);
        IResult DeleteUser(string userName, string userGroup);
        IResult ChangePassword(string currentUserName, string newPassword, string oldPassword);
        IResult<PasswordPolicy> ReadPasswordPolicy(IDevice device);
        IResult WritePasswordPolicy(IDevice device, PasswordPolicy passwordPolicy);
        bool IsEnabled(System.Version securityVersion);
        /// <summary>
        /// Needs the user's current group as well as the new one, just as DeleteUser needs the
        /// group.
        /// </summary>
        IResult ChangeUserGroup(string userName, string currentUserGroup, string newUserGroup);
    }
}
