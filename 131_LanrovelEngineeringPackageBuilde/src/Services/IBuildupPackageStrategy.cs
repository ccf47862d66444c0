/*
 * A strategy for building or refreshing an LPK package from module files. IsSupported lets a
 * caller pick the strategy that handles a given module file.
 */
namespace Lanrovel.Engineering.PackageBuilder.Contracts.Services
{
    using System.IO;

    using Lanrovel.Engineering.Lpk;
    using Lanrovel.Engineering.Lpk.Manifest;
    using Lanrovel.Engineering.PackageBuilder.Contracts.Model;

    public interface IBuildupPackageStrategy
    {
        bool IsSupported(FileInfo moduleFile);

        LPK CreatePackage(FileInfo moduleFile);

        /// <summary>
        /// Takes both the existing package file and the module file used to refresh it.
        /// </summary>
        LPK UpdatePackage(FileInfo packageFile, FileInfo moduleFile);

        PackageModule UpdatePackageModule(LPK package, FileInfo moduleFile);
    }
}
