/*
 * Converts configuration values into driver terms: a parameter setting into the DrvParameter used
 * for reads, and a Soltano data type into its matching CLR type.
 */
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

        /// <summary>
        /// Each enum member maps to the CLR type of the same width, for example Ui2 to ushort and
        /// R8 to double. Any value without a case, including an undefined integer cast to the enum,
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public static Type ToClrType(this SoltanoDataType dataType) =>
            dataType switch
            {
                SoltanoDataType.String => typeof(string),
                SoltanoDataType.Bool => typeof(bool),
                SoltanoDataType.I1 => typeof(sbyte),
                SoltanoDataType.Ui1 => typeof(byte),
                SoltanoDataType.I2 => typeof(short),
                SoltanoDataType.Ui2 => typeof(ushort),
                SoltanoDataType.I4 => typeof(int),
                SoltanoDataType.Ui4 => typeof(uint),
                SoltanoDataType.I8 => typeof(long),
                SoltanoDataType.Ui8 => typeof(ulong),
                SoltanoDataType.R4 => typeof(float),
                SoltanoDataType.R8 => typeof(double),
                SoltanoDataType.ByteArray => typeof(byte[]),
                _ => throw new ArgumentOutOfRangeException(nameof(dataType), dataType, null)
            };
    }
}
