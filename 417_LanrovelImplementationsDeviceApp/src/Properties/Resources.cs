/*
 * Returns the English message texts of the device application manager and its strategies as fixed
 * strings. Each property returns the same literal on every read, with no resource lookup.
 */
namespace Lanrovel.Implementations.DeviceApplication.Properties
{
    /// <summary>
    /// The texts of the device application manager and its device strategies.
    /// </summary>
    internal static class Resources
    {
        internal static string ArgumentInvalidType => "The argument is of an invalid type.";

        internal static string InvalidLda => "The file is no valid device application.";

        internal static string DeviceTypeNotSupported => "The device type of the device application is not supported.";

        internal static string DeviceDescriptionMissing => "The device description of the device application is not installed.";

        internal static string DeviceModuleDescriptionMissing => "A device module description of the device application is not installed.";

        internal static string ApplicationParameterPackageNotInstalled => "The application parameter package of the device application is not installed.";

        /// <summary>
        /// Unlike the other texts, which are full sentences, this one is a short label.
        /// </summary>
        internal static string UnknownDevice => "Unknown device";
    }
}
