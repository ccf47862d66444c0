/*
 * Describes a parameter set file header. Its identification values (file type, version, vendor,
 * product code, revision, software type key) are read-only. Its size, offset and CRC values are
 * settable, each with a matching long ...Position property.
 */
namespace Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism.ParameterSetFile
{
    public interface IFileHeader
    {
        uint FileType { get; }
        uint Version { get; }
        uint FileSize { get; set; }
        long FileSizePosition { get; set; }
        uint Vendor { get; }
        uint ProductCode { get; }
        uint Revision { get; }
        uint DataOffset { get; set; }
        long DataOffsetPosition { get; set; }
        uint DataSize { get; set; }
        long DataSizePosition { get; set; }
        uint Crc { get; set; }
        long CrcPosition { get; set; }
        byte[] SoftwareTypeKey { get; }
    }
}
