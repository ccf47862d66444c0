namespace Lanrovel.Implementations.GciManager.Results
{
    using Lanrovel.Engineering.GciManager.Contracts.Model;

    /// <summary>
    /// holds the sizes
    /// </summary>
    internal class GetSizeDirResult : IGetSizeDirResult
    {
        public GetSizeDirResult(uint directorySize, uint freeSpace)
        {
            // Both values are stored as given; nothing checks that free space is related to the
            // directory size.
            this.DirectorySize = directorySize;
            this.FreeSpace = freeSpace;
        }

        /// <summary>
        /// gets the size of the directory
        /// </summary>
        public uint DirectorySize
        { get; private set; }

        /// <summary>
        /// gets the free space of the secondary storage
        /// </summary>
        public uint FreeSpace
        { get; private set; }
    }
}
