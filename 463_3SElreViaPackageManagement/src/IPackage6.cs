using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// The IPackage6 interface is the successor of IPackage5. Its purpose is to
	/// ensure backward compatibility of type IPackage5. Two one method have been 
	/// considered to this interface, which represents the version information 
	/// whether the package is 64 bit compatible or not
	/// </summary>
	[ReleasedInterface()]
	public interface IPackage6 : IPackage5
	{
		/// <summary>
		/// Gets a value indicating whether this package is compatible with 64 bit OS
		/// </summary>
		/// <value><c>true</c> if [is64 bit compatible]; otherwise, <c>false</c>.</value>
		bool Is64BitCompatible { get; }
	}
}
