using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	
	/// <summary>
	/// The path based item is for elements, which have a PathBase
	/// A saved package can be opened using PackageFactory
	/// </summary>
	[ReleasedInterface]
	public interface IPathBasedItem : IPackageDesignEntity
	{
		/// <summary>
		/// Marked obsolete, while the Path property it accompanies is still part of the contract;
		/// IPathBasedItem2 adds a separate 64 bit path.
		/// </summary>
		[Obsolete("The Package Designer is no longer part of the Package Manager, so this type is meaningless now.")]
		event PathChangedEventHandler PathChanged;

		/// <summary>
		/// Gets the Path.
		/// </summary>
		IPath Path {get;set;}
	}

	/// <summary>
	/// The path based item 2 is for elements, which have a 2 different PathBases for OSs 32 and 64 bit
	/// A saved package can be opened using PackageFactory
	/// </summary>
	[ReleasedInterface]
	public interface IPathBasedItem2 : IPathBasedItem, IPackageDesignEntity
	{
		/// <summary>
		/// Gets the path bases/dirs indicating the location of the files inside the 64 bit package archive (with the file names).
		/// </summary>
		/// <value>The 64 bit paths.</value>
		IPath PathX64 { get;set;}

	}
}
