/*
 * Persists a System.Drawing font as the invariant string produced by FontConverter and rebuilds a
 * Font from that string when it is read.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

#pragma warning disable 1591

namespace PELTELOR.ElreVia.VisualObject
{
    [TypeGuid("{41F212D3-21CC-41AB-A5BB-4D325F296C59}")]
    [StorageVersion("4.2.0.0")]
    public class SerializableFont : GenericObject2
    {
        [DefaultSerialization("Font")]
        [StorageVersion("4.2.0.0")]
        [DefaultDuplication(DuplicationMethod.Shared)]
        string _font;

        public SerializableFont()
        { }

        public SerializableFont(System.Drawing.Font font)
        {
            FontConverter convert = new FontConverter();
            _font = convert.ConvertToInvariantString(font);
        }

        /// <summary>
        /// Parses the stored string on each read, so every access creates a new Font object.
        /// </summary>
        internal Font Font
        {
            get
            {
                FontConverter convert = new FontConverter();
                return (Font)convert.ConvertFromInvariantString(_font);
            }
        }
    }
}
