/*
 * Maps each driver-side ItemDataType to the matching SoltanoDataType through a single switch
 * expression, pairing signed and unsigned integer widths, floating-point sizes, strings, booleans
 * and byte arrays. Undefined, ArrayOfBool and any other defined member become
 * SoltanoDataType.Empty, and only values outside the enum throw.
 */
using Lanrovel.Communication.Ld2.Service.Contracts.Handles;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Core.Driver;

/// <summary>
/// Holds no state, so Convert needs no setup or call order. For example, Int becomes I4 and Ushort
/// becomes Ui2, while an integer cast to ItemDataType that names no member throws with that value
/// attached.
/// </summary>
public static class Converters
{
    /// <summary>
    /// ArrayOfBool is passed as unknown. Other defined members map to unknown, while undefined values, such as a
    /// cast out-of-range integer, throw ArgumentOutOfRangeException.
    /// </summary>
    public static SoltanoDataType Convert(ItemDataType t) => t switch
    {
        ItemDataType.Undefined    => SoltanoDataType.Empty,
        ItemDataType.Byte         => SoltanoDataType.Ui1,
        ItemDataType.Sbyte        => SoltanoDataType.I1,
        ItemDataType.Short        => SoltanoDataType.I2,
        ItemDataType.Ushort       => SoltanoDataType.Ui2,
        ItemDataType.Int          => SoltanoDataType.I4,
        ItemDataType.Uint         => SoltanoDataType.Ui4,
        ItemDataType.Long         => SoltanoDataType.I8,
        ItemDataType.Ulong        => SoltanoDataType.Ui8,
        ItemDataType.Float        => SoltanoDataType.R4,
        ItemDataType.Double       => SoltanoDataType.R8,
        ItemDataType.String       => SoltanoDataType.String,
        ItemDataType.Bool         => SoltanoDataType.Bool,
        ItemDataType.ArrayOfByte  => SoltanoDataType.ByteArray,
        ItemDataType.ArrayOfBool  => SoltanoDataType.Empty,
        _ when Enum.IsDefined(typeof(ItemDataType), t) => SoltanoDataType.Empty,
        _ => throw new ArgumentOutOfRangeException(nameof(t), t, null)
    };
}
