/*
 * Object log entry that also records a user by Guid and name, persisted as UserId and UserName.
 * The user name is either resolved for a project through Utilities.GetUserNameSafe or supplied by
 * the caller.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Logging
{
	[TypeGuid("{20ACFE2A-9CBB-43a8-BEA3-ACDF4F3D9692}")]
	[StorageVersion("3.3.0.0")]
	public class ObjectUserLogEntry : ObjectLogEntry, IUserInformation
	{
		[DefaultSerialization("UserName")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Normal)]
		private String _stUserName;

		[DefaultSerialization("UserId")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Normal)]
		private Guid _gdUserId;

		public ObjectUserLogEntry()
		{
		}

		public ObjectUserLogEntry(DateTime timeStamp, string stText, LogSeverity severity, int nProjectHandle, Guid gdObject, Guid gdUserId)
			: base(timeStamp, stText, severity, nProjectHandle, gdObject)
		{
			_gdUserId = gdUserId;
			// The base constructor resolves the object name first; the user name is then looked up
			// with the same project handle.
			_stUserName = Utilities.GetUserNameSafe(nProjectHandle, gdUserId);

		}

		public ObjectUserLogEntry(DateTime timeStamp, string stText, LogSeverity severity, Guid gdObject, string stObjectName, Guid gdUserId, string stUserName)
			: base(timeStamp, stText, severity, gdObject, stObjectName)
		{
			_gdUserId = gdUserId;
			// Both user values are kept as given; the user name field has no empty-string default,
			// so the parameterless constructor leaves it null until deserialization fills it.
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
