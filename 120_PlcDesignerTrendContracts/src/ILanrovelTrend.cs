namespace PlcDesigner.Trend.Contracts
{
    /// <summary>
    /// Represents a trend definition.
    /// </summary>
    public class ILanrovelTrend
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ILanrovelTrend" /> class.
        /// </summary>
        public ILanrovelTrend()
        {
        }
    }
}
