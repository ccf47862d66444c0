// Written from its callers (548's report maker and graph views): a graph's picture passed on as the
// bytes of a PNG, and back.
namespace Lanrovel.Motion.Gui.Printing.HelperClasses
{
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;

    public static class CaptureControl
    {
        public static byte[] ToByteArray(this Image image)
        {
            using (var stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// The picture the bytes hold; the bitmap is copied, so it does not keep the stream open.
        /// </summary>
        public static Image ToImage(byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes))
            using (var image = Image.FromStream(stream))
            {
                return new Bitmap(image);
            }
        }
    }
}
