/*
 * Throws and catches an exception with an inner cause, builds a BugReport from it and the
 * ComponentManager singleton, and calls its private CreateBugReportArchive through reflection with
 * a temporary zip path. It then checks that the archive holds just the exception and version texts
 * and that the exception text includes the inner cause. The zip is deleted in finally.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Main;
using Xunit;

namespace MainAndUserManagement.Tests
{
    public class BugReportTests
    {
        [Fact]
        public void BugReportPacksTheExceptionChainAndTheVersionsIntoTheArchive()
        {
            Exception thrown;
            // Thrown and caught rather than just constructed, so the exception carries a stack
            // trace like a real failure.
            try
            {
                throw new InvalidOperationException("outer failure", new ArgumentException("inner cause"));
            }
            catch (Exception ex)
            {
                thrown = ex;
            }
            // A unique name, so parallel or earlier runs cannot clash over the same file.
            string zip = Path.Combine(Path.GetTempPath(), "BugReport-" + Guid.NewGuid().ToString("N") + ".zip");
            try
            {
                using (var report = new BugReport(thrown, ComponentManager.Singleton))
                {
                    report.SetOptions(string.Empty, false, false);
                    // Process saves through a file dialog or into the machine-wide crash report folder;
                    // the archive step that both take is called here with a temp path.
                    typeof(BugReport).GetMethod("CreateBugReportArchive", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(report, new object[] { zip });
                }
                using (ZipArchive archive = ZipFile.OpenRead(zip))
                {
                    // Compares the complete entry list in order, so an extra or missing entry
                    // fails.
                    Assert.Equal(new[] { "Exception.txt", "Versions.txt" }, archive.Entries.Select(e => e.FullName));
                    using (var reader = new StreamReader(archive.GetEntry("Exception.txt").Open()))
                    {
                        string text = reader.ReadToEnd();
                        Assert.Contains("outer failure", text);
                        // The inner exception is written after an "InnerException:" marker.
                        Assert.Contains("InnerException:", text);
                        Assert.Contains("inner cause", text);
                    }
                }
            }
            finally
            {
                // File.Delete raises no error if the archive was never created.
                File.Delete(zip);
            }
        }
    }
}
