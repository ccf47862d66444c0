namespace PELTELOR.ElreVia.VisualElem.Trace.Variable
{
    /// <summary>
    /// Stored point type, with an order that differs from EPointTypeDisplay.
    /// </summary>
    public enum EPointType
        : byte
    {
        /// <summary>
        /// Numbers follow declaration order: Dot 0, Cross 1, None 2.
        /// </summary>
        Dot, 
        Cross, 
        None,
        BigCircle,
        SmallCircle
    }

    /// <summary>
    /// Point type as listed in the view; convert explicitly from EPointType, since the numbers
    /// differ.
    /// </summary>
    public enum EPointTypeDisplay
        : byte
    {
        /// <summary>
        /// Draw no point at all
        /// </summary>
        None = 0,
        /// <summary>
        /// Draw a little dot
        /// </summary>
        Dot = 1,
        /// <summary>
        /// Draw a cross
        /// </summary>
        Cross = 2,
        /// <summary>
        /// Draw a small circle
        /// </summary>
        SmallCircle = 3,
        /// <summary>
        /// Draw a big circle
        /// </summary>
        BigCircle = 4
    }
}
