namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Defines the different Download Options about how to control which fonts got
	/// transferred within the visualization client files.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.TypeGuid("{5C73C5B6-6AEE-43CB-9146-19E1296E8C0F}")]
	[PELTELOR.ElreVia.Core.Components.ReleasedEnum()]
	public enum FontDownloadSetting
	{
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		NoDownload = 0,
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		MinimalDownload = 1,
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		LimitedDownload = 2,
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		FullDownload = 3,
		// The visual manager's dialog default and the light target visualization's font code name the settings so
		// (aliases): no download, only the used fonts, all fonts, the individually limited range.
		Off = NoDownload, Inactive = NoDownload, Smart = MinimalDownload, Complete = FullDownload,
		Individual = LimitedDownload, Limited = LimitedDownload
	}
}
