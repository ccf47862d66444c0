// Stand-in for the IDE platform's tree-table controls and tool tips (the platform host is not rebuilt): the members
// the alarm configuration editors (018) call that the other stand-in files do not give. Called members only.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
   /// <summary>An editor whose editing control keeps a position offset (the caret's place in the text).</summary>
   public interface ITreeTableViewEditor2 : ITreeTableViewEditor
   {
      void SetPositionOffset(long lPositionOffset, Control control);

      long GetPositionOffset(Control control);
   }

   /// <summary>Renders a colour cell as a swatch of the colour and its name.</summary>
   public class ColorLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
   {
      private const int SWATCH_WIDTH = 16;

      public ColorLabelTreeTableViewRenderer(bool bMultiLine) : base(bMultiLine)
      {
      }

      public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
      {
         return base.GetPreferredWidth(node, nColumnIndex, g) + SWATCH_WIDTH + 2;
      }

      public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
      {
         object value = node.CellValues[nColumnIndex];
         Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Cell);
         if (value is Color color)
         {
            using (SolidBrush brush = new SolidBrush(color))
               g.FillRectangle(brush, bounds.X, bounds.Y, SWATCH_WIDTH, bounds.Height);
            value = color.IsNamedColor ? color.Name : ColorTranslator.ToHtml(color);
         }
         g.DrawString(Convert.ToString(value), node.View.Font, GetForeColorBrush(node, nColumnIndex), new Rectangle(bounds.X + SWATCH_WIDTH + 2, bounds.Y, Math.Max(0, bounds.Width - SWATCH_WIDTH - 2), bounds.Height));
      }
   }

   public partial class CheckBoxTreeTableViewRenderer
   {
      /// <summary>The width of the check box.</summary>
      public virtual int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g) => 16;
   }

   public partial class IconComboBoxTreeTableViewEditor
   {
      /// <summary>The entries to choose from; an editor may set them anew before each edit.</summary>
      public IconComboBoxItem[] Items
      {
         get { return _items; }
         set { _items = value ?? new IconComboBoxItem[0]; }
      }

      /// <summary>Edits the value in a drop-down list of the entries, in the bounds, colours and font of the cell.</summary>
      public virtual Control BeginEdit(object value, Rectangle bounds, Color backColor, Color foreColor, Font font, int nColumnIndex, char cImmediate, ref bool bEditComplete)
      {
         ComboBox comboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Bounds = bounds, BackColor = backColor, ForeColor = foreColor };
         if (font != null)
            comboBox.Font = font;
         comboBox.Items.AddRange(_items);
         comboBox.SelectedIndex = GetIndexToSelect(value);
         return comboBox;
      }
   }
}

namespace PELTELOR.ElreVia.Core.Views
{
   /// <summary>A tool tip that may show an image beside its text; this stand-in shows the text.</summary>
   public class ImageTooltip : ToolTip
   {
   }
}
