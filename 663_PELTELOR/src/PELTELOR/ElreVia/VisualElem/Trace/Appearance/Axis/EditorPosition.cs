namespace PELTELOR.ElreVia.VisualElem.Trace.Appearance.Axis
{
    /// <summary>
    /// Positions of the controls in the axis settings control.
    /// </summary>
    public enum EditorPosition
        : int
    {
        /// <summary>
        /// Default value, naming no control.
        /// </summary>
        Undefined,
        DisplayMode,
        FixedLength,
        Minimum,
        Maximum,
        Length,
        GridColor,
        DescriptionAvailable,
        DescriptionText,
        TickMarks,
        FixedSpacing,
        TickMarkDistance,
        TickMarkSubdivisions,
        /// <summary>
        /// Buttons next to the minimum and maximum fields, which are separate controls from Minimum
        /// and Maximum.
        /// </summary>
        MinimumButton,
        MaximumButton
    }
}
