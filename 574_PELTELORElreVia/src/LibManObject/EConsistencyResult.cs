/*
 * Lists the outcomes a consistency check can report: consistent, inconsistent, a missing expected
 * folder, or an invalid or outdated cache.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.PlaceholderResolution;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace PELTELOR.ElreVia.LibManObject
{
	public enum EConsistencyResult
	{
		Inconsistent,
		Consistent,
		ExpectedFolderMissing,
		InvalidCache,
		OutdatedCache,
	};
}
