using System.Drawing;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Adapter
{
	/// <summary>
	/// Defines the interface of a resource provider.
	/// </summary>
	public interface IResourceProvider
	{
		/// <summary>
		/// Gets the image of the file open symbol.
		/// </summary>
		/// <value>The image of the file open symbol.</value>
		Image FileOpenImage
		{
			// The images belong to the provider. Callers should not dispose them.
			get;
		}

		/// <summary>
		/// Gets the image of the directory open symbol.
		/// </summary>
		/// <value>The image of the directory open symbol.</value>
		Image DirectoryOpenImage16X16
		{
			// The suffix marks the pixel size; pick a 16X16 or 32X32 variant according to
			// IsLargeIconSetPreferred.
			get;
		}

		/// <summary>
		/// Gets the load oscilloscope image.
		/// </summary>
		/// <value>The load oscilloscope image.</value>
		Image LoadOscilloscopeImage
		{
			get;
		}

		/// <summary>
		/// Gets the save image.
		/// </summary>
		/// <value>The save image.</value>
		Image SaveImage
		{
			get;
		}

		/// <summary>
		/// Gets the copy image.
		/// </summary>
		/// <value>The copy image.</value>
		Image CopyImage
		{
			get;
		}

		/// <summary>
		/// Gets the print image.
		/// </summary>
		/// <value>The print image.</value>
		Image PrintImage
		{
			get;
		}

		/// <summary>
		/// Gets the show cursor image.
		/// </summary>
		/// <value>The show cursor image.</value>
		Image ShowCursorImage
		{
			get;
		}

		/// <summary>
		/// Gets the center online cursor image.
		/// </summary>
		/// <value>The center online cursor image.</value>
		Image CenterCursorImage
		{
			get;
		}

		/// <summary>
		/// Gets the auto scale image.
		/// </summary>
		/// <value>The auto scale image.</value>
		Image AutoScaleImage
		{
			get;
		}

		/// <summary>
		/// Gets the zoom image.
		/// </summary>
		/// <value>The zoom image.</value>
		Image ZoomImage
		{
			get;
		}

		/// <summary>
		/// Gets the settings image.
		/// </summary>
		/// <value>The settings image.</value>
		Image SettingsImage
		{
			get;
		}
		/// <summary>
		/// Gets the insert image 16X16 (import).
		/// </summary>
		/// <value>The insert image 16X16.</value>
		Image ImportImage16X16
		{
			get;
		}
		/// <summary>
		/// Gets the start image 16X16.
		/// </summary>
		/// <value>The start image 16X16.</value>
		Image StartImage16X16
		{
			get;
		}
		/// <summary>
		/// Gets the start image 32X32.
		/// </summary>
		/// <value>The start image 32X32.</value>
		Image StartImage32X32
		{
			// This is the large counterpart of StartImage16X16.
			get;
		}
		/// <summary>
		/// Gets the start marked 16X16 image.
		/// </summary>
		/// <value>The start mark image 16X16.</value>
		Image StartMarkedImage16X16
		{
			get;
		}
		/// <summary>
		/// Gets the start marked image 32X32.
		/// </summary>
		/// <value>The start marked image 32X32.</value>
		Image StartMarkedImage32X32
		{
			// This is the large counterpart of StartMarkedImage16X16.
			get;
		}
		/// <summary>
		/// Gets the stop image.
		/// </summary>
		/// <value>The stop image.</value>
		Image StopImage
		{
			get;
		}

		/// <summary>
		/// Gets the device image16 x16.
		/// </summary>
		/// <value>The device image16 x16.</value>
		Image DeviceImage16X16
		{
			get;
		}

		/// <summary>
		/// Gets the folder open image16 x16.
		/// </summary>
		/// <value>The folder open image16 x16.</value>
		Image FolderOpen16X16
		{
			get;
		}

		/// <summary>
		/// Gets the folder closed image16 x16.
		/// </summary>
		/// <value>The folder closed image16 x16.</value>
		Image FolderClosed16X16
		{
			get;
		}
	}
}
