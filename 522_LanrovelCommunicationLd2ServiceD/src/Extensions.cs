using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;
using System;
using System.Text;
using ContractFileAccess = Lanrovel.Communication.Ld2.Service.Driver.Contracts.Files.FileAccess;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci
{
    public static class Extensions
	{
        /// <summary>
        /// True only for the 8-, 16- and 32-bit integer types and float32. Bool, the 64-bit types,
        /// strings and byte arrays return false.
        /// </summary>
        public static bool FitsIntoBlock(this SoltanoDataType dataType)
        {
            switch (dataType)
            {
                case SoltanoDataType.SignedByte16:
                case SoltanoDataType.SignedByte32:
                case SoltanoDataType.float32:
                case SoltanoDataType.SingedByte8:
                case SoltanoDataType.UnsignedByte8:
                case SoltanoDataType.UnsignedByte16:
                case SoltanoDataType.UnsignedByte32:
                    return true;
                default:
                    return false;
            }
        }


        /// <summary>
        /// Fixed byte width of a value of each type; Bool takes one byte. Types without a case,
        /// such as StringIEC and ByteArray, return 0.
        /// </summary>
        public static byte GetSize(this SoltanoDataType dataType)
        {
            switch (dataType)
            {
                case SoltanoDataType.SingedByte8:
                case SoltanoDataType.UnsignedByte8:
                    return 1;
                case SoltanoDataType.UnsignedByte16:
                case SoltanoDataType.SignedByte16:
                    return 2;
                case SoltanoDataType.UnsignedByte32:
                case SoltanoDataType.SignedByte32:
                case SoltanoDataType.float32:
                    return 4;
                case SoltanoDataType.UnsignedByte64:
                case SoltanoDataType.SignedByte64:
                case SoltanoDataType.float64:
                    return 8;
                case SoltanoDataType.Bool:
                    return 1;
                default:
                    return 0;
            }
        }


        /// <summary>
        /// Bool has no code of its own and maps to ByteArray, as ByteArray does. Types without a
        /// case return GciType.None.
        /// </summary>
        public static GciType ToGciDataType(this SoltanoDataType dataType)
        {
            switch (dataType)
            {
                case SoltanoDataType.SingedByte8:
                    return GciType.SingleByte;
                case SoltanoDataType.UnsignedByte16:
                    return GciType.UnsignedDoubleByte;
                case SoltanoDataType.UnsignedByte32:
                    return GciType.UnsignedQuadByte;
                case SoltanoDataType.StringIEC:
                    return GciType.StringIEC;
                case SoltanoDataType.float32:
                    return GciType.Float;
                case SoltanoDataType.SignedByte16:
                    return GciType.DoubleByte;
                case SoltanoDataType.SignedByte32:
                    return GciType.QuadByte;
                case SoltanoDataType.SignedByte64:
                    return GciType.OctByte;
                case SoltanoDataType.UnsignedByte64:
                    return GciType.UnsignedOctByte;
                case SoltanoDataType.UnsignedByte8:
                    return GciType.UnsignedSingleByte;
                case SoltanoDataType.float64:
                    return GciType.Double;
                case SoltanoDataType.Bool:
                    return GciType.ByteArray;
                case SoltanoDataType.ByteArray:
                    return GciType.ByteArray;
                default:
                    return GciType.None;
            }
        }


        /// <summary>
        /// Always returns exactly 3 ASCII bytes. Shorter mode strings are zero-padded, so "rb"
        /// gives 'r', 'b', 0. Math.Min keeps the copy inside the buffer.
        /// </summary>
        public static byte[] ToPermissionBytes(this ContractFileAccess mode)
        {
            var bytes = new byte[3];
            var str = mode.ToPermissionString();
            var modeBytes = Encoding.ASCII.GetBytes(str);

            Buffer.BlockCopy(modeBytes, 0, bytes, 0, Math.Min(bytes.Length, modeBytes.Length));
            return bytes;
        }


        /// <summary>
        /// Mode strings follow C fopen: b marks binary, and + adds the other direction. Modes
        /// without a case return an empty string.
        /// </summary>
        public static string ToPermissionString(this ContractFileAccess mode)
        {
            switch (mode)
            {
                case ContractFileAccess.Read:
                    return "rb";
                case ContractFileAccess.ReadWrite:
                    return "rb+";
                case ContractFileAccess.Write:
                    return "wb";
                case ContractFileAccess.WriteRead:
                    return "wb+";
                case ContractFileAccess.Append:
                    return "ab";
                case ContractFileAccess.AppendRead:
                    return "ab+";
                default: 
                    return "";
            }
        }
    }
}
