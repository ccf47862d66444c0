namespace PELTELOR.ElreVia.VisualObject
{
	/// <exclude/>
	[PELTELOR.ElreVia.Core.Components.ReleasedEnum()]
	[System.FlagsAttribute()]
	public enum EDisplayVariant : int
	{
		/// <exclude/>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		None = 0,
		/// <exclude/>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		TargetVisu = 1,
		/// <exclude/>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		WebVisu = 2,
		/// <exclude/>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		HMI = 4,
		/// <exclude/>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		IntegratedVisualization = 8,
		// The element model (663) names the web visualization's browser client Browser (alias).
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Browser = WebVisu
	}
}
