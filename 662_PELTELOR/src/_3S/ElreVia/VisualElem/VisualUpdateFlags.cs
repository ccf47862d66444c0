using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Values are powers of two, so they can be combined, although the type carries no Flags
	/// attribute.
	/// </summary>
	public enum VisualUpdateFlags : uint
	{
		[ReleasedEnumMember]
		Default = 0,
		[ReleasedEnumMember]
		TextIds = 1,
		[ReleasedEnumMember]
		InvalidatePropertyView = 2,
		[ReleasedEnumMember]
		InvalidateCachedDescription = 0x4,
		[ReleasedEnumMember]
		InvalidateCachedDescriptionAndHashtables = 0x8
	}
}
