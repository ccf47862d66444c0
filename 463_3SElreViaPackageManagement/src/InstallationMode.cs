using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// Describes the mode of installation.
	/// </summary>
	public enum InstallationMode
	{
		/// <summary>
		/// External installation means that the plug-in is installed by an external application.
        /// Or if the plug-in is designed as a library, that the library installation is done via the library manager.
		/// </summary>
		[ReleasedEnumMember("3.5.0.0")]
		External,

		/// <summary>
		/// Internal installation means that the plug-in gets installed by the Generic Installer.
		/// </summary>
		[ReleasedEnumMember("3.5.0.0")]
		Internal,

		/// <summary>
		/// Installation of deferred packages while the program loads.
		/// </summary>
		InstallationDuringLoad,

		/// <summary>
		/// The package manager opened on its own.
		/// </summary>
		None,

		/// <summary>
		/// A context created for a package that is newly installed.
		/// </summary>
		NewInstallation,

		/// <summary>
		/// The package manager opened from another dialog.
		/// </summary>
		Passive,

		/// <summary>
		/// The package manager opened by its command.
		/// </summary>
		AdminMode
	}
}
