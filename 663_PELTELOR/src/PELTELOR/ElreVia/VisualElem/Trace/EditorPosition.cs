namespace PELTELOR.ElreVia.VisualElem.Trace
{
    /// <summary>
    /// Positions of the controls in the trace configuration dialog.
    /// </summary>
    public enum EditorPosition
        : int
    {
        /// <summary>
        /// Default value, naming no control; the other members each name one dialog control.
        /// </summary>
        Undefined,
        AddVariable,
        DeleteVariable,
        CutVariable,
        CopyVariable,
        PasteVariable,
        ExportTraceConfiguration
    }
}
