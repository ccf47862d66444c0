/*
 * Combines object, position and user data in one log entry, extending ObjectPositionLogEntry with
 * the same UserId and UserName fields as ObjectUserLogEntry, since C# allows only one base class.
 * One constructor resolves both names from a project handle, the other takes both names directly.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Logging
{
	[TypeGuid("{A79CB060-D82C-4689-83BA-2AB7F415D541}")]
	[StorageVersion("3.3.0.0")]
	public class ObjectUserPositionLogEntry : ObjectPositionLogEntry, IUserInformation
	{

		[DefaultSerialization("UserId")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Normal)]
		private Guid _gdUserId;

		[DefaultSerialization("UserName")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Normal)]
		private String _stUserName = String.Empty;

		public ObjectUserPositionLogEntry()
		{
		}
		
		public ObjectUserPositionLogEntry(DateTime timeStamp, string stText, LogSeverity severity, int nProjectHandle, Guid gdObject, long lPosition, Int16 sOffset, Int16 sLength, Guid gdUserId)
			: base(timeStamp, stText, severity, nProjectHandle, gdObject, lPosition, sOffset, sLength)
		{
			_gdUserId = gdUserId;
			// Position values go to the base unchanged; the user name is looked up with the same
			// project handle the base used for the object name.
			_stUserName = Utilities.GetUserNameSafe(nProjectHandle, gdUserId);
		}

		public ObjectUserPositionLogEntry(DateTime timeStamp, string stText, LogSeverity severity, Guid gdObject, string stObjName, long lPosition, Int16 sOffset, Int16 sLength, Guid gdUserId, string stUserName)
			: base(timeStamp, stText, severity, stObjName, gdObject, lPosition, sOffset, sLength)
		{
			_gdUserId = gdUserId;
			// Caller-supplied values are kept as given, so a null stUserName replaces the
			// empty-string default.
			_stUserName = stUserName;
		}

		#region IUserInformation Members

		public Guid UserId
		{
			get
			{
				return _gdUserId;
			}
		}

		public string UserName
		{
			get
			{
				return _stUserName;
			}
		}

		#endregion
	}
}
