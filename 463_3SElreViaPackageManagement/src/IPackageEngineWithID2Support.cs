using System;

using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// PackageManager engine to provide several methods to load and install packages
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageEngineWithID2Support
	{
		/// <summary>
		/// Determines whether the specified package is installed.
		/// </summary>
		/// <param name="id2">The id2.</param>
		/// <param name="version">The version.</param>
		/// <returns>
		/// 	<c>true</c> if [is package installed] [the specified id]; otherwise, <c>false</c>.
		/// </returns>
		bool IsPackageInstalled(string id2, Version version);
	}
}
