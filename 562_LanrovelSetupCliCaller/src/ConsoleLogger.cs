/*
 * Writes log lines stamped with local time to standard output, which RedirectConsole can point at
 * a file.
 */
namespace Lanrovel.Setup.CliCaller
{
    using System;
    using System.IO;

    using Lanrovel.Setup.Contracts;

    public class ConsoleLogger : ILog
    {
        #region Public Methods and Operators

        public void Log(string msg, params object[] p)
        {
            // msg becomes part of the format string, so placeholders in it are filled from p.
            Console.WriteLine($"[{DateTime.Now}]:\t{msg}", p);
        }

        public void RedirectConsole(string logFilePath)
        {
            var sw = new StreamWriter(logFilePath) { AutoFlush = true };
            Console.SetOut(sw);
        }

        #endregion
    }
}
