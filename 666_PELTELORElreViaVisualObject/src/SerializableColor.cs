/*
 * Persists a System.Drawing color as the invariant string produced by ColorConverter and converts
 * it back on demand, so the stored text does not depend on the current culture.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

#pragma warning disable 1591

namespace PELTELOR.ElreVia.VisualObject
{
    [TypeGuid("{EB23E638-8F0E-45AB-8E7E-8C1341750C32}")]
    [StorageVersion("4.2.0.0")]
    public class SerializableColor : GenericObject2
    {
        [DefaultSerialization("Color")]
        [StorageVersion("4.2.0.0")]
        [DefaultDuplication(DuplicationMethod.Shared)]
        string _color;

        public SerializableColor()
        { }

        public SerializableColor(System.Drawing.Color color)
        {
            ColorConverter convert = new ColorConverter();
            _color = convert.ConvertToInvariantString(color);
        }

        /// <summary>
        /// Parses the stored string on each read; nothing is cached, so every access repeats the
        /// conversion.
        /// </summary>
        internal Color Color
        {
            get
            {
                ColorConverter convert = new ColorConverter();
                return (Color)convert.ConvertFromInvariantString(_color);
            }
        }
    }
}
