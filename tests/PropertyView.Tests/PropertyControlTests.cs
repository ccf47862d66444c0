/*
 * Tests the property view at several layers: the view the component manager creates from its type
 * guid, the tree-table view over a DefaultTreeTableModel, the PropertyControl, and a drop-down
 * editor. It also tests the PropertyModel's loading, filtering, sorting and change reports.
 * Provider serves fixed root nodes and keeps one PropertyModel that a test can read after the
 * control or view loads it. RowNames reads the name column of a tree-table node's children.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using Xunit;
using PropertyViewItem = PELTELOR.ElreVia.PropertyView2.PropertyViewItem;
using PropertyViewNode = PELTELOR.ElreVia.PropertyView2.PropertyViewNode;

namespace PropertyView.Tests
{
   /// <summary>The property view (633): its tree-table view, its property control and model, and the view the host creates.</summary>
   public class PropertyControlTests
   {
      private static readonly Guid PropertyView2TypeGuid = new Guid("{7c4f9f6b-6e1a-4c35-88b3-f6f9714535ad}");

      static PropertyControlTests()
      {
         // The static constructor points the component manager at the test assembly's folder
         // before the first test creates the view.
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(PropertyControlTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static PropertyViewNode Node(string stName, object value, string stCategory = "", params PropertyViewNode[] children)
      {
         var node = new PropertyViewNode { Item = new PropertyViewItem { Name = stName, DataObject = value, Category = stCategory } };
         foreach (PropertyViewNode child in children)
            node.AppendChild((IPropertyViewNode)child);
         return node;
      }

      /// <summary>A provider of fixed root nodes, as an editor hands its element's properties to the view.</summary>
      private class Provider : IPropertyViewModelProvider, IPropertyView2Support, IPropertyModelProvider
      {
         /// <summary>
         /// Served through both provider interfaces; the IPropertyModelProvider side casts each
         /// root to IPropertyNode, which throws InvalidCastException for a root that is not one.
         /// </summary>
         public IPropertyViewNode[] Roots;
         public IPropertyFilter Filter;
         public PropertyModel Model = new PropertyModel();
         public string ProviderName => "Test";
         public IPropertyViewNode[] PropertyRootNodes => Roots;
         public IPropertyViewComparer PropertyComparer => null;
         public IPropertyViewFilter PropertyFilter => null;
         /// <summary>
         /// Neither change event keeps a handler, so this provider never announces new properties;
         /// tests reload through UpdateModel or Load instead.
         /// </summary>
         public event PropertyViewModelEventHandler ChangedProperties { add { } remove { } }
         IPropertyModel IPropertyModelProvider.PropertyModel => Model;
         IPropertyNode[] IPropertyModelProvider.PropertyRootNodes => Roots.Cast<IPropertyNode>().ToArray();
         IPropertyComparer IPropertyModelProvider.PropertyComparer => null;
         IPropertyFilter IPropertyModelProvider.PropertyFilter => Filter;
         event PropertyModelEventHandler IPropertyModelProvider.ChangedProperties { add { } remove { } }
      }

      private static string[] RowNames(ITreeTableNode parent)
      {
         // Column 0 holds the name, so children Height and Width give { "Height", "Width" }.
         return Enumerable.Range(0, parent.ChildCount).Select(i => (string)parent.GetChild(i).GetValue(0)).ToArray();
      }

      [Fact]
      public void TheHostCreatesThePropertyViewThatShowsSelectsAndEditsTheProvidersProperties()
      {
         var view = (IPropertyViewEx3)ComponentManager.Singleton.CreateInstance(PropertyView2TypeGuid);
         ((Control)view).Size = new System.Drawing.Size(400, 300);
         PropertyViewNode width = Node("Width", 5), height = Node("Height", 7);
         view.SetPropertyModelProvider(new Provider { Roots = new IPropertyViewNode[] { width, height } });
         view.UpdateModel();

         var model = (ITreeTableModel)((IPropertyModelProvider)view).PropertyModel;
         // The roots were given as Width, Height but load as Height, Width: rows are sorted by
         // name, ascending.
         Assert.Equal(new[] { "Height", "Width" }, RowNames(model.Sentinel));

         view.ChangeSelection(new IPropertyViewNode[] { width });
         Assert.Same(width, Assert.Single(view.GetSelectedNodes()));

         PropertyViewModelEventArgs changed = null;
         view.ChangedViewProperties += (sender, e) => changed = e;
         // After sorting, child 1 is Width. Writing 12 into its column 1 stores the value in the
         // width node's DataObject and raises ChangedViewProperties naming only that node.
         model.Sentinel.GetChild(1).SetValue(1, 12);
         Assert.Equal(12, width.Item.DataObject);
         Assert.Same(width, Assert.Single(changed.Nodes));
      }

      [Fact]
      public void TheTreeTableViewShowsItsModelsNodesAndTheirChildrenWhenExpanded()
      {
         var model = new DefaultTreeTableModel();
         model.AddColumn("Name", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
         model.AddColumn("Value", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
         var child = new PropertyNode(new PropertyItem { Name = "X", DataObject = 3 });
         var root = new PropertyNode(new PropertyItem { Name = "Position", DataObject = "(3, 4)" });
         root.AppendChild(child);
         using (var view = new TreeTableView())
         {
            // The model is attached before any root is added, and the view still shows both roots,
            // so it follows nodes added to its model later.
            view.Model = model;
            model.AddRootNode(root);
            model.AddRootNode(new PropertyNode(new PropertyItem { Name = "Angle", DataObject = 90 }));

            Assert.Equal(2, view.Nodes.Count);
            Assert.Equal("(3, 4)", view.Nodes[0].CellValues[1]);
            Assert.Equal(90, view.Nodes[1].CellValues[1]);
            // Rows start collapsed; after Expand the child row exists, carries the child's value
            // and maps back to the same model node.
            Assert.False(view.Nodes[0].Expanded);

            view.Nodes[0].Expand();
            Assert.True(view.Nodes[0].Expanded);
            Assert.Equal(3, view.Nodes[0].Nodes[0].CellValues[1]);
            Assert.Same(child, view.GetModelNode(view.Nodes[0].Nodes[0]));
         }
      }

      [Fact]
      public void ThePropertyControlShowsTheProvidersRowsAndFiltersThemByCategory()
      {
         var provider = new Provider { Roots = new IPropertyViewNode[] { Node("Color", "Red", "Look"), Node("Width", 5, "Size"), Node("Height", 7, "Size") } };
         using (var control = new PropertyControl())
         {
            control.PropertyModelProvider = provider;
            Assert.Equal(3, control.GetNodeCount());
            // Each category appears once, Size standing for both Width and Height.
            Assert.Equal(new[] { "Look", "Size" }, provider.Model.GetCategories());

            control.SortByCategory = "Size";
            control.UpdateModel();
            // With Size as the category, Color is left out and the remaining rows are sorted by
            // name.
            Assert.Equal(new[] { "Height", "Width" }, RowNames(provider.Model.Sentinel));
         }
      }

      [Fact]
      public void SelectAllSelectsEveryRowUpToTheLast()
      {
         var provider = new Provider { Roots = new IPropertyViewNode[] { Node("Width", 5), Node("Height", 7) } };
         using (var control = new PropertyControl())
         {
            control.PropertyModelProvider = provider;
            control.SelectAll();
            // Both rows are selected, the last one included.
            Assert.Equal(2, control.GetSelectedNodes().Length);
         }
      }

      [Fact]
      public void ADropDownCellAtItsDefaultKeepsTheDefaultWhenTheEditIsAccepted()
      {
         var model = new DefaultTreeTableModel();
         model.AddColumn("Name", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
         // The value -1 given to the editor equals the cell's short -1. Accepting the untouched
         // combo returns (short)-1, so the cell keeps both the value and its short type.
         var editor = new DropDownEditableTreeTableViewEditor(-1, "Default");
         model.AddColumn("Value", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, editor, true);
         using (var view = new TreeTableView())
         {
            view.Model = model;
            model.AddRootNode(new PropertyNode(new PropertyItem { Name = "Windows", DataObject = (short)-1 }));
            bool bEditComplete = false;
            using (Control combo = editor.BeginEdit(view.Nodes[0], 1, '\0', ref bEditComplete))
               Assert.Equal((short)-1, editor.AcceptEdit(view.Nodes[0], combo));
         }
      }

      private class HidingFilter : IPropertyFilter
      {
         public string SortByCategory { get; set; }
         public PropertyFilterType Filter(IPropertyNode node)
         {
            string stName = node.PropertyItem.Name;
            // Group is hidden with its children moved up, Secret is hidden with its whole subtree,
            // and every other node shows.
            return stName == "Group" ? PropertyFilterType.HIDE : stName == "Secret" ? PropertyFilterType.HIDE_ALSO_CHILDS : PropertyFilterType.SHOW;
         }
      }

      [Fact]
      public void TheModelPutsAHiddenNodesChildrenInItsPlaceAndLeavesOutAHiddenSubtree()
      {
         var provider = new Provider
         {
            Roots = new IPropertyViewNode[] { Node("Group", null, "", Node("B", 1), Node("A", 2)), Node("Secret", null, "", Node("Key", 3)), Node("C", 4) },
            Filter = new HidingFilter()
         };
         provider.Model.PropertyModelProvider = provider;
         provider.Model.Load();
         // Group's children B and A take its place and sort together with C. Secret and Key are
         // gone, and the hidden root has no model node.
         Assert.Equal(new[] { "A", "B", "C" }, RowNames(provider.Model.Sentinel));
         Assert.Null(provider.Model.GetModelNode((IPropertyNode)provider.Roots[1]));
      }

      [Fact]
      public void TheModelSortsDescendingOnRequestAndReportsTheNodesANewLoadAdds()
      {
         var provider = new Provider { Roots = new IPropertyViewNode[] { Node("A", 1), Node("B", 2, "", Node("X", 1)) } };
         PropertyModel model = provider.Model;
         model.PropertyModelProvider = provider;
         // The first load reports no added nodes.
         Assert.Empty(model.Load());

         ((PropertyViewNode)provider.Roots[1]).AppendChild((IPropertyViewNode)Node("Y", 2));
         model.SortAscending = false;
         // Y, added under B, is reported by its path: the parent and child names joined by a dot.
         // With SortAscending false the roots come back as B, A, and GetNodeFromStringId finds B
         // by the same kind of id.
         Assert.Equal(new[] { "B.Y" }, model.Load());
         Assert.Equal(new[] { "B", "A" }, RowNames(model.Sentinel));
         Assert.Same(model.GetModelNode((IPropertyNode)provider.Roots[1]), model.GetNodeFromStringId("B"));
      }

      [Fact]
      public void AValueThatDoesNotChangeIsNotReportedWhenTheNodeAsksForChangesOnly()
      {
         PropertyViewNode node = Node("Width", 5);
         // With this flag, writing the unchanged value 5 raises no ChangedProperties and writing 6
         // raises exactly one. The model is attached through PropertyNode, so the node has a model
         // to report to.
         node.AdditionalFlag = (int)PropertyViewNodeAdditionalFlag.CallPropertyChangedOnlyIfValueHasChanged;
         var model = new PropertyModel();
         ((PropertyNode)node).Model = model;
         int nReports = 0;
         model.ChangedProperties += (sender, e) => nReports++;

         node.SetValue(1, 5);
         Assert.Equal(0, nReports);
         node.SetValue(1, 6);
         Assert.Equal(1, nReports);
      }
   }
}
