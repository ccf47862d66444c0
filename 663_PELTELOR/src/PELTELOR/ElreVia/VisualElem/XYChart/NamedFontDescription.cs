/*
 * Holds the description of a font for XY chart objects in a storable form: name, style, size,
 * color, identifier and localized name, all read-only through properties. Style and color are kept
 * as typed fields and stored through the integer properties SerializeFontStyle and SerializeColor,
 * which convert on each read and write. Three constructors share the defaults of the parameterless
 * one: defaults only, a copy from any INamedFontDescription, or explicit values. Clone builds a
 * new instance through the copy constructor.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem.XYChart
{
    /// <summary>
    /// NamedFontDescription class used by INamedFontDescription interface.
    /// </summary>
    [TypeGuid("{5409AAF5-3DC1-4FC4-9AEF-19253E0FA924}")]
    [StorageVersion("3.5.12.0")]
    sealed class NamedFontDescription : GenericObject2, IXYNamedFontDescription
    {
        /// <summary>
        /// Not stored directly; SerializeColor and SerializeFontStyle convert these to and from
        /// integers for storage.
        /// </summary>
        private Color _color;
        private FontStyle _style;

        [DefaultDuplication(DuplicationMethod.Value)]
        [DefaultSerialization("Size")]
        [StorageVersion("3.5.12.0")]
        int _size;
        [DefaultDuplication(DuplicationMethod.Value)]
        [DefaultSerialization("Style")]
        [StorageVersion("3.5.12.0")]
        int SerializeFontStyle
        {
            // FontStyle is a flags enum, so combined styles such as Bold and Italic store as one
            // integer and cast back unchanged.
            get { return (int)_style; }
            set { _style = (FontStyle)value; }
        }

        [DefaultDuplication(DuplicationMethod.Reference)]
        [DefaultSerialization("Color")]
        [StorageVersion("3.5.12.0")]
        int SerializeColor
        {
            get { return _color.ToArgb(); }
            // FromArgb restores only the ARGB value, so a known color such as Black comes back as
            // an unnamed color with the same ARGB value.
            set { _color = System.Drawing.Color.FromArgb(value); }
        }

        [DefaultDuplication(DuplicationMethod.Reference)]
        [DefaultSerialization("Name")]
        [StorageVersion("3.5.12.0")]
        string _name = String.Empty;
        [DefaultDuplication(DuplicationMethod.Reference)]
        [DefaultSerialization("Identifier")]
        [StorageVersion("3.5.12.0")]
        string _identifier = String.Empty;
        [DefaultDuplication(DuplicationMethod.Reference)]
        [DefaultSerialization("LocalizedName")]
        [StorageVersion("3.5.12.0")]
        string _localizedName = String.Empty;

        public NamedFontDescription()
        {
            _name = "Arial";
            _style = FontStyle.Regular;
            _size = 11;
            _color = System.Drawing.Color.Black;
            // The identifier and localized name start out equal to each other.
            _identifier = "Arial; 8,25pt;";
            _localizedName = _identifier;
        }

        public NamedFontDescription(INamedFontDescription fontDesc)
            : this()
        {
            // A null source leaves all defaults from the parameterless constructor in place.
            if (fontDesc != null)
            {
                _name = fontDesc.Name;
                _style = fontDesc.Style;
                _size = fontDesc.Size;
                // Color is exposed as object, so it is taken only when it holds a Color; any other
                // value keeps the default black.
                if (fontDesc.Color is Color)
                {
                    _color = (Color)fontDesc.Color;
                }
                _identifier = fontDesc.Identifier;
                _localizedName = fontDesc.LocalizedName;
            }
        }

        public NamedFontDescription(string identifier, string localizedName, string Name, FontStyle Style, int Size)
            : this()
        {
            // The color is not a parameter here and stays at the default black.
            _identifier = identifier;
            _localizedName = localizedName;
            _name = Name;
            _style = Style;
            _size = Size;
        }

        public string Name
        {
            get { return _name; }
        }

        public FontStyle Style
        {
            get { return _style; }
        }

        public int Size
        {
            get { return _size; }
        }

        /// <summary>
        /// Returns the Color boxed as object, which the copy constructor checks with the is test.
        /// </summary>
        public object Color
        {
            get { return _color; }
        }

        public string Identifier
        {
            get { return _identifier; }
        }

        public string LocalizedName
        {
            get { return _localizedName; }
        }

        public IXYNamedFontDescription CloneInterface()
        {
            return this.Clone() as IXYNamedFontDescription;
        }

        public override object Clone()
        {
            // Goes through the copy constructor instead of a member-wise copy, so the clone is
            // built from this instance's property values; strings are shared, which is harmless
            // since they cannot change.
            return new NamedFontDescription(this);
        }
    }
}
