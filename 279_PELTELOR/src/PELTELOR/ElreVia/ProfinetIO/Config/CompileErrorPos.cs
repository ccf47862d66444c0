namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// These are aliases of ValidationPos values, so the two must stay equal.
    /// </summary>
    static class CompileErrorPos
    {
        /// <summary>
        /// Position description: Error in ip address
        /// </summary>
        internal const long IP = (long)ValidationPos.IP;

        /// <summary>
        /// Position description: Error in Station name
        /// </summary>
        internal const long StationName = (long)ValidationPos.StationName;
    }
}
