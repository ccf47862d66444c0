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
        AdjOutDynUser32bit,
        // The ixxx fieldbus diagnosis pages' (118) names: the CANopen page's RPDO 1 mapping and the EtherCAT page's
        // receive mapping (both receive PDOs), and the IO-Link page's process data.
        CanOpen = RPdo,
        Rmpdo = RPdo,
        Io = AdjOutDynUser32bit + 1
    }
}
