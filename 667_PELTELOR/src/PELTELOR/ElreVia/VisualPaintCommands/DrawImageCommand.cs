using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.VisualEditor;

using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

using PELTELOR.ElreVia.UtilitiesContrib;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	/// <summary>
	/// DrawImageCommand
	/// </summary>
   [TypeGuid("{4DD66709-2C3A-482d-A239-CEF8B6295B0B}")]
   [StorageVersion("3.3.0.0")]
	public class DrawImageCommand : RectangleCommandBase, IDrawImageCommand, IVisualPaintCommand
	{
      /// <summary>
      /// An image ID equal to this GUID's string form draws the built-in error bitmap and skips the
      /// pool lookup.
      /// </summary>
      static readonly Guid InvalidBitmapIdGuid = new Guid("{C14F2200-4A8E-4520-8730-3505CF19C4A6}");
      /// <summary>
      /// Shared by all commands and created with dispose false, so the using block in DoExecute
      /// never disposes it.
      /// </summary>
      static RasterImageWrapper s_drawingError = new RasterImageWrapper(ResourceHelper.LoadBitmap(typeof(DrawImageCommand), "PELTELOR.ElreVia.VisualPaintCommands.Resources.DrawingError.bmp", Point.Empty), false);

		/// <summary>
		/// Image ID. From the ElreVia image list.
		/// </summary>
		string  m_stImageID = String.Empty;
					
		/// <summary>
		/// Image flags to influence paint behaviour.
		/// </summary>
		uint	m_dwImageFlags;

		/// <summary>
		/// Angle.
		/// </summary>
		float   m_fAngleRad;

		// since 3.3.3.6 (01.08.2007)

      /// <summary>
      /// Flag, that tells, if scaling factors are used.
      /// </summary>
      bool     m_bFactorsExtension;

      /// <summary>
      /// Width Scaling Factor.
      /// </summary>
      float    m_fXFactor;

      /// <summary>
      /// Height Scaling Factor.
      /// </summary>
      float    m_fYFactor;

      /// <summary>
      /// Color that should be drawn transparent of the palette set. If this data member is set,
      /// the image flags should include the DCF_IMAGE_TRANSPARENT bit.
      /// </summary>
      uint m_dwTransparentColor;

      public DrawImageCommand()
      {}

      /// <summary>
      /// Constructor.
      /// </summary>
      /// <param name="rh">Read Helper</param>
      public DrawImageCommand(ReadHelper rh)
      {
         // The start index is recorded so the bytes already consumed can be compared with the
         // command length to detect the optional factor fields.
         int iStartIndex = rh.ReadIndex;

         // Namespace - e.g. for symbols
         ushort sLen = rh.ReadWord();
         // Strings are length-prefixed by a word and decoded with the system default code page.
         Namespace = rh.ReadString(sLen, System.Text.Encoding.Default);

         // Image ID
         ushort sIDLen = rh.ReadWord();
         m_stImageID = rh.ReadString(sIDLen, System.Text.Encoding.Default);

         // Bounding Rectangle
         Point[] pts = Read4PointRectangle(rh);

         // Image Flags
         m_dwImageFlags = rh.ReadDWord();

         // Color
         m_dwTransparentColor = rh.ReadDWord();
               
         // Factors.
         int iRest = rh.ReadIndex - iStartIndex + 8;
         // Commands without the extension keep m_bFactorsExtension false and both factors at 0.
         if (rh.CommandLen > iRest)
         {
            // Width Factor.
            m_bFactorsExtension = true;
            m_fXFactor = rh.ReadReal();

            // Height Factor.
            m_fYFactor = rh.ReadReal();
         }

         // Calculate angle
         m_fAngleRad = GeometricUtils.CalculateAngleByPoints(pts);

         // Calc rotation. transformation will be done during painting
         Matrix optTransform;
         // The rectangle is stored without rotation. The rotation is kept in OptTransform and
         // applied during painting.
         Rectangle = GetRotatableRectangleAndTransform(pts, m_fAngleRad, false, out optTransform);
         OptTransform = optTransform;
      }

		public override void Execute(Graphics g, IVisualEditorRenderer rend)
		{
			// A renderer that does not implement IRendererExtension2 gets caching by default.
			IImageCache cache = CacheImages(rend) ? (IImageCache) ImageCaches.Singleton.OnlineCache : ImageCaches.Singleton.NoCache;

			DoExecute(g, rend, cache);
		}

      protected Matrix OptTransform { get; set; } 

      protected string Namespace { get; set; } 

      /// <summary>
      /// Image ID. From the ElreVia image list.
      /// </summary>
		[DefaultSerialization("DrawImageID")]
      [StorageVersion("3.3.0.0")]
      [DefaultDuplication(DuplicationMethod.Dup)]
      protected string ImageID
		{
			get { return m_stImageID;  }
			set { m_stImageID = value; }
		}

      /// <summary>
      /// Image flags to influence paint behaviour.
      /// </summary>
      [DefaultSerialization("DrawImageFlags")]
      [StorageVersion("3.3.0.0")]
      [DefaultDuplication(DuplicationMethod.Dup)]
      protected uint ImageFlags
      {
         get { return m_dwImageFlags; }
         set { m_dwImageFlags = value; }
      }

      /// <summary>
      /// Bmp transparency color.
      /// </summary>
      [DefaultSerialization("TransparentColor")]
      [StorageVersion("3.3.0.0")]
      [DefaultDuplication(DuplicationMethod.Dup)]
      protected uint TransparentColor
      {
         get { return m_dwTransparentColor; }
         set { m_dwTransparentColor = value; }
      }

      /// <summary>
      /// Angle.
      /// </summary>
      [DefaultSerialization("DrawRectCommandAngle")]
      [StorageVersion("3.3.0.0")]
      [DefaultDuplication(DuplicationMethod.Dup)]
      protected float Angle
      {
         get { return m_fAngleRad; }
         set 
         {
            //Here we pass an angle from the path commands, which may be Double.NaN!
            if(Double.IsNaN(value))
               value=0;
            m_fAngleRad = value; 
         }
      }

		// since 3.3.3.6 (01.08.2007)

      /// <summary>
      /// Flag, that tells, if a Scaling Factor is used (since implementation 3.3.3.6).
      /// </summary>
      [DefaultSerialization("FactExt")]
      [StorageVersion("3.3.2.0")]
      [StorageDefaultValue(false)]
      [DefaultDuplication(DuplicationMethod.Dup)]
      protected bool FactorsExtension
      {
         get { return m_bFactorsExtension; }
         set { m_bFactorsExtension = value; }
      }

      /// <summary>
      /// Width Scaling Factor.
      /// </summary>
      [DefaultSerialization("FactX")]
      [StorageVersion("3.3.2.0")]
      [StorageDefaultValue(0f)]
      [DefaultDuplication(DuplicationMethod.Dup)]
      protected float FactorX
      {
         get { return m_fXFactor; }
         set { m_fXFactor = value; }
      }

      /// <summary>
      /// Height Scaling Factor.
      /// </summary>
      [DefaultSerialization("FactY")]
      [StorageVersion("3.3.2.0")]
      [StorageDefaultValue(0f)]
      [DefaultDuplication(DuplicationMethod.Dup)]
      protected float FactorY
      {
         get { return m_fYFactor; }
         set { m_fYFactor = value; }
      }

      private ImageWrapper DeriveImage(IVisualEditorRenderer renderer, IImageCache cache)
      {
         Debug.Assert(cache != null, "cache != null");

         // With no image ID nothing is drawn. The later steps handle a null wrapper.
         if(string.IsNullOrEmpty(m_stImageID))
         {
            return null;
         }
            
         if(m_stImageID.Equals(InvalidBitmapIdGuid.ToString()))
         {
            return s_drawingError;
         }
            
         int nProjectHandle;
         Guid guidOwner;
         bool bOptForOnlineApp;

         // Online rendering always looks up images in the primary project with the application
         // GUID.
         IOnlineEditorRenderer onlineRend=renderer as IOnlineEditorRenderer;
         if(onlineRend!=null)
         {
            nProjectHandle=APEnvironment.Engine.Projects.PrimaryProject.Handle;
            guidOwner = onlineRend.ApplicationGuid;
            bOptForOnlineApp=true;
         }
         else
         {
            // Any renderer that is not online must be offline. A different type throws
            // InvalidCastException here.
            IOfflineEditorRenderer offRend=(IOfflineEditorRenderer)renderer;

            // Style images live in the top-level project. The library handle would fail to find
            // them.
            if(m_stImageID.StartsWith("__VisualizationStyle", StringComparison.OrdinalIgnoreCase))
            {
               // image is stored at VisuElemRep of top level project
               // if the FB is contained in a lib then renderer.Handle is the lib's handle which would result into image not being found
               IOfflineEditorRenderer2 offRend2=offRend as IOfflineEditorRenderer2;
               if(offRend2!=null)
               {
                  nProjectHandle=offRend2.TopLevelProjectHandle;
                  guidOwner=offRend2.TopLevelObjectGuid;
               }
               else
               {
                  nProjectHandle=offRend.ProjectHandle;
                  guidOwner=offRend.ObjectGuid;
               }
            }
            else
            {
               nProjectHandle=offRend.ProjectHandle;
               guidOwner=offRend.ObjectGuid;
            }
            bOptForOnlineApp = false;
         }

         if (!string.IsNullOrEmpty(Namespace))
         {
            // The namespace prefix is written back into the field. A second call on the same
            // command would prefix it again, for example "ns.ns.img".
            m_stImageID = Namespace + "." + m_stImageID;
         }

         ImageWrapper img = cache.GetImage(nProjectHandle, guidOwner, bOptForOnlineApp, m_stImageID);

         // As a fallback, the image is looked up in the active application of the primary project.
         if(img==null)
         {
            //In case we are editing the active application, we can additionally use
            //images from the primary project
            img=TryGetImageFromActiveApp(renderer, cache, m_stImageID);
         }

         BitmapRasterImageWrapper bmp = img as BitmapRasterImageWrapper;
         // Transparency is applied only to bitmap wrappers. Vector images and other raster images
         // skip this.
         if (bmp != null && (m_dwImageFlags & ImageCommandFlags.ImageTransparent) != 0)
         {
            bool gotTransparentImage = false;

            IImageCacheForTransparency cacheWithBitmapTransparencySupport = cache as IImageCacheForTransparency;
            if (cacheWithBitmapTransparencySupport != null)
            {
               RasterImageWrapper tmp = cacheWithBitmapTransparencySupport.GetTransparentImage(nProjectHandle, guidOwner, m_stImageID, TransparentColor);
               if (tmp != null)
               {
                  gotTransparentImage = true;
                  img = tmp;
               }
            }
				
            if (!gotTransparentImage)
            {
               //Make this color transparent, clone would be needed in case
               //we ever change img.
               Bitmap transpImg = (Bitmap)bmp.Bitmap.Clone();
               // The stored uint is reinterpreted as ARGB. An alpha byte of 0 gives a color whose
               // alpha will not match opaque pixels.
               transpImg.MakeTransparent(Color.FromArgb((int) m_dwTransparentColor));
               // This wrapper owns the clone, so if the cache does not take it, disposing it at
               // the end of the draw frees the clone.
               img = bmp = new BitmapRasterImageWrapper(transpImg, true);
				
               //Avoid problem, that two images with the some id but different attributes are
               //created everytime (in different rendering runs)
               if (cacheWithBitmapTransparencySupport != null)
               {
                  if (cacheWithBitmapTransparencySupport.AddTransparentImage(nProjectHandle, guidOwner, bmp, m_stImageID, TransparentColor))
                  {
                     // Once the cache has accepted the clone, a non-owning wrapper is returned so
                     // that disposing after drawing leaves the cached bitmap intact.
                     img = new BitmapRasterImageWrapper(transpImg, false);
                  }
               }
            }
         }

         return img;
      }

      protected ImageWrapper TryGetImageFromActiveApp(IVisualEditorRenderer visuEditorRenderer,
                                                      IImageCache cache,
                                                      string stImageId)
      {
         IOfflineEditorRenderer2 offRend2=visuEditorRenderer as IOfflineEditorRenderer2;
         if(offRend2!=null && Utilities.IsParentActiveApplicationGuid(offRend2.TopLevelProjectHandle, offRend2.TopLevelObjectGuid))
         {
            //Editor is currently for active application,
            //so it is save to use the online project for painting.
            return cache.GetImage(APEnvironment.Engine.Projects.PrimaryProject.Handle, APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication, true, stImageId);
         }

         return null;
      }

      protected void DoExecute(Graphics g, IVisualEditorRenderer rend, IImageCache cache)
      {
         // Without a primary project, painting is skipped completely.
         if(APEnvironment.Engine.Projects.PrimaryProject==null)
         {
            return;
         }
         //Transform angle
         using(Transform(g, OptTransform, rend))
         {
            //Draw image
            // dispose _after_ calling DrawImage which does not take the Image
            // by reference (acc. to MSDN)               
            using (ImageWrapper img = DeriveImage(rend, cache))
            {
               // Flags are copied so the scaling step can switch to Isotropic for this draw only,
               // without changing the stored flags.
               uint dwImageFlagsToUse = m_dwImageFlags;

               // This has to run before drawing, because it may change the local flags that the
               // clip, draw and frame steps then test.
               Rectangle scaledRect = DeriveScaledRectIfNecessary(rend, img, ref dwImageFlagsToUse);                    

               //Get RC in device coordinates: This is important, for the rectangle may
               //be changed by a tranformation matrix as set above when passed to DrawImage.
               Rectangle transformedRect = TransformedRectangle(rend);
                  
               //Clip to rectangle, if ordered.
               if((dwImageFlagsToUse & ImageCommandFlags.ClippedToRect) != 0)
               {
                  // Every Clip call pushes onto the clipping stack. The matching Unclip below pops
                  // it, so both use the same flag test.
                  Clip(g, rend, transformedRect);
               }
                  
               //Draw the actual image, if possible.
               DrawImageIfPossible(g, img, dwImageFlagsToUse, scaledRect, transformedRect);
                  
               //End clip
               if((dwImageFlagsToUse & ImageCommandFlags.ClippedToRect) != 0)
               {
                  Unclip(g, rend);
               }
					
               //Frame to paint?
               if((dwImageFlagsToUse & ImageCommandFlags.Frame) != 0)
               {
                  // The frame is drawn after the clip is removed, so it is never cut off by the
                  // clipping region.
                  g.DrawRectangle(rend.VisuState.LineState, transformedRect);
               }
            }
         }
      }

      private void Clip(Graphics g, IVisualEditorRenderer rend, Rectangle r)
      {
         //Save old clip for undoing!
         VisuStateData.AssureAvailable(rend).ClippingStack.Push(g.Clip);

         //Set new clip
         g.IntersectClip(r);
      }

      private void Unclip(Graphics g, IVisualEditorRenderer rend)
      {
         VisuStateData vsd = VisuStateData.FromExisting(rend.Data);
         // Restores the clip saved by Clip. This relies on the same renderer data that
         // AssureAvailable set up.
         g.SetClip(vsd.ClippingStack.Pop(), CombineMode.Replace);
      }

      private void DrawImageIfPossible(Graphics g, ImageWrapper image, uint dwImageFlagsToUse, Rectangle scaledRect, Rectangle r)
      {
         try
         {
            if (image != null)
            {
               //Put in isotropic mode?
               if((dwImageFlagsToUse & ImageCommandFlags.Isotropic) != 0) //Direct!!
               {
                  // Scaled rectangles exist only with the factor extension. Without it, the
                  // command rectangle is filled.
                  Rectangle use = m_bFactorsExtension ? scaledRect : r;
						
                  Image img = image.GetImage(use.Size, ImageScalingMode.Discrete);
                  if(img != null)
                     g.DrawImage(img, use);
               }
               else if((dwImageFlagsToUse & ImageCommandFlags.Isoscalic) != 0)
               {
                  Image img;

                  //Calculate size relative to the image resolution.
                  SizeF sizef = new SizeF(image.IntrinsicSize.Width / image.HorizontalResolution, image.IntrinsicSize.Height / image.VerticalResolution);

                  //Scale image up or down to fit in width and height and to retain image proportions.
                  float fScaleFactor = Math.Min(r.Width / sizef.Width, r.Height / sizef.Height);
                  sizef.Width *= fScaleFactor;
                  sizef.Height *= fScaleFactor;
						
                  AlignIsotropicImage(dwImageFlagsToUse, sizef, ref r);
						
                  img = image.GetImage(sizef, ImageScalingMode.Isotropic);
                  if (img != null)
                     g.DrawImage(img, r.X, r.Y, sizef.Width, sizef.Height);
               }
               else //UNSCALED
               {
                  // Unscaled images are placed at the top-left corner at their intrinsic size.
                  Image img = image.GetImageIntrinsicSize();
                  if (img != null)
                     g.DrawImageUnscaled(img, new Point(r.X, r.Y));
               }
            }
         }
         catch (Exception ex)
         {
            // Drawing errors are only traced, so one bad image does not stop the remaining paint
            // commands.
            Debug.WriteLine("Exception during drawing an image: " + ex.Message);
         }
      }

      private Rectangle DeriveScaledRectIfNecessary(IVisualEditorRenderer rend, ImageWrapper image, ref uint dwImageFlagsToUse)
      {
         Rectangle scaledRect = Rectangle.Empty;
			
			//Calculate scaled rectangle
         if(m_bFactorsExtension && (m_dwImageFlags & ImageCommandFlags.Scaled) != 0 && image != null)
         {
            //Get RC in device coordinates
            scaledRect = TransformedRectangle(rend);

            int iWidthBuffer = scaledRect.Width;
            int iHeightBuffer = scaledRect.Height;
					
            //Overwrite size coordinates with calculated factors.
            scaledRect.Width = (short)(m_fXFactor * image.IntrinsicSize.Width);
            scaledRect.Height = (short)(m_fYFactor * image.IntrinsicSize.Height);
                  
            //Align Horizontal
            AlignFixedImage(image, dwImageFlagsToUse, iWidthBuffer, iHeightBuffer, ref scaledRect);

            //Remove the scaled flag for Fixed Mode.
            dwImageFlagsToUse &= ~ImageCommandFlags.Scaled;

            //Set Fixed Mode
            dwImageFlagsToUse |= ImageCommandFlags.Isotropic;
         }
         return scaledRect;
      }

      private static void AlignIsotropicImage(uint dwImageFlagsToUse, SizeF sizef, ref Rectangle r)
      {
         // Alignment applies only when the image is smaller than the rectangle. If both the
         // compact and flush flags are set, flush wins because it runs last on the moved X.
         if ((dwImageFlagsToUse & ImageCommandFlags.HorzPlaceCompact) != 0 && sizef.Width < r.Width)
         {
            // Centering example: X=0, Width=100 and image width 40 give X = 0 + 50 - 20 = 30.
            r.X = r.X + (r.Width/2) - (int)(sizef.Width/2f);
         }
         if ((dwImageFlagsToUse & ImageCommandFlags.HorzPlaceFlush) != 0 && sizef.Width < r.Width)
         {
            r.X = r.X + r.Width - (int)sizef.Width;
         }
         if ((dwImageFlagsToUse & ImageCommandFlags.VertPlaceCompact) != 0 && sizef.Height < r.Height)
         {
            r.Y = r.Y + (r.Height/2) - (int)(sizef.Height/2f);
         }
         if ((dwImageFlagsToUse & ImageCommandFlags.VertPlaceFlush) != 0 && sizef.Height < r.Height)
         {
            r.Y = r.Y + r.Height - (int)sizef.Height;
         }
      }

      private static void AlignFixedImage(ImageWrapper image, uint dwImageFlagsToUse, int iWidthBuffer, int iHeightBuffer, ref Rectangle scaledRect)
      {
         if ((dwImageFlagsToUse & ImageCommandFlags.HorzPlaceCompact) != 0)
         {
            // Centering example: X=0, buffer 100 and intrinsic width 40 give X = 30. There is no
            // size check, so a larger image gets a negative offset.
            scaledRect.X = scaledRect.X + (iWidthBuffer/2) - (image.IntrinsicSize.Width/2);
         }
         if ((dwImageFlagsToUse & ImageCommandFlags.HorzPlaceFlush) != 0)
         {
            scaledRect.X = scaledRect.X + iWidthBuffer - image.IntrinsicSize.Width;
         }
         if ((dwImageFlagsToUse & ImageCommandFlags.VertPlaceCompact) != 0)
         {
            scaledRect.Y = scaledRect.Y + (iHeightBuffer/2) - (image.IntrinsicSize.Height/2);
         }
         if ((dwImageFlagsToUse & ImageCommandFlags.VertPlaceFlush) != 0)
         {
            scaledRect.Y = scaledRect.Y + iHeightBuffer - image.IntrinsicSize.Height;
         }
      }

		/// <summary>
		/// Determines caching between renderer and image loader.
		/// </summary>
		/// <param name="renderer">Visual editor renderer.</param>
		/// <returns>True, if images should be cached between renderer and image loader.</returns>
		protected bool CacheImages(IVisualEditorRenderer renderer)
		{
			IRendererExtension2 rendExt2 = renderer as IRendererExtension2;
			// Returns true unless an extended renderer explicitly turns caching off.
			return rendExt2 == null || rendExt2.CacheImages;
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
         sb.AppendFormat("DrawImageCommand:\r\n\tImageID: {0}, ImageFlags: {1}\r\n\t, Angle: {2}\r\n\t{3}", m_stImageID,
															   m_dwImageFlags,
															   m_fAngleRad,
															   base.ToString());

			return sb.ToString();
		}

      /// <summary>
      /// Returns image ID.
      /// </summary>
      /// <returns>Image id.</returns>
      public string GetImageID()
      {
         return m_stImageID;
      }

      /// <summary>
      /// Image flags to influence paint behaviour.
      /// </summary>
      static class ImageCommandFlags
      {
         internal const uint Isoscalic = 1;
         internal const uint Isotropic = 2;
         internal const uint Scaled = 4;
         internal const uint Frame = 8;
         internal const uint ClippedToRect = 16;
         internal const uint ImageTransparent = 32;
         internal const uint HorzPlaceCompact = 128;
         internal const uint HorzPlaceFlush = 256;
         internal const uint VertPlaceCompact = 1024;
         internal const uint VertPlaceFlush = 2048;
      }
   }
}
