using System.Drawing;

namespace Lanrovel.Gui.CustomPrintDialog
{
    /// <summary>
    /// A text style of the reports. What a style does not set it takes from its parent; a size
    /// not set is the parent's size plus SizeDelta. The static styles are shared by all reports.
    /// </summary>
    public class TextStyle
    {
        public static readonly TextStyle Normal = new TextStyle(null) { FontFamily = FontFamily.GenericSansSerif, Size = 10, Bold = false, Brush = Brushes.Black };
        public static readonly TextStyle Heading1 = new TextStyle(Normal) { Bold = true, SizeDelta = 4 };
        public static readonly TextStyle BoldStyle = new TextStyle(Normal) { Bold = true };
        public static readonly TextStyle TableHeader = new TextStyle(Normal) { Bold = true };
        public static readonly TextStyle TableRow = new TextStyle(Normal);
        public static readonly TextStyle PageHeader = new TextStyle(Normal);
        public static readonly TextStyle PageFooter = new TextStyle(Normal) { SizeDelta = -1 };

        private readonly TextStyle parent;
        private FontFamily fontFamily;
        private float? size;
        private bool? bold;
        private Brush brush;
        private Brush backgroundBrush;

        public TextStyle(TextStyle parent)
        {
            this.parent = parent;
        }

        public FontFamily FontFamily
        {
            get { return fontFamily ?? parent.FontFamily; }
            set { fontFamily = value; }
        }

        public float SizeDelta { get; set; }

        public float Size
        {
            get { return size ?? parent.Size + SizeDelta; }
            set { size = value; }
        }

        public bool Bold
        {
            get { return bold ?? parent.Bold; }
            set { bold = value; }
        }

        public Brush Brush
        {
            get { return brush ?? parent.Brush; }
            set { brush = value; }
        }

        /// <summary>
        /// The brush behind the text; null paints nothing.
        /// </summary>
        public Brush BackgroundBrush
        {
            get { return backgroundBrush ?? parent?.BackgroundBrush; }
            set { backgroundBrush = value; }
        }

        public Font GetFont()
        {
            return new Font(FontFamily, Size, Bold ? FontStyle.Bold : FontStyle.Regular);
        }
    }
}
