/*
 * Holds two name strings, Container and Visu, for code generation variables.
 */
namespace VisuUtilities
{
    static class CodeGenerationVariables
    {
        public const string Container = "Container";
        public const string Visu = "Visu";
    }
}
