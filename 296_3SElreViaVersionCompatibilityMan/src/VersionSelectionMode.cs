using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
	/// <summary>
	/// Identifies which mode is used when the version selection is performed. The VersionSelectionMode is passed to 
	/// IVersionCompatibilityManager.SetVersionSelectionMode() before importing a project.
	/// </summary>
	public enum VersionSelectionMode : byte
	{
		/// <summary>
		/// Open a dialog on which the user can choose if automatic mapping detection or if more detailed versioning information (e.g. same compiler (or higher) version, same library version). 
		/// In addition, a user can make a manual assignment or add new placeholders for the items of a project which cannot be mapped. If more detailed versioning information is chosen, 
		/// a project can adapt to an (installed) new compiler or device descriptions for use with a device.
		/// </summary>
		[ReleasedEnumMember]
		REGULAR,
		/// <summary>
		/// Select versions for installed versions in the system. If a compiler/device description/library version cannot be mapped, use the defaults. Open message boxes.
		/// </summary>
		[ReleasedEnumMember]
		SILENT_NO_UPDATES,
		/// <summary>
		/// Select versions for installed versions in the system. If a compiler/device description/library version cannot be mapped, use the defaults.
		/// </summary>
		[ReleasedEnumMember]
		SILENT_UPDATE_ALL,
		/// <summary>
		/// Select versions for installed versions in the system. If a library version can't be mapped, use the library defaults. Open message boxes.
		/// </summary>
		[ReleasedEnumMember]
		SILENT_UPDATE_LIBRARIES,
		/// <summary>
		/// Select versions for installed versions in the system. If a compiler version can't be mapped, use the compiler defaults. Open message boxes.
		/// </summary>
		[ReleasedEnumMember]
		SILENT_UPDATE_COMPILER,
		/// <summary>
		/// Select versions for installed versions in the system. If a visualization version can't be mapped, use the RUNTIME default. Open message boxes.
		/// </summary>
		[ReleasedEnumMember]
		SILENT_UPDATE_VISUALISATION,
		/// <summary>
		/// Select versions for installed versions in the system. If a device description can't be mapped, use the device defaults. Open message boxes.
		/// </summary>
		[ReleasedEnumMember]
		SILENT_UPDATE_DEVICES,
		/// <summary>
		/// Select versions for installed versions in the system. If a visualization style can't be mapped, use the RUNTIME default. Open message boxes.
		/// </summary>
		[ReleasedEnumMember]
		SILENT_UPDATE_VISUALIZATIONSTYLES
	}
}
