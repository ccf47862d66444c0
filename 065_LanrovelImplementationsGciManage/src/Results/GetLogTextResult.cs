namespace Lanrovel.Implementations.GciManager.Results
{
    using Lanrovel.Engineering.GciManager.Contracts.Model;

    /// <summary>
    /// holds the log text
    /// </summary>
    internal class GetLogTextResult : IGetLogTextResult
    {
        public GetLogTextResult(string logText)
        {
            // Stored as given; a null is kept as null.
            LogText = logText;
        }

        /// <summary>
        /// gets the log text
        /// </summary>
        public string LogText
        {
            get;
            private set;
        }
    }
}
