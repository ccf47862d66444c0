using System;
using System.IO;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Moq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualEditor;
using Xunit;

namespace VisualEditor.Tests
{
   public class VisualElemListEditorTests
   {
      static VisualElemListEditorTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(VisualElemListEditorTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
         // As the host at its start, the plug-ins folder is loaded (the object manager part, 596, serves).
         ComponentManager.Singleton.TryCreateInstance(Guid.NewGuid());
      }

      private static readonly Guid ElemListEditorTypeGuid = new Guid("{7119385E-61FE-4456-873B-8746B55A0048}");
      private static readonly Guid NodeItemFactoryTypeGuid = new Guid("{35B39768-8F53-45ad-9733-C3B111F8ECE0}");

      private static IVisualElemListNode Node(IVisualElemListNodeItemFactory factory, int nId, string stType, params IVisualElemListNode[] children)
      {
         IVisualElemListNode node = factory.CreateVisualElemListNode();
         node.Item = factory.CreateVisualElemListItem();
         node.Item.Id = nId;
         node.Item.Index = nId;
         node.Item.Type = stType;
         node.Item.Name = stType + nId;
         node.Item.Position = new Rectangle(10 * nId, 5, 40, 20);
         foreach (IVisualElemListNode child in children)
            node.AppendChild(child);
         return node;
      }

      /// <summary>The element list of the visual editor (created by the host by its type guid) shows the elements its
      /// provider lists, built by the host's node and item factory, a group with its element below it; when the provider
      /// reports a changed list it shows the new one; its standard commands go to the editor it was given.</summary>
      [Fact]
      public void TheListShowsTheProvidersElementsAndFollowsItsUpdates()
      {
         var factory = (IVisualElemListNodeItemFactory)ComponentManager.Singleton.CreateInstance(NodeItemFactoryTypeGuid);
         var listEditor = (IVisualElemListEditor)ComponentManager.Singleton.CreateInstance(ElemListEditorTypeGuid);
         IVisualElemListNode[] nodes = { Node(factory, 0, "Rectangle"), Node(factory, 1, "Group", Node(factory, 2, "Button")) };
         var provider = new Mock<IVisualElemListProvider>();
         provider.SetupGet(p => p.VisualElemListNodes).Returns(() => nodes);
         var editor = new Mock<IVisualEditor>();
         Guid gdDelete = Guid.NewGuid();
         editor.Setup(e => e.CanExecuteStandardCommand(gdDelete)).Returns(true);

         using (var form = new Form())
         {
            form.Controls.Add(listEditor.Control);
            form.Show();
            listEditor.Initialize(editor.Object, provider.Object);
            TreeTableView view = listEditor.Control.Controls.OfType<TreeTableView>().Single();
            Assert.Equal(2, view.Nodes.Count);
            Assert.Equal(1, view.Nodes[1].Nodes.Count);

            nodes = new[] { Node(factory, 3, "Lamp") };
            provider.Raise(p => p.VisualElemListUpdate += null, EventArgs.Empty);
            Assert.Single(view.Nodes.Cast<object>());

            Assert.True(listEditor.CanExecuteStandardCommand(gdDelete));
            listEditor.ExecuteStandardCommand(gdDelete);
            editor.Verify(e => e.ExecuteStandardCommand(gdDelete));
         }
      }
   }
}
