/*
 * Prints a network editor's content page by page through an off-screen control. The first
 * PrintPage call creates a GfxEdControl parented to the editor, refreshes the editor's symbols,
 * fills the control with the implementation laid out to the page width, wraps it in a
 * GfxEdPrintNWL and widens the top-level cells. Every call then hands the page to the subclass's
 * PrintPage and counts it. Once the subclass reports no more pages, the control is disposed.
 * Subclasses read Page, Cells and MaxWidth to move cells before the shared printer walks them.
 */
using System;
using System.Linq;
using System.Drawing;

using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LanguageModel;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    /// <summary>
    /// Base class for the print panters. Print painters make the printing process implicit handling
    ///                                         by adjusting the Cell positions and similar.
    /// </summary>
    internal abstract class AbstractNWLPrintPainter : IPrintPainterEx
    {
        private GfxEdControl _control = null;
        private GfxEdPrintNWL _print = null;
        private int _nPage = 0;
        private int _nMaxWidth = 0;
        private INWLImplementationObject _impl = null;
        private NWLEditor _editor = null;
        private GfxCellCollection _cells = null;

        public AbstractNWLPrintPainter(INWLImplementationObject impl, NWLEditor editor)
        {
            _impl = impl;
            _editor = editor;
        }

        public bool PrintPage(IPrintContext ctx, out int nConsumedHeight)
        {
            // Setup runs only while no control exists, so the layout is built once and later pages
            // reuse the same cells and printer.
            if(_control == null)
            {
                _control = new GfxEdControl();
                _control.Parent = _editor;

                _editor.UpdateSymbols(_editor.GetImplementationObject(false), -1, -1, _editor.View);
                _editor.UpdateEditorContent(_impl, null, _control, -1, NetworkOperation.None, ctx.ThisPageRect.Width, ctx.ThisPageRect.Width, ctx.Graphics, true, false);
                _print = new GfxEdPrintNWL(_control);
                _cells = _control.Cells;

                ProcessNetworks(_cells);
            }
            
            bool bMorePages = PrintPage(ctx, _print, out nConsumedHeight);
            // The counter rises after the subclass call, so Page is 0 while the first page is
            // handled, which is when subclasses reposition cells.
            _nPage++;

            if(!bMorePages && _control != null)
            {
                _control.Dispose();
                _control = null;
            }

            return bMorePages;
        }

        protected abstract bool PrintPage(IPrintContext ctx, GfxEdPrintNWL print, out int nConsumedHeight);

        /// <summary>
        /// Widens each top-level cell to the furthest right edge of its child cells. For example,
        /// width 100 with children ending at 120 and 90 becomes 120. _nMaxWidth is never reset, so
        /// the result is the widest cell seen.
        /// </summary>
        protected virtual int ProcessNetworks(GfxCellCollection cells)
        {
            for(int i = 0; i < cells.Count; ++i)
            {
                GfxCell cell = cells[i];
                GfxCellCollection outputPins = cell.Cells;

                int max = cell.Width;
                for(int k = 0; k < outputPins.Count; ++k)
                {
                    if(outputPins[k].Right > max)
                    {
                        max = outputPins[k].Right;
                    }
                }
                if(max > cell.Width)
                {
                    cell.Width = max;
                }
                _nMaxWidth = Math.Max(max, _nMaxWidth);
            }

            return _nMaxWidth;
        }

        public int Page { get { return _nPage; } }

        public GfxCellCollection Cells
        { get { return _cells; } }

        public int MaxWidth
        {
            get { return _nMaxWidth; }
        }
    }
}
