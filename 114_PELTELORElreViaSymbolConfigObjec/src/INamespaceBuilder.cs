/*
 * Declares lookups that turn a library id into namespace name parts, each given as an array of
 * strings.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    internal interface INamespaceBuilder
    {
        string[] GetNamespaceFromLibraryIdAsArray(string stLibId, bool bCheckVersion);
        List<string[]> GetAllNameSpacesShortestFirst(string stLibId);
    }
}
