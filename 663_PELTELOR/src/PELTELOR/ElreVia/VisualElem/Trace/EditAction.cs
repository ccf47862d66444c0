namespace PELTELOR.ElreVia.VisualElem.Trace
{
    /// <summary>
    /// Kind of edit action that accompanies the selection of a trace node.
    /// </summary>
    public enum EditAction
        : int
    {
        /// <summary>
        /// No edit accompanies the selection; the node is only selected.
        /// </summary>
        None,
        AddVariable,
        EditAppearance
    }
}
