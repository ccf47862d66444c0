/*
 * Prints a control's cells by sliding a page-sized window over the bounding box of all visible
 * cells. The window moves right by one page width per call, then starts a new row below. The
 * bounds are computed and scaled on the first PrintPage call, and the window persists between
 * calls, so one instance serves a single pass over the pages.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Diagnostics;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Utilities.UI;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    public class GfxEdPrintNWL
    {
        private GfxEdControl _control = null;
        private Rectangle _walkingRect = Rectangle.Empty;
        private Rectangle _bounds = Rectangle.Empty;
        private int _nColumnPages = -1;

        public GfxEdPrintNWL(GfxEdControl control)
        {
            if(control == null)
            {
                throw new ArgumentNullException("control");
            }
            _control = control;
        }

        /// <summary>
        /// For example, a horizontal span of 2500 with a first page width of 1000 gives 2500/1000+1
        /// = 3 columns. A vertical span of 3000, a first page height of 800 and later pages of 1000
        /// give (3000-800)/1000+2 = 4 rows.
        /// </summary>
        public void GetPageCount(Rectangle firstPageRect, Rectangle subsequentPageRect, out int nHorzPages, out int nVertPages)
        {
            Point ptLeftTop = new Point(int.MaxValue, int.MaxValue);
            Point ptRightBottom = new Point(int.MinValue, int.MinValue);

            CalculateBounds(_control.Cells, ref ptLeftTop, ref ptRightBottom);
            nHorzPages = (ptRightBottom.X - ptLeftTop.X) / firstPageRect.Width + 1;
            nVertPages = (ptRightBottom.Y - ptLeftTop.Y - firstPageRect.Height) / subsequentPageRect.Height + 2;
        }

        public bool PrintPage(Graphics g, Rectangle pageRect, out int consumedHeight)
        {
            return PrintPage(g, pageRect, 1f, out consumedHeight);
        }

        public bool PrintPage(Graphics g, Rectangle pageRect, float scaleFactor, out int nConsumedHeight)
        {
            // An empty rectangle marks bounds that are not yet computed.
            if(_bounds == Rectangle.Empty)
            {
                InitializeMembers(pageRect.Width, scaleFactor);
            }

            // The first window starts at 0,0. A height of -1 marks a row start found by the
            // 200-high probe below and is replaced by the full page height.
            if(_walkingRect == Rectangle.Empty)
            {
                _walkingRect = new Rectangle(0, 0, pageRect.Width, pageRect.Height);
            }
            else
            {
                if(_walkingRect.Height < 0)
                {
                    _walkingRect.Height = pageRect.Height;
                }
            }

            // Shifts drawing so the window's top-left lands at the page's top-left. The clip is
            // set in those translated units before scaling.
            g.TranslateTransform(pageRect.X - _walkingRect.X, pageRect.Y - _walkingRect.Y);
            g.SetClip(_walkingRect);
            g.ScaleTransform(scaleFactor, scaleFactor);

            System.Windows.Forms.PaintEventArgs e = new System.Windows.Forms.PaintEventArgs(g, _walkingRect);
            _control.Print(e);

            // The next window lies one page width to the right. While it still overlaps the
            // bounds, more pages follow.
            _walkingRect = new Rectangle(_walkingRect.Right, _walkingRect.Top, pageRect.Width, pageRect.Height);
            if(_bounds.IntersectsWith(_walkingRect))
            {
                nConsumedHeight = pageRect.Height;
                return true;
            }
            else
            {
                // Starts a new row at the bounds' left edge, just below the window, and probes
                // with a height of 200 to see whether content remains. No overlap ends the
                // printout with false. Consumed height is always the full page height.
                _walkingRect = new Rectangle(_bounds.X, _walkingRect.Bottom, pageRect.Width, 200);
                if(_bounds.IntersectsWith(_walkingRect))
                {
                    _walkingRect.Height = -1;
                    nConsumedHeight = pageRect.Height;
                    return true;
                }

                nConsumedHeight = pageRect.Height;
                return false;
            }
        }

        /// <summary>
        /// Scales the origin and size of the bounds. For example, bounds of width 2500 at a page
        /// width of 1000 give 3 column pages.
        /// </summary>
        private void InitializeMembers(int nPageWidth, float scaleFactor)
        {
            Point ptLeftTop = new Point(int.MaxValue, int.MaxValue);
            Point ptRightBottom = new Point(int.MinValue, int.MinValue);
            CalculateBounds(_control.Cells, ref ptLeftTop, ref ptRightBottom);
            _bounds = new Rectangle(ptLeftTop.X, ptLeftTop.Y, ptRightBottom.X - ptLeftTop.X, ptRightBottom.Y - ptLeftTop.Y);

            // Both the origin and the size are scaled.
            _bounds.X = (int)(_bounds.X * scaleFactor);
            _bounds.Y = (int)(_bounds.Y * scaleFactor);
            _bounds.Width = (int)(_bounds.Width * scaleFactor);
            _bounds.Height = (int)(_bounds.Height * scaleFactor);

            _nColumnPages = _bounds.Width / nPageWidth + 1;
        }

        /// <summary>
        /// Enlarges the size by the inverse factor, so 1000 at scale 0.5 becomes 2000, while the
        /// location stays as it is.
        /// </summary>
        private Rectangle ApplyScaling(Rectangle rectOriginal, float scaleFactor)
        {
            Rectangle rect = rectOriginal;
            if (scaleFactor != 1.0f)
            {
                rect.Width = (int)(rect.Width / scaleFactor);
                rect.Height = (int)(rect.Height / scaleFactor);
            }

            return rect;
        }

        /// <summary>
        /// Walks visible cells and their children recursively using absolute bounds. Children of
        /// hidden cells are skipped too. When nothing is visible, the starting points come back
        /// unchanged.
        /// </summary>
        private static void CalculateBounds(GfxCellCollection cells, ref Point ptLeftTop, ref Point ptRightBottom)
        {
            Debug.Assert(cells != null);

            foreach(GfxCell cell in cells)
            {
                if(!cell.Visible)
                {
                    continue;
                }

                Rectangle rect = cell.AbsoluteBounds;
                ptLeftTop.X = Math.Min(ptLeftTop.X, rect.Left);
                ptLeftTop.Y = Math.Min(ptLeftTop.Y, rect.Top);
                ptRightBottom.X = Math.Max(ptRightBottom.X, rect.Right);
                ptRightBottom.Y = Math.Max(ptRightBottom.Y, rect.Bottom);

                CalculateBounds(cell.Cells, ref ptLeftTop, ref ptRightBottom);
            }
        }

        /// <summary>
        /// Unions the top-level cells' location and size rectangles without checking visibility or
        /// children. Returns Rectangle.Empty for no cells.
        /// </summary>
        private Rectangle GetOverallBounds(GfxCellCollection cells)
        {
            bool b = true;
            Rectangle rcBounds = Rectangle.Empty;

            foreach(GfxCell c in cells)
            {
                Rectangle rc = new Rectangle(new Point(c.Location.X, c.Location.Y), new Size(c.Width, c.Height));

                if(b)
                {
                    b = false;
                    rcBounds = rc;
                }
                else
                {
                    rcBounds = Rectangle.Union(rcBounds, rc);
                }
            }

            return rcBounds;
        }

        private bool Intersects(Rectangle testRect)
        {
            if(_bounds.IntersectsWith(testRect))
            {
                return true;
            }
            return false;
        }
    }
}
