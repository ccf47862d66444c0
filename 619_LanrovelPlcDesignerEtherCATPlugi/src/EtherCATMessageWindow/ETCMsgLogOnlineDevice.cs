/*
 * Holds the state kept for reading logger entries from one online device: the device, its logger
 * handler, the entries last read, the handle and timestamp tick of the last entry, a callback and
 * a connected flag. Clear only resets the entries and the last-entry markers, leaving the device,
 * handler, callback and flag unchanged.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.EtherCATMessageWindow
{
    internal class ETCMsgLogOnlineDevice
    {
        public IOnlineDevice3 onlineDevice;
        public ILoggerServiceHandler loggerServiceHandler;
        public ILoggerEntries[] loggerEntries;
        public uint lastLoggerEntryHandle;
        public uint lastLoggerEntryTimestampTick;
        public AsyncCallback asyncCallBackGetLoggerEntries;
        public bool connected;

        public void Clear()
        {
            loggerEntries = null;
            lastLoggerEntryHandle = 0;
            lastLoggerEntryTimestampTick = 0;
        }
    }
}
