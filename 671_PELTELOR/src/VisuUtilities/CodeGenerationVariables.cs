namespace VisuUtilities
{
    /// <summary>
    /// Some constants for code generation variable names.
    /// </summary>
    internal static class CodeGenerationVariables
    {
        /// <summary>
        /// Variable names used in code generation.
        /// </summary>
        public const string Container = "Container";
        public const string Visu = "Visu";
    }
}
