using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// Further detailed description of the state of a plug-in.
	/// </summary>
	public enum InstallationState
	{
		/// <summary>
		/// Plug-in has been installed.
		/// </summary>
		[ReleasedEnumMember("3.5.0.0")]
		Installed,

		/// <summary>
		/// Plug-in has been overwritten.
		/// </summary>
		[ReleasedEnumMember("3.5.0.0")]
		Overwritten,

		/// <summary>
		/// Plug-in has been installed, but files are identical.
		/// </summary>		
		[ReleasedEnumMember("3.5.0.0")]
		Identical,

		/// <summary>
		/// Plug-in has not been changed.
		/// </summary>		
		[ReleasedEnumMember("3.5.0.0")]
		None,

		/// <summary>
		/// Item already exists in the target and was left as it is (the visual styles' log text, 668).
		/// </summary>
		AlreadyExists = 3803,
		// Another version's names (665's package items).
		Success = Installed,
		WarningExistingItemOverwrite = Overwritten,
		WarningAlreadyExistingItemNotInstalled = AlreadyExists,
	}
}
