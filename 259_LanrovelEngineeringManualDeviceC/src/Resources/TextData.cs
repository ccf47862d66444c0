/*
 * Reads the movement functions' status and error texts from one resource set. The ResourceManager
 * is asked again on every property read, so a change of Culture shows on the next read. A null
 * Culture falls back to the current UI culture.
 */
using System.Globalization;
using System.Resources;

namespace Lanrovel.Engineering.ManualDeviceControl.Main.Services.Resources
{
    /// <summary>
    /// The status and error texts of the movement functions, read from TextData.resx.
    /// </summary>
    internal static class TextData
    {
        private static readonly ResourceManager ResourceManager = new ResourceManager("Lanrovel.Engineering.ManualDeviceControl.Main.Services.Resources.TextData", typeof(TextData).Assembly);

        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each key is the property's name through nameof, so renaming a property also renames the
        /// key it looks up.
        /// </summary>
        internal static string ErrorInvalidOperationMode => ResourceManager.GetString(nameof(ErrorInvalidOperationMode), Culture);

        internal static string InfoReleaseControl => ResourceManager.GetString(nameof(InfoReleaseControl), Culture);

        internal static string InfoStopped => ResourceManager.GetString(nameof(InfoStopped), Culture);

        internal static string InfoStopping => ResourceManager.GetString(nameof(InfoStopping), Culture);
    }
}
