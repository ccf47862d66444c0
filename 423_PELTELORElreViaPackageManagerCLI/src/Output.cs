/*
 * Routes status messages to a progress file as single prefixed lines or, when no progress file is
 * given, to the console, and copies each line to an optional log file. Each method picks a
 * one-letter record kind, builds semicolon-separated fields and hands the prefix, file text and
 * console text to Write. Progress methods emit nothing unless verbose mode was set in the
 * constructor.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Reflection;
using System.Threading;

namespace PELTELOR.ElreVia.PackageManagerCLI
{
    #region CLASS : Output
    internal class Output
    {
        #region METHODS
        internal Output(string progressFile, string logFile, bool verbose)
        {
            _progressFile = progressFile;
            _logFile = logFile;
            Verbose = verbose;
        }

        internal void WriteInfo()
        {
            WriteInfo(string.Empty);
        }

        internal void WriteInfo(string text)
        {
            Write("I", text, text);
        }

        internal void WriteProgress(string text)
        {
            Write("P", text, text);
        }

        internal void WriteError(string text)
        {
            Write("E", text, text);
        }

        /// <summary>
        /// Flag records pass null console text, so without a progress file they print nothing to
        /// the console but still reach the log file as a bare letter.
        /// </summary>
        internal void FlagRestart()
        {
            Write("R", string.Empty, null);
        }

        internal void FlagOptionProtection()
        {
            Write("O", string.Empty, null);
        }

        internal void WriteLogItemException(LogItemExceptionEventArgs e)
        {
            string progressFilePrefix;
            // An ExternalCallFailedException with AbortOnError set adds two fields, the type's
            // assembly-qualified name and True, after kind, data and message. Any other exception
            // gives only three fields. Line breaks in the message are escaped so the record stays
            // on one line.
            if ((typeof(ExternalCallFailedException).IsAssignableFrom(e.Exception.GetType())) &&
                ((ExternalCallFailedException)e.Exception).AbortOnError)
            {
                progressFilePrefix = string.Format("X{0};{1};{2};{3};{4}", e.Item.GetKindText(),
                    e.Item.GetDataText(), EscapeHelper.Escape(e.Exception.Message, new char[] { '\r', '\n' }), typeof(ExternalCallFailedException).AssemblyQualifiedName, true);
            }
            else
            {
                progressFilePrefix = string.Format("X{0};{1};{2}", e.Item.GetKindText(),
                    e.Item.GetDataText(), EscapeHelper.Escape(e.Exception.Message, new char[] { '\r', '\n' }));
            }

            string itemText = string.Format("{0}: {1}", e.Item.GetKindText(), e.Item.GetDataText());
            string consoleText = string.Format(Properties.Resources.LogItemException, itemText, e.Exception.Message);

            // The record travels entirely as the prefix with empty file text, so Write's newline
            // replacement never touches it and only the escape above keeps it on one line.
            Write(progressFilePrefix, string.Empty, consoleText);
        }

        internal void WritePostInstallActionProgress(PostInstallActionProgressEventArgs e)
        {
            if (Verbose)
            {
                string progressFilePrefix = string.Format("A{0};{1};{2};{3};{4};{5}", e.CurrentComponent, e.FinishedComponents,
                    e.TotalComponents, e.CurrentAction, e.FinishedActions, e.TotalActions);

                string consoleText = "    " + e.CurrentAction;
                Write(progressFilePrefix, string.Empty, consoleText);
            }
        }

        internal void WriteItemProgress(ItemProgressEventArgs e)
        {
            if (Verbose)
            {
                string progressFilePrefix = string.Format("M{0};{1};{2};{3}", e.CurrentComponent, e.CurrentItem, e.FinishedItems,
                    e.TotalItems);

                string consoleText = "    " + e.CurrentItem;
                Write(progressFilePrefix, string.Empty, consoleText);
            }
        }

        internal void WriteComponentProgress(ComponentProgressEventArgs e)
        {
            if (Verbose)
            {
                string progressFilePrefix = string.Format("C{0};{1};{2}", e.CurrentComponent, e.FinishedComponents,
                    e.TotalComponents);

                Write(progressFilePrefix, string.Empty, e.CurrentComponent);
            }
        }

        private void Write(string progressFilePrefix, string progressFileText, string consoleText)
        {
            // Only the file text has CR and LF turned into spaces, and the prefix is kept as is.
            // For example, prefix P with text "a\nb" becomes "Pa b" plus a newline.
            string progressWriteText = string.Format("{0}{1}{2}", progressFilePrefix, progressFileText.Replace('\r', ' ').Replace('\n', ' '), Environment.NewLine);
            if (_progressFile != null)
            {
                // Tries the append up to 100 times with a 100 ms pause after each failure, about
                // ten seconds in all. If every attempt fails, the line is dropped and no exception
                // escapes.
                for (int i = 0; i < 100; i++)
                {
                    // while a test is running, the file can be locked and the call might failed
                    // try it again
                    try
                    {
                        LongPathFile.AppendAllText(_progressFile, progressWriteText);
                    }
                    catch
                    {
                        Thread.Sleep(100);
                        continue;
                    }
                    break;
                }
            }
            else if (consoleText != null)
            {
                // Reached only without a progress file, and null console text suppresses the line.
                Console.Out.WriteLine(consoleText);
            }
            if (_logFile != null)
            {
                // This append has no retry, so a failure here propagates to the caller.
                LongPathFile.AppendAllText(_logFile, progressWriteText);
            }
        }
        #endregion // METHODS

        #region PROPERTIES
        internal bool Verbose { get; private set; }
        #endregion // PROPERTIES

        #region member variables
        private readonly string _progressFile;
        private readonly string _logFile;
        #endregion // member variables
    }
    #endregion // CLASS : Output
}
