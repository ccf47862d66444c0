/*
 * Runs the library-profile import on a repository folder that already holds a profile, then checks
 * the printed count and the merged repository text. The imported file holds two resolutions, a
 * default resolution and a blacklist entry; one resolution has a CompilerVersion that is not a
 * version.
 */
using System.IO;
using Xunit;

namespace Programs.Tests
{
    public class ImportLibraryProfileTests
    {
        [Fact]
        public void ImportMergesProfileIntoRepository()
        {
            string folder = ProgramRunner.NewFolder();
            Directory.CreateDirectory(Path.Combine(folder, "repos"));
            File.WriteAllText(Path.Combine(folder, "repos", "profile"),
                "<LibraryProfile><Resolution PlaceholderName=\"Old\" CompilerVersion=\"3.5.0.0\">Old, 1.0 (X)</Resolution></LibraryProfile>");
            File.WriteAllText(Path.Combine(folder, "lib.profile"),
                "<LibraryProfile>" +
                "<Resolution PlaceholderName=\"Standard\" CompilerVersion=\"3.5.4.0\" GroupName=\"System\">Standard, 3.5.4.0 (System)</Resolution>" +
                "<Resolution PlaceholderName=\"Broken\" CompilerVersion=\"x\">skipped</Resolution>" +
                "<DefaultResolution PlaceholderName=\"Util\">Util, * (System)</DefaultResolution>" +
                "<BlacklistEntry>OldLib</BlacklistEntry></LibraryProfile>");

            // Both paths are relative to the working folder: the repository folder first, then the
            // file to import.
            int exitCode = ProgramRunner.Run("PELTELOR.ElreVia.ImportLibraryProfile.exe", "repos lib.profile", folder, out string output);

            Assert.Equal(0, exitCode);
            Assert.Contains("Successfully imported 2 profile entries", output);
            string repository = File.ReadAllText(Path.Combine(folder, "repos", "profile"));
            // The entry that was already in the repository survives the merge instead of being
            // replaced.
            Assert.Contains("PlaceholderName=\"Old\"", repository);
            Assert.Contains("Standard, 3.5.4.0 (System)", repository);
            Assert.Contains("<BlacklistEntry>OldLib</BlacklistEntry>", repository);
            // The text of the Resolution whose CompilerVersion cannot be read as a version must
            // not reach the repository.
            Assert.DoesNotContain("skipped", repository);
        }
    }
}
