/*
 * Contract for logging lines and status text and counting entries.
 */
namespace JalmeNia
{
	public interface ILogExtension 
	{
	    void LogLine(string message);
	    int GetEntries();
	    void LogStatus(string statusText);

	}
}
