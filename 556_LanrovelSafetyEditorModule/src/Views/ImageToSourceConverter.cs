/*
 * Converts a System.Drawing image into a WPF bitmap by saving it to a memory stream in its own raw
 * format and decoding that stream. Any other value, including null, becomes null, and conversion
 * back is ignored.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Lanrovel.Safety.EditorModule.Views
{
    public class ImageToSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var image = value as Image;
            if (image != null)
            {
                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = new MemoryStream();
                image.Save(bitmapImage.StreamSource, image.RawFormat);
                // The stream is rewound to its start before EndInit, so the decoder reads the
                // saved data from the beginning.
                bitmapImage.StreamSource.Seek(0, System.IO.SeekOrigin.Begin);
                bitmapImage.EndInit();
                return bitmapImage;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return System.Windows.Data.Binding.DoNothing;
        }
    }
}
