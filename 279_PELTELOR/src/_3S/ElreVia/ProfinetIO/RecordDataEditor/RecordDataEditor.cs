/*
 * Maps record data type names to numeric codes and declares three callbacks, each receiving one
 * command result type: general, read or write. Most codes lie below 0x80. Bit and BitArea stand
 * apart at 1000 and 1001, and several names share a value.
 */
namespace _3S.ElreVia.ProfinetIO.RecordDataEditor
{
    using System;
    using _3S.ElreVia.ProfinetIO.OnlineServices;
    using _3S.ElreVia.ProfinetIO.PNStructures;
    using PELTELOR.ElreVia.Utilities;

    public enum PNDataType
    {
        /// <summary>
        /// 1000 and 1001 lie far above every other code here (the highest is 0x7D), so they cannot
        /// collide with the other members.
        /// </summary>
        Bit                                 = 1000,
        BitArea                             = 1001,

        /// <summary>
        /// Integer64 and Unsigned64 sit at 0x37 and 0x38, outside the run of 2 to 7 used by the
        /// narrower integers, so a range check over 2..7 misses them.
        /// </summary>
        Integer8                            = 0x0002,
        Integer16                           = 0x0003,
        Integer32                           = 0x0004,
        Integer64                           = 0x0037,

        Unsigned8                           = 0x0005,
        Unsigned16                          = 0x0006,
        Unsigned32                          = 0x0007,
        Unsigned64                          = 0x0038,

        Float32                             = 0x0008,
        Float64                             = 0x000F,

        BinaryDate                          = 0x0032,
        TimeOfDaywithdateindication         = 0x000C,
        TimeOfDaywithoutdateindication      = 0x0034,
        TimeDifferencewithdateindication    = 0x0035,
        TimeDifferencewithoutdateindication = 0x0036,
        NetworkTime                         = 0x003A,
        NetworkTimeDifference               = 0x003B,
        // The time spans CheckIsTimeSpan names, without and with date indication.
        TimeDifference16                    = TimeDifferencewithoutdateindication,
        TimeDifference32                    = TimeDifferencewithdateindication,

        VisibleString                       = 0x0009,
        OctetString                         = 0x000A,
        UnicodeString8                      = 0x0028,
        Item61131_STRING                    = 0x0029,
        Item61131_WSTRING                   = 0x002A,
    
        TimeStamp                           = 0x003C,
        TimeStampDifference                 = 0x003D,
        TimeStampDifferenceShort            = 0x003E,

        OctetString2Unsigned8               = 0x0067,

        Unsigned16_S                        = 0x0068,
        Integer16_S                         = 0x0069,
        Unsigned8_S                         = 0x006A,
        OctetString_S                       = 0x006B,
   
        /// <summary>
        /// Float32Status8 and Float32Unsigned8 share 0x65, so they compare equal, and ToString or
        /// Enum.GetName on 0x65 may return either name.
        /// </summary>
        Float32Status8                      = 0x0065,
        Float32Unsigned8                    = 0x0065,

        F_MessageTrailer4Byte               = 0x006E,
        F_MessageTrailer5Byte               = 0x006F,

        Unsigned8Unsigned8                  = 0x0066,

        Boolean                             = 0x0001,
   
        V2                                  = 0x0073,
        L2                                  = 0x0074,

	    N2 = 0x0071,
	    N4 = 0x0072,
	    X2 = 0x007B,
	    X4 = 0x007C,
	    E2 = 0x0079,
	    C4 = 0x007A,
	    Unipolar216 = 0x007D,
	    R2 = 0x0075,
	    T2 = 0x0076,
	    T4 = 0x0077,
	    D2 = 0x0078,
    }

    /// <summary>
    /// Each callback returns nothing and receives one result object; the three differ only in the
    /// result type.
    /// </summary>
    internal delegate void RecordDataCallback(RecordDataCommandResult cmd);
    internal delegate void RecordDataReadCallback(RecordDataReadResult cmd);
    internal delegate void RecordDataWriteCallback(RecordDataWriteResult cmd); 
}
