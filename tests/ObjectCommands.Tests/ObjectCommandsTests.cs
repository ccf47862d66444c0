using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectCommands;
using Xunit;

namespace ObjectCommands.Tests
{
   public class ObjectCommandsTests : IDisposable
   {
      private static readonly Guid ExportServiceTypeGuid = new Guid("{44080962-426F-4d1f-951A-FA5ADA0A0550}");
      private static readonly Guid ImportServiceTypeGuid = new Guid("{C8A8DDDB-A7E9-45e9-8BBF-512970C98725}");
      private static readonly Guid PouViewGuid = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");
      private static readonly Guid FolderTypeGuid = new Guid("{738bea1e-99bb-4f04-90bb-a7a567e74e3a}");

      private readonly string _folder = Path.Combine(Path.GetTempPath(), "ObjectCommandsTests_" + Guid.NewGuid().ToString("N"));
      private readonly IObjectManager _objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
      private readonly int _nHandle;

      static ObjectCommandsTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(ObjectCommandsTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      public ObjectCommandsTests()
      {
         Directory.CreateDirectory(_folder);
         using (Stream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes("<Project Profile=\"Test\" />")))
            _nHandle = _objectManager.LoadProject(stream, "Machine.project", _folder);
         TestProjectManager.Primary = new TestProject(_nHandle);
      }

      public void Dispose()
      {
         TestProjectManager.Primary = null;
         _objectManager.CloseProject(_nHandle);
         Directory.Delete(_folder, true);
      }

      private Guid AddFolder(Guid parentGuid, string stName)
      {
         return _objectManager.AddObject(_nHandle, parentGuid, Guid.NewGuid(), (IObject)ComponentManager.Singleton.CreateInstance(FolderTypeGuid), stName, -1);
      }

      private string Export(params Guid[] objectGuids)
      {
         var export = (INativeXmlExportService2)ComponentManager.Singleton.CreateInstance(ExportServiceTypeGuid);
         export.ErrorHandling = ErrorHandling.ThrowErrors;
         string stFile = Path.Combine(_folder, "Objects.export");
         IStructuredView view = _objectManager.GetStructuredView(_nHandle, PouViewGuid);
         export.Export(objectGuids.Select(view.GetNode), stFile, false, null, null, null);
         return stFile;
      }

      [Fact]
      public void TheHostFindsTheExportAndImportCommandsUnderTheObjectCategory()
      {
         ICommandManager commands = ComponentManager.Singleton.GetSystemInstance<ICommandManager>();

         ICommand export = commands.GetBatchCommand(new[] { "project", "export" });
         Assert.IsType<ExportCommand>(export);
         Assert.IsType<ImportCommand2>(commands.GetBatchCommand(new[] { "project", "import2" }));
         Assert.Contains(commands.GetCommands(ObjectCommandCategory.Guid), c => c is ExportCommand);
         Assert.True(((IStandardCommand)export).Enabled);
      }

      [Fact]
      public void AnExportedObjectIsImportedBackWithItsNameTypeAndPlace()
      {
         Guid folderGuid = AddFolder(Guid.Empty, "Motion");
         Guid childGuid = AddFolder(folderGuid, "Axes");
         string stFile = Export(folderGuid, childGuid);
         _objectManager.RemoveObject(_nHandle, folderGuid);
         Assert.False(_objectManager.ExistsObject(_nHandle, childGuid));

         var import = (INativeXmlImportService2)ComponentManager.Singleton.CreateInstance(ImportServiceTypeGuid);
         NativeXmlImportResult result = ((NativeXmlImportService)import).Import(_nHandle, new[] { stFile }, entries => entries, null);

         Assert.Equal(NativeXmlImportResult.Ok, result);
         IMetaObjectStub child = _objectManager.GetMetaObjectStub(_nHandle, childGuid);
         Assert.Equal("Axes", child.Name);
         Assert.Equal(folderGuid, child.ParentObjectGuid);
         Assert.Equal(typeof(FolderObject), child.ObjectType);
         Assert.Equal("Motion", _objectManager.GetMetaObjectStub(_nHandle, folderGuid).Name);
      }
   }
}
