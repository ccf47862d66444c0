/*
 * A device description that can load a new instance of itself, take in module descriptions by slot
 * index, and add menu entries. It can also check for index parameters and read their values by
 * index and subindex.
 */
namespace Lanrovel.Model.Device
{
    public interface IMergeableDeviceDescription : IDeviceDescription
    {
        IDeviceDescription LoadNewInstance();

        void Merge(IDeviceModuleDescription moduleDescription, int slotIndex);

        void CreateMenuEntry(string menuName, int menuIndex, string subMenuName, int subMenuIndex, int index, int subIndex);

        bool HasIndexParameter(int index, int subIndex);

        string GetIndexParameterValue(int index, int subIndex);

        void MergeFinished();
    }
}
