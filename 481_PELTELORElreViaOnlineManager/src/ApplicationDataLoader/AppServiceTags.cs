namespace PELTELOR.ElreVia.OnlineManager.ApplicationDataLoader
{
	/// <summary>
	/// These constants correspond to the constants in header file in th Visual C++ Project 
	/// "AppCommunication" and "IECLibrary_PC" in the source folder "Project_Tracemonitor".
	/// </summary>
	internal enum AppServiceTags:int
	{
		/// <summary>
		/// The values must stay equal to the controller request tags given in the trailing
		/// comments.
		/// </summary>
		TAG_APPL_ID					= 0x11,	// corresponds to _TAG_REQ_APPL_ID
		TAG_APPL_AREA_INDEX			= 0x13,	// corresponds to _TAG_REQ_AREA_INDEX
		TAG_APPL_AREA_ADDRESS		= 0x14,	// corresponds to _TAG_REQ_AREA_ADDRESS
	}
}
