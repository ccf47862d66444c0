using System;
using System.Drawing;
using System.IO;

namespace PELTELOR.ElreVia.Utilities
{
   /// <summary>
   /// Helpers for icons and bitmaps.
   /// </summary>
   public static class GraphicsHelper
   {
      /// <summary>
      /// Whether the stream holds an icon file whose header and image directory fit the stream.
      /// The stream position is restored.
      /// </summary>
      public static bool IsWellformedIcon(Stream stream)
      {
         long lStart = stream.Position;
         try
         {
            BinaryReader reader = new BinaryReader(stream);
            long lLength = stream.Length - lStart;
            if (lLength < 6 || reader.ReadUInt16() != 0 || reader.ReadUInt16() != 1)
               return false;
            int nCount = reader.ReadUInt16();
            if (nCount == 0 || lLength < 6 + 16L * nCount)
               return false;
            for (int i = 0; i < nCount; i++)
            {
               reader.ReadBytes(8);
               uint nSize = reader.ReadUInt32();
               uint nOffset = reader.ReadUInt32();
               if (nSize == 0 || (long)nOffset + nSize > lLength)
                  return false;
            }
            return true;
         }
         finally
         {
            stream.Position = lStart;
         }
      }

      /// <summary>
      /// An icon with the picture of the bitmap.
      /// </summary>
      public static Icon IconFromBitmap(Bitmap bmp)
      {
         return Icon.FromHandle(bmp.GetHicon());
      }
   }
}
