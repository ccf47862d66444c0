/*
 * Maps Soltano data types and contract file-access modes to what the Gci protocol layer works
 * with: whether a value fits in a block, its byte size, its GciType, and a mode string with a
 * fixed three-byte form. The methods are independent switches, except that ToPermissionBytes
 * builds on ToPermissionString.
 */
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
        /// True only for the integer and R4 types of one, two or four bytes; Bool is excluded even
        /// though GetSize gives it one byte, as are all eight-byte, String and ByteArray types.
        /// </summary>
        public static bool FitsIntoBlock(this SoltanoDataType dataType)
        {
            switch (dataType)
            {
                case SoltanoDataType.I2:
                case SoltanoDataType.I4:
                case SoltanoDataType.R4:
                case SoltanoDataType.I1:
                case SoltanoDataType.Ui1:
                case SoltanoDataType.Ui2:
                case SoltanoDataType.Ui4:
                    return true;
                default:
                    return false;
            }
        }


        /// <summary>
        /// Returns the fixed width in bytes; variable-length types such as String and ByteArray,
        /// and any unlisted value, return 0, so 0 here means no fixed size.
        /// </summary>
        public static byte GetSize(this SoltanoDataType dataType)
        {
            switch (dataType)
            {
                case SoltanoDataType.I1:
                case SoltanoDataType.Ui1:
                    return 1;
                case SoltanoDataType.Ui2:
                case SoltanoDataType.I2:
                    return 2;
                case SoltanoDataType.Ui4:
                case SoltanoDataType.I4:
                case SoltanoDataType.R4:
                    return 4;
                case SoltanoDataType.Ui8:
                case SoltanoDataType.I8:
                case SoltanoDataType.R8:
                    return 8;
                case SoltanoDataType.Bool:
                    return 1;
                default:
                    return 0;
            }
        }


        /// <summary>
        /// Bool and ByteArray both map to OctetString, so this mapping cannot be reversed uniquely;
        /// unlisted values give InvalidType.
        /// </summary>
        public static GciType ToGciDataType(this SoltanoDataType dataType)
        {
            switch (dataType)
            {
                case SoltanoDataType.I1:
                    return GciType.Integer8;
                case SoltanoDataType.Ui2:
                    return GciType.Unsigned16;
                case SoltanoDataType.Ui4:
                    return GciType.Unsigned32;
                case SoltanoDataType.String:
                    return GciType.VisibleString;
                case SoltanoDataType.R4:
                    return GciType.FloatingPoint;
                case SoltanoDataType.I2:
                    return GciType.Integer16;
                case SoltanoDataType.I4:
                    return GciType.Integer32;
                case SoltanoDataType.I8:
                    return GciType.Integer64;
                case SoltanoDataType.Ui8:
                    return GciType.Unsigned64;
                case SoltanoDataType.Ui1:
                    return GciType.Unsigned8;
                case SoltanoDataType.R8:
                    return GciType.FloatingPoint64;
                case SoltanoDataType.Bool:
                    return GciType.OctetString;
                case SoltanoDataType.ByteArray:
                    return GciType.OctetString;
                default:
                    return GciType.InvalidType;
            }
        }


        /// <summary>
        /// Always returns exactly three bytes: the ASCII mode string copied in and zero-padded,
        /// e.g. "rb" gives 'r', 'b', 0 and "ab+" fills all three.
        /// </summary>
        public static byte[] ToPermissionBytes(this ContractFileAccess mode)
        {
            var bytes = new byte[3];
            var str = mode.ToPermissionString();
            var modeBytes = Encoding.ASCII.GetBytes(str);

            // Math.Min caps the copy at the buffer length, so a string longer than three
            // characters would be cut short rather than overflow the buffer.
            Buffer.BlockCopy(modeBytes, 0, bytes, 0, Math.Min(bytes.Length, modeBytes.Length));
            return bytes;
        }


        /// <summary>
        /// Mode strings follow the C fopen convention: r reads from the start, w creates or
        /// truncates, a appends, + adds the other direction, and b means binary.
        /// </summary>
        public static string ToPermissionString(this ContractFileAccess mode)
        {
            switch (mode)
            {
                case ContractFileAccess.ReadFromStart:
                    return "rb";
                case ContractFileAccess.ReadOrWriteExisting:
                    return "rb+";
                case ContractFileAccess.WriteNew:
                    return "wb";
                case ContractFileAccess.ReadOrWriteNew:
                    return "wb+";
                case ContractFileAccess.Append:
                    return "ab";
                case ContractFileAccess.ReadOrAppend:
                    return "ab+";
                // Unlisted modes yield an empty string rather than throwing.
                default: 
                    return "";
            }
        }
    }
}
