/*
 * Time units with explicit values 0 to 3.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Time units used in the visualinput mapping
    /// </summary>    
    [TypeGuid("{58D66555-1558-40F4-A380-3A4EA48199C6}")]
    [StorageVersion("3.5.2.0")]
    public enum TimeUnit
    {
        [ReleasedEnumMember]
        Second = 0,
        [ReleasedEnumMember]
        Minute = 1,
        [ReleasedEnumMember]
        Hour = 2,
        /// <summary>
        /// None is 3 rather than 0, so an unset or default TimeUnit value means Second, not None.
        /// </summary>
        [ReleasedEnumMember]
        None = 3
    }
}
