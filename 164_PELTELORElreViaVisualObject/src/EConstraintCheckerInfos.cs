namespace PELTELOR.ElreVia.VisualObject
{
	/// <exclude />
	[System.FlagsAttribute()]
	[PELTELOR.ElreVia.Core.Components.ReleasedEnum()]
	public enum EConstraintCheckerInfos: int
	{
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		None = 0,
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		AddFileTransfer = 1
	}
}
