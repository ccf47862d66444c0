using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualEditor.VisuNavigator;
using Xunit;

namespace VisualEditor.Tests
{
   public class VisuNodeRendererTests
   {
      /// <summary>The navigator's rows (and the frame selection's, whose nodes have no icon where the host gives none) show
      /// a node made with its text alone: the renderer draws and measures it by its text, and the edit box covers the
      /// whole cell.</summary>
      [Fact]
      public void ANodeWithoutIconIsDrawnMeasuredAndEditedByItsText()
      {
         using (var view = new TreeTableView())
         using (var bitmap = new Bitmap(200, 40))
         using (Graphics g = Graphics.FromImage(bitmap))
         {
            view.Columns.Add("Visualization", 200, HorizontalAlignment.Left);
            var node = new TreeTableViewNode();
            node.CellValues.Add(new VisuNodeData("Visu1"));
            view.Nodes.Add(node);
            var renderer = new VisuNodeRenderer();

            renderer.DrawCell(node, 0, g);
            Assert.Equal(TextRenderer.MeasureText("Visu1", view.Font).Width, renderer.GetPreferredWidth(node, 0, g));
            Assert.Equal(node.GetBounds(0, CellBoundsPortion.Cell), renderer.GetEditableArea(node, 0, g));
         }
      }
   }
}
