/*
 * Buffers formatted log lines from any thread in a concurrent queue and writes them to rotating
 * files on one background thread. The public Write methods turn values into text, mostly hex. Each
 * line starts with the UTC time, the category as hex, the thread id and the first letter of the
 * thread priority; the line is enqueued and Write2FileEvent is signalled. Write2FileLoop drains
 * the queue entry by entry: it starts a new file when the current one is missing or over the size
 * limit, drops old entries on overrun, and uses CreateNewFile to repeat the registered clients,
 * channels, connections, groups and binaries in each file after the first. A queued Backup entry
 * closes the writer and copies the log directory's files into a timestamped folder. Failures route
 * to AbortLog, which disables logging through LogCtrl and records the error in a separate abort
 * file and in the current log.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Soltano.Logger.Contracts;

namespace Soltano.Logger
{
    public class LogWriter : IDisposable
    {
        #region data

        /// <summary>
        /// Source of paths, file name parts, size and queue limits, level strings and thread
        /// priority; it is also told to disable itself on error and to shut down.
        /// </summary>
        private readonly LogCtrl _logCtrl;
        /// <summary>
        /// Full path of the current log file. It stays empty until CreateNewFile first runs, and it
        /// is also taken as the lock around file access.
        /// </summary>
        private string _path = "";
        /// <summary>
        /// Local start time as HH-mm-ss, for example 14-05-09. It is part of file names only when
        /// SepFiles is set.
        /// </summary>
        private string _fileNameTimeStamp;
        /// <summary>
        /// Counts the files created in this run, starting at 1. It goes into each header, and a
        /// value above 1 makes CreateNewFile repeat the registry lists.
        /// </summary>
        private uint _logFileCnt = 1;
        /// <summary>
        /// Index used in file names, cycling from 1 to LogFileNo. With SepFiles off, cycling reuses
        /// and overwrites the oldest numbered file.
        /// </summary>
        private byte _logFileIndex = 1;
        /// <summary>
        /// Set by AbortLog; the finalizer then writes any entries still queued directly to the
        /// file.
        /// </summary>
        private bool _write2FileLoopAborted;
        private readonly string _logVersion;
        /// <summary>
        /// Filled by caller threads and emptied by the writer thread. Enqueueing, overrun trimming
        /// and dequeueing also lock the queue object, so trimming and enqueueing cannot interleave.
        /// </summary>
        private readonly ConcurrentQueue<LogQueueEntry> _logOutputQueue=new ConcurrentQueue<LogQueueEntry>();
        /// <summary>
        /// Reports from AbortLog go here. LogPath is concatenated without an added separator, the
        /// same as for log file names.
        /// </summary>
        private string _abortMsgPath = "";
        private string _osStr = "";
        private string _startTime = "";
        /// <summary>
        /// Polled by Write2FileLoop between waits; Shutdown sets it.
        /// </summary>
        private bool _stopWrite2FileThread;
        private readonly Thread _write2FileThread;
        /// <summary>
        /// Created signalled, so the loop's first wait returns at once. Several Set calls before a
        /// wait collapse into one wake-up, which is enough because one wake drains the whole queue.
        /// </summary>
        internal readonly AutoResetEvent Write2FileEvent;
        /// <summary>
        /// The directory existence check and creation run only on the first CreateNewFile call.
        /// </summary>
        private bool _checkDirectory = true;
        /// <summary>
        /// Written in hex to each file header after the first, and only when FileName is "Soltano_".
        /// </summary>
        public int BindingBufferSize;
        /// <summary>
        /// Client handle to client id. Add throws on a duplicate handle.
        /// </summary>
        private readonly Dictionary<uint, string> _clients = new Dictionary<uint, string>();
        /// <summary>
        /// Client handle to adapter text. AddAdapterInfo replaces an existing entry instead of
        /// throwing.
        /// </summary>
        private readonly Dictionary<uint, string> _adapterInfos = new Dictionary<uint, string>();
        /// <summary>
        /// Keyed by channel handle; the value holds the owning client handle and the driver id.
        /// </summary>
        private readonly Dictionary<uint, ChannelData> _channels = new Dictionary<uint, ChannelData>();
        /// <summary>
        /// Keyed by connection handle; the value holds the owning client and channel handles.
        /// </summary>
        private readonly Dictionary<uint, ConnectionData> _connections = new Dictionary<uint, ConnectionData>();
        /// <summary>
        /// Keyed by group handle; the value holds the owning client handle.
        /// </summary>
        private readonly Dictionary<uint, GroupData> _groups = new Dictionary<uint, GroupData>();
        /// <summary>
        /// A list rather than a dictionary, so one component may have several entries.
        /// </summary>
        private readonly List<BinaryData> _binaryDatas = new List<BinaryData>();

        /// <summary>
        /// Prefix of backup folder names; LimitBackupCnt finds existing backups by it.
        /// </summary>
        private const string BackupPrefix = "SoltanoLogBackup_";
        /// <summary>
        /// Used both to name backup folders and to parse the names back in
        /// DeleteOldestBackupDirectory. A formatted stamp is 21 characters long.
        /// </summary>
        private const string BackupTimestampFormat = "dd.MM.yy_HH.mm.ss.fff";

        /// <summary>
        /// One queued item: the finished line plus a control flag that only PutMsgToFile reads.
        /// </summary>
        internal class LogQueueEntry
        {
            internal string LogMsg;
            internal LogWriteCtrl Ctrl;
            internal LogQueueEntry(string logMsg) => LogMsg = logMsg;
            internal LogQueueEntry(string logMsg, LogWriteCtrl ctrl)
            {
                LogMsg = logMsg;
                Ctrl = ctrl;
            }
        }

        /// <summary>
        /// None writes the line. Backup makes the writer thread close the file and run
        /// CreateLogBackup instead of writing the line.
        /// </summary>
        internal enum LogWriteCtrl
        {
            None,
            Backup,
        }
        #endregion

        /// <summary>
        /// The order of steps matters. The abort path is set first so that AbortLog has a target if
        /// a later step throws. The start time, environment string and version string are built
        /// before CreateNewFile, because the header writes all three. The event and the writer
        /// thread come last. If any step throws, AbortLog runs and the remaining steps are skipped.
        /// </summary>
        public LogWriter(LogCtrl logCtrl, string logVersion)
        {
            try
            {
                _logCtrl = logCtrl;
                _abortMsgPath = _logCtrl.LogPath + "SoltanoAbortMsg.log";

                // Clears the numbered files of a previous run only when fixed names are reused
                // (SepFiles off) and file logging is on.
                if (_logCtrl.LogStd && (!_logCtrl.SepFiles))
                    DeleteOldLogs();

                GetStartTime();
                CreateVersStrings();
                _logVersion = "Log Version " + logVersion;

                lock (_path)
                {
                    // Without LogStd, _path stays empty here. The writer loop then finds no file
                    // and creates the first one when the first entry arrives.
                    if (_logCtrl.LogStd)
                        CreateNewFile();
                }

                Write2FileEvent = new AutoResetEvent(true);
                _write2FileThread = new Thread(Write2FileLoop) { Priority = _logCtrl.LogWriteThreadPriority };
                _write2FileThread.Start();
            }
            catch (Exception e)
            {
                AbortLog(e);
            }
        }

        /// <summary>
        /// Dispose(false) releases nothing. The real work happens only after an abort: a note with
        /// the number of entries left is written, then the queue is drained straight to the file,
        /// recreating the file if it is missing.
        /// </summary>
        ~LogWriter()
        {
            Dispose(false);
            if (_write2FileLoopAborted)
            {
                lock (_logOutputQueue)
                {
                    var timeStamp = GetTimeStamp();
                    var s = timeStamp + "   Log.~Log   log file output aborted, put " + _logOutputQueue.Count.ToString(CultureInfo.InvariantCulture) + " puffered lines to file";

                    lock (_path)
                    {
                        using (var sw = File.AppendText(_path))
                        {
                            sw.WriteLine(s);
                        }
                    }
                    // Opens and closes the file once per entry, and ends when TryDequeue has
                    // emptied the queue.
                    while (_logOutputQueue.Count > 0)
                    {
                        lock (_path)
                        {
                            if (!File.Exists(_path))
                                CreateNewFile();

                            using (var sw = File.AppendText(_path))
                            {
                                if (_logOutputQueue.TryDequeue(out LogQueueEntry lqEntry))
                                    sw.WriteLine(lqEntry.LogMsg);
                            }
                        }
                    }
                }
            }
        }

        private static void ReleaseUnmanagedResources()
        {
        }

        /// <summary>
        /// The event is the only disposable member and is disposed only on an explicit Dispose
        /// call. Stopping the writer thread is done by Shutdown, not here.
        /// </summary>
        private void Dispose(bool disposing)
        {
            ReleaseUnmanagedResources();
            if (disposing)
            {
                Write2FileEvent?.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

 
        /// <summary>
        /// Deletes the same names CreateNewFile uses with SepFiles off. For example, FileName
        /// "Log_", FileExt ".txt" and LogFileNo 3 give Log_1.txt, Log_2.txt and Log_3.txt under
        /// LogPath.
        /// </summary>
        private void DeleteOldLogs()
        {
            for (var i = 1; i <= _logCtrl.LogFileNo; i++)
            {
                LStr s = new LStr(_logCtrl.LogPath).aT(_logCtrl.FileName).aT(i.ToString(CultureInfo.InvariantCulture)).aT(_logCtrl.FileExt);
                if (File.Exists(s))
                    File.Delete(s);
            }
        }

        /// <summary>
        /// The header line holds both UTC and local start times. The file name stamp uses local
        /// time.
        /// </summary>
        private void GetStartTime()
        {
            _startTime = new LStr("Log Start   UTC ").aT(DateTime.UtcNow.ToString("dd.MM.yy HH:mm:ss.fff", CultureInfo.InvariantCulture))
                                                     .aT("; local ").aT(DateTime.Now.ToString("dd.MM.yy HH:mm:ss.fff", CultureInfo.InvariantCulture));

            _fileNameTimeStamp = DateTime.Now.ToString("HH-mm-ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Builds the environment header line from architecture, OS, bitness and CLR version. If
        /// GetEntryAssembly returns null, the CPU part is empty; any exception replaces the whole
        /// line with a fallback text.
        /// </summary>
        private void CreateVersStrings()
        {
            try
            {
                _osStr = "Environment ";
                _osStr = _osStr + "CPU: " +
                         Assembly.GetEntryAssembly()?.GetName().ProcessorArchitecture + "; ";

                _osStr = _osStr + "OS: " + Environment.OSVersion + " " + (Environment.Is64BitOperatingSystem ? "64" : "32") + "Bit; ";

                _osStr = _osStr + "CLR: " + Environment.Version + "; " + (Environment.Is64BitProcess ? "64" : "32") + "Bit Proc";
            }
            catch (Exception)
            {
                _osStr = "invalid OS string";
            }
        }

       
        /// <summary>
        /// The loop checks the stop flag at least every 100 ms, so the 1 s join normally lets it
        /// finish its current drain; otherwise the thread is aborted. Then a termination note is
        /// appended when file logging is on, and LogCtrl is shut down last.
        /// </summary>
        public void Shutdown()
        {
            _stopWrite2FileThread = true;
            if (!_write2FileThread.Join(1000))
            {
                _write2FileThread.Abort();
            }

            if (_logCtrl.LogStd)
            {
                lock(_path)
                {
                    using (var sw = File.AppendText(_path))
                    {
                        sw.WriteLine("");
                        sw.WriteLine("   no more logs, terminating on shutdown");
                    }
                }
            }

#pragma warning disable IDE0067
            _logCtrl.Shutdown();
#pragma warning restore IDE0067
        }

        /// <summary>
        /// Line layout: UTC time, category as 16 hex digits, thread id as 3 hex digits and the
        /// first letter of the thread priority, then class.method, an optional level label, the
        /// text, and the file name and line. For example, category 0x20 on thread 10 at Normal
        /// priority gives "0000000000000020 00A N".
        /// </summary>
        private void LogOutput(LogCat levelCat, string txt, LogCat logCat, string methodName, string fileName, int line)
        {
            try
            {
                var isNullOrEmpty = string.IsNullOrEmpty(txt);
                var s = new LStr(GetTimeStamp()).aT(" ").aT(((ulong)logCat).ToString("X16", CultureInfo.InvariantCulture)).aT(" ")
                                                  .aT(Thread.CurrentThread.ManagedThreadId.ToString("X3", CultureInfo.InvariantCulture))
                                                  .aT(" ").aT(Thread.CurrentThread.Priority.ToString().Substring(0, 1)).aT(" ");

                // Keeps the part after the last backslash. With no backslash, LastIndexOf gives -1
                // and the whole path is kept.
                var name = fileName.Substring(fileName.LastIndexOf('\\') + 1); 
                s.aTD(GetQualifiedMethodName(methodName, name), " - ");

                // The separator given with the label depends on whether text follows: ", " before
                // text, a single space when the text is empty.
                var errorString = GetLevelCatString(levelCat);
                if (errorString != "")
                    if (isNullOrEmpty)
                        s.aTD(errorString, " ");
                    else s.aTD(errorString, ", ");

                if (isNullOrEmpty) s.aDT(name, " ;");
                else s.aT(txt).aDT(name, " ;");
                s.aDT(line.ToString(CultureInfo.InvariantCulture), "-");
                // Locks the queue to match the writer thread's overrun trimming.
                lock (_logOutputQueue)
                {
                    _logOutputQueue.Enqueue(new LogQueueEntry(s));
                }

                // Wakes the writer thread; the caller never waits for the file write.
                Write2FileEvent.Set();
            }
            catch (Exception e)
            {
                // Any failure while formatting, for example a file name without a dot in
                // GetQualifiedMethodName, disables logging through AbortLog.
                AbortLog(e);
            }
        }

        /// <summary>
        /// Masks out the error bits and maps exactly one of the four error values to its label. A
        /// combination such as Error together with Abort gives "INVALID ERROR CAT". Without error
        /// bits, only the exact Syncops value gives "SYNC"; anything else gives an empty string.
        /// </summary>
        private static string GetLevelCatString(LogCat levelCat)
        {
            var errorCat = levelCat & LogCat.ErrorCat;
            if (errorCat != 0)
            {
                switch (errorCat)
                {
                    case LogCat.Error: return "ERROR";
                    case LogCat.Abort: return "ABORT";
                    case LogCat.Catch: return "CATCH";
                    case LogCat.Throw: return "THROW";
                }
                return "INVALID ERROR CAT";
            }
            return levelCat == LogCat.Syncops ? "SYNC" : "";
        }

        /// <summary>
        /// Same prefix as the main LogOutput but without a level label, with the text always
        /// written and with the control flag carried in the entry. A Backup request therefore runs
        /// on the writer thread after all earlier entries.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void LogOutputWithCtrl(string txt, LogWriteCtrl ctrl, LogCat logCat, string methodName, string fileName, int line)
        {
            try
            {
                var name = fileName.Substring(fileName.LastIndexOf('\\') + 1);
                var s = new LStr(GetTimeStamp()).aT(" ").aT(((ulong)logCat).ToString("X16", CultureInfo.InvariantCulture)).aT(" ")
                                                  .aT(Thread.CurrentThread.ManagedThreadId.ToString("X3", CultureInfo.InvariantCulture))
                                                  .aT(" ").aT(Thread.CurrentThread.Priority.ToString().Substring(0, 1)).aT(" ");

                s.aTD(GetQualifiedMethodName(methodName, name), " - ");
                
                s.aT(txt);
                s.aDT(name, " ;");
                s.aDT(line.ToString(CultureInfo.InvariantCulture), "-");
                lock (_logOutputQueue)
                {
                    _logOutputQueue.Enqueue(new LogQueueEntry(s, ctrl));
                }

                Write2FileEvent.Set();
            }
            catch (Exception e)
            {
                AbortLog(e);
            }
        }

        /// <summary>
        /// Short form without method name or source location; WriteClientLog uses it.
        /// </summary>
        private void LogOutput(string txt, LogCat logCat)
        {
            try
            {
                var s = new LStr(GetTimeStamp()).aT(" ").aT(((ulong)logCat).ToString("X16", CultureInfo.InvariantCulture)).aT(" ")
                                                  .aT(Thread.CurrentThread.ManagedThreadId.ToString("X3", CultureInfo.InvariantCulture))
                                                  .aT(" ").aT(Thread.CurrentThread.Priority.ToString().Substring(0, 1)).aT(" ");

                s.aDT(txt, "- ");

                lock (_logOutputQueue)
                {
                    _logOutputQueue.Enqueue(new LogQueueEntry(s));
                }

                Write2FileEvent.Set();
            }
            catch (Exception e)
            {
                AbortLog(e);
            }
        }

        /// <summary>
        /// Separator line: dashes fill the category column and no text follows.
        /// </summary>
        private void LogOutput()
        {
            try
            {
                var s = new LStr(GetTimeStamp()).aT(" ").aT(" - - - - - - - -").aT(" ")
                    .aT(Thread.CurrentThread.ManagedThreadId.ToString("X3", CultureInfo.InvariantCulture)).aT(" ").aT(Thread.CurrentThread.Priority.ToString().Substring(0, 1));
                lock (_logOutputQueue)
                {
                    _logOutputQueue.Enqueue(new LogQueueEntry(s));
                }

                Write2FileEvent.Set();

            }
            catch (Exception e)
            {
                AbortLog(e);
            }
        }
        
        /// <summary>
        /// Runs on its own thread. PutMsgToFile writes at most one entry and closes the writer, so
        /// each pass of the inner loop checks rotation and overrun, opens the file, and writes one
        /// entry.
        /// </summary>
        private void Write2FileLoop()
        {
            var errCnt = 0;
            // Half the limit is dropped on each overrun. For example, with a limit of 1000, a
            // queue of 1001 loses its 500 oldest entries; a limit of 0 turns the check off at the
            // overrun test.
            var bufferOverrunThres = _logCtrl.LogQueueMaxSize / 2;

            try
            {
                while (!_stopWrite2FileThread)
                {
                    // A timeout returns false, and control goes back to the stop flag check.
                    if (Write2FileEvent.WaitOne(100))
                    {
                        while (_logOutputQueue.Count > 0)
                        {
                            lock (_path)
                            {
                                // A deleted file is recreated. A file is rotated only after it has
                                // passed Size, so a file can exceed the limit by one entry.
                                if (!File.Exists(_path))
                                    CreateNewFile();
                                else
                                {
                                    var f = new FileInfo(_path);
                                    if (f.Length > _logCtrl.Size)
                                        CreateNewFile();
                                }
                            }

                            bool bufferOverrun;
                            lock (_logOutputQueue)
                            {
                                bufferOverrun = (_logOutputQueue.Count > _logCtrl.LogQueueMaxSize) && (_logCtrl.LogQueueMaxSize != 0);
                                if (bufferOverrun)
                                {
                                    for (uint i = 0; i < bufferOverrunThres; i++)
                                        _logOutputQueue.TryDequeue(out LogQueueEntry _);
                                }
                            }

                            try
                            {
                                lock (_path)
                                {
                                    using (var sw = File.AppendText(_path))
                                    {
                                        // The overrun note goes in before the next surviving
                                        // entry.
                                        if (bufferOverrun)
                                            sw.WriteLine(GetTimeStamp() + "       LOG BUFFER OVERRUN: discarded " + bufferOverrunThres + " messages");

                                        lock (_logOutputQueue)
                                            PutMsgToFile(sw);

                                    }
                                }
                                // Only consecutive failures count toward the escalation below.
                                errCnt = 0;
                            }
                            catch (Exception e)
                            {
                                // If opening the file failed, the entry is still queued and the
                                // next pass retries it. The first four consecutive failures only
                                // pause 50 ms and try to note the delay.
                                errCnt++;
                                if (errCnt < 5)
                                {
                                    Thread.Sleep(50);
                                    try
                                    {
                                        lock (_path)
                                        {
                                            using (var sw = File.AppendText(_path))
                                            {
                                                sw.WriteLine("   log write delay on write exception");
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                else
                                {
                                    // The fifth consecutive failure switches to a new file and
                                    // records the exception there. The old file is copied to
                                    // ".save" and deleted, and the pending entry is written to the
                                    // new file. A failing copy, for example because the ".save"
                                    // file already exists, is noted in the new file.
                                    lock (_path)
                                    {
                                        var tmpPath = _path;
                                        CreateNewFile();
                                        using (var sw = File.AppendText(_path))
                                        {
                                            sw.WriteLine("");
                                            sw.WriteLine(GetTimeStamp() + "   Log.Write2FileLoop   new file on Exception");
                                            sw.WriteLine("   " + e.Message);
                                            sw.WriteLine(e.StackTrace);
                                            sw.WriteLine("");
                                            try
                                            {
                                                File.Copy(tmpPath, tmpPath + ".save");
                                                File.Delete(tmpPath);
                                            }
                                            catch (Exception ce)
                                            {
                                                sw.WriteLine("   Exception at cleanup of previous log file " + tmpPath);
                                                sw.WriteLine("   " + ce.Message);
                                                sw.WriteLine(ce.StackTrace);
                                                sw.WriteLine("");
                                            }

                                            lock (_logOutputQueue)
                                                PutMsgToFile(sw);
                                        }
                                        errCnt = 0;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An exception that escapes the inner handling ends the loop, and AbortLog
                // disables further logging.
                AbortLog(e);
            }
        }

        /// <summary>
        /// The caller attributes fill in automatically at each call site, so method, file and line
        /// point to the catch block that called AbortLog. The report goes to the abort file and to
        /// the current log, and the flag lets the finalizer write the remaining entries.
        /// </summary>
        private void AbortLog(Exception e, 
            [CallerMemberName] string method = "", [CallerFilePath] string file = "",  [CallerLineNumber] int line = 0)
        {
            _logCtrl.DisableOnError();
            _write2FileLoopAborted = true;
            lock (_abortMsgPath)
            {
                using (var sw = File.AppendText(_abortMsgPath))
                {
                    LogAbortMsg(sw, e, method, file, line);
                }
            }
            lock (_path)
            {
                using (var sw = File.AppendText(_path))
                {
                    LogAbortMsg(sw, e, method, file, line);
                }
            }
        }

        /// <summary>
        /// Report layout: a blank line, a header with the location, then the exception message and
        /// the stack trace.
        /// </summary>
        static void LogAbortMsg(TextWriter sw, Exception e, string method, string file, int line)
        {
            string ts = GetTimeStamp() + "   no more logs, ACCIDENTIALLY TERMINATED ON ERROR at   "
                    + method + " ;" + file + "-" + line;
        sw.WriteLine("");
            sw.WriteLine(ts);
            sw.WriteLine(e.Message);
            sw.WriteLine(e.StackTrace);
        }

        /// <summary>
        /// The caller holds the queue lock. A Backup entry writes no text of its own: the writer is
        /// closed, the backup is made and the method returns.
        /// </summary>
        private void PutMsgToFile(TextWriter sw)
        {
            // On an empty queue nothing is written, and the caller's using block closes the
            // writer.
            if (_logOutputQueue.TryDequeue(out LogQueueEntry lqEntry))
            {
                if (lqEntry.Ctrl == LogWriteCtrl.Backup)
                {
                    // Closing first flushes the current log and releases it before CreateLogBackup
                    // copies it.
                    sw.Close();
                    CreateLogBackup();
                    return;
                }
                else
                {
                    // With LogQueueSize set, the line is prefixed with the count still queued as
                    // five digits. For example, 12 remaining gives "00012 - " followed by the
                    // entry, or "00012-" plus the write time when LogWrite2FileTimestamp is set.
                    if (!_logCtrl.LogQueueSize)
                        sw.WriteLine(lqEntry.LogMsg);
                    else
                    {
                        var sc = _logOutputQueue.Count.ToString("D5");
                        if (_logCtrl.LogWrite2FileTimestamp)
                            sc = sc + "-" + GetTimeStamp();
                        sw.WriteLine(sc + " - " + lqEntry.LogMsg);
                    }
                }
                sw.Flush();
                sw.Close();
            }
        }

        /// <summary>
        /// Numbered name with SepFiles off, for example FileName "Log_", index 2 and FileExt ".txt"
        /// give Log_2.txt. With SepFiles on, the name also carries the start time stamp, so each
        /// run gets its own names.
        /// </summary>
        private void CreateNewFile()
        {

            if (_checkDirectory)
            {
                if (!Directory.Exists(_logCtrl.LogPath))
                    Directory.CreateDirectory(_logCtrl.LogPath);

                _checkDirectory = false;
            }


            string fileName;
            if (!_logCtrl.SepFiles)
                fileName = new LStr(_logCtrl.FileName).aT((_logFileIndex).ToString(CultureInfo.InvariantCulture)).aT(_logCtrl.FileExt);
            else
                fileName = new LStr(_logCtrl.FileName).aT(_fileNameTimeStamp).aDT((_logFileIndex).ToString(CultureInfo.InvariantCulture), "_").aT(_logCtrl.FileExt);


            // Before switching, a pointer to the next file and the file counter go at the end of
            // the old file.
            if (File.Exists(_path))
                using (var sw = File.AppendText(_path))
                {
                    sw.WriteLine("");
                    sw.WriteLine(new LStr("   Create New Component Log File - FileName: ").aT(fileName).aT(" , Index: ").aT(_logFileCnt.ToString(CultureInfo.InvariantCulture)));
                }

            _path = _logCtrl.LogPath + fileName; 
            // Reusing an index overwrites the file that had that name.
            if (File.Exists(_path))
                File.Delete(_path);

            // The header repeats the start time, environment, version, levels, categories,
            // optional debug categories, thread priority and queue limit, so every file can be
            // read on its own.
            using (StreamWriter sw = File.CreateText(_path))
            {
                sw.WriteLine(new LStr("FileName    ").aT(fileName).aT("; component log file: ").aT(_logFileCnt.ToString(CultureInfo.InvariantCulture))
                                                      .aT("; file launched: UTC ").aT(DateTime.UtcNow.ToString("dd.MM.yy HH:mm:ss.fff", CultureInfo.InvariantCulture)));
                sw.WriteLine(_startTime);

                sw.WriteLine(_osStr);
                if (!_logCtrl.DefaultConfigOnError)
                    sw.WriteLine(_logVersion);
                else
                    sw.WriteLine(_logVersion + "   Log config read failed, use default");

                sw.WriteLine(_logCtrl.Levels2Str());
                sw.WriteLine(_logCtrl.Categories2Str());
                
                var debugCatString = _logCtrl.DebugCats2String();
                if (debugCatString.Length != 0)
                    sw.WriteLine(debugCatString);

                sw.WriteLine("Priority    " + _logCtrl.LogWriteThreadPriority);
                if(!_logCtrl.LogQueueMaxSizeIncreased)
                    sw.WriteLine("QueueSize   " + _logCtrl.LogQueueMaxSize);
                else sw.WriteLine("QueueSize   " + _logCtrl.LogQueueMaxSize + "    increased on extended log level");

                //new file after file overrun => some entries are missing in the file, so list it again to the new file;
                if (_logFileCnt>1)
                {
                    // Hex without padding, shown only for the "Soltano_" file set.
                    if (_logCtrl.FileName == "Soltano_")
                        sw.WriteLine("BindingBuf  " + BindingBufferSize.ToString("X"));
                    ListClients(sw);
                    ListChannels(sw);
                    ListConnections(sw);
                    ListGroups(sw);
                    ListBinaries(sw);
                }
                sw.WriteLine("");
            }

            // The counters advance only after the header is written, so the header shows this
            // file's count. With LogFileNo 3, the index runs 1, 2, 3, 1, and the fourth file
            // reuses index 1.
            _logFileCnt++;
            _logFileIndex++;
            if (_logFileIndex > _logCtrl.LogFileNo) _logFileIndex = 1;
        }

        /// <summary>
        /// Each name must end in a timestamp of exactly BackupTimestampFormat's length. ParseExact
        /// throws on any other name, and the caller swallows that exception. Only directories older
        /// than the current UTC time can be selected.
        /// </summary>
        private static void DeleteOldestBackupDirectory(IEnumerable<string> backupDirectoryNames)
        {
            // Starts from the current time, and only a strictly earlier parsed stamp replaces it.
            // The last 21 characters of each name are parsed.
            var oldestTimestamp = DateTime.UtcNow;
            var oldestFound = "";
            foreach (var directoryName in backupDirectoryNames)
            {
                var directoryTimestamp = DateTime.ParseExact(directoryName.Substring(directoryName.Length - BackupTimestampFormat.Length), BackupTimestampFormat, CultureInfo.InvariantCulture);
                if (directoryTimestamp < oldestTimestamp)
                {
                    oldestTimestamp = directoryTimestamp;
                    oldestFound = directoryName;
                }
            }

            // Recursive delete: the backup folder and the copies inside it go together.
            Directory.Delete(oldestFound, true);
        }

        /// <summary>
        /// Recurses until fewer than LogBackupCnt backups remain, leaving room for the one about to
        /// be made. For example, with LogBackupCnt 3 and 4 existing backups, two are deleted, and
        /// the new backup makes three.
        /// </summary>
        private void LimitBackupCnt()
        {
            var directories = Directory.GetDirectories(_logCtrl.LogPath, BackupPrefix + "*");

            if (directories.Length >= _logCtrl.LogBackupCnt)
            {
                DeleteOldestBackupDirectory(directories);
                LimitBackupCnt();
            } 
        }
            
        /// <summary>
        /// Runs on the writer thread from a Backup entry. Every failure is swallowed, so a backup
        /// can be left partly copied while logging continues.
        /// </summary>
        internal void CreateLogBackup()
        {
            try
            {
                LimitBackupCnt();
                var timeStamp = DateTime.UtcNow.ToString(BackupTimestampFormat, CultureInfo.InvariantCulture); 
                // The folder name carries the UTC stamp that DeleteOldestBackupDirectory parses
                // back.
                var backupDir = _logCtrl.LogPath + "\\" + BackupPrefix + timeStamp + "\\";
                Directory.CreateDirectory(backupDir);
                var sDir = new DirectoryInfo(_logCtrl.LogPath);
                var fis = sDir.GetFiles();
                foreach (FileInfo f in fis)
                {
                    // Strips the last 4 characters, assuming a 3-letter extension. For example,
                    // "Soltano_1.log" becomes "Soltano_1_<timestamp>.log". A name shorter than 4
                    // characters throws and ends the backup.
                    var baseName = f.Name.Substring(0, f.Name.Length - 4);
                    // Each copy gets the stamp and a ".log" extension, whatever its original
                    // extension.
                    f.CopyTo(backupDir + baseName + "_" + timeStamp + ".log");
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// UTC time without a date, used at the start of every queued line.
        /// </summary>
        public static string GetTimeStamp()
        {
            return DateTime.UtcNow.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// UTC date and time, used by DebugLog.
        /// </summary>
        public static string GetDateTimeStamp()
        {
            return DateTime.UtcNow.ToString("dd.MM.yy HH:mm:ss.fff", CultureInfo.InvariantCulture);   
        }

        /// <summary>
        /// Takes the last dotted segment before the extension. For example,
        /// "Soltano.Logger.LogWriter.cs" with "Write" gives "LogWriter.Write". A file name without a
        /// dot throws.
        /// </summary>
        private static string GetQualifiedMethodName(string methodName, string shortFileName)
        {
            var className = shortFileName.Substring(0, shortFileName.LastIndexOf('.'));
            // For a name like "LogWriter.cs", no dot remains after the extension is cut, and the
            // class part is kept whole.
            var lastDotIdx = className.LastIndexOf('.');
            if (lastDotIdx != -1)
                className = className.Substring(lastDotIdx + 1);

            return className + "." + methodName;
        }

        /// <summary>
        /// Queues a separator line of dashes that carries only the time and thread columns.
        /// </summary>
        public void WriteEmptyLine()
        {
            LogOutput();
        }



        /// <summary>
        /// Uses only the first objectCnt elements, each converted with ObjToHex. For example, 255
        /// and "abc" give "0xFF" and "abc". A count of 0 gives empty text, so a level label is
        /// followed by a space.
        /// </summary>
        public void Write(LogCat levelCat, object[] objects, int objectCnt, LogCat dispCat, string method, string file, int line)
        {
            var s = new LStr("");

            if (objectCnt > 0)
            {
                s = s.aT(ObjToHex(objects[0]));
                for (var i = 1; i < objectCnt; i++)
                    s = s.aDT(ObjToHex(objects[i]), ", ");
            }
            LogOutput(levelCat, s, dispCat, method, file, line);
        }

        /// <summary>
        /// Single-value form of the Write method above.
        /// </summary>
        public void Write(LogCat levelCat, object obj, LogCat dispCat, string method, string file, int line)
        {
            var s = new LStr("");
            s = s.aT(ObjToHex(obj));
            LogOutput(levelCat, s, dispCat, method, file, line);
        }


        /// <summary>
        /// Adds the "Client " prefix and uses the short line form without a source location.
        /// </summary>
        public void WriteClientLog(string str, LogCat logCat)
        {
            LogOutput("Client " + str, logCat);
        }

        /// <summary>
        /// Runs on the thread started by TriggerDelayedLogBackup. After the delay, it logs a note
        /// and queues the Backup entry.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void WriteDelayedLogBackup(string reason, int delay, LogCat logCat, string method, string file, int line)
        {
            Thread.Sleep(delay);
            LogOutputWithCtrl("perform Delayed Log Backup: " + reason + ", delay: " + delay, LogWriteCtrl.None, logCat, method, file, line);
            WriteBackup(reason, logCat, method, file, line);
        }

        /// <summary>
        /// Returns at once after logging the trigger. The lowest-priority thread is not marked as
        /// background, so it keeps the process alive until its delay ends.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void TriggerDelayedLogBackup(string reason, int delay, LogCat logCat, string method, string file, int line)
        {
            LogOutputWithCtrl("trigger Delayed Log Backup: " + reason + ", delay: " + delay, LogWriteCtrl.None, logCat, method, file, line);
            var stopWatch = new Thread(() => { WriteDelayedLogBackup(reason, delay, logCat, method, file, line); }) { Priority = ThreadPriority.Lowest };
            stopWatch.Start();
        }

        /// <summary>
        /// The backup runs when the writer thread reaches this entry, after all earlier entries.
        /// The reason text itself is not written, because PutMsgToFile returns before writing a
        /// Backup entry.
        /// </summary>
        public void WriteBackup(string reason, LogCat logCat, string method, string file, int line)
        {
            LogOutputWithCtrl(reason, LogWriteCtrl.Backup, logCat, method, file, line);
        }





        //------------------------------------------------------------------
        //  ElementLog - support functions
        //------------------------------------------------------------------

        public string Quote(object data)
        {
            // The cast throws for a non-string argument. A string that already starts and ends
            // with a quote is returned unchanged, so it is not quoted twice; a lone quote
            // character counts as both.
            var str = (string)data;
            if (str.StartsWith("\"", StringComparison.Ordinal) && str.EndsWith("\"", StringComparison.Ordinal))
                return str;

            return new LStr("\"").aTD(str, "\"");
        }

        /// <summary>
        /// Decimal counterpart of ObjToHex. Floats and doubles use exponent format, for example 1.5
        /// gives "1.500000e+000", and strings go through Quote. A conversion exception is returned
        /// as text instead of being thrown.
        /// </summary>
        public string ObjToDec(object data)
        {
            try
            {
                switch (data)
                {
                    case null:            return "#null#";
                    case byte b:          return b.ToString(CultureInfo.InvariantCulture);
                    case sbyte sb:        return sb.ToString(CultureInfo.InvariantCulture);
                    case ushort u:        return u.ToString(CultureInfo.InvariantCulture);
                    case short s:         return s.ToString(CultureInfo.InvariantCulture);
                    case uint ui:         return ui.ToString(CultureInfo.InvariantCulture);
                    case int i:           return i.ToString(CultureInfo.InvariantCulture);
                    case ulong ul:        return ul.ToString(CultureInfo.InvariantCulture);
                    case long l:          return l.ToString(CultureInfo.InvariantCulture);
                    case float f:         return f.ToString("e", CultureInfo.InvariantCulture);
                    case double d:        return d.ToString("e", CultureInfo.InvariantCulture);
                    case byte[] _:        return Arr2Str(data);
                    case string _:        return Quote(data);
                    case string[] _:      return StrArr2Str(data);
                    case IPAddress _:     return data.ToString();
                    case PhysicalAddress _: 
                    #pragma warning disable IDE0019
                    var pa = data as PhysicalAddress;
                        #pragma warning restore IDE0019
                    return BitConverter.ToString(pa?.GetAddressBytes());
                    
                    case Exception _:     return Exc2Str(data);
                    case bool _: return (bool)data ? "t" : "f";
                    default:              return data.ToString();
                }
            }
            catch (Exception e)
            {
                return new LStr("DecConvExc-").aT(e.ToString());
            }
        }

        /// <summary>
        /// Integers are written as unpadded hex after "0x", and negative values show their two's
        /// complement. For example, (sbyte)-1 gives "0xFF" and (short)-2 gives "0xFFFE". Floats
        /// show their bit pattern: 1.0f gives "0x3F800000". Strings are returned as they are,
        /// without quotes.
        /// </summary>
        public string ObjToHex(object data) // convert any basic type to a hex string
                                            // all multiple value types (arrays) have to provide a tailored function 
        {
            LStr s = new LStr("0x");
            try
            {
                if (data == null) return "#null#";
                if (data is byte u8)
                    s.aT(u8.ToString("X", CultureInfo.InvariantCulture));
                else if (data is sbyte s8)
                    s.aT(s8.ToString("X", CultureInfo.InvariantCulture));
                else if (data is ushort u16)
                    s.aT(u16.ToString("X", CultureInfo.InvariantCulture));
                else if (data is short s16)
                    s.aT(s16.ToString("X", CultureInfo.InvariantCulture));
                else if (data is uint u32)
                    s.aT(u32.ToString("X", CultureInfo.InvariantCulture));
                else if (data is int s32)
                    s.aT(s32.ToString("X", CultureInfo.InvariantCulture));
                else if (data is ulong u64)
                    s.aT(u64.ToString("X", CultureInfo.InvariantCulture));
                else if (data is long s64)
                    s.aT(s64.ToString("X", CultureInfo.InvariantCulture));
                else if (data is float fp) 
                    s.aT(BitConverter.ToUInt32(BitConverter.GetBytes(fp), 0).ToString("X", CultureInfo.InvariantCulture));
                else if (data is double dp) 
                    s.aT(BitConverter.ToUInt64(BitConverter.GetBytes(dp), 0).ToString("X", CultureInfo.InvariantCulture));
                else if (data is byte[]) return Arr2Str(data);
                else if (data is string str) return str;
                else if (data is string[]) return StrArr2Str(data);
                else if (data is IPAddress) return data.ToString();        // IPv4 and IPv6
                
                #pragma warning disable IDE0019
                else if (data is PhysicalAddress pa) return BitConverter.ToString(pa.GetAddressBytes());       // MAC
                #pragma warning restore IDE0019

                else if (data is Exception) return Exc2Str(data);
                else if (data is bool b) return b ? "t" : "f";
                else return data.ToString();
            }
            catch (Exception e)
            {
                return new LStr("HexConvExc-").aT(e.ToString());
            }

            return s;
        }

        /// <summary>
        /// Starts with the array length in brackets, then each byte as two hex digits. The
        /// separator given is a space at indices 0, 4, 8 and so on and a dot otherwise, which
        /// groups bytes by four. A non-zero MaxArrayBytes stops output at that many bytes and adds
        /// " ...".
        /// </summary>
        public string Arr2Str(object data)
        {
            var d = new LStr("[");
            var arr = (byte[])data;
            try
            {
                d.aTD(arr.Length.ToString(CultureInfo.InvariantCulture), "]");

                for (uint j = 0; j < arr.Length; j++)
                {
                    if ( (j>=_logCtrl.MaxArrayBytes) && (_logCtrl.MaxArrayBytes != 0))
                    {
                        d.aT(" ...");
                        break;
                    }
                    d.aDT(arr[j].ToString("X2", CultureInfo.InvariantCulture), j % 4 == 0 ? " " : ".");
                }
            }
            catch (Exception e)
            {
                return new LStr("ArrConvExc-").aT(e.ToString());
            }

            return d;
        }

        /// <summary>
        /// Starts with the element count in brackets, then each element with a quote character
        /// added before and after it.
        /// </summary>
        public static string StrArr2Str(object data)
        {
            var d = new LStr("[");
            var strArr = (string[])data;
            try
            {
                d.aTD(strArr.Length.ToString(CultureInfo.InvariantCulture), "]");

                for (uint j = 0; j < strArr.Length; j++)
                {
                    d.aDT(strArr[j], "\"");
                    d.aTD("\"", " ");
                }
            }
            catch (Exception e)
            {
                return new LStr("ArrConvExc-").aT(e.ToString());
            }

            return d;
        }

        public static string Exc2Str(object data)
        {
            return new LStr("EXC: ").aT(((Exception)data).ToString());
        }


        //------------------------------------------------------------------
        //  DebugLogging - support functions using temporary logging
        //------------------------------------------------------------------
        static readonly object DebugLogLock = new object();
        /// <summary>
        /// Static and independent of the queue: it writes synchronously to a file in the directory
        /// given by the machine-level TEMP variable. The lock serializes writers within this
        /// process only.
        /// </summary>
        public static void DebugLog(string txt, string method, string file, int line)
        {
            var name = file.Substring(file.LastIndexOf('\\') + 1);
            var s = new LStr(GetDateTimeStamp()).aT(" ").aT(GetQualifiedMethodName(method, name));

            s.aDT(txt, " - ");
            s.aDT(name, " ;");
            s.aDT(line.ToString(CultureInfo.InvariantCulture), "-");

            string logFile = Environment.GetEnvironmentVariable("TEMP", EnvironmentVariableTarget.Machine) + "\\SOLTANO_Debug.log";
            lock (DebugLogLock)
            {
                using (var sw = File.AppendText(logFile))
                {
                    sw.WriteLine(s);
                }
            }
        }

        /// <summary>
        /// Debug is passed as both the level and the displayed category, and the caller attributes
        /// supply the location.
        /// </summary>
        public void DebugWrite(string str, [CallerMemberName]string method="", [CallerFilePath]string file="", [CallerLineNumber]int line=0)
        {
            LogOutput(LogCat.Debug, str, LogCat.Debug, method, file, line);
        }

        //------------------------------------------------------------------
        //  LogInfo - support functions
        //------------------------------------------------------------------
        public void AddClient(uint handleClient, string idClient)
        {
            // Add throws if the handle is already registered.
            _clients.Add(handleClient, idClient);
        }
        public void RemoveClient(uint handleClient)
        {
            _clients.Remove(handleClient);
        }

        /// <summary>
        /// Inserts or replaces, so repeated calls for one client keep only the latest text.
        /// </summary>
        public void AddAdapterInfo(uint handleClient, string info)
        {
            if (!_adapterInfos.ContainsKey(handleClient))
            {
                _adapterInfos.Add(handleClient, info);
            }
            else
            {
                _adapterInfos[handleClient] = info;
            }
        }

        public void RemoveAdapterInfo(uint handleClient)
        {
            if (_adapterInfos.ContainsKey(handleClient))
            {
                _adapterInfos.Remove(handleClient);
            }
        }

        /// <summary>
        /// Each client line is followed by its adapter line, or by "&lt;no data&gt;". Handles print
        /// as hex with at least two digits. An exception becomes an "uncertain" line, so header
        /// writing continues.
        /// </summary>
        private void ListClients(TextWriter sw)
        {
            try
            {
                if (_clients.Count <= 0) return;

                foreach (uint handleClient in _clients.Keys)
                {
                    sw.WriteLine("Client      " + handleClient.ToString("X2") + ",  -,  -,  -, " + _clients[handleClient]);
                    sw.WriteLine(_adapterInfos.ContainsKey(handleClient) 
                                ? "  Adapter   " + handleClient.ToString("X2") + ",  -,  -,  -, " + _adapterInfos[handleClient] 
                                : "  Adapter   " + handleClient.ToString("X2") + ",  -,  -,  -, <no data>");
                }
            }
            catch (Exception)
            {
                sw.WriteLine("client list uncertain");
            }
        }

        private struct ChannelData
        {
            public readonly uint HandleClient ;
            public readonly string IdDriver;
            public ChannelData(uint handleClient, string idDriver)
            {
                HandleClient = handleClient;
                IdDriver = idDriver;
            }
        }

        /// <summary>
        /// Keyed by the channel handle; Add throws if that channel handle is already registered.
        /// </summary>
        public void AddChannel(uint handleClient, uint handleChannel, string idDriver)
        {
            var cd = new ChannelData(handleClient, idDriver);
            _channels.Add(handleChannel, cd);
        }

        /// <summary>
        /// Removes by channel handle, the key used in AddChannel.
        /// </summary>
        public void RemoveChannel(uint handleClient)
        {
            _channels.Remove(handleClient);
        }


        /// <summary>
        /// One line per channel with client and channel handles in hex, with dashes for unused
        /// columns.
        /// </summary>
        private void ListChannels(TextWriter sw)
        {
            try
            {
                if (_channels.Count <= 0) return;

                foreach (uint handleChannel in _channels.Keys)
                {
                    sw.WriteLine("Channel     " + _channels[handleChannel].HandleClient.ToString("X2") + ", " + handleChannel.ToString("X2") + ",  -,  -, " + _channels[handleChannel].IdDriver);
                }
            }
            catch (Exception)
            {
                sw.WriteLine("channel list uncertain");
            }
        }

        private struct ConnectionData
        {
            public readonly uint HandleClient, HandleChannel ;
            public readonly string IdConnection;
            public ConnectionData(uint handleClient, uint handleChannel, string idConnection)
            {
                HandleClient = handleClient;
                HandleChannel = handleChannel;
                IdConnection = idConnection;
            }
        }

        /// <summary>
        /// Keyed by the connection handle; a duplicate handle throws.
        /// </summary>
        public void AddConnection(uint handleClient, uint handleChannel, uint handleConnection, string idConnection)
        {
            var cd = new ConnectionData(handleClient, handleChannel, idConnection);
            _connections.Add(handleConnection, cd);
        }

        public void RemoveConnection(uint handleConnection)
        {
            _connections.Remove(handleConnection);
        }

        /// <summary>
        /// One line per connection with client, channel and connection handles in hex.
        /// </summary>
        private void ListConnections(TextWriter sw)
        {
            try
            {
                if (_connections.Count <= 0) return;

                foreach (uint handleConnection in _connections.Keys)
                {
                    sw.WriteLine("Connection  " + _connections[handleConnection].HandleClient.ToString("X2") + ", " + _connections[handleConnection].HandleChannel.ToString("X2") 
                                + ", " + handleConnection.ToString("X2") + ",  -, " + _connections[handleConnection].IdConnection);
                }
            }
            catch (Exception)
            {
                sw.WriteLine("connection list uncertain");
            }
        }

        private struct GroupData
        {
            public readonly uint HandleClient;
            public GroupData(uint handleClient) => HandleClient = handleClient;
        }

        /// <summary>
        /// Keyed by the group handle; a duplicate handle throws.
        /// </summary>
        public void AddGroup(uint handleClient, uint handleGroup)
        {
            var gd = new GroupData(handleClient);
            _groups.Add(handleGroup, gd);
        }

        public void RemoveGroup(uint handleGroup)
        {
            _groups.Remove(handleGroup);
        }

        /// <summary>
        /// One line per group with the client and group handles in hex.
        /// </summary>
        private void ListGroups(TextWriter sw)
        {
            try
            {
                if (_groups.Count <= 0) return;
                foreach (uint handleGroup in _groups.Keys)
                {
                    sw.WriteLine("Group       " + _groups[handleGroup].HandleClient.ToString("X2") + ",  -,  -, " + handleGroup.ToString("X2"));
                }
            }
            catch (Exception)
            {
                sw.WriteLine("group list uncertain");
            }
        }

        private struct BinaryData
        {
            public readonly string Component;
            public readonly string BinaryDescr;
            public BinaryData(string component, string binaryDescr)
            {
                Component = component;
                BinaryDescr = binaryDescr;
            }
        }

        /// <summary>
        /// Duplicates are allowed; every entry is listed in each header after the first.
        /// </summary>
        public void AddBinaryData(string component, string binaryDescr)
        {
            var bd = new BinaryData(component, binaryDescr);
            _binaryDatas.Add(bd);
        }
        /// <summary>
        /// Removes all entries for the component. The loop walks backwards so RemoveAt does not
        /// shift unvisited items.
        /// </summary>
        public void RemoveBinaryData(string component)
        {
            for (var i = _binaryDatas.Count - 1; i >= 0; i--)
                if (_binaryDatas[i].Component == component)
                    _binaryDatas.RemoveAt(i);
        }

        /// <summary>
        /// An empty list writes nothing.
        /// </summary>
        private void ListBinaries(TextWriter sw)
        {
            try
            {
                foreach (BinaryData bd in _binaryDatas)
                {
                    sw.WriteLine(bd.Component + " binary - " + bd.BinaryDescr);
                }
            }
            catch (Exception)
            {
                sw.WriteLine("binary list uncertain");
            }
        }


    }
}
