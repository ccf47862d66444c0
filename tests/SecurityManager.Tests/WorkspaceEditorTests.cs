/*
 * Tests that the component manager finds the workspace command and the workspace editor factory,
 * and that the editor writes the option storage into a workspace object. The save test loads a
 * project, adds a mocked workspace object and sets an option. It then saves through the editor and
 * reloads the stored bytes into the option storage.
 */
using System;
using System.IO;
using System.Text;
using Moq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.WorkspaceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.WorkspaceEditor;
using Xunit;

namespace SecurityManager.Tests
{
   public class WorkspaceEditorTests
   {
      /// <summary>
      /// xUnit creates a new instance for each test, so both assemblies are loaded before every
      /// test runs.
      /// </summary>
      public WorkspaceEditorTests()
      {
         // the host loads the option storage and the XML archive from its plug-ins
         System.Reflection.Assembly.Load("PELTELOR.ElreVia.OptionStorage");
         System.Reflection.Assembly.Load("PELTELOR.ElreVia.XmlArchive");
      }

      [TypeGuid("{8753FE6F-4A22-4320-8103-E553C4FC8E04}")]
      private class WorkspaceObjectType { }

      [Fact]
      public void TheProjectSettingsCommandAndTheEditorFactoryForWorkspaceObjectsAreFound()
      {
         // The statement's only effect is to reference WorkspaceCommand, which makes the runtime
         // load its assembly before the command lookup.
         typeof(WorkspaceCommand).ToString();
         ICommand command = ComponentManager.Singleton.GetSystemInstance<ICommandManager>().GetBatchCommand(new[] { "file", "projectsettings" });
         Assert.IsType<WorkspaceCommand>(command);
         // The command takes no batch arguments, so a single one throws.
         Assert.Throws<BatchTooManyArgumentsException>(() => command.ExecuteBatch(new[] { "x" }));

         IModalEditorViewFactory factory = ComponentManager.Singleton.CreateInstance<IModalEditorViewFactory>(new Guid("{9608014A-12E8-484f-89E1-B58D093A6252}"));
         // Accepted with null as the second argument, refused once a type array is passed, and a
         // string type is refused outright.
         Assert.True(factory.AcceptsObjectType(typeof(WorkspaceObjectType), null));
         Assert.False(factory.AcceptsObjectType(typeof(WorkspaceObjectType), new[] { typeof(string) }));
         Assert.False(factory.AcceptsObjectType(typeof(string), null));
      }
      [Fact]
      public void TheEditorSavesTheOptionStorageIntoTheWorkspaceObject()
      {
         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         int nHandle = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());
         var workspace = new Mock<IObject>();
         // SetupProperty makes OptionData keep what the editor assigns, so the saved bytes can be
         // read back below.
         workspace.As<IWorkspaceObject>().SetupProperty(w => w.OptionData);
         Guid objectGuid = objectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), workspace.Object, "Workspace", -1);
         ComponentManager.Singleton.GetSystemInstance<IOptionStorage>().GetRootKey(0)["Setting"] = 7;

         IWorkspaceEditor editor = (IWorkspaceEditor)new WorkspaceEditorFactory().Create();
         ((WorkspaceEditor)editor).SetObject(nHandle, objectGuid);
         editor.InitializeSelection(Guid.Empty);
         Assert.NotNull(editor.GetObjectToModify());
         ((WorkspaceEditor)editor).Save(true);

         byte[] data = ((IWorkspaceObject)objectMgr.GetObjectToRead(nHandle, objectGuid).Object).OptionData;
         Assert.NotNull(data);
         ComponentManager.Singleton.GetSystemInstance<IOptionStorage>().GetRootKey(0)["Setting"] = 8;
         // Reloading the saved bytes brings back 7, not the 8 set just before, so the data holds
         // the value from the time of the save.
         ComponentManager.Singleton.GetSystemInstance<IOptionStorage>().Load(0, new MemoryStream(data));
         Assert.Equal(7, ComponentManager.Singleton.GetSystemInstance<IOptionStorage>().GetRootKey(0)["Setting"]);
         Assert.Equal("PELTELOR.ElreVia.OptionStorage", ComponentManager.Singleton.GetSystemInstance<IOptionStorage>().GetType().Assembly.GetName().Name);
      }
   }
}
