/*
 * Wraps another DocumentPaginator and decorates each page it returns with an optional logo header,
 * a grey three-column heading row on every page after the first, and an optional footer. The inner
 * page content is squeezed vertically underneath these. The constructor shrinks the inner
 * paginator's page size by the margins. GetPage then fetches the inner page, builds the header,
 * heading row and footer visuals, and scales and shifts the content. It stacks everything in one
 * container offset by the margin. Page count, size and source are passed straight through to the
 * inner paginator.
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
    internal class CustomDocumentPaginator : DocumentPaginator
    {
        #region Private Fields

        /// <summary>
        /// When false, no logo is loaded and the header height stays 0, so the content only gives
        /// up room for the heading row.
        /// </summary>
        private readonly bool addHeader;

        private readonly bool addFooter;

        /// <summary>
        /// Full page size including margins; every composed page reports this size, and the footer
        /// is placed relative to its bottom edge.
        /// </summary>
        private Size mPageSize;

        /// <summary>
        /// Margin per side: it is subtracted twice from the page size for the inner paginator, and
        /// added once as an offset to the composed page.
        /// </summary>
        private Size mMargin;

        private readonly DocumentPaginator mPaginator;

        /// <summary>
        /// Created lazily on the first GetPage or AddHeader call and reused afterwards; AddFooter
        /// reads it without a null check.
        /// </summary>
        private Typeface mTypeface;

        private readonly string safetyOptionTypeTypeName;

        private readonly string deviceName;

        private const string TypefaceName = "Arial";

        /// <summary>
        /// Recomputed for every page from its content width: half, 35 percent, and the remainder
        /// (15 percent).
        /// </summary>
        private double col1Width;

        private double col2Width;

        private double col3Width;

        /// <summary>
        /// Distance from the page bottom to the footer line and footer text; GetPage also divides
        /// by it as the 100 in the column percentages.
        /// </summary>
        private const double FooterYOffset = 100;

        private readonly string headerLogoImageFilePath;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// The inner paginator lays out into the page minus both margins, e.g. a 816x1056 page with
        /// 48x48 margins gives it 720x960.
        /// </summary>
        public CustomDocumentPaginator(DocumentPaginator paginator, Size pageSize, Size margin, string safetyOptionTypeName, string deviceName, bool header, bool footer)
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
        /// Converts a box from inner-page coordinates to composed-page coordinates by adding one
        /// margin. Rect.Empty is returned unchanged because its negative-infinite size would make
        /// the Rect constructor throw.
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
        /// pageNumber is zero-based and is passed unchanged to the inner paginator. The result is a
        /// new DocumentPage whose visual layers the scaled inner content, heading row, header and
        /// footer.
        /// </summary>
        public override DocumentPage GetPage(int pageNumber)
        {
            // Height of the heading row text. It stays 0 on the first page, where no row is drawn,
            // so that page's content only reserves 1 unit (plus any header room).
            double paramterYcoord = 0;
            DocumentPage page = mPaginator.GetPage(pageNumber);
            ContainerVisual newpage = new ContainerVisual();
            DrawingVisual drawingVisual = new DrawingVisual();
            DrawingVisual header = null;
            double headerImageHeight = 0;
            if (addHeader)
            {
                // Called before the typeface is set below, which is why AddHeader initialises the
                // typeface itself.
                header = AddHeader(out headerImageHeight, page);
            }
            Pen brusshLine = new Pen(Brushes.Black, 1d);
            // Example: a content width of 600 gives columns 300, 210 and 90 wide, so the three
            // columns always fill the width exactly.
            col1Width = page.ContentBox.Width / 2;
            col2Width = (page.ContentBox.Width * 35) / FooterYOffset;
            col3Width = page.ContentBox.Width - (col1Width + col2Width);

            if (mTypeface == null)
                mTypeface = new Typeface(TypefaceName);
            if (pageNumber > 0)
            {
                // With a header, the row starts 6 units below the logo's height; without one, it
                // starts at the content top.
                Point paramXY = header != null ? new Point(page.ContentBox.X, page.ContentBox.Y + headerImageHeight + 6) : new Point(page.ContentBox.X, page.ContentBox.Y);

                using (var drawingContext = drawingVisual.RenderOpen())
                {
                    FormattedText formattedText = new FormattedText(Properties.Resource.Parameter, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, mTypeface, 14D, Brushes.Black);
                    formattedText.SetFontWeight(FontWeights.Bold);
                    // The bold label's height sets the row height; the rectangle and dividers are
                    // drawn 1 unit taller.
                    paramterYcoord = formattedText.Height;

                    // Grey background with a black border spanning the whole content width, drawn
                    // before the text so the labels stay visible on top.
                    drawingContext.DrawRectangle(Brushes.Gray, brusshLine, new Rect(page.ContentBox.X, paramXY.Y, page.ContentBox.Width, paramterYcoord + 1D));

                    drawingContext.DrawLine(brusshLine, new Point(page.ContentBox.X + col1Width, paramXY.Y), new Point(page.ContentBox.X + col1Width, paramXY.Y + paramterYcoord + 1D));

                    drawingContext.DrawText(formattedText, new Point(paramXY.X + 4, paramXY.Y));

                    formattedText = new FormattedText(Properties.Resource.Value, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, mTypeface, 14D, Brushes.Black);
                    formattedText.SetFontWeight(FontWeights.Bold);

                    // X advances by each column's width in turn, so every label sits 4 units right
                    // of its column's left edge and each divider lands on that column's right
                    // edge.
                    paramXY.X = paramXY.X + col1Width;
                    drawingContext.DrawLine(brusshLine, new Point(paramXY.X + col2Width, paramXY.Y), new Point(paramXY.X + col2Width, paramXY.Y + paramterYcoord + 1D));
                    drawingContext.DrawText(formattedText, new Point(paramXY.X + 4, paramXY.Y));

                    formattedText = new FormattedText(Properties.Resource.Unit, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, mTypeface, 14D, Brushes.Black);
                    formattedText.SetFontWeight(FontWeights.Bold);

                    paramXY.X = paramXY.X + col2Width;
                    // Since col3Width is the remainder, this last divider coincides with the right
                    // edge of the border rectangle.
                    drawingContext.DrawLine(brusshLine, new Point(paramXY.X + col3Width, paramXY.Y), new Point(paramXY.X + col3Width, paramXY.Y + paramterYcoord + 1D));
                    drawingContext.DrawText(formattedText, new Point(paramXY.X + 4, paramXY.Y));
                }

                // On top of the content-box coordinates already used while drawing, the whole row
                // is shifted again by the content box origin.
                drawingVisual.Transform = new TranslateTransform(page.ContentBox.X, page.ContentBox.Y);
            }

            DrawingVisual footer = null;
            if (addFooter)
            {
                // AddFooter draws with mTypeface, so this call must stay after the typeface
                // initialisation above.
                footer = AddFooter(page, pageNumber);
            }

            // Wrapping the inner page's visual lets a transform be applied here without touching
            // that visual's own Transform.
            ContainerVisual pageContent = new ContainerVisual();
            pageContent.Children.Add(page.Visual);
            double yScale;
            if (header != null)
            {
                // TransformGroup applies the scale first, then the shift. Example: a height of
                // 1000, row text of 16 and a logo of 80 reserve 16+1+80+7=104, so yScale is 0.896
                // and the content moves down by 104.
                yScale = (page.ContentBox.Height - (paramterYcoord + 1D + headerImageHeight + 7)) / page.ContentBox.Height;
                var transformGroup = new TransformGroup();
                transformGroup.Children.Add(new ScaleTransform(1, yScale));
                transformGroup.Children.Add(new TranslateTransform(page.ContentBox.X, page.ContentBox.Y + paramterYcoord + 1D + headerImageHeight + 7));
                pageContent.Transform = transformGroup;
            }
            else
            {
                // Without a header, only the row height plus 1 is reserved: with a height of 1000
                // and text of 16, yScale is 983/1000.
                yScale = (page.ContentBox.Height - (paramterYcoord + 1D)) / page.ContentBox.Height;
                var transformGroup = new TransformGroup();
                transformGroup.Children.Add(new ScaleTransform(1, yScale));
                transformGroup.Children.Add(new TranslateTransform(page.ContentBox.X, page.ContentBox.Y + paramterYcoord + 1D));
                pageContent.Transform = transformGroup;
            }

            // Children are drawn in the order they are added, so the header, heading row and
            // footer paint over the content.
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

            // The whole composition is offset by one margin; Move applies the same offset to the
            // bleed and content boxes so they line up with it.
            newpage.Transform = new TranslateTransform(mMargin.Width, mMargin.Height);
            return new DocumentPage(newpage, mPageSize, this.Move(page.BleedBox), this.Move(page.ContentBox));
        }

        #endregion Public Methods

        #region Public Properties

        public override bool IsPageCountValid => mPaginator.IsPageCountValid;

        public override int PageCount => mPaginator.PageCount;

        /// <summary>
        /// Reads and writes the inner paginator's size. After construction it reports the
        /// margin-reduced size, not mPageSize.
        /// </summary>
        public override Size PageSize
        {
            get => mPaginator.PageSize;
            set => mPaginator.PageSize = value;
        }

        public override IDocumentPaginatorSource Source => mPaginator.Source;

        #endregion Public Properties

        #region DrwaingVisual

        /// <summary>
        /// Loads the logo anew on each call and stretches it to the full content width at the
        /// image's own height. That height is returned through headerHeight so GetPage can push the
        /// row and content below it.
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
                // The header draws no text; this only ensures the shared typeface exists, because
                // GetPage calls here before its own initialisation.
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
        /// Builds one visual holding the footer line, a left label, a centred date and a
        /// right-aligned page number, all at FooterYOffset above the page bottom.
        /// </summary>
        private DrawingVisual AddFooter(DocumentPage documentPage, int pageNumber)
        {
            Pen brusshLine = new Pen(Brushes.Black, 1D);
            DrawingVisual drawingVisual = new DrawingVisual();
            using (var drawingContext = drawingVisual.RenderOpen())
            {
                // Footer line
                drawingContext.DrawLine(brusshLine, new Point(documentPage.ContentBox.X, mPageSize.Height - FooterYOffset), new Point(documentPage.ContentBox.X + documentPage.ContentBox.Width, mPageSize.Height - FooterYOffset));
                string header;
                // A null or empty device name leaves only the option type name; otherwise the
                // label reads "device - type".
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

                // Footer text: Date
                formattedText = new FormattedText(DateTime.Today.ToShortDateString(), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, mTypeface, 10, Brushes.Black);
                // Centres the date on the content box: with X 0, width 600 and a date 60 wide, the
                // text starts at 270.
                double dateLeft = documentPage.ContentBox.X + (documentPage.ContentBox.Width / 2) - (formattedText.WidthIncludingTrailingWhitespace / 2);
                drawingContext.DrawText(formattedText, new Point(dateLeft, mPageSize.Height - FooterYOffset));

                // Footer text: current page no.
                formattedText = new FormattedText($"{Properties.Resource.FotterPageNo} {(pageNumber + 1).ToString()}", CultureInfo.CurrentCulture, FlowDirection.RightToLeft, mTypeface, 10, Brushes.Black);
                // With RightToLeft flow, the given point is the text's right edge, so the label
                // ends flush with the content's right side; pageNumber+1 shows the page numbers
                // starting at 1.
                drawingContext.DrawText(formattedText, new Point(documentPage.ContentBox.X + documentPage.ContentBox.Width, mPageSize.Height - FooterYOffset));
            }

            // Shifted by the content box origin like the header, then by the margin through the
            // parent container.
            drawingVisual.Transform = new TranslateTransform(documentPage.ContentBox.X, documentPage.ContentBox.Y);
            return drawingVisual;
        }

        #endregion DrwaingVisual
    }
}
