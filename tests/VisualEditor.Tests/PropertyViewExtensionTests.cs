/*
 * Tests the property view extension and the wizards' rules for placing elements beside a trend.
 * Mocked tree-table rows, whose cell values can be swapped and restored, feed the generic renderer
 * and the extension's wrapped editor. The extension is created through the component manager by
 * its type guid. The static constructor points the component manager at the test assembly's folder
 * before any test runs.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.PropertyView2.Renderers;
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;
using PELTELOR.ElreVia.VisualElem;
using Xunit;
using PropertyViewItem = PELTELOR.ElreVia.PropertyView2.PropertyViewItem;
using PropertyViewNode = PELTELOR.ElreVia.PropertyView2.PropertyViewNode;

namespace VisualEditor.Tests
{
   /// <summary>The visual editor's property view extension, which the property view (633) finds among the plug-ins, and the
   /// wizards' placement rules for the elements attached to a trend.</summary>
   public class PropertyViewExtensionTests
   {
      /// <summary>
      /// Type guid by which the component manager creates the extension; the test casts the
      /// instance to IPropertyView2Extension.
      /// </summary>
      private static readonly Guid PropertyView2ExtensionTypeGuid = new Guid("{3AD3299A-3510-44F1-9345-D1502DFE2B81}");

      static PropertyViewExtensionTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(PropertyViewExtensionTests).Assembly.Location));
         // Plug-ins are looked up relative to the root, so "." is the test assembly's own folder.
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>A row of a tree-table view over the model node: its cell values can be replaced for a while, as the view's own rows.</summary>
      private static ITreeTableViewNode Row(PropertyViewNode modelNode, params object[] cellValues)
      {
         // The getter reads this variable on each call, so a replacement shows on later reads;
         // replacing with null puts the original cellValues back.
         IList current = cellValues;
         var view = new Mock<ITreeTableView>();
         // Every row maps to the same model node, so the renderer reaches the item through the
         // row's view.
         view.Setup(v => v.GetModelNode(It.IsAny<ITreeTableViewNode>())).Returns(modelNode);
         var row = new Mock<ITreeTableViewNode>();
         row.Setup(r => r.View).Returns(view.Object);
         row.Setup(r => r.CellValues).Returns(() => current);
         row.Setup(r => r.ReplaceCellValues(It.IsAny<IList>())).Callback<IList>(values => current = values ?? cellValues);
         return row.Object;
      }

      private static string Shown(ConstantWithOptionalExpression value, ConstantWithOptionalExpressionType type)
      {
         var item = new PropertyViewItem { Name = "Width", DataObject = value, Type = PropertyViewType.INT, Tag = type };
         // Column 0 holds the name and column 1 holds the value, which is the cell rendered below.
         ITreeTableViewNode row = Row(new PropertyViewNode { Item = item }, "Width", value);
         string shown = GenericPropertyViewRenderer.Control.GetStringRepresentation(row, 1);
         // Rendering must leave the row's cell holding the very same value object.
         Assert.Same(value, row.CellValues[1]);
         return shown;
      }

      [Fact]
      public void ThePropertyViewShowsTheConstantOrTheExpressionOfAConstantOrExpressionValue()
      {
         var value = new ConstantWithOptionalExpression { Constant = 42, Expression = "PLC_PRG.iWidth" };
         // The item's Tag chooses the part shown: Constant gives "42", Expression gives
         // "PLC_PRG.iWidth".
         Assert.Equal("42", Shown(value, ConstantWithOptionalExpressionType.Constant));
         Assert.Equal("PLC_PRG.iWidth", Shown(value, ConstantWithOptionalExpressionType.Expression));
      }

      [Fact]
      public void AnEditedConstantGoesIntoACopyOfTheConstantOrExpressionValue()
      {
         var extension = (IPropertyView2Extension)ComponentManager.Singleton.CreateInstance(PropertyView2ExtensionTypeGuid);
         var item = new PropertyViewItem { Name = "Width", Type = PropertyViewType.INT };
         // Without the "ConstantOrExpression" tag the constant editor is not used; tagging the
         // item as Constant turns it on.
         Assert.False(extension.UseConstantTreeTableViewEditor(item));
         item.Tags["ConstantOrExpression"] = ConstantWithOptionalExpressionType.Constant;
         Assert.True(extension.UseConstantTreeTableViewEditor(item));

         var inner = new Mock<ITreeTableViewEditor>();
         // The inner editor accepts 7, which the wrapper must store as the new constant.
         inner.Setup(e => e.AcceptEdit(It.IsAny<ITreeTableViewNode>(), It.IsAny<Control>())).Returns(7);
         ITreeTableViewEditor editor = inner.Object;
         extension.WrapTreeTableViewEditor(item, true, ref editor);

         var original = new ConstantWithOptionalExpression { Constant = 1, Expression = "PLC_PRG.iWidth" };
         // The panel's Tag carries the value being edited, and its TextBox stands in for the edit
         // control.
         var panel = new Panel { Tag = original };
         panel.Controls.Add(new TextBox());
         var accepted = Assert.IsAssignableFrom<IConstantWithOptionalExpression>(editor.AcceptEdit(Row(new PropertyViewNode { Item = item }), panel));

         // The result has constant 7 and keeps the expression, while the original still holds 1,
         // so the wrapper edits a copy.
         Assert.Equal(7, accepted.Constant);
         Assert.Equal("PLC_PRG.iWidth", accepted.Expression);
         Assert.Equal(1, original.Constant);
      }

      [Fact]
      public void AnElementBesideATrendIsPlacedByItsEdgesAndTwoRowsMayNotClaimOneSlot()
      {
         // The trend spans x 100 to 300 and y 100 to 250. A box at y 260 with the same width is
         // Below. One at x 310 with the same height is Right. One overlapping the trend is
         // Undefined.
         var trend = new Rectangle(100, 100, 200, 150);
         Assert.Equal(AttachedElementLocation.Below, AttachedElementLocationHelper.DetermineLocation(trend, new Rectangle(100, 260, 200, 30)));
         Assert.Equal(AttachedElementLocation.Right, AttachedElementLocationHelper.DetermineLocation(trend, new Rectangle(310, 100, 50, 150)));
         Assert.Equal(AttachedElementLocation.Undefined, AttachedElementLocationHelper.DetermineLocation(trend, new Rectangle(150, 150, 200, 150)));

         // Above and AboveLeftAligned claim one slot; left- and right-aligned do not, and repeated
         // Undefined entries never count as a clash.
         Assert.True(AttachedElementLocationHelper.IsOverlapping(new[] { AttachedElementLocation.Above, AttachedElementLocation.AboveLeftAligned }));
         Assert.False(AttachedElementLocationHelper.IsOverlapping(new[] { AttachedElementLocation.AboveLeftAligned, AttachedElementLocation.AboveRightAligned, AttachedElementLocation.Undefined, AttachedElementLocation.Undefined }));
      }
   }
}
