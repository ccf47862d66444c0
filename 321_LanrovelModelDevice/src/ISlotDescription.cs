/*
 * A slot's description: its id, slot type and offset.
 */
namespace Lanrovel.Model.Device
{
    public interface ISlotDescription
    {
        string Id { get; }

        string SlotType { get; }

        int Offset { get; }
    }
}
