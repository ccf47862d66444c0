/*
 * Settable flags recording block read and write support, whether the device uses device index
 * type, and whether it is known.
 */
namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts
{
    public interface ISupportedServices
    {
        bool IsReadBlockSupported { get; set; }
        bool IsWriteBlockSupported { get; set; }
        bool IsDeviceIndexType { get; set; }
        bool IsKnownDevice { get; set; }
    }
}
