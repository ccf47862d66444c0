using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// This interface enhances <see cref="ILoggerEntries">ILoggerEntries</see> by the possibility to set the log info
	/// </summary>
	[ReleasedInterface()]
	public interface ILoggerEntries2 : ILoggerEntries
	{
        /// <summary>
        /// Real information string of a log entry
        /// </summary>
        new string Info { get; set; }
	}
}
