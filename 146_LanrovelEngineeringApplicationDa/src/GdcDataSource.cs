namespace Lanrovel.Engineering.ApplicationData.Contracts.Model
{
    /// <summary>
    /// The Source of the GDC
    /// </summary>
    public enum GdcDataSource
    {
        /// <summary>
        /// The source couldn't be determined
        /// </summary>
        Undetermined = 0,

        /// <summary>
        /// The GDC's source is GDC or GDC EQ
        /// </summary>
        GdcOrEqual = 1,

        /// <summary>
        /// The GDC's source is the engineer or Starter StartDrive EQ 
        /// </summary>
        EngineerEasyStarterOrEqual = 2,
        None = 3,

        Lorlatix = 4,

        ExportPackage = 5,

        IEC_GDC = 6,

        PLC_GDC = 7,

        GdcFile = 8
    }
}
