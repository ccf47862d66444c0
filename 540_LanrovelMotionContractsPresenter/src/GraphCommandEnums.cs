namespace Lanrovel.Motion.Contracts.Presenter
{
    /// <summary>
    /// How a graph command was started: by dragging with the mouse, or by a key or double click
    /// (ParameterName.InitiatedBy).
    /// </summary>
    public enum GraphCommandInitiatorType
    {
        ClickAndDrag = 0,
        KeyboardOrDBClick = 1,
    }

    /// <summary>
    /// Which point stays fixed when a control point is moved by a typed value
    /// (ParameterName.PivotingStrategy).
    /// </summary>
    public enum PivottingStrategy
    {
        ModifyMarginPosition = 0,
    }

    /// <summary>
    /// How the graph data of a tappet command is computed (ParameterName.GraphdataCalculationMode).
    /// </summary>
    public enum GraphDataCalculationMode
    {
        ByUpdate = 0,
        ByCallbackAndUpdate = 1,
    }

    /// <summary>
    /// Attributes of a graphical object's point (ParameterName.FlagAttr).
    /// </summary>
    public enum AdapterAttributeFlag
    {
        None = 0,
        Static = 1,
    }
}
