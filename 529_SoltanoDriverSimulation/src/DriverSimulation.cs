/*
 * Simulates a device driver without hardware, producing node addresses and device types from
 * configuration. Initialize picks one of two modes: flag mode builds a node count and an ordered
 * list of enabled type codes, and file mode reads a semicolon-separated file into an
 * address-to-type map. Scan lists addresses from the active mode, and Connect resolves a type for
 * one address, connects a LinkSimulation with the read delays and registers it in the shared
 * LinkManagement dictionary under a lock. Initialize must succeed first, since Scan and Connect
 * return a not-initialized error while Initialized is false.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using Soltano.Driver.Common;
using Soltano.Driver.Contracts;
using Soltano.Logger.Contracts;

namespace Soltano.Driver.Simulation
{
    /// <summary>
    /// Driver whose mode is fixed by Initialize and then used by Scan and Connect through
    /// _configByFile.
    /// </summary>
    public class DriverSimulation : DriverCommon
    {
        private const string LocalName = "SOLTANO.Simulation";
        private const string ChannelGuid = "{9C4DFAE0-AD00-48DE-8CAD-741CD7D8ED21}";
        private const int MonitoringRefreshCycleDefault = 200;
        private const int NodeCntDefault = 10;
        private const int TypeByRandomDefault = 0;
        /// <summary>
        /// Used only in flag mode: Scan emits this many addresses, numbered from zero.
        /// </summary>
        private int _nodeCnt = NodeCntDefault;
        /// <summary>
        /// A value of 1 makes Connect pick a type at random; any other value picks it by address
        /// modulo the type count.
        /// </summary>
        private int _typeByRandom = TypeByRandomDefault;
        private const int ReadDelayPerParameterDefault = 1;
        private int _readDelayPerParameter = ReadDelayPerParameterDefault;
        private const int ReadDelayPerAccessDefault = 5;
        private int _readDelayPerAccess = ReadDelayPerAccessDefault;
        /// <summary>
        /// Filled in a fixed order (8400, 9400, I550, I950), so that order decides which type each
        /// numeric address gets in non-random mode.
        /// </summary>
        private Collection<string> _simulatedTypes;
        /// <summary>
        /// One shared instance per driver, so repeated random picks come from a single sequence.
        /// </summary>
        private readonly Random _random;
        /// <summary>
        /// Set only in the file branch of Initialize; it switches Scan and Connect from _nodeCnt
        /// and _simulatedTypes to _typesPerIds.
        /// </summary>
        private bool _configByFile = false;
        /// <summary>
        /// Address-to-type map built by ReadConfig; its keys are the only addresses Scan reports in
        /// file mode.
        /// </summary>
        private Dictionary<string, string> _typesPerIds;

        public DriverSimulation()
        {
            Name = LocalName;
            Id = ChannelGuid;
            LogMask = LogCat.DrvInit | LogCat.DrvScan | LogCat.DrvConnect;
            _random = new Random();
        }

        public override DriverResult Initialize()
        {
            Log.RStd?.Std("enter", LogMask, LogCat.Driver);
            // A repeated call logs an abort and still returns success, and it does not read the
            // configuration again.
            if (Initialized)
            {
                Log.ROn?.Abort("driver already initialized", Name, LogMask, LogCat.Driver);
                return new DriverResult();
            }

            // Loads ConfigData, which must happen before any GetConfigValue call below reads from
            // it.
            InitializeCommon("Soltano.Driver.Simulation.xml", MonitoringRefreshCycleDefault);
            if ((int)DriverHelper.GetConfigValue(ConfigData, "ConfigByFile", 0, typeof(int), Log, LogMask) == 0)
            {
                _nodeCnt = (int)DriverHelper.GetConfigValue(ConfigData, "NodeCnt", NodeCntDefault, typeof(int), Log, LogMask);
                _simulatedTypes = new Collection<string>();
                // Each nonzero flag appends its type, so enabling only 8400 and I950 gives the
                // list [8400, I950], with indexes 0 and 1.
                if ((int)DriverHelper.GetConfigValue(ConfigData, "Simulate8400", 0, typeof(int), Log, LogMask) != 0)
                {
                    _simulatedTypes.Add("8400");
                }
                if ((int)DriverHelper.GetConfigValue(ConfigData, "Simulate9400", 0, typeof(int), Log, LogMask) != 0)
                {
                    _simulatedTypes.Add("9400");
                }
                if ((int)DriverHelper.GetConfigValue(ConfigData, "SimulateI550", 0, typeof(int), Log, LogMask) != 0)
                {
                    _simulatedTypes.Add("I550");
                }
                if ((int)DriverHelper.GetConfigValue(ConfigData, "SimulateI950", 0, typeof(int), Log, LogMask) != 0)
                {
                    _simulatedTypes.Add("I950");
                }
                _typeByRandom = (int)DriverHelper.GetConfigValue(ConfigData, "TypeByRandom", 0, typeof(int), Log, LogMask);
                // Returning here leaves Initialized false, so later Scan and Connect calls fail
                // with the not-initialized code.
                if (_simulatedTypes.Count == 0)
                {
                    const uint errorCode = (uint)ErrorCodes.ErrorCodes.EC_SOLTANO_DRV_NO_TYPE_SELECTED;
                    Log.ROn?.Abort("no device type selected to be simulated", errorCode, LogMask, LogCat.Driver);
                    return new DriverResult(errorCode);
                }
                else if (Log.NeopReleased)
                {
                    foreach (string type in _simulatedTypes)
                    {
                        Log.Neop("simulate", type, LogMask, LogCat.Driver);
                    }
                }
            }
            else // Configuration is taken from file
            {
                _configByFile = true;
                string path = (string)DriverHelper.GetConfigValue(ConfigData, "Path", 0, typeof(string), Log, LogMask);
                // Adds a missing trailing backslash so that Path "c:\data" and File "x.csv" join
                // to "c:\data\x.csv".
                if (!path.EndsWith(@"\"))
                {
                    path += @"\";
                }
                string file = (string)DriverHelper.GetConfigValue(ConfigData, "File", 0, typeof(string), Log, LogMask);
                path += file;
                // A missing or unreadable file makes StreamReader throw, and the exception leaves
                // Initialize before Initialized is set.
                _typesPerIds = ReadConfig(path);
            }
            // The delays are read in both modes and later passed to every link as strings.
            _readDelayPerParameter = (int)DriverHelper.GetConfigValue(ConfigData, "ReadDelayPerParam", ReadDelayPerParameterDefault, typeof(int), Log, LogMask);
            _readDelayPerAccess = (int)DriverHelper.GetConfigValue(ConfigData, "ReadDelayPerAccess", ReadDelayPerAccessDefault, typeof(int), Log, LogMask);
            Initialized = true;
            Log.RStd?.Std("leave", LogMask, LogCat.Driver);
            return new DriverResult();
        }

        /// <summary>
        /// Reads lines that do not start with "//" and splits them on ';'. Field 1 is the address
        /// key, and field 0 is matched by substring in the order "84", "94", then case-insensitive
        /// "i5" and "i9", with the first match winning. For example, "X84;5" maps "5" to "8400".
        /// Lines with fewer than two fields, or with no matching substring, are skipped without a
        /// log entry.
        /// </summary>
        private Dictionary<string, string> ReadConfig(string path)
        {
            var identsPerIds = new Dictionary<string, string>();
            using (var sr = new StreamReader(path))
            {
                while (!sr.EndOfStream)
                {
                    string line = sr.ReadLine();
                    if (line != null && !line.StartsWith("//"))
                    {
                        string[] rData = line.Split(';');
                        if (rData.Length > 1)
                        {
                            // For a duplicated address the first entry is kept and each later one
                            // is only logged as an error.
                            if (!identsPerIds.ContainsKey(rData[1])) // may be duplicated entries caused by test or some error in configuration file
                            {
                                if (rData[0].Contains("84"))
                                {
                                    identsPerIds.Add(rData[1], "8400");
                                }
                                else if (rData[0].Contains("94"))
                                {
                                    identsPerIds.Add(rData[1], "9400");
                                }
                                else if (rData[0].ToLower().Contains("i5"))
                                {
                                    // File mode stores the lowercase codes "i550" and "i950" here.
                                    identsPerIds.Add(rData[1], "i550");
                                }
                                else if (rData[0].ToLower().Contains("i9"))
                                {
                                    identsPerIds.Add(rData[1], "i950");
                                }
                            }
                            else
                            {
                                Log.ROn?.Error("duplicated address string", rData[1], rData[0], LogMask, LogCat.Driver);
                            }
                        }
                    }
                }
            }
            // When enabled, the log lists every resolved address with its type.
            if (Log.NeopReleased)
            {
                foreach (var key in identsPerIds.Keys)
                {
                    Log.Neop(key, identsPerIds[key], LogMask, LogCat.Driver);
                }
            }
            return identsPerIds;
        }

        /// <summary>
        /// The configData argument is only logged, and the addresses come from the mode chosen in
        /// Initialize.
        /// </summary>
        public override DrvScanResult Scan(string configData)
        {
            Log.RStd?.Std("enter", configData, LogMask, LogCat.Driver | LogCat.DriverScan);
            if (!Initialized)
            {
                const uint errorCode = (uint)ErrorCodes.ErrorCodes.EC_SOLTANO_DRV_NOT_INITIALIZED;
                Log.ROn?.Abort("driver not initialized", Name, errorCode, LogMask, LogCat.Driver | LogCat.DriverScan);
                return new DrvScanResult(errorCode);
            }
            var connectionChannels = new List<string>();
            if (!_configByFile)
            {
                for (var i = 0; i < _nodeCnt; i++)
                {
                    // Three-digit zero-padded addresses, so i = 7 gives "007", and a _nodeCnt of 0
                    // gives an empty list.
                    connectionChannels.Add(i.ToString("D3"));
                }
            }
            else
            {
                // Addresses are reported in the dictionary's enumeration order.
                foreach (var nodeAddress in _typesPerIds)
                {
                    connectionChannels.Add(nodeAddress.Key);
                }
            }
            Log.ROn?.On("leave", connectionChannels.Count, LogMask, LogCat.Driver | LogCat.DriverScan);
            return new DrvScanResult(connectionChannels);
        }

        public override DriverResult Connect(string connection, string configData = "")
        {
            Log.RStd?.Std("enter", connection, ConnectionCnt, configData, LogMask, LogCat.Driver);
            if (!Initialized)
            {
                const uint errorCode = (uint)ErrorCodes.ErrorCodes.EC_SOLTANO_DRV_NOT_INITIALIZED;
                Log.ROn?.Abort("driver not initialized", Name, connection, errorCode, LogMask, LogCat.Driver);
                return new DriverResult(errorCode);
            }
            // An address that is already registered only gets its reference count raised, and no
            // new link is built.
            if (IsConnectionInLinkManagement(connection))
            {
                IncreaseConnectionsReferenceCnt(connection);
                Log.RStd?.Std("leave, already connected", connection, ConnectionCnt, LinkManagement[connection].ReferenceCnt, LogMask, LogCat.Driver);
                return new DriverResult();
            }
            string type;
            if (!_configByFile)
            {
                // Repeats the Initialize check, because Initialize rejects an empty type list only
                // in this mode.
                if (_simulatedTypes.Count == 0)
                {
                    const uint errorCode = (uint)ErrorCodes.ErrorCodes.EC_SOLTANO_DRV_NO_TYPE_SELECTED;
                    Log.ROn?.Abort("no device type selected to be simulated", errorCode, LogMask, LogCat.Driver);
                    return new DriverResult(errorCode);
                }
                int typeIndex;
                if (_typeByRandom == 1)
                {
                    // Next(Count) returns an index from 0 to Count - 1, so any enabled type can be
                    // chosen.
                    typeIndex = _random.Next(_simulatedTypes.Count);
                }
                else
                {
                    // The address is parsed as an integer, so "007" with three types gives 7 % 3 =
                    // 1, the second type. A non-numeric address makes Convert.ToInt32 throw a
                    // FormatException.
                    typeIndex = Convert.ToInt32(connection) % _simulatedTypes.Count;
                    Log.RNeop?.Neop("simulate", connection, _simulatedTypes.Count, typeIndex, LogMask);
                }
                type = _simulatedTypes[typeIndex];
                Log.RNeop?.Neop("simulate", connection, typeIndex, type, LogMask);
            }
            else
            {
                // An address that is not in the file map throws a KeyNotFoundException from the
                // indexer.
                type = _typesPerIds[connection];
                Log.RNeop?.Neop("got type", connection, type, LogMask, LogCat.Driver);
            }
            // Passes the chosen type and both read delays to the simulated link as string
            // parameters.
            var parameters = new Dictionary<string, string>
            {
                {"type", type},
                { "readDelayPerAccess", _readDelayPerAccess.ToString()},
                { "readDelayPerParameter", _readDelayPerParameter.ToString()}
            };
            var link = new LinkSimulation(connection, parameters, this, Log);
            // The link is connected before the lock is taken, and on failure it is never
            // registered.
            var result = link.Connect(true);
            if (result.Failed)
            {
                Log.ROn?.Abort("connect failed", connection, ((DriverError)result).ErrorCode, LogMask, LogCat.Driver);
                return result;
            }
            // This counter only tags the Trying, Entered and Leaving sync log entries for one lock
            // attempt.
            byte lockCnt = ++LinkManagementLockCnt;
            Log.RSync?.Sync(SyncSteps.Trying, "LinkManagement", LinkManagement.GetHashCode(), lockCnt);
            lock (LinkManagement)
            {
                Log.RSync?.Sync(SyncSteps.Entered, "LinkManagement", LinkManagement.GetHashCode(), lockCnt);
                // Between the check above and this lock, another caller may have registered the
                // address. In that case this link is not added, ConnectionCnt is not raised, and
                // success is returned.
                if (LinkManagement.ContainsKey(connection)) // now it can be possible that connection was already established by another driver 
                {
                    Log.RNeop?.Neop("leave, already connected", connection, 0, LogMask, LogCat.Driver);
                    Log.RSync?.Sync(SyncSteps.Leaving, "LinkManagement", LinkManagement.GetHashCode(), lockCnt);
                    return new DriverResult();
                }
                LinkManagement.Add(connection, link);
            }
            Log.RSync?.Sync(SyncSteps.Leaving, "LinkManagement", LinkManagement.GetHashCode(), lockCnt);
            // Counts only links that this call actually added to LinkManagement.
            ++ConnectionCnt;
            Log.RStd?.Std("leave", connection, ConnectionCnt, LogMask, LogCat.Driver);
            return new DriverResult();
        }

        /// <summary>
        /// Writes the four assembly version strings to the driver log when the On level is enabled.
        /// It adds the same strings to the log header binary list in every case, and it logs the
        /// logger's versions only when a separate driver log exists.
        /// </summary>
        protected override void Binaries()
        {
            if (Log.OnReleased)
            {
                Log.On(SoltanoDriverSimulationInfo.Version(), LogMask);
                Log.On(SoltanoDriverCommonInfo.Version(), LogMask);
                Log.On(SoltanoDriverContractsInfo.Version(), LogMask);
                Log.On(ErrorCodes.SoltanoErrorCodesInfo.Version(), LogMask);
            }
            LogSvc.LogHeaderBinaryList("add", Name, SoltanoDriverSimulationInfo.Version());
            LogSvc.LogHeaderBinaryList("add", Name, SoltanoDriverCommonInfo.Version());
            LogSvc.LogHeaderBinaryList("add", Name, SoltanoDriverContractsInfo.Version());
            LogSvc.LogHeaderBinaryList("add", Name, ErrorCodes.SoltanoErrorCodesInfo.Version());
            if (SeparateDriverLogCreated)
            {
                LogLoggerBinaryVersions();
            }
        }

        /// <summary>
        /// Registers default values for the configuration keys that Initialize reads, and for the
        /// timeouts and refresh cycle. If these defaults apply, ConfigByFile is 1, so Initialize
        /// takes the file branch and reads Path plus File.
        /// </summary>
        protected override void DefaultConfig()
        {
            InsertDefaultConfigItem("TxTimeout", "1000");
            InsertDefaultConfigItem("RxTimeout", "1000");
            InsertDefaultConfigItem("RxTimeoutGCI", "10000");
            InsertDefaultConfigItem("DisconnectTimeout", "5000");
            InsertDefaultConfigItem("MonitoringRefreshCycle", "100");
            InsertDefaultConfigItem("ReadDelayPerAccess", "5");
            InsertDefaultConfigItem("ReadDelayPerParam", "1");
            InsertDefaultConfigItem("ConfigByFile", "1");
            InsertDefaultConfigItem("Path", @"c:\ProgramData\LCommunication\Communication\SOLTANO\");
            InsertDefaultConfigItem("File", "SoltanoSimulationConfig.csv");
            InsertDefaultConfigItem("NodeCnt", "30");
            InsertDefaultConfigItem("Simulate8400", "1");
            InsertDefaultConfigItem("Simulate9400", "1");
            InsertDefaultConfigItem("SimulateI550", "1");
            InsertDefaultConfigItem("SimulateI950", "1");
            InsertDefaultConfigItem("TypeByRandom", "1");
        }
    }

    public static class SoltanoDriverSimulationInfo
    {
        public static string Version()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            return assembly.GetName().CodeBase.Remove(0, 8) + " - " + assembly.GetName().Version;
        }
    }
}
