using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// Adds package design members; all but CreatePackageArchive are marked obsolete and remain
	/// only for compatibility with existing callers.
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageEngine4 : IPackageEngine3
	{
		/// <summary>
		/// Creates the package wizard working directory.
		/// </summary>
		/// <param name="packageId">The id.</param>
		/// <returns></returns>
		[Obsolete("The Package Designer is no longer part of the Package Manager, so this method is meaningless now.")]
		String CreatePackageWizardWorkingDir(Guid packageId);

		/// <summary>
		/// Creates the package design context.
		/// </summary>
		/// <returns></returns>
		[Obsolete("The Package Designer is no longer part of the Package Manager, so this method is meaningless now.")]
		IPackageDesignContext CreatePackageDesignContext();

		/// <summary>
		/// Creates the package manifest.
		/// </summary>
		/// <param name="package">The package.</param>
		[Obsolete("The Package Designer is no longer part of the Package Manager, so this method is meaningless now.")]
		void CreatePackageManifest(IPackage4 package);

		/// <summary>
		/// Creates the package archive.
		/// </summary>
		/// <param name="packageDirectory">The package directory.</param>
		/// <param name="targetFile">The target file.</param>
		/// <returns></returns>
		bool CreatePackageArchive(String packageDirectory, String targetFile);
	}
}
