using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualPaintCommands;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// An explicit font of an element property: font name, size, style and colour (a Color or a NamedStyleColor),
    /// with the paint command's extra style flags and character set that the stored font list keeps beside them.
    /// The element's default font values, the font list of its property tree and the service locator's font
    /// description create it. Written from its callers.
    /// </summary>
    [TypeGuid("{025E0BF1-DE6B-487E-BF05-EAC371E23AEB}")]
    [StorageVersion("3.5.9.0")]
    public class FontDescription : GenericObject2, IFontDescription4
    {
        [DefaultSerialization("FontName")]
        [StorageVersion("3.5.9.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private string _stFontName = "Arial";

        [DefaultSerialization("FontSize")]
        [StorageVersion("3.5.9.0")]
        [DefaultDuplication(DuplicationMethod.Value)]
        private double _dFontSize = 12;

        private FontStyle _fontStyle = FontStyle.Regular;

        [DefaultSerialization("FontStyle")]
        [StorageVersion("3.5.9.0")]
        [DefaultDuplication(DuplicationMethod.Value)]
        private int SerializeFontStyle
        {
            get { return (int)_fontStyle; }
            set { _fontStyle = (FontStyle)value; }
        }

        [DefaultSerialization("FontColor")]
        [StorageVersion("3.5.9.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private object _color = System.Drawing.Color.Black;

        [DefaultSerialization("FontStyleFlags")]
        [StorageVersion("3.5.9.0")]
        [DefaultDuplication(DuplicationMethod.Value)]
        private uint _uiFontStyleFlags;

        [DefaultSerialization("CharSet")]
        [StorageVersion("3.5.9.0")]
        [DefaultDuplication(DuplicationMethod.Value)]
        private int _iCharSet;

        /// <summary>The font an element's font property shows when nothing is configured: Arial, 12, black.</summary>
        public static FontDescription DefaultFont
        {
            get { return new FontDescription("Arial", 12, FontStyle.Regular, System.Drawing.Color.Black, FontStyleFlags.None, 0); }
        }

        public FontDescription()
        {
        }

        public FontDescription(string stFontName, int iFontSize, FontStyle fontStyle, object color, FontStyleFlags additionalFlags, int iCharSet)
        {
            SetFontProperties(stFontName, fontStyle, iFontSize);
            _color = color;
            _uiFontStyleFlags = (uint)additionalFlags;
            _iCharSet = iCharSet;
        }

        public string Name
        {
            get { return _stFontName; }
        }

        public FontStyle Style
        {
            get { return _fontStyle; }
        }

        public int Size
        {
            get { return (int)Math.Round(_dFontSize); }
        }

        public double DoubleFontSize
        {
            get { return _dFontSize; }
            set { _dFontSize = value; }
        }

        public object Color
        {
            get { return _color; }
        }

        public string DisplayName
        {
            get { return _stFontName; }
        }

        public void SetColor(object objColor)
        {
            _color = objColor;
        }

        public void SetFontProperties(string stFontName, FontStyle fontstyle, int iFontSize)
        {
            _stFontName = stFontName;
            _fontStyle = fontstyle;
            _dFontSize = iFontSize;
        }

        public override string ToString()
        {
            return string.Format("{0}, {1}", _stFontName, Size);
        }
    }
}
