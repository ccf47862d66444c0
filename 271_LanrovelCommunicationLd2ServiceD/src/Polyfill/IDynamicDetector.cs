using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results;

namespace Lanrovel.Communication.Ld2.Service.Driver.Polyfill.Contracts
{
    /// <summary>
    /// Finds which configured device type a connected device is, by reading its parameters.
    /// </summary>
    public interface IDynamicDetector
    {
        Task<IDeviceIdentification> IdentifyAsync(string fingerprint, Func<DrvParameter, Task<ReadSingleResult>> readFunction);
    }

    public interface IDeviceIdentification
    {
        string DeviceType { get; }

        bool IsEmpty { get; }

        int MaxReadItemsPerBlock { get; }

        int MaxWriteItemsPerBlock { get; }

        bool TryGet<T>(out T instance);
    }
}
