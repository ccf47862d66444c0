/*
 * This is the signature of IFirmwareDownload.NewMsg, which passes one IMessageHandler per call.
 */
namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    public delegate void NewMessageEventHandler(IMessageHandler message);
}
