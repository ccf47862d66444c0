using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// This interface must be realized by classes that uses logger entries.
	/// </summary>
	[ReleasedInterface()]
	public interface ILoggerEntriesHandler
	{
		/// <summary>
		/// Each entry will be packed in an object of type <see cref="ILoggerEntries">ILoggerEntries</see> and send to this method
		/// </summary>
		/// <param name="loggerEntry">Interface to access the information of the log entry.</param>
		bool HandleLoggerEntry(ILoggerEntries2 loggerEntry);
	}
}
