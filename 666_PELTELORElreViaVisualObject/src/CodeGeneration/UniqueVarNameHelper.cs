/*
 * Hands out variable names of the form prefix_number, skipping names marked invalid and
 * remembering the next number to try for each prefix; both maps ignore case.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
  internal class UniqueVarNameHelper
  {
    Dictionary<string, int> _dictPrefixToNextVarNr = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
    HashSet<string> _invalidVars = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

    public void InvalidateVarName(string var)
    {
      _invalidVars.Add(var);
    }

    public string GetUniqueVarName(string prefix)
    {
      int nextVarNr;
      if(_dictPrefixToNextVarNr.TryGetValue(prefix, out nextVarNr) == false)
        nextVarNr = 0;

      string newVar;
      for(;;)
      {
        newVar = string.Format("{0}_{1}", prefix, nextVarNr);
        if(_invalidVars.Contains(newVar) == false)
          break;
        ++nextVarNr;
      }
      // For example, with "x_0" invalidated, the first call for "x" returns "x_1" and stores 2 for
      // the next call.
      _dictPrefixToNextVarNr[prefix] = nextVarNr + 1;

      return newVar;
    }
  }
}
