/*
 * Turns a pointer type node into an expression for its dynamic instance. The node's entry supplies
 * a type and an index, and that type's entry supplies a variable name. The result is either an
 * indexed access into that variable or the variable alone. A null node, or a null entry from
 * either lookup, gives null.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core;


namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
  internal class DynamicInstancesList : DynamicInstancesList_Base
  {
    internal DynamicInstancesList(CodeGenContext cgContext, ComplexElementInitialization_Base complexElementInit)
      : base(cgContext, complexElementInit)
    {
    }

    internal IExpression GetInstance(IPointerTypeNode node)
    {
      if (node == null)
        return null;

      PointerNodeEntry pEntry = _pointerNodes[node];
      if (pEntry == null)
        return null;

      TypeEntry tEntry = _typeEntries[pEntry.type];
      if (tEntry == null)
        return null;

      // Under the compiler versions this condition selects, the indexed form is used even for a
      // type with a single instance; otherwise only a count above one gets an index.
      if ((CompilerVersions.GE_V35_12_50 && CompilerVersions.LT_V35_13)||
          CompilerVersions.GE_V35_13_10)
      {
        return _context.LMHelp.CreateLiteralArrayAccess(tEntry.name, pEntry.index);
      }
      else if (tEntry.count > 1)
      {
        return _context.LMHelp.CreateLiteralArrayAccess(tEntry.name, pEntry.index);
      }
      else
      {
        return _context.LMHelp.CreateVarExpr(tEntry.name);
      }
    }
  }
}
