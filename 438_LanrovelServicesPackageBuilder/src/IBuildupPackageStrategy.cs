/*
 * Contract for one package building approach: IsSupported tests a module file, and the other
 * methods create a package, update one, or update one module.
 */
using System.IO;
using DrameTro;
using DrameTro.Manifest;

namespace Lanrovel.Services.PackageBuilder
{
    public interface IBuildupPackageStrategy
    {
        #region Methods

        bool IsSupported(FileInfo moduleFile);

        LPK CreatePackage(FileInfo moduleFile);

        LPK UpdatePackage(FileInfo packageFile, FileInfo moduleFile);

        PackageModule UpdatePackageModule(LPK package, FileInfo moduleFile);

        #endregion Methods
    }
}
