namespace PELTELOR.ElreVia.VisualElem.Trend.Record
{
    /// <summary>
    /// Positions of the controls for the storage settings of a trend.
    /// </summary>
    public enum EditorPositionTrendStorage
        : int
    {
        /// <summary>
        /// Default value, naming no control.
        /// </summary>
        Undefined,
        NoLimit,
        CountRecords,
        CountRecordsValue,
        MaximumStorageValue,
        MaximumStorage,
        MaximumStorageUnit
    }
}
