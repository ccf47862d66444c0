namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// These constants correspond to the constants in the 
	/// Services/CmpUsers/CmpUsersCommunicationEx.h header file in the Visual C++ project 
	/// "V2.2_CmpDevice".
	/// </summary>
	internal enum UsersAndRightsManagementCommands : ushort
	{
		// the same constants are used in the interface file "CmpUserMgrItf.h"
		ReadUserMgmt				=   1,
		/// <summary>
		/// Values 1 to 18 are fixed by the device; the later commands (9 and up) sit next to the
		/// older ones, so both sets must keep their numbers.
		/// </summary>
		WriteUserMgmt				=   2,
		ReadRightsMgmt				=   3,
		WriteRightsMgmt				=   4,
		AddUser						=   5,
		RemoveUser                  =   6,
		ChangePassword              =   7,
		UpdateCurrentUserCredentials=   8,
		AddUserNew                  =   9,        // Communication for CAA
		RemoveUserNew               =  10,
		SetUserProperty             =  11,
		SetCredentialsUser          =	 12,
		AddGroup					=   13,
		RemoveGroup					=	14,
		SetGroupConfig				=	15,
		ExportUserMgmt				=   16,
		ImportUserMgmt				=	17,
		GetUserProperty				=	18,
	}
}
