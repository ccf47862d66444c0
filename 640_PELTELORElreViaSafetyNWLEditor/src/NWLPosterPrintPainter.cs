/*
 * On the first page, pushes the top-level cells down so that none is split across a page break,
 * then prints at full size with the full page rectangle.
 */
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    /// <summary>
    /// Print painter for necessary tiles printer.
    /// Certain lists in the library DocumentExportEngine (for the HtmlExportAssistent) depend on this painter.
    /// See LibDocumentExportEngine.Projects.   Hard coded dependencies with class names! 
    /// </summary>
    class NWLPosterPrintPainter : AbstractNWLPrintPainter
    {
        public NWLPosterPrintPainter(INWLImplementationObject impl, NWLEditor editor) : base(impl, editor)
        { }

        protected override bool PrintPage(IPrintContext ctx, GfxEdPrintNWL print, out int nConsumedHeight)
        {
            int nRasterWidth = 0;
            // Starts with the space the first page loses, from the full page height minus this
            // page's height.
            int nAccuHeight = ctx.FullPageRect.Height - ctx.ThisPageRect.Height;

            if(Page == 0)
            {
                int nOmittedHeight = ctx.FullPageRect.Height - ctx.ThisPageRect.Height;
                for(int k = 0; k < Cells.Count; ++k)
                {
                    GfxCell cell = Cells[k];
                    // For example, full 1000 and this page 900 give a start of 100. A cell of 500
                    // fits and the total becomes 600. A next cell of 600 overflows, so 400 is
                    // added as padding, the total restarts at 600, and that cell moves down by
                    // 400+100.
                    if(nAccuHeight + cell.Height > ctx.FullPageRect.Height)
                    {
                        nRasterWidth += ctx.FullPageRect.Height - nAccuHeight;
                        // A cell taller than a page keeps only the remainder past its last whole
                        // page.
                        nAccuHeight = cell.Height > ctx.FullPageRect.Height ? cell.Height % ctx.FullPageRect.Height : cell.Height;
                    }
                    else
                    {
                        nAccuHeight += cell.Height;
                    }
                    cell.Location = new System.Drawing.Point(cell.Location.X, cell.Location.Y + nRasterWidth + nOmittedHeight);
                }
            }
            return print.PrintPage(ctx.Graphics, ctx.FullPageRect, out nConsumedHeight);
        }
    }
}
