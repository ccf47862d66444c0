namespace PELTELOR.ElreVia.VisualElem.Trace.Copy
{
    /// <summary>
    /// Positions of the controls in the dialog to copy from a trace.
    /// </summary>
    public enum EditorPosition
        : int
    {
        /// <summary>
        /// Default value, naming no control.
        /// </summary>
        Undefined,
        AvailableTrace,
        Ok
    }
}
