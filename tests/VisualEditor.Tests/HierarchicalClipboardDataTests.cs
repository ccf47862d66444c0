using System;
using System.Drawing;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.XmlArchive;
using Xunit;

namespace VisualEditor.Tests
{
   public class HierarchicalClipboardDataTests
   {
      private static readonly Guid PropertyNodeTypeGuid = new Guid("{1626D958-CC88-4833-AD94-2FE3D1CA1A4A}");

      /// <summary>The plug-ins (the editor, the parts it references) sit beside the tests.</summary>
      static HierarchicalClipboardDataTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(HierarchicalClipboardDataTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static IHierarchicalPropertyNode ColorNode(string name, Color color)
      {
         var node = Assert.IsAssignableFrom<IHierarchicalPropertyNode>(ComponentManager.Singleton.CreateInstance(PropertyNodeTypeGuid));
         node.DataEntry.Name = name;
         node.DataEntry.GenericValue.EditorType = EditorType.Color;
         node.DataEntry.GenericValue.Value = color;
         return node;
      }

      /// <summary>Copying frame properties in the property view puts the nodes into the editor's clipboard data; the
      /// clipboard stores it as an archive, and pasting reads it back: the archive creates the clipboard data by its
      /// type guid and hands the stored nodes back in their order, as copies.</summary>
      [Fact]
      public void CopiedPropertyNodesArePastedBackInTheirOrder()
      {
         IHierarchicalPropertyNode first = ColorNode("Frame colour", Color.Red);
         IHierarchicalPropertyNode second = ColorNode("Fill colour", Color.Blue);
         var copied = new HierarchicalClipboardData(new IHierarchicalPropertiesNodeBase[] { first, second });

         var stream = new MemoryStream();
         IArchiveWriter writer = new XmlArchiveWriter();
         writer.Initialize(stream, Encoding.UTF8);
         writer.Save(copied);
         stream.Position = 0;
         IArchiveReader reader = new XmlArchiveReader();
         reader.Initialize(stream);
         var pasted = Assert.IsType<HierarchicalClipboardData>(reader.Load());

         Assert.NotSame(copied, pasted);
         Assert.Equal(2, pasted.Nodes.Length);
         var a = Assert.IsAssignableFrom<IHierarchicalPropertyNode>(pasted.Nodes[0]);
         var b = Assert.IsAssignableFrom<IHierarchicalPropertyNode>(pasted.Nodes[1]);
         Assert.NotSame(first, a);
         Assert.Equal("Frame colour", a.DataEntry.Name);
         Assert.Equal("Fill colour", b.DataEntry.Name);
         Assert.Equal(Color.Blue.ToArgb(), ((Color)b.DataEntry.GenericValue.Value).ToArgb());
      }

      /// <summary>The clipboard data refuses to be made without nodes.</summary>
      [Fact]
      public void ClipboardDataWithoutNodesIsRefused()
      {
         Assert.ThrowsAny<ArgumentException>(() => new HierarchicalClipboardData(null));
      }
   }
}
