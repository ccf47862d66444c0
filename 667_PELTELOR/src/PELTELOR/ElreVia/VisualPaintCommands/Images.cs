using System;
using System.Diagnostics;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.UtilitiesContrib;
using PELTELOR.ElreVia.VisualEditor;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
   /// <summary>
   /// Supplies an image for drawing, from either a raster bitmap or a vector source. Disposing the
   /// wrapper releases only what it was told to own.
   /// </summary>
   public abstract class ImageWrapper : IDisposable
   {
      /// <summary>
      /// Returns an image of this ImageWrapper.
      /// </summary>
      /// <param name="requiredSize">The size the image should have.</param>
      /// <param name="scalingMode">How the image should be scaled.</param>
      /// <returns>Image or null.</returns>
      internal Image GetImage(SizeF requiredSize, ImageScalingMode scalingMode)
      {
         // SizeF.ToSize rounds each dimension, so 10.6 x 4.4 becomes 11 x 4.
         return GetImage(requiredSize.ToSize(), scalingMode);
      }

      /// <summary>
      /// Returns an image of this ImageWrapper.
      /// </summary>
      /// <param name="requiredSize">The size the image should have.</param>
      /// <param name="scalingMode">How the image should be scaled.</param>
      /// <returns>Image or null.</returns>
      internal abstract Image GetImage(Size requiredSize, ImageScalingMode scalingMode);

      /// <summary>
      /// Gets the intrinsic size of the image.
      /// </summary>
      internal abstract Size IntrinsicSize { get; }

      /// <summary>
      /// Returns an image having original size of this ImageWrapper.
      /// </summary>
      /// <returns>Image of original size or null.</returns>
      internal virtual Image GetImageIntrinsicSize()
      {
         // By default the intrinsic size is requested in Discrete mode. The vector subclass
         // overrides this.
         return GetImage(IntrinsicSize, ImageScalingMode.Discrete);
      }

      /// <summary>
      /// Gets the horizontal resolution of the image. In dpi.
      /// </summary>
      internal abstract float HorizontalResolution { get; }

      /// <summary>
      /// Gets the vertical resolution of the image. In dpi.
      /// </summary>
      internal abstract float VerticalResolution { get; }


      public abstract void Dispose();
   }

   internal class RasterImageWrapper : ImageWrapper
   {
      protected readonly Image _img;
      /// <summary>
      /// When false, the image belongs to someone else and Dispose leaves it alone.
      /// </summary>
      readonly bool _disposeImg;

      internal RasterImageWrapper(Image img, bool dispose)
      {
         Debug.Assert(img != null, "img != null");
         if (img == null)
            throw new ArgumentNullException("img");
         _img = img;
         _disposeImg = dispose;
      }

      internal override Image GetImage(Size requiredSize, ImageScalingMode scalingMode)
      {
         // Raster images are always returned unscaled. Size and mode are ignored, and scaling is
         // left to DrawImage.
         return _img;
      }

      internal override Size IntrinsicSize
      {
         get
         {
            return _img.Size;
         }
      }

      internal override float HorizontalResolution
      {
         get { return _img.HorizontalResolution; }
      }

      internal override float VerticalResolution
      {
         get { return _img.VerticalResolution; }
      }

      public override void Dispose()
      {
         if (_disposeImg) 
         {
            _img.Dispose();
         }
      }
   }

   internal class BitmapRasterImageWrapper : RasterImageWrapper
   {
      internal BitmapRasterImageWrapper(Bitmap bmp, bool dispose)
         : base(bmp, dispose)
      {}

      internal Bitmap Bitmap
      {
         get { return (Bitmap) _img; }
      }
   }

   internal class VectorBasedImageWrapper : ImageWrapper
   {
      readonly IImageInfoVectorBased _vectorImg;
      readonly bool _disposeImgInfo;
      /// <summary>
      /// Holds at most three rendered images per wrapper, keyed by size and scaling mode.
      /// </summary>
      LRUCache<Key, Image> _cache = new LRUCache<Key, Image>(3);

      internal VectorBasedImageWrapper(IImageInfoVectorBased vectorImgInfo, bool disposeImgInfo)
      {
         Debug.Assert(vectorImgInfo != null, "vectorImgInfo != null");
         if (vectorImgInfo == null)
            throw new ArgumentOutOfRangeException("vectorImgInfo");
         _vectorImg = vectorImgInfo;
         _disposeImgInfo = disposeImgInfo;
      }

      internal override Size IntrinsicSize
      {
         get
         {
            return _vectorImg.IntrinsicSize;
         }
      }

      internal override Image GetImage(Size requiredSize, ImageScalingMode scalingMode)
      {                  
         Key tmp = new Key(requiredSize, scalingMode);
         Image img;

         if(!_cache.TryGetValue(tmp, out img))
         {
            // On a miss the vector source is rendered again and the result goes into the cache.
            img = _vectorImg.RenderImage(requiredSize, scalingMode);
            _cache.Add(tmp, img);
         }

         return img;
      }

      internal override Image GetImageIntrinsicSize()
      {
         return _vectorImg.RenderIntriniscSize();
      }

      internal override float HorizontalResolution
      {
         // Vector images report 1 dpi, so the isoscalic size calculation divides the intrinsic
         // pixel size by 1 and leaves it unchanged.
         get { return 1f; }
      }

      internal override float VerticalResolution
      {
         get { return 1f; }
      }

      /// <summary>
      /// Cache key that pairs a pixel size with a scaling mode.
      /// </summary>
      class Key
      {
         internal Key(Size sz, ImageScalingMode scaleMode)
         {
            _size = sz;
            _scaleMode = scaleMode;
         }

         public override bool Equals(object obj)
         {
            Key tmp = obj as Key;
            if(tmp == null)
               return false;

            // Two keys are equal only if both the size and the scaling mode match.
            return _size.Equals(tmp._size) && _scaleMode == tmp._scaleMode;
         }

         readonly Size _size;
         readonly ImageScalingMode _scaleMode;      
      }

      public override void Dispose()
      {
         // Only the image info is disposed here. Images already in the cache are not disposed
         // explicitly.
         if (_disposeImgInfo)
         {
            _vectorImg.Dispose();
         }
      }
   }
}
