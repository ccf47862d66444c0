/*
 * Runs the IEC text editor, created by type guid, on a POU's declaration inside a form. It covers
 * typing, the comment-out and comment-in commands, read-only mode and the null checks of
 * Initialize. TestPouDeclarationEditor is both host editor and text provider: it gives the editor
 * the object to read, caches one object to modify per change, and on Save writes that object back
 * through the object manager.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace IECTextEditor.Tests
{
   /// <summary>
   /// The POU editor's part that embeds the IEC text editor for a POU's declaration (part 201 is not built): it hands
   /// the text editor the object to read, the object to modify while a change lasts, and stores the change on save.
   /// </summary>
   public class TestPouDeclarationEditor : IEditor, ITextDocumentProvider
   {
      /// <summary>
      /// Set by the first GetObjectToModify and cleared by Save; while it is set, reads return it
      /// too, so the editor sees its own unsaved change.
      /// </summary>
      private IMetaObject _objectToModify;

      public TestPouDeclarationEditor(int nProjectHandle, Guid objectGuid)
      {
         ProjectHandle = nProjectHandle;
         ObjectGuid = objectGuid;
      }

      public int ProjectHandle { get; }

      public Guid ObjectGuid { get; }

      private static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

      public IMetaObject GetObjectToRead() => _objectToModify ?? ObjectMgr.GetObjectToRead(ProjectHandle, ObjectGuid);

      /// <summary>
      /// Repeated calls return the same cached object until Save clears it, so all edits of one
      /// change land on one object.
      /// </summary>
      public IMetaObject GetObjectToModify() => _objectToModify ?? (_objectToModify = ObjectMgr.GetObjectToModify(ProjectHandle, ObjectGuid));

      public void Save(bool bCommit)
      {
         // Nothing is stored when no change began; after storing, the next change fetches a fresh
         // object to modify.
         if (_objectToModify != null)
         {
            ObjectMgr.SetObject(_objectToModify, bCommit, this);
            _objectToModify = null;
         }
      }

      public void Reload() { }

      public void SetObject(int nProjectHandle, Guid objectGuid) { }

      /// <summary>
      /// Works only for a POUObject whose Interface is an ITextVarDeclObject; any other object
      /// makes a cast throw.
      /// </summary>
      public ITextDocument GetTextDocument(IObject obj) => ((ITextVarDeclObject)((POUObject)obj).Interface).TextDocument;
   }

   public class IECTextEditorTests
   {
      private static readonly Guid IECTextEditorTypeGuid = new Guid("{92EABB95-1C9A-4b26-9012-3D9E8A470BE5}");
      private static readonly Guid CommentOutSelectedLinesCommandTypeGuid = new Guid("{5E0619DE-D6F4-4F62-A9A0-9C60D44A311D}");
      private static readonly Guid CommentInSelectedLinesCommandTypeGuid = new Guid("{012E6601-FC48-457F-8280-19F59B6C4A51}");
      private static readonly Guid POUObjectFactoryTypeGuid = new Guid("{39C4ED2B-903C-464c-9041-7DF4ECEE9609}");
      private const string TestImplementationObjectFactoryTypeGuid = "{8D4F2A63-1C7B-4E95-A0D2-5B3E6F7A8C14}";
      private const string Declaration = "FUNCTION_BLOCK FB_Axis\nVAR_INPUT\n  bEnable : BOOL;\nEND_VAR";

      /// <summary>The plug-ins (this part, the parts it references) sit beside the tests.</summary>
      static IECTextEditorTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(IECTextEditorTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

      /// <summary>A project holding a POU that the host's factory created with the declaration.</summary>
      internal static TestPouDeclarationEditor CreatePouInProject(string stDeclaration)
      {
         var factory = (IObjectFactory2)ComponentManager.Singleton.CreateInstance(POUObjectFactoryTypeGuid);
         // The parameters are an empty string, the implementation factory guid, an empty string,
         // the declaration, and the POU level as its integer value.
         IObject pou = factory.Create(new[] { "", TestImplementationObjectFactoryTypeGuid, "", stDeclaration, ((int)POULevel.Application).ToString() });
         int nHandle = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "Test.project", Path.GetTempPath());
         Guid pouGuid = ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), pou, "FB_Axis", -1);
         return new TestPouDeclarationEditor(nHandle, pouGuid);
      }

      /// <summary>The host creates the IEC text editor by its type guid and opens it on the POU's declaration.</summary>
      private static IIECTextEditor OpenEditor(TestPouDeclarationEditor host, Form form)
      {
         var editor = (IIECTextEditor)ComponentManager.Singleton.CreateInstance(IECTextEditorTypeGuid);
         editor.Initialize(host, null, null, host, MonitoringMode.Hierarchical, false);
         editor.Control.Dock = DockStyle.Fill;
         form.Controls.Add(editor.Control);
         form.Show();
         editor.Reload();
         return editor;
      }

      private static SynEdTextArea TextArea(Control control) =>
         control as SynEdTextArea ?? control.Controls.Cast<Control>().Select(TextArea).FirstOrDefault(c => c != null);

      private static string DeclarationText(TestPouDeclarationEditor host) =>
         host.GetTextDocument(ObjectMgr.GetObjectToRead(host.ProjectHandle, host.ObjectGuid).Object).Text;

      [Fact]
      public void TheEditorShowsThePouDeclarationAndALineTypedReachesThePou()
      {
         TestPouDeclarationEditor host = CreatePouInProject(Declaration);
         using (var form = new Form())
         {
            IIECTextEditor editor = OpenEditor(host, form);
            SynEdTextArea textArea = TextArea(editor.Control);
            Assert.Equal(Declaration, textArea.Text.Replace("\r\n", "\n"));

            // A line typed after the input variable's line.
            textArea.Select(Declaration.IndexOf("END_VAR"), 0);
            textArea.SelectedText = "  nSpeed : INT;\n";
            // Saving the editor moves the typed text into the object to modify; saving the host
            // then stores it with commit, so the final read sees the new line.
            editor.Save(true);
            host.Save(true);
         }

         Assert.Equal("FUNCTION_BLOCK FB_Axis\nVAR_INPUT\n  bEnable : BOOL;\n  nSpeed : INT;\nEND_VAR", DeclarationText(host).Replace("\r\n", "\n"));
      }

      /// <summary>The host runs a text command from its menu on the focused editor's selected lines.</summary>
      private static IStandardCommand RunOnSelectedLines(Guid commandTypeGuid, SynEdTextArea textArea, int nFirstLine, int nLastLine)
      {
         string[] lines = textArea.Text.Replace("\r\n", "\n").Split('\n');
         int nStart = lines.Take(nFirstLine).Sum(l => l.Length + 1);
         int nEnd = lines.Take(nLastLine).Sum(l => l.Length + 1) + lines[nLastLine].Length;
         textArea.Focus();
         textArea.Select(nStart, nEnd - nStart);
         var command = (IStandardCommand)ComponentManager.Singleton.CreateInstance(commandTypeGuid);
         // A disabled command is not run, but it is still returned so the caller can read Enabled,
         // as the read-only test does.
         if (command.Enabled)
         {
            command.ExecuteBatch(new string[0]);
         }
         return command;
      }

      [Fact]
      public void SelectedLinesAreCommentedOutAndInAgainWithOrWithoutTheMarkersSpaceAndIndentation()
      {
         TestPouDeclarationEditor host = CreatePouInProject("FUNCTION_BLOCK FB_Axis\nVAR_INPUT\n  bEnable : BOOL;\n  //nOld : INT;\nEND_VAR");
         using (var form = new Form())
         {
            IIECTextEditor editor = OpenEditor(host, form);
            SynEdTextArea textArea = TextArea(editor.Control);

            RunOnSelectedLines(CommentOutSelectedLinesCommandTypeGuid, textArea, 1, 2);
            Assert.Equal("FUNCTION_BLOCK FB_Axis\n// VAR_INPUT\n//   bEnable : BOOL;\n  //nOld : INT;\nEND_VAR", textArea.Text.Replace("\r\n", "\n"));

            // Comment-in removes a marker together with its following space and also removes
            // indentation before a marker, so '  //nOld : INT;' becomes 'nOld : INT;'.
            RunOnSelectedLines(CommentInSelectedLinesCommandTypeGuid, textArea, 1, 3);
            // No editor save comes before this, yet the stored text changes, so the commands write
            // into the object to modify themselves.
            host.Save(true);
         }

         Assert.Equal("FUNCTION_BLOCK FB_Axis\nVAR_INPUT\n  bEnable : BOOL;\nnOld : INT;\nEND_VAR", DeclarationText(host).Replace("\r\n", "\n"));
      }

      [Fact]
      public void AReadOnlyEditorKeepsThePouUnchangedAfterAReloadAndDisablesTheTextCommands()
      {
         TestPouDeclarationEditor host = CreatePouInProject(Declaration);
         using (var form = new Form())
         {
            IIECTextEditor editor = OpenEditor(host, form);
            ((IIECTextEditor2)editor).ReadOnly = true;
            editor.Reload();
            SynEdTextArea textArea = TextArea(editor.Control);

            textArea.Select(0, 0);
            // Typing into the read-only text area leaves its text unchanged, as the assertion
            // below checks.
            textArea.SelectedText = "  nSpeed : INT;\n";
            IStandardCommand command = RunOnSelectedLines(CommentOutSelectedLinesCommandTypeGuid, textArea, 1, 2);

            Assert.False(command.Enabled);
            Assert.Equal(Declaration, textArea.Text.Replace("\r\n", "\n"));
            // The host stores nothing unless the editor asked for an object to modify, so the
            // declaration keeps its created text.
            host.Save(true);
         }

         Assert.Equal(Declaration, DeclarationText(host).Replace("\r\n", "\n"));
      }

      [Fact]
      public void TheEditorNeedsItsHostEditorAndTheProviderOfTheText()
      {
         var editor = (IIECTextEditor)ComponentManager.Singleton.CreateInstance(IECTextEditorTypeGuid);
         TestPouDeclarationEditor host = CreatePouInProject(Declaration);

         // The first argument is the host editor and the fourth the text provider; passing null
         // for either throws ArgumentNullException.
         Assert.Throws<ArgumentNullException>(() => editor.Initialize(null, null, null, host, MonitoringMode.Hierarchical, false));
         Assert.Throws<ArgumentNullException>(() => editor.Initialize(host, null, null, null, MonitoringMode.Hierarchical, false));
      }
   }
}
