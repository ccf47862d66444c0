namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Specifies how an HMI-Package shall be created.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedEnum()]
	public enum HMIBuildType
	{
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		DownloadToHmi = 0,
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		BuildHMIPackage = 1,
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		DownloadAndStart = 2,
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		NoAction = 3
	}
}
