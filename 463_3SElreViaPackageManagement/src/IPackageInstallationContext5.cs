using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// Provides a property for the log file path. This file is logged during installation. 
	/// If IsSilent is set the content of that file is also logged text mode
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageInstallationContext5 : IPackageInstallationContext4
	{
		/// <summary>
		/// Gets a value indicating the userlog file.
		/// The userlog file is the path to the file, where all actions are logged during installation.
		/// The file is cleared automatically during installation.
		/// </summary>
		/// <value>The log file.</value>
        string UserLogFileName{get;}

	}
}
