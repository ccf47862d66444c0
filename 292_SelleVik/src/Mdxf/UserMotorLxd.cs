using System;
using Lanrovel.Engineering.Lxd.Common.LxDescriptionMeta;
using Lanrovel.Engineering.Lxd.Common.SystemDefinition;
using Lanrovel.Engineering.Lxd.Common.Types;

namespace SelleVik.Mdxf
{
    /// <summary>
    /// Result of converting a user motor: the device description together with its creation time
    /// and user package identifier, fixed at construction.
    /// </summary>
    public class UserMotorLxd
    {
        public UserMotorLxd(Lanrovel.Engineering.Lxd.Common.LXD lxd, DateTime creation, string userPackageId)
        {
            Lxd = lxd;
            Creation = creation;
            UserPackageId = userPackageId;
        }

        public Lanrovel.Engineering.Lxd.Common.LXD Lxd { get; }
        public DateTime Creation { get; }
        public string UserPackageId { get; }
    }
}
