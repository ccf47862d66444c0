namespace PELTELOR.ElreVia.VisualObject
{
	/// <exclude />
	[PELTELOR.ElreVia.Core.Components.ReleasedEnum()]
	public enum EOverlayNotUsableReason
	{	
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Usable = 0,
		// The element model (663) names the usable overlay NoReason (alias).
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		NoReason = Usable,
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		NotUsable,
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		NoTargetsPresent,
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		TargetSupport,
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		CompilerVersion,
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		VisuProfileVersion,
		// The visual object's names (of another version) for the same reasons.
		TargetDoesntSupportIt = TargetSupport,
		NoTargetvisus = NoTargetsPresent,
		VisuElemBaseToOld = CompilerVersion,
		ProfileToOld = VisuProfileVersion,
	}
}
