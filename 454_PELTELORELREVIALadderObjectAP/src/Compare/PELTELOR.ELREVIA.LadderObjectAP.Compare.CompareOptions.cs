/*
 * Holds three comparison switches (whitespace, comments and properties). The constructor fixes
 * them and nothing can change them afterwards, so one instance handed to a diff's Initialize holds
 * for the whole comparison.
 */
namespace PELTELOR.ELREVIA.LadderObjectAP.Compare {
    [ElreVia.Core.Components.ReleasedClassAttribute]
    public sealed class CompareOptions {
        public bool IgnoreWhitespaces { get; }

        public bool IgnoreComments { get; }

        public bool IgnoreProperties { get; }

        public CompareOptions(bool bIgnoreWhitespaces, bool bIgnoreComments, bool bIgnoreProperties) {
            IgnoreWhitespaces = bIgnoreWhitespaces;
            IgnoreComments = bIgnoreComments;
            IgnoreProperties = bIgnoreProperties;
        }
    }
}
