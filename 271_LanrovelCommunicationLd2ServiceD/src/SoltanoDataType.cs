/*
 * Numeric type codes for parameter values, stored in 16 bits, plus alias names from other
 * transports that map onto the same codes. Only three members add new values.
 */
using System.Diagnostics.CodeAnalysis;

namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts
{
    [SuppressMessage("Design", "CA1008:Enums sollten Nullwert aufweisen", Justification = "<Ausstehend>")]
    public enum SoltanoDataType : ushort
    {
        Empty = 0x0000,
        I2 = 0x0002,
        I4 = 0x0003,
        R4 = 0x0004,
        R8 = 0x0005,
        String = 0x0008,
        Bool = 0x000B,
        I1 = 0x0010,
        Ui1 = 0x0011,
        Ui2 = 0x0012,
        Ui4 = 0x0013,
        I8 = 0x0014,
        Ui8 = 0x0015,
        /// <summary>
        /// ByteArray is the only base code above 0xFF, so DrvParameter hashing caps its
        /// contribution at 0xFF.
        /// </summary>
        ByteArray = 0x2011,

        // Names the ADS EtherCAT transport (524) uses for the same type codes.
        Unknown = Empty,
        /// <summary>
        /// These aliases equal existing members, so ToString or Enum.GetName on a shared value may
        /// return any of the names that share it.
        /// </summary>
        SInt8 = I1, SInt16 = I2, SInt32 = I4, SInt64 = I8,
        UInt8 = Ui1, UInt16 = Ui2, UInt32 = Ui4, UInt64 = Ui8,
        SignedInteger8 = I1, SignedInteger16 = I2, SignedInteger32 = I4, SignedInteger64 = I8,
        UnsignedInteger8 = Ui1, UnsignedInteger16 = Ui2, UnsignedInteger32 = Ui4, UnsignedInteger64 = Ui8,
        Single = R4, Float = R4, Double = R8, Boolean = Bool, Text = String,
        Binary = ByteArray, ByteArray16 = ByteArray,

        // Names the ADS EtherCAT driver (519) uses for the same type codes.
        BOOLEAN = Bool, Byte = Ui1,
        INT8 = I1, INT16 = I2, INT32 = I4, INT64 = I8,
        UINT8 = Ui1, UINT16 = Ui2, UINT32 = Ui4, UINT64 = Ui8,
        REAL32 = R4, REAL64 = R8, VISIBLE_STRING = String, OCTET_STRING = ByteArray,
        TypeUnknown = Empty, TypeInt8 = I1, TypeInt16 = I2, TypeInt32 = I4,
        /// <summary>
        /// These three are the only codes without an earlier equivalent; at 5900 and above they
        /// also hit the 0xFF cap in DrvParameter hashing, which gives all three the same
        /// contribution.
        /// </summary>
        TypeArrayInt8 = 5900, TypeArrayInt16 = 5901, TypeArrayInt32 = 5902
    }
}
