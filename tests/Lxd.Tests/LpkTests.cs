/*
 * Saves and reopens LPK packages of the two aliased LPK types, each holding an LDP module built by
 * LdpTests.CreateLdp. It checks that the package id, the module version and the content hash
 * survive saving and opening, and for the first type that the exported module is byte-identical to
 * its source. It also checks that a file whose name ends with another module's file name becomes a
 * module of its own.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using DrameTroLpk = DrameTro.LPK;
using Lpk = Lanrovel.Engineering.Lpk.LPK;

namespace Lxd.Tests
{
    public sealed class LpkTests : IDisposable
    {
        /// <summary>
        /// A folder per test instance, deleted recursively by Dispose.
        /// </summary>
        private readonly DirectoryInfo folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "LpkTests" + Guid.NewGuid().ToString("N")));

        public void Dispose()
        {
            folder.Delete(true);
        }

        [Fact]
        public void PackageWithAnLdpModuleIsSavedOpenedAndHashed()
        {
            var ldp = new FileInfo(LdpTests.CreateLdp(folder, "Drive", "A", LxdDocumentTests.ApplicationLxd));
            var package = new Lpk(Guid.NewGuid());
            package.AddModule(ldp, "Drive", new Version(2, 1));
            // Hashed before Save and compared with the hash of the reopened file, so the hash must
            // not depend on whether the package was saved.
            string hash = package.CalculateContentHash();
            var lpkFile = new FileInfo(Path.Combine(folder.FullName, "Drive.lpk"));
            package.Save(lpkFile);

            Lpk opened = Lpk.Open(lpkFile, FileAccess.Read);

            Assert.Equal(package.PackageManifest.Id, opened.PackageManifest.Id);
            Assert.Equal(new Version(2, 1), opened.GetModule("Drive").Version);
            Assert.Equal(hash, opened.CalculateContentHash());
            // Single requires exactly one module; the export goes into a fresh "out" folder so it
            // cannot overwrite the source LDP.
            FileInfo exported = opened.ExportModuleFile(opened.Modules.Single(), folder.CreateSubdirectory("out"));
            // Byte comparison, so any rewrite of the module on saving or exporting fails the test.
            Assert.Equal(File.ReadAllBytes(ldp.FullName), File.ReadAllBytes(exported.FullName));
        }

        [Fact]
        public void DrameTroPackageWithAnLdpModuleIsSavedOpenedAndHashed()
        {
            var ldp = new FileInfo(LdpTests.CreateLdp(folder, "Drive", "A", LxdDocumentTests.ApplicationLxd));
            var package = new DrameTroLpk(Guid.NewGuid());
            package.AddModule(ldp, "Drive", new Version(2, 1));
            string hash = package.CalculateContentHash();
            var lpkFile = new FileInfo(Path.Combine(folder.FullName, "Drive.lpk"));
            package.Save(lpkFile);

            DrameTroLpk opened = DrameTroLpk.Open(lpkFile, FileAccess.Read);

            Assert.Equal(package.PackageManifest.Id, opened.PackageManifest.Id);
            Assert.Equal(new Version(2, 1), opened.GetModule("Drive").Version);
            // The second type is checked for id, version and hash only.
            Assert.Equal(hash, opened.CalculateContentHash());
        }

        [Fact]
        public void AddingAFileWhoseNameEndsAnotherModulesFileNameAddsASecondModule()
        {
            // "data.tpf" ends with "a.tpf", so a lookup by file-name ending would take the second
            // file for the first module.
            var data = new FileInfo(Path.Combine(folder.FullName, "data.tpf"));
            var a = new FileInfo(Path.Combine(folder.FullName, "a.tpf"));
            File.WriteAllText(data.FullName, "data");
            File.WriteAllText(a.FullName, "a");

            var package = new Lpk(Guid.NewGuid());
            package.AddModule(data, "Data", new Version(1, 0));
            package.AddModule(a, "A", new Version(2, 0));
            // Sorted, so the assertion does not depend on the order of Modules.
            Assert.Equal(new[] { "A", "Data" }, package.Modules.Select(m => m.Name).OrderBy(n => n));

            var drameTroPackage = new DrameTroLpk(Guid.NewGuid());
            drameTroPackage.AddModule(data, "Data", new Version(1, 0));
            drameTroPackage.AddModule(a, "A", new Version(2, 0));
            Assert.Equal(new[] { "A", "Data" }, drameTroPackage.Modules.Select(m => m.Name).OrderBy(n => n));
        }
    }
}
