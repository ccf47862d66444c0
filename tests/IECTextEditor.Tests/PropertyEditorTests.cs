/*
 * Tests the property editor and the property accessor editor on objects the component manager
 * creates directly. Each editing test sets the object's declaration text and adds the object to a
 * throwaway project. It then opens the editor in a form, calling SetObject before showing and
 * Reload after, and types a line just before END_VAR. After saving, it reads the committed
 * declaration back through the object manager once the form is disposed. The last test pins down
 * which object types and embedded-type lists the editor factory takes.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace IECTextEditor.Tests
{
   /// <summary>The property editor (part 437): its factory and the editor on a property's declaration, created by the component manager.</summary>
   public class PropertyEditorTests
   {
      /// <summary>
      /// Type guids the component manager resolves to the editor factory, the property object, the
      /// accessor editor and the accessor object.
      /// </summary>
      private static readonly Guid PropertyEditorFactoryTypeGuid = new Guid("{c307936f-666e-4c4a-bea1-b50f0313cb34}");
      private static readonly Guid PropertyObjectTypeGuid = new Guid("{5a3b8626-d3e9-4f37-98b5-66420063d91e}");
      private static readonly Guid PropertyAccessorEditorTypeGuid = new Guid("{b6fb6fda-a458-444f-90cb-87b48fe9bade}");
      private static readonly Guid PropertyAccessorObjectTypeGuid = new Guid("{792f2eb6-721e-4e64-ba20-bc98351056db}");
      /// <summary>
      /// Both declarations end in END_VAR, where the tests insert their line; lines are separated
      /// by \n, so the editor's \r\n is stripped before each comparison.
      /// </summary>
      private const string Declaration = "PROPERTY PUBLIC Speed : INT\nVAR\nEND_VAR";
      private const string AccessorDeclaration = "VAR\nEND_VAR";

      static PropertyEditorTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(PropertyEditorTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

      /// <summary>A project with a property that the component manager created, its declaration given.</summary>
      private static Guid CreatePropertyInProject(out int nHandle)
      {
         // The declaration is set before the object joins the project, so the stored property
         // already carries it.
         var property = (IPropertyObject)ComponentManager.Singleton.CreateInstance(PropertyObjectTypeGuid);
         ((ITextVarDeclObject)property.Interface).TextDocument.Text = Declaration;
         nHandle = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "Test.project", Path.GetTempPath());
         // The name given here is what the view's Caption is checked against below.
         return ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), property, "Speed", -1);
      }

      /// <summary>
      /// Depth-first search for the first SynEdTextArea; null when there is none.
      /// </summary>
      private static SynEdTextArea TextArea(Control control) =>
         control as SynEdTextArea ?? control.Controls.Cast<Control>().Select(TextArea).FirstOrDefault(c => c != null);

      [Fact]
      public void TheEditorShowsThePropertysDeclarationAndALineTypedReachesTheProperty()
      {
         Guid objectGuid = CreatePropertyInProject(out int nHandle);
         var factory = (IModelessEditorViewFactory)ComponentManager.Singleton.CreateInstance(PropertyEditorFactoryTypeGuid);
         using (var form = new Form())
         {
            // The factory's Create takes no arguments; the object reaches the view only through
            // SetObject.
            IEditorView view = factory.Create();
            ((IEditor)view).SetObject(nHandle, objectGuid);
            view.Control.Dock = DockStyle.Fill;
            form.Controls.Add(view.Control);
            form.Show();
            ((IEditor)view).Reload();
            SynEdTextArea area = TextArea(view.Control);
            Assert.Equal(Declaration, area.Text.Replace("\r\n", "\n"));
            // The caption matches the name passed to AddObject, which here equals the declared
            // property name.
            Assert.Equal("Speed", view.Caption);

            // An empty selection at the start of END_VAR makes the assignment insert the line
            // before it, giving the expected text checked at the end of the test.
            area.Select(Declaration.IndexOf("END_VAR"), 0);
            area.SelectedText = "  nLimit : INT;\n";
            ((IEditor)view).Save(true);
         }

         var stored = (IPropertyObject)ObjectMgr.GetObjectToRead(nHandle, objectGuid).Object;
         Assert.Equal("PROPERTY PUBLIC Speed : INT\nVAR\n  nLimit : INT;\nEND_VAR", ((ITextVarDeclObject)stored.Interface).TextDocument.Text.Replace("\r\n", "\n"));
      }

      /// <summary>
      /// The accessor editor, as the ST editor's factory (331) has it created by the component manager; given no body
      /// view it shows the declaration alone, and a line typed there reaches the accessor.
      /// </summary>
      [Fact]
      public void TheAccessorEditorShowsTheAccessorsDeclarationAndALineTypedReachesTheAccessor()
      {
         var accessor = (IPropertyAccessorObject)ComponentManager.Singleton.CreateInstance(PropertyAccessorObjectTypeGuid);
         ((ITextVarDeclObject)accessor.Interface).TextDocument.Text = AccessorDeclaration;
         int nHandle = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "Test.project", Path.GetTempPath());
         Guid objectGuid = ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), accessor, "Get", -1);
         using (var form = new Form())
         {
            var editor = (PELTELOR.ElreVia.PropertyEditor.IPropertyAccessorEditor)ComponentManager.Singleton.CreateInstance(PropertyAccessorEditorTypeGuid);
            // Initialize gets null for the body view, which leaves ImplementationEditorView null
            // and a single pane, as asserted below.
            editor.Initialize(null);
            editor.SetObject(nHandle, objectGuid);
            editor.Control.Dock = DockStyle.Fill;
            form.Controls.Add(editor.Control);
            form.Show();
            editor.Reload();
            Assert.Null(editor.ImplementationEditorView);
            Assert.Single(editor.Panes);
            // The text area is searched only inside the declaration view.
            SynEdTextArea area = TextArea(editor.InterfaceEditorView.Control);
            Assert.Equal(AccessorDeclaration, area.Text.Replace("\r\n", "\n"));

            area.Select(AccessorDeclaration.IndexOf("END_VAR"), 0);
            area.SelectedText = "  nTemp : INT;\n";
            // The accessor editor is saved directly, not through an IEditor cast.
            editor.Save(true);
         }

         // Read after the form is disposed, so only the committed text counts.
         var stored = (IPropertyAccessorObject)ObjectMgr.GetObjectToRead(nHandle, objectGuid).Object;
         Assert.Equal("VAR\n  nTemp : INT;\nEND_VAR", ((ITextVarDeclObject)stored.Interface).TextDocument.Text.Replace("\r\n", "\n"));
      }

      [Fact]
      public void TheFactoryTakesOnlyAPropertyWithOneDeclaration()
      {
         var factory = (IModelessEditorViewFactory)ComponentManager.Singleton.CreateInstance(PropertyEditorFactoryTypeGuid);
         // The factory takes IPropertyObject only with exactly one IVarDeclObject embedded type; a
         // null list, two entries or the bare IObject type are refused.
         Assert.True(factory.AcceptsObjectType(typeof(IPropertyObject), new[] { typeof(IVarDeclObject) }));
         Assert.False(factory.AcceptsObjectType(typeof(IPropertyObject), null));
         Assert.False(factory.AcceptsObjectType(typeof(IPropertyObject), new[] { typeof(IVarDeclObject), typeof(IVarDeclObject) }));
         Assert.False(factory.AcceptsObjectType(typeof(IObject), new[] { typeof(IVarDeclObject) }));
      }
   }
}
