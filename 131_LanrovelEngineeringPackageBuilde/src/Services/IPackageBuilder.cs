/*
 * Service contract for creating, opening, updating, saving, comparing and exporting LPK packages
 * built from module files. Create, open and module-update operations return IResult wrappers.
 * Strategy-taking overloads accept an IBuildupPackageStrategy, which GetStrategy can supply for a
 * given module file.
 */
namespace Lanrovel.Engineering.PackageBuilder.Contracts.Services
{
    using System;
    using System.IO;

    using Lanrovel.Engineering.Lpk;
    using Lanrovel.Engineering.Lpk.Manifest;
    using Lanrovel.Engineering.PackageBuilder.Contracts.Model;

    [Service]
    public interface IPackageBuilder
    {
        IResult<LPK> CreatePackage(FileInfo moduleFile, IBuildupPackageStrategy strategy);

        IResult<LPK> CreatePackage(FileInfo moduleFile, IBuildupPackageStrategy strategy, BuildConfiguration buildConfiguration);

        IResult<LPK> UpdatePackage(FileInfo packageFile, FileInfo moduleFile);

        IResult<PackageModule> UpdatePackageModule(LPK package, FileInfo moduleFile, IBuildupPackageStrategy strategy, bool forceUpdate);

        /// <summary>
        /// Takes the module's version and name directly instead of a strategy.
        /// </summary>
        IResult<PackageModule> UpdatePackageModule(LPK package, FileInfo moduleFile, Version moduleVersion, string moduleName, bool forceUpdate);

        IResult<LPK> OpenPackage(FileInfo packageFile);

        void RemovePackageModule(LPK package, string moduleName);

        void Save(LPK package, FileInfo packageFile);

        IBuildupPackageStrategy GetStrategy(FileInfo moduleFile);

        /// <summary>
        /// Reports its outcome through IPackageUpdateResult, with its own error flag, rather than
        /// an IResult.
        /// </summary>
        IPackageUpdateResult CompareAndUpdate(FileInfo sourcePackageFile, FileInfo destinationPackageFile);

        FileInfo ExportPackageModule(LPK package, PackageModule packageModule, DirectoryInfo targetDirectory);
    }
}
