/*
 * Finds the next match in a text block, with a ref offset plus out length and replacement.
 */
namespace PELTELOR.ElreVia.FindReplace {
    internal interface ISearchMatcher {
        bool NextMatch(string stBlock, ref int nOffset, out int nLength, out string stReplacement);
    }
}
