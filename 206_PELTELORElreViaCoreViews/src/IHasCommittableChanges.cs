/*
 * Commits changes for a project handle; the flags say whether a project close is in progress and
 * whether cancelling is allowed, and the bool reports the outcome.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IHasCommittableChanges
	{
		bool CommitChanges (int projectHandle, bool duringProjectClose, bool allowCancel);
	}
}
