/*
 * Shows a print preview by running a PrintDocument through a PreviewPrintController and painting
 * the rendered pages as a scrollable, zoomable grid. The first paint with no page list posts
 * GeneratePreview. That method swaps in the preview controller, hooks PrintPage and EndPrint, and
 * prints synchronously, while SynchronizePageInfo copies each finished page's metafile bits,
 * zip-compressed, into a temporary list. When printing ends, the collected pages become the page
 * list. OnPaint then decompresses and draws the visible pages on every paint. The
 * _bInGeneratePreview flag guards against re-entry and blocks keyboard and wheel navigation, and
 * _bCancel lets CancelPreview stop printing after the current page.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.PInvoke;
using PELTELOR.ElreVia.Utilities;
using ZoomDirection = PELTELOR.ElreVia.Controls.Controls.ZoomDirection;

namespace PELTELOR.ElreVia.PrintEngine
{
    // Automatic scrolling: http://msdn.microsoft.com/en-us/library/7d451de1.aspx
    public class OurPrintPreviewControl : UserControl
    {
        #region Members
        /// <summary>
        /// Printed by GeneratePreview. OnPaint also reads its DefaultPageSettings and DocumentName.
        /// </summary>
        private PrintDocument _document;
        /// <summary>
        /// Index of the page in the top-left cell. The StartPage setter keeps it inside the page
        /// list.
        /// </summary>
        private int _nStartPage;
        private int _nColumns = 1, _nRows = 1;
        /// <summary>
        /// Scale applied to the page's pixel size. While auto zoom is on, OnPaint overwrites it
        /// directly, so no event fires for that change.
        /// </summary>
        private float _fZoomFactor = 1;
        private bool _bAutoZoom = true;
        /// <summary>
        /// Copied into PrintPageEventArgs.Cancel by OnDocumentPrintPage, which stops printing after
        /// the current page.
        /// </summary>
        private bool _bCancel;
        /// <summary>
        /// Set when generation throws. OnPaint shows the error text while there are no pages to
        /// draw.
        /// </summary>
        private bool _bErrorCreatePreview;
        /// <summary>
        /// True while GeneratePreview runs. Application.DoEvents in the page handler can pump a
        /// paint that posts GeneratePreview again, and this flag makes that call return at once.
        /// </summary>
        private bool _bInGeneratePreview;
        /// <summary>
        /// Border between cells, in hundredths of an inch when OnPaint converts it to pixels. Auto
        /// zoom subtracts it as a raw value.
        /// </summary>
        private const int nBorder = 10;
        /// <summary>
        /// Finished pages, each a zip archive whose first entry holds enhanced metafile bits. Null
        /// means not generated yet, and OnPaint then starts generation. An empty list means
        /// generation produced no pages. An entry is null when GetImageBytes failed.
        /// </summary>
        private LList<byte[]> _pageInfo;
        /// <summary>
        /// Pages collected while printing runs. They are moved into _pageInfo in GeneratePreview's
        /// finally block.
        /// </summary>
        private LList<byte[]> _pageInfoTmp = new LList<byte[]>();
        /// <summary>
        /// Progress texts from NextTask and TaskProgress. They are shown only while generating and
        /// before any page has been collected.
        /// </summary>
        private string _stCurrentTask;
        private string _stTaskProgress;
        private IContainer components;
        #endregion Members

        #region Constructors
        public OurPrintPreviewControl()
        {
            InitializeComponent();
            // These three styles make OnPaint draw everything itself into a back buffer.
            // ResizeRedraw is off because OnResize invalidates on its own.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, false);
        }
        #endregion Constructors

        #region Properties
        [Browsable(false)]
        public PrintDocument Document
        {
            get { return _document; }
            set { _document = value; }
        }

        [Browsable(false)]
        public int NumPages
        {
            get { return _pageInfo != null ? _pageInfo.Count : 0; }
        }

        [Browsable(false)]
        public int StartPage
        {
            get { return _nStartPage; }
            // Clamps the value into the page list, for example 7 with 5 pages gives 4 and -2 gives
            // 0. With no list it is 0. Repaint and StartPageChanged happen only when the clamped
            // value differs.
            set
            {
                int nStartPage = Math.Max(0, value);
                if (_pageInfo != null) nStartPage = Math.Min(nStartPage, _pageInfo.Count - 1);
                else nStartPage = 0;
                if (_nStartPage != nStartPage)
                {
                    _nStartPage = nStartPage;
                    Invalidate();
                    OnStartPageChanged();
                }
            }
        }

        [Browsable(false)]
        public int Columns
        {
            get { return _nColumns; }
            set
            {
                // Zero or negative column counts are rejected because OnPaint divides by the grid
                // size when auto zooming.
                if (value < 1) throw new ArgumentOutOfRangeException("Columns");

                if (_nColumns != value)
                {
                    _nColumns = value;
                    Invalidate();
                }
            }
        }

        [Browsable(false)]
        public int Rows
        {
            get { return _nRows; }
            set
            {
                if (value < 1) throw new ArgumentOutOfRangeException("Rows");

                if (_nRows != value)
                {
                    _nRows = value;
                    Invalidate();
                }
            }
        }

        [Browsable(false)]
        public float ZoomFactor
        {
            get { return _fZoomFactor; }
            // Keeps the factor between 0.1 and 4. Any explicit change turns auto zoom off, so the
            // next paint keeps this value.
            set
            {
                float zf = Math.Min(4.0f, Math.Max(0.1f, value));
                if (_fZoomFactor != zf)
                {
                    _fZoomFactor = zf;
                    _bAutoZoom = false;
                    Invalidate();
                    OnZoomFactorChanged();
                }
            }
        }

        [Browsable(false)]
        public bool AutoZoom
        {
            get { return _bAutoZoom; }
            set
            {
                // Raises ZoomFactorChanged because switching auto zoom changes the factor used at
                // the next paint.
                if (_bAutoZoom != value)
                {
                    _bAutoZoom = value;
                    Invalidate();
                    OnZoomFactorChanged();
                }
            }
        }
        #endregion Properties

        #region Public Methods
        public void CancelPreview()
        {
            // Has an effect only during generation. Printing stops after the page being printed
            // when OnDocumentPrintPage passes the flag on.
            if (_bInGeneratePreview) _bCancel = true;
        }

        /// <summary>
        /// Stores the task text and repaints, so OnPaint's progress message updates while pages are
        /// still being rendered.
        /// </summary>
        public void NextTask(string stTask, int nItemsTotal, string stItemsUnit)
        {
            _stCurrentTask = stTask;
            Invalidate();
        }

        public void TaskProgress(string stItem)
        {
            _stTaskProgress = stItem;
            Invalidate();
        }
        #endregion Public Methods

        #region Events
        public event EventHandler PreviewUpdating;
        public event EventHandler PreviewUpdated;
        public event EventHandler StartPageChanged;
        public event EventHandler NumPagesChanged;
        public event EventHandler ZoomFactorChanged;
        private void OnPreviewUpdating()
        {
            if (PreviewUpdating != null) PreviewUpdating(this, EventArgs.Empty);
        }
        private void OnPreviewUpdated()
        {
            if (PreviewUpdated != null) PreviewUpdated(this, EventArgs.Empty);
        }
        private void OnStartPageChanged()
        {
            if (StartPageChanged != null) StartPageChanged(this, EventArgs.Empty);
        }
        private void OnNumPagesChanged()
        {
            if (NumPagesChanged != null) NumPagesChanged(this, EventArgs.Empty);
        }
        private void OnZoomFactorChanged()
        {
            if (ZoomFactorChanged != null) ZoomFactorChanged(this, EventArgs.Empty);
        }
        #endregion Events

        #region Events Overrides
        protected override bool IsInputKey(Keys keyData)
        {
            // Makes the navigation keys reach OnKeyDown instead of being used by the form to move
            // focus.
            if (keyData == Keys.Home
                || keyData == Keys.End
                || keyData == Keys.PageUp
                || keyData == Keys.PageDown
                || keyData == Keys.Left
                || keyData == Keys.Right
                || keyData == Keys.Up
                || keyData == Keys.Down)
            {
                return true;
            }
            else return base.IsInputKey(keyData);
        }

        /// <summary>
        /// Every step goes through the StartPage setter, which clamps it. For example, with 2
        /// columns and 3 rows, PageDown moves 6 pages and Down moves 2 pages, one grid row. Nothing
        /// happens while generating or when another handler already handled the key.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled) return;
            if (_bInGeneratePreview) return;

            if (e.KeyCode == Keys.Home)
            {
                StartPage = 0;
                e.Handled = true;
            }
            else
                if (e.KeyCode == Keys.End)
                {
                    StartPage = NumPages - 1;
                    e.Handled = true;
                }
                else
                    if (e.KeyCode == Keys.PageUp)
                    {
                        StartPage -= Columns * Rows;
                        e.Handled = true;
                    }
                    else
                        if (e.KeyCode == Keys.PageDown)
                        {
                            StartPage += Columns * Rows;
                            e.Handled = true;
                        }
                        else
                            if (e.KeyCode == Keys.Left)
                            {
                                StartPage--;
                                e.Handled = true;
                            }
                            else
                                if (e.KeyCode == Keys.Right)
                                {
                                    StartPage++;
                                    e.Handled = true;
                                }
                                else
                                    if (e.KeyCode == Keys.Up)
                                    {
                                        StartPage -= Columns;
                                        e.Handled = true;
                                    }
                                    else
                                        if (e.KeyCode == Keys.Down)
                                        {
                                            StartPage += Columns;
                                            e.Handled = true;
                                        }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Ctrl plus wheel zooms by 0.1 per event whatever the delta size. Without Ctrl the
            // base class scrolls. The factor is rounded to one decimal so float drift such as
            // 0.10000001 does not block the limit checks. If auto zoom was on, the step starts
            // from the last fitted factor, and the setter turns auto zoom off.
            if ((ModifierKeys & Keys.Control) != 0 && !_bInGeneratePreview)
            {
                double rc = Math.Round(ZoomFactor, 1);
                ZoomDirection zoomDir = ZoomDirection.Zero;
                if (Math.Sign(e.Delta) < 0) zoomDir = ZoomDirection.Minus;
                if (Math.Sign(e.Delta) > 0) zoomDir = ZoomDirection.Plus;
                if (zoomDir == ZoomDirection.Minus)
                {
                    if (rc > 0.1)
                    {
                        ZoomFactor -= (float)0.1;
                    }
                }
                else if (zoomDir == ZoomDirection.Plus)
                {
                    if (rc < 4.0)
                    {
                        ZoomFactor += (float)0.1;
                    }
                }
                if (ZoomFactor > 4.0f)
                { ZoomFactor = 4.0f; }

                if (ZoomFactor < 0.1f)
                { ZoomFactor = 0.1f; return; }
            }
            else
            {
                base.OnMouseWheel(e);
            }            
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Base
            base.OnPaint(e);

            // Test for something to draw
            if (_pageInfo == null || _pageInfo.Count < 1)
            {
                // Draw background
                using (Brush bg = new SolidBrush(BackColor))
                    e.Graphics.FillRectangle(bg, ClientRectangle);

                // Draw message
                string stMessage = string.Empty;
                // A null list with no error and no generation running means the preview was never
                // built, so the else branch draws a placeholder and starts generation. Otherwise a
                // message is chosen in this order: error, count of collected pages, task and
                // progress text, and finally "no pages".
                if (_pageInfo != null || _bErrorCreatePreview || _bInGeneratePreview)
                {
                    if (_bErrorCreatePreview)
                        stMessage = Strings.PreviewErrorOccured;
                    else
                        if (_bInGeneratePreview)
                        {
                            if (_pageInfoTmp.Count > 0)
                                stMessage = string.Format(Strings.PreviewProgress2, _pageInfoTmp.Count, _document.DocumentName);
                            else if (string.IsNullOrEmpty(_stCurrentTask) && string.IsNullOrEmpty(_stTaskProgress))
                                stMessage = Strings.PreviewProgress1;
                            else if (!string.IsNullOrEmpty(_stCurrentTask) && !string.IsNullOrEmpty(_stTaskProgress))
                                stMessage = string.Format("{0}: {1}", _stCurrentTask, _stTaskProgress);
                            else if (!string.IsNullOrEmpty(_stCurrentTask))
                                stMessage = _stCurrentTask;
                            else
                                stMessage = Strings.PreviewProgress1;
                        }
                        else
                        {
                            stMessage = Strings.PreviewNoPages;
                        }
                    using (Brush fg = new SolidBrush(ForeColor))
                    using (StringFormat sf = new StringFormat())
                    {
                        sf.Alignment = StringAlignment.Center;
                        sf.LineAlignment = StringAlignment.Center;
                        e.Graphics.DrawString(stMessage, Font, fg, ClientRectangle, sf);
                    }
                }
                else
                {
                    using (Brush fg = new SolidBrush(ForeColor))
                    using (StringFormat sf = new StringFormat())
                    {
                        sf.Alignment = StringAlignment.Center;
                        sf.LineAlignment = StringAlignment.Center;
                        e.Graphics.DrawString(Strings.PreviewProgress1, Font, fg, ClientRectangle, sf);
                    }
                    // Invalidate() lead to flickering but BeingInvoke() doesn't.
                    BeginInvoke(new MethodInvoker(GeneratePreview));
                }

                // Leave
                return;
            }

            // Get size of first page
            Size sizeF;
            // Every cell takes the size of the first converted page from StartPage on, and the
            // other pages are stretched into it.
            int nSizePage = _nStartPage;
            // Looks for a converted page to size the cells. It starts at StartPage and wraps
            // modulo Count. For example, with 4 pages, StartPage 2, and pages 2 and 3 null, it
            // checks 3 and then 0. If every entry is null, the document's default page bounds in
            // hundredths of an inch are converted to pixels instead.
            for (int i = 1; i < _pageInfo.Count && _pageInfo[nSizePage] == null; i++)
                nSizePage = (_nStartPage + i) % _pageInfo.Count;
            if (_pageInfo[nSizePage] == null)
                sizeF = PhysicalToPixels(_document.DefaultPageSettings.Bounds.Size, new Point((int)e.Graphics.DpiX, (int)e.Graphics.DpiY));
            else
            using (MemoryStream memStream = new MemoryStream(_pageInfo[nSizePage]))
            using (ZipArchive zipFile = new ZipArchive(memStream, ZipArchiveMode.Read, true))
            using (Stream zipStream = zipFile.Entries[0].Open())
            using (Image imageA = Image.FromStream(zipStream))
                sizeF = GetImageSizeInPixels(imageA, new Point((int)e.Graphics.DpiX, (int)e.Graphics.DpiY));

            // Update zoom factor
            if (_bAutoZoom)
            {
                // Fits the grid in both directions and takes the smaller scale. For example, a
                // client of 800x600 with 2 columns, 1 row and an 850x1100 page gives f1 = 770/1700
                // ≈ 0.45 and f2 = 580/1100 ≈ 0.53, so 0.45 is used.
                float f1 = (Size.Width - (float)(nBorder * (_nColumns + 1))) / (sizeF.Width * _nColumns);
                float f2 = (Size.Height - (float)(nBorder * (_nRows + 1))) / (sizeF.Height * _nRows);
                _fZoomFactor = (float)Math.Min(f1, f2);
            }

            // Mind settings
            Size size = new Size((int)(sizeF.Width * _fZoomFactor), (int)(sizeF.Height * _fZoomFactor));
            // Converts the border from hundredths of an inch: 10 at 96 dpi gives 9 pixels after
            // truncation.
            int border1 = PhysicalToPixels(nBorder, (int)e.Graphics.DpiX);
            int border2 = PhysicalToPixels(nBorder, (int)e.Graphics.DpiY);
            // Total grid extent. Giving it to AutoScrollMinSize makes scroll bars appear once the
            // grid is larger than the client area.
            int nWidth = size.Width * _nColumns + border1 * (_nColumns + 1);
            int nHeight = size.Height * _nRows + border2 * (_nRows + 1);
            AutoScrollMinSize = new Size(nWidth, nHeight);

            // Upper left origin of page area
            int x = Math.Max(0, (Size.Width - nWidth) / 2) + border1;
            // The grid is centred when it fits. Math.Max pins it to the edge when it does not.
            // AutoScrollPosition is zero or negative and shifts the grid by the current scroll
            // offset.
            int y = Math.Max(0, (Size.Height - nHeight) / 2) + border2;
            x += AutoScrollPosition.X;
            y += AutoScrollPosition.Y;

            // Calculate page rectangle list
            Rectangle[] rcPages = new Rectangle[Math.Min(_nColumns * _nRows, _pageInfo.Count - _nStartPage)];
            uint nPage = 0;
            // The page rectangles are cut out of the clip so the background fill never paints
            // under them, which avoids flicker. The finally block restores the saved clip before
            // the pages are drawn.
            Region clip = e.Graphics.Clip;
            try
            {
                int xx = x, yy = y;
                for (int nRow = 1; nRow <= _nRows; nRow++)
                {
                    for (int nCol = 1; nCol <= _nColumns; nCol++)
                    {
                        // Stops once every remaining page has a cell. The same test after the
                        // inner loop leaves the row loop too.
                        if (nPage > _pageInfo.Count - _nStartPage - 1) break;
                        rcPages[nPage] = new Rectangle(xx, yy, size.Width, size.Height);
                        e.Graphics.ExcludeClip(rcPages[nPage]);
                        ++nPage;
                        // Moves right to the next column, or returns to the left edge one row
                        // lower after the last column.
                        if (nCol < _nColumns) xx += size.Width + border1;
                        else
                        { xx = x; yy += size.Height + border2; }
                    }
                    if (nPage > _pageInfo.Count - _nStartPage - 1) break;
                }

                // Draw background
                using (Brush bg = new SolidBrush(BackColor))
                    e.Graphics.FillRectangle(bg, ClientRectangle);
            }
            finally
            {
                e.Graphics.Clip = clip;
            }

            // Draw pages
            using (Brush page = new SolidBrush(ForeColor))
            {
                for (int i = 0; i < rcPages.Length; i++)
                {
                    // Page background
                    e.Graphics.FillRectangle(page, rcPages[i]);
                    // Pages whose bytes are null or empty get only the ForeColor fill and the
                    // border. Other pages are unzipped and decoded again on every paint.
                    if (_pageInfo[_nStartPage + i] != null && _pageInfo[_nStartPage + i].Length > 0)
                        using (MemoryStream memStream = new MemoryStream(_pageInfo[_nStartPage + i]))
                        using (ZipArchive zipFile = new ZipArchive(memStream, ZipArchiveMode.Read, true))
                        using (Stream zipStream = zipFile.Entries[0].Open())
                        using (Image imagePage = Image.FromStream(zipStream))
                            e.Graphics.DrawImage(imagePage, rcPages[i]);

                    // Page border
                    e.Graphics.DrawRectangle(Pens.Black, rcPages[i]);
                }// for
            }// using
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Needed because ResizeRedraw is off. The repaint also recomputes the auto zoom fit
            // for the new size.
            Invalidate();
        }
        #endregion Override

        #region Private Methods
        private void GeneratePreview()
        {
            if (_bInGeneratePreview) return;

            // Page count before regeneration, compared in finally to decide whether
            // NumPagesChanged fires.
            int nNumPagesOld = _pageInfo != null ? _pageInfo.Count : 0;
            try
            {
                _bInGeneratePreview = true;
                Cursor = Cursors.WaitCursor;
                OnPreviewUpdating();
                // With no document, an empty list makes OnPaint show the "no pages" text instead
                // of starting generation again.
                if (_document == null)
                {
                    _pageInfo = new LList<byte[]>();
                    return;
                }

                // Kept so the document's own controller is restored even when printing throws.
                PrintController oldPrintController = _document.PrintController;
                PreviewPrintController previewPrintController = new PreviewPrintController();
                try
                {
                    _document.PrintPage += OnDocumentPrintPage;
                    _document.EndPrint += OnDocumentEndPrint;
                    _document.PrintController = previewPrintController;
                    // Setting the list to null while printing makes OnPaint show the progress
                    // message. Because _bInGeneratePreview is set, that paint does not post
                    // another generation.
                    _pageInfo = null;
                    _pageInfoTmp.Clear();
                    _stCurrentTask = null;
                    _stTaskProgress = null;
                    // Runs synchronously. Paints and input during printing are processed only
                    // through Application.DoEvents in OnDocumentPrintPage.
                    _document.Print();
                }
                finally
                {
                    // Restores the document and unhooks the handlers on every exit. The collected
                    // pages, even a partial set after cancel or an exception, become the new page
                    // list.
                    _document.PrintController = oldPrintController;
                    _document.PrintPage -= OnDocumentPrintPage;
                    _document.EndPrint -= OnDocumentEndPrint;
                    _pageInfo = new LList<byte[]>();
                    _pageInfo.AddRange(_pageInfoTmp.ToArray());
                    _pageInfoTmp.Clear();
                }// finally print
            }// try
            catch
            {
                // Marks the error so OnPaint reports it. The finally block below still runs after
                // this return.
                _bErrorCreatePreview = true;
                return;
            }// catch
            finally
            {
                _bInGeneratePreview = false;
                Cursor = Cursors.Default;
                // Sends the current value back through the setter, which clamps it when the new
                // list is shorter.
                StartPage = _nStartPage; // Startpage could be out of range -> clip
                int nNumPage = _pageInfo != null ? _pageInfo.Count : 0;
                if (nNumPagesOld != nNumPage) OnNumPagesChanged();
                OnPreviewUpdated();
                Invalidate();
            }// finaly
        }

        private void OnDocumentPrintPage(object sender, PrintPageEventArgs e)
        {
            // Collects every page but the one in progress. DoEvents then lets the control repaint
            // and handle CancelPreview before the next page is printed.
            SynchronizePageInfo(false);
            Invalidate();
            Application.DoEvents();
            e.Cancel = _bCancel;
        }

        private void OnDocumentEndPrint(object sender, PrintEventArgs e)
        {
            // Printing is over, so the last page is complete and is collected too.
            SynchronizePageInfo(true);
            Invalidate();
        }

        private void SynchronizePageInfo(bool bPrintFinished)
        {
            // The cast holds only while GeneratePreview has the preview controller installed,
            // which is the only time these handlers are attached.
            PreviewPrintController previewPrintController = (PreviewPrintController)_document.PrintController;
            PreviewPageInfo[] previewPageInfos = previewPrintController.GetPreviewPageInfo();
            // Starts after the pages already collected, so each page is converted once. For
            // example, with 3 page infos, 1 collected and printing unfinished, only index 1 is
            // added. Each source image is disposed once its bytes are copied.
            for (int p = _pageInfoTmp.Count; p < previewPageInfos.Length; p++)
            {
                if (!bPrintFinished && p == previewPageInfos.Length - 1) break; // Skip last page while printing because it may not be complete.
                _pageInfoTmp.Add(GetImageBytes(previewPageInfos[p].Image));
                previewPageInfos[p].Image.Dispose();
            }
        }
        #endregion Private Methods

        #region Private Static Methods
        /// <summary>
        /// Physical sizes are in hundredths of an inch. For example, 850 at 96 dpi gives 816
        /// pixels. The PixelsToPhysical overloads below do the reverse.
        /// </summary>
        private static int PhysicalToPixels(int physicalSize, int dpi)
        { return (int)((physicalSize * dpi) / 100.0); }
        private static Point PhysicalToPixels(Point physical, Point dpi)
        { return new Point(PhysicalToPixels(physical.X, dpi.X), PhysicalToPixels(physical.Y, dpi.Y)); }
        private static Size PhysicalToPixels(Size physicalSize, Point dpi)
        { return new Size(PhysicalToPixels(physicalSize.Width, dpi.X), PhysicalToPixels(physicalSize.Height, dpi.Y)); }
        private static int PixelsToPhysical(int pixels, int dpi)
        { return (int)(pixels * 100.0 / dpi); }
        private static Point PixelsToPhysical(Point pixels, Point dpi)
        { return new Point(PixelsToPhysical(pixels.X, dpi.X), PixelsToPhysical(pixels.Y, dpi.Y)); }
        private static Size PixelsToPhysical(Size pixels, Point dpi)
        { return new Size(PixelsToPhysical(pixels.Width, dpi.X), PixelsToPhysical(pixels.Height, dpi.Y)); }
        private static Size GetImageSizeInPixels(Image image, Point dpi)
        {
            // For a metafile, PhysicalDimension is in hundredths of a millimetre, so it is scaled
            // by dpi/2540. For example, 21590 at 96 dpi gives 816 pixels. Other images are used as
            // they are.
            SizeF sizeF = image.PhysicalDimension;
            if (image is Metafile)
            {
                sizeF.Width *= dpi.X / 2540.0f;
                sizeF.Height *= dpi.Y / 2540.0f;
            }
            return Size.Truncate(sizeF);
        }
        private static byte[] GetImageBytes(Image image)
        {
            // Returns a zip holding the enhanced metafile bits, or null on any failure. OnPaint
            // draws a null entry as a blank page.
            byte[] bBuffer;
            Metafile metafile = null;
            IntPtr hEnhancedMetaFile = IntPtr.Zero;
            try
            {
                // Works on a clone because GetHenhmetafile leaves the Metafile it is called on
                // unusable, and the controller's image must stay intact until it is disposed.
                metafile = image.Clone() as Metafile;
                hEnhancedMetaFile = metafile.GetHenhmetafile();
                // The first call with a null buffer returns the needed size. The second call fills
                // the buffer.
                uint nLenght = Gdi32.GetEnhMetaFileBits(hEnhancedMetaFile, 0, null);
                bBuffer = new byte[nLenght];
                Gdi32.GetEnhMetaFileBits(hEnhancedMetaFile, nLenght, bBuffer);
                using (MemoryStream memStream = new MemoryStream())
                {
                    // leaveOpen keeps the memory stream usable. The archive must be disposed
                    // before ToArray so its central directory is written.
                    using (ZipArchive zipFile = new ZipArchive(memStream, ZipArchiveMode.Create, true))
                    using (Stream zipStream = zipFile.CreateEntry("__empty__", CompressionLevel.Fastest).Open())
                        zipStream.Write(bBuffer, 0, bBuffer.Length);
                    bBuffer = memStream.ToArray();
                }
            }
            catch
            {
                bBuffer = null;
            }
            finally
            {
                // The handle from GetHenhmetafile is freed here, and the clone disposed, whether
                // conversion succeeded or not.
                if (hEnhancedMetaFile != IntPtr.Zero) Gdi32.DeleteEnhMetaFile(hEnhancedMetaFile);
                if (metafile != null) metafile.Dispose();
            } // finally
            return bBuffer;
        }
        #endregion

        #region IDisposable Members
        protected override void Dispose(bool disposing)
        {
            // Frees designer components before the base control releases its own resources.
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }
        #endregion IDisposable Members

        #region Component Designer generated code
        /// <summary>
        /// BackColor fills the area around the pages. ForeColor fills each page's background and
        /// draws the message text.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(OurPrintPreviewControl));
            SuspendLayout();
            resources.ApplyResources(this, "$this");
            BackColor = SystemColors.AppWorkspace;
            ForeColor = Color.Black;
            Name = "OurPrintPreviewControl";
            ResumeLayout(false);
        }
        #endregion Component Designer generated code
    }
}
