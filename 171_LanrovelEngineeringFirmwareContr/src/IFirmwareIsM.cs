/*
 * Exposes only an EncodedType string, as IFirmwareI500Module does.
 */
namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    public interface IFirmwareIsM
    {
        string EncodedType { get; }
    }
}
