using PELTELOR.ElreVia.VisualElem;

namespace VisuUtilities {
    /// <summary>
    /// Utility class for creating text parameters as value types or reference types.
    /// </summary>
    public class TextParameterStructure {
        /// <summary>
        /// Suffix for text-id names; it is not used in this class.
        /// </summary>
        public static readonly string TEXT_ID_SUFFIX = "_TextId";

        #region Public Static Variables

        public static readonly string TEXT_MEMBER = "m_StaticTexts.pstText";
        public static readonly string TOOLTIP_MEMBER = "m_StaticTexts.pstToolTip";
        public static readonly string TEXT_ID_MEMBER = "_pstTextId";
        public static readonly string TOOLTIP_ID_MEMBER = "_pstTooltipId";

        public static readonly string VISUSTRUCTTEXTANDID_TEXT = ".pstText";
        public static readonly string VISUSTRUCTTEXTANDID_TEXT_ID = ".pstTextId";

        #endregion

        #region Private Variables

        private readonly string _text;
        private readonly string _textId;

        #endregion

        public static bool IsTextFrameInterfaceParameter(ITypeNode typeNode) {
            if (typeNode.Attributes.HasAttribute("Html5ControlEditorType") &&
                typeNode.Attributes.GetAttributeValue("Html5ControlEditorType") == "EditorType.Text") {
                return true;
            }
            return false;
        }

        public static bool IsStaticText(ITypeNode typeNode) {
            // Exact, case-sensitive match on the full path of the static text member.
            if (typeNode.CompletePath.Equals(TEXT_MEMBER)) {
                return true;
            }
            return false;
        }

        public static bool IsStaticTextOrId(string stPath) {
            if (stPath.Equals(TEXT_MEMBER) || stPath.Equals(TEXT_ID_MEMBER)) {
                return true;
            }
            return false;
        }

        public static bool IsStaticTooltipOrId(string stPath) {
            if (stPath.Equals(TOOLTIP_MEMBER) || stPath.Equals(TOOLTIP_ID_MEMBER)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Constructor for creating text with the given id.
        /// </summary>
        /// <param name="text">The text for a static parameter.</param>
        /// <param name="textId">The text resource id for a static parameter.</param>
        public TextParameterStructure(string text, string textId) {
            _text = text;
            _textId = textId;
        }

        /// <summary>
        /// The token is matched case-sensitively; values are wrapped in single quotes as IEC string
        /// literals, with single quotes inside the text written as $'. Any other token gives null.
        /// </summary>
        public string GetAssignmentValue(string stToken) {
            if (stToken.Equals("pstTextId")) {
                return "'" + _textId?.Replace("'", "$'") + "'";
            }
            if (stToken.Equals("pstText")) {
                return "'" + _text?.Replace("'", "$'") + "'";

            }

            return null;
        }

    }
}
