using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Type and support description for unicode support of visualizations
    /// </summary>
    [TypeGuid("{19611221-EBD3-4607-86D2-9822FBE84C30}")]
    public enum UnicodeSupport
    {
        /// <summary>
        /// Undefined, same behavior as disabled
        /// </summary>
        [ReleasedEnumMember]
        Undefined = 0,
        /// <summary>
        /// Unicode enabled, all devices support unicode encoding
        /// </summary>
        [ReleasedEnumMember]
        Enabled = 1,
        /// <summary>
        /// Unicode disabled, unicode can break semantics
        /// </summary>
        [ReleasedEnumMember]
        Disabled = 2,

    }
}
