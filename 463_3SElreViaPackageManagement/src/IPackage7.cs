using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// The IPackage7 interface provides new methods to get additional package
	/// information. IPackage7 doesn't create a new subpackage of IPackageDesignEntity.
	/// </summary>
	[ReleasedInterface()]
	public interface IPackage7 : IPackage6
	{
		/// <summary>
		/// Gets all additional packages
		/// </summary>
		/// <value>All additional packages</value>
		IEnumerable<IPackage> AdditionalPackages { get; }

		/// <summary>
		/// Gets all additional packages recursively.
		/// </summary>
		/// <value>All additional packages recursively.</value>
		IEnumerable<IPackage> AdditionalPackagesRecursively { get; }

		/// <summary>
		/// Merges all additional packages
		/// </summary>
		/// <param name="bRecursively">If true all packages will be merged 
		/// recursively.</param>
		void MergeAdditionalPackages(Boolean bRecursively=false);
	}
}
