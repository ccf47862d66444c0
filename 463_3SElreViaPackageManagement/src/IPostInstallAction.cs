using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
    /// <summary>
    /// Post-install action are executed by the ElreVia Setup Wizard after copying files
    /// or by ElreVia after loading libraries and profiles.
    /// </summary>
    [ReleasedInterface("3.5.7.0")]
    public interface IPostInstallAction
    {
        /// <summary>
        /// The type of action.
        /// </summary>
        [ReleasedProperty("3.5.10.0")]
        PostInstallActionKind Kind { get; }

        /// <summary>
        /// A human readable description of <see cref="Kind"/> that can be uses in the Setup Wizard dialog, e.g. in a combobox.
        /// </summary>
        /// <returns>The description text of <see cref="Kind"/></returns>
        [ReleasedMethod("3.5.10.0")]
        string GetKindText();

        /// <summary>
        /// A test containing to description of the action data.
        /// </summary>
        /// <returns>The description text of the action data.</returns>
        [ReleasedMethod("3.5.10.0")]
        string GetDataText();

        /// <summary>
        /// The time at which the action should be executed.
        /// </summary>
        [ReleasedProperty("3.5.7.0")]
        ExecutionMode ExecutionMode { get; }

        /// <summary>
        /// Executes the action.
        /// </summary>
        /// <param name="context">Provides context information about the installation process or, for a profile action, the installed profile</param>
        [ReleasedMethod("3.5.7.0")]
        void Execute(IPackageInstallationContext context);
    }
}
