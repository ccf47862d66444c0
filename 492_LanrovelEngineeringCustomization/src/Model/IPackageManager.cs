using System.Collections.Generic;

namespace Lanrovel.Engineering.Customization.Contracts.Model
{
	/// <summary>
	/// Provides customization for the package manager.
	/// </summary>
	public interface IPackageManager : IProgram
	{
		/// <summary>
		/// Gets the package server address.
		/// </summary>
		string PackageServerAddress { get; }

		/// <summary>
		/// Gets a value indicating whether server address is editable by the user.
		/// </summary>
		bool IsServerAddressEditable { get; }

		/// <summary>
		/// Gets the disabled features.
		/// </summary>
		IEnumerable<PackageManagerFeature> DisabledFeatures { get; }

		/// <summary>
		/// Gets a value indicating whether tools state is show or not.
		/// </summary>
		bool ShowToolsState { get; }

		/// <summary>
		/// Gets a value indicating whether license report should be send or not.
		/// </summary>
		bool SendLicenseReport { get; }

		/// <summary>
		/// Gets the server address of license information server.
		/// </summary>
		string LicenseInformationServerAddress { get; }

		/// <summary>
		/// Gets a value indicating whether use only company specific packages or not.
		/// </summary>
		bool UseOnlyCompanySpecificPackages { get; }
	}
}
