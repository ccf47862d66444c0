// Stand-in for the platform's SVG renderer bindings (a native renderer, not rebuilt): the calls of
// the SVG proxy, handed on to the Svg package. A renderer is the loaded document with the size it
// is prepared for; handles are numbers of the PInvoke stand-in's handle table.
using System;
using System.Drawing;
using PELTELOR.ElreVia.PInvoke;
using Svg;

namespace PELTELOR.ElreVia.SVGRendererCommon
{
   /// <summary>
   /// The results of the renderer and of the proxy's commands, sent as UInt32.
   /// </summary>
   public enum SVGErrorCodes : uint
   {
      Ok = 0,
      FileOpenFailed = 1000,
      InvalidHandle = 1001,
      NotPrepared = 1002,
      UnknownCommand = 1003,
      ImageBufferOpenFailed = 1004,
      CreateImageObjectFailed = 1005,
      RenderBitmapHandleNull = 1006,
      RenderFailed = 1007
   }

   /// <summary>
   /// The command tags of the proxy's pipe protocol.
   /// </summary>
   public enum ProxyCommandId : uint
   {
      Echo = 1,
      GetProtocolVersion = 2,
      SetSharedImageSize = 3,
      Create = 4,
      Dispose = 5,
      GetIntrinsicSize = 6,
      PrepareIntrinsicSize = 7,
      Prepare = 8,
      GetPreparedSize = 9,
      RenderToSharedImage = 10,
      Shutdown = 11
   }

   public static class PInvokeSVGRenderer
   {
      private sealed class Renderer
      {
         public SvgDocument Document;
         public Size? Prepared;
      }

      public static void SVGCheckedInit()
      {
      }

      public static void SVGShutdown()
      {
      }

      public static IntPtr SVGRendererCreate(string stFileName, out SVGErrorCodes error)
      {
         try
         {
            SvgDocument document = SvgDocument.Open(stFileName);
            error = SVGErrorCodes.Ok;
            return NativeHandles.Add(new Renderer { Document = document });
         }
         catch (Exception e) when (e is System.IO.IOException || e is System.Xml.XmlException || e is UnauthorizedAccessException || e is ArgumentException)
         {
            error = SVGErrorCodes.FileOpenFailed;
            return IntPtr.Zero;
         }
      }

      public static void SVGRendererDestroy(IntPtr hRenderer)
      {
         NativeHandles.Close(hRenderer);
      }

      /// <summary>
      /// The size the document gives itself, in pixels.
      /// </summary>
      public static SVGErrorCodes SVGRendererGetIntrinsicSize(IntPtr hRenderer, out int nWidth, out int nHeight)
      {
         nWidth = nHeight = 0;
         Renderer renderer = NativeHandles.Get<Renderer>(hRenderer);
         if (renderer == null)
         {
            return SVGErrorCodes.InvalidHandle;
         }
         SizeF size = renderer.Document.GetDimensions();
         nWidth = (int)Math.Round(size.Width);
         nHeight = (int)Math.Round(size.Height);
         return SVGErrorCodes.Ok;
      }

      public static SVGErrorCodes SVGRendererPrepareIntrinsicSize(IntPtr hRenderer)
      {
         int nWidth, nHeight;
         SVGErrorCodes result = SVGRendererGetIntrinsicSize(hRenderer, out nWidth, out nHeight);
         if (result == SVGErrorCodes.Ok)
         {
            NativeHandles.Get<Renderer>(hRenderer).Prepared = new Size(nWidth, nHeight);
         }
         return result;
      }

      /// <summary>
      /// Prepares the rendering for the size; scaling mode 1 keeps the document's aspect ratio
      /// within it, 0 stretches the document to it.
      /// </summary>
      public static SVGErrorCodes SVGRendererPrepare(IntPtr hRenderer, int nWidth, int nHeight, uint nScalingMode)
      {
         int nIntrinsicWidth, nIntrinsicHeight;
         SVGErrorCodes result = SVGRendererGetIntrinsicSize(hRenderer, out nIntrinsicWidth, out nIntrinsicHeight);
         if (result != SVGErrorCodes.Ok)
         {
            return result;
         }
         if (nScalingMode == 1 && nIntrinsicWidth > 0 && nIntrinsicHeight > 0)
         {
            double dScale = Math.Min((double)nWidth / nIntrinsicWidth, (double)nHeight / nIntrinsicHeight);
            nWidth = (int)Math.Round(nIntrinsicWidth * dScale);
            nHeight = (int)Math.Round(nIntrinsicHeight * dScale);
         }
         NativeHandles.Get<Renderer>(hRenderer).Prepared = new Size(nWidth, nHeight);
         return SVGErrorCodes.Ok;
      }

      public static SVGErrorCodes SVGRendererGetPreparedSize(IntPtr hRenderer, out int nWidth, out int nHeight)
      {
         nWidth = nHeight = 0;
         Renderer renderer = NativeHandles.Get<Renderer>(hRenderer);
         if (renderer == null)
         {
            return SVGErrorCodes.InvalidHandle;
         }
         if (renderer.Prepared == null)
         {
            return SVGErrorCodes.NotPrepared;
         }
         nWidth = renderer.Prepared.Value.Width;
         nHeight = renderer.Prepared.Value.Height;
         return SVGErrorCodes.Ok;
      }

      /// <summary>
      /// Draws the document at its prepared size into the bitmap at the point.
      /// </summary>
      public static SVGErrorCodes SVGRendererRenderToBitmap(IntPtr hRenderer, IntPtr hBitmap, int nX, int nY)
      {
         Renderer renderer = NativeHandles.Get<Renderer>(hRenderer);
         DibSection dib = NativeHandles.Get<DibSection>(hBitmap);
         if (renderer == null || dib == null)
         {
            return renderer == null ? SVGErrorCodes.InvalidHandle : SVGErrorCodes.RenderBitmapHandleNull;
         }
         if (renderer.Prepared == null)
         {
            return SVGErrorCodes.NotPrepared;
         }
         using (Bitmap image = renderer.Document.Draw(renderer.Prepared.Value.Width, renderer.Prepared.Value.Height))
         using (Graphics graphics = Graphics.FromImage(dib.Bitmap))
         {
            if (image == null)
            {
               return SVGErrorCodes.RenderFailed;
            }
            graphics.DrawImageUnscaled(image, nX, nY);
         }
         return SVGErrorCodes.Ok;
      }
   }
}
