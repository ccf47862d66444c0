/*
 * Supplies every available device communication implementation as an array.
 */
namespace Lanrovel.Communication.Ld2.Service.Contracts.Devices;

public interface IDeviceCommunicationFactory
{
    IDeviceCommunication[] FindAllDeviceCommunications();
}
