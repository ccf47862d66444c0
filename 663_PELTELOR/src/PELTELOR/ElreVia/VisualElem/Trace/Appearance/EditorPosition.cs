namespace PELTELOR.ElreVia.VisualElem.Trace.Appearance
{
    /// <summary>
    /// Positions of the controls in the appearance settings dialog.
    /// </summary>
    public enum EditorPosition
        : int
    {
        /// <summary>
        /// Default value, naming no control.
        /// </summary>
        Undefined,
        Ok,
        BackColor,
        AddYAxis,
        DeleteYAxis,
        UseAsDefault
    }
}
