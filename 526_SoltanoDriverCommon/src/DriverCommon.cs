/*
 * Provides the shared base for the drivers: configuration loading, link bookkeeping and the
 * routing of parameter reads and writes. A subclass's Initialize is expected to call
 * InitializeCommon, which first makes sure a log exists and then fills ConfigData from the xml
 * file and the driver's defaults. Links are kept in LinkManagement, one per connection string. The
 * protected helpers let a subclass check, count and add links. Every access to the dictionary
 * locks the dictionary itself, while link I/O, disconnecting and disposing run outside the lock.
 * Reads and writes find their link through the parameter's Connection, so they need no driver
 * state beyond that dictionary.
 */
namespace Soltano.Driver.Common
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using ErrorCodes;
    using Contracts;
    using Logger;
    using Logger.Contracts;

    /// <summary>
    /// Base of the drivers: configuration from the driver's xml file with the driver's defaults,
    /// the links per connection string (LinkManagement), and the parameter access routed to the
    /// link that a parameter's connection names.
    /// </summary>
    public abstract class DriverCommon : IDriver
    {
        public string Name { get; protected set; }

        public string Id { get; protected set; }

        /// <summary>
        /// Set only by InitializeCommon from the MonitoringRefreshCycle setting, or from the
        /// default passed in when the setting is absent.
        /// </summary>
        public uint MonitoringReadCycle { get; protected set; }

        protected ISoltanoLog Log { get; set; }

        protected ISoltanoLogSvc LogSvc { get; set; }

        protected LogCat LogMask { get; set; }

        protected bool Initialized { get; set; }

        /// <summary>
        /// True when no log was handed in by InitLog and the driver writes its own log file.
        /// </summary>
        protected bool SeparateDriverLogCreated { get; set; }

        /// <summary>
        /// Setting name to raw string value. File values are stored first and defaults are added
        /// afterwards only for missing names, so the file wins.
        /// </summary>
        protected Dictionary<string, string> ConfigData { get; } = new Dictionary<string, string>();

        /// <summary>
        /// One link per connection string, shared by every caller that connects with that string;
        /// the link's ReferenceCnt counts those callers.
        /// </summary>
        protected Dictionary<string, LinkCommon> LinkManagement { get; } = new Dictionary<string, LinkCommon>();

        protected byte LinkManagementLockCnt;

        /// <summary>
        /// Lowered by Disconnect when a link is dropped and set to 0 by Shutdown.
        /// </summary>
        protected uint ConnectionCnt { get; set; }

        public abstract DriverResult Initialize();

        public abstract DrvScanResult Scan(string configData);

        public abstract DriverResult Connect(string connection, string configData = "");

        protected abstract void Binaries();

        /// <summary>
        /// Runs after the file has been read, so it should add its values through
        /// InsertDefaultConfigItem to keep file settings intact.
        /// </summary>
        protected abstract void DefaultConfig();

        public virtual DrvScanResultExtended ScanExtended(string configData)
        {
            return new DrvScanResultExtended(SoltanoErrDrv.FunctionNotAvailable);
        }

        public virtual DriverResult ConfigureDevice(IDictionary<string, object> configData)
        {
            return new DriverResult(SoltanoErrDrv.FunctionNotAvailable);
        }

        /// <summary>
        /// To share the host's log this must run before InitializeCommon; otherwise that method
        /// creates a separate log for the driver.
        /// </summary>
        public void InitLog(ISoltanoLog log, ISoltanoLogSvc logSvc)
        {
            Log = log;
            LogSvc = logSvc;
        }

        /// <summary>
        /// Reads %ProgramData%\LCommunication\Communication\Soltano\configFileName (every attribute
        /// of every element is a setting), fills the driver's defaults for the settings the file
        /// does not hold, and lists the binaries.
        /// </summary>
        protected void InitializeCommon(string configFileName, int monitoringRefreshCycleDefault)
        {
            // No log was handed in, so the driver creates its own Logging, which serves as both
            // the writing and the service side. The flag tells Shutdown to end it later.
            if (Log == null)
            {
                var logging = new Logging(Name);
                InitLog(logging, logging);
                SeparateDriverLogCreated = true;
            }

            var filePath = Environment.GetEnvironmentVariable("ProgramData") +
                           "\\LCommunication\\Communication\\Soltano\\" + configFileName;
            if (File.Exists(filePath))
            {
                try
                {
                    using (var reader = XmlReader.Create(filePath))
                    {
                        // Only attributes are taken; element names and nesting are ignored. If two
                        // elements carry the same attribute name, the later value overwrites the
                        // earlier one. For example, <Drv MonitoringRefreshCycle="500"/> stores
                        // "500" under MonitoringRefreshCycle.
                        while (reader.Read())
                        {
                            if (reader.NodeType != XmlNodeType.Element) continue;
                            while (reader.MoveToNextAttribute())
                                ConfigData[reader.Name] = reader.Value;
                        }
                    }
                }
                catch (Exception e)
                {
                    // A malformed file is logged and not rethrown. Attributes read before the
                    // error stay in ConfigData, and the defaults then fill in the rest.
                    Log.ROn?.Catch(filePath, e, LogMask);
                }
            }

            // DefaultConfig must run before the lookup below so that a driver default for
            // MonitoringRefreshCycle is already present when the file lacks it.
            DefaultConfig();
            MonitoringReadCycle = (uint)(int)DriverHelper.GetConfigValue(ConfigData, "MonitoringRefreshCycle",
                monitoringRefreshCycleDefault, typeof(int), Log, LogMask);
            Binaries();
        }

        protected void InsertDefaultConfigItem(string name, string value)
        {
            if (!ConfigData.ContainsKey(name))
                ConfigData.Add(name, value);
        }

        protected void LogLoggerBinaryVersions()
        {
            Log.ROn?.On(SoltanoLoggerInfo.Version(), LogMask);
            LogSvc.LogHeaderBinaryList("add", Name, SoltanoLoggerInfo.Version());
        }

        protected bool IsConnectionInLinkManagement(string connection)
        {
            lock (LinkManagement)
                return LinkManagement.ContainsKey(connection);
        }

        protected void IncreaseConnectionsReferenceCnt(string connection)
        {
            // The Dictionary indexer throws KeyNotFoundException for an unknown connection, so
            // call this only after IsConnectionInLinkManagement returned true.
            lock (LinkManagement)
                LinkManagement[connection].ReferenceCnt++;
        }

        protected void AddConnectionToLinkManagement(string connection, LinkCommon link)
        {
            // Uses the indexer rather than Add, so an existing entry under the same connection is
            // replaced instead of raising an exception.
            lock (LinkManagement)
                LinkManagement[connection] = link;
        }

        private LinkCommon GetLink(string connection)
        {
            lock (LinkManagement)
                return LinkManagement.TryGetValue(connection, out var link) ? link : null;
        }

        /// <summary>
        /// Releases one reference; the link is disconnected and dropped with the last one.
        /// </summary>
        public DriverResult Disconnect(string connection)
        {
            LinkCommon link;
            lock (LinkManagement)
            {
                if (!LinkManagement.TryGetValue(connection, out link))
                    return new DriverResult(SoltanoErrDrv.InvalidLink);
                // Releases the caller's reference. For example, a ReferenceCnt of 2 becomes 1 and
                // the call returns success with the link kept. When the count reaches 0, the link
                // is removed.
                if (--link.ReferenceCnt > 0)
                    return new DriverResult();
                // The link is removed while still under the lock, so no reader can obtain it once
                // its disconnect has begun.
                LinkManagement.Remove(connection);
                ConnectionCnt--;
            }

            // Disconnect and Dispose run outside the lock, so a slow device close does not block
            // other connections. The disconnect result is returned to the caller.
            var result = link.Disconnect();
            link.Dispose();
            return result;
        }

        public DrvReadParameterResult ReadParameter(DrvParameter parameter)
        {
            var link = GetLink(parameter.Connection);
            if (link == null)
                return new DrvReadParameterResult(parameter, SoltanoErrDrv.InvalidLink);
            return link.ReadParameter(parameter);
        }

        public DrvReadParametersResult ReadParameters(IEnumerable<DrvParameter> parameters)
        {
            var result = new DrvReadParametersResult();
            // GroupBy keeps groups in the order each connection first appears, and each link gets
            // one batched call. For example, A(c1), B(c2), C(c1) gives c1:[A,C] then c2:[B], so
            // results come back grouped by connection rather than in input order.
            foreach (var perConnection in parameters.GroupBy(p => p.Connection))
            {
                var link = GetLink(perConnection.Key);
                // An unknown connection fails only its own group with InvalidLink; the other
                // groups are still read.
                result.Add(link == null
                    ? new DrvReadParametersResult(perConnection, SoltanoErrDrv.InvalidLink)
                    : link.ReadParameters(perConnection.ToList()));
            }

            return result;
        }

        public DrvWriteParameterResult WriteParameter(DrvWriteParameterRequest valuePerParameter)
        {
            var link = GetLink(valuePerParameter.Parameter.Connection);
            if (link == null)
                return new DrvWriteParameterResult(valuePerParameter.Parameter, SoltanoErrDrv.InvalidLink);
            return link.WriteParameter(valuePerParameter);
        }

        public DrvWriteParametersResult WriteParameters(ICollection<DrvWriteParameterRequest> valuesPerParameter)
        {
            var result = new DrvWriteParametersResult();
            foreach (var perConnection in valuesPerParameter.GroupBy(v => v.Parameter.Connection))
            {
                var link = GetLink(perConnection.Key);
                // Each request of an unknown connection gets its own InvalidLink result, so the
                // caller can match every failure to its parameter.
                result.Add(link == null
                    ? new DrvWriteParametersResult(perConnection.Select(v =>
                        new DrvWriteParameterResult(v.Parameter, SoltanoErrDrv.InvalidLink)))
                    : link.WriteParameters(perConnection.ToList()));
            }

            return result;
        }

        /// <summary>
        /// Disconnects every link and ends the driver's own log, if it made one.
        /// </summary>
        public void Shutdown()
        {
            List<LinkCommon> links;
            lock (LinkManagement)
            {
                // Takes a snapshot and empties the dictionary under the lock. Every link is then
                // closed regardless of its ReferenceCnt.
                links = LinkManagement.Values.ToList();
                LinkManagement.Clear();
                ConnectionCnt = 0;
            }

            foreach (var link in links)
            {
                // The disconnect result is discarded here; shutdown goes on with the next link.
                link.Disconnect();
                link.Dispose();
            }

            Initialized = false;
            // Only a log created by InitializeCommon is shut down; a log handed in through InitLog
            // is left running.
            if (SeparateDriverLogCreated)
                ((Logging)Log).Shutdown();
        }
    }
}
