/*
 * Carries a device's security state: the current user's rights, the security version and a raw
 * status number. All of these are set from outside, because Initialize does nothing.
 */
using Lanrovel.Model.ProjectManager;
using System;

namespace Lanrovel.Engineering.Security.Contracts.Model
{
    public class SecurityDataElement : IDataElement
    { 
        public void Initialize(IProjectElement projectElement)
        {
        }

        public UserRight? CurrentUserRights { get; set; }
        public Version SecurityVersion { get; set; }
        public uint? StatusDeviceSecurity { get; set; }
    }
}
