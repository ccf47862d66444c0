using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// ScrollableDynamic has no counterpart in VisuEnumIsotropicType, which stops at SCROLLABLE.
	/// </summary>
	public enum ScaleType : int
	{
		[ReleasedEnumMember]
		Isotropic = 0,
		[ReleasedEnumMember]
		Anisotropic = 1,
		[ReleasedEnumMember]
		Fixed = 2,
		[ReleasedEnumMember]
		Scrollable = 3,
		[ReleasedEnumMember]
		ScrollableDynamic = 4,
		// The names the element model (663) of another version gives a frame's scaling: aliases where the scaling
		// is one of the above, the others after them.
		[ReleasedEnumMember]
		AnisotropicRatio = Anisotropic,
		[ReleasedEnumMember]
		FixedRatio = Fixed,
		[ReleasedEnumMember]
		NoScaling = 5,
		[ReleasedEnumMember]
		Vector = 6,
		// The visual editor's (661) names: no scaling, a constant aspect ratio (isotropic), the scrollable frame that
		// sizes itself (dynamic), the position scaling of a group box, and the stretched anchors of the web-based editor.
		None = NoScaling,
		ConstantAspectRatio = Isotropic,
		ScrollableAuto = ScrollableDynamic,
		Pos = 7,
		StretchAnchorTopLeft = 8,
		StretchAnchorCenter = 9,
		StretchAnchorBottomRight = 10,
	}
}
