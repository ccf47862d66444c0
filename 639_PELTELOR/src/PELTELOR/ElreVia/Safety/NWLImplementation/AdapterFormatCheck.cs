/*
 * Implements IAdapterFormatCheck as a no-op: initialization, warning reports, compiler-version
 * processing and the critical-warning setter do nothing, and IsFlagsFixed reports every flags
 * value as fixed.
 */
using System;
using ST.Core.Ast.Tokens;
using PELTELOR.ElreVia.Safety.NWLObject;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
    internal class AdapterFormatCheck : IAdapterFormatCheck
    {
        public AdapterFormatCheck ( ) 
        {
        }
        public void Initialize ( int nProjectHandle, Guid guidObj ) 
        {
        }
        /// <summary>
        /// Returns true for any input, including null, because the argument is never read.
        /// </summary>
        public bool IsFlagsFixed ( IFlags flags ) 
        {
            bool bFixed = true;
            return bFixed;
        }
        public void ReportFormatCheckWarning ( long lPosition, string stMessage, long lItemId, long lIParentItemId, int nIndexInParent, GuessAction guessAction, string stHint ) 
        {
        }
        public void ProcessCompilerVersion ( ref bool bFlagsWarnings ) 
        {
        }
        public void SetCriticalWarning ( bool bValue ) 
        {
        }
    }
}
