using System.Collections.Generic;
using System.Drawing;

namespace Lanrovel.Gui.CustomPrintDialog
{
    /// <summary>
    /// Where a section is placed across its room; the values are those of StringAlignment.
    /// </summary>
    public enum HorizontalAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2
    }

    public enum VerticalAlignment
    {
        Top = 0,
        Middle = 1,
        Bottom = 2
    }

    /// <summary>
    /// The sections of one part of a page, such as the page header.
    /// </summary>
    public class SectionList
    {
        private readonly List<Section> sections;

        internal SectionList(List<Section> sections)
        {
            this.sections = sections;
        }

        public void AddSection(Section section)
        {
            sections.Add(section);
        }
    }

    /// <summary>
    /// A picture: as wide as the page where UseFullWidth is set, else at its own size, never higher
    /// than MaxHeight (when set); PreserveAspectRatio keeps its proportions. UseFullHeight is kept
    /// for the callers, as the table's is; it does not change the size.
    /// </summary>
    public class SectionImage : Section
    {
        private readonly Image image;

        public SectionImage(Image image)
        {
            this.image = image;
        }

        public HorizontalAlignment HorizontalAlignment { get; set; }

        public VerticalAlignment VerticalAlignment { get; set; }

        public bool UseFullWidth { get; set; }

        public bool UseFullHeight { get; set; }

        public float MaxHeight { get; set; }

        public bool PreserveAspectRatio { get; set; }

        internal override float Measure(Graphics graphics, float width)
        {
            return GetSize(width).Height;
        }

        internal override void Draw(Graphics graphics, RectangleF bounds, int pageNumber)
        {
            if (image == null)
            {
                return;
            }

            SizeF size = GetSize(bounds.Width);
            float x = bounds.Left + (bounds.Width - size.Width) * (int)HorizontalAlignment / 2;
            float y = bounds.Top + (bounds.Height - size.Height) * (int)VerticalAlignment / 2;
            graphics.DrawImage(image, x, y, size.Width, size.Height);
        }

        private SizeF GetSize(float width)
        {
            if (image == null || image.Width == 0)
            {
                return SizeF.Empty;
            }

            // The picture's pixels are taken as hundredths of an inch, the page's unit.
            float w = UseFullWidth || image.Width > width ? width : image.Width;
            float h = UseFullWidth && !PreserveAspectRatio ? image.Height : w * image.Height / image.Width;
            if (MaxHeight > 0 && h > MaxHeight)
            {
                if (PreserveAspectRatio)
                {
                    w = w * MaxHeight / h;
                }

                h = MaxHeight;
            }

            return new SizeF(w, h);
        }
    }
}
