/*
 * Bundles an array of file reference strings with two flags, all set once at construction and
 * exposed through get-only properties.
 */
namespace ELREVIA.AssemblyAnalyzer
{
    internal class AdditionalFileReference
    {
        /// <summary>
        /// Keeps the caller's array reference itself, not a copy.
        /// </summary>
        internal AdditionalFileReference(string[] fileReferences, bool optional, bool usePatternMatching) {
            this.FileReferences = fileReferences;
            this.Optional = optional;
            this.UsePatternMatching = usePatternMatching;
        }


        public bool Optional { get; }
        public bool UsePatternMatching { get; }
        public string[] FileReferences { get; }
    }
}
