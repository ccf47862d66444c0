/*
 * Gives the insertion controls' texts and images as static properties. Each text is looked up by
 * key in a shared resource manager on every read. Each image is a new, empty bitmap of fixed size,
 * created on every read.
 */
using System.Drawing;
using System.Resources;

namespace Lanrovel.Gui.DeviceInsertionControls.Properties
{
    /// <summary>
    /// The texts and images of the device insertion controls, in no part: texts from
    /// Resources.resx, written from their names; the images are blank placeholders.
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// Public, so other code can read further keys through the same manager. It is created
        /// once, when the class is first used.
        /// </summary>
        public static ResourceManager ResourceManager { get; } = new ResourceManager("Lanrovel.Gui.DeviceInsertionControls.Properties.Resources", typeof(Resources).Assembly);

        public static string NoConnectionAvailable => ResourceManager.GetString("NoConnectionAvailable");

        public static string Open => ResourceManager.GetString("Open");

        public static string OpenFilter => ResourceManager.GetString("OpenFilter");

        public static string StayOpened => ResourceManager.GetString("StayOpened");

        public static string Cancel => ResourceManager.GetString("Cancel");

        public static string Identification => ResourceManager.GetString("Identification");

        /// <summary>
        /// Every read builds a new 64×64 bitmap with all pixels transparent, so two reads never
        /// return the same object. The caller owns the result and disposes it.
        /// </summary>
        public static Bitmap DeviceIcon => new Bitmap(64, 64);

        public static Bitmap GatewayIcon => new Bitmap(64, 64);

        public static Bitmap PcIcon => new Bitmap(64, 64);

        /// <summary>
        /// Also new on every read, at 40×40 pixels.
        /// </summary>
        public static Bitmap message_warning_40x40 => new Bitmap(40, 40);

        /// <summary>
        /// Also new on every read, at 16×16 pixels, which suits a small tool tip icon.
        /// </summary>
        public static Bitmap info_tooltip => new Bitmap(16, 16);

        public static string UploadQuestion => ResourceManager.GetString("UploadQuestion");

        public static string Upload => ResourceManager.GetString("Upload");

        public static string LoginCredentialsAddressPath => ResourceManager.GetString("LoginCredentialsAddressPath");

        public static string Searching => ResourceManager.GetString("Searching");

        public static string Identifying => ResourceManager.GetString("Identifying");

        public static string DeviceDescriptions => ResourceManager.GetString("DeviceDescriptions");

        public static string DeviceFiles => ResourceManager.GetString("DeviceFiles");

        public static string InvalidFile => ResourceManager.GetString("InvalidFile");
    }
}
