namespace Lanrovel.Motion.Contracts.View
{
    /// <summary>
    /// Supported data models as provided by cam commander
    /// </summary>
    public enum DataModel
    {
        /// <summary>
        /// Segment based data model, for which curve editing is supported
        /// </summary>
        Segments,

        /// <summary>
        /// Points based data model, for which table editing is supported
        /// </summary>
        PointTable,

        /// <summary>
        /// Tappet track data.
        /// </summary>
        Tappet,

        // The name the editor facade (544) uses.
        Segment = Segments,
    }
}
