namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary.BrowserControl
{
	/// <summary>
	/// Different setting results in a special comparison (result/settings)
	/// </summary>
	internal enum FullTextSearchQualityComparison
    {
		/// <summary>
		/// Results and settings do not match to a relative extent
		/// </summary>
		Different,

		/// <summary>
		/// Results better than settings
		/// </summary>
		Better,

		/// <summary>
		/// Results worse than settings
		/// </summary>
		Worse,

		/// <summary>
		/// Results and settings match to the same extent
		/// </summary>
		Equal
    }
}
