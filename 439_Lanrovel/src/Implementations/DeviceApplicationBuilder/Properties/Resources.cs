namespace Lanrovel.Implementations.DeviceApplicationBuilder.Properties
{
    /// <summary>
    /// The texts of the device application builder.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Message of the argument exceptions for objects not made by this builder.
        /// </summary>
        internal static string ArgumentInvalidType => "The argument is of an invalid type.";
    }
}
