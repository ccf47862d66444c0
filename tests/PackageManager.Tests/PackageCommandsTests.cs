/*
 * Runs the package manager's command objects directly against the shared package services. Install
 * puts a one-module package into the repository, and Run executes a command to its end while
 * collecting every progress report. PrepareImport and ServeFeed wrap the asynchronous import scan
 * and the download dictionary so the tests can wait on them. Packages are found again by module
 * name or id, since all tests of the process share one repository.
 */
namespace PackageManager.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Lpk.Manifest;
    using Lanrovel.Engineering.PackageDictionaries.Dictionary;
    using Lanrovel.Engineering.PackageManagement.Contracts.Model;
    using Lanrovel.Engineering.PackageManagement.Contracts.Services;
    using Lanrovel.PackageManager;
    using Lanrovel.PackageManager.Commands;
    using Xunit;

    /// <summary>
    /// The package manager's commands (606) on the module repository (196) and the download
    /// manager (375), each on packages made for the test in a temporary folder.
    /// </summary>
    public class PackageCommandsTests
    {
        /// <summary>
        /// Runs before each test; only the first Start call sets up the services.
        /// </summary>
        public PackageCommandsTests()
        {
            PackageEnvironment.Start();
        }

        /// <summary>
        /// Looked up on each use; the service registry is process-wide, so every test gets the same
        /// repository.
        /// </summary>
        private static IModuleRepository Repository => SystemManager.GetService<IModuleRepository>();

        /// <summary>
        /// Installs a Documentation package from a folder under the root and returns its installed
        /// manifest, found by module name; the name must be unique among the tests.
        /// </summary>
        private static PackageManifest Install(string folder, string moduleName, string text)
        {
            var packageFile = PackageEnvironment.CreatePackageFile(folder, "Documentation", moduleName, text);
            Assert.Null(Repository.InstallPackage(packageFile, packageFile.FullName));
            return Repository.InstalledPackagesDictionary.PackageManifests.Single(p => p.GetModule(moduleName) != null);
        }

        private static List<ProgressBase> Run(IPackagesCommand command, out ExecuteResult result)
        {
            var reports = new List<ProgressBase>();
            // Execute returns a task, and .Result blocks until the command is done.
            // SynchronousProgress stores reports as they are made, so the list is complete when
            // this returns.
            result = command.Execute(CancellationToken.None, new SynchronousProgress(reports)).Result;
            return reports;
        }

        private static IPrepareImportResult PrepareImport(DirectoryInfo folder)
        {
            IPrepareImportResult prepared = null;
            using (var done = new ManualResetEvent(false))
            {
                // The scan reports through a callback. The event lets the test wait for it, and
                // the 60-second limit turns a callback that never comes into a failed assertion
                // instead of a hang.
                Repository.StartPrepareImport(folder, false, r => { prepared = r; done.Set(); });
                Assert.True(done.WaitOne(TimeSpan.FromSeconds(60)));
            }

            return prepared;
        }

        /// <summary>
        /// Of two files of one package, the older one found first, only the newer one counts as
        /// installable.
        /// </summary>
        [Fact]
        public void PrepareImport_CountsOnlyTheNewerOfTwoVersionsOfAPackage()
        {
            var packageManager = SystemManager.GetService<IPackageManager>();
            var id = Guid.NewGuid();
            var folder = Directory.CreateDirectory(Path.Combine(PackageEnvironment.Root.FullName, "import-versions"));
            // The module file lies in the root, outside the scanned folder, so only the two
            // package files are found there.
            var moduleFile = new FileInfo(Path.Combine(PackageEnvironment.Root.FullName, "versions.txt"));
            File.WriteAllText(moduleFile.FullName, "versions");
            foreach (var version in new[] { "1.0", "2.0" })
            {
                // Both packages share one id and differ only in version.
                var package = packageManager.CreatePackage(id);
                package.PackageManifest.Version = new Version(version);
                package.PackageManifest.Content = "Documentation";
                package.PackageManifest.InstallStrategyName = "StandardStrategy";
                package.PackageManifest.SetPackageName("versions.txt", System.Globalization.CultureInfo.InvariantCulture);
                package.AddModule(moduleFile, moduleFile.Name, new Version(1, 0));
                // The older version goes into the scanned folder itself and the newer into a
                // subfolder. Separate folders are needed because both files are named
                // versions.lpk.
                packageManager.SavePackage(package, version == "1.0" ? folder : folder.CreateSubdirectory("newer"), "versions.lpk", false);
            }

            IPrepareImportResult prepared = null;
            using (var done = new ManualResetEvent(false))
            {
                Repository.StartPrepareImport(folder, true, r => { prepared = r; done.Set(); });
                Assert.True(done.WaitOne(TimeSpan.FromSeconds(60)));
            }

            // Only the 2.0 package is listed as installable, and the count agrees with the list.
            Assert.Equal(new Version(2, 0), Assert.Single(prepared.InstallablePackages).Package.PackageManifest.Version);
            Assert.Equal(1, prepared.NumberOfInstallablePackages);
        }

        [Fact]
        public void DeletePackages_RemovesTheInstalledPackageAndItsModule()
        {
            var manifest = Install("delete-command", "delete.txt", "to delete");
            var moduleFile = Repository.GetModuleFile(manifest, "delete.txt");

            Run(new DeletePackagesCommand(Repository, new[] { manifest }), out ExecuteResult result);

            // The delete must finish without error, and both the module file and the dictionary
            // entry must be gone.
            Assert.False(result.HasError);
            Assert.False(File.Exists(moduleFile.FullName));
            Assert.False(Repository.InstalledPackagesDictionary.Contains(manifest));
        }

        [Fact]
        public void ExportThenImport_WritesThePackageFileAndInstallsItBackFromIt()
        {
            var manifest = Install("export-source", "exported.txt", "exported text");
            var exportFolder = new DirectoryInfo(Path.Combine(PackageEnvironment.Root.FullName, "export-target"));
            // The motor data exchange test below passes true as the last argument; this one passes
            // false.
            var export = new ExportPackagesCommand(null, Repository, new[] { manifest }, null, false);
            // PrepareExport takes the target folder before Execute; the folder has not been
            // created at this point.
            Assert.True(export.PrepareExport(exportFolder));

            var reports = Run(export, out ExecuteResult exported);

            Assert.False(exported.HasError);
            var exportFile = Assert.Single(exportFolder.GetFiles("*.lpk"));
            // The last progress value reported is 100.
            Assert.Equal(100, reports.OfType<ProgressValue>().Last().Value);

            // The package is removed, then read back from the exported file by the import.
            Repository.RemovePackages(new[] { manifest });
            // The scan covers only the export folder, so the exported file is the single
            // installable package.
            var prepared = PrepareImport(exportFolder);
            Assert.True(prepared.Success);
            var found = Assert.Single(prepared.InstallablePackages);
            // The found package is tied to the exported file by name, and that name goes into the
            // selection for the import command.
            Assert.Equal(exportFile.Name, found.PackageFileName);
            var selection = new ImportSelection();
            selection.Add(found.Package, found.PackageFileName);

            var importReports = Run(new ImportPackagesCommand(Repository, selection), out ExecuteResult imported);

            // The progress messages are joined into the assertion text, so a failed import shows
            // its reasons.
            Assert.False(imported.HasError, string.Join("; ", importReports.OfType<ProgressMessage>().Select(m => m.Message)));
            // Looked up by id, which the reinstalled package keeps from the exported one.
            var reinstalled = Repository.InstalledPackagesDictionary.GetPackage(manifest.Id);
            Assert.NotNull(reinstalled);
            Assert.Equal("exported text", File.ReadAllText(Repository.GetModuleFile(reinstalled, "exported.txt").FullName));
        }

        [Fact]
        public void ExportAsMotorDataExchange_RefusesAPackageThatHoldsNoMotorDescription()
        {
            var manifest = Install("export-motor", "notamotor.txt", "text");
            var exportFolder = new DirectoryInfo(Path.Combine(PackageEnvironment.Root.FullName, "export-motor-target"));
            // True as the last argument requests the motor data exchange export, which the package
            // here cannot serve.
            var export = new ExportPackagesCommand(null, Repository, new[] { manifest }, null, true);
            Assert.True(export.PrepareExport(exportFolder));

            var reports = Run(export, out ExecuteResult result);

            Assert.True(result.HasError);
            // The folder may not have been created at all; either way, no file was written into
            // it.
            Assert.False(exportFolder.Exists && exportFolder.GetFiles().Any());
            // CreatePackageFile names the package after its module, so the error message carries
            // "notamotor".
            Assert.Contains(reports.OfType<ProgressMessage>(), m => m.Message.Contains("notamotor"));
        }

        /// <summary>
        /// Makes a one-package feed in a root folder. The package goes into its Documentation
        /// subfolder, the package repository writes the feed's dictionary, and the download manager
        /// is pointed at the folder through its file URI.
        /// </summary>
        private static InstallSelection ServeFeed(string name, string moduleName)
        {
            PackageEnvironment.CreatePackageFile(Path.Combine(name, "Documentation"), "Documentation", moduleName, "served text");
            var feed = new DirectoryInfo(Path.Combine(PackageEnvironment.Root.FullName, name));
            SystemManager.GetService<IPackageRepository>().UpdateDictionaryFromFolder(feed);
            var downloadManager = SystemManager.GetService<IDownloadManager>();
            downloadManager.ServerAddress = new Uri(feed.FullName).AbsoluteUri;
            PackageDictionary dictionary = null;
            // The dictionary is read right after this call, so the helper relies on the callback
            // having run before DownloadPackageDictionaryAsync returns.
            downloadManager.DownloadPackageDictionaryAsync((d, groups, success) => dictionary = d);
            // Selects every package in the feed's dictionary, which here is the one package just
            // written.
            return new InstallSelection(dictionary, dictionary.PackageManifests.ToList());
        }

        [Fact]
        public void DownloadPackages_WritesTheServersPackageIntoTheTargetFolder()
        {
            var selection = ServeFeed("download-feed", "downloaded.txt");
            var target = new DirectoryInfo(Path.Combine(PackageEnvironment.Root.FullName, "download-target"));

            var reports = Run(new DownloadPackagesCommand(selection, target), out ExecuteResult result);

            Assert.False(result.HasError);
            var file = Assert.Single(target.GetFiles("*.lpk"));
            // The downloaded file is the server's package: its manifest id equals the selected
            // one.
            Assert.Equal(SystemManager.GetService<IPackageManager>().OpenPackage(file).PackageManifest.Id, selection.Packages.Single().Id);
            Assert.Equal(100, reports.OfType<ProgressValue>().Last().Value);
        }

        [Fact]
        public void InstallPackages_DownloadsAndInstallsTheServersPackage()
        {
            var selection = ServeFeed("install-feed", "served.txt");

            // One command both fetches the package from the feed and installs it into the
            // repository.
            Run(new InstallPackagesCommand(Repository, selection), out ExecuteResult result);

            Assert.False(result.HasError);
            var installed = Repository.InstalledPackagesDictionary.GetPackage(selection.Packages.Single().Id);
            Assert.Equal("served text", File.ReadAllText(Repository.GetModuleFile(installed, "served.txt").FullName));
        }

        [Fact]
        public void InstallPackages_RefusesAPackageWhoseHashDoesNotMatchTheServersDictionary()
        {
            var selection = ServeFeed("changed-feed", "changed.txt");
            // The feed's package file, found in its Documentation subfolder.
            var packageFile = new DirectoryInfo(Path.Combine(PackageEnvironment.Root.FullName, "changed-feed")).GetFiles("*.lpk", SearchOption.AllDirectories).Single();
            // Bytes are appended after the dictionary was written, so the file no longer matches
            // the hash recorded there while the dictionary still lists it.
            File.AppendAllText(packageFile.FullName, "changed");

            var reports = Run(new InstallPackagesCommand(Repository, selection), out ExecuteResult result);

            Assert.True(result.HasError);
            Assert.Null(Repository.InstalledPackagesDictionary.GetPackage(selection.Packages.Single().Id));
            // The failure is reported per package, as a message starting with the package name and
            // a colon.
            Assert.Contains(reports.OfType<ProgressMessage>(), m => m.Message.StartsWith(selection.Packages.Single().PackageName.Text + ": "));
        }

        /// <summary>Reports at once on the reporting thread, so that the test sees every report when the command ends.</summary>
        private class SynchronousProgress : IProgress<ProgressBase>
        {
            /// <summary>
            /// The caller's list, shared with Run, which returns it after the command ends.
            /// </summary>
            private readonly List<ProgressBase> reports;

            public SynchronousProgress(List<ProgressBase> reports)
            {
                this.reports = reports;
            }

            public void Report(ProgressBase value)
            {
                // Locked so reports from more than one thread cannot interleave inside List.Add.
                lock (this.reports)
                {
                    this.reports.Add(value);
                }
            }
        }
    }
}
