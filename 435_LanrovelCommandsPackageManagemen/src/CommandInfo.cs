namespace Lanrovel.Commands.PackageManagement
{
    /// <summary>
    /// Represents the information about a command, e.g. a package file is creates.
    /// </summary>
    public class CommandInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CommandInfo" /> class.
        /// </summary>
        /// <param name="isPackageCreated">if set to <c>true</c> [package is created].</param>
        /// <param name="isModuleImported">if set to <c>true</c> [module is imported].</param>
        public CommandInfo(bool isPackageCreated, bool isModuleImported)
        {
            IsPackageCreated = isPackageCreated;
            IsModuleImported = isModuleImported;
        }

        /// <summary>
        /// Gets a value indicating whether a new package file is created.
        /// </summary>
        /// <value>
        ///   <c>true</c> if package file is created; otherwise, <c>false</c>.
        /// </value>
        public bool IsPackageCreated { get; }

        /// <summary>
        /// Gets a value indicating whether a new module is imporeted into the package file.
        /// </summary>
        /// <value>
        ///   <c>true</c> if module is imported; otherwise, <c>false</c>.
        /// </value>
        public bool IsModuleImported { get; }
    }
}
