/*
 * Checks how DelayedInstallationHelper turns delayed installation contexts into argument strings:
 * package paths, component lists, profiles and directories for installing, and id and version
 * pairs for uninstalling.
 */
namespace PackageManagerProgram.Tests
{
    using System;
    using _3S.ElreVia.PackageManager;
    using PELTELOR.ElreVia.PackageManagement;
    using Xunit;

    public class DelayedInstallationHelperTests
    {
        /// <summary>
        /// A plain stub that hands back what a test sets. Installation is always true, and
        /// directories and accepted signatures are always null.
        /// </summary>
        private sealed class Context : IDelayedInstallationContext
        {
            public Guid Id { get; set; }
            public Version Version { get; set; }
            public string PackagePath { get; set; }
            public bool Installation => true;
            public int[] Components { get; set; }
            public string[] Profiles { get; set; }
            public int[] GetSelectedComponents() => Components;
            public string[] GetTargetProfiles() => Profiles;
            public string[] GetTargetDirectories() => null;
            public IAcceptedPackageSignature[] GetAcceptedPackageSignatures() => null;
        }

        [Fact]
        public void InstallArgumentsJoinContextsAndSkipEmptyLists()
        {
            var contexts = new[]
            {
                new Context { PackagePath = "a.package", Components = new[] { 1, 2 } },
                new Context { PackagePath = "b.package", Profiles = new[] { "P1", "P2" } },
                new Context { PackagePath = "c.package", Components = new[] { 3 } },
            };

            DelayedInstallationHelper.ExtractArgsForInstall(contexts, out var install, out var components, out var profiles, out var directories);

            Assert.Equal("a.package;b.package;c.package", install);
            // a's and c's components are joined with ';' inside a list and '|' between lists. b
            // has none and leaves no empty slot, and the profiles come from b alone.
            Assert.Equal("1;2|3", components);
            Assert.Equal("P1;P2", profiles);
            // Every context returns null directories, so no directories argument is built.
            Assert.Null(directories);
        }

        [Fact]
        public void UninstallArgumentsArePairsOfIdAndVersion()
        {
            var id = Guid.NewGuid();
            var contexts = new[] { new Context { Id = id, Version = new Version(1, 2) }, new Context { Id = id, Version = new Version(3, 0) } };

            // Each context gives id,version, joined by '|'. The same id twice stays twice, and
            // Version(3, 0) prints as 3.0.
            Assert.Equal(id + ",1.2|" + id + ",3.0", DelayedInstallationHelper.ExtractArgForUninstall(contexts));
        }
    }
}
