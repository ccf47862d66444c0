/*
 * Provides an abstract base for protocols that run over a LinkCommon, holding the logger,
 * configuration, timeouts and the link with its Id, and leaves Connect to subclasses. DeviceInfo
 * pairs a device type with a version, and both are 0 unless given.
 */
using Soltano.Driver.Contracts;

namespace Soltano.Driver.Common
{
    using System;
    using System.Collections.Generic;
    using Soltano.Logger.Contracts;

    public abstract class ProtocolCommon
    {
        public string LinkId { get; set; }
        protected ISoltanoLog Log { get; set; }

        protected LogCat LogMask { get; set; }

        protected Dictionary<string, string> ConfigData { get; }

        /// <summary>
        /// Neither timeout is set here, so both stay 0 until a subclass assigns them.
        /// </summary>
        protected int TransmitTimeout { get; set; }

        protected int ReceiveTimeout { get; set; }

        protected LinkCommon LinkParent { get; }

        protected ProtocolCommon(LinkCommon linkParent, Dictionary<string, string> configData, ISoltanoLog log, LogCat logMask)
        {
            Log = log;
            LogMask = logMask;

            // A null link is tolerated: it is logged at debug level and leaves LinkParent and
            // LinkId null. LinkId is copied once, so later changes to the link's Id are not
            // reflected.
            if (linkParent != null)
            {
                log.RNeop?.Neop("enter", linkParent.Id ?? "", LogMask);
                LinkParent = linkParent;
                LinkId = linkParent.Id;
            }
            else
            {
                log.RDbg?.Dbg("invalid parameter linkParent==null ignored", LogMask);
                LinkParent = null;
                LinkId = null;
            }

            ConfigData = configData;
        }

        public abstract DriverResult Connect(int timeout = 0);
    }


    public class DeviceInfo
    {
        public uint DeviceType;
        public uint Version;

        public DeviceInfo()
        {
            DeviceType = 0;
            Version = 0;
        }

        public DeviceInfo(uint deviceClass)
        {
            DeviceType = deviceClass;
            Version = 0;
        }

        public DeviceInfo(uint deviceClass, uint version)
        {
            DeviceType = deviceClass;
            Version = version;
        }
    }
}
