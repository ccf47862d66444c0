/*
 * Wraps a font description and answers font member expressions with its values. The description is
 * either passed in, taken from the node's first child when that child already holds one, or
 * rebuilt from the node's members by StructuredTypeFontDescription. GetAssignmentValue reduces an
 * expression to its last dotted member and returns the matching property. Each property falls back
 * to a default when there is no description, and _bOnline only changes how Name is returned.
 */
using System;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.VisualElem;

namespace VisuUtilities {
    public class FontParameterStructure {
        private readonly IFontDescription _fontDescription;
        private readonly bool _bOnline;

        public FontParameterStructure(IStructuredTypeNode fontNode, Func<IFontDescription2> dependencyBagCreateFontDescription, bool bOnline = false) {
            var iBasicTypeNode = fontNode.GetChild(0) as IBasicTypeNode;
            _fontDescription = iBasicTypeNode?.Value as IFontDescription;
            // FillFontDescription may itself return null, which leaves every property at its
            // default.
            if (_fontDescription == null) {
                _fontDescription = StructuredTypeFontDescription.FillFontDescription(fontNode, dependencyBagCreateFontDescription);
            }

            _bOnline = bOnline;
        }

        public FontParameterStructure(IFontDescription fontDescription, bool bOnline = false) {
            _fontDescription = fontDescription;
            _bOnline = bOnline;
        }

        public object GetAssignmentValue(object interfaceAssignment) {
            // Offline: IFontSizeObject.Expression could be "fontFont1" or "fontFont1.Name"
            // Offline: String could be "'someFontName'"
            // Online (after flow control optimizing): "someFontName"
            var fontSizeObject = interfaceAssignment as IFontSizeObject;
            if (fontSizeObject != null) {
                return DetermineFontMember(fontSizeObject.Expression);
            }
            var member = interfaceAssignment as string;
            if (member != null) {
                return DetermineFontMember(member);
            }
            // Anything other than an IFontSizeObject or a string, null included, gives null.
            return null;
        }

        private object DetermineFontMember(string fontVariableExpression) {
            // Example: "fontFont1.Name" splits into two parts and yields Name, while "fontFont1"
            // has one part and yields null; member names are matched case-sensitively.
            string[] stMembers = fontVariableExpression.Split(new[] { '.' });
            if (stMembers.Length <= 1) {
                //Expression shall be a member variable of the struct and not simple "fontFont1"
                return null;
            }
            if (stMembers.LastOrDefault() == "Name") {
                // Online mode wraps the name as a quoted literal, so Arial becomes 'Arial'.
                return _bOnline ? "'" + Name + "'" : Name;
            }
            if (stMembers.LastOrDefault() == "Height") {
                return Size;
            }
            if (stMembers.LastOrDefault() == "Color") {
                return Color;
            }
            if (stMembers.LastOrDefault() == "Flags") {
                return Flags;
            }
            if (stMembers.LastOrDefault() == "Style") {
                return Style;
            }
            if (stMembers.LastOrDefault() == "CharSet") {
                return CharSet;
            }
            return null;
        }


        public string Name {
            get { return _fontDescription?.Name ?? string.Empty; }
        }

        /// <summary>
        /// Always 0, whatever the description holds.
        /// </summary>
        public long CharSet {
            get { return 0; }
        }

        public int Size {
            get { return _fontDescription?.Size ?? 10; }
        }

        public long Color {
            get {
                // Like Name and Size, this and the following members fall back to a default
                // when there is no description. Colors are returned as an unsigned ARGB
                // value, so opaque white gives 0xFFFFFFFF rather than -1.
                var namedStyleColor = _fontDescription?.Color as INamedStyleColor;
                if (namedStyleColor != null) {
                    return (uint)namedStyleColor.OriginalColor.ToArgb();
                }
                var color = _fontDescription?.Color;
                if (color is Color) {
                    var col = (Color)color;
                    return (uint)col.ToArgb();
                }
                return 0;
            }
        }

        public long Flags {
            get {
                // 0=None 1=Italic 2=Bold
                if (_fontDescription?.Style.ToString() == FontStyle.Italic.ToString()) {
                    return 1;
                }
                if (_fontDescription?.Style.ToString() == FontStyle.Bold.ToString()) {
                    return 2;
                }
                return 0;
            }
        }

        public long Style {
            // Returns the raw FontStyle value, so Bold|Italic gives 3, where Flags gives 0.
            get { return _fontDescription != null ? (int)_fontDescription.Style : 0; }
        }
    }
}
