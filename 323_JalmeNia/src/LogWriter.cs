using System;
using System.IO;
using System.Collections;
using System.Text;

namespace JalmeNia {
    /// <summary>
    /// Title: LogWriter
    /// </summary>
    public class LogWriter {

        #region constants
        /// <summary>
        /// all the log levels that are supported by the 'logLevels'
        /// hash-table and which are used for logging
        /// </summary>
        public enum Level {
            /// <summary>
            /// These values are used directly as keys into the prefix table and as limits in
            /// LogHelp: below 3 records a jump target, below 4 goes to the viewer.
            /// </summary>
            Fatal = 0,
            Error = 1,
            Warning = 2,
            Info,
            LogInfo
        }

        /// <summary>
        /// The levels as the parser and the segments name them: Minimal is the Info level.
        /// </summary>
        public enum VerbosenessEnum {
            Exception = Level.Fatal,
            Error = Level.Error,
            Warning = Level.Warning,
            Minimal = Level.Info
        }
        #endregion

        #region attributes
        // effective chars to log into a file
        private StreamWriter LogStr;

        /// <summary>
        /// mapping from log level enum to chars
        /// giving more detailed information
        /// </summary>
        private Hashtable logLevels;
        private String currentLogLine;
        private ILogExtension logExtension;

        // current numbers of logged events
        private int fatalCounter;
        private int errorCounter;
        private int warnCounter;
        private int infoCounter;

        /// <summary>
        /// counters for logging purposes
        /// </summary>
        private int onlyFileLogCounter;

        /// <summary>
        /// keeps the information on the max length of a logMessage
        /// used to estimate how much logWindowWidth is needed, when logging into VS-Console
        /// </summary>
        private int maxLengthOfLogMessage;

        /// <summary>
        /// Denotes whether streaming resources have been allocated
        /// </summary>
        private bool streamOpened;

        /// <summary>
        /// The path of the file that should be created if the logging process is
        /// interrupted
        /// </summary>
        private string logFilePath;

        private string logFileName;

        /// <summary>
        /// Holds one entry per error, warning or fatal message, taken from the viewer's GetEntries,
        /// so a log line can be jumped to from the viewer.
        /// </summary>
        public ArrayList WarningOrErrorIndexList;
       #endregion
        #region constructors
        /// <summary>
        /// sets up all counter in init state and initializes the hash-table
        /// which maps all allowed log levels to appropriate strings
        /// </summary>
        public LogWriter() {
            logLevels = new Hashtable();

            logLevels.Add( 0, "FATAL   | " );
            logLevels.Add( 1, "Error   | " );
            logLevels.Add( 2, "Warning | " );
            logLevels.Add( 3, "Info    | " );
            logLevels.Add( 4, "LogInfo | " );

            streamOpened = false;
            maxLengthOfLogMessage = 0;

            WarningOrErrorIndexList = new ArrayList();
        }
        #endregion
        #region public methods
        public void AssignExternalLogger( ILogExtension logExtension ) {
            // this method can be used to assign a logger-control
            this.logExtension = logExtension;
        }
        /// <summary>
        /// opens a logfile
        /// </summary>
        /// <param name="logFilePath">path to logfile</param>
        public void Open( string logFilePath, string logFileName ) {
            this.logFilePath = logFilePath;
            this.logFileName = logFileName;

            // Overwrites any existing file and writes UTF-16 text. The "//" joiner is used between
            // path and name.
            LogStr = new StreamWriter( logFilePath + "//" + logFileName, false, Encoding.Unicode );

            // set all counters to init state
            fatalCounter = 0;
            // Counters are reset on each Open, so a report covers only the current file.
            errorCounter = 0;
            warnCounter = 0;
            infoCounter = 0;
            streamOpened = true;
        } // Open
        public void EmptyLine() {
            LogStr.WriteLine();
            if ( logExtension != null )
                logExtension.LogLine( " " );
        }
        /// <summary>
        /// log an event without line number
        /// in the moment these are typically reports from the validator
        /// </summary>
        /// <param name="level">error level</param>
        /// <param name="content">the message</param>
        public void Log(int level, string content) {
            // Without a line number the number column is filled with spaces so columns line up
            // with numbered lines.
            currentLogLine = (string) logLevels[level] + "      | " + content;
            LogHelp( level );
        } // Log

        /// <summary>
        /// log an event with line number as context for error or debug messages
        /// </summary>
        /// <param name="level">error level</param>
        /// <param name="lineNumber">source line for event</param>
        /// <param name="content">the message</param>
        public void Log(int level, int lineNumber, string content) {
            string s = lineNumber.ToString();
            // Line numbers are padded to five characters; longer numbers widen the column.
            s = s.PadLeft( 5, ' ' );
            currentLogLine = (string) logLevels[level] + s + " | " + content;
            LogHelp( level );
        } // Log

        /// <summary>
        /// log an event at a level named by VerbosenessEnum or MessageType
        /// </summary>
        public void Log(Enum level, string content) {
            Log(Convert.ToInt32(level), content);
        }

        public void Log(Enum level, int lineNumber, string content) {
            Log(Convert.ToInt32(level), lineNumber, content);
        }

        /// <summary>
        /// send a report about event numbers ever counted
        /// </summary>
        public void MessageReport() {
            LogStr.WriteLine(" ");
            LogStr.WriteLine(" -------------------------------------------------");
            // The reported path uses a backslash joiner, while Open used "//".
            LogStr.WriteLine(" messages reported in " + LogFilePath + "\\" + LogFileName + ": ");
            LogStr.WriteLine(" ");
            LogStr.WriteLine(" " + fatalCounter + " FATAL error(s)");
            LogStr.WriteLine(" " + errorCounter + " total error(s)");
            LogStr.WriteLine(" " + warnCounter + " total warning(s)");
            LogStr.WriteLine(" " + infoCounter + " info(s)");

            if ( logExtension != null ) {
                logExtension.LogLine(" ");
              logExtension.LogLine(" -------------------------------------------------");
              logExtension.LogLine(" messages reported in " + LogFilePath + "\\" + LogFileName + ": ");
              logExtension.LogLine(" ");
              logExtension.LogLine(" " + fatalCounter + " FATAL ERRORS(s)");
              logExtension.LogLine(" " + errorCounter + " total error(s)");
              logExtension.LogLine(" " + warnCounter + " total warning(s)");
              logExtension.LogLine(" " + infoCounter + " info(s)");
              logExtension.LogLine(" ");
            }
        } // MessageReport

        /// <summary>
        /// The report is written before the stream closes. Calling Close without Open fails,
        /// because the report writes to the stream first.
        /// </summary>
        public void Close() {
            MessageReport();
            if (streamOpened) {
                LogStr.Close();
            }
        } // Close
        #endregion

        #region private methods
        /// <summary>
        /// writes out the currentLogLine
        /// increments counters according to level
        /// </summary>
        /// <param name="level">the log level</param>
        private void LogHelp(int level) {

            if ( maxLengthOfLogMessage < currentLogLine.Length ) {
                maxLengthOfLogMessage = currentLogLine.Length;
            }

            // Every level, LogInfo included, goes to the file; Open must be called first.
            LogStr.WriteLine(currentLogLine);

            // let others post this information to a control...
            if ( level < 4 ) {

                string sep = "\n";
                // A multi-line message is split into at most 128 parts, and the viewer gets one
                // line per part.
                string[] strArr = currentLogLine.Split( sep.ToCharArray(), 128 );
                if ( logExtension != null ) {

                    if ( level < 3 ) {
                        // collect error and warnings to be able to jump form log-window
                        // directly to logged position
                        this.WarningOrErrorIndexList.Add( logExtension.GetEntries() );
                    }

                    foreach ( string s in strArr ) {
                        logExtension.LogLine( s );
                    }
                }

            }


            switch (level) {

                case (int) Level.Fatal:
                    fatalCounter++;
                    break;
                case (int) Level.Error:
                    errorCounter++;
                    break;
                case (int) Level.Warning:
                    warnCounter++;
                    break;
                case (int) Level.Info:
                    infoCounter++;
                    break;
                case (int) Level.LogInfo:
                    // LogInfo is counted separately and left out of the report.
                    onlyFileLogCounter++;
                    break;
                default:
                    break;
            } // switch
        } // LogHelp

        #endregion


        #region helper properties
        /// <summary>
        /// Gets the path of the file that should be created if the logging
        /// process is interrupted.
        /// </summary>
        public string LogFilePath {
            get {
                return this.logFilePath;
            }
        } // LogFilePath (property)
        public string LogFileName {
            get {
                return logFileName;
            }
        } // LogFileName (property)

        /// <summary>
        /// Gets the boolean value that denotes whether streaming resources
        /// have been allocated.
        /// </summary>
        public bool StreamOpened {
            get {
                return this.streamOpened;
            }
        } // StreamOpened (property)
        #endregion
   }

    /// <summary>
    /// The log levels as the segments name them.
    /// </summary>
    public enum MessageType {
        Warning = LogWriter.Level.Warning,
        Info = LogWriter.Level.Info
    }
}
