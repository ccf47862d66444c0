using Lanrovel.Model.Device.Identification;

namespace Lanrovel.Engineering.Device.Contracts.Strategies
{
    /// <summary>
    /// An identification strategy that also identifies the IO-Link devices at the device's terminals
    /// and adds their descriptions to the identification result.
    /// </summary>
    public interface IIoLinkIdentification
    {
        void IdentifyIoLinkDevices(IIdentificationResult identificationResult);
    }
}
