/*
 * Tests the file close command and the pick list service, each created by the component manager
 * from its type GUID. The static constructor points the component manager at the test assembly's
 * folder before any test runs. Each test instance gets its own temporary folder, which the
 * constructor creates and Dispose deletes with its contents. Dispose also clears
 * TestProjectManager.Primary, so a project opened by one test is never seen by the next. The close
 * test loads a project through the object manager and registers its handle as the primary project
 * before it runs the command.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using Xunit;

namespace FileCommands.Tests
{
   public class FileCommandsTests : IDisposable
   {
      private static readonly Guid PickListServiceTypeGuid = new Guid("{860231d4-1e86-47a0-9acf-5c3a60af7ed7}");
      private static readonly Guid FileCloseCommandTypeGuid = new Guid("{7B7D5056-5CD3-4132-9E49-D64781BF4A7C}");

      /// <summary>
      /// The folder name carries a new GUID in N format for each instance, and xUnit makes one
      /// instance per test, so no two tests share a folder.
      /// </summary>
      private readonly string _folder = Path.Combine(Path.GetTempPath(), "FileCommandsTests_" + Guid.NewGuid().ToString("N"));

      static FileCommandsTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(FileCommandsTests).Assembly.Location));
         // "." makes the plug-in folder the root folder itself, which is the directory of the test
         // assembly.
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      public FileCommandsTests()
      {
         Directory.CreateDirectory(_folder);
      }

      public void Dispose()
      {
         TestProjectManager.Primary = null;
         Directory.Delete(_folder, true);
      }

      [Fact]
      public void CloseCommandClosesTheUnchangedPrimaryProjectAndRemovesItsAutoSaveFile()
      {
         string stProject = Path.Combine(_folder, "Machine.project");
         string stAutoSave = Path.ChangeExtension(stProject, ".autosave");
         File.WriteAllText(stProject, "<Project Profile=\"Test\" />");
         File.WriteAllText(stAutoSave, "auto-saved project");
         IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         int nHandle;
         using (Stream stream = File.OpenRead(stProject))
            nHandle = objectManager.LoadProject(stream, stProject, _folder);
         // The handle from LoadProject becomes the project that TestProjectManager reports as
         // primary; Dispose sets it back to null.
         TestProjectManager.Primary = new TestProject(nHandle, stProject);

         var command = (IStandardCommand)ComponentManager.Singleton.CreateInstance(FileCloseCommandTypeGuid);
         Assert.True(command.Enabled);
         command.ExecuteBatch(new string[0]);

         // The object manager no longer holds the project; its auto-saved copy is gone, the project file stays.
         Assert.Throws<ArgumentException>(() => objectManager.GetObjectCount(nHandle));
         Assert.False(File.Exists(stAutoSave));
         Assert.True(File.Exists(stProject));
      }

      [Fact]
      public void CloseCommandTakesNoArguments()
      {
         var command = (IStandardCommand)ComponentManager.Singleton.CreateInstance(FileCloseCommandTypeGuid);

         // Even one argument is too many: the close command runs only with the empty argument
         // array used in the test above.
         Assert.Throws<BatchTooManyArgumentsException>(() => command.ExecuteBatch(new[] { "Machine.project" }));
      }

      [Fact]
      public void PickListPutsTheLastOpenedProjectFirstAndDropsTheOldestUnpinnedOnesPastItsLimit()
      {
         var pickList = (PELTELOR.ElreVia.FileCommands.IPickListService2)ComponentManager.Singleton.CreateInstance(PickListServiceTypeGuid);
         // Empties the list by removing index 0 until Count reaches 0, whatever entries it held
         // before.
         while (pickList.Count > 0)
            pickList.Remove(0);

         pickList.Add(@"C:\Projects\Pinned.project");
         pickList.SetPin(0, true);
         // P0 is added first and P15 last, and only P3 is read-only; with Pinned.project that
         // makes 17 entries, one more than the 16 the asserts expect.
         for (int i = 0; i < 16; i++)
            pickList.Add(@"C:\Projects\P" + i + ".project", readOnly: i == 3);

         // 17 entries: the oldest unpinned one goes, the pinned one stays though it is older.
         Assert.Equal(16, pickList.Count);
         Assert.Equal(@"C:\Projects\P15.project", pickList.GetPath(0));
         Assert.Equal(@"C:\Projects\Pinned.project", pickList.GetPath(15));
         Assert.True(pickList.IsPinned(15));
         Assert.DoesNotContain(@"C:\Projects\P0.project", Paths(pickList));

         // Opening a listed project again (in another case) moves its entry to the top, read-only as now opened.
         pickList.Add(@"c:\projects\p3.project", readOnly: false);
         Assert.Equal(16, pickList.Count);
         // The stored path keeps its original casing although the lower-case one was passed, so
         // entries match ignoring case; the new readOnly false replaces the earlier true.
         Assert.Equal(@"C:\Projects\P3.project", pickList.GetPath(0));
         Assert.False(pickList.IsReadOnly(0));
      }

      private static string[] Paths(PELTELOR.ElreVia.FileCommands.IPickListService pickList)
      {
         string[] paths = new string[pickList.Count];
         for (int i = 0; i < paths.Length; i++)
            paths[i] = pickList.GetPath(i);
         return paths;
      }
   }
}
