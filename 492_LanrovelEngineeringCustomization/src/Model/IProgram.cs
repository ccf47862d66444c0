namespace Lanrovel.Engineering.Customization.Contracts.Model
{
	/// <summary>
	/// Provides customization for an application.
	/// </summary>
	public interface IProgram
	{
		/// <summary>
		/// Gets the title of the program title or <see langword="null"/> to use the default from the resource.
		/// </summary>
		string Title { get; }

		/// <summary>
		/// Gets an object for the program with image and file name for the initial start.
		/// </summary>
		/// <param name="mode"> The mode for the application. or <see langword="null"/> to get the default one.</param>
		/// <returns>
		/// The <see cref="SplashScreenInfo"/> for the splash screen or <see langword="null"/> to use the default from the resource.
		/// </returns>
		SplashScreenInfo GetSplashScreenInfo(string mode = null);
	}
}
