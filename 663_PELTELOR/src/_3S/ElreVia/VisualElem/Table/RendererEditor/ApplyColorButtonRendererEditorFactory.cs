using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem.Table;
using PELTELOR.ElreVia.VisualElem.Table.RendererEditor;

namespace PELTELOR.ElreVia.VisualElem.Table.RendererEditor
{
    /// <summary>
    /// the editor which calles the method for applying the style from the column templates' to the visu element.
    /// </summary>
    internal sealed class ApplyColorButtonRendererEditor : ButtonRendererEditor
    {
        /// <summary>
        /// Ctor. 
        /// </summary>
        internal ApplyColorButtonRendererEditor() : base(100, "ApplyColor_Title", TreeBuilder.Instance)
        {
        }
    }

    /// <summary>
    /// The factory for ApplyColorButtonRendererEditor
    /// </summary>
    [TypeGuid("{7E6141C5-2AFD-4467-ADA2-4A8D04037137}")]
    internal sealed class ApplyColorButtonRendererEditorFactory : ButtonRendererEditorFactory
    {
        /// <summary>
        /// ctor.
        /// </summary>
        public ApplyColorButtonRendererEditorFactory()
            : base(new ApplyColorButtonRendererEditor())
        {
        }
    }
}
