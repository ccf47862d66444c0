/*
 * Base for the serializable log entry types, keeping time stamp, text and severity and exposing
 * them read-only through ILogEntry. Time stamp and severity are persisted as Int64 through
 * protected properties, while the text field is serialized directly.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Logging
{
	public abstract class LogEntryBase : GenericObject2, ILogEntry
	{
		[DefaultSerialization("TimeStamp")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ReferenceCopy)]
		[StorageDefaultValue((Int64)0)]
		protected Int64 TimeStampForSerialize
		{
			// Stored as DateTime ticks and rebuilt with new DateTime(ticks), which gives a
			// DateTime whose Kind is Unspecified.
			get { return _TimeStamp.Ticks; }
			set { _TimeStamp = new DateTime(value); }
		}

		[DefaultSerialization("Severity")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ReferenceCopy)]
		[StorageDefaultValue((Int64)8)]
		protected Int64 SeverityForSerialize
		{
			// Severity passes through UInt32 in both directions; its storage default of 8 is also
			// what the parameterless constructor sets.
			get { return (UInt32)_severity; }
			set { _severity = (LogSeverity)(UInt32)value; }
		}

		[DefaultSerialization("Text")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ReferenceCopy)]
		[StorageDefaultValue("")]
		protected String _stText = String.Empty;
		
		private DateTime _TimeStamp;
		private LogSeverity _severity;

		protected LogEntryBase(DateTime timeStamp, string stText, LogSeverity severity)
		{
			// A null text becomes an empty string, so Text does not return null for entries made
			// by this constructor.
			if (stText == null)
				stText = String.Empty;
			_TimeStamp = timeStamp;
			_stText = stText;
			_severity = severity;
		}

		/// <summary>
		/// Default-Konstruktor, f¸r Deserialisierung
		/// </summary>
		protected LogEntryBase()
		{
			// Gives severity the same value as its storage default before deserialization writes
			// the stored one.
			SeverityForSerialize = (Int64)8;
		}

		#region ILogEntry Members

		public LogSeverity Severity
		{
			get 
			{
				return _severity;
			}
		}

		public DateTime TimeStamp 
		{
			get 
			{
				return _TimeStamp;
			}
		}

		public string Text 
		{
			get 
			{
				return _stText;
			}
		}

		#endregion
	}
}
