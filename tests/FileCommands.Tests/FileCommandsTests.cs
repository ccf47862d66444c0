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
      private static readonly Guid FileCloseCommandTypeGuid = new Guid("{7B7D5056-5CD3-4132-9E49-D64781BF4A7C}");

      private readonly string _folder = Path.Combine(Path.GetTempPath(), "FileCommandsTests_" + Guid.NewGuid().ToString("N"));

      static FileCommandsTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(FileCommandsTests).Assembly.Location));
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

         Assert.Throws<BatchTooManyArgumentsException>(() => command.ExecuteBatch(new[] { "Machine.project" }));
      }
   }
}
