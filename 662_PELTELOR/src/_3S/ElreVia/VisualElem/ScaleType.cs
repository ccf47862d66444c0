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
	}
}
