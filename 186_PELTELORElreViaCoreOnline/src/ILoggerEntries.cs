using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// This interface abstracts the information for each log entry
	/// </summary>
	[ReleasedInterface()]
	public interface ILoggerEntries
	{
		/// <summary>
		/// Timestamp of the log entry
		/// </summary>
		uint TimestampTick { get; }

		/// <summary>
		/// Describes whether the timestamp of a log entry has a relative or an absolute value
		/// </summary>
		TimeFormat TimeFormat { get; }

		/// <summary>
		/// Date of the log entry
		/// </summary>
		DateTime TimeStamp { get; }

		/// <summary>
		/// Logger name of the log entry
		/// </summary>
		string LoggerName { get; }

		/// <summary>
		/// Entry handle of the log entry
		/// </summary>
		uint EntryHandle { get; }

		/// <summary>
		/// Component id of the log entry
		/// </summary>
		uint CmpID { get; }

		/// <summary>
		/// Setter for the severity (warning, error or info) of the log entry
		/// </summary>
		void SetSeverity(uint value);

		/// <summary>
		/// Getter for the severity (warning, error or info) of the log entry
		/// </summary>
		/// <returns> 0 = information, 1 = warning, 2 = error</returns>
		LogSeverity GetSeverity();

		/// <summary>
		/// Error id of the log entry
		/// </summary>
		uint ErrorID { get; }

		/// <summary>
		/// Information id of the log entry
		/// </summary>
		uint InfoID { get; }

		/// <summary>
		/// Real information string of a log entry
		/// </summary>
		string Info { get; }
	}
}
