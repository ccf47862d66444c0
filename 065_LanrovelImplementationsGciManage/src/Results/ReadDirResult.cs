namespace Lanrovel.Implementations.GciManager.Results
{
    using Lanrovel.Engineering.GciManager.Contracts.Model;

    /// <summary>
    /// holds the directory content(limited size)
    /// </summary>
    internal class ReadDirResult : IReadDirResult
    {

        public ReadDirResult(string dirText)
        {
            // Holds the whole directory text; a null value is kept as is.
            this.DirText = dirText;
        }

        /// <summary>
        /// gets the directory content
        /// </summary>
        public string DirText
        { get; private set; }
    }
}
