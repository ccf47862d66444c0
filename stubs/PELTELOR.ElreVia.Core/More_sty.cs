// Stand-in for the IDE platform's tree-table controls (the platform host is not rebuilt): what the style editor's
// entries table (668) calls that the other stand-in files do not give: the colour renderer and editor that keep the
// alpha channel, the renderer's tool-tip question and the column form with its resize flag. Called members only.
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
   /// <summary>Renders a colour cell as the colour renderer does, but its label keeps the alpha channel.</summary>
   public class ColorWithAlphaLabelTreeTableViewRenderer : ColorLabelTreeTableViewRenderer
   {
      public ColorWithAlphaLabelTreeTableViewRenderer(bool bPathEllipses) : base(bPathEllipses)
      {
      }

      public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
      {
         object value = node.CellValues[nColumnIndex];
         if (!(value is Color color) || color.A == 255)
         {
            base.DrawCell(node, nColumnIndex, g);
            return;
         }
         Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Cell);
         using (SolidBrush brush = new SolidBrush(Color.FromArgb(255, color)))
            g.FillRectangle(brush, bounds.X, bounds.Y, 16, bounds.Height);
         string label = string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", color.A, color.R, color.G, color.B);
         g.DrawString(label, node.View.Font, GetForeColorBrush(node, nColumnIndex), new Rectangle(bounds.X + 18, bounds.Y, Math.Max(0, bounds.Width - 18), bounds.Height));
      }
   }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
   using System.Windows.Forms;

   /// <summary>The colour editor that also edits the alpha channel: the known colours, each with full alpha, or a typed #AARRGGBB value.</summary>
   public class ColorAndAlphaTreeTableViewEditor : ColorTreeTableViewEditor, ITreeTableViewEditor
   {
      private static readonly ColorAndAlphaTreeTableViewEditor s_colorEditor = new ColorAndAlphaTreeTableViewEditor();

      public ColorAndAlphaTreeTableViewEditor() : base(true, false)
      {
      }

      public static ColorAndAlphaTreeTableViewEditor ColorEditor { get { return s_colorEditor; } }

      public new Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
      {
         ComboBox comboBox = (ComboBox)base.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
         comboBox.DropDownStyle = ComboBoxStyle.DropDown;
         if (node.CellValues[nColumnIndex] is Color current)
            comboBox.Text = string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", current.A, current.R, current.G, current.B);
         return comboBox;
      }

      public new object AcceptEdit(TreeTableViewNode node, Control control)
      {
         ComboBox comboBox = (ComboBox)control;
         if (comboBox.SelectedItem != null && comboBox.SelectedIndex >= 0 && comboBox.Text == comboBox.SelectedItem.ToString())
            return comboBox.SelectedItem;
         string text = comboBox.Text.Trim().TrimStart('#');
         return Color.FromArgb(unchecked((int)uint.Parse(text.Length == 6 ? "FF" + text : text, System.Globalization.NumberStyles.HexNumber)));
      }
   }

   /// <summary>A renderer that tells whether a cell's text needs a tool tip.</summary>
   public interface ITreeTableViewTooltipRenderer_sty
   {
      bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex);
   }

   public static class TreeTableExtensions_sty
   {
      /// <summary>The style editor's (668) question to a renderer: renderers that do not say never ask for a tool tip.</summary>
      public static bool NeedsTooltip(this ITreeTableViewRenderer2 renderer, TreeTableViewNode node, int nColumnIndex)
      {
         ITreeTableViewTooltipRenderer_sty tooltipRenderer = renderer as ITreeTableViewTooltipRenderer_sty;
         return tooltipRenderer != null && tooltipRenderer.NeedsTooltip(node, nColumnIndex);
      }

      /// <summary>The style editor's (668) form of adding a column: every column with an editor is editable; the stand-in's columns all resize.</summary>
      public static int AddColumn(this DefaultTreeTableModel model, string stName, HorizontalAlignment alignment, ITreeTableViewRenderer renderer, ITreeTableViewEditor editor, bool allowResize)
      {
         return model.AddColumn(stName, alignment, renderer, editor, editor != null);
      }
   }
}
