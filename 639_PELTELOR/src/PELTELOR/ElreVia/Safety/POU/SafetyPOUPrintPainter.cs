/*
 * Prints a safety POU as two stacked sections: the interface (declarations) first, then the
 * implementation, with a gray rule between them. The print system calls PrintPage once per page.
 * The _bInterfacePrinted flag records which section is active. Each section's painter is created
 * from its editor view. A view that offers the older IPrintable painter is adapted through
 * SafetyPrintPainterWrapper. If a view can print in neither way, its section prints an
 * internal-error line instead.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using System.Diagnostics;
namespace PELTELOR.ElreVia.Safety.POU
{
    class SafetyPOUPrintPainter : IPrintPainterEx
    {
        private IPrintPainterEx _interfacePrintPainter;
        private IPrintPainterEx _implementationPrintPainter;

        private Font _font = new Font(FontFamily.GenericSansSerif, 12);
        /// <summary>
        /// Stays false while interface pages remain. Once set, every later call goes straight to
        /// the implementation painter.
        /// </summary>
        private bool _bInterfacePrinted;

        public SafetyPOUPrintPainter(IEditorView interfaceEditorView, IEditorView implementationEditorView, long nPosition, int nLength)
        {
            // IPrintable is tested before IPrintableEx, so a view that implements both is printed
            // through the wrapped IPrintable painter. If a view implements neither, the field
            // stays null.
            if (interfaceEditorView is IPrintable)
            {
                _interfacePrintPainter = new SafetyPrintPainterWrapper(((IPrintable)interfaceEditorView).CreatePrintPainter(nPosition, nLength));
            }
            else if (interfaceEditorView is IPrintableEx)
            {
                _interfacePrintPainter = ((IPrintableEx)interfaceEditorView).CreatePrintPainter(nPosition, nLength);
            }

            if (implementationEditorView is IPrintable)
            {
                _implementationPrintPainter = new SafetyPrintPainterWrapper(((IPrintable)implementationEditorView).CreatePrintPainter(nPosition, nLength));
            }
            else if (implementationEditorView is IPrintableEx)
            {
                _implementationPrintPainter = ((IPrintableEx)implementationEditorView).CreatePrintPainter(nPosition, nLength);
            }
        }

        #region IPrintPainterEx Members

        public bool PrintPage(IPrintContext ctx, out int nConsumedHeight)
        {
            // A true return from a painter is passed straight back to the caller, so it is taken
            // to mean more pages follow. The error paths return false, which ends the output.
            if (_bInterfacePrinted)
            {
                    if (_implementationPrintPainter == null)
                    {
                        ctx.Graphics.DrawString("<" + StringsSafety.InternalErrorOccured + ">", _font, Brushes.Black, ctx.ThisPageRect.Left, ctx.ThisPageRect.Top);
                        nConsumedHeight = (int)_font.GetHeight(ctx.Graphics) + 1;
                        return false;
                    }
                    return _implementationPrintPainter.PrintPage(ctx, out nConsumedHeight);
                }
                if (_interfacePrintPainter == null)
                {
                    ctx.Graphics.DrawString("<" + StringsSafety.InternalErrorOccured + ">", _font, Brushes.Black, ctx.ThisPageRect.Left, ctx.ThisPageRect.Top);
                    nConsumedHeight = (int)_font.GetHeight(ctx.Graphics) + 1;
                    _bInterfacePrinted = true;
                }
                else
                {
                    // The interface still needs further pages, so the flag stays false and the
                    // next call resumes the interface.
                    if (_interfacePrintPainter.PrintPage(ctx, out nConsumedHeight))
                        return true;
                    _bInterfacePrinted = true;
                }

                // The interface ended on this page, so the implementation starts lower down on the
                // same page. The separator is drawn one font height below the interface output.
                // The gap counts 2 whole font heights plus 1. Example: 100 pixels used and a font
                // height of 18.4 give a line at Top+118.4 and 100+2*18+1=137 pixels consumed.
                if (_bInterfacePrinted)
                {
                    ctx.Graphics.DrawLine(Pens.Gray, ctx.ThisPageRect.Left, ctx.ThisPageRect.Top + nConsumedHeight + _font.GetHeight(ctx.Graphics), ctx.ThisPageRect.Right, ctx.ThisPageRect.Top + nConsumedHeight + _font.GetHeight(ctx.Graphics));

                    nConsumedHeight += 2 * (int)_font.GetHeight(ctx.Graphics) + 1;

                    Rectangle rcPage = ctx.ThisPageRect;
                    rcPage.Y += nConsumedHeight;
                    rcPage.Height -= nConsumedHeight;
                    // The page rectangle is shrunk so that the implementation painter draws below
                    // the separator.
                    ctx.ThisPageRect = rcPage;

                    int nImplementationConsumedHeight;
                    // This recursive call takes the implementation branch, because the flag is now
                    // set. The implementation's height is added to the height already used on this
                    // page.
                    bool bReturnValue = PrintPage(ctx, out nImplementationConsumedHeight);

                    nConsumedHeight += nImplementationConsumedHeight;
                    return bReturnValue;
                }
                Debug.Fail(StringsSafety.InternalErrorOccured);
                nConsumedHeight = 0;
                return false;
            
        }

        #endregion
    }
    /// <summary>
    /// Adapts an IPrintPainter to IPrintPainterEx by unpacking the print context into its graphics
    /// object and the current page rectangle.
    /// </summary>
    class SafetyPrintPainterWrapper : IPrintPainterEx
    {
        IPrintPainter _pp;
        public SafetyPrintPainterWrapper(IPrintPainter pp)
        {
            if (pp == null)
                throw new ArgumentNullException("pp");
            _pp = pp;
        }
        #region IPrintPainterEx Members

        public bool PrintPage(IPrintContext ctx, out int nConsumedHeight)
        {
            return _pp.PrintPage(ctx.Graphics, ctx.ThisPageRect, out nConsumedHeight);
        }

        #endregion
    }

}
