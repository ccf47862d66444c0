/*
 * Builds LDP packages as zip archives in a temporary folder and checks LDP's content hash,
 * creating a package around a main document, and looking up an absent main document. CreateLdp is
 * internal static so that the LPK tests can build their modules with it.
 */
using System;
using System.IO;
using System.IO.Compression;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Ldp;
using Xunit;

namespace Lxd.Tests
{
    public sealed class LdpTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so each test gets its own folder, which
        /// Dispose deletes recursively.
        /// </summary>
        private readonly DirectoryInfo folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "LxdTests" + Guid.NewGuid().ToString("N")));

        public void Dispose()
        {
            folder.Delete(true);
        }

        /// <summary>
        /// createdBy goes only into properties.xml and lxdContent becomes App.lxd, so two packages
        /// can differ in creator alone or in content alone.
        /// </summary>
        internal static string CreateLdp(DirectoryInfo folder, string name, string createdBy, string lxdContent)
        {
            string ldpPath = Path.Combine(folder.FullName, name + ".ldp");
            // Each entry's writer is disposed before the next CreateEntry, because an archive in
            // Create mode allows only one open entry stream at a time.
            using (var zip = ZipFile.Open(ldpPath, ZipArchiveMode.Create))
            {
                using (var writer = new StreamWriter(zip.CreateEntry("properties.xml").Open()))
                {
                    writer.Write("<Properties><Version>1.2.0.0</Version><CreatedBy>" + createdBy + "</CreatedBy><ContentType>LDP/Application</ContentType></Properties>");
                }
                using (var writer = new StreamWriter(zip.CreateEntry("App.lxd").Open()))
                {
                    writer.Write(lxdContent);
                }
                using (var writer = new StreamWriter(zip.CreateEntry("App/Data.bin").Open()))
                {
                    writer.Write("data");
                }
            }
            return ldpPath;
        }

        [Fact]
        public void ContentHashIsStableAndFollowsTheContent()
        {
            string first = CreateLdp(folder, "first", "A", LxdDocumentTests.ApplicationLxd);
            string same = CreateLdp(folder, "same", "B", LxdDocumentTests.ApplicationLxd);
            // Changes the default value of code 3 from 42 to 43, a one-character content change.
            string changed = CreateLdp(folder, "changed", "A", LxdDocumentTests.ApplicationLxd.Replace("\"42\"", "\"43\""));

            string hash = LDP.CalculateContentHash(new DiskFile(first));

            // Who created the package is not content.
            Assert.Equal(hash, LDP.CalculateContentHash(new DiskFile(same)));
            Assert.NotEqual(hash, LDP.CalculateContentHash(new DiskFile(changed)));
        }

        [Fact]
        public void CreatedPackageTakesItsMainDocument()
        {
            string lxdPath = Path.Combine(folder.FullName, "App.lxd");
            File.WriteAllText(lxdPath, LxdDocumentTests.ApplicationLxd);
            string ldpPath = Path.Combine(folder.FullName, "new.ldp");

            var ldp = new LDP();
            ldp.Create(ldpPath, "LDP/Application");
            ldp.AddMainDocumentFile(lxdPath);
            // Close writes the package; it is then reopened read-only to check what was stored.
            ldp.Close();

            var reopened = new LDP();
            reopened.Open(ldpPath, FileAccess.Read);
            Assert.Contains("App.lxd", reopened.GetMainDocumentNames());
            reopened.Close();
        }

        [Fact]
        public void AMainDocumentThatIsNotInThePackageGivesNoLxd()
        {
            var ldp = new LDP();
            ldp.Open(CreateLdp(folder, "app", "A", LxdDocumentTests.ApplicationLxd), FileAccess.Read);
            // A name that is not in the package gives null rather than an exception.
            Assert.Null(ldp.GetLXD("Missing"));
            ldp.Close();
        }
    }
}
