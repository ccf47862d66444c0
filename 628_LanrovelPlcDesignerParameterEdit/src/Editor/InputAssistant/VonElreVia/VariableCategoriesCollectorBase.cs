/*
 * Base for pre-compile context walkers that collect input-assistant items into a list sorted by
 * item name. Subclasses filter with Check and add root items with AddResult.
 */
using System.Collections;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InputAssistant;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
  internal abstract class VariableCategoriesCollectorBase : PreCompileContextWalker
  {
    protected VariableCategoriesCollectorBase(ISelector selector, InputAssistantScope iaScope)
      : base(selector, iaScope)
    {}

    public IInputAssistantItem[] GetResult()
    {
      // Items come back in ascending order of name, as kept by the SortedList.
      IInputAssistantItem[] items = new IInputAssistantItem[_resultList.Count];
      _resultList.Values.CopyTo(items, 0);
      return items;
    }

    protected bool Check(IPreCompileContext pcc, ISignature signature, ISignature signParent, IVariable variable)
    {
      // With no callback set every input passes; otherwise the selector's callback decides, and
      // here its last argument is always null.
      return (Selector.variableCallback == null) || (Selector.variableCallback(pcc, signature, variable, null));
    }

    protected void AddResult(IInputAssistantItem item)
    {
      // SortedList.Add throws ArgumentException when an item with the same name has already been
      // added.
      _resultList.Add(item.Name, item);
    }

    public override bool HasItems()
    {
      return _resultList.Count > 0;
    }

    SortedList _resultList = new SortedList();
  }
}
