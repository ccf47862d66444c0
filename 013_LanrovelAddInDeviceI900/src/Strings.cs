using System.Resources;

namespace Lanrovel.AddIn.EASYStarter.DeviceI900
{
    /// <summary>
    /// The i900 add-in texts that these files read from the EASY Starter i900 namespace, declared by
    /// no part; from Strings.resx.
    /// </summary>
    internal static class Strings
    {
        private static readonly ResourceManager ResourceManager = new ResourceManager("Lanrovel.AddIn.EASYStarter.DeviceI900.Strings", typeof(Strings).Assembly);

        public static string DeviceApplication => ResourceManager.GetString("DeviceApplication");

        public static string ErrorReadSafetyFirmwareVersion => ResourceManager.GetString("ErrorReadSafetyFirmwareVersion");

        public static string ErrorSafetyParameterOptionInvalid => ResourceManager.GetString("ErrorSafetyParameterOptionInvalid");

        public static string UploadErrorNoStrategy => ResourceManager.GetString("UploadErrorNoStrategy");

        public static string ParameterSetUploadFailed => ResourceManager.GetString("ParameterSetUploadFailed");
    }
}
