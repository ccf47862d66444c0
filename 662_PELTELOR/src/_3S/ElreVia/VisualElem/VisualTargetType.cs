using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// ElreVia denotes the editor-side visualization, Target the controller-side one.
	/// </summary>
	public enum VisualTargetType : int
	{
		[ReleasedEnumMember]
		ElreVia = 0,
		[ReleasedEnumMember]
		Target = 1,
		// No target type given (the generated visualization (671) asks for an element's description so)
		Undefined = -1
	}
}
