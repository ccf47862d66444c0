/*
 * Declares two enums: the ways a new style is selected, and three usage levels, none, explicit or
 * automatic.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualToolsUtilities.Localization;
using System.Xml.Schema;


namespace PELTELOR.ElreVia.VisualStyles
{
    internal enum NewStyleSelectionMode
    {
        UseLastStyle,
        UseDefaultStyle,
        UseExplicitStyle,
        /// <summary>
        /// Alias with the same value as UseLastStyle, so both names compare equal and cannot be
        /// separate switch cases.
        /// </summary>
        UseLastUsedStyle = UseLastStyle
    }

    internal enum POULibStyleUsage
    {
        None,
        Explicit,
        Automatic
    }
}
