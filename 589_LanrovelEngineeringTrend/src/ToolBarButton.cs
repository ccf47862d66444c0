namespace Lanrovel.Engineering.Trend
{
    /// <summary>
    /// The trend toolbar's buttons (or groups of them) that the control enables and disables.
    /// </summary>
    public enum ToolBarButton
    {
        All,
        AutoScale,
        YAutoScale,
        Copy,
        LoadDataSet,
        SaveFile,
        Print,
        Play,
        Stop,
        CurveZoom,
        Timescale,
        Comment,
        CloseDataSet,
        DeleteDataSet
    }
}
