using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Provides information about license sciences of a library and its license state
	/// </summary>
	[ReleasedInterface]
	public interface ILibraryLicenseInfo
	{
		/// <summary>
		/// Get the product's display name.
		/// </summary>
		string DisplayName { get; }
		/// <summary>
		/// Evaluate license and return <c>true</c> if successful.
		/// </summary>
		/// <returns><code>true</code> if license is found an valid, else <code>false</code></returns>
		bool CheckLicense();

		/// <summary>
		/// Get a additionals info string to show in the “About”-dialog if a license was found.
		/// </summary>
		/// <returns>Text about the license</returns>
		string DetailsText { get; }

		/// <summary>
		/// Get a additional info string to show in the “About”-dialog if no license was found.
		/// </summary>
		/// <returns>Text about the existing absent license</returns>
		string NoLicenseText { get; }
	}
}
