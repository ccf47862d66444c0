namespace PELTELOR.ElreVia.ProfinetIO.Import
{
	/// <summary>
	/// How SlotManager groups a run of slots into one adapter: slots whose module is fixed in them, slots that each
	/// take one module of the same set, or a variable run of slots that shares one set.
	/// </summary>
	internal enum SlotType
	{
		Fixed,
		Slot,
		Var
	}
}
