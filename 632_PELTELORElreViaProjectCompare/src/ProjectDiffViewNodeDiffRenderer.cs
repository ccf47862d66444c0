/*
 * Draws the diff column of the project comparison tree: a background that shows accept and diff
 * state, a row of status icons centred in the cell, and vertical grid lines at both edges.
 * GetImageAt repeats the drawing layout so that a mouse point can be mapped to the icon under it,
 * so any change to icon placement must be made in both methods. A cell whose value is not
 * ProjectDiffViewNodeDiffData gets no icons and only the grid lines.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
    using System.Drawing;
    using Properties;
    using ElreVia.Utilities;

    internal class ProjectDiffViewNodeDiffRenderer : ITreeTableViewRenderer
    {
        /// <summary>
        /// Returns the index of the icon that contains (x, y), together with its rectangle. It
        /// returns -1 and Rectangle.Empty when the point hits no icon or the cell has no diff data.
        /// </summary>
        internal int GetImageAt(TreeTableViewNode node, int nColumnIndex, int x, int y, out Rectangle imageRect)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            else if (node.View == null)
            {
                throw new ArgumentException("The node is not associated with a view.", "node");
            }
            ProjectDiffViewNodeDiffData val = node.CellValues[nColumnIndex] as ProjectDiffViewNodeDiffData;
            Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Text);
            if (val != null)
            {
                // Starts half the assumed row width left of the cell centre: with X 100, width 80
                // and three icons, the first icon starts at 100 + 40 - 24 = 116.
                int num = bounds.X + bounds.Width / 2 - val.Images.Length * 8;
                for (int i = 0; i < val.Images.Length; i++)
                {
                    Image image = val.Images[i];
                    // Each icon is centred vertically by its own height, and the horizontal
                    // advance uses its real width.
                    Rectangle rectangle = new Rectangle(num, bounds.Top + (bounds.Height - image.Height) / 2, image.Width, image.Height);
                    if (rectangle.Contains(x, y))
                    {
                        imageRect = rectangle;
                        return i;
                    }
                    num += image.Width;
                }
            }
            imageRect = Rectangle.Empty;
            return -1;
        }

        public static readonly ProjectDiffViewNodeDiffRenderer Singleton = new ProjectDiffViewNodeDiffRenderer();
        public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            else if (g == null)
            {
                throw new ArgumentNullException("g");
            }
            else if (node.View == null)
            {
                throw new ArgumentException("The node is not associated with a view.", "node");
            }
            ProjectDiffViewNodeDiffData val = node.CellValues[nColumnIndex] as ProjectDiffViewNodeDiffData;
            Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Text);
            if (val != null)
            {
                Brush brush = null;
                // Acceptance wins over difference: an accepted cell is gold even if it also
                // differs, a cell that only differs is light gray, and an equal cell is white.
                if (Common.IsAnythingAccepted(val.AcceptState))
                {
                    brush = Brushes.Gold;
                }
                else if (!Common.IsEqual(val.DiffState))
                {
                    brush = Brushes.LightGray;
                }
                else
                {
                    brush = Brushes.White;
                }
                // The background fills the content-padding portion of the cell, while the icons
                // are laid out within the text portion.
                g.FillRectangle(brush, node.GetBounds(nColumnIndex, CellBoundsPortion.ContentPadding));
                int num = bounds.X + bounds.Width / 2 - val.Images.Length * 8;
                Image[] images = val.Images;
                foreach (Image val2 in images)
                {
                    Rectangle rect = new Rectangle(num, bounds.Top + (bounds.Height - val2.Height) / 2, val2.Width, val2.Height);
                    g.DrawImage(val2, rect);
                    num += val2.Width;
                }
            }
            // Grid lines are drawn even without diff data. The right line sits at Right - 1
            // because Rectangle.Right is the first pixel outside the rectangle.
            g.DrawLine(Pens.Gray, bounds.Left, bounds.Top, bounds.Left, bounds.Bottom);
            g.DrawLine(Pens.Gray, bounds.Right - 1, bounds.Top, bounds.Right - 1, bounds.Bottom);
        }

        public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return node.GetBounds(nColumnIndex, CellBoundsPortion.Text);
        }

        public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            else if (g == null)
            {
                throw new ArgumentNullException("g");
            }
            else if (node.View == null)
            {
                throw new ArgumentException("The node is not associated with a view.", "node");
            }
            ProjectDiffViewNodeDiffData val = node.CellValues[nColumnIndex] as ProjectDiffViewNodeDiffData;
            // Assumes 16 pixels per icon, the same as the centring in DrawCell; a cell without
            // diff data has no icons and so no width.
            if (val == null)
            {
                return 0;
            }
            return 16 * val.Images.Length;
        }

        /// <summary>
        /// The cell has no text form; its only content is the icons that are drawn.
        /// </summary>
        public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            return string.Empty;
        }
    }
}
