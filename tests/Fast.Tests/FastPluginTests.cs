using System;
using System.IO;
using System.Reflection;
using System.Text;
using Lanrovel.PlcDesigner.Fast.Plugin;
using Lanrovel.PlcDesigner.Fast.Plugin.EasyExportImport;
using Lanrovel.PlcDesigner.Fast.Plugin.Editors;
using Lanrovel.PlcDesigner.Fast.Plugin.LanrovelErrorList;
using Lanrovel.PlcDesigner.Fast.Plugin.UiDesigner;
using Moq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.VarDeclObject;
using GvlObject.Tests;
using Xunit;

namespace Fast.Tests
{
   public class FastPluginTests
   {
      private static readonly Guid ErrorListFactoryGuid = new Guid("{2F3054B9-80DA-4256-B558-46D09C2846D8}");
      private static readonly Guid FastEditorFactoryGuid = new Guid("{310004AE-7CEE-46D1-B858-200BDE59C894}");

      /// <summary>
      /// The plug-ins (this part, the parts it uses) sit beside the tests. The host creates the FAST
      /// plug-in as its system instance and, once all are there, tells it so (the other plug-ins
      /// beside the tests are not started: they ask for host managers these jobs do not use).
      /// </summary>
      static FastPluginTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(FastPluginTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
         Directory.CreateDirectory(TestProjectManager.Folder);
         ((ISystemInstanceRequiresInitialization)ComponentManager.Singleton.GetSystemInstance<ILanrovelFast>()).OnAllSystemInstancesAvailable();
         application = OpenProjectWithApplication();
      }

      private static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

      private const int nHandle = 0;

      /// <summary>The application of the primary project (the first one opened).</summary>
      private static readonly Guid application;

      private static Guid OpenProjectWithApplication()
      {
         Assert.Equal(nHandle, ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "Test.project", TestProjectManager.Folder));
         return ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), Mock.Of<IApplicationObject>(), "App", -1);
      }

      /// <summary>The user adds an error list that the factory created: the host adds it, then tells its listeners.</summary>
      private static Guid AddErrorList(IObject errorList, string stName)
      {
         Guid guid = ObjectMgr.AddObject(nHandle, application, Guid.NewGuid(), errorList, stName, -1);
         Host.Raise(ObjectMgr, "ObjectAdded", new ObjectEventArgs(nHandle, guid, -1));
         return guid;
      }

      private static string GvlText()
      {
         IGVLObject gvl = GvlErrorListHelper.GetGvL();
         Assert.NotNull(gvl);
         return ((ITextVarDeclObject)gvl.Interface).TextDocument.Text;
      }

      // The host creates the plug-in and the error list factory; an error list added below the
      // application gets a free text reference ID from 15360 on, and the plug-in gives the
      // application a GVL with the list's constant (marked with the list's guid).
      [Fact]
      public void AnErrorListTheHostAddsGetsItsConstantInTheErrorListsGvl()
      {
         Assert.IsType<Plugin>(ComponentManager.Singleton.GetSystemInstance<ILanrovelFast>());
         var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(ErrorListFactoryGuid);

         var errorList = (ILanrovelErrorListObject)factory.Create();
         Guid guid = AddErrorList(errorList, "DriveErrors");

         Assert.InRange(errorList.TextRefId, 15360, 16382);
         Assert.Equal(new object[] { "de-DE" }, errorList.Languages.ToArray());
         IMetaObjectStub gvlStub = ObjectMgr.GetMetaObjectStub(nHandle, GvlErrorListHelper.GetGvL().MetaObject.ObjectGuid);
         Assert.Equal(application, gvlStub.ParentObjectGuid);
         Assert.Contains("// #" + guid + "#\n\tDriveErrors : WORD := " + errorList.TextRefId + ";", GvlText());
      }

      // A copy keeps its source's ID: when it is added it gets the next free one (IDs are given
      // lowest first), and both lists have their constants. Once a list is removed, its marker and constant leave the GVL.
      [Fact]
      public void ACopiedListGetsTheNextFreeIdAndARemovedListLeavesTheGvl()
      {
         var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(ErrorListFactoryGuid);
         var original = (LanrovelErrorListObject)factory.Create();
         Guid originalGuid = AddErrorList(original, "AxisErrors");
         var copy = (LanrovelErrorListObject)original.Clone();
         Guid copyGuid = AddErrorList(copy, "AxisErrorsCopy");

         int nOriginalId = original.TextRefId;
         int nCopyId = ((LanrovelErrorListObject)ObjectMgr.GetObjectToRead(nHandle, copyGuid).Object).TextRefId;
         Assert.Equal(nOriginalId + 1, nCopyId);
         Assert.Contains("AxisErrors : WORD := " + nOriginalId + ";", GvlText());
         Assert.Contains("AxisErrorsCopy : WORD := " + nCopyId + ";", GvlText());

         IMetaObject removed = ObjectMgr.GetObjectToRead(nHandle, originalGuid);
         ObjectMgr.RemoveObject(nHandle, originalGuid);
         Host.Raise(ObjectMgr, "ObjectRemoved", new ObjectRemovedEventArgs(removed));

         Assert.DoesNotContain("#" + originalGuid + "#", GvlText());
         Assert.DoesNotContain("AxisErrors : WORD", GvlText());
         Assert.Contains("#" + copyGuid + "#", GvlText());
      }

      // The host creates the connector editor factory by its type guid: the LEM and LHM connectors
      // match it, and the LHM connector gets the web visualization page, which, while its controller
      // is not connected, shows that there is no address and keeps its start button off.
      [Fact]
      public void TheLhmConnectorGetsTheWebVisuPageFromTheFactoryTheHostCreates()
      {
         var factory = (IConnectorEditorFactory)ComponentManager.Singleton.CreateInstance(FastEditorFactoryGuid);
         IDeviceObject controller = Mock.Of<IDeviceObject>(d => d.MetaObject.ObjectGuid == Guid.NewGuid());
         IConnector lem = Mock.Of<IConnector3>(c => c.ModuleType == 33301 && c.GetHost() == controller);
         IConnector lhm = Mock.Of<IConnector3>(c => c.ModuleType == 33321 && c.GetHost() == controller);

         Assert.Equal(100, factory.GetMatch(controller, lem));
         Assert.Equal(100, factory.GetMatch(controller, lhm));
         IConnectorEditor editor = factory.Create(controller, lhm, null);

         Assert.True(editor.HideGenericEditor);
         var page = Assert.IsType<LmhStartWebVisuCtrl>(Assert.Single(editor.Pages));
         Assert.Equal("Web visualization", page.PageName);
         Assert.Equal("The controller has no valid TCP/IP address.", page.Controls["lbTcpIp"].Text);
         Assert.False(page.Controls["btStartApplView"].Enabled);
      }

      // Import: the separator is the header's third character, a masked separator stays in the
      // text, and a file without the ID header leaves the list as it was.
      [Fact]
      public void ImportReadsTheHeadersLanguagesAndKeepsMaskedSeparators()
      {
         var errorList = new LanrovelErrorListObject();
         errorList.Import("Id;Default;de-DE;en-US\n20;Overheated;Zu hei$;ss\n;no id\n", LanrovelErrorListFileType.Csv);

         Assert.Equal(new object[] { "de-DE", "en-US" }, errorList.Languages.ToArray());
         LanrovelErrorListRow row = errorList.GetTextListRowAt(0);
         Assert.Equal("20", row.ID);
         Assert.Equal("Overheated", row.Default);
         Assert.Equal(new object[] { "Zu hei;ss", "" }, row.LanguageTexts.ToArray());
         Assert.Equal(2, errorList.Count);

         errorList.Import("Name;Default\n30;Other\n", LanrovelErrorListFileType.Csv);
         Assert.Equal("20", errorList.GetTextListRowAt(0).ID);
      }

      // Import from a file: the file's texts go into the list's row of the same ID, and a quoted
      // text keeps every tab in it.
      [Fact]
      public void ImportFromAFileTakesTheFilesTextsIntoTheRowOfTheSameId()
      {
         var errorList = new LanrovelErrorListObject();
         errorList.Import("Id;Default;de-DE\n7;Old;Alt\n", LanrovelErrorListFileType.Csv);
         Guid guid = AddErrorList(errorList, "ImportErrors");
         string stFile = Path.Combine(TestProjectManager.Folder, "ImportErrors.txt");
         File.WriteAllText(stFile, "TextRefList\tId\tDefault\tde-DE\r\nImportErrors\t7\t\"a\tb\tc\"\tNeu\r\n");

         ImportExportDialogHelper.ImportExportFromFile(stFile, null, ImportExportCommon.ImportExportTypes.Import, nHandle, guid);

         var imported = (LanrovelErrorListObject)ObjectMgr.GetObjectToRead(nHandle, guid).Object;
         Assert.True(imported.ContainsText("7", 0, out int nRow));
         Assert.Equal("a\tb\tc", imported.GetTextListRowAt(nRow).Default);
         Assert.Equal(new object[] { "Neu" }, imported.GetTextListRowAt(nRow).LanguageTexts.ToArray());
      }

      // The user-interface design export answers only its function on exactly one object, before it
      // asks the LES adapter; its package lies beside the project file, named after the device.
      [Fact]
      public void TheDesignExportIsOfferedOnlyForItsFunctionOnOneObject()
      {
         var service = new EasyExportImportService();
         Guid device = Guid.NewGuid();
         Assert.False(service.IsFunctionEnabled("ExportEds", new[] { device }));
         Assert.False(service.IsFunctionEnabled("ExportEUI", null));
         Assert.False(service.IsFunctionEnabled("ExportEUI", new[] { device, Guid.NewGuid() }));
         Assert.False(service.ExecuteFunction("ExportLpk", new[] { device }, new[] { "CalledByUi" }));
         Assert.Equal(Path.Combine(TestProjectManager.Folder, "Test." + device + ".easyuilpk"), UiDesignLpkGenerator.GetPlcProjectEasyUiLpkFileName(device));
      }
   }
}
