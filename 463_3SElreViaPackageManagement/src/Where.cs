using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
    /// <summary>
    /// An enumeration describing the position where a command is to be inserted.
    /// </summary>
    public enum Where
    {
        /// <summary>
        /// Place command at the very first position with respect to other commands.
        /// </summary>
        [ReleasedEnumMember("3.5.10.0")]
        First,
        /// <summary>
        /// Place command at the very last position with respect to other commands.
        /// </summary>
        [ReleasedEnumMember("3.5.10.0")]
        Last,
        /// <summary>
        /// Place command right before the command described by the command guid.
        /// </summary>
        [ReleasedEnumMember("3.5.10.0")]
        Before,
        /// <summary>
        /// Place command right after the command described by the command guid.
        /// </summary>
        [ReleasedEnumMember("3.5.10.0")]
        After, 
    }
}
