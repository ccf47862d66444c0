using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// ElementSpecific is the only non-default bit.
	/// </summary>
	public enum VisualElemTargetContraintFlags : uint
	{
		[ReleasedEnumMember]
		Default = 0,
		[ReleasedEnumMember]
		ElementSpecific = 1,
		// The name the element's editor context (663, GenericVisualElem) gives a constraint active for the elements its list names.
		SelectiveActivate = ElementSpecific,
		// The visual editor's (661) names: a constraint for all elements, and one for the elements its list names.
		None = Default,
		Color = ElementSpecific,
	}
}
