/*
 * Renders a printable object into a series of temporary EMF files, one per page, which the shared
 * print document base then prints. CreateEmfFiles asks the object for a painter and then loops.
 * Each pass records a new temp file path and its chapter in the base collections, opens a metafile
 * sized to the content area, and lets the painter draw the next page. The loop stops when the
 * painter reports that no pages remain.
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
    class PrintEnginePrintDocument : OurPrintDocument
    {
        private IPrintableObject _printableObject;

        private bool _bSelectionOnly;

        public PrintEnginePrintDocument(IPrintableObject printableObject, bool bSelectionOnly, 
            bool bAllowFallbackToDefaultPrinter, PageSettings pageSettings, PrinterSettings printerSettings)
            : base(bAllowFallbackToDefaultPrinter, pageSettings, printerSettings)
        {
            if (printableObject == null)
                throw new ArgumentNullException("printableObject");

            _printableObject = printableObject;
            _bSelectionOnly = bSelectionOnly;
        }

        /// <summary>
        /// Creates the emf files.
        /// </summary>
        /// <returns>True if successful</returns>
        protected override bool CreateEmfFiles()
        {
            // The painter is built once and called for every page; the selection flag given to the
            // constructor decides what it is built to print.
            IPrintPainterEx painter = new PrintPainterWrapper(_printableObject.CreatePrintPainter(_bSelectionOnly));
            if (painter == null)
                return true;

            int nTotalPages;
            bool bDoAgain = true;
            // Every page produced gets the object's caption as its first and only chapter.
            string strChapterName = _printableObject.Caption;

            PrintContext printContext = new PrintContext();
            printContext.CurrentPage = 1;

            while (bDoAgain)
            {
            	// Both page rectangles are reset on each pass, so every page starts from the full
            	// content area.
            	printContext.FullPageRect = _contentRect;
            	printContext.ThisPageRect = _contentRect;

                IntPtr hdc = _measurementGraphics.GetHdc();
                // GdiCompatible frame units are 0.01 mm, while drawing below uses 0.1 mm units, so
                // the content area is scaled by ten. For example, a width of 2000 (200 mm) becomes
                // a frame width of 20000.
                Rectangle realContentRect = new Rectangle(_contentRect.X * 10, _contentRect.Y * 10, _contentRect.Width * 10, _contentRect.Height * 10);
                string strEmfPath = Common.GetTempEmfFileName();
                _metafilePaths.Add(strEmfPath);

                // Each EMF path is mapped to its chapter, so the base class can tell which chapter
                // a printed page belongs to.
                _metafilePathToFirstChapter[strEmfPath] = strChapterName;
                _metafilePathToChapters[strEmfPath] = new LList<String>();
                _metafilePathToChapters[strEmfPath].Add(strChapterName);
                using (Metafile metafile = new Metafile(strEmfPath, hdc, realContentRect,
                                                        MetafileFrameUnit.GdiCompatible, EmfType.EmfOnly))
                {
                    // The device context is needed only as the reference for the metafile
                    // constructor, so it is released at once, before any drawing.
                    _measurementGraphics.ReleaseHdc(hdc);
                    using (Graphics gfx = Graphics.FromImage(metafile))
                    {
                        gfx.PageUnit = GraphicsUnit.Millimeter;
                        gfx.PageScale = 0.1f;

                        printContext.Graphics = gfx;

                        // PrintPage returns true while further pages remain. The counter advances
                        // afterwards, so the first page is drawn with CurrentPage 1.
                        bDoAgain = painter.PrintPage(printContext, out nTotalPages);
                        printContext.CurrentPage++;
                    }
                }
            }

            return true;
        }
        
        /// <summary>
        /// No page produced by this document counts as a title page.
        /// </summary>
        protected override bool IsTitlePage(int nCurrentPage)
        {
          return false;
        }
    }
}
