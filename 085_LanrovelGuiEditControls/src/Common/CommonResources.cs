/*
 * Hands out shared texts and images: each text property looks its name up in one resource manager
 * created with the class, under the current UI culture. Each image property builds a new Image
 * from a system icon on every read, so callers own and may dispose what they get.
 */
using System.Drawing;
using System.Resources;

namespace Lanrovel.Gui.Common
{
    /// <summary>
    /// Texts and images the GUI parts share: texts from CommonResources.resx, images from the
    /// system's icons.
    /// </summary>
    public static class CommonResources
    {
        /// <summary>
        /// The base name must match the embedded resource's name; if none is found, the first text
        /// lookup throws MissingManifestResourceException.
        /// </summary>
        private static readonly ResourceManager ResourceManager = new ResourceManager("Lanrovel.Gui.Common.CommonResources", typeof(CommonResources).Assembly);

        public static string Information => ResourceManager.GetString("Information");

        public static string DiagnosisInfo => ResourceManager.GetString("DiagnosisInfo");

        public static string TabPageNameDiagnosis => ResourceManager.GetString("TabPageNameDiagnosis");

        public static string TabPageNameSettings => ResourceManager.GetString("TabPageNameSettings");

        public static string TabPageNameLogbook => ResourceManager.GetString("TabPageNameLogbook");

        public static string TabPageNameExtras => ResourceManager.GetString("TabPageNameExtras");

        public static string TabPageNameSafetyDiagnosis => ResourceManager.GetString("TabPageNameSafetyDiagnosis");

        public static string Error => ResourceManager.GetString("Error");

        public static Image ImageWarning => SystemIcons.Warning.ToBitmap();

        public static Image ImageInfo => SystemIcons.Information.ToBitmap();

        public static Image ImageError => SystemIcons.Error.ToBitmap();

        public static Image ImageQuestion => SystemIcons.Question.ToBitmap();

        /// <summary>
        /// The Bitmap(Image, width, height) constructor scales the icon's bitmap to 16 by 16
        /// pixels, whatever the system icon size.
        /// </summary>
        public static Image Warning16x16 => new Bitmap(SystemIcons.Warning.ToBitmap(), 16, 16);

        public static Image DeviceErrorInfo => new Bitmap(SystemIcons.Error.ToBitmap(), 16, 16);

        public static Image NoDeviceDescription_16x16 => new Bitmap(SystemIcons.Question.ToBitmap(), 16, 16);

        /// <summary>The mark of a value that differs from the factory setting (the i900 grids, 351).</summary>
        public static Image LanrovelSettingDifference => new Bitmap(SystemIcons.Information.ToBitmap(), 16, 16);
    }
}
