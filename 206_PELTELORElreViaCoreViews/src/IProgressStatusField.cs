/*
 * A status field showing a label with a completed count out of a total, both as ints.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IProgressStatusField : IStatusField
	{
		string Label { get; }
		int Complete { get; }
		int Total { get; }
	}
}
