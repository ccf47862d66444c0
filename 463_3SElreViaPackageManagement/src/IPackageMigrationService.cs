using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// This interface provides temporary service for back up and migration purposes.
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageMigrationService
	{
		/// <summary>
		/// Removes the current program data directory and replaces it with a new directory located in ApplicationData.
		/// </summary>
		void MigrateToAdditionalFolder();

		/// <summary>
		/// Backs up the package file.
		/// </summary>
		/// <param name="packageId">The package id.</param>
		/// <param name="packageVersion">The package version.</param>
		/// <param name="savePackageFile">The save package file.</param>
		/// <returns></returns>
		bool BackupPackageFile(Guid packageId, Version packageVersion, string savePackageFile);
	}
}
