using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.VisualToolsUtilities.Localization;


namespace PELTELOR.ElreVia.VisualStyles
{
    /// <summary>
    /// Receives the content found while parsing a visualization style.
    /// </summary>
    internal interface IStyleParseSink
    {
        /// <summary>
        /// Switches the sink sets to control what the parser reports and in what form.
        /// </summary>
        bool IncludeStyleContent { get; }
        bool IncludeComments { get; }
        bool IntegralValuesAsStrings { get; }
        bool IncludeEncoding { get; }
        /// <summary>
        /// Set optional identification for group of visualization styles (re-read the identification.)
        /// Called for each entry within in Style Definition after the Identification Node has been parsed.
        /// </summary>
        /// <param name="ident"></param>
        /// <param name="localization">Can be null during first pass.</param>
        void SetIdentAndLocalization(IVisualizationStyleIdentification ident, LocalizationTable localization);

        void SetEncoding(Encoding encoding);
        /// <summary>
        /// Add an entry event.
        /// </summary>
        /// <param name="stName">The entry named identifier.</param>
        /// <param name="type">The entry type.</param>
        /// <param name="value">The entry value</param>
        /// <param name="attributes">An optional set of attributes.</param>
        void AddEntry(string stName, VisualizationStyleEntryType type, object value, IEnumerable<string> attributes);
        /// <summary>
        /// Set a string as a comment to the style.
        /// </summary>
        /// <param name="stComment">The comment content.</param>
        void SetComment(string stComment);
        /// <summary>
        /// Assigns the general attributes of the parsed style.
        /// </summary>
        /// <param name="partial">True if this information applies to a partial-only visualization style.</param>
        /// <param name="baseDisplayName"></param>
        /// <param name="optRequiredVisuVersion">Assigned if a profile was specified during style definition.</param>
        void AssignGeneralAttributes(bool partial, string baseDisplayName, Version optRequiredVisuVersion);
    }

    /// <summary>
    /// Lets the base-style recursion check run over any style type by looking up styles and reading
    /// their names.
    /// </summary>
    internal interface IStylesRecursionCheckAdapter<T>
    {
       T FindStyleFromIdent(IVisualizationStyleIdentification ident);
       string DisplayName(T arg);
       string BaseDisplayName(T arg);
    }


    /// <summary>
    /// Element and attribute names of the style XML file; changing one makes existing files
    /// unreadable.
    /// </summary>
    internal static class XmlNames
    {
        public const string RootElem = "VisualizationStyle";

        public const string General = "General";

        public const string StyleDef = "StyleDefinition";

        public const string Strings = "Strings";

        public const string String = "String";

        public const string Language = "Language";

        public const string StyleInfo = "StyleInfo";

        public const string Name = "Name";

        public const string Company = "Company";

        public const string Version = "Version";

        /// <summary>
        /// The lowercase 'p' is part of the element name and has to match it exactly.
        /// </summary>
        public const string OptRequiredVisuProfile = "OptionalRequiredVisuprofile";

        public const string Fonts = "Fonts";

        public const string Font = "Font";

        public const string FontName = "FontName";

        public const string FontSize = "FontSize";

        public const string FontStyle = "FontStyle";

        public const string Colors = "Colors";

        public const string Color = "Color";

        public const string Images = "Images";

        public const string Image = "Image";

        public const string AdditionalStyles = "AdditionalStyles";

        /// <summary>
        /// The element name is "Value", not "StyleValue".
        /// </summary>
        public const string StyleValue = "Value";

        public const string AttrLang = "lang";

        public const string AttrIdent = "identifier";

        public const string AttrName = "name";

        public const string AttrImageType = "format";

        public const string AttrType = "type";

        public const string AttrAttributes = "attributes";

        /// <summary>
        /// Attributes that mark a partial style and name the style it is based on.
        /// </summary>
        internal const string AttrPartial = "partialOnly";
        internal const string AttrBaseDisplayname = "baseStyle";
    }
}
