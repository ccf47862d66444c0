/*
 * Object log entry that adds a 64-bit position and 16-bit offset and length, persisted as Pos,
 * Offset and Len. Each of its three constructors picks one way ObjectLogEntry sets the object
 * name, by project lookup, from a given name or left empty, then copies the three values
 * unchanged. The name-taking constructor lists the name before the Guid, the reverse of
 * ObjectLogEntry's order.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Logging
{
	[TypeGuid("{77CDF55E-F94D-429a-B3DC-A6A74ADFFDDA}")]
	[StorageVersion("3.3.0.0")]
	public class ObjectPositionLogEntry : ObjectLogEntry, IObjectPositionInformation
	{
		[DefaultSerialization("Pos")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Normal)]
		protected Int64 _lPosition;

		[DefaultSerialization("Offset")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Normal)]
		protected Int16 _sOffset;

		[DefaultSerialization("Len")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Normal)]
		protected Int16 _sLength;

		public ObjectPositionLogEntry()
		{
		}

		public ObjectPositionLogEntry(DateTime timeStamp, string stText, LogSeverity severity, int nProjectHandle, Guid gdObject, long lPosition, Int16 sOffset, Int16 sLength)
			: base(timeStamp, stText, severity, nProjectHandle, gdObject)
		{
			// Values are stored without range checks; the parameterless constructor leaves all
			// three at zero until deserialization sets them.
			_lPosition = lPosition;
			_sOffset = sOffset;
			_sLength = sLength;
		}

		public ObjectPositionLogEntry(DateTime timeStamp, string stText, LogSeverity severity, string stObjName, Guid gdObject, long lPosition, Int16 sOffset, Int16 sLength)
			: base(timeStamp, stText, severity, gdObject, stObjName)
		{			
			// stObjName is handed on after gdObject to fit ObjectLogEntry's (Guid, string)
			// parameter order.
			_lPosition = lPosition;
			_sOffset = sOffset;
			_sLength = sLength;
		}

		public ObjectPositionLogEntry(DateTime timeStamp, string stText, LogSeverity severity, Guid gdObject, long lPosition, Int16 sOffset, Int16 sLength)
			: base(timeStamp, stText, severity, gdObject)
		{
			// Neither a project handle nor a name is given here, so ObjectName stays empty.
			_lPosition = lPosition;
			_sOffset = sOffset;
			_sLength = sLength;
		}

		#region IObjectPositionInformation Members

		public Int64 Position
		{
			get
			{
				return _lPosition;
			}
		}

		public Int16 PositionOffset
		{
			get
			{
				return _sOffset;
			}
		}

		public Int16 Length
		{
			get
			{
				return _sLength;
			}
		}

		#endregion
	}
}
