/*
 * Prints a POU as its declaration part followed by its implementation part, each drawn by the
 * painter its editor view creates. PrintPainterWrapper adapts an IPrintPainter, which takes
 * graphics and a rectangle, to IPrintPainterEx, so both views are driven the same way.
 * POUPrintPainter keeps one flag that records whether the declaration part is finished. When the
 * declaration ends on a page, it draws a gray separator and continues the implementation part in
 * the space left on that page. A view that cannot print gets a one-line message instead.
 */
using System;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Printing;
using System.Drawing;
using System.Diagnostics;

namespace PELTELOR.ElreVia.POUEditor
{
    internal class POUPrintPainter: IPrintPainterEx
    {
        private IPrintPainterEx _interfacePrintPainter;
        private IPrintPainterEx _implementationPrintPainter;
        private bool _bInterfacePrinted = false;
        /// <summary>
        /// Used for the fallback messages and to space out the separator.
        /// </summary>
        private Font _font = new Font(FontFamily.GenericSansSerif, 12);

        public POUPrintPainter(IEditorView interfaceEditorView, IEditorView implementationEditorView, long nPosition, int nLength)
        {
            // IPrintable is checked before IPrintableEx. A view that implements neither leaves its
            // painter null, and PrintPage then prints a message in its place.
            if(interfaceEditorView is IPrintable)
                _interfacePrintPainter = new PrintPainterWrapper(((IPrintable)interfaceEditorView).CreatePrintPainter(nPosition, nLength));
            else if(interfaceEditorView is IPrintableEx)
                _interfacePrintPainter = ((IPrintableEx)interfaceEditorView).CreatePrintPainter(nPosition, nLength);
            
            if(implementationEditorView is IPrintable)
                _implementationPrintPainter = new PrintPainterWrapper(((IPrintable)implementationEditorView).CreatePrintPainter(nPosition, nLength));
            else if(implementationEditorView is IPrintableEx)
                _implementationPrintPainter = ((IPrintableEx)implementationEditorView).CreatePrintPainter(nPosition, nLength);
        }

        #region IPrintPainterEx Members

        /// <summary>
        /// A true result from the declaration painter is returned at once and leaves the flag
        /// unset, so the next call continues the declaration.
        /// </summary>
        public bool PrintPage(IPrintContext ctx, out int nConsumedHeight)
        {
            if(_bInterfacePrinted)
            {
                if(_implementationPrintPainter == null)
                {
                    ctx.Graphics.DrawString("Cannot print the implementation part.", _font, Brushes.Black, ctx.ThisPageRect.Left, ctx.ThisPageRect.Top);
                    // Reports one line of height plus 1 pixel. For example, a font height of 19
                    // gives 20.
                    nConsumedHeight = (int)_font.GetHeight(ctx.Graphics) + 1;
                    // Returning false here ends the job after the message.
                    return false;
                }
                else
                    return _implementationPrintPainter.PrintPage(ctx, out nConsumedHeight);
            }
            else
            {
                if(_interfacePrintPainter == null)
                {
                    ctx.Graphics.DrawString("Cannot print the declaration part.", _font, Brushes.Black, ctx.ThisPageRect.Left, ctx.ThisPageRect.Top);
                    nConsumedHeight = (int)_font.GetHeight(ctx.Graphics) + 1;
                    _bInterfacePrinted = true;
                }
                else
                {
                    if(_interfacePrintPainter.PrintPage(ctx, out nConsumedHeight))
                        return true;
                    _bInterfacePrinted = true;
                }
                
                if(_bInterfacePrinted)
                {
                    // separate the two parts
                    ctx.Graphics.DrawLine(Pens.Gray, ctx.ThisPageRect.Left, ctx.ThisPageRect.Top + nConsumedHeight + _font.GetHeight(ctx.Graphics), ctx.ThisPageRect.Right, ctx.ThisPageRect.Top + nConsumedHeight + _font.GetHeight(ctx.Graphics));
                    // The separator sits one font height below the used area, and the used height
                    // then grows by two font heights plus 1. For example, 300 used with a 19-pixel
                    // font puts the line at Top plus 319 and raises the used height to 339.
                    nConsumedHeight += 2 * (int)_font.GetHeight(ctx.Graphics) + 1;
                    Rectangle rect = ctx.ThisPageRect;
                    rect.Y += nConsumedHeight;
                    rect.Height -= nConsumedHeight;
                    // Shrinks the page rectangle so the implementation part starts below the
                    // separator. The recursive call sees the flag set and takes the implementation
                    // branch, so it recurses only one level.
                    ctx.ThisPageRect = rect;
                    int nHeight;
                    bool bResult = PrintPage(ctx, out nHeight);
                    // The reported height covers the declaration, the separator gap and the
                    // implementation output on this page.
                    nConsumedHeight += nHeight;
                    return bResult;
                }
            }

            Debug.Fail("Should never come here.");
            nConsumedHeight = 0;
            return false;
        }

        #endregion
    }
    internal class PrintPainterWrapper : IPrintPainterEx
    {
        private IPrintPainter _pp;
        public PrintPainterWrapper(IPrintPainter pp)
        {
            if (pp == null)
                throw new ArgumentNullException("pp");
            _pp = pp;
        }
        public bool PrintPage(IPrintContext ctx, out int nConsumedHeight)
        {
            // Forwards the context's graphics and current page rectangle to the wrapped painter.
            return _pp.PrintPage(ctx.Graphics, ctx.ThisPageRect, out nConsumedHeight);
        }
    }
}
