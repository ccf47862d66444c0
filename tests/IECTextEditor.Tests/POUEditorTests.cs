using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.POUEditor;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace IECTextEditor.Tests
{
   /// <summary>
   /// As the ST editor (part 331, whose own tests go through its factories) sits between the POU editor and the IEC text
   /// editor on the POU's body: it reads and
   /// modifies the POU editor's object, and reloads, sets and saves the text editor.
   /// </summary>
   public class TestSTBodyEditor : IEditor, ITextDocumentProvider
   {
      private readonly IEditor _pouEditor;

      public TestSTBodyEditor(IEditor pouEditor, IIECTextEditor textEditor)
      {
         _pouEditor = pouEditor;
         TextEditor = textEditor;
      }

      public IIECTextEditor TextEditor { get; }

      public int ProjectHandle => _pouEditor.ProjectHandle;

      public Guid ObjectGuid => _pouEditor.ObjectGuid;

      public IMetaObject GetObjectToRead() => _pouEditor.GetObjectToRead();

      public IMetaObject GetObjectToModify() => _pouEditor.GetObjectToModify();

      public void Reload() => TextEditor.Reload();

      public void SetObject(int nProjectHandle, Guid objectGuid) => TextEditor.SetObject(nProjectHandle, objectGuid);

      public void Save(bool bCommit) => TextEditor.Save(bCommit);

      public ITextDocument GetTextDocument(IObject obj) => ((ISTImplementationObject)((IPOUObject)obj).Implementation).TextDocument;
   }

   /// <summary>The host's projects, which the text documents of a POU's body ask for: no primary project is open.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class TestProjectManager : IProjectManager
   {
      public IProject PrimaryProject => null;
      public IProject[] Projects => new IProject[0];
      public IProject GetProjectByHandle(int nProjectHandle) => null;
      public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched { add { } remove { } }
   }

   /// <summary>The POU editor (part 201): the declaration pane above the body's editor view, created by the component manager.</summary>
   public class POUEditorTests
   {
      private static readonly Guid POUEditorTypeGuid = new Guid("{2901B2C5-E7FE-4c1d-942A-14B41ED5B3F3}");
      private static readonly Guid POUEmbeddedDiffViewerTypeGuid = new Guid("{5D7540D9-C9D7-42bb-839D-2F5572EB9889}");
      private static readonly Guid IECEmbeddedDiffViewerTypeGuid = new Guid("{CFE9061F-18DB-4df0-AE74-B876E42E3108}");
      private static readonly Guid IECTextEditorTypeGuid = new Guid("{92EABB95-1C9A-4b26-9012-3D9E8A470BE5}");
      private static readonly Guid POUObjectFactoryTypeGuid = new Guid("{39C4ED2B-903C-464c-9041-7DF4ECEE9609}");
      private const string STImplementationObjectFactoryTypeGuid = "{CC393387-A21C-4f68-A3E3-84C36951965D}";
      private const string Declaration = "FUNCTION_BLOCK FB_Drive\nVAR_INPUT\n  bEnable : BOOL;\nEND_VAR";
      private const string Body = "IF bEnable THEN\n  nCount := nCount + 1;\nEND_IF";

      static POUEditorTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(POUEditorTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

      /// <summary>A project with a POU in structured text that the host's factories created.</summary>
      internal static Guid CreatePouInProject(string stName, string stBody, out int nHandle)
      {
         nHandle = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "Test.project", Path.GetTempPath());
         return AddPou(nHandle, stName, stBody);
      }

      private static Guid AddPou(int nHandle, string stName, string stBody)
      {
         var factory = (IObjectFactory2)ComponentManager.Singleton.CreateInstance(POUObjectFactoryTypeGuid);
         var pou = (IPOUObject)factory.Create(new[] { "", STImplementationObjectFactoryTypeGuid, "", Declaration.Replace("FB_Drive", stName), ((int)POULevel.Application).ToString() });
         Guid objectGuid = ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), pou, stName, -1);
         IMetaObject metaObject = ObjectMgr.GetObjectToModify(nHandle, objectGuid);
         ((ISTImplementationObject)((IPOUObject)metaObject.Object).Implementation).TextDocument.Text = stBody;
         ObjectMgr.SetObject(metaObject, true, null);
         return objectGuid;
      }

      /// <summary>
      /// As the ST editor's factory does: the POU editor from the component manager, the IEC text editor on the body
      /// with the POU editor as its editor, then the object.
      /// </summary>
      private static IPOUEditor OpenEditor(int nHandle, Guid objectGuid, Form form)
      {
         var pouEditor = (IPOUEditor)ComponentManager.Singleton.CreateInstance(POUEditorTypeGuid);
         var bodyEditor = (IIECTextEditor)ComponentManager.Singleton.CreateInstance(IECTextEditorTypeGuid);
         var stEditor = new TestSTBodyEditor((IEditor)pouEditor, bodyEditor);
         bodyEditor.Initialize(stEditor, null, null, stEditor, MonitoringMode.NoMonitoring, true);
         pouEditor.Initialize(bodyEditor);
         var view = (IEditorView)pouEditor;
         ((IEditor)view).SetObject(nHandle, objectGuid);
         view.Control.Dock = DockStyle.Fill;
         form.Controls.Add(view.Control);
         form.Show();
         ((IEditor)view).Reload();
         return pouEditor;
      }

      private static SynEdTextArea[] TextAreas(Control control) =>
         control is SynEdTextArea area ? new[] { area } : control.Controls.Cast<Control>().SelectMany(TextAreas).ToArray();

      [Fact]
      public void TheEditorShowsDeclarationAndBodyAndALineTypedInTheBodyReachesThePou()
      {
         Guid objectGuid = CreatePouInProject("FB_Drive", Body, out int nHandle);
         using (var form = new Form())
         {
            IPOUEditor editor = OpenEditor(nHandle, objectGuid, form);
            SynEdTextArea[] areas = TextAreas(((IEditorView)editor).Control);
            SynEdTextArea bodyArea = TextAreas(editor.ImplementationEditorView.Control).Single();
            Assert.Equal(Declaration, areas.Single(area => area != bodyArea).Text.Replace("\r\n", "\n"));
            Assert.Equal(Body, bodyArea.Text.Replace("\r\n", "\n"));

            bodyArea.Select(Body.IndexOf("END_IF"), 0);
            bodyArea.SelectedText = "  bDone := TRUE;\n";
            ((IEditor)editor).Save(true);
         }

         var pou = (IPOUObject)ObjectMgr.GetObjectToRead(nHandle, objectGuid).Object;
         Assert.Equal("IF bEnable THEN\n  nCount := nCount + 1;\n  bDone := TRUE;\nEND_IF", ((ISTImplementationObject)pou.Implementation).TextDocument.Text.Replace("\r\n", "\n"));
         Assert.Equal(Declaration, ((ITextVarDeclObject)pou.Interface).TextDocument.Text.Replace("\r\n", "\n"));
      }

      [Fact]
      public void TheEditorNeedsItsBodyViewBeforeItTakesAnObject()
      {
         var pouEditor = (POUEditor)ComponentManager.Singleton.CreateInstance(POUEditorTypeGuid);
         Assert.Throws<ApplicationException>(() => pouEditor.SetObject(1, Guid.NewGuid()));
         Assert.Throws<ArgumentNullException>(() => pouEditor.Initialize(null));
      }
   
      /// <summary>
      /// As the project compare does for two POUs: the POU's diff viewer from the component manager, with the IEC diff
      /// viewer on the bodies; it compares the declarations itself, and the project compare's helper wraps the body viewer.
      /// </summary>
      [Fact]
      public void TheDiffViewerComparesDeclarationsAndBodiesOfTwoPous()
      {
         Guid leftGuid = CreatePouInProject("FB_Drive", Body, out int nHandle);
         Guid rightGuid = AddPou(nHandle, "FB_Drive", Body + "\nbDone := TRUE;");
         var viewer = (IPOUEmbeddedDiffViewer)ComponentManager.Singleton.CreateInstance(POUEmbeddedDiffViewerTypeGuid);
         var bodyViewer = (IIECEmbeddedDiffViewer)ComponentManager.Singleton.CreateInstance(IECEmbeddedDiffViewerTypeGuid);
         bodyViewer.Initialize(nHandle, leftGuid, nHandle, rightGuid, false, false, false, "Left", "Right", new TestSTBodyEditor(null, null));

         Assert.Throws<ArgumentNullException>(() => viewer.Initialize(nHandle, leftGuid, nHandle, rightGuid, false, false, false, "Left", "Right", null));
         viewer.Initialize(nHandle, leftGuid, nHandle, rightGuid, false, false, false, "Left", "Right", (_3S.ElreVia.ProjectCompare.IEmbeddedDiffViewer)bodyViewer);
         viewer.UpdateContents(false);

         Assert.False(viewer.InterfaceDiffViewer.CanNextDiff);
         Assert.True(viewer.ImplementationDiffViewer.CanNextDiff);
         // Until the declaration pane has had the focus, the commands go to the body.
         Assert.True(viewer.CanNextDiff);
         Assert.Equal(viewer.InterfaceDiffViewer.Panes.Length + viewer.ImplementationDiffViewer.Panes.Length, viewer.Panes.Length);
      }
   }
}
