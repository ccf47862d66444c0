namespace Lanrovel.Safety.Strategies
{
    /// <summary>
    /// What a device family tells about its safety module; the device strategy manager picks it by
    /// the prefix <see cref="EncodedType"/> of the device's encoded type.
    /// </summary>
    public interface IDeviceInformation : IDeviceStrategy
    {
        string EncodedType { get; }

        bool HasMemoryModuleChecksum { get; }

        string SafetyModuleChecksum { get; }

        string MemoryModuleChecksum { get; }

        string DeviceName { get; }
    }
}
