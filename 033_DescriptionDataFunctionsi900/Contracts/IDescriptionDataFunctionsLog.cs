using System;

namespace DescriptionDataFunctions.i900.Contracts
{
    /// <summary>
    /// Log of the description data functions (LDP merge, LXD merge, PTA package); the text is a
    /// format string with its arguments.
    /// </summary>
    public interface IDescriptionDataFunctionsLog
    {
        void WriteLine(string text, params object[] args);

        void WriteLineError(string text, params object[] args);

        void WriteException(Exception exc);

        void CloseFile();
    }
}
