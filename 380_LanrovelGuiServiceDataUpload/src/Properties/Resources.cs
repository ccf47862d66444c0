namespace Lanrovel.Gui.ServiceDataUpload.Properties
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The images of the logbook controls, read from Resources.resx (the image is a blank placeholder).
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager => resourceManager ?? (resourceManager = new ResourceManager("Lanrovel.Gui.ServiceDataUpload.Properties.Resources", typeof(Resources).Assembly));

        internal static CultureInfo Culture { get; set; }

        internal static Bitmap Update => (Bitmap)ResourceManager.GetObject(nameof(Update), Culture);
    }
}
