/*
 * Stores an image attached to an object, along with transparency settings, and produces 32×32
 * display versions from it. The stored image and settings are the persisted state, exposed to
 * serialization through the ImageData, MakeTransparent and TransparencyColor entries. A normal
 * rendering and a grayed rendering are built lazily from the original and cached. Every setter
 * that changes the original image, the transparency flag or the transparency color clears both
 * caches, so the next read of RenderedImage or FadedImage rebuilds them with the current settings.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.POUImage
{
    [TypeGuid("{BB741845-1EC5-4be9-BB0D-2CF7058AF574}")]
    [StorageVersion("3.3.0.0")]
    public class POUImageProperty : GenericObject2, IPOUImageProperty2
    {
        /// <summary>
        /// The source image at its full size; both cached renderings are derived from it and are
        /// null whenever it is null.
        /// </summary>
        private Image _originalImage;
        [DefaultSerialization("MakeTransparent")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.None)]
        private bool _bMakeTransparent;
        /// <summary>
        /// Defaults to white, which is the color made transparent until one is chosen or
        /// deserialized.
        /// </summary>
        private Color _transparencyColor = Color.White;
        /// <summary>
        /// Cache for RenderedImage; null means it must be rebuilt on the next read.
        /// </summary>
        private Bitmap _renderedImage;
        private Bitmap _fadedImage;

        /// <summary>
        /// Converts colors to and from invariant strings for TransparencyColorString; the static
        /// constructor asserts that both directions are supported.
        /// </summary>
        private readonly static TypeConverter COLOR_CONVERTER = TypeDescriptor.GetConverter(typeof(Color));

        static POUImageProperty()
        {
            Debug.Assert(COLOR_CONVERTER != null);
            Debug.Assert(COLOR_CONVERTER.CanConvertFrom(typeof(string)));
            Debug.Assert(COLOR_CONVERTER.CanConvertTo(typeof(string)));
        }

        /// <summary>
        /// Reads the GUID from this class's own TypeGuid attribute through reflection on every
        /// access; callers use it as the key in GetProperty, AddProperty and RemoveProperty.
        /// </summary>
        public static Guid Guid
        {
            get => ((TypeGuidAttribute)typeof(POUImageProperty).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
        }

        public Image OriginalImage
        {
            set
            {
                // Assigning the same instance again keeps the caches; assigning any other image,
                // including null, discards them.
                if (value != _originalImage)
                {
                    _originalImage = value;
                    _renderedImage = null;
                    _fadedImage = null;
                }
            }

            get => _originalImage;
        }

        public bool MakeTransparent
        {
            set
            {
                if (value != _bMakeTransparent)
                {
                    _bMakeTransparent = value;
                    _renderedImage = null;
                    _fadedImage = null;
                }
            }

            get => _bMakeTransparent;
        }

        public Color TransparencyColor
        {
            set
            {
                if (value != _transparencyColor)
                {
                    _transparencyColor = value;
                    _renderedImage = null;
                    _fadedImage = null;
                }
            }

            get => _transparencyColor;
        }

        /// <summary>
        /// Builds the scaled copy only when no cache exists and an original is present, so this
        /// returns null when there is no original. The copy keeps the original's DPI, and pixels
        /// matching the transparency color are cleared only when MakeTransparent is set.
        /// </summary>
        public Image RenderedImage
        {
            get
            {
                if (_renderedImage == null && _originalImage != null)
                {
                    _renderedImage = new Bitmap(_originalImage, 32, 32);
                    _renderedImage.SetResolution(_originalImage.HorizontalResolution, _originalImage.VerticalResolution);
                    if (_bMakeTransparent)
                        _renderedImage.MakeTransparent(_transparencyColor);
                }
                return _renderedImage;
            }
        }

        /// <summary>
        /// Builds a washed-out 32×32 copy. Each pixel is moved toward its gray level and a quarter
        /// of its own channel is added back, capped at 255, with alpha forced to opaque. For
        /// example, (200, 100, 0) gives gray 100 and becomes (150, 125, 100). Transparency is
        /// applied last, so it matches the transparency color against the already faded pixels.
        /// </summary>
        public Image FadedImage
        {
            get
            {
                if (_fadedImage == null && _originalImage != null)
                {
                    _fadedImage = new Bitmap(_originalImage, 32, 32);
                    _fadedImage.SetResolution(_originalImage.HorizontalResolution, _originalImage.VerticalResolution);
                    for (int x = 0; x < _fadedImage.Width; ++x)
                    {
                        for (int y = 0; y < _fadedImage.Height; ++y)
                        {
                            Color c = _fadedImage.GetPixel(x, y);
                            int gray = (c.R + c.G + c.B) / 3;
                            Color fadedColor = Color.FromArgb(255,
                                Math.Min(gray + c.R / 4, 255),
                                Math.Min(gray + c.G / 4, 255),
                                Math.Min(gray + c.B / 4, 255));
                            _fadedImage.SetPixel(x, y, fadedColor);
                        }
                    }
                    if (_bMakeTransparent)
                        _fadedImage.MakeTransparent(_transparencyColor);
                }
                return _fadedImage;
            }
        }

        /// <summary>
        /// Serialized form of the original image: the getter redraws it onto a same-size bitmap and
        /// encodes it as BMP bytes, and the setter decodes those bytes back into an image.
        /// </summary>
        [DefaultSerialization("ImageData")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private byte[] ImageData
        {
            get
            {
                // An image that cannot be copied or encoded is stored as null, because any
                // exception makes the getter return null.
                if (_originalImage == null)
                    return null;
                try
                {
                    MemoryStream memoryStream = new MemoryStream();
                    Bitmap bitmap = new Bitmap(_originalImage.Width, _originalImage.Height);
                    bitmap.SetResolution(_originalImage.HorizontalResolution, _originalImage.VerticalResolution);
                    Graphics graphics = Graphics.FromImage(bitmap);
                    graphics.DrawImage(_originalImage, 0, 0);
                    bitmap.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Bmp);
                    memoryStream.Close();
                    graphics.Dispose();
                    bitmap.Dispose();
                    return memoryStream.GetBuffer();
                }
                catch
                {
                    return null;
                }
            }
            set
            {
                if (value == null)
                {
                    _originalImage = null;
                }
                else
                {
                    try
                    {
                        MemoryStream memoryStream = new MemoryStream(value);
                        Image image = Image.FromStream(memoryStream);
                        // Redrawing into a new bitmap separates _originalImage from the stream, so
                        // the stream and the decoded image can both be released afterward.
                        Bitmap bitmap = new Bitmap(image.Width, image.Height);
                        bitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);
                        _originalImage = bitmap;
                        Graphics graphics = Graphics.FromImage(_originalImage);
                        graphics.DrawImage(image, 0, 0);
                        graphics.Dispose();
                        image.Dispose();
                        memoryStream.Close();
                    }
                    catch
                    {
                        // Bytes that cannot be decoded leave the property with no image instead of
                        // throwing.
                        _originalImage = null;
                    }
                }
                // Both caches are cleared on every set, even when the resulting image is the same.
                _renderedImage = null;
                _fadedImage = null;
            }
        } 

        [DefaultSerialization("TransparencyColor")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.None)]
        private string TransparencyColorString
        {
            // Uses the invariant culture so that the stored string does not depend on the
            // machine's regional settings.
            get => COLOR_CONVERTER.ConvertToInvariantString(TransparencyColor);

            // Goes through the TransparencyColor setter, so a deserialized color also clears the
            // cached renderings.
            set => TransparencyColor = (Color)COLOR_CONVERTER.ConvertFromInvariantString(value);
        }
    }
}
