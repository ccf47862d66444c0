/*
 * Runs the install packages command on a folder. Two packages created in the same folder must both
 * end up in the module repository, and a folder with no packages must end in an error.
 */
namespace PackageManager.Tests
{
    using System.IO;
    using System.Linq;
    using Lanrovel.Commands.PackageManagement;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.PackageManagement.Contracts.Services;
    using Xunit;

    public class InstallPackagesCommandTests
    {
        public InstallPackagesCommandTests()
        {
            PackageEnvironment.Start();
        }

        [Fact]
        public void Execute_InstallsEveryPackageOfTheFolder()
        {
            var first = PackageEnvironment.CreatePackageFile("folder-repository", "Documentation", "first.txt", "first");
            PackageEnvironment.CreatePackageFile("folder-repository", "Documentation", "second.txt", "second");
            // Only the first package's folder is passed; the second package is found because it
            // was created in that same folder.
            var command = new InstallPackagesCommand(first.Directory) { Logger = new ConsoleLogger() };

            var result = command.Execute();

            // The error message serves as the assert's message, so a failure shows why.
            Assert.False(result.HasError, result.ErrorMessage);
            var installed = SystemManager.GetService<IModuleRepository>().InstalledPackagesDictionary.PackageManifests;
            Assert.Contains(installed, p => p.GetModule("first.txt") != null);
            Assert.Contains(installed, p => p.GetModule("second.txt") != null);
        }

        [Fact]
        public void Execute_FolderWithoutPackages_Fails()
        {
            var empty = Directory.CreateDirectory(Path.Combine(PackageEnvironment.Root.FullName, "empty-folder"));
            var command = new InstallPackagesCommand(empty) { Logger = new ConsoleLogger() };

            var result = command.Execute();

            Assert.True(result.HasError);
            Assert.Equal(-1601, result.ErrorNumber);
        }
    }
}
