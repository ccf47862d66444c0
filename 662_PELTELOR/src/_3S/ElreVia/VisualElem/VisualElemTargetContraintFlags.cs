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
	}
}
