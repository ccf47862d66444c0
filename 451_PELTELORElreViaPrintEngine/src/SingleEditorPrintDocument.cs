/*
 * Prints a single editor view, or only its selection, by rendering it page by page into temporary
 * EMF files for the shared print document base. The constructor accepts only views that implement
 * one of the two printable interfaces. CreateEmfFiles reads the selection if needed, builds a
 * painter through whichever interface the view implements, and looks up the chapter name for the
 * editor's object. It then writes one metafile per page until the painter reports that no pages
 * remain. Every page is tagged with that same chapter.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.PrintEngine
{
    class SingleEditorPrintDocument :OurPrintDocument
    {
        private IEditorView _editorView;

        private bool _bSelectionOnly;

        private PrintType _printType;

        public SingleEditorPrintDocument(IEditorView editorView, bool bSelectionOnly,
                                    PrintType printType, bool bAllowFallbackToDefaultPrinter,
                                    PageSettings pageSettings, PrinterSettings printerSettings)
            : base(bAllowFallbackToDefaultPrinter, pageSettings, printerSettings)
        {
            if (editorView == null)
                throw new ArgumentNullException("editorView");
            // Rejecting non-printable views here means CreateEmfFiles can always build a painter
            // through one of the two interfaces.
            if (!(editorView is IPrintable) && !(editorView is IPrintableEx))
                throw new ArgumentException("The editor view is not printable.");

            _editorView = editorView;

            _bSelectionOnly = bSelectionOnly;
            _printType = printType;
        }

        protected override bool CreateEmfFiles()
        {
            // When only a selection is printed, these are overwritten with the view's selection.
            // Otherwise start -1 and length 0 are passed to the painter unchanged.
            long lSelStart = -1;
            int nSelLength = 0;

            if (_bSelectionOnly)
            {
                _editorView.GetSelection(out lSelStart, out nSelLength);
            }

            IPrintPainterEx painter = null;
            // A view that implements both interfaces is printed through IPrintable, because it is
            // checked first.
            if (_editorView is IPrintable)
                painter = new PrintPainterWrapper(((IPrintable)_editorView).CreatePrintPainter(lSelStart, nSelLength));
            else if (_editorView is IPrintableEx)
                painter = new PrintPainterWrapper(((IPrintableEx)_editorView).CreatePrintPainter(lSelStart, nSelLength));

            if (painter == null)
                return true;

            int nTotalPages;
            bool bDoAgain = true;

            // The chapter name is resolved once from the editor's project handle and object guid,
            // and it is shared by all pages.
            string strChapterName = OurPrintDocument.GetChapterNameForObject(_editorView.Editor.ProjectHandle, _editorView.Editor.ObjectGuid);

            PrintContext printContext = new PrintContext();
            printContext.CurrentPage = 1;
            // The print type is set once and stays the same for every page.
            printContext.TypeOfPrint = _printType;
           
            while (bDoAgain)
            {
                // Both rectangles are reset before each page, so every page starts from the full
                // content area.
                printContext.FullPageRect = _contentRect;
                printContext.ThisPageRect = _contentRect;

                IntPtr hdc = _measurementGraphics.GetHdc();
                // The metafile frame is given in 0.01 mm GdiCompatible units, while drawing uses
                // 0.1 mm units, hence the factor of ten. For example, X 150 becomes 1500.
                Rectangle realContentRect = new Rectangle(_contentRect.X * 10, _contentRect.Y * 10, _contentRect.Width * 10, _contentRect.Height * 10);
                string strEmfPath = Common.GetTempEmfFileName();
                _metafilePaths.Add(strEmfPath);
               
                // Each temp file path gets its own single-entry chapter list, all holding the same
                // name.
                _metafilePathToFirstChapter[strEmfPath] = strChapterName;
                _metafilePathToChapters[strEmfPath] = new LList<String>();
                _metafilePathToChapters[strEmfPath].Add(strChapterName);
                using (Metafile metafile = new Metafile(strEmfPath, hdc, realContentRect,
                                                        MetafileFrameUnit.GdiCompatible, EmfType.EmfOnly))
                {
                    // The reference device context is released right after the metafile is created
                    // and before drawing starts.
                    _measurementGraphics.ReleaseHdc(hdc);
                    using (Graphics gfx = Graphics.FromImage(metafile))
                    {
                        gfx.PageUnit = GraphicsUnit.Millimeter;
                        // With millimetre units at scale 0.1, one drawing unit is 0.1 mm, matching
                        // the unscaled content rectangle.
                        gfx.PageScale = 0.1f;

                        printContext.Graphics = gfx;

                        // The loop runs until PrintPage returns false. CurrentPage is incremented
                        // only after the page is drawn.
                        bDoAgain = painter.PrintPage(printContext, out nTotalPages);
                        printContext.CurrentPage++;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// This document never marks any page as a title page.
        /// </summary>
        protected override bool IsTitlePage(int nCurrentPage)
        {
          return false;
        }

    }
}
