namespace Lanrovel.Safety.Strategies
{
    public interface IDeviceInformation : IDeviceStrategy
    {
        bool HasMemoryModuleChecksum { get; }

        string SafetyModuleChecksum { get; }

        string MemoryModuleChecksum { get; }

        string DeviceName { get; }
    }
}
