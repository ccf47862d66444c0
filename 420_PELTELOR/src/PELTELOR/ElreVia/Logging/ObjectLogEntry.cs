/*
 * Log entry that also names an object by Guid and full name, persisted as ObjectGuid and
 * ObjectName. One constructor looks the name up through APEnvironment.ObjectMgr for a project
 * handle, another takes it as given, and both chain to the Guid-only constructor, which leaves the
 * name empty.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Logging
{
	[TypeGuid("{7060A937-86FD-47c3-839B-8865F03A090D}")]
	[StorageVersion("3.3.0.0")]
	public class ObjectLogEntry : LogEntryBase, IObjectInformation
	{
		[DefaultSerialization("ObjectGuid")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Normal)]
		protected Guid _gdObject;

		[DefaultSerialization("ObjectName")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Normal)]
		protected String _stObjectName = String.Empty;

		public ObjectLogEntry()
		{
		}

		public ObjectLogEntry(DateTime timeStamp, string stText, LogSeverity severity, int nProjectHandle, Guid gdObject)
			: this(timeStamp, stText, severity, gdObject)
		{
			// The name is looked up only when the object exists in that project; otherwise it
			// stays empty while the Guid is still kept.
			if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, gdObject))
				_stObjectName = APEnvironment.ObjectMgr.GetFullName(nProjectHandle, gdObject);
			
		}

		public ObjectLogEntry(DateTime timeStamp, string stText, LogSeverity severity, Guid gdObject, string stObjName)
			: this(timeStamp, stText, severity, gdObject)
		{			
			// The name is stored as passed, so a null here makes ObjectName return null.
			_stObjectName = stObjName;			
		}
		
		public ObjectLogEntry(DateTime timeStamp, string stText, LogSeverity severity, Guid gdObject)
			: base(timeStamp, stText, severity)
		{
			_gdObject = gdObject;
		}

		#region IObjectInformation Members

		public Guid ObjectGuid
		{
			get
			{
				return _gdObject;
			}
		}

		public string ObjectName
		{
			get
			{
				return _stObjectName;
			}
		}

		#endregion
	}
}
