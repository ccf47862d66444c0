/*
 * A slot, seen through its display name, id, type and offset.
 */
namespace Lanrovel.Model.Device
{
    public interface ISlot
    {
        string DisplayName { get; }

        string Id { get; }

        string Type { get; }

        int Offset { get; }
    }
}
