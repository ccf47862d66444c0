using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace IECTextEditor.Tests
{
   /// <summary>The logical exchange GVL editor (part 576), which the host opens on a logical GVL.</summary>
   public class LogicalExchangeGVLEditorTests
   {
      private static readonly Guid LogicalExchangeGVLEditorFactoryTypeGuid = new Guid("{9C3EE1C0-DAFE-46d6-A31B-A590693C9824}");
      private const string Declaration = "VAR_GLOBAL\n  bSafeStop : BOOL;\nEND_VAR";

      /// <summary>
      /// A logical GVL made for the test, whose variables may be exchanged as one combined type; its declaration object
      /// is the one the data type object holds.
      /// </summary>
      private class TestLogicalGVL : DUTObject, ILogicalGVLObject3
      {
         public bool CanUseCombinedType => false;
         public bool UseCombinedType { get; set; } = true;
         public bool QualifiedOnly { get; set; }
      }

      private static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

      static LogicalExchangeGVLEditorTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(LogicalExchangeGVLEditorTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static T Find<T>(Control control, Func<T, bool> match) where T : Control =>
         control is T t && match(t) ? t : control.Controls.Cast<Control>().Select(c => Find(c, match)).FirstOrDefault(c => c != null);

      [Fact]
      public void TheFactoryAcceptsALogicalGVLAndTheEditorOpensOnItsDeclarationAndOptions()
      {
         var factory = (IModelessEditorViewFactory)ComponentManager.Singleton.CreateInstance(LogicalExchangeGVLEditorFactoryTypeGuid);
         Assert.True(factory.AcceptsObjectType(typeof(TestLogicalGVL), new[] { typeof(IVarDeclObject) }));
         Assert.False(factory.AcceptsObjectType(typeof(DUTObject), new[] { typeof(IVarDeclObject) }));

         var gvl = new TestLogicalGVL();
         ((ITextVarDeclObject)gvl.Interface).TextDocument.Text = Declaration;
         int nHandle = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "Test.project", Path.GetTempPath());
         Guid objectGuid = ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), gvl, "GVL_Exchange", -1);

         using (var form = new Form())
         {
            IEditorView view = factory.Create();
            var editor = (IEditor)view;
            editor.SetObject(nHandle, objectGuid);
            form.Controls.Add(view.Control);
            form.Show();
            // The host reads the object through the editor before it reloads it.
            Assert.Same(gvl, editor.GetObjectToRead().Object);
            editor.Reload();

            Assert.Equal(Declaration, Find<SynEdTextArea>(view.Control, _ => true).Text.Replace("\r\n", "\n"));
            // The combined type stays offered while it is set, even where the list can no longer use it.
            CheckBox combined = Find<CheckBox>(view.Control, c => c.Name == "_ckbCombined");
            Assert.True(combined.Enabled && combined.Checked);
            Assert.False(Find<CheckBox>(view.Control, c => c.Name == "_ckbQualified").Checked);
         }
      }
   }
}
