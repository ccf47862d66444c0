namespace PELTELOR.ElreVia.OnlineManager.ApplicationDataLoader
{
	/// <summary>
	/// These constants correspond to the constants in th Visual C++ Project "ApplicationDataLoader"
	/// and "IECLibrary_PC" in the source folder "Project_Tracemonitor".
	/// </summary>
	internal enum ServiceTags:int
	{
		/// <summary>
		/// TAG_APP_SESSIONID and TAG_CORE_FILENAME both use 2. Their meaning is decided by the
		/// enclosing container (for example TAG_CORE_FILEINFO at 132), so the enum has two names
		/// for one value.
		/// </summary>
		TAG_APP_SESSIONID			= 2,
		/// <summary>
		/// 131 and 132 have bit 7 set, so they are containers for the small tags that follow them.
		/// </summary>
		TAG_STACK_FRAME				= 131,
		TAG_STACK_FRAME_SIZE		= 4,
		TAG_STACK_FRAME_DATA		= 5,
		TAG_STACK_FRAME_PTR			= 6,
		TAG_CORE_FILEINFO			= 132,
		TAG_CORE_FILENAME			= 2,
		TAG_CORE_FILE_CREATION_DATE	= 3,

		TAG_ERROR					= 0xFF7F,
	}
}
