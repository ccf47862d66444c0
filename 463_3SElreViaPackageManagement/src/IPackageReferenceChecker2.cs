using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// Adds checking the reference constraints of a package against what the given engine reports
	/// as installed.
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageReferenceChecker2 : IPackageReferenceChecker
	{
		/// <summary>
		/// Asserts the installed reference constraints.
		/// </summary>
		/// <param name="package">The package.</param>
		/// <param name="packageEngine">The package engine.</param>
		/// <param name="ex">The exception that may occur.</param>
		/// <returns></returns>
		bool AssertInstalledReferenceConstraints(IPackage8 package, IPackageEngine packageEngine, out Exception ex);
	}
}
