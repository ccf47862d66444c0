using System.Drawing;
using System.Windows.Forms;

namespace Lanrovel.Oscilloscope2.Implementations.View
{
    /// <summary>
    /// Owner drawing of combo boxes whose items are IComboBoxColorItem or IComboBoxImageItem.
    /// </summary>
    internal static class ComboBoxExtensions
    {
        public static void InitializeColorDisplay(this ComboBox comboBox)
        {
            comboBox.DrawMode = DrawMode.OwnerDrawFixed;
            comboBox.DrawItem -= DrawItem;
            comboBox.DrawItem += DrawItem;
        }

        public static void InitializeImageDisplay(this ComboBox comboBox)
        {
            InitializeColorDisplay(comboBox);
        }

        public static void CleanUp(this ComboBox comboBox)
        {
            comboBox.DrawItem -= DrawItem;
        }

        private static void DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index < 0)
            {
                return;
            }

            var comboBox = (ComboBox)sender;
            object item = comboBox.Items[e.Index];
            int x = e.Bounds.X;
            var font = comboBox.Font;
            if (item is IComboBoxColorItem colorItem)
            {
                using (var brush = new SolidBrush(colorItem.Color))
                {
                    e.Graphics.FillRectangle(brush, x + 2, e.Bounds.Y + 2, e.Bounds.Height - 4, e.Bounds.Height - 4);
                }

                x += e.Bounds.Height + 2;
            }
            else if (item is IComboBoxImageItem imageItem)
            {
                if (imageItem.Image != null)
                {
                    e.Graphics.DrawImage(imageItem.Image, x, e.Bounds.Y, e.Bounds.Height, e.Bounds.Height);
                    x += e.Bounds.Height + 2;
                }

                if (imageItem.IsBold)
                {
                    font = new Font(font, FontStyle.Bold);
                }
            }

            using (var brush = new SolidBrush(e.ForeColor))
            {
                e.Graphics.DrawString(item.ToString(), font, brush, x, e.Bounds.Y);
            }

            e.DrawFocusRectangle();
        }
    }

    /// <summary>
    /// Labels that show a colour mark (the trigger's channel colour) or an image (the trigger edge) before their text.
    /// </summary>
    internal static class LabelExtensions
    {
        public static void InitializeColorDisplay(Label label)
        {
            label.ImageAlign = ContentAlignment.MiddleLeft;
            label.TextAlign = ContentAlignment.MiddleLeft;
        }

        public static void InitializeImageDisplay(Label label)
        {
            InitializeColorDisplay(label);
        }

        public static void SetSymbolColor(this Label label, Color color)
        {
            var mark = new Bitmap(label.Height > 4 ? label.Height - 4 : 8, label.Height > 4 ? label.Height - 4 : 8);
            using (var graphics = Graphics.FromImage(mark))
            using (var brush = new SolidBrush(color))
            {
                graphics.FillRectangle(brush, 0, 0, mark.Width, mark.Height);
            }

            SetImage(label, mark);
        }

        public static void RemoveSymbolColor(this Label label)
        {
            RemoveImage(label);
        }

        public static void SetImage(this Label label, Image image)
        {
            label.Image = image;
            label.Padding = new Padding(image.Width + 2, 0, 0, 0);
        }

        public static void RemoveImage(this Label label)
        {
            label.Image = null;
            label.Padding = Padding.Empty;
        }
    }

    /// <summary>
    /// The frame's colours for the settings panel boxes.
    /// </summary>
    internal static class PanelExtensions
    {
        public static Color PanelBoxBackgroundColor { get; set; }

        public static Color PanelBoxLineColor { get; set; }
    }

    /// <summary>
    /// Fixed-width text columns of the clipboard and print reports.
    /// </summary>
    internal static class StringFormatter
    {
        /// <summary>
        /// The text and a colon, padded with blanks to the given width, so that the values after it line up.
        /// </summary>
        public static string FormatLine(this string text, int length)
        {
            return (text + ":").PadRight(length);
        }

        /// <summary>
        /// The text cut or padded with blanks to exactly the given width.
        /// </summary>
        public static string SizeToFit(this string text, int length)
        {
            text = text ?? string.Empty;
            return text.Length > length ? text.Substring(0, length) : text.PadRight(length);
        }
    }

    /// <summary>
    /// Triangle sizes of the vertical ruler marks.
    /// </summary>
    internal static class VerticalPosition
    {
        public const int Top = 4;
    }
}
