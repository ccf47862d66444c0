/*
 * Persists a color and a font together by holding one SerializableColor and one SerializableFont,
 * each of which saves its own invariant string. The two properties forward to those wrapped
 * objects.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

#pragma warning disable 1591

namespace PELTELOR.ElreVia.VisualObject
{
    [TypeGuid("{6FB9649C-6FED-43E8-BD9F-31A625B4B12A}")]
    [StorageVersion("4.2.0.0")]
    public class SerializableColorFont : GenericObject2
    {
        [DefaultSerialization("SerializableColor")]
        [StorageVersion("4.2.0.0")]
        [DefaultDuplication(DuplicationMethod.Shared)]
        SerializableColor _color;

        [DefaultSerialization("SerializableFont")]
        [StorageVersion("4.2.0.0")]
        [DefaultDuplication(DuplicationMethod.Shared)]
        SerializableFont _font;

        /// <summary>
        /// Leaves both wrapped objects unset, so Color and Font can be read only after both fields
        /// have been filled.
        /// </summary>
        public SerializableColorFont()
        { }

        /// <summary>
        /// Wraps each argument separately; the font is converted first, then the color, each into
        /// its own invariant string.
        /// </summary>
        public SerializableColorFont(System.Drawing.Color color, System.Drawing.Font font)
        {
            _font = new SerializableFont(font);
            _color = new SerializableColor(color);
        }

        internal Color Color
        {
            get
            {
                return _color.Color;
            } 
        }

        internal Font Font
        {
            get
            {
                return _font.Font;
            }
        }
    }
}
