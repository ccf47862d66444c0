/*
 * Checks the module repository against real package files. Each test starts the shared package
 * services, writes a package with one uniquely named module under the temporary root, and installs
 * or removes it through the repository service. Every test in the process shares one repository,
 * so installed packages are found again by module name rather than by count. The last test calls
 * four install strategies directly on a folder layout built by hand, without going through the
 * repository.
 */
namespace PackageManager.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Lpk.Manifest;
    using Lanrovel.Engineering.PackageManagement.Contracts.Services;
    using Lanrovel.Engineering.PackageManagement.Contracts.Services.Strategies;
    using Lanrovel.PackageStrategy.StrategyLibrary;
    using Xunit;

    public class ModuleRepositoryTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so this runs before every test; Start returns
        /// at once after its first call.
        /// </summary>
        public ModuleRepositoryTests()
        {
            PackageEnvironment.Start();
        }

        [Fact]
        public void InstallPackage_FromLocalFolder_InstallsTheModuleAndListsThePackage()
        {
            var packageFile = PackageEnvironment.CreatePackageFile("install", "Documentation", "readme.txt", "installed text");
            var repository = SystemManager.GetService<IModuleRepository>();

            // The result is an error text, and the tests treat null as success.
            var error = repository.InstallPackage(packageFile, packageFile.FullName);

            Assert.Null(error);
            // Single by module name, because other tests in the same process install into the same
            // repository, so the list also holds their packages.
            var manifest = repository.InstalledPackagesDictionary.PackageManifests.Single(p => p.GetModule("readme.txt") != null);
            var moduleFile = repository.GetModuleFile(manifest, "readme.txt");
            Assert.Equal("installed text", File.ReadAllText(moduleFile.FullName));
            // The installed copy lies under the repository folder that the mocked customization
            // hands out, not in the folder the package file came from.
            Assert.StartsWith(PackageEnvironment.Repository.FullName, moduleFile.FullName);
            // The access service is asked by the module name without its extension and must list
            // the same installed file.
            Assert.Contains(moduleFile.FullName, SystemManager.GetService<IModuleRepositoryAccess>().GetModules("readme").Select(f => f.FullName));
        }

        [Fact]
        public void InstallPackage_WithoutInstallStrategy_IsRefused()
        {
            // The last argument names a strategy that PackageEnvironment does not register, so the
            // repository finds no install strategy for the package.
            var packageFile = PackageEnvironment.CreatePackageFile("refused", "Unknown", "other.txt", "text", "NoSuchStrategy");
            var repository = SystemManager.GetService<IModuleRepository>();

            var error = repository.InstallPackage(packageFile, packageFile.FullName);

            Assert.Contains("No install strategy", error);
            // A refused package must not appear among the installed manifests.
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

            // The manifest and module path are taken before removal; afterwards they are only used
            // to prove both are gone.
            repository.RemovePackages(new[] { manifest });

            Assert.False(File.Exists(moduleFile.FullName));
            Assert.False(repository.InstalledPackagesDictionary.Contains(manifest));
        }

        [Fact]
        public void RemoveModule_OfAPackageWithoutItsOwnFolder_KeepsTheOtherPackagesInTheContentFolder()
        {
            var root = Directory.CreateDirectory(Path.Combine(PackageEnvironment.Root.FullName, "shared"));
            // One module, own.ldp, is removed by every strategy below; only files of that name may
            // go.
            var module = new PackageModule("own.ldp", new Version(1, 0));

            // Application and device description packages of the old layout lie directly in the Content folder.
            var content = Directory.CreateDirectory(Path.Combine(root.FullName, "Applications"));
            // other.ldp stands for another package's file in the same folder and must survive each
            // removal.
            File.WriteAllText(Path.Combine(content.FullName, "other.ldp"), "other");
            foreach (var strategy in new IInstallPackageStrategy[] { new Application9400InstallStrategy(), new UserDeviceDescriptionPdbStrategy() })
            {
                // Written again on each pass because the previous strategy deleted it.
                File.WriteAllText(Path.Combine(content.FullName, "own.ldp"), "own");
                // The manifest only names the Content folder; the strategy resolves it against
                // root, here root/Applications.
                strategy.RemoveModule(new PackageManifest { Id = Guid.NewGuid(), Content = "Applications" }, module, root);
                Assert.Equal(new[] { "other.ldp" }, content.GetFiles().Select(f => f.Name));
            }

            // A help package without a language and a designer template without a GUID folder lie beside the
            // subfolders of other packages.
            var template = new PackageManifest { Id = Guid.NewGuid(), Content = "ApplicationTemplate" };
            template.SetProperty("Tool", "EasyUiDesigner");
            foreach (var (strategy, manifest) in new (IInstallPackageStrategy, PackageManifest)[] { (new OnlineHelpInstallStrategy(), new PackageManifest { Id = Guid.NewGuid(), Content = "Help" }), (new ApplicationTemplateInstallStrategy(), template) })
            {
                // A subfolder named other, with its own file, stands for another package beside
                // this one; removing own.ldp must leave it untouched.
                var other = Directory.CreateDirectory(Path.Combine(root.FullName, manifest.Content, "other"));
                File.WriteAllText(Path.Combine(other.FullName, "other.ldp"), "other");
                File.WriteAllText(Path.Combine(root.FullName, manifest.Content, "own.ldp"), "own");
                // Each strategy gets its own manifest, so it looks in root/Help or
                // root/ApplicationTemplate respectively.
                strategy.RemoveModule(manifest, module, root);
                Assert.False(File.Exists(Path.Combine(root.FullName, manifest.Content, "own.ldp")));
                Assert.True(File.Exists(Path.Combine(other.FullName, "other.ldp")));
            }
        }
    }
}
