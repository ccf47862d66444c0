// Stand-in for the platform's PInvoke assembly: the shared-memory and GDI bitmap calls (kernel32,
// user32, gdi32) that run under Mono with System.IO and System.Drawing. A named file mapping is
// the file of that name in the temporary folder, made by the process that shares it; a DIB section
// is a System.Drawing bitmap over the mapped memory. Handles are numbers of a handle table.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.MemoryMappedFiles;

namespace PELTELOR.ElreVia.PInvoke
{
   /// <summary>
   /// The objects behind the handles that the stand-in's calls hand out.
   /// </summary>
   public static class NativeHandles
   {
      private static readonly Dictionary<int, object> s_objects = new Dictionary<int, object>();
      private static int s_nNext = 0x100;

      public static IntPtr Add(object obj)
      {
         lock (s_objects)
         {
            s_objects.Add(++s_nNext, obj);
            return new IntPtr(s_nNext);
         }
      }

      /// <summary>
      /// The object of the handle, or null where the handle is not open or holds another kind.
      /// </summary>
      public static T Get<T>(IntPtr handle) where T : class
      {
         lock (s_objects)
         {
            object obj;
            return s_objects.TryGetValue(handle.ToInt32(), out obj) ? obj as T : null;
         }
      }

      public static bool Close(IntPtr handle)
      {
         object obj;
         lock (s_objects)
         {
            if (!s_objects.TryGetValue(handle.ToInt32(), out obj))
            {
               return false;
            }
            s_objects.Remove(handle.ToInt32());
         }
         (obj as IDisposable)?.Dispose();
         return true;
      }
   }

   public static class PInvokeCommon
   {
      public enum DIBColors : uint
      {
         DIB_RGB_COLORS = 0,
         DIB_PAL_COLORS = 1
      }

      private sealed class ScreenDC
      {
      }

      /// <summary>
      /// Opens the named mapping that another process made; zero where there is none.
      /// </summary>
      public static IntPtr OpenFileMapping(uint dwDesiredAccess, bool bInheritHandle, string lpName)
      {
         string stFile = Path.Combine(Path.GetTempPath(), lpName);
         if (!File.Exists(stFile))
         {
            return IntPtr.Zero;
         }
         return NativeHandles.Add(MemoryMappedFile.CreateFromFile(stFile, FileMode.Open, null, 0, MemoryMappedFileAccess.ReadWrite));
      }

      public static bool CloseHandle(IntPtr hObject)
      {
         return NativeHandles.Close(hObject);
      }

      public static IntPtr GetDC(IntPtr hWnd)
      {
         return NativeHandles.Add(new ScreenDC());
      }

      public static int ReleaseDC(IntPtr hWnd, IntPtr hDC)
      {
         return NativeHandles.Close(hDC) ? 1 : 0;
      }
   }

   public static class Gdi32
   {
      public static bool DeleteObject(IntPtr hObject)
      {
         return NativeHandles.Close(hObject);
      }

      // The enhanced-metafile calls bind gdi32 itself: no managed library reads a metafile handle's bytes.
      [System.Runtime.InteropServices.DllImport("gdi32.dll")]
      public static extern uint GetEnhMetaFileBits(IntPtr hemf, uint cbBuffer, byte[] lpbBuffer);

      [System.Runtime.InteropServices.DllImport("gdi32.dll")]
      public static extern bool DeleteEnhMetaFile(IntPtr hemf);
   }

   public static class PinvokeBitmapHandling
   {
      public enum BitmapHeaderCompression
      {
         BI_RGB = 0,
         BI_RLE8 = 1,
         BI_RLE4 = 2,
         BI_BITFIELDS = 3
      }

      public struct BITMAPINFOHEADER
      {
         public int biSize;
         public int biWidth;
         public int biHeight;
         public short biPlanes;
         public short biBitCount;
         public int biCompression;
         public int biSizeImage;
         public int biXPelsPerMeter;
         public int biYPelsPerMeter;
         public int biClrUsed;
         public int biClrImportant;
      }

      public struct BITMAPINFO
      {
         public BITMAPINFOHEADER bmiheader;
      }

      /// <summary>
      /// A 32-bit RGB bitmap whose pixels are the mapping's memory from the offset on; a positive
      /// height gives bottom-up rows. Zero where the mapping is not open or too small.
      /// </summary>
      public static IntPtr CreateDIBSection(IntPtr hdc, ref BITMAPINFO pbmi, uint iUsage, out IntPtr ppvBits, IntPtr hSection, uint dwOffset)
      {
         ppvBits = IntPtr.Zero;
         BITMAPINFOHEADER header = pbmi.bmiheader;
         MemoryMappedFile mapping = NativeHandles.Get<MemoryMappedFile>(hSection);
         int nHeight = Math.Abs(header.biHeight);
         long nSize = (long)header.biWidth * 4 * nHeight;
         if (mapping == null || header.biBitCount != 32 || header.biCompression != (int)BitmapHeaderCompression.BI_RGB || nSize == 0)
         {
            return IntPtr.Zero;
         }
         MemoryMappedViewAccessor view;
         try
         {
            view = mapping.CreateViewAccessor(dwOffset, nSize);
         }
         catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
         {
            return IntPtr.Zero;
         }
         ppvBits = new IntPtr(view.SafeMemoryMappedViewHandle.DangerousGetHandle().ToInt64() + view.PointerOffset);
         int nStride = header.biWidth * 4;
         IntPtr firstRow = header.biHeight > 0 ? new IntPtr(ppvBits.ToInt64() + (long)nStride * (nHeight - 1)) : ppvBits;
         Bitmap bitmap = new Bitmap(header.biWidth, nHeight, header.biHeight > 0 ? -nStride : nStride, PixelFormat.Format32bppRgb, firstRow);
         return NativeHandles.Add(new DibSection(bitmap, view));
      }
   }

   /// <summary>
   /// A DIB section: the bitmap and the view of the mapping that holds its pixels.
   /// </summary>
   public sealed class DibSection : IDisposable
   {
      private readonly MemoryMappedViewAccessor _view;

      internal DibSection(Bitmap bitmap, MemoryMappedViewAccessor view)
      {
         Bitmap = bitmap;
         _view = view;
      }

      public Bitmap Bitmap { get; }

      public void Dispose()
      {
         Bitmap.Dispose();
         _view.Dispose();
      }
   }
}
