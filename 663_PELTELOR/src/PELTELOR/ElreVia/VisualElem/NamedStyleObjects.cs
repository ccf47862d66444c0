using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// A colour that the visualization style names: the style's entry name (canonical name) and the colour it stood
    /// for when it was chosen, the fallback where no visualization manager resolves the name. Written from its callers
    /// (the element, its property tree, the trace and XY chart settings).
    /// </summary>
    [TypeGuid("{41A029A9-A935-433A-B6A0-A66A06096121}")]
    [StorageVersion("3.5.9.0")]
    public class NamedStyleColor : GenericObject2, INamedStyleColor2
    {
        [DefaultSerialization("CanonicalName")]
        [StorageVersion("3.5.9.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private string _stCanonicalName = string.Empty;

        private Color _originalColor = Color.Black;

        [DefaultSerialization("OriginalColor")]
        [StorageVersion("3.5.9.0")]
        [DefaultDuplication(DuplicationMethod.Value)]
        private int SerializeOriginalColor
        {
            get { return _originalColor.ToArgb(); }
            set { _originalColor = Color.FromArgb(value); }
        }

        public NamedStyleColor()
        {
        }

        public NamedStyleColor(Color originalColor, string stCanonicalName)
        {
            _originalColor = originalColor;
            _stCanonicalName = stCanonicalName ?? string.Empty;
        }

        public Color OriginalColor
        {
            get { return _originalColor; }
        }

        public string CanonicalName
        {
            get { return _stCanonicalName; }
        }

        public object FallbackValue
        {
            get { return _originalColor; }
        }

        public void SetCanonicalName(string stCanonincalName)
        {
            _stCanonicalName = stCanonincalName ?? string.Empty;
        }

        public void SetFallbackColor(Color FallbackColor)
        {
            _originalColor = FallbackColor;
        }

        public override bool Equals(object obj)
        {
            NamedStyleColor other = obj as NamedStyleColor;
            return other != null && other._stCanonicalName == _stCanonicalName && other._originalColor.ToArgb() == _originalColor.ToArgb();
        }

        public override int GetHashCode()
        {
            return _stCanonicalName.GetHashCode() ^ _originalColor.ToArgb();
        }

        public override string ToString()
        {
            return _stCanonicalName;
        }
    }

    /// <summary>
    /// A font that the visualization style names: the style's entry name, the font it stood for when it was chosen and
    /// the colour to use where the target has no native fonts. Written from its callers (the element's style fonts, the
    /// property tree's font list, the trace's axis settings).
    /// </summary>
    [TypeGuid("{9BEE907F-E751-4D61-A45C-372BF29B6FD6}")]
    [StorageVersion("3.5.9.0")]
    public class NamedStyleFont : GenericObject2, INamedStyleFont2, INamedFontDescription2
    {
        [DefaultSerialization("CanonicalName")]
        [StorageVersion("3.5.9.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private string _stCanonicalName = string.Empty;

        [DefaultSerialization("FontName")]
        [StorageVersion("3.5.9.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private string _stFontName = "Arial";

        [DefaultSerialization("FontSize")]
        [StorageVersion("3.5.9.0")]
        [DefaultDuplication(DuplicationMethod.Value)]
        private int _iFontSize = 12;

        private FontStyle _fontStyle = FontStyle.Regular;

        [DefaultSerialization("FontStyle")]
        [StorageVersion("3.5.9.0")]
        [DefaultDuplication(DuplicationMethod.Value)]
        private int SerializeFontStyle
        {
            get { return (int)_fontStyle; }
            set { _fontStyle = (FontStyle)value; }
        }

        /// <summary>A Color or a NamedStyleColor.</summary>
        private object _color = System.Drawing.Color.Black;

        /// <summary>The font colour as the archive stores it: a plain colour by its ARGB value, a named colour as itself.</summary>
        [DefaultSerialization("FontColor")]
        [StorageVersion("3.5.9.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private object SerializeFontColor
        {
            get { return _color is System.Drawing.Color ? (object)((System.Drawing.Color)_color).ToArgb() : _color; }
            set { _color = value is int ? System.Drawing.Color.FromArgb((int)value) : value; }
        }

        public NamedStyleFont()
        {
        }

        public NamedStyleFont(string stStyleEntryName, string stFontName, int iFontSize, FontStyle fontStyle, object color)
        {
            _stCanonicalName = stStyleEntryName ?? string.Empty;
            SetFontProperties(stFontName, fontStyle, iFontSize);
            _color = color;
        }

        /// <summary>The font entry of a visualization style.</summary>
        public NamedStyleFont(IVisualizationStyleEntry styleFontEntry)
        {
            if (styleFontEntry == null)
                throw new ArgumentNullException("styleFontEntry");
            _stCanonicalName = styleFontEntry.Key;
            IVisualizationStyleFont font = styleFontEntry.Value as IVisualizationStyleFont;
            if (font != null)
                SetFontProperties(font.Name, font.Style, font.Size);
        }

        public string CanonicalName
        {
            get { return _stCanonicalName; }
        }

        public string Identifier
        {
            get { return _stCanonicalName; }
        }

        public string LocalizedName
        {
            get { return _stCanonicalName; }
        }

        public object FallbackValue
        {
            get { return this; }
        }

        public object FontColor
        {
            get { return _color; }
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
            get { return _iFontSize; }
        }

        public object Color
        {
            get { return _color; }
            set { _color = value; }
        }

        public void SetFontColor(object objColor)
        {
            _color = objColor;
        }

        public void SetColor(object objColor)
        {
            _color = objColor;
        }

        public void SetIdentifier(string stIdentifier)
        {
            _stCanonicalName = stIdentifier ?? string.Empty;
        }

        /// <summary>The font entry of a visualization style, with the colour to use.</summary>
        public void Initialize(IVisualizationStyleEntry fontEntry, object color = null)
        {
            SetIdentifier(fontEntry.Key);
            IVisualizationStyleFont font = fontEntry.Value as IVisualizationStyleFont;
            if (font != null)
                SetFontProperties(font.Name, font.Style, font.Size);
            _color = color;
        }

        public void SetFontProperties(string stFontName, FontStyle fontstyle, int iFontSize)
        {
            _stFontName = stFontName;
            _fontStyle = fontstyle;
            _iFontSize = iFontSize;
        }

        public override string ToString()
        {
            return _stCanonicalName;
        }
    }
}
