/*
 * Pairs a variable with the name it is inherited from; InheritedFrom stays null when no such name
 * is given.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
  internal class VariableInfo
  {
    public readonly IVariable Variable;
    public readonly string InheritedFrom;
    
    internal VariableInfo(IVariable variable, string stInheritedFrom = null)
    {
      Variable = variable;
      InheritedFrom = stInheritedFrom;
    }
  }
}
