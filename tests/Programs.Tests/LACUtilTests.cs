/*
 * Runs the local assembly cache utility's install command on a strong-named assembly copied from
 * the test output, once with a relative target and once with an absolute one. Each run's result is
 * checked against the folder layout LacBinaries/GAC_MSIL/<name>/<version>__<token> in the target.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Programs.Tests
{
    public class LACUtilTests
    {
        [Fact]
        public void InstallCopiesASignedAssemblyIntoTheLocalAssemblyCache()
        {
            string folder = ProgramRunner.NewFolder();
            Directory.CreateDirectory(Path.Combine(folder, "src"));
            // A signed assembly that lies beside the tests anyway.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "xunit.abstractions.dll"), Path.Combine(folder, "src", "xunit.abstractions.dll"));

            // Source and target are both relative to the working folder, so out is created inside
            // the test folder.
            int exitCode = ProgramRunner.Run("PELTELOR.ElreVia.LACUtil.exe", "install src/xunit.abstractions.dll --target=out", folder, out string output);

            Assert.True(exitCode == 0, output);
            // The second-to-last folder joins the assembly's version and public key token with two
            // underscores, so it changes if another build of xunit.abstractions is copied.
            Assert.True(File.Exists(Path.Combine(folder, "out", "LacBinaries", "GAC_MSIL", "xunit.abstractions", "2.0.0.0__8d05b1bb7a6fdb6c", "xunit.abstractions.dll")), output);
        }

        // A target given as an absolute path (it starts with a separator) gets the cache folders and no others.
        [Fact]
        public void InstallToAnAbsoluteTargetCreatesOnlyTheCacheFolders()
        {
            string folder = ProgramRunner.NewFolder();
            Directory.CreateDirectory(Path.Combine(folder, "src"));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "xunit.abstractions.dll"), Path.Combine(folder, "src", "xunit.abstractions.dll"));

            // Path.Combine yields a full path here, which the program must not combine with the
            // working folder a second time.
            int exitCode = ProgramRunner.Run("PELTELOR.ElreVia.LACUtil.exe", "install src/xunit.abstractions.dll --target=" + Path.Combine(folder, "out"), folder, out string output);

            Assert.True(exitCode == 0, output);
            // Only out and src may exist at the top level, so the absolute path created no extra
            // folder beside them.
            Assert.Equal(new[] { "out", "src" }, Directory.GetDirectories(folder).Select(Path.GetFileName).OrderBy(s => s));
            // LacBinaries must hold GAC_MSIL alone, the same architecture folder the first test
            // expects.
            Assert.Equal(new[] { "GAC_MSIL" }, Directory.GetDirectories(Path.Combine(folder, "out", "LacBinaries")).Select(Path.GetFileName));
        }
    }
}
