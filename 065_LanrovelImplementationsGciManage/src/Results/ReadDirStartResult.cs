namespace Lanrovel.Implementations.GciManager.Results
{
    using Lanrovel.Engineering.GciManager.Contracts.Model;

    /// <summary>
    /// holds the result of the ReadDirStart service
    /// </summary>
    internal class ReadDirStartResult : IReadDirStartResult
    {
        public ReadDirStartResult(uint directoryHandle, string dirLine)
        {
            // The handle is paired with the first line, so the listing can go on from it.
            this.DirectoryHandle = directoryHandle;
            this.DirLine = dirLine;
        }

        /// <summary>
        /// gets the handle of the directory
        /// </summary>
        public uint DirectoryHandle
        { get; private set; }

        /// <summary>
        /// gets the first line of the directory
        /// </summary>
        public string DirLine
        { get; private set; }
    }
}
