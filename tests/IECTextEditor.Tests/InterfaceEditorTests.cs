/*
 * Runs the interface editor against a real project. Each test loads a throwaway project through
 * the object manager, adds an interface object that its factory built from Declaration, and opens
 * a view from the editor factory in a shown form. The first test checks that the text area shows
 * the declaration, and that a line inserted before END_VAR and then saved reaches the stored
 * interface. The second checks the editor's generic function calls: only the exact name
 * UndoableReplace is offered, null arguments throw, and an unknown function answers an empty
 * Output document.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.InterfaceObject;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace IECTextEditor.Tests
{
   /// <summary>The interface editor (part 390), which the host opens on an interface object.</summary>
   public class InterfaceEditorTests
   {
      /// <summary>
      /// Type guid the component manager resolves to the editor factory, which OpenEditor casts to
      /// IModelessEditorViewFactory.
      /// </summary>
      private static readonly Guid InterfaceEditorFactoryTypeGuid = new Guid("{8F11FA50-BFFD-4af8-BC5A-E2A93D28B3D2}");
      private static readonly Guid InterfaceObjectFactoryTypeGuid = new Guid("{BA500454-239A-4e1c-91E7-B63C8126B31B}");
      /// <summary>
      /// Lines are separated by \n, so the tests strip the \r from the editor's \r\n before
      /// comparing with this text.
      /// </summary>
      private const string Declaration = "INTERFACE ITF_Axis\nVAR\n  nLimit : INT;\nEND_VAR";

      private static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

      static InterfaceEditorTests()
      {
         // The root folder is the test assembly's directory, and the plug-ins folder "." is
         // relative to it, so components load from beside the tests.
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(InterfaceEditorTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static Guid CreateInterfaceInProject(out int nHandle)
      {
         var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(InterfaceObjectFactoryTypeGuid);
         IObject iface = factory.Create(new[] { Guid.Empty.ToString(), Declaration });
         // The handle of this minimal project is what AddObject, SetObject and GetObjectToRead
         // take to find the project again.
         nHandle = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "Test.project", Path.GetTempPath());
         return ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), iface, "ITF_Axis", -1);
      }

      /// <summary>The host asks the factory that accepts the interface for a view and opens it on the object.</summary>
      private static IEditorView OpenEditor(int nHandle, Guid objectGuid, Form form)
      {
         var factory = (IModelessEditorViewFactory)ComponentManager.Singleton.CreateInstance(InterfaceEditorFactoryTypeGuid);
         // The factory takes the interface type only with IVarDeclObject listed as an embedded
         // type; the next line checks that an empty list is refused.
         Assert.True(factory.AcceptsObjectType(typeof(InterfaceObject), new[] { typeof(IVarDeclObject) }));
         Assert.False(factory.AcceptsObjectType(typeof(InterfaceObject), new Type[0]));
         IEditorView view = factory.Create();
         ((IEditor)view).SetObject(nHandle, objectGuid);
         view.Control.Dock = DockStyle.Fill;
         form.Controls.Add(view.Control);
         form.Show();
         ((IEditor)view).Reload();
         return view;
      }

      /// <summary>
      /// Depth-first search of the control tree for the first SynEdTextArea; null when there is
      /// none.
      /// </summary>
      private static SynEdTextArea TextArea(Control control) =>
         control as SynEdTextArea ?? control.Controls.Cast<Control>().Select(TextArea).FirstOrDefault(c => c != null);

      [Fact]
      public void TheEditorShowsTheInterfaceDeclarationAndALineTypedReachesTheInterface()
      {
         Guid objectGuid = CreateInterfaceInProject(out int nHandle);
         using (var form = new Form())
         {
            IEditorView view = OpenEditor(nHandle, objectGuid, form);
            SynEdTextArea textArea = TextArea(view.Control);
            Assert.Equal(Declaration, textArea.Text.Replace("\r\n", "\n"));

            // An empty selection at the start of END_VAR makes the assignment below insert the
            // line just before it, between nLimit and END_VAR.
            textArea.Select(Declaration.IndexOf("END_VAR"), 0);
            textArea.SelectedText = "  nSpeed : INT;\n";
            ((IEditor)view).Save(true);
         }

         // Read from the object manager after the form is disposed, so it shows what Save(true)
         // committed.
         var iface = (IInterfaceObject)ObjectMgr.GetObjectToRead(nHandle, objectGuid).Object;
         Assert.Equal("INTERFACE ITF_Axis\nVAR\n  nLimit : INT;\n  nSpeed : INT;\nEND_VAR", ((ITextVarDeclObject)iface.Interface).TextDocument.Text.Replace("\r\n", "\n"));
      }

      [Fact]
      public void OnlyTheUndoableReplaceFunctionIsOfferedAndAnyOtherAnswersAnEmptyOutput()
      {
         Guid objectGuid = CreateInterfaceInProject(out int nHandle);
         using (var form = new Form())
         {
            var editor = (IGenericInterfaceExtensionProvider)OpenEditor(nHandle, objectGuid, form);
            Assert.True(editor.IsFunctionAvailable("UndoableReplace"));
            // Matching is by exact case: the lower-case name is not offered.
            Assert.False(editor.IsFunctionAvailable("undoablereplace"));
            Assert.Throws<ArgumentNullException>(() => editor.IsFunctionAvailable(null));

            var input = new XmlDocument();
            input.LoadXml("<Input/>");
            XmlDocument output = editor.CallFunction("Other", input);
            // An unknown function does not throw; it answers a document whose root is an empty
            // Output element.
            Assert.Equal("<Output />", output.OuterXml);
            Assert.Throws<ArgumentNullException>(() => editor.CallFunction("UndoableReplace", null));
         }
      }
   }
}
