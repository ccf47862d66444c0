namespace Lanrovel.Engineering.DeviceApplication.Contracts.Model
{
    /// <summary>
    /// Parameter set settings; AddressType decides how values are addressed when written.
    /// </summary>
    public interface IParameterset
    {
        /// <summary>
        /// Returns the address type value
        /// </summary>
        AddressType AddressType { get; }

        /// <summary>
        /// Retrieve the device encoded type
        /// </summary>
        string DeviceEncodedType { get; }

        /// <summary>
        /// Retrieve the device version
        /// </summary>
        string DeviceVersion { get; }
    }
}
