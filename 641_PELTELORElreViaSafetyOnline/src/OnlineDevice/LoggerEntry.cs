/*
 * Holds one safety logger record and adapts its raw fields to the core logger interface. Raw
 * values come in through setters: a seconds count becomes a DateTime, a raw severity word is kept
 * as a SafetyLogLevel, and the IDs and texts are stored as given. The severity word holds a level
 * in its low bits and view flags in high bits. GetSeverity maps the level to a core LogSeverity,
 * while LogVisible and MessageVisible test the flags that decide where an entry is shown.
 */
using System;
using PELTELOR.ElreVia.SafetyOnline.SK1;

namespace PELTELOR.ElreVia.SafetyOnline.OnlineDevice
{
	public class LoggerEntry : PELTELOR.ElreVia.Core.Online.ILoggerEntries
	{
		/// <summary>
		/// Levels run from 1 to 5. The two flags are single high bits ORed onto a level, so a
		/// stored value may match no named member.
		/// </summary>
		enum SafetyLogLevel : int
		{
			LOGLEV_INVALID = 1,
			LOGLEV_INFO,
			LOGLEV_WARNING,
			LOGLEV_ERROR,
			LOGLEV_EXCEPTION,
			LOGLEVFLAG_NOLOGGERVIEW = 0x4000,
			LOGLEVFLAG_MESSAGEVIEW = 0x8000
		}

		private DateTime			_dtTimeStamp;
		private uint				_uiTimestampTick;
		private string				_stLoggerName;
		private uint				_ulEntryHandle;
		private uint				_ulCmpID;
		private SafetyLogLevel		_safetyseverity;
		private uint				_uiErrorID;
		private uint				_ulInfoID;
		private string				_stInfo;
		private PELTELOR.ElreVia.Core.Online.TimeFormat _timeFormat;

		public LoggerEntry()
		{
		}

		#region ILoggerEntries Members

		public DateTime TimeStamp
		{
			get
			{
				return _dtTimeStamp;
			}
		}

		public void SetDateTime(uint ulTimeStamp, PELTELOR.ElreVia.Core.Online.TimeFormat tfTime)
		{
			// Seconds are added to midnight at the Unix epoch, so 90 yields one minute thirty
			// seconds past it.
			DateTime dtRefTimeStamp= new DateTime(1970, 1, 1, 0, 0, 0);
			_dtTimeStamp = dtRefTimeStamp.AddSeconds(ulTimeStamp);
			_timeFormat = tfTime;
		}

		public PELTELOR.ElreVia.Core.Online.TimeFormat TimeFormat
		{
			get
			{
				return _timeFormat;
			}
		}

		public uint TimestampTick
		{
			get
			{
				return _uiTimestampTick;
			}
		}

		/// <summary>
		/// Overwrites the time format that SetDateTime may have set, so the format reflects
		/// whichever setter ran last.
		/// </summary>
		public void SetTimestampTick(uint uiTimestamp, PELTELOR.ElreVia.Core.Online.TimeFormat tfTime)
		{
			_uiTimestampTick = uiTimestamp;
			_timeFormat = tfTime;
		}

		public string LoggerName
		{
			get
			{
				return _stLoggerName;
			}
			set
			{
				_stLoggerName = value;
			}
		}

		public uint EntryHandle
		{
			get
			{
				return _ulEntryHandle;
			}
			set
			{
				_ulEntryHandle = value;
			}
		}

		public uint CmpID
		{
			get
			{
				return _ulCmpID;
			}
			set
			{
				_ulCmpID = value;
			}
		}

		public void SetSeverity(uint value)
		{
			// Cast without checks, so flag bits and unnamed values are kept for later masking.
			_safetyseverity= (SafetyLogLevel)value;
		}

		public PELTELOR.ElreVia.Core.Online.LogSeverity GetSeverity()
		{
			return ConvertToLogSeverity(_safetyseverity);
		}

		public uint ErrorID
		{
			get
			{
				return _uiErrorID;
			}
			set
			{
				_uiErrorID = value;
			}
		}

		public uint InfoID
		{
			get
			{
				return _ulInfoID;
			}
			set
			{
				_ulInfoID = value;
			}
		}

		public string Info
		{
			get
			{
				return _stInfo;
			}
			set
			{
				_stInfo = value;
			}
		}

		public bool LogVisible
		{
			get 
			{
				// True unless bit 0x4000 is set, so 0x4003 (a warning with the flag) is hidden
				// from the logger view.
				return ((_safetyseverity & SafetyLogLevel.LOGLEVFLAG_NOLOGGERVIEW) != SafetyLogLevel.LOGLEVFLAG_NOLOGGERVIEW);
			}
		}

		public bool MessageVisible
		{
			get 
			{
				return ((_safetyseverity & SafetyLogLevel.LOGLEVFLAG_MESSAGEVIEW) == SafetyLogLevel.LOGLEVFLAG_MESSAGEVIEW);
			}
		}

		private PELTELOR.ElreVia.Core.Online.LogSeverity ConvertToLogSeverity(SafetyLogLevel sll)
		{
			PELTELOR.ElreVia.Core.Online.LogSeverity coreSeverity = PELTELOR.ElreVia.Core.Online.LogSeverity.Debug;
			// Masking with 0x3FF drops both flags, so 0x8004 becomes 4 (LOGLEV_ERROR), which maps
			// to Fatal. Each level maps one step higher, and invalid or unknown levels fall to
			// Debug.
			switch ((SafetyLogLevel)(((int)sll) & 0x3FF))
			{
				case SafetyLogLevel.LOGLEV_INFO:
					coreSeverity = PELTELOR.ElreVia.Core.Online.LogSeverity.Debug;
					break;
				case SafetyLogLevel.LOGLEV_WARNING:
					coreSeverity = PELTELOR.ElreVia.Core.Online.LogSeverity.Error;
					break;
				case SafetyLogLevel.LOGLEV_ERROR:
					coreSeverity = PELTELOR.ElreVia.Core.Online.LogSeverity.Fatal;
					break;
				case SafetyLogLevel.LOGLEV_EXCEPTION:
					coreSeverity = PELTELOR.ElreVia.Core.Online.LogSeverity.Exception;
					break;
				default:
					coreSeverity = PELTELOR.ElreVia.Core.Online.LogSeverity.Debug;
					break;
			}

				return coreSeverity;
		}

			#endregion
	}
}
