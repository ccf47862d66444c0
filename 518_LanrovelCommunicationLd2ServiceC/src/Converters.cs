using Lanrovel.Communication.Ld2.Service.Contracts.Handles;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Core.Driver;

/// <summary>
/// Maps service item data types to driver type codes; holds no state.
/// </summary>
public static class Converters
{
    /// <summary>
    /// IP4_ADDRESS is passed as a visible string and BOOL_ARRAY as unknown. MAX is rejected as a
    /// bound, not a type. Other defined members map to unknown, while undefined values, such as a
    /// cast out-of-range integer, throw ArgumentOutOfRangeException.
    /// </summary>
    public static SoltanoDataType Convert(ItemDataType t) => t switch
    {
        ItemDataType.IGNORE       => SoltanoDataType.SOLTANO_TYPE_UNKNOWN,
        ItemDataType.UINT8        => SoltanoDataType.SOLTANO_TYPE_U8,
        ItemDataType.INT8         => SoltanoDataType.SOLTANO_TYPE_I8,
        ItemDataType.INT16        => SoltanoDataType.SOLTANO_TYPE_I16,
        ItemDataType.UINT16       => SoltanoDataType.SOLTANO_TYPE_U16,
        ItemDataType.INT32        => SoltanoDataType.SOLTANO_TYPE_I32,
        ItemDataType.UINT32       => SoltanoDataType.SOLTANO_TYPE_U32,
        ItemDataType.INT64        => SoltanoDataType.SOLTANO_TYPE_I64,
        ItemDataType.UINT64       => SoltanoDataType.SOLTANO_TYPE_U64,
        ItemDataType.REAL32       => SoltanoDataType.SOLTANO_TYPE_REAL32,
        ItemDataType.REAL64       => SoltanoDataType.SOLTANO_TYPE_REAL64,
        ItemDataType.STRING       => SoltanoDataType.SOLTANO_TYPE_VISIBLE_STRING,
        ItemDataType.BOOL         => SoltanoDataType.SOLTANO_TYPE_BOOL,
        ItemDataType.IP4_ADDRESS  => SoltanoDataType.SOLTANO_TYPE_VISIBLE_STRING,
        ItemDataType.UINT8_ARRAY  => SoltanoDataType.SOLTANO_ARRAY_U8,
        ItemDataType.BOOL_ARRAY   => SoltanoDataType.SOLTANO_TYPE_UNKNOWN,
        ItemDataType.MAX => throw new ArgumentOutOfRangeException(nameof(t), t, null),
        _ when Enum.IsDefined(t) => SoltanoDataType.SOLTANO_TYPE_UNKNOWN,
        _ => throw new ArgumentOutOfRangeException(nameof(t), t, null)
    };
}
