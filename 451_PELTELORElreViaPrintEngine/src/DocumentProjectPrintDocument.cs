/*
 * Renders a list of project objects into a sequence of temporary EMF page files, which the base
 * print document later sends to a printer, preview or file. CreateEmfFiles walks the objects in
 * order and numbers each one as a hierarchical chapter, based on how many of its ancestors are
 * also being printed. It fills Page instances with a heading plus whatever the object's editor
 * view can paint, starting a new page whenever either does not fit. Page files and the chapters
 * seen on each one are recorded in the base class's path list and maps. Only after all object
 * pages exist are table-of-contents pages and then a title page inserted at the front, so the
 * table can read the final object page positions. One PrintContext instance is shared by every
 * page and painter, and a GDI handle count is checked throughout.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.PrintEngine
{
    internal class DocumentProjectPrintDocument : OurPrintDocument
    {
        /// <summary>
        /// Localized heading for the table-of-contents pages; it is also the chapter text recorded
        /// for those pages in the chapter maps.
        /// </summary>
        private static readonly string TABLE_OF_CONTENTS = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TableOfContents");

        /// <summary>
        /// One output page backed by an EMF file on disk, in coordinates of tenths of a millimetre.
        /// _remainingRect starts as the full content area and shrinks from the top as headings and
        /// content are placed, so it marks the free space below what is already drawn. The page
        /// must be finished with Save before its file is complete.
        /// </summary>
        private class Page
        {
            private Rectangle _contentRect;
            private Rectangle _remainingRect;
            private string _stChapter;
            private string _metafilePath;
            private Metafile _metafile;
            private Graphics _metafileGraphics;
            private PrintContext _printContext;

            public Page(Graphics g, Rectangle contentRect, string stChapter, PrintContext printContext)
            {
                if (g == null)
                    throw new ArgumentNullException(nameof(g));
                if (stChapter == null)
                    throw new ArgumentNullException(nameof(stChapter));
                if (printContext == null)
                    throw new ArgumentNullException(nameof(printContext));

                _contentRect = contentRect;
                _remainingRect = contentRect;
                _stChapter = stChapter;
                // The reference device context sets up the metafile and is released as soon as the
                // metafile exists.
                IntPtr hdc = g.GetHdc();
                // The metafile frame is given in GdiCompatible units of 0.01 mm, while the content
                // rectangle is in 0.1 mm units, hence the factor 10: a 2000 x 2800 content area
                // becomes a 20000 x 28000 frame.
                Rectangle rect = new Rectangle(_contentRect.X * 10, _contentRect.Y * 10, _contentRect.Width * 10, _contentRect.Height * 10);
                _metafilePath = Common.GetTempEmfFileName();
                _metafile = new Metafile(_metafilePath, hdc, rect, MetafileFrameUnit.GdiCompatible, System.Drawing.Imaging.EmfType.EmfOnly);
                g.ReleaseHdc(hdc);

                _metafileGraphics = Graphics.FromImage(_metafile);
                // Drawing uses the same 0.1 mm units as the content rectangle and the measurement
                // graphics in GetTocPageCount.
                _metafileGraphics.PageUnit = GraphicsUnit.Millimeter;
                _metafileGraphics.PageScale = 0.1f;
                _printContext = printContext;
            }

            public string MetafilePath
            {
                get { return _metafilePath; }
            }

            /// <summary>
            /// Places a heading at the top of the free space. It returns false, drawing nothing,
            /// when less than a quarter of the content height is left, so the caller moves the
            /// heading to a new page. It skips one line height above the text and one and a half
            /// below it: with a 50-unit line, the free area shrinks by 50 + 75 = 125 units (12.5
            /// mm).
            /// </summary>
            public bool PrintHeading(string stHeading, Font font)
            {
                if (stHeading == null)
                    throw new ArgumentNullException(nameof(stHeading));
                if (font == null)
                    throw new ArgumentNullException(nameof(font));

                if (_remainingRect.Height < _contentRect.Height / 4)
                    return false;

                int nLineHeight = _metafileGraphics.MeasureString(stHeading, font).ToSize().Height;
                _remainingRect.Y += nLineHeight;
                _remainingRect.Height -= nLineHeight;
                _metafileGraphics.DrawString(stHeading, font, Brushes.Black, _remainingRect.Location);
                _remainingRect.Y += 3 * nLineHeight / 2;
                _remainingRect.Height -= 3 * nLineHeight / 2;
                return true;
            }

            /// <summary>
            /// Hands the free area, the full content area and this page's drawing surface to the
            /// painter through the shared context, then moves the top of the free area down by the
            /// height the painter reports. Painters return true while content remains, so the
            /// negated value returned here is true once the painter has finished, and false when it
            /// needs another page.
            /// </summary>
            public bool PrintObjectContent(IPrintPainterEx printPainter)
            {
                if (printPainter == null)
                    throw new ArgumentNullException(nameof(printPainter));

                _printContext.FullPageRect = _contentRect;
                _printContext.Graphics = _metafileGraphics;
                int nConsumedHeight;
                _printContext.ThisPageRect = _remainingRect;
                bool bContentStillRemaining = !printPainter.PrintPage(_printContext, out nConsumedHeight);
                _remainingRect.Y += nConsumedHeight;
                _remainingRect.Height -= nConsumedHeight;
                return bContentStillRemaining;
            }

            /// <summary>
            /// Disposes the drawing surface before the metafile, which completes the EMF file at
            /// MetafilePath; the page cannot be drawn on afterwards.
            /// </summary>
            public void Save()
            {
                _metafileGraphics.Dispose();
                _metafileGraphics = null;
                _metafile.Dispose();
                _metafile = null;
            }
        }

        /// <summary>
        /// Painter that lists chapter titles with their final page numbers. The list is built once
        /// in the constructor, and _nCurrentIndex persists between PrintPage calls, so each new
        /// page continues where the previous one stopped.
        /// </summary>
        private class TableOfContents : IPrintPainterEx
        {
            private string[] _tocChapters;
            private int[] _tocPages;
            private Font _font;
            private int _nCurrentIndex;

            /// <summary>
            /// Chapter text is trimmed at a word with an ellipsis when wider than its column; page
            /// numbers are right-aligned in their own column.
            /// </summary>
            private static StringFormat SF_CHAPTER;
            private static StringFormat SF_PAGENUMBER;

            static TableOfContents()
            {
                SF_CHAPTER = new StringFormat(StringFormat.GenericTypographic);
                SF_CHAPTER.Trimming = StringTrimming.EllipsisWord;
                SF_PAGENUMBER = new StringFormat(StringFormat.GenericTypographic);
                SF_PAGENUMBER.Alignment = StringAlignment.Far;
            }

            /// <summary>
            /// Estimates the number of table-of-contents pages before any object page exists, so
            /// object page numbering can start after them. It multiplies the chapter count by the
            /// height of a sample line in the TOC font and adds 500 units (50 mm at this scale).
            /// The result is integer-divided by the content height, plus one. For example, 40
            /// chapters of 45 units give (1800 + 500) / 2600 + 1 = 1 page.
            /// </summary>
            public static int GetTocPageCount(DocumentProjectPrintDocument document, int nTocChapterCount, Rectangle contentRect)
            {
                if (document == null)
                    throw new ArgumentNullException(nameof(document));

                using (Graphics g = document._printerSettings.CreateMeasurementGraphics())
                {
                    g.PageUnit = GraphicsUnit.Millimeter;
                    g.PageScale = 0.1f;
                    int nTocLineHeight = g.MeasureString("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789_", document._documentSettings.TocFont).ToSize().Height;
                    return (nTocChapterCount * nTocLineHeight + 500) / contentRect.Height + 1;
                }
            }

            /// <summary>
            /// Builds the entries from the object pages recorded so far. It must therefore be
            /// created after all object pages exist and before TOC or title pages are inserted into
            /// the path list. Page index i becomes page number i + 1, then shifts by the number of
            /// TOC pages (plus one for a title page), giving the number that page has once those
            /// pages sit in front.
            /// </summary>
            public TableOfContents(DocumentProjectPrintDocument document, Rectangle contentRect)
            {
                if (document == null)
                    throw new ArgumentNullException(nameof(document));

                LList<string> tocChapters = new LList<string>();
                LList<int> tocPages = new LList<int>();
                string stLastStoredChapter = null;
                for (int i=0; i<document._metafilePaths.Count; i++)
                {
                    LList<string> chapters;
                    document._metafilePathToChapters.TryGetValue(document._metafilePaths[i], out chapters);
                    if (chapters != null)
                    {
                        for (int j=0; j<chapters.Count; j++)
                        {
                            string stChapter = chapters[j];
                            // A chapter equal to the last stored one is skipped.
                            // stLastStoredChapter is set only when the chapter was the last entry
                            // on its page, so a chapter recorded at the bottom of one page and the
                            // top of the next is listed once, with the earlier page.
                            if (stChapter != stLastStoredChapter)
                            {
                                // The level is the number of dot-separated parts before the first
                                // space: "2.1.3   Name" gives "2.1.3" and level 3. Text without a
                                // space counts as level 1.
                                int nLevel = 1;
                                int nSpacePos = stChapter.IndexOf(' ');
                                if (nSpacePos >= 0)
                                    nLevel = stChapter.Substring(0, nSpacePos).Split('.').Length;
                                if (nLevel <= document._documentSettings.TocLevels)
                                {
                                    tocChapters.Add(stChapter);
                                    tocPages.Add(i + 1);
                                    if (j == chapters.Count - 1)
                                        stLastStoredChapter = stChapter;
                                }
                            }
                        }
                    }
                }

                using (Graphics g = document._printerSettings.CreateMeasurementGraphics())
                {
                    g.PageUnit = GraphicsUnit.Millimeter;
                    g.PageScale = 0.1f;
                    int nTocLineHeight = g.MeasureString("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789_", document._documentSettings.TocFont).ToSize().Height;
                    // Recomputed from the entries actually collected, with the same formula as
                    // GetTocPageCount; a title page adds one more page in front.
                    int nTocPageCount = (tocChapters.Count * nTocLineHeight + 500) / contentRect.Height + 1;
                    if (document._bTitlePage)
                        nTocPageCount++;
                    for (int i=0; i<tocPages.Count; i++)
                        tocPages[i] += nTocPageCount;
                }

                _tocChapters = tocChapters.ToArray();
                _tocPages = tocPages.ToArray();
                _font = document._documentSettings.TocFont;
                _nCurrentIndex = 0;
            }

            /// <summary>
            /// Uses only the context's drawing surface and free area.
            /// </summary>
            public bool PrintPage(IPrintContext ctx, out int nConsumedHeight)
            {
                return PrintPage(ctx.Graphics, ctx.ThisPageRect, out nConsumedHeight);
            }

            /// <summary>
            /// Draws one line per entry until the next line would pass the bottom of the area. It
            /// returns true so the caller starts another page, or false after the last entry. It
            /// always reports the whole area as consumed. The page-number column is as wide as
            /// "9999" in the TOC font, and the chapter column gets the rest.
            /// </summary>
            private bool PrintPage(Graphics g, Rectangle pageRect, out int nConsumedHeight)
            {
                if (g == null)
                    throw new ArgumentNullException(nameof(g));

                nConsumedHeight = pageRect.Height;
                int nLineHeight = g.MeasureString("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789_", _font).ToSize().Height;
                int nPageNumberWidth = g.MeasureString("9999", _font).ToSize().Width;
                int nTop = pageRect.Top;
                while (_nCurrentIndex < _tocChapters.Length)
                {
                    if (nTop + nLineHeight > pageRect.Bottom)
                        return true;

                    Rectangle chapterRect = new Rectangle(pageRect.X, nTop, pageRect.Width - nPageNumberWidth, nLineHeight);
                    Rectangle pageNumberRect = new Rectangle(pageRect.Right - nPageNumberWidth, nTop, nPageNumberWidth, nLineHeight);
                    g.DrawString(_tocChapters[_nCurrentIndex], _font, Brushes.Black, chapterRect, SF_CHAPTER);
                    g.DrawString(_tocPages[_nCurrentIndex].ToString(), _font, Brushes.Black, pageNumberRect, SF_PAGENUMBER);
                    _nCurrentIndex++;
                    nTop += nLineHeight;
                }

                return false;
            }
        }

        /// <summary>
        /// Painter for the title page: draws the configured header/footer block centred vertically
        /// in the free area, always finishing in one pass.
        /// </summary>
        private class TitlePage : IPrintPainterEx
        {
            private OurPrintDocument _document;
            private HeaderFooter _titlePage;

            public TitlePage(OurPrintDocument document, HeaderFooter titlePage)
            {
                if (document == null)
                    throw new ArgumentNullException(nameof(document));
                if (titlePage == null)
                    throw new ArgumentNullException(nameof(titlePage));

                _document = document;
                _titlePage = titlePage;
            }

            public bool PrintPage(IPrintContext ctx, out int nConsumedHeight)
            {
                return PrintPage(ctx.Graphics, ctx.ThisPageRect, out nConsumedHeight);
            }

            private bool PrintPage(Graphics g, Rectangle pageRect, out int nConsumedHeight)
            {
                int nTotalHeight = _titlePage.CalculateTotalHeight();
                // With a 2800-unit area and a 1000-unit block, the block's top sits 900 units
                // below the area top. A block taller than the area gets a negative offset and
                // starts above it.
                Rectangle rect = new Rectangle(pageRect.Left, pageRect.Y + (pageRect.Height - nTotalHeight) / 2, pageRect.Width, nTotalHeight);
                _document.DrawHeaderFooter(_titlePage, g, rect, string.Empty);
                nConsumedHeight = pageRect.Height;
                return false;  // no more content remaining
            }
        }

        /// <summary>
        /// Objects to print, in document order; their positions in the project tree decide the
        /// chapter levels.
        /// </summary>
        private Guid[] _objects;
        private bool _bTitlePage;
        private bool _bToc;
        private PrintType _printType;
        /// <summary>
        /// One running counter per chapter level, with index 0 as the top level; recreated in every
        /// CreateEmfFiles call.
        /// </summary>
        private LList<int> _chapterNumbers;
        private IProgressCallback _progress;

        /// <summary>
        /// With flags 0, this Win32 call returns the number of GDI objects the process holds;
        /// CreateEmfFiles compares it with its starting value.
        /// </summary>
        [DllImport("user32", EntryPoint = "GetGuiResources")]
        public static extern int GetGuiResources(IntPtr hProcess, int uiFlags);

        public DocumentProjectPrintDocument(Guid[] objects, bool bTitlePage, bool bToc, PrintType printType, IProgressCallback progress, bool bAllowFallbackToDefaultPrinter, PageSettings pageSettings, PrinterSettings printerSettings)
            : base(bAllowFallbackToDefaultPrinter, pageSettings, printerSettings)
        {
            if (objects == null)
                throw new ArgumentNullException(nameof(objects));
            _objects = objects;

            _bTitlePage = bTitlePage;
            _bToc = bToc;
            _printType = printType;
            _progress = progress;
            // Lets the user cancel; CreateEmfFiles and OnPrintPage check Aborting.
            if (_progress != null)
                _progress.Abortable = true;
        }

        /// <summary>
        /// Produces all page files. It calls CleanUp and returns false when the user aborts or the
        /// GDI handle limit is reached, and returns true once object, TOC and title pages exist.
        /// Object pages come first, numbered after the reserved front pages. TOC pages are then
        /// inserted at positions 0, 1, and so on, and the title page last at position 0, giving the
        /// order title, TOC, objects.
        /// </summary>
        protected override bool CreateEmfFiles()
        {
            if (_progress != null)
                _progress.NextTask(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GeneratingPrintPages"), _objects.Length, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Objects"));

            int nHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            IProjectStructure projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(nHandle);

            int nInitialGuiObjects = GetGuiResources(Process.GetCurrentProcess().Handle, 0);
            int nTotalPageCount = 0;

            if (_bToc)
            {
                // Count the number of toc chapters...
                int nTocChapterCount = 0;
                // The level starts at 1 and grows by one for each ancestor also in _objects. This
                // equals the number of parts in that object's chapter number, the same scale the
                // TableOfContents constructor compares with TocLevels.
                foreach (Guid objectGuid in _objects)
                {
                    int nLevel = 1;
                    IPSNode node = projectStructure.FindNode(objectGuid, true);
                    Debug.Assert(node != null);
                    while (node.ParentNode != null)
                    {
                        if (Array.IndexOf(_objects, node.ParentNode.ObjectGuid) >= 0)
                            nLevel++;
                        node = node.ParentNode;
                        Debug.Assert(node != null);
                    }
                    if (nLevel <= _documentSettings.TocLevels)
                        nTocChapterCount++;
                }

                nTotalPageCount += TableOfContents.GetTocPageCount(this, nTocChapterCount, _contentRect);
            }

            if (_bTitlePage)
                nTotalPageCount++;

            _chapterNumbers = new LList<int>();

            PrintContext printContext = new PrintContext();
            printContext.TypeOfPrint = _printType;
            // For example, with two TOC pages and a title page, CurrentPage starts at 3, and the
            // first object page, incremented before creation, becomes page 4.
            printContext.CurrentPage = nTotalPageCount;
            Page page = null;
            foreach (Guid objectGuid in _objects)
            {
                int nObjects = GetGuiResources(Process.GetCurrentProcess().Handle, 0);
                // Checked before every object and again before every page: more than 2000 handles
                // above the starting count, or more than 9000 in total, ends generation.
                if (nObjects - nInitialGuiObjects > 2000 || nObjects > 9000)
                {
                    // Either the application has a gdi handle leak (subobjects' printers did not release their resources),
                    // or too many pages have been generated. In either case the printing, that is using metafiles
                    // will fail.
                    CleanUp();
                    return false;
                }

                IPSNode node = projectStructure.FindNode(objectGuid, true);
                Debug.Assert(node != null);
                if (_progress != null)
                {
                    _progress.TaskProgress(node.GetName(true));
                    if (_progress.Aborting)
                    {
                        CleanUp();
                        return false;
                    }
                }

                IDisposable disposable;
                // A null painter (read access refused or no printable view) leaves the object with
                // a heading only; disposable receives an editor control to release once the object
                // is printed.
                IPrintPainterEx printPainter = CreatePrintPainter(nHandle, objectGuid, out disposable);

                // Counts only ancestors that are also being printed, so an object whose nearest
                // printed ancestor is its grandparent is still just one level below it.
                int nLevel = 0;
                while (node.ParentNode != null)
                {
                    if (Array.IndexOf(_objects, node.ParentNode.ObjectGuid) >= 0)
                        nLevel++;
                    node = node.ParentNode;
                    Debug.Assert(node != null);
                }

                // Counters [2, 1] and an object at level 0 become [3, 0], giving the chapter "3";
                // an object at level 2 instead extends them to [2, 1, 1], giving "2.1.1". A jump
                // of two levels leaves a 0 part, as in "1.0.1".
                if (nLevel < _chapterNumbers.Count)
                {
                    _chapterNumbers[nLevel]++;
                    for (int j = nLevel + 1; j < _chapterNumbers.Count; j++)
                        _chapterNumbers[j] = 0;
                }
                else
                {
                    for (int j = _chapterNumbers.Count; j <= nLevel; j++)
                        _chapterNumbers.Add(0);
                    _chapterNumbers[nLevel]++;
                }

                Debug.Assert(_chapterNumbers.Count > 0);
                string stChapter = _chapterNumbers[0].ToString();
                for (int j=1; j<=nLevel; j++)
                    stChapter += "." + _chapterNumbers[j];

                // The spaces separate number from name; the TableOfContents constructor reads the
                // level from the text before the first space.
                stChapter += "   " + GetChapterNameForObject(nHandle, objectGuid);

                bool bHeadingPrinted = false;
                bool bContentPrinted = false;
                // Each pass fills the current page or a new one. Content is attempted only once
                // the heading is placed, so an object's content never starts on a page before its
                // heading. A pass that leaves either part unfinished saves the page, and the next
                // pass opens a new one; otherwise the page stays open for the next object.
                while (!bHeadingPrinted || !bContentPrinted)
                {
                    nObjects = GetGuiResources(Process.GetCurrentProcess().Handle, 0);
                    if (nObjects - nInitialGuiObjects > 2000 || nObjects > 9000)
                    {
                        // Either the application has a gdi handle leak (subobjects' printers did not release their resources),
                        // or too many pages have been generated. In either case the printing, that is using metafiles
                        // will fail.
                        CleanUp();
                        return false;
                    }

                    // A new page records its file path, its first chapter and an empty chapter
                    // list in the shared maps, all keyed by path.
                    if (page == null)
                    {
                        printContext.CurrentPage++;
                        page = new Page(_measurementGraphics, _contentRect, stChapter, printContext);
                        _metafilePaths.Add(page.MetafilePath);
                        _metafilePathToFirstChapter[page.MetafilePath] = stChapter;
                        _metafilePathToChapters[page.MetafilePath] = new LList<string>();
                    }

                    if (!bHeadingPrinted)
                    {
                        Font headingFont = _documentSettings.GetHeadingFont(nLevel);
                        bHeadingPrinted = page.PrintHeading(stChapter, headingFont);

                        // The chapter is stored in any case, even if the method above has sent it to the next page.
                        _metafilePathToChapters[page.MetafilePath].Add(stChapter);
                    }

                    if (!bContentPrinted)
                    {
                        // A missing painter counts as printed content, so the loop ends once the
                        // heading is placed.
                        if (printPainter == null)
                            bContentPrinted = true;
                        else if (bHeadingPrinted)
                            bContentPrinted = page.PrintObjectContent(printPainter);
                    }

                    if (!bHeadingPrinted || !bContentPrinted)
                    {
                        page.Save();
                        page = null;
                    }
                }

                // With one page per object, the open page is closed even if space remains, so the
                // next object starts on a fresh page.
                if (_documentSettings.OnePagePerObject)
                {
                    page.Save();
                    page = null;
                }

                if (disposable != null)
                    disposable.Dispose();
            }

            // The last open page still holds an incomplete file.
            if (page != null)
            {
                page.Save();
                page = null;
            }

            // TOC pages get page number -1 in the context and are inserted in order at the front
            // of the path list.
            if (_bToc)
            {
                TableOfContents toc = new TableOfContents(this, _contentRect);
                bool bHeadingPrinted = false;
                bool bContentPrinted = false;
                int nTocPage = 0;
                while (!bContentPrinted)
                {
                    printContext.CurrentPage = -1;
                    Page page1 = new Page(_measurementGraphics, _contentRect, TABLE_OF_CONTENTS, printContext);
                    _metafilePaths.Insert(nTocPage++, page1.MetafilePath);
                    _metafilePathToFirstChapter[page1.MetafilePath] = TABLE_OF_CONTENTS;
                    _metafilePathToChapters[page1.MetafilePath] = new LList<string>();
                    _metafilePathToChapters[page1.MetafilePath].Add(TABLE_OF_CONTENTS);

                    // Only the first TOC page carries the heading, in the level-0 heading font.
                    // Its return value is ignored because a fresh page leaves the whole content
                    // height free.
                    if (!bHeadingPrinted)
                    {
                        page1.PrintHeading(TABLE_OF_CONTENTS, _documentSettings.GetHeadingFont(0));
                        bHeadingPrinted = true;
                    }

                    bContentPrinted = page1.PrintObjectContent(toc);
                    page1.Save();
                }
            }

            // Inserted at position 0 last, ahead of the TOC pages, which is the page IsTitlePage
            // identifies; it gets no chapter map entries.
            if (_bTitlePage)
            {
                TitlePage titlePage1 = new TitlePage(this, _titlePage);
                printContext.CurrentPage = -1;
                Page page1 = new Page(_measurementGraphics, _contentRect, string.Empty, printContext);
                _metafilePaths.Insert(0, page1.MetafilePath);
                page1.PrintObjectContent(titlePage1);
                page1.Save();
            }

            return true;
        }

        /// <summary>
        /// Forces a collection and waits for finalizers, so handles held only by unreachable
        /// objects are released before counting.
        /// </summary>
        public static int GetGdiHandles()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            return GetGuiResources(Process.GetCurrentProcess().Handle, 0);
        }

        /// <summary>
        /// The title page, when enabled, is index 0 because CreateEmfFiles inserts it there last.
        /// </summary>
        protected override bool IsTitlePage(int nCurrentPage)
        {
            return _bTitlePage && nCurrentPage == 0;
        }

        /// <summary>
        /// Starts a progress task with one step per generated page; any print action other than
        /// preview or file uses the printer message.
        /// </summary>
        protected override void OnBeginPrint(PrintEventArgs e)
        {
            base.OnBeginPrint(e);

            if (_progress != null)
            {
                string stMessage;
                switch (e.PrintAction)
                {
                    case PrintAction.PrintToPreview:
                        stMessage = Strings.SendingPagesToPreview;
                        break;
                    case PrintAction.PrintToFile:
                        stMessage = Strings.SendingPagesToFile;
                        break;
                    default:
                    case PrintAction.PrintToPrinter:
                        stMessage = Strings.SendingPagesToPrinter;
                        break;
                }
                _progress.NextTask(stMessage, _metafilePaths.Count, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Pages"));
            }
        }

        /// <summary>
        /// Advances progress once per page and cancels the print job when the user has asked to
        /// abort.
        /// </summary>
        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            if (_progress != null)
                _progress.TaskProgress(string.Empty);

            base.OnPrintPage(e);

            if (_progress != null && _progress.Aborting)
                e.Cancel = true;
        }

        /// <summary>
        /// Returns a painter for the object, or null when read access is refused (the error is
        /// reported) or no view can print it. The factory from Common.GetPrintableEditorViewFactory
        /// is tried first, as an IPrintable view and then as an IPrintableEx view, followed by
        /// every editor view factory registered for the object's types. The first view found is
        /// bound to the object and reloaded before painting; if its CreatePrintPainter returns
        /// null, no other factory is tried. A modeless view's control is handed back through
        /// disposable.
        /// </summary>
        private static IPrintPainterEx CreatePrintPainter(int nProjectHandle, Guid objectGuid, out IDisposable disposable)
        {
            disposable = null;
            Exception ex = APEnvironment.Engine.CheckObjectAccess(nProjectHandle, objectGuid, ObjectPermissionKind.Read);
            if (ex != null)
            {
                APEnvironment.MessageService.Error(ex.Message, "CreatePrintPainterError", ex);
                return null;
            }

            IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
            Debug.Assert(metaObject != null);
            Guid factoryGuid = Common.GetPrintableEditorViewFactory(metaObject);

            IPrintable printable = CreatePrintableFromFactory(factoryGuid);
            if (printable != null)
            {
                if (printable is IEditorView)
                {
                    ((IEditorView)printable).Editor.SetObject(nProjectHandle, objectGuid);
                    ((IEditorView)printable).Editor.Reload();
                    disposable = ((IEditorView)printable).Control;
                }
                else if (printable is IModalEditorView)
                {
                    ((IModalEditorView)printable).Editor.SetObject(nProjectHandle, objectGuid);
                    ((IModalEditorView)printable).Editor.Reload();
                }
                IPrintPainter pp = printable.CreatePrintPainter(-1, 0);
                if (pp == null)
                    return null;
                return new PrintPainterWrapper(pp);
            }

            IPrintableEx printableex = CreatePrintableExFromFactory(factoryGuid);
            if (printableex != null)
            {
                if (printableex is IEditorView)
                {
                    ((IEditorView)printableex).Editor.SetObject(nProjectHandle, objectGuid);
                    ((IEditorView)printableex).Editor.Reload();
                    disposable = ((IEditorView)printableex).Control;
                }
                else if (printableex is IModalEditorView)
                {
                    ((IModalEditorView)printableex).Editor.SetObject(nProjectHandle, objectGuid);
                    ((IModalEditorView)printableex).Editor.Reload();
                }
                IPrintPainterEx pp = printableex.CreatePrintPainter(-1, 0);
                if (pp == null)
                    return null;
                return new PrintPainterWrapper(pp);
            }

            Guid[] factoryGuids = APEnvironment.Engine.Frame.ViewFactoryManager.GetEditorViewFactories(metaObject.ObjectType, metaObject.EmbeddedObjectTypes);
            Debug.Assert(factoryGuids != null);
            foreach (Guid factoryGuid1 in factoryGuids)
            {
                printable = CreatePrintableFromFactory(factoryGuid1);
                if (printable != null)
                {
                    if (printable is IEditorView)
                    {
                        ((IEditorView)printable).Editor.SetObject(nProjectHandle, objectGuid);
                        ((IEditorView)printable).Editor.Reload();
                        disposable = ((IEditorView)printable).Control;
                    }
                    else if (printable is IModalEditorView)
                    {
                        ((IModalEditorView)printable).Editor.SetObject(nProjectHandle, objectGuid);
                        ((IModalEditorView)printable).Editor.Reload();
                    }
                    IPrintPainter pp =  printable.CreatePrintPainter(-1, 0);
                    if (pp == null)
                        return null;
                    return new PrintPainterWrapper(pp);
                }
                printableex = CreatePrintableExFromFactory(factoryGuid1);
                if (printableex != null)
                {
                    if (printableex is IEditorView)
                    {
                        ((IEditorView)printableex).Editor.SetObject(nProjectHandle, objectGuid);
                        ((IEditorView)printableex).Editor.Reload();
                        disposable = ((IEditorView)printableex).Control;
                    }
                    else if (printableex is IModalEditorView)
                    {
                        ((IModalEditorView)printableex).Editor.SetObject(nProjectHandle, objectGuid);
                        ((IModalEditorView)printableex).Editor.Reload();
                    }
                    IPrintPainterEx pp = printableex.CreatePrintPainter(-1, 0);
                    if (pp == null)
                        return null;
                    return new PrintPainterWrapper(pp);
                }
            }

            return null;
        }

        /// <summary>
        /// Creates a view from the factory and returns it when it implements IPrintable; otherwise
        /// the new view's control or form is disposed and null is returned. A missing factory,
        /// another factory kind or any exception also gives null. Each call creates a new view.
        /// </summary>
        private static IPrintable CreatePrintableFromFactory(Guid factoryGuid)
        {
            IEditorViewFactory factory = APEnvironment.Engine.Frame.ViewFactoryManager.GetEditorViewFactory(factoryGuid);
            try
            {
                if (factory == null)
                    return null;
                else if (factory is IModelessEditorViewFactory)
                {
                    IEditorView editorView = ((IModelessEditorViewFactory)factory).Create();
                    if (editorView is IPrintable)
                        return editorView as IPrintable;
                    else
                    {
                        editorView.Control.Dispose();
                        return null;
                    }
                }
                else if (factory is IModalEditorViewFactory)
                {
                    IModalEditorView editorView = ((IModalEditorViewFactory)factory).Create();
                    if (editorView is IPrintable)
                        return editorView as IPrintable;
                    else
                    {
                        editorView.Form.Dispose();
                        return null;
                    }
                }
                else
                    return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Works like CreatePrintableFromFactory but tests for IPrintableEx, creating its own view
        /// instance.
        /// </summary>
        private static IPrintableEx CreatePrintableExFromFactory(Guid factoryGuid)
        {
            IEditorViewFactory factory = APEnvironment.Engine.Frame.ViewFactoryManager.GetEditorViewFactory(factoryGuid);
            try
            {
                if (factory == null)
                    return null;
                else if (factory is IModelessEditorViewFactory)
                {
                    IEditorView editorView = ((IModelessEditorViewFactory)factory).Create();
                    if (editorView is IPrintableEx)
                        return editorView as IPrintableEx;
                    else
                    {
                        editorView.Control.Dispose();
                        return null;
                    }
                }
                else if (factory is IModalEditorViewFactory)
                {
                    IModalEditorView editorView = ((IModalEditorViewFactory)factory).Create();
                    if (editorView is IPrintableEx)
                        return editorView as IPrintableEx;
                    else
                    {
                        editorView.Form.Dispose();
                        return null;
                    }
                }
                else
                    return null;
            }
            catch
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Adapts both painter interfaces to IPrintPainterEx. Each constructor sets one field, and a
    /// plain IPrintPainter receives only the context's drawing surface and free area.
    /// </summary>
    internal class PrintPainterWrapper : IPrintPainterEx
    {
        private IPrintPainter _pp;
        private IPrintPainterEx _ppex;

        public PrintPainterWrapper(IPrintPainter pp)
        {
            if (pp == null)
                throw new ArgumentNullException(nameof(pp));

            _pp = pp;
        }

        public PrintPainterWrapper(IPrintPainterEx ppex)
        {
            if (ppex == null)
                throw new ArgumentNullException(nameof(ppex));

            _ppex = ppex;
        }

        public bool PrintPage(IPrintContext ctx, out int nConsumedHeight)
        {
            if (_pp != null)
                return _pp.PrintPage(ctx.Graphics, ctx.ThisPageRect, out nConsumedHeight);

            if (_ppex != null)
                return _ppex.PrintPage(ctx, out nConsumedHeight);

            Debug.Fail("Should never come here.");
            nConsumedHeight = 0;
            return false;
        }
    }

    /// <summary>
    /// Mutable context that Page updates before each painter call. AddToGlossary ignores its
    /// entries, and AddCaption reports zero height and returns true.
    /// </summary>
    internal class PrintContext : IPrintContext2, IPrintContext
    {
        private Rectangle _fullPageRect;
        private Rectangle _thisPageRect;
        private int _nCurrentPage;
        private Graphics _graphics;
        private PrintType _printType;

        public Rectangle FullPageRect
        {
            get { return _fullPageRect; }
            set { _fullPageRect = value; }
        }

        public int CurrentPage
        {
            get { return _nCurrentPage; }
            set { _nCurrentPage = value; }
        }

        public void AddToGlossary(string[] glossaryEntry)
        {
        }

        public Rectangle ThisPageRect
        {
            get { return _thisPageRect; }
            set { _thisPageRect = value; }
        }

        public bool AddCaption(string stCaption, int nRelativeCaptionLevel, int nStartPosition, out int nConsumedHeight)
        {
            nConsumedHeight = 0;
            return true;
        }

        public Graphics Graphics
        {
            get { return _graphics; }
            set { _graphics = value; }
        }

        public PrintType TypeOfPrint
        {
            get { return _printType; }
            set { _printType = value; }
        }
    }
}
