/*
 * Lists five package states, each with a matching PackageState_ resource string.
 */
namespace PELTELOR.ElreVia.PackageManagementUI
{
    internal enum PackageState
    {
        Package,
        StorePackage,
        StorePackageUpdate,
        DelayedInstallation,
        DelayedUninstallation
    }
}
