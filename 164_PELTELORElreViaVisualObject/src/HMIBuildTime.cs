namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Specifies when an HMI-Package shall be created.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedEnum()]

	public enum HMIBuildTime
	{
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		AfterDownloadToPlc = 0,
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		AfterBootprojectCreation = 1,
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		ManuallyOnly = 2,
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		AfterDownloadAndBootprojectCreation = 3,
	}
}
