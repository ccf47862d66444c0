namespace PELTELOR.ElreVia.FileCommands
{
	/// <summary>Indicates the dirty state: clean, dirty, cancelled</summary>
	internal enum DirtyState
	{
		/// <summary>
		/// Listed first so that default(DirtyState) is Clean.
		/// </summary>
		Clean,
		Dirty,
		Cancelled
	}
}
