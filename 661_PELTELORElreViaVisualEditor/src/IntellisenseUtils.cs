using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Creates the editor's single line IEC text fields with completion: the input assistant offers the given
    /// categories, and the completion lists their items for the object edited.
    /// </summary>
    internal static class IntellisenseUtils
    {
        internal static ISingleLineIECTextEditor CreateIntellisenseControl(int nProjectHandle, Guid gdObject, IInputAssistantCategory[] categories)
        {
            ISingleLineIECTextEditor editor = APEnvironment.CreateSingleLineIECTextEditor();
            editor.InputAssistantCategories = categories;
            editor.SetIntelliSenseItemsCallback((string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate) =>
            {
                bIncludeKeywordsIfAppropriate = true;
                HierarchicalPropertiesEditor.InputAssistantUtilities.GetIntellisenseCallbackHelperOutput(categories, nProjectHandle, gdObject, out icons, out texts, out descriptions);
            });
            return editor;
        }

        /// <summary>The text field fills the container (a filter panel of the frame selection).</summary>
        internal static ISingleLineIECTextEditor FillWithIntellisenseControl(Control container, int nProjectHandle, Guid gdObject, IInputAssistantCategory[] categories)
        {
            ISingleLineIECTextEditor editor = CreateIntellisenseControl(nProjectHandle, gdObject, categories);
            editor.Control.Dock = DockStyle.Fill;
            container.Controls.Add(editor.Control);
            return editor;
        }
    }
}
