/*
 * Turns bitmaps into GDI icons, reuses an icon already made from identical pixel data, and cuts
 * element icons out of image pool entries or out of an object's image property. Every conversion
 * in the class goes through IconFromBitmap. It computes a CRC32 over the ARGB pixels and looks
 * that value up in a shared static cache of weak references. It calls GetIconFromBitmap only on a
 * miss or when the cached icon has been collected. StretchIcon and the element readers first draw
 * into new square bitmaps with Graphics.DrawImage, so scaled, framed and 200x200 renderings all
 * share that cache.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.POUImage;
using PELTELOR.ElreVia.PInvoke;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Compression.Checksums;

namespace PELTELOR.ElreVia.VisualElemRepository
{
   internal class ImageHelper
   {
      /// <summary>
      /// Maps a pixel checksum to the icon made from it. The weak references let unused icons be
      /// garbage collected, and the entry is then refilled on the next request. The dictionary is
      /// static, so all callers share it, and no code here ever removes an entry.
      /// </summary>
      private static Dictionary<long, WeakReference> s_BitmapChecksumToIcon
         = new Dictionary<long, WeakReference>();

      /// <summary>Prevents creation of multiple representation of the same bitmap.</summary>
      public static Icon IconFromBitmap(Bitmap bmp)
      {
         // Bitmaps whose pixels produce the same checksum get the same Icon instance, so disposing
         // a returned icon affects every holder of that instance.
         Icon ret = null;
         long lBitmapChecksum = GetBitmapChecksum(bmp);
         WeakReference wr;
         if (s_BitmapChecksumToIcon.TryGetValue(lBitmapChecksum, out wr))
         {
            // Target is null after the icon has been collected, or when an earlier conversion
            // produced null; both cases fall through to a fresh conversion.
            ret = (Icon)wr.Target;
         }
         if (ret == null)
         {
            ret = GetIconFromBitmap(bmp);
            // Replaces any dead entry for this checksum. A null result is stored as well and is
            // retried on the next call.
            s_BitmapChecksumToIcon[lBitmapChecksum] = new WeakReference(ret);
         }

         return ret;
      }

      private static long GetBitmapChecksum(Bitmap bmp)
      {
         // Walks the pixels column by column (x outer, y inner) and feeds four bytes per pixel in
         // the order A, R, G, B, so a 16x16 bitmap adds 256 * 4 = 1024 bytes to the CRC.
         Crc32 checksum = new Crc32();
         for (int x = 0; x < bmp.Width; x++)
         {
            for (int y = 0; y < bmp.Height; y++)
            {
               Color clrPixel = bmp.GetPixel(x, y);
               byte[] bytes = new byte[] { clrPixel.A, clrPixel.R, clrPixel.G, clrPixel.B };
               checksum.Update(bytes);
            }
         }
         return checksum.Value;
      }

      /// <summary>Creates an 'icon from bitmap' and clones the icon (to circumvent problems).
      /// Original code form http://support.microsoft.com/kb/318876</summary>
      private static Icon GetIconFromBitmap(Bitmap bmp)
      {
         if (bmp == null)
         {
            throw new ArgumentNullException("bmp");
         }

         // The handle from GetHicon is not owned by the Icon that FromHandle wraps around it. The
         // clone is therefore taken first, then the handle is released with DestroyIcon and the
         // temporary wrapper is disposed.
         IntPtr bmpIcon = bmp.GetHicon();

         if (bmpIcon == IntPtr.Zero) //catches the rare mouseover issue.
         {
            return null; //can't do much if the GetHicon didn't work
         }

         Icon tmpIcon = Icon.FromHandle(bmpIcon); //create an icon from the handle.
         Icon retVal = (Icon)tmpIcon.Clone(); //clone it so we can destroy the handle
         User32.DestroyIcon(bmpIcon); //need to destroy the hIcon to avoid memory leaks
         tmpIcon.Dispose(); //clean up our icon.
         return retVal;
      }

      public static Icon StretchIcon(Icon ico, int iNewSize, Color transparentColor)
      {
         // Scales the whole icon into an iNewSize by iNewSize square, so a non-square source is
         // stretched rather than cropped. Pixels of transparentColor get alpha zero before
         // drawing. The result comes from IconFromBitmap, so it may be a shared cached instance,
         // or null if the conversion failed.
         if (ico == null)
         {
            throw new ArgumentNullException("ico");
         }
         // A size of zero passes this check.
         if (iNewSize < 0)
         {
            throw new ArgumentOutOfRangeException("iNewSize");

         }
         Bitmap sourceBmp = ico.ToBitmap();
         sourceBmp.MakeTransparent(transparentColor);

         Bitmap targetBmp = new Bitmap(iNewSize, iNewSize);
         Icon iconToReturn;
         using (Graphics g = Graphics.FromImage(targetBmp))
         {
            Rectangle destRect = new Rectangle(0, 0, targetBmp.Width, targetBmp.Height);
            Rectangle srcRect = new Rectangle(0, 0, sourceBmp.Width, sourceBmp.Height);

            g.DrawImage(sourceBmp, destRect, srcRect, GraphicsUnit.Pixel);

            iconToReturn = IconFromBitmap(targetBmp);
         }

         return iconToReturn;
      }

      /// <summary>
      /// Reads the icons of an element, either from the image pool entries given by <paramref name="stImageIds"/>
      /// or, if none are given, from the image property of the object.
      /// </summary>
      /// <param name="stImageIds">The image ids of the images to take, separated by '|'.</param>
      /// <param name="bLargeIcons">Large icons --> 32x32 -- if true.</param>
      /// <param name="extraLargeIcons">Icons rendered at 200x200, either from a vector based image or by scaling up
      /// the bitmap. Might be null if not present.</param>
      public static Icon[] ReadSquareElementIconsFromRectangle(Int32 iProjectHandle, Guid gdObject,
         String stImageIds, out Boolean bLargeIcons, out Color transparancyCol, out String stElementFb,
         out Icon[] extraLargeIcons)
      {
         // The outputs are reset first, so every early null return leaves them at these defaults.
         // stElementFb is filled only once the object is known to exist, and extraLargeIcons is
         // filled only in the image-id branch.
         bLargeIcons = false;
         transparancyCol = Color.Black;
         stElementFb = "";
         extraLargeIcons = null;
         if (APEnvironment.ObjectMgr.ExistsObject(iProjectHandle, gdObject) == false) { return null; }
         IMetaObject foundFB = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, gdObject);
         stElementFb = foundFB.Name;

         if (String.IsNullOrEmpty(stImageIds) == false)
         {
            List<Icon> retVal = new List<Icon>();
            List<Icon> retValLargeIcons = new List<Icon>();
            // Ids are separated by '|'. Empty segments, as in "a||b" or after a trailing '|', are
            // dropped.
            String[] stImagesToSearch = stImageIds.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

            // Search by ids.
            PELTELOR.ElreVia.VisualElem.IImagePoolSearcher2 searcher = APEnvironment.CreateImagePoolSearcher();
            searcher.Initialize(iProjectHandle, gdObject, false);
            foreach (String stImageToSearch in stImagesToSearch)
            {
               IImagePoolObject imagePool = searcher.SearchForImagePool(stImageToSearch);
               if (imagePool != null)
               {
                  // The last '.'-separated part is used as the image id inside the pool; for
                  // example "Pool.Sub.Arrow" looks up "Arrow". The full string is what selects the
                  // pool.
                  String[] stParts = stImageToSearch.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

                  IImagePoolObject4 upCast4 = imagePool as IImagePoolObject4;
                  // A pool that does not implement IImagePoolObject4 adds nothing to either list
                  // for this id.
                  if (upCast4 != null)
                  {
                     IImageInfo outOfPool = upCast4.GetImageInfoFromID(stParts[stParts.Length - 1]);
                     // One unreadable image makes the whole call return null, and the icons
                     // already collected for earlier ids are discarded.
                     if (outOfPool == null || outOfPool.ImageAccessException != null)
                     {
                        return null;
                     }
                     Image d2dImage = null;
                     IImageInfoVectorBased d2dBased = outOfPool as IImageInfoVectorBased;
                     if (d2dBased != null)
                     {
                        // Vector images are rendered straight to 200x200 with antialiasing; bitmap
                        // images are upscaled further below instead.
                        d2dImage = d2dBased.RenderImage(new Size(200, 200), ImageScalingMode.Antialias);
                     }

                     Image found = imagePool.GetImageFromID(stParts[stParts.Length - 1]);

                     // Overwritten for each id, so after the loop it reflects only the last image
                     // that was found.
                     bLargeIcons = found.Width >= 32;

                     Icon fromBmp = IconFromBitmap(new Bitmap(found));

                     retVal.Add(fromBmp);

                     if (d2dImage == null)
                     {
                        Bitmap inflated = new Bitmap(200, 200);
                        using (Graphics g = Graphics.FromImage(inflated))
                        {
                           // The source region is a square with side found.Width, stretched onto
                           // 200x200. A null icon is left out here, so extraLargeIcons can hold
                           // fewer entries than the normal list.
                           Rectangle destRect = Rectangle.FromLTRB(0, 0, 200, 200);
                           Rectangle srcRect = Rectangle.FromLTRB(0, 0, found.Width, found.Width);
                           g.DrawImage(found, destRect, srcRect, GraphicsUnit.Pixel);
                           fromBmp = IconFromBitmap(inflated);

                           if (fromBmp != null)
                           {
                              retValLargeIcons.Add(fromBmp);
                           }
                        }
                     }
                     else
                     {
                        retValLargeIcons.Add(IconFromBitmap(new Bitmap(d2dImage)));
                     }
                  }
               }
               else
               {
                  // A missing pool keeps a null slot in the normal list but adds nothing to the
                  // extra-large list.
                  retVal.Add(null);
               }
            }
            extraLargeIcons = retValLargeIcons.ToArray();
            return retVal.ToArray();
         }

         // Fallback: search for image property of the object:
         foreach (IObjectProperty property in foundFB.Properties)
         {
            // Is image property
            IPOUImageProperty imageProperty = property as IPOUImageProperty;
            // Only the first image property is ever used, because every path inside this block
            // returns.
            if (imageProperty != null)
            {
               // Copying the image lets MakeTransparent change the copy instead of OriginalImage.
               Bitmap bmp = new Bitmap(imageProperty.OriginalImage);
               transparancyCol = imageProperty.TransparencyColor;
               bmp.MakeTransparent(transparancyCol);

               // Check found dimensions.
               if (bmp.Width != 32 && bmp.Width != 16) { return null; }
               bLargeIcons = bmp.Width == 32;

               // Special singular case: Small or regular icon, only a square:
               if (bmp.Width == bmp.Height)
               {
                  // A square 16x16 or 32x32 image yields one icon. If that conversion fails, the
                  // method returns null rather than an array holding a null.
                  Icon retSingular = IconFromBitmap(bmp);
                  if (retSingular == null) { return null; }
                  return new Icon[] { retSingular };
               }

               // Normal Icon: Must be divisible by Width
               if (bmp.Height == 0 || bmp.Height % bmp.Width != 0) { return null; }
               // Otherwise the image is a vertical strip of square frames. For example, 16x48
               // gives 48 / 16 = 3 icons, with frame i taken from rows 16*i to 16*(i+1). A 16x40
               // image is rejected because 40 % 16 = 8.
               int iNumOfIcons = bmp.Height / bmp.Width;

               List<Icon> retVal = new List<Icon>();
               for (int i = 0; i < iNumOfIcons; i++)
               {
                  Bitmap targetBmp = new Bitmap(bmp.Width, bmp.Width);
                  using (Graphics g = Graphics.FromImage(targetBmp))
                  {
                     Rectangle destRect = Rectangle.FromLTRB(0, 0, bmp.Width, bmp.Width);
                     Rectangle srcRect = Rectangle.FromLTRB(0, bmp.Width * i, bmp.Width, bmp.Width * (i + 1));
                     g.DrawImage(bmp, destRect, srcRect, GraphicsUnit.Pixel);
                     Icon current = IconFromBitmap(targetBmp);
                     // Failed conversions are skipped, so the array can hold fewer than
                     // iNumOfIcons icons.
                     if (current != null)
                     {
                        retVal.Add(current);
                     }
                  }
               }
               return retVal.ToArray();
            }
         }
         return null;
      }

      public static Image ReadSquareElementIconsFromImage(Image imageAllElements, Int32 iRectangleSize, Int32 iPos)
      {
         // Copies frame iPos out of a vertical strip of iRectangleSize squares; with size 32 and
         // iPos 2, the source rows are 64 to 96. The returned bitmap is new and is not cached, and
         // the Graphics object is disposed as the return leaves the using block.
         Bitmap allIocs = new Bitmap(imageAllElements);
         int numberOfRectangles = allIocs.Height / allIocs.Width;
         Bitmap retVal = new Bitmap(iRectangleSize, iRectangleSize);
         using (Graphics g = Graphics.FromImage(retVal))
         {
            Rectangle destRect = Rectangle.FromLTRB(0, 0, iRectangleSize, iRectangleSize);
            Rectangle srcRect = Rectangle.FromLTRB(0, iRectangleSize * iPos, iRectangleSize, iRectangleSize * (iPos + 1));
            g.DrawImage(allIocs, destRect, srcRect, GraphicsUnit.Pixel);
            return retVal;
         }
      }
   }
}
