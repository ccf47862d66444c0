using System.IO;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageBuilder.Contracts.Services;
using Lanrovel.Implementations.PackageBuilder.Properties;

namespace Lanrovel.Implementations.PackageBuilder.Strategies
{
    internal partial class FirmwareBuildupStrategy
    {
        /// <summary>
        /// Adds the firmware file and the files its description lists to the package; returns the
        /// module of the firmware file.
        /// </summary>
        public PackageModule UpdatePackageModule(LPK package, FileInfo moduleFile)
        {
            if (!IsFirmwareFile(moduleFile)) throw new BuildPackageException(Resources.InvalidModuleFile, moduleFile.Name);

            AddFiles(package, OpenFirmwareDescription(moduleFile), moduleFile);
            return package.GetModule(moduleFile.Name);
        }
    }
}
