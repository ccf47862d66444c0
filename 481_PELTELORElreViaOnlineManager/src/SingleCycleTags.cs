/*
 * Declares two uint tag values, 0x0081 (129) and 17.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
	internal enum SingleCycleTags : uint
	{
		SingleCycleApplications = 0x0081,
		Application = 17,		
	}
}
