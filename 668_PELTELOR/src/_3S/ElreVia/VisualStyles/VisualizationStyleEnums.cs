using _3S.ElreVia.Core.Object;
using _3S.ElreVia.VisualToolsUtilities.Localization;
using System.Xml.Schema;


namespace _3S.ElreVia.VisualStyles
{
    /// <summary>
    /// Which style a new visualization starts with.
    /// </summary>
    internal enum NewStyleSelectionMode
    {
        UseLastStyle,
        UseDefaultStyle,
        UseExplicitStyle
    }

    /// <summary>
    /// How a library POU picks up a style: not at all, explicitly, or automatically.
    /// </summary>
    internal enum POULibStyleUsage
    {
        None,
        Explicit,
        Automatic
    }
}
