using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    /// <summary>
    /// The input assistant categories the hierarchical properties editor's cell editors offer, created by the host's
    /// category factories.
    /// </summary>
    internal static class CommonInputAssistantCategories
    {
        /// <summary>The variables the edited object can reach: its interface variables and those in its scope.</summary>
        internal static IInputAssistantCategory[] GetInterfaceVariablesCategories(int nProjectHandle, Guid gdObject)
        {
            return new IInputAssistantCategory[] { APEnvironment.CreateVariablesInputAssistantCategory() };
        }

        internal static IStandardTypesInputAssistantCategory[] GetStandardTypesCategories()
        {
            return new IStandardTypesInputAssistantCategory[] { APEnvironment.CreateStandardTypesInputAssistantCategory() };
        }

        internal static IStructuredTypesInputAssistantCategory[] GetStructeredTypesCategories()
        {
            return new IStructuredTypesInputAssistantCategory[] { APEnvironment.CreateStructuredTypesInputAssistantCategory() };
        }

        internal static IDeclarationKeywordsInputAssistantCategory[] GetDeclarationKeywordsCategories()
        {
            return new IDeclarationKeywordsInputAssistantCategory[] { APEnvironment.CreateDeclarationKeywordsInputAssistantCategory() };
        }

        /// <summary>The variables; with constants allowed also the standard types' constants (their literals' types).</summary>
        internal static IInputAssistantCategory[] InputAssistantCategories(bool bAllowConstants)
        {
            if (bAllowConstants)
                return new IInputAssistantCategory[] { APEnvironment.CreateVariablesInputAssistantCategory(), APEnvironment.CreateStandardTypesInputAssistantCategory() };
            return new IInputAssistantCategory[] { APEnvironment.CreateVariablesInputAssistantCategory() };
        }
    }

    /// <summary>The completion lists of a text field, from the items of input assistant categories.</summary>
    internal static class InputAssistantUtilities
    {
        /// <summary>
        /// The icons, names and descriptions of the categories' items (flat, each name once), for an IEC text editor's
        /// completion callback.
        /// </summary>
        internal static void GetIntellisenseCallbackHelperOutput(IInputAssistantCategory[] categories, int nProjectHandle, Guid gdObject,
            out Icon[] icons, out string[] texts, out string[] descriptions)
        {
            var lstIcons = new List<Icon>();
            var lstTexts = new List<string>();
            var lstDescriptions = new List<string>();
            var names = new HashSet<string>();
            foreach (IInputAssistantCategory category in categories ?? new IInputAssistantCategory[0])
            {
                if (category == null)
                    continue;
                foreach (IInputAssistantItem item in category.GetItems(false, nProjectHandle, gdObject) ?? new IInputAssistantItem[0])
                {
                    if (item == null || !item.Selectable || !names.Add(item.Name))
                        continue;
                    lstIcons.Add(item.Icon);
                    lstTexts.Add(item.Name);
                    var item2 = item as IInputAssistantItem2;
                    lstDescriptions.Add(item2 != null ? item2.Comment : item.Type);
                }
            }
            icons = lstIcons.ToArray();
            texts = lstTexts.ToArray();
            descriptions = lstDescriptions.ToArray();
        }
    }
}
