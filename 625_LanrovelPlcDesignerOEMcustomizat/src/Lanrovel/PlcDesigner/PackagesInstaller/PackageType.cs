/*
 * Kinds of installable package, with None for no recognised kind.
 */
namespace Lanrovel.PlcDesigner.PackagesInstaller
{
    enum PackageType
    {
        None,
        Library,
        DeviceDescription,
        FastProfile
    }
}
