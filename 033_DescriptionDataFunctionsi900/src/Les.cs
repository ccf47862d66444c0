/*
 * Gives lazy, cached access to the package builder service from SystemManager; a null result is
 * not cached, so the lookup repeats on the next access.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.PackageBuilder.Contracts.Services;

namespace DescriptionDataFunctions.i900
{
    public static class Les
    {
        private static IPackageBuilder packageBuilderInstance;

        public static IPackageBuilder PackageBuilder => packageBuilderInstance ?? (packageBuilderInstance = SystemManager.GetService<IPackageBuilder>());
    }
}
