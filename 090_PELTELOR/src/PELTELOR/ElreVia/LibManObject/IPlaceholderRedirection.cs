namespace PELTELOR.ElreVia.LibManObject
{
	#region Using Directives
	using PELTELOR.ElreVia.Core.Components;
	#endregion

	/// <summary>
	/// Redirection of Placeholder chains in LibMan dialog.
	/// Here usually certain placeholderlibraries like DYNLIBs are flattened in the UI and thusly masked,
	/// to make them usable and not show their actual value. Here usually their redirected resolutions are masked
	/// instead.
	/// </summary>
	[ReleasedInterface]
	public interface IPlaceholderRedirection
	{
		/// <summary>
		/// Gets the redirected placeholder names.
		/// </summary>
		/// <returns></returns>
		string[] GetRedirectedPlaceholderNames();
		/// <summary>
		/// Gets the redirected placeholder resolution.
		/// </summary>
		/// <param name="stPlaceholderName">Name of the st placeholder.</param>
		/// <returns></returns>
		string GetRedirectedPlaceholderResolution(string stPlaceholderName);
		/// <summary>
		/// Sets the redirected placeholder resolution.
		/// </summary>
		/// <param name="stPlaceholderName">Name of the st placeholder.</param>
		/// <param name="stPlaceholderResolution">The st placeholder resolution.</param>
		void SetRedirectedPlaceholderResolution(string stPlaceholderName, string stPlaceholderResolution);
	}
}
