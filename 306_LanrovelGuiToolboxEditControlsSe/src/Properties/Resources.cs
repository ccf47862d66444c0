/*
 * Exposes named images and strings from the assembly's embedded Resources set through one lazily
 * created ResourceManager, and each lookup uses Culture.
 */
namespace Lanrovel.GuiToolbox.Properties
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The images and texts of the toolbox controls, read from Resources.resx (the images are blank
    /// placeholders).
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager resourceManager;

        /// <summary>
        /// Created on first use; the base name must match the embedded resource's full name, or
        /// every lookup throws MissingManifestResourceException.
        /// </summary>
        internal static ResourceManager ResourceManager => resourceManager ?? (resourceManager = new ResourceManager("Lanrovel.GuiToolbox.Properties.Resources", typeof(Resources).Assembly));

        /// <summary>
        /// When this is null, the ResourceManager uses the current UI culture for every lookup.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// A missing name returns null, and the cast fails if the stored object is not a Bitmap.
        /// </summary>
        internal static Bitmap delete_16x16 => (Bitmap)ResourceManager.GetObject(nameof(delete_16x16), Culture);

        internal static Bitmap next_16x16 => (Bitmap)ResourceManager.GetObject(nameof(next_16x16), Culture);

        internal static Bitmap previous_16x16 => (Bitmap)ResourceManager.GetObject(nameof(previous_16x16), Culture);

        internal static Bitmap search_16x16 => (Bitmap)ResourceManager.GetObject(nameof(search_16x16), Culture);

        internal static string NextDialogMessage => ResourceManager.GetString(nameof(NextDialogMessage), Culture);

        internal static string ParameterCurrentlyHidden => ResourceManager.GetString(nameof(ParameterCurrentlyHidden), Culture);

        internal static string ParameterNotVisible => ResourceManager.GetString(nameof(ParameterNotVisible), Culture);

        internal static string PreviousDialogMessage => ResourceManager.GetString(nameof(PreviousDialogMessage), Culture);
    }
}
