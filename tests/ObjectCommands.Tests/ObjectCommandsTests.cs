/*
 * Tests the object commands against a project that the object manager loads fresh for each test,
 * from a one-element XML stream, into a folder of its own under the temp path. The constructor
 * loads the project and sets TestProjectManager.Primary. Dispose clears Primary, closes the
 * project and deletes the folder, so xUnit's new instance for each test keeps the tests apart. The
 * helpers add folder objects, export chosen objects through the POU view's nodes into one fixed
 * file, and import that file with an optional reporter and filter. Other tests reach the
 * add-object service and the multiple-selection dialog through the component manager.
 */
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
      /// <summary>
      /// Type GUIDs passed to CreateInstance for the export service, the import service and the
      /// folder objects; PouViewGuid selects the structured view whose nodes the export takes.
      /// </summary>
      private static readonly Guid ExportServiceTypeGuid = new Guid("{44080962-426F-4d1f-951A-FA5ADA0A0550}");
      private static readonly Guid ImportServiceTypeGuid = new Guid("{C8A8DDDB-A7E9-45e9-8BBF-512970C98725}");
      private static readonly Guid PouViewGuid = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");
      private static readonly Guid FolderTypeGuid = new Guid("{738bea1e-99bb-4f04-90bb-a7a567e74e3a}");

      /// <summary>
      /// The "N" format gives 32 hex digits without dashes, so each test instance gets its own
      /// folder.
      /// </summary>
      private readonly string _folder = Path.Combine(Path.GetTempPath(), "ObjectCommandsTests_" + Guid.NewGuid().ToString("N"));
      /// <summary>
      /// Resolved as the instance is built, which is after the static constructor has set the root
      /// and plug-in folders.
      /// </summary>
      private readonly IObjectManager _objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
      private readonly int _nHandle;

      static ObjectCommandsTests()
      {
         // Components are looked up beside the test assembly, with "." as the plug-ins folder
         // relative to it. A static constructor runs this once, before the first instance.
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(ObjectCommandsTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      public ObjectCommandsTests()
      {
         Directory.CreateDirectory(_folder);
         // The stream is disposed once LoadProject returns; the handle it gives is the one every
         // helper and test passes.
         using (Stream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes("<Project Profile=\"Test\" />")))
            _nHandle = _objectManager.LoadProject(stream, "Machine.project", _folder);
         TestProjectManager.Primary = new TestProject(_nHandle);
      }

      public void Dispose()
      {
         TestProjectManager.Primary = null;
         _objectManager.CloseProject(_nHandle);
         // The recursive delete also removes the export file written into this folder.
         Directory.Delete(_folder, true);
      }

      private Guid AddFolder(Guid parentGuid, string stName)
      {
         return _objectManager.AddObject(_nHandle, parentGuid, Guid.NewGuid(), (IObject)ComponentManager.Singleton.CreateInstance(FolderTypeGuid), stName, -1);
      }

      private NativeXmlImportResult Import(string stFile, INativeImportProgressReporter reporter = null, EntryFilter filter = null)
      {
         var import = (NativeXmlImportService)ComponentManager.Singleton.CreateInstance(ImportServiceTypeGuid);
         // A null filter becomes the identity, which keeps every entry; the reporter may stay
         // null.
         return import.Import(_nHandle, new[] { stFile }, filter ?? (entries => entries), reporter);
      }

      private string Export(params Guid[] objectGuids)
      {
         var export = (INativeXmlExportService2)ComponentManager.Singleton.CreateInstance(ExportServiceTypeGuid);
         // With ThrowErrors, a failed export shows up as an exception in the test.
         export.ErrorHandling = ErrorHandling.ThrowErrors;
         string stFile = Path.Combine(_folder, "Objects.export");
         IStructuredView view = _objectManager.GetStructuredView(_nHandle, PouViewGuid);
         // Select maps each GUID to its node in the POU view. Every call writes the same file
         // name, which the overwrite test relies on.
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
         // Removing the parent also removes its child.
         Assert.False(_objectManager.ExistsObject(_nHandle, childGuid));

         Assert.Equal(NativeXmlImportResult.Ok, Import(stFile));
         IMetaObjectStub child = _objectManager.GetMetaObjectStub(_nHandle, childGuid);
         Assert.Equal("Axes", child.Name);
         Assert.Equal(folderGuid, child.ParentObjectGuid);
         Assert.Equal(typeof(FolderObject), child.ObjectType);
         Assert.Equal("Motion", _objectManager.GetMetaObjectStub(_nHandle, folderGuid).Name);
      }

      [Fact]
      public void TheExportCommandTakesOneBoolArgumentAndNeedsAFrame()
      {
         var export = new ExportCommand();

         // No arguments are too few and two are too many. One bool is accepted, but with no frame
         // the command throws the interactive exception.
         Assert.Throws<BatchTooFewArgumentsException>(() => export.ExecuteBatch(new string[0]));
         Assert.Throws<BatchTooManyArgumentsException>(() => export.ExecuteBatch(new[] { "true", "x" }));
         Assert.Throws<BatchInteractiveException>(() => export.ExecuteBatch(new[] { "true" }));
      }

      [Fact]
      public void TheObjectsBetweenTwoSelectedOnesAreExportedWithThem()
      {
         Guid folderGuid = AddFolder(Guid.Empty, "Motion");
         Guid axesGuid = AddFolder(folderGuid, "Axes");
         Guid driveGuid = AddFolder(axesGuid, "Drive");
         // Only Motion and Drive are selected. The import then shows Axes, which lies between
         // them, restored as Drive's parent.
         string stFile = Export(folderGuid, driveGuid);
         _objectManager.RemoveObject(_nHandle, folderGuid);

         Assert.Equal(NativeXmlImportResult.Ok, Import(stFile));
         Assert.Equal(axesGuid, _objectManager.GetMetaObjectStub(_nHandle, driveGuid).ParentObjectGuid);
         Assert.Equal("Axes", _objectManager.GetMetaObjectStub(_nHandle, axesGuid).Name);
      }

      [Fact]
      public void AnExistingExportFileIsOverwrittenOnlyWhenTheUserSaysYes()
      {
         Guid motionGuid = AddFolder(Guid.Empty, "Motion");
         Guid axesGuid = AddFolder(Guid.Empty, "Axes");
         string stFile = Export(motionGuid);

         // The answer given when the export finds its file already there. No keeps the first
         // export, so Axes is absent; Yes replaces the file, so Motion is gone.
         TestMessageService.Answer = PromptResult.No;
         Export(axesGuid);
         Assert.DoesNotContain("Axes", File.ReadAllText(stFile));

         TestMessageService.Answer = PromptResult.Yes;
         Export(axesGuid);
         Assert.DoesNotContain("Motion", File.ReadAllText(stFile));
      }

      /// <summary>
      /// Records the names of the conflicting objects, cancels according to Cancel, and flags every
      /// conflict for overwrite.
      /// </summary>
      private class ConflictReporter : INativeImportProgressReporter
      {
         public bool Cancel;
         public string[] Conflicts;
         public void HandleProgress(object sender, StructuredViewPasteNodeEventArgs e) { }
         public void HandleSkip(object sender, StructuredViewPasteSkipEventArgs e) { }

         public void HandleConflict(object sender, StructuredViewPasteConflictEventArgs e)
         {
            Conflicts = e.Conflicts.Select(c => c.Name).ToArray();
            e.Cancel = Cancel;
            for (int i = 0; i < e.Conflicts.Length; i++)
               e.SetOverwriteFlag(i, true);
         }
      }

      [Fact]
      public void TheReportersAnswerToAConflictDecidesTheImport()
      {
         Guid folderGuid = AddFolder(Guid.Empty, "Motion");
         string stFile = Export(folderGuid);

         // Cancelled: nothing changes, so nothing could be imported.
         var reporter = new ConflictReporter { Cancel = true };
         // Motion still exists, so importing it meets exactly one conflict, and cancelling that
         // conflict yields CouldNotImport.
         Assert.Equal(NativeXmlImportResult.CouldNotImport, Import(stFile, reporter));
         Assert.Equal(new[] { "Motion" }, reporter.Conflicts);

         // Overwritten: the object is replaced by the imported one, not added beside it.
         reporter.Cancel = false;
         Assert.Equal(NativeXmlImportResult.Ok, Import(stFile, reporter));
         // A count of one shows that the import replaced the object rather than adding a second
         // one.
         Assert.Equal(1, _objectManager.GetObjectCount(_nHandle));

         // A filter that keeps no entry imports nothing.
         Assert.Equal(NativeXmlImportResult.NoFilesToImport, Import(stFile, reporter, entries => new ISVObjectStreamEntry[0]));
      }

      [Fact]
      public void TheAddObjectDialogIsNotShownForAParentThatNoViewHolds()
      {
         // The service the auto-declare dialog (021) asks the host for.
         var service = (IAddObjectService)ComponentManager.Singleton.CreateInstanceOf(typeof(IAddObjectService));

         // A freshly made GUID belongs to no view, so the service returns Cancel and leaves
         // ObjectGuid empty.
         Assert.Equal(System.Windows.Forms.DialogResult.Cancel, service.Invoke("Add", Guid.NewGuid(), "GVL", type => true, false));
         Assert.Equal(Guid.Empty, ((IAddObjectService2)service).ObjectGuid);
      }

      /// <summary>
      /// Acts both as an item and as the selection rule: exactly two items, with neither all nor an
      /// empty selection allowed.
      /// </summary>
      private class Item : IMultipleSelectionItem, ISelectionConfiguration
      {
         public string Name { get; set; }
         public SelectionCardinality SelectionCardinality => SelectionCardinality.exactly;
         public int Count => 2;
         public bool AllowAll => false;
         public bool AllowEmptySelection => false;
      }

      private class Items : IMultipleSelectionProvider
      {
         public System.Collections.Generic.ICollection<IMultipleSelectionItem> GetSelectableItems() => new[] { new Item { Name = "B" }, new Item { Name = "A" } };
      }

      [Fact]
      public void TheMultipleSelectionDialogAllowsOkOnlyForTheConfiguredNumberOfItems()
      {
         // The dialog plug-in the visual elements (663) ask the host for.
         var dialog = (IMultipleSelectionDialog3)ComponentManager.Singleton.CreateInstanceOf(typeof(IMultipleSelectionDialog3));
         // Searches the child controls recursively by name; Single throws unless exactly one
         // control matches.
         var ok = ((System.Windows.Forms.Form)dialog).Controls.Find("_btnOk", true).Single();

         // Under the rule of exactly two, one selected name leaves OK disabled, and two names
         // enable it.
         dialog.Initialize(new Items(), null, null, "Axes", new[] { "A" }, false, new Item(), null);
         Assert.False(ok.Enabled);

         dialog.Initialize(new Items(), null, null, "Axes", new[] { "A", "B" }, false, new Item(), null);
         Assert.True(ok.Enabled);
      }
   }
}
