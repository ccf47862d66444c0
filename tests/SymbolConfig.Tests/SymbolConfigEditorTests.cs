using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.SymbolConfigEditor;
using PELTELOR.ElreVia.SymbolConfigObject;
using Xunit;

namespace SymbolConfig.Tests
{
   public partial class SymbolConfigTests
   {
      private static readonly Guid SymbolConfigEditorFactoryGuid = new Guid("{5FFE1E38-5739-43c4-A309-108A1A1DC4BF}");

      /// <summary>The model nodes of a tree view, depth first.</summary>
      private static IEnumerable<ITreeTableNode> Nodes(ITreeTableNode parent)
      {
         for (int i = 0; i < parent.ChildCount; i++)
         {
            ITreeTableNode child = parent.GetChild(i);
            yield return child;
            foreach (ITreeTableNode node in Nodes(child))
               yield return node;
         }
      }

      private static IEnumerable<Control> Controls(Control parent)
      {
         foreach (Control child in parent.Controls)
         {
            yield return child;
            foreach (Control control in Controls(child))
               yield return control;
         }
      }

      // The component manager creates the symbol configuration editor's factory, which accepts the
      // symbol configuration; its view opens on the object and lists the application's GVL with its
      // variables; switching one variable on (read and write) and saving reaches the object.
      [Fact]
      public void TheEditorListsTheVariablesAndAVariableSwitchedOnReachesTheObject()
      {
         System.Reflection.Assembly.Load("PELTELOR.ElreVia.UndoManager");   // the plug-in whose undo manager the editor creates
         Plant plant = CreatePlant();
         ISignature6 gvl = Gvl(plant, "GVL", 1,
            Variable("rSpeed", SimpleType(TypeClass.INT, "INT", 2), 0, 1),
            Variable("xRun", SimpleType(TypeClass.BOOL, "BOOL", 1), 2, 2));
         Moq.Mock.Get(gvl).Setup(s => s.LibraryPath).Returns((string)null);   // the project's own GVL: no library
         Guid symbolConfigGuid = plant.SymbolConfig.MetaObject.ObjectGuid;

         // The editor's option to show the variables that their attributes export (all that no attribute denies).
         ComponentManager.Singleton.GetSystemInstance<IOptionStorage>().GetRootKey(OptionRoot.CuKu)
            .CreateSubKey("{166B68FD-5FAE-46cf-96DE-414DF9C1C532}")["ShowAttributeExported"] = true;
         var factory = (IModelessEditorViewFactory)ComponentManager.Singleton.CreateInstance(SymbolConfigEditorFactoryGuid);
         Assert.True(factory.AcceptsObjectType(plant.SymbolConfig.GetType(), null));
         IEditorView view = factory.Create();
         using (var form = new Form())
         {
            form.Controls.Add(view.Control);
            view.Editor.SetObject(plant.Handle, symbolConfigGuid);
            form.Show();
            view.Editor.Reload();

            ITreeTableModel model = Controls(form).OfType<TreeTableView>().Select(v => v.Model).First(m => m != null);
            List<ITreeTableNode> nodes = Nodes(model.Sentinel).ToList();
            string[] names = nodes.Select(n => n.GetValue(0).ToString()).ToArray();
            Assert.Contains("GVL", names);
            Assert.Contains("rSpeed", names);
            Assert.Contains("xRun", names);

            ITreeTableNode speed = nodes.Single(n => n.GetValue(0).ToString() == "rSpeed");
            speed.SetValue(1, new SymbolAccessRightsData(SymbolAccess.ReadWrite, SymbolAccess.ReadWrite));
            view.Editor.Save(true);
         }

         ISymbolConfigSignature configured = plant.SymbolConfig.SelectedSignatures.Cast<ISymbolConfigSignature>().Single();
         Assert.Equal("GVL", configured.Name);
         ISymbolConfigVariable variable = configured.Variables.Cast<ISymbolConfigVariable>().Single();
         Assert.Equal("rSpeed", variable.Name);
         Assert.Equal(SymbolAccess.ReadWrite, variable.Access);
      }

      // A variable stored readable only, switched off and on again by its checkbox after the
      // editor reloaded the configuration, gets its stored right back, not read and write.
      [Fact]
      public void AVariableSwitchedOffAndOnAgainGetsItsStoredRightBack()
      {
         System.Reflection.Assembly.Load("PELTELOR.ElreVia.UndoManager");   // the plug-in whose undo manager the editor creates
         System.Reflection.Assembly.Load("PELTELOR.ElreVia.SymbolConfigEditor");   // the plug-in of the editor's factory
         Plant plant = CreatePlant();
         ISignature6 gvl = Gvl(plant, "GVL", 1, Variable("rSpeed", SimpleType(TypeClass.INT, "INT", 2), 0, 1));
         Moq.Mock.Get(gvl).Setup(s => s.LibraryPath).Returns((string)null);   // the project's own GVL: no library
         Configure(plant, "GVL", ("rSpeed", "INT", SymbolAccess.Read));

         // The editor's option to show the variables that their attributes export, so the row stays when switched off.
         ComponentManager.Singleton.GetSystemInstance<IOptionStorage>().GetRootKey(OptionRoot.CuKu)
            .CreateSubKey("{166B68FD-5FAE-46cf-96DE-414DF9C1C532}")["ShowAttributeExported"] = true;
         var factory = (IModelessEditorViewFactory)ComponentManager.Singleton.CreateInstance(SymbolConfigEditorFactoryGuid);
         IEditorView view = factory.Create();
         using (var form = new Form())
         {
            form.Controls.Add(view.Control);
            view.Editor.SetObject(plant.Handle, plant.SymbolConfigGuid);
            form.Show();
            view.Editor.Reload();
            view.Editor.Reload();

            TreeTableView tree = Controls(form).OfType<TreeTableView>().First(v => v.Model != null);
            tree.Size = new System.Drawing.Size(600, 400);   // room for the rows, as on the screen
            tree.Columns[0].Width = 200;
            TreeTableViewNode row = tree.GetViewNode(Nodes(tree.Model.Sentinel).Single(n => n.GetValue(0).ToString() == "rSpeed"));
            row.EnsureVisible(0);
            System.Drawing.Rectangle box = row.GetBounds(0, CellBoundsPortion.Text);
            var click = new MouseEventArgs(MouseButtons.Left, 1, box.X + 5, box.Y + box.Height / 2, 0);
            var onMouseDown = typeof(Control).GetMethod("OnMouseDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            onMouseDown.Invoke(tree, new object[] { click });   // off
            onMouseDown.Invoke(tree, new object[] { click });   // on again
         }

         ISymbolConfigVariable variable = plant.SymbolConfig.SelectedSignatures.Cast<ISymbolConfigSignature>().Single().Variables.Cast<ISymbolConfigVariable>().Single();
         Assert.Equal("rSpeed", variable.Name);
         Assert.Equal(SymbolAccess.Read, variable.Access);
      }

      // Clicking an access cell cycles to the next right the variable's maximum permits, wrapping
      // around; a cell without a maximum stays as it is.
      [Fact]
      public void TheAccessCellCyclesThroughThePermittedRightsOnly()
      {
         var data = new SymbolAccessRightsData(SymbolAccess.Read, SymbolAccess.Read | SymbolAccess.Invoke);
         data = data.NextAccess();
         Assert.Equal(SymbolAccess.Invoke, data.Access);
         data = data.NextAccess();
         Assert.Equal(SymbolAccess.Read | SymbolAccess.Invoke, data.Access);
         Assert.Equal(SymbolAccess.NoAccess, data.NextAccess().Access);

         var fixedData = new SymbolAccessRightsData(SymbolAccess.Read);
         Assert.Same(fixedData, fixedData.NextAccess());
      }
   }
}
