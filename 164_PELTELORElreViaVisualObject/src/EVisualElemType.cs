namespace PELTELOR.ElreVia.VisualObject
{
	/// <exclude/>
	[PELTELOR.ElreVia.Core.Components.ReleasedEnum()]
	[System.FlagsAttribute()]
	public enum EVisualElemType : byte
	{
		/// <exclude/>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Normal = 1,
		/// <exclude/>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		NestedElements = 2,
		/// <exclude/>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		SubElements = 4,
		/// <exclude/>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		All = 0xff
	};
}
