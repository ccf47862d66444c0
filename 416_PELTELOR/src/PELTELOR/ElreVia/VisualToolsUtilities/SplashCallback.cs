namespace PELTELOR.ElreVia.VisualToolsUtilities
{
	/// <summary>
	/// Callback delegate for the splash screen implementation
	/// </summary>
	/// <param name="nCurrentType">indicates the current type being on the splash scren (0, 1, 2, ..., nTotalTypes - 1)</param>
	/// <param name="nTotalTypes">obviously, the total number of types that will appear on the splash strip</param>
	public delegate void SplashCallback(int nCurrentType, int nTotalTypes);
}
