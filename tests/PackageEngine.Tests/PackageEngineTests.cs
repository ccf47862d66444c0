/*
 * Package engine tests run against a real component host. The constructor loads the plug-in
 * assemblies, roots the host in a temporary folder unique to the test instance and sets the
 * installer location in the host customization. MakePackage writes a zip archive holding a
 * package.manifest and a readme.txt. Install loads that archive through the engine, builds an
 * installation context from it and installs it. The tests then check the copied file, the engine's
 * record of installed packages, the uninstall rules for shared and user-changed files, the delayed
 * installation queue, and manifest validation.
 */
using System;
using System.IO;
using System.IO.Compression;
using PELTELOR.ElreVia.Core.Components;
using _3S.ElreVia.PackageManagement;
using PELTELOR.ElreVia.PackageManagement;
using Xunit;

namespace PackageEngine.Tests
{
   public partial class PackageEngineTests
   {
      /// <summary>
      /// Id written into the default package's manifest and used to look the package up again; the
      /// installer integration part of this class writes it into its add-on manifest too.
      /// </summary>
      private static readonly Guid PackageGuid = new Guid("{5E0C2B7A-3D41-4F7B-9A61-0C8E2D4B1F37}");

      /// <summary>
      /// xUnit builds a new instance of the class for each test, so each test gets its own folder
      /// named by a fresh Guid in "N" form (32 hex digits, no dashes).
      /// </summary>
      private readonly string _stRoot = Path.Combine(Path.GetTempPath(), "PackageEngineTests", Guid.NewGuid().ToString("N"));

      /// <summary>
      /// Runs before every test, so each test starts with the host rooted in its own empty folder.
      /// </summary>
      public PackageEngineTests()
      {
         // The host loads the plug-in assembly; its package database and packages live in a folder of the test.
         foreach (string stPlugIn in new[] { "PELTELOR.ElreVia.PackageManagement.Engine", "PELTELOR.ElreVia.PackageManagementUI", "ELREVIA.InstallerIntegration.Plugin", "PELTELOR.ElreVia.ProjectArchive", "PELTELOR.ElreVia.XmlArchive", "LibManObject" })
            System.Reflection.Assembly.Load(stPlugIn);
         // The host root is set before any engine is asked for, so the package data the engine
         // keeps lands under this test's folder.
         ComponentManager.SetRootFolder(_stRoot);
         // MakePackage writes its archives straight into this folder, and ZipFile.Open in Create
         // mode fails if the folder is missing.
         Directory.CreateDirectory(_stRoot);
         // The installer (stubs/APInstaller.CLI) beside the tests.
         TestEngine.Customization["InstallerIntegration/InstallerLocation"] = Path.GetDirectoryName(typeof(PackageEngineTests).Assembly.Location);
      }

      /// <summary>A package archive whose one component copies readme.txt into the target folder.</summary>
      private string MakePackage(string stTarget)
      {
         // "$1" refers to the TargetDirectoryDefinition with Id 1 that the overload writes, whose
         // default value is stTarget, so readme.txt goes to stTarget.
         return MakePackage(stTarget, PackageGuid, "installed by the package", "<TargetFolder>$1</TargetFolder>");
      }

      /// <summary>
      /// The guid gives both the archive name and the manifest Id, stContent becomes readme.txt,
      /// and stTargetFolderElement is pasted unchecked into the File item, so a test can name an
      /// undefined target directory.
      /// </summary>
      private string MakePackage(string stTarget, Guid guid, string stContent, string stTargetFolderElement)
      {
         // ZipFile.Open in Create mode creates a new file and throws if one already exists, so
         // each guid can be built only once per test; the second package in a test therefore needs
         // a different guid.
         string stPackage = Path.Combine(_stRoot, guid.ToString("N") + ".package");
         using (ZipArchive zip = ZipFile.Open(stPackage, ZipArchiveMode.Create))
         {
            // Disposing the writer closes the entry before the next one is created, because an
            // archive in Create mode allows only one open entry at a time.
            using (StreamWriter writer = new StreamWriter(zip.CreateEntry("package.manifest").Open()))
               writer.Write(
                  "<Package><General><Id>" + guid.ToString("B") + "</Id><Version>1.0.0.0</Version><Name>Test package</Name></General>" +
                  "<TargetDirectoryDefinitions><TargetDirectoryDefinition><Id>1</Id><Name>Target</Name><DefaultValue>" + stTarget + "</DefaultValue></TargetDirectoryDefinition></TargetDirectoryDefinitions>" +
                  "<Components><Component><General><Id>1</Id><Name>Files</Name></General><Items>" +
                  "<File><Path>readme.txt</Path>" + stTargetFolderElement + "</File>" +
                  "</Items></Component></Components></Package>");
            // The entry sits at the archive root, matching the manifest's <Path>readme.txt</Path>.
            using (StreamWriter writer = new StreamWriter(zip.CreateEntry("readme.txt").Open()))
               writer.Write(stContent);
         }
         // The archive is complete on disk here because the using block has closed it.
         return stPackage;
      }

      [Fact]
      public void EngineInstallsAndUninstallsAPackage()
      {
         // Fetched as the host's shared instance, the same way the Engine property fetches it.
         IPackageEngine16 engine = (IPackageEngine16)ComponentManager.Singleton.GetSharedInstance(typeof(IPackageEngine16));
         string stTarget = Path.Combine(_stRoot, "Target");
         string stPackage = MakePackage(stTarget);

         IPackage package;
         using (Stream stream = File.OpenRead(stPackage))
            package = engine.LoadCompressedPackage(stream);
         IPackageInstallationContext context = engine.CreateContext(package, stPackage);
         // Install reports success as a bool; a false result fails the test before any file is
         // checked.
         Assert.True(engine.Install(context, true));

         Assert.Equal("installed by the package", File.ReadAllText(Path.Combine(stTarget, "readme.txt")));
         Assert.True(engine.IsPackageInstalled(PackageGuid, new Version(1, 0, 0, 0)));
         Assert.Contains(engine.GetInstalledPackages(), p => p.Id == PackageGuid);

         // Uninstalls through the engine's installed-package record rather than through the
         // archive.
         engine.Uninstall(engine.GetInstalledPackage(PackageGuid, new Version(1, 0, 0, 0)), true);

         Assert.False(File.Exists(Path.Combine(stTarget, "readme.txt")));
         Assert.False(engine.IsPackageInstalled(PackageGuid, new Version(1, 0, 0, 0)));
      }

      /// <summary>
      /// The shared instance is looked up again on every use, so all tests in this class work
      /// through the host's shared engine.
      /// </summary>
      private IPackageEngine16 Engine => (IPackageEngine16)ComponentManager.Singleton.GetSharedInstance(typeof(IPackageEngine16));

      /// <summary>
      /// The stream is closed once the package is loaded, and the context gets the archive path
      /// instead. The context is returned, but the callers shown here ignore it.
      /// </summary>
      private IPackageInstallationContext Install(string stPackage)
      {
         IPackage package;
         using (Stream stream = File.OpenRead(stPackage))
            package = Engine.LoadCompressedPackage(stream);
         IPackageInstallationContext context = Engine.CreateContext(package, stPackage);
         Assert.True(Engine.Install(context, true));
         return context;
      }

      /// <summary>
      /// Two packages with different ids install the same target file. The test expects the file to
      /// stay while either package is still installed.
      /// </summary>
      [Fact]
      public void FileSharedByTwoPackagesStaysUntilTheLastIsUninstalled()
      {
         string stTarget = Path.Combine(_stRoot, "Target");
         string stFile = Path.Combine(stTarget, "readme.txt");
         // A fresh id for each run, so the second archive name never clashes with PackageGuid's
         // archive.
         Guid second = Guid.NewGuid();
         Install(MakePackage(stTarget));
         Install(MakePackage(stTarget, second, "installed by the package", "<TargetFolder>$1</TargetFolder>"));

         Engine.Uninstall(Engine.GetInstalledPackage(PackageGuid, new Version(1, 0, 0, 0)), true);
         Assert.True(File.Exists(stFile));

         Engine.Uninstall(Engine.GetInstalledPackage(second, new Version(1, 0, 0, 0)), true);
         Assert.False(File.Exists(stFile));
      }

      /// <summary>
      /// Uninstalls through a context rebuilt from the archive file, not through the
      /// installed-package record.
      /// </summary>
      [Fact]
      public void UninstallingWithAContextOfThePackageFileRemovesItsFiles()
      {
         string stTarget = Path.Combine(_stRoot, "Target");
         string stPackage = MakePackage(stTarget);
         Install(stPackage);

         using (Stream stream = File.OpenRead(stPackage))
            Engine.Uninstall(Engine.CreateContext(Engine.LoadCompressedPackage(stream), stPackage), true);

         Assert.False(File.Exists(Path.Combine(stTarget, "readme.txt")));
         Assert.False(Engine.IsPackageInstalled(PackageGuid, new Version(1, 0, 0, 0)));
      }

      /// <summary>
      /// A file whose content no longer matches what was installed is kept on uninstall, but the
      /// package's record is still removed.
      /// </summary>
      [Fact]
      public void FileChangedAfterInstallationIsNotRemoved()
      {
         string stTarget = Path.Combine(_stRoot, "Target");
         string stFile = Path.Combine(stTarget, "readme.txt");
         Install(MakePackage(stTarget));
         File.WriteAllText(stFile, "changed by the user");

         Engine.Uninstall(Engine.GetInstalledPackage(PackageGuid, new Version(1, 0, 0, 0)), true);

         Assert.Equal("changed by the user", File.ReadAllText(stFile));
         Assert.False(Engine.IsPackageInstalled(PackageGuid, new Version(1, 0, 0, 0)));
      }

      /// <summary>
      /// Deleting a folder that does not exist must leave its parent folder and the files in it
      /// untouched.
      /// </summary>
      [Fact]
      public void DeletingAFolderThatIsGoneLeavesItsParentFolder()
      {
         string stFile = Path.Combine(_stRoot, "Target", "readme.txt");
         Directory.CreateDirectory(Path.GetDirectoryName(stFile));
         File.WriteAllText(stFile, "kept");

         DirectoryOperation.DeleteDirectorySync(Path.Combine(_stRoot, "Target", "Removed"), true);

         Assert.True(File.Exists(stFile));
      }

      [Fact]
      public void DelayedQueueKeepsThePackageLeftWhenAnotherIsRemoved()
      {
         var manager = new DelayedInstallationManager();
         Guid second = Guid.NewGuid();
         // The host names the queue file after its active profile.
         string stProfile = ComponentManager.Singleton.ActiveProfileName;
         // Switches to "Std" so the queue file has a known name. The finally block restores the
         // earlier profile so later tests are unaffected.
         ComponentManager.Singleton.SetActiveProfile("Std", null);
         try
         {
            // Both packages are queued: the default one and a second one with a new id.
            foreach (string stPackage in new[] { MakePackage(Path.Combine(_stRoot, "Target")), MakePackage(Path.Combine(_stRoot, "Target"), second, "x", "<TargetFolder>$1</TargetFolder>") })
               using (Stream stream = File.OpenRead(stPackage))
                  manager.SaveContextForDelayedInstallation(stPackage, Engine.CreateContext(Engine.LoadCompressedPackage(stream), stPackage), true);
            // Removing only the second package must leave the first package pending.
            manager.RemoveContextFromDelayedInstallation(second, new Version(1, 0, 0, 0), true);

            Assert.True(manager.IsPendingDelayedInstallation(PackageGuid, new Version(1, 0, 0, 0), true));
         }
         finally
         {
            // Clears the queue even when an assert fails, so no queued entries carry over to other
            // tests.
            manager.CleanUp();
            ComponentManager.Singleton.SetActiveProfile(stProfile, null);
         }
      }

      [Fact]
      public void FileItemNamingAnUndefinedTargetDirectoryIsRefused()
      {
         // "$7" names a target directory the manifest does not define, so loading must fail with
         // an XmlSchemaException rather than install.
         string stPackage = MakePackage(Path.Combine(_stRoot, "Target"), PackageGuid, "x", "<TargetFolder>$7</TargetFolder>");

         using (Stream stream = File.OpenRead(stPackage))
            Assert.Throws<System.Xml.Schema.XmlSchemaException>(() => Engine.LoadCompressedPackage(stream));
      }
   }
}
