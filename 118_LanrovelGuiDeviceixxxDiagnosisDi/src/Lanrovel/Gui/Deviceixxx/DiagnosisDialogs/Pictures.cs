// Written for the build: the images of the diagnosis pages (their resources are in no part). Each is a blank
// placeholder of the size its name gives.
using System.Drawing;

namespace Lanrovel.Gui.Deviceixxx.DiagnosisDialogs
{
    /// <summary>
    /// Each member is an expression-bodied property, so every read constructs a new Bitmap of the
    /// given width and height in pixels. No instance is cached or shared between reads.
    /// </summary>
    internal static class Pictures
    {
        /// <summary>
        /// Bitmap is IDisposable and a new one comes back on each access, so the caller owns the
        /// returned image and should dispose it. Two reads of the same property never return the
        /// same object.
        /// </summary>
        internal static Bitmap NOT_25x25 => new Bitmap(25, 25);
        internal static Bitmap NOT_2_50x20 => new Bitmap(50, 20);
        internal static Bitmap NO_Negation_50x20 => new Bitmap(50, 20);
        /// <summary>
        /// The first constructor argument is the width and the second the height, so the X3 images
        /// are 600 wide by 150 high.
        /// </summary>
        internal static Bitmap X3_1_34_600x150 => new Bitmap(600, 150);
        internal static Bitmap X3_1_3_600x150 => new Bitmap(600, 150);
        internal static Bitmap X3_2_18_600x150 => new Bitmap(600, 150);
        internal static Bitmap X3_2_3_600x150 => new Bitmap(600, 150);
        internal static Bitmap X3_3_18_600x150 => new Bitmap(600, 150);
        internal static Bitmap X3_3_3_600x150 => new Bitmap(600, 150);
        internal static Bitmap X3_4_3_600x150 => new Bitmap(600, 150);
        internal static Bitmap X3_i510_complete_275x375 => new Bitmap(275, 375);
        internal static Bitmap X3_i550_application_IO_complete_325x350 => new Bitmap(325, 350);
        internal static Bitmap X3_i550_standard_IO_complete_325x350 => new Bitmap(325, 350);
        internal static Bitmap X9_off_150x100 => new Bitmap(150, 100);
        internal static Bitmap X9_on_150x100 => new Bitmap(150, 100);
        internal static Bitmap encoder_1_50x25 => new Bitmap(50, 25);
        internal static Bitmap encoder_2_50x50 => new Bitmap(50, 50);
        internal static Bitmap message_warning_40x40 => new Bitmap(40, 40);
    }
}
