using System.IO;
using Lanrovel.Engineering;
using Lanrovel.Model.PackageBuilder;
using DrameTro;
using DrameTro.Manifest;

namespace Lanrovel.Services.PackageBuilder
{
    /// <summary>
    /// Interface to create and update package archives
    /// </summary>
    [Service]
    public interface IPackageBuilder
    {
        #region Methods

        /// <summary>
        /// Create a package archive from a module file and a strategy
        /// </summary>
        /// <param name="moduleFile">Module file</param>
        /// <param name="strategy">Strategy to create a package, null for automatic strategy evaluation</param>
        /// <returns>Generated package archive</returns>
        /// <exception cref="BuildPackageException">Failed to build a package</exception>
        IResult<LPK> CreatePackage(FileInfo moduleFile, IBuildupPackageStrategy strategy);

        /// <summary>
        /// Create a package archive from a module file, a strategy and content options
        /// </summary>
        /// <param name="moduleFile">Module file</param>
        /// <param name="strategy">Strategy to create a package, null for automatic strategy evaluation</param>
        /// <param name="buildConfiguration">Build configuration</param>
        /// <returns>Generated package archive</returns>
        /// <exception cref="BuildPackageException">Failed to build a package</exception>
        IResult<LPK> CreatePackage(FileInfo moduleFile, IBuildupPackageStrategy strategy, BuildConfiguration buildConfiguration);

        /// <summary>
        /// Update a package archive from a module file
        /// </summary>
        /// <param name="packageFile">Package to update</param>
        /// <param name="moduleFile">Module file to update in the  package</param>
        /// <returns>Updated package archive</returns>
        /// <exception cref="BuildPackageException">Failed to build a package</exception>
        IResult<LPK> UpdatePackage(FileInfo packageFile, FileInfo moduleFile);

        /// <summary>
        /// Update a package archive with a package module
        /// </summary>
        /// <param name="package">Package to update</param>
        /// <param name="moduleFile">Module file to update in the package</param>
        /// <param name="strategy">Strategy to build the module, null for automatic strategy evaluation</param>
        /// <param name="forceUpdate">Force update in case no module content was changed</param>
        /// <returns>The new or updated module in the package</returns>
        /// <exception cref="BuildPackageException">Failed to update the package module</exception>
        IResult<PackageModule> UpdatePackageModule(LPK package, FileInfo moduleFile, IBuildupPackageStrategy strategy, bool forceUpdate);

        /// <summary>
        /// Update a package archive with a package module
        /// </summary>
        /// <param name="package">Package to update</param>
        /// <param name="moduleFile">Module file to update in the package</param>
        /// <param name="moduleVersion">Module version</param>
        /// <param name="moduleName">Module name</param>
        /// <param name="forceUpdate">Force update in case no module content was changed</param>
        /// <returns>The new or updated module in the package</returns>
        /// <exception cref="BuildPackageException">Failed to update the package module</exception>
        IResult<PackageModule> UpdatePackageModule(LPK package, FileInfo moduleFile, System.Version moduleVersion, string moduleName, bool forceUpdate);

        /// <summary>
        /// Open an existing package archive
        /// </summary>
        /// <param name="packageFile">Package file to open</param>
        /// <returns>The package archive</returns>
        IResult<LPK> OpenPackage(FileInfo packageFile);

        /// <summary>
        /// Remove a package module from the package archive
        /// </summary>
        /// <param name="package">Package to update</param>
        /// <param name="moduleName">Module name to remove</param>
        void RemovePackageModule(LPK package, string moduleName);

        /// <summary>
        /// Return the correct build strategy based on the module file.
        /// </summary>
        /// <param name="moduleFile">Module file</param>
        /// <returns>Build strategy logic to use</returns>
        /// <exception cref="BuildPackageException">Failed to get strategy</exception>
        IBuildupPackageStrategy GetStrategy(FileInfo moduleFile);

        /// <summary>
        /// Save the package archive
        /// </summary>
        /// <param name="package">Package</param>
        /// <param name="packageFile">Package file</param>
        void Save(LPK package, FileInfo packageFile);

        /// <summary>
        /// Compare two package archives and return what is different in them. 
        /// If the destination package exists only ModulesToRemove and FilesToBeDeleted props are filled
        /// Updated lpk contains only modified modules and associated files
        /// </summary>
        /// <param name="sourcePackageFile">The package archive which should be update the destination package</param>
        /// <param name="destinationPackageFile">The destination package. Can not exist</param>
        /// <exception cref="ArgumentNullException">Any or both packages are null</exception>
        /// <exception cref="InvalidOperationException">Destination package exists</exception>
        /// <exception cref="BuildPackageException">BuildPackageException instance</exception>
        /// <returns>The package update result</returns>
        IPackageUpdateResult CompareAndUpdate(FileInfo sourcePackageFile, FileInfo destinationPackageFile);

        /// <summary>
        /// Writes the module of the package to the target directory
        /// </summary>
        /// <param name="package">The lpk to export module contents from.</param>
        /// <param name="packageModule">Package module to export.</param>
        /// <param name="targetDirectory">Export directory. If it does not exist it will be created.</param>
        /// <returns>The path of the module file that was written.</returns>
        /// <exception cref="ArgumentException">packageModule is not part of package. -or- targetDirectory can not be found or created.</exception>
        FileInfo ExportPackageModule(LPK package, PackageModule packageModule, DirectoryInfo targetDirectory);

        #endregion Methods
    }
}
