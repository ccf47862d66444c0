namespace Iodd.ApplicationConfiguration
{
    /// <summary>
    /// Enumeration of signal pools (the sections in an IODD).
    /// </summary>
    public enum SignalPoolType
    {
        /// <summary>
        /// Binary signals, i.e. bits.
        /// </summary>
        Binary,

        /// <summary>
        /// Analog signals, i.e. variables with multiple bits.
        /// </summary>
        Analog,
    }
}
