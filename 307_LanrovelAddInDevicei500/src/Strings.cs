using System.Globalization;
using System.Resources;

namespace Lanrovel.AddIn.Devicei500
{
    /// <summary>
    /// The texts of the i500 add-in's device application upload, read from Strings.resx (declared by no part;
    /// its names are those the upload transfers and 008's i400 upload read, the texts derived from them).
    /// </summary>
    public static class Strings
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                {
                    resourceManager = new ResourceManager("Lanrovel.AddIn.Devicei500.Strings", typeof(Strings).Assembly);
                }

                return resourceManager;
            }
        }

        public static CultureInfo Culture { get; set; }

        public static string ApplicationDataElementsInconsistent => ResourceManager.GetString("ApplicationDataElementsInconsistent", Culture);

        public static string ExtendedUploadNotPossibleBecauseNotExactMatchingDeviceDescription => ResourceManager.GetString("ExtendedUploadNotPossibleBecauseNotExactMatchingDeviceDescription", Culture);

        public static string IoLinkDataCouldNotBeLoaded => ResourceManager.GetString("IoLinkDataCouldNotBeLoaded", Culture);

        public static string NoValueHasBeenSavedYetForThisParameter => ResourceManager.GetString("NoValueHasBeenSavedYetForThisParameter", Culture);

        public static string ParameterSetUploadFailed => ResourceManager.GetString("ParameterSetUploadFailed", Culture);

        public static string ReadingIoLinkParameterValues => ResourceManager.GetString("ReadingIoLinkParameterValues", Culture);

        public static string ReadingParameterValues => ResourceManager.GetString("ReadingParameterValues", Culture);

        public static string SavedParameterSetContainsEntryForParameterWhichCouldNotBeRead => ResourceManager.GetString("SavedParameterSetContainsEntryForParameterWhichCouldNotBeRead", Culture);

        public static string SavedParameterSetContainsEntryForUnknownParameter => ResourceManager.GetString("SavedParameterSetContainsEntryForUnknownParameter", Culture);

        public static string SavedRawValueDiffersFromCurrentOne => ResourceManager.GetString("SavedRawValueDiffersFromCurrentOne", Culture);

        public static string SomeParameterValuesCouldNotBeReadFromIoLinkDevice => ResourceManager.GetString("SomeParameterValuesCouldNotBeReadFromIoLinkDevice", Culture);

        public static string UploadErrorNoStrategy => ResourceManager.GetString("UploadErrorNoStrategy", Culture);

        public static string UploadFailed => ResourceManager.GetString("UploadFailed", Culture);

        public static string UploadingFile => ResourceManager.GetString("UploadingFile", Culture);

        public static string UploadingParameterValuesFromIoLinkDeviceFailed => ResourceManager.GetString("UploadingParameterValuesFromIoLinkDeviceFailed", Culture);

        public static string UserDataCouldNotBeLoaded => ResourceManager.GetString("UserDataCouldNotBeLoaded", Culture);

        public static string X30ConnectedIoLinkDeviceDoesNotMatchConfiguredOne => ResourceManager.GetString("X30ConnectedIoLinkDeviceDoesNotMatchConfiguredOne", Culture);

        public static string X30IoLinkActivatedButNoIoLinkDeviceConnected => ResourceManager.GetString("X30IoLinkActivatedButNoIoLinkDeviceConnected", Culture);

        public static string X30NoIoddForConnectedDevice => ResourceManager.GetString("X30NoIoddForConnectedDevice", Culture);
    }
}
