/*
 * Recognises static text and tooltip members of a visual element by attribute or exact path, and
 * turns a stored text and text id into quoted string literals for assignment. The static
 * predicates compare against the path constants. An instance only holds the two values that
 * GetAssignmentValue returns by token.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;

namespace VisuUtilities
{
    public class TextParameterStructure
    {
        /// <summary>
        /// Used as suffix for compiling <code>PELTELOR.ElreVia.VisualElem.ITextInfo.TextId</code> values
        /// </summary>
        public static readonly string TEXT_ID_SUFFIX = "_TextId";
        public static readonly string TEXT_MEMBER = "m_StaticTexts.pstText";
        public static readonly string TOOLTIP_MEMBER = "m_StaticTexts.pstToolTip";
        public static readonly string TEXT_ID_MEMBER = "_pstTextId";
        public static readonly string TOOLTIP_ID_MEMBER = "_pstTooltipId";
        public static readonly string VISUSTRUCTTEXTANDID_TEXT = ".pstText";
        public static readonly string VISUSTRUCTTEXTANDID_TEXT_ID = ".pstTextId";

        public static bool IsTextFrameInterfaceParameter(ITypeNode typeNode)
        {
            // True only when the editor type attribute is present and its value is exactly
            // "EditorType.Text".
            if (typeNode.Attributes.HasAttribute("Html5ControlEditorType") &&
                typeNode.Attributes.GetAttributeValue("Html5ControlEditorType") == "EditorType.Text")
            {
                return true;
            }

            return false;
        }

        public static bool IsStaticText(ITypeNode typeNode)
        {
            if (typeNode.CompletePath.Equals(TEXT_MEMBER))
            {
                return true;
            }

            return false;
        }

        public static bool IsStaticTextOrId(string stPath)
        {
            // Paths must match whole and with the same case; a path that merely ends with one of
            // the members does not match.
            if (stPath.Equals(TEXT_MEMBER) || stPath.Equals(TEXT_ID_MEMBER))
            {
                return true;
            }

            return false;
        }

        public static bool IsStaticTooltipOrId(string stPath)
        {
            if (stPath.Equals(TOOLTIP_MEMBER) || stPath.Equals(TOOLTIP_ID_MEMBER))
            {
                return true;
            }

            return false;
        }

        public TextParameterStructure(string text, string textId)
        {
            _text = text;
            _textId = textId;
        }

        /// <summary>
        /// Get the assignment value for the given interface assignment
        /// </summary>
        /// <param name="stToken">the token</param>
        /// <returns>the assignment value</returns>
        public string GetAssignmentValue(string stToken)
        {
            if (stToken.Equals("pstTextId"))
            {
                // Apostrophes are escaped as $' inside the quotes, so it's becomes 'it$'s'. A null
                // value gives '' because concatenating null adds nothing. Tokens are matched
                // exactly, and any other token gives null.
                return "'" + _textId?.Replace("'", "$'") + "'";
            }

            if (stToken.Equals("pstText"))
            {
                return "'" + _text?.Replace("'", "$'") + "'";
            }

            return null;
        }

        private readonly string _text;
        private readonly string _textId;
    }
}
