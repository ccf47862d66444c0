using System;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// These enum values correspond to the tags in the 
	/// Services/CmpUsers/CmpUsersEntry.cpp header file in the Visual C++ 
	/// project "V2.2_CmpDevice".
	/// </summary>
	internal enum WriteRightsMgmtTags : uint
	{
		/// <summary>
		/// Tags below 0x80 are values inside a Group (0x0082) or Object (0x0083) container.
		/// </summary>
		Name		                 = 0x0003,
		Rights                       = 0x0008,
		DeniedRights                 = 0x0009,
		Id                           = 0x000A,
		ParentId                     = 0x000B,
		Group                        = 0x0082,
		Object                       = 0x0083
	}
}
