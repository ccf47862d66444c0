/*
 * Packs one module file into an LPK in a temporary folder, starts the SystemManager with the
 * module repository module and a fake package manager, then adds the same package twice and
 * removes it twice. The repository must extract the module so its text reads back, keep the
 * extracted folder after the first removal and delete it after the second. The SystemManager
 * collection keeps this test from running in parallel with others that reset the same global
 * SystemManager.
 */
using System;
using System.IO;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Implementations.ModuleRepository;
using Xunit;

[Collection("SystemManager")]
public class ModuleRepositoryTests
{
    [Fact]
    public void RepositoryExtractsAPackageOnceAndDeletesItWithTheLastRemoval()
    {
        var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ModuleRepository" + Guid.NewGuid().ToString("N")));
        try
        {
            var module = new FileInfo(Path.Combine(folder.FullName, "Axis.bin"));
            File.WriteAllText(module.FullName, "axis firmware");
            var package = new LPK(Guid.NewGuid());
            package.AddModule(module, module.Name, new Version(1, 2));
            var packageFile = new FileInfo(Path.Combine(folder.FullName, "Axis.lpk"));
            package.Save(packageFile);

            SystemManager.Initialize().Add(new ModuleRepositoryModule());
            SystemManager.Startup();
            // The fake ignores the member name and treats every call as an export, casting
            // arguments 0 to 2 to the package, the module and the target folder.
            SystemManager.RegisterInstance(Fake<IPackageManager>.Create((name, args) =>
                ((LPK)args[0]).ExportModuleFile((PackageModule)args[1], (DirectoryInfo)args[2])));
            var repository = SystemManager.GetService<IPrivateModuleRepository>();

            PackageManifest manifest = repository.AddPackage(packageFile);
            repository.AddPackage(packageFile);
            FileInfo extracted = repository.GetPackageModuleFiles(manifest, null).Single();
            Assert.Equal("axis firmware", File.ReadAllText(extracted.FullName));

            repository.RemovePackage(manifest);
            Assert.True(extracted.Directory.Exists);
            repository.RemovePackage(manifest);
            // DirectoryInfo caches Exists, so without Refresh the assert would see the state from
            // before the removal.
            extracted.Directory.Refresh();
            Assert.False(extracted.Directory.Exists);
            Assert.DoesNotContain(manifest, repository.PackageManifests);
        }
        finally
        {
            folder.Delete(true);
        }
    }
}
