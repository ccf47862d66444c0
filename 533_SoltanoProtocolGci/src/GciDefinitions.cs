/*
 * Constants, service identifiers and data-type codes shared by the GCI frame code.
 */
namespace Soltano.Protocol.Gci
{
    /// <summary>
    /// Holds unrelated values in one enum; callers cast members to a number, as GenerateRqstRes
    /// does with CGciHeaderSize.
    /// </summary>
    public enum GciConstants
    {
        None = 0x00,
        CGciBaseStructSize = 28,
        CGciHeaderSize = 8,  /* [GdiHeader] (octets) */
        CBytesPerIndexInBlock = 8, // - index (2 bytes) , subindex (1 byte), access info (1 byte), reserved (2 bytes) , n x data (2 bytes each)
        CSafeDefaultSegmSize = 128,
        CGciDataSlotSizeDefault = 100,
        CMinIndixesPerBlock = 12, //based on minimum segm size of 128
        /// <summary>
        /// Negative, so it lies outside the range of a byte-sized Tid and cannot equal a real one.
        /// </summary>
        CTidDoNotCare = -1,
        CGciIndex = 8585
    }

    public enum GciSvcId
    {
        None = 0x00,
        ParRD = 0x82,
        ParWR = 0x83,
        ParRDBlk = 0xD0,
        GetSegmSize = 0xD1,
        ParWRBlk = 0xD2,
        GetSuppSvc = 0xD3,
        ParRDBlkVar = 0xD4,
        ParWRBlkVar = 0xD5,
        KeepAlive = 0xFF
    }

    /// <summary>
    /// Internal to this assembly, unlike the two public enums; TypeError at 0xFF sits apart from
    /// the contiguous codes 0x01 to 0x13.
    /// </summary>
    enum GciTypes
    {
        Integer8 = 0x01,
        Integer16 = 0x2,
        Integer32 = 0x03,
        Integer64 = 0x04,
        Unsigned8 = 0x05,
        Unsigned16 = 0x06,
        Unsigned32 = 0x07,
        Unsigned64 = 0x08,
        FloatingPoint = 0x09,
        VisibleString = 0x0A,
        OctetString = 0x0B,
        Bitfield8 = 0x0C,
        Bitfield16 = 0x0D,
        Bitfield32 = 0x0E,
        Fixpoint16 = 0x0F,
        Fixpoint32 = 0x10,
        InvalidType = 0x11,
        LengthType = 0x12,
        FloatingPoint64 = 0x13,
        TypeError = 0xFF
    }
}
