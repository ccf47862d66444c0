using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{


	/// <summary>
	/// The IPackageDesignEntity provide methods beeing needed to build package 
	/// archives.
	/// </summary>
	[ReleasedInterface(),Obsolete("The Package Designer is no longer part of the Package Manager, so this type is meaningless now.")]
	public interface IPackageDesignEntity
	{

		/// <summary>
		/// Returns whether the given object may be placed under this entity; the type is marked
		/// obsolete and kept only so existing implementers still compile.
		/// </summary>
		bool AcceptsChild(object child);

	}

	/// <summary>
	/// Get a base directory that is used as a key for the entry in the package database.
	/// </summary>
	[ReleasedInterface()]
	public interface IPackage4 : IPackage3
	{
		/// <summary>
		/// Settable because the value serves as the key of the package's entry in the package
		/// database.
		/// </summary>
		string BaseDirectory{get;set;}
	}
}
