using System.Resources;

namespace Lanrovel.MaintenanceTool.WelcomeDialog.Properties
{
    /// <summary>
    /// The texts of the welcome dialog, in no part: read from Resources.resx, written from the
    /// names the view models read.
    /// </summary>
    public static class Resources
    {
        public static ResourceManager ResourceManager { get; } = new ResourceManager("Lanrovel.MaintenanceTool.WelcomeDialog.Properties.Resources", typeof(Resources).Assembly);

        public static string Back => ResourceManager.GetString("Back");

        public static string Browse => ResourceManager.GetString("Browse");

        public static string Cancel => ResourceManager.GetString("Cancel");

        public static string Close => ResourceManager.GetString("Close");

        public static string Open => ResourceManager.GetString("Open");

        public static string OpenFromFile => ResourceManager.GetString("OpenFromFile");

        public static string Stopping => ResourceManager.GetString("Stopping");
    }
}
