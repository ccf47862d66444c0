namespace Lanrovel.Implementations.GciManager.Results
{
    using Lanrovel.Engineering.GciManager.Contracts.Model;

    /// <summary>
    /// holds the file content
    /// </summary>
    internal class ReadFileResult : IReadFileResult
    {
        private readonly byte[] data;
        public ReadFileResult(byte[] data)
        {
            // The array is held by reference, and GetData returns that same instance.
            this.data = data;
        }

        /// <summary>
        /// gets the file content
        /// </summary>
        public byte[] GetData()
        {
            return this.data;
        }
    }
}
