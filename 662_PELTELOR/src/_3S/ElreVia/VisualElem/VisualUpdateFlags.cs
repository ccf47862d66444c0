/*
 * Lists the kinds of update a visual element or its list can be asked for, each being zero or a
 * single bit from 0x1 to 0x80000, so callers can OR them; for example, Language | Properties gives
 * 3. Because there is no Flags attribute, ToString of such a combination returns digits, not
 * names.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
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
		InvalidateCachedDescriptionAndHashtables = 0x8,
		// The names the element, its list and their callers of other versions use: aliases where
		// the update means the same, the others after the values above.
		[ReleasedEnumMember]
		None = Default,
		/// <summary>
		/// NoUpdate, None and Default are all 0; since aliases are equal values, a test against one
		/// matches the others, and a switch may not use two of them as cases.
		/// </summary>
		[ReleasedEnumMember]
		NoUpdate = Default,
		[ReleasedEnumMember]
		Language = TextIds,
		[ReleasedEnumMember]
		UpdateTextIds = TextIds,
		[ReleasedEnumMember]
		GlobalTextListTextAppended = TextIds,
		[ReleasedEnumMember]
		Properties = InvalidatePropertyView,
		[ReleasedEnumMember]
		DescriptionTree = InvalidateCachedDescription,
		[ReleasedEnumMember]
		InvalidateCachedDescriptionTree = InvalidateCachedDescription,
		[ReleasedEnumMember]
		RetranslateDescriptionTree = InvalidateCachedDescription,
		[ReleasedEnumMember]
		TargetSelection = InvalidateCachedDescriptionAndHashtables,
		/// <summary>
		/// Single bits resume here at 0x10, just above InvalidateCachedDescriptionAndHashtables
		/// (0x8), so none of them overlaps an earlier value.
		/// </summary>
		[ReleasedEnumMember]
		SystemColors = 0x10,
		[ReleasedEnumMember]
		Layout = 0x20,
		[ReleasedEnumMember]
		Drawing = 0x40,
		[ReleasedEnumMember]
		Visual = 0x80,
		[ReleasedEnumMember]
		RectChanged = 0x100,
		[ReleasedEnumMember]
		Style = 0x200,
		[ReleasedEnumMember]
		UpdateStyles = Style,
		[ReleasedEnumMember]
		ElementList = 0x400,
		[ReleasedEnumMember]
		ExpressionEvaluation = 0x800,
		[ReleasedEnumMember]
		FieldValue = 0x1000,
		[ReleasedEnumMember]
		Initialize = 0x2000,
		[ReleasedEnumMember]
		Invalidate = 0x4000,
		[ReleasedEnumMember]
		Online = 0x8000,
		[ReleasedEnumMember]
		Reload = 0x10000,
		[ReleasedEnumMember]
		Save = 0x20000,
		[ReleasedEnumMember]
		StopVariableUsage = 0x40000,
		[ReleasedEnumMember]
		UpdateAllElements = 0x80000
	}
}
