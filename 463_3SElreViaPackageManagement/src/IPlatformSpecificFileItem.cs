using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// Represents a file/directory item which is installed to different places depending on whether the OS is 64 bit or not
	/// </summary>
	[ReleasedInterface]
	public interface IPlatformSpecificFileItem : IFileItem5
	{
		/// <summary>
		/// Gets the target folder if 64 bit OS.
		/// </summary>
		/// <value>The target folder 64.</value>
		string TargetFolder64 { get;}
		/// <summary>
		/// Gets the target directory id 64.
		/// </summary>
		/// <value>The target directory id 64.</value>
		int TargetDirectoryId64 { get;}

	}
}
