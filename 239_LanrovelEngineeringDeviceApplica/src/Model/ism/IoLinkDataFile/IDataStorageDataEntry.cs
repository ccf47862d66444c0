/*
 * Describes one data storage entry: index, sub-index, declared data length and the raw bytes.
 */
namespace Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism.IoLinkDataFile
{
    public interface IDataStorageDataEntry
    {
        ushort Index { get; }
        byte SubIndex { get; }
        byte DataLength { get; }
        byte[] Data { get; }
    }
}
