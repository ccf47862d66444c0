/*
 * Checks the GVL object part and its relatives: the task-local list, the persistent list, the
 * network settings and the utilities' GVL service. Each is created as the host would create it,
 * through ComponentManager type guids and object factories. Lists sit below a mocked application
 * in a project loaded into TestProjectManager.Folder, which is where a relative file link is
 * resolved. State is shared through the host doubles in TestHostGvl: the static compiler version
 * that a test may set, and the models that the language model manager records. The one test that
 * lowers the version restores the default before it asserts anything.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using Moq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace GvlObject.Tests
{
   public class GvlObjectTests
   {
      /// <summary>
      /// Type guids by which the component manager creates the list and the factories under test.
      /// </summary>
      private static readonly Guid GVLObjectTypeGuid = new Guid("{FFBFA93A-B94D-45fc-A329-229860183B1D}");
      private static readonly Guid TasklocalGVLObjectFactoryTypeGuid = new Guid("{0FEC7831-5426-4F7D-98E2-36DD92E28ADF}");
      private static readonly Guid VarPersistentObjectFactoryTypeGuid = new Guid("{509905c1-389c-4ab0-9409-f430cb10cffe}");
      private const string Declaration = "VAR_GLOBAL\n  nCount : INT;\nEND_VAR";

      /// <summary>The plug-ins (this part, the parts it references) sit beside the tests.</summary>
      static GvlObjectTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(GvlObjectTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
         // Creates the per-run project folder once, before any test loads a project there or
         // writes a linked file into it.
         Directory.CreateDirectory(TestProjectManager.Folder);
      }

      private static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

      /// <summary>The host creates the GVL object by its type guid, as it does when it loads a project.</summary>
      private static GVLObject CreateGvl(string stDeclaration)
      {
         // The cast to the concrete GVLObject gives the tests its own members, such as
         // GetContentString and UpdateFileLink.
         var gvl = (GVLObject)ComponentManager.Singleton.CreateInstance(GVLObjectTypeGuid);
         ((ITextVarDeclObject)gvl.Interface).TextDocument.Text = stDeclaration;
         return gvl;
      }

      /// <summary>A project with an application; the objects given are added below it.</summary>
      private static Guid AddToApplication(IObject obj, out int nHandle, out Guid applicationGuid)
      {
         // Each call loads a new project whose folder is the test folder, adds a mocked
         // application at the root and puts the object below it; the object's guid is returned.
         nHandle = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "Test.project", TestProjectManager.Folder);
         applicationGuid = ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), Mock.Of<IApplicationObject>(), "App", -1);
         return ObjectMgr.AddObject(nHandle, applicationGuid, Guid.NewGuid(), obj, "GVL", -1);
      }

      [Fact]
      public void TheHostCreatesTheGvlWhoseDeclarationFindsAVariable()
      {
         GVLObject gvl = CreateGvl(Declaration);
         var declaration = Assert.IsAssignableFrom<ITextVarDeclObject>(gvl.Interface);
         // Line id of the second line (index 1, "  nCount : INT;") with offset 4, which falls
         // inside nCount; the name spans offsets 2 to 7.
         long nPosition = PositionHelper.CombinePosition(declaration.TextDocument.GetLineId(1), 4);
         int nLength = 0;

         // The word around the position is returned, and nPosition moves to the word's start at
         // offset 2.
         string stWord = gvl.GetContentString(ref nPosition, ref nLength, true);

         Assert.Same(gvl, declaration.OwnerObject);
         Assert.Equal(new IEmbeddedObject[] { declaration }, gvl.EmbeddedObjects);
         Assert.Equal("nCount", stWord);
         Assert.Equal(PositionHelper.CombinePosition(declaration.TextDocument.GetLineId(1), 2), nPosition);
      }

      [Fact]
      public void TheReservedPositionNamesTheEventSettingAndOthersALineOfTheDeclaration()
      {
         GVLObject gvl = CreateGvl(Declaration);
         var document = ((ITextVarDeclObject)gvl.Interface).TextDocument;

         Assert.Equal("Transmit on event", gvl.GetPositionText(PositionHelper.CombinePosition(0xffffffffffffL, 7)));
         Assert.Equal("Line 2, Column 3", gvl.GetPositionText(PositionHelper.CombinePosition(document.GetLineId(1), 2)));
      }

      [Fact]
      public void ALinkedFileIsWrittenFromTheListAndReadBackWhenItChanges()
      {
         GVLObject gvl = CreateGvl(Declaration);
         Guid gvlGuid = AddToApplication(gvl, out int nHandle, out Guid applicationGuid);
         var link = new FileLink { FileName = "Exported.gvl", Linkage = LinkType.Export };
         // The link is stored as a property on the list's meta object; its relative name resolves
         // in the project folder, where stPath points.
         ObjectMgr.GetObjectToRead(nHandle, gvlGuid).AddProperty(link);
         string stPath = Path.Combine(TestProjectManager.Folder, "Exported.gvl");

         // Export writes the declaration as the text of /GVL/Declarations, and the link's
         // TimeStamp takes the file's last-write ticks.
         gvl.UpdateFileLink();

         var doc = new XmlDocument();
         doc.Load(stPath);
         Assert.Equal(Declaration, doc.SelectSingleNode("/GVL/Declarations").InnerText);
         Assert.Equal(File.GetLastWriteTime(stPath).Ticks, link.TimeStamp);

         // The file is changed outside; the link now reads it into the list.
         File.WriteAllText(stPath, "<GVL><Declarations><![CDATA[VAR_GLOBAL\n  bDone : BOOL;\nEND_VAR]]></Declarations></GVL>");
         // The write time is moved a minute ahead so the file is newer than the recorded stamp;
         // with the link switched to Import, UpdateFileLink reads the file in and records the new
         // stamp.
         File.SetLastWriteTime(stPath, DateTime.Now.AddMinutes(1));
         link.Linkage = LinkType.Import;
         gvl.UpdateFileLink();

         Assert.Equal("VAR_GLOBAL\n  bDone : BOOL;\nEND_VAR", ((ITextVarDeclObject)gvl.Interface).TextDocument.Text);
         Assert.Equal(File.GetLastWriteTime(stPath).Ticks, link.TimeStamp);
      }

      [Fact]
      public void AFailedLinkPutsTheModelAgainOnlyWhenItsMessageChanges()
      {
         // The shared language model manager double; PutModels grows over the whole run, so the
         // later check counts this list only.
         var languageModel = (TestLanguageModelManager25)ComponentManager.Singleton.GetSharedInstance(typeof(ILanguageModelManager25));
         GVLObject gvl = CreateGvl(Declaration);
         Guid gvlGuid = AddToApplication(gvl, out int nHandle, out Guid applicationGuid);
         var link = new FileLink { FileName = "Missing.gvl", Linkage = LinkType.Import };
         ObjectMgr.GetObjectToRead(nHandle, gvlGuid).AddProperty(link);

         // Both updates fail on the missing file with the same message, so the model is put once,
         // not twice, and the declaration stays as it was.
         gvl.UpdateFileLink();
         gvl.UpdateFileLink();

         Assert.Single(languageModel.PutModels, gvl);
         Assert.Equal(Declaration, ((ITextVarDeclObject)gvl.Interface).TextDocument.Text);
      }

      [Fact]
      public void NetworkSettingsOfAListSurviveExportAndImportWithNewTaskSlots()
      {
         // A new list yields a properties object, which is filled here with one value of each kind
         // of setting.
         INetVarProperties4 sent = (INetVarProperties4)CreateGvl(Declaration).CreateNetVarProperties();
         sent.ProtocolName = "UDP";
         sent.ListIdentifier = "7";
         sent.TransmitOnEvent = true;
         sent.EventVariable = "bSend";
         sent.Interval = "T#50ms";
         sent.SetParameterValue("Port", "1202");
         var doc = new XmlDocument();
         XmlNode root = doc.AppendChild(doc.CreateElement("GVL"));
         ((NetVarProperties)sent).Export(doc, root);

         var received = new NetVarProperties();
         // Import into a new object reads back what Export wrote below the GVL element.
         received.Import(root);

         Assert.True(received.HasEqualSettings(sent));
         Assert.True(received.GetParameterValue("Port", out string stPort));
         Assert.Equal("1202", stPort);
         // Task slot guids are not carried over; the imported settings get new ones.
         Assert.NotEqual(sent.guidTaskStartSlot, received.guidTaskStartSlot);
         // With these settings Enabled reads true, and it turns false once TransmitOnEvent is
         // cleared.
         Assert.True(received.Enabled);
         received.TransmitOnEvent = false;
         Assert.False(received.Enabled);
      }

      [Fact]
      public void ATasklocalListIsQualifiedOnlyFromCompiler358AndNeedsCompiler3513()
      {
         var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(TasklocalGVLObjectFactoryTypeGuid);
         // TestCompilerVersionManager7.Version is static and shared by every test. At 3.5.8 the
         // new list gets the qualified_only attribute and the factory still refuses an application
         // parent; at 3.5.7 the declaration is plain.
         TestCompilerVersionManager7.Version = new Version(3, 5, 8, 0);
         var qualified = Assert.IsType<TasklocalGVLObject>(factory.Create());
         bool bAccepted = factory.AcceptsParentObject(Mock.Of<IApplicationObject>());
         TestCompilerVersionManager7.Version = new Version(3, 5, 7, 0);
         var plain = (TasklocalGVLObject)factory.Create(new string[0]);
         // The default 3.5.13 is restored before any assertion, so a failing check cannot leave a
         // lower version behind for later tests.
         TestCompilerVersionManager7.Version = new Version(3, 5, 13, 0);

         Assert.Equal("{attribute 'qualified_only'}\nVAR_GLOBAL\nEND_VAR", ((ITextVarDeclObject)qualified.Interface).TextDocument.Text);
         Assert.Equal("VAR_GLOBAL\nEND_VAR", ((ITextVarDeclObject)plain.Interface).TextDocument.Text);
         Assert.False(bAccepted);
         // Each list gets its own implicit DUT guid, and a task-local list carries no network
         // settings.
         Assert.NotEqual(qualified.GuidImplicitDUT, plain.GuidImplicitDUT);
         Assert.Null(qualified.NetVarProperties);
      }

      [Fact]
      public void AnApplicationTakesOnePersistentListOnly()
      {
         var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(VarPersistentObjectFactoryTypeGuid);
         var persistent = (VarPersistentObject)factory.Create();
         IApplicationObject application = Mock.Of<IApplicationObject>();
         AddToApplication(CreateGvl(Declaration), out int nHandle, out Guid applicationGuid);
         // The mocked application's MetaObject is the one added to the project, so the factory can
         // see what lies below it.
         Mock.Get(application).Setup(a => a.MetaObject).Returns(ObjectMgr.GetObjectToRead(nHandle, applicationGuid));

         // The factory accepts while the application holds only a GVL, refuses once a persistent
         // list sits below it, and refuses a GVL as parent.
         Assert.True(factory.AcceptsParentObject(application));
         ObjectMgr.AddObject(nHandle, applicationGuid, Guid.NewGuid(), persistent, "PersistentVars", -1);
         Assert.False(factory.AcceptsParentObject(application));
         Assert.False(factory.AcceptsParentObject(CreateGvl(Declaration)));
         Assert.Equal("{attribute 'qualified_only'}\nVAR_GLOBAL PERSISTENT RETAIN\nEND_VAR", ((ITextVarDeclObject)persistent.Interface).TextDocument.Text);
      }

      [Fact]
      public void TheUtilitiesFindAndDeleteAMarkedVariableOfTheList()
      {
         Guid objectGuid = Guid.NewGuid();
         // The comment holding #guid# marks the variable on the next line as belonging to that
         // guid.
         GVLObject gvl = CreateGvl("VAR_GLOBAL\n  // #" + objectGuid + "#\n  g_FB_Axis : FB_Axis;\n  nCount : INT;\nEND_VAR");
         AddToApplication(gvl, out int nHandle, out Guid applicationGuid);
         ILanrovelUtilitiesGvl utilities = ComponentManager.Singleton.GetSystemInstance<ILanrovelUtilities>().Gvl;

         Assert.True(utilities.ExistGvlVariable(gvl, "FB_Axis"));
         // Delete removes the marker together with the marked variable and leaves nCount; a second
         // delete finds no marker and returns false.
         Assert.True(utilities.DeleteGvlVariable(gvl, objectGuid));
         Assert.Equal("VAR_GLOBAL\n  nCount : INT;\nEND_VAR", ((ITextVarDeclObject)gvl.Interface).TextDocument.Text);
         Assert.False(utilities.ExistGvlVariable(gvl, "FB_Axis"));
         Assert.False(utilities.DeleteGvlVariable(gvl, objectGuid));
      }
   }
}
