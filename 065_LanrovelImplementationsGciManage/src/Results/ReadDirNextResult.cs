namespace Lanrovel.Implementations.GciManager.Results
{
    using Lanrovel.Engineering.GciManager.Contracts.Model;

    /// <summary>
    /// holds a directory content line
    /// </summary>
    internal class ReadDirNextResult : IReadDirNextResult
    {
        public ReadDirNextResult(string dirLine)
        {
            // Holds one line from the directory; a null is kept.
            this.DirLine = dirLine;
        }

        /// <summary>
        /// gets the line of the directory
        /// </summary>
        public string DirLine
        { get; private set; }
    }
}
