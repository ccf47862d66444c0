/*
 * Paints the object cells of the project diff tree-table and gives the view their preferred width
 * and plain text. DrawCell and GetPreferredWidth lay out the same parts in the same order: the
 * indent, then the image with a 2-pixel gap, then the name. Because of that, the measured width
 * matches what is drawn. The two shared instances differ only in whether GetIndent adds a
 * per-level indent. A cell whose value is not a ProjectDiffViewNodeObjectData draws nothing and
 * measures zero.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// Draws an object cell of the project diff tree: its image and name in the cell's colours and font style,
    /// framed when the object is picked for an object compare. The left column is indented like a tree, the
    /// right one (Indent) as well, so that both sides line up.
    /// </summary>
    internal class ProjectDiffViewNodeObjectRenderer : ITreeTableViewRenderer
    {
        /// <summary>
        /// The constructor is private, so these two stateless instances are the only ones, and each
        /// column uses one of them as its renderer.
        /// </summary>
        public static readonly ProjectDiffViewNodeObjectRenderer NoIndent = new ProjectDiffViewNodeObjectRenderer(false);
        public static readonly ProjectDiffViewNodeObjectRenderer Indent = new ProjectDiffViewNodeObjectRenderer(true);

        private const int INDENT_PER_LEVEL = 16;
        private readonly bool _bIndent;

        private ProjectDiffViewNodeObjectRenderer(bool bIndent)
        {
            _bIndent = bIndent;
        }

        public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            if (g == null)
                throw new ArgumentNullException("g");
            var data = node.CellValues[nColumnIndex] as ProjectDiffViewNodeObjectData;
            Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Text);
            // The bounds are read before this check, but a cell without object data stays
            // unpainted, background included.
            if (data == null)
                return;
            using (var brush = new SolidBrush(data.BackColor))
                g.FillRectangle(brush, node.GetBounds(nColumnIndex, CellBoundsPortion.ContentPadding));
            int x = bounds.X + GetIndent(node);
            if (data.Image != null)
            {
                // Centres the image vertically; for example, a 16-pixel image in a 20-pixel-high
                // cell starts 2 pixels below the top.
                g.DrawImage(data.Image, new Rectangle(x, bounds.Top + (bounds.Height - data.Image.Height) / 2, data.Image.Width, data.Image.Height));
                x += data.Image.Width + 2;
            }
            using (var font = new Font(SystemFonts.DefaultFont, data.FontStyle))
            using (var brush = new SolidBrush(data.ForeColor))
                g.DrawString(data.Name ?? string.Empty, font, brush, x, bounds.Top + (bounds.Height - font.Height) / 2);
            // Subtracting one from the width and height keeps the frame's right and bottom edges
            // inside the cell bounds.
            if (data.SelectedForCompare)
                g.DrawRectangle(Pens.Blue, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
        }

        public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return node.GetBounds(nColumnIndex, CellBoundsPortion.Text);
        }

        public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            var data = node.CellValues[nColumnIndex] as ProjectDiffViewNodeObjectData;
            if (data == null)
                return 0;
            // Example: a node two levels deep in the indenting column, with a 16-pixel image and a
            // name measuring 40.3 pixels, gives 32 + 18 + 41 = 91.
            using (var font = new Font(SystemFonts.DefaultFont, data.FontStyle))
                return GetIndent(node) + (data.Image != null ? data.Image.Width + 2 : 0) + (int)Math.Ceiling(g.MeasureString(data.Name ?? string.Empty, font).Width);
        }

        public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            var data = node.CellValues[nColumnIndex] as ProjectDiffViewNodeObjectData;
            return data != null ? data.Name : string.Empty;
        }

        private int GetIndent(TreeTableViewNode node)
        {
            if (!_bIndent)
                return 0;
            int nLevel = 0;
            // Counts the ancestors by following Parent until null, so each level adds
            // INDENT_PER_LEVEL pixels.
            for (var parent = node.Parent; parent != null; parent = parent.Parent)
                ++nLevel;
            return nLevel * INDENT_PER_LEVEL;
        }
    }
}
