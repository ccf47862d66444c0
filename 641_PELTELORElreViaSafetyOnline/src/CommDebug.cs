using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.SafetyOnline
{
    /// <summary>
    /// Class for the different safety online debug pushes into the output window
    /// </summary>
    class CommDebug
    {
        /// <summary>
        /// Name of the command line switch that turns debug output on.
        /// </summary>
        private static readonly string CMDLINESWITCH_SAFETYDEBUGTIME = "SafetyOnlineDebug";

        private DateTime _dtStart;
        private DateTime _dtStartLengthyOperation;

        private IMessageCategory _safetyOnlineMessCategory = null;
        private bool _bDebug = false;
        private bool _bIsModuleTest = false;

        /// <summary>
        /// Construktor for the debug class
        /// </summary>
        internal CommDebug()
        {
            CommandLine massysCommandLine = new CommandLine();
            // Running inside an NUnit host is detected from the process file name starting with
            // "nunit", e.g. "nunit-console.exe".
            _bIsModuleTest = Path.GetFileNameWithoutExtension(Process.GetCurrentProcess().MainModule.FileName).StartsWith("nunit");
            // Debug output is always on under unit tests, even without the switch.
            _bDebug = (massysCommandLine.ContainsSwitch(CMDLINESWITCH_SAFETYDEBUGTIME)) || _bIsModuleTest;
            // The category is created only for a real debug run; under unit tests it stays null
            // and the message storage is never used.
            if (_bDebug && !_bIsModuleTest)
            {
                _safetyOnlineMessCategory = new SafetyOnlineMessageCategory();
            }
        }

        /// <summary>
        /// Start a safety online task debug message
        /// </summary>
        /// <param name="what">What is starting</param>
        internal void StartCall(string what)
        {
            // The start time is recorded even when debug is off, because EndCall always computes
            // the duration.
            _dtStart = DateTime.Now;

            if (_bDebug)
            {
                WriteMessage("SafetyOnline: Start " + what + " at " + _dtStart.ToString(), Severity.Mesg);
            }
        }

        /// <summary>
        /// Start a safety online task debug message
        /// </summary>
        /// <param name="what">What is starting</param>
        internal void StartLengthyOperation(string what)
        {
            // Kept separate from _dtStart so a lengthy operation can be timed while a normal call
            // is also being timed.
            _dtStartLengthyOperation = DateTime.Now;

            if (_bDebug)
            {
                WriteMessage("SafetyOnline: Start Lengthy Operation " + what + " at " + _dtStartLengthyOperation.ToString(), Severity.Mesg);
            }
        }

        /// <summary>
        /// End a safety online task debug message
        /// </summary>
        /// <param name="stMess">Message to display</param>
        internal void EndCall(ref string stMess)
        {
            // The duration is always appended to stMess through the ref parameter, even when
            // nothing is written, so callers get the timed text either way.
            TimeSpan tsDuration = new TimeSpan();
            tsDuration = DateTime.Now - _dtStart;
            stMess = stMess + " Time duration: " + tsDuration.ToString();
            if (_bDebug)
            {
                WriteMessage(stMess, Severity.Mesg);
            }
        }

        /// <summary>
        /// End a safety online task debug message
        /// </summary>
        /// <param name="stMess">Message to display</param>
        internal void EndLengthyOperation(ref string stMess)
        {
            // Duration counts from the last StartLengthyOperation; calling this without one
            // measures from DateTime.MinValue.
            TimeSpan tsDuration = new TimeSpan();
            tsDuration = DateTime.Now - _dtStartLengthyOperation;
            stMess = stMess + " Time duration: " + tsDuration.ToString();
            if (_bDebug)
            {
                WriteMessage(stMess, Severity.Mesg);
            }
        }

        /// <summary>
        /// Writes a message into the consle and the output window
        /// </summary>
        /// <param name="stMessage">Message to write</param>
        /// <param name="sevSeverity">Severity of the message</param>
        internal void WriteMessage(string stMessage, Severity sevSeverity)
        {
            if (_bDebug)
            {
                // Multi-line text is split into separate messages so each line appears as its own
                // output entry.
                if (stMessage.Contains("\n"))
                {
                    string[] astMessages = Regex.Split(stMessage, "\n");
                    foreach (string st in astMessages)
                    {
                        // Blank lines, such as from a trailing "\n" or "\r\n" endings, are dropped
                        // and each kept line is trimmed.
                        if (st.Trim().Length > 0)
                        {
                            // Under unit tests the application message storage is skipped and only
                            // Debug output is written.
                            if (!_bIsModuleTest)
                                APEnvironment.MessageStorage.AddMessage(_safetyOnlineMessCategory, new SafetyOnlineMessage(st.Trim(), sevSeverity));
                            Debug.WriteLine("[" + sevSeverity.ToString() + "]  " + st.Trim());
                        }
                    }

                }
                else
                {
                    if (!_bIsModuleTest)
                        APEnvironment.MessageStorage.AddMessage(_safetyOnlineMessCategory, new SafetyOnlineMessage(stMessage, sevSeverity));
                    Debug.WriteLine("[" + sevSeverity.ToString() + "]  " + stMessage);
                }
            }
        }
    }
}
