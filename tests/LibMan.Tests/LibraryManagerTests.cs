/*
 * Drives the library manager through the ElreVia component host. The static constructor makes the
 * test output folder both the root and the plug-ins folder. Each test creates the manager by its
 * type GUID, adds a repository in a fresh temp folder, and deletes that folder in finally, even
 * when an assertion fails. The second test writes a library file and a repository cache before
 * inserting the repository, so the manager lists one library, and uninstalling it must remove its
 * folders.
 */
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibManObject;
using Xunit;

namespace LibMan.Tests
{
   public class LibraryManagerTests
   {
      /// <summary>
      /// Type GUID under which ComponentManager.Singleton creates the IManagedLibraryManager.
      /// </summary>
      private static readonly Guid ManagedLibraryManagerTypeGuid = new Guid("{2846AD45-4AB1-4511-8FB7-FA0376C588D6}");

      /// <summary>The plug-ins (this part, the parts it references and the host's engine) sit beside the tests.</summary>
      static LibraryManagerTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(LibraryManagerTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      [Fact]
      public void HostCreatesLibraryManagerAndARepositoryIsAdded()
      {
         var manager = (IManagedLibraryManager)ComponentManager.Singleton.CreateInstance(ManagedLibraryManagerTypeGuid);
         string stRoot = Path.Combine(Path.GetTempPath(), "LibManTests-" + Guid.NewGuid().ToString("N"));
         try
         {
            Directory.CreateDirectory(stRoot);
            int nBefore = manager.RepositoryCount;
            // Inserting at index RepositoryCount appends, so FindRepository must return the last
            // index, and the empty folder holds no libraries.
            IManagedLibraryRepository repository = manager.InsertRepository(manager.RepositoryCount, stRoot, "Test repository");
            Assert.Equal(nBefore + 1, manager.RepositoryCount);
            Assert.Equal(manager.RepositoryCount - 1, manager.FindRepository(repository));
            Assert.Equal(0, manager.GetLibraryCount(repository));
         }
         finally
         {
            if (Directory.Exists(stRoot))
               Directory.Delete(stRoot, true);
         }
      }

      [Fact]
      public void UninstallingALibraryWhoseNamesHoldASlashRemovesItsFolders()
      {
         var manager = (IManagedLibraryManager)ComponentManager.Singleton.CreateInstance(ManagedLibraryManagerTypeGuid);
         string stRoot = Path.Combine(Path.GetTempPath(), "LibManTests-" + Guid.NewGuid().ToString("N"));
         try
         {
            // the repository stores the title "Motion/Axis" of the vendor "Acme/Drives" in "Acme_Drives/Motion_Axis"
            string stLibFile = Path.Combine("Acme_Drives", "Motion_Axis", "1.0.0.0", "Lib.library");
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(stRoot, stLibFile)));
            File.WriteAllText(Path.Combine(stRoot, stLibFile), "");
            // The cache lists the library with its slashed Title and Company and a path relative
            // to the root; GetAllLibraries(...).Single() below needs the repository to list
            // exactly this one library.
            File.WriteAllText(Path.Combine(stRoot, "cache.3-5-15-0"), "<LibraryRepository TimestampLegacyCache=\"-1\">"
               + "<Library Path=\"" + stLibFile + "\" Title=\"Motion/Axis\" Version=\"1.0.0.0\" Company=\"Acme/Drives\" /></LibraryRepository>");
            IManagedLibraryRepository repository = manager.InsertRepository(manager.RepositoryCount, stRoot, "Test repository");

            manager.UninstallLibrary(repository, manager.GetAllLibraries(repository).Single());

            Assert.Equal(0, manager.GetLibraryCount(repository));
            // The vendor folder is gone as well, not only the version folder, once its only
            // library is uninstalled.
            Assert.False(Directory.Exists(Path.Combine(stRoot, "Acme_Drives")));
         }
         finally
         {
            if (Directory.Exists(stRoot))
               Directory.Delete(stRoot, true);
         }
      }
   }
}
