// Stand-in for the IDE platform's tree-table controls (the platform host is not rebuilt): the members the visual
// styles' editor (668) calls that the other stand-in files do not give. Called members only.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
   /// <summary>Renders a colour cell as a swatch of the colour, its alpha channel kept, and its name.</summary>
   public class ColorWithAlphaLabelTreeTableViewRenderer : ColorLabelTreeTableViewRenderer
   {
      public ColorWithAlphaLabelTreeTableViewRenderer(bool bMultiLine) : base(bMultiLine)
      {
      }
   }

   /// <summary>Edits a colour cell, alpha channel included (the stand-in chooses among the known colours).</summary>
   public class ColorAndAlphaTreeTableViewEditor : ColorTreeTableViewEditor
   {
      public static readonly ColorAndAlphaTreeTableViewEditor ColorEditor = new ColorAndAlphaTreeTableViewEditor();

      public ColorAndAlphaTreeTableViewEditor() : base(true, false)
      {
      }
   }

   public static class TreeTableVisualStylesMembers
   {
      /// <summary>Whether the renderer asks for a tool tip on the cell: the stand-in's renderers never do.</summary>
      public static bool NeedsTooltip(this ITreeTableViewRenderer2 renderer, TreeTableViewNode node, int nColumnIndex)
      {
         return false;
      }

      /// <summary>The column form with a resize flag (the stand-in's columns always resize); editable where an editor is given.</summary>
      public static int AddColumn(this DefaultTreeTableModel model, string stName, HorizontalAlignment alignment, ITreeTableViewRenderer renderer, ITreeTableViewEditor editor, bool allowResize)
      {
         return model.AddColumn(stName, alignment, renderer, editor, editor != null);
      }
   }
}
