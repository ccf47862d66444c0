namespace VisuUtilities
{
    /// <summary>
    /// Names of variables created by code generation; Container must stay unique.
    /// </summary>
    static class CodeGenerationVariables
    {
        /// <summary>
        /// Is used e.g. for samples.
        /// </summary>
        public const string Container = "Container"; //naming needs to be unique
        public const string Visu = "Visu";
    }
}
