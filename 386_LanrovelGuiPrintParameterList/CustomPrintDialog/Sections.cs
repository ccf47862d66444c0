using System.Drawing;

namespace Lanrovel.Gui.CustomPrintDialog
{
    /// <summary>
    /// One printable piece of a report page: measured at the page's width, then drawn.
    /// </summary>
    public abstract class Section
    {
        internal abstract float Measure(Graphics graphics, float width);

        /// <summary>
        /// The page count of a document that counts its pages, for "%tp" in page headers and footers.
        /// </summary>
        internal int TotalPages { get; set; }

        internal string WithPageNumbers(string text, int pageNumber)
        {
            return text.Replace("%tp", TotalPages.ToString(System.Globalization.CultureInfo.InvariantCulture)).Replace("%p", pageNumber.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        internal abstract void Draw(Graphics graphics, RectangleF bounds, int pageNumber);

        internal static StringFormat Format(bool wrap, StringAlignment alignment)
        {
            return new StringFormat(wrap ? 0 : StringFormatFlags.NoWrap) { Alignment = alignment, Trimming = StringTrimming.EllipsisCharacter };
        }
    }

    /// <summary>
    /// Text over the whole width; "%p" in it prints as the page number.
    /// </summary>
    public class SectionText : Section
    {
        private readonly string text;
        private readonly TextStyle style;

        public SectionText(string text, TextStyle style)
        {
            this.text = text ?? string.Empty;
            this.style = style;
        }

        public HorizontalAlignment HorizontalAlignment { get; set; }

        internal override float Measure(Graphics graphics, float width)
        {
            using (Font font = style.GetFont())
            {
                return graphics.MeasureString(text.Length == 0 ? " " : text, font, (int)width, Format(true, StringAlignment.Near)).Height;
            }
        }

        internal override void Draw(Graphics graphics, RectangleF bounds, int pageNumber)
        {
            using (Font font = style.GetFont())
            {
                graphics.DrawString(WithPageNumbers(text, pageNumber), font, style.Brush, bounds, Format(true, (StringAlignment)HorizontalAlignment));
            }
        }
    }

    /// <summary>
    /// A line of three texts: at the left, in the centre and at the right.
    /// </summary>
    public class SectionThreeParts : Section
    {
        private readonly SectionText[] parts;
        private readonly StringAlignment[] alignments = { StringAlignment.Near, StringAlignment.Center, StringAlignment.Far };
        private readonly string[] texts;
        private readonly TextStyle style;

        public SectionThreeParts(string left, string center, string right, TextStyle style)
        {
            texts = new[] { left ?? string.Empty, center ?? string.Empty, right ?? string.Empty };
            parts = new[] { new SectionText(left, style), new SectionText(center, style), new SectionText(right, style) };
            this.style = style;
        }

        internal override float Measure(Graphics graphics, float width)
        {
            float height = 0;
            foreach (SectionText part in parts)
            {
                height = System.Math.Max(height, part.Measure(graphics, width / 3));
            }

            return height;
        }

        internal override void Draw(Graphics graphics, RectangleF bounds, int pageNumber)
        {
            using (Font font = style.GetFont())
            {
                for (int i = 0; i < texts.Length; i++)
                {
                    string text = WithPageNumbers(texts[i], pageNumber);
                    graphics.DrawString(text, font, style.Brush, bounds, Format(false, alignments[i]));
                }
            }
        }
    }

    /// <summary>
    /// A horizontal rule over the whole width.
    /// </summary>
    public class SectionLine : Section
    {
        private readonly Pen pen;

        public SectionLine(Pen pen)
        {
            this.pen = pen;
        }

        internal override float Measure(Graphics graphics, float width)
        {
            return 6;
        }

        internal override void Draw(Graphics graphics, RectangleF bounds, int pageNumber)
        {
            float y = bounds.Top + bounds.Height / 2;
            graphics.DrawLine(pen, bounds.Left, y, bounds.Right, y);
        }
    }

    /// <summary>
    /// Ends the page; the next section starts on a new one.
    /// </summary>
    public class SectionPageBreak : Section
    {
        internal override float Measure(Graphics graphics, float width)
        {
            return 0;
        }

        internal override void Draw(Graphics graphics, RectangleF bounds, int pageNumber)
        {
        }
    }
}
