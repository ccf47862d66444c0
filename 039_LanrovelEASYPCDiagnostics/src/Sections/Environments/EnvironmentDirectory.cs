namespace Lanrovel.EASYPCDiagnostics.Sections.Environments
{
    public class EnvironmentDirectory
    {
        /// <summary>
        /// Creates a new instance of the EnvironmentDirectory class.
        /// </summary>
        public EnvironmentDirectory()
        {
        }

        public string Name { get; set; }

        public string Path { get; set; }

        public string Status { get; set; }

        /// <summary>
        /// False shows this folder's row in red. Status is appended after Path.
        /// </summary>
        public bool AccessStatus { get; set; }
    }
}
