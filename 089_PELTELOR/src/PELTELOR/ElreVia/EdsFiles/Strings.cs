/*
 * Error message texts for reading EDS/DCF device descriptions, held as compile-time constants.
 */
namespace PELTELOR.ElreVia.EdsFiles
{
    /// <summary>
    /// The messages of the EDS/DCF reader.
    /// </summary>
    internal static class Strings
    {
        /// <summary>
        /// Being const, each text is copied into its callers when they compile, so a change needs
        /// them rebuilt.
        /// </summary>
        internal const string ExceptionNoCANopenDevdesc = "The file is no CANopen device description (EDS/DCF with a [DeviceInfo] section).";
        internal const string ExceptionInvalidDeviceVersion = "The device description holds an invalid device version.";
        internal const string ExceptionInvalidNrOfSuppObj = "The device description holds an invalid number of supported objects.";
    }
}
