using System;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// These enum values correspond to the tags in the 
	/// Services/CmpUsers/CmpUsersEntry.cpp header file in the Visual C++ 
	/// project "V2.2_CmpDevice".
	/// </summary>
	internal enum WriteUserMgmtTags : uint
	{
		// user category
		PropertyUsers		         = 0x0001,
		/// <summary>
		/// Name shares the value 0x0003 with WriteRightsMgmtTags.Name.
		/// </summary>
		PropertyGroups               = 0x0002,
		Name						 = 0x0003,
		Property		             = 0x0004,
		Password                     = 0x0005,
		GroupMember			         = 0x0006,
		UserMember			         = 0x0007,
	
		/// <summary>
		/// 0x000F carries the version in every response described below.
		/// </summary>
		Version						 = 0x000F,
		
		// valuetypes in request creating user
		//propertyUsers, propertyGroups, name, property
		
		// valuetypes in request changing timestampchange
		//propertyUsers, propertyGroups, name, property
		
		// valuetypes in request changing properties (but not encryptedpassword and timestampchange)
		//propertyUsers, propertyGroups, name, property, value(binary)
		// property=automaticLogout, then also context(optional -1: activate, 0: disable, >0: minutes)
		
		// valuetypes in request changing password
		//propertyUsers, propertyGroups, name, property
		
		// valuetypes in request changing encryptedpassword
		//propertyUsers, propertyGroups, name, property, password
		
		// valuetypes in request adding or removing a user from a group
		//propertyUsers, propertyGroups, name, property
		
		
		// response in request for creating user contains user category, version, name, 
		// property: timestampchange, timestamppasswordchange, encryptedpassword
		// and field optname, optvalue
		
		// response in request for removing user contains user category, version, name
		
		// response in change timestampchange contains user, version, name, property
		
		// response in change password contains user, version, name, property
		
		// response usermember contains user category, version, name, usermember
		
		// response change encryptedpassword contains user category, version, name, 
		// property + timestamppasswordchange + encryptedpassword
		
		// response change properties contains user category, version, name, 
		// in addition propertytimestampchange contains user, version, name, timestampchange
		// property and value pairs according to changed property with the exceptions
		// that encryptedpassword, timestampchange are not contained
		
		//response in case of error contains error, errorcontext and context 0(error) or 1(context)
		// if program error 99, then context contains programError, context
		
		
		// group category
		// valuetypes in request creating, remove groups 
		//propertyUsers, propertyGroups, name, property
		
		//valuetypes for changing property timestampchange
		//propertyUsers, propertyGroups, name, property

		// valuetypes for changing properties (but not timestampchange)
		//propertyUsers, propertyGroups, name, property, value
		// property=automaticLogout, then also context(optional -1: activate, 0: disable, >0: minutes)

		// response for creating, deleting contains user category version name + property 
		// timestampachange + timestampchange and possible propertyGroups name property,
		// name=new user and property = groupmember + usermember means add new user 
		// to createuser
		
		// response for changing timestampchange contains user, version, name, property, timestampchange
		
		// response for changing properties contains group, version, name, 
		// in addition propertytimestampchange contains user, version, name, timestampchange 
		// property and value pairs according to changed property with the exceptions
		// that encryptedpassword, timestampchange are not contained
		
		
		//response in case of error contains error, errorcontext and context 0(error) or 1(context)
		
		// transmission flags 
		User						= 0x0081,
		/// <summary>
		/// User (0x0081) and Group (0x0082) are the container tags that select the user or group
		/// category described in the comments above.
		/// </summary>
		Group						= 0x0082,
	}

}
