namespace PELTELOR.ElreVia.VisualElem.Trace
{
    /// <summary>
    /// Time resolution of a recording.
    /// </summary>
    public enum Resolution
        : byte
    {
        /// <summary>
        /// Default value, so a resolution left unset means milliseconds.
        /// </summary>
        MilliSeconds,
        MicroSeconds
    }
}
