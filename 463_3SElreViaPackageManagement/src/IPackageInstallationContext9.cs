using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// This package installation context creates a new attribute for prevented uninstallation
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageInstallationContext9 : IPackageInstallationContext8
	{
		/// <summary>
		/// Gets or sets a value indicating whether [requires restart].
		/// This is true in case a service is started during installation. (Driver manager).
		/// </summary>
		/// <value><c>true</c> if [requires restart]; otherwise, <c>false</c>.</value>
		bool RequiresRestart { get; }
		/// <summary>
		/// Gets a value indicating whether [prohibit uninstallation].
		/// </summary>
		/// <value><c>true</c> if [prohibit uninstallation]; otherwise, <c>false</c>.</value>
		bool ProhibitUninstallation { get; }
		/// <summary>
		/// Gets the name of the file.
		/// </summary>
		/// <value>The name of the file.</value>
		string FileName { get; }
	}
}
