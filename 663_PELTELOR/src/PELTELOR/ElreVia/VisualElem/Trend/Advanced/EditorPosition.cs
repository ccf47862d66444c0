namespace PELTELOR.ElreVia.VisualElem.Trend.Advanced
{
    /// <summary>
    /// Positions of the controls in the advanced settings dialog of a trend.
    /// </summary>
    public enum EditorPosition
        : int
    {
        /// <summary>
        /// Default value, naming no control.
        /// </summary>
        Undefined,
        AdditionalRuntimeBufferForNMilliseconds,
        EveryNCycles
    }
}
