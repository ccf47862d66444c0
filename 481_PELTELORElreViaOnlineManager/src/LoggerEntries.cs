/*
 * Holds one decoded log entry from the device logger service. The handler fills it field by field
 * from reply tags; SetTimeStamp turns epoch-based raw values into a DateTime, and SetSeverity maps
 * the raw severity bit to a LogSeverity value.
 */
using System;

using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineManager
{
	public class LoggerEntries : ILoggerEntries2
	{
		private DateTime _dtTimeStamp;

		/// <summary>
		/// Only the seconds and milliseconds-since-1970 formats produce a DateTime; any other
		/// format leaves the earlier TimeStamp untouched, though the raw tick and format are still
		/// stored. If the addition overflows DateTime, the catch keeps the epoch itself. For
		/// example, 86400 seconds gives the epoch plus one day.
		/// </summary>
		public void SetTimeStamp(ulong ulTimeStamp, TimeFormat tfTime)
		{			
			switch ( tfTime)
			{
				case TimeFormat.TimeFormatSeconds1970:
				{
					_dtTimeStamp = new DateTime(1970,1,1,0,0,0);
					try { _dtTimeStamp  = _dtTimeStamp.AddSeconds( ulTimeStamp ); }
					catch {}
				} break;
				case TimeFormat.TimeFormatMilliseconds1970 : //Milliseconds since 1.1.1970
				{
					_dtTimeStamp = new DateTime(1970,1,1,0,0,0);
					try { _dtTimeStamp  = _dtTimeStamp.AddMilliseconds( Convert.ToDouble(ulTimeStamp) ); }
					catch {}
				} break;
				default : break; //Down-Comp
			}

			_ulTimestampTick = ulTimeStamp;
			_timeFormat = tfTime;
		}

		public DateTime TimeStamp
		{
			get { return _dtTimeStamp; }
		}

		private TimeFormat _timeFormat;

		public TimeFormat TimeFormat
		{
			get{ return _timeFormat; }
		}

		private ulong _ulTimestampTick = 0;
	
		/// <summary>
		/// The cast keeps only the low 32 bits, so a 63-bit tick value is truncated here.
		/// </summary>
		public uint TimestampTick
		{
			get{ return (uint)_ulTimestampTick; }
		}

		private string _stLoggerName;

		public string LoggerName
		{
			get{ return _stLoggerName; }
			set{ _stLoggerName = value; }
		}

		private uint _ulEntryHandle;

		public uint EntryHandle
		{
			get{ return _ulEntryHandle; }
			set{ _ulEntryHandle = value; }
		}

		private uint _ulCmpID;
	
		public uint CmpID
		{
			get{ return _ulCmpID; }
			set{ _ulCmpID = value; }
		}

		private LogSeverity _severity;
		//Severity 0,1,2,4,8
		public const uint SEVERITY_INFO =		0x00000001;// for Service Use
		public const uint SEVERITY_WARNING =	0x00000002;
		public const uint SEVERITY_ERROR =		0x00000004;
		public const uint SEVERITY_EXCEPTION =	0x00000008;//for use by CmpExceptionTask
		public const uint SEVERITY_DEBUG =		0x00000010;//for use by Debug.out	
		public const uint SEVERITY_LOGGING_ERROR =uint.MaxValue;// for Fehlermeldung

		/// <summary>
		/// Masks to the low word except for uint.MaxValue, so 0x00010004 becomes 4 and maps to
		/// Error. A value matching no constant, such as 3, leaves the earlier severity in place.
		/// </summary>
		public void SetSeverity( uint val )
		{
			if( val != SEVERITY_LOGGING_ERROR )
				val = val  & (0xFFFF); //use low word only
			switch( val  )
			{
				case SEVERITY_EXCEPTION: 	_severity = LogSeverity.Exception; break;
				case SEVERITY_ERROR:		_severity = LogSeverity.Error; break;
				case SEVERITY_WARNING:		_severity = LogSeverity.Warning; break;
				case SEVERITY_INFO:			_severity = LogSeverity.Info; break;
				case SEVERITY_LOGGING_ERROR: _severity = LogSeverity.LoggingError; break;
				case SEVERITY_DEBUG: 		_severity = LogSeverity.Debug; break;
			}
		}

		public LogSeverity GetSeverity()
		{
			return _severity;
		}
		
		private uint  _uiErrorID;
		public uint	ErrorID
		{
			get{ return _uiErrorID; }
			set{ _uiErrorID = value; }
		}

		private uint _ulInfoID;
		public uint InfoID
		{
			get{ return _ulInfoID; }
			set{ _ulInfoID = value; }
		}

		private string _stInfo;

		public string Info
		{
			get{ return _stInfo; }
			set{ _stInfo = value; }
		}
	}
}
