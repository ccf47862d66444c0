namespace Lanrovel.Implementations.GciManager.Results
{
    using Lanrovel.Engineering.GciManager.Contracts.Model;

    /// <summary>
    /// holds the file size
    /// </summary>
    internal class GetFileSizeResult : IGetFileSizeResult
    {
        /// <summary>
        /// Takes the size as given; no range check is made.
        /// </summary>
        public GetFileSizeResult(uint fileSize)
        {
            this.FileSize = fileSize;
        }

        /// <summary>
        /// gets the file size
        /// </summary>
        public uint FileSize
        { get; private set; }
    }
}
