using System.Drawing;

namespace Lanrovel.Engineering.Customization.Contracts.Model
{
	/// <summary>
	/// Provides an splash screen file information.
	/// </summary>
	public class SplashScreenInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SplashScreenInfo"/> class.
		/// </summary>
		/// <param name="fileName">Name of the file of the splash screen.</param>
		/// <param name="image">The image of the splash screen.</param>
		/// <param name="addTitle">if set to <c>true</c> the title will be added to the image.</param>
		public SplashScreenInfo(string fileName, Image image, bool addTitle)
		{
			// The image is kept as given, not copied, so disposing it elsewhere also invalidates
			// this instance; no argument is checked for null.
			FileName = fileName;
			Image = image;
			AddTitle = addTitle;
		}

		/// <summary>
		/// Gets the name of the file of the splash screen.
		/// </summary>
		/// <value>
		/// The name of the file.
		/// </value>
		public string FileName { get; }

		/// <summary>
		/// Gets the image of the splash screen.
		/// </summary>
		/// <value>
		/// The image.
		/// </value>
		public Image Image { get; }

		/// <summary>
		/// Gets a value indicating whether indicates whether the title should be added to the image.
		/// </summary>
		/// <value>
		///   <see langword="true"/> if the title should be added to the image; otherwise, <see langword="false"/>.
		/// </value>
		public bool AddTitle { get; }
	}
}
