/*
 * Immutable carrier that pairs an LXD object with a creation time and user package id.
 */
using System;
using DorsaVo;

namespace SelleVik.Mdxf
{
    public class UserMotorLxd
    {
        /// <summary>
        /// Stores arguments as given, without null checks.
        /// </summary>
        public UserMotorLxd(DorsaVo.LXD lxd, DateTime creation, string userPackageId)
        {
            Lxd = lxd;
            Creation = creation;
            UserPackageId = userPackageId;
        }

        public DorsaVo.LXD Lxd { get; }
        public DateTime Creation { get; }
        public string UserPackageId { get; }
    }
}
