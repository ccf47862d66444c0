namespace Lanrovel.Implementations.GciManager.Results
{
    using Lanrovel.Engineering.GciManager.Contracts.Model;

    /// <summary>
    /// holds the file handle
    /// </summary>
    internal class OpenFileResult : IOpenFileResult
    {
        public OpenFileResult(uint fileHandle)
        {
            // The handle is stored as given; zero is not treated specially.
            this.FileHandle = fileHandle;
        }

        /// <summary>
        /// gets the filehandle
        /// </summary>
        public uint FileHandle
        { get; private set; }
    }
}
