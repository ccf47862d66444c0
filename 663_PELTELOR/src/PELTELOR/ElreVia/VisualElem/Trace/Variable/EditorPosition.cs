namespace PELTELOR.ElreVia.VisualElem.Trace.Variable
{
    /// <summary>
    /// Positions of the controls in the variable settings control.
    /// </summary>
    public enum EditorPosition
        : int
    {
        /// <summary>
        /// Default value, naming no control.
        /// </summary>
        Undefined,
        Variable,
        VisibilityVariable,
        MinWarningArea,
        MinColor,
        MaxWarningArea,
        MaxColor,
        /// <summary>
        /// The buttons that open the input assistant, separate from the fields they fill.
        /// </summary>
        LauchInputAssistantVariable,
        LauchInputAssistantVisibilityVariable,
        DisplayVariableName,
        Description,
        LineStyle,
        LineWidth,
        LauchInputAssistantRecordCondition,
        RecordCondition
    }
}
