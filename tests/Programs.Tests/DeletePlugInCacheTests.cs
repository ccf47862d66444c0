/*
 * Runs the cache-deletion program twice on a new root folder. The first run is used only for its
 * "Trying to delete " line, which shows where that root's user cache file lies. The test then
 * creates that file and a cache file in the root's PlugIns folder, and the second run must exit
 * with 0 and delete both.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Programs.Tests
{
    public class DeletePlugInCacheTests
    {
        [Fact]
        public void PlugInCachesOfTheRootFolderAreDeleted()
        {
            string folder = ProgramRunner.NewFolder();
            string root = Path.Combine(folder, "Root");
            Directory.CreateDirectory(Path.Combine(root, "PlugIns"));
            // The first run's exit code is ignored; only its output is used.
            ProgramRunner.Run("PELTELOR.ElreVia.DeletePlugInCache.exe", "\"" + root + "\"", folder, out string firstOutput);
            // The first line names the user's cache file of this root folder; make it and the folder's own cache.
            string userCache = firstOutput.Split('\n').First(l => l.StartsWith("Trying to delete ")).Substring("Trying to delete ".Length).Trim();
            Directory.CreateDirectory(Path.GetDirectoryName(userCache));
            File.WriteAllText(userCache, "cache");
            File.WriteAllText(Path.Combine(root, "PlugIns", "plugin.cache"), "cache");

            int exitCode = ProgramRunner.Run("PELTELOR.ElreVia.DeletePlugInCache.exe", "\"" + root + "\"", folder, out string output);

            Assert.True(exitCode == 0, output);
            // The user cache path must lie inside the test folder, so the file created and deleted
            // here stays within it.
            Assert.StartsWith(folder, userCache);
            Assert.False(File.Exists(userCache), output);
            Assert.False(File.Exists(Path.Combine(root, "PlugIns", "plugin.cache")), output);
        }
    }
}
