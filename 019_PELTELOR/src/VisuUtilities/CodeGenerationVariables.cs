namespace VisuUtilities
{
    /// <summary>
    /// Class holding the names of variables used during code generation (ST instances).
    /// </summary>
    internal static class CodeGenerationVariables
    {
        /// <summary>
        /// Name of the ST instance variable used while code is generated.
        /// </summary>
        public const string Container = "Container";

        public const string Visu = "Visu";
    }
}
