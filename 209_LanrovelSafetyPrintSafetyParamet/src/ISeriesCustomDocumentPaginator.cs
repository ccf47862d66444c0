/*
 * Wraps another DocumentPaginator and decorates each page it returns with an optional logo header,
 * a grey five-column heading row (index, sub-index, parameter, value, unit) on every page after
 * the first, and an optional footer. The original content is compressed vertically underneath
 * these. The constructor reduces the inner paginator's page size by the margins. GetPage pulls the
 * inner page, builds the overlays, and scales and shifts the content. It stacks all of it in one
 * container offset by the margin. Count, size and source come straight from the inner paginator.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Lanrovel.Safety.PrintSafetyParameterset
{
    internal class ISeriesCustomDocumentPaginator : DocumentPaginator
    {
        #region Private Fields

        /// <summary>
        /// When false, no logo is loaded and its height counts as 0 when reserving space above the
        /// content.
        /// </summary>
        private readonly bool addHeader;

        private readonly bool addFooter;

        /// <summary>
        /// Full page size including margins, used as the composed page's size and as the reference
        /// for the footer's vertical position.
        /// </summary>
        private Size mPageSize;

        /// <summary>
        /// Per-side margin: removed twice from the inner layout size, applied once as an offset to
        /// the finished page.
        /// </summary>
        private Size mMargin;

        private readonly DocumentPaginator mPaginator;

        /// <summary>
        /// Created on first need in GetPage or AddHeader and kept for all later pages; AddFooter
        /// assumes it is already set.
        /// </summary>
        private Typeface mTypeface;

        private readonly string safetyOptionTypeTypeName;

        private readonly string deviceName;

        private const string TypefaceName = "Arial";

        /// <summary>
        /// Column widths are recomputed for each page as 10, 5, 50, 25 and 10 percent of its
        /// content width, which together fill the width exactly.
        /// </summary>
        private double col1Width;

        private double col2Width;

        private double col3Width;

        private double col4Width;

        private double col5Width;

        /// <summary>
        /// Gap between the page bottom and the footer line and text; GetPage also uses it as the
        /// divisor 100 in the column percentages.
        /// </summary>
        private const double FooterYOffset = 100;

        /// <summary>
        /// pack URI of a bitmap embedded in this assembly's resources.
        /// </summary>
        private readonly string headerLogoImageFilePath;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// The inner paginator is made to lay out into the page minus both margins, e.g. a 800x1100
        /// page with 50x50 margins leaves 700x1000.
        /// </summary>
        public ISeriesCustomDocumentPaginator(DocumentPaginator paginator, Size pageSize, Size margin, string safetyOptionTypeName, string deviceName, bool header, bool footer)
        {
            headerLogoImageFilePath = $"pack://application:,,,/{ Assembly.GetExecutingAssembly().GetName().Name};component/Resources/LanrovelLogo.bmp";
            addHeader = header;
            addFooter = footer;

            mPageSize = pageSize;
            mMargin = margin;
            mPaginator = paginator;
            mPaginator.PageSize = new Size(mPageSize.Width - (margin.Width * 2), mPageSize.Height - (margin.Height * 2));
            safetyOptionTypeTypeName = safetyOptionTypeName;
            this.deviceName = deviceName;
        }

        #endregion Public Constructors

        #region Private Methods

        /// <summary>
        /// Adds the margin to a box so it matches the shifted composed page. Rect.Empty passes
        /// through untouched because the Rect constructor would reject its negative-infinite size.
        /// </summary>
        private Rect Move(Rect rect)
        {
            if (rect.IsEmpty)
            {
                return rect;
            }
            else
            {
                return new Rect(rect.Left + mMargin.Width, rect.Top + mMargin.Height, rect.Width, rect.Height);
            }
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Takes a zero-based page number and asks the inner paginator for that page. It returns a
        /// new page whose visual combines the compressed content with the header, column row and
        /// footer overlays.
        /// </summary>
        public override DocumentPage GetPage(int pageNumber)
        {
            // Stays 0 on the first page because no column row is drawn there, so that page's
            // content reserves just 1 unit above it (plus header room).
            double paramterYcoord = 0;
            DocumentPage page = mPaginator.GetPage(pageNumber);
            ContainerVisual newpage = new ContainerVisual();
            DrawingVisual drawingVisual = new DrawingVisual();
            DrawingVisual header = null;
            double headerImageHeight = 0;
            if (addHeader)
            {
                // Runs before the typeface is set below; AddHeader therefore creates the typeface
                // itself if needed.
                header = AddHeader(out headerImageHeight, page);
            }
            Pen brusshLine = new Pen(Brushes.Black, 1d);
            // Example: with a content width of 700, the columns are 70, 35, 350, 175 and 70 wide.
            col1Width = (page.ContentBox.Width * 10) / FooterYOffset;
            col2Width = (page.ContentBox.Width * 5) / FooterYOffset;
            col3Width = page.ContentBox.Width / 2;
            col4Width = (page.ContentBox.Width * 25) / FooterYOffset;
            col5Width = (page.ContentBox.Width * 10) / FooterYOffset;

            if (mTypeface == null)
                mTypeface = new Typeface(TypefaceName);
            // The column heading row is drawn only from the second page onward.
            if (pageNumber > 0)
            {
                // With a header, the row starts 6 units below the logo height; otherwise it starts
                // at the content top.
                Point paramXY = header != null ? new Point(page.ContentBox.X, page.ContentBox.Y + headerImageHeight + 6) : new Point(page.ContentBox.X, page.ContentBox.Y);

                using (var drawingContext = drawingVisual.RenderOpen())
                {
                    FormattedText formattedText = new FormattedText(Properties.Resource.Index, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, mTypeface, 14D, Brushes.Black);
                    formattedText.SetFontWeight(FontWeights.Bold);
                    // The bold text height becomes the row height; the background and dividers are
                    // drawn 1 unit taller than it.
                    paramterYcoord = formattedText.Height;

                    // Grey background with a black border across the whole content width, drawn
                    // first so the labels paint over it.
                    drawingContext.DrawRectangle(Brushes.Gray, brusshLine, new Rect(page.ContentBox.X, paramXY.Y, page.ContentBox.Width, paramterYcoord + 1D));
                    drawingContext.DrawLine(brusshLine, new Point(page.ContentBox.X + col1Width, paramXY.Y), new Point(page.ContentBox.X + col1Width, paramXY.Y + paramterYcoord + 1D));
                    drawingContext.DrawText(formattedText, new Point(paramXY.X + 4, paramXY.Y));

                    formattedText = new FormattedText(Properties.Resource.SubIndex, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, mTypeface, 14D, Brushes.Black);
                    formattedText.SetFontWeight(FontWeights.Bold);

                    // X moves right by each column width in turn, so each label begins 4 units
                    // inside its column and each divider sits on its column's right edge.
                    paramXY.X = paramXY.X + col1Width;
                    drawingContext.DrawLine(brusshLine, new Point(paramXY.X + col2Width, paramXY.Y), new Point(paramXY.X + col2Width, paramXY.Y + paramterYcoord + 1D));
                    drawingContext.DrawText(formattedText, new Point(paramXY.X + 4, paramXY.Y));

                    formattedText = new FormattedText(Properties.Resource.Parameter, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, mTypeface, 14D, Brushes.Black);
                    formattedText.SetFontWeight(FontWeights.Bold);

                    paramXY.X = paramXY.X + col2Width;
                    drawingContext.DrawLine(brusshLine, new Point(paramXY.X + col3Width, paramXY.Y), new Point(paramXY.X + col3Width, paramXY.Y + paramterYcoord + 1D));
                    drawingContext.DrawText(formattedText, new Point(paramXY.X + 4, paramXY.Y));

                    formattedText = new FormattedText(Properties.Resource.Value, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, mTypeface, 14D, Brushes.Black);

                    formattedText.SetFontWeight(FontWeights.Bold);

                    paramXY.X = paramXY.X + col3Width;
                    drawingContext.DrawLine(brusshLine, new Point(paramXY.X + col4Width, paramXY.Y), new Point(paramXY.X + col4Width, paramXY.Y + paramterYcoord + 1D));
                    drawingContext.DrawText(formattedText, new Point(paramXY.X + 4, paramXY.Y));

                    formattedText = new FormattedText(Properties.Resource.Unit, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, mTypeface, 14D, Brushes.Black);
                    formattedText.SetFontWeight(FontWeights.Bold);

                    paramXY.X = paramXY.X + col4Width;
                    // The fifth divider lands on the right border because the five percentages add
                    // up to the full width.
                    drawingContext.DrawLine(brusshLine, new Point(paramXY.X + col5Width, paramXY.Y), new Point(paramXY.X + col5Width, paramXY.Y + paramterYcoord + 1D));
                    drawingContext.DrawText(formattedText, new Point(paramXY.X + 4, paramXY.Y));
                }

                // The row's drawing already uses content-box coordinates; this transform shifts
                // the visual once more by the content box origin.
                drawingVisual.Transform = new TranslateTransform(page.ContentBox.X, page.ContentBox.Y);
            }

            DrawingVisual footer = null;
            if (addFooter)
            {
                // AddFooter relies on mTypeface, so it has to be called after the typeface
                // initialisation above.
                footer = AddFooter(page, pageNumber);
            }

            ContainerVisual pageContent = new ContainerVisual();
            // Wrapping the inner page's visual lets it be scaled and moved without changing that
            // visual's own Transform.
            pageContent.Children.Add(page.Visual);
            double yScale;
            if (header != null)
            {
                // The scale runs before the translation inside the group. Example: a height of
                // 1000, a row of 16 and a logo of 80 reserve 104, giving yScale 0.896 and a
                // downward shift of 104.
                yScale = (page.ContentBox.Height - (paramterYcoord + 1D + headerImageHeight + 7)) / page.ContentBox.Height;
                var transformGroup = new TransformGroup();
                transformGroup.Children.Add(new ScaleTransform(1, yScale));
                transformGroup.Children.Add(new TranslateTransform(page.ContentBox.X, page.ContentBox.Y + paramterYcoord + 1D + headerImageHeight + 7));
                pageContent.Transform = transformGroup;
            }
            else
            {
                // With no header, only the row height plus 1 is reserved; with a row of 16 on a
                // 1000-high box, yScale is 0.983.
                yScale = (page.ContentBox.Height - (paramterYcoord + 1D)) / page.ContentBox.Height;
                var transformGroup = new TransformGroup();
                transformGroup.Children.Add(new ScaleTransform(1, yScale));
                transformGroup.Children.Add(new TranslateTransform(page.ContentBox.X, page.ContentBox.Y + paramterYcoord + 1D));
                pageContent.Transform = transformGroup;
            }

            // Later children paint on top, so the row, header and footer cover the content where
            // they overlap.
            newpage.Children.Add(pageContent);
            if (pageNumber > 0)
            {
                newpage.Children.Add(drawingVisual);
            }

            if (addHeader && header != null)
            {
                newpage.Children.Add(header);
            }

            if (addFooter && footer != null)
            {
                newpage.Children.Add(footer);
            }

            // One margin offset for the whole page; Move shifts the returned boxes by the same
            // amount.
            newpage.Transform = new TranslateTransform(mMargin.Width, mMargin.Height);
            return new DocumentPage(newpage, mPageSize, this.Move(page.BleedBox), this.Move(page.ContentBox));
        }

        #endregion Public Methods

        #region Public Properties

        public override bool IsPageCountValid => mPaginator.IsPageCountValid;

        public override int PageCount => mPaginator.PageCount;

        /// <summary>
        /// Delegates to the inner paginator, so after construction this reports the margin-reduced
        /// size rather than mPageSize.
        /// </summary>
        public override Size PageSize
        {
            get => mPaginator.PageSize;
            set => mPaginator.PageSize = value;
        }

        public override IDocumentPaginatorSource Source => mPaginator.Source;

        #endregion Public Properties

        #region DrawingVisual Header

        /// <summary>
        /// Loads the logo on every call and draws it stretched to the content width at the image's
        /// own height. It hands that height back so GetPage can place the row and content below it.
        /// </summary>
        private DrawingVisual AddHeader(out double headerHeight, DocumentPage documentPage)
        {
            DrawingVisual content = new DrawingVisual();
            // Load image file from ressourcestream
            BitmapImage headerLogoImage = new BitmapImage();
            headerLogoImage.BeginInit();
            headerLogoImage.UriSource = new Uri(headerLogoImageFilePath, UriKind.RelativeOrAbsolute);
            headerLogoImage.EndInit();
            using (DrawingContext ctx = content.RenderOpen())
            {
                // Nothing textual is drawn here; this just guarantees the shared typeface exists
                // before GetPage reaches its own check.
                if (mTypeface == null)
                    mTypeface = new Typeface(TypefaceName);
                ctx.DrawImage(headerLogoImage, new Rect(documentPage.ContentBox.X, documentPage.ContentBox.Y,
                    documentPage.ContentBox.Width, headerLogoImage.Height));
                content.Transform = new TranslateTransform(documentPage.ContentBox.X, documentPage.ContentBox.Y);
            }
            headerHeight = headerLogoImage.Height;

            return content;
        }

        /// <summary>
        /// Draws a full-width line at FooterYOffset above the page bottom. Beneath that line it
        /// places a left label, a centred date and a right-aligned page number.
        /// </summary>
        private DrawingVisual AddFooter(DocumentPage documentPage, int pageNumber)
        {
            Pen brusshLine = new Pen(Brushes.Black, 1D);
            DrawingVisual drawingVisual = new DrawingVisual();
            using (var drawingContext = drawingVisual.RenderOpen())
            {
                // Footer line
                drawingContext.DrawLine(brusshLine, new Point(documentPage.ContentBox.X, mPageSize.Height - FooterYOffset),
                    new Point(documentPage.ContentBox.X + documentPage.ContentBox.Width, mPageSize.Height - FooterYOffset));
                string header;
                // A null or empty device name leaves just the option type name; otherwise the
                // label has the form "device - type".
                if (string.IsNullOrEmpty(deviceName))
                {
                    header = safetyOptionTypeTypeName;
                }
                else
                {
                    header = $"{deviceName} - {safetyOptionTypeTypeName}";
                }

                // Footer text
                FormattedText formattedText = new FormattedText(header, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, mTypeface, 10, Brushes.Black);
                drawingContext.DrawText(formattedText, new Point(documentPage.ContentBox.X, mPageSize.Height - FooterYOffset));

                // Footer text Date
                formattedText = new FormattedText(DateTime.Today.ToShortDateString(), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, mTypeface, 10, Brushes.Black);
                // Centres the date within the content box: with X 0, width 700 and a date 70 wide,
                // the text starts at 315.
                double dateLeft = documentPage.ContentBox.X + (documentPage.ContentBox.Width / 2) - (formattedText.WidthIncludingTrailingWhitespace / 2);
                drawingContext.DrawText(formattedText, new Point(dateLeft, mPageSize.Height - FooterYOffset));

                // Footer text current page no.
                formattedText = new FormattedText($"{Properties.Resource.FotterPageNo} {(pageNumber + 1).ToString()}", CultureInfo.CurrentCulture, FlowDirection.RightToLeft, mTypeface, 10, Brushes.Black);
                // RightToLeft flow makes the point the text's right edge, right-aligning the
                // label; adding 1 to pageNumber makes the printed numbers start at 1.
                drawingContext.DrawText(formattedText, new Point(documentPage.ContentBox.X + documentPage.ContentBox.Width, mPageSize.Height - FooterYOffset));
            }
            // Same content-origin shift as the header; the parent container then adds the margin.
            drawingVisual.Transform = new TranslateTransform(documentPage.ContentBox.X, documentPage.ContentBox.Y);
            return drawingVisual;
        }

        #endregion DrawingVisual Header
    }
}
