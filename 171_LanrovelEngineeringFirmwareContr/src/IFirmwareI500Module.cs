/*
 * Exposes only an EncodedType string; IFirmwareIsM declares the same single member.
 */
namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    public interface IFirmwareI500Module
    {
        string EncodedType { get; }
    }
}
