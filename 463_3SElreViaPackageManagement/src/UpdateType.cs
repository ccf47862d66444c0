using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
    /// <summary>
    /// Type of an update
    /// </summary>
    public enum UpdateType
    {
        /// <summary>
        /// No update
        /// </summary>
        [ReleasedEnumMember("3.5.0.0")]
        None,

        /// <summary>
        /// Commercial update
        /// </summary>
        [ReleasedEnumMember("3.5.0.0")]
        Commercial,

        /// <summary>
        /// Free update
        /// </summary>
        [ReleasedEnumMember("3.5.0.0")]
        Free
    }
}
