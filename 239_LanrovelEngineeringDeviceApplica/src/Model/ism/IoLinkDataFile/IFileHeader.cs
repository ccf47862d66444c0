/*
 * Describes an IO-Link data file header: total size, header size, initial indication and format
 * version.
 */
namespace Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism.IoLinkDataFile
{
    public interface IFileHeader
    {
        uint FileSize { get; }
        uint HeaderSize { get; }
        uint InitialIndication { get; }
        uint FileVersion { get; }
    }
}
