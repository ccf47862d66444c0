/*
 * Stores a print cell's picture as raw bytes and wraps a font, a color and a string alignment in
 * objects whose fields are plain strings, numbers and bytes, each marked with serialization,
 * storage-version and duplication attributes. The picture class turns its bytes into an Image on
 * demand and moves them to and from streams. The three wrapper classes capture a System.Drawing
 * value in their constructor and rebuild a new value each time their property is read.
 */
using System;
using System.Drawing;
using System.IO;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Printing;

namespace PELTELOR.ElreVia.PrintEngine {

    [TypeGuid("{CE5FCEB3-FE50-4b32-AB5B-5209FF2F9293}")]
    [StorageVersion("3.3.0.0")]//PictureCellContent file
    public class PictureCellContent : CellContent, PELTELOR.ElreVia.Core.Printing.IPictureCellContent {
        /// <summary>
        /// Stays null until set by the byte constructor or WriteImageData. While it is null, Image
        /// returns null.
        /// </summary>
        [DefaultSerialization("ImageData")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.ReferenceCopy)]
        private byte[] _imageData;

        public PictureCellContent() : base() {
        }

        public PictureCellContent(byte[] imageData)
            : base() {
            // The caller's array is kept as is, not copied, so later changes to it show up here.
            _imageData = imageData;
        }

        /// <summary>Gets the image.</summary>
        public System.Drawing.Image Image {
            get {
                if (_imageData != null) {
                    // Each read decodes a new Image from the stored bytes, so repeated reads give
                    // separate objects.
                    return System.Drawing.Image.FromStream(new ELREVIA.AuthZipArchive.ChunkedMemoryStream(_imageData));
                }
                return null;
            }
        }

        /// <summary>Gets the byte array containing the image data.</summary>
        /// <seealso cref="T:PELTELOR.ElreVia.Core.Printing.IPictureCellContent"></seealso>
        public byte[] ImageData {
            // Returns the stored array itself, so callers can see and change the same bytes.
            get { return _imageData; }
        }

        /// <summary>Reads from the memory-based image data the bytes of the image into the stream.</summary>
        /// <param name="stream">The stream the image is read into.</param>
        /// <seealso cref="M:PELTELOR.ElreVia.Core.Printing.IPictureCellContent.ReadImageData(System.IO.Stream)"></seealso>
        public void ReadImageData(Stream stream) {
            if (stream == null) {
                throw new ArgumentNullException("stream");
            }
            // Despite its name, this writes the whole stored array into the given stream, starting
            // at that stream's current position.
            stream.Write(_imageData, 0, _imageData.Length);
        }

        /// <summary>Reads from the stream the bytes of the image into the memory-based image data.</summary>
        /// <param name="stream">The stream the image is read from.</param>
        /// <seealso cref="M:PELTELOR.ElreVia.Core.Printing.IPictureCellContent.WriteImageData(System.IO.Stream)"></seealso>
        public void WriteImageData(Stream stream) {
            if (stream == null) {
                throw new ArgumentNullException("stream");
            }
            // A MemoryStream argument is used directly, and ToArray copies its entire contents
            // whatever its position. Any other stream is copied from its current position to the
            // end.
            MemoryStream memoryStream = stream as MemoryStream;
            if (memoryStream == null) {
                memoryStream = new MemoryStream();
                stream.CopyTo(memoryStream);
            }
            _imageData = memoryStream.ToArray();
        }
    }
    [TypeGuid("{81C014D0-E6DE-4ec4-8D9C-D3CA981FB34F}")]
    [StorageVersion("3.3.0.0")]//SerializableFont file
    public class SerializableFont : GenericObject2 {
        [DefaultSerialization("Font")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private String _stFont;

        [DefaultSerialization("Size")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private float _fSize;

        [DefaultSerialization("Style")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private String _stStyle;


        public SerializableFont() {
        }

        public SerializableFont(System.Drawing.Font font) {
            if (font == null) {
                throw new System.ArgumentNullException("font");    
            }
            // Name, size and style are kept as separate fields. The style is kept as text.
            _stFont = font.Name;
            // SizeInPoints is stored because the three-argument Font constructor used in Font
            // assumes points, so the size round-trips unchanged.
            _fSize = font.SizeInPoints;
            // For combined flags this gives text such as "Bold, Italic", which Enum.Parse can read
            // back.
            _stStyle = font.Style.ToString();
        }

        public Font Font {
            get {
                FontStyle fontStyle = FontStyle.Regular;
                try {
                    // Parsing ignores case. Null or unknown text throws, the exception is
                    // swallowed, and the style stays Regular.
                    fontStyle = (FontStyle)Enum.Parse(typeof(FontStyle), _stStyle, true);
                } catch (Exception)
                {
                }
                // A new Font is built on every read.
                return new System.Drawing.Font(_stFont, _fSize, fontStyle);
            }
        }
    }//SerializableFont

    [TypeGuid("{7A723DDA-3F9A-4ae7-8EE2-83807DC02BAE}")]
    [StorageVersion("3.3.0.0")]//SerializableColor file
    public class SerializableColor : GenericObject2 {
        /// <summary>
        /// Channels come from Color's byte properties, so they lie between 0 and 255. A
        /// default-constructed instance has all four at zero, which is transparent black.
        /// </summary>
        [DefaultSerialization("R")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private int _r;

        [DefaultSerialization("G")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private int _g;

        [DefaultSerialization("B")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private int _b;

        [DefaultSerialization("A")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private int _a;

        public SerializableColor() {
        }

        public SerializableColor(System.Drawing.Color color) {
            _r = color.R;
            _g = color.G;
            _b = color.B;
            _a = color.A;
        }

        public Color Color {
            // Arguments are in alpha, red, green, blue order. For example, A=255, R=255, G=0, B=0
            // gives opaque red.
            get { return Color.FromArgb(_a, _r, _g, _b); }
        }
    }//SerializableColor


    [TypeGuid("{13692531-2E2D-4ada-B262-2EA3EA44D2DC}")]
    [StorageVersion("3.3.0.0")]//SerializableStringAlignment file
    public class SerializableStringAlignment : GenericObject2 {
        [DefaultSerialization("StringAlignment")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private String _stStringAlignment;


        public SerializableStringAlignment() {
        }

        public SerializableStringAlignment(StringAlignment stringAlignment) {
            // Stores the member name, for example "Center". GetName returns null for an undefined
            // value.
            _stStringAlignment = Enum.GetName(typeof(StringAlignment), stringAlignment);
        }

        public StringAlignment StringAlignment {
            get {
                try {
                    // Parsing ignores case. Null or unrecognised text falls back to Near.
                    return (StringAlignment)Enum.Parse(typeof(StringAlignment), _stStringAlignment, true);
                } catch {
                    return StringAlignment.Near;
                }
            }
        }
    }//SerializableStringAlignment
}//namespace PELTELOR.ElreVia.PrintEngine
