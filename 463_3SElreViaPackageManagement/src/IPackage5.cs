using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// The IPackage5 interface is the successor of IPackage4. Its purpose is to
	/// ensure backward compatibility of type IPackage4. One new method have been 
	/// considered to this interface, which represents the build attribute of a 
	/// package.
	/// </summary>
	[ReleasedInterface()]
	public interface IPackage5 : IPackage4
	{
		/// <summary>
		/// Gets the identifier representing the build number for the package.
		/// </summary>
		/// <value>The build.</value>
		string Build{get;}
		
	}
}
