/*
 * Reads a logging control XML file into a bit mask of log categories plus file, queue and thread
 * settings, and decides whether a given log call should be written. The constructor reads the file
 * once with init set, which applies every setting, then starts a background thread that rereads it
 * after each refresh interval; later reads change only the category mask, the Size value and the
 * queue size. Each read builds the new mask in a scratch field and copies it to the live field at
 * the end. When a later read changes the mask, LogCatModifiedEvent is raised for consumers. A
 * failed read switches to a built-in default setup and stops all further rereads.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Xml;
using Soltano.Logger.Contracts;
using Math = System.Math;

namespace Soltano.Logger
{
    /// <summary>
    /// Holds the live configuration that the logging code queries through the Log* properties and
    /// the CheckLogRelease overloads.
    /// </summary>
    public class LogCtrl
    {
        #region Data

        /// <summary>
        /// Volatile because Shutdown sets it from another thread and the control loop must see the
        /// change.
        /// </summary>
        private volatile bool _stopLogCtrlThread;
        private readonly Thread _logCtrlThread;

        /// <summary>
        /// Set when reading the XML fails; once true, UpdateFromXml returns at once, so the default
        /// setup stays in place for the life of the object.
        /// </summary>
        public bool DefaultConfigOnError;
        /// <summary>
        /// Set only by DisableOnError; like DefaultConfigOnError, it makes every later XML read
        /// return immediately.
        /// </summary>
        private bool _lockedOnError;

        // 1 cyclic log files
        // 0 one log file
        public uint LogFileNo { get; private set; } = 4;
        /// <summary>
        /// Milliseconds the control thread sleeps between rereads; it changes only on the initial
        /// read, so a new value in the file needs a restart.
        /// </summary>
        private int _logCtrlRefresh = 5000;
        /// <summary>
        /// Total log size from the XML; Size multiplies it by 1024 and spreads it over LogFileNo
        /// files.
        /// </summary>
        private long _size = 10000;

        /// <summary>
        /// The literal "public" is a marker that the Path1 setter replaces with the PUBLIC
        /// environment variable.
        /// </summary>
        private string _path1 = "public";
        private string _path2 = "\\Documents\\Logs\\SOLTANO\\";
        private string _fileName = "SOLTANO";
        private string _fileExt = ".log";

        /// <summary>
        /// Nonzero means true; exposed through SepFiles.
        /// </summary>
        private uint _sepFiles;

        /// <summary>
        /// Nonzero means true; exposed through CreateLogBackupOnLostClient.
        /// </summary>
        private uint _createLogBackupOnLostClient;

        // max bytes for linedump
        public uint MaxArrayBytes { get; private set; } = 32;

        /// <summary>
        /// Read from the LogFileBackup element, on the initial read only.
        /// </summary>
        public uint LogBackupCnt = 10;

        /// <summary>
        /// Free text that LogWriteThreadPriority maps to a thread priority; unknown text maps to
        /// Lowest.
        /// </summary>
        private string _priority = "Lowest";

        /// <summary>
        /// Auto-reset, so each Set releases a single wait and then resets; it is set when a reread
        /// changes the mask and when the defaults are applied.
        /// </summary>
        public readonly AutoResetEvent LogCatModifiedEvent = new AutoResetEvent(false);

        /// <summary>
        /// Effective queue limit, derived from LogQueueMaxSizeRead and multiplied by ten while
        /// debug-type levels are on.
        /// </summary>
        public uint LogQueueMaxSize = 1000;
        /// <summary>
        /// Tells consumers whether the multiplied queue size is currently in effect.
        /// </summary>
        public bool LogQueueMaxSizeIncreased;
        /// <summary>
        /// Floor for a nonzero configured queue size, e.g. a configured 200 becomes 500.
        /// </summary>
        private const uint _logQueueMaxSizeMin = 500;
        
        /// <summary>
        /// Queue size as configured, before the debug multiplier; zero is kept as zero.
        /// </summary>
        private uint LogQueueMaxSizeRead = 1000;
        /// <summary>
        /// Read as a flag that is true only when the stored value is exactly 1; see LogQueueSize.
        /// </summary>
        private uint _logQueueSize;
        private uint _logWrite2FileTimestamp;

        /// <summary>
        /// Stored in minutes; MemoryConsumptionLogInterval converts it to milliseconds.
        /// </summary>
        private uint _memoryConsumptionLogInterval;
        private uint _memoryCleanUp;

        /// <summary>
        /// Live category mask that every check reads; each successful read replaces it as a whole.
        /// </summary>
        public LogCat _logRel;
        /// <summary>
        /// Scratch mask rebuilt from zero on each read, so checks keep seeing the old mask until
        /// the whole file has been parsed.
        /// </summary>
        private LogCat _logRelTmp;

        #endregion

        #region Construction

        /// <summary>
        /// The XML is read with init before the thread starts, so every setting and LogPath are in
        /// place when the constructor returns; a nonempty LogFileName is applied after the read, so
        /// it overrides any name from the file.
        /// </summary>
        public LogCtrl(string LogFileName = "")
        {
            UpdateFromXml(true);  // LogCtrlDefaults (platform dependent):
            // LogFileNo = 4 (cyclic files)
            // Path = "c:\public\Documents\Logs\SOLTANO\SOLTANO_*.log"
            //
            // LogCtrlRefresh = 5000 ms (log control thread interval)
            // LogCatModifiedEvent = false ( LogControl log mask was modified)

            // Additional File name LogFileName_*.log if specified as start parameter.
            if (LogFileName != "") _fileName = LogFileName + "_";

            // Lowest priority keeps the periodic rereads from competing with the threads that
            // actually log.
            _logCtrlThread = new Thread(LogCtrlLoop) { Priority = ThreadPriority.Lowest };
            _logCtrlThread.Start();
        }

        /// <summary>
        /// The loop checks the stop flag only between sleeps, so with the default 5000 ms refresh
        /// the 1 s join will usually time out and the thread is aborted.
        /// </summary>
        public void Shutdown()
        {
            _stopLogCtrlThread = true;

            // never wait for thread longer than 1 s
            if (!_logCtrlThread.Join(1000)) _logCtrlThread.Abort();
        }

        #endregion

        #region Cyclic Actions

        /// <summary>
        /// Sleeps before it reads, so the first reread comes one refresh interval after
        /// construction.
        /// </summary>
        private void LogCtrlLoop()
        {
            while (!_stopLogCtrlThread)
            {
                // Task delay dw Looptime Refresh.
                Thread.Sleep(_logCtrlRefresh);

                // Refresh LogCtrlFile
                UpdateFromXml();
            }
        }

        #endregion

        #region UpdateFromXML 

        /// <summary>
        /// Parses the XML one element at a time and reads attributes of the current element; with
        /// init false, only the category flags, Size and the queue size are applied.
        /// </summary>
        private void UpdateFromXml(bool init = false)
        {
            // Error occured while reading xml file -> no changes from LogCtrl
            if (_lockedOnError) return;
            // Error occured while reading xml file -> default config is set
            if (DefaultConfigOnError) return;

            XmlReader reader = null;
            try
            {
                string filePath = Environment.GetEnvironmentVariable("ProgramData") +
                     "\\LCommunication\\Communication\\Soltano\\LogCtrl.xml";


                // A missing or malformed file throws here or during Read, which ends in the catch
                // block and the default setup.
                reader = XmlReader.Create(filePath);
                reader.MoveToContent();

                // Starting from zero means that any category without a nonzero attribute in this
                // read ends up off.
                _logRelTmp = 0;

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        // Elements are matched by name at any depth and unknown names are ignored;
                        // if an element appears twice, the later one wins.
                        switch (reader.Name)
                        {
                            #region Logging Categories

                            // Enable / Levels

                            case "Enable":
                                // The Enable attribute controls LogOn, which is the master switch
                                // that CheckLogRelease tests first.
                                SetLogRelFlag(reader, "Enable", LogCat.LCLogOn);
                                break;

                            case "Levels":
                                // Each attribute of Levels sets or clears its own bit
                                // independently, so several levels can be on at once.
                                SetLogRelFlag(reader, "Standard", LogCat.LCLogStd);
                                SetLogRelFlag(reader, "NoErrOp", LogCat.LCLogNeop);
                                SetLogRelFlag(reader, "Debug", LogCat.LCLogDebug);
                                break;

                            case "DataLog":
                                // Data is considered only if Standard was already set earlier in
                                // this same pass, so the Levels element must come before DataLog;
                                // otherwise Data stays cleared.
                                if ((_logRelTmp & LogCat.LCLogStd) != 0)
                                {
                                    SetLogRelFlag(reader, "Data", LogCat.LCLogData);
                                }
                                break;

                            // Domain Categories

                            case "DomainCategories":
                                SetLogRelFlag(reader, "Soltano.Service", LogCat.LCDService);
                                SetLogRelFlag(reader, "Soltano.Driver.Ethernet", LogCat.LCDEthernet);
                                SetLogRelFlag(reader, "Soltano.Driver.UsbHash", LogCat.LCDUsbHash);
                                SetLogRelFlag(reader, "Soltano.Driver.Can.2177", LogCat.LCDCan2177);
                                SetLogRelFlag(reader, "Soltano.Driver.Simulation", LogCat.LCDSimulator);
                                SetLogRelFlag(reader, "Soltano.ClientLog", LogCat.LCSCliLog);
                                break;

                            // Service Subcategories

                            case "ServiceSubCategories":
                                SetLogRelFlag(reader, "ClientHandling", LogCat.LCSClient);
                                SetLogRelFlag(reader, "DriverHandling", LogCat.LCSDrv);
                                SetLogRelFlag(reader, "ChannelHandling", LogCat.LCSChan);
                                SetLogRelFlag(reader, "ConnectionHandling", LogCat.LCSConn);
                                SetLogRelFlag(reader, "ExplicitReadWrite", LogCat.LCSRW);
                                SetLogRelFlag(reader, "Monitoring", LogCat.LCSMoni);
                                break;

                            // Driver Adressing Mechanism Subcategories

                            case "DriverAdressingSubCategories":
                                SetLogRelFlag(reader, "UnSpecific", LogCat.LCDNone);
                                SetLogRelFlag(reader, "AddressSpecific", LogCat.LCDAdr);
                                SetLogRelFlag(reader, "Protocol", LogCat.LCDProt);
                                break;

                            // Driver Protocol Subcategories

                            case "DriverProtocolSubCategories":
                                SetLogRelFlag(reader, "GCI", LogCat.LCDGci);
                                SetLogRelFlag(reader, "ESDCP", LogCat.LCDEsdcp);
                                break;

                            // Debug Categories

                            case "DebugCategories":
                                SetLogRelFlag(reader, "Sync", LogCat.LCLogSync);
                                break;
                            #endregion

                            // transfer file size
                            case "Size":
                                // This runs on every read; the doubling tests the live mask from
                                // the previous read, so it never happens on the first read, when
                                // that mask is still zero.
                                _size = GetLongFromXml(reader, "Size", _size);
                                if (LogDbg || LogSync) _size *= 2;
                                break;

                            case "CycLogFileNo":
                                // only init because of costly lock 
                                if (init) LogFileNo = GetUintFromXml(reader, "CycLogFileNo", LogFileNo);
                                break;

                            case "Path2LogFiles":
                                // only init because of costly lock
                                if (init)
                                {
                                    // The setters normalize as they store: "public" is resolved
                                    // through the PUBLIC environment variable, backslashes are
                                    // fixed, and FileName appends "_", so a missing LogFileName
                                    // attribute stores "SOLTANO_".
                                    Path1 = GetStringFromXml(reader, "Path2LogFiles1", _path1);
                                    Path2 = GetStringFromXml(reader, "Path2LogFiles2", _path2);
                                    FileName = GetStringFromXml(reader, "LogFileName", _fileName);
                                    FileExt = GetStringFromXml(reader, "LogFileExt", _fileExt);
                                }

                                break;

                            case "SeparateLogFiles":
                                // only init because of costly lock
                                if (init) _sepFiles = GetUintFromXml(reader, "SeparateLogFiles", _sepFiles);
                                break;

                            case "LogFileBackup":
                                // only init because of costly lock
                                if (init)
                                {
                                    _createLogBackupOnLostClient = GetUintFromXml(reader, "CreateLogBackupOnLostClient", _createLogBackupOnLostClient);
                                    LogBackupCnt = GetUintFromXml(reader, "LogBackupCnt", LogBackupCnt);
                                }

                                break;

                            // Array bytes for linedump.
                            case "MaxArrayBytes":
                                // only init because of costly lock
                                if (init) MaxArrayBytes = GetUintFromXml(reader, "MaxArrayBytes", MaxArrayBytes);
                                break;

                            case "LogOutputPriority":
                                // only init because of costly lock
                                if (init) _priority = GetStringFromXml(reader, "Priority", _priority);
                                break;

                            case "LogQueueSize":
                                // only init because of costly lock
                                if (init)
                                {
                                    // The fallback is the current LogQueueMaxSize, which is 1000
                                    // at the first read.
                                    LogQueueMaxSizeRead = GetUintFromXml(reader, "LogQueueMaxSize", LogQueueMaxSize);
                                    // if LogQueueMaxSize == 0 let logger code decide
                                    if (LogQueueMaxSizeRead != 0) LogQueueMaxSizeRead = Math.Max(LogQueueMaxSizeRead, _logQueueMaxSizeMin);
                                }
                                break;

                            case "LogQueueFillLog":
                                // only init because of costly lock
                                if (init)
                                {
                                    _logQueueSize = GetUintFromXml(reader, "LogQueueFillLog", _logQueueSize);
                                    _logWrite2FileTimestamp = GetUintFromXml(reader, "LogWrite2FileTimestamp", _logWrite2FileTimestamp);
                                }
                                break;


                            // Log Control file check loop
                            case "LogCtrlRefresh":
                                // only init because of costly lock
                                if (init) _logCtrlRefresh = (int)GetUintFromXml(reader, "LogCtrlRefresh", (uint)_logCtrlRefresh);
                                break;

                            case "MemoryConsumption":
                                // only init because of costly lock
                                if (init)
                                {
                                    _memoryConsumptionLogInterval = GetUintFromXml(reader, "LogInterval", _memoryConsumptionLogInterval);
                                    _memoryCleanUp = GetUintFromXml(reader, "MemoryCleanUp", _memoryCleanUp);
                                }
                                break;
                        }
                    }
                }

                // The reader is released before the mask is applied; nothing after this point
                // reads from it.
                reader.Close();
                reader.Dispose();
                reader = null;

                // dynamic log queue size
                if (init || (_logRel & (LogCat.LCLogSync | LogCat.LCLogDebug | LogCat.LCLogNeop)) !=
                    (_logRelTmp & (LogCat.LCLogSync | LogCat.LCLogDebug | LogCat.LCLogNeop)))
                {
                    // Debug-type levels make the queue ten times larger, e.g. 1000 becomes 10000;
                    // the size is set on the first read and afterwards changes only when those
                    // bits flip.
                    if ((_logRelTmp & (LogCat.LCLogSync | LogCat.LCLogDebug | LogCat.LCLogNeop)) != 0)
                    {
                        // NoErrOp counts as a debug-type level here as well, so NoErrOp alone also
                        // multiplies the size.
                        LogQueueMaxSize = LogQueueMaxSizeRead * 10;
                        LogQueueMaxSizeIncreased = true;
                    }
                    else
                    {
                        LogQueueMaxSize = LogQueueMaxSizeRead;
                        LogQueueMaxSizeIncreased = false;
                    }
                }

                // On later reads this block is skipped, and the event is set only when the new
                // mask differs from the live one.
                if (init)
                {
                    // _path1 still holds the literal "public" only when no Path2LogFiles element
                    // went through the setter, so it is resolved here.
                    if (_path1 == "public") Path1 = _path1;
                    // A user-supplied Path1 is used alone as LogPath; Path2 is appended only under
                    // the public folder.
                    if (!UserPath)
                        LogPath = Path1 + Path2;
                    else LogPath = Path1;
                }
                else if (_logRel != _logRelTmp) LogCatModifiedEvent.Set();

                // Commit point: the whole new mask replaces the live one in a single assignment.
                _logRel = _logRelTmp;
            }
            catch (Exception)
            {
                // Error occured while reading xml file -> default config is set
                DefaultConfigOnError = true;

                // The defaults are ORed into the live mask, so bits that are already set remain
                // set.
                CreateDefaultLogSetup();
            }
        }

        // LogCtrl
        private void SetLogRelFlag(XmlReader reader, string attrName, LogCat cat)
        {
            // A missing attribute, an empty value or "0" clears the bit; any other text, e.g.
            // "false" or "no", sets it.
            string data = reader.GetAttribute(attrName);
            if (string.IsNullOrEmpty(data) || data == "0")
            {
                _logRelTmp = _logRelTmp & ~cat;
            }
            else _logRelTmp = _logRelTmp | cat;
        }

        private static uint GetUintFromXml(XmlReader reader, string attrName, uint currVal)
        {
            // A missing or unparsable value, e.g. "-1" or "abc", keeps the current value.
            if (!uint.TryParse(reader.GetAttribute(attrName), out var val)) return currVal;
            return val;
        }

        private static long GetLongFromXml(XmlReader reader, string attrName, long currVal)
        {
            // Same rule as GetUintFromXml, for 64-bit values.
            if (!long.TryParse(reader.GetAttribute(attrName), out var val)) return currVal;
            return val;
        }

        private static string GetStringFromXml(XmlReader reader, string attrName, string currVal)
        {
            // A missing or empty attribute keeps the current value.
            string val = reader.GetAttribute(attrName);
            return string.IsNullOrEmpty(val) ? currVal : val;
        }

        #endregion

        #region Create DefaulT Setup

        /// <summary>
        /// 1) % PUBLIC = c:\public\Documents\Logs\SOLTANO is default
        /// 2) Set _logRel to derfault setup
        /// </summary>
        private void CreateDefaultLogSetup()
        {
            // Enable / Levels
            SetLogRelFlag(LogCat.LCLogOn);
            SetLogRelFlag(LogCat.LCLogStd);          // default std on

            // Domain Categories
            SetLogRelFlag(LogCat.LCDService);
            // This method only adds bits; Debug, NoErrOp, Sync, Data and LCDCan2177 are not set
            // here and keep whatever state the live mask had.
            SetLogRelFlag(LogCat.LCDEthernet);
            SetLogRelFlag(LogCat.LCDUsbHash);
            SetLogRelFlag(LogCat.LCDSimulator);
            SetLogRelFlag(LogCat.LCSCliLog);

            // Service Subcategories
            SetLogRelFlag(LogCat.LCSClient);
            SetLogRelFlag(LogCat.LCSDrv);
            SetLogRelFlag(LogCat.LCSChan);
            SetLogRelFlag(LogCat.LCSConn);
            SetLogRelFlag(LogCat.LCSRW);
            SetLogRelFlag(LogCat.LCSMoni);

            // Driver Adressing Mechanism Subcategories
            SetLogRelFlag(LogCat.LCDNone);
            SetLogRelFlag(LogCat.LCDAdr);
            SetLogRelFlag(LogCat.LCDProt);

            // Driver Protocol Subcategories
            SetLogRelFlag(LogCat.LCDGci);
            SetLogRelFlag(LogCat.LCDEsdcp);

            // transfer file size
            _size = 10000; // 10000 kB/LogFileNo

            // 1 cyclic log files
            // 0 one log file
            LogFileNo = 4;

            // max bytes for linedump
            MaxArrayBytes = 35;

            // Below, LogQueueMaxSize is set directly, without LogQueueMaxSizeRead or the debug
            // multiplier, and LogQueueMaxSizeIncreased is left unchanged.
            _priority = "Lowest";

            // transfer queue size
            LogQueueMaxSize = 10000;

            // windows API filename
            Path1 = "public";
            // With no leading backslash this relies on Path1 ending in a backslash, giving e.g.
            // "C:\Users\Public\" + "Documents\Logs\SOLTANO".
            Path2 = "Documents\\Logs\\SOLTANO";
            FileName = "Soltano";
            FileExt = ".log";
            // By this point Path1 has been resolved through PUBLIC and ends in a backslash; the
            // init branch of UpdateFromXml is not reached after an exception, so LogPath is built
            // here.
            LogPath = Path1 + Path2;

            // flag Log Ctrl Modified
            LogCatModifiedEvent.Set();
        }

        // LogCtrlDefaults
        private void SetLogRelFlag(LogCat cat, bool enable = true)
        {
            // Works directly on the live mask, unlike the XML overload, which edits the scratch
            // mask.
            if (enable)
            {
                _logRel = _logRel | cat;
            }
            else _logRel = _logRel & ~cat;   // disable
        }


        #endregion

        #region Public Methods

        /// <summary>
        /// Clearing LogOn makes the level-checking CheckLogRelease return false, and the lock stops
        /// rereads from turning it back on.
        /// </summary>
        public void DisableOnError()
        {
            _logRel = _logRel & ~LogCat.LCLogOn;
            _lockedOnError = true;
        }
        
        /// <summary>
        /// Converts kB to bytes per file, e.g. 10000 kB over 4 files gives 2,560,000 bytes; a
        /// LogFileNo of 0 is treated as one file.
        /// </summary>
        public long Size => (_size * 1024) / Math.Max(LogFileNo, 1u);

        /// <summary>
        /// Built on the initial read or by the defaults; the public setter lets callers replace it.
        /// </summary>
        public string LogPath { get; set; }

        /// <summary>
        /// True when Path1 came from the configuration instead of the "public" marker.
        /// </summary>
        public bool UserPath { get; private set; }

        /// <summary>
        /// Setting Path1 normalizes the value, e.g. "D:\Logs" is stored as "D:\Logs\"; if PUBLIC is
        /// unset, the field becomes null and no backslash is added.
        /// </summary>
        private string Path1
        {
            get => _path1;
            set
            {
                if (value.ToLower(CultureInfo.InvariantCulture) == "public")
                {
                    _path1 = Environment.GetEnvironmentVariable("PUBLIC");
                    UserPath = false;
                }
                else
                {
                    _path1 = value;
                    UserPath = true;
                }

                if ((_path1 != null) && !_path1.EndsWith("\\", StringComparison.Ordinal))
                    _path1 += "\\";
            }
        }

        /// <summary>
        /// Setting Path2 removes every leading backslash and ensures one trailing backslash, e.g.
        /// "\Documents\Logs" becomes "Documents\Logs\".
        /// </summary>
        private string Path2
        {
            get => _path2;
            set
            {
                _path2 = value;
                if (_path2.StartsWith("\\", StringComparison.Ordinal))
                {
                    var sChars = new[] { '\\' };
                    _path2 = _path2.TrimStart(sChars);
                }

                if (!_path2.EndsWith("\\", StringComparison.Ordinal))
                    _path2 += "\\";
            }
        }

        public string FileName
        {
            get => _fileName;
            // Every stored name gets a "_" separator appended, e.g. "SOLTANO" is stored as "SOLTANO_".
            private set => _fileName = value + "_";
        }

        /// <summary>
        /// Setting FileExt adds a leading dot if it is missing, e.g. "txt" becomes ".txt".
        /// </summary>
        public string FileExt
        {
            get => _fileExt;
            private set
            {
                if (value.StartsWith(".", StringComparison.Ordinal)) _fileExt = value;
                else _fileExt = "." + value;
            }
        }

        /// <summary>
        /// Nonzero means true.
        /// </summary>
        public bool SepFiles => _sepFiles != 0;

        public bool CreateLogBackupOnLostClient => _createLogBackupOnLostClient != 0;

        /// <summary>
        /// Case-insensitive match; "Lowest", "Highest" or any other text returns Lowest.
        /// </summary>
        public ThreadPriority LogWriteThreadPriority
        {
            get
            {
                switch (_priority.ToLower())
                {
                    case "belownormal":
                        return ThreadPriority.BelowNormal;
                    case "normal":
                        return ThreadPriority.Normal;
                    case "abovenormal":
                        return ThreadPriority.AboveNormal;
                    default:
                        return ThreadPriority.Lowest;
                }
            }
        }

        /// <summary>
        /// Only an exact 1 counts, so a configured 2 reads as false.
        /// </summary>
        public bool LogQueueSize => _logQueueSize == 1;
        public bool LogWrite2FileTimestamp => _logWrite2FileTimestamp == 1;

        /// <summary>
        /// Converts minutes to milliseconds, e.g. 5 becomes 300000.
        /// </summary>
        public uint MemoryConsumptionLogInterval { get { return _memoryConsumptionLogInterval * 60 * 1000; } }

        public bool MemoryCleanUp => _memoryCleanUp == 1;

        /// <summary>
        /// True if any bit of cat is set; a zero cat always gives false.
        /// </summary>
        public bool IsLogCatSet(LogCat cat) => 0 != (_logRel & cat);

        /// <summary>
        /// True only if every bit of logMask is set; a zero mask always gives true.
        /// </summary>
        public bool IsLogMaskSet(LogCat logMask) => logMask == (_logRel & logMask);

        /// <summary>
        /// Builds one line of short tags for the set categories, each tag followed by a space, e.g.
        /// "Categories  D.Svc S.Cli ".
        /// </summary>
        public string Categories2Str()
        {
            // Logging Categories
            var logCat = "Categories  ";

            // Service
            if (IsLogCatSet(LogCat.LCDService)) logCat += "D.Svc ";

            if (IsLogCatSet(LogCat.LCSClient)) logCat += "S.Cli ";
            if (IsLogCatSet(LogCat.LCSDrv)) logCat += "S.Drv ";
            if (IsLogCatSet(LogCat.LCSChan)) logCat += "S.SChan ";
            if (IsLogCatSet(LogCat.LCSConn)) logCat += "S.Conn ";
            if (IsLogCatSet(LogCat.LCSRW)) logCat += "S.RW ";
            if (IsLogCatSet(LogCat.LCSMoni)) logCat += "S.Moni ";

            // Drivers
            if (IsLogCatSet(LogCat.LCDEthernet)) logCat += "D.Eth ";
            if (IsLogCatSet(LogCat.LCDDiag)) logCat += "D.Diag ";
            if (IsLogCatSet(LogCat.LCDUsbHash)) logCat += "D.UsbHash ";
            if (IsLogCatSet(LogCat.LCDCan2177)) logCat += "D.CAN ";
            if (IsLogCatSet(LogCat.LCDAds)) logCat += "D.ADS ";
            if (IsLogCatSet(LogCat.LCDSimulator)) logCat += "D.Simu ";

            // Drivers Adressing mechanism
            if (IsLogCatSet(LogCat.LCDNone)) logCat += "A.Drv ";
            if (IsLogCatSet(LogCat.LCDLink)) logCat += "A.Link ";

            // Driver Protocols
            if (IsLogCatSet(LogCat.LCDGci)) logCat += "P.Gci ";
            if (IsLogCatSet(LogCat.LCDAif)) logCat += "P.Aif ";
            if (IsLogCatSet(LogCat.LCDEsdcp)) logCat += "P.PEsdcp ";
            if (IsLogCatSet(LogCat.LCDCan2177v)) logCat += "P.PCan ";

            // Log Data
            if (IsLogCatSet(LogCat.LCLogData)) logCat += "F.FData ";


            return logCat;
        }

        public string Levels2Str()
        {
            var logCat = "Levels      ";
            // "On/Err" is a fixed label and is added whatever the mask holds.
            logCat += "On/Err ";

            if (LogStd) logCat += "Std ";
            if (LogNeop) logCat += "NoErrOp ";
            if (LogDbg) logCat += "Debug ";

            return logCat;
        }

        public string DebugCats2String()
        {
            var logCat = "";

            // Returns an empty string when Sync is off.
            if (LogSync) logCat += "DebugCat    Sync ";

            return logCat;
        }


        /// <summary>
        /// Each of these reads the live mask, so it reflects the most recent successful read or the
        /// defaults.
        /// </summary>
        public bool LogOn => IsLogCatSet(LogCat.LCLogOn);
        public bool LogStd => IsLogCatSet(LogCat.LCLogStd);
        public bool LogNeop => IsLogCatSet(LogCat.LCLogNeop);
        public bool LogDbg => IsLogCatSet(LogCat.LCLogDebug);
        public bool LogSync => IsLogCatSet(LogCat.LCLogSync);
        public bool LogData => IsLogCatSet(LogCat.LCLogData);

        /// <summary>
        /// LogOn gates everything; a filter tagged with Sync passes whenever Sync is on and skips
        /// the level and category checks. Otherwise, debug calls need Debug, NoErrOp calls need
        /// NoErrOp or Debug, and plain calls need any one of Std, NoErrOp or Debug; for example, a
        /// NoErrOp call with only Debug on passes.
        /// </summary>
        public bool CheckLogRelease(LogCat logFilter = 0, bool logNeop = false, bool logDebug = false)
        {
            // Check LogOn
            if (!LogOn) return false;

            // Check Log Sync
            if (LogSync && (logFilter & LogCat.LCLogSync) != 0) return true;

            // Check Log Std
            if (logDebug)
            {
                if (!LogDbg) return false;
            }
            else if (logNeop)
            {
                if (!LogNeop && !LogDbg) return false;
            }
            else if (!LogStd && !LogNeop && !LogDbg) return false;

            // Check Log Categories
            if (logFilter == 0) return true;

            // With one LogCat argument, overload resolution picks the single-parameter overload
            // over the one with defaulted parameters, so this is the category check and not
            // recursion.
            return CheckLogRelease(logFilter);
        }

        /// <summary>
        /// The domain bits of the filter must share at least one bit with the mask, so a filter
        /// with no domain bits fails. A filter for the service domain then also needs one matching
        /// service subcategory bit, if it has any; a driver filter needs a matching bit in each of
        /// the three driver groups in which it has bits.
        /// </summary>
        public bool CheckLogRelease(LogCat logFilter)
        {
            // Filter with two categories
            if (!IsLogCatSet(logFilter & LogCat.LCSDrLog)) return false;

            // Service filter
            if ((logFilter & LogCat.LCSDrLog) == LogCat.LCDService)
            {
                // Service level
                if ((logFilter & LogCat.LCSMask) != 0) if (!IsLogCatSet(logFilter & LogCat.LCSMask)) return false;
            }
            else
            {
                // Driver level
                if ((logFilter & LogCat.LCDMask1) != 0) if (!IsLogCatSet(logFilter & LogCat.LCDMask1)) return false;
                if ((logFilter & LogCat.LCDMask2) != 0) if (!IsLogCatSet(logFilter & LogCat.LCDMask2)) return false;
                if ((logFilter & LogCat.LCDMask3) != 0) if (!IsLogCatSet(logFilter & LogCat.LCDMask3)) return false;
            }

            return true;
        }

        #endregion
    }
}
