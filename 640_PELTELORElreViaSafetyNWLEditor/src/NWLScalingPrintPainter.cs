/*
 * On the first page, picks a scale so the widest network fits the page width. It then pushes cells
 * down so none crosses a page break in scaled-up units, and prints every page at that scale with
 * this page's rectangle.
 */
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    class NWLScalingPrintPainter : AbstractNWLPrintPainter
    {
        /// <summary>
        /// Stays 1 when the content fits, and keeps the first page's value for later pages.
        /// </summary>
        private float _scaleFactor = 1f;

        // Hard coded dependency with the class name.
        public NWLScalingPrintPainter(INWLImplementationObject impl, NWLEditor editor) : base(impl, editor)
        { }

        protected override bool PrintPage(IPrintContext ctx, GfxEdPrintNWL print, out int nConsumedHeight)
        {
            int nSpaceHeight = ctx.FullPageRect.Width;
            if(Page == 0)
            {
                int nRasterWidth = ctx.FullPageRect.Width;
                int nRasterHeight = ctx.FullPageRect.Height;
                int nPageHeight = ctx.ThisPageRect.Height;
                // For example, a page width of 800 and MaxWidth 1599 give 800/1600 = 0.5. A raster
                // height of 1000 becomes 2000 and a page height of 900 becomes 1800, so filling
                // starts at 200.
                if(nSpaceHeight < MaxWidth + 1)
                {
                    _scaleFactor = (float)nSpaceHeight / (float)(MaxWidth + 1);

                    nRasterHeight = (int)(nRasterHeight / _scaleFactor);
                    nRasterWidth = (int)(nRasterWidth / _scaleFactor);
                    nPageHeight = (int)(nPageHeight / _scaleFactor);
                }

                int nAccuWidth = 0;
                int nAccuHeight = nRasterHeight - nPageHeight;
                for(int k = 0; k < Cells.Count; ++k)
                {
                    GfxCell cell = Cells[k];
                    int nHeight = cell.Height;
                    int nHeightUnknownExcluded = cell.Height;
                    // When a cell does not fit the rest of the page, the leftover space is added
                    // to the shift and the count restarts with that cell's height, or with its
                    // remainder if it is taller than a page.
                    if(nAccuHeight + nHeightUnknownExcluded > nRasterHeight)
                    {
                        nAccuWidth += nRasterHeight - nAccuHeight;
                        nAccuHeight = nHeightUnknownExcluded > nRasterHeight ? nHeightUnknownExcluded % nRasterHeight : nHeightUnknownExcluded;
                    }
                    else
                    {
                        nAccuHeight += nHeightUnknownExcluded;
                    }
                    // Moves each cell down by the padding collected so far.
                    cell.Location = new System.Drawing.Point(cell.Location.X, cell.Location.Y + nAccuWidth);
                }
            }

            bool b = print.PrintPage(ctx.Graphics, ctx.ThisPageRect, _scaleFactor, out nConsumedHeight);
            return b;
        }
    }
}
