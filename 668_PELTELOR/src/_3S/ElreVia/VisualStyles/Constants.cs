using PELTELOR.ElreVia.VisualToolsUtilities.Localization;

namespace PELTELOR.ElreVia.VisualStyles
{
    internal static class Constants
    {
        /// <summary>
        /// Includes the '=' sign, so the value follows directly. Example: "displayAfter=" followed
        /// by X gives "displayAfter=X".
        /// </summary>
        internal const string DisplayAfterAttributePrefix = "displayAfter=";
        /// <summary>
        /// Attribute with no value, which marks an entry to hide.
        /// </summary>
        internal const string HideAttribute = "hide";


        /// <summary>
        /// Delimiter of individual style attributes within the attribute list.
        /// Currently equal to the comma character ',' only.
        /// </summary>
        internal const char StyleAttributesSeparator = ',';
    }

    /// <summary>
    /// Delegate with no parameters and no return value.
    /// </summary>
    internal delegate void VoidDelegate();
}
