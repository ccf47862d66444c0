using System;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Polyfill.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Polyfill.Dynamic
{
    public static class Extensions
    {
        public static DrvParameter GetParameter(this IParameterSetting f) => new(
            f.Index,
            f.SubIndex,
            f.DataType,
            f.ByteLength);

        public static Type ToClrType(this SoltanoDataType dataType) =>
            dataType switch
            {
                SoltanoDataType.BooleanList or
                SoltanoDataType.String => typeof(string),
                SoltanoDataType.Boolean => typeof(bool),
                SoltanoDataType.Integer8 => typeof(sbyte),
                SoltanoDataType.Unsigned8 => typeof(byte),
                SoltanoDataType.Integer16 => typeof(short),
                SoltanoDataType.Unsigned16 => typeof(ushort),
                SoltanoDataType.Integer32 => typeof(int),
                SoltanoDataType.Unsigned32 => typeof(uint),
                SoltanoDataType.Integer64 => typeof(long),
                SoltanoDataType.Unsigned64 => typeof(ulong),
                SoltanoDataType.Real => typeof(float),
                SoltanoDataType.Real64 => typeof(double),
                SoltanoDataType.OctetString => typeof(byte[]),
                _ => throw new ArgumentOutOfRangeException(nameof(dataType), dataType, null)
            };
    }
}
