using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.ProjectCompare
{
	/// <summary>
	/// Relevance of a compared element, used by <see cref="DefaultComparisonAttribute"/>.
	/// </summary>
	public enum ComparisonRelevance
	{
		/// <summary>
		/// Values are explicit and ordered from most to least relevant, with None at 4; SizeLevel (5)
		/// marks members that no comparison category takes.
		/// </summary>
		[ReleasedEnumMember]Text		= 0,
		[ReleasedEnumMember]Property	= 1,
		[ReleasedEnumMember]Comment		= 2,
		[ReleasedEnumMember]Whitespace	= 3,
		[ReleasedEnumMember]None		= 4,
		[ReleasedEnumMember]SizeLevel	= 5
	}
}
