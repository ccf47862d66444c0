namespace Lanrovel.Gui.CommonDialogs
{
    /// <summary>
    /// The process data object a fieldbus mapping table shows: the one the device receives, the
    /// one it transmits, or the EtherNet/IP assembly of sixteen-bit user words. The device pages
    /// name them differently; the names of one direction stand for the same object.
    /// </summary>
    public enum PdoType
    {
        None,
        UNKNOWN = None,
        RPdo,
        Rpdo = RPdo,
        RxPdo = RPdo,
        RPDO = RPdo,
        TPdo,
        Tpdo = TPdo,
        TxPdo = TPdo,
        TPDO = TPdo,
        AdjInDynUser16bit,
        AdjInDynUser32bit,
        AdjOutDynUser32bit
    }
}
