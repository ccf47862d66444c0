using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
    /// <summary>
    /// Reference to a plug-in or plug-ins identified by their identifiers and version information.
    /// </summary>
    [ReleasedInterface("3.5.0.0")]
    public interface IReferenceInformation
    {
        /// <summary>
        /// Id reference to a plug-in.
        /// </summary>
        [ReleasedProperty("3.5.0.0")]
        string Id { get; }

        /// <summary>
        /// Version constraint to the plug-in if not optional.
        /// </summary>
        [ReleasedProperty("3.5.0.0")]
        VersionConstraint VersionConstraint { get; }

        /// <summary>
        /// If reference is optional.
        /// </summary>
        [ReleasedProperty("3.5.0.0")]
        bool Optional { get; }
    }
}
