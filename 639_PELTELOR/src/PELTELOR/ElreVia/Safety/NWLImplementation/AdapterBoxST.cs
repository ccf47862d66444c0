/*
 * Implements IAdapterBoxST with a snippet source that yields no text: GetSnippet ignores the given
 * box and always returns an empty string.
 */
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Safety.NWLObject;
using ST.Core.Ast.Tokens;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
    class AdapterBoxST : IAdapterBoxST
    {
        public AdapterBoxST ( ) 
        {
        }

        public string GetSnippet ( IBoxTreeBox ibtb ) 
        {
            string stValue = string.Empty;
            return stValue;
        }

    }

}
