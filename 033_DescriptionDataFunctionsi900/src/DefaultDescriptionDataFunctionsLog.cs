/*
 * Writes log text to a single file and counts warnings and errors. The constructor decides once
 * whether anything is written: with logging suppressed or no log file given, every write method
 * returns at once and no counter changes. isNewLine, set by Write and WriteLine, decides whether a
 * warning or error call starts a new message. Only such a call adds a prefix and increments a
 * counter. CloseFile or Dispose end output, and Dispose also drops the writer so later writes
 * return early.
 */
using System;
using System.Globalization;
using System.IO;
using DescriptionDataFunctions.i900.Contracts;

namespace DescriptionDataFunctions.i900
{
    public class DefaultDescriptionDataFunctionsLog : IDescriptionDataFunctionsLog, IDisposable
    {
        /// <summary>
        /// Only an existing parent directory is accepted; StreamWriter then creates the file or
        /// overwrites an existing one, and any failure there is rethrown wrapped with the path. A
        /// null logFile is accepted and leaves fileWriter null.
        /// </summary>
        public DefaultDescriptionDataFunctionsLog(bool suppressLogging, FileInfo logFile)
        {
            suppressLog = suppressLogging;

            if (suppressLog)
            {
                return;
            }

            if (null != logFile)
            {
                if(null == logFile.Directory || (!logFile.Directory.Exists))
                {
                    throw new DescriptionDataFunctionException("Invalid directory for specified log file.");
                }

                try
                {
                    fileWriter = new StreamWriter(logFile.FullName);
                }
                catch (Exception exc)
                {
                    throw new DescriptionDataFunctionException(string.Format(CultureInfo.InvariantCulture, "Error while creating log file: {0}", logFile.FullName), exc);
                }
            }
        }

        public int Errors()
        {
            return errors;
        }

        /// <summary>
        /// Reached only from prefixed error calls; derived classes can override it to change how
        /// errors are counted.
        /// </summary>
        protected virtual void IncErrorCounter()
        {
            ++errors;
        }

        public int Warnings()
        {
            return warnings;
        }

        protected virtual void IncWarningCounter()
        {
            ++warnings;
        }

        /// <summary>
        /// Clears both counters but not isNewLine, so a message in progress stays a continuation.
        /// </summary>
        public void ResetCounters()
        {
            warnings = 0;
            errors = 0;
        }

        /// <summary>
        /// text is a composite format string passed with args to StreamWriter.Write, so literal
        /// braces must be doubled even when no args are given.
        /// </summary>
        public void Write(string text, params object[] args)
        {
            if (suppressLog || null == fileWriter)
            {
                return;
            }

            fileWriter.Write(text, args);
            isNewLine = false;
        }

        public void WriteLine(string text, params object[] args)
        {
            if (suppressLog || null == fileWriter)
            {
                return;
            }

            fileWriter.WriteLine(text, args);
            isNewLine = true;
        }

        /// <summary>
        /// A call at the start of a line writes the "WARNING: " prefix and counts once; a call
        /// continuing an unfinished line appends plain text and is not counted. Example:
        /// WriteWarning("disk ") then WriteLineWarning("full") gives one line "WARNING: disk full"
        /// and a warning count of 1.
        /// </summary>
        public void WriteWarning(string text, params object[] args)
        {
            if (suppressLog || null == fileWriter)
            {
                return;
            }

            if (isNewLine)
            {
                Write("WARNING: " + text, args);
                IncWarningCounter();
            }
            else
            {
                Write(text, args);
            }
        }

        public void WriteLineWarning(string text, params object[] args)
        {
            if (suppressLog || null == fileWriter)
            {
                return;
            }

            if (isNewLine)
            {
                WriteLine("WARNING: " + text, args);
                IncWarningCounter();
            }
            else
            {
                WriteLine(text, args);
            }
        }

        /// <summary>
        /// Same start-of-line rule as for warnings, with the "ERROR: " prefix and the error
        /// counter.
        /// </summary>
        public void WriteError(string text, params object[] args)
        {
            if (suppressLog || null == fileWriter)
            {
                return;
            }

            if (isNewLine)
            {
                Write("ERROR: " + text, args);
                IncErrorCounter();
            }
            else
            {
                Write(text, args);
            }
        }

        public void WriteLineError(string text, params object[] args)
        {
            if (suppressLog || null == fileWriter)
            {
                return;
            }

            if (isNewLine)
            {
                WriteLine("ERROR: " + text, args);
                IncErrorCounter();
            }
            else
            {
                WriteLine(text, args);
            }
        }

        /// <summary>
        /// Writes blank separator lines, the message, source and stack trace, and one level of
        /// inner exception; deeper inner exceptions are not written. A null exception writes
        /// nothing.
        /// </summary>
        public void WriteException(System.Exception exc)
        {
            if (suppressLog || null == fileWriter)
            {
                return;
            }

            if (null == exc)
            {
                return;
            }

            var descriptionDataFunctionException = exc as DescriptionDataFunctionException;
            // For this exception type, source and stack trace go straight to the writer, so their
            // text is written as is.
            if (null != descriptionDataFunctionException)
            {
                WriteLine("");
                WriteLine("");
                WriteLine(exc.Message);
                WriteLine("");
                fileWriter.WriteLine(exc.Source);
                fileWriter.WriteLine(exc.StackTrace);

                if (null != exc.InnerException)
                {
                    fileWriter.WriteLine("");
                    fileWriter.WriteLine("InnerException:");
                    fileWriter.WriteLine("");
                    fileWriter.WriteLine(exc.InnerException.Message);
                    fileWriter.WriteLine(exc.InnerException.Source);
                    fileWriter.WriteLine(exc.InnerException.StackTrace);
                }
            }
            else
            {
                WriteLine("");
                WriteLine("");
                WriteLine("{0}", exc.Message);
                WriteLine("");
                // Routed through WriteLine with the text as an argument, so braces in the source or
                // stack trace are written as is.
                WriteLine("{0}", exc.Source);
                WriteLine("{0}", exc.StackTrace);

                if (null != exc.InnerException)
                {
                    WriteLine("");
                    WriteLine("InnerException:");
                    WriteLine("");
                    WriteLine("{0}", exc.InnerException.Message);
                    WriteLine("{0}", exc.InnerException.Source);
                    WriteLine("{0}", exc.InnerException.StackTrace);
                }
            }
        }

        /// <summary>
        /// Closes the writer without clearing fileWriter; a later Dispose still clears it.
        /// </summary>
        public void CloseFile()
        {
            if (suppressLog || null == fileWriter)
            {
                return;
            }

            fileWriter.Close();
        }

        private int warnings;
        private int errors;
        private StreamWriter fileWriter;
        private readonly bool suppressLog;
        /// <summary>
        /// Starts true, so the first warning or error is prefixed and counted.
        /// </summary>
        private bool isNewLine = true;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool disposed;

        /// <summary>
        /// The disposed flag turns repeat calls into no-ops, and clearing fileWriter makes every
        /// later write method return early.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (disposing && null != fileWriter)
            {
                fileWriter.Dispose();
            }

            fileWriter = null;
            disposed = true;
        }
    }
}
