/*
 * Opens the transition and action editor frames on a POU's text and checks the text, the caption
 * and the order of setup calls. TestBodyEditor wraps a TestPouDeclarationEditor, creates the IEC
 * text editor by type guid and initializes it with itself as host. OpenFrame then creates the
 * frame and initializes it with that text editor. After that it sets the object, docks the frame
 * on a shown form and reloads it. The tests read the text area that a depth-first search of the
 * frame's controls finds.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.ActionEditor;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.TransitionEditor;
using Xunit;

namespace IECTextEditor.Tests
{
   /// <summary>
   /// The editor of a transition's or action's body that the frame wraps (the ST editor, part 331, is not built): it
   /// embeds the IEC text editor on the object's text and reloads it when the frame reloads.
   /// </summary>
   public class TestBodyEditor : IEditor
   {
      /// <summary>
      /// Holds the project handle and object guid and hands out the objects to read and modify; it
      /// is also passed to the text editor as its text provider.
      /// </summary>
      private readonly TestPouDeclarationEditor _textHost;

      public TestBodyEditor(int nProjectHandle, Guid objectGuid)
      {
         _textHost = new TestPouDeclarationEditor(nProjectHandle, objectGuid);
         TextEditor = (IIECTextEditor)ComponentManager.Singleton.CreateInstance(new Guid("{92EABB95-1C9A-4b26-9012-3D9E8A470BE5}"));
         TextEditor.Initialize(this, null, null, _textHost, MonitoringMode.Hierarchical, false);
      }

      public IIECTextEditor TextEditor { get; }

      public int ProjectHandle => _textHost.ProjectHandle;

      public Guid ObjectGuid => _textHost.ObjectGuid;

      public IMetaObject GetObjectToRead() => _textHost.GetObjectToRead();

      public IMetaObject GetObjectToModify() => _textHost.GetObjectToModify();

      /// <summary>
      /// The text editor saves first so its edits reach the object to modify; the host then stores
      /// that object with the commit flag.
      /// </summary>
      public void Save(bool bCommit)
      {
         TextEditor.Save(bCommit);
         _textHost.Save(bCommit);
      }

      public void Reload() => TextEditor.Reload();

      /// <summary>
      /// Left empty because the handle and guid are fixed at construction.
      /// </summary>
      public void SetObject(int nProjectHandle, Guid objectGuid) { }
   }

   /// <summary>
   /// The transition (340) and action (461) editors: frames the host creates by type guid around the editor view of
   /// the object's body, here the IEC text editor on a POU's text.
   /// </summary>
   public class IECEditorFramesTests
   {
      private static readonly Guid TransitionEditorTypeGuid = new Guid("{8BA0AB49-7356-4680-9A53-1440E4791B04}");
      private static readonly Guid ActionEditorTypeGuid = new Guid("{CDE46CD3-C5A2-409d-91CE-5E74D22F761A}");
      private static readonly Guid IECTextEditorTypeGuid = new Guid("{92EABB95-1C9A-4b26-9012-3D9E8A470BE5}");
      private static readonly Guid POUObjectFactoryTypeGuid = new Guid("{39C4ED2B-903C-464c-9041-7DF4ECEE9609}");
      private const string TestImplementationObjectFactoryTypeGuid = "{8D4F2A63-1C7B-4E95-A0D2-5B3E6F7A8C14}";
      private const string Text = "FUNCTION_BLOCK FB_Step\nVAR_INPUT\n  bDone : BOOL;\nEND_VAR";

      static IECEditorFramesTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(IECEditorFramesTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

      /// <summary>A project with a POU that the host's factory created, and a second one below it.</summary>
      private static (int nHandle, Guid parentGuid, Guid childGuid) CreateObjectsInProject()
      {
         var factory = (IObjectFactory2)ComponentManager.Singleton.CreateInstance(POUObjectFactoryTypeGuid);
         // A factory function, so parent and child each get their own new POU object with the same
         // text.
         Func<IObject> create = () => factory.Create(new[] { "", TestImplementationObjectFactoryTypeGuid, "", Text, ((int)POULevel.Application).ToString() });
         int nHandle = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "Test.project", Path.GetTempPath());
         // The parent sits at the project root and the child below it, which gives the caption
         // test an owner to name.
         Guid parentGuid = ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), create(), "FB_Step", -1);
         Guid childGuid = ObjectMgr.AddObject(nHandle, parentGuid, Guid.NewGuid(), create(), "Step2", -1);
         return (nHandle, parentGuid, childGuid);
      }

      /// <summary>
      /// As the host's editor factories do: the frame is created by its type guid, gets the editor view of the body,
      /// then the object.
      /// </summary>
      private static IEditorView OpenFrame(Guid frameTypeGuid, int nHandle, Guid objectGuid, Form form)
      {
         var frame = (IEditorView)ComponentManager.Singleton.CreateInstance(frameTypeGuid);
         IIECTextEditor textEditor = new TestBodyEditor(nHandle, objectGuid).TextEditor;
         // Each frame type takes the inner editor through its own Initialize, and this must happen
         // before SetObject, which throws otherwise, as the last test shows.
         if (frame is ITransitionEditor transitionEditor)
            transitionEditor.Initialize(textEditor);
         else
            ((IActionEditor)frame).Initialize(textEditor);
         ((IEditor)frame).SetObject(nHandle, objectGuid);
         frame.Control.Dock = DockStyle.Fill;
         form.Controls.Add(frame.Control);
         form.Show();
         ((IEditor)frame).Reload();
         return frame;
      }

      /// <summary>
      /// Returns the control itself if it is a text area, otherwise the first text area found by
      /// searching child controls depth first, or null when there is none.
      /// </summary>
      private static SynEdTextArea TextArea(Control control) =>
         control as SynEdTextArea ?? control.Controls.Cast<Control>().Select(TextArea).FirstOrDefault(c => c != null);

      private static string StoredText(int nHandle, Guid objectGuid) =>
         new TestPouDeclarationEditor(nHandle, objectGuid).GetTextDocument(ObjectMgr.GetObjectToRead(nHandle, objectGuid).Object).Text.Replace("\r\n", "\n");

      [Theory]
      [InlineData("{8BA0AB49-7356-4680-9A53-1440E4791B04}")]
      [InlineData("{CDE46CD3-C5A2-409d-91CE-5E74D22F761A}")]
      public void TheFrameShowsTheObjectsText(string stFrameTypeGuid)
      {
         var (nHandle, parentGuid, _) = CreateObjectsInProject();
         using (var form = new Form())
         {
            IEditorView frame = OpenFrame(new Guid(stFrameTypeGuid), nHandle, parentGuid, form);
            Assert.Equal(Text, TextArea(frame.Control).Text.Replace("\r\n", "\n"));
            // The frame is its own Editor, so a caller that asks the view for its editor gets the
            // frame back.
            Assert.Same(frame, frame.Editor);
         }
      }

      [Fact]
      public void TheCaptionNamesTheOwnerOfAnObjectBelowAnother()
      {
         var (nHandle, parentGuid, childGuid) = CreateObjectsInProject();
         using (var form = new Form())
         {
            // For the child object the caption joins the parent's name and the child's name with a
            // dot, while a root object shows only its own name.
            Assert.Equal("FB_Step.Step2", OpenFrame(TransitionEditorTypeGuid, nHandle, childGuid, form).Caption);
            Assert.Equal("FB_Step.Step2", OpenFrame(ActionEditorTypeGuid, nHandle, childGuid, form).Caption);
            Assert.Equal("FB_Step", OpenFrame(TransitionEditorTypeGuid, nHandle, parentGuid, form).Caption);
         }
      }

      [Fact]
      public void AFrameNeedsAnInnerEditorViewBeforeItTakesAnObject()
      {
         var frame = (ITransitionEditor)ComponentManager.Singleton.CreateInstance(TransitionEditorTypeGuid);
         // Without Initialize, SetObject throws ApplicationException; Initialize itself refuses
         // null with ArgumentNullException.
         Assert.Throws<ApplicationException>(() => frame.SetObject(1, Guid.NewGuid()));
         Assert.Throws<ArgumentNullException>(() => frame.Initialize(null));
      }
   }
}
