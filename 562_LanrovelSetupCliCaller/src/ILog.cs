namespace Lanrovel.Setup.Contracts
{
    /// <summary>
    /// The log that the setup's command-line tools write to; msg is a format string for p.
    /// </summary>
    public interface ILog
    {
        void Log(string msg, params object[] p);

        /// <summary>Sends the console output, and with it the log, to the file.</summary>
        void RedirectConsole(string logFilePath);
    }
}
