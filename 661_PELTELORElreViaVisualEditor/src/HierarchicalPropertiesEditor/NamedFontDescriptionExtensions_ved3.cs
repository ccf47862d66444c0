using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    /// <summary>
    /// The element model's named font initialized from a font entry of the visualization style (the contract's own
    /// Initialize member stands with the styles' members out for now in 662): the entry's key names the font, its
    /// font value gives name, style and size.
    /// </summary>
    internal static class NamedFontDescriptionExtensions_ved3
    {
        internal static void Initialize(this INamedFontDescription2 fontDescription, IVisualizationStyleEntry fontEntry, object color = null)
        {
            fontDescription.SetIdentifier(fontEntry.Key);
            var styleFont = fontEntry.Value as IVisualizationStyleFont;
            if (styleFont != null)
                fontDescription.SetFontProperties(styleFont.Name, styleFont.Style, styleFont.Size);
            else if (fontEntry.Value is System.Drawing.Font font)
                fontDescription.SetFontProperties(font.Name, font.Style, (int)font.Size);
            fontDescription.SetColor(color);
        }
    }
}
