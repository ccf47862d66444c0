using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
	/// <summary>
	/// Provides functionality to provide version selection provider which contains all available components of one installation 
	/// which can be imported.
	/// </summary>
	[ReleasedInterface]
	public interface IImportInstallationProvider
	{
		/// <summary>
		/// Tells whether this installation offers components for import; queried before
		/// GetInstallationInformation.
		/// </summary>
		bool SupportsImport
		{
			get;
		}

		/// <summary>
		/// Returns information about the current installation.
		/// </summary>
		bool GetInstallationInformation(out string stVersionDisplayName, out string stInstallationRootPath);
	}


	/// <summary>
	/// Adds a second lookup whose second out value is named stAPRootPath rather than
	/// stInstallationRootPath.
	/// </summary>
	[ReleasedInterface]
	public interface IImportInstallationProvider2 : IImportInstallationProvider
	{
		/// <summary>
		/// Returns information about the current installation.
		/// </summary>
		bool GetInstallationInformation2(out string stVersionDisplayName, out string stAPRootPath);
	}
}
