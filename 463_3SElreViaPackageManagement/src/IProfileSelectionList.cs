using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
    /// <summary>
    /// Defines an explicit list of target profiles on which to operate.
    /// </summary>
    [ReleasedInterface("3.5.10.0")]
    public interface IProfileSelectionList
    {
        /// <summary>
        /// If set, the IProfileSelectionList is hidden from the users in the Designer's Selection Wizard dialog.
        /// </summary>
        [ReleasedProperty("3.5.10.0")]
        bool Hide { get; }

        /// <summary>
        /// If set, only the active profile is changed.
        /// </summary>
        /// <remarks>
        /// When set, it has a higher priority than <see cref="Profiles"/>.
        /// </remarks>
        [ReleasedProperty("3.5.10.0")]
        bool ActiveProfileOnly { get; }

        /// <summary>
        /// A list of profile names on which to operate.
        /// </summary>
        /// <remarks>
        /// This array must be empty if <see cref="ActiveProfileOnly"/> is set.
        /// </remarks>
        [ReleasedProperty("3.5.10.0")]
        string[] Profiles { get; }
    }
}
