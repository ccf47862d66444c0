using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// Checks that the references a package declares can be satisfied; failures come back through
	/// ex instead of being thrown.
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageReferenceChecker
	{
		/// <summary>
		/// Asserts the package references.
		/// </summary>
		/// <param name="folder">The folder.</param>
		/// <param name="ex">The exception that may occur.</param>
		/// <returns></returns>
		bool AssertPackageReferences(string folder, out Exception ex);

		/// <summary>
		/// Asserts the package references.
		/// </summary>
		/// <param name="manifest">The manifest.</param>
		/// <param name="folder">The folder.</param>
		/// <param name="ex">The exception that may occur.</param>
		/// <returns></returns>
		bool AssertPackageReferences(IPackageManifest manifest, string folder, out Exception ex);
	}
}
