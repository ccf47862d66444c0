using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
    /// <summary>
    /// Definition of a user-defined target directory.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute("3.5.9.0")]
    public interface ITargetDirectoryDefinition
    {
        /// <summary>
        /// An identifier that the package can use to request the path to this target directory from the User Defined Target Directory component.
        /// </summary>
        [ReleasedProperty("3.5.9.0")]
        int Id { get; }

        /// <summary>
        /// The display text for this directory.
        /// </summary>
        [ReleasedProperty("3.5.9.0")]
        ILocalizedString Name { get; }

        /// <summary>
        /// The description for this directory.
        /// </summary>
        [ReleasedProperty("3.5.9.0")]
        ILocalizedString Description { get; }

        /// <summary>
        /// Whether the user can edit the value of this directory during the package installation.
        /// </summary>
        [ReleasedProperty("3.5.9.0")]
        bool PromptUser { get; }

        /// <summary>
        /// The default value is not part of any localized string.
        /// </summary>
        [ReleasedProperty("3.5.9.0")]
        string DefaultValue { get; }
    }
}
