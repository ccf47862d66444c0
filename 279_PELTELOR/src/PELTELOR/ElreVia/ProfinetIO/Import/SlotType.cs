namespace PELTELOR.ElreVia.ProfinetIO.Import
{
	/// <summary>
	/// How SlotManager groups a run of slots into one adapter: slots whose module is fixed in them, slots that each
	/// take one module of the same set, a variable run of slots that shares one set, or slots with a module list each.
	/// </summary>
	internal enum SlotType
	{
		Fixed,
		Slot,
		Var,
		// Slots that each take several modules from one module list (GroupSlots makes no such group).
		Multi
	}
}
