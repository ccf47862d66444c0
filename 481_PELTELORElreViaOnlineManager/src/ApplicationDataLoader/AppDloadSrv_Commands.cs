namespace PELTELOR.ElreVia.OnlineManager.ApplicationDataLoader
{
	/// <summary>
	/// These constants correspond to the constants in header file in th Visual C++ Project 
	/// "ApplicationDataLoader" and "IECLibrary_PC" in the source folder "Project_Tracemonitor".
	/// </summary>
	internal enum ServiceCommandGroups:ushort
	{
		/// <summary>
		/// A command group selects the service; the command number is only unique within its group.
		/// </summary>
		COREDUMP	= 0x1F,
		APPLICATION	= 0x02
	}

	/// <summary>
	/// These constants correspond to the constants in header file in th Visual C++ Project 
	/// "ApplicationDataLoader" and "IECLibrary_PC" in the source folder "Project_Tracemonitor".
	/// </summary>
	internal enum AppServiceCommands:int
	{
		/// <summary>
		/// Sent in the APPLICATION group (0x02). The request uses TAG_APPL_ID and
		/// TAG_APPL_AREA_INDEX, and the reply returns TAG_APPL_AREA_ADDRESS.
		/// </summary>
		GET_AREA_ADDRESS    = 0x38,
	}
}
