namespace Lanrovel.Implementations.GciManager.Results
{
    using Lanrovel.Engineering.GciManager.Contracts.Model;

    /// <summary>
    /// holds the segment size
    /// </summary>
    internal class GetSegmentSizeResult : IGetSegmentSizeResult
    {
        public GetSegmentSizeResult(uint segmentSize)
        {
            // The segment size is stored unchecked, exactly as received.
            SegmentSize = segmentSize;
        }

        /// <summary>
        /// gets the segment size
        /// </summary>
        public uint SegmentSize
        { get; private set; }
    }
}
