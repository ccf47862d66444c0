using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// The completion of a variable cell whose variable must match a type (the frame parameter update's values): with
    /// no access path the items of the cell's own categories (its variables category accepts only variables of a
    /// matching type), with an access path the subelements whose type matches.
    /// </summary>
    internal class InputAssistantUtilitiesForTypeMatch
    {
        private readonly int _nProjectHandle;
        private readonly Guid _gdObject;
        private readonly IInputAssistantCategory[] _categories;

        internal InputAssistantUtilitiesForTypeMatch(int nProjectHandle, Guid gdObject, IInputAssistantCategory[] categories)
        {
            _nProjectHandle = nProjectHandle;
            _gdObject = gdObject;
            _categories = categories;
        }

        internal void GeneralIntellisenseCallbackHelperForSpecificCategory(string stAccessPath, out Icon[] icons, out string[] texts,
            out string[] descriptions, out bool bIncludeKeywordsIfAppropriate, CallbackVariableMatchTypeData matchTypeData)
        {
            bIncludeKeywordsIfAppropriate = false;
            if (stAccessPath == null || stAccessPath.Trim().Length == 0)
            {
                HierarchicalPropertiesEditor.InputAssistantUtilities.GetIntellisenseCallbackHelperOutput(_categories, _nProjectHandle, _gdObject, out icons, out texts, out descriptions);
                return;
            }
            var items = PELTELOR.ElreVia.VisualElem.InputAssistantUtilities.GetIntellisenseItems(stAccessPath, _nProjectHandle, _gdObject, false, matchTypeData);
            icons = items.Select(item => item.Icon).ToArray();
            texts = items.Select(item => item.Name).ToArray();
            descriptions = items.Select(item => item.Description).ToArray();
        }
    }
}
