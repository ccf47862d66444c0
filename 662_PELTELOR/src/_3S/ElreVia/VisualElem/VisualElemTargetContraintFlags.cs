using _3S.ElreVia.Core.Components;

namespace _3S.ElreVia.VisualElem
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
