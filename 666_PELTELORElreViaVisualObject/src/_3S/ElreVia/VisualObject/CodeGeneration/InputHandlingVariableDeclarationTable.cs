/*
 * Input handling variant of the declaration table. It reserves every locked template variable name
 * at construction and takes the hotkey-to-method mapping from the input handling template.
 */
namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
  using System.Collections.Generic;
  using PELTELOR.ElreVia.VisualElem;

  internal class InputHandlingVariableDeclarationTable : InputHandlingVariableDeclarationTable_Base
  {
    internal InputHandlingVariableDeclarationTable(IEnumerable<VarInfo> alreadyDeclaredVars)
      : base(alreadyDeclaredVars)
    {
      foreach (string st in FunctionBlockTemplates.InputHandlingTemplate.LockedVars)
        DeclareUnique(st);
    }

    protected override string MethodByHotkey(IHotkey hotkey)
    {
      return FunctionBlockTemplates.InputHandlingTemplate.MethodByHotkey(hotkey);
    }
  }
}
