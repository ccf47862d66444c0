/*
 * Loads images by file path, caches them at the system small-icon size, and keeps them until
 * Dispose. Vector images are rendered by the conversion service, while other images are loaded as
 * bitmaps and stretched to fit.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualStyles.Resources;

namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    internal class StyleImagesCache : IDisposable
    {
        /// <summary>
        /// One static error image is shared by all caches and returned whenever loading fails.
        /// </summary>
        private static readonly Image ERROR_IMAGE = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(StyleImagesCache), "PELTELOR.ElreVia.VisualStyles.Resources.ErrorImage.bmp");
        public StyleImagesCache()
        { }

        public Image this[string stPath]
        {
            get
            {
                Image img;
                // A path already cached returns the same Image instance, which the cache still
                // owns.
                if (_dictImages.TryGetValue(stPath, out img))
                {
                    return img;
                }
                try
                {
                    // support vectorbased images (emf or wmf)
                    if (Utilities.IsLikelyVectorImage(stPath))
                    {
                        img = APEnvironment.VectorbasedImageConversionService.RenderVectorImage(stPath, SystemInformation.SmallIconSize, ImagePool.ImageScalingMode.SearchLargestContainedAxis);
                    }
                    else
                    {
                        // The source bitmap is disposed as soon as it has been drawn into the new
                        // icon-sized bitmap, and its aspect ratio is not preserved.
                        using (Bitmap bmpSizeNormalized = new Bitmap(stPath))
                        {
                            img = new Bitmap(SystemInformation.SmallIconSize.Width, SystemInformation.SmallIconSize.Height);
                            using (Graphics g = Graphics.FromImage(img))
                            {
                                g.DrawImage(
                                    bmpSizeNormalized,
                                    0, 0,
                                    img.Width, img.Height);
                            }
                        }
                    }
                        
                    // fill cache
                    _dictImages.Add(stPath, img);
                 
                }
                catch
                {
                    // Any failure returns the error image and is not cached, so every later lookup
                    // of that path tries to load it again.
                    img = ERROR_IMAGE;
                }
                return img;
        }
        }

        public void Dispose()
        {
            foreach (Image img in _dictImages.Values)
            {
                // The shared static error image is never disposed, because other caches still use
                // it.
                if (!Object.ReferenceEquals(img, ERROR_IMAGE))
                {
                    img.Dispose();
                }
            }
            _dictImages.Clear();
        }

        private Dictionary<string, Image> _dictImages = new Dictionary<string, Image>();
    }
}
