namespace Lanrovel.Engineering.ApplicationData.Contracts.Model
{
    /// <summary>
    /// The reasons why a download is denied by version incompatibility
    /// of the device request ability and the file content
    /// </summary>
    public enum VersionInCompatibleReasons
    {
        /// <summary>
        /// Download possible
        /// </summary>
        None,
        /// <summary>
        /// Removal of safety is not suppported
        /// </summary>
        WithoutSafetyNotSupported,
        /// <summary>
        /// Version incompatible
        /// </summary>
        VersionIncompatible,
        /// <summary>
        /// The file gives no version information
        /// </summary>
        Unknown
    }
}
