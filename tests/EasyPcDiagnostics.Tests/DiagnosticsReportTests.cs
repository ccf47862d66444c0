/*
 * Runs the diagnostics report through MEF composition: sections collect data into a report, the
 * report is written as a zip holding ServiceReport.xml, and that zip is read back. Each test
 * builds a container from the assembly of SectionsManager and takes DiagnosticsReport from it. The
 * first test takes SectionsManager from the same container and calls CreateReport, RetrieveData
 * and Save in that order, then CloseReport before Load. The registry key and the report files are
 * removed in finally blocks, so they are cleaned up even when an assertion fails.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using Lanrovel.EASYPCDiagnostics.Report;
using Lanrovel.EASYPCDiagnostics.Sections;
using Lanrovel.EASYPCDiagnostics.Sections.RegistryLanrovel;
using Microsoft.Win32;
using Xunit;

namespace EasyPcDiagnostics.Tests
{
    /// <summary>
    /// The program's job: Start collects every section into a new report, Save writes it as a zip,
    /// Load opens it again (the main form composes these parts the same way).
    /// </summary>
    public class DiagnosticsReportTests
    {
        private static CompositionContainer StartEnvironment()
        {
            // The environment setup type is looked up by name through reflection, and
            // InitializeEnvironment is called on a new instance with a single null argument before
            // the container is built.
            var environment = typeof(SectionsManager).Assembly.GetType("Lanrovel.EASYPCDiagnostics.EnvironmentInitialisation");
            environment.GetMethod("InitializeEnvironment").Invoke(Activator.CreateInstance(environment), new object[] { null });
            return new CompositionContainer(new AssemblyCatalog(typeof(SectionsManager).Assembly));
        }

        [Fact]
        public void CollectedReportIsSavedAndLoadedAgain()
        {
            // A fresh name for each run keeps the assertions from matching older entries, for
            // example "Try" followed by the 32 hex digits of the Guid's "N" format.
            string valueName = "Try" + Guid.NewGuid().ToString("N");
            string reportFile = Path.Combine(Path.GetTempPath(), valueName + ".zip");
            // Writes a known value under HKCU so the registry section has this run's entry to
            // collect.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Lanrovel\EasyPcDiagnosticsTry"))
            {
                key.SetValue(valueName, "written for the try");
            }

            try
            {
                CompositionContainer container = StartEnvironment();
                var sectionsManager = container.GetExportedValue<SectionsManager>();
                var report = container.GetExportedValue<DiagnosticsReport>();
                report.CreateReport();
                var worker = new BackgroundWorker { WorkerSupportsCancellation = true };
                // RetrieveData is called directly on the test thread; the worker is only passed in
                // and is never started.
                sectionsManager.RetrieveData(worker, new DoWorkEventArgs(null));
                report.Save(new FileInfo(reportFile));

                // The saved zip must contain ServiceReport.xml, and the value name must appear
                // under EasyPCDiagnostic/RegistryLanrovel.
                using (ZipArchive zip = ZipFile.OpenRead(reportFile))
                using (Stream stream = zip.GetEntry("ServiceReport.xml").Open())
                {
                    var document = new XmlDocument();
                    document.Load(stream);
                    Assert.Contains(valueName, document.SelectSingleNode("EasyPCDiagnostic/RegistryLanrovel").InnerXml);
                }

                report.CloseReport();
                Assert.True(report.Load(new FileInfo(reportFile)));
                var registrySection = sectionsManager.Sections.OfType<RegistryLanrovelSection>().Single();
                // Registries is cleared first, so any entry found afterwards comes from
                // LoadSectionData on the loaded file and not from the earlier collection.
                registrySection.Registries = null;
                registrySection.LoadSectionData();
                Assert.Contains(registrySection.Registries.SelectMany(registry => registry.RegistryData),
                                data => data.RegistryKey.EndsWith(valueName) && data.RegistryValue == "written for the try");
            }
            finally
            {
                // Passing false means no exception is thrown if the key is missing, so cleanup
                // cannot hide the test's own failure.
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\Lanrovel\EasyPcDiagnosticsTry", false);
                File.Delete(reportFile);
            }
        }

        [Fact]
        public void ReportOfANewerDocumentVersionIsRefused()
        {
            string reportFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");
            try
            {
                using (ZipArchive zip = ZipFile.Open(reportFile, ZipArchiveMode.Create))
                using (var writer = new StreamWriter(zip.CreateEntry("ServiceReport.xml").Open()))
                {
                    // This is the minimal document that the last test loads, except that Version
                    // is 3 instead of 2; Load must return false rather than throw.
                    writer.Write("<EasyPCDiagnostic Version=\"3\"><RegistryLanrovel /></EasyPCDiagnostic>");
                }

                var report = new CompositionContainer(new AssemblyCatalog(typeof(SectionsManager).Assembly)).GetExportedValue<DiagnosticsReport>();
                Assert.False(report.Load(new FileInfo(reportFile)));
            }
            finally
            {
                File.Delete(reportFile);
            }
        }

        [Fact]
        public void SavingALoadedReportElsewhereLeavesTheLoadedFileAsItWas()
        {
            string reportFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");
            string copyFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");
            try
            {
                using (ZipArchive zip = ZipFile.Open(reportFile, ZipArchiveMode.Create))
                using (var writer = new StreamWriter(zip.CreateEntry("ServiceReport.xml").Open()))
                {
                    writer.Write("<EasyPCDiagnostic Version=\"2\"><RegistryLanrovel /></EasyPCDiagnostic>");
                }

                // The bytes are taken before Load and compared after Save to a second file and
                // CloseReport, which shows that neither step rewrote the loaded file.
                byte[] before = File.ReadAllBytes(reportFile);
                var report = new CompositionContainer(new AssemblyCatalog(typeof(SectionsManager).Assembly)).GetExportedValue<DiagnosticsReport>();
                Assert.True(report.Load(new FileInfo(reportFile)));
                report.Save(new FileInfo(copyFile));
                report.CloseReport();

                Assert.Equal(before, File.ReadAllBytes(reportFile));
                Assert.True(File.Exists(copyFile));
            }
            finally
            {
                File.Delete(reportFile);
                File.Delete(copyFile);
            }
        }
    }
}
