namespace Lanrovel.EASYPCDiagnostics.Sections.Environments
{
    /// <summary>
    /// Date and time are held as ready-made strings and displayed as they are.
    /// </summary>
    public class EnvironmentDateTime
    {
        /// <summary>
        /// Creates a new instance of the EnvironmentDateTime class.
        /// </summary>
        public EnvironmentDateTime()
        {
        }

        public string Date { get; set; }

        public string Time { get; set; }
    }
}
