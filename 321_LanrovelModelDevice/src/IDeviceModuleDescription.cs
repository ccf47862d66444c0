/*
 * Module description with identity, slot type, display and product names, and an active flag.
 */
namespace Lanrovel.Model.Device
{
    public interface IDeviceModuleDescription : IDescription
    {
        IDescriptionIdentity Identity { get; }

        string SlotType { get; }

        string DisplayName { get; }

        bool IsActiveModule { get; }

        string ProductName { get; }
    }
}
