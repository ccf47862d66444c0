namespace PackageManager.Tests
{
    using System.IO;
    using System.Linq;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.PackageManagement.Contracts.Services;
    using Xunit;

    public class ModuleRepositoryTests
    {
        public ModuleRepositoryTests()
        {
            PackageEnvironment.Start();
        }

        [Fact]
        public void InstallPackage_FromLocalFolder_InstallsTheModuleAndListsThePackage()
        {
            var packageFile = PackageEnvironment.CreatePackageFile("install", "Documentation", "readme.txt", "installed text");
            var repository = SystemManager.GetService<IModuleRepository>();

            var error = repository.InstallPackage(packageFile, packageFile.FullName);

            Assert.Null(error);
            var manifest = repository.InstalledPackagesDictionary.PackageManifests.Single(p => p.GetModule("readme.txt") != null);
            var moduleFile = repository.GetModuleFile(manifest, "readme.txt");
            Assert.Equal("installed text", File.ReadAllText(moduleFile.FullName));
            Assert.StartsWith(PackageEnvironment.Repository.FullName, moduleFile.FullName);
            Assert.Contains(moduleFile.FullName, SystemManager.GetService<IModuleRepositoryAccess>().GetModules("readme").Select(f => f.FullName));
        }

        [Fact]
        public void InstallPackage_WithoutInstallStrategy_IsRefused()
        {
            var packageFile = PackageEnvironment.CreatePackageFile("refused", "Unknown", "other.txt", "text", "NoSuchStrategy");
            var repository = SystemManager.GetService<IModuleRepository>();

            var error = repository.InstallPackage(packageFile, packageFile.FullName);

            Assert.Contains("No install strategy", error);
            Assert.DoesNotContain(repository.InstalledPackagesDictionary.PackageManifests, p => p.GetModule("other.txt") != null);
        }

        [Fact]
        public void RemovePackages_DeletesTheInstalledModule()
        {
            var packageFile = PackageEnvironment.CreatePackageFile("remove", "Documentation", "remove.txt", "to remove");
            var repository = SystemManager.GetService<IModuleRepository>();
            Assert.Null(repository.InstallPackage(packageFile, packageFile.FullName));
            var manifest = repository.InstalledPackagesDictionary.PackageManifests.Single(p => p.GetModule("remove.txt") != null);
            var moduleFile = repository.GetModuleFile(manifest, "remove.txt");

            repository.RemovePackages(new[] { manifest });

            Assert.False(File.Exists(moduleFile.FullName));
            Assert.False(repository.InstalledPackagesDictionary.Contains(manifest));
        }
    }
}
