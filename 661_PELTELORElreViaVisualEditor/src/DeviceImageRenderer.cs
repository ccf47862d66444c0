using PELTELOR.ElreVia.Controls;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Represents a class that provides rendering functions for the device image on the visualization.
	/// </summary>
	internal class DeviceImageRenderer
	{
		private bool _bOnline;
		private readonly bool _bTemplate;
		/// <summary>
		/// Ratio of image size to editor size, set by SetScalingRectangles; 1 means no scaling.
		/// </summary>
		private double _dDiffX = 1;
		private double _dDiffY = 1;
		private Rectangle _rectToClip = Rectangle.Empty;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="DeviceImageRenderer"/> class.
		/// </summary>
		/// <param name="bTemplate">if set to <c>true</c> the renderer is used for a template.</param>
		public DeviceImageRenderer(bool bTemplate)
		{
			_bTemplate = bTemplate;
		}

		private bool ShowInContext(bool bOnline)
		{
			if( _bTemplate && !OptionHelper.ShowDeviceImageInTemplates )
				return false;
			if( bOnline && !OptionHelper.ShowDeviceImageOnline )
				return false;
			if( !bOnline && !OptionHelper.ShowDeviceImageOffline )
				return false;
			return true;
		}

		/// <summary>
		/// Gets a value indicating whether the Device image should be rendered <c>false otherwise</c>
		/// </summary>
		/// <param name="bOnline">if set to <c>true</c> used online.</param>
		/// <returns></returns>
		internal bool ShowDeviceImage( bool bOnline )
		{
			if( !ShowInContext(bOnline) )
				return false;
			return DeviceImage != null;
		}

		/// <summary>
		/// Call this method only in online characteristic to set the scaling rectangles.
		/// </summary>
		/// <param name="edSize">Size of the edit.</param>
		/// <param name="rectScaledImage">The rectangle of the scaled image.</param>
		/// <param name="rectToClip">The rect to clip.</param>
		/// <param name="targetDisplaySize">Size of the target display.</param>
		internal void SetScalingRectangles( Size edSize, ref Rectangle rectScaledImage, ref Rectangle rectToClip, Size targetDisplaySize )
		{
			var deviceImage = DeviceImage;
			// When these conditions fail, _bOnline and the ref arguments keep their earlier
			// values.
			if( deviceImage != null && OptionHelper.BestFit && OptionHelper.ShowDeviceImageOnline )
			{
				_bOnline = true;
				var imageSize = deviceImage.Size;
				var p1 = new Point(OffsetX, OffsetY);
				var p2 = new Point( OffsetX + targetDisplaySize.Width, OffsetY + targetDisplaySize.Height );
				rectScaledImage = new Rectangle( 0, 0, imageSize.Width, imageSize.Height );
				// Example: image 800x600 in an editor of 400x300 gives 2 and 2; offset 100,50 with
				// a target 640x480 gives a clip rectangle at 50,25 of size 320x240.
				_dDiffX = imageSize.Width * 1.0 / edSize.Width;
				_dDiffY = imageSize.Height * 1.0 / edSize.Height;
				rectScaledImage = new Rectangle( 0, 0, edSize.Width, edSize.Height );
				p1.X = (int)( p1.X / _dDiffX );
				p1.Y = (int)( p1.Y / _dDiffY );
				p2.X = (int)( p2.X / _dDiffX );
				p2.Y = (int)( p2.Y / _dDiffY );
				rectToClip = new Rectangle( p1, new Size( p2.X - p1.X, p2.Y - p1.Y ) );
				// Kept for OffsetCoordinates, which subtracts its corner in online best fit mode.
				_rectToClip = rectToClip;
			}
		}

		/// <summary>
		/// Sets the clipping region.
		/// </summary>
		/// <param name="g">The Graphics.</param>
		/// <param name="bOnline">Whether to use the online rendering.</param>
		/// <param name="bBestFit">Whether to use scaled images.</param>
		/// <param name="rectScaledImage">area to zoom the image to in bBestFit and online mode.</param>
		/// <param name="rectToClip">The rect to clip.</param>
		internal void SetClippingRegion(Graphics g, bool bOnline, bool bBestFit, Rectangle rectScaledImage, Rectangle rectToClip)
		{
			if (!ShowInContext(bOnline))
				return;

			var deviceImage = DeviceImage;
			// Only offline; in online mode the clip is set in DrawDeviceImageAndTransformOrigin.
			if (deviceImage != null && !bOnline)
			{
				// Exclude everything around the image (Down, left, top):
				g.TranslateTransform(-OffsetX, -OffsetY);
				var sizeDeviceImage = deviceImage.Size;
				Region notintResult = new Region(new Rectangle(OffsetX, OffsetY, rectToClip.Width, rectToClip.Height));
				// Bands of 2000 pixels on every side of the image are added to the screen area, so
				// drawing is clipped on the image itself but not around it.
				notintResult.Union(new Rectangle(-2000, -2000, 2000, 6000));
				notintResult.Union(new Rectangle(0, -2000, sizeDeviceImage.Width, 2000));
				notintResult.Union(new Rectangle(0, sizeDeviceImage.Height, sizeDeviceImage.Width, 2000));
				notintResult.Union(new Rectangle(sizeDeviceImage.Width, -2000, 2000, 6000));
				g.SetClip(notintResult, CombineMode.Replace);
				// Restores the transform from before the region was built, so the caller's origin
				// is unchanged.
				g.TranslateTransform(OffsetX, OffsetY);
			}
		}

		/// <summary>
		/// Draws the device image (this is the image in the background of the visualization representing the device).
		/// It also handles the translation of the device origin.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/> object.</param>
		/// <param name="bOnline">Whether to use the online rendering.</param>
		/// <param name="bBestFit">Whether to use scaled images.</param>
		/// <param name="rectScaledImage">area to zoom the image to in bBestFit and online mode.</param>
		/// <param name="rectToClip">The rect to clip.</param>
		internal void DrawDeviceImageAndTransformOrigin(Graphics g, bool bOnline, bool bBestFit, Rectangle rectScaledImage, Rectangle rectToClip)
		{
			if (!ShowInContext(bOnline))
				return;

			var deviceImage = DeviceImage;
			if (deviceImage != null)
			{
				if (bOnline && bBestFit)
				{
					// Clip before translate: rectToClip is given in scaled image coordinates, and
					// the origin then moves to its corner.
					g.DrawImage(deviceImage, rectScaledImage);
					g.SetClip(rectToClip);
					g.TranslateTransform(rectToClip.Left, rectToClip.Top);
				}
				else
				{
					var size = deviceImage.Size;
					g.DrawImage(deviceImage, new Rectangle(0, 0, size.Width, size.Height));
					// Translate before clip: here rectToClip is taken relative to the device
					// offset.
					g.TranslateTransform(OffsetX, OffsetY);
					g.SetClip(rectToClip);
				}
			}
		}

		/// <summary>
		/// Offsets the coordinates by the position of the device image. (relative to origin the top left corner of the device image is shown)
		/// </summary>
		/// <param name="iX">The x coordinate.</param>
		/// <param name="iY">The y coordinate.</param>
		/// <param name="fZoomFactor">The zoom factor.</param>
		/// <param name="bOnline">Whether to use the online rendering.</param>
		internal void OffsetCoordinates( ref int iX, ref int iY, float fZoomFactor, bool bOnline )
		{
			if( !ShowInContext(bOnline) )
				return;
			// _bOnline reflects the last successful SetScalingRectangles call, not the bOnline
			// argument.
			if( _bOnline && OptionHelper.BestFit )
			{
				iX =iX- _rectToClip.Left;
				iY =iY- _rectToClip.Top;
			}
			else
			{
				// The offset is scaled by the zoom factor and truncated toward zero.
				iX = iX - (int)( OffsetX * fZoomFactor );
				iY = iY - (int)( OffsetY * fZoomFactor );
			}
		
		}

		/// <summary>
		/// Offsets the rectangle by the position of the device image, ie, keeps relative position.
		/// </summary>
		/// <param name="rect">The <see cref="Rectangle"/> to offset.</param>
		/// <param name="fZoomFactor">The zoom factor.</param>
		/// <param name="bOnline">Whether to use the online rendering.</param>
		/// <param name="editorSize">The Size needed for online/bestFit offsetting</param>
		internal void OffsetRect(ref Rectangle rect, float fZoomFactor, bool bOnline, Size editorSize)
		{
			if (!ShowInContext(bOnline))
				return;

			float factor = 1;
			// In best fit mode the offset is scaled by the image-to-editor ratio below instead of
			// by the zoom factor.
			if (bOnline && !OptionHelper.BestFit)
			{
				factor = fZoomFactor;
			}

			int offSetX = OffsetX;
			int offSetY = OffsetY;

			if (bOnline && OptionHelper.BestFit && DeviceImage != null)
			{
				var imageSize = DeviceImage.Size;
				// Example: editor 400 wide with an image 800 wide gives 0.5, so an offset of 100
				// becomes 50.
				double diffX = editorSize.Width * 1.0 / imageSize.Width;
				double diffY = editorSize.Height * 1.0 / imageSize.Height;
				offSetX = (int)(offSetX * diffX);
				offSetY = (int)(offSetY * diffY);
			}

			rect.Offset(new Point((int)(offSetX * factor), (int)(offSetY * factor)));
		}
		

		#region Properties

		/// <summary>
		/// Gets or sets the device image.
		/// </summary>
		/// <value>The device image.</value>
		internal Image DeviceImage 
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the offset on X.
		/// </summary>
		/// <value>The X offset.</value>
		internal int OffsetX
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the offset on Y.
		/// </summary>
		/// <value>The Y offset.</value>
		internal int OffsetY
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the target display size.
		/// </summary>
		/// <value>Size of the target display.</value>
		internal Size TargetDisplaySize
		{
			get;
			set;
		}

		#endregion
	}
}
