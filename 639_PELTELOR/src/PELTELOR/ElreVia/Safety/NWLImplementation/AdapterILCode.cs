/*
 * Implements IAdapterILCode with IL-to-text conversion that produces nothing: each
 * GetImplementationSnippetFromIL overload returns an empty string whatever network, line number or
 * flags it gets, and GetImplicitVariables returns an empty list to match.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Safety.NWLObject;
using ST.Core.Ast.Tokens;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
    class AdapterILCode : IAdapterILCode
    {
        public AdapterILCode ( ) 
        {
        }

        /// <summary>
        /// As the snippets are empty, no implicit variable is declared for them: the list is empty.
        /// </summary>
        public IList<ImplicitVariable> GetImplicitVariables(INetworkWithIL inwil)
        {
            // A new list is built on every call, so a caller that adds to it does not change later
            // results.
            return new List<ImplicitVariable>();
        }

        public string GetImplementationSnippetFromIL ( INetworkWithIL inwil, bool bPositionPragmas , bool bImplicitVars ) 
        {
            string ImplementationText = string.Empty;
            return ImplementationText;
        }

        public string GetImplementationSnippetFromIL(INetworkWithIL inwil, bool bErrors, bool bPositionPragmas, bool bImplicitVars) 
        {
            string ImplementationText = string.Empty;
            return ImplementationText;
        }

        /// <summary>
        /// As in the other overloads, the line number and flags are not used.
        /// </summary>
        public string GetImplementationSnippetFromIL(INetworkWithIL inwil, int iLineNum, bool bErrors, bool bPositionPragmas , bool bImplicitVars ) 
        {
            string ImplementationText = string.Empty;
            return ImplementationText;
        }
    }
}
