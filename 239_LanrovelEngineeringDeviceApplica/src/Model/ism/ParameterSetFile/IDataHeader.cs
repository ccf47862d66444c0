/*
 * Describes a parameter set data header. Each settable offset and size has a matching long
 * ...Position property.
 */
namespace Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism.ParameterSetFile
{
    public interface IDataHeader
    {
        uint HeaderType { get; }
        uint ParamDataOffset { get; set; }
        long ParamDataOffsetPosition { get; set; }
        uint DataSize { get; set; }
        long DataSizePosition { get; set; }
    }
}
