/*
 * Logging front end that turns caller calls into calls on a shared writer, gated by category
 * switches held in a shared control object. Each instance computes a set of released flags from
 * the control, plus matching self-or-null logger references. A low-priority background thread
 * recomputes them whenever the control signals that categories changed. The write methods take up
 * to thirteen loose objects and drop trailing nulls. They treat trailing LogCat arguments as
 * display masks rather than data, then forward the array, a data count and caller info to the
 * writer. LStr is a small fluent string builder, used here to assemble the memory-consumption
 * line.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Soltano.Logger.Contracts;




namespace Soltano.Logger
{
    /// <summary>
    /// Instances built from another ISoltanoLog reuse that logger's control and writer, so a tree
    /// of loggers writes through one writer and sees the same switches.
    /// </summary>
    public class Logging : ISoltanoLog, ISoltanoLogSvc
    {
        #region Privates

        /// <summary>
        /// Source of the category switches, log path and settings, and of the event that triggers
        /// recomputing the released flags; shared with every child logger.
        /// </summary>
        private readonly LogCtrl _logCtrl;
        /// <summary>
        /// Performs all actual output; shared with child loggers, so shutting it down from any one
        /// affects all of them.
        /// </summary>
        private readonly LogWriter _logWriter;
        /// <summary>
        /// Passed unchanged to the writer when this instance creates it; child loggers reuse the
        /// parent's writer and never pass it.
        /// </summary>
        private const string LogVersion = "0.0.0.1";
        /// <summary>
        /// One watcher thread per instance; child loggers get their own thread even though they
        /// watch the same control.
        /// </summary>
        private Thread _logCatModifiedThread;

        #endregion

        #region Constructor/Destructor

        /// <summary>
        /// The order matters: the writer needs the control, and SetLogRelease reads the control
        /// before the watcher thread can start changing the flags.
        /// </summary>
        public Logging()
        {
            // Log_parent is unknown, so create a Log_control and Log_writer.
            _logCtrl = new LogCtrl("");
            _logWriter = new LogWriter(_logCtrl, LogVersion);

            SetLogRelease();

            StartLogCatModifiedThread();
        }

        // Log_parent is known, so copy from the Log_parent
        public Logging(ISoltanoLog log)
        {
            // The cast means the argument must really be a Logging; any other ISoltanoLog
            // implementation throws InvalidCastException, and null throws when the field is read.
            _logCtrl = ((Logging) log)._logCtrl;
            _logWriter = ((Logging) log)._logWriter;

            // Recomputed from the shared control, so the result matches the parent's flags without
            // copying them.
            SetLogRelease();

            StartLogCatModifiedThread();
        }

        /// <summary>
        /// Same as the default constructor, but the control is given this file name instead of an
        /// empty string.
        /// </summary>
        public Logging(string logFileName)
        {
            // Log_parent is unknown, so create a Log_control and Log_writer.
            _logCtrl = new LogCtrl(logFileName);
            _logWriter = new LogWriter(_logCtrl, LogVersion);

            SetLogRelease();

            StartLogCatModifiedThread();
        }

       
        /// <summary>
        /// Aborts only this instance's watcher thread, then shuts down the writer, which other
        /// instances may share.
        /// </summary>
        public void Shutdown()
        {
            _logCatModifiedThread.Abort();
            _logWriter.Shutdown();
        }

        #endregion

        #region ISoltanoLog Members

        #region Properties

        // Releases
        public bool OnReleased { get; set; }
        /// <summary>
        /// Each flag is set by SetLogRelease from the control and overwritten on every change
        /// signal, so values assigned by callers do not last.
        /// </summary>
        public bool StdReleased { get; set; }
        public bool NeopReleased { get; set; }
        public bool DbgReleased { get; set; }
        public bool SyncReleased { get; set; }
        public bool DataReleased { get; set; }

        // Return Loggers
        public ISoltanoLog ROn { get; set; }
        /// <summary>
        /// Each of these holds this instance while its flag is true and null otherwise, so callers
        /// can skip a whole logging call with a null check.
        /// </summary>
        public ISoltanoLog RStd { get; set; }
        public ISoltanoLog RNeop { get; set; }
        public ISoltanoLog RDbg { get; set; }
        public ISoltanoLog RSync { get; set; }
        public ISoltanoLog RData { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// Writes the fixed text "Loc2Log" with all four level bits and the default Offline, Sync
        /// and Direct mask, and only when the On flag is set.
        /// </summary>
        public void Loc2Loc([CallerMemberName] string method = "",
            [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
        {
            if (OnReleased)
                _logWriter.Write(LogCat.OnSignal | LogCat.Std | LogCat.Neop | LogCat.Dbg, (object) "Loc2Log",
                    LogCat.Offline | LogCat.Sync | LogCat.Direct,
                    method, file, line);
        }

        #endregion

        #region Privates

        /// <summary>
        /// Std, Neop and Dbg form a chain: each needs every level before it. For example, LogOn,
        /// LogStd and LogDbg true with LogNeop false gives Dbg false. Sync and Data need only LogOn
        /// plus their own switch.
        /// </summary>
        private void SetLogRelease()
        {
            OnReleased = _logCtrl.LogOn;
            StdReleased = _logCtrl.LogOn & _logCtrl.LogStd;
            NeopReleased = _logCtrl.LogOn & _logCtrl.LogStd & _logCtrl.LogNeop;
            DbgReleased = _logCtrl.LogOn & _logCtrl.LogStd & _logCtrl.LogNeop & _logCtrl.LogDbg;
            SyncReleased = _logCtrl.LogOn & _logCtrl.LogSync;
            DataReleased = _logCtrl.LogOn & _logCtrl.LogData;

            // The R properties are assigned after the flags so each one reflects the flag just
            // computed.
            ROn = OnReleased ? this : null;
            RStd = StdReleased ? this : null;
            RNeop = NeopReleased ? this : null;
            RDbg = DbgReleased ? this : null;
            RSync = SyncReleased ? this : null;
            RData = DataReleased ? this : null;
        }

        private void StartLogCatModifiedThread()
        {
            // Every Logging instance starts its own watcher thread, including ones built from a
            // parent that share the same control. This is a background thread, so it does not
            // keep the process alive when Shutdown is never called.
            _logCatModifiedThread = new Thread(LogCatModifiedLoop) {Priority = ThreadPriority.Lowest, IsBackground = true};

            _logCatModifiedThread.Start();
        }

        /// <summary>
        /// Runs for the life of the thread; WaitOne without a timeout blocks until the control
        /// signals, and each signal recomputes all flags and R references.
        /// </summary>
        private void LogCatModifiedLoop()
        {
            while (true)
            {
                if (_logCtrl.LogCatModifiedEvent.WaitOne()) SetLogRelease();
            }
        }

        #endregion

        #region Functions for writing

        /// <summary>
        /// The On, Std, Neop, Dbg and Any methods differ only in the level category passed on; the
        /// compiler fills method, file and line at the call site.
        /// </summary>
        public void On(object o1 = null, object o2 = null, object o3 = null, object o4 = null,
            object o5 = null, object o6 = null, object o7 = null, object o8 = null,
            object o9 = null, object o10 = null, object o11 = null, object o12 = null,
            object o13 = null, [CallerMemberName] string method = "",
            [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
        {
            GenerateMsg(LogCat.OnSignal, o1, o2, o3, o4, o5, o6, o7, o8, o9, o10, o11, o12, o13,
                method, file, line);
        }

        public void Std(object o1 = null, object o2 = null, object o3 = null, object o4 = null,
            object o5 = null, object o6 = null, object o7 = null, object o8 = null,
            object o9 = null, object o10 = null, object o11 = null, object o12 = null,
            object o13 = null, [CallerMemberName] string method = "",
            [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
        {
            GenerateMsg(LogCat.Std, o1, o2, o3, o4, o5, o6, o7, o8, o9, o10, o11, o12, o13,
                method, file, line);
        }

        public void Neop(object o1 = null, object o2 = null, object o3 = null, object o4 = null,
            object o5 = null, object o6 = null, object o7 = null, object o8 = null,
            object o9 = null, object o10 = null, object o11 = null, object o12 = null,
            object o13 = null, [CallerMemberName] string method = "",
            [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
        {
            GenerateMsg(LogCat.Neop, o1, o2, o3, o4, o5, o6, o7, o8, o9, o10, o11, o12, o13,
                method, file, line);
        }

        public void Dbg(object o1 = null, object o2 = null, object o3 = null, object o4 = null,
            object o5 = null, object o6 = null, object o7 = null, object o8 = null,
            object o9 = null, object o10 = null, object o11 = null, object o12 = null,
            object o13 = null, [CallerMemberName] string method = "",
            [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
        {
            GenerateMsg(LogCat.Dbg, o1, o2, o3, o4, o5, o6, o7, o8, o9, o10, o11, o12, o13,
                method, file, line);
        }

        /// <summary>
        /// Passes all four level bits at once; LogCatOut matches only single values in its switch,
        /// so this combined level is sent unchanged.
        /// </summary>
        public void Any(object o1 = null, object o2 = null, object o3 = null, object o4 = null,
            object o5 = null, object o6 = null, object o7 = null, object o8 = null,
            object o9 = null, object o10 = null, object o11 = null, object o12 = null,
            object o13 = null, [CallerMemberName] string method = "",
            [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
        {
            GenerateMsg(LogCat.OnSignal | LogCat.Std | LogCat.Neop | LogCat.Dbg,
                o1, o2, o3, o4, o5, o6, o7, o8, o9, o10, o11, o12, o13,
                method, file, line);
        }

        /// <summary>
        /// Text containing "ERROR:" is sent whenever the On flag is set, regardless of the Client
        /// category. Other text needs the Std flag and the Client category, and both paths add
        /// OnlyToClient. A null str throws.
        /// </summary>
        public void Client(string str, LogCat logMask)
        {
            if (str.Contains("ERROR:"))
            {
                if (OnReleased)
                    _logWriter.WriteClientLog(str,
                        LogCatOut(LogCat.OnSignal, logMask, LogCat.OnlyToClient));
            }
            else if (StdReleased && _logCtrl.IsLogCatSet(LogCat.Client))
            {
                _logWriter.WriteClientLog(str,
                    LogCatOut(LogCat.Std, logMask, LogCat.OnlyToClient));
            }
        }

        /// <summary>
        /// Abort, Error, Catch and Throw each get OnSignal added by LogCatOut, so they carry the On
        /// level as well as their own category.
        /// </summary>
        public void Abort(object o1 = null, object o2 = null, object o3 = null, object o4 = null,
            object o5 = null, object o6 = null, object o7 = null, object o8 = null,
            object o9 = null, object o10 = null, object o11 = null, object o12 = null,
            object o13 = null, [CallerMemberName] string method = "",
            [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
        {
            GenerateMsg(LogCat.Abort, o1, o2, o3, o4, o5, o6, o7, o8, o9, o10, o11, o12, o13,
                method, file, line);
        }

        public void Error(object o1 = null, object o2 = null, object o3 = null, object o4 = null,
            object o5 = null, object o6 = null, object o7 = null, object o8 = null,
            object o9 = null, object o10 = null, object o11 = null, object o12 = null,
            object o13 = null, [CallerMemberName] string method = "",
            [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
        {
            GenerateMsg(LogCat.Error, o1, o2, o3, o4, o5, o6, o7, o8, o9, o10, o11, o12, o13,
                method, file, line);
        }

        public void Catch(object o1 = null, object o2 = null, object o3 = null, object o4 = null,
            object o5 = null, object o6 = null, object o7 = null, object o8 = null,
            object o9 = null, object o10 = null, object o11 = null, object o12 = null,
            object o13 = null, [CallerMemberName] string method = "",
            [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
        {
            GenerateMsg(LogCat.Catch, o1, o2, o3, o4, o5, o6, o7, o8, o9, o10, o11, o12, o13,
                method, file, line);
        }

        public void Throw(object o1 = null, object o2 = null, object o3 = null, object o4 = null,
            object o5 = null, object o6 = null, object o7 = null, object o8 = null,
            object o9 = null, object o10 = null, object o11 = null, object o12 = null,
            object o13 = null, [CallerMemberName] string method = "",
            [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
        {
            GenerateMsg(LogCat.Throw, o1, o2, o3, o4, o5, o6, o7, o8, o9, o10, o11, o12, o13,
                method, file, line);
        }

        public void Warn(object o1 = null, object o2 = null, object o3 = null, object o4 = null,
            object o5 = null, object o6 = null, object o7 = null, object o8 = null,
            object o9 = null, object o10 = null, object o11 = null, object o12 = null,
            object o13 = null, [CallerMemberName] string method = "",
            [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
        {
            // "WARN" takes the first slot at Std level, so only o1 to o12 fit and any o13 passed
            // to Warn is not written.
            GenerateMsg(LogCat.Std, "WARN", o1, o2, o3, o4, o5, o6, o7, o8, o9, o10, o11, o12,
                method, file, line);
        }

        /// <summary>
        /// The meaning of the fourth argument depends on the step. For WaitStart, WaitStop and
        /// WaitResStart it must be a boxed byte, and for TimeoutWaitingRes a boxed double, because
        /// unboxing needs the exact type. For WaitResStop, false turns the step into
        /// TimeoutResAccepted, true leaves it, and any other value must be a boxed double. A null
        /// syncObj throws at GetHashCode.
        /// </summary>
        public void Sync(SyncSteps syncStep, string name, object syncObj,
            object timeoutOrResultOrAccCnt = null, [CallerMemberName] string method = "",
            [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
        {
            if (timeoutOrResultOrAccCnt != null)
            {
                if (syncStep == SyncSteps.WaitStart
                    || syncStep == SyncSteps.WaitStop
                    || syncStep == SyncSteps.WaitResStart)
                {
                    var iResult = (byte) timeoutOrResultOrAccCnt;

                    // These messages use the second GenerateMsg overload with a display mask of
                    // SyncInfo plus Dbg, and the sync object is identified only by its hash code.
                    GenerateMsg(LogCat.SyncInfo, LogCatOut(LogCat.SyncInfo, LogCat.Dbg),
                        method, file, line, syncStep, name, syncObj.GetHashCode(), iResult);

                    return;
                }

                if (syncStep == SyncSteps.TimeoutWaitingRes)
                {
                    var dResult = (double) timeoutOrResultOrAccCnt;

                    GenerateMsg(LogCat.SyncInfo, LogCatOut(LogCat.SyncInfo, LogCat.Dbg),
                        method, file, line, syncStep, name, syncObj.GetHashCode(), dResult);

                    return;
                }

                if (syncStep == SyncSteps.WaitResStop)
                {
                    if (timeoutOrResultOrAccCnt is bool)
                    {
                        if (!((bool) timeoutOrResultOrAccCnt)) syncStep = SyncSteps.TimeoutResAccepted;
                    }
                    else
                    {
                        GenerateMsg(LogCat.SyncInfo, LogCatOut(LogCat.SyncInfo, LogCat.Dbg),
                            method, file, line, syncStep, name, syncObj.GetHashCode(), (double) timeoutOrResultOrAccCnt);

                        return;
                    }
                }
            }

            // Reached when the value is null, when the step is none of the ones above, or for a
            // bool with WaitResStop; writes step, name and hash without a value.
            GenerateMsg(LogCat.SyncInfo, LogCatOut(LogCat.SyncInfo, LogCat.Dbg),
                method, file, line, syncStep, name, syncObj.GetHashCode());
        }

        /// <summary>
        /// Static, so it needs no instance or control and writes through the writer's static
        /// method.
        /// </summary>
        public static void DebugLog(string txt, [CallerMemberName] string method = "",
            [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
        {
            LogWriter.DebugLog(txt, method, file, line);
        }

        #endregion

        #region Other Public methods

        /// <summary>
        /// Gated only by the On flag; the display mask is OnSignal with no extra bits.
        /// </summary>
        public void TriggerDelayedLogBackup(string reason, int delay, [CallerMemberName] string method = "",
            [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
        {
            if (OnReleased)
                _logWriter.TriggerDelayedLogBackup(reason, delay,
                    LogCatOut(LogCat.OnSignal, 0), method, file, line);
        }

        /// <summary>
        /// Needs both the control's backup-on-lost-client setting and the On flag.
        /// </summary>
        public void CreateLogBackup(string reason, [CallerMemberName] string method = "",
            [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
        {
            if (_logCtrl.CreateLogBackupOnLostClient && OnReleased)
                _logWriter.WriteBackup(reason, LogCatOut(LogCat.OnSignal, 0), method, file, line);
        }

        public int GetMemoryConsumptionLogInterval()
        {
            return (int) _logCtrl.MemoryConsumptionLogInterval;
        }

        /// <summary>
        /// Builds a space-separated line: GC total memory, process memory counters, then the
        /// private working set read from a performance counter. If MemoryCleanUp is set, it forces
        /// a collection and appends the total again after a ", ". The line is written to a file and
        /// also logged at Neop level.
        /// </summary>
        public void MemoryConsumption(string state)
        {
            // The path and name are joined with no separator, so LogPath must already end with
            // one.
            var fileName = _logCtrl.LogPath + "SoltanoMemory.log";
            var currentProcess = Process.GetCurrentProcess();

            // Generate information from GC.
            var ls = new LStr(GC.GetTotalMemory(false).ToString())
                .aDT(currentProcess.PrivateMemorySize64.ToString(), " ")
                .aDT(currentProcess.NonpagedSystemMemorySize64.ToString(), " ")
                .aDT(currentProcess.PagedSystemMemorySize64.ToString(), " ")
                .aDT(currentProcess.PagedMemorySize64.ToString(), " ")
                .aDT(currentProcess.VirtualMemorySize64.ToString(), " ")
                .aDT(currentProcess.WorkingSet64.ToString(), " ")
                .aDT(currentProcess.PeakWorkingSet64.ToString(), " ")
                .aDT(new PerformanceCounter("Process", "Working Set - Private",
                    currentProcess.ProcessName).RawValue.ToString(), " ");

            if (_logCtrl.MemoryCleanUp)
            {
                GC.Collect();
                ls.aDT(GC.GetTotalMemory(false).ToString());
            }

            // The timestamp goes first; ls is appended through LStr's implicit string conversion,
            // giving "timestamp, gc private ...".
            var lsOut = new LStr(LogWriter.GetTimeStamp()).aDT(ls, ", ");

            switch (state)
            {
                // "init" recreates the file and marks the line "start"; "stop" appends with a
                // "stop" marker; any other state just appends. Matching is case-sensitive.
                case "init":
                    using (var stringWriter = File.CreateText(fileName))
                    {
                        lsOut.aDT("start", ", ");
                        stringWriter.WriteLine(lsOut);
                    }

                    break;
                case "stop":
                    using (var stringWriter = File.AppendText(fileName))
                    {
                        lsOut.aDT("stop", ", ");
                        stringWriter.WriteLine(lsOut);
                    }

                    break;
                default:
                    using (var stringWriter = File.AppendText(fileName))
                    {
                        stringWriter.WriteLine(lsOut);
                    }

                    break;
            }

            // In GenerateMsg this is two objects with a trailing LogCat, so one data object is
            // written, with mask Neop, OnSignal, Std and Memory. The timestamp is not part of this
            // message.
            Neop((string) ls, LogCat.Memory);
        }

        public void LogHeaderBindingBufferSize(int bindingBufferSize)
        {
            _logWriter.BindingBufferSize = bindingBufferSize;
        }

        /// <summary>
        /// Each LogHeader list method lowercases cmd and adds on "add"; any other value, including
        /// "Add " with a space, removes by handle. A null cmd throws.
        /// </summary>
        public void LogHeaderClientList(string cmd, uint handleClient, string clientId = "")
        {
            if (cmd.ToLower() == "add") _logWriter.AddClient(handleClient, clientId);
            else _logWriter.RemoveClient(handleClient);
        }

        public void LogHeaderAdapterInfoList(string cmd, uint handleClient, string info = "")
        {
            if (cmd.ToLower() == "add") _logWriter.AddAdapterInfo(handleClient, info);
            else _logWriter.RemoveAdapterInfo(handleClient);
        }

        public void LogHeaderChannelList(string cmd, uint handleChannel, string idChannel = "", uint handleClient = 0)
        {
            // Without a client handle the channel is recorded under client handle 0; removal uses
            // the channel handle alone.
            if (cmd.ToLower() == "add") _logWriter.AddChannel(handleClient, handleChannel, idChannel);
            else _logWriter.RemoveChannel(handleChannel);
        }

        public void LogHeaderConnectionList(string cmd, uint handleConnection, string idConnection = "",
            uint handleClient = 0, uint handleChannel = 0)
        {
            if (cmd.ToLower() == "add")
                _logWriter.AddConnection(handleClient, handleChannel, handleConnection, idConnection);
            else
                _logWriter.RemoveConnection(handleConnection);
        }

        public void LogHeaderGroupList(string cmd, uint handleGroup, uint handleClient = 0)
        {
            if (cmd.ToLower() == "add") _logWriter.AddGroup(handleClient, handleGroup);
            else _logWriter.RemoveGroup(handleGroup);
        }

        public void LogHeaderBinaryList(string cmd, string component, string binaryDescription = "")
        {
            if (cmd.ToLower() == "add") _logWriter.AddBinaryData(component, binaryDescription);
            else _logWriter.RemoveBinaryData(component);
        }

        #endregion

        #region Privates

        // 13 object parameter methods calling LogWriter.Write(cat, object[] data, objCnt, callerInfo)
        private void GenerateMsg(LogCat levelCat,
            object o1, object o2, object o3, object o4, object o5, object o6,
            object o7, object o8, object o9, object o10, object o11, object o12,
            object o13,
            string method, string file, int line)
        {
            // Collects the thirteen arguments so the trailing-null trim and the type checks can
            // index them.
            var o = new[] {o1, o2, o3, o4, o5, o6, o7, o8, o9, o10, o11, o12, o13};
            var objCntMax = 13;

            // Counts back from the last slot past trailing nulls, so the count is the index of the
            // last non-null argument plus one; all nulls give 0.
            for (var i = 12; i >= 0; i--)
            {
                if (o[i] == null) objCntMax--;
                else break;
            }

            // Nulls before the last value become the string "null". For example, ("a", null, "b")
            // keeps count 3 and writes a, "null", b, and none of the counted slots is null for the
            // type checks below.
            for (var i = 0; i < objCntMax; i++)
            {
                if (o[i] == null) o[i] = "null";
            }

            // The default mask of Offline, Sync and Direct is used only when no trailing LogCat is
            // given. A trailing LogCat replaces it and is not counted as data.
            switch (objCntMax)
            {
                case 0:
                    _logWriter.Write(levelCat, o, 0,
                        LogCatOut(levelCat, LogCat.Offline | LogCat.Sync | LogCat.Direct),
                        method, file, line);
                    break;
                // A single LogCat argument is treated as a mask with no data, so the writer gets a
                // count of 0.
                case 1:
                    if (typeof(LogCat) == o[0].GetType())
                        _logWriter.Write(levelCat, o, 0, LogCatOut(levelCat, (LogCat) o[0]),
                            method, file, line);
                    else
                        _logWriter.Write(levelCat, o, objCntMax,
                            LogCatOut(levelCat, LogCat.Offline | LogCat.Sync | LogCat.Direct),
                            method, file, line);
                    break;
                default:
                    // One trailing LogCat drops the count by 1, and two drop it by 2 with both
                    // used as masks. For example, Std("x", 5, LogCat.Memory) writes two objects
                    // with Std, OnSignal and Memory.
                    if (typeof(LogCat) == o[objCntMax - 1].GetType())
                    {
                        if (o[objCntMax - 2] != null)
                        {
                            if (typeof(LogCat) == o[objCntMax - 2].GetType())
                                _logWriter.Write(levelCat, o, objCntMax - 2,
                                    LogCatOut(levelCat, (LogCat) o[objCntMax - 2], (LogCat) o[objCntMax - 1]),
                                    method, file, line);
                            else
                                _logWriter.Write(levelCat, o, objCntMax - 1,
                                    LogCatOut(levelCat, (LogCat) o[objCntMax - 1]),
                                    method, file, line);
                        }
                        else
                        {
                            _logWriter.Write(levelCat, o, objCntMax - 1,
                                LogCatOut(levelCat, (LogCat) o[objCntMax - 1]), method, file, line);
                        }
                    }
                    else
                    {
                        _logWriter.Write(levelCat, o, objCntMax,
                            LogCatOut(levelCat, LogCat.Offline | LogCat.Sync | LogCat.Direct),
                            method, file, line);
                    }

                    break;
            }
        }

        // 13 object parameter methods calling LogWriter.Write(cat, object[] data, objCnt, callerInfo)
        private void GenerateMsg(LogCat levelCat, LogCat dispCat, string method, string file, int line,
            object o1 = null, object o2 = null, object o3 = null, object o4 = null, object o5 = null, object o6 = null,
            object o7 = null, object o8 = null, object o9 = null, object o10 = null, object o11 = null, object o12 = null,
            object o13 = null)
        {
            // This overload does not trim or replace nulls: the count is the number of non-null
            // arguments, so callers must pass values without gaps.
            var o = new[] {o1, o2, o3, o4, o5, o6, o7, o8, o9, o10, o11, o12, o13};
            var objCntMax = 0;

            for (var i = 0; i < 13; i++) if (o[i] != null) objCntMax++;

            _logWriter.Write(levelCat, o, objCntMax, dispCat, method, file, line);
        }

        /// <summary>
        /// Adds the levels below the given one before adding the mask and add-on bits. For example,
        /// Neop with mask Memory gives Neop, OnSignal, Std and Memory. Values not listed in the
        /// switch, including combined levels, pass through unchanged.
        /// </summary>
        private static LogCat LogCatOut(LogCat baseCat, LogCat logMask,
            LogCat addOnCat = 0)
        {
            switch (baseCat)
            {
                case LogCat.Std:
                    baseCat |= LogCat.OnSignal;
                    break;
                case LogCat.Neop:
                    baseCat |= LogCat.OnSignal | LogCat.Std;
                    break;
                case LogCat.Dbg:
                    // Assigning all four bits gives the same result as OR-ing the three lower
                    // levels into Dbg.
                    baseCat = LogCat.OnSignal | LogCat.Std | LogCat.Neop | LogCat.Dbg;
                    break;
                case LogCat.Abort:
                case LogCat.Error:
                case LogCat.Catch:
                case LogCat.Throw:
                    baseCat |= LogCat.OnSignal;
                    break;
            }

            return baseCat | logMask | addOnCat;
        }

        #endregion

        #endregion

    }

    /// <summary>
    /// Used for building strings
    /// </summary>
    public class LStr
    {
        /// <summary>
        /// Holds the accumulated text; every append method returns this same instance so calls can
        /// be chained.
        /// </summary>
        private readonly StringBuilder _sb;

        public LStr(string str = "")
        {
            _sb = new StringBuilder(str);
        }

        // With leading delimiter(default = ", ") and given str
        public LStr aDT(string str = "", string leadingDelimiter = ", ")
        {
            _sb.Append(leadingDelimiter).Append(str);
            return this;
        }

        // With given str and trailing delimiter(default = " ")
        public LStr aTD(string str = "", string trailingDelimiter = " ")
        {
            _sb.Append(str).Append(trailingDelimiter);
            return this;
        }

        // Appends any given str without any modification
        public LStr aT(string str = " ")
        {
            _sb.Append(str);
            return this;
        }

        /// <summary>
        /// Lets an LStr be passed where a string is expected, as in aDT(ls, ", ") and the string
        /// cast in MemoryConsumption.
        /// </summary>
        public static implicit operator string(LStr ls)
        {
            return ls._sb.ToString();
        }

        /// <summary>
        /// Returns the same text as the implicit conversion, so an LStr prints the same whether it
        /// is treated as a string or as an object.
        /// </summary>
        public override string ToString()
        {
            return _sb.ToString();
        }
    }
}
