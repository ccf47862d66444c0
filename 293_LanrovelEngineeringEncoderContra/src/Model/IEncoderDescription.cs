/*
 * Read-only view of one installed encoder description: its file, identifier, the LXD objects
 * behind it, and its interface, supply voltage, increments, revolutions, boot time and movement.
 */
using DorsaVo;

namespace Lanrovel.Engineering.Encoder.Contracts.Model
{
    public interface IEncoderDescription
    {
        string DescriptionFileName { get; }

        string EncoderId { get; }

        LXD Lxd { get; }
        LXDEncoder LxdEncoder { get; }

        string EncoderInterface { get; }

        double SupplyVoltage { get; }

        int Increments { get; }

        int AbsoluteRevolutions { get; }

        int HiperfaceTypeId { get; }

        int BootTime { get; }

        EncoderMovement Movement { get; }
    }
}
